/*
 * Computes a 32-bit FNV-1a hash of a string, one UTF-16 character per step.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal sealed class FnvHasher
    {
        internal static uint ComputeFnv1a(string value)
        {
            uint result = default(uint);
            // A null string hashes to zero, while an empty string returns the starting value
            // unchanged.
            if (value != null)
            {
                result = 2166136261u;
                for (int i = 0; i < value.Length; i++)
                {
                    // Each whole character is XORed in before the multiply, rather than each of
                    // its bytes.
                    result = ((uint)value[i] ^ result) * 16777619u;
                }
            }
            return result;
        }
    }
}
