/*
 * Computes a 32-bit FNV-1a hash: each UTF-16 unit is XORed into the offset basis, then multiplied
 * by the FNV prime; null yields zero.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class FnvHash
    {
        internal static uint ComputeHash(string s)
        {
            uint num = 0u;
            if (s != null)
            {
                num = 2166136261u;
                int i = 0;
                while (i < s.Length)
                {
                    num = ((uint)s[i] ^ num) * 16777619u;
                    i++;
                }
            }
            return num;
        }
    }
}
