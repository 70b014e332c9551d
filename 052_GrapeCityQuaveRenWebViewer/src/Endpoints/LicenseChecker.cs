/*
 * Reads the license level once, thread-safely, from a new PageReport and caches it. CheckLicense
 * throws unless that level is Professional or Ultimate.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal static class LicenseChecker
	{
		private static readonly Lazy<LicenseLevel> _instance = new Lazy<LicenseLevel>(() => new PageReport().LicenseLevel, true);
		
		private static LicenseLevel Instance => _instance.Value;

		public static void CheckLicense()
		{
			if (Instance != LicenseLevel.Professional && Instance != LicenseLevel.Ultimate)
				throw new Exception("Professional license required.");
		}
	}
}
