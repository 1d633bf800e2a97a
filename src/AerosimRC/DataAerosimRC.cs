/*
 * Declares the binary packet layouts exchanged with the AeroSIM-RC plugin, which are marshalled
 * field by field in declaration order.
 */
using System.Runtime.InteropServices;

namespace HILSim.AerosimRC;

/// <summary>
/// Every field is four bytes, so Pack = 4 adds no padding: 35 scalars plus 8 channels make 172
/// bytes, the length that Analyze requires.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4)]
internal struct DataFromPlugIn
{
    public uint magicNum;
    public float simTimeStep;
    public float initPosX;
    public float initPosY;
    public float initPosZ;

    public float wpHomeX;
    public float wpHomeY;
    public float wpHomeLat;
    public float wpHomeLong;

    public float posX;
    public float posY;
    public float posZ;

    public float velX;
    public float velY;
    public float velZ;

    public float accelX;
    public float accelY;
    public float accelZ;

    public float angVelXm;
    public float angVelYm;
    public float angVelZm;

    public float accelXm;
    public float accelYm;
    public float accelZm;

    /// <summary>
    /// Degrees scaled by 10^7 as integers; Read divides them by 10_000_000.
    /// </summary>
    public int latitude;
    public int longitude;
    public float AGL;

    public float head;
    public float pitch;
    /// <summary>
    /// Angles are in radians; Read converts them with Rad2Deg.
    /// </summary>
    public float roll;

    public float windVelX;
    public float windVelY;
    public float windVelZ;

    public float voltage;
    public float current;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public float[] channels;
};

/// <summary>
/// Pack = 1 leaves no padding, so the frame is 4 + 32 + 1 + 1 = 38 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct DataToPlugIn
{
    public uint   magicNum;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] 
    public float[] channels;

    public byte armed;
    public byte mode;
};
