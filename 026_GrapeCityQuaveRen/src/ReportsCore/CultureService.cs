/*
 * Picks one of two default report-definition templates, depending on whether the user's locale
 * reports metric measurement. The constructor queries the Win32 locale once and caches the answer,
 * so DefaultRdlFormat never calls native code itself. Each template keeps a {0} slot for extra
 * elements just before the closing tag.
 */
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace GrapeCity.QuaveRen.ReportsCore
{
	/// <summary>
	/// Service about the current culture.
	/// </summary>
	internal sealed class CultureService
	{
		[DllImport("kernel32.dll")]
		public static extern uint GetUserDefaultLCID();

		[DllImport("kernel32.dll")]
		public static extern int GetLocaleInfo(uint Locale, uint LCType,
			[Out] StringBuilder lpLCData, int cchData);

		private const uint LOCALE_IMEASURE = 13;

		private readonly bool _isMetric;
		private const string defaultRdlFormatInch =
			"<Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition\">\r\n" +
			"\t<Width>6.5in</Width>\r\n" +
			"\t<Body>\r\n" +
			"\t\t<Height>2in</Height>\r\n" +
			"\t</Body>\r\n" +
			"{0}" +
			"</Report>";
		private const string defaultRdlFormatCm =
			"<Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition\">\r\n" +
			"\t<Width>16cm</Width>\r\n" +
			"\t<Body>\r\n" +
			"\t\t<Height>5cm</Height>\r\n" +
			"\t</Body>\r\n" +
			"{0}" +
			"</Report>";

		internal CultureService()
		{
			_isMetric = IsMetricSytem();
		}

		internal string DefaultRdlFormat
		{
			get { return _isMetric ? defaultRdlFormatCm : defaultRdlFormatInch; }
		}

		// https://msdn.microsoft.com/en-us/library/ms776294
		private static bool IsMetricSytem()
		{
			uint cultureID = GetUserDefaultLCID();
			var builder = new StringBuilder(10);

			// The buffer capacity of 10 is passed as the size limit. A return of 0 means the
			// native call failed, and the code then falls back to RegionInfo.CurrentRegion;
			// otherwise a text value of "0" is read as metric.
			int result = GetLocaleInfo(cultureID, LOCALE_IMEASURE, builder, builder.Capacity);

			return result == 0
				? RegionInfo.CurrentRegion.IsMetric
				: builder.ToString() == "0";
		}
	}
}
