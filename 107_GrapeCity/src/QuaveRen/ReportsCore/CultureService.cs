/*
 * Decides once, at construction, whether measurements follow the metric system, and picks a
 * matching default report-definition template. Non-Windows platforms count as metric, and so does
 * any failure of the Windows locale query. On Windows, the user's default locale is asked for its
 * measurement setting through kernel32, with the current region as the fallback.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace GrapeCity.QuaveRen.ReportsCore
{
    internal sealed class CultureService
    {
        private readonly bool _isMetric;

        internal CultureService()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                _isMetric = true;
            }
            else
            {
                try
                {
                    _isMetric = IsMetricSystem();
                }
                catch
                {
                    _isMetric = true;
                }
            }
        }

        private const int LOCALE_IMEASURE = 13;
        [DllImport("kernel32.dll")]
        public static extern int GetLocaleInfo(uint Locale,
                                       uint LCType,
                                       [Out] System.Text.StringBuilder lpLCData,
                                       int cchData);

        [DllImport("kernel32.dll")]
        public static extern uint GetUserDefaultLCID();

        /// <summary>
        /// Template text with a {0} slot just before the closing Report tag, left for a format call
        /// to fill.
        /// </summary>
        private  const string defaultRdlFormatInch = @"<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
	<Width>6.5in</Width>
	<Body>
		<Height>2in</Height>
	</Body>
{0}</Report>";

        private const string defaultRdlFormatCm = @"<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
	<Width>16cm</Width>
	<Body>
		<Height>5cm</Height>
	</Body>
{0}</Report>";

        internal string DefaultRdlFormat => _isMetric ? defaultRdlFormatCm : defaultRdlFormatInch;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsMetricSystem()
        {
            uint val = GetUserDefaultLCID();
            StringBuilder sb = new StringBuilder(10);
            // The 13 here is the same value as LOCALE_IMEASURE; a zero return means the call
            // failed, so the region setting decides instead.
            if (GetLocaleInfo(val, 13, sb, sb.Capacity) == 0)
            {
                return RegionInfo.CurrentRegion.IsMetric;
            }

            // Only the exact text "0" counts as metric; any other result means non-metric.
            return sb.ToString() == "0";
        }
    }
}
