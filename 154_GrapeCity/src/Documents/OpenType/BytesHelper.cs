/*
 * Low-level byte routines used by the PostScript and OpenType code. They convert between byte runs
 * and strings one byte per char, hash byte ranges, test byte ranges for equality, order them and
 * copy them. Each string conversion maps a byte to the char with the same value (0–255). Going
 * back from a string, PsError.CharAbove255 is reported when any char doesn't fit in a byte. The
 * array-plus-offset overloads pin the array and forward to pointer code. That pointer code doesn't
 * check bounds, so callers must keep every offset and length inside the arrays.
 */
using System;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType;

internal static class BytesHelper
{
    /// <summary>
    /// Equals pi / 180; RadiansToDegrees is its reciprocal, 180 / pi.
    /// </summary>
    internal const double DegreesToRadians = 0.017453292519943295;

    internal const double RadiansToDegrees = 57.29577951308232;

    private const int EmptyHash = 972031;

    /// <summary>
    /// Uppercase hex digits, indexed by a nibble value 0–15; for example, index 11 gives 'B'.
    /// </summary>
    internal static readonly char[] HexDigits = new char[16]
    {
        '0',
        '1',
        '2',
        '3',
        '4',
        '5',
        '6',
        '7',
        '8',
        '9',
        'A',
        'B',
        'C',
        'D',
        'E',
        'F'
    };

    /// <summary>
    /// Returns an empty string for length 0 without pinning, so an empty or null array with length
    /// 0 never reaches the pointer code.
    /// </summary>
    internal unsafe static string GetString(byte[] bytes, int offset, int length)
    {
        if (length == 0)
        {
            return string.Empty;
        }
        string result;
        fixed (byte* pointer = bytes)
        {
            result = BytesHelper.GetStringFromPointer(pointer + offset, length);
        }
        return result;
    }

    /// <summary>
    /// Widens each byte to a char of the same value, so byte 0xE9 becomes U+00E9. The buffer is
    /// stack-allocated with exactly length chars.
    /// </summary>
    internal unsafe static string GetStringFromPointer(byte* source, int length)
    {
        char* buffer = stackalloc char[length];
        char* dest = buffer;
        int remaining;
        // Copies eight bytes per pass; for length 19, this loop runs twice and the tail loop below
        // copies the last 3 bytes.
        for (remaining = length; remaining >= 8; remaining -= 8)
        {
            dest[0] = (char)source[0];
            dest[1] = (char)source[1];
            dest[2] = (char)source[2];
            dest[3] = (char)source[3];
            dest[4] = (char)source[4];
            dest[5] = (char)source[5];
            dest[6] = (char)source[6];
            dest[7] = (char)source[7];
            source += 8;
            dest += 8;
        }
        for (int index = 0; index < remaining; index++)
        {
            dest[index] = (char)source[index];
        }
        return new string(buffer, 0, length);
    }

    /// <summary>
    /// Writes each char's low byte and ORs all the char values together, so a single check after
    /// the loop finds any char above 0xFF. By the time that check reports an error, result is
    /// already filled.
    /// </summary>
    internal static byte[] GetBytes(string text, int length)
    {
        // An empty request yields null, not an empty array, so callers must handle null.
        if (length == 0)
        {
            return null;
        }
        byte[] result = new byte[length];
        int combined = 0;
        for (int index = 0; index < length; index++)
        {
            int code = text[index];
            result[index] = (byte)code;
            combined |= code;
        }
        // A char such as U+0100 sets a bit in 0xFF00 and leads to PsError.CharAbove255.
        if ((combined & 0xFF00) != 0)
        {
            ErrorThrower.ThrowPsError(PsError.CharAbove255);
        }
        return result;
    }

    /// <summary>
    /// Same conversion as GetBytes, written into target starting at offset. If the check fails, the
    /// target bytes have already been overwritten.
    /// </summary>
    internal static void CopyToBytes(string text, byte[] target, int offset, int length)
    {
        if (length > 0)
        {
            int combined = 0;
            for (int index = 0; index < length; index++)
            {
                int code = text[index];
                target[offset + index] = (byte)code;
                combined |= code;
            }
            if ((combined & 0xFF00) != 0)
            {
                ErrorThrower.ThrowPsError(PsError.CharAbove255);
            }
        }
    }

    /// <summary>
    /// For length 0, returns the same value as the EmptyHash constant. ComputeHash needs at least
    /// one byte, because its loop decrements the length before testing it.
    /// </summary>
    internal unsafe static int HashPointer(byte* data, int length)
    {
        if (length == 0)
        {
            return 972031;
        }
        return BytesHelper.ComputeHash(data, length);
    }

    internal unsafe static int HashBytes(byte[] bytes, int offset, int length)
    {
        if (length == 0)
        {
            return 972031;
        }
        fixed (byte* pointer = bytes)
        {
            return BytesHelper.ComputeHash(pointer + offset, length);
        }
    }

    /// <summary>
    /// Runs two multiply-by-33-then-xor streams seeded with 5381: bytes at even positions feed
    /// evenHash and bytes at odd positions feed oddHash. For length 3, bytes 0 and 1 are hashed in
    /// the first pass, then byte 2 goes into evenHash and the loop stops. The int arithmetic wraps
    /// on overflow.
    /// </summary>
    private unsafe static int ComputeHash(byte* data, int length)
    {
        int evenHash = 5381;
        int oddHash = evenHash;
        do
        {
            length--;
            evenHash = (evenHash << 5) + evenHash ^ *data;
            if (length == 0)
            {
                break;
            }
            length--;
            oddHash = (oddHash << 5) + oddHash ^ data[1];
            data += 2;
        }
        while (length != 0);
        // Mixes the two streams so that swapping even and odd bytes gives a different result.
        return oddHash * 1566083941 + evenHash;
    }

