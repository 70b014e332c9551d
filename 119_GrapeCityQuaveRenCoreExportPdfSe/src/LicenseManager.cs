/*
 * Decides once per process whether the professional license level applies, and loads localized
 * evaluation text as a side effect. The first read of IsPro triggers the lazy scan. That scan
 * keeps the loaded assemblies whose public key matches the constant, picks the export assembly by
 * name, and reads the IsProFeaturePermitted property through reflection. PdfProEvaluation and
 * EvalMessageFontFamily hold resource values only after that scan finds the assembly; until then
 * they keep their built-in defaults.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Globalization;
using System.Resources;
using System.Text;

namespace GrapeCity.QuaveRen.Core.Export.Pdf.Section
{
	internal static class LicenseManager
	{
		/// <summary>
		/// Compared with each assembly's public key rendered as concatenated two-digit uppercase
		/// hex.
		/// </summary>
		private const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

		internal static string PdfProEvaluation { get; private set; } = "PDF/A and PDF/UA conformance, PDF digital signature\r\nand related APIs are only applicable with\r\nProfessional Edition of QuaveRen Developer.";

		internal static string EvalMessageFontFamily { get; private set; } = "Arial";

		internal static bool IsPro => _licenseLevel.Value;

		/// <summary>
		/// Lazy runs this scan at most once, and every later IsPro read returns the cached result.
		/// </summary>
		private static Lazy<bool> _licenseLevel =
				new Lazy<bool>(() =>
				{
					var assemblies = AppDomain.CurrentDomain.GetAssemblies()
						.Where(x => string.Join("", x.GetName().GetPublicKey().Select(b => string.Format("{0:X2}", b))) == PublicKey)
						.ToArray();

					var currentAssembly = assemblies.FirstOrDefault(x => x.GetName().Name == "GrapeCity.QuaveRen.Export.Pdf");
					// If the export assembly is not loaded, the message defaults stay unchanged
					// and the result is false.
					if (currentAssembly != null)
					{
						bool isPro = GetLicenseLevel(currentAssembly, "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport");
						int majorVersion = currentAssembly.GetName().Version.Major;
						var rm = new ResourceManager("GrapeCity.QuaveRen.Export.Pdf.Resources", currentAssembly);
						// The major version is substituted into the resource format string, so
						// version 3 fills {0} with "3".
						PdfProEvaluation = string.Format(rm.GetString("PdfProEvaluation", CultureInfo.CurrentCulture), majorVersion);
						EvalMessageFontFamily = string.Format(rm.GetString("EvalMessageFontFamily", CultureInfo.CurrentCulture), majorVersion);
						return isPro;
					}

					return false;
				});

		private static bool IsProCheck(int licenseLevel)
		{
			int[] levels = new int[] { 2, 4 };
			return levels.Any(x => x == licenseLevel);
		}

		private static bool GetLicenseLevel(Assembly assembly, string type)
		{
			var o = assembly.GetType(type);
			if (o == null) 
				return false;

			// An instance is created so that an instance property can be read; for a static
			// property the argument is ignored.
			var obj = Activator.CreateInstance(o);

			var prop = o.GetProperty("IsProFeaturePermitted", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
			if (prop == null) return false;

			return (bool) prop.GetValue(obj);
		}
	}
}
