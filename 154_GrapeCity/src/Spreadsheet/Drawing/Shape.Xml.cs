using System;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The shape's element in a drawing part (sp, and the frame of the other kinds' elements:
    /// cxnSp, pic, grpSp, graphicFrame, which override the parts that differ).
    /// </summary>
    public partial class Shape
    {
        /// <summary>
        /// Reads the element the reader is on: its attributes, the non-visual properties, then each
        /// other child through ImportElement. Leaves the reader on the element's end tag.
        /// </summary>
        internal virtual void Import(XmlReader reader, PackagePart packagePart, ImportContext context, Worksheet worksheet)
        {
            if (_shapeProperties == null)
                _shapeProperties = new ShapeProperties(true);
            _macro = reader.GetAttribute("macro");
            _textLink = reader.GetAttribute("textlink");
            var published = reader.GetAttribute("fPublished");
            _published = published == "1" || published == "true";
            var locksText = reader.GetAttribute("fLocksText");
            _locksText = locksText == null || locksText == "1" || locksText == "true";
            if (reader.IsEmptyElement)
                return;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)
                    return;
                if (reader.NodeType != XmlNodeType.Element || reader.Depth != depth + 1)
                    continue;
                var name = reader.LocalName;
                // nvSpPr, nvCxnSpPr, nvPicPr, nvGrpSpPr, nvGraphicFramePr
                if (name.StartsWith("nv", StringComparison.Ordinal) && name.EndsWith("Pr", StringComparison.Ordinal))
                    ImportNonVisualProperties(reader, packagePart, context, worksheet);
                else
                    ImportElement(reader, packagePart, context, worksheet);
            }
        }

        /// <summary>
        /// Reads cNvPr (name, id, hyperlink ...) and the kind's cNv*Pr: the text box flag, and each
        /// child through ImportChildElement (locks; a connector's connections).
        /// </summary>
        private void ImportNonVisualProperties(XmlReader reader, PackagePart packagePart, ImportContext context, Worksheet worksheet)
        {
            if (reader.IsEmptyElement)
                return;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)
                    return;
                if (reader.NodeType != XmlNodeType.Element || reader.Depth != depth + 1)
                    continue;
                if (reader.LocalName == "cNvPr")
                {
                    _cNvPr.Import(reader, packagePart, worksheet, this);
                    continue;
                }
                if (reader.LocalName == "cNvSpPr")
                {
                    var textBox = reader.GetAttribute("txBox");
                    _isTextBox = textBox == "1" || textBox == "true";
                }
                if (reader.IsEmptyElement)
                    continue;
                int childDepth = reader.Depth;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == childDepth)
                        break;
                    if (reader.NodeType == XmlNodeType.Element && reader.Depth == childDepth + 1)
                        ImportChildElement(reader, context, worksheet?._workbook, worksheet);
                }
            }
        }

        /// <summary>
        /// Reads a child of the cNv*Pr element: the locks (spLocks, picLocks, grpSpLocks ...);
        /// others are skipped.
        /// </summary>
        private protected virtual void ImportChildElement(XmlReader reader, ImportContext context, Workbook workbook, Worksheet worksheet)
        {
            if (reader.LocalName.EndsWith("Locks", StringComparison.Ordinal))
                _locks = ImportLocks(reader);
            OpenXmlHelper.IgnoreReadingElement(reader);
        }

        /// <summary>Reads a child of the shape's element: spPr, style and txBody; others go to ImportCore.</summary>
        private protected virtual void ImportElement(XmlReader reader, PackagePart packagePart, ImportContext context, Worksheet worksheet)
        {
            switch (reader.LocalName)
            {
                case "spPr":
                    _shapeProperties.Import(reader, packagePart, context, this);
                    break;
                case "style":
                    _shapeProperties._shapeStyle.Import(reader);
                    break;
                case "txBody":
                    _txBody = new GrapeCity.Drawing.TextDocument(true);
                    _txBody.ReadBody(reader, packagePart, context, worksheet);
                    break;
                default:
                    ImportCore(reader, packagePart, context, worksheet);
                    break;
            }
        }

        /// <summary>A child the kind reads itself (a graphic frame's xfrm and graphic); skipped here.</summary>
        private protected virtual void ImportCore(XmlReader reader, PackagePart packagePart, ImportContext context, Worksheet worksheet)
        {
            OpenXmlHelper.IgnoreReadingElement(reader);
        }

        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, ref int rImageId, bool isRootShape, string drawingPrefix)
        {
            ExportCore(writer, packagePart, context, ref rImageId, ShapeProperties, isRootShape, drawingPrefix);
        }

        /// <summary>
        /// Writes sp in the schema's order: nvSpPr (cNvPr, cNvSpPr with the text box flag and the
        /// locks), spPr, style, txBody.
        /// </summary>
        internal override void ExportCore(XmlWriter writer, PackagePart packagePart, ExportContext context, ref int rImageId, ShapeProperties shapeProperties, bool isRootShape, string drawingPrefix)
        {
            writer.WriteStartElement(drawingPrefix, "sp", null);
            if (!string.IsNullOrEmpty(_macro))
                writer.WriteAttributeString("macro", _macro);
            string textLink = ExportFormula(context);
            if (!string.IsNullOrEmpty(textLink))
                writer.WriteAttributeString("textlink", textLink);
            if (!_locksText)
                writer.WriteAttributeString("fLocksText", "0");
            if (_published)
                writer.WriteAttributeString("fPublished", "1");
            writer.WriteStartElement(drawingPrefix, "nvSpPr", null);
            _cNvPr.Export(writer, packagePart, this, ref rImageId, drawingPrefix);
            writer.WriteStartElement(drawingPrefix, "cNvSpPr", null);
            if (_isTextBox)
                writer.WriteAttributeString("txBox", "1");
            if (_locks != DrawingObjectLocks.None)
                ExportLocks(writer, "spLocks", _locks);
            writer.WriteEndElement();
            writer.WriteEndElement();
            shapeProperties.Export(writer, packagePart, context, ref rImageId, this, isRootShape, "spPr", drawingPrefix);
            shapeProperties._shapeStyle.Export(writer, drawingPrefix);
            // The runs are written without the v8 scope (strict false): no caller of a worksheet
            // shape's text shows it.
            if (_txBody != null)
                _txBody.WriteBody(writer, packagePart, context, false, ref rImageId, "txBody", drawingPrefix);
            writer.WriteEndElement();
        }

        /// <summary>Whether cNvPr is written hidden: a shape that is not visible.</summary>
        internal virtual bool IsExportAsHidden()
        {
            return !Visible;
        }

        /// <summary>Children of cNvPr the kind adds after the hyperlink (a form control's legacy id); none here.</summary>
        internal virtual void ExportCNvPr(XmlWriter writer, PackagePart packagePart)
        {
        }

        /// <summary>The fill spPr writes: the properties' own.</summary>
        internal virtual GrapeCity.Drawing.Brush GetExportedFill(ShapeProperties shapeProperties)
        {
            return shapeProperties._fill;
        }
    }
}
