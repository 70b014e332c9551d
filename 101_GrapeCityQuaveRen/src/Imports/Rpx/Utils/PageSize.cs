/*
 * Sets a report's page width and height from a size in inches, and picks a default page size from
 * the Windows user locale's paper-size setting read through kernel32; GetLocaleDefaultPageSize
 * maps that code to inches and swaps width and height for landscape.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Imports.Rpx.Utils
{
	public static class PageSize
	{
		private const uint LocaleIpapersize = 0x100A;

		[DllImport("kernel32.dll")]
		private static extern int GetLocaleInfo(uint locale, uint lcType, [Out] StringBuilder lpLcData, int cchData);

		[DllImport("kernel32.dll")]
		private static extern uint GetUserDefaultLCID();

		public static void SetPageSize(this Report report, SizeF size)
		{
			// Inches times 1440 gives twips, so 8.5 becomes 12240 twips, which comes back as 8.5in
			// after rounding to two places.
			report.PageWidth = Round(Length.FromTwips(size.Width * 1440, Length.Unit.Inches), 2);
			report.PageHeight = Round(Length.FromTwips(size.Height * 1440, Length.Unit.Inches), 2);
		}

		private static Length Round(Length length, int prec)
			=> new Length(Math.Round(length.OriginalUnit == Length.Unit.Inches ? length.ToInches() : length.ToCentimeters(), prec), length.OriginalUnit);

		public static SizeF GetLocaleDefaultPageSize(bool portrait = true)
		{
			var paperSize = LocalePaperSize();
			switch (paperSize)
			{
				case 5:
					return portrait ? new SizeF(8.5f, 14) : new SizeF(14, 8.5f);
				case 8:
					return portrait ? new SizeF(11.69f, 16.54f) : new SizeF(16.54f, 11.69f);
				case 9:
					return portrait ? new SizeF(8.27f, 11.69f) : new SizeF(11.69f, 8.27f);
				default:
					return portrait ? new SizeF(8.5f, 11) : new SizeF(11, 8.5f);
			}
		}

		public static int LocalePaperSize()
		{
			var locale = GetUserDefaultLCID();
			var sb = new StringBuilder(10);
			var size = GetLocaleInfo(locale, LocaleIpapersize, sb, sb.Capacity);
			int ret;
			if (size > 0)
			{
				// The returned count includes the terminating null, hence size - 1. A failed call
				// or unparsable text gives 1, which lands on the 8.5 by 11 default.
				if (!int.TryParse(sb.ToString().Substring(0, size - 1), out ret))
				{
					ret = 1;
				}
			}
			else
			{
				ret = 1;
			}

			return ret;
		}

	}
}
