/*
 * Builds preset shape geometries as ChartModel trees whose string values are DrawingML shape-guide
 * formulas and guide names rather than computed numbers, so each model describes a shape for any
 * size instead of one. Each builder creates a fresh model and returns it, sharing no state with
 * the others. A builder may fill adjust values, a guide list, handles, named sites, a four-name
 * rectangle and one or more path entries. Guides refer only to adjust values, built-in names or
 * guides added before them, so the order of the list is part of the data.
 */
namespace GrapeCity.Documents.Excel.Drawing {
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;

internal partial class PresetGeometryFactory {
  /// <summary>
  /// Returns a model with two path entries on a fixed 10-by-10 coordinate space: a square outline
  /// and two diagonals crossing it. No adjust values or guides are defined, so every coordinate is
  /// a literal.
  /// </summary>
  private ChartModel BuildSquareGeometry() {
    var model = new ChartModel{Entries = new List<SeriesEntry>()};
    var outline = new SeriesEntry();
    // Offset and Length are both 10, matching the 0-to-10 range of every point below; keep them in
    // step with the coordinates if either changes.
    outline.Offset = 10 ;
    outline.Length = 10 ;
    // The outline sets IsVisible false, while the cross entry leaves it unset and sets Kind and
    // IsLocked instead, so the two overlapping paths carry different flags.
    outline.IsVisible = false ;
    outline.Items = new List<CloneableBase>();
    var moveStart = new DataSeries2();
    moveStart.Range = PathSegmentType.PathMove;
    // Each LinkTarget holds one point, with x in Address and y in DisplayText; the move starts at
    // (0,0) and the lines visit (0,10), (10,10) and (10,0).
    var startPoint = new LinkTarget();
    startPoint.Address = "0";
    startPoint.DisplayText = "0";
    moveStart.Values.Add(startPoint);
    outline.Items.Add(moveStart);
    var lineBottomLeft = new DataSeries2();
    lineBottomLeft.Range = PathSegmentType.PathLine;
    var bottomLeftPoint = new LinkTarget();
    bottomLeftPoint.Address = "0";
    bottomLeftPoint.DisplayText = "10";
    lineBottomLeft.Values.Add(bottomLeftPoint);
    outline.Items.Add(lineBottomLeft);
    var lineBottomRight = new DataSeries2();
    lineBottomRight.Range = PathSegmentType.PathLine;
    var bottomRightPoint = new LinkTarget();
    bottomRightPoint.Address = "10";
    bottomRightPoint.DisplayText = "10";
    lineBottomRight.Values.Add(bottomRightPoint);
    outline.Items.Add(lineBottomRight);
    var lineTopRight = new DataSeries2();
    lineTopRight.Range = PathSegmentType.PathLine;
    var topRightPoint = new LinkTarget();
    topRightPoint.Address = "10";
    topRightPoint.DisplayText = "0";
    lineTopRight.Values.Add(topRightPoint);
    outline.Items.Add(lineTopRight);
    // The OptionalExtension item ends the outline; no line segment back to (0,0) is added, so the
    // fourth side depends on that item.
    var close = new OptionalExtension();
    outline.Items.Add(close);
    model.Entries.Add(outline);
    var cross = new SeriesEntry();
    cross.Offset = 10 ;
    cross.Length = 10 ;
    // Enum.Parse is case-sensitive by default and throws ArgumentException if ColorModification
    // has no member named "none", which would make every call to this builder fail.
    cross.Kind = (ColorModification)System.Enum.Parse(typeof(ColorModification), "none");
    cross.IsLocked = false ;
    cross.Items = new List<CloneableBase>();
    // Two separate move-and-line pairs draw the diagonals (0,0)-(10,10) and (0,10)-(10,0); the
    // second PathMove starts a new subpath so the diagonals are not joined, and no closing item
    // follows.
    var crossMove1 = new DataSeries2();
    crossMove1.Range = PathSegmentType.PathMove;
    var crossStart1 = new LinkTarget();
    crossStart1.Address = "0";
    crossStart1.DisplayText = "0";
    crossMove1.Values.Add(crossStart1);
    cross.Items.Add(crossMove1);
    var crossLine1 = new DataSeries2();
    crossLine1.Range = PathSegmentType.PathLine;
    var crossEnd1 = new LinkTarget();
    crossEnd1.Address = "10";
    crossEnd1.DisplayText = "10";
    crossLine1.Values.Add(crossEnd1);
    cross.Items.Add(crossLine1);
    var crossMove2 = new DataSeries2();
    crossMove2.Range = PathSegmentType.PathMove;
    var crossStart2 = new LinkTarget();
    crossStart2.Address = "0";
    crossStart2.DisplayText = "10";
    crossMove2.Values.Add(crossStart2);
    cross.Items.Add(crossMove2);
    var crossLine2 = new DataSeries2();
    crossLine2.Range = PathSegmentType.PathLine;
    var crossEnd2 = new LinkTarget();
    crossEnd2.Address = "10";
    crossEnd2.DisplayText = "0";
    crossLine2.Values.Add(crossEnd2);
    cross.Items.Add(crossLine2);
    model.Entries.Add(cross);
    return model;
  }

