/*
 * Holds map licensing state, which is fixed at construction: whether maps count as licensed, and
 * the banner text exactly as passed in.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class MapLicenseProvider : IMapLicenseProvider
    {
        public MapLicenseProvider(LicenseLevel? level, string mapLicenseBanner)
        {
            // Only Professional and ProfessionalTrial count as licensed; a null level or any other
            // level gives false.
            this.IsLicensed = (level != null && (level == LicenseLevel.Professional || level == LicenseLevel.ProfessionalTrial));
            this.MapLicenseBanner = mapLicenseBanner;
        }

        public bool IsLicensed { get; private set; }

        public string MapLicenseBanner { get; private set; }
    }
}
