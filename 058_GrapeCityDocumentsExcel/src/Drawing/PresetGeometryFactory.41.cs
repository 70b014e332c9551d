/*
 * Builds preset shape geometries as ChartModel trees written in DrawingML guide-formula strings,
 * with a fresh model on each call. Each model carries up to five parts: adjust defaults (Items),
 * derived guides (SecondaryItems), drag handles (PlotDetails), connection sites (LegendDetails), a
 * text box (TitleText) and outline paths (Entries). The guides and the coordinate strings refer to
 * each other by name, so renaming a guide means changing every string that mentions it. Built-in
 * names such as w, h, ss, hc, vc, l, t, r, b, wd2 and hd2 are not defined here and are left to
 * whatever evaluates the model.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Excel.Drawing;
using GEEX = GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Excel.Drawing
{
    using SeriesEntry = GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry; // the path of a shape geometry, not the root namespace's SeriesEntry
    partial class PresetGeometryFactory
    {
        /// <summary>
        /// Describes a rectangle whose lower edge, at y2, carries an arrow pointing down to hc,b.
        /// Four adjust values control the geometry: adj1 sets the shaft width, adj2 the arrowhead
        /// width, adj3 the head length and adj4 the box height.
        /// </summary>
        private ChartModel CreateAdjustableShapeGeometry()
        {
            ChartModel c100 = new ChartModel();
            // Defaults are in 100000ths of the shorter side or of the height, as the guides below
            // use them, so 25000 means one quarter and 64977 just under two thirds.
            c100.Items = new NameValueList();
            c100.Items.Items = new List<NameValuePair>();
            NameValuePair c189 = new NameValuePair();
            c189.Name = "adj1";
            c189.Value = "val 25000";
            c100.Items.Items.Add(c189);
            NameValuePair c190 = new NameValuePair();
            c190.Name = "adj2";
            c190.Value = "val 25000";
            c100.Items.Items.Add(c190);
            NameValuePair c191 = new NameValuePair();
            c191.Name = "adj3";
            c191.Value = "val 25000";
            c100.Items.Items.Add(c191);
            NameValuePair c192 = new NameValuePair();
            c192.Name = "adj4";
            c192.Value = "val 64977";
            c100.Items.Items.Add(c192);
            c100.SecondaryItems = new NameValueList();
            c100.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair c193 = new NameValuePair();
            c193.Name = "maxAdj2";
            // For a 1000 by 1000 box, ss=1000, so maxAdj2=50000 and a2=25000. Then maxAdj1=50000,
            // a1=25000, maxAdj3=100000 and a3=25000. Because maxAdj1 is twice a2, the shaft (a1
            // over 200000) can never be wider than the head (a2 over 100000).
            c193.Value = "*/ 50000 w ss";
            c100.SecondaryItems.Items.Add(c193);
            NameValuePair c194 = new NameValuePair();
            c194.Name = "a2";
            c194.Value = "pin 0 adj2 maxAdj2";
            c100.SecondaryItems.Items.Add(c194);
            NameValuePair c195 = new NameValuePair();
            c195.Name = "maxAdj1";
            c195.Value = "*/ a2 2 1";
            c100.SecondaryItems.Items.Add(c195);
            NameValuePair c196 = new NameValuePair();
            c196.Name = "a1";
            c196.Value = "pin 0 adj1 maxAdj1";
            c100.SecondaryItems.Items.Add(c196);
            NameValuePair c197 = new NameValuePair();
            c197.Name = "maxAdj3";
            c197.Value = "*/ 100000 h ss";
            c100.SecondaryItems.Items.Add(c197);
            NameValuePair c198 = new NameValuePair();
            c198.Name = "a3";
            c198.Value = "pin 0 adj3 maxAdj3";
            c100.SecondaryItems.Items.Add(c198);
            NameValuePair c199 = new NameValuePair();
            c199.Name = "q2";
            // q2 re-expresses the head length a3 as a share of the height rather than of ss. In
            // the square example it stays 25000.
            c199.Value = "*/ a3 ss h";
            c100.SecondaryItems.Items.Add(c199);
            NameValuePair c200 = new NameValuePair();
            c200.Name = "maxAdj4";
            // Capping a4 at 100000-q2 keeps the box bottom y2 at or above the arrowhead base y3.
            // In the example maxAdj4 is 75000, and the default 64977 passes unchanged.
            c200.Value = "+- 100000 0 q2";
            c100.SecondaryItems.Items.Add(c200);
            NameValuePair c201 = new NameValuePair();
            c201.Name = "a4";
            c201.Value = "pin 0 adj4 maxAdj4";
            c100.SecondaryItems.Items.Add(c201);
            NameValuePair c202 = new NameValuePair();
            c202.Name = "dx1";
            // dx1 is the half-width of the head and dx2 the half-width of the shaft, both measured
            // from hc. With ss=1000 and hc=500 this gives dx1=250 and dx2=125. So x1=250 and
            // x4=750 mark the head, and x2=375 and x3=625 mark the shaft.
            c202.Value = "*/ ss a2 100000";
            c100.SecondaryItems.Items.Add(c202);
            NameValuePair c203 = new NameValuePair();
            c203.Name = "dx2";
            c203.Value = "*/ ss a1 200000";
            c100.SecondaryItems.Items.Add(c203);
            NameValuePair c204 = new NameValuePair();
            c204.Name = "x1";
            c204.Value = "+- hc 0 dx1";
            c100.SecondaryItems.Items.Add(c204);
            NameValuePair c205 = new NameValuePair();
            c205.Name = "x2";
            c205.Value = "+- hc 0 dx2";
            c100.SecondaryItems.Items.Add(c205);
            NameValuePair c206 = new NameValuePair();
            c206.Name = "x3";
            c206.Value = "+- hc dx2 0";
            c100.SecondaryItems.Items.Add(c206);
            NameValuePair c207 = new NameValuePair();
            c207.Name = "x4";
            c207.Value = "+- hc dx1 0";
            c100.SecondaryItems.Items.Add(c207);
            // With a3=25000, dy3 is 250 and y3 is b-250=750. y2 is h*64977/100000, about 649.8,
            // and y1 is half that, about 324.9.
            NameValuePair c208 = new NameValuePair();
            c208.Name = "dy3";
            c208.Value = "*/ ss a3 100000";
            c100.SecondaryItems.Items.Add(c208);
            NameValuePair c209 = new NameValuePair();
            c209.Name = "y3";
            c209.Value = "+- b 0 dy3";
            c100.SecondaryItems.Items.Add(c209);
            NameValuePair c210 = new NameValuePair();
            c210.Name = "y2";
            c210.Value = "*/ h a4 100000";
            c100.SecondaryItems.Items.Add(c210);
            NameValuePair c211 = new NameValuePair();
            c211.Name = "y1";
            c211.Value = "*/ y2 1 2";
            c100.SecondaryItems.Items.Add(c211);
            // Each handle entry supplies, in order, a guide name, a lower bound of 0, an upper
            // bound guide and the handle's x,y point. The first two handles move horizontally
            // (adj1 at x2,y3 and adj2 at x1,b). The last two move vertically (adj3 at r,y3 and
            // adj4 at l,y2). Each bound names the guide that pins the matching a value, so the
            // handle range matches the clamp.
            c100.PlotDetails = new StyleList();
            c100.PlotDetails.TextStyles = new List<TextStyle>();
            c100.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            TextStyle c216 = new TextStyle();
            c216.FontFamily = "adj1";
            c216.FontSize = "0";
            c216.FontColor = "maxAdj1";
            c216.Link = new LinkTarget();
            c216.Link.Address = "x2";
            c216.Link.DisplayText = "y3";
            c100.PlotDetails.TextStyles.Add(c216);
            TextStyle c217 = new TextStyle();
            c217.FontFamily = "adj2";
            c217.FontSize = "0";
            c217.FontColor = "maxAdj2";
            c217.Link = new LinkTarget();
            c217.Link.Address = "x1";
            c217.Link.DisplayText = "b";
            c100.PlotDetails.TextStyles.Add(c217);
            TextStyle c218 = new TextStyle();
            c218.FontStyle = "adj3";
            c218.Alignment = "0";
            c218.Spacing = "maxAdj3";
            c218.Link = new LinkTarget();
            c218.Link.Address = "r";
            c218.Link.DisplayText = "y3";
            c100.PlotDetails.TextStyles.Add(c218);
            TextStyle c219 = new TextStyle();
            c219.FontStyle = "adj4";
            c219.Alignment = "0";
            c219.Spacing = "maxAdj4";
            c219.Link = new LinkTarget();
            c219.Link.Address = "l";
            c219.Link.DisplayText = "y2";
            c100.PlotDetails.TextStyles.Add(c219);
            // Connection sites pair an angle with a point: top centre at 3cd4, left at l,y1 with
            // cd2, arrow tip at cd4, and right at r,y1 with angle 0. In DrawingML units cd4 is a
            // quarter turn, cd2 a half turn and 3cd4 three quarters.
            c100.LegendDetails = new StyleSet();
            c100.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle c220 = new LinkedStyle();
            c220.Name = "3cd4";
            c220.Link = new LinkTarget();
            c220.Link.Address = "hc";
            c220.Link.DisplayText = "t";
            c100.LegendDetails.LinkedStyles.Add(c220);
            LinkedStyle c221 = new LinkedStyle();
            c221.Name = "cd2";
            c221.Link = new LinkTarget();
            c221.Link.Address = "l";
            c221.Link.DisplayText = "y1";
            c100.LegendDetails.LinkedStyles.Add(c221);
            LinkedStyle c222 = new LinkedStyle();
            c222.Name = "cd4";
            c222.Link = new LinkTarget();
            c222.Link.Address = "hc";
            c222.Link.DisplayText = "b";
            c100.LegendDetails.LinkedStyles.Add(c222);
            LinkedStyle c223 = new LinkedStyle();
            c223.Name = "0";
            c223.Link = new LinkTarget();
            c223.Link.Address = "r";
            c223.Link.DisplayText = "y1";
            c100.LegendDetails.LinkedStyles.Add(c223);
            // The text box spans l,t to r,y2, so text stays inside the rectangle and out of the
            // arrow.
            c100.TitleText = new FontSettings();
            c100.TitleText.Family = "l";
            c100.TitleText.Size = "t";
            c100.TitleText.Color = "r";
            c100.TitleText.Style = "y2";
            // The single path starts at the top-left corner and runs clockwise: along the top,
            // down the right side to y2, and in to the shaft at x3. It then goes down to y3, out
            // to the head at x4, to the tip at hc,b, back through x1 and x2, up the shaft's left
            // edge, and along y2 to the left side. Each item holds one point, with Address as x
            // and DisplayText as y.
            c100.Entries = new List<SeriesEntry>();
            SeriesEntry c228 = new SeriesEntry();
            c228.Items = new List<CloneableBase>();
            DataSeries2 c229 = new DataSeries2();
            c229.Range = PathSegmentType.PathMove;
            LinkTarget c230 = new LinkTarget();
            c230.Address = "l";
            c230.DisplayText = "t";
            c229.Values.Add(c230);
            c228.Items.Add(c229);
            DataSeries2 c231 = new DataSeries2();
            c231.Range = PathSegmentType.PathLine;
            LinkTarget c232 = new LinkTarget();
            c232.Address = "r";
            c232.DisplayText = "t";
            c231.Values.Add(c232);
            c228.Items.Add(c231);
            DataSeries2 c233 = new DataSeries2();
            c233.Range = PathSegmentType.PathLine;
            LinkTarget c234 = new LinkTarget();
            c234.Address = "r";
            c234.DisplayText = "y2";
            c233.Values.Add(c234);
            c228.Items.Add(c233);
            DataSeries2 c235 = new DataSeries2();
            c235.Range = PathSegmentType.PathLine;
            LinkTarget c236 = new LinkTarget();
            c236.Address = "x3";
            c236.DisplayText = "y2";
            c235.Values.Add(c236);
            c228.Items.Add(c235);
            DataSeries2 c237 = new DataSeries2();
            c237.Range = PathSegmentType.PathLine;
            LinkTarget c238 = new LinkTarget();
            c238.Address = "x3";
            c238.DisplayText = "y3";
            c237.Values.Add(c238);
            c228.Items.Add(c237);
            DataSeries2 c239 = new DataSeries2();
            c239.Range = PathSegmentType.PathLine;
            LinkTarget c240 = new LinkTarget();
            c240.Address = "x4";
            c240.DisplayText = "y3";
            c239.Values.Add(c240);
            c228.Items.Add(c239);
            DataSeries2 c241 = new DataSeries2();
            c241.Range = PathSegmentType.PathLine;
            LinkTarget c242 = new LinkTarget();
            c242.Address = "hc";
            c242.DisplayText = "b";
            c241.Values.Add(c242);
            c228.Items.Add(c241);
            DataSeries2 c243 = new DataSeries2();
            c243.Range = PathSegmentType.PathLine;
            LinkTarget c244 = new LinkTarget();
            c244.Address = "x1";
            c244.DisplayText = "y3";
            c243.Values.Add(c244);
            c228.Items.Add(c243);
            DataSeries2 c245 = new DataSeries2();
            c245.Range = PathSegmentType.PathLine;
            LinkTarget c246 = new LinkTarget();
            c246.Address = "x2";
            c246.DisplayText = "y3";
            c245.Values.Add(c246);
            c228.Items.Add(c245);
            DataSeries2 c247 = new DataSeries2();
            c247.Range = PathSegmentType.PathLine;
            LinkTarget c248 = new LinkTarget();
            c248.Address = "x2";
            c248.DisplayText = "y2";
            c247.Values.Add(c248);
            c228.Items.Add(c247);
            DataSeries2 c249 = new DataSeries2();
            c249.Range = PathSegmentType.PathLine;
            LinkTarget c250 = new LinkTarget();
            c250.Address = "l";
            c250.DisplayText = "y2";
            c249.Values.Add(c250);
            c228.Items.Add(c249);
            OptionalExtension c251 = new OptionalExtension();
            c228.Items.Add(c251);
            c100.Entries.Add(c228);
            return c100;
        }

        /// <summary>
        /// Describes an ellipse filling the shape box, drawn as four quarter arcs. Connection
        /// points sit at the four sides and at the four 45-degree points on the curve. It has no
        /// adjust values or handles, so only guides derived from the box size are set.
        /// </summary>
        private ChartModel CreateAngledShapeGeometry()
        {
            ChartModel c125 = new ChartModel();
            c125.SecondaryItems = new NameValueList();
            c125.SecondaryItems.Items = new List<NameValuePair>();
            // Angles here are in 60000ths of a degree, so 2700000 is 45 degrees. idx is wd2*cos 45
            // and idy is hd2*sin 45, the offsets of the diagonal points from the centre. For a
            // 1000 by 1000 box, idx and idy are about 353.6, giving il and it about 146.4 and ir
            // and ib about 853.6.
            NameValuePair c176 = new NameValuePair();
            c176.Name = "idx";
            c176.Value = "cos wd2 2700000";
            c125.SecondaryItems.Items.Add(c176);
            NameValuePair c177 = new NameValuePair();
            c177.Name = "idy";
            c177.Value = "sin hd2 2700000";
            c125.SecondaryItems.Items.Add(c177);
            NameValuePair c178 = new NameValuePair();
            c178.Name = "il";
            c178.Value = "+- hc 0 idx";
            c125.SecondaryItems.Items.Add(c178);
            NameValuePair c179 = new NameValuePair();
            c179.Name = "ir";
            c179.Value = "+- hc idx 0";
            c125.SecondaryItems.Items.Add(c179);
            NameValuePair c180 = new NameValuePair();
            c180.Name = "it";
            c180.Value = "+- vc 0 idy";
            c125.SecondaryItems.Items.Add(c180);
            NameValuePair c181 = new NameValuePair();
            c181.Name = "ib";
            c181.Value = "+- vc idy 0";
            c125.SecondaryItems.Items.Add(c181);
            // Sites at il,it and ir,it point up (3cd4), the ones at il,ib and ir,ib point down
            // (cd4), and each side site points away from the centre. Duplicate angle names across
            // entries are intended, one per point.
            c125.LegendDetails = new StyleSet();
            c125.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle c182 = new LinkedStyle();
            c182.Name = "3cd4";
            c182.Link = new LinkTarget();
            c182.Link.Address = "hc";
            c182.Link.DisplayText = "t";
            c125.LegendDetails.LinkedStyles.Add(c182);
            LinkedStyle c183 = new LinkedStyle();
            c183.Name = "3cd4";
            c183.Link = new LinkTarget();
            c183.Link.Address = "il";
            c183.Link.DisplayText = "it";
            c125.LegendDetails.LinkedStyles.Add(c183);
            LinkedStyle c184 = new LinkedStyle();
            c184.Name = "cd2";
            c184.Link = new LinkTarget();
            c184.Link.Address = "l";
            c184.Link.DisplayText = "vc";
            c125.LegendDetails.LinkedStyles.Add(c184);
            LinkedStyle c185 = new LinkedStyle();
            c185.Name = "cd4";
            c185.Link = new LinkTarget();
            c185.Link.Address = "il";
            c185.Link.DisplayText = "ib";
            c125.LegendDetails.LinkedStyles.Add(c185);
            LinkedStyle c186 = new LinkedStyle();
            c186.Name = "cd4";
            c186.Link = new LinkTarget();
            c186.Link.Address = "hc";
            c186.Link.DisplayText = "b";
            c125.LegendDetails.LinkedStyles.Add(c186);
            LinkedStyle c187 = new LinkedStyle();
            c187.Name = "cd4";
            c187.Link = new LinkTarget();
            c187.Link.Address = "ir";
            c187.Link.DisplayText = "ib";
            c125.LegendDetails.LinkedStyles.Add(c187);
            LinkedStyle c188 = new LinkedStyle();
            c188.Name = "0";
            c188.Link = new LinkTarget();
            c188.Link.Address = "r";
            c188.Link.DisplayText = "vc";
            c125.LegendDetails.LinkedStyles.Add(c188);
            LinkedStyle c189 = new LinkedStyle();
            c189.Name = "3cd4";
            c189.Link = new LinkTarget();
            c189.Link.Address = "ir";
            c189.Link.DisplayText = "it";
            c125.LegendDetails.LinkedStyles.Add(c189);
            // The text box is the square inscribed in the ellipse at the 45-degree points, so text
            // clears the curved edge.
            c125.TitleText = new FontSettings();
            c125.TitleText.Family = "il";
            c125.TitleText.Size = "it";
            c125.TitleText.Color = "ir";
            c125.TitleText.Style = "ib";
            c125.Entries = new List<SeriesEntry>();
            SeriesEntry c190 = new SeriesEntry();
            c190.Items = new List<CloneableBase>();
            // The path starts at the leftmost point of the ellipse. Each following arc continues
            // from where the previous one ends.
            DataSeries2 c191 = new DataSeries2();
            c191.Range = PathSegmentType.PathMove;
            LinkTarget c192 = new LinkTarget();
            c192.Address = "l";
            c192.DisplayText = "vc";
            c191.Values.Add(c192);
            c190.Items.Add(c191);
            // Each arc has radii wd2 and hd2 and sweeps cd4, a quarter turn. The start angles are
            // cd2, 3cd4, 0 and cd4 in turn, carrying the pen from the left to the top, right and
            // bottom points and back to the left. Changing one start angle without its neighbours
            // would break the joined outline.
            CellTextStyle c193 = new CellTextStyle();
            c193.FontName = "wd2";
            c193.FontSize = "hd2";
            c193.FontColor = "cd2";
            c193.FontStyle = "cd4";
            c190.Items.Add(c193);
            CellTextStyle c194 = new CellTextStyle();
            c194.FontName = "wd2";
            c194.FontSize = "hd2";
            c194.FontColor = "3cd4";
            c194.FontStyle = "cd4";
            c190.Items.Add(c194);
            CellTextStyle c195 = new CellTextStyle();
            c195.FontName = "wd2";
            c195.FontSize = "hd2";
            c195.FontColor = "0";
            c195.FontStyle = "cd4";
            c190.Items.Add(c195);
            CellTextStyle c196 = new CellTextStyle();
            c196.FontName = "wd2";
            c196.FontSize = "hd2";
            c196.FontColor = "cd4";
            c196.FontStyle = "cd4";
            c190.Items.Add(c196);
            OptionalExtension c197 = new OptionalExtension();
            c190.Items.Add(c197);
            c125.Entries.Add(c190);
            return c125;
        }
    }
}
