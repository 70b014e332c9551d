/*
 * Models one chart point's data label in the standard chart XML, where it is written as a dLbl
 * element. Export opens that element and hands the body to the base class, while ExportNode writes
 * the children: index, delete marker, layout, text, position and the explicitly set show flags.
 * Import sends each child element through ImportNode, which handles the index and delete flag here
 * and passes the rest to the base class. ApplyChartStyle resolves the label's own shape and text
 * properties against the chart style.
 */
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Contains the properties of the data label of a chart point.
    /// </summary>
    /// <example>
    /// <para><b>Code Sample</b></para>
    /// <code source="..\..\..\ExcelAPIExamples\ExcelExamples\Chart\ChartExamples.cs" region="SetDataLabelPosition" language="C#"/>
    /// <para><b>Output</b></para>
    /// <img src="..\media\dataLabelPosition.jpg"/>
    /// </example>
    internal class DataLabel : BaseDataLabel
    {
        internal const Position UnspecifiedPosition = Position.None;
        internal const Position BottomLeftPosition = (Position)(-2);
        internal const DataLabelVisibilities UnspecifiedVisibility = (DataLabelVisibilities)(-1);

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLabel" /> class.
        /// </summary>
        internal DataLabel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLabel" /> class using a specific data point index, other properties are None or default.
        /// </summary>
        /// <param name="idx">The data point index.</param>
        internal DataLabel(int idx)
            : this()
        {
            // ExportNode writes the idx element only when this value is not -1.
            _idx = idx;
        }

        private protected override PaintableDataLabel CreateInstance()
        {
            // The new instance receives only the point index from this label.
            return new DataLabel(_idx);
        }

        internal static double GetLimitWidth(double chartWidth)
        {
            // Returns a fifth of the chart width; for example, a width of 500 gives 100.
            return chartWidth * 0.2;
        }

        internal override void ApplyChartStyle(ChartObject chartObject, Chart chart, BaseDataLabels dataLabels)
        {
            ShapeProperties spPr = this.ShapeProperties;
            // Styling runs only when the label carries its own shape or text properties; otherwise
            // only the rich text body is prepared below.
            if (spPr != null || _txPr != null)
            {
                // Callout shapes are styled from the callout element, and other shapes from the
                // plain label element.
                ChartElement element = IsCallout(spPr) ? ChartElement.DataLabelCallout : ChartElement.DataLabel;

                spPr = chartObject.GetChartElementSpPr(element, chart, spPr);
                this.ShapeProperties = spPr;
                spPr.Immune();
                // Text properties are resolved for the same element that was chosen for the shape.
                _txPr = chartObject.GetChartElementTextDocument(element, null, _txPr);

                if (_tx != null)
                {
                    _tx.ApplyChartStyle(chartObject, element, dataLabels);
                }
                return;
            }

            // Without its own properties, the label only has a missing BodyProperties on its rich
            // text filled with a new, empty instance.
            if (_tx?.TextDocument != null)
            {
                if (_tx.TextDocument.BodyProperties == null)
                {
                    _tx.TextDocument.BodyProperties = new TextBodyProperties();
                }
            }
        }

        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            switch (reader.LocalName)
            {
                case "delete":
                    _delete = reader.GetValAttributeAsBoolean(false);
                    return;
                case "idx":
                    // The index is taken from the val attribute as an integer.
                    _idx = int.Parse(reader.GetValAttributeAsText());
                    break;
                default:
                    base.ImportNode(reader, packagePart, context);
                    break;
            }
        }

        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, ref int rImageId, string prefix = "c")
        {
            // The index comes first and is written even for deleted labels.
            if (_idx != -1)
            {
                writer.WritePropertyWithVal("idx",_idx, prefix);
            }
            // A deleted label is written as the index plus delete set to 1 only, so layout, text,
            // position and the show flags are all skipped.
            if (_delete)
            {
                writer.WritePropertyWithVal("delete", "1", prefix);
                return;
            }

            _layout?.Export(writer, packagePart, context, parent, prefix);
            _tx?.Export(writer, packagePart, context, parent, ref rImageId, prefix);
            // A position is written only when one was chosen.
            if(_dLblPos != DataLabelPosition.Unspecified)
                writer.ExportDataLabelPosition(_dLblPos, prefix);
            base.ExportNode(writer, packagePart, context, parent, chart, ref rImageId, prefix);

            if (!_delete)
            {
                // Each show flag is written only when IsSet reports that it was given, so unset
                // flags are left out rather than written as false.
                if (IsSet(DataLabelVisibilities.LegendKey))
                {
                    writer.WritePropertyWithVal("showLegendKey", this.ShowLegendKey, prefix);
                }
                if (IsSet(DataLabelVisibilities.Value))
                {
                    writer.WritePropertyWithVal("showVal", this.ShowValue, prefix);
                }
                if (IsSet(DataLabelVisibilities.CategoryName))
                {
                    writer.WritePropertyWithVal("showCatName", this.ShowCategoryName, prefix);
                }
                if (IsSet(DataLabelVisibilities.SeriesName))
                {
                    writer.WritePropertyWithVal("showSerName", this.ShowSeriesName, prefix);
                }
                if (IsSet(DataLabelVisibilities.Percentage))
                {
                    writer.WritePropertyWithVal("showPercent", this.ShowPercentage, prefix);
                }
                if (IsSet(DataLabelVisibilities.BubbleSize))
                {
                    writer.WritePropertyWithVal("showBubbleSize", this.ShowBubbleSize, prefix);
                }
            }
        }

        #region Export XML

        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, ref int rImageId, string prefix = "c")
        {
            // Opens dLbl, lets the base class write its contents, then closes the element.
            writer.WriteStartElement(prefix, "dLbl", null);
            base.Export(writer, packagePart, context, parent, chart, ref rImageId, prefix);
            writer.WriteEndElement();
        }

        #endregion
    }
}
