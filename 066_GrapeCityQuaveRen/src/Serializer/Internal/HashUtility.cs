/*
 * Computes a 32-bit FNV-1a hash by XORing each UTF-16 char into the hash and then multiplying by
 * the prime; null yields 0, and an empty string yields the initial value.
 */
namespace GrapeCity.QuaveRen.Serializer.Internal
{
    internal sealed class HashUtility
    {
        internal static uint ComputeStringHash(string s)
        {
            uint hash = 0;
            if (s != null)
            {
                uint fnvInitial = 2166136261u;
                uint fnvPrime = 16777619;

                hash = fnvInitial;
                int len = s.Length;
                for (int i = 0; i < len; i++)
                    hash = (s[i] ^ hash) * fnvPrime;
            }
            return hash;
        }
    }
}
