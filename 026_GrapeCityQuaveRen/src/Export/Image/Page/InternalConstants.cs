/*
 * Names the keys used to read export settings from a name/value configuration collection, together
 * with default watermark appearance. Readers index the collection with the key text, not the field
 * name. Some fields store text that differs from their own names, so the stored string is the one
 * that must appear in the configuration. TargetDeviceCapabilities reads target, interactivity,
 * edition, page size, orientation, margin, resolution, header, footer and size-to-fit settings
 * through these keys.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Export.Image.Page
{
	internal static class InternalConstants
	{
        /// <summary>
        /// The only const here, so its text is compiled into every caller; the others are read at
        /// run time.
        /// </summary>
        public const string ProfessionalEdition = "ProfessionalEdition";
		public static readonly string Target = "Target";
		public static readonly string TargetDevice = "TargetDevice";
	    public static readonly string Pagination = "Pagination" ;
		/// <summary>
		/// Key text matches the field name here.
		/// </summary>
		public static readonly string FixedPageLayout = "FixedPageLayout";


		/// <summary>
		/// The key text is "InputFileName", not "RdlFileName"; configuration entries must use the
		/// key text.
		/// </summary>
		public static readonly string RdlFileName = "InputFileName";
		/// <summary>
		/// Settings are looked up under the stored text "OuputFileName", exactly as spelled here.
		/// </summary>
		public static readonly string OutputFileName = "OuputFileName";
	    public static readonly string OutputReportName = "OutputReportName";

		public static readonly string Header = "Header";
		public static readonly string Footer = "Footer";
		/// <summary>
		/// TargetDeviceCapabilities treats "on" or "true" as enabling interactivity, but only
		/// "true" enables interactive sort toggling.
		/// </summary>
		public static readonly string Interactivity = "Interactivity";
		public static readonly string PrinterName = "PrinterName";

		public static readonly string Copies = "Copies";
		/// <summary>
		/// Only the exact, case-sensitive value "Landscape" swaps page width and height.
		/// </summary>
		public static readonly string Orientation = "Orientation";
		public static readonly string Duplex = "Duplex";
		public static readonly string Collate = "Collate";

		public static readonly string StartPage = "StartPage";
		public static readonly string EndPage = "EndPage";
		public static readonly string PageRange = "PageRange";

		public static readonly string PaperSource = "PaperSource";
		public static readonly string PaperSize = "PaperSize";
		public static readonly string PageWidth = "PageWidth";
		public static readonly string PageHeight = "PageHeight";
		public static readonly string MarginTop = "MarginTop";
		public static readonly string MarginBottom = "MarginBottom";
		public static readonly string MarginLeft = "MarginLeft";
		public static readonly string MarginRight = "MarginRight";
		/// <summary>
		/// Both resolution values are parsed with the invariant culture and default to 96 when
		/// missing or unparsable.
		/// </summary>
		public static readonly string DpiX = "DpiX";
		public static readonly string DpiY = "DpiY";
        /// <summary>
        /// Unit suffix for lengths written in inches.
        /// </summary>
        public static readonly string InchPostfix = "in";

		public static readonly string virtualPrinterOption = "Virtual Printer";

        /// <summary>
        /// Device name used when no TargetDevice setting is given.
        /// </summary>
        public static readonly string ImageDevice = "image";
		public static readonly string Compression = "Compression";
        public static readonly string ImageType = "ImageType";
		public static readonly string ImageQuality = "Quality";
		public static readonly string Dither = "Dither";

        /// <summary>
        /// A single shared Font instance lives for the whole process; disposing it would affect
        /// every user of the default.
        /// </summary>
        public static readonly Font DefaultWaterMarkFont = new Font("Arial", 20);
        public static readonly Color DefaultWatermarkColor = Color.Gray;
	    public static readonly string WaterMarkTitle = "WatermarkTitle";
	    public static readonly string WaterMarkAngle = "WatermarkAngle";
	    public static readonly string WaterMarkFont = "WatermarkFont";
	    public static readonly string WaterMarkFontStyle = "WatermarkFontStyle";
        public static readonly string WaterMarkFontName = "WatermarkFontName";
        public static readonly string WaterMarkFontSize = "WatermarkFontSize";
	    public static readonly string WaterMarkColor = "WatermarkColor";

        /// <summary>
        /// The key text is "PrintLayoutMode".
        /// </summary>
        public static readonly string LayoutMode = "PrintLayoutMode";

        /// <summary>
        /// Size-to-fit is enabled only by the exact string "True".
        /// </summary>
        public static readonly string SizeToFit = "SizeToFit";

        public static readonly string DefaultExtension = "DefaultExtension";
        public static readonly string SaveDialogFilter = "SaveDialogFilter";

		public static readonly string CustomPaperName = "ReportsCustomPaper";
        public static readonly string FillMargins = "FillMargins";

        /// <summary>
        /// The key text starts with an underscore, unlike the others.
        /// </summary>
        public static readonly string PreventEvaluation = "_PreventEvaluation";
	    public static readonly string OnDemandRendering = "ConfigOnDemandRendering";
	}
}
