/*
 * Holds the four 32-bit chaining words of a digest. The constructor and Hash each copy the array,
 * while Update adds a block's result into the stored words in place, and any copies of the struct
 * share those words.
 */
using System;

namespace GrapeCity.QuaveRen.Document.Section
{
	internal struct MD5Digest
	{
		private readonly uint[] _hash;

		public MD5Digest(uint[] hash)
		{
			if (hash == null || hash.Length != 4)
				throw new ArgumentException("Expected UInt32[4] array", "hash");

			_hash = (uint[])hash.Clone();
		}

		public uint this[int index]
		{
			get { return _hash[index]; }
		}

		public uint[] Hash
		{
			get { return (uint[])_hash.Clone(); }
		}

		internal void Update(uint a, uint b, uint c, uint d)
		{
			_hash[0] += a;
			_hash[1] += b;
			_hash[2] += c;
			_hash[3] += d;
		}
	}
}
