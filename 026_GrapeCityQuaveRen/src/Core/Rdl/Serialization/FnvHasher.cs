/*
 * Hashes a string into a 32-bit value, folding in each character by XOR and then multiplication.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    sealed class FnvHasher
    {
        internal static uint ComputeHash(string s)
        {
            uint hash = 0;
			string text = s;
			// Null hashes to 0, while an empty string returns the starting constant.
			if (text != null)
			{
				hash = 0x811c9dc5;
				for (int i = 0; i < s.Length; i++)
				{
					char c = s[i];
					hash = ((c ^ hash) * 0x1000193);
				}
			}
			return hash;
		}
	}
}
