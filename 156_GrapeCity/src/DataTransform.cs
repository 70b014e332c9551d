using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Reads the frame of the address data files (KEN_ALL.DAT, JIGYOSYO.DAT, shigai_list.dat) for DataFileLoader.
/// The files' own cipher stands in no part, so this is the plainest working form of the frame: after the 4-byte
/// header and the 16-byte MD5 hash of the payload, the payload is plain. It starts with the data version
/// (four little-endian Int32: major, minor, build, revision), then the UInt16 length of the data text at offset 16
/// and two reserved bytes; the UTF-8 data text follows at offset 20, and the rest of the payload is the comment
/// (the address rows).
/// </summary>
internal static class DataTransform
{
	public static readonly Encoding MagicEncoding = new UTF8Encoding(false);

	/// <summary>A hash of all zero bytes marks a file whose payload was never hashed.</summary>
	public static bool IsValidHeader(byte[] hash)
	{
		if (hash == null || hash.Length != 16)
		{
			return false;
		}
		foreach (byte b in hash)
		{
			if (b != 0)
			{
				return true;
			}
		}
		return false;
	}

	public static byte[] Hash(byte[] data)
	{
		using (var md5 = MD5.Create())
		{
			return md5.ComputeHash(data);
		}
	}

	/// <summary>The payload is stored plain (see the class comment), so nothing is to be undone.</summary>
	public static void Decrypt(byte[] data)
	{
	}

	public static Version GetVersion(byte[] data, int offset)
	{
		return new Version(BitConverter.ToInt32(data, offset), BitConverter.ToInt32(data, offset + 4),
			BitConverter.ToInt32(data, offset + 8), BitConverter.ToInt32(data, offset + 12));
	}

	public static int GetUInt16(byte[] data, int offset)
	{
		return BitConverter.ToUInt16(data, offset);
	}
}
