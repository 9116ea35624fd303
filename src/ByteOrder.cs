/*
 * Reverses the byte order of integer and floating-point values, either one at a time or in place
 * across arrays, to convert between big- and little-endian data.
 */
using System;

public static class ByteOrder
{
    /// <summary>
    /// Signed overloads reinterpret the bits as unsigned, swap them, and cast back without changing
    /// any bit.
    /// </summary>
    public static int Swap(int i)
    {
        return (int) Swap((uint) i);
    }

    /// <summary>
    /// Moves each byte to its mirror position, so 0x11223344 becomes 0x44332211. The top-byte mask
    /// is a long literal, so that term is computed in 64 bits before the cast back to uint.
    /// </summary>
    public static uint Swap(uint i)
    {
        return (uint) (((((i & 0xff) << 0x18) | ((i & 0xff00) << 8)) | ((i & 0xff0000) >> 8)) | ((i & 0xff000000L) >> 0x18));
    }

    public static short Swap(short s)
    {
        return (short) Swap((ushort) s);
    }

    public static ushort Swap(ushort s)
    {
        return (ushort) ((((s & 0xff) << 8) | ((s & 0xff00) >> 8)));
    }

    /// <summary>
    /// Floats go through their four bytes from BitConverter, reversed.
    /// </summary>
    public static float Swap(float f)
    {
        byte[] bytes = BitConverter.GetBytes(f);
        Array.Reverse(bytes);
        return BitConverter.ToSingle(bytes, 0);
    }

    /// <summary>
    /// Doubles swap the 64-bit pattern from DoubleToInt64Bits, so no byte array is allocated.
    /// </summary>
    public static double Swap(double d)
    {
        return BitConverter.Int64BitsToDouble(Swap(BitConverter.DoubleToInt64Bits(d)));
    }

    public static long Swap(long l)
    {
        return (long) Swap((ulong) l);
    }

    /// <summary>
    /// Same scheme as the 32-bit case over eight bytes: 0x0102030405060708 becomes
    /// 0x0807060504030201.
    /// </summary>
    public static ulong Swap(ulong l)
    {
        return (((((((((l & 0xffUL) << 0x38) | ((l & 0xff00UL) << 40)) | ((l & 0xff0000UL) << 0x18)) | ((l & 0xff000000UL) << 8)) | ((l & 0xff00000000UL) >> 8)) | ((l & 0xff0000000000UL) >> 0x18)) | ((l & 0xff000000000000UL) >> 40)) | ((l & 0xff00000000000000UL) >> 0x38));
    }

    /// <summary>
    /// Array overloads overwrite each element in place.
    /// </summary>
    public static void Swap(float[] a)
    {
        for (int i = 0; i < a.Length; i++)
        {
            a[i] = Swap(a[i]);
        }
    }

    public static void Swap(uint[] a)
    {
        for (int i = 0; i < a.Length; i++)
        {
            a[i] = Swap(a[i]);
        }
    }

    public static void Swap(ushort[] a)
    {
        for (int i = 0; i < a.Length; i++)
        {
            a[i] = Swap(a[i]);
        }
    }

    public static void Swap(double[] a)
    {
        for (int i = 0; i < a.Length; i++)
        {
            a[i] = Swap(a[i]);
        }
    }

    public static void Swap(long[] a)
    {
        for (int i = 0; i < a.Length; i++)
        {
            a[i] = Swap(a[i]);
        }
    }

    public static void Swap(int[] a)
    {
        for (int i = 0; i < a.Length; i++)
        {
            a[i] = Swap(a[i]);
        }
    }

    public static void Swap(short[] a)
    {
        for (int i = 0; i < a.Length; i++)
        {
            a[i] = Swap(a[i]);
        }
    }

    public static void Swap(ulong[] a)
    {
        for (int i = 0; i < a.Length; i++)
        {
            a[i] = Swap(a[i]);
        }
    }
}
