using System;

namespace HILSim
{
    /// <summary>
    /// Standard atmosphere calculations: static air pressure and air density from an altitude,
    /// air density from pressure and temperature, altitude from pressure, airspeed conversions
    /// and calibration of the sea level pressure.
    /// <p>
    /// References:
    /// <ul>
    /// <li>U.S. Standard Atmosphere, 1976, U.S. Government Printing Office, Washington, D.C.</li>
    /// <li><a href=
    /// "http://www.grc.nasa.gov/WWW/K-12/airplane/atmosmet.html">http://www.grc.nasa.gov/WWW/K-12/airplane/atmosmet.html</a>
    /// </li>
    /// <li><a href=
    /// "http://www.grc.nasa.gov/WWW/K-12/airplane/atmosphere.html">http://www.grc.nasa.gov/WWW/K-12/airplane/atmosphere.html</a>
    /// </li>
    /// <li><a href=
    /// "http://virtualskies.arc.nasa.gov/weather/tutorial2/Atmosphere/ISA.html">http://virtualskies.arc.nasa.gov/weather/tutorial2/Atmosphere/ISA.html</a>
    /// </li>
    /// </ul>
    /// </p>
    /// </summary>
    public class Atmospheric
    {
        private const float CONST_GRAVITY = 9.80665f;
        private const float CONST_AIR_GAS_CONST = 287.1f;
        private const float CONST_ABSOLUTE_NULL_CELSIUS = -273.15f;
        private const float CELSIUS2KELVIN = 273.15f;
        private const float UNIVERSAL_GAS_CONSTANT = 8.31447f;

        /// <summary>
        /// Air density in kg/m^3 at 15 Celsius at sea level.
        /// </summary>
        private const float STANDARD_AIR_DENSITY = 1.225f;
        /// <summary>
        /// Lapse rate in K/m. Use negative numbers for a troposphere mode, and positive for a
        /// stratosphere model.
        /// </summary>
        private const float STANDARD_AIR_LAPSE_RATE = 0.0065f; /* K/m */
        private const float STANDARD_AIR_MOLS2KG = 0.0289644f;
        /// <summary>
        /// Pascals, kg/m^2 or N/m^-2 at Sea Level and 15 Celsius
        /// </summary>
        private const float STANDARD_AIR_SEA_LEVEL_PRESSURE = 101325f;
        /// <summary>
        /// Kelvin, equal to 15 Celsius
        /// </summary>
        private const float STANDARD_AIR_TEMPERATURE = 288.15f;

        private readonly float _densityAtSurface;
        private readonly float _tempAtSurface;
        private float _seaLevelPress;
        private readonly float _tempLapseRate;
        /// <summary>
        /// J/(K·mol)
        /// </summary>
        private readonly float _univGasConstant;
        private readonly float M;

        /// <summary>
        /// A default atmospheric model calculator.
        /// </summary>
        public Atmospheric()
        {
            _seaLevelPress = STANDARD_AIR_SEA_LEVEL_PRESSURE;
            _densityAtSurface = STANDARD_AIR_DENSITY;
            _tempAtSurface = STANDARD_AIR_TEMPERATURE;
            _tempLapseRate = STANDARD_AIR_LAPSE_RATE;
            _univGasConstant = UNIVERSAL_GAS_CONSTANT;
            //wiki: define R_specific as the following:
            //R_specific = R_universal / M
            M = STANDARD_AIR_MOLS2KG;
        }

        /// <summary>
        /// Calculate the air density at a specific given altitude.
        /// </summary>
        /// <returns>kg/m^3</returns>
        /// <param name="alti">meters</param>
        public float air_density_from_alti(float alti)
        {
            //                    p * M
            // air density = ----------------
            //                  R * T(alti)

            float p = air_pressure_from_alt(alti);
            float m = M;
            float r = _univGasConstant;
            // Temperature falls linearly with height because the lapse rate is positive and is
            // subtracted, e.g. 1000 m gives 288.15 - 6.5 = 281.65 K.
            float t = _tempAtSurface - _tempLapseRate * alti;
            // Uses molar mass with the universal gas constant, so this equals p / (R_specific *
            // T), where R_specific is about 287 J/(kg*K).
            float airDensity = p * m / (r * t);
            return airDensity;
        }

        /// <summary>
        /// Calculate the air density for a given static pressure and temperature
        /// </summary>
        /// <param name="staticPressure">pascals</param>
        /// <param name="tmpCelsius">celsius</param>
        /// <returns>density</returns>
        public float air_density_from_pressure(float staticPressure, float tmpCelsius)
        {
            //P = p * R * T
            return staticPressure / (CONST_AIR_GAS_CONST * (tmpCelsius - CONST_ABSOLUTE_NULL_CELSIUS));
        }

        /// <summary>
        /// Get the static air pressure in Pascals or N/m^2 or kg/m^2
        /// </summary>
        /// <param name="alt">meters</param>
        /// <returns>Pa</returns>
        public float air_pressure_from_alt(float alt)
        {
            //     Base Model:
            //             g * M
            //      L * -------
            //             R
            // P0(1-------------)
            //            T0

            float ret;
            // Barometric formula for a constant lapse rate. The exponent g*M/(R*L) is about 5.256,
            // so 1000 m gives about 101325 * 0.9774^5.256, or roughly 89875 Pa.
            ret = (float)(_seaLevelPress * Math.Pow(1
                - _tempLapseRate * alt / _tempAtSurface,
                CONST_GRAVITY * M / (_univGasConstant * _tempLapseRate)));

            return ret;
        }

