/*
 * Derives the map license state from an optional license level, counting only Professional and
 * ProfessionalTrial as licensed, and keeps the banner text as given.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal class MapLicenseProvider : IMapLicenseProvider
	{
		public MapLicenseProvider(LicenseLevel? level, string mapLicenseBanner)
		{
			// A null level equals neither, so it is unlicensed.
			IsLicensed = level == LicenseLevel.Professional || level == LicenseLevel.ProfessionalTrial;
			MapLicenseBanner = mapLicenseBanner;
		}
		
		public bool IsLicensed { get; private set; }
		public string MapLicenseBanner { get; private set; }
	}
}
