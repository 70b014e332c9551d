/*
 * Works out, once and lazily, the license level of the loaded reporting assemblies and holds the
 * evaluation notice texts. The static constructor formats default notices from this assembly's
 * resources and sets up a Lazy that filters loaded assemblies by a fixed public key string. The
 * Lazy returns Professional when a named test assembly is loaded; otherwise it reads a
 * LicenseLevel property from a PageReport type in this or a core assembly, with a viewer type as
 * fallback. Evaluating it may replace the notices, so GetEvalMessage can return different text
 * before and after the first GetLicenseLevel call.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using Res = GrapeCity.QuaveRen.Rendering.Properties.Resources;

namespace GrapeCity.QuaveRen.Rendering
{
	internal static class LicenseManager
	{
		/// <summary>
		/// Evaluated on the first GetLicenseLevel call; Lazy's default mode runs the factory once
		/// even with concurrent callers.
		/// </summary>
		private static Lazy<LicenseLevel> _licenseLevel;

		private static string evalMessagePro;

		private static string evalMessageStd;

		static LicenseManager()
		{
			evalMessagePro = string.Format(Res.EvaluationNoticePro, Res.ArVersion, Res.CopyrightYear);
			evalMessageStd = string.Format(Res.EvaluationNotice, Res.ArVersion, Res.CopyrightYear);

			_licenseLevel = new Lazy<LicenseLevel>(() =>
			{
				// Each assembly's public key is rendered as two uppercase hex digits per byte and
				// compared with the fixed string.
				var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(x =>
				 {
					 return string.Join("", x.GetName().GetPublicKey().Select(b => $"{b:X2}")) ==
						"0024000004800000" + "9400000006020000" + "0024000052534131" + "0004000001000100" + "BB67C7E8F5D1E82A" + "067C1ECB6FFB56AC" +
						"ED7EAC9802B3C54F" + "60BF49E73D0FB7AD" + "F624EABFF0E6F68E" + "A80A7D8B4E17D285" + "5A7F5001CB4E178C" + "A972C23E406E1B65" +
						"7581067C3E16EE6A" + "9C34F065531B0778" + "F15391F77A0207CA" + "2532E484BFDED700" + "2CE3BEF524C17211" + "87CBFFDADD863860" +
						"C455CE675679164F" + "313329A8B96E0DB5";
				 }).ToArray();

				// Test assemblies are checked first, so that the Pro evaluation message is used
				// even when several QuaveRen assemblies are loaded.
				if (assemblies.Any(x => x.GetName().Name == "GrapeCity.QuaveRen.Core.Rendering.Tests" ||
										x.GetName().Name == "GrapeCity.QuaveRen.Core.Exports.Text.Page.Tests"))
				{
					// For tests
					return LicenseLevel.Professional;
				}

				// Check self.
				if (typeof(LicenseManager).Assembly.GetType("GrapeCity.QuaveRen.PageReport") != null)
				{
					// When this assembly holds the PageReport type, its resources and license
					// level are used and other assemblies are not consulted.
					var assembly = typeof(LicenseManager).Assembly;
					UpdateEvalMessages(assembly, "GrapeCity.QuaveRen.ReportsCore.AssemblyResources.CommonResources");
					return GetLicenseLevel(assembly, "GrapeCity.QuaveRen.PageReport");
				}

				// The first name is preferred; the viewer type is consulted only when the core
				// assembly reports no license.
				var reportsCore = assemblies.FirstOrDefault(x => x.GetName().Name == "GrapeCity.QuaveRen") ??
					assemblies.FirstOrDefault(x => x.GetName().Name == "DataDynamics.Reports");
				if (reportsCore != null)
				{
					UpdateEvalMessages(reportsCore, "GrapeCity.QuaveRen.ReportsCore.AssemblyResources.CommonResources");
					var level = GetLicenseLevel(reportsCore, "GrapeCity.QuaveRen.PageReport");
					var viewer = assemblies.FirstOrDefault(x => x.GetName().Name == "GrapeCity.QuaveRen.Viewer.Win");
					if (level == LicenseLevel.None && viewer != null)
					{
						level = GetLicenseLevel(viewer, "GrapeCity.QuaveRen.Viewer.Win.Viewer");
					}
					return level;
				}
				return LicenseLevel.None;
			});
		}

		/// <summary>
		/// Creates an instance of the named type and reads its LicenseLevel property, public or
		/// not, instance or static; a missing type or property gives None.
		/// </summary>
		private static LicenseLevel GetLicenseLevel(Assembly assembly, string type)
		{
			var documentType = assembly.GetType(type);
			if (documentType == null)
				return LicenseLevel.None;

			var instance = Activator.CreateInstance(documentType);
			var prop = documentType.GetProperty(
				"LicenseLevel",
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
			if (prop == null)
				return LicenseLevel.None;

			return (LicenseLevel)prop.GetValue(instance);
		}

		private static void UpdateEvalMessages(Assembly assembly, string resourcesPath)
		{
			// Notices get only the major version, so version 16.2 is shown as 16, and use the
			// current culture's resource strings.
			var majorVersion = assembly.GetName().Version.Major;
			var resources = new ResourceManager(resourcesPath, assembly);
			evalMessagePro = string.Format(resources.GetString("EvaluationNoticePro", CultureInfo.CurrentCulture), majorVersion, Res.CopyrightYear);
			evalMessageStd = string.Format(resources.GetString("EvaluationNotice", CultureInfo.CurrentCulture), majorVersion, Res.CopyrightYear);
		}

		public static LicenseLevel GetLicenseLevel()
		{
			return _licenseLevel.Value;
		}

		/// <summary>
		/// Selects the Pro notice when pro is true, otherwise the standard one.
		/// </summary>
		public static string GetEvalMessage(bool pro)
		{
			return pro ? evalMessagePro : evalMessageStd;
		}
	}
}
