namespace GrapeCity.QuaveRen.Chart.Rendering
{
    using System;

    /// <summary>
    /// Design-time assembly and type names; these are resolved by name at run time, so the version
    /// and token must match the shipped design assembly.
    /// </summary>
    internal static class AssemblyNames // constants
    {
        /// <summary>
        /// The public key token
        /// </summary>

        public const string PublicKeyToken = "cc4967777c49a3ff";

        /// <summary>
        /// The chart design assembly
        /// </summary>
        public const string ChartDesignAssembly
            = "GrapeCity.QuaveRen.Chart.Win, Version=18.0.4.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

        /// <summary>
        /// The node serializer type name
        /// </summary>
        public const string NodeSerializerTypeName = "GrapeCity.QuaveRen.Chart.Win.Serialization.NodeSerializer, GrapeCity.QuaveRen.Chart.Win, Version=18.0.4.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

        /// <summary>
        /// The chart editors namespace
        /// </summary>
        public const string ArChartEditorsNs
            = "GrapeCity.QuaveRen.Chart.Win.Editors";
    }

}
