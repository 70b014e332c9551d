/*
 * Computes a 32-bit FNV-1a hash over a string, returning 0 for null and the offset basis for an
 * empty string.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal sealed class StringHasher
    {
        const uint FnvOffsetBasis = 2166136261;
        const uint FnvPrime = 16777619;
        internal static uint ComputeFnv1aHash(string s)
        {
            uint x = 0;
            if (s == null)
                return x;
            x = FnvOffsetBasis;
            // Each UTF-16 char is XORed in as one 16-bit unit, not split into bytes, and the
            // product wraps modulo 2^32.
            foreach (var c in s)
                x = (x ^ c) * FnvPrime;
            return x;
        }
    }
}
