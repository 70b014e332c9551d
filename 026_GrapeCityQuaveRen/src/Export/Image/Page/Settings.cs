/*
 * Holds the options for exporting a report page by page into image files, and moves them between
 * three forms: typed properties for a property grid, a string name/value collection for saving and
 * reopening, and the ImageRenderingSettings handed to the renderer. DeserializeSettings parses a
 * collection into the private fields. When a number or enum name cannot be read, it keeps the held
 * value and traces a warning. SerializeSettings writes the fields back as strings, plus a default
 * file extension and a save-dialog filter. GetImageRenderingSettings builds a fresh instance,
 * applies a collection to it and maps each value onto page, watermark and encoder settings.
 * ImageSettingsConverter lets the designer expand the object and hides properties that do not
 * apply to the current fixed-layout flag, pagination flag and image type.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using GrapeCity.QuaveRen.Export.Image.Page.AssemblyResources;
using GrapeCity.QuaveRen.Export.Image.Page.Renderers;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.ImageRenderers;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;

namespace GrapeCity.QuaveRen.Export.Image.Page
{
	/// <summary>
	/// Represents a class that contains rendering settings for Page Image Renderer.
	/// This class is required for implementing custom export UI, and is not
	/// intended to be used directly from your code.
	/// </summary>
	[TypeConverter(typeof(ImageSettingsConverter))]
	public class Settings : ISettings
	{
		/// <summary>
		/// These constants back the DefaultValue attributes, which the property grid uses to tell
		/// changed values from defaults; several also seed the fields below.
		/// </summary>
		private const bool PaginationDefault = true;
		private const ImageType ImageTypeDefault = ImageType.BMP;
		private const string MarginsValueDefault = "";
		private const float DpiDefault = 200f;
		internal const Compression CompressionDefault = Compression.Ccitt3;
		internal const bool DitherDefault = false;
		private const int QualityDefault = 50;
		private const PrintLayoutMode DefaultLayoutMode = PrintLayoutMode.OneLogicalPageOnSinglePhysicalPage;
		private const float DefaultWatermarkAngle = 0;
		private const bool DefaulSizeToFit = false;
		/// <summary>
		/// Zero for either page bound leaves the range open on that side. The StartPage and EndPage
		/// setters skip their checks for a zero bound, and DeserializeSettings writes
		/// DefaultEndPage to clear the held end page.
		/// </summary>
		private const int DefaultEndPage = 0;
		private const int DefaultStartPage = 0;

		/// <summary>
		/// Holds the user's choice only. The Pagination getter reports true whenever
		/// _fixedPageLayout is set, but SerializeSettings writes this raw field, so a fixed page
		/// layout never overwrites the stored choice.
		/// </summary>
		private bool _pagination = PaginationDefault;
		/// <summary>
		/// Set only through the constructor or the internal property. SerializeSettings does not
		/// write it and DeserializeSettings does not read it, so it survives ApplySettings.
		/// </summary>
		private bool _fixedPageLayout;
		private ImageType _imageType;
		/// <summary>
		/// Margins are held as unparsed strings. DeserializeSettings copies whatever the collection
		/// holds, which is null when the key is absent.
		/// </summary>
		private string _marginLeft = MarginsValueDefault;
		private string _marginTop = MarginsValueDefault;
		private string _marginRight = MarginsValueDefault;
		private string _marginBottom = MarginsValueDefault;
		private float _dpiX = DpiDefault;
		private float _dpiY = DpiDefault;
		private Compression _compression;
		private bool _dither;
		private int _quality = QualityDefault;
		private int _startPage;
		private int _endPage;
		private string _pageWidth;
		private string _pageHeight;
		private string _waterMarkTitle;
		private float _watermarkAngle;
		/// <summary>
		/// Replaced by the result of CommonMethods.GetFont whenever DeserializeSettings receives a
		/// non-null collection.
		/// </summary>
		private Font _watermarkFont = InternalConstants.DefaultWaterMarkFont;
		private Color _watermarkColor = InternalConstants.DefaultWatermarkColor;
		private PrintLayoutMode _layoutMode;
		private bool _sizeToFit;
		/// <summary>
		/// Creates instance of settings object that initialized with default values.
		/// </summary>
		public Settings() : this(null, false) { }


		/// <summary>
		/// Creates new instance of settings object.
		/// </summary>
		/// <param name="settings">Save/open settings that should be used for initializing new settings object.</param>
		/// <param name="fpl">True if report is a fixed page layout, otherwise false.</param>
		public Settings(NameValueCollection settings, bool fpl)
		{
			// DeserializeSettings never touches this flag, so the order of these two steps does
			// not matter. A null collection leaves every field at its initializer.
			_fixedPageLayout = fpl;
			DeserializeSettings(settings);
		}

		#region Public properties
		/// <summary>
		/// Gets or sets flag that controls whether to enable pagination in export result.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(PaginationDefault)]
		[TypeConverter(typeof(ResourceBooleanConverter))]
		[ResourceDisplayName(ResourceKey.PaginationName)]
		[ResourceDescription(ResourceKey.Image_Pagination)]
		public bool Pagination
		{
			//Return true when FixedPageLayout is true
			get
			{
				return _fixedPageLayout || _pagination;
			}
			set
			{
				_pagination = value;
			}
		}

		/// <summary>
		/// Gets or sets flag that indicates whether the report is a fixed page layout.
		/// </summary>
		[ResourceDisplayName(ResourceKey.FixedPageLayout)]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(false)]
		[TypeConverter(typeof(ResourceBooleanConverter))]
		[Description("FPL invisible property. Really.")]
		internal bool FixedPageLayout
		{
			get
			{
				return _fixedPageLayout;
			}
			set
			{
				_fixedPageLayout = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of image into which the report is rendered to.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(ImageTypeDefault)]
		[ResourceDisplayName(ResourceKey.ImageTypeName)]
		[ResourceDescription(ResourceKey.Image_ImageType)]
		public ImageType ImageType
		{
			get
			{
				return _imageType;
			}
			set
			{
				_imageType = value;
			}
		}

		/// <summary>
		/// <see cref="PageControllerSettings.MarginLeft"/>
		/// </summary>
		[ResourceDisplayName(ResourceKey.MarginLeftName)]
		[ResourceDescription(ResourceKey.Image_MarginLeft)]
		[DefaultValue(MarginsValueDefault)]
		public string MarginLeft 
		{
			get
			{
				return _marginLeft;
			}
			set
			{
				_marginLeft = value;
			}
		}

		/// <summary>
		/// <see cref="PageControllerSettings.MarginTop"/>
		/// </summary>
		[ResourceDisplayName(ResourceKey.MarginTopName)]
		[ResourceDescription(ResourceKey.Image_MarginTop)]
		[DefaultValue(MarginsValueDefault)]
		public string MarginTop 
		{
			get
			{
				return _marginTop;
			}
			set
			{
				_marginTop = value;
			}
		}

		/// <summary>
		/// <see cref="PageControllerSettings.MarginRight"/>
		/// </summary>
		[ResourceDisplayName(ResourceKey.MarginRightName)]
		[ResourceDescription(ResourceKey.Image_MarginRight)]
		[DefaultValue(MarginsValueDefault)]
		public string MarginRight 
		{
			get
			{
				return _marginRight;
			}
			set
			{
				_marginRight = value;
			}
		}

		/// <summary>
		/// <see cref="PageControllerSettings.MarginBottom"/>
		/// </summary>
		[ResourceDisplayName(ResourceKey.MarginBottomName)]
		[ResourceDescription(ResourceKey.Image_MarginBottom)]
		[DefaultValue(MarginsValueDefault)]
		public string MarginBottom 
		{
			get
			{
				return _marginBottom;
			}
			set
			{
				_marginBottom = value;
			}
		}

		/// <summary>
		/// Gets or sets value indicating the horizontal resolution, in dots per inch, of the render.
		/// </summary>
		[ResourceDisplayName(ResourceKey.DpiXName)]
		[ResourceDescription(ResourceKey.Image_DpiX)]
		[DefaultValue(DpiDefault)]
		public float DpiX
		{
			get
			{
				return _dpiX;
			}
			set
			{
				_dpiX = value;
			}
		}

		/// <summary>
		/// Gets or sets value indicating the vertical resolution, in dots per inch, of the render.
		/// </summary>
		[ResourceDisplayName(ResourceKey.DpiYName)]
		[ResourceDescription(ResourceKey.Image_DpiY)]
		[DefaultValue(DpiDefault)]
		public float DpiY
		{
			get
			{
				return _dpiY;
			}
			set
			{
				_dpiY = value;
			}
		}

		/// <summary>
		/// Gets or sets compression type to be used when rendering to TIFF format.
		/// </summary>
		[ResourceDisplayName(ResourceKey.CompressionName)]
		[ResourceDescription(ResourceKey.Image_Compression)]
		[DefaultValue(CompressionDefault)]
		public Compression Compression 
		{
			get
			{
				return _compression;
			}
			set
			{
				_compression = value;
			}
		}

		/// <summary>
		/// Gets or sets image quality for JPEG rendering.
		/// </summary>
		[ResourceDisplayName(ResourceKey.QualityName)]
		[ResourceDescription(ResourceKey.Image_Quality)]
		[DefaultValue(QualityDefault)]
		public int Quality 
		{
			get
			{
				return _quality;
			}
			set
			{
				_quality = value;
			}
		}

		/// <summary>
		/// <see cref="PageControllerSettings.StartPage"/>
		/// </summary>
		[ResourceDisplayName(ResourceKey.StartPageName)]
		[ResourceDescription(ResourceKey.Image_StartPage)]
		[DefaultValue(DefaultStartPage)]
		public int StartPage
		{
			get
			{
				return _startPage;
			}
			set
			{
				// The check is skipped when either side is zero. Example: with end 3, setting 5
				// throws; with end 0, setting 5 is accepted, and any later end page must then be 0
				// or at least 5.
				if(value > _endPage && value != 0 && _endPage != 0)
				{
					throw new ArgumentException(Resources.ResourceManager.GetString("StartPageOverEndPage"));
				}
				_startPage = value;
			}
		}

		/// <summary>
		/// <see cref="PageControllerSettings.EndPage"/>
		/// </summary>
		[DefaultValue(DefaultEndPage)]
		[ResourceDescription(ResourceKey.Image_EndPage)]
		[ResourceDisplayName(ResourceKey.EndPageName)]
		public int EndPage
		{
			get
			{
				return _endPage;
			}
			set
			{
				// Only a nonzero new value is checked. Example: with start 5, setting 3 throws and
				// setting 0 clears the upper bound; with start 0, any non-negative value passes.
				if(value < _startPage && value != 0)
				{
					throw new ArgumentException(Resources.ResourceManager.GetString("LastPageLessStartPage"));
				}
				_endPage = value;
			}
		}

		/// <summary>
		/// <see cref="PageControllerSettings.PageHeight"/>
		/// </summary>
		[ResourceDisplayName(ResourceKey.PageHeightName)]
		[ResourceDescription(ResourceKey.Image_PageHeight)]
		public string PageHeight
		{
			get
			{
				return _pageHeight;
			}
			set
			{
				_pageHeight = value;
			}
		}

		/// <summary>
		/// <see cref="PageControllerSettings.PageWidth"/>
		/// </summary>
		[ResourceDescription(ResourceKey.Image_PageWidth)]
		[ResourceDisplayName(ResourceKey.PageWidthName)]
		public string PageWidth
		{
			get
			{
				return _pageWidth;
			}
			set
			{
				_pageWidth = value;
			}
		}

		/// <summary>
		/// <see cref="WatermarkSettings.Title"/>
		/// </summary>
		[ResourceDisplayName(ResourceKey.WatermarkTitleName)]
		[ResourceDescription(ResourceKey.Image_WatermarkTitle)]
		public string WatermarkTitle
		{
			get
			{
				return _waterMarkTitle;
			}
			set
			{
				_waterMarkTitle = value;
			}
		}

		/// <summary>
		/// <see cref="WatermarkSettings.Angle"/>
		/// </summary>
		[ResourceDisplayName(ResourceKey.WatermarkAngleName)]
		[ResourceDescription(ResourceKey.Image_WatermarkAngle)]
		public float WatermarkAngle
		{
			get
			{
				return _watermarkAngle;
			}
			set
			{
				_watermarkAngle = value;
			}
		}

		/// <summary>
		/// <see cref="WatermarkSettings.Font"/>
		/// </summary>
		[ResourceDisplayName(ResourceKey.WatermarkFontName)]
		[ResourceDescription(ResourceKey.Image_WatermarkFont)]
		public Font WatermarkFont
		{
			get
			{
				return _watermarkFont;
			}
			set
			{
				_watermarkFont = value;
			}
		}

		/// <summary>
		/// <see cref="WatermarkSettings.Color"/>
		/// </summary>
		[ResourceDisplayName(ResourceKey.WatermarkColorName)]
		[ResourceDescription(ResourceKey.Image_WatermarkColor)]
		public Color WatermarkColor
		{
			get
			{
				return _watermarkColor;
			}
			set
			{
				_watermarkColor = value;
			}
		}

		/// <summary>
		/// <see cref="PageControllerSettings.PrintLayoutMode"/>
		/// </summary>
		[ResourceDisplayName(ResourceKey.PrintLayoutModeName)]
		[ResourceDescription(ResourceKey.Image_LayoutMode)]
		public PrintLayoutMode PrintLayoutMode
		{
			get
			{
				return _layoutMode;
			}
			set
			{
				_layoutMode = value;
			}
		}

		/// <summary>
		/// <see cref="PageControllerSettings.SizeToFit"/>
		/// </summary>
		[ResourceDisplayName(ResourceKey.SizeToFitName)]
		[TypeConverter(typeof(ResourceBooleanConverter))]
		[ResourceDescription(ResourceKey.Image_SizeToFit)]
		public bool SizeToFit
		{
			get
			{
				return _sizeToFit;
			}
			set
			{
				_sizeToFit = value;
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether dithering is turned on during render.
		/// </summary>
		[ResourceDescription(ResourceKey.Image_Compression)]
		[ResourceDisplayName(ResourceKey.DitherName)]
		[TypeConverter(typeof(ResourceBooleanConverter))]
		[DefaultValue(DitherDefault)]
		public bool Dither 
		{
			get
			{
				return _dither;
			}
			set
			{
				_dither = value;
			}
		}
		#endregion

		/// <summary>
		/// Gets the settings as a name/value pairs collection.
		/// </summary>
		/// <returns><see cref="NameValueCollection"/></returns>
		public NameValueCollection GetSettings()
		{
			return SerializeSettings();
		}

		/// <summary>
		/// Applies settings from a given name/value collection, reseting values specified in the collection to default values.
		/// </summary>
		/// <param name="settings"></param>
		public void ApplySettings(NameValueCollection settings)
		{
			// DeserializeSettings applies per-key rules, so absent keys do not all behave alike.
			// An absent pagination key turns pagination on, and absent dither or size-to-fit keys
			// turn them off. Absent margin, page size and title keys become null. Absent image
			// type, resolution, compression, quality and page keys leave the held values alone.
			DeserializeSettings(settings);
		}

		/// <summary>
		/// Gets <see cref="ImageRenderingSettings"/> object that will be used by the Page Image Renderer.
		/// </summary>
		/// <param name="settings">The <see cref="NameValueCollection"/> of export settings.</param>
		/// <param name="isFpl">FPL</param>
		/// <returns><see cref="ImageRenderingSettings"/></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static ImageRenderingSettings GetImageRenderingSettings(NameValueCollection settings, bool isFpl)
		{
			// A fresh instance has _fixedPageLayout false, so the Pagination read below returns
			// the stored choice, and isFpl alone decides whether a fixed layout turns it off.
			Settings exportSettings = new Settings();
			exportSettings.ApplySettings(settings);
			// The enum conversions match by member name, ignoring case. ImageType and Compression
			// values therefore need a same-named member in ImageFormats and TiffCompressionType,
			// or Enum.Parse throws ArgumentException. The casts to short drop any fraction, so
			// 200.7 dpi becomes 200. The background is always white.
			return new ImageRenderingSettings
			{
				PageSettings = new PageControllerSettings
				{
					IsPaginated = exportSettings.Pagination && !isFpl,
					StartPage = exportSettings.StartPage,
					EndPage = exportSettings.EndPage,
					SizeToFit = exportSettings.SizeToFit,
					PrintLayoutMode = exportSettings.PrintLayoutMode,
					MarginBottom = exportSettings.MarginBottom,
					MarginLeft = exportSettings.MarginLeft,
					MarginRight = exportSettings.MarginRight,
					MarginTop = exportSettings.MarginTop,
					PageHeight = exportSettings.PageHeight,
					PageWidth = exportSettings.PageWidth
				},
				Watermark = new WatermarkSettings
				{
					Angle = exportSettings.WatermarkAngle,
					Color = exportSettings.WatermarkColor,
					Font = CommonMethods.ConvertToFontDescriptor(exportSettings.WatermarkFont),
					Title = exportSettings.WatermarkTitle
				},
				BackgroundColor = Color.White,
				OutputFormat = (ImageFormats)Enum.Parse(typeof(ImageFormats), exportSettings.ImageType.ToString(), true),
				DpiX = (short)exportSettings.DpiX,
				DpiY = (short)exportSettings.DpiY,
				TiffCompression = (TiffCompressionType)Enum.Parse(typeof(TiffCompressionType), exportSettings.Compression.ToString(), true),
				JpegQuality = exportSettings.Quality,
				TiffDithering = exportSettings.Dither
			};
		}

		#region Serialization/Deserialization

		private NameValueCollection SerializeSettings()
		{
			// Pagination is written as lowercase true or false from the raw field. Dither and
			// SizeToFit use bool.ToString and give True or False; DeserializeSettings compares
			// both case-insensitively, so either spelling reads back. The colour is stored as its
			// 32-bit ARGB integer, and unset strings such as margins are stored as null values.
			NameValueCollection result = new NameValueCollection
			{
				{InternalConstants.Pagination, (_pagination) ? "true" : "false"},
				{InternalConstants.ImageType, _imageType.ToString()},
				{InternalConstants.MarginLeft, _marginLeft},
				{InternalConstants.MarginTop, _marginTop},
				{InternalConstants.MarginRight, _marginRight},
				{InternalConstants.MarginBottom, _marginBottom},
				{InternalConstants.DpiX, _dpiX.ToString(CultureInfo.InvariantCulture)},
				{InternalConstants.DpiY, _dpiY.ToString(CultureInfo.InvariantCulture)},
				{InternalConstants.Compression, _compression.ToString()},
				{InternalConstants.Dither, _dither.ToString()},
				{InternalConstants.ImageQuality, _quality.ToString(CultureInfo.InvariantCulture)},
				{InternalConstants.StartPage, StartPage.ToString(CultureInfo.InvariantCulture)},
				{InternalConstants.EndPage, EndPage.ToString(CultureInfo.InvariantCulture)},
				{InternalConstants.PageWidth, _pageWidth},
				{InternalConstants.PageHeight, _pageHeight},
				{InternalConstants.WaterMarkTitle, _waterMarkTitle},
				{InternalConstants.WaterMarkAngle, _watermarkAngle.ToString(CultureInfo.InvariantCulture)},
				{InternalConstants.WaterMarkFontName, _watermarkFont.FontFamily.Name},
				{InternalConstants.WaterMarkFontStyle, _watermarkFont.Style.ToString()},
				{InternalConstants.WaterMarkFontSize, _watermarkFont.Size.ToString()},
				{InternalConstants.LayoutMode, _layoutMode.ToString()},
				{InternalConstants.WaterMarkColor, _watermarkColor.ToArgb().ToString(CultureInfo.InvariantCulture)},
				{InternalConstants.SizeToFit, _sizeToFit.ToString()},
			};

			// Worked example: ImageType.JPEG gives the extension JPEG and the filter "JPEG files
			// (*JPEG)|*JPEG|All files (*.*)|*.*". A file dialog reads this filter as
			// description|pattern pairs.
			string extension = _imageType.ToString().ToUpper(CultureInfo.InvariantCulture);
			string saveDialogFilter = string.Format("{0} files (*{1})|*{1}|All files (*.*)|*.*", _imageType, extension);
			// These two keys are output only; DeserializeSettings never reads them.
			result[InternalConstants.DefaultExtension] = extension;
			result[InternalConstants.SaveDialogFilter] = saveDialogFilter;

			return result;
		}

		private void DeserializeSettings(NameValueCollection settings)
		{
			// A null collection changes nothing, which is how the parameterless constructor keeps
			// every field initializer.
			if (settings == null)
				return;
			string paginationOption = settings[InternalConstants.Pagination];
			// Pagination when paginationOption is null or empty, "on" or "true" (case insensitive)
			if(string.IsNullOrEmpty(paginationOption)
				|| string.Equals(paginationOption, "on", StringComparison.InvariantCultureIgnoreCase)
				|| string.Equals(paginationOption, bool.TrueString, StringComparison.InvariantCultureIgnoreCase) )
			{
				_pagination = true;
			}
			else
			{
				// Any other text, for example off, false or 0, turns pagination off.
				_pagination = false;
			}

			string strImageTypeValue = settings[InternalConstants.ImageType];
			// An unrecognised name is caught and only traced, so _imageType keeps whatever it held
			// before this call. An absent or empty key skips parsing altogether.
			try
			{
				if (!string.IsNullOrEmpty(strImageTypeValue))
				{
					_imageType = (ImageType)Enum.Parse(typeof(ImageType), strImageTypeValue, true);
				}
			}
			catch (ArgumentException)
			{
				System.Diagnostics.Trace.TraceWarning("Coud not resolve specified image type. Default value will be used.");
			}

			// Unlike the parsed values, these are copied verbatim without validation.
			_marginLeft = settings[InternalConstants.MarginLeft];
			_marginTop = settings[InternalConstants.MarginTop];
			_marginRight = settings[InternalConstants.MarginRight];
			_marginBottom = settings[InternalConstants.MarginBottom];

			string dpiXString = settings[InternalConstants.DpiX];
			string dpiYString = settings[InternalConstants.DpiY];
			// Both axes share one try block. If X parses and Y is malformed, X keeps its new value
			// and Y its old one; if X is malformed, Y is never parsed. Only FormatException and
			// OverflowException are handled here.
			try
			{
				if (!string.IsNullOrEmpty(dpiXString))
				{
					_dpiX = float.Parse(dpiXString, CultureInfo.InvariantCulture);
				}

				if (!string.IsNullOrEmpty(dpiYString))
				{
					_dpiY = float.Parse(dpiYString, CultureInfo.InvariantCulture);
				}
			}
			catch (FormatException e)
			{
				System.Diagnostics.Trace.TraceWarning("Coud not resolve specified resolution. Default value will be used." +
				                                      " The error is " + e.Message);
			}
			catch (OverflowException e)
			{
				System.Diagnostics.Trace.TraceWarning("Coud not resolve specified resolution. Default value will be used." +
													  " The error is " + e.Message);
			}

			string compressionString = settings[InternalConstants.Compression];
			try
			{
				if (!string.IsNullOrEmpty(compressionString))
				{
					// Uses the same fallback as the image type: a bad name leaves the held
					// compression in place and is traced.
					_compression = (Compression)Enum.Parse(typeof(Compression), compressionString, true);
				}
			}
			catch (ArgumentException)
			{
				System.Diagnostics.Trace.TraceWarning("Coud not resolve specified compression. Default value will be used.");
			}

			const StringComparison comparison = StringComparison.InvariantCultureIgnoreCase;
			// Only the text true, in any letter case, turns dithering on. An absent key, off or 1
			// turns it off, unlike pagination, which defaults to on.
			_dither = string.Equals(settings[InternalConstants.Dither], bool.TrueString, comparison);

			string qualityString = settings[InternalConstants.ImageQuality];
			try
			{
				if (!string.IsNullOrEmpty(qualityString))
				{
					// No range check is made here, and GetImageRenderingSettings passes the number
					// on unchanged as JpegQuality.
					_quality = int.Parse(qualityString, CultureInfo.InvariantCulture);
				}
			}
			catch (FormatException e)
			{
				System.Diagnostics.Trace.TraceWarning("Coud not resolve specified quality. Default value will be used. The error is {0}", e.Message);
			}
			catch (OverflowException e)
			{
				System.Diagnostics.Trace.TraceWarning("Coud not resolve specified quality. Default value will be used. The error is {0}", e.Message);
			}
			
			string startPageString = settings[InternalConstants.StartPage];
			string endPageString = settings[InternalConstants.EndPage];
			// The setters check against the values already held. A new end page replaces the held
			// one, so the new start is not checked against it.
			try
			{
				if (!string.IsNullOrEmpty(startPageString))
				{
					// StartPage is set before EndPage and through the checked setters. A stored
					// range such as 5..3 therefore throws ArgumentException. It is not caught
					// below, so it leaves this method.
					int newStartPage = int.Parse(startPageString, CultureInfo.InvariantCulture);
					if (!string.IsNullOrEmpty(endPageString))
					{
						// The start text is parsed before this reset, so a malformed start leaves
						// both bounds untouched. Example: with a held range of 1..2 and a stored
						// range of 5..8, start 5 passes against the cleared end and end 8 passes
						// against 5. A stored start 5 with no end key and a held end 2 throws.
						_endPage = DefaultEndPage;
					}
					StartPage = newStartPage;
				}
				// With no start key, the new end is checked against the held start: a held start
				// of 4 and a stored end of 2 throws. When a start key was present, a malformed end
				// leaves the new start with _endPage at the 0 written above.
				if (!string.IsNullOrEmpty(endPageString))
				{
					EndPage = int.Parse(endPageString, CultureInfo.InvariantCulture);
				}
			}
			catch (FormatException e)
			{
				System.Diagnostics.Trace.TraceWarning("Coud not resolve specified page range. Default value will be used. The error is {0}", e.Message);
			}
			catch (OverflowException e)
			{
				System.Diagnostics.Trace.TraceWarning("Coud not resolve specified page range. Default value will be used. The error is {0}", e.Message);
			}

			_pageWidth = settings[InternalConstants.PageWidth];
			_pageHeight = settings[InternalConstants.PageHeight];
			_waterMarkTitle = settings[InternalConstants.WaterMarkTitle];
			// Parsing of the angle, font, colour and layout mode is delegated to CommonMethods.
			// Only the angle and layout mode calls receive this class's defaults, 0 and
			// OneLogicalPageOnSinglePhysicalPage.
			_watermarkAngle = CommonMethods.GetValue<float>(settings, InternalConstants.WaterMarkAngle, DefaultWatermarkAngle);
			_watermarkFont = CommonMethods.GetFont(settings);
			_watermarkColor = CommonMethods.GetColor(settings);
			string layoutModeString = settings[InternalConstants.LayoutMode];
			_layoutMode = CommonMethods.ParseLayoutMode(layoutModeString, DefaultLayoutMode);

			// Follows the same rule as Dither: only true in any letter case sets it, and anything
			// else, including an absent key, clears it.
			_sizeToFit = string.Equals(settings[InternalConstants.SizeToFit], bool.TrueString, comparison);
		}


		/// <summary>
		/// This is a private method and should be used only by the compiler.
		/// <see cref="Settings.GetSettings"/>
		/// </summary>
		/// <param name="settings"></param>
		/// <returns></returns>
		public static implicit operator NameValueCollection(Settings settings)
		{
			// Lets a Settings object be passed wherever a NameValueCollection is expected. Each
			// conversion builds a new collection through SerializeSettings, so later edits on
			// either side do not reach the other.
			return settings.GetSettings();
		}

		#endregion
	}

	/// <summary> 
	/// This allows expansion in the Designer.
	/// </summary>
	internal sealed class ImageSettingsConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// The designer calls this whenever it lists the expanded properties. Pagination, ImageType
		/// and FixedPageLayout carry RefreshProperties.All, so changing one of them makes the grid
		/// ask again, and the filtering below follows the current values.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			var baseProperties = base.GetProperties(context, value, attributes);
			var settings = value as Settings;
			if (settings != null)
			{
				// The descriptors are copied into a list so entries can be removed, while lookups
				// by name still go to the unmodified baseProperties. A name with no matching
				// descriptor yields null, and removing null from this list removes nothing.
				var props = new PropertyDescriptor[baseProperties.Count];
				baseProperties.CopyTo(props, 0);
				var properties = new System.Collections.Generic.List<PropertyDescriptor>(props);

				// A fixed page layout hides page size, margins and the pagination switch. It also
				// forces Pagination to true, so the pagination-off branch below never runs in the
				// same call.
				if(settings.FixedPageLayout)
				{
					properties.Remove(baseProperties[InternalConstants.MarginBottom]);
					properties.Remove(baseProperties[InternalConstants.MarginTop]);
					properties.Remove(baseProperties[InternalConstants.MarginLeft]);
					properties.Remove(baseProperties[InternalConstants.MarginRight]);
					properties.Remove(baseProperties[InternalConstants.PageWidth]);
					properties.Remove(baseProperties[InternalConstants.PageHeight]);
					properties.Remove(baseProperties[InternalConstants.Pagination]);
				}
				// Removed in every case, whatever the other flags hold.
				properties.Remove(baseProperties[InternalConstants.FixedPageLayout]);

				ImageType it = settings.ImageType;

				// Without pagination, every page-oriented option is hidden: size, margins,
				// watermark, fitting, layout and page range.
				if(!settings.Pagination)
				{
					properties.Remove(baseProperties[InternalConstants.PageWidth]);
					properties.Remove(baseProperties[InternalConstants.PageHeight]);
					properties.Remove(baseProperties[InternalConstants.WaterMarkTitle]);
					properties.Remove(baseProperties[InternalConstants.WaterMarkAngle]);
					properties.Remove(baseProperties[InternalConstants.WaterMarkColor]);
					properties.Remove(baseProperties[InternalConstants.WaterMarkFont]);
					properties.Remove(baseProperties[InternalConstants.SizeToFit]);
					properties.Remove(baseProperties[InternalConstants.LayoutMode]);
					properties.Remove(baseProperties[InternalConstants.MarginBottom]);
					properties.Remove(baseProperties[InternalConstants.MarginTop]);
					properties.Remove(baseProperties[InternalConstants.MarginLeft]);
					properties.Remove(baseProperties[InternalConstants.MarginRight]);
					properties.Remove(baseProperties[InternalConstants.StartPage]);
					properties.Remove(baseProperties[InternalConstants.EndPage]);
				}

				// Compression and Dither are shown only for TIFF, and ImageQuality only for JPEG.
				// BMP and any other type show neither group.
				if (it != ImageType.TIFF)
				{
					properties.Remove(baseProperties[InternalConstants.Compression]);
					properties.Remove(baseProperties[InternalConstants.Dither]);
				}
				if (it != ImageType.JPEG)
				{
					properties.Remove(baseProperties[InternalConstants.ImageQuality]);
				}
				return new PropertyDescriptorCollection(properties.ToArray());
			}
			// Any value that is not a Settings object, including null, gets the unfiltered base
			// list.
			return baseProperties;
		}
	}
}