    /// <summary>
    /// Both arrays must hold at least length bytes. A length of 0 compares as equal.
    /// </summary>
    /// <summary>Compares length bytes of first from firstOffset with second from secondOffset.</summary>
    internal unsafe static bool BytesEqual(byte[] first, int firstOffset, byte[] second, int secondOffset, int length)
    {
        if (length <= 0)
            return true;
        // Pinning &first[firstOffset] indexes the array, so each offset must be a valid index once
        // length is positive.
        fixed (byte* a = &first[firstOffset])
        fixed (byte* b = &second[secondOffset])
        {
            for (int i = 0; i < length; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
        }
        return true;
    }

    /// <summary>Whether the first length bytes of the array and of the memory are the same.</summary>
    internal unsafe static bool BytesEqual(byte[] first, byte* second, int length)
    {
        for (int i = 0; i < length; i++)
            if (first[i] != second[i])
                return false;
        return true;
    }

    /// <summary>
    /// Compares from the start of both arrays. Lengths below 8 are unrolled, and length 0 (or a
    /// negative length) counts as equal.
    /// </summary>
    internal unsafe static bool BytesEqual(byte[] first, byte[] second, int length)
    {
        if (length < 8)
        {
            switch (length)
            {
                case 1:
                    return first[0] == second[0];
                case 2:
                    return first[0] == second[0] && first[1] == second[1];
                case 3:
                    return first[0] == second[0] && first[2] == second[2] && first[1] == second[1];
                case 4:
                    return first[0] == second[0] && first[3] == second[3] && first[1] == second[1] && first[2] == second[2];
                case 5:
                    return first[0] == second[0] && first[4] == second[4] && first[1] == second[1] && first[2] == second[2] && first[3] == second[3];
                case 6:
                    return first[0] == second[0] && first[5] == second[5] && first[1] == second[1] && first[2] == second[2] && first[3] == second[3] && first[4] == second[4];
                case 7:
                    return first[0] == second[0] && first[6] == second[6] && first[1] == second[1] && first[2] == second[2] && first[3] == second[3] && first[4] == second[4] && first[5] == second[5];
                default:
                    return true;
            }
        }
        // Checking the last byte up front means the tail code below never has to read the final
        // byte.
        if (first[0] != second[0] || first[length - 1] != second[length - 1])
        {
            return false;
        }
        fixed (byte* firstStart = first, secondStart = second)
        {
            byte* left = firstStart;
            byte* right = secondStart;
            // Compares 24 bytes per pass as three 8-byte reads; a 30-byte length leaves 6 bytes
            // for the 4-byte step.
            while (length >= 24)
            {
                if (*(long*)left != *(long*)right || *(long*)(left + 8) != *(long*)(right + 8) || *(long*)(left + 16) != *(long*)(right + 16))
                {
                    return false;
                }
                left += 24;
                right += 24;
                length -= 24;
            }
            if (length >= 8)
            {
                if (*(long*)left != *(long*)right)
                {
                    return false;
                }
                left += 8;
                right += 8;
                length -= 8;
            }
            while (length >= 4)
            {
                if (*(int*)left != *(int*)right)
                {
                    return false;
                }
                left += 4;
                right += 4;
                length -= 4;
            }
            // Remaining 2 or 3 bytes: byte 0 is checked, byte 1 is checked only when 3 remain, and
            // the last byte was already checked above.
            if (length >= 2)
            {
                if (*left != *right || length == 3 && left[1] != right[1])
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Orders two byte ranges byte by byte and returns -1, 0 or 1. When one range is a prefix of
    /// the other, the shorter one sorts first.
    /// </summary>
    internal unsafe static int CompareBytes(byte[] first, int firstOffset, int firstLength, byte[] second, int secondOffset, int secondLength)
    {
        // The same array at the same offset has an identical common prefix, so only the lengths
        // decide the result.
        if (first == second && firstOffset == secondOffset)
        {
            return Math.Sign(firstLength - secondLength);
        }
        int remaining = Math.Min(firstLength, secondLength);
        if (remaining != 0)
        {
            int difference = first[firstOffset] - second[secondOffset];
            if (difference != 0)
            {
                return Math.Sign(difference);
            }
            // After the first byte, the loop runs remaining+1 times; for a shared length of 3, it
            // compares bytes 1 and 2.
            remaining -= 2;
            if (remaining >= 0)
            {
                fixed (byte* firstStart = first, secondStart = second)
                {
                    byte* left = firstStart + (firstOffset + 1);
                    byte* right = secondStart + (secondOffset + 1);
                    do
                    {
                        if ((difference = *left - *right) != 0)
                        {
                            return Math.Sign(difference);
                        }
                        left++;
                        right++;
                        remaining--;
                    }
                    while (remaining >= 0);
                }
            }
        }
        if (firstLength < secondLength)
        {
            return -1;
        }
        if (secondLength < firstLength)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Copies length bytes between pinned arrays. offset + length must fit in both arrays, because
    /// the capacity passed to Buffer.MemoryCopy is length itself.
    /// </summary>
    internal unsafe static void CopyBytes(byte[] source, int sourceOffset, byte[] target, int targetOffset, int length)
    {
        if (length > 0)
        {
            ulong size = (uint)length;
            fixed (byte* sourceStart = source, targetStart = target)
            {
                Buffer.MemoryCopy(sourceStart + sourceOffset, targetStart + targetOffset, size, size);
            }
        }
    }
}
