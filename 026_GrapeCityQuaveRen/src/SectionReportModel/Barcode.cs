using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.BarCodes.Drawing;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Tools;
using System.Xml;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	[System.Drawing.ToolboxBitmap(typeof(Resources), "Resources.Barcode.bmp")]
	[DefaultProperty("Style"), ToolboxItem(false)]
	[DefaultSize(1.5f, 0.5f)]
    [DisplayNameFromResource("BarcodeDisplayName")]
    [DescriptionRes("Desc_Barcode")]
    [Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.BarcodeDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
    public sealed class Barcode : ARControl, IControlInternal
	{
        /// <summary>
        /// An exception that is thrown when barcode data is incorrect.
        /// </summary>
		[Serializable]
		public class BarCodeDataException : ApplicationException
		{
            /// <summary>
            /// Initializes a new instance of the <see cref="BarCodeDataException"/> class.
            /// </summary>
			public BarCodeDataException()
				: base() { }

            /// <summary>
            /// Initializes a new instance of the <see cref="BarCodeDataException"/> class with a specified
            /// error message.
            /// </summary>
            /// <param name="message">The message describing the error.</param>
			public BarCodeDataException(string message) : base(message) { }
            /// <summary>
            /// Initializes a new instance of the <see cref="BarCodeDataException"/> class with a specified error message and a reference to the
            /// inner exception that is the cause of this exception.
            /// </summary>
            /// <param name="message">The message describing the error.</param>
            /// <param name="innerException">The exception that is the cause of the current exception. If 
            /// the innerException parameter is not a null reference, the current exception is raised in a
            /// catch block that handles the inner exception.
            /// </param>
			public BarCodeDataException(string message,
										Exception innerException) : base(message, innerException) { }
            /// <summary>
            /// Initializes a new instance of the <see cref="BarCodeDataException"/> class with serialized data.
            /// </summary>
            /// <param name="info"> The object that holds the serialized object data. </param>
            /// <param name="context">The contextual information about the source or destination.</param>
			protected BarCodeDataException(System.Runtime.Serialization.SerializationInfo info,
											 System.Runtime.Serialization.StreamingContext context)
				: base(info, context) { }
		}

		private static readonly System.Drawing.SizeF DefaultSize = new System.Drawing.SizeF(1.5f, 0.5f);
		private static readonly System.Drawing.Color DefaultForeColor = System.Drawing.Color.Black;
		private static readonly System.Drawing.Color DefaultBackColor = System.Drawing.Color.Transparent;
		private const BarCodeStyle DefaultStyle = BarCodeStyle.Ansi39;
		private const System.Drawing.StringAlignment DefaultAlignment = System.Drawing.StringAlignment.Center;
		private const Rotation DefaultRotation = Rotation.None;
		private const bool DefaultCaptionGrouping = true;
		private const BarCodeCaptionPosition DefaultCaptionPosition = BarCodeCaptionPosition.None;
		private const BarCodeCaptionPosition DefaultSupplementCaptionPosition = BarCodeCaptionPosition.Above;
		internal static bool ForceEan13BarcodeChecksumCaption
		{
			get
			{
				bool result;
				// The setting is read from the resource text. Any value that does not parse as a
				// boolean counts as false.
				return bool.TryParse(BarCodes.Resources.Resources.ForceEan13BarcodeChecksumCaption, out result) ? result : false;
			}
		}

        private const float DefaultDpi = 96f;
        private const float TwipsPerInch = 1440f;
        private const float STANDARD_BARWIDTH = 0.012f;

        /// <summary>
        /// Each control has its own default font instance. WriteXml leaves the font out only when
        /// it is this exact instance.
        /// </summary>
        readonly Font DefaultFont = new Font("Courier New", 8);

        private float _barHeight;
        private float _nwRatio;
        private float _barWidth;
        private float _quietZoneLeft;
        private float _quietZoneRight;
        private float _quietZoneTop;
        private float _quietZoneBottom;
        private float _supplementBarHeight;

        private BarCodes.BarEngine _barEngine;
        private BarCodes.BarEngine _barEngineDependent;

        private string _supplementDataField;
        private float _supplementSpacing;
        
        private string _text = string.Empty;
        private string _supplementText = string.Empty;
        private byte[] _valueBinary;
        private bool _autoSize = true;

        private BarCodeStyle _barcodeStyle = BarCodeStyle.Ansi39;
        private bool _captionGrouping = DefaultCaptionGrouping;
        private Rotation _barcodeRotation = DefaultRotation;
        private Font _font;
        private BarCodeCaptionPosition _captionPos = BarCodeCaptionPosition.None;

        private BarCodeCaptionPosition _supplementCaptionPos = BarCodeCaptionPosition.Above;

        private BarCodes.QRCodeOptions _qrOptions = new BarCodes.QRCodeOptions();
        private BarCodes.MicroQRCodeOptions _microQrOptions = new BarCodes.MicroQRCodeOptions();
        private BarCodes.Code49Options _code49Options = new BarCodes.Code49Options();
        private BarCodes.PDF417Options _pdf417Options = new BarCodes.PDF417Options();
        private BarCodes.MicroPDF417Options _microPDF417Options = new BarCodes.MicroPDF417Options();
        private BarCodes.GS1CompositeOptions _gs1CompositeOptions = new BarCodes.GS1CompositeOptions();
        private BarCodes.Code128Options _code128Options = new BarCodes.Code128Options();
        private BarCodes.RssExpandedStackedOptions _rssExpandedStackedOptions = new BarCodes.RssExpandedStackedOptions();
        private BarCodes.DataMatrixOptions _dataMatrixOptions = new BarCodes.DataMatrixOptions();
        private BarCodes.MaxiCodeOptions _maxiCodeOptions = new BarCodes.MaxiCodeOptions();

        /// <summary>
        /// This latch guards UpdateContentSize. While a resize is running, a size change it causes
        /// does not start another one.
        /// </summary>
        private readonly Latch _sizeChangingLatch = new Latch();

		
		/// <summary>
		/// The default constructor for a <see cref="Barcode"/> object.
		/// </summary>
		public Barcode() : base(DefaultSize)
		{
			ForeColor = DefaultForeColor;
			BackColor = DefaultBackColor;
            CheckSumEnabled = true;
			Alignment = DefaultAlignment;
			_font = DefaultFont;
		}

        static Barcode()
        {
            // Runs once per type, before first use, so the barcode resource strings can be
            // resolved through the embedded resource manager.
            EmbeddedResourceManager.InjectTo(typeof(BarCodes.Resources.Resources));
        }

        private bool IsVertical
        {
            get { return _barcodeRotation == Rotation.Rotate270Degrees || _barcodeRotation == Rotation.Rotate90Degrees; }
        }

        /// <summary>
        /// Gets/sets whether to center the caption in the middle of the entire barcode or vertically center it 
        /// only along the individual bars that make up the barcode.  This has no affect if the CaptionPosition 
        /// property is set to "None"
        /// </summary>
        [Category("Appearance"), DefaultValue(DefaultCaptionGrouping)]
		[DescriptionRes("Desc_Barcode_CaptionGrouping")]
		public bool CaptionGrouping
		{
			get { return _captionGrouping; }
			set
			{
				if (value != _captionGrouping)
				{
					_captionGrouping = value;
                    UpdateContentSize();
                }
			}
		}

        /// <summary>
        /// Gets/sets the positioning of the text caption for the barcode.  If this is set to "None" the caption
        /// will not be displayed.  Setting this property to "Above" may result in different positioning of the 
        /// barcode as different symbols use certain values as defaults so it may actually be placed "Below"
        /// if the symbol requires it.  Some cases are noted here, but this is not a complete list
        /// - EAN8 and EAN13 will always place it in the specified position
        /// - UPC_A places it below the barcode unless set to "None"
        /// - UPC_E places it above the barcode unless set to "None"
        /// </summary>
        [Category("Appearance"), DefaultValue(typeof(BarCodeCaptionPosition), "None")]
		[DescriptionRes("Desc_Barcode_CaptionPosition")]
		public BarCodeCaptionPosition CaptionPosition
		{
			get { return _captionPos; }
			set 
            {
                var old = _captionPos;

                // Code49 cannot put its caption above the symbol, so Above is stored as Below.
                if (_barcodeStyle == BarCodeStyle.Code49 && value == BarCodeCaptionPosition.Above)
                {
                    _captionPos = BarCodeCaptionPosition.Below;
                }
                else
                {
                    _captionPos = value;
                }

                // This compares the requested value, not the stored one. A setter call that
                // changes nothing still goes through the Code49 rule above, which is what the
                // Style setter relies on.
                if (value == old)
                    return;
                
                // Only a change to or from None changes the size, by exactly one caption line. A
                // change between Above and Below keeps it.
                var adjustment = GetCaptionAdjustment(old, value);
                SizeF captionSize = ARUtils.Scale(CaptionSize, adjustment);

                UpdateContentSize(captionSize);
			}
		}


        private static int GetCaptionAdjustment(BarCodeCaptionPosition oldValue, BarCodeCaptionPosition newValue)
        {
            switch (newValue)
            {
                case BarCodeCaptionPosition.None:
                    // Returns -1 when the caption is removed, +1 when one is added, and 0 when the
                    // number of caption lines stays the same.
                    return oldValue == BarCodeCaptionPosition.None ? 0 : -1;
                case BarCodeCaptionPosition.Above:
                case BarCodeCaptionPosition.Below:
                    return oldValue == BarCodeCaptionPosition.None ? 1 : 0;
                // Any position other than None, Above or Below throws. This includes a value cast
                // from an out-of-range integer.
                default:
                    throw new ArgumentException("Unexpected combination of positions: old = " + oldValue.ToString() + ", new = " + newValue.ToString());
            }
        }

        private SizeF CaptionSize
        {
            get
            {
                // The font height at 96 DPI is rounded up to whole pixels and converted to inches.
                // It is added to the control height when horizontal and to the width when
                // vertical.
                var captionHeight = (float)Math.Ceiling((double)Font.GetHeight(DefaultDpi)) / DefaultDpi;

                return new SizeF(IsVertical ? captionHeight : 0, IsVertical ? 0 : captionHeight);
            }
        }

        /// <summary>
        /// Gets or sets the background color of the <see cref="Barcode"/>.
        /// </summary>
        [System.ComponentModel.Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Transparent")]
        [System.ComponentModel.TypeConverterAttribute("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[DescriptionRes("Desc_Barcode_BackColor")]
		[Category("Appearance")]
		public System.Drawing.Color BackColor
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the foreground color of the <see cref="Barcode"/>.
		/// </summary>
		[System.ComponentModel.Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.TypeConverterAttribute("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[DescriptionRes("Desc_Barcode_ForeColor")]
		[Category("Appearance")]
        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Black")]
        public System.Drawing.Color ForeColor
		{
			get; set;
		}
        /// <summary>
        /// Gets or sets the data for the barcode as a string.
        /// </summary>
        [Category("Data"), DefaultValue("")]
		[Localizable(true)]
		[DescriptionRes("Desc_Barcode_Text")]
		public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                UpdateContentSize();
            }
        }
        /// <summary>
        /// Gets or sets the data for the barcode as binary.
        /// </summary>
        [Localizable(false), Browsable(false), DefaultValue(null)]
        public byte[] ValueBinary
        {
            get
            {
                return _valueBinary;
            }
            set
            {
                _valueBinary = value;
                UpdateContentSize();
            }
        }

        internal string TextToRender
        {
            get
            {
                // With no binary data, or with an empty array, the Text value is rendered.
                if (_valueBinary == null || _valueBinary.Length < 1) return _text;

                // Binary data for the 2D styles listed here is decoded with the code page chosen
                // in that style's options. Other non-regular styles use the default options
                // encoding, and regular linear styles use ASCII.
                if (!BarCodes.BarEngine.IsRegularBarcode((BarCodes.BarEngine.BarStyle)_barcodeStyle))
                {
                    switch (_barcodeStyle)
                    {
                        case BarCodeStyle.QRCode:
                            return GetBinaryText(QRCode.EncodingCodePage); 
                        case BarCodeStyle.DataMatrix:
                            return GetBinaryText(DataMatrix.EncodingCodePage);
                        case BarCodeStyle.Pdf417:
                            return GetBinaryText(PDF417.EncodingCodePage);
                        case BarCodeStyle.MicroPDF417:
                            return GetBinaryText(MicroPDF417.EncodingCodePage);
                        default:
                            return BarCodes.BarCodeOptionsBase.DEFAULT_ENCODING.GetString(_valueBinary);
                    }
                }
                return Encoding.ASCII.GetString(_valueBinary);
            }
        }

        private string GetBinaryText(int encodingCodePage)
        {
            return Encoding.GetEncoding(encodingCodePage).GetString(_valueBinary);
        }

		/// <summary>
		/// Gets or sets the column name from the data source that is to be used in determining 
		/// the value to display.
		/// </summary>
        [Category("Data"), DefaultValue(null)]
        [DescriptionRes("Desc_ARControl_DataField")]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportFieldNameConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		public override string DataField
		{
			get { return base.DataField; }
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
        /// Gets or sets whether the <see cref="Barcode"/> resizes to properly fit the
        /// contents.
        /// </summary>
        [Category("Behavior"), DefaultValue(true)]
		[DescriptionRes("Desc_Barcode_AutoSize")]
		public bool AutoSize
		{
			get { return _autoSize; }
			set
			{
				_autoSize = value;
				UpdateContentSize();
			}
		}

		#region IControlInternal Members

        void IControlInternal.SetDefaultBoundValue(object val) 
        {
	        // A null or DBNull bound value becomes an empty string, so nothing is drawn. This
	        // setter does not trigger an automatic resize.
	        if (val == null || val is DBNull)
            {
                _text = "";
                return;
            }
	        _text = val.ToString();
        }

        void IControlInternal.SetSecondaryBoundValue(object val)
        {
            if (val == null || val is DBNull)
            {
                _supplementText = "";
                return;
            }
            _supplementText = val.ToString();
        }
		#endregion

        /// <summary>
        /// Gets or sets a value that, if true, enables calculation of Check Sum for English language barcodes.
        /// For Symbol types other than English language barcodes this property has no affect.  This property
        /// defaults to True.
        /// </summary>
        [Category("Behavior"), DefaultValue(true)]
		[DescriptionRes("Desc_Barcode_CheckSumEnabled")]
		public bool CheckSumEnabled { get; set; }

        /// <summary>
        /// Gets or sets the specific symbology that will be used to display the barcode.
        /// Some barcode standards specify defaults for certain components of the barcodes including
        /// - Whether on not the caption is displayed as text as well
        /// - Positioning of the caption
        /// Be aware of these properties being overridden by the underlying barcode symbology
        /// </summary>
        [Category("Appearance"), DefaultValue(typeof(BarCodeStyle), "Ansi39")]
		[DescriptionRes("Desc_Barcode_Style")]
		[RefreshProperties(RefreshProperties.All)]
        [TypeConverter("GrapeCity.QuaveRen.Design.DdrDesigner.Tools.SortedEnumConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        public BarCodeStyle Style
		{
			get { return _barcodeStyle; }
			set
			{
				_barcodeStyle = value;
                // Setting the QRCode options to themselves runs the GS1 QR normalizing in the
                // QRCode setter. That setter depends on _barcodeStyle, which is set above.
                if (value == BarCodeStyle.GS1QRCode)
                {
                    QRCode = QRCode;                    
                }
                // Setting the caption position to itself applies the Code49 Above-to-Below rule
                // again for the new style.
                CaptionPosition = CaptionPosition; // special cases

                UpdateContentSize();
            }
        }
        /// <summary>
        /// Use Rotation instead
        /// </summary>
        [Obsolete("Superceded by Rotation property"), Category("Appearance"), DefaultValue(typeof(BarCodeDirection), "LeftToRight")]
        [DescriptionRes("Desc_Barcode_Direction")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public BarCodeDirection Direction
        {
            get { return (BarCodeDirection)_barcodeRotation; }
            set {
                _barcodeRotation = (Rotation)value;
                UpdateContentSize();
            }
        }
        /// <summary>
        /// Gets/sets the angle that the barcode renders - in practical terms this determines whether the barcode appears
        /// in portrait or landscape layout on the page.
        /// </summary>
        [Category("Appearance"), DefaultValue(DefaultRotation)]
        [DescriptionRes("Desc_Barcode_Rotation")]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.BarcodeRotationConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        public Rotation Rotation
        {
            get { return _barcodeRotation; }
            set {
                _barcodeRotation = value;
                UpdateContentSize();
            }
        }
        /// <summary>
        /// Gets or sets the ratio of the width of the wide bar to the width of the narrow bar in barcode.
        /// The valid range is from 2 through 3. Set this property to 0 for the adjustment function to make 
        /// decision as the default value.
        /// </summary>
        /// <remarks>Set this property to 0 when barcode style is EAN8/EAN13 or UPCA.</remarks>
        [Category("Appearance"), DefaultValue(0f)]
		[DescriptionRes("Desc_Barcode_NWRatio")]
		public float NWRatio
		{
			get { return _nwRatio;}
			set
			{
				// Zero is allowed and means the engine chooses the ratio. Any other value must be
				// between 2 and 3 inclusive.
				if (value != 0f && (value < 2f || value > 3f))
				{
					throw new ArgumentOutOfRangeException("value", Resources.NWRatioOutOfRange);
				}
				_nwRatio = value;
			}
		}
        /// <summary>
        /// The value of this property is ignored for all symbologies except for Code128 where it defaults to empty
        /// </summary>
        [Category("Appearance"), DefaultValue(0f)]
        [DescriptionRes("Desc_Barcode_BarWidth")]
        [Obsolete("Use NarrowBarWidth instead")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public float BarWidth
        {
            get { return _barWidth; }
            set
            {
                if (value < 0f || value > 100f)
                {
                    throw new ArgumentOutOfRangeException("value", Resources.BarWidthOutOfRange);
                }
                _barWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the narrow bar in the barcode.
        /// The proportion of narrow to wide bars is defined by properties NWRatio for Code39, Interleaved 25,
        /// Code 93 and MSI barcodes and GS1Composite.NWRatio for GS1 Composite barcode.
        /// </summary>
        /// <remarks>
        /// The semantics of the property differs from the BarWidth property of AR3 Barcode element. Here, the NarrowBarWidth
        /// property specifies the actual size of the narrow bar in the barcode. In AR3, the BarWidth property specified the final
        /// width of the barcode wizard.
        /// This property only works with this barcode styles: Code128, EAN8, EAN13, Code39, UPCA, Interleaved25, Code93, MSI
        /// </remarks>
        [Category("Appearance"), DefaultValue(0f)]
        [DescriptionRes("Desc_Barcode_BarWidth")]
        public float NarrowBarWidth
        {
            get { return _barWidth; }
            set
            {
                if (value < 0f || value > 100f)
                {
                    throw new ArgumentOutOfRangeException("value", Resources.BarWidthOutOfRange);
                }
                _barWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of the barcode (this does not include the height of caption)
        /// </summary>
        [Category("Appearance"), DefaultValue(0f)]
		[DescriptionRes("Desc_Barcode_BarHeight")]
		public float BarHeight
		{
			get { return _barHeight;}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value", Resources.BarHeightOutOfRange);
				}
				_barHeight = value;
			}
		}

        /// <summary>
        /// Gets or sets how the caption will be aligned. Note that for the caption to be drawn, <see cref="CaptionPosition"/> should
        /// also be specified.
        /// </summary>
        [Category("Appearance"), DefaultValue(typeof(StringAlignment), "Center")]
		[DescriptionRes("Desc_Barcode_Alignment")]
		public StringAlignment Alignment { get; set; }

        /// <summary>
        /// Gets or sets the font to use for the caption
        /// </summary>
        [Category("Appearance"), DefaultValue("Courier New, 8.0")]
        [DescriptionRes("Desc_Barcode_Font")]
        public Font Font
		{
			get { return _font;}
			set
			{
				if (value == null) throw new ArgumentNullException("value");
				_font = value;
			}
		}

        /// <summary>
        /// Gets or sets the amount of white space around the barcode in the allocated area
        /// </summary>
        [Category("Appearance"), Browsable(false)]
        [DescriptionRes("Desc_Barcode_QuietZoneTop")]
        public float QuietZoneTop
		{
			get { return _quietZoneTop; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value", Resources.QuietZoneTopOutOfRange);
				}
				_quietZoneTop = value;
			}
		}

        /// <summary>
        /// Gets or sets the amount of white space around the barcode in the allocated area
        /// </summary>
        [Category("Appearance"), Browsable(false)]
		[DescriptionRes("Desc_Barcode_QuietZoneBottom")]
		public float QuietZoneBottom
		{
			get { return _quietZoneBottom; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value", Resources.QuietZoneBottomOutOfRange);
				}
				_quietZoneBottom = value;
			}
		}

        /// <summary>
        /// Gets or sets the amount of white space around the barcode in the allocated area
        /// </summary>
        [Category("Appearance"), Browsable(false)]
        [DescriptionRes("Desc_Barcode_QuietZoneLeft")]
        public float QuietZoneLeft
		{
			get { return _quietZoneLeft; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value", Resources.QuietZoneLeftOutOfRange);
				}
				_quietZoneLeft = value;
			}
		}

        /// <summary>
        /// Gets or sets the amount of white space around the barcode in the allocated area
        /// </summary>
        [Category("Appearance"), Browsable(false)]
        [DescriptionRes("Desc_Barcode_QuietZoneRight")]
        public float QuietZoneRight
		{
			get { return _quietZoneRight; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value", Resources.QuietZoneRightOutOfRange);
				}
				_quietZoneRight = value;
			}
		}

        /// <summary>
        /// Gets or sets the height of the supplement barcode. If value is 0 then <see cref="BarHeight"/> is used.
        /// </summary>
        [Category("Appearance"), Browsable(false), DefaultValue(0f)]
		public float SupplementBarHeight
		{
			get { return _supplementBarHeight; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value", Resources.BarHeightOutOfRange);
				}
				_supplementBarHeight = value;
			}
		}

        /// <summary>
        /// Gets or sets positioning of the text caption for the supplement barcode. If this is set to "None" 
        /// the caption will not be displayed. 
        /// </summary>
        [Category("Appearance"), Browsable(false),DefaultValue(typeof(BarCodeCaptionPosition), "Above")]
        public BarCodeCaptionPosition SupplementCaptionPosition
		{
			get { return _supplementCaptionPos; }
			set
			{
				_supplementCaptionPos = value;
                UpdateContentSize();
            }
		}
        /// <summary>
        /// Gets or sets the data for the supplement part of the barcode as a string.
        /// </summary>
        [Category("Data"), Browsable(false), DefaultValue("")]
		[Localizable(true)]
		public string SupplementText
		{
			get { return _supplementText;}
			set
			{
				_supplementText = value;
                UpdateContentSize();
            }
		}
        /// <summary>
        /// Gets or sets the column name from the data source that is to be used in determining 
        /// the value to display in the supplement part of the barcode.
        /// </summary>
        [Category("Data"), Browsable(false), DefaultValue(null)]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportFieldNameConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		public string SupplementDataField
		{
			get { return _supplementDataField; }
			set
			{
				_supplementDataField = value;
                UpdateContentSize();
            }
		}

        /// <summary>
        /// Gets or sets the space between main barcode and supplement barcode in inches.
        /// </summary>
        [Category("Layout"), Browsable(false), DefaultValue(0f)]
        public float SupplementSpacing
		{
			get { return _supplementSpacing; }
			set 
			{
				if (value < 0)
				{
					// A negative spacing is clamped to zero and does not throw.
					_supplementSpacing = 0;
				}
				else
				{
					_supplementSpacing = value;
				}
			}
		}

        /// <summary>
        /// Gets or sets Code 49 barcode specific options: Grouping and Group.
        /// </summary>
        /// <remarks>
        /// Code 49 barcodes have weird length limitations (1-49 for some reason) and this has the affect
        /// of returning multiple barcodes.  In order to have a single barcode returned, these properties
        /// must be set
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BarCodes.Code49Options Code49
        {
            get { return _code49Options; }
            set { _code49Options = value; }
        }

        /// <summary>
        /// Gets or sets the specific barcode options for Code 49: Grouping and Group
        /// </summary>
        /// <remarks>Code 49 barcodes have weird length limitations (1-49 for some reason) and this has the affect
        /// of returning multiple barcodes.  In order to have a single barcode returned, these properties
        /// must be set.
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Code49Options
        {
            get { return _code49Options.ToString(); }
            set { _code49Options = new BarCodes.Code49Options(value); }
        }
        private bool ShouldSerializeCode49()
        {
            return Code49.Group != 0 || Code49.Grouping;
        }
        private void ResetCode49()
        {
            Code49 = new BarCodes.Code49Options();
        }

        /// <summary>
        /// Gets or sets QR Code barcode specific options: Model, Version, ErrorLevel, Mask, EncodingCodePage, 
        /// Connection and ConnectionNumber.
        /// </summary>
        /// <remarks>
        /// The QR Code barcode can contain a variety of file types. The encoding type may be numeric, alpha-numeric, 8-bit binary, or kanji.
        /// Very large file types may be split into multiple symbols.
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BarCodes.QRCodeOptions QRCode
        {
            get { return (_qrOptions); }
            set
            {
                if (_barcodeStyle == BarCodeStyle.GS1QRCode)
                {
                    // GS1 QR always uses Model 2 with no structured append. If other options are
                    // given, the version is carried over from the current options, or set to -1
                    // when there are none. The connection number is always reset.
                    if (value.Connection || value.Model != BarCodes.QRCodeModel.Model2)
                    {
                        value.Model = BarCodes.QRCodeModel.Model2;
                        value.Connection = false;
                        value.Version = _qrOptions?.Version ?? -1;
                    }
                    value.ConnectionNumber = 0;
                }
                _qrOptions = value;
            }
        }
        /// <summary>
        /// Gets or sets the specific barcode options for QR Code: Model , Version , ErrorLevel , Mask , EncodingCodePage , Connection and ConnectionNumber
        /// </summary>
        /// <remarks>
        /// The QR Code barcode can contain a variety of file types. The encoding type may be numeric,
        /// alpha-numeric, 8-bit binary, or kanji. Very large file types may be split into multiple symbols.
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string QRCodeOptions
        {
            get { return _qrOptions.ToString(); }
            set { _qrOptions = new BarCodes.QRCodeOptions(value); }
        }
        private bool ShouldSerializeQRCode()
        {
            return QRCode.Connection
                   || QRCode.ConnectionNumber != 0
                   || QRCode.EncodingCodePage != BarCodes.BarCodeOptionsBase.DEFAULT_ENCODING.CodePage
                   || QRCode.ErrorLevel != BarCodes.QRCodeErrorLevel.L
                   || QRCode.Mask != BarCodes.QRCodeMask.Auto
                   || QRCode.Model != BarCodes.QRCodeModel.Model2
                   || QRCode.Version != -1;
        }
        private void ResetQRCode()
        {
            QRCode = new BarCodes.QRCodeOptions();
        }

        /// <summary>
        /// Gets or sets Micro QR Code barcode specific options: VErsion, ErrorLevel, EncodingCodePage and Mask
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BarCodes.MicroQRCodeOptions MicroQRCode
        {
            get { return (_microQrOptions); }
            set { _microQrOptions = value; }
        }
        /// <summary>
        /// Gets or sets the specific barcode options for Micro QR Code: Version, ErrorLevel, EncodingCodePage and Mask
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string MicroQRCodeOptions
        {
            get { return _microQrOptions.ToString(); }
            set { _microQrOptions = new BarCodes.MicroQRCodeOptions(value); }
        }
        private bool ShouldSerializeMicroQRCode()
        {
            return MicroQRCode.EncodingCodePage != BarCodes.BarCodeOptionsBase.DEFAULT_ENCODING.CodePage
                   || MicroQRCode.ErrorLevel != BarCodes.MicroQRCodeErrorLevel.L
                   || MicroQRCode.Mask != BarCodes.MicroQRCodeMask.Auto
                   || MicroQRCode.Version != BarCodes.MicroQRVersion.Auto;
        }
        private void ResetMicroQRCode()
        {
            MicroQRCode = new BarCodes.MicroQRCodeOptions();
        }

        /// <summary>
        /// Gets or sets PDF417 barcode specific options: Row, Column, ErrorLevel, Type and EncodingCodePage
        /// </summary>
        /// <remarks>
        /// PDF417 symbols are made up of a user-defined number of rows and columns. Valid range of rows is from 3 through 90
        /// and a valid number of columns ranges from 1 through 30. Normal symbols must have at least three rows and enough columns
        /// to contain one codewords per row.
        /// You must select a sufficient number of columns and/or rows to fit your encoded data.
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BarCodes.PDF417Options PDF417
        {
            get { return (_pdf417Options); }
            set { _pdf417Options = value; }
        }
        /// <summary>
        /// Gets or sets the specific barcode options for PDF417: Row, Column, ErrorLevel, Type and EncodingCodePage
        /// </summary>
        /// <remarks>
        /// PDF417 symbols are made up of a user-defined number of rows and columns. Normal symbols must 
        /// have at least three rows and enough columns to contain one codeword per row.
        /// You must select a sufficient number of columns and/or rows to fit your encoded data.
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string PDF417Options
        {
            get { return _pdf417Options.ToString(); }
            set { _pdf417Options = new BarCodes.PDF417Options(value); }
        }
        private bool ShouldSerializePDF417()
        {
            return PDF417.Column != -1
                   || PDF417.EncodingCodePage != BarCodes.BarCodeOptionsBase.DEFAULT_ENCODING.CodePage
                   || PDF417.ErrorLevel != -1
                   || PDF417.Row != -1
                   || PDF417.Type != BarCodes.PDF417Type.Normal;
        }
        private void ResetPDF417()
        {
            PDF417 = new BarCodes.PDF417Options();
        }

        /// <summary>
        /// Gets or sets MicroPDF417 barcode specific options: Version, CompactionMode, EncodingCodePage, FileID, SegmentCount and SegmentIndex. 
        /// </summary>
        /// <remarks>
        /// The MicroPDF417 barcode symbology is the miniature version of the PDF417 barcode symbology.
        /// MicroPDF417 is designed to augment PDF417 in applications that require a more compact symbol and smaller printer
        /// formats are preferred over PDF417.
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BarCodes.MicroPDF417Options MicroPDF417
        {
            get { return (_microPDF417Options); }
            set { _microPDF417Options = value; }
        }
        /// <summary>
        /// Gets or sets the specific barcode options for MicroPDF417: Version, CompactionMode, EncodingCodePage,
        /// FileID, SegmentCount and SegmentIndex
        /// </summary>
        /// <remarks>
        /// The MicroPDF417 barcode symbology is the miniature version of the PDF417 barcode symbology.
        /// MicroPDF417 is designed to augment PDF417 in applications that require a more compact symbol and
        /// smaller printer formats are preferred over PDF417.
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string MicroPDF417Options
        {
            get { return _microPDF417Options.ToString(); }
            set { _microPDF417Options = new BarCodes.MicroPDF417Options(value); }
        }
        private bool ShouldSerializeMicroPDF417()
        {
            return MicroPDF417.CompactionMode != BarCodes.MicroPDF417SymbolCompactionMode.Auto
                   || MicroPDF417.EncodingCodePage != BarCodes.BarCodeOptionsBase.DEFAULT_ENCODING.CodePage
                   || MicroPDF417.FileID != 0
                   || MicroPDF417.SegmentCount != 0
                   || MicroPDF417.SegmentIndex != 0
                   || MicroPDF417.Version != BarCodes.MicroPDF417SymbolVersion.ColumnPriorAuto;
        }
        private void ResetMicroPDF417()
        {
            MicroPDF417 = new BarCodes.MicroPDF417Options();
        }

        /// <summary>
        /// Gets or sets GS1 Composite barcode specific options: Type and Value.
        /// Type indicates the substitute for Composite Component. Value specifies the string to be encoded in the Composite
        /// Component of the GS1 Composite symbol, using Y08900 alphabet.
        /// </summary>
        /// <remarks>
        /// GS1 Composite combines a GS1 linear component and a Composite Component. The GS1 linear component must be one of:
        /// UPC-A, UPC-E, EAN-8, EAN-13, GS1-128 (EAN-128), or GS1 DataBar (RSS) Omnidirectional, Truncated, or Stacked.
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BarCodes.GS1CompositeOptions GS1Composite
        {
            get { return (_gs1CompositeOptions); }
            set { _gs1CompositeOptions = value; }
        }
        /// <summary>
        /// Gets or sets the specific barcode options for GS1 Composite: Type and Value
        /// </summary>
        /// <remarks>
        /// GS1 Composite combines a GS1 linear component and a Composite Component. The GS1 linear component must be
        /// one of: UPC-A, UPC-E, EAN-8, EAN-13, GS1-128 (EAN-128), or GS1 DataBar (RSS) Omnidirectional, Truncated, or Stacked.
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string GS1CompositeOptions
        {
            get { return _gs1CompositeOptions.ToString(); }
            set { _gs1CompositeOptions = new BarCodes.GS1CompositeOptions(value); }
        }
        private bool ShouldSerializeGS1Composite()
        {
            return GS1Composite.Type != BarCodes.GS1CompositeType.None || !string.IsNullOrEmpty(GS1Composite.Value);
        }
        private void ResetGS1Composite()
        {
            GS1Composite = new BarCodes.GS1CompositeOptions();
        }

        /// <summary>
        /// Gets or sets Code128 barcode specific options: Dpi, ModuleSize.
        /// </summary>
        /// <remarks>
        /// This code isn't normally specified to be a exactly fixed size, but like Code 39 we provide for a narrow
        /// space being a set size based from the engine's dpi setting.
        /// A typical bar width is 0.0075 inch, or a wider width for higher resolution
        /// (denser printout). As with Code 39, the spaces are of variable width, but in this case the width can
        /// not exceed 3 times the narrow space width.
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BarCodes.Code128Options Code128
        {
            get { return _code128Options; }
            set { _code128Options = value; }
        }
        /// <summary>
        /// Gets or sets the specific barcode options for Code128 as a string.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Code128Options
        {
            get { return _code128Options.ToString(); }
            set { _code128Options = new BarCodes.Code128Options(value); }
        }
        private bool ShouldSerializeCode128()
        {
            return Code128.BarAdjust != 0
                || Code128.Dpi != 0
                || Code128.ModuleSize != 0;
        }
        private void ResetCode128()
        {
            Code128 = new BarCodes.Code128Options();
        }

        /// <summary>
        /// Gets or sets RSS Expanded Stacked barcode specific option: RowCount.
        /// </summary>
        /// <remarks>
        /// Expanded Stacked symbols have special characteristics including maximum length and row height. 
        /// An Expanded Stacked symbol will have a maximum capacity dependant upon row height less character overhead.
        /// The minimum maximum would be two 11 character rows or 22 characters. This is not divisible by 7.
        /// Therefore the maximum of a symbol is 24. The maximum amount of data a two row Expanded Stack symbol can
        /// contain is 22 characters of which 16 must be Numeric Compacted. A four row symbol can contain 48 characters.
        /// The recommended absolute minimum row height is 13x (13 times the X dimension, or narrow module width).
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BarCodes.RssExpandedStackedOptions RssExpandedStacked
        {
            get { return _rssExpandedStackedOptions; }
            set { _rssExpandedStackedOptions = value; }
        }
        /// <summary>
        /// Gets or sets the specific barcode options for RSS Expanded Stacked: RowCount
        /// </summary>
        /// <remarks>
        /// Expanded Stacked symbols have special characteristics including maximum length and row height.
        /// An Expanded Stacked symbol will have a maximum capacity dependent upon row height less character overhead.
        /// The minimum maximum would be two 11 character rows or 22 characters. This is not divisible by 7.
        /// Therefore the maximum of a symbol is 24. The maximum amount of data a two row Expanded Stack symbol can
        /// contain is 22 characters of which 16 must be Numeric Compacted. A four row symbol can contain 48 characters.
        /// The recommended absolute minimum row height is 13x (13 times the X dimension, or narrow module width)
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string RssExpandedStackedOptions
        {
            get { return _rssExpandedStackedOptions.ToString(); }
            set { _rssExpandedStackedOptions = new BarCodes.RssExpandedStackedOptions(value); }
        }
        private bool ShouldSerializeRssExpandedStacked()
        {
            return RssExpandedStacked.RowCount != 2;
        }
        private void ResetRssExpandedStacked()
        {
            RssExpandedStacked = new BarCodes.RssExpandedStackedOptions();
        }

        /// <summary>
        /// Gets or sets Data Matrix barcode specific options: Ecc000_140SymbolSize, EncodingCodePage, Ecc200EncodingMode, Ecc200SymbolSize,
        /// FileIdentifier,  EccMode, StructureNumber and StructuredAppend.
        /// </summary>
        /// <remarks>
        /// Data Matrix is a matrix code two dimensional barcode symbology. Symbols can be different sizes with varying dimensions
        /// and quantities of rows and columns. Data Matrix barcodes can be built extremely small compared to the linear bar codes
        /// that were previously used.
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BarCodes.DataMatrixOptions DataMatrix
        {
            get { return (_dataMatrixOptions); }
            set { _dataMatrixOptions = value; }
        }
        /// <summary>
        /// Gets or sets the specific barcode options for Data Matrix: Ecc000_140SymbolSize, EncodingCodePage, Ecc200EncodingMode,
        /// Ecc200SymbolSize, FileIdentifier, EccMode, StructureNumber and StructuredAppend
        /// </summary>
        /// <remarks>
        /// Data Matrix is a matrix code two dimensional barcode symbology. Symbols can be different sizes with varying dimensions and
        /// quantities of rows and columns. Data Matrix barcodes can be built extremely small compared to the linear bar codes that 
        /// were previously used.
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string DataMatrixOptions
        {
            get { return _dataMatrixOptions.ToString(); }
            set { _dataMatrixOptions = new BarCodes.DataMatrixOptions(value); }
        }
        private bool ShouldSerializeDataMatrix()
        {
            return DataMatrix.Ecc000_140SymbolSize != BarCodes.DataMatrixEcc000_140SymbolSize.Auto
                   || DataMatrix.Ecc200EncodingMode != BarCodes.DataMatrixEcc200EncodingMode.Auto
                   || DataMatrix.Ecc200SymbolSize != BarCodes.DataMatrixEcc200SymbolSize.SquareAuto
                   || DataMatrix.EccMode != BarCodes.DataMatrixEccMode.ECC200
                   || DataMatrix.EncodingCodePage != BarCodes.BarCodeOptionsBase.DEFAULT_ENCODING.CodePage
                   || DataMatrix.FileIdentifier != 0
                   || DataMatrix.StructureNumber != 0
                   || DataMatrix.StructuredAppend != false;
        }
        private void ResetDataMatrix()
        {
            DataMatrix = new BarCodes.DataMatrixOptions();
        }

        /// <summary>
        /// Gets or sets MaxiCode barcode specific option: Mode.
        /// </summary>
        /// <remarks>
        /// Barcodes written using the MaxiCode symbology consist of a fixed square grid containing offset rows of 
        /// hexagonal cells (symbols are 1 inch square). The symbols comprise of a data region encompassing 144 data modules, 
        /// containing a finder pattern of concentric circles and six locator rings .
        /// MaxiCode is an all-purpose, inverted reflective light code symbology. It is used in some parcel industry applications.
        /// A MaxiCode symbol looks like a grid area of 1" square, containing a matrix of hexagonal shaped dots.
        /// It uses thirty-three horizontal rows of thirty elements each. It starts with an odd row of thirty hexagonal shaped dots.
        /// The next row starts with four leading empty spaces and fills the remaining twenty-six places.
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BarCodes.MaxiCodeOptions MaxiCode
        {
            get { return _maxiCodeOptions; }
            set { _maxiCodeOptions = value; }
        }
        /// <summary>
        /// Gets or sets the specific barcode options for MaxiCode: Mode
        /// </summary>
        /// <remarks>
        /// Barcodes written using the MaxiCode symbology consist of a fixed square grid containing offset rows of hexagonal
        /// cells (symbols are 1 inch square). The symbols comprise of a data region encompassing 144 data modules, containing
        /// a finder pattern of concentric circles and six locator rings.
        /// MaxiCode is an all-purpose, inverted reflective light code symbology. It is used in some parcel industry applications.
        /// A MaxiCode symbol looks like a grid area of 1" square, containing a matrix of hexagonal shaped dots.
        /// It uses thirty-three horizontal rows of thirty elements each. It starts with an odd row of thirty hexagonal shaped dots.
        /// The next row starts with four leading empty spaces and fills the remaining twenty-six places.
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), EditorBrowsable(EditorBrowsableState.Never)]
        public string MaxiCodeOptions
        {
            get { return _maxiCodeOptions.ToString(); }
            set { _maxiCodeOptions = new BarCodes.MaxiCodeOptions(value); }
        }
        private bool ShouldSerializeMaxiCode()
        {
            return MaxiCode.Mode != BarCodes.MaxiCodeMode.Mode4;
        }
        private void ResetMaxiCode()
        {
            MaxiCode = new BarCodes.MaxiCodeOptions();
        }

        internal void SplitBarcodesBounds(string barcodeData, string supplementBarcodeData, RectangleF barcodeBounds, out RectangleF mainBounds, out RectangleF supplementBounds)
		{
            mainBounds = barcodeBounds;
            supplementBounds = barcodeBounds;
			// SupplementSpacing and SupplementBarHeight are in inches; the bounds passed in are in
			// twips, so both are scaled by 1440. For example, a spacing of 0.1 inch becomes 144
			// twips.
			float spacing = SupplementSpacing * 1440F; //TWIPS;
			float supplementHeight = SupplementBarHeight * 1440F; //TWIPS;
			// Along the reading direction the main and supplement symbols share the length left
			// after the spacing. That length is the height of the bounds when the barcode is
			// rotated 90 or 270 degrees and the width otherwise. If the spacing alone is longer
			// than the bounds, both parts get empty rectangles and nothing is split.
			float totalBarsHeight = (IsVertical ? barcodeBounds.Height :  barcodeBounds.Width) - spacing;
			if (totalBarsHeight < 0) {
				mainBounds = RectangleF.Empty;
				supplementBounds = RectangleF.Empty;
				return;
			}
            // The length is shared in proportion to the number of characters. For example, 12 main
            // characters and a 5-digit supplement give the main part 12/17 of the length and the
            // supplement 5/17. If both strings are empty this divides zero by zero and the ratio
            // is NaN. The only caller in this file passes a non-empty SupplementText.
            float supplementRation = (float)barcodeData.Length / (barcodeData.Length + supplementBarcodeData.Length);
            float mainHeight = totalBarsHeight * supplementRation;
            float supplementBarsHeight = totalBarsHeight - mainHeight;

            if (IsVertical)
			{
				mainBounds.Height = mainHeight;
				supplementBounds.Height = supplementBarsHeight;
				// A SupplementBarHeight of zero means the supplement keeps the full bar height of
				// the bounds. A non-zero value can only shorten the bars, never lengthen them.
				if (supplementHeight != 0) {
					supplementBounds.Width = Math.Min(supplementBounds.Width, supplementHeight);
				}
				// The reading order sets which part comes first. At 90 degrees the supplement
				// follows the main symbol downward. At 270 degrees the main symbol moves below the
				// supplement, and the supplement is pushed against the far edge so its shortened
				// bars line up with the main bars.
				if (_barcodeRotation == Rotation.Rotate90Degrees)
        {
                    supplementBounds.Y = mainBounds.Bottom + spacing;
              }
				else
				{
					mainBounds.Y = supplementBounds.Bottom + spacing;
					supplementBounds.X += mainBounds.Width - supplementBounds.Width;
				}
			}
            else
			{
				mainBounds.Width = mainHeight;
				supplementBounds.Width = supplementBarsHeight;
				if (supplementHeight != 0) {
					supplementBounds.Height = Math.Min(supplementBounds.Height, supplementHeight);
				}
				// With no rotation the supplement sits to the right and is aligned to the bottom
				// edge of the main bars. For any other horizontal rotation the main symbol is
				// moved to the right of the supplement.
				if (_barcodeRotation == Rotation.None)
				{
					supplementBounds.X = mainBounds.Right + spacing;
                    supplementBounds.Y += mainBounds.Height - supplementBounds.Height;
                }
				else
        {
                    mainBounds.X = supplementBounds.Right + spacing;
				}
			}
		}

        void IControlInternal.Draw(IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
        {
			System.Drawing.Graphics gdiGr = cache.Graphics;
            var bounds = GetBarcodeBounds();
            bounds.Offset(offsetP);
            var barcodeRect = controlSite.ToDevice(bounds);
            var bgBounds = GetBgBounds();
            bgBounds.Offset(offsetP);
            var devBgRect = controlSite.ToDevice(bgBounds);
            if (BackColor != Color.Transparent && BackColor != Color.Empty)
            {
                // The background is filled before the empty-data check, so an empty barcode still
                // shows its background color.
                gdiGr.FillRectangle(new SolidBrush(this.BackColor), devBgRect);
            }
			if (String.IsNullOrEmpty(this.TextToRender))
				return;

            GraphicsState origState = gdiGr.Save();
			try
            {
				// Drawing is clipped to the barcode area inside the quiet zones. The graphics
				// state is saved first so the clip can be undone.
				gdiGr.IntersectClip(barcodeRect);
                // The device rectangle is converted from pixels to twips using the graphics DPI.
                // For example, 96 pixels at 96 DPI become 1440 twips.
                RectangleF margins = new RectangleF(barcodeRect.X * 1440.0f / gdiGr.DpiX,
                                                        barcodeRect.Y * 1440.0f / gdiGr.DpiY,
                                                        barcodeRect.Width * 1440.0f / gdiGr.DpiX,
                                                        barcodeRect.Height * 1440.0f / gdiGr.DpiY);
                RenderImpl(
                    margins,
                    createDevice: dcBounds => new GdiDrawingDevice(gdiGr, this.Alignment, Font, ForeColor, (global::GrapeCity.QuaveRen.BarCodes.Direction)_barcodeRotation, dcBounds),
					renderError: () =>
					{
					    // The state is restored before the error is drawn so the message can fill
					    // the whole background area and is not cut to the barcode clip. Setting
					    // origState to null stops the finally block from restoring it a second
					    // time.
					    gdiGr.Restore(origState);
						origState = null;
                        gdiGr.FillRectangle(Brushes.Black, devBgRect);
                        gdiGr.DrawString(Resources.ErrBarcodeFit, Font, Brushes.White, devBgRect);
					}
				);
            }
			catch(Exception ex)
			{
				gdiGr.Restore(origState);
				origState = null;
                 
				gdiGr.FillRectangle(Brushes.LightGray, devBgRect);
                // Barcode errors show their own resource text, looked up by error code. Any other
                // exception shows the generic invalid-data message.
                var errMsg = ex is BarCodes.BarCodeException ? 
                    BarCodes.Resources.Resources.ResourceManager.GetString("Error_" + ((BarCodes.BarCodeException)ex).ErrorCode.ToString()) :
                    Resources.BarCodeErrorInvalidData;
                gdiGr.DrawString(errMsg, Font, Brushes.Black, devBgRect);
            }
			finally
			{
				if(origState != null)
					gdiGr.Restore(origState);
			}
        }

        /// <summary>
        /// The bounds stay in inches for the page and are scaled by 1440 for the engine. Unlike
        /// Draw, no clipping is applied here.
        /// </summary>
        void IControlInternal.Render(GraphicsCache cache, Page page, PointF pageOffset, float startPos, float endPos)
        {
            var devBgRect = GetBgBounds();
            devBgRect.Offset(pageOffset);
            page.ControlInfoBegin(ControlType.Barcode, Name, devBgRect);

            if (BackColor != Color.Transparent && BackColor != Color.Empty)
            {
                page.BackColor = BackColor;
                page.FillRect(devBgRect);
            }
			
            var barcodeBounds = GetBarcodeBounds();
            barcodeBounds.Offset(pageOffset);
			if(String.IsNullOrEmpty(this.TextToRender))
				return;

			try
            {
                var barcodeLogicBounds = new RectangleF(
                    barcodeBounds.X * 1440,
                    barcodeBounds.Y * 1440,
                    barcodeBounds.Width * 1440,
                    barcodeBounds.Height * 1440);
                RenderImpl(
                    barcodeLogicBounds,
                    createDevice: dcBounds => new PageDrawingDevice(Style, page, ToTextAlign(Alignment), Font, ForeColor, (global::GrapeCity.QuaveRen.BarCodes.Direction)_barcodeRotation, dcBounds),
                    renderError: () => RenderError(page, Resources.ErrBarcodeFit, Color.White, Color.Black, devBgRect)
                );
            }
            catch (Exception ex)
            {
                var errMsg = ex is BarCodes.BarCodeException
                                 ? BarCodes.Resources.Resources.ResourceManager.GetString("Error_" + ((BarCodes.BarCodeException) ex).ErrorCode)
                                 : Resources.BarCodeErrorInvalidData;
                RenderError(page, errMsg, Color.Black, Color.White, devBgRect);
            }
        }

        /// <summary>
        /// Every page text setting is reset so the error message is drawn as plain left-aligned
        /// wrapping text. Otherwise it would take on settings left from earlier drawing on the
        /// page.
        /// </summary>
        private void RenderError(Page page, string message, Color foreColor, Color backColor, RectangleF devBgRect)
        {
            page.CharacterSpacing = 0;
            page.LineSpacing = 0;
            page.TextAngle = 0;
            page.TextRenderHint = TextRenderHint.None;
            page.VerticalTextAlignment = VerticalTextAlignment.Top;
            page.VerticalText = false;
            page.RightToLeft = false;
            page.WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap;
            page.TextAlignment = TextAlignment.Left;
            page.BackColor = backColor;
            page.FillRect(devBgRect);
            page.Font = Font;
            page.ForeColor = foreColor;
            page.DrawText(message, devBgRect);
        }

        /// <summary>
        /// A composite is drawn only when a composite type is set, a composite value is given, and
        /// the style is one of the GS1 DataBar (RSS) styles that GetCompositeColumn handles.
        /// </summary>
        private bool IsCompositeBarcode()
        {
            if (_gs1CompositeOptions.Type != BarCodes.GS1CompositeType.None
                && !string.IsNullOrEmpty(_gs1CompositeOptions.Value))
            {
                switch (_barcodeStyle)
                {
                    case BarCodeStyle.RSS14Stacked:
                    case BarCodeStyle.RSS14StackedOmnidirectional:
                    case BarCodeStyle.RSSLimited:
                    case BarCodeStyle.RSS14:
                    case BarCodeStyle.RSS14Truncated:
                    case BarCodeStyle.RSSExpanded:
                    case BarCodeStyle.RSSExpandedStacked:
                        return true;
                }
            }
            return false;
        }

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

        private BarCodes.BarEngine GetBarEngineDependent()
        {
            // The dependent engine is created once and reused. The style is changed only for the
            // CCA and CCB types, so any other type keeps the style the engine had before.
            BarCodes.BarEngine barEngine = _barEngineDependent = _barEngineDependent ??
                                           new BarCodes.BarEngine(ForceEan13BarcodeChecksumCaption);
            switch (_gs1CompositeOptions.Type)
            {
                case BarCodes.GS1CompositeType.CCA:
                    barEngine.Style = BarCodes.BarEngine.BarStyle.cbsCCA;
                    break;
                case BarCodes.GS1CompositeType.CCB:
                    barEngine.Style = BarCodes.BarEngine.BarStyle.cbsCCB;
                    break;
            }
            barEngine.GS1CompositeColumn = GetCompositeColumn();
            barEngine.IsAutoModuleSize = false;
            // This start value is replaced by the shared module size that RenderImpl calculates
            // before drawing.
            barEngine.FixedModuleSize = 200;
            return barEngine;
        }

        internal void RenderImpl(
            RectangleF bounds,
            Func<RectangleF, IDrawingDevice> createDevice,
            Action renderError)
        {
            if (IsCompositeBarcode())
            {
                var barEngineDependent = GetBarEngineDependent();
                BarCodes.BarEngine barEngine = GetBarEngine();
                var barEngines = new[] { barEngineDependent, barEngine };
                var barcodeData = new[] { _gs1CompositeOptions.Value, TextToRender};
                bounds = Rotate(bounds);
                // The caption height is rounded up to whole pixels at 96 DPI and then converted to
                // twips. This is the same rounding CaptionSize uses, so the layout agrees with the
                // auto-size growth. For example, a 13.4 pixel font height becomes 14 pixels, which
                // is 0.1458 inch or 210 twips.
                var captionHeight = (float)Math.Ceiling((double)Font.GetHeight(DefaultDpi)) / DefaultDpi * TwipsPerInch;
                RectangleF[] boundRect;
                double moduleSize;
                BarCodes.BarEngine.CalculateCompositeBarcodeSize(bounds, (GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition)CaptionPosition, captionHeight, (global::GrapeCity.QuaveRen.BarCodes.Direction)_barcodeRotation, barEngines, barcodeData, false, out boundRect, out moduleSize);
                // Both engines are given the single module size worked out for the pair, so the
                // composite component and the linear component keep the same module width.
                barEngineDependent.FixedModuleSize = moduleSize;
                barEngine.FixedModuleSize = moduleSize;

                // In a composite symbol only one engine draws a caption. For Above, the caption
                // text comes from the linear engine and is drawn by the composite engine, which
                // sits on top. For Below, only the linear engine draws it.
                switch (this.CaptionPosition)
                {
                    case BarCodeCaptionPosition.Above:
                        barEngineDependent.CaptionPos = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition.Above;
                        barEngineDependent.CaptionAlign = barEngine.CaptionAlign;
                        barEngineDependent.CompositeCaptionLabel = barEngine.GetCaption(TextToRender);
                        barEngine.CaptionPos = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition.None;
                        break;
                    case BarCodeCaptionPosition.Below:
                        barEngineDependent.CaptionPos = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition.None;
                        barEngine.CaptionPos = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition.Below;
                        break;
                    case BarCodeCaptionPosition.None:
                        barEngineDependent.CaptionPos = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition.None;
                        barEngine.CaptionPos = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition.None;
                        break;
                }
                // CalculateCompositeBarcodeSize returns the rectangles in the same order as the
                // engine array: index 0 is the composite component and index 1 is the linear
                // component.
                RectangleF boundsLinear = boundRect[1];
                RectangleF boundsComposite = boundRect[0];
                RenderBarEngine(barEngine, boundsLinear , TextToRender, createDevice, renderError);
                RenderBarEngine(barEngineDependent, boundsComposite, _gs1CompositeOptions.Value, createDevice, renderError);
                return;
            }
            BarCodes.BarEngine barEngineStyled = GetBarEngine();
            RenderBarEngine(barEngineStyled, bounds, TextToRender, createDevice, renderError);
        }

        private void RenderBarEngine(
            BarCodes.BarEngine barEngine,
            RectangleF bounds,
            string barcodeData,
            Func<RectangleF, IDrawingDevice> createDevice,
            Action renderError)
        {
            // A supplement is drawn only for the RSS styles listed in AllowsSupplementBarcode, and
            // only when SupplementText is not empty. It is drawn first by the same engine, whose
            // Style and CaptionPos are changed for that pass.
            bool supplementBarcode = AllowsSupplementBarcode(Style) && !string.IsNullOrEmpty(this.SupplementText);
            RectangleF barcodeBounds; 
            var error = false;
            IDrawingDevice dc;
            RectangleF supplementBounds;
            if (supplementBarcode)
            {
                SplitBarcodesBounds(this.TextToRender, this.SupplementText, bounds, out barcodeBounds, out supplementBounds);
                barEngine.CaptionPos = (GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition)SupplementCaptionPosition;
                // A supplement of exactly two characters uses the 2-digit style. Any other length
                // is drawn with the 5-digit style.
                barEngine.Style = this.SupplementText.Length == 2 ? BarCodes.BarEngine.BarStyle.cbs2Digit : BarCodes.BarEngine.BarStyle.cbs5Digit;

                dc = createDevice.Invoke(supplementBounds);
                using ((IDisposable)dc)
                {
                    supplementBounds = Rotate(supplementBounds);
                    // When the main caption is below and the supplement caption is not, the
                    // supplement bars are shortened by the height of one caption line. This stops
                    // them running into the main caption.
                    if (CaptionPosition == BarCodeCaptionPosition.Below && SupplementCaptionPosition != BarCodeCaptionPosition.Below && !string.IsNullOrEmpty(TextToRender))
                    {
                        var textSize = dc.MeasureString(TextToRender);
                        supplementBounds.Height -= textSize.Height;
                    }
                    // The too-small check only applies to regular (linear) styles. A failure on
                    // the supplement is kept in error, so the main symbol is then not drawn either
                    // and the error is shown instead.
                    error = BarCodes.BarEngine.IsRegularBarcode((BarCodes.BarEngine.BarStyle) _barcodeStyle) &&
                            IsAreaTooSmall(dc, barEngine, this.SupplementText, supplementBounds);
                    if (!error)
                    {
                        barEngine.DrawEx(dc, supplementBounds, this.SupplementText);
                    }
                }

                // The engine's caption position and style are put back after the supplement pass
                // because the main symbol is drawn with the same engine next.
                barEngine.CaptionPos = (GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition)CaptionPosition;
                barEngine.Style = (BarCodes.BarEngine.BarStyle) _barcodeStyle;
            }
            else
            {
                barcodeBounds = bounds;
            }

            dc = createDevice.Invoke(barcodeBounds);
            using ((IDisposable)dc)
            {
                barcodeBounds = Rotate(barcodeBounds);
                // The width check measures TextToRender even when barcodeData holds other data.
                // For the composite component pass, barcodeData is the GS1 composite value.
                error = error || (BarCodes.BarEngine.IsRegularBarcode((BarCodes.BarEngine.BarStyle) _barcodeStyle) &&
                                  IsAreaTooSmall(dc, barEngine, this.TextToRender, barcodeBounds));
                if (!error)
                {
                    barEngine.DrawEx(dc, barcodeBounds, barcodeData);
                }
            }
            // renderError runs after the device is disposed, so the error display can draw over
            // the same area.
            if (error)
            {
                renderError.Invoke();
            }
        }

        private static global::GrapeCity.QuaveRen.Drawing.TextAlignment ToTextAlign(StringAlignment align)
        {
            switch (align)
            {
                case StringAlignment.Near: return global::GrapeCity.QuaveRen.Drawing.TextAlignment.Left;
                case StringAlignment.Far: return global::GrapeCity.QuaveRen.Drawing.TextAlignment.Right;
                default: return global::GrapeCity.QuaveRen.Drawing.TextAlignment.Center;
            }
        }

        private RectangleF Rotate(RectangleF bounds)
        {
            if (IsVertical)
            {
                // For a 90 or 270 degree rotation the width and height are swapped around the same
                // center. The engine then lays the symbol out as if it were horizontal. For
                // example, a 100 x 40 rectangle at (0,0) becomes 40 x 100 at (30,-30).
                float inset = (bounds.Width - bounds.Height) / 2;
                return new RectangleF(bounds.X + inset, bounds.Y - inset, bounds.Height, bounds.Width);
            }
            else
            {
                return bounds;
            }
        }

        private RectangleF GetBarcodeBounds()
        {
            float barsHeight;
            float barsOffsetX;
            if (IsVertical)
            {
                // For a vertical barcode the bar length runs along the control width. It is capped
                // by the width minus the top and bottom quiet zones and centered in what is left.
                // A BarHeight of zero means the bars fill all of it.
                var barLengthMax = Size.Width - (_quietZoneBottom + _quietZoneTop);
                barsHeight = _barHeight == 0 ? barLengthMax : Math.Min(_barHeight, barLengthMax);
                // The quiet zones follow the rotation. At 90 degrees the bottom zone ends up on
                // the left and the left zone on top. At 270 degrees the top and right zones take
                // those places.
                barsOffsetX = m_location.X + (_barcodeRotation == Rotation.Rotate90Degrees ? QuietZoneBottom : QuietZoneTop) + (barLengthMax - barsHeight) / 2;
                var top = m_location.Y + (_barcodeRotation == Rotation.Rotate90Degrees ? QuietZoneLeft : QuietZoneRight);
                return new RectangleF(barsOffsetX, 
                    top, 
                    barsHeight, 
                    Size.Height - (QuietZoneLeft + QuietZoneRight));
            }
            
            // When horizontal, the bars are capped by the height minus the top and bottom quiet
            // zones and centered vertically in it. At 180 degrees the right and bottom zones
            // become the leading ones.
            var barcodeMaxHeight = Size.Height - (_quietZoneBottom + _quietZoneTop);
            barsHeight = _barHeight == 0 ? barcodeMaxHeight : Math.Min(_barHeight, barcodeMaxHeight);
            var left = m_location.X + (_barcodeRotation == Rotation.None ? QuietZoneLeft : QuietZoneRight);
            var barsOffsetY = m_location.Y + 
                              (_barcodeRotation == Rotation.None ? QuietZoneTop : QuietZoneBottom) +
                              (barcodeMaxHeight - barsHeight) / 2;
            return new RectangleF(left, 
                barsOffsetY, 
                Size.Width - (QuietZoneLeft + QuietZoneRight), 
                barsHeight);
        }

        private RectangleF GetBgBounds()
        {
            if (IsVertical)
            {
                // The height is set to the full control width and then centered, so the offset is
                // always zero. The background therefore always covers the whole control.
                float height = Size.Width;
                float top = m_location.X + (Size.Width - height) / 2;
                return new RectangleF(top, m_location.Y, height, Size.Height);
            }
            else
            {
                float height = Size.Height;
                float left = m_location.X;
                float top = m_location.Y + (Size.Height - height) / 2;
                return new RectangleF(left, top, Size.Width, height);
            }
        }

        private void UpdateContentSize()
        {
            UpdateContentSize(SizeF.Empty);           
        }

	    private void UpdateContentSize(SizeF captionSize)
	    {
	        // Resizing happens only with AutoSize on, once the control belongs to a SectionReport,
	        // and when the report is not being initialized. This keeps sizes loaded from a layout
	        // from being overwritten while it is read.
	        if (!AutoSize) return;

	        var report = m_theReport as SectionReport;
	        if (report == null || report.Initializing) return;

	        // The latch stops recursion. Setting Size raises InternalSizeChanged, which calls
	        // UpdateContentSize again while this resize is still running.
	        _sizeChangingLatch.ExecuteIfOpen(() =>
	        {
	            var size = GetAdjustedBarcodeSize(Size);
	            // captionSize lets a change of caption position add or remove one caption line at
	            // a time. For example, going from None to Below adds CaptionSize to the height,
	            // and going back subtracts it.
	            Size = new SizeF(size.Width + captionSize.Width, size.Height + captionSize.Height);
	        });
	    }

		private SizeF GetAdjustedBarcodeSize(SizeF originalSize)
		{
			try
			{
				var width = _quietZoneLeft + _quietZoneRight;
				var height = _quietZoneTop + _quietZoneBottom;
				// The space left after the quiet zones is swapped to the engine's horizontal view
				// and converted from inches to twips. For example, a 1.5 inch width becomes 2160
				// twips.
				var maxSize = ARUtils.Scale(GetRotatedSize(originalSize.Width - width, originalSize.Height - height), TwipsPerInch);//TwipsPerInch = 1440, rounded inch to twip
				SizeF size;
                if (IsCompositeBarcode())
                {
                    var barEngineDependent = GetBarEngineDependent();
                    var barEngine = GetBarEngine();
                    var barEngines = new[] { barEngineDependent, barEngine };
                    var barcodeData = new[] {_gs1CompositeOptions.Value, TextToRender};
                    RectangleF[] boundRect;
                    double moduleSize;
                    size = BarCodes.BarEngine.CalculateCompositeBarcodeSize(
                        new RectangleF(new PointF(0, 0), maxSize), 
                        GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition.None,
                        0,
                        (global::GrapeCity.QuaveRen.BarCodes.Direction)_barcodeRotation,
                        barEngines,
                        barcodeData,
                        true,
                        out boundRect,
                        out moduleSize);
                }
                else
                {
                    size = GetBarEngine().CalculateSize(TextToRender, maxSize);
                }
                // An empty size from the engine leaves the control size unchanged, and so does any
                // exception in the catch below. A failed calculation never shrinks the control.
                if (size.IsEmpty)
                    return originalSize;

                // The engine size is converted back from twips to inches, the quiet zones are
                // added again, and the result is swapped back to the control's rotation.
                size = ARUtils.Scale(size, 1F / TwipsPerInch);
                return GetRotatedSize(size.Width + width, size.Height + height);
            }
            catch
            {
                return originalSize;
            }
        }

		private SizeF GetRotatedSize(float width, float height)
		{
			if (IsVertical)
				return new SizeF(height, width);
			else
				return new SizeF(width, height);
		}

		private BarCodes.BarEngine GetBarEngine()
		{
			// The engine is created once and reused. Every setting is written again on each call,
			// so changes to the control's properties always reach the engine.
			BarCodes.BarEngine barEngine = (_barEngine = _barEngine ?? new BarCodes.BarEngine(ForceEan13BarcodeChecksumCaption));
            // NarrowBarWidth is a multiple of 0.012 inch, given to the engine in twips. For
            // example, a value of 1 gives 0.012 × 1440 = 17.28 twips, and 0 is passed through as
            // 0.
            barEngine.BarWidth = _barWidth * STANDARD_BARWIDTH * TwipsPerInch;
            barEngine.CaptionGrouping = this.CaptionGrouping;
            barEngine.CaptionPos = (GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition)this.CaptionPosition;
            barEngine.CaptionAlign = ToTextAlign(this.Alignment);
			// Binary mode is chosen whenever ValueBinary is not null, even when the array is
			// empty. TextToRender, by contrast, falls back to Text for an empty array.
			barEngine.Mode = _valueBinary == null ? BarCodes.BarEngine.EncodingMode.encStruct : BarCodes.BarEngine.EncodingMode.encBin;

            barEngine.Style = (BarCodes.BarEngine.BarStyle)_barcodeStyle;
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
            var isCompositeBarcode = IsCompositeBarcode();
            // Only a real composite (see IsCompositeBarcode) gets a composite type and a fixed
            // module size. Every other style lets the engine choose the module size.
            barEngine.GS1CompositeType = isCompositeBarcode ? _gs1CompositeOptions.Type : global::GrapeCity.QuaveRen.BarCodes.GS1CompositeType.None;
            barEngine.IsAutoModuleSize = !isCompositeBarcode;
            barEngine.FixedModuleSize = 200;
		    barEngine.QRCodeModel = (int) _qrOptions.Model;
			barEngine.QRCodeMask = (int) QRCode.Mask;
			barEngine.QRVersion = QRCode.Version;
			barEngine.QRConnection = _qrOptions.Connection;
			barEngine.QRConnectionNo = _qrOptions.ConnectionNumber;
			barEngine.QRErrorLevel = (int) _qrOptions.ErrorLevel;
            barEngine.QRCodeEncoding = Encoding.GetEncoding(_qrOptions.EncodingCodePage);
            barEngine.microQRMask = (int) _microQrOptions.Mask;
			barEngine.microQRVersion = (int) _microQrOptions.Version;
			barEngine.microQRErrorLevel = (int) _microQrOptions.ErrorLevel;
		    barEngine.microQREncoding = _microQrOptions.EncodingCodePage;
            barEngine.Code49Group = _code49Options.Group;
            barEngine.Code49Grouping = _code49Options.Grouping; 
			barEngine.CheckSum = CheckSumEnabled;
			barEngine.Code128Dpi = _code128Options.Dpi;
            // The Code128 module size and bar adjustment are taken as device pixels at the
            // reference graphics DPI and converted to twips. For example, 2 pixels at 96 DPI
            // become 30 twips.
            barEngine.Code128ModuleSize = (int)(_code128Options.ModuleSize * TwipsPerInch / SafeGraphics.ReferenceGraphics.DpiX);
            barEngine.Code128BarAdjust = (int)(_code128Options.BarAdjust * TwipsPerInch / SafeGraphics.ReferenceGraphics.DpiX);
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
				case BarCodeStyle.RSS14:
				case BarCodeStyle.RSS14Stacked:
				case BarCodeStyle.RSS14StackedOmnidirectional:
				case BarCodeStyle.RSS14Truncated:
				case BarCodeStyle.RSSLimited:
					return true;
				default:
					return false;
			}
		}

        internal static bool IsAreaTooSmall(IDrawingDevice dc, BarCodes.BarEngine barEngine, string text, RectangleF rect)
		{
			float width = barEngine.MeasureBarWidth(dc, rect, text);
			// With a bar width of zero the engine sizes the bars itself, so the area is never
			// reported as too small.
			return barEngine.BarWidth > 0 && width > rect.Width;
        }

        #region QuickLoad

        protected override void QuickSave(BinaryWriter binWriter)
        {
            base.QuickSave(binWriter);
            // This is the binary layout version. QuickLoad reads the fields back in exactly this
            // order and ignores the version value, so any new field must be added at the same
            // place in both methods.
            binWriter.Write((UInt32)0); // version
            binWriter.Write((Int16)Alignment);
            binWriter.Write(_barWidth);
            binWriter.Write((Int16)_barcodeRotation);
            binWriter.Write((Int16)_barcodeStyle);
            binWriter.Write(CheckSumEnabled);
            binWriter.Write(_text);
            binWriter.Write(BackColor.ToArgb());
            binWriter.Write(ForeColor.ToArgb());
            binWriter.Write((Int16)_captionPos);
            binWriter.Write(_barHeight);
            binWriter.Write(_quietZoneLeft);
            binWriter.Write(_quietZoneRight);
            binWriter.Write(_quietZoneTop);
            binWriter.Write(_quietZoneBottom);
            binWriter.Write(_nwRatio);
            binWriter.Write(_supplementBarHeight);
            binWriter.Write((Int16) _supplementCaptionPos);
            binWriter.Write(_supplementText);
            binWriter.Write(_supplementSpacing);
            binWriter.Write(_captionGrouping);
            // A null array and an empty array are both saved as length 0. Both load back as null.
            binWriter.Write(_valueBinary == null ? 0 : _valueBinary.Length);
            if (_valueBinary != null && _valueBinary.Length > 0)
                binWriter.Write(_valueBinary);
        }

        protected override void QuickLoad(BinaryReader binReader)
        {
            base.QuickLoad(binReader);
            // The version is read only to move past it. Its value does not change how the rest is
            // parsed.
            binReader.ReadUInt32(); // version
            Alignment = (StringAlignment) binReader.ReadInt16();
            _barWidth = binReader.ReadSingle();
            _barcodeRotation = (Rotation) binReader.ReadInt16();
            _barcodeStyle = (BarCodeStyle) binReader.ReadInt16();
            CheckSumEnabled = binReader.ReadBoolean();
            _text = binReader.ReadString();
            BackColor = ReadColor(binReader);
            ForeColor = ReadColor(binReader);
            _captionPos = (BarCodeCaptionPosition) binReader.ReadInt16();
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
            _captionGrouping = binReader.ReadBoolean();
            int cbValueBinary = binReader.ReadInt32();
            // The loaded fields are assigned directly, not through their properties, so no
            // automatic resize and no GS1 QR option normalizing happens during the load.
            _valueBinary = cbValueBinary > 0? binReader.ReadBytes(cbValueBinary) : null;
        }

        #endregion QuickLoad

        #region XLM Load/Save
        protected override bool WriteXml(System.Xml.XmlElement controlNode)
        {
            // The type attribute is written before the base attributes. It is written even when
            // the base write fails and the method returns false.
            ARUtils.WriteStringAttr(controlNode, "Type", "AR.Barcode");
            if (!base.WriteXml(controlNode))
            {
                return false;
            }
            if (Alignment != StringAlignment.Center)
                ARUtils.WriteI4Attr(controlNode, "Alignment", (int)this.Alignment);
            if (BackColor != Color.Transparent && BackColor != Color.Empty)
                ARUtils.WriteColorAttr(controlNode, "BackColor", this.BackColor);
            if (_barWidth != 0)
                ARUtils.WriteSingleAttr(controlNode, "BarWidth", this._barWidth);
            if (_barcodeStyle != BarCodeStyle.Ansi39)
                ARUtils.WriteI4Attr(controlNode, "BarStyle", (Int16)_barcodeStyle);
            if (ForeColor != Barcode.DefaultForeColor)
                ARUtils.WriteColorAttr(controlNode, "ForeColor", this.ForeColor);
            if (_text.Length > 0)
                ARUtils.WriteStringAttr(controlNode, "Text", this._text);
            if (_captionPos != BarCodeCaptionPosition.None)
                ARUtils.WriteI4Attr(controlNode, "CaptionPos", (int)_captionPos);
            if (_barcodeRotation != Rotation.None)
                ARUtils.WriteI4Attr(controlNode, "Direction", (int)this._barcodeRotation);
            if (!CheckSumEnabled)
                ARUtils.WriteBoolAttr(controlNode, "Checksum", this.CheckSumEnabled);
            if (!this._autoSize)
                ARUtils.WriteBoolAttr(controlNode, "AutoSize", false);
            // This is a reference comparison. Only the default font instance created with the
            // control is left out. An equal font loaded from a layout is still written.
            if (this._font != this.DefaultFont)
                ARUtils.WriteFontAttr(controlNode, this._font);
            string options = _qrOptions.ToString();
            if(options.Length > 0)
                ARUtils.WriteStringAttr(controlNode, "QRCode", options);
            options = _microQrOptions.ToString();
            if (options.Length > 0)
                ARUtils.WriteStringAttr(controlNode, "MicroQRCode", options);
            options = _pdf417Options.ToString();
            if (options.Length > 0)
                ARUtils.WriteStringAttr(controlNode, "PDF417", options);
            options = _microPDF417Options.ToString();
            if (options.Length > 0)
                ARUtils.WriteStringAttr(controlNode, "MicroPDF417", options);
            options = _code49Options.ToString();
            if (options.Length > 0)
                ARUtils.WriteStringAttr(controlNode, "CODE49", options);
            _code128Options.WriteXml(controlNode);
            options = _rssExpandedStackedOptions.ToString();
            if (!string.IsNullOrEmpty(options))
                ARUtils.WriteStringAttr(controlNode, "RSSExpandedStacked", options);
            options = _dataMatrixOptions.ToString();
            if (!string.IsNullOrEmpty(options))
                ARUtils.WriteStringAttr(controlNode, "DataMatrix", options);
            options = _maxiCodeOptions.ToString();
            if (!string.IsNullOrEmpty(options))
                ARUtils.WriteStringAttr(controlNode, "MaxiCode", options);
            var gs1Type = _gs1CompositeOptions.Type;
            if (gs1Type != BarCodes.GS1CompositeType.None)
                ARUtils.WriteI4Attr(controlNode, "GS1CompositeType", (int)gs1Type);
            var gs1Value = _gs1CompositeOptions.Value;
            if (!string.IsNullOrEmpty(gs1Value))
                ARUtils.WriteStringAttr(controlNode, "GS1CompositeValue", gs1Value);
            if (_barHeight != 0f)
                ARUtils.WriteSingleAttr(controlNode, "BarHeight", _barHeight);
            if (_quietZoneLeft != 0f)
                ARUtils.WriteSingleAttr(controlNode, "QuietZoneLeft", _quietZoneLeft);
            if (_quietZoneRight != 0f) 
                ARUtils.WriteSingleAttr(controlNode, "QuietZoneRight",_quietZoneRight);
            if (_quietZoneTop != 0f) 
                ARUtils.WriteSingleAttr(controlNode, "QuietZoneTop", _quietZoneTop);
            if (_quietZoneBottom != 0f) 
                ARUtils.WriteSingleAttr(controlNode, "QuietZoneBottom", _quietZoneBottom);
            if (_nwRatio != 0f) 
                ARUtils.WriteSingleAttr(controlNode, "NWRatio", _nwRatio);
            if (_supplementBarHeight != 0f) 
                ARUtils.WriteSingleAttr (controlNode, "SupplementBarHeight", _supplementBarHeight);
            if (_supplementCaptionPos != BarCodeCaptionPosition.Above) 
                ARUtils.WriteI4Attr(controlNode, "SupplementCaptionPos", (int) _supplementCaptionPos);
            if(!string.IsNullOrEmpty(_supplementText))
                ARUtils.WriteStringAttr(controlNode, "SupplementText", _supplementText);
            if (!string.IsNullOrEmpty(_supplementDataField))
                ARUtils.WriteStringAttr(controlNode, "SupplementDataField", _supplementDataField);
            if (_supplementSpacing != 0f) 
                ARUtils.WriteSingleAttr(controlNode, "SupplementSpacing", _supplementSpacing);
            if (!_captionGrouping) 
                ARUtils.WriteBoolAttr(controlNode, "CaptionGrouping", _captionGrouping);
            if (_valueBinary != null && _valueBinary.Length > 0)
            {
                var base64 = Convert.ToBase64String(_valueBinary);
                ARUtils.WriteStringAttr(controlNode, "ValueBinary", base64);
            }
            return true;
        }

        protected override bool ReadXml(System.Xml.XmlNode controlNode)
        {
            if (!base.ReadXml(controlNode))
            {
                // Listeners are told the component changed even when the base read fails.
                RaiseOnComponentChanged();
                return false;
            }
            int i = 0;
            // Every field is first set to its default and then overwritten only if its attribute
            // is present. A missing attribute therefore resets the value instead of keeping what
            // the control held before.
            Alignment = StringAlignment.Center;
            if (XmlNames.ReadInt32(controlNode, "Alignment", ref i))
            {
                Alignment = (StringAlignment)i;
            }
            if (XmlNames.ReadInt32(controlNode, "BackColor", ref i))
            {
                BackColor = ARUtils.RGBIntToColor(i);
            }
            else
            {
                BackColor = Barcode.DefaultBackColor;
            }
            _barWidth = 0;
            XmlNames.ReadSingle(controlNode, "BarWidth", ref _barWidth);
            _barcodeStyle = BarCodeStyle.Ansi39;
            if (XmlNames.ReadInt32(controlNode, "BarStyle", ref i))
            {
                // The style is stored as a 16-bit value, matching the Int16 cast in WriteXml and
                // the binary format.
                _barcodeStyle = (BarCodeStyle)(Int16)i;
            }
            ForeColor = Barcode.DefaultForeColor;
            if (XmlNames.ReadInt32(controlNode, "ForeColor", ref i))
            {
                ForeColor = ARUtils.RGBIntToColor(i);
            }
            _text = "";
            XmlNames.ReadString(controlNode, "Text", ref _text);
            _captionPos = BarCodeCaptionPosition.None;
            if (XmlNames.ReadInt32(controlNode, "CaptionPos", ref i))
            {
                _captionPos = (BarCodeCaptionPosition)i;
            }
            _barcodeRotation = Rotation.None;
            if (XmlNames.ReadInt32(controlNode, "Direction", ref i))
            {
                _barcodeRotation = (Rotation)i;
            }
            if (!ARUtils.ReadFont(controlNode, ref _font))
            {
                _font = DefaultFont;
            }
            var checksum = true;
            XmlNames.ReadBool(controlNode, "Checksum", ref checksum);
            CheckSumEnabled = checksum;
            _autoSize = true;
            XmlNames.ReadBool(controlNode, "AutoSize", ref _autoSize);
            // options is shared across all the option reads. A read that finds no attribute picks
            // the default constructor, so a value left over from an earlier attribute is not used.
            string options = "";
            _qrOptions = XmlNames.ReadString(controlNode, "QRCode", ref options) ? new BarCodes.QRCodeOptions(options) : new BarCodes.QRCodeOptions();
            _microQrOptions = XmlNames.ReadString(controlNode, "MicroQRCode", ref options) ? new BarCodes.MicroQRCodeOptions(options) : new BarCodes.MicroQRCodeOptions();
            _pdf417Options = XmlNames.ReadString(controlNode, "PDF417", ref options) ? new BarCodes.PDF417Options(options) : new BarCodes.PDF417Options();
            _microPDF417Options = XmlNames.ReadString(controlNode, "MicroPDF417", ref options) ? new BarCodes.MicroPDF417Options(options) : new BarCodes.MicroPDF417Options();
            _code49Options = XmlNames.ReadString(controlNode, "CODE49", ref options) ? new BarCodes.Code49Options(options) : new BarCodes.Code49Options();
            _code128Options.ReadXml(controlNode);
            _rssExpandedStackedOptions = XmlNames.ReadString(controlNode, "RSSExpandedStacked", ref options) ? new BarCodes.RssExpandedStackedOptions(options) : new BarCodes.RssExpandedStackedOptions();
            _dataMatrixOptions = XmlNames.ReadString(controlNode, "DataMatrix", ref options) ? new BarCodes.DataMatrixOptions(options) : new BarCodes.DataMatrixOptions();
            _maxiCodeOptions= XmlNames.ReadString(controlNode, "MaxiCode", ref options) ? new BarCodes.MaxiCodeOptions(options) : new BarCodes.MaxiCodeOptions();
            var gs1Type = 0;
            var gs1Value = string.Empty;
            XmlNames.ReadInt32(controlNode, "GS1CompositeType", ref gs1Type);
            XmlNames.ReadString(controlNode, "GS1CompositeValue", ref gs1Value);
            // A missing composite type reads as 0 and a missing value as an empty string. Both are
            // passed straight to the options constructor.
            _gs1CompositeOptions = new BarCodes.GS1CompositeOptions((global::GrapeCity.QuaveRen.BarCodes.GS1CompositeType)gs1Type, gs1Value);
            _barHeight = 0;
            XmlNames.ReadSingle(controlNode, "BarHeight", ref _barHeight);
            _quietZoneLeft = 0;
            XmlNames.ReadSingle(controlNode, "QuietZoneLeft", ref _quietZoneLeft );
            _quietZoneRight = 0;
            XmlNames.ReadSingle(controlNode, "QuietZoneRight",ref _quietZoneRight );
            _quietZoneTop = 0;
            XmlNames.ReadSingle(controlNode, "QuietZoneTop",ref _quietZoneTop );
            _quietZoneBottom = 0;
            XmlNames.ReadSingle(controlNode, "QuietZoneBottom", ref _quietZoneBottom);
            _nwRatio = 0;
            XmlNames.ReadSingle(controlNode, "NWRatio", ref _nwRatio );
            _supplementBarHeight = 0;
            XmlNames.ReadSingle(controlNode, "SupplementBarHeight", ref _supplementBarHeight );
            _supplementCaptionPos = BarCodeCaptionPosition.Above;
            if (XmlNames.ReadInt32(controlNode, "SupplementCaptionPos", ref i))
            {
                _supplementCaptionPos = (BarCodeCaptionPosition)i;
            }
            _supplementText = string.Empty;
            XmlNames.ReadString(controlNode, "SupplementText", ref _supplementText);
            _supplementDataField = null;
            XmlNames.ReadString(controlNode, "SupplementDataField", ref _supplementDataField );
            _supplementSpacing = 0;
            XmlNames.ReadSingle(controlNode, "SupplementSpacing", ref _supplementSpacing);
            _captionGrouping = true;
            XmlNames.ReadBool(controlNode, "CaptionGrouping", ref _captionGrouping );
            _valueBinary = null;
            string strValueBinary = null;
            XmlNames.ReadString(controlNode, "ValueBinary", ref strValueBinary);
            if (!string.IsNullOrEmpty(strValueBinary))
            {
                // Invalid Base64 makes Convert.FromBase64String throw a FormatException. In that
                // case RaiseOnComponentChanged is not reached.
                _valueBinary = Convert.FromBase64String(strValueBinary);
            }
            RaiseOnComponentChanged();
				return true;
			
		}
        #endregion XLM Load/Save
    }
}
