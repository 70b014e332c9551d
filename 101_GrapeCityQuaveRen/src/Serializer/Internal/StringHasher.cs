/*
 * Computes a 32-bit FNV-1a hash, mixing each 16-bit UTF-16 char rather than bytes. It returns 0
 * for null and the offset basis for an empty string.
 */
using System;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal sealed class StringHasher
	{
		// Based on FNV-1a algorithm
		internal static uint ComputeStringHash(string s)
		{
			const int FnvOffsetBasis = unchecked((int)0x811c9dc5);
			const int FnvPrime = 16777619;
			uint hash = 0;

			if(s != null)
			{
				hash = unchecked((uint)FnvOffsetBasis);
				for(int i = 0; i < s.Length; i++)
					hash = (hash ^ s[i]) * Convert.ToUInt32(FnvPrime);
			}
			return hash;
		}
	}
}
