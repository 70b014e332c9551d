/*
 * Serializable description of a report parameter: its prompt and data type; flags for multiple,
 * null, blank, hidden and select-all values; its allowed and current values; and the names of
 * dependent parameters. The class holds data only, and no logic here reads or checks these
 * properties.
 */
using System;

namespace GrapeCity.QuaveRen.ArsClient
{
    [Serializable]
    public sealed class ArsParameterInfo
    {
        public string Name { get; set; }

        public string Prompt { get; set; }

        public bool MultiValue { get; set; }

        public bool Nullable { get; set; }

        public bool SelectAllEnabled { get; set; }

        public string State { get; set; }

        public bool DefinesValidValues { get; set; }

        public string DataType { get; set; }

        public ArsParameterInfoValue[] AvailableValues { get; set; }

        public bool DateOnly { get; set; }

        public ArsParameterValue[] Values { get; set; }

        public bool AllowBlank { get; set; }

        public bool MultiLine { get; set; }

        public bool Hidden { get; set; }

        public string[] DependentParameters { get; set; }

        public string SelectAllValue { get; set; }
    }
}
