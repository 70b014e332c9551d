/*
 * Maps 16-bit code points to 16-bit values read from a stream, as a big-endian count and then that
 * many four-byte records holding a big-endian key and value. Lookup binary-searches the keys,
 * which must be in ascending order.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.OpenType
{
	internal class CodePointMap
	{
		private readonly ushort[] first;
		private readonly ushort[] sencond;
		private readonly int lastIndex;

		internal unsafe CodePointMap(Stream stream)
		{
			int num = stream.ReadByte();
			num = (num << 8) | stream.ReadByte();
			var array = new ushort[num];
			var array2 = new ushort[num];
			first = array;
			sencond = array2;
			lastIndex = num - 1;
			var array3 = BitFlags.bi(stream, num * 4);
			fixed (byte* ptr = array3)
			{
				byte* ptr2 = ptr;
				for (int i = 0; i < num; i++)
				{
					array[i] = (ushort)((*ptr2 << 8) + ptr2[1]);
					array2[i] = (ushort)((ptr2[2] << 8) + ptr2[3]);
					ptr2 += 4;
				}
			}
		}

		internal ushort[] Keys
		{
			get
			{
				return first;
			}
		}

		internal ushort[] Values
		{
			get
			{
				return sencond;
			}
		}

		internal int Lookup(int codePoint)
		{
			// Code points below 129 map to themselves without a search.
			if (codePoint < 129)
			{
				return codePoint;
			}
			var pFirst = first;
			int i = 0;
			int j = lastIndex;
			// Finds the first key not below codePoint; an empty map or a missing key gives -1.
			while (j >= i)
			{
				int num = (i + j) >> 1;
				if (pFirst[num] < codePoint)
				{
					i = num + 1;
				}
				else
				{
					j = num - 1;
				}
			}
			if (lastIndex >= i && pFirst[i] == codePoint)
			{
				return sencond[i];
			}
			return -1;
		}
	}
}