  /// <summary>
  /// Returns a parameterised shape whose single path runs (l,t), (x2,t), (r,vc), (x2,b), (l,b),
  /// (x1,vc) and back: a band with a point on the right and a matching notch on the left, each
  /// inset by x1 from its edge.
  /// </summary>
  private ChartModel BuildRoundRectGeometry() {
    var model = new ChartModel();
    model.Items = new NameValueList();
    model.Items.Items = new List<NameValuePair>();
    // The adjust value adj defaults to 50000 and sets the inset as a fraction of ss in 100000ths,
    // through x1 = ss*a/100000.
    var adjValue = new NameValuePair();
    adjValue.Name = "adj";
    adjValue.Value = "val 50000";
    model.Items.Items.Add(adjValue);
    model.SecondaryItems = new NameValueList();
    model.SecondaryItems.Items = new List<NameValuePair>();
    // Guide chain, in insertion order: maxAdj = 100000*w/ss, a = adj clamped to 0..maxAdj, x1 =
    // ss*a/100000, x2 = r - x1, x3 = x2/2, dx = x2 - x1. For w=200, h=100 (ss=100): maxAdj=200000,
    // a=50000, x1=50, x2=150, x3=75 and dx=100.
    var maxAdjGuide = new NameValuePair();
    maxAdjGuide.Name = "maxAdj";
    maxAdjGuide.Value = "*/ 100000 w ss";
    model.SecondaryItems.Items.Add(maxAdjGuide);
    var aGuide = new NameValuePair();
    aGuide.Name = "a";
    aGuide.Value = "pin 0 adj maxAdj";
    model.SecondaryItems.Items.Add(aGuide);
    var x1Guide = new NameValuePair();
    x1Guide.Name = "x1";
    x1Guide.Value = "*/ ss a 100000";
    model.SecondaryItems.Items.Add(x1Guide);
    var x2Guide = new NameValuePair();
    x2Guide.Name = "x2";
    x2Guide.Value = "+- r 0 x1";
    model.SecondaryItems.Items.Add(x2Guide);
    var x3Guide = new NameValuePair();
    x3Guide.Name = "x3";
    x3Guide.Value = "*/ x2 1 2";
    model.SecondaryItems.Items.Add(x3Guide);
    var dxGuide = new NameValuePair();
    dxGuide.Name = "dx";
    dxGuide.Value = "+- x2 0 x1";
    model.SecondaryItems.Items.Add(dxGuide);
    // ?: returns its second argument only when the first is strictly positive, else its third; in
    // the example dx=100 gives il=50 and ir=150, but at adj=maxAdj x1=200, x2=0 and dx=-200, so
    // the bounds fall back to l and r.
    var ilGuide = new NameValuePair();
    ilGuide.Name = "il";
    ilGuide.Value = "?: dx x1 l";
    model.SecondaryItems.Items.Add(ilGuide);
    var irGuide = new NameValuePair();
    irGuide.Name = "ir";
    irGuide.Value = "?: dx x2 r";
    model.SecondaryItems.Items.Add(irGuide);
    model.PlotDetails = new StyleList();
    model.PlotDetails.TextStyles = new List<TextStyle>();
    model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
    // The handle names adj with the bounds 0 and maxAdj, the same ones the pin guide a uses, and
    // is placed at (x2,t) on the top edge where the right point begins.
    var handle = new TextStyle();
    handle.FontFamily = "adj";
    handle.FontSize = "0";
    handle.FontColor = "maxAdj";
    handle.Link = new LinkTarget();
    handle.Link.Address = "x2";
    handle.Link.DisplayText = "t";
    model.PlotDetails.TextStyles.Add(handle);
    model.LegendDetails = new StyleSet();
    model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
    // Four named entries mark points on the shape: (x3,t) and (x3,b) at half of x2 on the top and
    // bottom edges, (x1,vc) at the notch and (r,vc) at the right tip.
    var topSite = new LinkedStyle();
    topSite.Name = "3cd4";
    topSite.Link = new LinkTarget();
    topSite.Link.Address = "x3";
    topSite.Link.DisplayText = "t";
    model.LegendDetails.LinkedStyles.Add(topSite);
    var leftSite = new LinkedStyle();
    leftSite.Name = "cd2";
    leftSite.Link = new LinkTarget();
    leftSite.Link.Address = "x1";
    leftSite.Link.DisplayText = "vc";
    model.LegendDetails.LinkedStyles.Add(leftSite);
    var bottomSite = new LinkedStyle();
    bottomSite.Name = "cd4";
    bottomSite.Link = new LinkTarget();
    bottomSite.Link.Address = "x3";
    bottomSite.Link.DisplayText = "b";
    model.LegendDetails.LinkedStyles.Add(bottomSite);
    var rightSite = new LinkedStyle();
    rightSite.Name = "0";
    rightSite.Link = new LinkTarget();
    rightSite.Link.Address = "r";
    rightSite.Link.DisplayText = "vc";
    model.LegendDetails.LinkedStyles.Add(rightSite);
    // The four fields name il, t, ir and b, an inner rectangle whose horizontal bounds come from
    // the dx test above.
    model.TitleText = new FontSettings();
    model.TitleText.Family = "il";
    model.TitleText.Size = "t";
    model.TitleText.Color = "ir";
    model.TitleText.Style = "b";
    model.Entries = new List<SeriesEntry>();
    // Unlike the square's entries, this path sets no Offset, Length or flags; all its points are
    // guide or built-in names.
    var path = new SeriesEntry();
    path.Items = new List<CloneableBase>();
    var moveTopLeft = new DataSeries2();
    moveTopLeft.Range = PathSegmentType.PathMove;
    var topLeftPoint = new LinkTarget();
    topLeftPoint.Address = "l";
    topLeftPoint.DisplayText = "t";
    moveTopLeft.Values.Add(topLeftPoint);
    path.Items.Add(moveTopLeft);
    var lineTop = new DataSeries2();
    lineTop.Range = PathSegmentType.PathLine;
    var topPoint = new LinkTarget();
    topPoint.Address = "x2";
    topPoint.DisplayText = "t";
    lineTop.Values.Add(topPoint);
    path.Items.Add(lineTop);
    var lineTip = new DataSeries2();
    lineTip.Range = PathSegmentType.PathLine;
    var tipPoint = new LinkTarget();
    tipPoint.Address = "r";
    tipPoint.DisplayText = "vc";
    lineTip.Values.Add(tipPoint);
    path.Items.Add(lineTip);
    var lineBottom = new DataSeries2();
    lineBottom.Range = PathSegmentType.PathLine;
    var bottomPoint = new LinkTarget();
    bottomPoint.Address = "x2";
    bottomPoint.DisplayText = "b";
    lineBottom.Values.Add(bottomPoint);
    path.Items.Add(lineBottom);
    var lineBottomLeft = new DataSeries2();
    lineBottomLeft.Range = PathSegmentType.PathLine;
    var bottomLeftPoint = new LinkTarget();
    bottomLeftPoint.Address = "l";
    bottomLeftPoint.DisplayText = "b";
    lineBottomLeft.Values.Add(bottomLeftPoint);
    path.Items.Add(lineBottomLeft);
    // The last line returns from (l,b) to the notch at (x1,vc) before the closing item. With adj
    // 0, x1 is 0 and x2 is r, so notch and point flatten and the path becomes the plain rectangle
    // l,t,r,b.
    var lineNotch = new DataSeries2();
    lineNotch.Range = PathSegmentType.PathLine;
    var notchPoint = new LinkTarget();
    notchPoint.Address = "x1";
    notchPoint.DisplayText = "vc";
    lineNotch.Values.Add(notchPoint);
    path.Items.Add(lineNotch);
    var close = new OptionalExtension();
    path.Items.Add(close);
    model.Entries.Add(path);
    return model;
  }

