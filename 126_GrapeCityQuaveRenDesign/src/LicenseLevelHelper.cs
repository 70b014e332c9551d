using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Design
{
    /// <summary>
    /// Provides the license level of the report designer.
    /// </summary>
    internal static class LicenseLevelHelper
    {
        /// <summary>
        /// Read once from a throwaway PageReport when this class is first used, then reused for the
        /// process.
        /// </summary>
        internal static readonly LicenseLevel LicenseLevel = new PageReport().LicenseLevel;
    }
}
