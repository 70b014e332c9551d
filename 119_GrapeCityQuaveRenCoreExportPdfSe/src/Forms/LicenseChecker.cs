/*
 * Decides once, on first use, whether pro PDF features are licensed. It looks among loaded
 * assemblies for one whose public key matches PublicKey and whose name is the first dotted segment
 * of the executing assembly's name plus ".QuaveRen.Export.Pdf". Through reflection it reads an
 * IsProFeaturePermitted property from a type in that assembly and loads the evaluation message and
 * font family from its resources. Until IsLicensed is first read, EvaluationMessage and
 * EvaluationFontFamily return their built-in defaults.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;

namespace GrapeCity.QuaveRen.Core.Export.Pdf.Section.Forms
{
	internal static class LicenseChecker
	{
		private const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

		/// <summary>
		/// Runs its factory on the first IsLicensed read; a Lazy built from a delegate alone runs
		/// that delegate once even across threads.
		/// </summary>
		private static System.Lazy<bool> _licenseLevel;

		private static string evaluationMessage = "PDF/A and PDF/UA conformance, PDF digital signature\r\nand related APIs are only applicable with\r\nProfessional Edition of QuaveRen Developer.";

		private static string evaluationFontFamily = "Arial";

		static LicenseChecker()
		{
			LicenseChecker._licenseLevel = new System.Lazy<bool>(delegate()
			{
				// For an executing assembly named "A.B.C" the prefix is "A".
				Lazy<string> lazy = new Lazy<string>(() => Assembly.GetExecutingAssembly().GetName().Name.Split(new char[]
				{
					'.'
				}).First<string>());
				Assembly[] array = AppDomain.CurrentDomain.GetAssemblies().Where(delegate(Assembly candidate)
				{
					AssemblyName name = candidate.GetName();
					// Key bytes become two-digit uppercase hex joined without separators, the same
					// form as PublicKey, so the comparison is a plain string match.
					string text = string.Join("", from keyByte in name.GetPublicKey()
					select string.Format("{0:X2}", keyByte));
					return text == PublicKey;
				}).ToArray<Assembly>();
				Assembly assembly = array.FirstOrDefault((Assembly candidate) => candidate.GetName().Name == lazy.Value + ".QuaveRen.Export.Pdf");
				if (assembly != null)
				{
					bool flag = !LicenseChecker.IsProFeaturePermitted(assembly, "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport");
					int major = assembly.GetName().Version.Major;
					// Both resource strings are formatted with the assembly's major version as
					// argument {0}.
					ResourceManager resourceManager = new ResourceManager("GrapeCity.QuaveRen.Export.Pdf.Resources", assembly);
					LicenseChecker.EvaluationMessage = string.Format(resourceManager.GetString("PdfProEvaluation", CultureInfo.CurrentCulture), major);
					LicenseChecker.EvaluationFontFamily = string.Format(resourceManager.GetString("EvalMessageFontFamily", CultureInfo.CurrentCulture), major);
					return !flag;
				}
				// Without a matching assembly the result is unlicensed and both evaluation texts
				// keep their defaults.
				return false;
			});
		}

		/// <summary>
		/// Returns false if the type or the property is missing; otherwise it creates an instance
		/// with the parameterless constructor and returns the bool property value. The binding
		/// flags let a static or non-public property match as well.
		/// </summary>
		private static bool IsProFeaturePermitted(Assembly assembly, string typeName)
		{
			Type type = assembly.GetType(typeName);
			if (type == null)
			{
				return false;
			}
			object obj = Activator.CreateInstance(type);
			PropertyInfo property = type.GetProperty("IsProFeaturePermitted", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
			if (property == null)
			{
				return false;
			}
			return (bool)property.GetValue(obj);
		}

		internal static bool IsLicensed
		{
			get
			{
				return LicenseChecker._licenseLevel.Value;
			}
		}

		internal static string EvaluationMessage
		{
			get
			{
				return LicenseChecker.evaluationMessage;
			}
			private set
			{
				LicenseChecker.evaluationMessage = value;
			}
		}

		internal static string EvaluationFontFamily
		{
			get
			{
				return LicenseChecker.evaluationFontFamily;
			}
			private set
			{
				LicenseChecker.evaluationFontFamily = value;
			}
		}
	}
}
