/*
 * Builds a preset shape description as a ChartModel from named guide formulas, four connection
 * entries, four edge names and four path entries made from point lists. Path points and
 * connections store guide names rather than numbers, so each coordinate depends on the guide
 * formulas. The local helpers AddConnection and AddFigure capture model and append to its lists,
 * so each list is created before the helper that fills it is called.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        private ChartModel BuildGeometry17()
        {
            ChartModel model = new ChartModel();

            model.SecondaryItems = new NameValueList();
            model.SecondaryItems.Items = new List<NameValuePair>();
            string[,] guides =
            {
                { "dx2", "*/ ss 3 8" },
                { "g9", "+- vc 0 dx2" },
                { "g10", "+- vc dx2 0" },
                { "g11", "+- hc 0 dx2" },
                { "g12", "+- hc dx2 0" },
                { "g13", "*/ ss 3 4" },
                { "g14", "*/ g13 1455 21600" },
                { "g15", "*/ g13 1905 21600" },
                { "g16", "*/ g13 2325 21600" },
                { "g17", "*/ g13 16155 21600" },
                { "g18", "*/ g13 17010 21600" },
                { "g19", "*/ g13 19335 21600" },
                { "g20", "*/ g13 19725 21600" },
                { "g21", "*/ g13 20595 21600" },
                { "g22", "*/ g13 5280 21600" },
                { "g23", "*/ g13 5730 21600" },
                { "g24", "*/ g13 6630 21600" },
                { "g25", "*/ g13 7492 21600" },
                { "g26", "*/ g13 9067 21600" },
                { "g27", "*/ g13 9555 21600" },
                { "g28", "*/ g13 13342 21600" },
                { "g29", "*/ g13 14580 21600" },
                { "g30", "*/ g13 15592 21600" },
                { "g31", "+- g11 g14 0" },
                { "g32", "+- g11 g15 0" },
                { "g33", "+- g11 g16 0" },
                { "g34", "+- g11 g17 0" },
                { "g35", "+- g11 g18 0" },
                { "g36", "+- g11 g19 0" },
                { "g37", "+- g11 g20 0" },
                { "g38", "+- g11 g21 0" },
                { "g39", "+- g9 g22 0" },
                { "g40", "+- g9 g23 0" },
                { "g41", "+- g9 g24 0" },
                { "g42", "+- g9 g25 0" },
                { "g43", "+- g9 g26 0" },
                { "g44", "+- g9 g27 0" },
                { "g45", "+- g9 g28 0" },
                { "g46", "+- g9 g29 0" },
                { "g47", "+- g9 g30 0" },
                { "g48", "+- g9 g31 0" }
            };
            // Copies all 41 rows into SecondaryItems in array order, with one NameValuePair per
            // row.
            for (int i = 0; i < guides.GetLength(0); i++)
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = guides[i, 0];
                guide.Value = guides[i, 1];
                model.SecondaryItems.Items.Add(guide);
            }

            model.LegendDetails = new StyleSet();
            model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            // Appends a LinkedStyle whose Name holds the angle and whose Link carries the x and y
            // guide names in Address and DisplayText.
            void AddConnection(string angle, string x, string y)
            {
                LinkedStyle connection = new LinkedStyle();
                connection.Name = angle;
                connection.Link = new LinkTarget();
                connection.Link.Address = x;
                connection.Link.DisplayText = y;
                model.LegendDetails.LinkedStyles.Add(connection);
            }
            // There is one entry per side midpoint (right, bottom, left and top), and each pairs
            // an edge guide with a center guide.
            AddConnection("0", "r", "vc");
            AddConnection("cd4", "hc", "b");
            AddConnection("cd2", "l", "vc");
            AddConnection("3cd4", "hc", "t");

            // Family, Size, Color and Style hold the edge names l, t, r and b here, not font
            // values.
            model.TitleText = new FontSettings();
            model.TitleText.Family = "l";
            model.TitleText.Size = "t";
            model.TitleText.Color = "r";
            model.TitleText.Style = "b";

            string[,] frame =
            {
                { "l", "t" }, { "r", "t" }, { "r", "b" }, { "l", "b" }
            };
            string[,] figure =
            {
                { "g11", "g39" }, { "g11", "g44" }, { "g31", "g44" }, { "g32", "g43" },
                { "g33", "g43" }, { "g33", "g47" }, { "g35", "g47" }, { "g35", "g45" },
                { "g36", "g45" }, { "g38", "g46" }, { "g12", "g46" }, { "g12", "g41" },
                { "g38", "g41" }, { "g37", "g42" }, { "g35", "g42" }, { "g35", "g41" },
                { "g34", "g40" }, { "g32", "g40" }, { "g31", "g39" }
            };
            // These are the same 19 points as figure, visited in the opposite direction from the
            // same start point (g11, g39).
            string[,] figureOutline =
            {
                { "g11", "g39" }, { "g31", "g39" }, { "g32", "g40" }, { "g34", "g40" },
                { "g35", "g41" }, { "g35", "g42" }, { "g37", "g42" }, { "g38", "g41" },
                { "g12", "g41" }, { "g12", "g46" }, { "g38", "g46" }, { "g36", "g45" },
                { "g35", "g45" }, { "g35", "g47" }, { "g33", "g47" }, { "g33", "g43" },
                { "g32", "g43" }, { "g31", "g44" }, { "g11", "g44" }
            };

            // Writes one path: the first point becomes a PathMove and each later point a PathLine,
            // with the point's x and y guide names in a LinkTarget. An OptionalExtension follows
            // the points, so the 4-row frame yields 5 items, and an empty array would add only
            // that extension.
            void AddFigure(List<CloneableBase> segments, string[,] points)
            {
                for (int i = 0; i < points.GetLength(0); i++)
                {
                    DataSeries2 segment = new DataSeries2();
                    segment.Range = i == 0 ? PathSegmentType.PathMove : PathSegmentType.PathLine;
                    LinkTarget point = new LinkTarget();
                    point.Address = points[i, 0];
                    point.DisplayText = points[i, 1];
                    segment.Values.Add(point);
                    segments.Add(segment);
                }
                segments.Add(new OptionalExtension());
            }

            model.Entries = new List<SeriesEntry>();

            // Both background and shade set IsVisible to false. Background holds frame and figure
            // as two paths in one entry, while shade holds only figure with the darken
            // modification.
            SeriesEntry background = new SeriesEntry();
            background.IsVisible = false;
            background.IsLocked = false;
            background.Items = new List<CloneableBase>();
            AddFigure(background.Items, frame);
            AddFigure(background.Items, figure);
            model.Entries.Add(background);

            SeriesEntry shade = new SeriesEntry();
            shade.IsVisible = false;
            // Enum.Parse matches the name case-sensitively and throws ArgumentException if
            // ColorModification has no such name.
            shade.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darken");
            shade.IsLocked = false;
            shade.Items = new List<CloneableBase>();
            AddFigure(shade.Items, figure);
            model.Entries.Add(shade);

            // Outline and border keep the default IsVisible and use the none modification. Outline
            // traces figureOutline, border traces frame, and Entries keeps the order in which the
            // four entries are added.
            SeriesEntry outline = new SeriesEntry();
            outline.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            outline.IsLocked = false;
            outline.Items = new List<CloneableBase>();
            AddFigure(outline.Items, figureOutline);
            model.Entries.Add(outline);

            SeriesEntry border = new SeriesEntry();
            border.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            border.Items = new List<CloneableBase>();
            AddFigure(border.Items, frame);
            model.Entries.Add(border);

            return model;
        }
    }
}
