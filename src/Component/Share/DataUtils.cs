using System;
using System.Buffers.Binary;
using System.Runtime.InteropServices;

namespace HILSim.Component.Share;

/// <summary>
/// Unit conversions and byte layouts of the packets exchanged with the simulators and the link.
/// </summary>
public static class DataUtils
{
    public static double Rad2Deg(double rad)
    {
        return rad * 180.0 / Math.PI;
    }

    public static float Rad2Deg(this float rad)
    {
        return (float)Rad2Deg((double)rad);
    }

    /// <summary>
    /// Brings an angle in degrees into [0, 360).
    /// </summary>
    public static float Wrap360(this float deg)
    {
        var wrapped = deg % 360f;
        if (wrapped < 0) wrapped += 360f;
        return wrapped >= 360f ? 0f : wrapped;
    }

    /// <summary>
    /// Little-endian bytes of the value.
    /// </summary>
    public static byte[] GetBytes(uint value)
    {
        var bytes = new byte[4];
        BinaryPrimitives.WriteUInt32LittleEndian(bytes, value);
        return bytes;
    }

    /// <summary>
    /// Reads a struct from len bytes at offset; bytes missing from a short packet read as zero.
    /// </summary>
    public static T BytesToStruct<T>(this byte[] data, int offset, int len) where T : struct
    {
        var buffer = new byte[Marshal.SizeOf<T>()];
        Array.Copy(data, offset, buffer, 0, Math.Min(len, buffer.Length));
        var ptr = Marshal.AllocHGlobal(buffer.Length);
        try
        {
            Marshal.Copy(buffer, 0, ptr, buffer.Length);
            return Marshal.PtrToStructure<T>(ptr);
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }
    }

    public static byte[] StructToBytes<T>(this T data) where T : struct
    {
        var bytes = new byte[Marshal.SizeOf<T>()];
        var ptr = Marshal.AllocHGlobal(bytes.Length);
        try
        {
            Marshal.StructureToPtr(data, ptr, false);
            Marshal.Copy(ptr, bytes, 0, bytes.Length);
            return bytes;
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }
    }
}

public static class TimeUtils
{
    /// <summary>
    /// Seconds since 1970-01-01 UTC.
    /// </summary>
    public static long GetUTC(DateTime time)
    {
        return (long)(time.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds;
    }
}
