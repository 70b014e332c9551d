using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using JetBrains.Annotations;

namespace GrapeCity.QuaveRen.Export.Excel.Page
{
	/// <summary>
	/// QuaveRen Excel Export settings.
	/// </summary>
	public class ExcelExportSettings
	{


		/// <summary>
		/// Use compression when saving the file.
		/// </summary>
		public bool UseCompression;

		/// <summary>
		/// Workbook security options.
		/// </summary>
		public ExcelSecuritySettings Security;
		
		/// <summary>
		/// Export to each page to a separate sheet.
		/// </summary>
		[Obsolete("Use SheetMode instead.")]
		public bool MultiSheet = false;

		/// <summary>
		/// Specifies the mechanism for a layout of the document pages on the workbook sheets.
		/// </summary>
		public SheetMode SheetMode = SheetMode.SingleSheet;

		/// <summary>
		/// Use default color palette.
		/// </summary>
		public bool UseDefaultPalette = false;
		
		/// <summary>
		/// Excel Export page settings
		/// </summary>
		public ExcelPageSettings PageSettings;

		/// <summary>
		/// Security and PageSettings are created here so every instance starts with non-null nested
		/// settings; the NameValueCollection constructor chains here before applying values.
		/// </summary>
		public ExcelExportSettings()
		{
			Security = new ExcelSecuritySettings();
			PageSettings = new ExcelPageSettings();
		}

		/// <summary>
		/// Output file format.
		/// </summary>
		public ExcelOutputFormat OutputFormat  = ExcelOutputFormat.OpenXmlTransitional;

		/// <summary>
		/// Sheetname to use in rendering.
		/// </summary>
		public string SheetName = "Sheet";
		
		/// <summary>
		/// Virtual page height.
		/// </summary>
		public float LayoutPageHeight;

		/// <summary>
		/// Include toggles.
		/// </summary>
		public bool EnableToggles;

		/// <summary>
		/// Make whole sheet right-to-left.
		/// </summary>
		public bool RightToLeft;

		/// <summary>
		/// Target device.
		/// </summary>
		public TargetDeviceKind Target = TargetDeviceKind.Export;

		/// <summary>
		/// How to layout page content. Paginated or one continuous sheet.
		/// </summary>
		public LayoutMode LayoutMode = LayoutMode.Paginated;
		
		/// <summary>
		/// Render pages on worker thread
		/// </summary>
		[Obsolete] public bool MultithreadedRendering = true;

		/// <summary>
		/// Author, Title and Categories stay null unless set directly or supplied through the
		/// settings collection.
		/// </summary>
		public string Author;
		public string Title;
		public string Categories;

		public ExcelExportSettings([NotNull]NameValueCollection settings) : this()
		{
			// A null collection is treated as empty, so the instance keeps the defaults set by the
			// field initializers and the parameterless constructor.
			settings = settings ?? new NameValueCollection();
			// Values from the collection overwrite the defaults, including the obsolete MultiSheet
			// flag that is checked next.
			settings.ApplyTo(this, true, true);
			// The obsolete MultiSheet flag maps to PagePerSheet only when the caller did not give
			// SheetMode explicitly; an explicit SheetMode always wins over MultiSheet.
			if (MultiSheet && !settings.AllKeys.Contains("SheetMode"))
				SheetMode = SheetMode.PagePerSheet;
		}
	}

	/// <summary>
	/// QuaveRen Excel Export page settings.
	/// </summary>
	public sealed class ExcelPageSettings
	{
		/// <summary>
		/// Including or excluding margins. The default value is <see langword="false" />.
		/// </summary>
		public bool IncludeMargins;

		/// <summary>
		/// Gets or sets the <see cref="PaperSizes"/> used in Excel Export.<para/>
		/// <para> <b>Point value =DPI * Inch</b>. </para>
		/// </summary>
		public PaperSizes PaperSize;

		/// <summary>
		/// Gets or sets an <see cref="PageOrientation"/> indicating how the QuaveRen will print a file.
		/// The default value is <see langword="Portrait"/>.
		/// </summary>
		public PageOrientation Orientation;

		/// <summary>
		/// Can be set an exact size of paper, when <see cref="ExcelPageSettings.PaperSize"/> set to <see cref="PaperSizes.FromSettings"/>
		/// </summary>
		public Length PaperHeight;

		/// <summary>
		/// Can be set an exact size of paper, when <see cref="ExcelPageSettings.PaperSize"/> set to <see cref="PaperSizes.FromSettings"/>
		/// </summary>
		public Length PaperWidth;

		/// <summary>
		/// Gets or sets the left <see cref="MarginsIn.Left">margins</see> that determine the behavior of each resulting page(if paper size changes to greater then Excel paper size))
		/// in inches.
		/// </summary>
		public double LeftMarginIn;
		/// <summary>
		/// Gets or sets the right <see cref="MarginsIn.Right">margins</see> that determine the behavior of each resulting page(if paper size changes to greater then Excel paper size))
		/// in inches.
		/// </summary>
		public double RightMarginIn;
		/// <summary>
		/// Gets or sets the top <see cref="MarginsIn.Top">margins</see> that determine the behavior of each resulting page(if paper size changes to greater then Excel paper size))
		/// in inches.
		/// </summary>
		public double TopMarginIn;
		/// <summary>
		/// Gets or sets the bottom <see cref="MarginsIn.Bottom">margins</see> that determine the behavior of each resulting page(if paper size changes to greater then Excel paper size))
		/// in inches.
		/// </summary>
		public double BottomMarginIn;
	}

	/// <summary>
	/// QuaveRen Excel Export security settings.
	/// </summary>
	public sealed class ExcelSecuritySettings
	{
		/// <summary>
		/// Password for opening Excel file.
		/// </summary>
		public string Password { get; set; }

		/// <summary>
		/// Proctection information.
		/// </summary>
		public string ProtectedBy;

		/// <summary>
		/// Password for modifying workbook.
		/// </summary>
		public string WritePassword;

		/// <summary>
		/// Specifies if to protect the workbook for read-only access.
		/// </summary>
		public bool ReadOnlyRecommended { get; set; }
	}
}
