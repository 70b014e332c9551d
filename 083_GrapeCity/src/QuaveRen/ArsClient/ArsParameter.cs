/*
 * Serializable holder for a named parameter with its domain and a list of string values.
 */
using System;

namespace GrapeCity.QuaveRen.ArsClient
{
    [Serializable]
    public sealed class ArsParameter
    {
        public string Name { get; set; }
        public string Domain { get; set; }
        public string[] Values { get; set; }
    }
}
