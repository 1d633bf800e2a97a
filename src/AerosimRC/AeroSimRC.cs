/*
 * Bridges an AeroSIM-RC plugin to the common SimBase interface over a CommAdapter link. The
 * constructor calls Setup, which needs the simulator process to be running and the link to open,
 * and then subscribes Analyze to received bytes. Analyze keeps the last packet that passes the
 * magic-number and length checks in _fromSimData and reports how long it has been since the
 * previous packet. Read converts that stored packet into SimData units and axes on demand, so it
 * always sees the latest packet. Write packs the servo outputs into a DataToPlugIn frame and sends
 * it back over the same link.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using HILSim.Component.Comm;
using HILSim.Component.GIS;
using HILSim.Component.Share;

namespace HILSim.AerosimRC;

#region AeroSimRC

internal class AeroSimRC : SimBase
{
    /// <summary>
    /// Last accepted plugin packet, which Analyze overwrites and Read converts.
    /// </summary>
    private           DataFromPlugIn _fromSimData;
    /// <summary>
    /// Outgoing frame reused by every Write; the constructor allocates its eight-element channel
    /// array.
    /// </summary>
    private           DataToPlugIn   _toSimData;
    
    private readonly Atmospheric           _mAtmospheric;
    /// <summary>
    /// Position from the previous GPS heading update; it starts at AbsPos.Zero, so the first
    /// heading is a bearing from that point.
    /// </summary>
    private          AbsPos                _mLastPos= AbsPos.Zero;
    private          float                 _mGpsHdg;
    /// <summary>
    /// Smallest slant range seen near the ground, starting at 5; it only ever decreases, and it
    /// also sets the AGL gate in Analyze.
    /// </summary>
    private          float                 _mSonarAlt=5.0f;
    
    private                 CommAdapter            _comm;
    /// <summary>
    /// Counts Read calls so that the GPS heading is refreshed on every tenth one.
    /// </summary>
    private                 int                    _mUpdateGpsCnt;


    public AeroSimRC(string comSetting)
    {
        _toSimData.channels   = new float[8];
        _mAtmospheric = new Atmospheric();

        // Setup's result becomes IsReady, so a missing simulator process or link leaves the
        // instance constructed but not ready.
        IsReady = Setup(comSetting);
    }


    private void OnDataReceived(CommAdapter sender, byte[]? data, int count)
    {
        Analyze(data, count);
    }


    internal static bool AeroSimIsRun()
    {
        // Matches by process name only; any count above zero counts as running.
        return  (Process.GetProcessesByName("AeroSIM-RC").Length!=0);
    }



    public sealed override bool Setup(string comDesc)
    {
        if (!AeroSimIsRun())
        {
            return false;
        }

        _comm = CommFactory.Create(comDesc);
        if (_comm == null)
        {
            return false;
        }

        // The receive handler is attached only after a successful Open; a failed Open falls
        // through to return false through IsOpened.
        if (_comm.Open())
        {
            _comm.ReceivedEvent += OnDataReceived;
        }

        return _comm.IsOpened;
    }


    private void Analyze(byte[] pData, int dataLen)
    {
        // PerfTmr measures the gap between packets: it is stopped here and restarted at the end,
        // so its reading is the time since the last processed packet.
        PerfTmr.Stop();

        // Marshal.SizeOf of DataFromPlugIn is 172 bytes, so the check below rejects any other
        // received count.
        var fromSimData = pData.BytesToStruct<DataFromPlugIn>(0,dataLen);
        // Packets with the wrong magic number or length are dropped before they replace
        // _fromSimData.
        if (fromSimData.magicNum!= 0x4153494D || dataLen!=Marshal.SizeOf(fromSimData))
        {
            return;
        }
        _fromSimData = fromSimData;

        // The slant-range estimate is taken only below twice the current minimum and at small roll
        // and pitch in radians. Example: AGL 3, roll 0.1 and pitch 0 give rollDis 0.301 and
        // trueDis √(0.0906+9) ≈ 3.015, so _mSonarAlt drops from 5 to 3.015 and the next gate
        // becomes 6.03.
        if (_fromSimData.AGL < _mSonarAlt *2 && _fromSimData.roll<0.35 && _fromSimData.pitch<0.35)
        {
            var rollDis = (float)(_fromSimData.AGL * Math.Tan(_fromSimData.roll));
            var pitchDis = (float)(_fromSimData.AGL * Math.Tan(_fromSimData.pitch));
            var vertical=_fromSimData.AGL;

            var trueDis = (float)Math.Sqrt(rollDis * rollDis + pitchDis * pitchDis + vertical * vertical);
            _mSonarAlt = Math.Min(trueDis,_mSonarAlt);
        }
       
        // Reports the interval in seconds; for example, 20 ms elapsed gives 0.02.
        NotifyRcvSimPacket(PerfTmr.ElapsedMilliseconds/1000.0);
        PerfTmr.Restart();
    }


    public override bool Read(ref SimData simData)
    {
        // The default struct has a null channels array, so this returns false until Analyze has
        // accepted a packet.
        if (_fromSimData.channels == null)
        {
            return false;
        }

        simData.HomeLat     = _fromSimData.wpHomeLat;
        simData.HomeLng     = _fromSimData.wpHomeLong;
        simData.InitPosX    = _fromSimData.initPosX;
        simData.InitPosY    = _fromSimData.initPosY;
        simData.InitPosZ    = _fromSimData.initPosZ;


        // Roll is negated into the SimData sign convention; the same radian array also feeds the
        // gravity rotation below.
        float[]? ang        =new []{-_fromSimData.roll, _fromSimData.pitch, _fromSimData.head};
        simData.Roll = ang[0].Rad2Deg();
        simData.Pitch = ang[1].Rad2Deg();
        simData.Yaw = ang[2].Rad2Deg();
        simData.Yaw = simData.Yaw.Wrap360();

        //计算 Gps航向
        if (_mUpdateGpsCnt++ % 10 == 0)
        {
            // Latitude and longitude arrive as integers scaled by 10^7, so 311234567 becomes
            // 31.1234567 degrees. Because the counter is post-incremented, this runs on calls 0,
            // 10, 20 and so on, and Hdg keeps the previous bearing in between.
            var gpsPos = new AbsPos(_fromSimData.longitude / 10_000_000d, _fromSimData.latitude / 10_000_000d);
            _mGpsHdg   =(float) GeoUtils.Bearing(_mLastPos, gpsPos);
            _mLastPos  = gpsPos;
        }
        simData.Hdg = _mGpsHdg;


        // Accelerometer X and Y are swapped and Z is negated to match the SimData body axes; the
        // gyros below use the same mapping.
        simData.AccelX       =   _fromSimData.accelYm;
        simData.AccelY       =   _fromSimData.accelXm;
        simData.AccelZ       =   -_fromSimData.accelZm;
        
        //伴飞仿真平台补偿重力加速度，混控中不能计入重力加速度
        var z  = new[]{0f,0f,-9.8f};
        var tz = new float[3];
        // Rotates the earth-frame vector (0, 0, -9.8) into the body frame using roll, pitch and
        // head, and the result is then added to each axis.
        Vector3.EarthFrame2BodyFrame(ang,z,tz);
        simData.AccelX += tz[0];
        simData.AccelY += tz[1];
        simData.AccelZ += tz[2];


        //needs to be corrected from AM plugin because gyros are attached on different axis
        simData.GyroX       = (_fromSimData.angVelYm).Rad2Deg();
        simData.GyroY       = (_fromSimData.angVelXm).Rad2Deg();
        simData.GyroZ       = (-_fromSimData.angVelZm).Rad2Deg();

        simData.Alt = _fromSimData.posZ;

        simData.Lat = _fromSimData.latitude / 10_000_000d;
        simData.Lng = _fromSimData.longitude / 10_000_000d;

        simData.AGL = _fromSimData.AGL;


        simData.WindVelX = _fromSimData.windVelX;
        simData.WindVelY = _fromSimData.windVelY;
        simData.WindVelZ = _fromSimData.windVelZ;

        //位置
        var posRel   = GeoUtils.LocDiff(new AbsPos(simData.HomeLng, simData.HomeLat),
            new AbsPos(simData.Lng, simData.Lat));
        simData.PosX    = (float)posRel.X;
        simData.PosY    = (float)posRel.Y;
        // Height is taken relative to the start position's Z, while Alt above keeps the absolute
        // posZ.
        simData.PosZ    = _fromSimData.posZ-_fromSimData.initPosZ;
        
        
        
        //如果参考原点不为空, 则转换为参考原点的位置
        if (SimData.RefHomeLoc != null)
        {
            // Lat, Lng and Alt are rebuilt from the local offsets around the reference home, so
            // the reported position follows that origin rather than the plugin's home.
            var p = GeoUtils.Offset(SimData.RefHomeLoc, simData.PosX, simData.PosY, 0);
            simData.Lat = p.Lat;
            simData.Lng = p.Lng;
            simData.Alt = (float)(simData.PosZ + SimData.RefHomeLoc.Alt);
        }

        //大气参数
        _mAtmospheric.SimpleAtmosphere(simData.Alt / 1000.0f, out _, out _, out _);
        //仿真环境下，确保高度和大气压的单调性
        simData.SPress = _mAtmospheric.air_pressure_from_alt(simData.Alt);
        // This factor is derived from the altitude and the pressure just computed, so SPress must
        // be set before it.
        var eas2tas = _mAtmospheric.air_get_eas2tas(simData.Alt, simData.SPress);

        //速度
        simData.VelX = _fromSimData.velY*eas2tas;
        simData.VelY = _fromSimData.velX*eas2tas;
        simData.VelZ = _fromSimData.velZ*eas2tas;

        //交换了XY方向速度
        simData.GndSpeed   = (float) Math.Sqrt(simData.VelX * simData.VelX + simData.VelY * simData.VelY);
        var vz  = simData.VelX - _fromSimData.windVelY;
        var vx  = simData.VelY - _fromSimData.windVelX;
        var vdz = simData.VelZ - _fromSimData.windVelZ;
        // Airspeed is the magnitude of ground velocity minus wind, with wind X and Y taken in the
        // swapped order used for VelX and VelY.
        simData.AirSpeed      = (float) Math.Sqrt(vx * vx + vz * vz + vdz * vdz);
        //动压传感器的值是海平面附近空气密度对应的数值，需要变换
        var rho = _mAtmospheric.air_density_from_alti(simData.Alt);
        // Dynamic pressure is ½·rho·v²; for example, 20 m/s at rho 1.225 gives 245.
        simData.DPress         = simData.AirSpeed * simData.AirSpeed * rho * 0.5f;


        SaveSimData(simData);
        
        
        return true;
    }

    private void SaveSimData(SimData simData)
    {
    }


    public override void Write(SimData simData)
    {
        // Outputs are scaled by 1e-3, so 1500 becomes 1.5, and channel 1 is also negated to -1.5.
        // Channels 4 to 7 are always sent as zero.
        _toSimData.channels[0] = simData.OutputCh[0] * 1e-3f;
        _toSimData.channels[1] = simData.OutputCh[1] * 1e-3f*-1;
        _toSimData.channels[2] = simData.OutputCh[2] * 1e-3f;
        _toSimData.channels[3] = simData.OutputCh[3] * 1e-3f;

        _toSimData.channels[4] = 0;
        _toSimData.channels[5] = 0;
        _toSimData.channels[6] = 0;
        _toSimData.channels[7] = 0;

        _toSimData.armed     = simData.ActLocked;
        // FlightMode is sent shifted up by one, so mode 0 goes out as 1.
        _toSimData.mode      =(byte)(simData.FlightMode+1);

        // The outgoing magic number is set on every call before packing; it differs from the value
        // Analyze expects on incoming packets.
        _toSimData.magicNum         = 0x52434D44;
        var bytes = _toSimData.StructToBytes();

        _comm.Write(bytes);
    }


    public override void Dispose()
    {
        PerfTmr?.Stop();
        _comm?.Close(); 
    }
}
#endregion
