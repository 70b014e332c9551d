/*
 * Hashes a string to 32 bits with FNV-1a, one UTF-16 char per step; null gives 0.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
    internal sealed class Fnv1aHasher
    {
        internal static UInt32 ComputeHash(string value)
        {
            if (value == null) return 0;
            UInt32 hash = 2166136261;
            // Multiplication overflow wraps modulo 2^32 in the default unchecked context.
            foreach (char c in value) hash = ((((UInt32)c) ^ hash) * 16777619);
            return hash;
        }
    }
}
