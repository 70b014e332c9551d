/*
 * Chooses default page width and height from the Windows user locale's paper size code, which is
 * read through kernel32 on every property access.
 */
using System.Runtime.InteropServices;
using System.Text;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	internal static class LocalePaperDefaults
	{
		private const uint LOCALE_IPAPERSIZE = 0x100a;

		[DllImport("kernel32.dll")]
		private static extern uint GetUserDefaultLCID();

		[DllImport("kernel32.dll")]
		private static extern int GetLocaleInfo(uint Locale, uint LCType, [Out] StringBuilder lpLCData, int cchData);

		private static int LocalePaperSize
		{
			get
			{
				uint i_locale = GetUserDefaultLCID();
				StringBuilder sb = new StringBuilder(10);
				int size = GetLocaleInfo(i_locale, LOCALE_IPAPERSIZE, sb, sb.Capacity);
				// The returned count includes the terminating null, so size - 1 characters are
				// parsed; a failed call or unparsable text gives 1.
				return size > 0 && int.TryParse(sb.ToString().Substring(0, size - 1), out var ret) ? ret : 1;
			}
		}

		public static Length PageDefaultHeight
		{
			get
			{
				// Only codes 5, 8 and 9 get their own size; any other code, including the fallback
				// 1, gives 8.5in by 11in.
				switch (LocalePaperSize)
				{
					case 5:
						return new Length("14in");
					case 8:
						return new Length("16.5in");
					case 9:
						return new Length("11.7in");
					default:
						return new Length("11in");
				}
			}
		}

		public static Length PageDefaultWidth
		{
			get
			{
				switch (LocalePaperSize)
				{
					case 5:
						return new Length("8.5in");
					case 8:
						return new Length("11.7in");
					case 9:
						return new Length("8.3in");
					default:
						return new Length("8.5in");
				}
			}
		}
	}
}
