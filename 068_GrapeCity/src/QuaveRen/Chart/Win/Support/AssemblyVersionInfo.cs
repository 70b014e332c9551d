/*
 * Holds one version string constant, matching the version inside the referenced assembly names.
 */
using System;

namespace GrapeCity.QuaveRen.Chart.Win.Support {
    internal static class AssemblyVersionInfo {
        public const string Version = "15.0.1.0";
    }
}
