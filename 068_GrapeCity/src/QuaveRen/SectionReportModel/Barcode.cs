using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.BarCodes;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Text;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using BarEngine = GrapeCity.QuaveRen.BarCodes.BarEngine;
using BarCodeStyle = GrapeCity.QuaveRen.SectionReportModel.BarCodeStyle;
using BarCodeCaptionPosition = GrapeCity.QuaveRen.SectionReportModel.BarCodeCaptionPosition;
using BarCodeDirection = GrapeCity.QuaveRen.SectionReportModel.BarCodeDirection;
using Rotation = GrapeCity.QuaveRen.SectionReportModel.Rotation;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Represents a barcode that can be used in its basic form
	/// or also used as a component of more elaborate objects.
	/// </summary>
	[DefaultSize(1.5f, 0.5f)]
	[DefaultProperty("Style")]
	[ToolboxItem(false)]
	[ToolboxBitmap(typeof(GrapeCity.QuaveRen.Design.Resources), "Resources.Barcode.bmp")]
	[DescriptionRes("Desc_Barcode")]
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.BarcodeDesigner, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
		typeof(IDesigner))]
	[DisplayNameFromResource("BarcodeDisplayName")]
	public sealed class Barcode : ARControl, GrapeCity.QuaveRen.Controls.IControlInternal
	{
		/// <summary>
		/// Default barcode style.
		/// </summary>
		private const BarCodeStyle DefaultStyle = BarCodeStyle.Ansi39;

		/// <summary>
		/// Default barcode alignment.
		/// </summary>
		private const StringAlignment DefaultAlignment = StringAlignment.Center;

		/// <summary>
		/// Default rotation for the barcode.
		/// </summary>
		private const Rotation DefaultRotation = Rotation.None;

		/// <summary>
		/// Default value for grouping barcodes with its caption.
		/// </summary>
		private const bool DefaultCaptionGrouping = true;

		/// <summary>
		/// Default position for the barcode caption.
		/// </summary>
		private const BarCodeCaptionPosition DefaultCaptionPosition = BarCodeCaptionPosition.None;

		/// <summary>
		/// Default position for the supplement barcode caption.
		/// </summary>
		private const BarCodeCaptionPosition DefaultSupplementCaptionPosition = BarCodeCaptionPosition.Above;

		/// <summary>
		/// Default size of the barcode control.
		/// </summary>
		private static readonly SizeF DefaultSize = new SizeF(1.5f, 0.5f);

		/// <summary>
		/// Default color of the barcode.
		/// </summary>
		private static readonly Color DefaultForeColor = Color.Black;

		/// <summary>
		/// Default background color of the barcode.
		/// </summary>
		private static readonly Color DefaultBackColor = Color.Transparent;

		/// <summary>
		/// Returns the default font used for the barcode captions.
		/// </summary>
		private readonly Font DefaultFont = new Font("Courier New", 8);

		/// <summary>
		/// Const used to convert the QuaveRen native barwidth units to the below form:
		/// result = TwipsPerInch * _barWidth * STANDARD_BARWIDTH 
		/// </summary>
		const float STANDARD_BARWIDTH = 0.012f;

		/// <summary>
		/// Const that represents number of twips in one inch.
		/// </summary>
		const float TwipsPerInch = 1440f;

		/// <summary>
		/// Default value of Dpi.
		/// </summary>
		const float DefaultDpi = 96;

		/// <summary>
		/// Default value of the barcode content.
		/// </summary>
		private string _text = string.Empty;

		/// <summary>
		/// Contains the height of barcodes.
		/// </summary>
		private float _barHeight;

		/// <summary>
		/// Contains the width to height ratio of the narrow bar.
		/// </summary>
		private float _nwRatio;

		/// <summary>
		/// Contains the barcode width.
		/// </summary>
		private float _barWidth;

		/// <summary>
		/// Specifies whether the barcode is resized to fit its content.
		/// </summary>
		private bool _autoSize = true;

		/// <summary>
		/// Contains the left quiet zone thickness.
		/// </summary>
		private float _quietZoneLeft;

		/// <summary>
		/// Contains the right quiet zone thickness.
		/// </summary>
		private float _quietZoneRight;

		/// <summary>
		/// Contains the top quiet zone thickness.
		/// </summary>
		private float _quietZoneTop;

		/// <summary>
		/// Contains the bottom quiet zone thickness.
		/// </summary>
		private float _quietZoneBottom;

		/// <summary>
		/// Contains the height of the supplement barcode.
		/// </summary>
		private float _supplementBarHeight;

		/// <summary>
		/// Contains the supplement barcode text.
		/// </summary>
		private string _supplementText = string.Empty;

		/// <summary>
		/// Contains the supplement barcode dataField.
		/// </summary>
		private string _supplementDataField;

		/// <summary>
		/// Contains the spacing between the primary barcode and the supplement barcode.
		/// </summary>
		private float _supplementSpacing;

		/// <summary>
		/// Don't serialize.
		/// </summary>
		private BarEngine _barEngine;

		/// <summary>
		/// Don't serialize.
		/// </summary>
		private BarEngine _barEngineDependent;

		/// <summary>
		/// Determines the encoding type and style of the barcode.
		/// </summary>
		private BarCodeStyle _barcodeStyle = DefaultStyle;

		/// <summary>
		/// Specifies if the barcode content should be binary data or string. If set to a null reference or empty array, barcode content should be <see cref="Text"/> string. If
		/// set to a non-empty byte array, barcode value should be the byte array content.
		/// </summary>
		private byte[] _valueBinary;

		/// <summary>
		/// Specifies whether the caption grouping should be enabled.
		/// </summary>
		private bool _captionGrouping = DefaultCaptionGrouping;

		/// <summary>
		/// Contains the specific options for barcode style QRCode.
		/// </summary>
		private QRCodeOptions _qrOptions = new QRCodeOptions();

		/// <summary>
		/// Contains the specific options for barcode style MicroQRCode.
		/// </summary>
		private MicroQRCodeOptions _microQrOptions = new MicroQRCodeOptions();

		/// <summary>
		/// Contains the specific options for barcode style Code49.
		/// </summary>
		private Code49Options _code49Options = new Code49Options();

		/// <summary>
		/// Contains the specific options for barcode style PDF417.
		/// </summary>
		private PDF417Options _pdf417Options = new PDF417Options();

		/// <summary>
		/// Contains the specific options for barcode style MicroPDF417.
		/// </summary>
		private MicroPDF417Options _microPDF417Options = new MicroPDF417Options();

		/// <summary>
		/// Contains the specific options for barcode style GS1Composite.
		/// </summary>
		private GS1CompositeOptions _gs1CompositeOptions = new GS1CompositeOptions();

		/// <summary>
		/// Contains the specific options for barcode style Code128.
		/// </summary>
		private Code128Options _code128Options = new Code128Options();
		
		/// <summary>
		/// Contains the specific options for barcode style RSSExpandedStacked.
		/// </summary>
		private RssExpandedStackedOptions _rssExpandedStackedOptions = new RssExpandedStackedOptions();

		/// <summary>
		/// Contains the specific options for barcode styles: DataMatrix, DataMatrixOmnidirectional, DataMatrixLinear and ECC141.
		/// </summary>
		private DataMatrixOptions _dataMatrixOptions = new DataMatrixOptions();

		/// <summary>
		/// Contains the specific options for barcode style MaxiCode.
		/// </summary>
		private MaxiCodeOptions _maxiCodeOptions = new MaxiCodeOptions();

		/// <summary>
		/// Determines the positioning of the caption one of NONE, ABOVE or BELOW.
		/// </summary>
		private BarCodeCaptionPosition _captionPos;

		/// <summary>
		/// Contains tha rotation direction for the barcode.
		/// </summary>
		private Rotation _barcodeRotation = DefaultRotation;

		/// <summary>
		/// Determines the barcode caption font
		/// </summary>
		private Font _font;

		/// <summary>
		/// Contain the combination of horizontal and vertical alignment values.
		/// </summary>
		private StringAlignment _alignment = DefaultAlignment;

		/// <summary>
		/// Determines the position of the supplement barcode caption one of NONE, ABOVE or BELOW.
		/// </summary>
		private BarCodeCaptionPosition _supplementCaptionPos = DefaultSupplementCaptionPosition;

		/// <summary>
		/// Lock used to prevent recursion in UpdateContentSize/resize handlers.
		/// </summary>
		private readonly Latch _sizeChangingLatch = new Latch();

		/// <summary>
		/// Initializes a new instance of the <see cref="Barcode"/> class.
		/// </summary>
		public Barcode() : base(DefaultSize)
		{
			ForeColor = DefaultForeColor;
			BackColor = DefaultBackColor;
			CheckSumEnabled = true;
			_alignment = DefaultAlignment;
			_font = DefaultFont;
		}

		/// <summary>
		/// Please do not use.
		/// <br>
		/// Required for compatibility running the Visual Studio Form Designer.
		/// </br>
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool ForceEan13BarcodeChecksumCaption
		{
			get
			{
				if (bool.TryParse(GrapeCity.QuaveRen.AR.BarCodes.Resources.Resources.ForceEan13BarcodeChecksumCaption, out bool result))
				{
					return result;
				}
				return false;
			}
		}

		/// <summary>
		/// Determines if the barcode is an Up or Down rotated
		/// </summary>
		/// <value>Returns true if the rotation is 90 or 270.</value>
		private bool IsVertical => _barcodeRotation == Rotation.Rotate270Degrees || _barcodeRotation == Rotation.Rotate90Degrees;

		/// <summary>
		/// Gets or sets a Boolean value indicating whether the caption should be grouped with the barcode image. 
		/// </summary>
		/// <value>true if the caption should be grouped with the barcode image; otherwise, false.</value>
		[DefaultValue(DefaultCaptionGrouping)]
		[DescriptionRes("Desc_Barcode_CaptionGrouping")]
		[Category("Appearance")]
		public bool CaptionGrouping
		{
			get => _captionGrouping;
			set
			{
				if (value == _captionGrouping)
				{
					return;
				}
				_captionGrouping = value;
				UpdateContentSize();
			}
		}

		/// <summary>
		/// Gets or sets the caption position for the barcode.
		/// </summary>
		/// <value>A <see cref="BarCodeCaptionPosition"/> enumeration value.</value>
		[DefaultValue(DefaultCaptionPosition)]
		[DescriptionRes("Desc_Barcode_CaptionPosition")]
		[Category("Appearance")]
		public BarCodeCaptionPosition CaptionPosition
		{
			get => _captionPos;
			set
			{
				var oldValue = _captionPos;
				// Code49 cannot take a caption above it, so Above is stored as Below. The change
				// check below still compares the requested value, so the size adjustment uses
				// Above, not the stored Below.
				if (_barcodeStyle == BarCodeStyle.Code49 && value == BarCodeCaptionPosition.Above)
				{
					_captionPos = BarCodeCaptionPosition.Below;
				}
				else
				{
					_captionPos = value;
				}
				// Returning when the value is unchanged makes "CaptionPosition = CaptionPosition"
				// in the Style setter a no-op, unless Code49 coerced the stored value.
				if(value == oldValue)
				{
					return;
				}
				// The control grows by one caption line when a caption appears, shrinks by one
				// when it is removed, and stays the same when it moves between Above and Below.
				var captionAdjustment = GetCaptionAdjustment(oldValue, value);
				var sharedArea = ARUtils.Scale(
					CaptionSize,
					captionAdjustment);
				UpdateContentSize(sharedArea);
			}
		}

		/// <summary>
		/// This returns +1 when going from None to a caption, −1 when going from a caption to None,
		/// and 0 otherwise. Any position other than None, Above or Below throws.
		/// </summary>
		private static int GetCaptionAdjustment(BarCodeCaptionPosition oldValue, BarCodeCaptionPosition newValue)
		{
			switch (newValue)
			{
				case BarCodeCaptionPosition.None:
					return oldValue == BarCodeCaptionPosition.None ? 0 : -1;
				case BarCodeCaptionPosition.Above:
				case BarCodeCaptionPosition.Below:
					return oldValue == BarCodeCaptionPosition.None ? 1 : 0;
			}
			throw new ArgumentException("Unexpected combination of positions: old = " + oldValue + ", new = " + newValue);

		}

		private SizeF CaptionSize
		{
			get
			{
				// The caption height in inches is rounded up to whole pixels at 96 dpi. It is
				// applied to the width when the barcode is vertical and to the height otherwise.
				var captionHeight = (float) Math.Ceiling(Font.GetHeight(DefaultDpi)) / DefaultDpi;
				return new SizeF(IsVertical ? captionHeight : 0f, IsVertical ? 0f : captionHeight);
			}
		}

		/// <summary>
		/// Gets or background color of the barcode.
		/// </summary>
		/// <returns>The background <see cref="T:System.Drawing.Color"></see> of the barcode. The default is the <see cref="DefaultBackColor"></see></returns>
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
			"System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[DefaultValue(typeof(Color), "Transparent")]
		[DescriptionRes("Desc_Barcode_BackColor")]
		[Category("Appearance")]
		public Color BackColor { get; set; }

		/// <summary>
		/// Gets or sets the color of the barcode.
		/// </summary>
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
			"System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[DefaultValue(typeof(Color), "Black")]
		[DescriptionRes("Desc_Barcode_ForeColor")]
		[Category("Appearance")]
		public Color ForeColor { get; set; }

		/// <summary>
		/// Gets or sets the text value of the barcode.
		/// </summary>
		/// <value>The string containing the value of the barcode.</value>
		/// <returns>Returns the <see cref="T:System.String"/> contained in the barcode content.</returns>
		[DefaultValue("")]
		[DescriptionRes("Desc_Barcode_Text")]
		[Category("Data")]
		[Localizable(true)]
		public string Text
		{
			get => _text;
			set
			{
				_text = value;
				UpdateContentSize();
			}
		}

		/// <summary>
		/// Specifies the binary data for which to generate the barcode. If empty or null, <see cref="Text"/> is used as source text.
		/// The byte array will be the content of the barcode itself. If set to a non-empty byte array, barcode content should be the
		/// byte array content.
		/// </summary>
		/// <returns>
		/// Null or an empty array specifies that the contents of the barcode are the string in <see cref="Text"/>.
		/// Non-empty byte array specifies that the contents of the barcode should be these bytes.
		/// </returns>
		[Browsable(false)]
		[DefaultValue(null)]
		[Localizable(false)]
		public byte[] ValueBinary
		{
			get => _valueBinary;
			set
			{
				_valueBinary = value;
				UpdateContentSize();
			}
		}

		/// <summary>
		/// Gets the text that is encoded in the barcode.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string TextToRender
		{
			get
			{
				// A null or empty ValueBinary means Text is the content. Otherwise the bytes are
				// decoded, and the decoding depends on the style.
				if (_valueBinary == null || _valueBinary.Length == 0)
					return _text;
				// Linear styles decode the bytes as ASCII. Two-dimensional styles that carry their
				// own code page use that code page.
				if (BarEngine.IsRegularBarcode((BarEngine.BarStyle) _barcodeStyle))
				{
					return Encoding.ASCII.GetString(_valueBinary);
				}
				switch (_barcodeStyle)
				{
					case BarCodeStyle.QRCode:
						return GetEncodedValue(QRCode.EncodingCodePage);
					case BarCodeStyle.DataMatrix:
						return GetEncodedValue(DataMatrix.EncodingCodePage);
					case BarCodeStyle.Pdf417:
						return GetEncodedValue(PDF417.EncodingCodePage);
					case BarCodeStyle.MicroPDF417:
						return GetEncodedValue(MicroPDF417.EncodingCodePage);
					default:
						return BarCodeOptionsBase.DEFAULT_ENCODING.GetString(_valueBinary);
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the field or expression that contains data to be rendered in the control.
		/// </summary>
		[DefaultValue(null)]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportFieldNameConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[DescriptionRes("Desc_ARControl_DataField")]
		[Category("Data")]
		public override string DataField
		{
			get => base.DataField;
			set
			{
				base.DataField = value;
				UpdateContentSize();
			}
		}

		internal override void InternalSizeChanged()
		{
			UpdateContentSize();
		}

		/// <summary>
		/// Gets or sets a value indicating whether the barcode will grow or shrink
		/// to fit the bounds described by its content.
		/// </summary>
		/// <value>
		/// true if the barcode can grow or shrink to completely enclose the barcode control bounds
		/// otherwise, false. The default is true.
		/// </value>
		/// <returns>
		/// Returns a boolean value that indicates if the barcode should grow or shrink to enclose its
		/// barcode control bounds.
		/// </returns>
		[DefaultValue(true)]
		[DescriptionRes("Desc_Barcode_AutoSize")]
		[Category("Behavior")]
		public bool AutoSize
		{
			get => _autoSize;
			set
			{
				_autoSize = value;
				UpdateContentSize();
			}
		}
		
		void GrapeCity.QuaveRen.Controls.IControlInternal.SetDefaultBoundValue(object val)
		{
			if (val == null || val is DBNull)
			{
				_text = "";
				return;
			}
			_text = val.ToString();
		}

		void GrapeCity.QuaveRen.Controls.IControlInternal.SetSecondaryBoundValue(object val)
		{
			if (val == null || val is DBNull)
			{
				_supplementText = "";
				return;
			}
			_supplementText = val.ToString();
		}

		/// <summary>
		/// Gets or sets a value indicating whether a checksum should be calculated to be rendered.
		/// </summary>
		/// <value>true if a checksum should be calculated and rendered, otherwise false. The default is true.</value>
		/// <returns>Returns true if a checksum should be rendered and calculated, otherwise false.</returns>
		[DefaultValue(true)]
		[DescriptionRes("Desc_Barcode_CheckSumEnabled")]
		[Category("Behavior")]
		public bool CheckSumEnabled { get; set; }

		/// <summary>
		/// Gets or sets the barcode symbology.
		/// </summary>
		/// <value>A <see cref="BarCodeStyle"/> enumeration value that specifies the current barcode symbology.</value>
		[DefaultValue(DefaultStyle)]
		[DescriptionRes("Desc_Barcode_Style")]
		[Category("Appearance")]
		[TypeConverter("GrapeCity.QuaveRen.Design.DdrDesigner.Tools.SortedEnumConverter,GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[RefreshProperties(RefreshProperties.All)]
		public BarCodeStyle Style
		{
			get => _barcodeStyle;
			set
			{
				_barcodeStyle = value;
				// For GS1QRCode the QR options are pushed back through their setter, so the
				// Model2/no-connection rule takes effect right away.
				if (value == BarCodeStyle.GS1QRCode)
				{
					//core already suppresses .Connection set since it uses these options as is, but it's more comfortable to see
					//the results of applying rules straight away rather than wait for a core call
					QRCode = QRCode;
				}

				//if we remove/add caption, we have to adjust the whole size of the barcode
				CaptionPosition = CaptionPosition;
				UpdateContentSize();
			}
		}

		/// <summary>
		/// Gets or sets the barcode rotation.
		/// </summary>
		/// <value>The barcode rotation angle value. For available values and more information see the <see cref="BarCodeDirection"/> enumeration.</value>
		[DefaultValue(typeof(BarCodeDirection), "LeftToRight")]
		[DescriptionRes("Desc_Barcode_Direction")]
		[Category("Appearance")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obsolete("Superceded by Rotation property")]
		public BarCodeDirection Direction
		{
			get => (BarCodeDirection) _barcodeRotation;
			set
			{
				_barcodeRotation = (Rotation) value;
				UpdateContentSize();
			}
		}

		/// <summary>
		/// Gets or sets the rotation angle of this barcode
		/// </summary>
		/// <value>The rotation angle of this barcode.</value>
		/// <returns>Specifies the rotation angle of this barcode. The default can be found in the <see cref="Barcode.DefaultRotation"/> constant.</returns>
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.BarcodeRotationConverter,GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[DefaultValue(DefaultRotation)]
		[DescriptionRes("Desc_Barcode_Rotation")]
		[Category("Appearance")]
		public Rotation Rotation
		{
			get => _barcodeRotation;
			set
			{
				_barcodeRotation = value;
				UpdateContentSize();
			}
		}

		/// <summary>
		/// Gets or sets the width to height ratio of the narrow bar.
		/// </summary>
		/// <value>Specifies the width to height ratio of the narrow bar.</value>
		/// <returns>Valid values range from 2 to 3, inclusive.</returns>
		[DefaultValue(0f)]
		[DescriptionRes("Desc_Barcode_NWRatio")]
		[Category("Appearance")]
		public float NWRatio
		{
			get => _nwRatio;
			set
			{
				// Zero is allowed and counts as unset. Any other value must lie between 2 and 3
				// inclusive.
				if (value != 0 && (value < 2 || value > 3))
				{
					throw new ArgumentOutOfRangeException(nameof(value), Design.Resources.NWRatioOutOfRange);
				}
				_nwRatio = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of the narrowest barcode bar.
		/// </summary>
		/// <value>The width of the narrowest bar in proportion to the width of the control.</value>
		/// <returns>
		/// The width of the narrowest bar in proportion to the width of the control.
		/// This value must be between 0.01 and 9.99, inclusive.
		/// </returns>
		[DefaultValue(0f)]
		[DescriptionRes("Desc_Barcode_BarWidth")]
		[Category("Appearance")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obsolete("Use NarrowBarWidth instead")]
		public float BarWidth
		{
			get => _barWidth;
			set
			{
				// This setter accepts 0 to 100, which is wider than the 0.01–9.99 given in the
				// docs above.
				if (value < 0 || value > 100)
				{
					throw new ArgumentOutOfRangeException(nameof(value), Design.Resources.BarWidthOutOfRange);
				}
				_barWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of the narrowest barcode bar.
		/// </summary>
		/// <value>The width of the narrowest bar in proportion to the width of the control.</value>
		/// <returns>
		/// The width of the narrowest bar in proportion to the width of the control.
		/// This value must be between 0.01 and 9.99, inclusive.
		/// </returns>
		[DefaultValue(0f)]
		[DescriptionRes("Desc_Barcode_BarWidth")]
		[Category("Appearance")]
		public float NarrowBarWidth
		{
			get => _barWidth;
			set
			{
				if (value < 0 || value > 100)
				{
					throw new ArgumentOutOfRangeException(nameof(value), Design.Resources.BarWidthOutOfRange);
				}
				_barWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets the barcode height.
		/// </summary>
		/// <value>A <see cref="float"/> value that specifies the barcode height.</value>
		[DefaultValue(0f)]
		[DescriptionRes("Desc_Barcode_BarHeight")]
		[Category("Appearance")]
		public float BarHeight
		{
			get => _barHeight;
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(value), Design.Resources.BarHeightOutOfRange);
				}
				_barHeight = value;
			}
		}

		/// <summary>
		/// Gets or sets the caption text alignment.
		/// </summary>
		/// <value>A <see cref="StringAlignment"/> enumeration value.</value>
		[DefaultValue(DefaultAlignment)]
		[DescriptionRes("Desc_Barcode_Alignment")]
		[Category("Appearance")]
		public StringAlignment Alignment
		{
			get => _alignment;
			set => _alignment = value;
		}

		/// <summary>
		/// Gets or sets the font that is used to compose barcode captions.
		/// </summary>
		/// <value>A <see cref="Font"/> enumeration value.</value>
		[DefaultValue("Courier New, 8.0")]
		[DescriptionRes("Desc_Barcode_Font")]
		[Category("Appearance")]
		public Font Font
		{
			get => _font;
			set
			{
				if (value == null)
				{
					throw (new ArgumentNullException(nameof(value)));
				}
				_font = value;
			}
		}

		/// <summary>
		/// Gets or sets the top quiet zone thickness.
		/// </summary>
		/// <value>The top quiet zone thickness.</value>
		[DescriptionRes("Desc_Barcode_QuietZoneTop")]
		[Category("Appearance")]
		[Browsable(false)]
		public float QuietZoneTop
		{
			get => _quietZoneTop;
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(value), Design.Resources.QuietZoneTopOutOfRange);
				}
				_quietZoneTop = value;
			}
		}

		/// <summary>
		/// Gets or sets the bottom quiet zone thickness.
		/// </summary>
		/// <value>The bottom quiet zone thickness.</value>
		[DescriptionRes("Desc_Barcode_QuietZoneBottom")]
		[Category("Appearance")]
		[Browsable(false)]
		public float QuietZoneBottom
		{
			get => _quietZoneBottom;
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(value), Design.Resources.QuietZoneBottomOutOfRange);
				}
				_quietZoneBottom = value;
			}
		}

		/// <summary>
		/// Gets or sets the left quiet zone thickness.
		/// </summary>
		/// <value>The left quiet zone thickness.</value>
		[DescriptionRes("Desc_Barcode_QuietZoneLeft")]
		[Category("Appearance")]
		[Browsable(false)]
		public float QuietZoneLeft
		{
			get => _quietZoneLeft;
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(value), Design.Resources.QuietZoneLeftOutOfRange);
				}
				_quietZoneLeft = value;
			}
		}

		/// <summary>
		/// Gets or sets the right quiet zone thickness.
		/// </summary>
		/// <value>The right quiet zone thickness.</value>
		[DescriptionRes("Desc_Barcode_QuietZoneRight")]
		[Category("Appearance")]
		[Browsable(false)]
		public float QuietZoneRight
		{
			get => _quietZoneRight;
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(value), Design.Resources.QuietZoneRightOutOfRange);
				}
				_quietZoneRight = value;
			}
		}

		/// <summary>
		/// Gets or sets the height of the supplement barcode.
		/// </summary>
		/// <value>A value specifying the height of the supplement barcode.</value>
		[DefaultValue(0f)]
		[Category("Appearance")]
		[Browsable(false)]
		public float SupplementBarHeight
		{
			get => _supplementBarHeight;
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(value), Design.Resources.BarHeightOutOfRange);
				}
				_supplementBarHeight = value;
			}
		}

		/// <summary>
		/// Gets or sets the position of the supplement barcode caption.
		/// </summary>
		/// <value>A <see cref="BarCodeCaptionPosition"/> enumeration value.</value>
		[DefaultValue(DefaultSupplementCaptionPosition)]
		[Category("Appearance")]
		[Browsable(false)]
		public BarCodeCaptionPosition SupplementCaptionPosition
		{
			get => _supplementCaptionPos;
			set
			{
				_supplementCaptionPos = value;
				UpdateContentSize();
			}
		}

		/// <summary>
		/// Gets or sets the text string contained in the supplement barcode.
		/// </summary>
		/// <returns>Returns the <see cref="T:System.String"/> contained in the supplement barcode.</returns>
		[DefaultValue("")]
		[Category("Data")]
		[Localizable(true)]
		[Browsable(false)]
		public string SupplementText
		{
			get => _supplementText;
			set
			{
				_supplementText = value;
				UpdateContentSize();
			}
		}

		/// <summary>
		/// Gets or sets the name of the field or expression that contains the supplement barcode.
		/// </summary>
		[DefaultValue(null)]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportFieldNameConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[Category("Data")]
		[Browsable(false)]
		public string SupplementDataField
		{
			get => _supplementDataField;
			set
			{
				_supplementDataField = value;
				UpdateContentSize();
			}
		}

		/// <summary>
		/// Gets or sets the spacing between the primary barcode and the supplement barcode.
		/// </summary>
		/// <value>A value specifying the spacing between the primary barcode and the supplement barcode.</value>
		[DefaultValue(0f)]
		[Category("Layout")]
		[Browsable(false)]
		public float SupplementSpacing
		{
			get => _supplementSpacing;
			// A negative spacing is clamped to zero instead of throwing, unlike the other size
			// setters.
			set
			{
				if (value < 0)
				{
					value = 0f;
				}
				_supplementSpacing = value;
			}
		}

		/// <summary>
		/// Options associated with Code49 barcode symbology.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Code49Options Code49
		{
			get => _code49Options;
			set => _code49Options = value;
		}

		/// <summary>
		/// Please do not use. Not intended for public use.
		/// <br>Required for compatibility with .rdlx reports.
		/// </br>
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Code49Options
		{
			get => _code49Options.ToString();
			set => _code49Options = new Code49Options(value);
		}

		/// <summary>
		/// Determines whether the Code49 property should be serialized
		/// </summary>
		private bool ShouldSerializeCode49()
		{
			return Code49.Group != 0 || Code49.Grouping;
		}

		/// <summary>
		/// Resets the Code49 property to its default value
		/// </summary>
		private void ResetCode49()
		{
			Code49 = new Code49Options();
		}

		/// <summary>
		/// Options associated with QRCode barcode symbology.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public QRCodeOptions QRCode
		{
			get => _qrOptions;
			set
			{
				if (_barcodeStyle == BarCodeStyle.GS1QRCode)
				{
					// GS1 QR is forced to Model2 with no connection. When that happens the version
					// is kept from the current options, or set to -1 if there are none. The
					// connection number is always cleared.
					if (value.Connection || value.Model != QRCodeModel.Model2)
					{
						value.Model = QRCodeModel.Model2;
						value.Connection = false;
						value.Version = _qrOptions?.Version ?? -1;
					}
					value.ConnectionNumber = 0;
				}
				_qrOptions = value;
			}
		}

		/// <summary>
		/// Please do not use. Not intended for public use.
		/// <br>Required for compatibility with .rdlx reports.</br>
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string QRCodeOptions
		{
			get => _qrOptions.ToString();
			set => _qrOptions = new QRCodeOptions(value);
		}

		/// <summary>
		/// Determines whether the QRCode property should be serialized
		/// </summary>
		private bool ShouldSerializeQRCode()
		{
			// The options are serialized only when some member differs from what a new
			// QRCodeOptions appears to hold. These comparisons must be kept in step with that
			// class's defaults.
			return QRCode.Connection
				|| QRCode.ConnectionNumber != 0
				|| QRCode.EncodingCodePage != BarCodeOptionsBase.DEFAULT_ENCODING.CodePage
				|| QRCode.ErrorLevel != QRCodeErrorLevel.L
				|| QRCode.Mask != QRCodeMask.Auto
				|| QRCode.Model != QRCodeModel.Model2
				|| QRCode.Version != -1;
		}

		/// <summary>
		/// Resets the QRCode property to its default value
		/// </summary>
		private void ResetQRCode()
		{
			QRCode = new QRCodeOptions();
		}

		/// <summary>
		/// Options associated with barcode MicroQRCode
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MicroQRCodeOptions MicroQRCode
		{
			get => _microQrOptions;
			set => _microQrOptions = value;
		}

		/// <summary>
		/// Please do not use. Not intended for public use.
		/// <br>Required for compatibility with .rdlx reports.</br>
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string MicroQRCodeOptions
		{
			get => _microQrOptions.ToString();
			set => _microQrOptions = new MicroQRCodeOptions(value);
		}

		/// <summary>
		/// Determines whether the MicroQRCode property should be serialized
		/// </summary>
		private bool ShouldSerializeMicroQRCode()
		{
			return MicroQRCode.EncodingCodePage != BarCodeOptionsBase.DEFAULT_ENCODING.CodePage
			       || MicroQRCode.ErrorLevel != MicroQRCodeErrorLevel.L
			       || MicroQRCode.Mask != MicroQRCodeMask.Auto
			       || MicroQRCode.Version != MicroQRVersion.Auto;
		}

		/// <summary>
		/// Resets the <see cref="MicroQRCode"/> property to its default value
		/// </summary>
		private void ResetMicroQRCode()
		{
			MicroQRCode = new MicroQRCodeOptions();
		}

		/// <summary>
		/// Options associated with barcode PDF417
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PDF417Options PDF417
		{
			get => _pdf417Options;
			set => _pdf417Options = value;
		}

		/// <summary>
		/// Please do not use. Not intended for public use.
		/// <br>Required for compatibility with .rdlx reports.
		/// </br>
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string PDF417Options
		{
			get => _pdf417Options.ToString();
			set => _pdf417Options = new PDF417Options(value);
		}

		/// <summary>
		/// Determines whether the <see cref="PDF417"/> property should be serialized
		/// </summary>
		private bool ShouldSerializePDF417()
		{
			return PDF417.Column != -1
			       || PDF417.EncodingCodePage != BarCodeOptionsBase.DEFAULT_ENCODING.CodePage
			       || PDF417.ErrorLevel != -1
			       || PDF417.Row != -1
			       || (int) PDF417.Type != 0;
		}

		/// <summary>
		/// Resets the PDF417 property to its default value
		/// </summary>
		private void ResetPDF417()
		{
			PDF417 = new PDF417Options();
		}

		/// <summary>
		/// Options associated with barcode MicroPDF417
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MicroPDF417Options MicroPDF417
		{
			get => _microPDF417Options;
			set => _microPDF417Options = value;
		}

		/// <summary>
		/// Please do not use. Not intended for public use.
		/// <br>Required for compatibility with .rdlx reports.
		/// </br>
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string MicroPDF417Options
		{
			get => _microPDF417Options.ToString();
			set => _microPDF417Options = new MicroPDF417Options(value);
		}

		/// <summary>
		/// Determines whether the MicroPDF417 property should be serialized
		/// </summary>
		private bool ShouldSerializeMicroPDF417()
		{
			return (int) MicroPDF417.CompactionMode != 0
			       || MicroPDF417.EncodingCodePage != BarCodeOptionsBase.DEFAULT_ENCODING.CodePage
			       || MicroPDF417.FileID != 0
			       || MicroPDF417.SegmentCount != 0
			       || MicroPDF417.SegmentIndex != 0
			       || (int) MicroPDF417.Version != 0;
		}

		/// <summary>
		/// Resets the MicroPDF417 property to its default value
		/// </summary>
		private void ResetMicroPDF417()
		{
			MicroPDF417 = new MicroPDF417Options();
		}

		/// <summary>
		/// Options associated with GS1 barcode symbologies.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GS1CompositeOptions GS1Composite
		{
			get => _gs1CompositeOptions;
			set => _gs1CompositeOptions = value;
		}

		/// <summary>
		/// Please do not use. Not intended for public use.
		/// <br>Required for compatibility with .rdlx reports.
		/// </br>
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string GS1CompositeOptions
		{
			get => _gs1CompositeOptions.ToString();
			set => _gs1CompositeOptions = new GS1CompositeOptions(value);
		}

		/// <summary>
		/// Determines whether the property GS1Composite should be serialized
		/// </summary>
		private bool ShouldSerializeGS1Composite()
		{
			return GS1Composite.Type != GS1CompositeType.None || !string.IsNullOrEmpty(GS1Composite.Value);
		}

		/// <summary>
		/// Resets the GS1Composite property to its default value
		/// </summary>
		private void ResetGS1Composite()
		{
			GS1Composite = new GS1CompositeOptions();
		}

		/// <summary>
		/// Options associated with barcode Code128.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Code128Options Code128
		{
			get => _code128Options;
			set => _code128Options = value;
		}

		/// <summary>
		/// Please do not use. Not intended for public use.
		/// <br>Required for compatibility with .rdlx reports.
		/// </br>
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Code128Options
		{
			get => _code128Options.ToString();
			set => _code128Options = new Code128Options(value);
		}
		
		/// <summary>
		/// Determines whether the Code128 property should be serialized.
		/// </summary>
		/// <remarks>
		/// The members of Code128Options are only serialized if they are not equal to zero.
		/// Currently, this is the best way to detect whether the options were modified.
		/// </remarks>
		private bool ShouldSerializeCode128()
		{
			return Code128.BarAdjust != 0 || Code128.Dpi != 0 || Code128.ModuleSize != 0;
		}

		/// <summary>
		/// Resets the Code128 property to its default value.
		/// </summary>
		private void ResetCode128()
		{
			Code128 = new Code128Options();
		}

		/// <summary>
		/// Options associated with barcode RSSExpandedStacked.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RssExpandedStackedOptions RssExpandedStacked
		{
			get => _rssExpandedStackedOptions;
			set => _rssExpandedStackedOptions = value;
		}

		/// <summary>
		/// Please do not use. Not intended for public use.
		/// <br>Required for compatibility with .rdlx reports.
		/// </br>
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string RssExpandedStackedOptions
		{
			get => _rssExpandedStackedOptions.ToString();
			set => _rssExpandedStackedOptions = new RssExpandedStackedOptions(value);
		}

		/// <summary>
		/// Determines whether the RssExpandedStacked property should be serialized.
		/// </summary>
		private bool ShouldSerializeRssExpandedStacked()
		{
			return RssExpandedStacked.RowCount != 2;
		}

		/// <summary>
		/// Resets the RssExpandedStacked property to its default value.
		/// </summary>
		private void ResetRssExpandedStacked()
		{
			RssExpandedStacked = new RssExpandedStackedOptions();
		}

		/// <summary>
		/// Options associated with barcode styles: DataMatrix, DataMatrixOmnidirectional, DataMatrixLinear and ECC141.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataMatrixOptions DataMatrix
		{
			get => _dataMatrixOptions;
			set => _dataMatrixOptions = value;
		}

		/// <summary>
		/// Please do not use. Not intended for public use.
		/// <br>Required for compatibility with .rdlx reports.
		/// </br>
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string DataMatrixOptions
		{
			get => _dataMatrixOptions.ToString();
			set => _dataMatrixOptions = new DataMatrixOptions(value);
		}

		/// <summary>
		/// Determines whether the DataMatrix property should be serialized.
		/// </summary>
		private bool ShouldSerializeDataMatrix()
		{
			return DataMatrix.Ecc000_140SymbolSize != DataMatrixEcc000_140SymbolSize.Auto
			       || DataMatrix.Ecc200EncodingMode != DataMatrixEcc200EncodingMode.Auto
			       || DataMatrix.Ecc200SymbolSize != DataMatrixEcc200SymbolSize.SquareAuto
			       || DataMatrix.EccMode != DataMatrixEccMode.ECC200
			       || DataMatrix.EncodingCodePage != BarCodeOptionsBase.DEFAULT_ENCODING.CodePage
			       || DataMatrix.FileIdentifier != 0
			       || DataMatrix.StructureNumber != 0
			       || DataMatrix.StructuredAppend;
		}

		/// <summary>
		/// Resets the DataMatrix property to its default value.
		/// </summary>
		private void ResetDataMatrix()
		{
			DataMatrix = new DataMatrixOptions();
		}

		/// <summary>
		/// Options associated with barcode styles: MaxiCode.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MaxiCodeOptions MaxiCode
		{
			get => _maxiCodeOptions;
			set => _maxiCodeOptions = value;
		}

		/// <summary>
		/// Please do not use. Not intended for public use.
		/// <br>Required for compatibility with .rdlx reports.
		/// </br>
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string MaxiCodeOptions
		{
			get => _maxiCodeOptions.ToString();
			set => _maxiCodeOptions = new MaxiCodeOptions(value);
		}

		/// <summary>
		/// Determines whether the MaxiCode property should be serialized.
		/// </summary>
		private bool ShouldSerializeMaxiCode()
		{
			return MaxiCode.Mode != MaxiCodeMode.Mode4;
		}

		/// <summary>
		/// Resets the MaxiCode property to its default value.
		/// </summary>
		private void ResetMaxiCode()
		{
			MaxiCode = new MaxiCodeOptions();
		}

		/// <summary>
		/// This splits the barcode area along its reading axis between the main barcode and the
		/// supplement, in proportion to their character counts, after SupplementSpacing is
		/// subtracted. For example, a width of 3000 twips with a spacing of 200, "12345678" and
		/// "12" gives 2800 × 8/10 = 2240 for the main barcode and 560 for the supplement. The
		/// caller checks beforehand that SupplementText is not empty. If barcodeData is also empty,
		/// both lengths are zero, the proportion becomes NaN, and so do the resulting sizes.
		/// </summary>
		internal void SplitBarcodesBounds(string barcodeData, string supplementBarcodeData, RectangleF barcodeBounds, out RectangleF mainBounds, out RectangleF supplementBounds)
		{
			//assume both barcodes will fit
			mainBounds = barcodeBounds;
			supplementBounds = barcodeBounds;

			//check if both can fit
			float supplementSpacing = SupplementSpacing * TwipsPerInch;
			float supplementBarHeight = SupplementBarHeight * TwipsPerInch;
			float availableSpace = (IsVertical ? barcodeBounds.Height : barcodeBounds.Width) - supplementSpacing;

			// When the spacing alone exceeds the available length, both rectangles are made empty
			// rather than negative.
			if (availableSpace < 0) {
				//both can't fit at all
				mainBounds = RectangleF.Empty;
				supplementBounds = RectangleF.Empty;
				return;
			}

			//in a nutshell, we divide enough space for each barcode,
			//proportionate to its length
			float totalLength = barcodeData.Length + supplementBarcodeData.Length;
			float mainProportion = barcodeData.Length / totalLength;
			float mainSpace = availableSpace * mainProportion;
			float supplementSpace = availableSpace - mainSpace;

			if (IsVertical) {
				mainBounds.Height = mainSpace;
				supplementBounds.Height = supplementSpace;

				if (supplementBarHeight != 0) {
					//if a value of supplementBarHeight has been specified, setting it will reveal free space.
					supplementBounds.Width = Math.Min(supplementBounds.Width, supplementBarHeight);	
				}
				// The order of the two barcodes along the axis follows the rotation. At 0° and 90°
				// the supplement comes after the main barcode; at 180° and 270° it comes before.
				if (_barcodeRotation == Rotation.Rotate90Degrees) {
					supplementBounds.Y = mainBounds.Bottom + supplementSpacing;
				} else {
					mainBounds.Y = supplementBounds.Bottom + supplementSpacing;
					//we must always keep the supplement aligned to align with the main barcode
					supplementBounds.X += mainBounds.Width - supplementBounds.Width;
				}
			} else {
				mainBounds.Width = mainSpace;
				supplementBounds.Width = supplementSpace;

				if (supplementBarHeight != 0) {
					//if a value of supplementBarHeight has been specified, setting it will reveal free space.
					supplementBounds.Height = Math.Min(supplementBounds.Height, supplementBarHeight);	
				}
				// Only the unrotated case pushes the supplement to the bottom edge. The 180°
				// branch leaves it at the original Y.
				if (_barcodeRotation == Rotation.None) {
					supplementBounds.X = mainBounds.Right + supplementSpacing;
					//we must always keep the supplement aligned to align with the main barcode
					supplementBounds.Y += mainBounds.Height - supplementBounds.Height;
				} else {
					mainBounds.X = supplementBounds.Right + supplementSpacing;
				}
			}
		}

		/// <summary>
		/// Provides access to the protected ControlType property from the QuaveRen.Document.Section namespace. Not intended for public use.
		/// </summary>
		/// <value>
		/// A ControlType enumeration value that specifies the type of the control.
		/// </value>
		/// <returns>
		/// A ControlType value that specifies the type of the control.
		/// </returns>
		protected override GrapeCity.QuaveRen.Document.Section.ControlType ControlType => GrapeCity.QuaveRen.Document.Section.ControlType.Barcode;

		/// <summary>
		/// Provides access to the GetControlBounds method from the QuaveRen.Document.Section namespace. Not intended for public use.
		/// </summary>
		/// <param name="pageOffset">
		/// The current point of origin for drawing on the page surface measured in twips.
		/// </param>
		/// <param name="startPos">
		/// The Y coordinate of the top boundary of the section in twips.
		/// </param>
		/// <param name="endPos">
		/// The Y coordinate of the bottom boundary of the section in twips.
		/// </param>
		/// <returns>
		/// A RectangleF that specifies the control bounds.
		/// </returns>
		protected override RectangleF GetControlBounds(PointF pageOffset, float startPos, float endPos)
		{
			var bounds = GetBgBounds();
			bounds.Offset(pageOffset);
			return bounds;
		}
		
		void GrapeCity.QuaveRen.Controls.IControlInternal.Render(
			GrapeCity.QuaveRen.Document.Section.DrawCanvas page, PointF pageOffset, float startPos, float endPos
		)
		{
			//bg
			RectangleF devBgRect = GetBgBounds(); //control bounds
			devBgRect.Offset(pageOffset);
			if (BackColor != Color.Transparent && BackColor != Color.Empty)
			{
				page.BackColor = BackColor;
				page.FillRect(devBgRect);
			}

			//barcode
			RectangleF bounds = GetBarcodeBounds(); //barcode bounds
			bounds.Offset(pageOffset);

			// When there is no content, only the background is painted, and no error is shown.
			if (string.IsNullOrEmpty(TextToRender))
				return;

			try
			{					
				// The bounds are in inches and the barcode engine works in twips, at 1440 per
				// inch.
				var twipsBounds = new RectangleF(
					bounds.X * TwipsPerInch, bounds.Y * TwipsPerInch,
					bounds.Width * TwipsPerInch, bounds.Height * TwipsPerInch);
					
				RenderImpl(twipsBounds,
					dcBounds => this.Style == BarCodeStyle.MaxiCode
						? new GrapeCity.QuaveRen.BarCodes.Drawing.PageImageDrawingDevice(
							TextLayout,
							page,
							ToTextAlign(Alignment),
							Font,
							ForeColor, 
							(GrapeCity.QuaveRen.BarCodes.Direction)_barcodeRotation,
							dcBounds)
						: new GrapeCity.QuaveRen.BarCodes.Drawing.PageDrawingDevice(
							TextLayout,
							page,
							ToTextAlign(Alignment),
							Font,
							ForeColor,
							(GrapeCity.QuaveRen.BarCodes.Direction) _barcodeRotation,
							dcBounds),
					() =>
					{
						//assume that size is too small and error is
						RenderError(page, Design.Resources.ErrBarcodeFit, Color.White, Color.Black, devBgRect);
					});
			}
			catch (Exception x)
			{
				string message = GetErrorMessage(x);
				RenderError(page, message, Color.Black, Color.White, devBgRect);
			}
		}

		/// <summary>
		/// Provides access to the GetErrorMessage method from the QuaveRen.Document.Section namespace. Not intended for public use.
		/// </summary>
		/// <param name="innerExp">
		/// The exception to subject to the method.
		/// </param>
		/// <returns>
		/// A string containing the message.
		/// </returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string GetErrorMessage(Exception innerExp)
		{
			// Errors that are not BarCodeException get a generic invalid-data message. Barcode
			// errors map to the resource "Error_" + ErrorCode, which returns null if that key is
			// missing.
			if (!(innerExp is BarCodeException barcodeException))
			{
				return Design.Resources.BarCodeErrorInvalidData;
			}
			else
			{
				string code = (barcodeException).ErrorCode.ToString();
				return GrapeCity.QuaveRen.AR.BarCodes.Resources.Resources.ResourceManager.GetString("Error_" + code);
			}
		}

		private void RenderError(GrapeCity.QuaveRen.Document.Section.DrawCanvas page, string message, Color foreColor, Color backColor, RectangleF devBgRect)
		{
			page.CharacterSpacing = 0f;
			page.LineSpacing = 0f;
			page.TextAngle = 0;
			page.TextRenderHint = GrapeCity.QuaveRen.Document.Section.TextRenderHint.None;
			page.VerticalTextAlignment = GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment.Top;
			page.VerticalText = false;
			page.RightToLeft = false;
			page.WrapMode = GrapeCity.QuaveRen.Document.Section.WrapMode.WordWrap;
			page.TextAlignment = GrapeCity.QuaveRen.Document.Section.TextAlignment.Left;
			page.BackColor = backColor;
			page.FillRect(devBgRect);
			page.Font = this.Font;
			page.ForeColor = foreColor;
			page.DrawText(message, devBgRect);
		}

		private bool IsCompositeBarcode()
		{
			// A composite needs both a composite type and a value. The primary style must be
			// RSS14Stacked or RSSLimited.
			if (_gs1CompositeOptions.Type == GS1CompositeType.None || string.IsNullOrEmpty(_gs1CompositeOptions.Value))
			{
				return false;
			}
			var symbology = _barcodeStyle;
			return symbology == BarCodeStyle.RSS14Stacked || symbology == BarCodeStyle.RSSLimited;
		}

		/// <summary>
		/// This is the column count the composite part uses for each primary style. Styles with no
		/// composite get 0.
		/// </summary>
		private int GetCompositeColumn()
		{
			switch (_barcodeStyle)
			{
				case BarCodeStyle.RSS14Stacked:
				case BarCodeStyle.RSS14StackedOmnidirectional:
					return 2;
				case BarCodeStyle.RSSLimited:
					return 3;
				case BarCodeStyle.RSS14:
				case BarCodeStyle.RSS14Truncated:
				case BarCodeStyle.RSSExpanded:
				case BarCodeStyle.RSSExpandedStacked:
					return 4;
				default:
					return 0;
			}
		}

		private BarEngine GetBarEngineDependent()
		{
			// The dependent engine is created once and reused. Only the style and column are
			// updated here, so a Type of None leaves whatever style was set earlier.
			var barEngine = _barEngineDependent ?? (_barEngineDependent = new BarEngine(Barcode.ForceEan13BarcodeChecksumCaption));
			switch (_gs1CompositeOptions.Type)
			{
				case GS1CompositeType.CCA:
					barEngine.Style = BarEngine.BarStyle.cbsCCA;
					break;
				case GS1CompositeType.CCB:
					barEngine.Style = BarEngine.BarStyle.cbsCCB;
					break;
			}

			barEngine.GS1CompositeColumn = GetCompositeColumn();
			barEngine.IsAutoModuleSize = false;
			barEngine.FixedModuleSize = 200d;

			return barEngine;
		}

		/// <summary>
		/// Provides access to the RenderImpl method from the QuaveRen.Document.Section namespace. Not intended for public use.
		/// </summary>
		/// <param name="bounds">
		/// The bounds for the control.
		/// </param>
		/// <param name="createDevice">
		/// A function to create the drawing device.
		/// </param>
		/// <param name="renderError">
		/// Method intended to render an error on the device.
		/// </param>
		/// <returns>
		/// Nothing.
		/// </returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RenderImpl(RectangleF bounds, Func<RectangleF, IDrawingDevice> createDevice, Action renderError)
		{
			if (IsCompositeBarcode())
			{
				var primaryBarEngine = GetBarEngineDependent();
				var supplementBarEngine = GetBarEngine();

				var barEngines = new[] {primaryBarEngine, supplementBarEngine};
				var barcodeData = new[] {_gs1CompositeOptions.Value, TextToRender};
				// Bounds are swapped to the unrotated layout before the composite size is
				// calculated. The per-engine RenderBarEngine calls rotate again only the
				// rectangles they create devices for.
				bounds = Rotate(bounds);
				// This is the caption line height in twips, rounded up to whole pixels at 96 dpi.
				// For example, a font 13.4 px high becomes 14 px, which is 14/96 inch, or 210
				// twips.
				float captionSize = (float) Math.Ceiling(Font.GetHeight(DefaultDpi)) / DefaultDpi * TwipsPerInch;
				BarEngine.CalculateCompositeBarcodeSize(bounds, (Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition)CaptionPosition, captionSize, (GrapeCity.QuaveRen.BarCodes.Direction) _barcodeRotation, barEngines, barcodeData, false, out RectangleF[] areas, out double fixedModuleSize);
				primaryBarEngine.FixedModuleSize = fixedModuleSize;
				supplementBarEngine.FixedModuleSize = fixedModuleSize;
				switch (CaptionPosition)
				{
					// With the caption above, the caption is moved onto the dependent (top)
					// engine, using the main engine's alignment and caption text. The main
					// engine's own caption is turned off so the text is not drawn twice.
					case BarCodeCaptionPosition.Above:
						primaryBarEngine.CaptionPos = Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition.Above;
						primaryBarEngine.CaptionAlign = supplementBarEngine.CaptionAlign;
						primaryBarEngine.CompositeCaptionLabel = supplementBarEngine.GetCaption(TextToRender);
						supplementBarEngine.CaptionPos = Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition.None;
						break;
					case BarCodeCaptionPosition.Below:
						primaryBarEngine.CaptionPos = Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition.None;
						supplementBarEngine.CaptionPos = Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition.Below;
						break;
					case BarCodeCaptionPosition.None:
						primaryBarEngine.CaptionPos = Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition.None;
						supplementBarEngine.CaptionPos = Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition.None;
						break;
				}

				var primaryBarcodeBounds = areas[1];
				var supplementBarcodeBounds = areas[0];
				// The areas are cross-assigned here: areas[1] goes to the engine that draws
				// TextToRender, and areas[0] goes to the dependent engine that draws the GS1
				// composite value. This follows the order of the barEngines and barcodeData arrays
				// passed to CalculateCompositeBarcodeSize, where the dependent engine comes first.
				RenderBarEngine(supplementBarEngine, primaryBarcodeBounds, TextToRender, createDevice, renderError);
				RenderBarEngine(primaryBarEngine, supplementBarcodeBounds, _gs1CompositeOptions.Value, createDevice, renderError);
			}
			else
			{
				var barEngine = GetBarEngine();
				RenderBarEngine(barEngine, bounds, TextToRender, createDevice, renderError);
			}
		}

		private void RenderBarEngine(BarEngine barEngine, RectangleF bounds, string barcodeData, 
			Func<RectangleF, IDrawingDevice> createDevice, Action renderError)
		{
			bool useSupplementBarcode =
				AllowsSupplementBarcode(Style)
				&& !string.IsNullOrEmpty(SupplementText);

			RectangleF mainBounds, supplementBounds;
			bool useError = false;
			if (useSupplementBarcode)
			{
				// The supplement is drawn before the main barcode, and the shared engine's
				// CaptionPos and Style are switched to the supplement's values for that pass. They
				// are restored to the main barcode's values after the using block; moving the main
				// draw first would render it with the supplement's style.
				SplitBarcodesBounds(TextToRender, SupplementText, bounds, out mainBounds, out supplementBounds);
				//render supplement barcode
				//we do this prior to rendering the main barcode
				barEngine.CaptionPos = (Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition) SupplementCaptionPosition;
				// A two-character supplement selects b1st and any other length selects b5st. The
				// length is taken from SupplementText, not from the barcode data passed in.
				barEngine.Style = SupplementText.Length == 2 ? BarEngine.BarStyle.b1st: BarEngine.BarStyle.b5st;

				using (var dc = createDevice(supplementBounds))
				{
					supplementBounds = Rotate(supplementBounds);
					// When the main caption sits below and the supplement caption does not, the
					// supplement's height is cut by the height of the main caption text. This
					// keeps the supplement bars from running into the main caption row.
					if (CaptionPosition == BarCodeCaptionPosition.Below && SupplementCaptionPosition != BarCodeCaptionPosition.Below && !string.IsNullOrEmpty(TextToRender))
					{
						var measure = dc.MeasureString(TextToRender);
						supplementBounds.Height -= measure.Height;
					}

					// The too-small check runs only for regular (linear) styles, since it compares
					// the measured bar width with the rectangle width. When it trips, the
					// supplement is not drawn and the error is carried over to the main pass.
					useError = BarEngine.IsRegularBarcode((BarEngine.BarStyle)(_barcodeStyle)) && Barcode.IsAreaTooSmall(dc, barEngine, SupplementText, supplementBounds);

					if (!useError)
					{
						barEngine.DrawEx(dc, supplementBounds, SupplementText);
					}
				}
				barEngine.CaptionPos = (Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition) CaptionPosition;
				barEngine.Style = (BarEngine.BarStyle) _barcodeStyle;
			}
			else
			{
				mainBounds = bounds;
			}
			using (var dc = createDevice(mainBounds))
			{
				mainBounds = Rotate(mainBounds);
				// A failure in the supplement pass forces the error even when the main barcode
				// would fit. In that case the main barcode is not drawn either.
				useError = useError || (BarEngine.IsRegularBarcode((BarEngine.BarStyle)_barcodeStyle) && Barcode.IsAreaTooSmall(dc, barEngine, TextToRender, mainBounds));
				if (!useError)
				{
					barEngine.DrawEx(dc, mainBounds, barcodeData);
				}
			}

			// it is easier here to process the error, as we don't know if the second BarcodeEngine will fail.
			if (useError)
			{
				//assume that size is too small and error is
				renderError();
			}
		}

		private static GrapeCity.QuaveRen.Document.Section.TextAlignment ToTextAlign(StringAlignment align)
		{
			switch (align)
			{
				case StringAlignment.Near:
					return GrapeCity.QuaveRen.Document.Section.TextAlignment.Left;
				case StringAlignment.Far:
					return GrapeCity.QuaveRen.Document.Section.TextAlignment.Right;
				default:
					return GrapeCity.QuaveRen.Document.Section.TextAlignment.Center;
			}
		}

		private static GrapeCity.QuaveRen.Drawing.TextAlignment ToCaptionTextAlign(StringAlignment align)
		{
			switch (align)
			{
				case StringAlignment.Near:
					return GrapeCity.QuaveRen.Drawing.TextAlignment.Left;
				case StringAlignment.Far:
					return GrapeCity.QuaveRen.Drawing.TextAlignment.Right;
				default:
					return GrapeCity.QuaveRen.Drawing.TextAlignment.Center;
			}
		}

		private RectangleF Rotate(RectangleF bounds)
		{
			if (IsVertical)
			{
				// For 90° and 270°, width and height are swapped around the same center. For
				// example, a 2000×500 rectangle at (0,0) becomes a 500×2000 rectangle at
				// (750,−750).
				var adjustment = (bounds.Width - bounds.Height) / 2;
				return new RectangleF(bounds.X + adjustment, bounds.Y - adjustment, bounds.Height, bounds.Width);
			}
			return bounds;
		}

		/// <summary>
		/// Provides access to the GetBarcodeBounds method from the QuaveRen.Document.Section namespace. Not intended for public use.
		/// </summary>
		/// <returns>
		/// A RectangleF containing the barcode bounds.
		/// </returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RectangleF GetBarcodeBounds()
		{
			float height;
			// When the barcode is vertical, the control's width holds the bar height. The quiet
			// zones used depend on the rotation direction.
			if (IsVertical)
			{
				height = Size.Width - (_quietZoneBottom + _quietZoneTop);
				// A BarHeight of 0 means the full available height is used. A nonzero value is
				// capped by the available height and centered.
				var barcodeWidth = _barHeight == 0 ? height : Math.Min(_barHeight, height);

				return new RectangleF(
					m_location.X + (_barcodeRotation == Rotation.Rotate90Degrees ? _quietZoneBottom : _quietZoneTop) + (height - barcodeWidth) / 2,
					m_location.Y + (_barcodeRotation == Rotation.Rotate90Degrees ? _quietZoneLeft : _quietZoneRight),
					barcodeWidth,
					Size.Height - (_quietZoneLeft + _quietZoneRight));
			}
			height = Size.Height - (_quietZoneBottom + _quietZoneTop);
			var barHeight = _barHeight == 0 ? height : Math.Min(_barHeight, height);
			return new RectangleF(
				m_location.X + (_barcodeRotation == Rotation.None ? _quietZoneLeft : _quietZoneRight),
				m_location.Y + (_barcodeRotation == Rotation.None ? _quietZoneTop : _quietZoneBottom) + (height - barHeight) / 2,
				Size.Width - (_quietZoneLeft + _quietZoneRight),
				barHeight);
		}

		/// <summary>
		/// Provides access to the GetBgBounds method from the QuaveRen.Document.Section namespace. Not intended for public use.
		/// </summary>
		/// <returns>
		/// A RectangleF containing the barcode background bounds.
		/// </returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RectangleF GetBgBounds()
		{
			float height;
			if (IsVertical)
			{
				height = Size.Width;
				return new RectangleF(m_location.X + ((Size.Width - height) / 2), m_location.Y, height, Size.Height);
			}
			else
			{
				height = Size.Height;
				return new RectangleF(m_location.X, m_location.Y + ((Size.Height - height) / 2), Size.Width, height);
			}
		}

		private void UpdateContentSize()
		{
			UpdateContentSize(SizeF.Empty);
		}

		private void UpdateContentSize(SizeF captionSize)
		{
			if (!AutoSize)
			{
				return;
			}

			var report = m_theReport as QuaveRen.SectionReport;
			// Sizing is skipped while the report is loading, and when the control is not on a
			// SectionReport, so that stored sizes are not overwritten.
			if (report == null || report.Initializing)
				return;

			// The latch blocks re-entry, because setting Size fires InternalSizeChanged, which
			// calls back into this method.
			_sizeChangingLatch.ExecuteIfOpen(() =>
			{
				var adjusted = GetAdjustedBarcodeSize(Size);
				// The caption delta is added after the engine's fitted size, so adding or removing
				// a caption grows or shrinks the control by one line.
				Size = new SizeF(adjusted.Width + captionSize.Width, adjusted.Height + captionSize.Height);
			});
		}

		private SizeF GetAdjustedBarcodeSize(SizeF originalSize)
		{
			try
			{
				float horizontalQZ = _quietZoneLeft + _quietZoneRight;
				float verticalQZ = _quietZoneTop + _quietZoneBottom;
				// Quiet zones are removed before the size is measured and added back afterwards.
				// The rotation swap lets the engine always see an unrotated size.
				SizeF sizeInTwips = ARUtils.Scale(GetRotatedSize(originalSize.Width - horizontalQZ, originalSize.Height - verticalQZ),
					TwipsPerInch);
				SizeF size;
				if (IsCompositeBarcode())
				{
					var primaryBarEngine = GetBarEngineDependent();
					var supplementBarEngine = GetBarEngine();

					var barEngines = new[] {primaryBarEngine, supplementBarEngine};
					var barcodeData = new[] {_gs1CompositeOptions.Value, TextToRender};
					size = BarEngine.CalculateCompositeBarcodeSize(new RectangleF(new PointF(0, 0), sizeInTwips), Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition.None, 0, (GrapeCity.QuaveRen.BarCodes.Direction) _barcodeRotation, barEngines, barcodeData, true, out _, out _);
				}
				else
				{
					size = GetBarEngine().CalculateSize(TextToRender, sizeInTwips);
				}

				// An empty result, or any exception, leaves the current size unchanged instead of
				// collapsing the control.
				if (size.IsEmpty)
				{
					return originalSize;
				}
				size = ARUtils.Scale(size, 1f / TwipsPerInch);
				return GetRotatedSize(size.Width + horizontalQZ, size.Height + verticalQZ);
			}
			catch
			{
				return originalSize;
			}
		}

		private SizeF GetRotatedSize(float width, float height)
		{
			return IsVertical ? new SizeF(height, width) : new SizeF(width, height);
		}

		private BarEngine GetBarEngine()
		{
			var barEngine = _barEngine ?? (_barEngine = new BarEngine(Barcode.ForceEan13BarcodeChecksumCaption));

			barEngine.BarWidth = _barWidth * STANDARD_BARWIDTH * TwipsPerInch;
			barEngine.CaptionGrouping = CaptionGrouping;
			barEngine.CaptionPos = (Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition)CaptionPosition;
			barEngine.CaptionAlign = ToCaptionTextAlign(Alignment);
			// An empty but non-null ValueBinary still selects binary mode here, even though
			// TextToRender treats it as text.
			barEngine.Mode = (BarEngine.EncodingMode) (_valueBinary == null ? 0 : 1);
			barEngine.Style = (BarEngine.BarStyle) _barcodeStyle;
			barEngine.PDF417Col = _pdf417Options.Column;
			barEngine.PDF417Row = _pdf417Options.Row;
			barEngine.PDF417ErrorLevel = _pdf417Options.ErrorLevel;
			barEngine.PDF417Type = (int) _pdf417Options.Type;
			barEngine.PDF417Encoding = Encoding.GetEncoding(_pdf417Options.EncodingCodePage);
			barEngine.MicroPDF417CompactionMode = _microPDF417Options.CompactionMode;
			barEngine.MicroPDF417FileID = _microPDF417Options.FileID;
			barEngine.MicroPDF417SegmentCount = _microPDF417Options.SegmentCount;
			barEngine.MicroPDF417SegmentIndex = _microPDF417Options.SegmentIndex;
			barEngine.MicroPDF417Version = _microPDF417Options.Version;
			barEngine.MicroPDF417Encoding = Encoding.GetEncoding(_microPDF417Options.EncodingCodePage);

			//for composite barcode there will be a dependent barcode, so there no need to automatically adjust module size
			var isCompositeBarcode = IsCompositeBarcode();
			barEngine.GS1CompositeType = isCompositeBarcode ? (GrapeCity.QuaveRen.BarCodes.GS1CompositeType)_gs1CompositeOptions.Type : GrapeCity.QuaveRen.BarCodes.GS1CompositeType.None;
			// For composites the module size is fixed, because CalculateCompositeBarcodeSize later
			// sets a shared value on both engines.
			barEngine.IsAutoModuleSize = !isCompositeBarcode;
			barEngine.FixedModuleSize = 200d;

			barEngine.QRCodeModel = (int) _qrOptions.Model;
			barEngine.QRCodeMask = (int) _qrOptions.Mask;
			barEngine.QRVersion = _qrOptions.Version;
			barEngine.QRConnection = _qrOptions.Connection;
			barEngine.QRConnectionNo = _qrOptions.ConnectionNumber;
			barEngine.QRErrorLevel = (int) _qrOptions.ErrorLevel;
			barEngine.QRCodeEncoding = Encoding.GetEncoding(_qrOptions.EncodingCodePage);

			barEngine.microQRMask = (int)_microQrOptions.Mask;
			barEngine.microQRVersion = (int)_microQrOptions.Version;
			barEngine.microQRErrorLevel = (int)_microQrOptions.ErrorLevel;
			barEngine.microQREncoding = _microQrOptions.EncodingCodePage;


			barEngine.Code49Group = _code49Options.Group;
			barEngine.Code49Grouping = _code49Options.Grouping;

			barEngine.CheckSum = CheckSumEnabled;

			barEngine.Code128Dpi = _code128Options.Dpi;
			// Code128 pixel values are converted to twips using the device DPI. For example, at 96
			// dpi a module size of 2 becomes 2 × 1440 / 96 = 30.
			barEngine.Code128ModuleSize = (int)(_code128Options.ModuleSize * TwipsPerInch / DeviceInfo.DpiX);
			barEngine.Code128BarAdjust = (int)(_code128Options.BarAdjust * TwipsPerInch / DeviceInfo.DpiX);

			barEngine.RSSRowCount = _rssExpandedStackedOptions.RowCount;

			barEngine.DataMatrixEcc000_140SymbolSize = _dataMatrixOptions.Ecc000_140SymbolSize;
			barEngine.DataMatrixEcc200EncodingMode = _dataMatrixOptions.Ecc200EncodingMode;
			barEngine.DataMatrixEcc200SymbolSize = _dataMatrixOptions.Ecc200SymbolSize;
			barEngine.DataMatrixEccMode = _dataMatrixOptions.EccMode;
			barEngine.DataMatrixFileIdentifier = _dataMatrixOptions.FileIdentifier;
			barEngine.DataMatrixStructureNumber = _dataMatrixOptions.StructureNumber;
			barEngine.DataMatrixStructuredAppend = _dataMatrixOptions.StructuredAppend;
			barEngine.DataMatrixEncoding = Encoding.GetEncoding(_dataMatrixOptions.EncodingCodePage);
			
			barEngine.MaxiCodeMode = _maxiCodeOptions.Mode;
			barEngine.NWRatio = _nwRatio;
			return barEngine;
		}

		private static bool AllowsSupplementBarcode(BarCodeStyle symbology)
		{
			switch (symbology)
			{
				case BarCodeStyle.UCCEAN128:
				case BarCodeStyle.RSS14:
				case BarCodeStyle.RSSLimited:
				case BarCodeStyle.RSSExpanded:
				case BarCodeStyle.RSS14Truncated:
					return true;
				default:
					return false;
			}
		}

		internal static bool IsAreaTooSmall(IDrawingDevice dc, BarEngine barEngine, string text, RectangleF rect)
		{
			float dataBarWidth = barEngine.MeasureBarWidth(dc, rect, text);
			// A zero bar width means automatic sizing, and is never reported as too small.
			return barEngine.BarWidth > 0 && dataBarWidth > rect.Width;
		}

		/// <summary>
		/// Saves the barcode (binary) to the specified stream.
		/// </summary>
		/// <param name="binWriter">The stream to which the barcode is to be saved.</param>
		protected override void QuickSave(BinaryWriter binWriter)
		{
			base.QuickSave(binWriter);
			// The binary field order is a file format. QuickLoad must read these fields in exactly
			// the same order and types.
			binWriter.Write((uint) 0); //reserved for segment guards
			binWriter.Write((short) Alignment);
			binWriter.Write(_barWidth);
			binWriter.Write((short) _barcodeRotation);
			binWriter.Write((short) _barcodeStyle);
			binWriter.Write(CheckSumEnabled);
			binWriter.Write(_text);
			binWriter.Write(BackColor.ToArgb());
			binWriter.Write(ForeColor.ToArgb());
			binWriter.Write((short) _captionPos);
			binWriter.Write(_barHeight);
			binWriter.Write(_quietZoneLeft);
			binWriter.Write(_quietZoneRight);
			binWriter.Write(_quietZoneTop);
			binWriter.Write(_quietZoneBottom);
			binWriter.Write(_nwRatio);
			binWriter.Write(_supplementBarHeight);
			binWriter.Write((short) _supplementCaptionPos);
			binWriter.Write(_supplementText);
			binWriter.Write(_supplementSpacing);
			binWriter.Write(_captionGrouping);
			// The length is always written. The bytes follow only when the length is nonzero,
			// which matches the len > 0 check when loading.
			binWriter.Write(_valueBinary == null ? 0 : _valueBinary.Length);
			if (_valueBinary != null && _valueBinary.Length != 0)
			{
				binWriter.Write(_valueBinary);
			}
		}

		/// <summary>
		/// Loads the barcode (binary) to the specified stream.
		/// </summary>
		/// <param name="binReader">The stream to which the barcode is to be loaded.</param>
		protected override void QuickLoad(BinaryReader binReader)
		{
			base.QuickLoad(binReader);
			//ReSharper disable once UnusedVariable
			uint uintreserved0 = binReader.ReadUInt32();

			// * AlignmentHorz & AlignmentVert
			Alignment = (StringAlignment) binReader.ReadInt16();
			_barWidth = binReader.ReadSingle();
			_barcodeRotation = (Rotation) binReader.ReadInt16();
			_barcodeStyle = (BarCodeStyle) binReader.ReadInt16();
			CheckSumEnabled = binReader.ReadBoolean();
			_text = binReader.ReadString();
			// * read in BackColor
			BackColor = ReadColor(binReader);
			// * read in ForeColor
			ForeColor = ReadColor(binReader);
			// * CaptionPos
			_captionPos = (BarCodeCaptionPosition) binReader.ReadInt16();
			// * BarHeight
			_barHeight = binReader.ReadSingle();
			_quietZoneLeft = binReader.ReadSingle();
			_quietZoneRight = binReader.ReadSingle();
			_quietZoneTop = binReader.ReadSingle();
			_quietZoneBottom = binReader.ReadSingle();
			_nwRatio = binReader.ReadSingle();
			_supplementBarHeight = binReader.ReadSingle();
			_supplementCaptionPos = (BarCodeCaptionPosition) binReader.ReadInt16();
			_supplementText = binReader.ReadString();
			_supplementSpacing = binReader.ReadSingle();
			// * CaptionGrouping

			_captionGrouping = binReader.ReadBoolean();
			// A zero length loads as null, so an empty array saved earlier comes back as null.
			int len = binReader.ReadInt32();
			if (len > 0)
				_valueBinary = binReader.ReadBytes(len);
			else _valueBinary = null;
		}

		/// <summary>
		/// Saves the barcode (XML) to the specified stream.
		/// </summary>
		/// <param name="controlNode">The XML node to which the barcode is to be saved.</param>
		protected override bool WriteXml(XmlElement controlNode)
		{
			// The type attribute is written even when the base write fails.
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.Barcode");

			if (!base.WriteXml(controlNode))
			{
				return false;
			}

			if (Alignment != DefaultAlignment)
			{
				ARUtils.WriteI4Attr(controlNode, "Alignment", (int) Alignment);
			}
			if (BackColor != Color.Transparent && BackColor != Color.Empty)
			{
				ARUtils.WriteColorAttr(controlNode, "BackColor", BackColor);
			}
			if (_barWidth != 0)
			{
				ARUtils.WriteSingleAttr(controlNode, "BarWidth", _barWidth);
			}
			if (_barcodeStyle != DefaultStyle)
			{
				ARUtils.WriteI4Attr(controlNode, "BarStyle", (short) _barcodeStyle);
			}
			if (ForeColor != DefaultForeColor)
			{
				ARUtils.WriteColorAttr(controlNode, "ForeColor", ForeColor);
			}

			if (_text.Length != 0)
			{
				ARUtils.WriteStringAttr(controlNode, "Text", _text);
			}

			if (_captionPos != DefaultCaptionPosition)
			{
				ARUtils.WriteI4Attr(controlNode, "CaptionPos", (int) _captionPos);
			}

			if (_barcodeRotation != DefaultRotation)
			{
				ARUtils.WriteI4Attr(controlNode, "Direction", (int) _barcodeRotation);
			}
			if (!CheckSumEnabled)
			{
				ARUtils.WriteBoolAttr(controlNode, "Checksum", CheckSumEnabled);
			}

			if (!_autoSize)
			{
				ARUtils.WriteBoolAttr(controlNode, "AutoSize", false);
			}

			// This is a reference comparison, so only the instance's own default font object
			// counts as the default.
			if (_font != DefaultFont)
			{
				ARUtils.WriteFontAttr(controlNode, _font);
			}

			String s = _qrOptions.ToString();
			if (s.Length > 0)
			{
				ARUtils.WriteStringAttr(controlNode, "QRCode", s);
			}

			s = _microQrOptions.ToString();
			if (s.Length > 0)
			{
				ARUtils.WriteStringAttr(controlNode, "MicroQRCode", s);
			}

			s = _pdf417Options.ToString();
			if (s.Length > 0)
			{
				ARUtils.WriteStringAttr(controlNode, "PDF417", s);
			}

			s = _microPDF417Options.ToString();
			if (s.Length > 0)
			{
				ARUtils.WriteStringAttr(controlNode, "MicroPDF417", s);
			}

			s = _code49Options.ToString();
			if (s.Length > 0)
			{
				ARUtils.WriteStringAttr(controlNode, "CODE49", s);
			}

			// since Code128 options are not enum holders, but a set of numeric values, we can
			// optionaly serialize members that only have a value. This prevents an excessively long XML definition.
			_code128Options.WriteXml(controlNode);

			s = _rssExpandedStackedOptions.ToString();
			if (!string.IsNullOrEmpty(s))
			{
				ARUtils.WriteStringAttr(controlNode, "RSSExpandedStacked", s);
			}

			s = _dataMatrixOptions.ToString();
			if (!string.IsNullOrEmpty(s))
			{
				ARUtils.WriteStringAttr(controlNode, "DataMatrix", s);
			}
			
			s = _maxiCodeOptions.ToString();
			if (!string.IsNullOrEmpty(s))
			{
				ARUtils.WriteStringAttr(controlNode, "MaxiCode", s);
			}

			var gs1Type = _gs1CompositeOptions.Type;
			if (gs1Type != GS1CompositeType.None)
			{
				ARUtils.WriteI4Attr(controlNode, "GS1CompositeType", (int) gs1Type);
			}

			var gs1Value = _gs1CompositeOptions.Value;
			if (!string.IsNullOrEmpty(gs1Value))
			{
				ARUtils.WriteStringAttr(controlNode, "GS1CompositeValue", gs1Value);
			}

			if (_barHeight != 0)
			{
				ARUtils.WriteSingleAttr(controlNode, "BarHeight", _barHeight);
			}

			if (_quietZoneLeft != 0)
			{
				ARUtils.WriteSingleAttr(controlNode, "QuietZoneLeft", _quietZoneLeft);
			}
			if (_quietZoneRight != 0)
			{
				ARUtils.WriteSingleAttr(controlNode, "QuietZoneRight", _quietZoneRight);
			}
			if (_quietZoneTop != 0)
			{
				ARUtils.WriteSingleAttr(controlNode, "QuietZoneTop", _quietZoneTop);
			}
			if (_quietZoneBottom != 0)
			{
				ARUtils.WriteSingleAttr(controlNode, "QuietZoneBottom", _quietZoneBottom);
			}
			if (_nwRatio != 0)
			{
				ARUtils.WriteSingleAttr(controlNode, "NWRatio", _nwRatio);
			}
			if (_supplementBarHeight != 0)
			{
				ARUtils.WriteSingleAttr(controlNode, "SupplementBarHeight", _supplementBarHeight);
			}
			if (_supplementCaptionPos != DefaultSupplementCaptionPosition)
			{
				ARUtils.WriteI4Attr(controlNode, "SupplementCaptionPos", (int)_supplementCaptionPos);
			}
			if (!string.IsNullOrEmpty(_supplementText))
			{
				ARUtils.WriteStringAttr(controlNode, "SupplementText", _supplementText);
			}

			if (!string.IsNullOrEmpty(_supplementDataField))
			{
				ARUtils.WriteStringAttr(controlNode, "SupplementDataField", _supplementDataField);
			}

			if (_supplementSpacing != 0)
			{
				ARUtils.WriteSingleAttr(controlNode, "SupplementSpacing", _supplementSpacing);
			}

			if (!CaptionGrouping)
			{
				ARUtils.WriteBoolAttr(controlNode, "CaptionGrouping", _captionGrouping);
			}

			if (_valueBinary != null && _valueBinary.Length != 0)
			{
				ARUtils.WriteStringAttr(controlNode, "ValueBinary", Convert.ToBase64String(_valueBinary));
			}

			return true;
		}

		/// <summary>
		/// Loads the barcode (XML) to the specified stream.
		/// </summary>
		/// <param name="controlNode">The XML node to which the barcode is to be loaded.</param>
		/// <returns>True if the barcode was loaded correctly otherwise false.</returns>
		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}

			// Every field is first reset to its default, so an attribute that is missing from the
			// XML cannot leave over a value from before the load.
			int i = 0;
			Alignment = DefaultAlignment;
			if (XmlNames.ReadInt32(controlNode, "Alignment", ref i))
			{
				Alignment = (StringAlignment) i;
			}

			if (XmlNames.ReadInt32(controlNode, "BackColor", ref i))
			{
				BackColor = ARUtils.RGBIntToColor(i);
			}
			else
			{
				BackColor = DefaultBackColor;
			}

			_barWidth = 0;
			XmlNames.ReadSingle(controlNode, "BarWidth", ref _barWidth);
			_barcodeStyle = DefaultStyle;
			if (XmlNames.ReadInt32(controlNode, "BarStyle", ref i))
			{
				// The style is read as Int32 but narrowed through short, which matches how it is
				// written.
				_barcodeStyle = (BarCodeStyle) (short) i;
			}

			ForeColor = DefaultForeColor;
			if (XmlNames.ReadInt32(controlNode, "ForeColor", ref i))
			{
				ForeColor = ARUtils.RGBIntToColor(i);
			}

			_text = "";
			XmlNames.ReadString(controlNode, "Text", ref _text);
			_captionPos = DefaultCaptionPosition;
			if (XmlNames.ReadInt32(controlNode, "CaptionPos", ref i))
			{
				_captionPos = (BarCodeCaptionPosition) i;
			}

			_barcodeRotation = DefaultRotation;
			if (XmlNames.ReadInt32(controlNode, "Direction", ref i))
			{
				_barcodeRotation = (Rotation) i;
			}

			if (!ARUtils.ReadFont(controlNode, ref _font))
			{
				_font = DefaultFont;
			}

			bool isChecksum = true;
			XmlNames.ReadBool(controlNode, "Checksum", ref isChecksum);
			CheckSumEnabled = isChecksum;
			_autoSize = true;
			XmlNames.ReadBool(controlNode, "AutoSize", ref _autoSize);

			// str is shared across the options reads. A failed read is assumed to leave str
			// unused, because the defaults branch ignores it.
			string str = "";
			_qrOptions = XmlNames.ReadString(controlNode, "QRCode", ref str) 
				? new QRCodeOptions(str) 
				: new QRCodeOptions();

			_microQrOptions = XmlNames.ReadString(controlNode, "MicroQRCode", ref str) 
				? new MicroQRCodeOptions(str) 
				: new MicroQRCodeOptions();

			_pdf417Options = XmlNames.ReadString(controlNode, "PDF417", ref str) 
				? new PDF417Options(str) 
				: new PDF417Options();

			_microPDF417Options = XmlNames.ReadString(controlNode, "MicroPDF417", ref str) 
				? new MicroPDF417Options(str)
				: new MicroPDF417Options();

			_code49Options = XmlNames.ReadString(controlNode, "CODE49", ref str) 
				? new Code49Options(str) 
				: new Code49Options();

			// Code128 options are loaded into the existing instance, so their members are not
			// reset first the way the other options are.
			_code128Options.ReadXml(controlNode); //load into existing options

			_rssExpandedStackedOptions = XmlNames.ReadString(controlNode, "RSSExpandedStacked", ref str)
				? new RssExpandedStackedOptions(str)
				: new RssExpandedStackedOptions();

			_dataMatrixOptions = XmlNames.ReadString(controlNode, "DataMatrix", ref str)
				? new DataMatrixOptions(str)
				: new DataMatrixOptions();
			
			_maxiCodeOptions = XmlNames.ReadString(controlNode, "MaxiCode", ref str)
				? new MaxiCodeOptions(str)
				: new MaxiCodeOptions();

			int gs1CompType = 0;
			string gs1CompValue = string.Empty;
			XmlNames.ReadInt32(controlNode, "GS1CompositeType", ref gs1CompType);
			XmlNames.ReadString(controlNode, "GS1CompositeValue", ref gs1CompValue);
			_gs1CompositeOptions = new GS1CompositeOptions((GrapeCity.QuaveRen.BarCodes.GS1CompositeType)gs1CompType, gs1CompValue);

			_barHeight = 0;
			XmlNames.ReadSingle(controlNode, "BarHeight", ref _barHeight);

			_quietZoneLeft = 0;
			XmlNames.ReadSingle(controlNode, "QuietZoneLeft", ref _quietZoneLeft);

			_quietZoneRight = 0;
			XmlNames.ReadSingle(controlNode, "QuietZoneRight", ref _quietZoneRight);

			_quietZoneTop = 0;
			XmlNames.ReadSingle(controlNode, "QuietZoneTop", ref _quietZoneTop);

			_quietZoneBottom = 0;
			XmlNames.ReadSingle(controlNode, "QuietZoneBottom", ref _quietZoneBottom);

			_nwRatio = 0;
			XmlNames.ReadSingle(controlNode, "NWRatio", ref _nwRatio);

			_supplementBarHeight = 0;
			XmlNames.ReadSingle(controlNode, "SupplementBarHeight", ref _supplementBarHeight);

			_supplementCaptionPos = DefaultSupplementCaptionPosition;
			if (XmlNames.ReadInt32(controlNode, "SupplementCaptionPos", ref i))
			{
				_supplementCaptionPos = (BarCodeCaptionPosition) i;
			}

			_supplementText = string.Empty;
			XmlNames.ReadString(controlNode, "SupplementText", ref _supplementText);

			_supplementDataField = null;
			XmlNames.ReadString(controlNode, "SupplementDataField", ref _supplementDataField);

			_supplementSpacing = 0;
			XmlNames.ReadSingle(controlNode, "SupplementSpacing", ref _supplementSpacing);

			_captionGrouping = true;
			XmlNames.ReadBool(controlNode, "CaptionGrouping", ref _captionGrouping);

			_valueBinary = null;
			var barcodeBase64 = (string)null;
			XmlNames.ReadString(controlNode, "ValueBinary", ref barcodeBase64);
			// This throws FormatException on Base64 that is not valid, and the exception is not
			// caught here.
			if (!string.IsNullOrEmpty(barcodeBase64))
				_valueBinary = Convert.FromBase64String(barcodeBase64);

            RaiseOnComponentChanged();
            
			return true;
		}

		private string GetEncodedValue(int encodingCodePage) => Encoding.GetEncoding(encodingCodePage).GetString(_valueBinary);

		/// <summary>
		/// Represents the possible exception during barcode data processing.
		/// </summary>
		[Serializable]
		public class BarCodeDataException : ApplicationException
		{
			/// <summary>
			/// Creates a new exception
			/// </summary>
			public BarCodeDataException()
			{
			}

			/// <summary>
			/// Creates a new exception with the specified error message
			/// </summary>
			/// <param name="message">The error message</param>
			public BarCodeDataException(string message) : base(message)
			{
			}

			/// <summary>
			/// Creates a new exception with the specified error message
			/// and inner exception
			/// </summary>
			/// <param name="message">The error message</param>
			/// <param name="innerException">The inner exception</param>
			public BarCodeDataException(string message, Exception innerException) : base(message, innerException)
			{
			}

			protected BarCodeDataException(
				System.Runtime.Serialization.SerializationInfo info,
				System.Runtime.Serialization.StreamingContext context) : base(info, context)
			{
			}
		}
	}
}
