/*
 * Supplies culture-dependent default dimensions for the report designer: page and report sizes,
 * margins, grid spacing and the initial sizes of report items. Each is given in centimetres when
 * metric applies and in inches otherwise. The metric choice is fixed at construction, either
 * passed in or read from the Windows user locale, with a .NET region fallback. Page size comes
 * from the first configured paper size, or from the locale's paper size when that size is not
 * positive, and it feeds the default report markup templates. A registry keyed by designer type
 * holds preferred component sizes and resolves lookups by walking up the base-type chain.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using System.Text;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	/// <summary>
	/// DesignerCultureService catches information about culture used by designer.
	/// Contains information about "default" dimensions
	/// </summary>
	public sealed class DesignerCultureService
	{
		private const int LOCALE_IMEASURE = 13;
		/// <summary>
		/// This is the Windows locale-info code for the default paper size; LocalePaperSize reads
		/// the answer back as a number string.
		/// </summary>
		private const uint LOCALE_IPAPERSIZE = 4106u;

		/// <summary>
		/// The smallest grid cell the designer offers is derived from this selection-frame hit-test
		/// size in GridUIMinCellSize.
		/// </summary>
		private static readonly Size GridBoundaryHitTestSize = DdrDesigner.Behavior.ControlBodyGlyph.ThinSelectionFrameSize;

		/// <summary>
		/// Preferred initial sizes are keyed by designer type, and the first registration for a
		/// type wins.
		/// </summary>
		private readonly Dictionary<Type, DesignSize> _preferableSizes = new Dictionary<Type, DesignSize>();
		
		internal DesignerCultureService()
		{
			// Locale detection runs once, here; afterwards IsMetric never changes, because its
			// setter is private and only the constructors assign it.
			IsMetric = IsMetricSystem();
		}

		/// <summary>
		/// Lets callers fix the unit system without consulting the locale.
		/// </summary>
		internal DesignerCultureService(bool isMetric)
		{
			IsMetric = isMetric;
		}

		// First attempt is made to locale info from windows API. If it fails
		// internal .Net locale info is used.
		#region Metric system
		private static bool IsMetricSystem()
		{
			// 0x0D is the locale measurement-system query (13), which Windows answers with "0" for
			// metric and "1" for US units. A zero return means the call failed, so .NET's
			// RegionInfo decides instead.
			uint lcid = NativeMethods.GetUserDefaultLCID();
			StringBuilder localeData = new StringBuilder(10);
			if (NativeMethods.GetLocaleInfo(lcid, 0x0D, localeData, localeData.Capacity) == 0)
				return RegionInfo.CurrentRegion.IsMetric;
			else
				return localeData.ToString() == "0";
		}
		#endregion Metric system

		#region Report sizes

		/// <summary>
		/// Placeholders: {0} is the report width, {1} and {2} the page width and height, {3} all
		/// four margins, {4} the body height, and {5} extra markup placed just before the closing
		/// Report tag.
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
		/// In the fixed-page layout, {0} is both report and page width, {1} both page and body
		/// height, {2} the margins and {3} extra markup. The body holds one empty fixed page named
		/// FixedPage1.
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

		private string DefaultReportWidth
		{
			get
			{
				// 16cm equals A4's 21cm width minus two 2.5cm margins, and 6.5in equals Letter's
				// 8.5in minus two 1in margins.
				return IsMetric ? "16cm" : "6.5in";
			}
		}
		private string DefaultReportHeight
		{
			get
			{
				return IsMetric ? "5cm" : "2in";
			}
		}

		private string DefaultFplReportWidth
		{
			get
			{
				// The string form of the Length is written directly into the markup templates.
				return PageDefaultWidth.ToString();
			}
		}
		private string DefaultFplReportHeight
		{
			get
			{
				return PageDefaultHeight.ToString();
			}
		}

		internal string GetDefaultReport(ReportType reportType, string customProperties)
		{
			// Every type other than Fpl gets the flowing layout: a 16cm by 5cm (6.5in by 2in) body
			// on a page of the default paper size. Example, metric with locale A4 and no positive
			// configured size: page 21cm by 29.7cm, margins 2.5cm.
			if (reportType != ReportType.Fpl)
				return string.Format(
					DefaultRdlFormat,
					DefaultReportWidth,
					DefaultFplReportWidth,
					DefaultFplReportHeight,
					FplMarginDefault,
					DefaultReportHeight,
					customProperties);
			else
				return string.Format(DefaultFplFormat, DefaultFplReportWidth, DefaultFplReportHeight, FplMarginDefault, customProperties);
		}
		#endregion Report sizes

		#region Item sizes

		#region FPL

		internal Length FplMarginDefault
		{
			get
			{
				return (Length)(IsMetric ? "2.5cm" : "1in");
			}
		}
		#endregion FPL

		#region Map
		internal Length MapDefaultWidth
		{
			get
			{
				return new Length(IsMetric ? "15cm" : "6in");
			}
		}
		internal Length MapDefaultHeight
		{
			get
			{
				return new Length(IsMetric ? "10cm" : "4in");
			}
		}

		#endregion Map

		#region TextBox
		internal Length TextboxDefaultWidth
		{
			get
			{
				// Imperial sizes are given in twips at 1440 per inch, then expressed in inches:
				// 1440 is 1in, 360 is 0.25in, 720 is 0.5in, 2880 is 2in, 4320 is 3in.
				return IsMetric ?
					new Length("2.5cm") :
					Length.FromTwips(1440, Length.Unit.Inches);
			}
		}
		internal Length TextboxDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("0.75cm") :
					Length.FromTwips(360, Length.Unit.Inches);
			}
		}
		#endregion TextBox

		#region Generic report items
		internal Length ReportItemDefaultWidth
		{
			get
			{
				return IsMetric ?
					new Length("2.5cm") :
					Length.FromTwips(1440, Length.Unit.Inches);
			}
		}
		internal Length ReportItemDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("2.5cm") :
					Length.FromTwips(1440, Length.Unit.Inches);
			}
		}
		#endregion Generic report items

		#region FormattedText
		internal Length FormattedTextDefaultWidth
		{
			get
			{
				return IsMetric ?
					new Length("5cm") :
					Length.FromTwips(2880, Length.Unit.Inches);
			}
		}
		internal Length FormattedTextDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("1.5cm") :
					Length.FromTwips(720, Length.Unit.Inches);
			}
		}
		#endregion FormattedText

		#region Chart

		internal Length ChartDefaultWidth
		{
			get
			{
				return IsMetric ?
					new Length("7.5cm") :
					Length.FromTwips(4320, Length.Unit.Inches);
			}
		}
		internal Length ChartDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("7.5cm") :
					Length.FromTwips(4320, Length.Unit.Inches);
			}
		}
		internal Length DvChartDefaultWidth
		{
			get
			{
				// This differs from ChartDefaultWidth only in the metric case, 10cm against 7.5cm;
				// both imperial widths are 3in.
				return IsMetric ?
					new Length("10cm") :
					Length.FromTwips(4320, Length.Unit.Inches);
			}
		}
		internal Length DvChartDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("7.5cm") :
					Length.FromTwips(4320, Length.Unit.Inches);
			}
		}
		#endregion Chart & DvChart
		#region BandedList
		internal Length BandedListHeaderFooterDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("0.75cm") :
					Length.FromTwips(360, Length.Unit.Inches);
			}
		}
		internal Length BandedListDetailDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("1.5cm") :
					Length.FromTwips(720, Length.Unit.Inches);
			}
		}
		internal Length BandedListDefaultWidth
		{
			get
			{
				return IsMetric ?
					new Length("5cm") :
					Length.FromTwips(2880, Length.Unit.Inches);
			}
		}
		internal Length BandedListDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("3cm") :
					Length.FromTwips(1440, Length.Unit.Inches);
			}
		}
		#endregion BandedList
		#region Matrix
		internal Length MatrixDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("1.5cm") :
					Length.FromTwips(720, Length.Unit.Inches);
			}
		}
		internal Length MatrixDefaultWidth
		{
			get
			{
				return IsMetric ?
					new Length("5cm") :
					Length.FromTwips(2880, Length.Unit.Inches);
			}
		}
		internal Length MatrixCellDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("0.75cm") :
					Length.FromTwips(360, Length.Unit.Inches);
			}
		}
		internal Length MatrixCellDefaultWidth
		{
			get
			{
				return IsMetric ?
					new Length("2.5cm") :
					Length.FromTwips(1440, Length.Unit.Inches);
			}
		}
		#endregion Matrix

		#region Barcode
		/// <summary>
		/// A zero length in the current unit system, reused by the barcode quiet-zone defaults and
		/// MarginDefault.
		/// </summary>
		internal Length ZeroLength
		{
			get
			{
				return new Length(IsMetric ? "0cm" : "0in");
			}
		}
		#endregion Barcode

		#region Line
		internal Length ColumnSpacingDefault
		{
			get
			{
				return IsMetric ?

					new Length("1.5cm") :
					Length.FromTwips(720, Length.Unit.Inches);
			}
		}

		#endregion Line

		#region Page header/footer
		internal Length PageDefaultHeight
		{
			get
			{
				// A positive height from the first configured paper size wins. Otherwise the
				// locale paper code decides, and any code not listed, including the Letter
				// fallback of 1, yields 11in (27.94cm).
				var ret = PaperSizesProvider.PaperSizes[0].Height;
				if (ret.ToTwips() > 0)
					return ret;
				switch (LocalePaperSize)
				{
					case 9: // A4
						return new Length(IsMetric ? "29.7cm" : "11.7in");
					case 5: // Legal
						return new Length(IsMetric ? "35.6cm" : "14in");
					case 8: // A3
						return new Length(IsMetric ? "42cm" : "16.5in");
				}
				return new Length(IsMetric ? "27.94cm" : "11in");
			}
		}
		internal Length PageDefaultWidth
		{
			get
			{
				// The precedence matches PageDefaultHeight; the fallback 21.59cm equals Letter's
				// 8.5in.
				var ret = PaperSizesProvider.PaperSizes[0].Width;
				if (ret.ToTwips() > 0)
					return ret;
				switch (LocalePaperSize)
				{
					case 9:
						return new Length(IsMetric ? "21cm" : "8.3in");
					case 5:
						return new Length(IsMetric ? "21.6cm" : "8.5in");
					case 8:
						return new Length(IsMetric ? "29.7cm" : "11.7in");
				}
				return new Length(IsMetric ? "21.59cm" : "8.5in");
			}
		}
		internal Length GridSpacingDefault
		{
			// The imperial grid step is 180 twips, i.e. 0.125in.
			get { return IsMetric ? new Length("0.2cm") : Length.FromTwips(180, Length.Unit.Inches); }
		}
		internal Length PageHeaderDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("0.75cm") :
					Length.FromTwips(360, Length.Unit.Inches);
			}
		}
		internal Length PageFooterDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("0.75cm") :
					Length.FromTwips(360, Length.Unit.Inches);
			}
		}
		#endregion Page header/footer

		#region Tablix

		internal Length TablixDefaultWidth
		{
			get
			{
				return IsMetric ?
					new Length("5cm") :
					Length.FromTwips(2880, Length.Unit.Inches);
			}
		}
		internal Length TablixDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("1.5cm") :
					Length.FromTwips(720, Length.Unit.Inches);
			}
		}
		internal Length TablixRowDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("0.75cm") :
					Length.FromTwips(360, Length.Unit.Inches);
			}
		}
		#endregion Tablix

		#region Table

		internal Length TableDefaultWidth
		{
			get
			{
				return IsMetric ?
					new Length("5cm") :
					Length.FromTwips(2880, Length.Unit.Inches);
			}
		}
		internal Length TableDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("2.25cm") :
					Length.FromTwips(1080, Length.Unit.Inches);
			}
		}
		internal Length TableRowDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("0.75cm") :
					Length.FromTwips(360, Length.Unit.Inches);
			}
		}

		internal Length BarcodeQuietZoneDefault
		{
			get
			{
				return ZeroLength;
			}
		}
		internal Length BarcodeQuietZoneTopDefault
		{
			get
			{
				return ZeroLength;
			}
		}
		internal Length BarcodeQuietZoneBottomDefault
		{
			get
			{
				return ZeroLength;
			}
		}
		#endregion Table

		#region Border
		internal Length MarginDefault
		{
			get
			{
				return ZeroLength;
			}
		}

		#endregion Border

		#region GridUI
		internal DesignSize GridUIMinCellSize
		{
			// The selection frame's hit-test size is converted, without scaling, into the current
			// default unit, so the minimum cell tracks that hit area in cm or in.
			get { return ConversionService.ToDesignSizeUnscaled(GridBoundaryHitTestSize, DefaultLengthUnit); }
		}
		#endregion GridUI
		#endregion Item sizes
		
		#region Helper

		internal Length.Unit DefaultLengthUnit => IsMetric ? Length.Unit.Centimeters : Length.Unit.Inches;
		public bool IsMetric { get; private set; }

		private static int LocalePaperSize
		{
			get
			{
				// The locale is queried on every access; the result is not cached.
				uint lcid = NativeMethods.GetUserDefaultLCID();
				StringBuilder localeData = new StringBuilder(10);
				var n = NativeMethods.GetLocaleInfo(lcid, LOCALE_IPAPERSIZE, localeData, localeData.Capacity);
				int size = 1; // Letter
				// GetLocaleInfo returns a character count that includes the terminating null, so
				// the first n - 1 characters hold the number. TryParse sets size to 0 when parsing
				// fails, so it is put back to 1. A failed call (n is 0) also leaves 1, which the
				// page-size getters treat as Letter.
				if (n > 0 && !int.TryParse(localeData.ToString().Substring(0, n - 1), out size))
				{
					size = 1; // Letter
				}
				return size;
			}
		}

		private static readonly Type DefaultDesignerType = typeof(Designers.ReportItemDesigner);

		public void AddPreferableComponentSize(Type itemDesignerType, DesignSize size)
		{
			// A size already registered for the type is kept, and later calls for that type are
			// ignored.
			if (!_preferableSizes.ContainsKey(itemDesignerType))
			{
				_preferableSizes.Add(itemDesignerType, size);
			}
		}

		/// <summary>
		/// The method resolves in order: a direct entry, then an entry registered while the type's
		/// static constructor runs, then the same lookup on BaseType, repeated up the chain until a
		/// size is found.
		/// </summary>
		public DesignSize GetPreferableComponentSize(Type itemDesignerType)
		{
			// Null is reached when the walk passes the root of the hierarchy without a match, so
			// Empty means that no preferred size exists.
			if (itemDesignerType == null)
			{
				return DesignSize.Empty;
			}
			DesignSize result;

			if (_preferableSizes.TryGetValue(itemDesignerType, out result))
			{
				return result;
			}

			// if type constructor was not called, size will not be set
			if (itemDesignerType.TypeInitializer != null)
			{
				// Invoking the static constructor gives the type a chance to register its size
				// before the second lookup. This happens again on every lookup that misses for
				// that type.
				itemDesignerType.TypeInitializer.Invoke(null, null); // init static data
				if (_preferableSizes.TryGetValue(itemDesignerType, out result)) // try get again
				{
					return result;
				}
			}
			// if nothing found, search "down" in inheritance hierarchy
			return GetPreferableComponentSize(itemDesignerType.BaseType);
		}

		#endregion Helper

		#region BulletChart
		public Length BulletChartDefaultWidth
		{
			get
			{
				return IsMetric ?
					new Length("5cm") :
					Length.FromTwips(2880, Length.Unit.Inches);
			}
		}
		public Length BulletChartDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("1.5cm") :
					Length.FromTwips(720, Length.Unit.Inches);
			}
		}

		#endregion

		#region Sparkchart
		public Length SparklineChartDefaultWidth
		{
			get
			{
				return IsMetric ?
					new Length("5cm") :
					Length.FromTwips(2880, Length.Unit.Inches);
			}
		}
		public Length SparklineChartDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("0.75cm") :
					Length.FromTwips(360, Length.Unit.Inches);
			}

		}
		#endregion

		#region Calendar
		public Length CalendarDefaultWidth
		{
			get
			{
				// The imperial calendar is 7920 by 5760 twips, i.e. 5.5in by 4in.
				return IsMetric ?
					new Length("14cm") :
					Length.FromTwips(7920, Length.Unit.Inches);
			}
		}
		public Length CalendarDefaultHeight
		{
			get
			{
				return IsMetric ?
					new Length("10cm") :
					Length.FromTwips(5760, Length.Unit.Inches);
			}
		}
		#endregion

	}
}
