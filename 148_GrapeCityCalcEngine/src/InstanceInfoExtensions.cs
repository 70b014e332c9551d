/*
 * Derives a small checksum from an instance's id and name, and folds a value by a divisor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal static class InstanceInfoExtensions
{
    public static int GetChecksum(this InstanceInfo info)
    {
        return ComputeChecksum(info.InstanceId, info.InstanceName);
    }

    /// <summary>
    /// For each of the 16 id bytes followed by each UTF-8 name byte, the running value shifts left,
    /// XORs the byte in, and is reduced mod 997 once it reaches 997. The result therefore lies in
    /// 2..998. For example, a first byte of 0x41 gives (0 &lt;&lt; 1) ^ 65 = 65.
    /// </summary>
    public static int ComputeChecksum(Guid id, string name)
    {
        int checksum = 0;
        IEnumerable<byte> bytes = id.ToByteArray().Concat(Encoding.UTF8.GetBytes(name));
        foreach (byte value in bytes)
        {
            checksum <<= 1;
            checksum ^= value;
            if (checksum >= 997)
            {
                checksum %= 997;
            }
        }
        checksum += 2;
        return checksum;
    }

    /// <summary>
    /// Values outside 1..999 map to 0. Otherwise the quotient plus the remainder is taken mod the
    /// modulus; for example, 500 with a modulus of 7 gives (71 + 3) % 7 = 4.
    /// </summary>
    public static int Reduce(int value, _m divisor)
    {
        if (value <= 0 || value >= 1000)
        {
            return 0;
        }
        int modulus = (int)divisor;
        return (value / modulus + value % modulus) % modulus;
    }
}
