/*
 * Holds the default values that the report designer uses for report item, text, border,
 * background, paging, grid and data-output properties. Most members are static readonly fields set
 * once when the class is first used, and each read returns that same instance. Text-based defaults
 * are expression strings turned into ExpressionInfo objects through ExpressionInfo.FromString.
 * Four Length members (ColumnSpacing, GridSpacing, BarcodeBarHeight, SupplementSpacingDefault) are
 * instead properties that ask the DesignerCultureService from GlobalServices on every read, so
 * their values follow whichever service is registered at that moment.
 */
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Runtime;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Utilities;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Static container only: it has no constructor or methods, and callers read the fields
    /// directly.
    /// </summary>
    internal static class DesignerDefaults
    {
        /// <summary>
        /// Lengths are written as expression text with a unit suffix, here zero points, and are
        /// kept as ExpressionInfo rather than as a parsed Length.
        /// </summary>
        public static readonly ExpressionInfo Padding = ExpressionInfo.FromString("0pt");
        public static readonly ExpressionInfo DefaultBorderColor = ExpressionInfo.FromString("Black");
        public static readonly ExpressionInfo BorderColor = ExpressionInfo.FromString("");
        /// <summary>
        /// Both a Default-prefixed member and an unprefixed member exist for border style, colour
        /// and width, and they hold different expression strings, so callers must pick the one they
        /// mean.
        /// </summary>
        public static readonly ExpressionInfo DefaultBorderStyle = ExpressionInfo.FromString("None");
        /// <summary>
        /// Lines get a solid style by default, unlike the general border style default of None.
        /// </summary>
        public static readonly ExpressionInfo DefaultLineBorderStyle = ExpressionInfo.FromString("Solid");
        public static readonly ExpressionInfo BorderStyle = ExpressionInfo.FromString("");

        public static readonly ExpressionInfo DefaultBorderWidth = ExpressionInfo.FromString("1pt");
        public static readonly ExpressionInfo BorderWidth = ExpressionInfo.FromString("");

        public static readonly ExpressionInfo FontFamily = ExpressionInfo.FromString("Arial");
        public static readonly ExpressionInfo FontSize = ExpressionInfo.FromString("10pt");
        public static readonly ExpressionInfo FontStyle = ExpressionInfo.FromString("Normal");
        public static readonly ExpressionInfo FontWeight = ExpressionInfo.FromString("Normal");

        public static readonly ExpressionInfo BackgroundRepeat = ExpressionInfo.FromString("Repeat");
        public static readonly ExpressionInfo BackgroundMIMEType = ExpressionInfo.FromString("");
        public static readonly ImageSource BackgroundSource = ImageSource.External;
        public static readonly ImageSource ImageSource = ImageSource.External;
        public static readonly ImageSizing ImageSizing = ImageSizing.AutoSize;
        public static readonly ExpressionInfo BackgroundValue = ExpressionInfo.FromString("");
        public static readonly ExpressionInfo BackgroundColor = ExpressionInfo.FromString("");
        public static readonly ExpressionInfo BackgroundGradientType = ExpressionInfo.FromString("None");

        public static readonly ExpressionInfo Format = ExpressionInfo.FromString("");
        public static readonly ExpressionInfo TextDecoration = ExpressionInfo.FromString("None");
        public static readonly ExpressionInfo TextAlign = ExpressionInfo.FromString("General");
        public static readonly ExpressionInfo TextJustify = ExpressionInfo.FromString("Auto");
        public static readonly ExpressionInfo VerticalAlign = ExpressionInfo.FromString("Top");
        public static readonly ExpressionInfo Color = ExpressionInfo.FromString("Black");
        public static readonly ExpressionInfo LineHeight = ExpressionInfo.FromString("1pt");

        public static readonly ExpressionInfo LineSpacing = ExpressionInfo.FromString("");
        public static readonly ExpressionInfo ShadowOffset = ExpressionInfo.FromString("0pt");
        public static readonly ExpressionInfo CharacterSpacing = ExpressionInfo.FromString("");
        public static readonly ExpressionInfo Direction = ExpressionInfo.FromString("LTR");
        public static readonly ExpressionInfo WrapMode = ExpressionInfo.FromString("WordWrap");

        public static readonly ExpressionInfo WritingMode = ExpressionInfo.FromString("lr-tb");
        public static readonly ExpressionInfo Language = ExpressionInfo.FromString("");
        public static readonly ExpressionInfo UnicodeBiDi = ExpressionInfo.FromString("Normal");
        public static readonly ExpressionInfo Calendar = ExpressionInfo.FromString("Gregorian");
        public static readonly ExpressionInfo NumeralLanguage = ExpressionInfo.FromString("");
        public static readonly ExpressionInfo NumeralVariant = ExpressionInfo.FromString("1");
        /// <summary>
        /// bool.ToString() gives "False" in every culture, so this expression text does not depend
        /// on the current culture; Checked, Disabled, ResetPageNumber and MapColorScaleHidden are
        /// built the same way.
        /// </summary>
        public static readonly ExpressionInfo Hidden = ExpressionInfo.FromString(false.ToString());

        public static readonly ExpressionInfo DefaultRoundingRadius = ExpressionInfo.FromString("");
        public static readonly ExpressionInfo RoundingRadius = ExpressionInfo.FromString("");
        public static readonly ExpressionInfo DefaultShapeStyle = ExpressionInfo.FromString("Rectangle");
        public static readonly ExpressionInfo UprightInVerticalText = ExpressionInfo.FromString("None");

        /// <summary>
        /// Page-break defaults are off, and NewPage starts as NotSet rather than naming a specific
        /// page.
        /// </summary>
        public static readonly bool PageBreakAtStart = false;
        public static readonly bool PageBreakAtEnd = false;
        public static readonly StartNewPage NewPage = StartNewPage.NotSet;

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
        /// The orphan-prevention flags default to true, while the repeat flags around them default
        /// to false.
        /// </summary>
        public static readonly bool PreventOrphanedHeader = true;
        public static readonly bool TablePreventOrphanedHeader = true;
        public static readonly bool PreventOrphanedFooter = true;
        public static readonly bool RepeatOnNewPage = false;
        public static readonly bool MergeTransactions = false;
        public static readonly bool SubstituteThemeOnSubreport = false;

        /// <summary>
        /// Designer grid defaults: dotted grid, snapping to the grid off and snapping to lines on.
        /// </summary>
        public static readonly GridMode GridMode = GridMode.Dots;
        public static readonly bool SnapToGrid = false;
        public static readonly bool SnapToLines = true;
        /// <summary>
        /// Requires DesignerCultureService to be registered. If it is missing, the as-cast yields
        /// null and reading this property or GridSpacing throws NullReferenceException.
        /// </summary>
        public static Length ColumnSpacing => (GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService).ColumnSpacingDefault;
        public static Length GridSpacing => (GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService).GridSpacingDefault;

        /// <summary>
        /// Uses null-conditional access with a Length.Empty fallback, so this property and
        /// SupplementSpacingDefault still return a value when the culture service is absent.
        /// </summary>
        public static Length BarcodeBarHeight => (GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService)?.ZeroLength ?? Length.Empty;

        public static Length SupplementSpacingDefault => (GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService)?.ZeroLength ?? Length.Empty;
        public static readonly CollateBy CollateBy = CollateBy.Copy;
        /// <summary>
        /// Location and margin defaults are Length.Empty, not a zero length from the culture
        /// service.
        /// </summary>
        public static readonly Length LocationLeft = Length.Empty;
        public static readonly Length LocationTop = Length.Empty;
        public static readonly Length Margins = Length.Empty;

        /// <summary>
        /// Report items default to Auto output, while detail, cell and data-instance elements
        /// default to Output.
        /// </summary>
        public static readonly DataElementOutput DataElementOutput = DataElementOutput.Auto;
        public static readonly DataElementOutput DetailDataElementOutput = DataElementOutput.Output;
        public static readonly DataElementOutput CellDataElementOutput = DataElementOutput.Output;
        public static readonly DataElementOutput DataInstanceElementOutput = DataElementOutput.Output;
        public static readonly LayoutDirection LayoutDirection = LayoutDirection.LTR;

        public static readonly DataElementStyle DataElementStyleTextBox = DataElementStyle.Auto;
        public static readonly DataElementStyle DataElementStyleReport = DataElementStyle.AttributeNormal;

        /// <summary>
        /// Column count defaults to 1, not 0, so layouts that divide by it get a usable value.
        /// </summary>
        public static readonly int AutoRefresh = 0;
        public static readonly int GroupsBeforeRowHeaders = 0;
        public static readonly int Columns = 1;

        /// <summary>
        /// Unlike the FromString defaults, this uses Parse with a Text result type on the enum
        /// member name. Collapsed.ToString() yields "Collapsed", so the resulting expression
        /// evaluates to that text.
        /// </summary>
        public static readonly ExpressionInfo TextBoxInitialToggleState = ExpressionInfo.Parse(TextBoxDesigner.InitialToggleStateValue.Collapsed.ToString(), ExpressionResultType.Text);

        /// <summary>
        /// Declared const rather than static readonly, so it is a compile-time constant that can be
        /// used where a constant is required, such as switch labels or default parameter values.
        /// </summary>
        public const ContentAlignment CheckAlignment = ContentAlignment.MiddleLeft;

        public static readonly ExpressionInfo Checked = ExpressionInfo.FromString(false.ToString());

        public static readonly ChartPalette Palette = ChartPalette.Default;

        /// <summary>
        /// The barcode value default is null rather than an expression, so readers must handle null
        /// before using it.
        /// </summary>
        public static readonly ExpressionInfo BarcodeValue = null;

        public static readonly bool NewSection = false;
        /// <summary>
        /// Not readonly: any code can assign a new Length here, and every later reader sees the
        /// changed value.
        /// </summary>
        public static Length ItemSize = Length.Empty;

        /// <summary>
        /// Image alignment defaults anchor the image to the top-left.
        /// </summary>
        public static readonly ExpressionInfo ImageHorizontalAlignment = ExpressionInfo.FromString("Left");
        public static readonly ExpressionInfo ImageVerticalAlignment = ExpressionInfo.FromString("Top");
        public static readonly bool RepeatToFill = false;
        public static readonly bool PrintAtBottom = false;
        /// <summary>
        /// Reference and axis line styles and colours are wrapped once in designer objects here,
        /// and every caller receives those same wrapper instances.
        /// </summary>
        public static readonly BorderStyleDesigner ReferenceLineStyle = new BorderStyleDesigner(ExpressionInfo.FromString("Dotted"));
        public static readonly ExpressionInfo ReferenceLineWidth = ExpressionInfo.FromString("0.25pt");
        public static readonly BorderColorDesigner ReferenceLineColor = new BorderColorDesigner(ExpressionInfo.FromString("DarkGray"));
        public static readonly BorderStyleDesigner AxisLineStyle = new BorderStyleDesigner(ExpressionInfo.FromString("Solid"));
        public static readonly BorderColorDesigner AxisLineColor = new BorderColorDesigner(ExpressionInfo.FromString("DarkGray"));
        public static readonly ExpressionInfo Disabled = ExpressionInfo.FromString(false.ToString());
        public static readonly ExpressionInfo ResetPageNumber = ExpressionInfo.FromString(false.ToString());
        /// <summary>
        /// Zero frozen rows and columns means no rows or columns are frozen by default.
        /// </summary>
        public static readonly int FrozenRows = 0;
        public static readonly int FrozenColumns = 0;
        public static readonly ExpressionInfo MapColorScaleHidden = ExpressionInfo.FromString(false.ToString());
    }
}
