/*
 * Serializable parameter value string, paired with a flag marking it special.
 */
using System;

namespace GrapeCity.QuaveRen.ArsClient
{
    [Serializable]
    public sealed class ArsParameterValue
    {
        public string Value { get; set; }

        public bool IsSpecial { get; set; }
    }
}
