/*
 * Holds a chart axis's display-units setting and its optional label, reading and writing both as
 * an OpenXml units element. The label object is created lazily: assigning a non-null shape format
 * or text document creates it, while assigning null clears that property on an existing label but
 * keeps the label. Import reads the unit attribute and any unitsLabel child, Export writes them
 * back, and Clone copies both. Auto formatting and default text come from the chart style's
 * axis-title settings, with the default text derived from the unit.
 */
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class AxisUnits : IChartFormatOwner
    {
        /// <summary>
        /// Null until a label is imported, cloned, or created by a non-null format or text
        /// assignment; Export and Clone skip it while null.
        /// </summary>
        internal AxisExTittle _unitsLabel;
        /// <summary>
        /// Keeps its default value when the imported element has no unit attribute or an empty one.
        /// </summary>
        internal DisplayUnit _unit;

        ShapeProperties IChartFormatOwner.ShapeProperties
        {
            get
            {
                return _unitsLabel?.ShapeProperties;
            }
            set
            {
                // Null does not remove the label, only its shape properties, so a label that still
                // has text is still exported.
                if (value == null)
                {
                    if (_unitsLabel != null)
                    {
                        _unitsLabel.ShapeProperties = null;
                    }
                }
                else
                {
                    if (_unitsLabel == null)
                    {
                        _unitsLabel = new AxisExTittle();
                    }
                    _unitsLabel.ShapeProperties = value;
                }
            }
        }

        public IChartFormatOwner Parent => null;

        /// <summary>
        /// Units labels take the style's axis-title shape properties, so they are formatted like
        /// axis titles.
        /// </summary>
        public ShapeProperties GetAutoFormat(Theme theme, ChartObject chartObject)
        {
            return chartObject.Style.GetChartElementSpPr(ChartElement.AxisTitle, chartObject.Worksheet._workbook.Theme, true);
        }

        SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject)
        {
            return SchemeColor.Default;
        }

        public GrapeCity.Drawing.TextDocument TextDocument
        {
            get
            {
                return _unitsLabel?.TextDocument;
            }
            set
            {
                // As with the shape properties, null only clears the text of an existing label.
                if(value == null)
                {
                    if (_unitsLabel != null)
                    {
                        _unitsLabel.TextDocument = null;
                    }
                }
                else
                {
                    if (_unitsLabel == null)
                    {
                        _unitsLabel = new AxisExTittle();
                    }
                    _unitsLabel.TextDocument = value;
                }
            }
        }

        public bool CanChangeShapeType
        {
            get { return false; }
        }

        void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
        {
        }

        public void SetText(string text, ChartObject chartObject)
        {
            // TextDocument is null until a label exists, so the label and its text are created
            // from the auto text format when none has been set yet.
            if (TextDocument == null)
            {
                TextDocument = GetAutoTextDocument(chartObject);
            }
            TextDocument.Text = text;
        }

        internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            // Captured before the loop moves the reader; a self-closing element has no children or
            // end tag, so reading on would run past it into the parent's content.
            var isEmptyElement = reader.IsEmptyElement;

            var strUnit = reader.GetAttribute("unit");
            if (!string.IsNullOrEmpty(strUnit))
            {
                _unit = Extensions.ParseBuiltInUnit(strUnit);
            }

            if (!isEmptyElement)
            {
                // Each child element is either imported or skipped whole, so the first EndElement
                // met at this level is this element's closing tag and ends the method.
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                                case "unitsLabel":
                                    (_unitsLabel = new AxisExTittle()).Import(reader, packagePart, context);
                                    break;
                                default:
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                    break;
                            }

                            break;
                        case XmlNodeType.EndElement:
                            return;
                    }
                }
            }
        }

        internal void Export(XmlWriter writer, PackagePart packagePart, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context,
                                GraphicFrame parent, ref int rImageId, string prefix)
        {
            writer.WriteStartElement(prefix, "units", null);
            // The attribute is written even if _unit was never set, using whatever GetAxisUnit
            // gives for the default value.
            writer.WriteAttributeString("unit", Extensions.GetAxisUnit(_unit));

            if (_unitsLabel != null)
            {
                _unitsLabel.Export(writer, packagePart, context, parent, ref rImageId, prefix, "unitsLabel");
            }

            writer.WriteEndElement();
        }

        internal AxisUnits Clone()
        {
            var newAxisUnits = new AxisUnits();
            newAxisUnits._unit = _unit;
            if (_unitsLabel != null)
            {
                // Only a present label is cloned; a units object without a label yields a clone
                // without one.
                newAxisUnits._unitsLabel = (AxisExTittle)this._unitsLabel.Clone();
            }
            return newAxisUnits;
        }

        public GrapeCity.Drawing.TextDocument GetAutoTextDocument(ChartObject chartObject)
        {
            var doc1 = chartObject.Style.GetDefaultTextFormat(ChartElement.AxisTitle, chartObject.Worksheet.Workbook, chartObject);
            chartObject.PrepareAutoTextDocument(doc1);
            var bodyPr = doc1.BodyProperties;
            // Wrapping, ellipsis on vertical overflow, zero insets and centered anchoring make the
            // default label a fitted, centered text box.
            bodyPr.WrapText = bodyPr.SpaceFirstLastParagraph = true;
            bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Ellipsis;
            bodyPr.InsetTop = bodyPr.InsetBottom = bodyPr.InsetLeft = bodyPr.InsetRight = 0;
            bodyPr.AnchorCentered = true;
            bodyPr.AnchorAlignment = VerticalAlignment.Center;
            // The default text is the unit's display name; SetText on a fresh label starts from
            // this document and then overwrites the text.
            doc1.Text = Extensions.GetDisplayAxisUnit(_unit);
            return doc1;
        }

        public void OnUpdatedText()
        {
        }

        internal void ApplyChartStyle(ChartObject chartObject)
        {
            _unitsLabel?.ApplyChartStyle(chartObject, ChartElement.AxisTitle);
        }

        internal void ClearToMatchStyle(ChartObject chartObject, Axis axis, bool keepCustomSettingsOnly)
        {
            // Stays null when only custom settings are kept, so no default rotation is computed
            // and null is passed on.
            int? defaultRotationValue = null;
            if (!keepCustomSettingsOnly)
            {
                // The default rotation depends on which chart in the plot area owns this axis.
                var chart = chartObject.PlotArea.GetChartFromAxis(axis);
                defaultRotationValue = chart.GetDefaultAxisTitleRotation(chartObject, axis);
            }
            _unitsLabel?.ClearToMatchStyle(chartObject, ChartElement.AxisTitle, keepCustomSettingsOnly, defaultRotationValue);
        }
    }
}