  /// <summary>
  /// Returns an elliptical arc about the centre from stAng to enAng. It also adds handles for both
  /// angles, sites at the start, end and chord midpoint, and an inner rectangle.
  /// </summary>
  private ChartModel BuildArcGeometry() {
    var model = new ChartModel();
    model.Items = new NameValueList();
    model.Items.Items = new List<NameValuePair>();
    // adj1 and adj2 are the start and end angles; the pin guides stAng and enAng clamp each one to
    // 0..21599999 before use.
    var adj1Value = new NameValuePair();
    adj1Value.Name = "adj1";
    adj1Value.Value = "val 2700000";
    model.Items.Items.Add(adj1Value);
    var adj2Value = new NameValuePair();
    adj2Value.Name = "adj2";
    adj2Value.Value = "val 16200000";
    model.Items.Items.Add(adj2Value);
    model.SecondaryItems = new NameValueList();
    model.SecondaryItems.Items = new List<NameValuePair>();
    var stAngGuide = new NameValuePair();
    stAngGuide.Name = "stAng";
    stAngGuide.Value = "pin 0 adj1 21599999";
    model.SecondaryItems.Items.Add(stAngGuide);
    var enAngGuide = new NameValuePair();
    enAngGuide.Name = "enAng";
    enAngGuide.Value = "pin 0 adj2 21599999";
    model.SecondaryItems.Items.Add(enAngGuide);
    // sw1 = enAng - stAng, and swAng keeps it when positive, otherwise sw2 = sw1 + 21600000, so
    // the sweep is always forward. Defaults: sw1 = 16200000 - 2700000 = 13500000 = swAng. Swapped,
    // sw1 = -13500000 and swAng = 8100000. Equal angles give sw1 = 0, which fails the > 0 test, so
    // swAng = 21600000.
    var sw1Guide = new NameValuePair();
    sw1Guide.Name = "sw1";
    sw1Guide.Value = "+- enAng 0 stAng";
    model.SecondaryItems.Items.Add(sw1Guide);
    var sw2Guide = new NameValuePair();
    sw2Guide.Name = "sw2";
    sw2Guide.Value = "+- sw1 21600000 0";
    model.SecondaryItems.Items.Add(sw2Guide);
    var swAngGuide = new NameValuePair();
    swAngGuide.Name = "swAng";
    swAngGuide.Value = "?: sw1 sw1 sw2";
    model.SecondaryItems.Items.Add(swAngGuide);
    // The start point lies on the ellipse of radii wd2 and hd2: wt1 = wd2*sin(stAng) and ht1 =
    // hd2*cos(stAng), then cat2 and sat2 give dx1 = wd2*cos(atan(wt1/ht1)) and dy1 =
    // hd2*sin(atan(wt1/ht1)). At stAng 0, wt1 = 0 and ht1 = hd2, so dx1 = wd2 and dy1 = 0.
    var wt1Guide = new NameValuePair();
    wt1Guide.Name = "wt1";
    wt1Guide.Value = "sin wd2 stAng";
    model.SecondaryItems.Items.Add(wt1Guide);
    var ht1Guide = new NameValuePair();
    ht1Guide.Name = "ht1";
    ht1Guide.Value = "cos hd2 stAng";
    model.SecondaryItems.Items.Add(ht1Guide);
    var dx1Guide = new NameValuePair();
    dx1Guide.Name = "dx1";
    dx1Guide.Value = "cat2 wd2 ht1 wt1";
    model.SecondaryItems.Items.Add(dx1Guide);
    var dy1Guide = new NameValuePair();
    dy1Guide.Name = "dy1";
    dy1Guide.Value = "sat2 hd2 ht1 wt1";
    model.SecondaryItems.Items.Add(dy1Guide);
    // The same computation on enAng gives dx2 and dy2 for the end point.
    var wt2Guide = new NameValuePair();
    wt2Guide.Name = "wt2";
    wt2Guide.Value = "sin wd2 enAng";
    model.SecondaryItems.Items.Add(wt2Guide);
    var ht2Guide = new NameValuePair();
    ht2Guide.Name = "ht2";
    ht2Guide.Value = "cos hd2 enAng";
    model.SecondaryItems.Items.Add(ht2Guide);
    var dx2Guide = new NameValuePair();
    dx2Guide.Name = "dx2";
    dx2Guide.Value = "cat2 wd2 ht2 wt2";
    model.SecondaryItems.Items.Add(dx2Guide);
    var dy2Guide = new NameValuePair();
    dy2Guide.Name = "dy2";
    dy2Guide.Value = "sat2 hd2 ht2 wt2";
    model.SecondaryItems.Items.Add(dy2Guide);
    // x1,y1 and x2,y2 add those offsets to the centre hc,vc; x3,y3 average them with +/ ((x+y)/z),
    // giving the chord midpoint, not a point on the arc.
    var x1Guide = new NameValuePair();
    x1Guide.Name = "x1";
    x1Guide.Value = "+- hc dx1 0";
    model.SecondaryItems.Items.Add(x1Guide);
    var y1Guide = new NameValuePair();
    y1Guide.Name = "y1";
    y1Guide.Value = "+- vc dy1 0";
    model.SecondaryItems.Items.Add(y1Guide);
    var x2Guide = new NameValuePair();
    x2Guide.Name = "x2";
    x2Guide.Value = "+- hc dx2 0";
    model.SecondaryItems.Items.Add(x2Guide);
    var y2Guide = new NameValuePair();
    y2Guide.Name = "y2";
    y2Guide.Value = "+- vc dy2 0";
    model.SecondaryItems.Items.Add(y2Guide);
    var x3Guide = new NameValuePair();
    x3Guide.Name = "x3";
    x3Guide.Value = "+/ x1 x2 2";
    model.SecondaryItems.Items.Add(x3Guide);
    var y3Guide = new NameValuePair();
    y3Guide.Name = "y3";
    y3Guide.Value = "+/ y1 y2 2";
    model.SecondaryItems.Items.Add(y3Guide);
    // midAng = stAng + swAng/2 - cd2; with the defaults it is 2700000 + 6750000 - cd2.
    var midAng0Guide = new NameValuePair();
    midAng0Guide.Name = "midAng0";
    midAng0Guide.Value = "*/ swAng 1 2";
    model.SecondaryItems.Items.Add(midAng0Guide);
    var midAngGuide = new NameValuePair();
    midAngGuide.Name = "midAng";
    midAngGuide.Value = "+- stAng midAng0 cd2";
    model.SecondaryItems.Items.Add(midAngGuide);
    // idx = wd2*cos(2700000) and idy = hd2*sin(2700000) set il, ir, it and ib symmetrically around
    // hc,vc.
    var idxGuide = new NameValuePair();
    idxGuide.Name = "idx";
    idxGuide.Value = "cos wd2 2700000";
    model.SecondaryItems.Items.Add(idxGuide);
    var idyGuide = new NameValuePair();
    idyGuide.Name = "idy";
    idyGuide.Value = "sin hd2 2700000";
    model.SecondaryItems.Items.Add(idyGuide);
    var ilGuide = new NameValuePair();
    ilGuide.Name = "il";
    ilGuide.Value = "+- hc 0 idx";
    model.SecondaryItems.Items.Add(ilGuide);
    var irGuide = new NameValuePair();
    irGuide.Name = "ir";
    irGuide.Value = "+- hc idx 0";
    model.SecondaryItems.Items.Add(irGuide);
    var itGuide = new NameValuePair();
    itGuide.Name = "it";
    itGuide.Value = "+- vc 0 idy";
    model.SecondaryItems.Items.Add(itGuide);
    var ibGuide = new NameValuePair();
    ibGuide.Name = "ib";
    ibGuide.Value = "+- vc idy 0";
    model.SecondaryItems.Items.Add(ibGuide);
    model.PlotDetails = new StyleList();
    model.PlotDetails.TextStyles = new List<TextStyle>();
    model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
    // Each handle names its adjust value with the bounds 0 and 21599999, matching the pin guides,
    // and sits on the point its angle produces: adj1 at (x1,y1), adj2 at (x2,y2).
    var startHandle = new ParagraphStyle();
    startHandle.FontStyle = "adj1";
    startHandle.Alignment = "0";
    startHandle.Spacing = "21599999";
    startHandle.Link = new LinkTarget();
    startHandle.Link.Address = "x1";
    startHandle.Link.DisplayText = "y1";
    model.PlotDetails.ParagraphStyles.Add(startHandle);
    var endHandle = new ParagraphStyle();
    endHandle.FontStyle = "adj2";
    endHandle.Alignment = "0";
    endHandle.Spacing = "21599999";
    endHandle.Link = new LinkTarget();
    endHandle.Link.Address = "x2";
    endHandle.Link.DisplayText = "y2";
    model.PlotDetails.ParagraphStyles.Add(endHandle);
    model.LegendDetails = new StyleSet();
    model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
    // The sites pair the names stAng, enAng and midAng with the start point, the end point and the
    // chord midpoint.
    var startSite = new LinkedStyle();
    startSite.Name = "stAng";
    startSite.Link = new LinkTarget();
    startSite.Link.Address = "x1";
    startSite.Link.DisplayText = "y1";
    model.LegendDetails.LinkedStyles.Add(startSite);
    var endSite = new LinkedStyle();
    endSite.Name = "enAng";
    endSite.Link = new LinkTarget();
    endSite.Link.Address = "x2";
    endSite.Link.DisplayText = "y2";
    model.LegendDetails.LinkedStyles.Add(endSite);
    var midSite = new LinkedStyle();
    midSite.Name = "midAng";
    midSite.Link = new LinkTarget();
    midSite.Link.Address = "x3";
    midSite.Link.DisplayText = "y3";
    model.LegendDetails.LinkedStyles.Add(midSite);
    // The rectangle names il, it, ir and ib, a box centred on hc,vc and built from the idx and idy
    // guides.
    model.TitleText = new FontSettings();
    model.TitleText.Family = "il";
    model.TitleText.Size = "it";
    model.TitleText.Color = "ir";
    model.TitleText.Style = "ib";
    model.Entries = new List<SeriesEntry>();
    var arcPath = new SeriesEntry();
    arcPath.Items = new List<CloneableBase>();
    var moveStart = new DataSeries2();
    moveStart.Range = PathSegmentType.PathMove;
    var startPoint = new LinkTarget();
    startPoint.Address = "x1";
    startPoint.DisplayText = "y1";
    moveStart.Values.Add(startPoint);
    arcPath.Items.Add(moveStart);
    // After the move to (x1,y1), this item carries wd2, hd2, stAng and swAng: the radii, the start
    // angle and the forward sweep. Using sw1 instead of swAng would drop the wrap handling above.
    var arc = new CellTextStyle();
    arc.FontName = "wd2";
    arc.FontSize = "hd2";
    arc.FontColor = "stAng";
    arc.FontStyle = "swAng";
    arcPath.Items.Add(arc);
    // The same OptionalExtension item that ends the other closed paths follows the arc.
    var close = new OptionalExtension();
    arcPath.Items.Add(close);
    model.Entries.Add(arcPath);
    return model;
  }
}
}
