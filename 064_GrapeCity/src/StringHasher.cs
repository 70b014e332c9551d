using GrapeCity.QuaveRen.Extensibility.Rendering;

/// <summary>
/// FNV-1a 32-bit hash: each char is xor-ed in and then multiplied by the prime, wrapping on
/// overflow. A null string gives 0, and an empty string gives the offset basis 2166136261.
/// </summary>
internal sealed class StringHasher
{
	/// <summary>
	/// Computes and returns hash-code for <paramref name="s"/>.
	/// </summary>
	/// <param name="s">The string, used in algorithm of the calculation of hash-code.</param>
	/// <returns>The hash-code.</returns>
	internal static uint ComputeStringHash(string s)
	{
		uint hash = 0;
		while (s != null)
		{
			unchecked
			{
				hash = 2166136261;
			}
			// The full 16-bit char value is mixed in per step, not individual bytes, so the result
			// differs from a byte-wise UTF-8 FNV hash.
			for (int i = 0; i < s.Length; i++)
			{
				hash = (uint)s[i] ^ hash;
				unchecked
				{
					hash *= 16777619;
				}
			}
			break;
		}
		return hash;
	}
}
