/*
 * Concrete data-label set for ordinary chart series. On top of BaseDataLabels it adds the deleted
 * flag, chart-style application, detailed dLbls export and leader-line geometry. A shared NoLabel
 * instance marked as deleted stands for "no labels": Clone returns it unchanged, and export writes
 * every visibility flag the chart supports for it as false. Export writes the base content first,
 * then each child label, then delete, position, the visibility flags and custom text. For
 * painting, GetLeaderLinePoint decides from where the label sits relative to the data point
 * whether a leader line is drawn, and PaintLeaderLine then builds the line shape from the theme
 * style.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class DataLabels : BaseDataLabels
    {
        /// <summary>
        /// Shared sentinel. IsNoLabel compares references, so a separately created instance that is
        /// also marked deleted is not treated as the sentinel.
        /// </summary>
        internal static readonly DataLabels NoLabel = new DataLabels { Deleted = true };

        private bool _delete;

        /// <summary>
        /// True unless the label set is marked deleted.
        /// </summary>
        public bool Displayable => !Deleted;

        /// <summary>
        /// Subclasses return their own sentinel so IsNoLabel checks against the matching instance.
        /// </summary>
        private protected virtual DataLabels NoLabelInstance => NoLabel;

        internal override bool Deleted
        {
            get
            {
                return _delete;
            }
            set
            {
                _delete = value;
            }
        }

        internal bool IsNoLabel()
        {
            return ReferenceEquals(this, NoLabelInstance);
        }

        private protected override PaintableDataLabel CreateInstance()
        {
            return new DataLabels();
        }

        private protected override BaseDataLabel CreateDataLabel(int idx)
        {
            return new DataLabel(idx);
        }

        internal override void ApplyChartStyle(ChartObject chartObject, Chart chart, BaseDataLabels dataLabels = null)
        {
            // Labels with a callout shape are styled from the callout chart element instead of the
            // plain data-label element.
            var chartElement = IsCallout(ShapeProperties) ? ChartElement.DataLabelCallout : ChartElement.DataLabel;
            var spPr = chartObject.GetChartElementSpPr(chartElement, chart, ShapeProperties);
            spPr.Immune();
            ShapeProperties = spPr;
            _txPr = chartObject.GetChartElementTextDocument(chartElement, null, _txPr, false, null);
            _tx?.ApplyChartStyle(chartObject, chartElement, null);

            // Children are styled after the collection's own shape and text, and they receive this
            // collection as their dataLabels argument.
            var labels = _dataLabels._innerArray;
            for (int i = 0, n = Count; i < n; i++)
            {
                labels[i].ApplyChartStyle(chartObject, chart, this);
            }
        }

        /// <summary>
        /// Applies the base visibility handling first. When leader lines are requested,
        /// LeaderLinesSpPr is replaced with the style's leader-line shape for the workbook theme,
        /// which overwrites any earlier custom leader-line properties.
        /// </summary>
        internal void ApplyDataLabelsInternal(ChartObject chartObject, DataLabelVisibilities visible, string separator, ChartStyle oldStyle = null)
        {
            base.ApplyDataLabels(chartObject, visible, separator, oldStyle);
            if ((visible & DataLabelVisibilities.LeaderLines) != 0)
            {
                LeaderLinesSpPr = chartObject.Style.GetChartElementSpPr(ChartElement.LeaderLine, chartObject.Worksheet.Workbook.Theme, true);
            }
        }

        /// <summary>
        /// The default text format is created only when none exists, so an existing TextDocument is
        /// kept.
        /// </summary>
        internal override void ApplyDataLabels(ChartObject chartObject, DataLabelVisibilities visible, string separator = null, ChartStyle oldStyle = null)
        {
            ApplyDataLabelsInternal(chartObject, visible, separator, oldStyle);
            if (TextDocument == null)
            {
                InitDefaultTxPr(chartObject);
            }
        }

        /// <summary>
        /// Builds the default data-label text document from the chart style. If the style supplies
        /// no body properties, the defaults from GetDefaultBodyProperties fill the gap.
        /// </summary>
        private protected virtual void InitDefaultTxPr(ChartObject chartObject)
        {
            TextDocument doc = chartObject.Style.GetDefaultTextFormat(ChartElement.DataLabel, chartObject.Worksheet.Workbook, chartObject, false, null);
            doc.EditInPlace = false;
            if (doc.BodyProperties == null)
            {
                doc.BodyProperties = GetDefaultBodyProperties();
            }

            TextDocument = doc;
        }

        /// <summary>
        /// Returns a fresh instance on each call, so callers can change the result without
        /// affecting anyone else.
        /// </summary>
        internal static TextBodyProperties GetDefaultBodyProperties()
        {
            var bodyProperties = new TextBodyProperties();
            bodyProperties.SpaceFirstLastParagraph = true;
            bodyProperties.VerticalOverflowValue = TextOverflowType.Ellipsis;
            bodyProperties.VerticalText = TextOrientation.Horizontal;
            bodyProperties.WrapText = true;
            bodyProperties.InsetLeft = bodyProperties.InsetRight = 4;
            bodyProperties.InsetTop = bodyProperties.InsetBottom = 2;
            bodyProperties.AnchorCentered = true;
            bodyProperties.AutoFit = ChartDefaults.Rect;
            bodyProperties.AnchorAlignment = VerticalAlignment.Center;
            return bodyProperties;
        }

        /// <summary>
        /// Fills missing values in an existing body: padding through Series.ApplyDefaultPadding,
        /// and AnchorCentered only when it has no value, so an explicit false is kept.
        /// </summary>
        internal static void ApplyDefaultBodyPr(TextBodyProperties textBodyProperties)
        {
            Series.ApplyDefaultPadding(textBodyProperties);

            if (!textBodyProperties.AnchorCentered.HasValue)
            {
                textBodyProperties.AnchorCentered = true;
            }
        }

        internal override PaintableDataLabel Clone(bool cloneFormula = true, bool includeChartText = true)
        {
            // The sentinel is returned as is, so IsNoLabel stays true for the "clone".
            if (IsNoLabel())
            {
                return this;
            }

            DataLabels clone = (DataLabels)base.Clone(cloneFormula, includeChartText);
            // The deleted flag is copied explicitly after the base clone.
            clone._delete = _delete;
            return clone;
        }

        private protected override void ImportNode(XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context)
        {
            switch (reader.LocalName)
            {
                case "delete":
                    _delete = reader.GetValAttributeAsBoolean(true);
                    break;
            
                default:
                    base.ImportNode(reader, packagePart, context);
                    break;
            }
        }

        /// <summary>
        /// Writes the base node content, then the children, then delete, position, visibility flags
        /// and custom text, in that order.
        /// </summary>
        private protected override void ExportNode(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, ref int rImageId, string prefix = "c")
        {
            base.ExportNode(writer, packagePart, context, parent, chart, ref rImageId, prefix);

            // count is also passed to GetSchemeColor as the second argument, next to each label's
            // point index.
            int count = _dataLabels.Length;
            var chartObject = (ChartObject)parent.GraphicObject;
            bool varByCategories = chart.VaryByCategories(chartObject);

            // When colors vary by category, the current automatic brush is saved so it can be
            // restored after the per-label colors.
            Brush oldAutoBrush = varByCategories ? context.ChartContext.AutoBrush : null;

            for (var i = 0; i < count; i++)
            {
                BaseDataLabel dataLabel = _dataLabels._innerArray[i];

                if (varByCategories)
                {
                    // Each child exports with the scheme color for its own point index set as the
                    // automatic color.
                    var newAutoColor = chartObject.ColorStyle.GetSchemeColor(dataLabel.Index, count);
                    context.ChartContext.SetAutoColor(newAutoColor);
                }

                dataLabel.Export(writer, packagePart, context, parent, chart, ref rImageId, prefix);
            }

            if (varByCategories)
            {
                // Restores the automatic color that was in effect before the loop.
                context.ChartContext.SetAutoColor(oldAutoBrush.GetColor());
            }

            if (_delete)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "delete", "1", prefix);
            }

            // Position is written only when it is set and the chart type accepts an exported
            // position.
            if (_dLblPos != DataLabelPosition.Unspecified && chart.SupportExportDataLabelPosition())
            {
                writer.ExportDataLabelPosition(_dLblPos, prefix);
            }

            DataLabelVisibilities visibleSet;
            DataLabelVisibilities visible;
            // For the sentinel, every visibility the chart supports is written, all as false.
            // Otherwise only flags that were explicitly set are written, each with its current
            // value.
            if (IsNoLabel())
            {
                visibleSet = chart.SupportedDataLabelVisibilities;
                visible = DataLabelVisibilities.None;
            }
            else
            {
                visibleSet = _visibilitySet;
                visible = _visibility;
            }

            if ((visibleSet & DataLabelVisibilities.LegendKey) != 0)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "showLegendKey", (visible & DataLabelVisibilities.LegendKey) != 0, prefix);
            }

            if ((visibleSet & DataLabelVisibilities.Value) != 0)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "showVal", (visible & DataLabelVisibilities.Value) != 0, prefix);
            }

            if ((visibleSet & DataLabelVisibilities.CategoryName) != 0)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "showCatName", (visible & DataLabelVisibilities.CategoryName) != 0, prefix);
            }

            if ((visibleSet & DataLabelVisibilities.SeriesName) != 0)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "showSerName", (visible & DataLabelVisibilities.SeriesName) != 0, prefix);
            }

            if ((visibleSet & DataLabelVisibilities.Percentage) != 0)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "showPercent", (visible & DataLabelVisibilities.Percentage) != 0, prefix);
            }

            if ((visibleSet & DataLabelVisibilities.BubbleSize) != 0)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "showBubbleSize", (visible & DataLabelVisibilities.BubbleSize) != 0, prefix);
            }

            if ((visibleSet & DataLabelVisibilities.LeaderLines) != 0)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "showLeaderLines", (visible & DataLabelVisibilities.LeaderLines) != 0, prefix);
            }

            // Custom label text goes last, as a string reference with its string cache.
            if (_tx != null)
            {
                _tx.Export(writer, packagePart, context, parent, prefix, "strRef", "strCache");
            }
        }

        #region PaintLeaderLines

        /// <summary>
        /// Returns the point on the label's edge where a leader line would attach, or InvalidPoint
        /// when no line should be drawn. The minimum gap is 5 plus cumulativePadding.
        /// </summary>
        private GrapeCity.Drawing.Point GetLeaderLinePoint(Rectangle plotAreaRect, Rectangle dataPointRect, Rectangle labelRect, double cumulativePadding)
        {
            if (!dataPointRect.IntersectsWith(labelRect))
            {
                // With cumulativePadding 3, for example, the required gap is 8.
                double defaultMargin = 5 + cumulativePadding;
                double leaderLineAcceptableMinDistance = defaultMargin;
                double x;
                double y;

                // Label entirely left of the point (the right-side branch below mirrors it). The
                // gap minus the minimum is rounded to 10 decimals. Only when it is exactly zero
                // does the line attach to the label's top or bottom center, depending on vertical
                // separation, with no line when the label overlaps vertically. Any other gap
                // attaches at the middle of the label's facing edge.
                if (labelRect.Right <= dataPointRect.Left)
                {
                    //text is by left-side of point
                    if (Math.Round(dataPointRect.Left - labelRect.Right - leaderLineAcceptableMinDistance, 10, MidpointRounding.AwayFromZero) == 0)
                    {
                        // Example with padding 0: point left 100 and label right 95 give 100 - 95
                        // - 5 = 0, so this branch is taken; label right 90 gives 5, so the line
                        // attaches at the right-middle instead.
                        if (labelRect.Top > dataPointRect.Bottom)
                        {
                            //anchor point to center-top of the label
                            x = labelRect.X + labelRect.Width / 2;
                            y = labelRect.Top;
                        }
                        else if (labelRect.Bottom < dataPointRect.Top)
                        {
                            //anchor point to center-bottom of the label
                            x = labelRect.X + labelRect.Width / 2;
                            y = labelRect.Bottom;
                        }
                        else
                        {
                            return GrapeCity.Drawing.Point.InvalidPoint;
                        }
                    }
                    else
                    {
                        //anchor point to label-right
                        x = labelRect.Right;
                        y = labelRect.Top + labelRect.Height / 2;
                    }
                }
                else if (labelRect.Left >= dataPointRect.Right)
                {
                    //text is by right-side of point
                    if (Math.Round(labelRect.Left - dataPointRect.Right - leaderLineAcceptableMinDistance, 10, MidpointRounding.AwayFromZero) == 0)
                    {
                        if (labelRect.Top > dataPointRect.Bottom)
                        {
                            //anchor point to center-top of the label
                            x = labelRect.X + labelRect.Width / 2;
                            y = labelRect.Top;
                        }
                        else if (labelRect.Bottom < dataPointRect.Top)
                        {
                            //anchor point to center-bottom of the label
                            x = labelRect.X + labelRect.Width / 2;
                            y = labelRect.Bottom;
                        }
                        else
                        {
                            return GrapeCity.Drawing.Point.InvalidPoint;
                        }
                    }
                    else
                    {
                        //anchor point to label-left
                        x = labelRect.Left;
                        y = labelRect.Top + labelRect.Height / 2;
                    }
                }
                else
                {
                    //text is on top of point
                    x = labelRect.Left + labelRect.Width / 2;
                    // Here the label overlaps the point horizontally, so x is the label's center
                    // and only the vertical gap decides. Example with padding 0: point top 100 and
                    // label bottom 92 give a distance of 3, so the line attaches at the label
                    // bottom; label bottom 96 gives -1, so no line is drawn.
                    if (labelRect.Bottom <= dataPointRect.Top)
                    {
                        //text is above point
                        var distance = dataPointRect.Top - labelRect.Bottom - defaultMargin;
                        if (Math.Round(distance, 10, MidpointRounding.AwayFromZero) <= 0)
                        {
                            return GrapeCity.Drawing.Point.InvalidPoint;
                        }

                        //anchor point to label-bottom
                        y = labelRect.Bottom;
                    }
                    else
                    {
                        //text is below point
                        var distance = labelRect.Top - dataPointRect.Bottom - defaultMargin;
                        if (Math.Round(distance, 10, MidpointRounding.AwayFromZero) <= 0)
                        {
                            return GrapeCity.Drawing.Point.InvalidPoint;
                        }

                        //anchor point to label-top
                        y = labelRect.Top;
                    }
                }
                return new GrapeCity.Drawing.Point(x, y);
            }

            // Overlapping label and data-point rectangles never get a leader line.
            return GrapeCity.Drawing.Point.InvalidPoint;
        }

        /// <summary>
        /// The computed attachment point only decides whether a line is drawn. The shape is built
        /// from the caller's anchorPoint and the label rectangle, and the method returns null when
        /// the computed point is not finite.
        /// </summary>
        internal GrapeCity.Spreadsheet.Charts.Drawing.LeaderLineShape PaintLeaderLine(ChartPaintingContext context, Rectangle dataPointRect, Rectangle labelRect, GrapeCity.Drawing.Point anchorPoint, int chartIndex, int seriesIndex, int dataPointIndex, double cumulativePadding = 0)
        {
            var childAnchorPoint = GetLeaderLinePoint(context.PlotAreaRect, dataPointRect, labelRect, cumulativePadding);
            if (childAnchorPoint.IsFinite())
            {
                return PaintLeaderLine(context, anchorPoint, labelRect, chartIndex, seriesIndex, dataPointIndex);
            }
            return null;
        }

        /// <summary>
        /// Builds the line from the style's leader-line shape for the theme, passing any custom
        /// _leaderLines, and uses the chart's preference for a center connector.
        /// </summary>
        internal GrapeCity.Spreadsheet.Charts.Drawing.LeaderLineShape PaintLeaderLine(ChartPaintingContext context, GrapeCity.Drawing.Point anchorPoint, Rectangle lableRect, int chartIndex, int seriesIndex, int dataPointIndex)
        {
            var spPr = context.ChartObject.Style.GetShapeStyle(ChartElement.LeaderLine, context.Worksheet._workbook.Theme, _leaderLines);
            var chart = context.ChartObject.PlotArea.GetChart(chartIndex);
            GrapeCity.Spreadsheet.Charts.Drawing.LeaderLineShape leaderLine = new GrapeCity.Spreadsheet.Charts.Drawing.LeaderLineShape(spPr, chartIndex, seriesIndex, dataPointIndex, chart.IsPreferredCenterLabelConnector());
            // The shape gets unit-square bounds; the line itself is described by AnchorPoint and
            // LabelRect.
            leaderLine.BoundsCore = Rectangle.UnitSquare;
            leaderLine.AnchorPoint = anchorPoint;
            leaderLine.LabelRect = lableRect;
            return leaderLine;
        }

        #endregion PaintLeaderLines

        internal PaintableDataLabel GetDefaultPaintableDataLabel()
        {
            return this;
        }
    }
}
