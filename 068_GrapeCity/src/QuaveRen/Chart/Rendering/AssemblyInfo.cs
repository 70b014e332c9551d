namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal static class AssemblyInfo {
        public const string AssemblyVersion = "15.0.1.0";
    }
}
