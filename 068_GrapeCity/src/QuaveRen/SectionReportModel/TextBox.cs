/*
 * Implements the text box report control: it holds display text, a bound value with its output
 * format, summary settings and a style proxy, and draws the text onto a page canvas. Setting Value
 * turns bound data into Text through the output format and the current culture. During layout,
 * FlexSize measures the text to grow or shrink the height and caches a horizontal scale in
 * _scaleX. CalcCut and CanCut snap page breaks to whole text lines, and Render draws the slice
 * using that cached scale. Many setters that affect layout reset _scaleX to 0, which makes the
 * next measurement or render recompute it. State persists through QuickSave/QuickLoad (flag-driven
 * binary) and WriteXml/ReadXml, and only values that differ from their defaults are written.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Controls;
using DataDynamics.JaldaFen;
using DataDynamics.Utility;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionDocumentModel;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.General;
using System.Linq;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Representation of the text box. Merges data string into the text when running the report.
    /// </summary>
    [DefaultProperty("Text")]
    [DescriptionRes("Desc_TextBox")]
    [Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.TextEditDesigner, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
        typeof(IDesigner))]
    [ToolboxBitmap(typeof(Resources), "Resources.TextBox.bmp")]
    [GrapeCity.QuaveRen.Controls.Design.DefaultSize(1.0f, .2f)]
    [DisplayNameFromResource("TextBoxDisplayName")]
    [ToolboxItem(false)]
    public sealed class TextBox : ARControl, IControlInternal, ISupportInitialize
    {
        /// <summary>
        /// Counts the user-visible characters in the text. It removes line feeds first, then walks
        /// the string with a text-element enumerator so that a base letter plus combining marks
        /// counts once. For example, "ab\ncd" becomes "abcd" and counts 4. Null or empty input
        /// returns 0.
        /// </summary>
        static internal int GetCharPlaces(string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;
            // Only "\n" is removed here, so a carriage return in "\r\n" text is still counted as
            // an element.
            text = text.Replace("\n", "");
            // Each step of the enumerator is one text element (grapheme cluster), not one UTF-16
            // char, so surrogate pairs and combined sequences are counted once each.
            var enumerator = StringInfo.GetTextElementEnumerator(text);
            int counter = 0;
            while (enumerator.MoveNext())
                counter++;
            return counter;
        }

        /// <summary>
        /// Returns the number of gaps between characters, which is how many times character spacing
        /// is applied. Three characters give 2; empty, null or single-character text gives 0.
        /// </summary>
        static internal int GetCharSpaceCount(string text)
        {
            int length = GetCharPlaces(text);
            // The guard keeps the result from going negative when GetCharPlaces returns 0.
            if (length > 0)
                length--;
            return length;
        }

        /// <summary>
        /// Bit set stored as a uint at the start of this control's QuickSave block. Each bit says
        /// whether the matching optional value follows in the stream. QuickLoad reads the same bits
        /// and falls back to defaults for any value whose bit is clear.
        /// </summary>
        [Flags]
        private enum QuickSaveFlags : uint
        {
            /// <summary>
            /// Bits 0x0001 to 0x0010 cover text, style, null counting and class name. Bit 0x0008 is
            /// not assigned in this enum.
            /// </summary>
            TEXT = 0x0001,
            STYLE = 0x0002,
            COUNTNULLVALS = 0x0004,
            CLASSNAME = 0x0010,

            /// <summary>
            /// The MULTILINE bit is set when MultiLine is false (its non-default state), and the
            /// stored bool then follows.
            /// </summary>
            DISTINCTFIELD = 0x0020,
            HYPERLINK = 0x0040,
            MULTILINE = 0x0080,
            OUTPUTFORMAT = 0x0100,
            SUMMARYFUNC = 0x0200,
            SUMMARYGROUP = 0x0400,
            SUMMARYRUNNING = 0x0800,
            SUMMARYTYPE = 0x1000,
            VALUE = 0x2000,
            CHARACTERSPACING = 0x4000,
            LINESPACING = 0x8000,
            PADDING = 0x10000,
            CURRENCYCULTURE = 0x20000,
            MINCONDENSERATE = 0x40000,
            SCALEX = 0x80000,
            RTL = 0x100000,
        }

        #region Constanats

        /// <summary>
        /// Defaults that the serializers compare against so they only write non-default values.
        /// MinCondenseRateDefault (100) also acts as the "no condensing" marker in the layout and
        /// render paths.
        /// </summary>
        private const bool MultiLineDefault = true;
        private const bool RightToLeftDefault = false;
        private const bool CanGrowDefault = true;
        private const bool CanShrinkDefault = false;
        private const bool ShrinkToFitDefault = false;
        /// <summary>
        /// 100 means no horizontal condensing. Vertical text and shrink-to-fit are honored only
        /// while MinCondenseRate equals this value.
        /// </summary>
        private const int MinCondenseRateDefault = 100;
        private const string DefaultClassName = "Normal";

        #endregion Constanats

        #region Fields

        /// <summary>
        /// The class name the control asks for, kept apart from the style proxy. ClassName returns
        /// it while the proxy is tied to the global style sheet, and SetStyleSheet/EndInit reapply
        /// it.
        /// </summary>
        private string _className = DefaultClassName;
        /// <summary>
        /// True between BeginInit and EndInit. While set, CharacterSpacing values are held in
        /// _initCharacterSpacing instead of being checked against the control width.
        /// </summary>
        private bool _initializing = false;
        /// <summary>
        /// Style proxy that backs the colors, font, alignment, wrapping, vertical text, kinsoku and
        /// shrink-to-fit properties, plus the CSS style text.
        /// </summary>
        private readonly MivoVia.StyleSheetRuleProxy _style;
        private float _characterSpacing;
        private float _lineSpacing;

        private PaddingEx _padding = PaddingEx.Empty;
        private string _outputFormat;

        private bool _isRightToLeft;

        private bool _canShrink;
        /// <summary>
        /// Set by FlexSize when the height was reduced to fit the text. Render and
        /// ResetTextRenderHint read it to skip the shrink-to-fit font path for that layout.
        /// </summary>
        private bool _canShrinkApplied;
        private int _minCondenseRate = MinCondenseRateDefault;

        private bool _doCountNullValues;
        private SummaryType _summaryType;
        private SummaryFunc _summaryFunc;
        private SummaryRunning _summaryRunning;
        private string _summaryGroupName;
        private string _distinctFieldName;
        /// <summary>
        /// -1 marks "not set during initialization". EndInit passes it to CharacterSpacing, whose
        /// range check rejects negative values, so the current spacing stays unchanged.
        /// </summary>
        private float _initCharacterSpacing = -1f;
        /// <summary>
        /// Cloned once, from the culture of the thread that first touches this type, and shared by
        /// all instances as the starting value of both culture fields.
        /// </summary>
        private static readonly CultureInfo DEFAULT_CULTURE = (CultureInfo)CultureInfo.CurrentCulture.Clone();

        private string _calendar;
        private string _text;
        private object _value;
        /// <summary>
        /// Cached horizontal scale factor for the text. A value of 0 means "not computed": FlexSize
        /// fills it, Render computes it on demand, and layout-affecting setters reset it to 0.
        /// </summary>
        private float _scaleX;
        private bool _isMultiLine = true;
        private bool _canGrow = true;
        /// <summary>
        /// Starts as the shared default culture but can become null through the Culture property,
        /// ReadXml or QuickLoad. GetCurrentCulture then falls back to the report's or the thread's
        /// culture.
        /// </summary>
        private CultureInfo _cultureInfo = DEFAULT_CULTURE;
        private CultureInfo _currencyCulture = DEFAULT_CULTURE;

        #endregion Fields

        /// <summary>
        /// Binds the style proxy to the global style sheet before any property is set, so
        /// style-backed properties such as Font and ForeColor resolve against it from the start.
        /// </summary>
        public TextBox()
        {
            this._style = new MivoVia.StyleSheetRuleProxy();
            _style.SetStyleSheet(SectionReport.GlobalStyleSheet);
            // Default size 1.0 by 0.2, matching the DefaultSize attribute on the class.
            m_size = new SizeF(1.0f, 0.2f);
        }

        #region Public Properties

        /// <summary>
        /// The space in between characters, in points. Use the CharacterSpacing property to set the spacing between individual
        /// characters in the text. Setting this property with a value less than 0 or greater than the width of the control
        /// has no effect.
        /// </summary>
        [DefaultValue(0f)]
        [Category("Appearance")]
        [DescriptionRes("Desc_TextBox_CharacterSpacing")]
        public float CharacterSpacing
        {
            get
            {
                return _characterSpacing;
            }
            // Values are in points. Outside initialization, a value below 0 or above the control
            // width in points is ignored without an error.
            set
            {
                // During BeginInit/EndInit the bounds may not be final yet, so the value is stored
                // and checked later in EndInit.
                if (_initializing)
                {
                    _initCharacterSpacing = value;
                }
                else
                {
                    // Multiplying by 72 converts the width to points, at 72 points per inch. For a
                    // 1.5-wide control the limit is 108 points.
                    float max_spacing = Bounds.Width * 72f;
                    if (value >= 0 && value <= max_spacing)
                        _characterSpacing = value;
                }
                // Spacing changes the measured text width, so the cached scale is cleared whether
                // or not the value was accepted.
                _scaleX = 0f;
            }
        }

        /// <summary>
        /// The minimum percentage to which the TextBox control can be condensed in the "Shrink to Fit" mode.
        /// </summary>
        [DefaultValue(MinCondenseRateDefault)]
        [Category("Behavior")]
        [DescriptionRes("Desc_MinCondenseRate")]
        public int MinCondenseRate
        {
            get
            {
                return _minCondenseRate;
            }
            // Accepts 10 through 100 inclusive and throws for anything else. For example, 5 or 120
            // throws and 50 is stored.
            set
            {
                if (value < 10 || value > MinCondenseRateDefault)
                {
                    throw new Exception(Resources.MinCondenseRate_ValidationError);
                }
                _minCondenseRate = value;
            }
        }

        /// <summary>
        /// The space in between lines, in points. Use the LineSpacing to set the spacing between individual
        /// lines in the text. Setting this property with a value less than 0 or greater than the height of the control
        /// has no effect.
        /// </summary>
        [DefaultValue(0f)]
        [Category("Appearance")]
        [DescriptionRes("Desc_Label_LineSpacing")]
        public float LineSpacing
        {
            get
            { return _lineSpacing; }
            // Same range rule as CharacterSpacing, but checked against the control height in
            // points. There is no deferral during initialization, so the bounds must already be
            // set.
            set
            {
                // Example: a height of 0.25 allows line spacing from 0 to 18 points.
                float max_spacing = Bounds.Height * 72f;
                if (value >= 0 && value <= max_spacing)
                    _lineSpacing = value;
                _scaleX = 0;
            }
        }

        /// <summary>
        /// Gets or sets the padding around the text in `TextBox`.
        /// </summary>
        [Category("Layout")]
        [DescriptionRes("Desc_TextBox_Padding")]
        [TypeConverter(typeof(PaddingEx.PaddingExConverter))]
        [DefaultValue(typeof(PaddingEx), "0, 0, 0, 0")]
        public PaddingEx Padding
        {
            get
            {
                return _padding;
            }
            // Negative sides are clamped to zero before they are stored. Assigning a value equal
            // to the current one does nothing.
            set
            {
                if (_padding != value)
                    _padding = LayoutUtils.ClampNegativePaddingToZero(value);
            }
        }

        /// <summary>
        /// Text displayed by the text box control.
        /// </summary>
        [DefaultValue("")]
        [DescriptionRes("Desc_TextBox_Text")]
        [Category("Data")]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
            typeof(UITypeEditor))]
        [Localizable(true)]
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // The cached scale is cleared only when the text actually changes, so reassigning
                // the same string keeps the FlexSize result.
                if (_text != value)
                {
                    _scaleX = 0;
                }
                _text = value;
            }
        }

        /// <summary>
        /// Hyperlink for report viewer.
        /// </summary>
        [DefaultValue("")]
        [DescriptionRes("Desc_TextBox_HyperLink")]
        [Category("Data")]
        [Localizable(true)]
        public string HyperLink
        {
            get
            {
                return _hyperLink;
            }
            set
            {
                _hyperLink = value;
            }
        }

        private string _hyperLink = "";

        /// <summary>
        /// Specifies whether null values should be counted.
        /// </summary>
        [DefaultValue(false)]
        [DescriptionRes("Desc_TextBox_CountNullValues")]
        [Category("Data")]
        public bool CountNullValues
        {
            get
            {
                return _doCountNullValues;
            }
            set
            {
                _doCountNullValues = value;
            }
        }

        /// <summary>
        /// Format mask to merge with data field values.
        /// </summary>
        [DefaultValue(null)]
        [DescriptionRes("Desc_TextBox_OutputFormat")]
        [Category("Appearance")]
        [Editor("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.OutputFormatTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
            typeof(UITypeEditor))]
        [Localizable(true)]
        public string OutputFormat
        {
            get
            {
                return _outputFormat;
            }
            set
            {
                _outputFormat = value;
            }
        }

        /// <summary>
        /// Specifies whether multiple lines of text support is enabled.
        /// </summary>
        [DefaultValue(true)]
        [DescriptionRes("Desc_TextBox_MultiLine")]
        [Category("Behavior")]
        public bool MultiLine
        {
            get
            {
                return _isMultiLine;
            }
            set
            {
                _isMultiLine = value;
                _scaleX = 0;
            }
        }

        /// <summary>
        /// Specifies whether Right To Left is enabled.
        /// </summary>
        [DefaultValue(false)]
        [DescriptionRes("Desc_Label_RightToLeft")]
        [Category("Behavior")]
        public bool RightToLeft
        {
            get
            {
                return _isRightToLeft;
            }
            set
            {
                _isRightToLeft = value;
            }
        }

        /// <summary>
        /// Specifies whether control can grow to fit the text.
        /// </summary>
        [DefaultValue(true)]
        [DescriptionRes("Desc_TextBox_CanGrow")]
        [Category("Behavior")]
        public bool CanGrow
        {
            get
            {
                return _canGrow;
            }
            set
            {
                _canGrow = value;
            }
        }

        /// <summary>
        /// Specifies whether control can shrink to fit the text.
        /// </summary>
        [DefaultValue(false)]
        [DescriptionRes("Desc_TextBox_CanShrink")]
        [Category("Behavior")]
        public bool CanShrink
        {
            get
            {
                return _canShrink;
            }
            set
            {
                _canShrink = value;
            }
        }

        /// <summary>
        /// Specifies whether the font of the text is reduced to fit within the control boundaries.
        /// </summary>
        [DefaultValue(ShrinkToFitDefault)]
        [DescriptionRes("Desc_TextBox_ShrinkToFit")]
        [Category("Behavior")]
        public bool ShrinkToFit
        {
            // Maps the style proxy's tri-state enum to a bool: only the True state reads as true.
            // Setting false stores False rather than clearing the value.
            get
            {
                return _style.ShrinkToFit == MivoVia.ddShrinkToFitTypes.True;
            }
            set
            {
                _style.ShrinkToFit = value ? MivoVia.ddShrinkToFitTypes.True : MivoVia.ddShrinkToFitTypes.False;
            }
        }

        /// <summary>
        /// Defines the summary type for the field control.
        /// </summary>
        /// <remarks>The default value is None meaning that no summary is calculated. To define an aggregate
        /// function that will compute the summary, use the SummaryFunc property.</remarks>
        [DefaultValue(SummaryType.None)]
        [DescriptionRes("Desc_TextBox_SummaryType")]
        [LocalizedCategory("Category_Summary")]
        public SummaryType SummaryType
        {
            get
            {
                return _summaryType;
            }
            set
            {
                _summaryType = value;
            }
        }

        /// <summary>
        /// Specifies the aggregate function used in the calculation of a summary.
        /// </summary>
        /// <remarks>The default value is Sum, which calculates a running sum. Set the SummaryType to one of
        /// the semi-additive types only: PageGrandTotal, ReportGrandTotal, PageSubtotal, or GroupSubtotal.</remarks>
        [DefaultValue(SummaryFunc.Sum)]
        [DescriptionRes("Desc_TextBox_SummaryFunc")]
        [LocalizedCategory("Category_Summary")]
        public SummaryFunc SummaryFunc
        {
            get
            {
                return _summaryFunc;
            }
            set
            {
                _summaryFunc = value;
            }
        }

        /// <summary>
        /// Identifies the type of summary in a running sum calculation.
        /// </summary>
        [DefaultValue(SummaryRunning.None)]
        [DescriptionRes("Desc_TextBox_SummaryRunning")]
        [LocalizedCategory("Category_Summary")]
        public SummaryRunning SummaryRunning
        {
            get
            {
                return _summaryRunning;
            }
            set
            {
                _summaryRunning = value;
            }
        }

        /// <summary>
        /// Specifies the name of a group to calculate a GroupSubtotal value. 
        /// </summary>
        [DefaultValue(null)]
        [DescriptionRes("Desc_TextBox_SummaryGroup")]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.SummaryGroupConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [LocalizedCategory("Category_Summary")]
        [Localizable(true)]
        public string SummaryGroup
        {
            get
            {
                return _summaryGroupName;
            }
            set
            {
                _summaryGroupName = value;
            }
        }
        /// <summary>
        /// Specifies the name of the field to use as the Distinct value for a DistinctCount summary. 
        /// </summary>
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportFieldNameConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [DefaultValue(null)]
        [DescriptionRes("Desc_TextBox_DistinctField")]
        [LocalizedCategory("Category_Summary")]
        [Localizable(true)]
        public string DistinctField
        {
            get
            {
                return _distinctFieldName;
            }
            set
            {
                _distinctFieldName = value;
            }
        }

        /// <summary>
        /// Gets or sets the style string for the text box.
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Appearance")]
        [DescriptionRes("Desc_TextBox_Style")]
        [Localizable(true)]
        [DefaultValue("")]
        public string Style
        {
            get { return _style.CSSText; }
            set
            {
                if (_style.CSSText != value)
                    _style.CSSText = value;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color for the text in the text box. 
        /// </summary>
        [Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
            typeof(UITypeEditor))]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [Category("Appearance")]
        [DescriptionRes("Desc_TextBox_ForeColor")]
        [DefaultValue(typeof(Color), "Black")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color ForeColor
        {
            get
            {
                return _style.ForeColor;
            }
            set
            {
                _style.ForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the background color for the text box.
        /// </summary>
        [Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
            typeof(UITypeEditor))]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [Category("Appearance")]
        [DescriptionRes("Desc_TextBox_BackColor")]
        [DefaultValue(typeof(Color), "Transparent")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BackColor
        {
            get
            {
                return _style.BackColor;
            }
            set
            {
                _style.BackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the font type.
        /// </summary>
        [Category("Appearance")]
        [DescriptionRes("Desc_TextBox_Font")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Font Font
        {
            get
            {
                return _style.Font;
            }
            set
            {
                _style.Font = value;
                _scaleX = 0;
            }
        }

        /// <summary>
        /// Gets or sets the vertical font type.
        /// </summary>
        [Category("Appearance")]
        [DescriptionRes("Desc_TextBox_VerticalText")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public bool VerticalText
        {
            get
            {
                return _style.DdVerticalFont == MivoVia.ddVerticalFontStyles.True;
            }
            set
            {
                _style.DdVerticalFont = value ? MivoVia.ddVerticalFontStyles.True : MivoVia.ddVerticalFontStyles.False;
            }
        }


        /// <summary>
        /// Kept for compatibility. It maps true to WordWrap and false to NoWrap, so a CharWrap
        /// setting reads back as false.
        /// </summary>
        [Obsolete("Do not use this property, use WrapMode instead")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool WordWrap
        {
            get
            {
                return WrapMode == WrapMode.WordWrap;
            }
            set
            {
                WrapMode = value ? GrapeCity.QuaveRen.Document.Section.WrapMode.WordWrap : GrapeCity.QuaveRen.Document.Section.WrapMode.NoWrap;
            }
        }

        /// <summary>
        /// Sets how a text control breaks a line which cannot be reduced to fit the width of the specified area.
        /// </summary>
        [DefaultValue(WrapMode.WordWrap)]
        [DescriptionRes("Desc_TextBox_WrapMode")]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WrapMode WrapMode
        {
            // Translates the style proxy's wrap and white-space settings into WrapMode. With no
            // style it reports WordWrap.
            get
            {
                if (_style != null)
                {
                    switch (_style.WrapMode)
                    {
                        case MivoVia.ddWrapModeTypes.NoWrap:
                            return WrapMode.NoWrap;
                        case MivoVia.ddWrapModeTypes.CharWrap:
                            return WrapMode.CharWrap;
                        case MivoVia.ddWrapModeTypes.Inherit:
                            // An Inherit wrap mode falls back to the white-space setting: NoWrap
                            // white-space reads as NoWrap, anything else as WordWrap.
                            return (_style.WhiteSpace != MivoVia.ddWhiteSpaceTypes.NoWrap) ? GrapeCity.QuaveRen.Document.Section.WrapMode.WordWrap : GrapeCity.QuaveRen.Document.Section.WrapMode.NoWrap;
                        // Any other style value, including explicit word wrapping, reads as
                        // WordWrap.
                        default:
                            return WrapMode.WordWrap;
                    }
                }
                return WrapMode.WordWrap;
            }
            // Writes both style settings so the getter round-trips. WordWrap is stored as
            // Inherit/Inherit, which the getter reads back as WordWrap because white-space is not
            // NoWrap.
            set
            {
                if (_style != null)
                {
                    switch (value)
                    {
                        case GrapeCity.QuaveRen.Document.Section.WrapMode.NoWrap:
                            // NoWrap is set in both places, so the value reads back correctly
                            // whichever setting the getter checks.
                            _style.WhiteSpace = MivoVia.ddWhiteSpaceTypes.NoWrap;
                            _style.WrapMode = MivoVia.ddWrapModeTypes.NoWrap;
                            break;
                        case GrapeCity.QuaveRen.Document.Section.WrapMode.CharWrap:
                            _style.WhiteSpace = MivoVia.ddWhiteSpaceTypes.Inherit;
                            _style.WrapMode = MivoVia.ddWrapModeTypes.CharWrap;
                            break;
                        case GrapeCity.QuaveRen.Document.Section.WrapMode.WordWrap:
                            _style.WhiteSpace = MivoVia.ddWhiteSpaceTypes.Inherit;
                            _style.WrapMode = MivoVia.ddWrapModeTypes.Inherit;
                            break;
                        default:
                            _style.WhiteSpace = MivoVia.ddWhiteSpaceTypes.Inherit;
                            _style.WrapMode = MivoVia.ddWrapModeTypes.Inherit;
                            break;
                    }
                }
                // Wrapping changes line breaks and measured width, so the cached scale is cleared.
                _scaleX = 0;
            }
        }

        /// <summary>
        /// Specifies the vertical placement of data displayed by the text box control.
        /// </summary>
        [DefaultValue(VerticalTextAlignment.Top)]
        [DescriptionRes("Desc_TextBox_VerticalAlignment")]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VerticalTextAlignment VerticalAlignment
        {
            get
            {
                return VAlignCSSToCanvas(_style.VerticalAlign);
            }
            set
            {
                _style.VerticalAlign = VAlignCanvasToCSS(value);
            }
        }

        /// <summary>
        /// Specifies the horizontal alignment of text inside the text box control.
        /// </summary>
        [DefaultValue(TextAlignment.Left)]
        [DescriptionRes("Desc_TextBox_Alignment")]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TextAlignment Alignment
        {
            get
            {
                return AlignCSSToCanvas(_style.TextAlign);
            }
            set
            {
                _style.TextAlign = AlignCanvasToCSS(value);
            }
        }

        /// <summary>
        /// Specifies alignment and justification of text inside the text box control.
        /// </summary>
        [DefaultValue(TextJustify.Auto)]
        [DescriptionRes("Desc_TextBox_Justify")]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TextJustify TextJustify
        {
            get
            {
                return JustifyCSSToCanvas(_style.TextJustify);
            }
            set
            {
                _style.TextJustify = JustifyCanvasToCSS(value);
            }
        }

        #endregion Public Properties
        #region IControlInternal

        /// <summary>
        /// Tells the layout engine that this control takes part in FlexSize resizing.
        /// </summary>
        bool IControlInternal.SupportsFlexSize()
        {
            return true;
        }

        /// <summary>
        /// Exposes whether the last FlexSize call shrank the control to fit.
        /// </summary>
        internal bool CanShrinkApplied { get { return _canShrinkApplied; } }

        /// <summary>
        /// Adjusts size.Height to fit the text and returns true when it changed. It measures the
        /// text at the given width (minus padding and the horizontal xMultiplier margins) after
        /// applying the condense scale, adds the margins back, and then decides whether growing or
        /// shrinking applies. It also caches the scale in _scaleX for Render and records whether
        /// shrinking happened.
        /// </summary>
        bool IControlInternal.FlexSize(ref SizeF size)
        {
            // With shrink-to-fit and no condensing, the font is reduced at render time to fit the
            // fixed box, so the height is not changed here.
            if (ShrinkToFit && MinCondenseRate == MinCondenseRateDefault)
            {
                return false;
            }
            // Neither growing nor shrinking is allowed, so the size stays as it is.
            if (!_canGrow && !_canShrink)
            {
                return false;
            }

            var new_size = SizeF.Empty;
            var text_string = Text;
            // Empty text measures as 0 by 0. With CanShrink this collapses the height to 0, while
            // CanGrow alone leaves it unchanged.
            if (string.IsNullOrEmpty(text_string))
            {
                new_size = new SizeF(0, 0);
            }
            else
            {
                // Spacing values are converted from points to inches (divided by 72) to match the
                // layout units. Padding is not set on these parameters because it is subtracted
                // from the width below.
                var tlp = new TextLayoutParams
                {
                    HorizontalAlignment = Alignment,
                    TextJustify = TextJustify,
                    MultiLine = MultiLine,
                    WrapMode = WrapMode,
                    EnableKinsoku = Kinsoku,
                    IsRtl = RightToLeft,
                    VerticalAlignment = VerticalAlignment,
                    CharacterSpacing = CharacterSpacing / 72,
                    LineSpacing = LineSpacing / 72
                };
                // Vertical text is used only when no condensing is configured, matching the same
                // check in Render and CalcCut.
                if (MinCondenseRate == MinCondenseRateDefault)
                    tlp.IsVertical = VerticalText;

                var text = NormalizeLineFeeds(_text);
                // Example: width 2.0, horizontal padding 14.4 points and xMultiplier 7.2 give 2.0
                // - 0.2 - 0.2 = 1.6 available for text.
                var text_width = size.Width - Padding.Horizontal / 72f - xMultiplier / 72f * 2;
                // The scale factor is computed against the available width with MinCondenseRate as
                // the limit.
                var scaleX = TextControlHelper.CalcScaleX(TextLayout, text, Font, text_width, tlp, MinCondenseRate);
                // Laying out at width / scale gives the text more room when the scale is below 1.
                // For example, 1.6 / 0.8 = 2.0, so lines wrap later and the text is drawn
                // narrower.
                new_size = TextLayout.Layout(text, Font, text_width / scaleX, tlp).Size;
                // The padding and both xMultiplier/yMultiplier margins (converted from points) are
                // added back, so the size covers the whole control.
                new_size.Width += (2 * xMultiplier + Padding.Horizontal) / 72f;
                new_size.Height += (2 * yMultiplier + Padding.Vertical) / 72f;
                // Caches the scale so Render can reuse it instead of measuring again.
                if (!string.IsNullOrEmpty(Text))
                    _scaleX = scaleX;
            }
            // Shrinking applies only when the text fits within the current height. An equal height
            // counts as applied and makes FlexSize return true.
            _canShrinkApplied = new_size.Height <= m_size.Height && _canShrink;
            // Example with a current height of 0.2: a measured 0.5 with CanGrow sets the height to
            // 0.5; a measured 0.1 with CanShrink sets it to 0.1; a measured 0.5 with only
            // CanShrink returns false.
            var result = (new_size.Height > m_size.Height && _canGrow) || _canShrinkApplied;
            if (result)
            {
                size.Height = new_size.Height;
            }
            return result;
        }

        /// <summary>
        /// Specifies the name of the class for dynamic CSS.
        /// </summary>
        [DefaultValue("Normal")]
        [DescriptionRes("Desc_TextBox_ClassName")]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportClassNameConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [Category("Appearance")]
        [Localizable(true)]
        public string ClassName
        {
            // While the style proxy is tied to the global sheet, the locally stored name is
            // returned. After another sheet has been attached, the proxy's own class name is
            // returned.
            get
            {
                if (ReferenceEquals(_style.ParentStyleSheet, SectionReport.GlobalStyleSheet))
                {
                    return _className;
                }
                else
                {
                    return _style.ClassName;
                }
            }
            // Returns early when the name is unchanged. Otherwise it stores the name, with null
            // replaced by "Normal", and passes the raw value (null included) to the style proxy.
            set
            {
                if (ClassName == value)
                    return;
                _className = value ?? DefaultClassName;
                _style.ClassName = value;
            }
        }

        /// <summary>
        /// Forces the style proxy to resolve the class again. It sets an empty name and then
        /// restores the original, which gets past the setter's equality check. If the current name
        /// is already empty, both assignments return early.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void RefreshStyles()
        {
            var name = ClassName;
            ClassName = string.Empty;
            ClassName = name;
        }
        #endregion

        #region Value
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        /// <summary>
        /// Gets or sets Default value and base for Text property
        /// </summary>
        [DescriptionRes("Desc_TextBox_Value")]
        [Category("Data")]
        public object Value
        {
            get { return _value; }
            // Stores the bound value and rebuilds Text from it. With no output format the value's
            // ToString() is used. Otherwise the value is formatted through DDFormat using
            // GetCurrentCulture, and numeric strings are parsed to double first. Assigning Text
            // clears the cached scale whenever the text changes.
            set
            {
                _value = value;

                // A null value clears Text when there is no format. With a format, DDFormat is
                // called with null so the format decides what to show for a missing value.
                if (_value == null)
                {
                    if (string.IsNullOrEmpty(_outputFormat))
                    {
                        Text = null;
                    }
                    else
                    {
                        _value = value as DBNull;

                        Text = DDFormat.Format(_value, _outputFormat, GetCurrentCulture());
                    }

                    return;
                }

                // With no format, any non-null value, including DBNull, is shown using its own
                // ToString().
                if (string.IsNullOrEmpty(_outputFormat))
                {
                    Text = value.ToString();
                    return;
                }
                // Strings that parse as a floating-point number in the current culture are
                // formatted as numbers. For example, "1234.5" under a culture with "." as decimal
                // separator is passed to DDFormat as the double 1234.5, while "abc" is shown
                // unchanged.
                if (_value is string)
                {
                    string str = _value as string;
                    try
                    {
                        double f;
                        // NumberStyles.Float allows leading/trailing whitespace, a leading sign, a
                        // decimal point and an exponent, but not thousands separators, so
                        // "1,234.5" does not parse and is shown as-is.
                        if (double.TryParse(str, NumberStyles.Float, GetCurrentCulture(), out f))
                        {
                            Text = DDFormat.Format(f, _outputFormat, GetCurrentCulture());
                        }
                        else
                        {
                            Text = str;
                        }
                    }
                    catch (Exception)
                    {
                        Text = str;
                    }
                }
                else if (_value is DateTime)
                {
                    // DateTime values go straight to DDFormat with the current culture, so the
                    // culture and any calendar set via Calendar affect the result.
                    Text = DDFormat.Format(_value, _outputFormat, GetCurrentCulture());
                }
                else if (value is DBNull)
                {
                    // Reached only with a non-empty format (the empty-format case returned above),
                    // so DBNull is formatted through DDFormat.
                    if (string.IsNullOrEmpty(_outputFormat))
                    {
                        Text = null;
                    }
                    else
                    {
                        _value = value;

                        Text = DDFormat.Format(_value, _outputFormat, GetCurrentCulture());
                    }
                }
                else
                {
                    // Every other value type (numbers, bools, custom objects) is formatted
                    // directly.
                    Text = DDFormat.Format(_value, _outputFormat, GetCurrentCulture());
                }
            }
        }

        /// <summary>
        /// Called when a default bound value is supplied. It goes through the Value setter, so Text
        /// is formatted as well.
        /// </summary>
        void IControlInternal.SetDefaultBoundValue(object val)
        {
            Value = val;
        }
        #endregion
        #region IControlInternal
        /// <summary>
        /// Decides whether a value can be written by WriteVariantValue. It returns true only for
        /// DBNull, Boolean, the integer types, Char, floating-point types, Decimal, DateTime and
        /// String. Null, enums of other type codes aside, and Object-coded values (arrays, custom
        /// classes) return false, and QuickSave then omits the value.
        /// </summary>
        private static bool IsTypeCodeSupported(object Value, out TypeCode typeCode)
        {
            typeCode = TypeCode.Empty;
            if (Value == null)
                return false;

            // Type.GetTypeCode maps an enum to its underlying integer code, so an enum value is
            // accepted and later saved and reloaded as that integer.
            typeCode = Type.GetTypeCode(Value.GetType());

            switch (typeCode)
            {
                case TypeCode.DBNull:
                case TypeCode.Boolean:
                case TypeCode.Byte:
                case TypeCode.Char:
                case TypeCode.DateTime:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.SByte:
                case TypeCode.Single:
                case TypeCode.String:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Writes a type code as a short, followed by the payload in BinaryWriter's native format.
        /// ReadVariantValue must read the same layout in the same order. DBNull writes only the
        /// code.
        /// </summary>
        private static void WriteVariantValue(BinaryWriter writer, object val, TypeCode typeCode)
        {
            //Write the type code first
            writer.Write((short)typeCode);
            switch (typeCode)
            {
                case TypeCode.Boolean:
                    writer.Write((bool)val);
                    break;
                case TypeCode.Byte:
                    writer.Write((byte)val);
                    break;
                case TypeCode.Char:
                    writer.Write((char)val);
                    break;
                // A DateTime is written as seven Int32 parts, from year down to millisecond. Ticks
                // below a millisecond and the DateTimeKind are not written, so they are lost on
                // reload.
                case TypeCode.DateTime:
                    var dt = (DateTime)val;
                    writer.Write(dt.Year);
                    writer.Write(dt.Month);
                    writer.Write(dt.Day);
                    writer.Write(dt.Hour);
                    writer.Write(dt.Minute);
                    writer.Write(dt.Second);
                    writer.Write(dt.Millisecond);
                    break;
                case TypeCode.Decimal:
                    writer.Write((decimal)val);
                    break;
                case TypeCode.Double:
                    writer.Write((double)val);
                    break;
                case TypeCode.Int16:
                    writer.Write((short)val);
                    break;
                case TypeCode.Int32:
                    writer.Write((int)val);
                    break;
                case TypeCode.Int64:
                    writer.Write((long)val);
                    break;
                case TypeCode.SByte:
                    writer.Write((sbyte)val);
                    break;
                case TypeCode.Single:
                    writer.Write((float)val);
                    break;
                case TypeCode.String:
                    writer.Write((string)val);
                    break;
                case TypeCode.UInt16:
                    writer.Write((ushort)val);
                    break;
                case TypeCode.UInt32:
                    writer.Write((uint)val);
                    break;
                case TypeCode.UInt64:
                    writer.Write((ulong)val);
                    break;
            }
        }

        /// <summary>
        /// Reads one value written by WriteVariantValue, using the leading short type code to
        /// choose how many bytes to consume.
        /// </summary>
        private static object ReadVariantValue(BinaryReader reader)
        {
            TypeCode typeCode = (TypeCode)reader.ReadInt16();
            switch (typeCode)
            {
                case TypeCode.Boolean:
                    return reader.ReadBoolean();
                case TypeCode.Byte:
                    return reader.ReadByte();
                case TypeCode.Char:
                    return reader.ReadChar();
                // Rebuilds the date from the seven Int32 parts in the same order they were
                // written. The result has an unspecified DateTimeKind.
                case TypeCode.DateTime:
                    int year = reader.ReadInt32();
                    int month = reader.ReadInt32();
                    int day = reader.ReadInt32();
                    int hour = reader.ReadInt32();
                    int minute = reader.ReadInt32();
                    int second = reader.ReadInt32();
                    int milliseconds = reader.ReadInt32();

                    return new DateTime(year, month, day, hour, minute, second, milliseconds);
                // DBNull has no payload, so only the code was consumed.
                case TypeCode.DBNull:
                    return DBNull.Value;
                case TypeCode.Decimal:
                    return reader.ReadDecimal();
                case TypeCode.Double:
                    return reader.ReadDouble();
                case TypeCode.Int16:
                    return reader.ReadInt16();
                case TypeCode.Int32:
                    return reader.ReadInt32();
                case TypeCode.Int64:
                    return reader.ReadInt64();
                case TypeCode.SByte:
                    return reader.ReadSByte();
                case TypeCode.Single:
                    return reader.ReadSingle();
                case TypeCode.String:
                    return reader.ReadString();
                case TypeCode.UInt16:
                    return reader.ReadUInt16();
                case TypeCode.UInt32:
                    return reader.ReadUInt32();
                case TypeCode.UInt64:
                    return reader.ReadUInt64();
            }

            // An unrecognized code asserts in debug builds and yields null. The payload bytes, if
            // any, are left unread.
            Debug.Assert(false, "How did we get here? Unknown type: " + typeCode.ToString());

            return null;
        }

        /// <summary>
        /// Writes this control's state after the base data: a uint of QuickSaveFlags, then each
        /// flagged value in a fixed order, then the culture LCID. QuickLoad reads exactly this
        /// sequence, so adding, removing or reordering a field must change both methods together.
        /// </summary>
        protected override void QuickSave(BinaryWriter binWriter)
        {
            // The base class data comes first, and QuickLoad reads it first in the same way.
            base.QuickSave(binWriter);

            // Flags are collected first because the reader needs the full bit set before any
            // optional payload.
            QuickSaveFlags flags = 0;

            if (_doCountNullValues)
                flags |= QuickSaveFlags.COUNTNULLVALS;
            if (!String.IsNullOrEmpty(_text))
                flags |= QuickSaveFlags.TEXT;
            TypeCode val_type = TypeCode.Empty;
            if (_value != null && IsTypeCodeSupported(_value, out val_type))
                flags |= QuickSaveFlags.VALUE;

            string style = _style.CSSText;
            if (style.Length > 0)
                flags |= QuickSaveFlags.STYLE;

            string cname = ClassName;
            if (cname != null && cname != DefaultClassName && cname.Length > 0)
                flags |= QuickSaveFlags.CLASSNAME;

            if (!string.IsNullOrEmpty(_distinctFieldName))
                flags |= QuickSaveFlags.DISTINCTFIELD;
            if (!String.IsNullOrEmpty(_hyperLink))
                flags |= QuickSaveFlags.HYPERLINK;
            // Because MultiLine defaults to true, the bit marks the false case.
            if (!_isMultiLine)
                flags |= QuickSaveFlags.MULTILINE;
            if (!String.IsNullOrEmpty(_outputFormat))
                flags |= QuickSaveFlags.OUTPUTFORMAT;
            if (_summaryFunc != SummaryFunc.Sum)
                flags |= QuickSaveFlags.SUMMARYFUNC;
            if (!String.IsNullOrEmpty(_summaryGroupName))
                flags |= QuickSaveFlags.SUMMARYGROUP;
            if (_summaryRunning != SummaryRunning.None)
                flags |= QuickSaveFlags.SUMMARYRUNNING;
            if (_summaryType != SummaryType.None)
                flags |= QuickSaveFlags.SUMMARYTYPE;

            // Spacing values are compared to exactly 0. Any non-zero value, however small, sets
            // its bit.
            if (_characterSpacing != 0)
                flags |= QuickSaveFlags.CHARACTERSPACING;

            if (MinCondenseRate != MinCondenseRateDefault)
                flags |= QuickSaveFlags.MINCONDENSERATE;

            if (_lineSpacing != 0)
                flags |= QuickSaveFlags.LINESPACING;

            if (_padding != PaddingEx.Empty)
                flags |= QuickSaveFlags.PADDING;

            if (_isRightToLeft)
                flags |= QuickSaveFlags.RTL;

            // The currency culture starts as the shared default, so this bit is normally set, and
            // the culture is written as an LCID.
            if (_currencyCulture != null)
                flags |= QuickSaveFlags.CURRENCYCULTURE;

            // A cached scale from an earlier FlexSize or Render is kept, so reloaded controls can
            // draw without measuring again.
            if (_scaleX != 0)
                flags |= QuickSaveFlags.SCALEX;

            // Flags go out as a uint, the same width QuickLoad reads with ReadUInt32.
            binWriter.Write((uint)flags);

            // Optional values follow in the order text, style, class name, distinct field,
            // hyperlink, multiline, output format, RTL, summary block, value, character spacing,
            // condense rate, line spacing, padding, currency culture, scale.
            if ((flags & QuickSaveFlags.TEXT) != 0)
                binWriter.Write(_text);
            if ((flags & QuickSaveFlags.STYLE) != 0)
                binWriter.Write(style);
            if ((flags & QuickSaveFlags.CLASSNAME) != 0)
                binWriter.Write(cname);

            if ((flags & QuickSaveFlags.DISTINCTFIELD) != 0)
                binWriter.Write(_distinctFieldName);
            if ((flags & QuickSaveFlags.HYPERLINK) != 0)
                binWriter.Write(_hyperLink);
            if ((flags & QuickSaveFlags.MULTILINE) != 0)
                binWriter.Write(_isMultiLine);
            if ((flags & QuickSaveFlags.OUTPUTFORMAT) != 0)
                binWriter.Write(_outputFormat);
            if ((flags & QuickSaveFlags.RTL) != 0)
                binWriter.Write(_isRightToLeft);

            // The four summary values are grouped. Enums are written as single bytes, so their
            // underlying values must fit in 0 to 255.
            if ((flags & (QuickSaveFlags.SUMMARYFUNC | QuickSaveFlags.SUMMARYTYPE | QuickSaveFlags.SUMMARYRUNNING | QuickSaveFlags.SUMMARYGROUP)) != 0)
            {
                if ((flags & QuickSaveFlags.SUMMARYFUNC) != 0)
                    binWriter.Write((byte)_summaryFunc);
                if ((flags & QuickSaveFlags.SUMMARYTYPE) != 0)
                    binWriter.Write((byte)_summaryType);
                if ((flags & QuickSaveFlags.SUMMARYRUNNING) != 0)
                    binWriter.Write((byte)_summaryRunning);
                if ((flags & QuickSaveFlags.SUMMARYGROUP) != 0)
                    binWriter.Write(_summaryGroupName);
            }
            // The value's type code was computed while building the flags, so the same code is
            // passed on here.
            if ((flags & QuickSaveFlags.VALUE) != 0)
            {
                WriteVariantValue(binWriter, _value, val_type);
            }

            if ((flags & QuickSaveFlags.CHARACTERSPACING) != 0)
                binWriter.Write(_characterSpacing);

            if ((flags & QuickSaveFlags.MINCONDENSERATE) != 0)
                binWriter.Write(_minCondenseRate);

            if ((flags & QuickSaveFlags.LINESPACING) != 0)
                binWriter.Write(_lineSpacing);

            if ((flags & QuickSaveFlags.PADDING) != 0)
                TextControlHelper.WritePaddingBinary(binWriter, _padding);
            if ((flags & QuickSaveFlags.CURRENCYCULTURE) != 0)
                binWriter.Write(_currencyCulture.LCID);
            if ((flags & QuickSaveFlags.SCALEX) != 0)
                binWriter.Write(_scaleX);

            // Always written, unlike the flagged fields: the LCID, or -1 when no control culture
            // is set. QuickLoad reads it last, without any flag check.
            binWriter.Write(_cultureInfo != null ? _cultureInfo.LCID : -1);
        }

        /// <summary>
        /// Reads the sequence written by QuickSave in the same order. For each value whose flag bit
        /// is clear, it restores that field's default so no state from before the load survives.
        /// </summary>
        protected override void QuickLoad(BinaryReader binReader)
        {
            // The base data must be consumed first to position the reader at this control's flags.
            base.QuickLoad(binReader);

            // The bit set decides which of the following reads happen. Reading one value too many
            // or too few shifts every later field.
            QuickSaveFlags flags = (QuickSaveFlags)binReader.ReadUInt32();
            _doCountNullValues = (flags & QuickSaveFlags.COUNTNULLVALS) != 0;

            if ((flags & QuickSaveFlags.TEXT) != 0)
                _text = binReader.ReadString();
            else
                _text = null;

            // Style and class name go through their property setters, so the style proxy receives
            // the CSS text and class name and not just local fields.
            Style = (flags & QuickSaveFlags.STYLE) != 0 ? binReader.ReadString() : "";
            // A missing class bit restores "Normal", the name QuickSave skips because it is the
            // default.
            ClassName = (flags & QuickSaveFlags.CLASSNAME) != 0 ? binReader.ReadString() : DefaultClassName;

            if ((flags & QuickSaveFlags.DISTINCTFIELD) != 0)
                _distinctFieldName = binReader.ReadString();
            else
                _distinctFieldName = null;

            if ((flags & QuickSaveFlags.HYPERLINK) != 0)
                _hyperLink = binReader.ReadString();
            else
                _hyperLink = null;
            if ((flags & QuickSaveFlags.MULTILINE) != 0)
                _isMultiLine = binReader.ReadBoolean();
            else
                _isMultiLine = true;
            if ((flags & QuickSaveFlags.OUTPUTFORMAT) != 0)
                _outputFormat = binReader.ReadString();
            else
                _outputFormat = null;

            if ((flags & QuickSaveFlags.RTL) != 0)
                _isRightToLeft = binReader.ReadBoolean();
            else
                _isRightToLeft = false;

            // The four summary values share one block, read in the order they were written:
            // function, type, running mode, group.
            if ((flags & (QuickSaveFlags.SUMMARYFUNC | QuickSaveFlags.SUMMARYTYPE | QuickSaveFlags.SUMMARYRUNNING | QuickSaveFlags.SUMMARYGROUP)) != 0)
            {
                if ((flags & QuickSaveFlags.SUMMARYFUNC) != 0)
                    _summaryFunc = (SummaryFunc)binReader.ReadByte();
                else
                    _summaryFunc = SummaryFunc.Sum;

                if ((flags & QuickSaveFlags.SUMMARYTYPE) != 0)
                    _summaryType = (SummaryType)binReader.ReadByte();
                else
                    _summaryType = SummaryType.None;

                if ((flags & QuickSaveFlags.SUMMARYRUNNING) != 0)
                    _summaryRunning = (SummaryRunning)binReader.ReadByte();
                else
                    _summaryRunning = SummaryRunning.None;

                if ((flags & QuickSaveFlags.SUMMARYGROUP) != 0)
                    _summaryGroupName = binReader.ReadString();
            }
            else
            {
                _summaryType = SummaryType.None;
                _summaryFunc = SummaryFunc.Sum;
                _summaryRunning = SummaryRunning.None;
                _summaryGroupName = null;
            }

            // The value is restored directly into the field without going through the Value
            // setter, so the loaded Text is not reformatted.
            if ((flags & QuickSaveFlags.VALUE) != 0)
            {
                _value = ReadVariantValue(binReader);
            }
            else
            {
                _value = null;
            }

            if ((flags & QuickSaveFlags.CHARACTERSPACING) != 0)
            {
                _characterSpacing = binReader.ReadSingle();
            }
            else
            {
                _characterSpacing = 0;
            }

            if ((flags & QuickSaveFlags.MINCONDENSERATE) != 0)
            {
                _minCondenseRate = binReader.ReadInt32();
            }
            else
            {
                _minCondenseRate = MinCondenseRateDefault;
            }

            if ((flags & QuickSaveFlags.LINESPACING) != 0)
            {
                _lineSpacing = binReader.ReadSingle();
            }
            else
            {
                _lineSpacing = 0;
            }

            // Padding goes through its setter, which clamps negative sides to zero.
            Padding = (flags & QuickSaveFlags.PADDING) != 0 ? TextControlHelper.ReadPadding(binReader) : PaddingEx.Empty;
            // The currency culture is rebuilt from its LCID, or reset to the shared default when
            // the bit is clear.
            CurrencyCulture = (flags & QuickSaveFlags.CURRENCYCULTURE) != 0 ? new CultureInfo(binReader.ReadInt32()) : DEFAULT_CULTURE;
            if ((flags & QuickSaveFlags.SCALEX) != 0)
            {
                _scaleX = binReader.ReadSingle();
            }
            else
            {
                _scaleX = 0;
            }

            // The trailing LCID is always present. The value -1 means no control-level culture, so
            // GetCurrentCulture falls back to the report or the thread.
            var culture_lcid = binReader.ReadInt32();
            _cultureInfo = culture_lcid == -1 ? null : new CultureInfo(culture_lcid);
        }

        /// <summary>
        /// Attaches another style sheet and then reapplies the stored class name, so the class is
        /// looked up in the new sheet rather than the previous one.
        /// </summary>
        void IControlInternal.SetStyleSheet(MivoVia.StyleSheet sheet)
        {
            _style.SetStyleSheet(sheet);
            _style.ClassName = _className;
        }

        /// <summary>
        /// Shrinks the rectangle on every side by the xMultiplier and yMultiplier margins,
        /// converted from points to inches. For example, width 2.0 and xMultiplier 7.2 give dx 0.1,
        /// so X moves right by 0.1 and the width becomes 1.8.
        /// </summary>
        private RectangleF GetTextRect(RectangleF outRect)
        {
            outRect.Inflate(-(xMultiplier / 72F), -(yMultiplier / 72F));
            return outRect;
        }

        /// <summary>
        /// Moves a proposed page-break position pos (relative to the control top) up to the nearest
        /// whole line boundary and returns true. If not even one full line fits before pos, it sets
        /// pos to 0 and returns false, which puts the whole control after the break.
        /// </summary>
        bool IControlInternal.CalcCut(ref float pos)
        {
            // The text starts below the top margin and top padding, both in points, so they are
            // converted to inches here.
            var yOffset = (yMultiplier + Padding.Top) / 72F;
            var alignOffset = 0f;
            // With middle alignment the text block is centered vertically, so line boundaries
            // start lower by half of the unused height.
            if (VerticalAlignment == VerticalTextAlignment.Middle)
            {
                var tlp = new TextLayoutParams
                {
                    Padding = Padding,
                    HorizontalAlignment = Alignment,
                    TextJustify = TextJustify,
                    MultiLine = MultiLine,
                    WrapMode = WrapMode,
                    EnableKinsoku = Kinsoku,
                    IsRtl = RightToLeft,
                    VerticalAlignment = VerticalAlignment,
                    CharacterSpacing = CharacterSpacing / 72,
                    LineSpacing = LineSpacing / 72
                };
                if (MinCondenseRate == MinCondenseRateDefault)
                    tlp.IsVertical = VerticalText;
                // Measures the text at the control width minus both horizontal margins to get the
                // height of the text block.
                var textSize = TextLayout.Layout(NormalizeLineFeeds(_text), Font, m_size.Width - xMultiplier * 2f / 72F, tlp).Size;
                // Example: height 1.0, margins and padding totaling 0, text height 0.5 gives an
                // offset of (1.0 - 0.5) / 2 = 0.25.
                alignOffset = (m_size.Height - (yMultiplier * 2f + Padding.Vertical) / 72F - textSize.Height) / 2f;
            }
            // The line height includes the configured line spacing and is used as the snapping
            // step.
            var lineHeight = CalcLineHeight(Font, LineSpacing);
            // Converts the break position into a distance measured from the first line of text.
            var apos = pos - alignOffset - yOffset;
            // Truncation keeps only lines that fit completely. Example: apos 0.9 with line height
            // 0.25 gives 3 lines.
            int lines = (int)(apos / lineHeight);
            // Zero lines, or a break above the first line (negative apos), means no part of the
            // text fits before the break.
            if (lines <= 0)
            {
                pos = 0;
                return false;
            }
            // Example continued: with no offsets, 3 × 0.25 gives a new break position of 0.75.
            pos = alignOffset + lines * lineHeight + yOffset;
            return true;
        }

        /// <summary>
        /// Reports whether pos is an acceptable break. That is true for any position below the
        /// control's height, or one that falls exactly on a line boundary (within 1e-5). Unlike
        /// CalcCut, it ignores middle-alignment offsets.
        /// </summary>
        bool IControlInternal.CanCut(float pos)
        {
            // A break below the control's height does not cut through its text.
            if (pos > Height)
                return true;
            var lineHeight = CalcLineHeight(Font, LineSpacing);
            var yOffset = (yMultiplier + Padding.Top) / 72F;
            // Example: line height 0.25 and yOffset 0.1 with pos 0.6 gives 2 lines, so resultPos
            // is 0.6 and the break is allowed.
            var aPos = pos - yOffset;
            var lines = (int)((aPos) / lineHeight);
            // When no full line fits, the boundary is 0, so only pos 0 passes. For example, pos
            // 0.05 fails while pos 0 passes.
            var resultPos = lines == 0 ? 0 : (lines * lineHeight + yOffset);

            // A small tolerance absorbs floating-point error from the repeated multiplication.
            if (Math.Abs(resultPos - pos) < 1e-5)
                return true;
            return false;
        }
        protected override ControlType ControlType { get { return ControlType.Textbox; } }

        /// <summary>
        /// Returns the page rectangle for the slice of the control between startPos and endPos. The
        /// slice starts at startPos below the control's location, and its height is the slice
        /// length.
        /// </summary>
        protected override RectangleF GetControlBounds(PointF pageOffset, float startPos, float endPos)
        {
            var position = RectangleF.Empty;
            position.X = m_location.X + pageOffset.X;
            position.Y = m_location.Y + pageOffset.Y + startPos;
            position.Width = m_size.Width;
            position.Height = endPos - startPos;
            return position;
        }

        /// <summary>
        /// Draws the slice between startPos and endPos onto the canvas. It fills the background,
        /// describes the value and format for the canvas, lays out the text (scaled or shrunk to
        /// fit), shifts the text rectangle for skip codes, and draws. Canvas settings changed for
        /// this control are restored at the end so later drawing is not affected.
        /// </summary>
        void IControlInternal.Render(DrawCanvas page, PointF pageOffset, float startPos, float endPos)
        {
            var position = RectangleF.Empty;
            position.X = m_location.X + pageOffset.X;
            position.Y = m_location.Y + pageOffset.Y + startPos;
            position.Width = m_size.Width;
            position.Height = endPos - startPos;

            // The background is filled only over the slice rectangle, and only when the color is
            // visible and the control has height.
            page.BackColor = BackColor;
            if ((BackColor != Color.Transparent) &&
                    (BackColor != Color.Empty) &&
                    (m_size.Height != 0))
                page.FillRect(position);

            // A null text is replaced with empty so the layout calls below always get a string.
            _text = _text ?? string.Empty;
            page.TextAngle = 0;
            page.ForeColor = ForeColor;

            // Passes the output format, raw value and cultures to the canvas when
            // TextInfoItem.Create returns an item.
            var itemInfo = TextInfoItem.Create(_outputFormat, _value, GetCurrentCulture(), _currencyCulture);
            if (itemInfo != null)
                page.WriteTextInfo(itemInfo);

            // The text rectangle covers the whole control, not just the slice. The slice range is
            // given to the canvas separately for multi-line text.
            var textRect = new RectangleF(pageOffset.X + m_location.X, pageOffset.Y + m_location.Y, m_size.Width, m_size.Height);
            // Removes the xMultiplier/yMultiplier margins before layout.
            textRect = GetTextRect(textRect);
            var tlp = new TextLayoutParams
            {
                HorizontalAlignment = Alignment,
                TextJustify = TextJustify,
                MultiLine = MultiLine,
                WrapMode = WrapMode,
                EnableKinsoku = Kinsoku,
                IsRtl = RightToLeft,
                VerticalAlignment = VerticalAlignment,
                CharacterSpacing = CharacterSpacing / 72,
                LineSpacing = LineSpacing / 72

            };
            // Vertical text applies only without condensing, matching FlexSize and CalcCut.
            // page.VerticalText is reset to false after drawing.
            if (MinCondenseRate == MinCondenseRateDefault)
            {
                page.VerticalText = VerticalText;
                tlp.IsVertical = VerticalText;
            }
            var text = NormalizeLineFeeds(_text);


            // Uses the scale cached by FlexSize when available. Otherwise it computes the scale
            // from the width left after horizontal padding, with MinCondenseRate as the limit.
            if (_scaleX == 0)
                _scaleX = TextControlHelper.CalcScaleX(TextLayout, text, Font, textRect.Width - Padding.Horizontal / 72F, tlp, MinCondenseRate);

            var font = Font;
            var oldTextRenderHint = page.TextRenderHint;

            TextLayoutResult textLayout;
            // Shrink-to-fit reduces the font instead of condensing. It does not apply to vertical
            // text, after FlexSize has shrunk the control, or when a condense rate is set.
            // ResetTextRenderHint repeats this same condition.
            if (ShrinkToFit && !VerticalText && !_canShrinkApplied && MinCondenseRate == MinCondenseRateDefault)
            {
                tlp.Padding = Padding;
                // The autoshrink hint is added to the current hint and removed again by
                // ResetTextRenderHint after drawing.
                page.TextRenderHint |= TextRenderHint.Autoshrink;
                // The layout returns the font size that makes the text fit the rectangle, with
                // padding passed in the parameters.
                textLayout = TextLayout.LayoutShrinkToFit(text, Font, textRect.Width, textRect.Height, tlp, out var newSize);
                // A new font is created only when the size changed. It keeps the original name,
                // style, unit and GDI settings.
                if (newSize != font.Size)
                    font = new Font(font.OriginalFontName, newSize, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
            }
            else
            {
                // The layout width is divided by the scale, so horizontal padding is divided as
                // well to keep its drawn size. Example: scale 0.5 and left padding 4 become 8 in
                // layout units, which the canvas scales back to 4.
                tlp.Padding = new PaddingEx((int)(Padding.Left / _scaleX), Padding.Top, (int)(Padding.Right / _scaleX), Padding.Bottom);
                textLayout = TextLayout.Layout(text, Font, textRect.Width / _scaleX, tlp);
            }

            // A null result is replaced with an empty array, so the counts below are safe.
            var strings = textLayout.Strings;
            page.Font = font;
            if (strings == null)
                strings = new string[0];
            // A single justified line is drawn left-aligned, except with DistributeAllLines, which
            // spreads even one line.
            if (strings.Length == 1 && Alignment == TextAlignment.Justify
                && TextJustify != TextJustify.DistributeAllLines)
                page.TextAlignment = TextAlignment.Left;
            else
            {
                page.TextAlignment = Alignment;
                if (Alignment == TextAlignment.Justify)
                    page.TextJustify = TextJustify;
            }
            // Multi-line text gets the slice range so the canvas can draw only the lines inside
            // this page slice.
            if (strings.Length > 1)
            {
                page.SetTextBoundsRange(startPos, endPos);
            }
            string[] justifyStrings = null;
            // For justified text the canvas gets two arrays: the wrapped lines as the justify
            // layout and the logical strings (or the wrapped lines when none exist) as the primary
            // strings.
            if (page.TextAlignment == TextAlignment.Justify)
            {
                justifyStrings = strings;
                strings = textLayout.LogicalStrings ?? textLayout.Strings;
            }

            page.VerticalTextAlignment = this.VerticalAlignment;
            page.RightToLeft = _isRightToLeft;
            page.WrapMode = WrapMode;
            // Saves the canvas spacing, scale and padding so they can be restored after drawing. A
            // setting is written only when it differs.
            var characterSpacing = page.CharacterSpacing;
            var lineSpacing = page.LineSpacing;
            var scaleX = page.ScaleX;
            var charSpacing = CharacterSpacing / 72;
            var lineSpace = LineSpacing / 72;
            var padding = page.Padding;

            // The canvas takes spacing in inches, so the point values are divided by 72 before
            // comparing and assigning.
            if (characterSpacing != charSpacing)
                page.CharacterSpacing = charSpacing;
            if (lineSpacing != lineSpace)
                page.LineSpacing = lineSpace;
            if (scaleX != _scaleX)
                page.ScaleX = _scaleX;
            if (padding != Padding)
                page.Padding = Padding;

            // Single-line formatted values may move sideways so that hidden skip-code text does
            // not change the visible position.
            textRect = GetTextRectWithSkipCode(strings, justifyStrings, textLayout.Size.Width, textRect);

            // A hyperlink is passed along only when one is set, so the canvas can make the drawn
            // text clickable.
            if (!string.IsNullOrEmpty(_hyperLink))
                page.DrawTextFallback(strings, textRect.Left, textRect.Top, textRect.Width, textRect.Height, _hyperLink, justifyStrings);
            else
                page.DrawTextFallback(strings, textRect.Left, textRect.Top, textRect.Width, textRect.Height, justifyStrings);

            // Restores each saved canvas setting that this render changed, so the next control
            // starts from the canvas's earlier state.
            if (characterSpacing != page.CharacterSpacing)
                page.CharacterSpacing = characterSpacing;
            if (lineSpacing != page.LineSpacing)
                page.LineSpacing = lineSpacing;
            if (scaleX != _scaleX)
                page.ScaleX = scaleX;
            if (padding != Padding)
                page.Padding = padding;

            // Vertical text is turned off after every render, whatever the control's own setting,
            // so a later control does not inherit it.
            page.VerticalText = false;
            // Undoes the autoshrink render hint under the same condition that added it.
            ResetTextRenderHint(page, oldTextRenderHint);
        }
        // in case shrinktofit we have to restore textrenderhint (cause in Render method we set textrender hint autoshrink)
        private void ResetTextRenderHint(DrawCanvas page, TextRenderHint oldTextRenderHint)
        {
            // This condition must stay identical to the one in Render. If they differ, the hint is
            // either left on for later controls or reset when it was never changed.
            if (ShrinkToFit && !VerticalText && !_canShrinkApplied && MinCondenseRate == MinCondenseRateDefault)
            {
                page.TextRenderHint = oldTextRenderHint;
            }
        }

        /// <summary>
        /// Calculates text draw rect based on text alignment and skip codes. Skip code is a substring in text 
        /// box value which is formatted as braces '{ }' and will not be included in rendered text.
        /// Currently only single string text box are supported.
        /// if textbox has non strictly defined textwidth - for example CanShrink/CanGrow, WrapMode == WordWrap and so on
        /// textwidth will be equal to controlwidth, so for Middle textalignment we will not see text drawn with preceding skipped code.
        /// But if textwidth is greater than controlwidth and Middle textalignment, then we have to add preceding skipped code offset,
        ///  cause the whole text would be moved to left (cause of skipped code is not rendered).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RectangleF GetTextRectWithSkipCode(string[] lines, string[] fallbackLines, float textWidth, RectangleF rectF)
        {
            // No adjustment is made when text is shrunk or condensed, since the measured width
            // then does not match the drawn width.
            if (ShrinkToFit || MinCondenseRate != MinCondenseRateDefault) return rectF;
            // The adjustment handles only one horizontal, left-to-right line of a bound value, and
            // not distributed justification.
            if (this._value == null || lines == null || lines.Length != 1 || VerticalText || _isRightToLeft ||
                (Alignment == TextAlignment.Justify && TextJustify == TextJustify.DistributeAllLines))
                return rectF;

            // Skip codes come from the output format, so without a format there is nothing to
            // offset.
            var format = OutputFormat;
            if (string.IsNullOrEmpty(format))
                return rectF;

            var textValue = lines[0];
            if (string.IsNullOrEmpty(textValue))
                return rectF;

            // When the text fills or overflows the rectangle there is no free space to shift into,
            // which also keeps textWidth below rectWidth in GetXOffsetForSkipCode.
            if (textWidth >= rectF.Width)
                return rectF;

            // For justified text the offset applies only when the drawn line matches the logical
            // line. Otherwise it returns unchanged.
            if (Alignment == TextAlignment.Justify && fallbackLines != null && fallbackLines.Length >= 1 && textValue != fallbackLines[0])
                return rectF;

            var cultureInfo = GetCurrentCulture();
            // Formats the value again only to get the skip-code map, which is keyed by character
            // position in the formatted text. The formatted string itself is discarded.
            DDFormat.Format(_value, format, cultureInfo, out IDictionary<int, string> skipCodes);
            // With no skip codes the rectangle is returned unchanged.
            if (skipCodes == null || skipCodes.Count == 0)
                return rectF;

            // Only X moves. The width stays the same.
            rectF.X += GetXOffsetForSkipCode(skipCodes, textValue, textWidth, rectF.Width);
            return rectF;
        }

        /// <summary>
        /// Computes how far to shift the text for hidden skip codes at the start (key 0) and end
        /// (key text.Length) of the formatted text. Each code is measured as unwrapped left-aligned
        /// text with the control's character spacing, and the shift depends on the alignment.
        /// </summary>
        private float GetXOffsetForSkipCode(IDictionary<int, string> skipCodes, string text, float textWidth, float rectWidth)
        {
            float leftOffset = 0, rightOffset = 0;
            // Key 0 marks a code in front of the visible text. Its measured width is the left
            // offset.
            if (skipCodes.ContainsKey(0))
            {
                var leftCode = skipCodes[0];
                if (!string.IsNullOrEmpty(leftCode)) leftOffset = TextLayout.Layout(leftCode, Font, rectWidth, new TextLayoutParams(TextAlignment.Left, VerticalTextAlignment.Top, TextJustify.Auto, WrapMode.WordWrap, true, CharacterSpacing / 72f, 0f, false, 0f, false, true)).Size.Width;
            }
            // A key equal to the text length marks a code after the last character. Its measured
            // width is the right offset.
            if (skipCodes.ContainsKey(text.Length))
            {
                var rightCode = skipCodes[text.Length];
                if (!string.IsNullOrEmpty(rightCode)) rightOffset = TextLayout.Layout(rightCode, Font, rectWidth, new TextLayoutParams(TextAlignment.Left, VerticalTextAlignment.Top, TextJustify.Auto, WrapMode.WordWrap, true, CharacterSpacing / 72f, 0f, false, 0f, false, true)).Size.Width;
            }
            // Codes that measure zero width, or none at both ends, need no shift.
            if (leftOffset == 0 && rightOffset == 0)
                return 0f;

            var xOffset = 0f;
            // Example values: rect 2.0, text 1.0, left code 0.3, right code 0.1.
            switch (Alignment)
            {
                case TextAlignment.Left:
                case TextAlignment.Justify:
                    // Left/justify: 0.3 + 1.0 fits in 2.0, so the shift is 0.3. With text 1.9 it
                    // does not fit, so the shift is 2.0 - 1.9 = 0.1.
                    xOffset = leftOffset + textWidth <= rectWidth ? leftOffset : rectWidth - textWidth;
                    break;
                case TextAlignment.Right:
                    // Right: 0.1 + 1.0 fits, so the text moves left by 0.1. Otherwise it shifts by
                    // textWidth - rectWidth, which is negative here.
                    xOffset = rightOffset + textWidth <= rectWidth ? -rightOffset : textWidth - rectWidth;
                    break;
                case TextAlignment.Center:
                    // Center: 0.3 + 1.0 + 0.1 = 1.4 fits, so the shift is (0.3 - 0.1) / 2 = 0.1.
                    // Without room for both codes, the left code or the free space decides the
                    // shift.
                    if (leftOffset + textWidth + rightOffset <= rectWidth)
                        xOffset = (leftOffset - rightOffset) / 2;
                    else if (leftOffset + textWidth <= rectWidth)
                        xOffset = leftOffset - (rectWidth - textWidth) / 2;
                    else
                        xOffset = (rectWidth - textWidth) / 2;
                    break;
                default:
                    break;
            }
            return xOffset;
        }
        #endregion
        #region XML
        /// <summary>
        /// Writes this control's settings as attributes on controlNode. Each attribute is written
        /// only when its value differs from the default, and ReadXml resets the same defaults
        /// before reading.
        /// </summary>
        protected override bool WriteXml(XmlElement controlNode)
        {

            // The type attribute is written before the base data. If the base write fails, the
            // method returns false and no control attributes are added.
            ARUtils.WriteStringAttr(controlNode, "Type", "AR.Field");
            if (!base.WriteXml(controlNode))
                return false;
            // An empty string is still written, unlike the hyperlink, so null and empty text stay
            // distinct on reload.
            if (_text != null)
                ARUtils.WriteStringAttr(controlNode, "Text", _text);
            if (!String.IsNullOrEmpty(_hyperLink))
                ARUtils.WriteStringAttr(controlNode, "HyperLink", _hyperLink);

            if (_outputFormat != null)
                ARUtils.WriteStringAttr(controlNode, "OutputFormat", _outputFormat);
            if (_currencyCulture != null)
                ARUtils.WriteStringAttr(controlNode, "CurrencyCulture", _currencyCulture.Name);
            if (_calendar != null)
                ARUtils.WriteStringAttr(controlNode, "calendar", _calendar);
            // Booleans are written only in their non-default state: Multiline and CanGrow when
            // false, CanShrink and RightToLeft when true.
            if (!_isMultiLine)
                ARUtils.WriteBoolAttr(controlNode, "Multiline", _isMultiLine);
            if (!_canGrow)
                ARUtils.WriteBoolAttr(controlNode, "CanGrow", _canGrow);
            if (_canShrink)
                ARUtils.WriteBoolAttr(controlNode, "CanShrink", _canShrink);
            if (_isRightToLeft)
                ARUtils.WriteBoolAttr(controlNode, "RightToLeft", _isRightToLeft);
            if (ClassName != DefaultClassName)
                ARUtils.WriteStringAttr(controlNode, "ClassName", ClassName);
            var style = _style.CSSText;
            if (!string.IsNullOrEmpty(style))
                ARUtils.WriteStringAttr(controlNode, "Style", style);

            if (_summaryType != SummaryType.None)
                ARUtils.WriteI4Attr(controlNode, "SummaryType", (int)_summaryType);
            if (_summaryFunc != SummaryFunc.Sum)
                ARUtils.WriteI4Attr(controlNode, "SummaryFunc", (int)_summaryFunc);
            if (_summaryRunning != SummaryRunning.None)
                ARUtils.WriteI4Attr(controlNode, "SummaryRunning", (int)_summaryRunning);
            if (_summaryGroupName != null)
                ARUtils.WriteStringAttr(controlNode, "SummaryGroup", _summaryGroupName);
            if (_distinctFieldName != null)
                ARUtils.WriteStringAttr(controlNode, "SummaryDistinct", _distinctFieldName);
            if (_doCountNullValues)
                ARUtils.WriteBoolAttr(controlNode, "CountNullValues", _doCountNullValues);

            if (_characterSpacing != 0)
                ARUtils.WriteSingleAttr(controlNode, "CharacterSpacing", _characterSpacing);

            if (_minCondenseRate != MinCondenseRateDefault)
                ARUtils.WriteSingleAttr(controlNode, "MinCondenseRate", _minCondenseRate);

            if (_lineSpacing != 0)
                ARUtils.WriteSingleAttr(controlNode, "LineSpacing", _lineSpacing);

            // Padding is always passed to the helper, which decides what to write.
            TextControlHelper.WritePaddingXml(controlNode, Padding);
            if (_cultureInfo != null)
                ARUtils.WriteStringAttr(controlNode, "culture", _cultureInfo.Name);
            return true;
        }

        /// <summary>
        /// Restores settings written by WriteXml. Most fields are first reset to their defaults so
        /// a missing attribute means "default". RaiseOnComponentChanged is called whether or not
        /// the base read succeeds.
        /// </summary>
        protected override bool ReadXml(XmlNode controlNode)
        {
            // If the base read fails, the component is still marked changed before returning
            // false.
            if (!base.ReadXml(controlNode))
            {
                RaiseOnComponentChanged();
                return false;
            }

            // Each field is reset just before its read, so a missing attribute gives the default
            // and not a value left from earlier.
            _text = null;
            XmlNames.ReadString(controlNode, "Text", ref _text);

            _hyperLink = "";
            XmlNames.ReadString(controlNode, "HyperLink", ref _hyperLink);
            _outputFormat = null;

            XmlNames.ReadString(controlNode, "OutputFormat", ref _outputFormat);

            string culture_name = "";
            // The currency culture is rebuilt from its name. A missing or empty attribute sets it
            // to null, not to the shared default.
            _currencyCulture = XmlNames.ReadString(controlNode, "CurrencyCulture", ref culture_name) && !string.IsNullOrEmpty(culture_name) ? new CultureInfo(culture_name) : null;
            XmlNames.ReadString(controlNode, "calendar", ref _calendar);

            _isMultiLine = true;
            XmlNames.ReadBool(controlNode, "Multiline", ref _isMultiLine);

            _canGrow = true;
            XmlNames.ReadBool(controlNode, "CanGrow", ref _canGrow);

            _canShrink = false;
            XmlNames.ReadBool(controlNode, "CanShrink", ref _canShrink);

            _isRightToLeft = false;
            XmlNames.ReadBool(controlNode, "RightToLeft", ref _isRightToLeft);

            // numVal is reused for several integer reads. Each read updates it only when its
            // attribute exists, and the result is used only when the read reports success.
            var numVal = 0;
            _summaryType = SummaryType.None;
            if (XmlNames.ReadInt32(controlNode, "SummaryType", ref numVal))
                _summaryType = (SummaryType)numVal;
            _summaryFunc = SummaryFunc.Sum;
            if (XmlNames.ReadInt32(controlNode, "SummaryFunc", ref numVal))
                _summaryFunc = (SummaryFunc)numVal;

            _summaryRunning = SummaryRunning.None;
            if (XmlNames.ReadInt32(controlNode, "SummaryRunning", ref numVal))
                _summaryRunning = (SummaryRunning)numVal;

            _summaryGroupName = null;
            XmlNames.ReadString(controlNode, "SummaryGroup", ref _summaryGroupName);

            _distinctFieldName = null;
            XmlNames.ReadString(controlNode, "SummaryDistinct", ref _distinctFieldName);

            string className = null;
            XmlNames.ReadString(controlNode, "ClassName", ref className);

            string style = null;
            XmlNames.ReadString(controlNode, "Style", ref style);

            // Handles the BackStyle and BackColor attributes: 1 means an opaque background (white
            // unless BackColor is given), any other value means transparent, and a missing
            // attribute also means transparent.
            bool transparent = false;
            // When BackStyle is present and not 1, the flag records it so transparency can be
            // applied again after the style text.
            if (XmlNames.ReadInt32(controlNode, "BackStyle", ref numVal))
            {
                if (numVal == 1)
                {
                    BackColor = Color.White;
                    if (XmlNames.ReadInt32(controlNode, "BackColor", ref numVal))
                        BackColor = ARUtils.RGBIntToColor(numVal);
                }
                else
                {
                    BackColor = Color.Transparent;
                    transparent = true;
                }
            }
            else
                BackColor = Color.Transparent;

            // The class name is applied before the CSS text. A null name (attribute missing) is
            // stored locally as "Normal".
            ClassName = className;

            // Setting the CSS text can replace the background color set above.
            if (style != null)
            {
                _style.CSSText = style;
            }

            // An explicit transparent BackStyle is applied again so the style text cannot override
            // it.
            if (transparent)
                BackColor = Color.Transparent;

            _doCountNullValues = false;
            XmlNames.ReadBool(controlNode, "CountNullValues", ref _doCountNullValues);

            // These three are not reset first, so a missing attribute keeps the field's current
            // value.
            XmlNames.ReadSingle(controlNode, "CharacterSpacing", ref _characterSpacing);
            XmlNames.ReadInt32(controlNode, "MinCondenseRate", ref _minCondenseRate);
            XmlNames.ReadSingle(controlNode, "LineSpacing", ref _lineSpacing);
            // Padding goes through its setter, which clamps negative sides.
            Padding = TextControlHelper.ReadPadding(controlNode);
            string culstring = null;
            // The culture is null unless a culture attribute exists, so GetCurrentCulture falls
            // back to the report or thread culture.
            _cultureInfo = null;
            if (XmlNames.ReadString(controlNode, "culture", ref culstring))
            {
                _cultureInfo = new CultureInfo(culstring);
            }

            // Marks the component changed once every field has been read.
            RaiseOnComponentChanged();
            return true;
        }

        #endregion
        #region Non xml properties
        /// <summary>
        /// Control-level culture used for formatting. Changing it reruns the Value setter so Text
        /// is reformatted with the new culture.
        /// </summary>
        [DefaultValue(null)]
        /// <summary>
        /// Specifies culture info of the current control.
        /// </summary>
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CultureStringConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [DescriptionRes("CulturePropertyDescription")]
        [Category("Data")]
        [Localizable(true)]
        public CultureInfo Culture
        {
            get
            {
                return _cultureInfo;
            }
            set
            {
                // A neutral culture is rejected only when no culture is set yet. Replacing an
                // existing culture does not run this check.
                if ((_cultureInfo == null || value == null) && value != null && value.IsNeutralCulture)
                    throw new ArgumentException(Resources.ERROR_INVALID_CULTURE);
                // Setting null, or setting from null, always assigns and reformats, even when both
                // are null.
                if (_cultureInfo == null || value == null)
                {
                    _cultureInfo = value;
                    // Reassigning the stored value reruns the formatting, so Text reflects the new
                    // culture.
                    Value = _value;
                }
                else if (value != null && value.LCID != _cultureInfo.LCID)
                {
                    _cultureInfo = value;
                    Value = _value;
                }
            }
        }

        /// <summary>
        /// Calendar name applied by GetCurrentCulture to every culture used for formatting. It is
        /// saved in XML but not in QuickSave.
        /// </summary>
        [DefaultValue(null)]
        /// <summary>
        /// Specifies calendar info of the current control.
        /// </summary>
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CalendarConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [DescriptionRes("CalendarPropertyDescription")]
        [Category("Data")]
        [Localizable(true)]
        public string Calendar
        {
            get { return _calendar; }
            set { _calendar = value; }
        }

        /// <summary>
        /// Culture passed to the canvas with the value and format when the control renders.
        /// </summary>
        [DefaultValue(null)]
        /// <summary>
        /// Specifies currency culture info of the current control.
        /// </summary>
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CultureStringConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [Category("Data")]
        [Localizable(true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public CultureInfo CurrencyCulture
        {
            get
            {
                return _currencyCulture;
            }
            set
            {
                // Compares by reference, so an equal but separate CultureInfo instance still
                // replaces the stored one.
                if (!ReferenceEquals(value, _currencyCulture))
                    _currencyCulture = value;
            }
        }
        /// <summary>
        /// Chooses the culture for formatting: the control's own culture, then the owning report's
        /// culture, then a clone of the thread's current culture. The control's calendar is applied
        /// to whichever is chosen.
        /// </summary>
        private CultureInfo GetCurrentCulture()
        {
            var cultureInfo = _cultureInfo;
            // The report lookup happens only when the control belongs to a SectionReport.
            if (cultureInfo == null && m_theReport is SectionReport rep)
                cultureInfo = rep.GetCurrentCulture();
            // The fallback is cloned on each call, so the calendar change works on a copy and not
            // on the thread's culture object.
            return ((cultureInfo ?? (CultureInfo)CultureInfo.CurrentCulture.Clone()).SetCalendar(_calendar));
        }
        #endregion

        #region Wrap Canvas Functionality

        /// <summary>
        /// Kinsoku line-breaking switch passed to text layout. It is read-only here and comes from
        /// the style proxy.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Kinsoku
        {
            // An explicit True or False style value wins. With Auto, kinsoku is on unless WrapMode
            // is CharWrap.
            get { return _style.Kinsoku != MivoVia.ddKinsokuTypes.Auto ? _style.Kinsoku == MivoVia.ddKinsokuTypes.True : WrapMode != GrapeCity.QuaveRen.Document.Section.WrapMode.CharWrap; }
        }

        #endregion

        #region ISupportInitialize Members

        /// <summary>
        /// Starts deferred initialization, during which CharacterSpacing values are held until
        /// EndInit.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            _initializing = true;
        }

        /// <summary>
        /// Finishes initialization once. It reapplies the class name to the style proxy, applies
        /// the held character spacing now that the bounds are set, and replaces an opaque-black
        /// ForeColor with Color.Empty.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            if (_initializing)
            {
                _initializing = false;
                _style.ClassName = _className;
                // If no spacing was set during initialization, the -1 sentinel fails the setter's
                // range check and the spacing is left as it was. The setter also clears the cached
                // scale.
                CharacterSpacing = _initCharacterSpacing;

                // Color.FromArgb(0, 0, 0) is opaque black (alpha 255). A matching ForeColor is
                // replaced with Color.Empty.
                var black = Color.FromArgb(0, 0, 0);
                if (ForeColor == black)
                    ForeColor = Color.Empty;
            }
        }
        #endregion
    }
}
