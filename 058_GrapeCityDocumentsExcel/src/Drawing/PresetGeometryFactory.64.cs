/*
 * Builds the formula-driven outline of a horizontal arrow with a head at each end, stored as
 * DrawingML-style shape-guide text in a new ChartModel on each call. Named adjust values feed an
 * ordered list of guide formulas. The handle, connection-site, text-rectangle and path entries
 * then refer to those results and to built-in names such as w, h, ss, l, r, t, b and vc. Nothing
 * is evaluated here: every coordinate stays a string for whatever reads the model.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    internal partial class PresetGeometryFactory
    {
        #region override definition

        /// <summary>
        /// Worked example for w=200 and h=100, so ss=100: maxAdj2=100000, a1=a2=50000, x2=50,
        /// x3=150, dy=25, y1=25, y2=75, dx1=25, x1=25 and x4=175.
        /// </summary>
        private ChartModel BuildPresetGeometry3()
        {
            var defn = new ChartModel();
            // Both defaults start at 50000, in thousandths of a percent, since the guides below
            // divide them by 100000 or 200000.
            defn.Items = new NameValueList { Items = new List<NameValuePair>() };

            var c5 = new NameValuePair();
            c5.Name = "adj1";
            c5.Value = "val 50000";
            defn.Items.Items.Add(c5);

            var c6 = new NameValuePair();
            c6.Name = "adj2";
            c6.Value = "val 50000";
            defn.Items.Items.Add(c6);

            #region Override value list

            // Each formula may name only earlier guides, adjust values or built-ins, so the order
            // matters. Moving an entry above one it names, such as x1 above dx1, breaks the chain.
            defn.SecondaryItems = new NameValueList { Items = new List<NameValuePair>() };

            // Caps adj2 so that the head length ss*a2/100000 never exceeds w/2. With w=200 and
            // ss=100 the cap is 100000, so x2 is at most 100.
            var c7 = new NameValuePair();
            c7.Name = "maxAdj2";
            c7.Value = "*/ 50000 w ss";
            defn.SecondaryItems.Items.Add(c7);

            var c8 = new NameValuePair();
            c8.Name = "a1";
            // pin clamps the middle operand between the outer two, so an adj1 of 150000 becomes
            // 100000 and a negative one becomes 0.
            c8.Value = "pin 0 adj1 100000";
            defn.SecondaryItems.Items.Add(c8);

            var c9 = new NameValuePair();
            c9.Name = "a2";
            c9.Value = "pin 0 adj2 maxAdj2";
            defn.SecondaryItems.Items.Add(c9);

            var c10 = new NameValuePair();
            c10.Name = "x2";
            c10.Value = "*/ ss a2 100000";
            defn.SecondaryItems.Items.Add(c10);

            var c11 = new NameValuePair();
            c11.Name = "x3";
            c11.Value = "+- r 0 x2";
            defn.SecondaryItems.Items.Add(c11);

            // dy is half the shaft thickness, h*a1/200000, so a1=100000 gives dy=h/2 and makes the
            // shaft fill the full height (y1=t, y2=b).
            var c12 = new NameValuePair();
            c12.Name = "dy";
            c12.Value = "*/ h a1 200000";
            defn.SecondaryItems.Items.Add(c12);

            var c13 = new NameValuePair();
            c13.Name = "y1";
            c13.Value = "+- vc 0 dy";
            defn.SecondaryItems.Items.Add(c13);

            var c14 = new NameValuePair();
            c14.Name = "y2";
            c14.Value = "+- vc dy 0";
            defn.SecondaryItems.Items.Add(c14);

            // dx1 scales y1 by the head slope x2/hd2. x1 and x4 are then where the slanted head
            // edges cross the shaft edges, and they bound the text box. In the example,
            // 25*50/50=25, so x1=25.
            var c15 = new NameValuePair();
            c15.Name = "dx1";
            c15.Value = "*/ y1 x2 hd2";
            defn.SecondaryItems.Items.Add(c15);

            var c16 = new NameValuePair();
            c16.Name = "x1";
            c16.Value = "+- x2 0 dx1";
            defn.SecondaryItems.Items.Add(c16);

            var c17 = new NameValuePair();
            c17.Name = "x4";
            c17.Value = "+- x3 dx1 0";
            defn.SecondaryItems.Items.Add(c17);

            #endregion Override value list

            #region Override adjust handle list

            // Each entry below pairs one adjust value with its allowed range and a handle position
            // given as x in Link.Address and y in Link.DisplayText.
            defn.PlotDetails = new StyleList() { TextStyles = new List<TextStyle>(), ParagraphStyles = new List<ParagraphStyle>() };

            // Handle for adj1, with range 0 to 100000, placed at (x3, y1) on the upper shaft edge.
            // adj1 feeds only dy, so moving this handle changes shaft thickness alone.
            var c18 = new TextStyle();
            c18.FontStyle = "adj1";
            c18.Alignment = "0";
            c18.Spacing = "100000";
            c18.Link = new LinkTarget();
            c18.Link.Address = "x3";
            c18.Link.DisplayText = "y1";
            defn.PlotDetails.TextStyles.Add(c18);

            // Handle for adj2, with range 0 to maxAdj2, placed at (x2, t), the top of the left
            // head's base. It fills different properties from the adj1 handle, so the two entries
            // are not interchangeable.
            var c19 = new TextStyle();
            c19.FontFamily = "adj2";
            c19.FontSize = "0";
            c19.FontColor = "maxAdj2";
            c19.Link = new LinkTarget();
            c19.Link.Address = "x2";
            c19.Link.DisplayText = "t";
            defn.PlotDetails.TextStyles.Add(c19);

            #endregion Override adjust handle list

            #region Override connection site list

            // Names are built-in angles in 60000ths of a degree: cd4 is 90°, cd2 is 180° and 3cd4
            // is 270°. Repeated names are needed because each head base has a bottom point at cd4
            // and a top point at 3cd4, in addition to the two tips at 0 and cd2.
            defn.LegendDetails = new StyleSet() { LinkedStyles = new List<LinkedStyle>() };

            var c21 = new LinkedStyle();
            c21.Name = "0";
            c21.Link = new LinkTarget() { Address = "r", DisplayText = "vc" };
            defn.LegendDetails.LinkedStyles.Add(c21);

            var c22 = new LinkedStyle();
            c22.Name = "cd4";
            c22.Link = new LinkTarget() { Address = "x3", DisplayText = "b" };
            defn.LegendDetails.LinkedStyles.Add(c22);

            var c23 = new LinkedStyle();
            c23.Name = "cd4";
            c23.Link = new LinkTarget() { Address = "x2", DisplayText = "b" };
            defn.LegendDetails.LinkedStyles.Add(c23);

            var c24 = new LinkedStyle();
            c24.Name = "cd2";
            c24.Link = new LinkTarget() { Address = "l", DisplayText = "vc" };
            defn.LegendDetails.LinkedStyles.Add(c24);

            var c25 = new LinkedStyle();
            c25.Name = "3cd4";
            c25.Link = new LinkTarget() { Address = "x2", DisplayText = "t" };
            defn.LegendDetails.LinkedStyles.Add(c25);

            var c26 = new LinkedStyle();
            c26.Name = "3cd4";
            c26.Link = new LinkTarget() { Address = "x3", DisplayText = "t" };
            defn.LegendDetails.LinkedStyles.Add(c26);

            #endregion Override connection site list

            #region Override text rectangle

            // The four fields are assigned left, top, right and bottom in that order, giving the
            // box (x1, y1) to (x4, y2). That is the shaft between the points where the head edges
            // meet it, or (25,25) to (175,75) in the example.
            defn.TitleText = new FontSettings();
            defn.TitleText.Family = "x1";
            defn.TitleText.Size = "y1";
            defn.TitleText.Color = "x4";
            defn.TitleText.Style = "y2";

            #endregion Override text rectangle

            #region Override Path List

            defn.Entries = new List<SeriesEntry>();

            var c28 = new SeriesEntry();
            c28.Items = new List<CloneableBase>();

            // The outline starts at the left tip and runs clockwise on screen. It goes up the left
            // head and along the upper shaft, then up the right head to the right tip, and back
            // mirrored below. Each point is an (x, y) pair taken from Address and DisplayText.
            var c29 = new DataSeries2();
            c29.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
            c29.Values.Add(new LinkTarget() { Address = "l", DisplayText = "vc" });
            c28.Items.Add(c29);

            var c30 = new DataSeries2();
            c30.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            c30.Values.Add(new LinkTarget() { Address = "x2", DisplayText = "t" });
            c28.Items.Add(c30);

            var c31 = new DataSeries2();
            c31.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            c31.Values.Add(new LinkTarget() { Address = "x2", DisplayText = "y1" });
            c28.Items.Add(c31);

            var c32 = new DataSeries2();
            c32.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            c32.Values.Add(new LinkTarget() { Address = "x3", DisplayText = "y1" });
            c28.Items.Add(c32);

            var c33 = new DataSeries2();
            c33.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            c33.Values.Add(new LinkTarget() { Address = "x3", DisplayText = "t" });
            c28.Items.Add(c33);

            var c34 = new DataSeries2();
            c34.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            // Right tip: the only vertex on r, matching the connection site named 0.
            c34.Values.Add(new LinkTarget() { Address = "r", DisplayText = "vc" });
            c28.Items.Add(c34);

            var c35 = new DataSeries2();
            c35.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            c35.Values.Add(new LinkTarget() { Address = "x3", DisplayText = "b" });
            c28.Items.Add(c35);

            var c36 = new DataSeries2();
            c36.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            c36.Values.Add(new LinkTarget() { Address = "x3", DisplayText = "y2" });
            c28.Items.Add(c36);

            var c37 = new DataSeries2();
            c37.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            c37.Values.Add(new LinkTarget() { Address = "x2", DisplayText = "y2" });
            c28.Items.Add(c37);

            var c38 = new DataSeries2();
            c38.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            c38.Values.Add(new LinkTarget() { Address = "x2", DisplayText = "b" });
            c28.Items.Add(c38);

            // Added after the tenth vertex (x2, b). It carries no coordinates, and no line segment
            // returns to (l, vc).
            var c39 = new OptionalExtension();
            c28.Items.Add(c39);

            defn.Entries.Add(c28);

            #endregion Override Path List

            return defn;
        }

        #endregion
    }
}
