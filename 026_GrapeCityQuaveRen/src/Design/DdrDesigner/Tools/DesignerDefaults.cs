/*
 * Defines two property bags that carry text and check-box drawing inputs, plus a static table of
 * default values for designer properties. Most defaults are built once, during type
 * initialization, from literal strings or enum names, and every reader shares the same instances.
 * The Length defaults for column spacing, grid spacing, barcode bar height and supplement spacing
 * work differently: they look up the culture service through GlobalServices each time they are
 * read, so their values follow whatever service is registered at that moment. The property bags
 * set no defaults of their own, so any member not assigned keeps its CLR default value.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using TextJustify = GrapeCity.QuaveRen.Drawing.TextJustify;
using WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Holds the inputs for laying out and drawing a piece of text: padding, spacing, font, color,
    /// wrapping, rotation, alignment, direction, size and background. It has only auto-properties,
    /// so any member the caller does not set stays at its default: numbers at zero, bools false and
    /// Color values at Color.Empty.
    /// </summary>
    internal class TextSettings
    {
        #region Public Properties
        /// <summary>
        /// The four paddings are separate floats, so each side can differ. No unit conversion
        /// happens in this class.
        /// </summary>
        public float PaddingLeft { get; set; }
        public float PaddingRight { get; set; }
        public float PaddingBottom { get; set; }
        public float PaddingTop { get; set; }
        public float CharacterSpacing { get; set; }
        public float LineSpacing { get; set; }
        public FontInfo FontInfo { get; set; }
        public Color ForeColor { get; set; }
        public WrapMode WrapMode { get; set; }
        /// <summary>
        /// The rotation is stored as a bare float. Its unit is whatever the code that fills and
        /// reads this object agrees on.
        /// </summary>
        public float Angle { get; set; }
        public ComponentAlignment HorizontalAlignment { get; set; }
        public ComponentVerticalAlignment VerticalAlignment { get; set; }
        public TextJustify Justify { get; set; }
        /// <summary>
        /// IsVertical and IsRightToLeft are independent flags, so all four combinations of vertical
        /// and right-to-left text can be expressed.
        /// </summary>
        public bool IsVertical { get; set; }
        public bool IsRightToLeft { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public Color Background { get; set; }
        #endregion

    }

    /// <summary>
    /// Holds the inputs for drawing a check box: where the box sits, its color, its state, a width
    /// for each border side, an optional size and whether a border is drawn at all.
    /// </summary>
    internal class CheckSettings
    {
        public CheckAlignment CheckAlignment { get; set; }
        public Color Color { get; set; }
        public bool IsChecked { get; set; }
        public int LeftWidthBorder { get; set; }
        public int RightWidthBorder { get; set; }
        public int TopWidthBorder { get; set; }
        public int BottomWidthBorder { get; set; }
        /// <summary>
        /// This is nullable, so it stays null until assigned. Consumers can tell an unset size
        /// apart from an explicit zero.
        /// </summary>
        public int? CheckSizeTwips { get; set; }
        /// <summary>
        /// This flag is separate from the four width values. Nonzero widths alone do not show
        /// whether a border is wanted.
        /// </summary>
        public bool NeedBorder { get; set; }
    }

    /// <summary>
    /// Holds the default values of the designer properties: 
    /// Positioning/Layout, Appearance, Behavior, Miscellaneous
    /// </summary>
    internal static class DesignerDefaults
    {
        #region Constants

        #region Positioning/Layout
        /// <summary>
        /// Unlike the readonly fields below, this is a const of the System.Drawing ContentAlignment
        /// type. Its value is copied into every caller when they are compiled.
        /// </summary>
        public const ContentAlignment CheckAlignment = ContentAlignment.MiddleLeft;
        /// <summary>
        /// Read on every access. The service is fetched from GlobalServices and cast with 'as', so
        /// the result depends on the DesignerCultureService registered at call time. GridSpacing
        /// below works the same way.
        /// </summary>
        public static Length ColumnSpacing => (GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService).ColumnSpacingDefault;
        public static Length GridSpacing => (GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService).GridSpacingDefault;
        /// <summary>
        /// Returns the culture service's ZeroLength. If no DesignerCultureService can be obtained,
        /// it falls back to Length.Empty.
        /// </summary>
        public static Length BarcodeBarHeight
        {
            get
            {
                var designerCultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;

                // The service is null both when nothing is registered for that type and when the
                // registered object is not a DesignerCultureService, because the 'as' cast yields
                // null.
                if(designerCultureService == null)
                {
                    return Length.Empty;
                }

                return designerCultureService.ZeroLength;
            }
        }
        /// <summary>
        /// Same lookup and fallback as BarcodeBarHeight. It gives ZeroLength from the culture
        /// service, or Length.Empty when the service is unavailable.
        /// </summary>
        public static Length SupplementSpacingDefault
        {
            get
            {
                var designerCultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
                if (designerCultureService == null)
                {
                    return Length.Empty;
                }
                return designerCultureService.ZeroLength; 
            }
        }
        /// <summary>
        /// Built once at type initialization. Every reader receives this same ExpressionInfo
        /// instance.
        /// </summary>
        public static readonly ExpressionInfo Padding = ExpressionInfo.FromString("0pt");
        #endregion
        #region Appearance
        #region Border Style
        /// <summary>
        /// The Default-prefixed border fields hold concrete values. BorderColor, BorderStyle and
        /// BorderWidth are built from string.Empty instead.
        /// </summary>
        public static readonly ExpressionInfo DefaultBorderColor = ExpressionInfo.FromString("Black");
        public static readonly ExpressionInfo BorderColor = ExpressionInfo.FromString(string.Empty);
        public static readonly ExpressionInfo DefaultBorderStyle = ExpressionInfo.FromString("None");
        /// <summary>
        /// Line items get a Solid border by default, while DefaultBorderStyle is None.
        /// </summary>
        public static readonly ExpressionInfo DefaultLineBorderStyle = ExpressionInfo.FromString("Solid");
        public static readonly ExpressionInfo BorderStyle = ExpressionInfo.FromString(string.Empty);
        public static readonly ExpressionInfo DefaultBorderWidth = ExpressionInfo.FromString("1pt");
        public static readonly ExpressionInfo BorderWidth = ExpressionInfo.FromString(string.Empty);
        #endregion Border Style
        #region Font
        /// <summary>
        /// The four font defaults are kept as expressions rather than typed values, so they share
        /// the same form as the other style properties.
        /// </summary>
        public static readonly ExpressionInfo FontFamily = ExpressionInfo.FromString("Arial");
        public static readonly ExpressionInfo FontSize = ExpressionInfo.FromString("10pt");
        public static readonly ExpressionInfo FontStyle = ExpressionInfo.FromString("Normal");
        public static readonly ExpressionInfo FontWeight = ExpressionInfo.FromString("Normal");
        #endregion
        #region Background
        public static readonly ExpressionInfo BackgroundRepeat = ExpressionInfo.FromString("Repeat");
        public static readonly ExpressionInfo BackgroundMIMEType = ExpressionInfo.FromString(string.Empty);
        /// <summary>
        /// BackgroundSource and ImageSource are separate fields with the same External value, so
        /// each can be changed without affecting the other.
        /// </summary>
        public static readonly ImageSource BackgroundSource = ImageSource.External;
        public static readonly ImageSource ImageSource = ImageSource.External;
        public static readonly ImageSizing ImageSizing = ImageSizing.AutoSize;
        public static readonly ExpressionInfo BackgroundValue = ExpressionInfo.FromString(string.Empty);
        public static readonly ExpressionInfo BackgroundColor = ExpressionInfo.FromString(string.Empty);
        public static readonly ExpressionInfo BackgroundGradientType = ExpressionInfo.FromString("None");
        public static readonly ExpressionInfo ImageHorizontalAlignment = ExpressionInfo.FromString("Left");
        public static readonly ExpressionInfo ImageVerticalAlignment = ExpressionInfo.FromString("Top");
        /// <summary>
        /// RepeatToFill and PrintAtBottom are plain bools, not expressions, unlike most style
        /// defaults in this class.
        /// </summary>
        public static readonly bool RepeatToFill = false;
        public static readonly bool PrintAtBottom = false;
        #endregion
        public static readonly ExpressionInfo Format = ExpressionInfo.FromString(string.Empty);
        public static readonly ExpressionInfo TextDecoration = ExpressionInfo.FromString("None");
        public static readonly ExpressionInfo TextAlign = ExpressionInfo.FromString("General");
        public static readonly ExpressionInfo TextJustify = ExpressionInfo.FromString("Auto");
        /// <summary>
        /// The text comes from the enum member's name, so this expression holds "Top" and follows
        /// that member's name.
        /// </summary>
        public static readonly ExpressionInfo VerticalAlign =
            ExpressionInfo.FromString(ComponentVerticalAlignment.Top.ToString());
        /// <summary>
        /// Uses the same "Black" text as DefaultBorderColor but is a separate instance.
        /// </summary>
        public static readonly ExpressionInfo Color = ExpressionInfo.FromString("Black");
        public static readonly ExpressionInfo LineHeight = ExpressionInfo.FromString("1pt");
        public static readonly ExpressionInfo LineSpacing = ExpressionInfo.FromString(string.Empty);
        public static readonly ExpressionInfo ShadowOffset = ExpressionInfo.FromString("0pt");
        public static readonly ExpressionInfo CharacterSpacing = ExpressionInfo.FromString(string.Empty);
        public static readonly ExpressionInfo Direction = ExpressionInfo.FromString("LTR");
        public static readonly ExpressionInfo WrapMode = ExpressionInfo.FromString("WordWrap");
        /// <summary>
        /// "lr-tb" is the left-to-right, top-to-bottom writing mode, which matches the "LTR"
        /// Direction default.
        /// </summary>
        public static readonly ExpressionInfo WritingMode = ExpressionInfo.FromString("lr-tb");
        public static readonly ExpressionInfo Language = ExpressionInfo.FromString(string.Empty);
        public static readonly ExpressionInfo UnicodeBiDi = ExpressionInfo.FromString("Normal");
        public static readonly ExpressionInfo Calendar = ExpressionInfo.FromString("Gregorian");
        public static readonly ExpressionInfo NumeralLanguage = ExpressionInfo.FromString(string.Empty);
        /// <summary>
        /// The variant is stored as the string "1", not as a number, because every default here is
        /// built through ExpressionInfo.FromString.
        /// </summary>
        public static readonly ExpressionInfo NumeralVariant = ExpressionInfo.FromString("1");
        /// <summary>
        /// bool.FalseString is "False", so this expression holds that literal text.
        /// </summary>
        public static readonly ExpressionInfo Hidden = ExpressionInfo.FromString(bool.FalseString);
        public static readonly ExpressionInfo DefaultRoundingRadius = ExpressionInfo.FromString(string.Empty);
        public static readonly ExpressionInfo RoundingRadius = ExpressionInfo.FromString(string.Empty);
        public static readonly ExpressionInfo DefaultShapeStyle = ExpressionInfo.FromString("Rectangle");
        public static readonly ExpressionInfo UprightInVerticalText = ExpressionInfo.FromString("None");

        #endregion Appearance

        #region Behavior
        public static readonly bool PageBreakAtStart = false;
        public static readonly bool PageBreakAtEnd = false;
        public static readonly bool KeepTogether = false;
        public static readonly bool CanGrow = false;
        public static readonly bool CanShrink = false;
        public static readonly bool ShrinkToFit = false;
        public static readonly float Angle = 0;
        public static readonly bool RepeatHeaderOnNewPage = false;
        public static readonly bool RepeatFooterOnNewPage = false;
        public static readonly bool RepeatColumnHeaders = false;
        public static readonly bool RepeatRowHeaders = false;
        /// <summary>
        /// PreventOrphanedHeader and PreventOrphanedFooter are the only Behavior defaults that are
        /// true.
        /// </summary>
        public static readonly bool PreventOrphanedHeader = true;
        public static readonly bool PreventOrphanedFooter = true;
        public static readonly bool RepeatOnNewPage = false;
        public static readonly bool MergeTransactions = false;
        public static readonly bool SubstituteThemeOnSubreport = false;

        #endregion

        #region Design
        /// <summary>
        /// Design-surface defaults. Snapping to lines is on while snapping to the grid is off.
        /// </summary>
        public static readonly GridMode GridMode = GridMode.Dots;
        public static readonly bool SnapToGrid = false;
        public static readonly bool SnapToLines = true;
        #endregion Design
        #region Miscellaneous
        public static readonly CollateBy CollateBy = CollateBy.Simple;
        /// <summary>
        /// LocationLeft, LocationTop and Margins use Length.Empty, not the culture service's
        /// ZeroLength used by the getters above.
        /// </summary>
        public static readonly Length LocationLeft = Length.Empty;
        public static readonly Length LocationTop = Length.Empty;
        public static readonly Length Margins = Length.Empty;
        /// <summary>
        /// General data-element output is Auto. The detail, cell and data-instance variants default
        /// to Output.
        /// </summary>
        public static readonly DataElementOutput DataElementOutput = DataElementOutput.Auto;
        public static readonly DataElementOutput DetailDataElementOutput = DataElementOutput.Output;
        public static readonly DataElementOutput CellDataElementOutput = DataElementOutput.Output;
        public static readonly DataElementOutput DataInstanceElementOutput = DataElementOutput.Output;
        public static readonly LayoutDirection LayoutDirection = LayoutDirection.LTR;
        public static readonly DataElementStyle DataElementStyleTextBox = DataElementStyle.Auto;
        public static readonly DataElementStyle DataElementStyleReport = DataElementStyle.AttributeNormal;
        public static readonly int AutoRefresh = 0;
        public static readonly int GroupsBeforeRowHeaders = 0;
        /// <summary>
        /// Columns starts at 1, while the other integer defaults here start at 0.
        /// </summary>
        public static readonly int Columns = 1;
        /// <summary>
        /// Built with ExpressionInfo.Parse and a Variant result type rather than FromString. Its
        /// text is the name of the Collapsed member of TextBoxDesigner.InitialToggleStateValue.
        /// </summary>
        public static readonly ExpressionInfo TextBoxInitialToggleState = ExpressionInfo.Parse(TextBoxDesigner.InitialToggleStateValue.Collapsed.ToString(), ExpressionResultType.Variant);
        public static readonly ExpressionInfo Checked = ExpressionInfo.FromString(bool.FalseString);

        /// <summary>
        /// Default value of pallete property for the chart
        /// </summary>
        public static readonly ChartPalette Palette = ChartPalette.Default;
        /// <summary>
        /// This is the only ExpressionInfo default in this class that is null, so code reading it
        /// must allow for having no expression.
        /// </summary>
        public static readonly ExpressionInfo BarcodeValue = null;
        /// <summary>
        /// Default value of NewSection property for the textbox
        /// </summary>
        public static readonly bool NewSection = false;
        /// <summary>
        /// Unlike its neighbours, this field is static but not readonly. Code in the assembly can
        /// reassign it, and every later reader then sees the new value.
        /// </summary>
        public static Length ItemSize = Length.Empty;

        /// <summary>
        /// Default BorderStyle value, which is used to draw a reference line for chart.
        /// </summary>
        public static readonly BorderStyleDesigner ReferenceLineStyle = new BorderStyleDesigner(ExpressionInfo.FromString("Dotted"));

        /// <summary>
        /// Default BorderWidth value, which is used to draw a reference line for chart.
        /// </summary>
        public static readonly ExpressionInfo ReferenceLineWidth = ExpressionInfo.FromString("0.25pt");

        /// <summary>
        /// Default BorderColor value, which is used to draw a reference line for chart.
        /// </summary>
        public static readonly BorderColorDesigner ReferenceLineColor = new BorderColorDesigner(ExpressionInfo.FromString("DarkGray"));

        /// <summary>
        /// Default BorderStyle value, which is used to draw a axis line for chart.
        /// </summary>
        public static readonly BorderStyleDesigner AxisLineStyle = new BorderStyleDesigner(ExpressionInfo.FromString("Solid"));

        /// <summary>
        /// Default BorderColor value, which is used to draw a axis line for chart.
        /// </summary>
        public static readonly BorderColorDesigner AxisLineColor = new BorderColorDesigner(ExpressionInfo.FromString("DarkGray"));

        /// <summary>
        /// Defaul IsDisabled value.
        /// </summary>
        public static readonly ExpressionInfo Disabled = ExpressionInfo.FromString(bool.FalseString);

        /// <summary>
        /// Defaul ResetPageNumber value.
        /// </summary>
        public static readonly ExpressionInfo ResetPageNumber = ExpressionInfo.FromString(bool.FalseString);

        /// <summary>
        /// Default value of frozen rows
        /// </summary>
        public static readonly int FrozenRows = 0;

        /// <summary>
        /// Default value of frozen columns
        /// </summary>
        public static readonly int FrozenColumns = 0;

        /// <summary>
        /// Default value of MapColorScaleHidden property of the map
        /// </summary>
        public static readonly ExpressionInfo MapColorScaleHidden = ExpressionInfo.FromString(false.ToString());

        #endregion Miscellaneous
        #endregion
    }
}
