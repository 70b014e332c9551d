/*
 * Holds a theme's object defaults, the default definitions for shapes, lines and text, and moves
 * them between DrawingML XML and shapes in a workbook. ObjectStyleDefaults.Import reads up to
 * three DefaultShapeDefinition children, and each one reads its own shape properties, body
 * properties, list styles and style. Export writes them back inside an objectDefaults element. A
 * defaults object can also be built from an existing shape. Apply then pushes the stored
 * definitions onto shapes, walking down through groups. Each leaf shape gets the line definition,
 * the shape definition, or generated default styling, depending on its geometry type.
 */
using System.Xml;
using System.IO.Packaging;

using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.IO.OpenXml;
using IOPackage = GrapeCity.IO.Packaging.Package;

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.CalcEngine;
namespace GrapeCity.Core
{
    internal class DefaultShapeDefinition
    {
        internal ShapeProperties _shapeProperties;
        internal TextBodyProperties _bodyProp;
        internal ShapeStyleData _shapeStyle;
        internal DynamicArray<TextParagraphProperties> _textListStyles;
        public DefaultShapeDefinition()
        {
        }
        /// <summary>
        /// The element's children are read while each next node is an element, so the first
        /// non-element node ends the loop. The second character of each child's local name picks
        /// the part: "spPr" gives 'p' and "lstStyle" gives 's'. Unknown children are skipped whole.
        /// </summary>
        internal void Import(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context)
        {
            if (!reader.IsEmptyElement)
            {
                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName[1])
                    {
                        case 'p':
                            // A fresh ShapeProperties is made for each spPr met, so a repeated
                            // child replaces the earlier one.
                            _shapeProperties = ShapeProperties.Create();
                            _shapeProperties.Import(reader, packagePart, context, null);
                            break;
                        case 'o':
                            _bodyProp = new TextBodyProperties();
                            _bodyProp.Import(reader, packagePart, context.UnitConverter);
                            break;
                        case 's':
                            _textListStyles = DrawingTextDocument.ImportTextListStyles(reader, packagePart, context);
                            break;
                        case 't':
                            _shapeStyle.Import(reader);
                            break;
                        default:
                            reader.IgnoreReadingElement();
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Writes spPr, optional body properties, a list-style element and the style, in that
        /// order. _shapeProperties must already be set, because it is written with no null check.
        /// </summary>
        internal void Export(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, ref int rImageId)
        {
            _shapeProperties.Export(writer, packagePart, context, ref rImageId, null, false, "spPr", "a");

            if (_bodyProp != null)
            {
                _bodyProp.Export(writer, packagePart, context);
            }
            // lstStyle is always written, even when no list levels are stored, so the output keeps
            // this element in every case.
            writer.WriteStartElement("a", "lstStyle", null);

            int count = _textListStyles._size;
            if (count > 0)
            {
                TextParagraphProperties[] array = _textListStyles._innerArray;
                for (int i = 0; i < count; i++)
                {
                    array[i].Export(writer, packagePart, context, false, ref rImageId, null, true);
                }
            }
            writer.WriteEndElement();

            _shapeStyle.Export(writer, "a");
        }

    }

    internal class ObjectStyleDefaults
    {
        internal DefaultShapeDefinition spDef;
        internal DefaultShapeDefinition lnDef;
        internal DefaultShapeDefinition txDef;

        /// <summary>
        /// Dispatches on the first letter of each child's name: 's' for spDef, 'l' for lnDef, 't'
        /// for txDef. Each match builds a new definition, so a repeated child overwrites the
        /// earlier one.
        /// </summary>
        internal void Import(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context)
        {
            if (!reader.IsEmptyElement)
            {
                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName[0])
                    {
                        case 's':
                            spDef = new DefaultShapeDefinition();
                            spDef.Import(reader, packagePart, context);
                            break;
                        case 'l':
                            lnDef = new DefaultShapeDefinition();
                            lnDef.Import(reader, packagePart, context);
                            break;
                        case 't':
                            txDef = new DefaultShapeDefinition();
                            txDef.Import(reader, packagePart, context);
                            break;
                        default:
                            reader.IgnoreReadingElement();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The wrapper element is always written, and only the definitions that are non-null appear
        /// inside it.
        /// </summary>
        internal void Export(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, ref int rImageId)
        {
            writer.WriteStartElement("a", "objectDefaults", null);
            if (spDef != null)
            {
                writer.WriteStartElement("a", "spDef", null);
                spDef.Export(writer, packagePart, context, ref rImageId);
                writer.WriteEndElement();
            }
            if (lnDef != null)
            {
                writer.WriteStartElement("a", "lnDef", null);
                lnDef.Export(writer, packagePart, context, ref rImageId);
                writer.WriteEndElement();
            }
            if (txDef != null)
            {
                writer.WriteStartElement("a", "txDef", null);
                txDef.Export(writer, packagePart, context, ref rImageId);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Covers the plain line types and the straight, bent and curved connector types.
        /// ApplyInternal uses it to keep spDef off these shapes.
        /// </summary>
        internal static bool IsLineType(AutoShapeType shapeType)
        {
            switch (shapeType)
            {
                case AutoShapeType.Line:
                case AutoShapeType.CurvedLine:
                case AutoShapeType.StraightConnector1:
                case AutoShapeType.BentConnector2:
                case AutoShapeType.BentConnector3:
                case AutoShapeType.BentConnector4:
                case AutoShapeType.BentConnector5:
                case AutoShapeType.CurvedConnector2:
                case AutoShapeType.CurvedConnector3:
                case AutoShapeType.CurvedConnector4:
                case AutoShapeType.CurvedConnector5:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Every type that IsLineType accepts is also accepted here. The list adds open or
        /// outline-like shapes such as arcs, brackets, braces, callouts, ribbons and scrolls. For
        /// these shapes ApplyInternal prefers lnDef over spDef.
        /// </summary>
        internal static bool IsEffectedLine(AutoShapeType shapeType)
        {
            switch (shapeType)
            {
                case AutoShapeType.Line:
                case AutoShapeType.CurvedLine:
                case AutoShapeType.Arc:
                case AutoShapeType.Hexagon:
                case AutoShapeType.Triangle:
                case AutoShapeType.CurvedRightArrow:
                case AutoShapeType.CurvedLeftArrow:
                case AutoShapeType.CurvedUpArrow:
                case AutoShapeType.CurvedDownArrow:
                case AutoShapeType.Cube:
                case AutoShapeType.Can:
                case AutoShapeType.Bevel:
                case AutoShapeType.CurvedArc:
                case AutoShapeType.LeftBracket:
                case AutoShapeType.RightBracket:
                case AutoShapeType.LeftBrace:
                case AutoShapeType.RightBrace:
                case AutoShapeType.BracketPair:
                case AutoShapeType.BracePair:
                case AutoShapeType.StraightConnector1:
                case AutoShapeType.BentConnector2:
                case AutoShapeType.BentConnector3:
                case AutoShapeType.BentConnector4:
                case AutoShapeType.BentConnector5:
                case AutoShapeType.CurvedConnector2:
                case AutoShapeType.CurvedConnector3:
                case AutoShapeType.CurvedConnector4:
                case AutoShapeType.CurvedConnector5:
                case AutoShapeType.Callout1:
                case AutoShapeType.Callout2:
                case AutoShapeType.Callout3:
                case AutoShapeType.Callout1Accent:
                case AutoShapeType.Callout2Accent:
                case AutoShapeType.Callout3Accent:
                case AutoShapeType.Callout1Border:
                case AutoShapeType.Callout2Border:
                case AutoShapeType.Callout3Border:
                case AutoShapeType.Callout1BorderAccent:
                case AutoShapeType.Callout2BorderAccent:
                case AutoShapeType.Callout3BorderAccent:
                case AutoShapeType.CalloutCloud:
                case AutoShapeType.Cloud:
                case AutoShapeType.Ribbon:
                case AutoShapeType.Ribbon2:
                case AutoShapeType.EllipseRibbon:
                case AutoShapeType.EllipseRibbon2:
                case AutoShapeType.LeftRightRibbon:
                case AutoShapeType.VerticalScroll:
                case AutoShapeType.HorizontalScroll:
                case AutoShapeType.SummingJunctionFlow:
                case AutoShapeType.OrFlow:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// With no shape, or with a text box, every definition stays null. A line-type shape whose
        /// pen is not empty fills lnDef. Any other shape, including a line with an empty pen, fills
        /// spDef.
        /// </summary>
        internal ObjectStyleDefaults(GrapeCity.Spreadsheet.Drawing.Shape shape = null)
        {
            if (shape != null && !shape._isTextBox)
            {
                if (IsLineType(shape.AutoShapeType) && !shape.Pen.IsEmpty())
                {
                    lnDef = new DefaultShapeDefinition();
                    GrapeCity.Spreadsheet.Drawing.Shape.UpdatePro(shape, ref lnDef);
                }
                else
                {
                    spDef = new DefaultShapeDefinition();
                    GrapeCity.Spreadsheet.Drawing.Shape.UpdatePro(shape, ref spDef);
                }
            }
        }
        /// <summary>
        /// Group shapes get no defaults themselves. Only the leaf shapes under them, at any depth,
        /// reach ApplyInternal.
        /// </summary>
        internal void Apply(GrapeCity.Spreadsheet.Drawing.Shape shape, Workbook workbook)
        {
            if (shape is IGroupShape)
            {
                GroupShape group = (GroupShape)shape;
                int count = group._childShapes._size;
                Shape[] array = group._childShapes._innerArray;
                for (int i = 0; i < count; i++)
                {
                    Apply(array[i], workbook);
                }
            }
            else
            {
                ApplyInternal(shape, workbook);
            }
        }

        /// <summary>
        /// The fill and line properties are copied only when the source has them, so otherwise the
        /// target keeps its own. The effects are rebuilt through GetCloneEffects, not assigned.
        /// </summary>
        void Copy(ref ShapeProperties pro, ShapeProperties pro2)
        {
            if (pro2._fill != null)
            {
                pro._fill = pro2._fill.Clone();
            }
            pro._adjustHandles = pro2._adjustHandles;
            pro._adjustValues = pro2._adjustValues;
            pro._bwMode = pro2._bwMode;
            pro._effects = TextFormat.GetCloneEffects(pro2._effects, true);
            if (pro2._lineProperties != null)
            {
                pro._lineProperties = pro2._lineProperties.Clone(false);
            }
        }

        /// <summary>
        /// Copies another's shape properties onto the shape but keeps the shape's own geometry
        /// type, then assigns the default's style. Text settings change only when the definition
        /// has body properties.
        /// </summary>
        void Set(Shape shape, Workbook workbook, DefaultShapeDefinition another, AutoShapeType shapeType)
        {
            Copy(ref shape._shapeProperties, another._shapeProperties);
            shape._shapeProperties._autoShapeType = shapeType;
            shape._shapeProperties._shapeStyle = another._shapeStyle;

            //text area
            if (another._bodyProp != null)
            {
                if (shape._txBody == null)
                {
                    // A new text body gets one empty paragraph, so that index 0 exists for the
                    // list-style assignment below.
                    shape._txBody = new DrawingTextDocument(true);
                    shape._txBody.AddParagraph(shape._txBody.CreateParagraph());
                }

                if (another._bodyProp != null)
                {
                    shape._txBody.BodyProperties = another._bodyProp.Clone();
                }
                // Only the first stored list level is used, and it is applied to the first
                // paragraph alone.
                if (another._textListStyles._size > 0)
                {
                    shape._txBody[0]._textParagraphProperties = another._textListStyles._innerArray[0].Clone();
                    shape._txBody[0].DefaultFormat = another._textListStyles._innerArray[0].DefaultFormat;
                }
            }
        }

        /// <summary>
        /// The rules are checked in order. A text box with txDef counts as handled but is left
        /// unchanged. Next, an effect-line type with lnDef gets lnDef. Last, a non-line type with
        /// spDef gets spDef. For example, a Hexagon with only spDef fails the second rule because
        /// lnDef is null, and then passes the third because it is not a line type. A Line with only
        /// spDef matches neither and falls through to the generated defaults.
        /// </summary>
        internal void ApplyInternal(GrapeCity.Spreadsheet.Drawing.Shape shape, Workbook workbook)
        {
            AutoShapeType shapeType = shape.AutoShapeType;
            bool applyed = false;
            if (shape._isTextBox && txDef != null)
            {
                applyed = true;

            }
            else if (IsEffectedLine(shapeType) && lnDef != null)
            {
                Set(shape, workbook, lnDef, shapeType);
                applyed = true;
            }
            else if (spDef != null && !IsLineType(shapeType))
            {
                Set(shape, workbook, spDef, shapeType);
                applyed = true;
            }
            // The fallback skips every text box, so a text box without txDef keeps its current
            // formatting.
            if (!applyed && !shape._isTextBox)
            {
                // Whether the generated style includes a fill depends on WorksheetDrawing.IsFill
                // for the shape's geometry type.
                WorksheetDrawing.GenerateDefaultStyle(ref shape._shapeProperties._shapeStyle, true,
                    GrapeCity.Spreadsheet.Drawing.WorksheetDrawing.IsFill(shape.AutoShapeType), true, true);
                WorksheetDrawing.GenerateDefaultTextSetting(shape);
            }
        }
    }

}
