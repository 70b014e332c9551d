/*
 * Builds preset shape geometry as ChartModel objects whose fields hold OOXML shape-guide data:
 * Items holds the adjust values, SecondaryItems the guide formulas, PlotDetails the adjust handle,
 * LegendDetails the connection sites, TitleText the text rectangle and Entries the drawing paths.
 * Coordinates are stored as guide names or formula strings, not numbers, so one model fits any
 * shape size. Each method builds and returns a new model, sharing no state.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;

    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Builds a sixteen-vertex star outline: outer points lie on the bounding ellipse at every
        /// 45 degrees and alternate with inner points at 22.5-degree offsets, pulled toward the
        /// centre by the adjust value.
        /// </summary>
        private ChartModel CreateAdjustableShape2()
        {
            ChartModel geometry = new ChartModel();

            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            // The default of 37500 sets the inner points at 75 percent of the half-width and
            // half-height, since iwd2 = wd2 * 37500 / 50000.
            geometry.Items.Items.Add(new NameValuePair { Name = "adj", Value = "val 37500" });

            // Order matters because each guide may only use guides defined above it, such as x1
            // using dx1. For a width of 200, wd2 = 100 and dx1 = 100 * cos 45° ≈ 70.71, so x1 ≈
            // 29.29. With iwd2 = 75, sdx1 = 75 * 92388 / 100000 ≈ 69.29, so sx1 ≈ 30.71. The
            // values 92388 and 38268 are cos and sin of 22.5 degrees scaled by 100000.
            string[,] guides =
            {
                { "a", "pin 0 adj 50000" },
                { "dx1", "cos wd2 2700000" },
                { "x1", "+- hc 0 dx1" },
                { "x2", "+- hc dx1 0" },
                { "dy1", "sin hd2 2700000" },
                { "y1", "+- vc 0 dy1" },
                { "y2", "+- vc dy1 0" },
                { "iwd2", "*/ wd2 a 50000" },
                { "ihd2", "*/ hd2 a 50000" },
                { "sdx1", "*/ iwd2 92388 100000" },
                { "sdx2", "*/ iwd2 38268 100000" },
                { "sdy1", "*/ ihd2 92388 100000" },
                { "sdy2", "*/ ihd2 38268 100000" },
                { "sx1", "+- hc 0 sdx1" },
                { "sx2", "+- hc 0 sdx2" },
                { "sx3", "+- hc sdx2 0" },
                { "sx4", "+- hc sdx1 0" },
                { "sy1", "+- vc 0 sdy1" },
                { "sy2", "+- vc 0 sdy2" },
                { "sy3", "+- vc sdy2 0" },
                { "sy4", "+- vc sdy1 0" },
                { "yAdj", "+- vc 0 ihd2" }
            };
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            for (int i = 0; i < guides.GetLength(0); i++)
            {
                geometry.SecondaryItems.Items.Add(new NameValuePair { Name = guides[i, 0], Value = guides[i, 1] });
            }

            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // Handle for adj, limited to the range 0 to 50000 and placed at (hc, yAdj), so
            // dragging it moves the top inner point vertically.
            TextStyle handle = new TextStyle();
            handle.FontStyle = "adj";
            handle.Alignment = "0";
            handle.Spacing = "50000";
            handle.Link = new LinkTarget { Address = "hc", DisplayText = "yAdj" };
            geometry.PlotDetails.TextStyles.Add(handle);

            // Each row is an angle name followed by an x and y guide, marking a connection site at
            // one of the eight outer points.
            string[,] connections =
            {
                { "0", "r", "vc" },
                { "cd4", "x2", "y2" },
                { "cd4", "hc", "b" },
                { "cd4", "x1", "y2" },
                { "cd2", "l", "vc" },
                { "3cd4", "x1", "y1" },
                { "3cd4", "hc", "t" },
                { "3cd4", "x2", "y1" }
            };
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            for (int i = 0; i < connections.GetLength(0); i++)
            {
                LinkedStyle connection = new LinkedStyle();
                connection.Name = connections[i, 0];
                connection.Link = new LinkTarget { Address = connections[i, 1], DisplayText = connections[i, 2] };
                geometry.LegendDetails.LinkedStyles.Add(connection);
            }

            // Text rectangle from (sx1, sy1) to (sx4, sy4), spanning the outer inner points.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "sx1";
            geometry.TitleText.Size = "sy1";
            geometry.TitleText.Color = "sx4";
            geometry.TitleText.Style = "sy4";

            geometry.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            path.Items = new List<CloneableBase>();

            // The path starts at the left outer point, and the fifteen lines below visit every
            // vertex clockwise.
            DataSeries2 move = new DataSeries2();
            move.Range = PathSegmentType.PathMove;
            move.Values.Add(new LinkTarget { Address = "l", DisplayText = "vc" });
            path.Items.Add(move);

            string[,] points =
            {
                { "sx1", "sy2" },
                { "x1", "y1" },
                { "sx2", "sy1" },
                { "hc", "t" },
                { "sx3", "sy1" },
                { "x2", "y1" },
                { "sx4", "sy2" },
                { "r", "vc" },
                { "sx4", "sy3" },
                { "x2", "y2" },
                { "sx3", "sy4" },
                { "hc", "b" },
                { "sx2", "sy4" },
                { "x1", "y2" },
                { "sx1", "sy3" }
            };
            for (int i = 0; i < points.GetLength(0); i++)
            {
                DataSeries2 line = new DataSeries2();
                line.Range = PathSegmentType.PathLine;
                line.Values.Add(new LinkTarget { Address = points[i, 0], DisplayText = points[i, 1] });
                path.Items.Add(line);
            }

            // OptionalExtension is appended as the path's last item, after all line segments.
            path.Items.Add(new OptionalExtension());
            geometry.Entries.Add(path);
            return geometry;
        }

        /// <summary>
        /// Builds a model whose text rectangle is the whole shape box and whose single path moves
        /// to the top-left corner and draws one line to the bottom-right corner.
        /// </summary>
        private ChartModel CreateRectangleShape()
        {
            ChartModel geometry = new ChartModel();
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "b";
            geometry.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            // Enum.Parse is case-sensitive here and throws if ColorModification has no member
            // named none.
            path.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            path.Items = new List<CloneableBase>();

            DataSeries2 move = new DataSeries2();
            move.Range = PathSegmentType.PathMove;
            move.Values.Add(new LinkTarget { Address = "l", DisplayText = "t" });
            path.Items.Add(move);

            DataSeries2 line = new DataSeries2();
            line.Range = PathSegmentType.PathLine;
            line.Values.Add(new LinkTarget { Address = "r", DisplayText = "b" });
            path.Items.Add(line);

            geometry.Entries.Add(path);
            return geometry;
        }
    }
}
