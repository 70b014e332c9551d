/*
 * Builds, on every call, a new ChartModel that describes one preset shape in the DrawingML
 * guide-formula notation, stored entirely as strings. One adjust value "adj" feeds a chain of
 * guide formulas (a, x1, x2, y2). That chain defines an inner rectangle inset by the same distance
 * on every side. An adjust entry, connection points, a text rectangle and six path entries then
 * refer to those guide names and to the built-in names l, t, r, b, hc, vc, cd2, cd4 and 3cd4. The
 * strings are only assembled here; whatever consumes the ChartModel must evaluate the formulas and
 * resolve the names.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Represents built-in Shape preset geometries in Microsoft Office.
    /// </summary>
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Takes no input and reads no fields, so every call returns an independent object graph
        /// with identical content. Each object is created with new inside the method, so callers
        /// may change the result without affecting later calls. The only way it can throw at run
        /// time is one of the Enum.Parse calls below, if a name is missing from ColorModification.
        /// </summary>
        OOModels.ChartModel BuildPresetGeometry()
        {
            // Root of the result. Every list below is hung off this object and the object is
            // returned unchanged at the end.
            OOModels.ChartModel gVariablesRoundRect75ff25 = new OOModels.ChartModel();

            #region _gVariablesRoundRect75ff25

            // Items holds the adjust values with their defaults. Here there is exactly one, "adj",
            // and guide a reads it by that name, so renaming it means editing the "pin" formula
            // too.
            gVariablesRoundRect75ff25.Items = new OOModels.NameValueList();
            // The Items list must be created before the Add below, because the NameValueList is
            // new and its list is assigned rather than assumed.
            gVariablesRoundRect75ff25.Items.Items = new System.Collections.Generic.List<OOModels.NameValuePair>();

            // Default for adj in DrawingML "val" form: the constant 12500, on a scale where 100000
            // means the full short side. Traced through x1 below, that is an inset of 12.5% of the
            // shorter side.
            OOModels.NameValuePair gVariablesListRoundRect75ff251 = new OOModels.NameValuePair();
            gVariablesListRoundRect75ff251.Name = "adj";
            gVariablesListRoundRect75ff251.Value = "val 12500";
            gVariablesRoundRect75ff25.Items.Items.Add(gVariablesListRoundRect75ff251);

            // SecondaryItems holds the guide formulas. Each one may use only the adjust value,
            // built-in names and guides listed before it, so their order here is a dependency
            // order: a, then x1, then x2 and y2.
            gVariablesRoundRect75ff25.SecondaryItems = new OOModels.NameValueList();
            gVariablesRoundRect75ff25.SecondaryItems.Items = new System.Collections.Generic.List<OOModels.NameValuePair>();

            // "pin 0 adj 50000" clamps adj into the range 0..50000. For example, adj 60000 gives a
            // = 50000, adj -10 gives a = 0, and the default 12500 passes through as 12500.
            OOModels.NameValuePair gVariablesListRoundRect75ff252 = new OOModels.NameValuePair();
            gVariablesListRoundRect75ff252.Name = "a";
            gVariablesListRoundRect75ff252.Value = "pin 0 adj 50000";
            gVariablesRoundRect75ff25.SecondaryItems.Items.Add(gVariablesListRoundRect75ff252);

            OOModels.NameValuePair gVariablesListRoundRect75ff253 = new OOModels.NameValuePair();
            gVariablesListRoundRect75ff253.Name = "x1";
            gVariablesListRoundRect75ff253.Value = "*/ ss a 100000";
            gVariablesRoundRect75ff25.SecondaryItems.Items.Add(gVariablesListRoundRect75ff253);

            // "+- r 0 x1" is r + 0 - x1, the right edge moved left by the inset. With a width of
            // 200 and x1 = 12.5, x2 = 187.5.
            OOModels.NameValuePair gVariablesListRoundRect75ff254 = new OOModels.NameValuePair();
            gVariablesListRoundRect75ff254.Name = "x2";
            gVariablesListRoundRect75ff254.Value = "+- r 0 x1";
            gVariablesRoundRect75ff25.SecondaryItems.Items.Add(gVariablesListRoundRect75ff254);

            // y2 subtracts x1 from the bottom, and x1 also serves as the inner top, so the inset
            // is equal on all four sides. With a height of 100, y2 = 87.5. At x1 = 50 on a 200 by
            // 100 shape, y2 = 50 = x1, and the inner rectangle flattens to a line.
            OOModels.NameValuePair gVariablesListRoundRect75ff255 = new OOModels.NameValuePair();
            gVariablesListRoundRect75ff255.Name = "y2";
            gVariablesListRoundRect75ff255.Value = "+- b 0 x1";
            gVariablesRoundRect75ff25.SecondaryItems.Items.Add(gVariablesListRoundRect75ff255);

            // Both lists are created, but only TextStyles receives an entry. ParagraphStyles is
            // left as an empty list rather than null.
            gVariablesRoundRect75ff25.PlotDetails = new OOModels.StyleList();
            gVariablesRoundRect75ff25.PlotDetails.TextStyles = new System.Collections.Generic.List<OOModels.TextStyle>();
            gVariablesRoundRect75ff25.PlotDetails.ParagraphStyles = new System.Collections.Generic.List<OOModels.ParagraphStyle>();

            // This single entry ties the adjust name to the same bounds used by guide a.
            // FontFamily holds "adj", FontSize holds the lower limit 0 and FontColor holds the
            // upper limit 50000. Changing the limits in one place without the other makes them
            // disagree.
            OOModels.TextStyle gVariableRoundRect75ff25 = new OOModels.TextStyle();
            gVariableRoundRect75ff25.FontFamily = "adj";
            gVariableRoundRect75ff25.FontSize = "0";
            gVariableRoundRect75ff25.FontColor = "50000";

            // The point (x1, t) sits on the top edge at the inset distance from the left, so it
            // moves right as adj grows. Throughout this method a LinkTarget used as a point keeps
            // x in Address and y in DisplayText.
            gVariableRoundRect75ff25.Link = new OOModels.LinkTarget
            {
                Address = "x1",
                DisplayText = "t"
            };
            gVariablesRoundRect75ff25.PlotDetails.TextStyles.Add(gVariableRoundRect75ff25);

            // LinkedStyles lists connection points as an angle name in Name plus a point in Link.
            // There are two points per side, one on the outer edge and one on the matching inner
            // edge, eight in all.
            gVariablesRoundRect75ff25.LegendDetails = new OOModels.StyleSet();
            gVariablesRoundRect75ff25.LegendDetails.LinkedStyles = new System.Collections.Generic.List<OOModels.LinkedStyle>();

            // Angle "0" with the right-edge midpoint (r, vc). The next entry pairs the same angle
            // with the inner right edge (x2, vc).
            OOModels.LinkedStyle fmoRoundRect75ff251 = new OOModels.LinkedStyle();
            fmoRoundRect75ff251.Name = "0";
            fmoRoundRect75ff251.Link = new OOModels.LinkTarget();
            fmoRoundRect75ff251.Link.Address = "r";
            fmoRoundRect75ff251.Link.DisplayText = "vc";
            gVariablesRoundRect75ff25.LegendDetails.LinkedStyles.Add(fmoRoundRect75ff251);

            OOModels.LinkedStyle fmoRoundRect75ff252 = new OOModels.LinkedStyle();
            fmoRoundRect75ff252.Name = "0";
            fmoRoundRect75ff252.Link = new OOModels.LinkTarget();
            fmoRoundRect75ff252.Link.Address = "x2";
            fmoRoundRect75ff252.Link.DisplayText = "vc";
            gVariablesRoundRect75ff25.LegendDetails.LinkedStyles.Add(fmoRoundRect75ff252);

            // Angle "cd4" covers the bottom side: (hc, b) on the outer edge and, next, (hc, y2) on
            // the inner bottom edge.
            OOModels.LinkedStyle fmoRoundRect75ff253 = new OOModels.LinkedStyle();
            fmoRoundRect75ff253.Name = "cd4";
            fmoRoundRect75ff253.Link = new OOModels.LinkTarget();
            fmoRoundRect75ff253.Link.Address = "hc";
            fmoRoundRect75ff253.Link.DisplayText = "b";
            gVariablesRoundRect75ff25.LegendDetails.LinkedStyles.Add(fmoRoundRect75ff253);

            OOModels.LinkedStyle fmoRoundRect75ff254 = new OOModels.LinkedStyle();
            fmoRoundRect75ff254.Name = "cd4";
            fmoRoundRect75ff254.Link = new OOModels.LinkTarget();
            fmoRoundRect75ff254.Link.Address = "hc";
            fmoRoundRect75ff254.Link.DisplayText = "y2";
            gVariablesRoundRect75ff25.LegendDetails.LinkedStyles.Add(fmoRoundRect75ff254);

            // Angle "cd2" covers the left side: (l, vc) outside and, next, (x1, vc) on the inner
            // left edge.
            OOModels.LinkedStyle fmoRoundRect75ff255 = new OOModels.LinkedStyle();
            fmoRoundRect75ff255.Name = "cd2";
            fmoRoundRect75ff255.Link = new OOModels.LinkTarget();
            fmoRoundRect75ff255.Link.Address = "l";
            fmoRoundRect75ff255.Link.DisplayText = "vc";
            gVariablesRoundRect75ff25.LegendDetails.LinkedStyles.Add(fmoRoundRect75ff255);

            OOModels.LinkedStyle fmoRoundRect75ff256 = new OOModels.LinkedStyle();
            fmoRoundRect75ff256.Name = "cd2";
            fmoRoundRect75ff256.Link = new OOModels.LinkTarget();
            fmoRoundRect75ff256.Link.Address = "x1";
            fmoRoundRect75ff256.Link.DisplayText = "vc";
            gVariablesRoundRect75ff25.LegendDetails.LinkedStyles.Add(fmoRoundRect75ff256);

            // Angle "3cd4" covers the top side: (hc, t) and, next, (hc, x1). The inner top uses x1
            // because the inset is the same vertically as horizontally.
            OOModels.LinkedStyle fmoRoundRect75ff257 = new OOModels.LinkedStyle();
            fmoRoundRect75ff257.Name = "3cd4";
            fmoRoundRect75ff257.Link = new OOModels.LinkTarget();
            fmoRoundRect75ff257.Link.Address = "hc";
            fmoRoundRect75ff257.Link.DisplayText = "t";
            gVariablesRoundRect75ff25.LegendDetails.LinkedStyles.Add(fmoRoundRect75ff257);

            OOModels.LinkedStyle fmoRoundRect75ff258 = new OOModels.LinkedStyle();
            fmoRoundRect75ff258.Name = "3cd4";
            fmoRoundRect75ff258.Link = new OOModels.LinkTarget();
            fmoRoundRect75ff258.Link.Address = "hc";
            fmoRoundRect75ff258.Link.DisplayText = "x1";
            gVariablesRoundRect75ff25.LegendDetails.LinkedStyles.Add(fmoRoundRect75ff258);

            // These four guide names give the inner rectangle as left x1, top x1, right x2, bottom
            // y2, the same bounds the first path traces. With the defaults on a 200 by 100 shape
            // that is 12.5, 12.5, 187.5, 87.5.
            gVariablesRoundRect75ff25.TitleText = new OOModels.FontSettings();
            gVariablesRoundRect75ff25.TitleText.Family = "x1";
            gVariablesRoundRect75ff25.TitleText.Size = "x1";
            gVariablesRoundRect75ff25.TitleText.Color = "x2";
            gVariablesRoundRect75ff25.TitleText.Style = "y2";

            // Six path entries follow, kept in the order added. The first five each describe one
            // filled region with IsVisible false. The sixth keeps its default IsVisible and draws
            // the outlines of the whole shape.
            gVariablesRoundRect75ff25.Entries = new System.Collections.Generic.List<OOModels.SeriesEntry>();

            // First region: the inner rectangle (x1,x1), (x2,x1), (x2,y2), (x1,y2). Kind is not
            // set here, so it keeps whatever default SeriesEntry gives it, unlike the four side
            // regions that follow.
            OOModels.SeriesEntry gPathListRoundRect75ff251 = new OOModels.SeriesEntry();
            gPathListRoundRect75ff251.IsVisible = false;
            gPathListRoundRect75ff251.IsLocked = false;
            gPathListRoundRect75ff251.Items = new System.Collections.Generic.List<OOModels.CloneableBase>();

            // Every figure begins with a PathMove to its first point; the PathLine items after it
            // each add one corner.
            OOModels.DataSeries2 gCommandPathRoundRect75ff251 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff251.Range = OOModels.PathSegmentType.PathMove;

            OOModels.LinkTarget fmkRoundRect75ff251 = new OOModels.LinkTarget
            {
                Address = "x1",
                DisplayText = "x1"
            };
            // Values is not assigned in this method before Add is called on it, unlike the Items
            // lists, which are always created explicitly.
            gCommandPathRoundRect75ff251.Values.Add(fmkRoundRect75ff251);

            gPathListRoundRect75ff251.Items.Add(gCommandPathRoundRect75ff251);

            OOModels.DataSeries2 gCommandPathRoundRect75ff252 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff252.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff252 = new OOModels.LinkTarget
            {
                Address = "x2",
                DisplayText = "x1"
            };
            gCommandPathRoundRect75ff252.Values.Add(fmkRoundRect75ff252);

            gPathListRoundRect75ff251.Items.Add(gCommandPathRoundRect75ff252);

            OOModels.DataSeries2 gCommandPathRoundRect75ff253 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff253.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff253 = new OOModels.LinkTarget
            {
                Address = "x2",
                DisplayText = "y2"
            };
            gCommandPathRoundRect75ff253.Values.Add(fmkRoundRect75ff253);

            gPathListRoundRect75ff251.Items.Add(gCommandPathRoundRect75ff253);

            OOModels.DataSeries2 gCommandPathRoundRect75ff254 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff254.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff254 = new OOModels.LinkTarget
            {
                Address = "x1",
                DisplayText = "y2"
            };
            gCommandPathRoundRect75ff254.Values.Add(fmkRoundRect75ff254);

            gPathListRoundRect75ff251.Items.Add(gCommandPathRoundRect75ff254);

            // An OptionalExtension is appended after the last corner of each of the first five
            // regions, and twice in the sixth entry after its two rectangles.
            OOModels.OptionalExtension fmxRoundRect75ff253 = new OOModels.OptionalExtension();
            gPathListRoundRect75ff251.Items.Add(fmxRoundRect75ff253);
            gVariablesRoundRect75ff25.Entries.Add(gPathListRoundRect75ff251);

            // Second region: the top band, from the outer top corners (l,t) and (r,t) in to the
            // inner top corners (x2,x1) and (x1,x1). This makes a trapezoid whose lower edge
            // shortens as the inset grows.
            OOModels.SeriesEntry gPathListRoundRect75ff252 = new OOModels.SeriesEntry();
            gPathListRoundRect75ff252.IsVisible = false;
            // Enum.Parse is case-sensitive and throws ArgumentException if "lightenLess" is not a
            // member name of ColorModification. The same holds for the four other names parsed
            // below.
            gPathListRoundRect75ff252.Kind = (OOModels.ColorModification)System.Enum.Parse(typeof(OOModels.ColorModification), "lightenLess");
            gPathListRoundRect75ff252.IsLocked = false;
            gPathListRoundRect75ff252.Items = new System.Collections.Generic.List<OOModels.CloneableBase>();

            OOModels.DataSeries2 gCommandPathRoundRect75ff255 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff255.Range = OOModels.PathSegmentType.PathMove;

            OOModels.LinkTarget fmkRoundRect75ff255 = new OOModels.LinkTarget
            {
                Address = "l",
                DisplayText = "t"
            };
            gCommandPathRoundRect75ff255.Values.Add(fmkRoundRect75ff255);

            gPathListRoundRect75ff252.Items.Add(gCommandPathRoundRect75ff255);

            OOModels.DataSeries2 gCommandPathRoundRect75ff256 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff256.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff256 = new OOModels.LinkTarget
            {
                Address = "r",
                DisplayText = "t"
            };
            gCommandPathRoundRect75ff256.Values.Add(fmkRoundRect75ff256);

            gPathListRoundRect75ff252.Items.Add(gCommandPathRoundRect75ff256);

            OOModels.DataSeries2 gCommandPathRoundRect75ff257 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff257.Range = OOModels.PathSegmentType.PathLine;

            // The corner order (r,t) then (x2,x1) then (x1,x1) keeps the trapezoid's edges from
            // crossing. Listing the inner corners left to right instead would produce a bow-tie
            // outline.
            OOModels.LinkTarget fmkRoundRect75ff257 = new OOModels.LinkTarget
            {
                Address = "x2",
                DisplayText = "x1"
            };
            gCommandPathRoundRect75ff257.Values.Add(fmkRoundRect75ff257);

            gPathListRoundRect75ff252.Items.Add(gCommandPathRoundRect75ff257);

            OOModels.DataSeries2 gCommandPathRoundRect75ff258 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff258.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff258 = new OOModels.LinkTarget
            {
                Address = "x1",
                DisplayText = "x1"
            };
            gCommandPathRoundRect75ff258.Values.Add(fmkRoundRect75ff258);

            gPathListRoundRect75ff252.Items.Add(gCommandPathRoundRect75ff258);

            OOModels.OptionalExtension fmxRoundRect75ff256 = new OOModels.OptionalExtension();
            gPathListRoundRect75ff252.Items.Add(fmxRoundRect75ff256);
            gVariablesRoundRect75ff25.Entries.Add(gPathListRoundRect75ff252);

            // Third region: the bottom band, (l,b), (x1,y2), (x2,y2), (r,b), marked "darkenLess".
            // It mirrors the top band, which is marked "lightenLess".
            OOModels.SeriesEntry gPathListRoundRect75ff253 = new OOModels.SeriesEntry();
            gPathListRoundRect75ff253.IsVisible = false;
            gPathListRoundRect75ff253.Kind = (OOModels.ColorModification)System.Enum.Parse(typeof(OOModels.ColorModification), "darkenLess");
            gPathListRoundRect75ff253.IsLocked = false;
            gPathListRoundRect75ff253.Items = new System.Collections.Generic.List<OOModels.CloneableBase>();

            // The bottom band is wound the opposite way from the top band: down-left corner first,
            // then inward, then across. Either order outlines the same trapezoid.
            OOModels.DataSeries2 gCommandPathRoundRect75ff259 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff259.Range = OOModels.PathSegmentType.PathMove;

            OOModels.LinkTarget fmkRoundRect75ff259 = new OOModels.LinkTarget
            {
                Address = "l",
                DisplayText = "b"
            };
            gCommandPathRoundRect75ff259.Values.Add(fmkRoundRect75ff259);

            gPathListRoundRect75ff253.Items.Add(gCommandPathRoundRect75ff259);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2510 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2510.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2510 = new OOModels.LinkTarget
            {
                Address = "x1",
                DisplayText = "y2"
            };
            gCommandPathRoundRect75ff2510.Values.Add(fmkRoundRect75ff2510);

            gPathListRoundRect75ff253.Items.Add(gCommandPathRoundRect75ff2510);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2511 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2511.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2511 = new OOModels.LinkTarget
            {
                Address = "x2",
                DisplayText = "y2"
            };
            gCommandPathRoundRect75ff2511.Values.Add(fmkRoundRect75ff2511);

            gPathListRoundRect75ff253.Items.Add(gCommandPathRoundRect75ff2511);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2512 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2512.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2512 = new OOModels.LinkTarget
            {
                Address = "r",
                DisplayText = "b"
            };
            gCommandPathRoundRect75ff2512.Values.Add(fmkRoundRect75ff2512);

            gPathListRoundRect75ff253.Items.Add(gCommandPathRoundRect75ff2512);

            OOModels.OptionalExtension fmxRoundRect75ff2510 = new OOModels.OptionalExtension();
            gPathListRoundRect75ff253.Items.Add(fmxRoundRect75ff2510);
            gVariablesRoundRect75ff25.Entries.Add(gPathListRoundRect75ff253);

            // Fourth region: the left band, (l,t), (x1,x1), (x1,y2), (l,b), marked "lighten". The
            // top and left bands carry the lighten kinds and the bottom and right bands the darken
            // kinds.
            OOModels.SeriesEntry gPathListRoundRect75ff254 = new OOModels.SeriesEntry();
            gPathListRoundRect75ff254.IsVisible = false;
            gPathListRoundRect75ff254.Kind = (OOModels.ColorModification)System.Enum.Parse(typeof(OOModels.ColorModification), "lighten");
            gPathListRoundRect75ff254.IsLocked = false;
            gPathListRoundRect75ff254.Items = new System.Collections.Generic.List<OOModels.CloneableBase>();

            OOModels.DataSeries2 gCommandPathRoundRect75ff2513 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2513.Range = OOModels.PathSegmentType.PathMove;

            OOModels.LinkTarget fmkRoundRect75ff2513 = new OOModels.LinkTarget
            {
                Address = "l",
                DisplayText = "t"
            };
            gCommandPathRoundRect75ff2513.Values.Add(fmkRoundRect75ff2513);

            gPathListRoundRect75ff254.Items.Add(gCommandPathRoundRect75ff2513);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2514 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2514.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2514 = new OOModels.LinkTarget
            {
                Address = "x1",
                DisplayText = "x1"
            };
            gCommandPathRoundRect75ff2514.Values.Add(fmkRoundRect75ff2514);

            gPathListRoundRect75ff254.Items.Add(gCommandPathRoundRect75ff2514);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2515 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2515.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2515 = new OOModels.LinkTarget
            {
                Address = "x1",
                DisplayText = "y2"
            };
            gCommandPathRoundRect75ff2515.Values.Add(fmkRoundRect75ff2515);

            gPathListRoundRect75ff254.Items.Add(gCommandPathRoundRect75ff2515);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2516 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2516.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2516 = new OOModels.LinkTarget
            {
                Address = "l",
                DisplayText = "b"
            };
            gCommandPathRoundRect75ff2516.Values.Add(fmkRoundRect75ff2516);

            gPathListRoundRect75ff254.Items.Add(gCommandPathRoundRect75ff2516);

            OOModels.OptionalExtension fmxRoundRect75ff2514 = new OOModels.OptionalExtension();
            gPathListRoundRect75ff254.Items.Add(fmxRoundRect75ff2514);
            gVariablesRoundRect75ff25.Entries.Add(gPathListRoundRect75ff254);

            // Fifth region: the right band, (r,t), (r,b), (x2,y2), (x2,x1), marked "darken".
            // Together with the other three bands and the inner rectangle, it tiles the full area
            // from l,t to r,b with no gaps.
            OOModels.SeriesEntry gPathListRoundRect75ff255 = new OOModels.SeriesEntry();
            gPathListRoundRect75ff255.IsVisible = false;
            gPathListRoundRect75ff255.Kind = (OOModels.ColorModification)System.Enum.Parse(typeof(OOModels.ColorModification), "darken");
            gPathListRoundRect75ff255.IsLocked = false;
            gPathListRoundRect75ff255.Items = new System.Collections.Generic.List<OOModels.CloneableBase>();

            OOModels.DataSeries2 gCommandPathRoundRect75ff2517 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2517.Range = OOModels.PathSegmentType.PathMove;

            OOModels.LinkTarget fmkRoundRect75ff2517 = new OOModels.LinkTarget
            {
                Address = "r",
                DisplayText = "t"
            };
            gCommandPathRoundRect75ff2517.Values.Add(fmkRoundRect75ff2517);

            gPathListRoundRect75ff255.Items.Add(gCommandPathRoundRect75ff2517);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2518 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2518.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2518 = new OOModels.LinkTarget
            {
                Address = "r",
                DisplayText = "b"
            };
            gCommandPathRoundRect75ff2518.Values.Add(fmkRoundRect75ff2518);

            gPathListRoundRect75ff255.Items.Add(gCommandPathRoundRect75ff2518);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2519 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2519.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2519 = new OOModels.LinkTarget
            {
                Address = "x2",
                DisplayText = "y2"
            };
            gCommandPathRoundRect75ff2519.Values.Add(fmkRoundRect75ff2519);

            gPathListRoundRect75ff255.Items.Add(gCommandPathRoundRect75ff2519);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2520 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2520.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2520 = new OOModels.LinkTarget
            {
                Address = "x2",
                DisplayText = "x1"
            };
            gCommandPathRoundRect75ff2520.Values.Add(fmkRoundRect75ff2520);

            gPathListRoundRect75ff255.Items.Add(gCommandPathRoundRect75ff2520);

            OOModels.OptionalExtension fmxRoundRect75ff2518 = new OOModels.OptionalExtension();
            gPathListRoundRect75ff255.Items.Add(fmxRoundRect75ff2518);
            gVariablesRoundRect75ff25.Entries.Add(gPathListRoundRect75ff255);

            // Last entry: IsVisible is never assigned, so it keeps its default, and Kind is parsed
            // from "none". It carries only outlines: the outer rectangle, the inner rectangle,
            // then four diagonal segments.
            OOModels.SeriesEntry gPathListRoundRect75ff256 = new OOModels.SeriesEntry();
            gPathListRoundRect75ff256.Kind = (OOModels.ColorModification)System.Enum.Parse(typeof(OOModels.ColorModification), "none");
            gPathListRoundRect75ff256.IsLocked = false;
            gPathListRoundRect75ff256.Items = new System.Collections.Generic.List<OOModels.CloneableBase>();

            // Outer boundary (l,t), (r,t), (r,b), (l,b), followed by an OptionalExtension like the
            // regions above.
            OOModels.DataSeries2 gCommandPathRoundRect75ff2521 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2521.Range = OOModels.PathSegmentType.PathMove;

            OOModels.LinkTarget fmkRoundRect75ff2521 = new OOModels.LinkTarget
            {
                Address = "l",
                DisplayText = "t"
            };
            gCommandPathRoundRect75ff2521.Values.Add(fmkRoundRect75ff2521);

            gPathListRoundRect75ff256.Items.Add(gCommandPathRoundRect75ff2521);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2522 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2522.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2522 = new OOModels.LinkTarget
            {
                Address = "r",
                DisplayText = "t"
            };
            gCommandPathRoundRect75ff2522.Values.Add(fmkRoundRect75ff2522);

            gPathListRoundRect75ff256.Items.Add(gCommandPathRoundRect75ff2522);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2523 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2523.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2523 = new OOModels.LinkTarget
            {
                Address = "r",
                DisplayText = "b"
            };
            gCommandPathRoundRect75ff2523.Values.Add(fmkRoundRect75ff2523);

            gPathListRoundRect75ff256.Items.Add(gCommandPathRoundRect75ff2523);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2524 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2524.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2524 = new OOModels.LinkTarget
            {
                Address = "l",
                DisplayText = "b"
            };
            gCommandPathRoundRect75ff2524.Values.Add(fmkRoundRect75ff2524);

            gPathListRoundRect75ff256.Items.Add(gCommandPathRoundRect75ff2524);

            OOModels.OptionalExtension fmxRoundRect75ff2520 = new OOModels.OptionalExtension();
            gPathListRoundRect75ff256.Items.Add(fmxRoundRect75ff2520);

            // Inner rectangle again, the same four corners as the first region, so the outline
            // matches the edges of the filled regions.
            OOModels.DataSeries2 gCommandPathRoundRect75ff2525 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2525.Range = OOModels.PathSegmentType.PathMove;

            OOModels.LinkTarget fmkRoundRect75ff2525 = new OOModels.LinkTarget
            {
                Address = "x1",
                DisplayText = "x1"
            };
            gCommandPathRoundRect75ff2525.Values.Add(fmkRoundRect75ff2525);

            gPathListRoundRect75ff256.Items.Add(gCommandPathRoundRect75ff2525);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2526 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2526.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2526 = new OOModels.LinkTarget
            {
                Address = "x2",
                DisplayText = "x1"
            };
            gCommandPathRoundRect75ff2526.Values.Add(fmkRoundRect75ff2526);

            gPathListRoundRect75ff256.Items.Add(gCommandPathRoundRect75ff2526);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2527 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2527.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2527 = new OOModels.LinkTarget
            {
                Address = "x2",
                DisplayText = "y2"
            };
            gCommandPathRoundRect75ff2527.Values.Add(fmkRoundRect75ff2527);

            gPathListRoundRect75ff256.Items.Add(gCommandPathRoundRect75ff2527);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2528 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2528.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2528 = new OOModels.LinkTarget
            {
                Address = "x1",
                DisplayText = "y2"
            };
            gCommandPathRoundRect75ff2528.Values.Add(fmkRoundRect75ff2528);

            gPathListRoundRect75ff256.Items.Add(gCommandPathRoundRect75ff2528);

            // After this item the entry switches to four separate two-point figures, each a
            // PathMove followed by a single PathLine, and no OptionalExtension follows any of
            // them.
            OOModels.OptionalExtension fmxRoundRect75ff2522 = new OOModels.OptionalExtension();
            gPathListRoundRect75ff256.Items.Add(fmxRoundRect75ff2522);

            // Diagonal from the outer top-left corner (l,t) to the inner top-left corner (x1,x1).
            // When adj is 0, x1 is 0 and this segment has zero length.
            OOModels.DataSeries2 gCommandPathRoundRect75ff2529 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2529.Range = OOModels.PathSegmentType.PathMove;

            OOModels.LinkTarget fmkRoundRect75ff2529 = new OOModels.LinkTarget
            {
                Address = "l",
                DisplayText = "t"
            };
            gCommandPathRoundRect75ff2529.Values.Add(fmkRoundRect75ff2529);

            gPathListRoundRect75ff256.Items.Add(gCommandPathRoundRect75ff2529);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2530 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2530.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2530 = new OOModels.LinkTarget
            {
                Address = "x1",
                DisplayText = "x1"
            };
            gCommandPathRoundRect75ff2530.Values.Add(fmkRoundRect75ff2530);

            gPathListRoundRect75ff256.Items.Add(gCommandPathRoundRect75ff2530);

            // Diagonal from (l,b) to (x1,y2), the bottom-left corner pair.
            OOModels.DataSeries2 gCommandPathRoundRect75ff2531 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2531.Range = OOModels.PathSegmentType.PathMove;

            OOModels.LinkTarget fmkRoundRect75ff2531 = new OOModels.LinkTarget
            {
                Address = "l",
                DisplayText = "b"
            };
            gCommandPathRoundRect75ff2531.Values.Add(fmkRoundRect75ff2531);

            gPathListRoundRect75ff256.Items.Add(gCommandPathRoundRect75ff2531);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2532 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2532.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2532 = new OOModels.LinkTarget
            {
                Address = "x1",
                DisplayText = "y2"
            };
            gCommandPathRoundRect75ff2532.Values.Add(fmkRoundRect75ff2532);

            gPathListRoundRect75ff256.Items.Add(gCommandPathRoundRect75ff2532);

            // Diagonal from (r,t) to (x2,x1), the top-right corner pair.
            OOModels.DataSeries2 gCommandPathRoundRect75ff2533 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2533.Range = OOModels.PathSegmentType.PathMove;

            OOModels.LinkTarget fmkRoundRect75ff2533 = new OOModels.LinkTarget
            {
                Address = "r",
                DisplayText = "t"
            };
            gCommandPathRoundRect75ff2533.Values.Add(fmkRoundRect75ff2533);

            gPathListRoundRect75ff256.Items.Add(gCommandPathRoundRect75ff2533);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2534 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2534.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2534 = new OOModels.LinkTarget
            {
                Address = "x2",
                DisplayText = "x1"
            };
            gCommandPathRoundRect75ff2534.Values.Add(fmkRoundRect75ff2534);

            gPathListRoundRect75ff256.Items.Add(gCommandPathRoundRect75ff2534);

            // Diagonal from (r,b) to (x2,y2), the bottom-right corner pair. With all four
            // diagonals drawn, the outlines separate the four bands traced by the filled regions
            // above.
            OOModels.DataSeries2 gCommandPathRoundRect75ff2535 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2535.Range = OOModels.PathSegmentType.PathMove;

            OOModels.LinkTarget fmkRoundRect75ff2535 = new OOModels.LinkTarget
            {
                Address = "r",
                DisplayText = "b"
            };
            gCommandPathRoundRect75ff2535.Values.Add(fmkRoundRect75ff2535);

            gPathListRoundRect75ff256.Items.Add(gCommandPathRoundRect75ff2535);

            OOModels.DataSeries2 gCommandPathRoundRect75ff2536 = new OOModels.DataSeries2();
            gCommandPathRoundRect75ff2536.Range = OOModels.PathSegmentType.PathLine;

            OOModels.LinkTarget fmkRoundRect75ff2536 = new OOModels.LinkTarget
            {
                Address = "x2",
                DisplayText = "y2"
            };
            gCommandPathRoundRect75ff2536.Values.Add(fmkRoundRect75ff2536);

            gPathListRoundRect75ff256.Items.Add(gCommandPathRoundRect75ff2536);

            // The sixth entry is added only after all its items, matching the other five, so
            // Entries always ends with six fully built entries.
            gVariablesRoundRect75ff25.Entries.Add(gPathListRoundRect75ff256);
            #endregion

            // Returned without any evaluation: every coordinate is still a guide or built-in name,
            // and the numbers only appear once the formulas are computed against the shape's
            // actual size.
            return gVariablesRoundRect75ff25;
        }
    }
}
