/*
 * Computes the 32-bit FNV-1a hash over the string's UTF-16 chars, XORing each char in before
 * multiplying by the prime.
 */
namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal sealed class StringHasher
	{
		internal static uint ComputeHash(string s)
		{
			const uint FNV_PRIMEAS32BIT = 16777619;
			const uint FNV_OFFSETBASISAS32BIT = 2166136261;

			// A null string hashes to 0, while an empty string returns the offset basis.
			uint hash = 0;
			if (s != null)
			{
				hash = FNV_OFFSETBASISAS32BIT;
				for (int i = 0; i < s.Length; ++i)
					hash = (((uint)(s[i])) ^ hash) * FNV_PRIMEAS32BIT;
			}

			return hash;
		}
	}
}
