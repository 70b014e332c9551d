/*
 * Writes a chart's raw data rows as flat XML. Inside an optional chart element, each row that is a
 * string-to-object dictionary gives one element per entry with non-empty value text, named after
 * the chart's Name, with Label and Value attributes taken from the key and the value; rows of any
 * other type are skipped.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using System;

namespace GrapeCity.QuaveRen.Export.Xml.Page {
    internal sealed class DVChartXmlRenderer : ReportItemXmlRenderer {

        /// <summary>
        /// NoOutput writes nothing, ContentsOnly omits the wrapper but still writes the rows, and a
        /// chart with NoRows writes at most the wrapper.
        /// </summary>
        public override DataElementOutputResults Render(XmlExportContext context, IReportItem reportItem)
        {
            var chart = (IChart)reportItem;

            if (chart.DataElementOutput == DataElementOutput.NoOutput) {
                return DataElementOutputResults.NoContent;
            }
            var writeElement = chart.DataElementOutput != DataElementOutput.ContentsOnly;


            if (writeElement) {
                context.Writer.WriteStartElement(System.Xml.XmlConvert.EncodeLocalName(chart.DataElementName));
            }

            if (!chart.NoRows) {
                RenderChartSeriesMembers(context, chart);
            }

            if (writeElement) {
                context.Writer.WriteEndElement();
            }
            return DataElementOutputResults.Default;
        }

        private static void RenderChartSeriesMembers(XmlExportContext context, IChart chart)
        {
            foreach (var data in chart.ChartData) {
                context.Cancel.ThrowIfCancellationRequested();
                if (data is Dictionary<String, Object> row)
                {
                    foreach (var value in row)
                    {
                        context.Cancel.ThrowIfCancellationRequested();
                        
                        // Null values and values whose ToString is empty produce no element.
                        if (!string.IsNullOrEmpty(value.Value?.ToString()))
                        {
                            context.Writer.WriteStartElement(System.Xml.XmlConvert.EncodeLocalName(chart.Name));
                            context.Writer.WriteAttributeString("Label", context.ToXmlString(value.Key));
                            context.Writer.WriteAttributeString("Value", context.ToXmlString(value.Value));
                            context.Writer.WriteEndElement();
                        }
                    }

                }
            }
        }
    }
}
