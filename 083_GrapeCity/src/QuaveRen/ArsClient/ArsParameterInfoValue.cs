/*
 * Serializable label and value pair listed as an available parameter value.
 */
using System;

namespace GrapeCity.QuaveRen.ArsClient
{
    [Serializable]
    public sealed class ArsParameterInfoValue
    {
        public string Label { get; set; }

        public string Value { get; set; }
    }
}
