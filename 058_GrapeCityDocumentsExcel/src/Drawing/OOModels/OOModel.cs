/*
 * Declares the value sets that drawing and text formatting code switches on: preset shapes and
 * text warps, color modifications, path segments, line ends, dashes, caps, pen alignment and
 * compound lines, anchoring, text overflow, direction and wrapping, auto-numbering, underline,
 * strike, caps, tabs, paragraph alignment and baseline. It also declares one interface for objects
 * that carry a ChartDataPoint format. No member sets an explicit value, so every enum numbers its
 * members from 0 in declaration order. Each enum's first member is therefore what default(T) and
 * an unset field hold, and inserting or reordering members shifts every later integer.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels

{  
  /// <summary>
  /// 187 members valued 0 to 186: line is 0, lineInv 1 and chartPlus 186; a cast from any int
  /// outside that range still compiles and yields an unnamed value.
  /// </summary>
  internal enum AutoShapeType2
  {
    line,
    lineInv,
    triangle,
    rtTriangle,
    Rectangle2,
    diamond,
    parallelogram,
    trapezoid,
    nonIsoscelesTrapezoid,
    pentagon,
    hexagon,
    heptagon,
    octagon,
    decagon,
    dodecagon,
    star4,
    star5,
    star6,
    star7,
    star8,
    star10,
    star12,
    star16,
    star24,
    star32,
    roundRect,
    round1Rect,
    round2SameRect,
    round2DiagRect,
    snipRoundRect,
    snip1Rect,
    snip2SameRect,
    snip2DiagRect,
    plaque,
    ellipse,
    teardrop,
    homePlate,
    chevron,
    pieWedge,
    pie,
    blockArc,
    donut,
    noSmoking,
    rightArrow,
    leftArrow,
    upArrow,
    downArrow,
    stripedRightArrow,
    notchedRightArrow,
    bentUpArrow,
    leftRightArrow,
    upDownArrow,
    leftUpArrow,
    leftRightUpArrow,
    quadArrow,
    leftArrowCallout,
    rightArrowCallout,
    upArrowCallout,
    downArrowCallout,
    leftRightArrowCallout,
    upDownArrowCallout,
    quadArrowCallout,
    bentArrow,
    uturnArrow,
    circularArrow,
    leftCircularArrow,
    leftRightCircularArrow,
    curvedRightArrow,
    curvedLeftArrow,
    curvedUpArrow,
    curvedDownArrow,
    swooshArrow,
    cube,
    can,
    lightningBolt,
    heart,
    sun,
    moon,
    smileyFace,
    irregularSeal1,
    irregularSeal2,
    foldedCorner,
    bevel,
    frame,
    halfFrame,
    corner,
    diagStripe,
    chord,
    arc,
    leftBracket,
    rightBracket,
    leftBrace,
    rightBrace,
    bracketPair,
    bracePair,
    straightConnector1,
    bentConnector2,
    bentConnector3,
    bentConnector4,
    bentConnector5,
    curvedConnector2,
    curvedConnector3,
    curvedConnector4,
    curvedConnector5,
    callout1,
    callout2,
    callout3,
    accentCallout1,
    accentCallout2,
    accentCallout3,
    borderCallout1,
    borderCallout2,
    borderCallout3,
    accentBorderCallout1,
    accentBorderCallout2,
    accentBorderCallout3,
    wedgeRectCallout,
    wedgeRoundRectCallout,
    wedgeEllipseCallout,
    cloudCallout,
    cloud,
    ribbon,
    ribbon2,
    ellipseRibbon,
    ellipseRibbon2,
    leftRightRibbon,
    verticalScroll,
    horizontalScroll,
    wave,
    doubleWave,
    plus,
    flowChartProcess,
    flowChartDecision,
    flowChartInputOutput,
    flowChartPredefinedProcess,
    flowChartInternalStorage,
    flowChartDocument,
    flowChartMultidocument,
    flowChartTerminator,
    flowChartPreparation,
    flowChartManualInput,
    flowChartManualOperation,
    flowChartConnector,
    flowChartPunchedCard,
    flowChartPunchedTape,
    flowChartSummingJunction,
    flowChartOr,
    flowChartCollate,
    flowChartSort,
    flowChartExtract,
    flowChartMerge,
    flowChartOfflineStorage,
    flowChartOnlineStorage,
    flowChartMagneticTape,
    flowChartMagneticDisk,
    flowChartMagneticDrum,
    flowChartDisplay,
    flowChartDelay,
    flowChartAlternateProcess,
    flowChartOffpageConnector,
    actionButtonBlank,
    actionButtonHome,
    actionButtonHelp,
    actionButtonInformation,
    actionButtonForwardNext,
    actionButtonBackPrevious,
    actionButtonEnd,
    actionButtonBeginning,
    actionButtonReturn,
    actionButtonDocument,
    actionButtonSound,
    actionButtonMovie,
    gear6,
    gear9,
    funnel,
    mathPlus,
    mathMinus,
    mathMultiply,
    mathDivide,
    mathEqual,
    mathNotEqual,
    cornerTabs,
    squareTabs,
    plaqueTabs,
    chartX,
    chartStar,
    chartPlus,
  }

  /// <summary>
  /// 41 members valued 0 to 40, so textNoShape is both 0 and the default.
  /// </summary>
  internal enum TextWarpShape
  {
    textNoShape,
    textPlain,
    textStop,
    textTriangle,
    textTriangleInverted,
    textChevron,
    textChevronInverted,
    textRingInside,
    textRingOutside,
    textArchUp,
    textArchDown,
    textCircle,
    textButton,
    textArchUpPour,
    textArchDownPour,
    textCirclePour,
    textButtonPour,
    textCurveUp,
    textCurveDown,
    textCanUp,
    textCanDown,
    textWave1,
    textWave2,
    textDoubleWave1,
    textWave4,
    textInflate,
    textDeflate,
    textInflateBottom,
    textDeflateBottom,
    textInflateTop,
    textDeflateTop,
    textDeflateInflate,
    textDeflateInflateDeflate,
    textFadeRight,
    textFadeLeft,
    textFadeUp,
    textFadeDown,
    textSlantUp,
    textSlantDown,
    textCascadeUp,
    textCascadeDown
  }

  /// <summary>
  /// none is 0, so a zeroed or unset field holds none; darkenLess is 5.
  /// </summary>
  internal enum ColorModification
  {
    none,
    Normal2,
    lighten,
    lightenLess,
    darken,
    darkenLess,
  }

  /// <summary>
  /// PathLine, not PathMove, is 0 and therefore the default segment type.
  /// </summary>
  internal enum PathSegmentType
  {
    PathLine,
    PathMove,
    PathQuadBez,
    PathCubicBez,
  }

  /// <summary>
  /// none is 0, so a line end left unset holds none.
  /// </summary>
  internal enum LineEndType
  {
    none,
    triangle,
    stealth,
    diamond,
    oval,
    arrow,
  }

  /// <summary>
  /// LineEndSize and LineEndLength share member names and ordinals (sm 0, Medium2 1, lg 2) but are
  /// distinct types, so converting one to the other needs an explicit cast through their integers.
  /// </summary>
  internal enum LineEndSize
  {
    sm,
    Medium2,
    lg,
  }

  /// <summary>
  /// Same order as LineEndSize, so an integer cast between the two maps lg to lg.
  /// </summary>
  internal enum LineEndLength
  {
    sm,
    Medium2,
    lg,
  }

  /// <summary>
  /// 11 members, from solid at 0 to sysDashDotDot at 10.
  /// </summary>
  internal enum LineDashStyle2
  {
    solid,
    dot,
    dash,
    lgDash,
    dashDot,
    lgDashDot,
    lgDashDotDot,
    sysDash,
    sysDot,
    sysDashDot,
    sysDashDotDot,
  }

  /// <summary>
  /// rnd is 0 and the default; Flat2 is 2.
  /// </summary>
  internal enum LineCapStyle2
  {
    rnd,
    sq,
    Flat2,
  }

  /// <summary>
  /// Center2 is 0 here, while VerticalAnchor2.Center2 and ParagraphAlignment2.Center2 are 1, so
  /// same-named members do not match by integer value across these enums.
  /// </summary>
  internal enum PenAlignment
  {
    Center2,
    /// <summary>
    /// The @ prefix is required because in is a C# keyword; the member's name, as ToString returns
    /// it, is in.
    /// </summary>
    @in
  }

  internal enum LineCompoundType
  {
    Single2,
    dbl,
    thickThin,
    thinThick,
    /// <summary>
    /// tri is not a keyword, so the @ prefix has no effect; the name is tri and its value is 4.
    /// </summary>
    @tri
  }

  /// <summary>
  /// Lets different owner types expose one read-write ChartDataPoint as Format, so code can get or
  /// replace the format without knowing the owner's class.
  /// </summary>
  internal interface IFormatHolder
  {
    ChartDataPoint Format { get; set; }
  }

  /// <summary>
  /// twoCell is 0 and so the default anchoring.
  /// </summary>
  internal enum AnchorBehavior
  {
    twoCell,
    oneCell,
    absolute,
  }

  /// <summary>
  /// Top2 is 0 and the default; Justify2 is 3 here and in ParagraphAlignment2, but Distributed2 is
  /// 4 here and 5 there.
  /// </summary>
  internal enum VerticalAnchor2
  {
    Top2,
    Center2,
    Bottom2,
    Justify2,
    Distributed2,
  }

  /// <summary>
  /// overflow is 0, ellipsis 1 and clip 2; TextClipMode has clip at 1, so an integer cast from
  /// TextClipMode.clip gives TextOverflowMode.ellipsis.
  /// </summary>
  internal enum TextOverflowMode
  {
    overflow,
    ellipsis,
    clip,
  }

  internal enum TextClipMode
  {
    overflow,
    clip,
  }

  /// <summary>
  /// Horizontal2 is 0 and the default; wordArtVertRtl is 6.
  /// </summary>
  internal enum TextDirection2
  {
    Horizontal2,
    Vertical2,
    vert270,
    wordArtVert,
    eaVert,
    mongolianVert,
    wordArtVertRtl,
  }

  internal enum TextWrapMode
  {
    none,
    square
  }

  /// <summary>
  /// 41 members valued 0 to 40; alphaLcParenBoth is 0 and the default, and hindiAlpha1Period is 40.
  /// </summary>
  internal enum AutoNumberScheme
  {
    alphaLcParenBoth,
    alphaUcParenBoth,
    alphaLcParenR,
    alphaUcParenR,
    alphaLcPeriod,
    alphaUcPeriod,
    arabicParenBoth,
    arabicParenR,
    arabicPeriod,
    arabicPlain,
    romanLcParenBoth,
    romanUcParenBoth,
    romanLcParenR,
    romanUcParenR,
    romanLcPeriod,
    romanUcPeriod,
    circleNumDbPlain,
    circleNumWdBlackPlain,
    circleNumWdWhitePlain,
    arabicDbPeriod,
    arabicDbPlain,
    ea1ChsPeriod,
    ea1ChsPlain,
    ea1ChtPeriod,
    ea1ChtPlain,
    ea1JpnChsDbPeriod,
    ea1JpnKorPlain,
    ea1JpnKorPeriod,
    arabic1Minus,
    arabic2Minus,
    hebrew2Minus,
    thaiAlphaPeriod,
    thaiAlphaParenR,
    thaiAlphaParenBoth,
    thaiNumPeriod,
    thaiNumParenR,
    thaiNumParenBoth,
    hindiAlphaPeriod,
    hindiNumPeriod,
    hindiNumParenR,
    hindiAlpha1Period,
  }

  /// <summary>
  /// 18 members; none is 0 and the default, and wavyDbl is 17.
  /// </summary>
  internal enum UnderlineStyle
  {
    none,
    words,
    sng,
    dbl,
    heavy,
    dotted,
    dottedHeavy,
    dash,
    dashHeavy,
    dashLong,
    dashLongHeavy,
    dotDash,
    dotDashHeavy,
    dotDotDash,
    dotDotDashHeavy,
    wavy,
    wavyHeavy,
    wavyDbl
  }

  internal enum StrikeStyle
  {
    noStrike,
    sngStrike,
    dblStrike,
  }

  internal enum CapsStyle
  {
    none,
    small,
    all,
  }


  internal enum TabAlignment
  {
    l,
    ctr,
    r,
    dec,
  }

  /// <summary>
  /// Seven members: Left2 is 0 and the default, Center2 is 1, Justify2 3, Distributed2 5 and
  /// thaiDist 6.
  /// </summary>
  internal enum ParagraphAlignment2
  {
    Left2,
    Center2,
    Right2,
    Justify2,
    justLow,
    Distributed2,
    thaiDist
  }

  /// <summary>
  /// auto is 0 and the default; b is 4.
  /// </summary>
  internal enum FontBaseline
  {
    auto,
    t,
    ctr,
    /// <summary>
    /// base is a C# keyword, so the @ prefix is required; the member's name is base and its value
    /// is 3.
    /// </summary>
    @base,
    b
  }
}
