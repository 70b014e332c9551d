/*
 * Writes a chart's data as nested XML: series members first, then the category members under each
 * leaf series, then each leaf category's data point values as attributes. RenderChartSeriesMembers
 * and RenderChartCategoryMembers recurse through member children. A leaf series passes down its
 * position in the chart's flat series list, a leaf category finds its own position in the flat
 * category list, and the two positions index the chart's two-dimensional data point collection.
 * Hidden members still get elements, but their data is reached only when the export settings ask
 * for hidden matrix members.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Export.Xml.Page {
    internal sealed class ChartXmlRenderer : ReportItemXmlRenderer {
        /// <summary>
        /// The cast has no check, so an item that is not an IChart throws here. NoOutput writes
        /// nothing; ContentsOnly omits the chart element but still writes the members.
        /// </summary>
        public override DataElementOutputResults Render(XmlExportContext context, IReportItem reportItem) {
            var chart = (IChart)reportItem;

            if(chart.DataElementOutput == DataElementOutput.NoOutput) {
                return DataElementOutputResults.NoContent;
            }
            var writeElement = chart.DataElementOutput != DataElementOutput.ContentsOnly;

            if(writeElement) {
                // EncodeLocalName escapes characters that are not allowed in XML names, so any
                // DataElementName yields a valid element name.
                context.Writer.WriteStartElement(System.Xml.XmlConvert.EncodeLocalName(chart.DataElementName));
            }

            // A chart without rows writes at most its own empty element.
            if(!chart.NoRows) {
                RenderChartSeriesMembers(context, chart.SeriesMemberCollection, chart);
            }

            if(writeElement) {
                context.Writer.WriteEndElement();
            }
            return DataElementOutputResults.Default;
        }

        private static void RenderChartSeriesMembers(XmlExportContext context, IItemCollection<IChartMember> memberCollection, IChart chart) {
            // writeStart lets the collection element open once per call, at the first dynamic
            // member that is shown; hasDataValues records that it must be closed after the loop.
            var writeStart = true;
            var hasDataValues = false;
            for(var i = 0; i < memberCollection.Count; i++) {
                context.Cancel.ThrowIfCancellationRequested();
                var serieMemberRow = memberCollection[i];

                // The SeriesMembers come all before the CategoryMembers in the data published by the chart.
                // The collection element is started only once, for the first dynamic member.
                var showHiddenMatrixMembers = !serieMemberRow.Hidden || context.XmlExportSettings.OutputHiddenMatrixMembers;
                // A ContentsOnly member is skipped; later siblings are still written.
                if (serieMemberRow.DataElementOutput == DataElementOutput.ContentsOnly) {
                    continue;
                }

                // Static members never open the collection element, so a level made only of static
                // members writes their elements directly into the parent.
                if(writeStart && !serieMemberRow.IsStatic && showHiddenMatrixMembers) {
                    context.Writer.WriteStartElement(System.Xml.XmlConvert.EncodeLocalName(serieMemberRow.DataCollectionName));
                    hasDataValues = true;
                    writeStart = false;
                }

                var xmlLabelValue = context.ToXmlString(serieMemberRow.LabelValue);
                // A member element is written when the member is dynamic, has no parent, or has a
                // non-empty label. A nested static member with an empty label adds no element of
                // its own, and its children or data go straight into the enclosing element; the
                // same member labelled Sales would get an element with Label="Sales".
                var startSerieElement = !serieMemberRow.IsStatic || (serieMemberRow.Parent == null) || !string.IsNullOrEmpty(xmlLabelValue);
                if(startSerieElement) {
                    context.Writer.WriteStartElement(System.Xml.XmlConvert.EncodeLocalName(serieMemberRow.DataElementName));
                }

                if(startSerieElement) {
                    var label = context.ToXmlString(serieMemberRow.LabelValue);
                    if(!string.IsNullOrEmpty(label))
                        context.Writer.WriteAttributeString("Label", label);
                }

                // Members with children recurse, so only leaf members reach the category level.
                if((serieMemberRow.Children != null) && (serieMemberRow.Children.Count > 0)) {
                    RenderChartSeriesMembers(context, serieMemberRow.Children, chart);
                } else {
                    if (showHiddenMatrixMembers)
                    {
                        // This leaf's position in the chart's flat series list, found by IndexOf,
                        // is the row used later to pick data points.
                        var plainIndex = Array.IndexOf(chart.PlainSeriesMembers, serieMemberRow);
                        RenderChartCategoryMembers(context, plainIndex, chart.CategoryMemberCollection, chart);
                    }
                }

                if(startSerieElement) {
                    context.Writer.WriteEndElement();
                }
            }

            if(hasDataValues) {
                context.Writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Mirrors the series walk for categories, carrying seriesCellsIndex unchanged through the
        /// recursion so every leaf category reads from the same series row.
        /// </summary>
        private static void RenderChartCategoryMembers(XmlExportContext context, int seriesCellsIndex, IItemCollection<IChartMember> categoryMembers, IChart chart) {
            var writeStart = true;
            var hasDataValues = false;
            for(var i = 0; i < categoryMembers.Count; i++) {
                context.Cancel.ThrowIfCancellationRequested();
                var categoryMemberRow = categoryMembers[i];

                // This will match against the first Category i.e. <Chart1><CategoryGroup1>
                var showHiddenMatrixMembers = !categoryMemberRow.Hidden || context.XmlExportSettings.OutputHiddenMatrixMembers;
                if (categoryMemberRow.DataElementOutput == DataElementOutput.ContentsOnly) {
                    continue;
                }

                if(writeStart && !categoryMemberRow.IsStatic && showHiddenMatrixMembers) {
                    context.Writer.WriteStartElement(System.Xml.XmlConvert.EncodeLocalName(categoryMemberRow.DataCollectionName));
                    hasDataValues = true;
                    writeStart = false;
                }

                var xmlLabelValue = context.ToXmlString(categoryMemberRow.LabelValue);
                var startCategoryElement = !categoryMemberRow.IsStatic || (categoryMemberRow.Parent == null) || !string.IsNullOrEmpty(xmlLabelValue);
                if(startCategoryElement)
                    context.Writer.WriteStartElement(System.Xml.XmlConvert.EncodeLocalName(categoryMemberRow.DataElementName));

                if(startCategoryElement) {
                    var label = context.ToXmlString(categoryMemberRow.LabelValue);
                    if(!string.IsNullOrEmpty(label))
                        context.Writer.WriteAttributeString("Label", label);
                }

                if((categoryMemberRow.Children != null) && (categoryMemberRow.Children.Count > 0)) {
                    RenderChartCategoryMembers(context, seriesCellsIndex, categoryMemberRow.Children, chart);
                } else if (showHiddenMatrixMembers) {
                    // The leaf's position in the flat category list is the column; a member
                    // missing from that list gives -1 and writes no data point.
                    var plainIndex = Array.IndexOf(chart.PlainCategoryMembers, categoryMemberRow);

                    if (plainIndex >= 0) {
                        var dataPoint = chart.DataPointCollection[seriesCellsIndex, plainIndex];

                        RenderChartDataPoint(context, dataPoint);
                    }
                }

                if(startCategoryElement) {
                    context.Writer.WriteEndElement();
                }
            }

            if(hasDataValues) {
                context.Writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes each non-null value as an attribute on the element currently open, named by its
        /// index, so a point with values only at 0 and 2 gets DataValue0 and DataValue2 and no
        /// DataValue1. A ContentsOnly point writes nothing.
        /// </summary>
        private static void RenderChartDataPoint(XmlExportContext context, IChartDataPoint dataPoint) {
            if(dataPoint.DataElementOutput == DataElementOutput.ContentsOnly) {
                return;
            }

            var dataValues = dataPoint.DataValues;
            for(var i = 0; i < dataValues.Length; i++) {
                context.Cancel.ThrowIfCancellationRequested();

                if(dataValues[i] != null) {
                    var xmlString = context.ToXmlString(dataValues[i]);
                    context.Writer.WriteAttributeString("DataValue" + i, xmlString);
                }
            }
        }
    }
}
