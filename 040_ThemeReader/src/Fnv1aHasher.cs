/// <summary>
/// Computes a string hash that is stable across application domains,
/// unlike GetHashCode.
///
/// This is linear in the length of the string <c>s</c>, but this is fine in this
/// context since we never hash longer strings in the library.
/// </summary>
internal sealed class Fnv1aHasher
{
	static internal uint ComputeStringHash(string s)
	{
		// A null string hashes to 0, while an empty string hashes to the offset basis 0x811c9dc5.
		uint hash = 0;

		if (s != null)
		{
			hash = 0x811c9dc5;
			// Multiplying by the FNV prime is meant to wrap modulo 2^32.
			unchecked
			{
				for (int i = 0; i < s.Length; ++i)
				{
					hash = ((uint)s[i] ^ hash) * 16777619;
				}
			}
		}

		return hash;
	}


}
