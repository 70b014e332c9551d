/*
 * Builds the XML text of a new, empty report definition sized to the user's locale and default
 * printer. The static constructor runs once and stores the measurement system and the printer's
 * paper size in static fields. The instance properties turn those into centimetre or inch strings,
 * and use the locale paper-size code when no printer size was read. GetDefaultReport then fills
 * the fixed-page template or the plain template with these strings.
 */
using System;
using System.Drawing.Printing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	internal sealed class DesignerCultureService
	{
	  /// <summary>
	  /// Placeholders: {0} report width, {1} page width, {2} page height, {3} one margin used on
	  /// all four sides, {4} body height, {5} extra markup placed just before the closing Report
	  /// tag.
	  /// </summary>
	  private const string DefaultRdlFormat =
			@"<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
	<Width>{0}</Width>
	<PageWidth>{1}</PageWidth>
	<PageHeight>{2}</PageHeight>
	<LeftMargin>{3}</LeftMargin>
	<TopMargin>{3}</TopMargin>
	<RightMargin>{3}</RightMargin>
	<BottomMargin>{3}</BottomMargin>
	<Body>
		<Height>{4}</Height>
	</Body>
{5}</Report>";

		/// <summary>
		/// Page width also serves as report width, and page height as body height, so only four
		/// arguments are needed.
		/// </summary>
		private const string DefaultFplFormat =
			@"<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
	<Width>{0}</Width>
	<PageWidth>{0}</PageWidth>
	<PageHeight>{1}</PageHeight>
	<LeftMargin>{2}</LeftMargin>
	<TopMargin>{2}</TopMargin>
	<RightMargin>{2}</RightMargin>
	<BottomMargin>{2}</BottomMargin>
	<Body>
		<Height>{1}</Height>
		<ReportItems><FixedPage Name=""FixedPage1""><Pages><Page>
		</Page></Pages></FixedPage></ReportItems>
	</Body>
{3}</Report>";

		/// <summary>
		/// Stays 0 when no valid printer exists, which makes the page properties use
		/// LocalePaperSize instead.
		/// </summary>
		private static readonly int _defaultWidth;
		private static readonly int _defaultHeight;

		private static readonly bool _isMetric;
		private const int LOCALE_IMEASURE = 13;
		private const uint LOCALE_IPAPERSIZE = 0x0100A;

		static DesignerCultureService()
		{
			// Set before the printer check so that the unit choice still applies when the early
			// return below is taken.
			_isMetric = IsMetricSystem();
			using (var doc = new PrintDocument())
			{
				if (!doc.PrinterSettings.IsValid)
				{
					return;
				}
				_defaultWidth = doc.DefaultPageSettings.PaperSize.Width;
				_defaultHeight = doc.DefaultPageSettings.PaperSize.Height;
			}
		}

		[DllImport("kernel32.dll")]
		private static extern uint GetUserDefaultLCID();

		[DllImport("kernel32.dll")]
		private static extern int GetLocaleInfo(uint Locale, uint LCType, [Out] StringBuilder lpLCData, int cchData);

		private static bool IsMetricSystem()
		{
			var lcid = GetUserDefaultLCID();
			var outStr = new StringBuilder(10);
			// ReSharper disable once AssignNullToNotNullAttribute
			if (GetLocaleInfo(lcid, LOCALE_IMEASURE, outStr, outStr.Capacity) == 0)
			{
				// Taken when the Win32 call fails and returns 0; the .NET region setting decides
				// instead.
				return RegionInfo.CurrentRegion.IsMetric;
			}
			return outStr.ToString() == "0"; // 0 means metric (SI), 1 - US (yes, it's reversed)
		}

		private static int LocalePaperSize
		{
			get
			{
				var lcid = GetUserDefaultLCID();
				var outStr = new StringBuilder(10);
				var len = GetLocaleInfo(lcid, LOCALE_IPAPERSIZE, outStr, outStr.Capacity);
				var paperSize = 1; // 1- Letter 
				// The returned length counts the terminating null, hence len - 1. A failed parse
				// sets paperSize to 0, so it is reset to Letter (1).
				if (len > 0 && !int.TryParse(outStr.ToString().Substring(0, len - 1), out paperSize))
				{
					paperSize = 1;
				}
				return paperSize;
			}
		}

		private string DefaultReportWidth => _isMetric ? "16cm" : "6.5in";
	  private string DefaultReportHeight => _isMetric ? "5cm" : "2in";

		private string PageDefaultHeight
		{
			get
			{
				if (_defaultHeight > 0)
				{
					// Paper sizes are in hundredths of an inch, so 1100 becomes 27.94, rounded to
					// 27.9cm, or 11in. The invariant culture keeps a dot as the decimal separator.
					return _isMetric ? Math.Round(_defaultHeight * 0.0254, 1).ToString(CultureInfo.InvariantCulture) + "cm" :
																	Math.Round((_defaultHeight * 0.01), 1).ToString(CultureInfo.InvariantCulture) + "in";
				}
				var paperSize = LocalePaperSize;
				switch (paperSize)
				{
					case 5:
						return _isMetric ? "35.6cm" : "14in";
					case 8:
						return _isMetric ? "42cm" : "16.5in";
					case 9:
						return _isMetric ? "29.7cm" : "11.7in";
					// Code 1 and any code not listed get the Letter size.
					default:
						return _isMetric ? "27.94cm" : "11in";
				}
			}
		}

		private string PageDefaultWidth
		{
			get
			{
				if (_defaultWidth > 0)
				{
					return _isMetric ? Math.Round(_defaultWidth * 0.0254, 1).ToString(CultureInfo.InvariantCulture) + "cm" :
																	Math.Round((_defaultWidth * 0.01), 1).ToString(CultureInfo.InvariantCulture) + "in";
				}
				var paperSize = LocalePaperSize; 
				switch (paperSize)
				{
					case 5:
						return _isMetric ? "21.6cm" : "8.5in";
					case 8:
						return _isMetric ? "29.7cm" : "11.7in";
					case 9:
						return _isMetric ? "21cm" : "8.3in";
					default:
						return _isMetric ? "21.59cm" : "8.5in";
				}
			}
		}

		private string MarginDefault => _isMetric ? "2.5cm" : "1in";

		internal string GetDefaultReport(ReportType reportType, string customProperties)
		{
			// Normal and Master both use the plain template; only Fpl gets the fixed-page body.
			if (reportType == ReportType.Fpl)
			{
				return string.Format(DefaultFplFormat, PageDefaultWidth, PageDefaultHeight, MarginDefault, customProperties);
			}

			return string.Format(DefaultRdlFormat, DefaultReportWidth, PageDefaultWidth, PageDefaultHeight, MarginDefault, DefaultReportHeight, customProperties);
		}
	}
}
