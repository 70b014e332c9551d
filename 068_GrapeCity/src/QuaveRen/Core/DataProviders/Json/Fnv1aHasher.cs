/*
 * Hashes a string to 32 bits by XOR-then-multiply over each character; null yields 0.
 */
namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
    internal sealed class Fnv1aHasher
    {
        internal static uint ComputeHash(string a)
        {
            uint num = 0u;
            string text = a;
            if (text != null)
            {
                // Empty strings skip the loop and return this starting value.
                num = 2166136261u;
                int num2 = 0;
                while (num2 < a.Length)
                {
                    // Mixes in whole UTF-16 characters, not bytes.
                    num = (a[num2] ^ num) * 16777619u;
                    num2++;
                }
            }
            return num;
        }
    }
}
