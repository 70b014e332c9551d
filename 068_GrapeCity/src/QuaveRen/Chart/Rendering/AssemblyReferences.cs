/*
 * Constant strings naming a strong-named companion assembly and a type inside it, in
 * assembly-qualified form.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal static class AssemblyReferences {
        /// <summary>
        /// The same token string is embedded in both names below, so all three constants must
        /// change together.
        /// </summary>
        public const string PublicKeyToken = "cc4967777c49a3ff";
        public const string ChartWinAssemblyName = "GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        public const string NodeSerializerTypeName = "GrapeCity.QuaveRen.Chart.Win.Serialization.NodeSerializer, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        public const string EditorsNamespace = "GrapeCity.QuaveRen.Chart.Win.Editors";
    }
}
