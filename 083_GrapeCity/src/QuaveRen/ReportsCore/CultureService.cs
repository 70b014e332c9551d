/*
 * Picks a default report-definition template sized in inches or centimetres, following the user's
 * locale measurement system. The constructor queries Windows once and caches the answer, and
 * DefaultRdlFormat then returns the matching template, whose {0} placeholder sits just before the
 * closing Report element.
 */
using GrapeCity.QuaveRen.ReportsCore.Tools;
using System.Runtime.InteropServices;
using System.Text;

namespace GrapeCity.QuaveRen.ReportsCore
{
    internal sealed class CultureService
    {
        private const int LOCALE_IMEASURE = 0xD;

        private const string defaultRdlFormatInch =
            @"<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
	<Width>6.5in</Width>
	<Body>
		<Height>2in</Height>
	</Body>
{0}</Report>";

        private const string defaultRdlFormatCm =
            @"<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
	<Width>16cm</Width>
	<Body>
		<Height>5cm</Height>
	</Body>
{0}</Report>";

        private readonly bool _isMetric;

        internal string DefaultRdlFormat
        {
            get
            {
                return _isMetric ? defaultRdlFormatCm : defaultRdlFormatInch;
            }
        }

        [DllImport("kernel32.dll")]
        public static extern int GetLocaleInfo(uint Locale, uint LCType, [Out] StringBuilder lpLCData, int cchData);

        [DllImport("kernel32.dll")]
        public static extern uint GetUserDefaultLCID();

        internal CultureService()
        {
            _isMetric = IsMetricSytem();
        }

        private static bool IsMetricSytem()
        {
            uint lcid = GetUserDefaultLCID();
            var result = new StringBuilder(10);
            // A zero return means the Windows call failed, so the .NET current region decides;
            // otherwise the locale string "0" marks metric, and any other value, such as "1",
            // counts as non-metric.
            if (GetLocaleInfo(lcid, LOCALE_IMEASURE, result, (int)result.Capacity) == 0)
            {
                return System.Globalization.RegionInfo.CurrentRegion.IsMetric;
            }
            return result.ToString() == "0";
        }
    }
}
