/*
 * Converts the public shape enumeration into the drawing-model geometry enumeration, and derives
 * connector settings from a geometry value. ToShapeGeometry is a one-way lookup. Any shape without
 * a case falls back to line, and several shapes share one geometry, so the mapping cannot be
 * inverted uniquely. GetConnectorSegmentCount and GetConnectorType read only the line and
 * connector members of the geometry enumeration, and give defaults for everything else. All three
 * methods are static and keep no state, so they can be called in any order; the line fallback
 * reads as a straight, two-segment connector in the other two.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
  using System;

  /// <summary>
  /// Convert <see cref="AutoShapeType"/> to <see cref="GrapeCity.Documents.Excel.Drawing.OOModels.AutoShapeType2"/>.
  /// </summary>
  internal partial class AutoShapeGeometryMap
  {
    /// <summary>
    /// Returns the geometry member for a public shape value through a single switch, with one case
    /// per supported shape. No case here yields a bent, curved or straight connector, so connector
    /// geometries reaching the other two methods must come from elsewhere. The method never throws:
    /// unknown or unmapped input still produces a value.
    /// </summary>
    public static AutoShapeType2 ToShapeGeometry(AutoShapeType shapeType)
    {
      // Fallback for any value with no case below, including an integer cast to the enum that
      // matches no member. Such input comes back as a plain line rather than an error, so callers
      // cannot tell "unmapped" from a real line geometry.
      AutoShapeType2 result = AutoShapeType2.line;
      // Each case only assigns and breaks, so exactly one assignment runs at most; the order of
      // cases has no effect on the result.
      switch (shapeType)
      {
        // The target member carries a trailing 2, unlike the lowercase names used by most other
        // targets, so a search by the preset's plain name will miss it.
        case AutoShapeType.Rectangle:
          result = AutoShapeType2.Rectangle2;
          break;
        case AutoShapeType.Parallelogram:
          result = AutoShapeType2.parallelogram;
          break;
        case AutoShapeType.Trapezoid:
          result = AutoShapeType2.trapezoid;
          break;
        case AutoShapeType.Diamond:
          result = AutoShapeType2.diamond;
          break;
        // The public rounded rectangle maps to roundRect; the one-corner and two-corner variants
        // further down have their own round1Rect and round2 targets.
        case AutoShapeType.RoundedRectangle:
          result = AutoShapeType2.roundRect;
          break;
        case AutoShapeType.Octagon:
          result = AutoShapeType2.octagon;
          break;
        case AutoShapeType.IsoscelesTriangle:
          result = AutoShapeType2.triangle;
          break;
        case AutoShapeType.RightTriangle:
          result = AutoShapeType2.rtTriangle;
          break;
        // Names differ between the two enumerations in many cases, for example Oval becomes
        // ellipse here and Cross becomes plus below, so a name-based conversion would not work in
        // place of this switch.
        case AutoShapeType.Oval:
          result = AutoShapeType2.ellipse;
          break;
        case AutoShapeType.Hexagon:
          result = AutoShapeType2.hexagon;
          break;
        case AutoShapeType.Cross:
          result = AutoShapeType2.plus;
          break;
        // RegularPentagon maps to pentagon, while the public Pentagon value further down maps to
        // homePlate instead; the two similarly named inputs give different shapes.
        case AutoShapeType.RegularPentagon:
          result = AutoShapeType2.pentagon;
          break;
        case AutoShapeType.Can:
          result = AutoShapeType2.can;
          break;
        case AutoShapeType.Cube:
          result = AutoShapeType2.cube;
          break;
        case AutoShapeType.Bevel:
          result = AutoShapeType2.bevel;
          break;
        case AutoShapeType.FoldedCorner:
          result = AutoShapeType2.foldedCorner;
          break;
        case AutoShapeType.SmileyFace:
          result = AutoShapeType2.smileyFace;
          break;
        case AutoShapeType.Donut:
          result = AutoShapeType2.donut;
          break;
        // The no-symbol shape is named noSmoking on the target side.
        case AutoShapeType.NoSymbol:
          result = AutoShapeType2.noSmoking;
          break;
        case AutoShapeType.BlockArc:
          result = AutoShapeType2.blockArc;
          break;
        case AutoShapeType.Heart:
          result = AutoShapeType2.heart;
          break;
        case AutoShapeType.LightningBolt:
          result = AutoShapeType2.lightningBolt;
          break;
        case AutoShapeType.Sun:
          result = AutoShapeType2.sun;
          break;
        case AutoShapeType.Moon:
          result = AutoShapeType2.moon;
          break;
        case AutoShapeType.Arc:
          result = AutoShapeType2.arc;
          break;
        // Paired brackets and braces map to the Pair members; the single left and right variants
        // that follow map to their own one-sided members.
        case AutoShapeType.DoubleBracket:
          result = AutoShapeType2.bracketPair;
          break;
        case AutoShapeType.DoubleBrace:
          result = AutoShapeType2.bracePair;
          break;
        case AutoShapeType.Plaque:
          result = AutoShapeType2.plaque;
          break;
        case AutoShapeType.LeftBracket:
          result = AutoShapeType2.leftBracket;
          break;
        case AutoShapeType.RightBracket:
          result = AutoShapeType2.rightBracket;
          break;
        case AutoShapeType.LeftBrace:
          result = AutoShapeType2.leftBrace;
          break;
        case AutoShapeType.RightBrace:
          result = AutoShapeType2.rightBrace;
          break;
        case AutoShapeType.RightArrow:
          result = AutoShapeType2.rightArrow;
          break;
        case AutoShapeType.LeftArrow:
          result = AutoShapeType2.leftArrow;
          break;
        case AutoShapeType.UpArrow:
          result = AutoShapeType2.upArrow;
          break;
        case AutoShapeType.DownArrow:
          result = AutoShapeType2.downArrow;
          break;
        case AutoShapeType.LeftRightArrow:
          result = AutoShapeType2.leftRightArrow;
          break;
        case AutoShapeType.UpDownArrow:
          result = AutoShapeType2.upDownArrow;
          break;
        case AutoShapeType.QuadArrow:
          result = AutoShapeType2.quadArrow;
          break;
        case AutoShapeType.LeftRightUpArrow:
          result = AutoShapeType2.leftRightUpArrow;
          break;
        case AutoShapeType.BentArrow:
          result = AutoShapeType2.bentArrow;
          break;
        case AutoShapeType.UTurnArrow:
          result = AutoShapeType2.uturnArrow;
          break;
        case AutoShapeType.LeftUpArrow:
          result = AutoShapeType2.leftUpArrow;
          break;
        case AutoShapeType.BentUpArrow:
          result = AutoShapeType2.bentUpArrow;
          break;
        case AutoShapeType.CurvedRightArrow:
          result = AutoShapeType2.curvedRightArrow;
          break;
        case AutoShapeType.CurvedLeftArrow:
          result = AutoShapeType2.curvedLeftArrow;
          break;
        case AutoShapeType.CurvedUpArrow:
          result = AutoShapeType2.curvedUpArrow;
          break;
        case AutoShapeType.CurvedDownArrow:
          result = AutoShapeType2.curvedDownArrow;
          break;
        case AutoShapeType.StripedRightArrow:
          result = AutoShapeType2.stripedRightArrow;
          break;
        case AutoShapeType.NotchedRightArrow:
          result = AutoShapeType2.notchedRightArrow;
          break;
        // Pentagon yields homePlate, not pentagon; see RegularPentagon above for the member that
        // yields pentagon.
        case AutoShapeType.Pentagon:
          result = AutoShapeType2.homePlate;
          break;
        case AutoShapeType.Chevron:
          result = AutoShapeType2.chevron;
          break;
        case AutoShapeType.RightArrowCallout:
          result = AutoShapeType2.rightArrowCallout;
          break;
        case AutoShapeType.LeftArrowCallout:
          result = AutoShapeType2.leftArrowCallout;
          break;
        case AutoShapeType.UpArrowCallout:
          result = AutoShapeType2.upArrowCallout;
          break;
        case AutoShapeType.DownArrowCallout:
          result = AutoShapeType2.downArrowCallout;
          break;
        case AutoShapeType.LeftRightArrowCallout:
          result = AutoShapeType2.leftRightArrowCallout;
          break;
        case AutoShapeType.UpDownArrowCallout:
          result = AutoShapeType2.upDownArrowCallout;
          break;
        case AutoShapeType.QuadArrowCallout:
          result = AutoShapeType2.quadArrowCallout;
          break;
        case AutoShapeType.CircularArrow:
          result = AutoShapeType2.circularArrow;
          break;
        case AutoShapeType.FlowchartProcess:
          result = AutoShapeType2.flowChartProcess;
          break;
        case AutoShapeType.FlowchartAlternateProcess:
          result = AutoShapeType2.flowChartAlternateProcess;
          break;
        case AutoShapeType.FlowchartDecision:
          result = AutoShapeType2.flowChartDecision;
          break;
        // Several flowchart shapes are renamed on the target side: Data becomes InputOutput here,
        // Card becomes PunchedCard, StoredData becomes OnlineStorage, SequentialAccessStorage
        // becomes MagneticTape and DirectAccessStorage becomes MagneticDrum.
        case AutoShapeType.FlowchartData:
          result = AutoShapeType2.flowChartInputOutput;
          break;
        case AutoShapeType.FlowchartPredefinedProcess:
          result = AutoShapeType2.flowChartPredefinedProcess;
          break;
        case AutoShapeType.FlowchartInternalStorage:
          result = AutoShapeType2.flowChartInternalStorage;
          break;
        case AutoShapeType.FlowchartDocument:
          result = AutoShapeType2.flowChartDocument;
          break;
        case AutoShapeType.FlowchartMultidocument:
          result = AutoShapeType2.flowChartMultidocument;
          break;
        case AutoShapeType.FlowchartTerminator:
          result = AutoShapeType2.flowChartTerminator;
          break;
        case AutoShapeType.FlowchartPreparation:
          result = AutoShapeType2.flowChartPreparation;
          break;
        case AutoShapeType.FlowchartManualInput:
          result = AutoShapeType2.flowChartManualInput;
          break;
        case AutoShapeType.FlowchartManualOperation:
          result = AutoShapeType2.flowChartManualOperation;
          break;
        case AutoShapeType.FlowchartConnector:
          result = AutoShapeType2.flowChartConnector;
          break;
        case AutoShapeType.FlowchartOffpageConnector:
          result = AutoShapeType2.flowChartOffpageConnector;
          break;
        case AutoShapeType.FlowchartCard:
          result = AutoShapeType2.flowChartPunchedCard;
          break;
        case AutoShapeType.FlowchartPunchedTape:
          result = AutoShapeType2.flowChartPunchedTape;
          break;
        case AutoShapeType.FlowchartSummingJunction:
          result = AutoShapeType2.flowChartSummingJunction;
          break;
        case AutoShapeType.FlowchartOr:
          result = AutoShapeType2.flowChartOr;
          break;
        case AutoShapeType.FlowchartCollate:
          result = AutoShapeType2.flowChartCollate;
          break;
        case AutoShapeType.FlowchartSort:
          result = AutoShapeType2.flowChartSort;
          break;
        case AutoShapeType.FlowchartExtract:
          result = AutoShapeType2.flowChartExtract;
          break;
        case AutoShapeType.FlowchartMerge:
          result = AutoShapeType2.flowChartMerge;
          break;
        case AutoShapeType.FlowchartStoredData:
          result = AutoShapeType2.flowChartOnlineStorage;
          break;
        case AutoShapeType.FlowchartDelay:
          result = AutoShapeType2.flowChartDelay;
          break;
        case AutoShapeType.FlowchartSequentialAccessStorage:
          result = AutoShapeType2.flowChartMagneticTape;
          break;
        case AutoShapeType.FlowchartMagneticDisk:
          result = AutoShapeType2.flowChartMagneticDisk;
          break;
        case AutoShapeType.FlowchartDirectAccessStorage:
          result = AutoShapeType2.flowChartMagneticDrum;
          break;
        case AutoShapeType.FlowchartDisplay:
          result = AutoShapeType2.flowChartDisplay;
          break;
        // Both explosion shapes map to the irregularSeal members, keeping their numeric suffix:
        // Explosion1 gives irregularSeal1, Explosion2 gives irregularSeal2.
        case AutoShapeType.Explosion1:
          result = AutoShapeType2.irregularSeal1;
          break;
        case AutoShapeType.Explosion2:
          result = AutoShapeType2.irregularSeal2;
          break;
        // The star cases turn the point count in the public name into a numeric suffix, so
        // Shape16pointStar gives star16; the later Star6Point to Star12Point cases follow the same
        // rule with the count placed differently in the name.
        case AutoShapeType.Shape4pointStar:
          result = AutoShapeType2.star4;
          break;
        case AutoShapeType.Shape5pointStar:
          result = AutoShapeType2.star5;
          break;
        case AutoShapeType.Shape8pointStar:
          result = AutoShapeType2.star8;
          break;
        case AutoShapeType.Shape16pointStar:
          result = AutoShapeType2.star16;
          break;
        case AutoShapeType.Shape24pointStar:
          result = AutoShapeType2.star24;
          break;
        case AutoShapeType.Shape32pointStar:
          result = AutoShapeType2.star32;
          break;
        // The suffix is reversed against the public names: UpRibbon yields ribbon2 and DownRibbon
        // yields plain ribbon, and the curved pair below follows the same pattern with
        // ellipseRibbon2 and ellipseRibbon.
        case AutoShapeType.UpRibbon:
          result = AutoShapeType2.ribbon2;
          break;
        case AutoShapeType.DownRibbon:
          result = AutoShapeType2.ribbon;
          break;
        case AutoShapeType.CurvedUpRibbon:
          result = AutoShapeType2.ellipseRibbon2;
          break;
        case AutoShapeType.CurvedDownRibbon:
          result = AutoShapeType2.ellipseRibbon;
          break;
        case AutoShapeType.VerticalScroll:
          result = AutoShapeType2.verticalScroll;
          break;
        case AutoShapeType.HorizontalScroll:
          result = AutoShapeType2.horizontalScroll;
          break;
        case AutoShapeType.Wave:
          result = AutoShapeType2.wave;
          break;
        case AutoShapeType.DoubleWave:
          result = AutoShapeType2.doubleWave;
          break;
        // The plain rectangular, rounded and oval callouts map to the wedge members, while
        // CloudCallout keeps its own name.
        case AutoShapeType.RectangularCallout:
          result = AutoShapeType2.wedgeRectCallout;
          break;
        case AutoShapeType.RoundedRectangularCallout:
          result = AutoShapeType2.wedgeRoundRectCallout;
          break;
        case AutoShapeType.OvalCallout:
          result = AutoShapeType2.wedgeEllipseCallout;
          break;
        case AutoShapeType.CloudCallout:
          result = AutoShapeType2.cloudCallout;
          break;
        // Bordered line callouts start here. From LineCallout2 on, the target suffix is one less
        // than the source number, for example LineCallout3 gives borderCallout2 and LineCallout4
        // gives borderCallout3.
        case AutoShapeType.LineCallout1:
          result = AutoShapeType2.borderCallout1;
          break;
        // LineCallout2 produces the same geometry as LineCallout1, so both public values end up as
        // borderCallout1.
        case AutoShapeType.LineCallout2:
          result = AutoShapeType2.borderCallout1;
          break;
        case AutoShapeType.LineCallout3:
          result = AutoShapeType2.borderCallout2;
          break;
        case AutoShapeType.LineCallout4:
          result = AutoShapeType2.borderCallout3;
          break;
        // For the accent-bar family, the first value yields callout1 while the second to fourth
        // yield accentCallout1 to accentCallout3, again one below the source number. As a result,
        // LineCallout1AccentBar and LineCallout1NoBorder share a target.
        case AutoShapeType.LineCallout1AccentBar:
          result = AutoShapeType2.callout1;
          break;
        case AutoShapeType.LineCallout2AccentBar:
          result = AutoShapeType2.accentCallout1;
          break;
        case AutoShapeType.LineCallout3AccentBar:
          result = AutoShapeType2.accentCallout2;
          break;
        case AutoShapeType.LineCallout4AccentBar:
          result = AutoShapeType2.accentCallout3;
          break;
        // In the no-border family, the first two values both yield callout1, and the third and
        // fourth yield callout2 and callout3.
        case AutoShapeType.LineCallout1NoBorder:
          result = AutoShapeType2.callout1;
          break;
        case AutoShapeType.LineCallout2NoBorder:
          result = AutoShapeType2.callout1;
          break;
        case AutoShapeType.LineCallout3NoBorder:
          result = AutoShapeType2.callout2;
          break;
        case AutoShapeType.LineCallout4NoBorder:
          result = AutoShapeType2.callout3;
          break;
        // In the border-and-accent-bar family, the first value yields borderCallout1, shared with
        // LineCallout1 and LineCallout2; the rest yield accentBorderCallout1 to
        // accentBorderCallout3.
        case AutoShapeType.LineCallout1BorderandAccentBar:
          result = AutoShapeType2.borderCallout1;
          break;
        case AutoShapeType.LineCallout2BorderandAccentBar:
          result = AutoShapeType2.accentBorderCallout1;
          break;
        case AutoShapeType.LineCallout3BorderandAccentBar:
          result = AutoShapeType2.accentBorderCallout2;
          break;
        case AutoShapeType.LineCallout4BorderandAccentBar:
          result = AutoShapeType2.accentBorderCallout3;
          break;
        // The custom action button has no custom target and becomes the blank button geometry.
        case AutoShapeType.ActionButtonCustom:
          result = AutoShapeType2.actionButtonBlank;
          break;
        case AutoShapeType.ActionButtonHome:
          result = AutoShapeType2.actionButtonHome;
          break;
        case AutoShapeType.ActionButtonHelp:
          result = AutoShapeType2.actionButtonHelp;
          break;
        case AutoShapeType.ActionButtonInformation:
          result = AutoShapeType2.actionButtonInformation;
          break;
        // The "or" in the public names is dropped on the target side, giving BackPrevious here and
        // ForwardNext below.
        case AutoShapeType.ActionButtonBackorPrevious:
          result = AutoShapeType2.actionButtonBackPrevious;
          break;
        case AutoShapeType.ActionButtonForwardorNext:
          result = AutoShapeType2.actionButtonForwardNext;
          break;
        case AutoShapeType.ActionButtonBeginning:
          result = AutoShapeType2.actionButtonBeginning;
          break;
        case AutoShapeType.ActionButtonEnd:
          result = AutoShapeType2.actionButtonEnd;
          break;
        case AutoShapeType.ActionButtonReturn:
          result = AutoShapeType2.actionButtonReturn;
          break;
        case AutoShapeType.ActionButtonDocument:
          result = AutoShapeType2.actionButtonDocument;
          break;
        case AutoShapeType.ActionButtonSound:
          result = AutoShapeType2.actionButtonSound;
          break;
        case AutoShapeType.ActionButtonMovie:
          result = AutoShapeType2.actionButtonMovie;
          break;
        // Balloon shares its target with RoundedRectangularCallout, so both values yield the same
        // rounded wedge callout geometry.
        case AutoShapeType.Balloon:
          result = AutoShapeType2.wedgeRoundRectCallout;
          break;
        case AutoShapeType.FlowchartOfflineStorage:
          result = AutoShapeType2.flowChartOfflineStorage;
          break;
        case AutoShapeType.LeftRightRibbon:
          result = AutoShapeType2.leftRightRibbon;
          break;
        case AutoShapeType.DiagonalStripe:
          result = AutoShapeType2.diagStripe;
          break;
        case AutoShapeType.Pie:
          result = AutoShapeType2.pie;
          break;
        case AutoShapeType.NonIsoscelesTrapezoid:
          result = AutoShapeType2.nonIsoscelesTrapezoid;
          break;
        case AutoShapeType.Decagon:
          result = AutoShapeType2.decagon;
          break;
        case AutoShapeType.Heptagon:
          result = AutoShapeType2.heptagon;
          break;
        case AutoShapeType.Dodecagon:
          result = AutoShapeType2.dodecagon;
          break;
        case AutoShapeType.Star6Point:
          result = AutoShapeType2.star6;
          break;
        case AutoShapeType.Star7Point:
          result = AutoShapeType2.star7;
          break;
        case AutoShapeType.Star10Point:
          result = AutoShapeType2.star10;
          break;
        case AutoShapeType.Star12Point:
          result = AutoShapeType2.star12;
          break;
        // Rounded and snipped rectangle variants keep their corner count and Same or Diag
        // qualifier, with Rectangle shortened to Rect, for example Snip2DiagRectangle gives
        // snip2DiagRect.
        case AutoShapeType.Round1Rectangle:
          result = AutoShapeType2.round1Rect;
          break;
        case AutoShapeType.Round2SameRectangle:
          result = AutoShapeType2.round2SameRect;
          break;
        case AutoShapeType.Round2DiagRectangle:
          result = AutoShapeType2.round2DiagRect;
          break;
        case AutoShapeType.SnipRoundRectangle:
          result = AutoShapeType2.snipRoundRect;
          break;
        case AutoShapeType.Snip1Rectangle:
          result = AutoShapeType2.snip1Rect;
          break;
        case AutoShapeType.Snip2SameRectangle:
          result = AutoShapeType2.snip2SameRect;
          break;
        case AutoShapeType.Snip2DiagRectangle:
          result = AutoShapeType2.snip2DiagRect;
          break;
        case AutoShapeType.Frame:
          result = AutoShapeType2.frame;
          break;
        case AutoShapeType.HalfFrame:
          result = AutoShapeType2.halfFrame;
          break;
        // Tear is named teardrop on the target side.
        case AutoShapeType.Tear:
          result = AutoShapeType2.teardrop;
          break;
        case AutoShapeType.Chord:
          result = AutoShapeType2.chord;
          break;
        case AutoShapeType.Corner:
          result = AutoShapeType2.corner;
          break;
        case AutoShapeType.MathPlus:
          result = AutoShapeType2.mathPlus;
          break;
        case AutoShapeType.MathMinus:
          result = AutoShapeType2.mathMinus;
          break;
        case AutoShapeType.MathMultiply:
          result = AutoShapeType2.mathMultiply;
          break;
        case AutoShapeType.MathDivide:
          result = AutoShapeType2.mathDivide;
          break;
        case AutoShapeType.MathEqual:
          result = AutoShapeType2.mathEqual;
          break;
        case AutoShapeType.MathNotEqual:
          result = AutoShapeType2.mathNotEqual;
          break;
        case AutoShapeType.CornerTabs:
          result = AutoShapeType2.cornerTabs;
          break;
        case AutoShapeType.SquareTabs:
          result = AutoShapeType2.squareTabs;
          break;
        case AutoShapeType.PlaqueTabs:
          result = AutoShapeType2.plaqueTabs;
          break;
        case AutoShapeType.Gear6:
          result = AutoShapeType2.gear6;
          break;
        case AutoShapeType.Gear9:
          result = AutoShapeType2.gear9;
          break;
        case AutoShapeType.Funnel:
          result = AutoShapeType2.funnel;
          break;
        case AutoShapeType.PieWedge:
          result = AutoShapeType2.pieWedge;
          break;
        case AutoShapeType.LeftCircularArrow:
          result = AutoShapeType2.leftCircularArrow;
          break;
        case AutoShapeType.LeftRightCircularArrow:
          result = AutoShapeType2.leftRightCircularArrow;
          break;
        case AutoShapeType.SwooshArrow:
          result = AutoShapeType2.swooshArrow;
          break;
        case AutoShapeType.Cloud:
          result = AutoShapeType2.cloud;
          break;
        case AutoShapeType.ChartX:
          result = AutoShapeType2.chartX;
          break;
        case AutoShapeType.ChartStar:
          result = AutoShapeType2.chartStar;
          break;
        case AutoShapeType.ChartPlus:
          result = AutoShapeType2.chartPlus;
          break;
        // Last mapped case; LineInverse yields lineInv, the only line-like geometry other than the
        // fallback that this switch can return.
        case AutoShapeType.LineInverse:
          result = AutoShapeType2.lineInv;
          break;
      }
      // Either the matched case's value or the line fallback is returned; no path leaves result
      // unassigned.
      return result;
    }

    /// <summary>
    /// Gives the segment count that a connector geometry implies from its numeric suffix, treating
    /// bent and curved connectors alike: bentConnector4 and curvedConnector4 both give 4. Any other
    /// geometry, including line and straightConnector1, falls to the default of 2.
    /// </summary>
    public static int GetConnectorSegmentCount(AutoShapeType2 geometry)
    {
      // The bent and curved members with the same suffix share a case group, so the count depends
      // only on the suffix and not on the connector style.
      switch (geometry)
      {
        case AutoShapeType2.bentConnector2:
        case AutoShapeType2.curvedConnector2:
          return 2;
        case AutoShapeType2.bentConnector3:
        case AutoShapeType2.curvedConnector3:
          return 3;
        case AutoShapeType2.bentConnector4:
        case AutoShapeType2.curvedConnector4:
          return 4;
        case AutoShapeType2.bentConnector5:
        case AutoShapeType2.curvedConnector5:
          return 5;
        // The default of 2 also covers every non-connector geometry, such as the line fallback
        // from ToShapeGeometry, so the result is always between 2 and 5.
        default:
          return 2;
      }
    }

    /// <summary>
    /// Classifies a geometry as a straight, elbow or curved connector. Only line,
    /// straightConnector1 and the bent connectors change the result away from Curve, so any
    /// ordinary shape geometry, such as ellipse, is reported as Curve.
    /// </summary>
    public static ConnectorType GetConnectorType(AutoShapeType2 geometry)
    {
      // Curve is the starting value and is also what every geometry without a case below keeps.
      ConnectorType result = ConnectorType.Curve;
      switch (geometry)
      {
        // Both the plain line and the straight connector count as straight, so the line fallback
        // from ToShapeGeometry reads as a straight connector here.
        case AutoShapeType2.line:
        case AutoShapeType2.straightConnector1:
          result = ConnectorType.Straight;
          break;
        case AutoShapeType2.bentConnector2:
        case AutoShapeType2.bentConnector3:
        case AutoShapeType2.bentConnector4:
        case AutoShapeType2.bentConnector5:
          result = ConnectorType.Elbow;
          break;
        // These cases set the same value the variable already holds, so they make the grouping
        // explicit without changing any result.
        case AutoShapeType2.curvedConnector2:
        case AutoShapeType2.curvedConnector3:
        case AutoShapeType2.curvedConnector4:
        case AutoShapeType2.curvedConnector5:
          result = ConnectorType.Curve;
          break;
      }
      return result;
    }
  }
}
