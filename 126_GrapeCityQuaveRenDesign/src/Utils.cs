/*
 * Static helpers for the report designer. They clone objects, read a Guid from a stream, and find
 * the edited PageReport and its designers through the site's IDesignerHost. Most of the code
 * paints the design surface: the public DrawGrid turns grid spacing from twips into pixel
 * positions with ConversionService and MakeStreamOfFloats, then draws dots or lines, and can add
 * major lines on top. Size comparisons allow just under one twip of tolerance. RenderBorders uses
 * the border-adjusted rectangles, the shape checks and the rounding lookups here to choose between
 * one rectangle stroke, an ellipse stroke or four separately drawn sides.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.DataBindings;
using GrapeCity.QuaveRen.Design.ToolboxIcons;
using GrapeCity.QuaveRen.PageReportModel;
using DataDynamics.Reports.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Expressions.Utility;

namespace GrapeCity.QuaveRen.Design;

internal static partial class Utils
{
  private const string CalendarPrefix = "calendar:";
  private const int XBorderWidth = 1;
  internal const string DefaultFontFamily = "Arial";
  internal const float DefaultFontHeight = 10f;
  private const string _fieldsCollectionName = "Fields";
  private const string _globalsCollectionName = "Globals";
  private const string _parametersCollectionName = "Parameters";
  private const string _userCollectionName = "User";
  private const string _globalsPrefix = "&";
  private const string _parametersPrefix = "@";
  private const char EscapeSymbol = '\\';
  /// <summary>
  /// Matches references to Fields or Parameters items that end in a Value access, capturing the
  /// whole match as Expression, the collection name as ExpressionType and the item name as Field.
  /// </summary>
  private const string FieldsAndParametersRegularExpressionStr = "(?<Expression>((?<ExpressionType>(Fields|Parameters))[\\W]+(?:Item[^\"]+[\"])?(?<Field>(?(?<=!)([^(\\.|\\() ]+)|(?<=\")([^\"](\"\")?)+))((([\\W]+Properties)?[(\" ]+Value[)\" ]+)|([\\W]+Value))))+";
  private static List<Regex> _regularExpressions;

  /// <summary>
  /// Clone object by serialization and deserialization.
  /// </summary>
  /// <param name="original">Object to clone.</param>
  /// <returns>Cloned object.</returns>
  public static object Clone(object original)
  {
    if (original == null) throw new ArgumentNullException(nameof(original));

    // Objects that clone themselves are trusted to do so, and only the rest go through the generic
    // copy.
    if (original is ICloneable cloneable)
      return cloneable.Clone();

    object retVal = null;
    try
    {
      // The predicate passed to the copy picks out ISite instances, so site objects reached from
      // the graph get special handling rather than the default treatment.
      retVal = ObjectExtensions.Copy(original, o => o is ISite);
    }
    catch (Exception)
    {
      new NameValueCollection().Add(@"Utils.Clone", @"Object deserialization failed");
    }
    // Any exception thrown during the copy leaves retVal as null, so callers must handle a null
    // result for objects that cannot be copied.
    return retVal;
  }

  /// <summary>
  /// Reads guid from the stream.
  /// </summary>
  /// <param name="stream">Stream to read guid.</param>
  /// <returns>Guid object.</returns>
  public static Guid ReadGuidFromStream(Stream stream)
  {
    if (stream == null) throw new ArgumentNullException(nameof(stream));

    byte[] tmp = new byte[16];

    // All 16 bytes must arrive from this single Read call, or an InvalidOperationException is
    // thrown. The buffer is then passed unchanged to the Guid(byte[]) constructor.
    if (stream.Read(tmp, 0, 16) != 16) throw new InvalidOperationException(@"Invalid stream content: expecting 16 bytes");

    return new Guid(tmp);
  }

  /// <summary>
  /// Gets the SnapToLines property of Report being designed if property exists, returns false otherwise.
  /// </summary>
  /// <param name="component">Component that is part of Report hierarchy.</param>
  /// <returns>True if snap to lines is enabled.</returns>
  public static bool GetSnapToLines(IComponent component)
  {
    // Each link in the chain (component, site, designer host, PageReport root, ReportDesigner for
    // root.Report) must be present and of the expected type. If any one is missing, the method
    // falls through to false instead of throwing.
    if (component != null && component.Site != null && component.Site.GetService(typeof(IDesignerHost)) is IDesignerHost designerHost && designerHost.RootComponent is PageReport rootComponent && designerHost.GetDesigner(rootComponent.Report) is DdrDesigner.Designers.ReportDesigner reportDesigner)
      return reportDesigner.SnapToLines;

    return false;
  }

  /// <summary>
  /// Gets the SnapToGrid property of Report being designed if property exists, returns false otherwise.
  /// </summary>
  /// <param name="component">Component that is part of Report hierarchy.</param>
  /// <returns>True if snap to grid is enabled.</returns>
  public static bool GetSnapToGrid(IComponent component)
  {
    if (component != null && component.Site != null && component.Site.GetService(typeof(IDesignerHost)) is IDesignerHost designerHost && designerHost.RootComponent is PageReport rootComponent && designerHost.GetDesigner(rootComponent.Report) is DdrDesigner.Designers.ReportDesigner reportDesigner)
      return reportDesigner.SnapToGrid;

    return false;
  }

  /// <summary>
  /// Gets PageReport instance from the Component or null if you can't determine owner report.
  /// </summary>
  /// <param name="component">Component that is part of Report hierarchy.</param>
  /// <returns>PageReport instance.</returns>
  public static PageReport GetReportDefinition(IComponent component)
  {
    // Returns null when the component has no site, the site offers no IDesignerHost, or the host's
    // root component is not a PageReport.
    return component is not { Site: not null } || component.Site.GetService(typeof(IDesignerHost)) is not IDesignerHost designerHost || designerHost.RootComponent is not PageReport rootComponent ? null : rootComponent;
  }

  /// <summary>
  /// Gets ReportDefinitionDesigner instance from the Component or null if you can't determine owner report.
  /// </summary>
  /// <param name="component">Component that is part of the report hierarchy.</param>
  /// <returns></returns>
  public static DdrDesigner.Designers.ReportDefinitionDesigner GetReportDefinitionDesigner(IComponent component)
  {
    // Unlike the snap helpers, this asks the host for the designer of the PageReport root itself,
    // not of its Report. It yields null when that designer is not a ReportDefinitionDesigner.
    return component is not { Site: not null } || component.Site.GetService(typeof(IDesignerHost)) is not IDesignerHost designerHost || designerHost.RootComponent is not PageReport rootComponent ? null : designerHost.GetDesigner(rootComponent) as DdrDesigner.Designers.ReportDefinitionDesigner;
  }

  /// <summary>
  /// Lazily yields initialElement, initialElement + step, and so on, stopping before upperBound.
  /// For example, (1440, 1440, 5000) yields 1440, 2880 and 4320. A step of zero or less never
  /// reaches the bound, so callers must pass a positive spacing.
  /// </summary>
  internal static IEnumerable<float> MakeStreamOfFloats(float initialElement, float step, float upperBound)
  {
    float el = initialElement;
    while (el < upperBound)
    {
      yield return el;
      el += step;
    }
  }

  private static void DrawGrid(float gridSpacingInTwips, Size areaInPx, ConversionService conversionService, Pen pen, Graphics g)
  {
    // The pixel area is first turned into twips so grid positions are produced in design units,
    // then each one is mapped back to a pixel coordinate for drawing.
    float xBoundInTwips = conversionService.XToDesignTwips(areaInPx.Width);
    float yBoundInTwips = conversionService.YToDesignTwips(areaInPx.Height);
    // Lines start at one spacing rather than at zero, so no grid line is drawn on the top or left
    // edge.
    var lineStartsX = MakeStreamOfFloats(gridSpacingInTwips, gridSpacingInTwips, xBoundInTwips);
    var lineStartsY = MakeStreamOfFloats(gridSpacingInTwips, gridSpacingInTwips, yBoundInTwips);

    lineStartsX.Select(conversionService.HorizontalTwipsToDisplayUnits).ForEach(
        posInPixels => g.DrawLine(pen, posInPixels, 0, posInPixels, areaInPx.Height - 2));

    lineStartsY.Select(conversionService.VerticalTwipsToDisplayUnits).ForEach(
        posInPixels => g.DrawLine(pen, 0, posInPixels, areaInPx.Width - 2, posInPixels));
  }

  private static void DrawDots(Graphics graphics, float gridSpacingInTwips, Size areaInPx, ConversionService conversionService, Color dotColor)
  {
    float xBoundInTwips = conversionService.XToDesignTwips(areaInPx.Width);
    float yBoundInTwips = conversionService.YToDesignTwips(areaInPx.Height);

    // Unlike lines, dots start at zero. Any position that rounds to or past the area edge is cut
    // off by TakeWhile.
    IEnumerable<int> pixelsInX = MakeStreamOfFloats(0.0F, gridSpacingInTwips, xBoundInTwips).
        Select(conversionService.HorizontalTwipsToDisplayUnits).
        TakeWhile(c => c < areaInPx.Width);

    // The Y positions are put into an array because they are enumerated once for every X column.
    // The X sequence is consumed only once and stays lazy.
    int[] pixelsInY = MakeStreamOfFloats(0.0F, gridSpacingInTwips, yBoundInTwips)
        .Select(conversionService.VerticalTwipsToDisplayUnits)
        .TakeWhile(c => c < areaInPx.Height)
        .ToArray();

    using (var dotPen = new Pen(dotColor))
    {
      foreach (var x in pixelsInX)
      {
        foreach (var y in pixelsInY)
        {
          // A half-pixel rectangle renders as a single-pixel dot at each grid crossing.
          graphics.DrawRectangle(dotPen, x, y, 0.5f, 0.5f);
        }
      }
    }
  }

  public static void DrawGrid(Graphics graphics, Rectangle area, DdrDesigner.Designers.ReportDesigner reportDesigner, Color backColor, ConversionService conversionService, bool majorLines)
  {
    Length gridSpacing = reportDesigner.GridSpacing;
    GridMode gridMode = reportDesigner.GridMode;
    float gridSpacingInTwips = gridSpacing.ToTwips();

    // Backgrounds with brightness below 0.5 count as dark, and every grid color then switches to
    // white so the grid stays visible.
    bool darkBackColor = backColor.GetBrightness() < 0.5;
    switch (gridMode)
    {
      case GridMode.Dots:
        Color regularColor = darkBackColor
                                    ? Color.White
                                    : DataDynamics.Globalization.Globals.DotColor;
        DrawDots(graphics, gridSpacingInTwips, area.Size, conversionService,
                regularColor);
        break;
      case GridMode.Lines:

        using (var pen = new Pen(
            darkBackColor
                ? Color.White
                : DataDynamics.Globalization.Globals.RegularGridLineColor))
        {
          DrawGrid(gridSpacingInTwips, area.Size, conversionService, pen, graphics);
        }
        break;
      default:
        // An unknown mode throws before any major lines are drawn.
        throw new ArgumentException(@"Unknown gridMode: " + gridMode);
    }

    if (majorLines)
    {
      // Major lines fall at whole ruler units: one inch for Imperial rulers, one centimeter for
      // Metric, and otherwise the conversion service's default unit. Any unit other than
      // centimeter is measured as one inch.
      float majorGridLineSize = GetOriginalUnitSizeInTwips(
            reportDesigner.RulerUnits == MeasurementUnits.Imperial ? Length.Unit.Inch :
            reportDesigner.RulerUnits == MeasurementUnits.Metric ?
            Length.Unit.Centimeter : conversionService.DefaultLengthUnit);
      using (var pen = new Pen(darkBackColor
                ? Color.White
                : DataDynamics.Globalization.Globals.MajorGridLineColor))
      {
        // Major lines are drawn after the regular grid, so they paint over it.
        DrawGrid(majorGridLineSize, area.Size, conversionService, pen, graphics);
      }
    }
  }

  public static bool NeedsMajorLines(IComponent component)
  {
    // Only fixed pages, bodies and page headers or footers get major grid lines. Every other
    // component shows just the regular grid.
    return component is FixedPage || component is Body || component is PageHeaderFooter;
  }

  /// <summary>
  /// Returns size of one unit of the measurement. Inch and centimeter only supported.
  /// </summary>
  /// <param name="unit"></param>
  /// <returns></returns>
  private static float GetOriginalUnitSizeInTwips(Length.Unit unit)
  {
    switch (unit)
    {
      case Length.Unit.Centimeter:
        return TwipsInCentimeter;
      case Length.Unit.Inch:
        return TwipsInInch;
      default:
        return TwipsInInch;
    }
  }

  /// <summary>
  /// Returns decimal representation of size in the original units.
  /// </summary>
  /// <param name="size"></param>
  /// <returns></returns>
  internal static decimal GetOriginalUnitSizeInDecimal(Length size)
  {
    // The size is expressed in the unit it was originally entered in. Any unit other than inch or
    // centimeter gives 0.
    switch (size.OriginalUnit)
    {
      case Length.Unit.Inch:
        return (decimal)size.ToInches();
      case Length.Unit.Centimeter:
        return (decimal)size.ToCentimeters();
      default:
        return 0;
    }
  }

  /// <summary>
  /// The Length overloads convert both operands to twips and defer to the float versions, so every
  /// comparison uses the same twips tolerance.
  /// </summary>
  internal static bool ApproxLess(Length op1, Length op2)
  {
    return ApproxLess(op1.ToTwips(), op2.ToTwips());
  }

  internal static bool ApproxLess(float op1, float op2)
  {
    // Strictly less only when op2 exceeds op1 by more than the threshold. For example, 100 vs
    // 100.5 twips gives false, because 0.5 is within tolerance.
    return op2 - op1 > threshold;
  }

  internal static bool ApproxLessOrEquals(Length op1, Length op2)
  {
    return ApproxLessOrEquals(op1.ToTwips(), op2.ToTwips());
  }

  internal static bool ApproxLessOrEquals(float op1, float op2)
  {
    // True when op1 is below op2 or within the threshold above it. So 101.5 vs 101 counts as
    // less-or-equal.
    return op2 - op1 >= -threshold;
  }

  internal static bool ApproxEquals(Length op1, Length op2)
  {
    return ApproxEquals(op1.ToTwips(), op2.ToTwips());
  }

  internal static bool ApproxEquals(float op1, float op2)
  {
    // Values that differ by at most threshold twips count as equal. For example, 720 and 720.9 are
    // equal.
    return Math.Abs(op2 - op1) <= threshold;
  }

  internal static bool ApproxGreater(Length op1, Length op2)
  {
    return ApproxGreater(op1.ToTwips(), op2.ToTwips());
  }

  internal static bool ApproxGreater(float op1, float op2)
  {
    return op1 - op2 > threshold;
  }

  internal static bool ApproxGreaterOrEquals(Length op1, Length op2)
  {
    return ApproxGreaterOrEquals(op1.ToTwips(), op2.ToTwips());
  }

  internal static bool ApproxGreaterOrEquals(float op1, float op2)
  {
    return op1 - op2 >= -threshold;
  }

  private const float Epsilon = 0.00001F;
  /// <summary>
  /// Tolerance in twips used by every Approx comparison. It is just under one twip, so differences
  /// smaller than a twip are ignored.
  /// </summary>
  private const float threshold = 0.999f;

  private const string DisplayName = "DisplayName";
  /// <summary>
  /// Gets the displayed name by component type
  /// </summary>
  /// <param name="type"></param>
  /// <returns></returns>
  public static string GetDisplayNameForType( Type type )
  {
    if (type == null)
      throw new ArgumentException("the type can't be null","type");

    // Only attributes declared directly on the type are read, because inherited ones are excluded.
    // The first DisplayNameAttribute wins.
    var nameAttributes = type.GetCustomAttributes(typeof(DisplayNameAttribute),false) as DisplayNameAttribute[];
    if((nameAttributes != null) && ( nameAttributes.Length > 0 ) )
    {
      return nameAttributes[0].DisplayName;
    }

    // Without the attribute, the full type name is reduced to the part after its last dot. A name
    // with no dot, or with a dot only at index 0, is returned whole.
    var ret = type.ToString();
    int pos = ret.LastIndexOf(".");
    if(pos > 0)
      ret = ret.Substring(pos + 1);

    return ret;
  }
  /// <summary>
  /// Gets the displayed name by full component type name
  /// </summary>
  /// <param name="type">Full component type name</param>
  /// <returns></returns>
  public static string GetDisplayNameForType(string type)
  {
    // A type string such as "A.B.Shape, Assembly" is split at commas and the namespace is dropped
    // from its first part, giving "Shape". A null string throws from Split, and an empty string
    // gives an empty result.
    string[] results = type.Split(',');
    if (results.Length == 0)
      return string.Empty;

    var ret = results[0];

    int pos = ret.LastIndexOf(".");
    if (pos > 0)
      ret = ret.Substring(pos + 1);

    return ret;
  }

  public static bool IsValidCLRIdentifier(string identifier)
  {
    if (string.IsNullOrEmpty(identifier)) return false;

    // Besides a leading digit, a leading underscore is also rejected. After the first character,
    // letters, digits and underscores are allowed.
    if ((char.IsDigit(identifier, 0))||(identifier[0]=='_'))
      return false;

    for (int i = 0; i < identifier.Length; ++i)
    {
      if ( !char.IsLetterOrDigit(identifier,i) && identifier[i] != '_')
        return false;
    }

    return true;
  }

  /// <summary>
  /// Extends rectangle by grid borders width.
  /// </summary>
  internal static Rectangle MakeClientRect(Rectangle bounds, ReportComponentDesigner.ComponentBorders borders)
  {
    // Each side grows outward by half its border width, using integer division. For example, a
    // left width of 3 and a right width of 5 move X left by 1 and widen the rectangle by 3.
    Rectangle clientRect = bounds;

    int leftBorderAdjustment = borders.GetWidth(ReportComponentDesigner.Border.Left) / 2;
    int topBorderAdjustment = borders.GetWidth(ReportComponentDesigner.Border.Top) / 2;
    int rightBorderAdjustment = borders.GetWidth(ReportComponentDesigner.Border.Right) / 2;
    int bottomBorderAdjustment = borders.GetWidth(ReportComponentDesigner.Border.Bottom) / 2;

    clientRect.X -= leftBorderAdjustment;
    clientRect.Width += leftBorderAdjustment + rightBorderAdjustment;

    clientRect.Y -= topBorderAdjustment;
    clientRect.Height += topBorderAdjustment + bottomBorderAdjustment;

    return clientRect;
  }

  /// <summary>
  /// Draws the component designer borders 
  /// </summary>
  public static void RenderBorders(Graphics graphics, ReportComponentDesigner designer)
  {
    // Full opacity means alpha 255.
    RenderBorders(graphics, designer, 1F);
  }
  /// <summary>
  /// Draws the component designer borders 
  /// </summary>
  public static void RenderBorders(Graphics graphics, ReportComponentDesigner designer, float opacity)
  {
    // Nothing is drawn for a designer without a glyph, with empty control bounds, or whose
    // component is not sited.
    if (designer == null || designer.ControlGlyph == null || designer.ControlGlyph.ControlBounds.IsEmpty) return;
    if (designer.Component == null || designer.Component.Site == null) return;

    var outerClientRect = GetOuterClientRectangle(designer);
    var clientRect = GetClientRectangle(designer);
    bool rounded = HasRoundingRadius(designer);
    bool isEllipse = IsEllipse(designer);
    bool isRectangle = IsRectangle(designer);

    // The opacity is scaled to a 0 to 255 alpha and clamped. For example, 0.5 rounds to 128.
    // Values outside 0 to 1 are held at the limits.
    int alpha = (int)Math.Round((255 * opacity));
    alpha = Math.Min(255, Math.Max(0, alpha));
    var styleTop = designer.BorderStyles.GetStyle(ReportComponentDesigner.Border.Top);
    var styleLeft = designer.BorderStyles.GetStyle(ReportComponentDesigner.Border.Left);
    // Fast path: a plain box whose four sides share one drawable style, with top matched against
    // bottom and left against right. Rounded boxes, ellipses and rectangle shapes always take the
    // general route.
    if (!rounded && !isEllipse && !isRectangle &&
       ( styleTop == BorderStyle.Solid || styleTop == BorderStyle.Dashed
        || styleTop == BorderStyle.DashDot || styleTop == BorderStyle.DashDotDot || styleTop == BorderStyle.Dotted || styleTop == BorderStyle.Double )
       && styleTop == styleLeft
       && styleTop == designer.BorderStyles.GetStyle(ReportComponentDesigner.Border.Bottom)
       && styleLeft == designer.BorderStyles.GetStyle(ReportComponentDesigner.Border.Right)
       )
    {
      int w = designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Top);
      var clr = designer.BorderStyles.GetColor(ReportComponentDesigner.Border.Top);
      if (w == designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Left) 
        && w == designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Bottom)
        && w == designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Right)
        && clr == designer.BorderStyles.GetColor(ReportComponentDesigner.Border.Left)
        && clr == designer.BorderStyles.GetColor(ReportComponentDesigner.Border.Bottom)
        && clr == designer.BorderStyles.GetColor(ReportComponentDesigner.Border.Right))
      {
        // The alpha can only lower the border color's own transparency, never raise it.
        clr = Color.FromArgb(Math.Min(alpha, clr.A), clr);
        // With identical width and color on every side, one rectangle stroke around the control
        // bounds replaces four separate sides.
        RenderBorder(graphics, designer, styleTop, w, clr);
        return;
      }
    }
    if (isEllipse)
    {
      // An ellipse is drawn with the left border's width, style and color only.
      RenderEllipseBorder(graphics, designer, alpha);
    }
    else
    {
      // In every other case each side is drawn on its own from the outer and inner rectangles, in
      // the order top, left, bottom, right.
      RenderBorder(graphics, designer, outerClientRect, clientRect, ReportComponentDesigner.Border.Top, alpha);
      RenderBorder(graphics, designer, outerClientRect, clientRect, ReportComponentDesigner.Border.Left, alpha);
      RenderBorder(graphics, designer, outerClientRect, clientRect, ReportComponentDesigner.Border.Bottom, alpha);
      RenderBorder(graphics, designer, outerClientRect, clientRect, ReportComponentDesigner.Border.Right, alpha);
    }
  }

  private static void RenderEllipseBorder(Graphics graphics, ReportComponentDesigner designer, int alpha)
  {
    int width = designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Left);
    // A zero-width border draws nothing.
    if (width == 0) return;

    BorderStyle style = designer.BorderStyles.GetStyle(ReportComponentDesigner.Border.Left);
    Color color = designer.BorderStyles.GetColor(ReportComponentDesigner.Border.Left);

    using (var pen = CreateBorderPen(style, color, width))
    {
      CalculatePenColors(style, ReportComponentDesigner.Border.Left, color, out var color0, out var color1);

      Region clip = null;
      // For borders wider than two pixels, drawing is clipped to an ellipse grown by half the pen
      // width, rounded. This keeps the outer half of a thick stroke inside a smooth ellipse
      // boundary.
      if (width > 2)
      {
        var controlClient = designer.ControlGlyph.ControlBounds;
        var borderOuterShift = (int)Math.Round(width / 2.0);
        controlClient.Inflate(borderOuterShift, borderOuterShift);
        var ellipse = new GraphicsPath();
        ellipse.AddEllipse(controlClient);
        // The current clip is saved before it is narrowed and restored after drawing, so later
        // painting on the same Graphics is not limited to the ellipse.
        clip = graphics.Clip;
        graphics.SetClip(ellipse, CombineMode.Intersect);
      }

      // Only the first computed pen color is used, with its alpha capped by the requested opacity.
      pen.Color = Color.FromArgb(Math.Min(alpha, color0.A), color0);
      graphics.DrawEllipse(pen, designer.ControlGlyph.ControlBounds);
      if (clip != null) graphics.Clip = clip;
    }
  }

  private static bool IsEllipse(ReportComponentDesigner designer)
  {
    // Designers that are not shape designers are never treated as ellipses.
    if (!(designer is DdrDesigner.Designers.ShapeDesigner shapeDesigner))
      return false;

    return shapeDesigner.IsEllipse;
  }

  private static bool IsRectangle(ReportComponentDesigner designer)
  {
    if (!(designer is DdrDesigner.Designers.ShapeDesigner shapeDesigner))
      return false;

    return shapeDesigner.IsRectangle;
  }

  /// <summary>
  /// Returns rectangle of the component designer including borders.
  /// </summary>
  /// <param name="designer"></param>
  /// <returns></returns>
  public static Rectangle GetOuterClientRectangle(ReportComponentDesigner designer)
  {
    // Each side grows outward by half its border width (integer division), so the rectangle covers
    // the outer half of every border stroke.
    var bounds = designer.ControlGlyph.ControlBounds;
    int leftBorderAdjustment = designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Left) / 2;
    int topBorderAdjustment = designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Top) / 2;
    int rightBorderAdjustment = designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Right) / 2;
    int bottomBorderAdjustment = designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Bottom) / 2;
    bounds.X -= leftBorderAdjustment;
    // 1 pixel is compensation for MigraDoc, because it doesn't render border lines inside of clip bounds
      bounds.Width += leftBorderAdjustment + rightBorderAdjustment + 1;

    bounds.Y -= topBorderAdjustment;
    // 1 pixel is compensation for MigraDoc, because it doesn't render border lines inside of clip bounds
    bounds.Height += topBorderAdjustment + bottomBorderAdjustment + 1;

    return bounds;
  }

  /// <summary> 
  /// Returns path of the rounded component designer
  /// </summary>
  /// <param name="designer"></param>
  /// <returns></returns>
  /// <param name="canvas"></param>
  /// <param name="clientRect"></param>
  public static GraphicsPath GetClipPathForDesigner(DdrDesigner.Designers.ReportItemDesigner designer, Graphics canvas, Rectangle clientRect)
  {
    // Only designers that support rounded corners get a path. Null means the caller should clip to
    // a plain rectangle.
    if (!(designer is IRoundedShapeDesigner roundedShapeDesigner))
      return null;

    // The Top lookup gives the top-left diameter in Width and the top-right in Height. The Bottom
    // lookup gives bottom-right in Width and bottom-left in Height.
    var radiusTopRight =
        GetRoundingsFromDesigner(designer, ReportComponentDesigner.Border.Top);
    var radiusBottomLeft =
        GetRoundingsFromDesigner(designer, ReportComponentDesigner.Border.Bottom);
    if (radiusTopRight.Width == 0 && radiusTopRight.Height == 0 && radiusBottomLeft.Width == 0 && radiusBottomLeft.Height == 0)
      return null;

    // Corners are visited clockwise from top-left. Each arc has its diameter as both width and
    // height, and a straight edge connects the corners. A zero diameter skips the arc, so that
    // corner stays square.
    var path = new GraphicsPath();
    float roundRectDia = radiusTopRight.Width;
    if (roundRectDia > 0)
      path.AddArc(clientRect.Left, clientRect.Top, roundRectDia, roundRectDia, 180, 90);

    path.AddLine(new Point(clientRect.Left, clientRect.Top), new Point(clientRect.Right, clientRect.Top));

    roundRectDia = radiusTopRight.Height;
    if (roundRectDia > 0)
      path.AddArc(clientRect.Right - roundRectDia, clientRect.Top, roundRectDia, roundRectDia, 270, 90);

    path.AddLine(new Point(clientRect.Right, clientRect.Top), new Point(clientRect.Right, clientRect.Bottom));

    roundRectDia = radiusBottomLeft.Width;
    if (roundRectDia > 0)
      path.AddArc(clientRect.Right - roundRectDia, clientRect.Bottom - roundRectDia, roundRectDia, roundRectDia, 0, 90);

    path.AddLine(new Point(clientRect.Right, clientRect.Bottom), new Point(clientRect.Left, clientRect.Bottom));

    roundRectDia = radiusBottomLeft.Height;
    if (roundRectDia > 0)
      path.AddArc(clientRect.Left, clientRect.Bottom - roundRectDia, roundRectDia, roundRectDia, 90, 90);

    path.AddLine(new Point(clientRect.Left, clientRect.Bottom), new Point(clientRect.Left, clientRect.Top));
    return path;
  }

  public static Rectangle GetClientRectangle(DdrDesigner.Designers.ReportComponentDesigner designer)
  {
    if (designer == null || designer.ControlGlyph == null) 
      return Rectangle.Empty;

    // Starts from the glyph's clip bounds rather than its control bounds, and shrinks inward to
    // the area inside the borders.
    var bounds = designer.ControlGlyph.ClipBounds;

    // Left and top are inset by at least one pixel even with no border. For example, width 0 gives
    // 1 and width 3 gives 1.
    int leftBorderAdjustment = Math.Max(1, designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Left) / 2);
    int topBorderAdjustment = Math.Max(1, designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Top) / 2);
    // Right and bottom are inset by half the width rounded up, so odd widths are fully covered.
    // Width 3 gives 2, so a 3-pixel border on both left and right narrows the rectangle by 3.
    int rightBorderAdjustment = GetAdjustedWidth(designer, ReportComponentDesigner.Border.Right);
    int bottomBorderAdjustment = GetAdjustedWidth(designer, ReportComponentDesigner.Border.Bottom);

    bounds.X += leftBorderAdjustment;
    bounds.Width -= leftBorderAdjustment + rightBorderAdjustment;

    bounds.Y += topBorderAdjustment;
    bounds.Height -= topBorderAdjustment + bottomBorderAdjustment;

    return bounds;
  }

  private static int GetAdjustedWidth(ReportComponentDesigner designer, ReportComponentDesigner.Border border)
  {
    var width = designer.BorderStyles.GetWidth(border);
    // Half the width rounded up: 5 gives 2 + 1 = 3.
    return width / 2 + width % 2;
  }

  #region Drawing

  internal static void RenderBorder(Graphics graphics, Rectangle bound, BorderStyle style, int width, Color color)
  {
    // A zero width draws nothing and creates no pen.
    if (width == 0) return;

    using (var pen = CreateBorderPen(style, color, width))
    {
      // The pen is centered on the rectangle edge, so half of a thick border falls outside the
      // bounds.
      graphics.DrawRectangle(pen, bound);
    }
  }

  private static void RenderBorder(Graphics graphics, ReportComponentDesigner designer, BorderStyle style, int width, Color color)
  {
    if (width == 0) return;

    using (var pen = CreateBorderPen(style, color, width))
    {
      graphics.DrawRectangle(pen, designer.ControlGlyph.ControlBounds);
    }
  }

  /// <summary>
  /// A box counts as rounded if either lookup reports a nonzero diameter. Rectangle shapes always
  /// report none.
  /// </summary>
  private static bool HasRoundingRadius(ReportComponentDesigner designer)
  {
    var radius = GetRoundingsFromDesigner(designer, ReportComponentDesigner.Border.Top);
    if (radius.Width != 0 || radius.Height != 0) return true;
    radius = GetRoundingsFromDesigner(designer, ReportComponentDesigner.Border.Bottom);
    if (radius.Width != 0 || radius.Height != 0) return true;

    return false;
  }

  private static Size GetRoundingsFromDesigner(ReportComponentDesigner designer, ReportComponentDesigner.Border border)
  {
    // Rectangle shapes are forced to square corners whatever their rounding settings.
    return IsRectangle(designer) ? Size.Empty : GetRadiusesForBorder(border, designer);
  }

  private static Length GetCornerRounding(Corner corner, float defaultRadius, ReportComponentDesigner reportComponentDesigner)
  {
    // The cast throws InvalidCastException for a designer that does not support rounded corners,
    // so callers must only pass ones that do.
    var designer = ( IRoundedShapeDesigner )reportComponentDesigner;
    ExpressionInfo radiusExpression;
    switch (corner)
    {
      case Corner.TopLeft:
        radiusExpression = designer.RoundingRadius.TopLeft;
        break;
      case Corner.TopRight:
        radiusExpression = designer.RoundingRadius.TopRight;
        break;
      case Corner.BottomRight:
        radiusExpression = designer.RoundingRadius.BottomRight;
        break;
      case Corner.BottomLeft:
        radiusExpression = designer.RoundingRadius.BottomLeft;
        break;
      default:
        return Length.Empty;
    }

    // A corner without its own expression falls back to the shape's default radius.
    if (IsEmptyExpression(radiusExpression)) radiusExpression = designer.RoundingRadius.Default;

    var radiusLen = reportComponentDesigner.Evaluator.EvaluateAsLength(radiusExpression);
    // An undefined result uses defaultRadius, which is treated as twips. The radius is doubled
    // into the arc diameter that path drawing expects.
    var radius = (radiusLen.IsUndefined ? defaultRadius : radiusLen.ToTwips()) * 2;

    // Negative radii are clamped to zero. The diameter is then capped by the control's width and
    // height in design units, so no arc can exceed the box. For example, a 300-twip radius gives
    // 600, which is capped to 400 on a control 400 twips wide.
    radius = Math.Max(0, radius);
    var radiusSizeInDesignUnits = reportComponentDesigner.ConversionService.DisplaySizeToDesignSizeWithGridSpacing(reportComponentDesigner.ControlGlyph.Bounds.Size, radiusLen.OriginalUnit);
    var adjustedDia = radiusSizeInDesignUnits.Width.ToTwips();
    if (adjustedDia > 0) radius = Math.Min(adjustedDia, radius);

    adjustedDia = radiusSizeInDesignUnits.Height.ToTwips();
    if (adjustedDia > 0) radius = Math.Min(adjustedDia, radius);
    // The capped diameter is returned in the unit the radius expression used.
    return Length.FromTwips(radius, radiusLen.OriginalUnit);
  }
  #endregion
}
