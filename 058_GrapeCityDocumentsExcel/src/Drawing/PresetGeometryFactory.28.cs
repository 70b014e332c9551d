/*
 * Builds, from fixed DrawingML shape-guide formula strings, the definition of a preset shape: a
 * curved arrow whose band follows an outer and an inner ellipse and ends in an arrowhead. The
 * single method fills one ChartModel in a fixed order. First come five adjust-value defaults, then
 * the guide formulas that derive radii, angles and points from them. Then come the adjust handles,
 * the connection sites, the text rectangle and the outline path, all of which refer to guides by
 * name. Local helpers wrap each name/formula or x/y pair in the model objects the rest of the
 * library reads.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Each call returns a new, independent model, so callers may change the result without
        /// affecting later calls. Every value is stored as text, and evaluating the guides is left
        /// to whatever consumes the model.
        /// </summary>
        private ChartModel BuildGeometryDefinition()
        {
            // Appends one named formula to the end of the list, keeping call order. Guides may
            // only refer to names appended before them, so the order of the calls below matters.
            void AddFormula(NameValueList list, string name, string formula)
            {
                NameValuePair pair = new NameValuePair();
                pair.Name = name;
                pair.Value = formula;
                list.Items.Add(pair);
            }

            // Packs a coordinate pair into a LinkTarget, with the x guide name in Address and the
            // y guide name in DisplayText; every point below is built this way.
            LinkTarget CreatePoint(string x, string y)
            {
                LinkTarget point = new LinkTarget();
                point.Address = x;
                point.DisplayText = y;
                return point;
            }

            ChartModel geometry = new ChartModel();

            // The Items list must exist before AddFormula runs, since the helper only adds to it.
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            NameValueList adjustValues = geometry.Items;
            // Angles use the DrawingML unit of 60000ths of a degree, so 10800000 is 180° and
            // 21600000 is a full turn; adj1 and adj5 are proportions of 100000.
            AddFormula(adjustValues, "adj1", "val 12500");
            AddFormula(adjustValues, "adj2", "val 1142319");
            AddFormula(adjustValues, "adj3", "val 20457681");
            AddFormula(adjustValues, "adj4", "val 10800000");
            AddFormula(adjustValues, "adj5", "val 12500");

            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            NameValueList guides = geometry.SecondaryItems;
            // With the defaults, a5 = pin(0, 12500, 25000) = 12500 and maxAdj1 = 12500·2/1 =
            // 25000, so a1 stays 12500. The band can be at most twice the arrowhead's half-spread.
            AddFormula(guides, "a5", "pin 0 adj5 25000");
            AddFormula(guides, "maxAdj1", "*/ a5 2 1");
            AddFormula(guides, "a1", "pin 0 adj1 maxAdj1");
            // enAng is pinned from 1 rather than 0, so the end angle can never be zero.
            AddFormula(guides, "enAng", "pin 1 adj3 21599999");
            AddFormula(guides, "stAng", "pin 0 adj4 21599999");
            // For an 800×800 shape, ss = 800, so th = 800·12500/100000 = 100, thh = 100 and th2 =
            // 50.
            AddFormula(guides, "th", "*/ ss a1 100000");
            AddFormula(guides, "thh", "*/ ss a5 100000");
            AddFormula(guides, "th2", "*/ th 1 2");
            // Continuing the 800×800 example: rw1 = 400+50−100 = 350 (outer radius), rw2 = 350−100
            // = 250 (inner radius), and rw3 = 250+50 = 300 (band centreline). The same steps apply
            // to the heights.
            AddFormula(guides, "rw1", "+- wd2 th2 thh");
            AddFormula(guides, "rh1", "+- hd2 th2 thh");
            AddFormula(guides, "rw2", "+- rw1 0 th");
            AddFormula(guides, "rh2", "+- rh1 0 th");
            AddFormula(guides, "rw3", "+- rw2 th2 0");
            AddFormula(guides, "rh3", "+- rh2 th2 0");
            // cat2/sat2 fed with sin and cos of the same angle give the point on an ellipse with
            // radii rw3/rh3 at enAng. That point H, on the centreline at the arrow's end, is the
            // base of the head.
            AddFormula(guides, "wtH", "sin rw3 enAng");
            AddFormula(guides, "htH", "cos rh3 enAng");
            AddFormula(guides, "dxH", "cat2 rw3 htH wtH");
            AddFormula(guides, "dyH", "sat2 rh3 htH wtH");
            AddFormula(guides, "xH", "+- hc dxH 0");
            AddFormula(guides, "yH", "+- vc dyH 0");
            AddFormula(guides, "rI", "min rw2 rh2");
            // u1–u13 find the angle where the ray through H meets the inner circle of radius rI.
            // u8 = 1 − (u4·u5)/(u1·u2) can fall below zero, and sqrt then receives a negative
            // value.
            AddFormula(guides, "u1", "*/ dxH dxH 1");
            AddFormula(guides, "u2", "*/ dyH dyH 1");
            AddFormula(guides, "u3", "*/ rI rI 1");
            AddFormula(guides, "u4", "+- u1 0 u3");
            AddFormula(guides, "u5", "+- u2 0 u3");
            AddFormula(guides, "u6", "*/ u4 u5 u1");
            AddFormula(guides, "u7", "*/ u6 1 u2");
            AddFormula(guides, "u8", "+- 1 0 u7");
            AddFormula(guides, "u9", "sqrt u8");
            AddFormula(guides, "u10", "*/ u4 1 dxH");
            AddFormula(guides, "u11", "*/ u10 1 dyH");
            AddFormula(guides, "u12", "+/ 1 u9 u11");
            AddFormula(guides, "u13", "at2 1 u12");
            AddFormula(guides, "u14", "+- u13 21600000 0");
            // The "?:" steps pick the first value when the test is above zero. Adding 21600000
            // otherwise moves a negative angle into 0…360°.
            AddFormula(guides, "u15", "?: u13 u13 u14");
            AddFormula(guides, "u16", "+- u15 0 enAng");
            AddFormula(guides, "u17", "+- u16 21600000 0");
            AddFormula(guides, "u18", "?: u16 u16 u17");
            // When u18 exceeds cd2 (180°), subtracting a full turn takes the other way round. abs
            // then gives maxAng, the largest sweep the arrow-angle handle may set.
            AddFormula(guides, "u19", "+- u18 0 cd2");
            AddFormula(guides, "u20", "+- u18 0 21600000");
            AddFormula(guides, "u21", "?: u19 u20 u18");
            AddFormula(guides, "maxAng", "abs u21");
            // Clamping adj2 keeps ptAng, the arrow tip's angle, within maxAng of enAng. The
            // default 1142319 is about 19°.
            AddFormula(guides, "aAng", "pin 0 adj2 maxAng");
            AddFormula(guides, "ptAng", "+- enAng aAng 0");
            AddFormula(guides, "wtA", "sin rw3 ptAng");
            AddFormula(guides, "htA", "cos rh3 ptAng");
            AddFormula(guides, "dxA", "cat2 rw3 htA wtA");
            AddFormula(guides, "dyA", "sat2 rh3 htA wtA");
            AddFormula(guides, "xA", "+- hc dxA 0");
            AddFormula(guides, "yA", "+- vc dyA 0");
            // E is the start of the band on the outer ellipse at stAng, and the path begins there.
            AddFormula(guides, "wtE", "sin rw1 stAng");
            AddFormula(guides, "htE", "cos rh1 stAng");
            AddFormula(guides, "dxE", "cat2 rw1 htE wtE");
            AddFormula(guides, "dyE", "sat2 rh1 htE wtE");
            AddFormula(guides, "xE", "+- hc dxE 0");
            AddFormula(guides, "yE", "+- vc dyE 0");
            // G and B lie a distance thh from H along ptAng, either side of H, and form the two
            // outer corners of the arrowhead's base.
            AddFormula(guides, "dxG", "cos thh ptAng");
            AddFormula(guides, "dyG", "sin thh ptAng");
            AddFormula(guides, "xG", "+- xH dxG 0");
            AddFormula(guides, "yG", "+- yH dyG 0");
            AddFormula(guides, "dxB", "cos thh ptAng");
            AddFormula(guides, "dyB", "sin thh ptAng");
            AddFormula(guides, "xB", "+- xH 0 dxB 0");
            AddFormula(guides, "yB", "+- yH 0 dyB 0");
            // Shifting G and B to centre-relative coordinates and then scaling by rO/rw1 and
            // rO/rh1 maps the outer ellipse onto a circle of radius rO. This lets the line-circle
            // formulas below work on a circle.
            AddFormula(guides, "sx1", "+- xB 0 hc");
            AddFormula(guides, "sy1", "+- yB 0 vc");
            AddFormula(guides, "sx2", "+- xG 0 hc");
            AddFormula(guides, "sy2", "+- yG 0 vc");
            AddFormula(guides, "rO", "min rw1 rh1");
            AddFormula(guides, "x1O", "*/ sx1 rO rw1");
            AddFormula(guides, "y1O", "*/ sy1 rO rh1");
            AddFormula(guides, "x2O", "*/ sx2 rO rw1");
            AddFormula(guides, "y2O", "*/ sy2 rO rh1");
            AddFormula(guides, "dxO", "+- x2O 0 x1O");
            AddFormula(guides, "dyO", "+- y2O 0 y1O");
            // "mod x y 0" is the length √(x²+y²), so dO is the chord length. DO is the cross
            // product x1·y2 − x2·y1 used in the standard line-circle intersection.
            AddFormula(guides, "dO", "mod dxO dyO 0");
            AddFormula(guides, "q1", "*/ x1O y2O 1");
            AddFormula(guides, "q2", "*/ x2O y1O 1");
            AddFormula(guides, "DO", "+- q1 0 q2");
            AddFormula(guides, "q3", "*/ rO rO 1");
            AddFormula(guides, "q4", "*/ dO dO 1");
            AddFormula(guides, "q5", "*/ q3 q4 1");
            AddFormula(guides, "q6", "*/ DO DO 1");
            AddFormula(guides, "q7", "+- q5 0 q6");
            // Taking the max with 0 keeps the square root defined when the line misses the circle.
            // The two roots then coincide, because sdelO becomes 0.
            AddFormula(guides, "q8", "max q7 0");
            AddFormula(guides, "sdelO", "sqrt q8");
            AddFormula(guides, "ndyO", "*/ dyO -1 1");
            // sdyO is −1 when dyO is positive and 1 otherwise. It sets which sign of the
            // discriminant term goes with each root.
            AddFormula(guides, "sdyO", "?: ndyO -1 1");
            AddFormula(guides, "q9", "*/ sdyO dxO 1");
            AddFormula(guides, "q10", "*/ q9 sdelO 1");
            AddFormula(guides, "q11", "*/ DO dyO 1");
            AddFormula(guides, "dxF1", "+/ q11 q10 q4");
            AddFormula(guides, "q12", "+- q11 0 q10");
            AddFormula(guides, "dxF2", "*/ q12 1 q4");
            AddFormula(guides, "adyO", "abs dyO");
            AddFormula(guides, "q13", "*/ adyO sdelO 1");
            AddFormula(guides, "q14", "*/ DO dxO -1");
            AddFormula(guides, "dyF1", "+/ q14 q13 q4");
            AddFormula(guides, "q15", "+- q14 0 q13");
            AddFormula(guides, "dyF2", "*/ q15 1 q4");
            // Of the two intersections F1 and F2, the one nearer to (x2O, y2O) is kept. q22
            // compares their distances, and a positive q22 means F1 is nearer.
            AddFormula(guides, "q16", "+- x2O 0 dxF1");
            AddFormula(guides, "q17", "+- x2O 0 dxF2");
            AddFormula(guides, "q18", "+- y2O 0 dyF1");
            AddFormula(guides, "q19", "+- y2O 0 dyF2");
            AddFormula(guides, "q20", "mod q16 q18 0");
            AddFormula(guides, "q21", "mod q17 q19 0");
            AddFormula(guides, "q22", "+- q21 0 q20");
            AddFormula(guides, "dxF", "?: q22 dxF1 dxF2");
            AddFormula(guides, "dyF", "?: q22 dyF1 dyF2");
            // Multiplying by rw1/rO and rh1/rO undoes the earlier scaling, so F lands back on the
            // real outer ellipse before hc and vc are added.
            AddFormula(guides, "sdxF", "*/ dxF rw1 rO");
            AddFormula(guides, "sdyF", "*/ dyF rh1 rO");
            AddFormula(guides, "xF", "+- hc sdxF 0");
            AddFormula(guides, "yF", "+- vc sdyF 0");
            // These repeat the intersection for the inner circle of radius rI, keeping the root
            // nearer to (x1I, y1I) to give C. v9 reuses the outer sign sdyO.
            AddFormula(guides, "x1I", "*/ sx1 rI rw2");
            AddFormula(guides, "y1I", "*/ sy1 rI rh2");
            AddFormula(guides, "x2I", "*/ sx2 rI rw2");
            AddFormula(guides, "y2I", "*/ sy2 rI rh2");
            AddFormula(guides, "dxI", "+- x2I 0 x1I");
            AddFormula(guides, "dyI", "+- y2I 0 y1I");
            AddFormula(guides, "dI", "mod dxI dyI 0");
            AddFormula(guides, "v1", "*/ x1I y2I 1");
            AddFormula(guides, "v2", "*/ x2I y1I 1");
            AddFormula(guides, "DI", "+- v1 0 v2");
            AddFormula(guides, "v3", "*/ rI rI 1");
            AddFormula(guides, "v4", "*/ dI dI 1");
            AddFormula(guides, "v5", "*/ v3 v4 1");
            AddFormula(guides, "v6", "*/ DI DI 1");
            AddFormula(guides, "v7", "+- v5 0 v6");
            AddFormula(guides, "v8", "max v7 0");
            AddFormula(guides, "sdelI", "sqrt v8");
            AddFormula(guides, "v9", "*/ sdyO dxI 1");
            AddFormula(guides, "v10", "*/ v9 sdelI 1");
            AddFormula(guides, "v11", "*/ DI dyI 1");
            AddFormula(guides, "dxC1", "+/ v11 v10 v4");
            AddFormula(guides, "v12", "+- v11 0 v10");
            AddFormula(guides, "dxC2", "*/ v12 1 v4");
            AddFormula(guides, "adyI", "abs dyI");
            AddFormula(guides, "v13", "*/ adyI sdelI 1");
            AddFormula(guides, "v14", "*/ DI dxI -1");
            AddFormula(guides, "dyC1", "+/ v14 v13 v4");
            AddFormula(guides, "v15", "+- v14 0 v13");
            AddFormula(guides, "dyC2", "*/ v15 1 v4");
            AddFormula(guides, "v16", "+- x1I 0 dxC1");
            AddFormula(guides, "v17", "+- x1I 0 dxC2");
            AddFormula(guides, "v18", "+- y1I 0 dyC1");
            AddFormula(guides, "v19", "+- y1I 0 dyC2");
            AddFormula(guides, "v20", "mod v16 v18 0");
            AddFormula(guides, "v21", "mod v17 v19 0");
            AddFormula(guides, "v22", "+- v21 0 v20");
            AddFormula(guides, "dxC", "?: v22 dxC1 dxC2");
            AddFormula(guides, "dyC", "?: v22 dyC1 dyC2");
            AddFormula(guides, "sdxC", "*/ dxC rw2 rI");
            AddFormula(guides, "sdyC", "*/ dyC rh2 rI");
            AddFormula(guides, "xC", "+- hc sdxC 0");
            AddFormula(guides, "yC", "+- vc sdyC 0");
            // istAng is C's angle moved into 0…360°. iswAng is stAng − istAng, taken a full turn
            // negative when positive, so the inner arc always sweeps back the other way.
            AddFormula(guides, "ist0", "at2 sdxC sdyC");
            AddFormula(guides, "ist1", "+- ist0 21600000 0");
            AddFormula(guides, "istAng", "?: ist0 ist0 ist1");
            AddFormula(guides, "isw1", "+- stAng 0 istAng");
            AddFormula(guides, "isw2", "+- isw1 0 21600000");
            AddFormula(guides, "iswAng", "?: isw1 isw2 isw1");
            // When half the distance from F to C exceeds thh, the head base uses F and C in place
            // of G and B. This keeps the base on the band edges.
            AddFormula(guides, "p1", "+- xF 0 xC");
            AddFormula(guides, "p2", "+- yF 0 yC");
            AddFormula(guides, "p3", "mod p1 p2 0");
            AddFormula(guides, "p4", "*/ p3 1 2");
            AddFormula(guides, "p5", "+- p4 0 thh");
            AddFormula(guides, "xGp", "?: p5 xF xG");
            AddFormula(guides, "yGp", "?: p5 yF yG");
            AddFormula(guides, "xBp", "?: p5 xC xB");
            AddFormula(guides, "yBp", "?: p5 yC yB");
            // swAng is the clockwise sweep from stAng to F's angle, kept non-negative by adding a
            // full turn.
            AddFormula(guides, "en0", "at2 sdxF sdyF");
            AddFormula(guides, "en1", "+- en0 21600000 0");
            AddFormula(guides, "en2", "?: en0 en0 en1");
            AddFormula(guides, "sw0", "+- en2 0 stAng");
            AddFormula(guides, "sw1", "+- sw0 21600000 0");
            AddFormula(guides, "swAng", "?: sw0 sw0 sw1");
            AddFormula(guides, "wtI", "sin rw3 stAng");
            AddFormula(guides, "htI", "cos rh3 stAng");
            AddFormula(guides, "dxI", "cat2 rw3 htI wtI");
            AddFormula(guides, "dyI", "sat2 rh3 htI wtI");
            AddFormula(guides, "xI", "+- hc dxI 0");
            AddFormula(guides, "yI", "+- vc dyI 0");
            AddFormula(guides, "aI", "+- stAng 0 cd4");
            AddFormula(guides, "aA", "+- ptAng cd4 0");
            AddFormula(guides, "aB", "+- ptAng cd2 0");
            // 2700000 is 45°, so il/ir/it/ib mark the outer ellipse's points at ±45° and bound the
            // text box.
            AddFormula(guides, "idx", "cos rw1 2700000");
            AddFormula(guides, "idy", "sin rh1 2700000");
            AddFormula(guides, "il", "+- hc 0 idx");
            AddFormula(guides, "ir", "+- hc idx 0");
            AddFormula(guides, "it", "+- vc 0 idy");
            AddFormula(guides, "ib", "+- vc idy 0");

            // Each ParagraphStyle acts as one polar adjust handle. FontStyle, Alignment and
            // Spacing give the angle guide with its minimum and maximum, and FontFamily, FontSize
            // and FontColor give the radius guide with its range.
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();

            ParagraphStyle arrowAngleHandle = new ParagraphStyle();
            arrowAngleHandle.FontStyle = "adj2";
            arrowAngleHandle.Alignment = "0";
            arrowAngleHandle.Spacing = "maxAng";
            arrowAngleHandle.Link = CreatePoint("xA", "yA");
            geometry.PlotDetails.ParagraphStyles.Add(arrowAngleHandle);

            ParagraphStyle startAngleHandle = new ParagraphStyle();
            startAngleHandle.FontStyle = "adj4";
            startAngleHandle.Alignment = "0";
            startAngleHandle.Spacing = "21599999";
            startAngleHandle.Link = CreatePoint("xE", "yE");
            geometry.PlotDetails.ParagraphStyles.Add(startAngleHandle);

            // This handle at F drives two values: adj1 (thickness, 0…maxAdj1) along the radius and
            // adj3 (end angle) around the centre.
            ParagraphStyle thicknessHandle = new ParagraphStyle();
            thicknessHandle.FontFamily = "adj1";
            thicknessHandle.FontSize = "0";
            thicknessHandle.FontColor = "maxAdj1";
            thicknessHandle.FontStyle = "adj3";
            thicknessHandle.Alignment = "0";
            thicknessHandle.Spacing = "21599999";
            thicknessHandle.Link = CreatePoint("xF", "yF");
            geometry.PlotDetails.ParagraphStyles.Add(thicknessHandle);

            // The head handle sets only a radial value, adj5 limited to 0…25000, with no angle
            // fields.
            ParagraphStyle headHandle = new ParagraphStyle();
            headHandle.FontFamily = "adj5";
            headHandle.FontSize = "0";
            headHandle.FontColor = "25000";
            headHandle.Link = CreatePoint("xB", "yB");
            geometry.PlotDetails.ParagraphStyles.Add(headHandle);

            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();

            // Each connection pairs an angle guide (stored as Name) with a point. Connections go
            // into LegendDetails in call order.
            void AddConnection(string angle, string x, string y)
            {
                LinkedStyle connection = new LinkedStyle();
                connection.Name = angle;
                connection.Link = CreatePoint(x, y);
                geometry.LegendDetails.LinkedStyles.Add(connection);
            }

            AddConnection("aI", "xI", "yI");
            AddConnection("ptAng", "xGp", "yGp");
            AddConnection("aA", "xA", "yA");
            AddConnection("aB", "xBp", "yBp");

            // Family, Size, Color and Style hold the left, top, right and bottom guides of the
            // text rectangle.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "il";
            geometry.TitleText.Size = "it";
            geometry.TitleText.Color = "ir";
            geometry.TitleText.Style = "ib";

            geometry.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            path.Items = new List<CloneableBase>();

            // Adds a single-point segment whose kind (move or line) is stored in Range.
            void AddPoint(PathSegmentType segmentType, string x, string y)
            {
                DataSeries2 segment = new DataSeries2();
                segment.Range = segmentType;
                segment.Values.Add(CreatePoint(x, y));
                path.Items.Add(segment);
            }

            // Adds an elliptical arc with its two radii, start angle and sweep. The arc starts
            // from wherever the previous segment ended.
            void AddArc(string widthRadius, string heightRadius, string startAngle, string swingAngle)
            {
                CellTextStyle arc = new CellTextStyle();
                arc.FontName = widthRadius;
                arc.FontSize = heightRadius;
                arc.FontColor = startAngle;
                arc.FontStyle = swingAngle;
                path.Items.Add(arc);
            }

            // The outline runs from E along the outer arc to F, through the head's outer base
            // corner, tip A and inner base corner, then to C. From there it returns along the
            // inner arc.
            AddPoint(PathSegmentType.PathMove, "xE", "yE");
            AddArc("rw1", "rh1", "stAng", "swAng");
            AddPoint(PathSegmentType.PathLine, "xGp", "yGp");
            AddPoint(PathSegmentType.PathLine, "xA", "yA");
            AddPoint(PathSegmentType.PathLine, "xBp", "yBp");
            AddPoint(PathSegmentType.PathLine, "xC", "yC");
            AddArc("rw2", "rh2", "istAng", "iswAng");
            // An OptionalExtension item is appended after the final arc, before the path is added
            // to Entries.
            path.Items.Add(new OptionalExtension());
            geometry.Entries.Add(path);
            return geometry;
        }
    }
}