        /// <summary>
        /// Get the ratio of true air speed to equivalent air speed for a given static pressure.
        /// </summary>
        /// <param name="alt">Meters</param>
        /// <param name="spress">Pascals</param>
        /// <returns>ratio</returns>
        public float air_get_eas2tas(float alt, float spress)
        {
            float e = _tempAtSurface - _tempLapseRate * alt;
            // Standard density divided by local density, with the local density taken from the
            // ideal gas law using the temperature at alt.
            float ret = _densityAtSurface / (spress / (CONST_AIR_GAS_CONST * e));

            // A non-positive ratio, from a zero or negative pressure, falls back to 1 so the
            // square root below stays real.
            if (ret <= 0)
            {
                ret = 1;
            }

            // TAS/EAS scales with the square root of the density ratio.
            ret = (float)Math.Sqrt(ret);

            return ret;
        }

        /// <summary>
        /// Get the altitude for a given pressure
        /// </summary>
        /// <param name="pressure">Pascals</param>
        /// <returns>Meters</returns>
        public float air_alti_from_pressure(float pressure)
        {
            float P0 = _seaLevelPress;
            float T0 = _tempAtSurface;
            float L = -_tempLapseRate;
            // Because L is negative here, -C is positive, about 0.1903, which is the inverse of
            // the pressure exponent used in air_pressure_from_alt.
            float C = L * CONST_AIR_GAS_CONST / CONST_GRAVITY;

            // The barometric formula solved for height. Feeding in the current _seaLevelPress
            // returns 0 m.
            return (float)(Math.Pow((pressure / P0), -C) * T0 - T0) / L;
        }

        /// <summary>
        /// Calculates the true airspeed for a given known calibrated airspeed (CAS)
        /// </summary>
        /// <param name="cas">Calibrated Air Speed, meters per second</param>
        /// <param name="alt">meters</param>
        /// <returns>meters per second</returns>
        public float air_cas2tas(float cas, float alt)
        {
            float rho = air_density_from_alti(alt);
            // The same sqrt(rho0/rho) scaling as EAS to TAS, so this ignores compressibility.
            float tas = (float)(cas * Math.Sqrt(_densityAtSurface / rho));
            return tas;
        }

        /// <summary>
        /// Calibrate to a specific surface pressure. Much like setting a barometric altimeter
        /// to a specific pressure inHg or mmHg, this function uses your current location's altimeter setting
        /// or the destinations altimeter setting.
        /// </summary>
        /// <param name="alt">meters</param>
        /// <param name="pressure">pascals</param>
        public void air_cali_msl_pressure(float alt, float pressure)
        {
            float T0 = _tempAtSurface;
            float L = -_tempLapseRate;

            // The value is scaled to kPa and back to Pa, so the result still comes out in pascals.
            pressure /= 1000;
            // Reduces the measured pressure to sea level. With L negative the exponent is about
            // -5.256, so the pressure rises for a positive alt.
            pressure *= (float)Math.Pow((T0 + L * alt) / T0, CONST_GRAVITY / (L * CONST_AIR_GAS_CONST));
            // This changes every later pressure, altitude and density result from this instance.
            _seaLevelPress = 1000 * pressure;
        }

        /// <summary>
        /// Calibrated airspeed for a given true airspeed
        /// </summary>
        /// <param name="tas">True Air Speed, meters per second</param>
        /// <param name="alt">meters</param>
        /// <returns>meters per second</returns>
        public float air_tas2cas(float tas, float alt)
        {
            float rho = air_density_from_alti(alt);
            float cas = (float)(tas / Math.Sqrt(_densityAtSurface / rho));
            return cas;
        }

        /// <summary>
        /// Calculate the basic base model of a global ISA for a given altitude, returning delta/sigma/theta
        /// </summary>
        public void SimpleAtmosphere(float alt, out float sigma, out float delta, out float theta)
        {
            // Converts geometric to geopotential height with an Earth radius of 6369. Because 11
            // is the tropopause in km, alt is expected in kilometres here, unlike the metre-based
            // methods above.
            var H = (alt * 6369) / (alt + 6369);

            if (H < 11)
            {
                //Troposphere
                theta = (STANDARD_AIR_TEMPERATURE - 6.5f * H) / STANDARD_AIR_TEMPERATURE;//Temperature ratio θ
                // The exponent is g*M/(R*L) for 6.5 K/km.
                delta = (float)Math.Pow(theta, 5.2558761411369f);//Pressure ratio δ
            }
            else
            {
                //Stratosphere lower part
                theta = 0.751865338637345f;//Temperature in the stratosphere ratio θ
                // Isothermal layer: 0.2234 is delta at 11 km, 0.7519 is 216.65/288.15, and the
                // pressure decays exponentially above 11 km.
                delta = (float)(0.223361104726791f * Math.Exp(-34.1631975089015f * (H - 11f) / 216.65f));//Pressure ratio δ
            }

            // Ideal gas law in ratio form: sigma equals delta divided by theta.
            sigma = delta / theta;//Density ratio σ
        }

    }
}
