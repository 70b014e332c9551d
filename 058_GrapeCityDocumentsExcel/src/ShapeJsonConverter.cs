/*
 * Serializes a worksheet's shapes to workbook JSON and rebuilds anchored shape models from that
 * JSON. On write, WriteShapes filters the sheet's shapes and brackets each WriteShape call with
 * IsPlaceholder. WriteShape turns the shape into an anchor model through shape.Create and writes
 * flags, placement, alignment, a numeric shapeType and a nested shapeData object built by
 * WriteShapeData. On read, ReadShapes hands each array object to ReadShape, which collects
 * top-level properties into locals and delegates shapeData to ReadShapeData; that in turn uses
 * ReadAnchorMarker for start and end points. Each reader records reader.Depth on entry and stops
 * at the matching end token at that depth or shallower, so nested containers never end a loop
 * early.
 */
namespace GrapeCity.Documents.Excel
{
    using Drawing;
    using Drawing.OOModels;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ShapeBase = GrapeCity.Documents.Excel.Drawing.ShapeBase; // two imported namespaces hold this name: the one this file means
    using TwoCellAnchor = GrapeCity.Documents.Excel.Drawing.OOModels.TwoCellAnchor; // two imported namespaces hold this name: the one this file means

    /// <summary>
    /// This class handles save/load sheet shapes to/from workbook json.
    /// </summary>
    internal class ShapeJsonConverter
    {
        /// <summary>
        /// Writes a "shapes" array property only when at least one shape passes the filter; a sheet
        /// with no matching shapes gets no property at all. Form controls pass only when forser is
        /// null or its ClipToBounds is not true.
        /// </summary>
        internal static void WriteShapes(Worksheet3 sheet, JsonStreamWriter2 writer, RenderOptions forser)
        {
            // t chosen as AssignZOrderAscending: the xlsx writer (UpdateVmlDrawing) numbers the shape ids so before it creates the models.
            sheet.Shapes.AssignZOrderAscending();
            // Where is lazy, so the predicate is evaluated once by Any and again by the foreach;
            // both passes see the order set by AssignZOrderAscending above.
            var shapes = sheet.Shapes.Where(s => s.Type == ShapeType.Chart ||
                                                 s.Type == ShapeType.Slicer ||
                                                 s.Type == ShapeType.Unknown ||
                                                 s.Type == ShapeType.Group ||
                                                 s.Type == ShapeType.Picture ||
                                                 (s.Type == ShapeType.FormControl && forser?.ClipToBounds != true));
            if (shapes.Any())
            {
                writer.WritePropertyName("shapes");
                writer.StartArray();
                foreach (var shape in shapes)
                {
                    if (shape.Type == ShapeType.FormControl && forser?.ClipToBounds == true)
                        continue;
                    // IsPlaceholder is true only while this one shape is being written and is
                    // reset before the next shape.
                    shape.IsPlaceholder = true;
                    WriteShape(shape, writer);
                    shape.IsPlaceholder = false;
                }

                writer.EndArray();
                writer.EndProperty();
            }
        }

        /// <summary>
        /// Writes one JSON object per shape; a shape whose CanMove is false is skipped entirely, so
        /// the array simply has no entry for it. The anchor model from shape.Create feeds both
        /// WriteAlignment and WriteShapeData.
        /// </summary>
        internal static void WriteShape(ShapeBase shape, JsonStreamWriter2 writer)
        {
            if (!shape.CanMove)
                return;
            var anchor = shape.Create(shape.OwnerWorksheet.Workbook, true);

            writer.StartObject();
            // Double quotes in the name are backslash-escaped before MakeUniqueName is applied; a
            // null name omits the property, and ReadShape then leaves its local name null.
            if (shape.Name != null)
                writer.WriteProperty("name", shape.MakeUniqueName(shape.Name.Replace("\"", "\\\"")));
            // These JSON keys are paired with the members written here, not with their same-named
            // members. ReadShape maps the keys back as follows: canPrint to Visibility.Printable,
            // isLocked to Visibility.Visible, allowRotate to selectable, showHandle to printable,
            // allowResize to extraPayload, formulaItems to payload, isFloatingObject to
            // visibleOverride, allowMove to lockedOverride. Renaming a key means changing both
            // sides.
            writer.WriteProperty("canPrint", shape.IsLocked2);
            writer.WriteProperty("isLocked", shape.IsVisible);
            writer.WriteProperty("allowRotate", shape.Locked);
            writer.WriteProperty("showHandle", shape.Printable);
            // On read, allowResize is parsed first as an int and then as a bool, so CustomData
            // survives the round trip only in one of those two forms.
            if (shape.CustomData != null)
                writer.WriteProperty("allowResize", shape.CustomData);
            // The value is inserted as raw JSON. If JsonData is not a JObject, the as cast yields
            // null, and JsonConvert.SerializeObject then writes the literal null.
            if (shape.JsonData != null)
            {
                writer.WritePropertyName("formulaItems");
                writer.WriteRawContent(Newtonsoft.Json.JsonConvert.SerializeObject(shape.JsonData as JObject));
                writer.EndProperty();
            }
            // Hidden and Decorative are nullable and are written only when set; ReadShape keeps
            // them null when the keys are absent or hold JSON null.
            if (shape.Hidden != null)
                writer.WriteProperty("isFloatingObject", shape.Hidden);
            if (shape.Decorative != null)
                writer.WriteProperty("allowMove", shape.Decorative);
            // Placement comes from StyleWriter. On read, only a TwoCellAnchor result has its
            // AnchorType rebuilt from dynamicMove and dynamicSize, through
            // StyleWriter.ToPlacement.
            StyleWriter.WritePlacement(shape, writer);

            // Writes alignment keys only when they are not the default 0, so many shapes get no
            // alignment properties.
            WriteAlignment(anchor, writer);

            // Codes: 5 is the default, 4 connector, 3 group, 1 picture, 7 form control, 8 chart, 6
            // slicer. Connector is tested first, so a connector wins over any Type; for example, a
            // Chart with Connector false yields 8, and an Unknown type yields 5. On read, only
            // code 6 changes how the anchor is built.
            int shapeType = 5;
            if (shape.Connector)
                shapeType = 4;
            else if (shape.Type == ShapeType.Group)
                shapeType = 3;
            else if (shape.Type == ShapeType.Picture)
                shapeType = 1;
            else if (shape.Type == ShapeType.FormControl)
                shapeType = 7;
            else if (shape.Type == ShapeType.Chart)
                shapeType = 8;
            else if (shape.Type == ShapeType.Slicer)
                shapeType = 6;
            writer.WriteProperty("shapeType", shapeType);


            // Empty or null descriptions are omitted; ReadShape sets tag only when the alt string
            // it reads back is non-empty.
            if (!string.IsNullOrEmpty(shape.Description))
                writer.WriteProperty("alt", StyleWriter.EscapeXmlString(shape.Description));
            // WriteShapeData opens and closes its own object inside this property.
            writer.WritePropertyName("shapeData");
            WriteShapeData(anchor, writer);
            writer.EndProperty();

            writer.EndObject();
        }

        /// <summary>
        /// anchorType codes: 1 for OneCellAnchor, 0 for TwoCellAnchor, 2 for AbsoluteAnchor.
        /// ReadShapeData never reads anchorType. It infers the kind from which of startPoint and
        /// endPoint appear: both give a two-cell anchor, one gives OneCellAnchor, and none gives
        /// AbsoluteAnchor. The points written here must stay consistent with that inference.
        /// </summary>
        private static void WriteShapeData(AnchoredShape anchor, JsonStreamWriter2 writer)
        {
            writer.StartObject();

            if (anchor is OneCellAnchor)
            {
                var twoAnchor = anchor as OneCellAnchor;
                writer.WriteProperty("anchorType", 1);
                writer.WritePropertyName("startPoint");
                writer.StartObject();
                writer.WriteProperty("row", twoAnchor.Group.RowIndex);
                writer.WriteProperty("col", twoAnchor.Group.ColIndex);
                // Offsets pass through EmuToPoints and then PixelsToPoints. ReadAnchorMarker
                // applies PointsToPixels and then PointsToEmu, the reverse order, to restore the
                // stored value.
                writer.WriteProperty("rowOffset", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(twoAnchor.Group.RowOffset)));
                writer.WriteProperty("colOffset", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(twoAnchor.Group.ColOffset)));
                writer.EndObject();
                writer.EndProperty();
                // For a one-cell anchor, width and height come from Connector.Low and High. On
                // read these keys land only in the absolute-anchor sizes; the size of a one-cell
                // anchor returns through "ext" below.
                writer.WriteProperty("width", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(twoAnchor.Connector.Low)));
                writer.WriteProperty("height", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(twoAnchor.Connector.High)));

                if (twoAnchor.Connector != null)
                {
                    // ReadShapeData reads "ext" back into the OneCellAnchor's Connector and also
                    // into the AbsoluteAnchor's Group.
                    writer.WritePropertyName("ext");
                    DrawingXmlWriter.WriteExtentSize(writer, twoAnchor.Connector);
                    writer.EndProperty();
                }
            }
            else if (anchor is TwoCellAnchor)
            {
                // The start marker is taken from Geometry and the end marker from Chart.
                // ReadShapeData assigns the two markers read back to those same members.
                var oneAnchor = anchor as TwoCellAnchor;
                writer.WriteProperty("anchorType", 0);

                writer.WritePropertyName("startPoint");
                writer.StartObject();
                writer.WriteProperty("row", oneAnchor.Geometry.RowIndex);
                writer.WriteProperty("col", oneAnchor.Geometry.ColIndex);
                writer.WriteProperty("rowOffset", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(oneAnchor.Geometry.RowOffset)));
                writer.WriteProperty("colOffset", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(oneAnchor.Geometry.ColOffset)));
                writer.EndObject();
                writer.EndProperty();

                writer.WritePropertyName("endPoint");
                writer.StartObject();
                writer.WriteProperty("row", oneAnchor.Chart.RowIndex);
                writer.WriteProperty("col", oneAnchor.Chart.ColIndex);
                writer.WriteProperty("rowOffset", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(oneAnchor.Chart.RowOffset)));
                writer.WriteProperty("colOffset", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(oneAnchor.Chart.ColOffset)));
                writer.EndObject();
                writer.EndProperty();
            }
            else if (anchor is AbsoluteAnchor)
            {
                // x and y come from Definition.Low and High, and width and height from Group.Low
                // and High. ReadShapeData stores them in rowSizePos and colSizePos and assigns
                // those to Definition and Group only when no point was present.
                var absoluteAnchor = anchor as AbsoluteAnchor;
                writer.WriteProperty("anchorType", 2);
                writer.WriteProperty("x", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(absoluteAnchor.Definition.Low)));
                writer.WriteProperty("y", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(absoluteAnchor.Definition.High)));
                writer.WriteProperty("width", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(absoluteAnchor.Group.Low)));
                writer.WriteProperty("height", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(absoluteAnchor.Group.High)));
            }

            if (anchor.Connector != null)
            {
                writer.WritePropertyName("");
                DrawingXmlWriter.WriteConnectorShape(writer, anchor.Connector);
                writer.EndProperty();
            }
            if (anchor.Group != null)
            {
                writer.WritePropertyName("");
                DrawingXmlWriter.WriteGroupShape(writer, anchor.Group);
                writer.EndProperty();
            }

            // The sp, pic and clientData keys match the cases in ReadShapeData, which assigns each
            // result to every candidate anchor.
            if (anchor.Definition != null)
            {
                writer.WritePropertyName("sp");
                DrawingXmlWriter.WriteShape(writer, anchor.Definition);
                writer.EndProperty();
            }
            if (anchor.Chart != null)
            {
                writer.WritePropertyName("pic");
                DrawingXmlWriter.WritePicture(writer, anchor.Chart);
                writer.EndProperty();
            }
            if (anchor.Visibility != null)
            {
                writer.WritePropertyName("clientData");
                DrawingXmlWriter.WriteShapeProperties2(writer, anchor.Visibility);
                writer.EndProperty();
            }
            // Geometry takes precedence. Otherwise the frame is written from
            // Grouping.Reference.Geometry, which is where ReadShape moves the frame of a slicer
            // (shapeType 6) after clearing Geometry, so the slicer's frame is written back under
            // the same key.
            if (anchor.Geometry != null)
            {
                writer.WritePropertyName("graphicFrame");
                DrawingXmlWriter.WriteGraphicFrame(writer, anchor.Geometry);
                writer.EndProperty();
            }
            else if (anchor.Grouping != null && anchor.Grouping.Reference != null)
            {
                writer.WritePropertyName("graphicFrame");
                DrawingXmlWriter.WriteGraphicFrame(writer, anchor.Grouping.Reference.Geometry);
                writer.EndProperty();
            }

            writer.EndObject();
        }

        /// <summary>
        /// Both values default to 0 and are written only when nonzero, so top vertical and left
        /// horizontal alignment produce no keys. Without a Definition nothing is written. For
        /// example, a Center2 anchor with a Right2 first paragraph and Italic null writes vAlign 1
        /// and hAlign 2.
        /// </summary>
        private static void WriteAlignment(AnchoredShape anchor, JsonStreamWriter2 writer)
        {
            int hAlign = 0, vAlign = 0;
            if (anchor.Definition == null)
                return;
            if (anchor.Definition.ExtraData != null)
            {
                // When Shape.Italic has a value, hAlign is forced to 1 and the paragraph alignment
                // is not consulted.
                bool isBuiltin = anchor.Definition.ExtraData.Shape.Italic.HasValue;
                switch (anchor.Definition.ExtraData.Shape.Anchor)
                {
                    case VerticalAnchor2.Top2: vAlign = 0; break;
                    case VerticalAnchor2.Center2: vAlign = 1; break;
                    case VerticalAnchor2.Bottom2: vAlign = 2; break;
                }

                if (isBuiltin)
                {
                    hAlign = 1;
                }
                else if (anchor.Definition.ExtraData.Items.Count > 0 && anchor.Definition.ExtraData.Items[0].PrimaryLayer != null)
                {
                    switch (anchor.Definition.ExtraData.Items[0].PrimaryLayer.Kind)
                    {
                        case ParagraphAlignment2.Left2: hAlign = 0; break;
                        case ParagraphAlignment2.Center2: hAlign = 1; break;
                        case ParagraphAlignment2.Right2: hAlign = 2; break;
                    }
                }
            }

            if (hAlign != 0)
                writer.WriteProperty("hAlign", hAlign);
            if (vAlign != 0)
                writer.WriteProperty("vAlign", vAlign);
        }

        /// <summary>
        /// Expects the reader on the array's StartArray; the loop ends at that array's EndArray,
        /// which has the recorded depth, while nested arrays end deeper. Each object is parsed with
        /// ReadShape, so all its tokens are consumed even when useJSONFormat is true. In that case
        /// the results are discarded and an empty list is returned.
        /// </summary>
        internal static List<PropertyBag2> ReadShapes(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader, bool useJSONFormat)
        {
            var shapes = new List<PropertyBag2>();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    var sh = new PropertyBag2();
                    var anchor = ReadShape(reader, sh);
                    if (!useJSONFormat)
                    {
                        // The anchor is added to the sheet's drawing items, and the bag, which
                        // ReadShape already gave an "anchor" entry, also gets a "sheet" entry.
                        sheet.DrawingObjects.ShapeItems.Add(anchor);
                        sh.Properties.Add(new Tuple<string, object>("sheet", sheet));
                        shapes.Add(sh);
                    }
                }
            }
            return shapes;
        }

        /// <summary>
        /// Holds only flags; any flag not present in the JSON stays false.
        /// </summary>
        public class ShapeLockState
        {
            public bool IsLocked, CanPrint, DynamicMove, DynamicSize, AllowResize, AllowRotate, AllowMove, ShowHandle;
        }

        /// <summary>
        /// Unlike ReadShape, absent keys here default to false. Each key is read with
        /// ReadAsBoolean().Value, which throws InvalidOperationException when the JSON value is
        /// null. Unknown keys are skipped by the depth loop.
        /// </summary>
        internal static ShapeLockState ReadShapeLockState(Newtonsoft.Json.JsonTextReader reader)
        {
            var shape = new ShapeLockState();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "isLocked":
                            shape.IsLocked = reader.ReadAsBoolean().Value;
                            break;

                        case "canPrint":
                            shape.CanPrint = reader.ReadAsBoolean().Value;
                            break;

                        case "dynamicMove":
                            shape.DynamicMove = reader.ReadAsBoolean().Value;
                            break;

                        case "dynamicSize":
                            shape.DynamicSize = reader.ReadAsBoolean().Value;
                            break;

                        case "allowResize":
                            shape.AllowResize = reader.ReadAsBoolean().Value;
                            break;

                        case "allowRotate":
                            shape.AllowRotate = reader.ReadAsBoolean().Value;
                            break;

                        case "allowMove":
                            shape.AllowMove = reader.ReadAsBoolean().Value;
                            break;

                        case "showHandle":
                            shape.ShowHandle = reader.ReadAsBoolean().Value;
                            break;
                    }
                }
            }
            return shape;
        }

        /// <summary>
        /// Returns one ShapeLockState per object in the array, in document order; other tokens are
        /// ignored.
        /// </summary>
        internal static List<ShapeLockState> ReadShapeLockStates(Newtonsoft.Json.JsonTextReader reader)
        {
            var shapes = new List<ShapeLockState>();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    var data = ReadShapeLockState(reader);
                    shapes.Add(data);
                }
            }
            return shapes;
        }

        /// <summary>
        /// Collects properties into locals with the defaults set here (dynamicMove, dynamicSize,
        /// allowRotate, showHandle, isLocked and canPrint true, shapeType 5) and applies them after
        /// the loop, so key order in the JSON does not matter. Without a shapeData key, result
        /// stays a plain AnchoredShape.
        /// </summary>
        internal static AnchoredShape ReadShape(Newtonsoft.Json.JsonTextReader reader, PropertyBag2 shape)
        {
            AnchoredShape result = new AnchoredShape();
            bool bMove = true, bSize = true;
            string alt = "";
            bool allowRotate = true, showHandle = true, isLocked = true, canPrint = true;
            object allowResize = null;
            bool? allowMove = null;
            bool? isFloatingObject = null; 
            object formulaItems = null;
            int st = 5;
            string name = null;
            int depth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        // Name is used only as the fallback formula for a slicer.
                        case "name":
                            name = reader.ReadAsString();
                            break;

                        // canPrint and isLocked use .Value directly, so a JSON null throws; the
                        // keys below check for null and keep their defaults instead.
                        case "canPrint":
                            canPrint = reader.ReadAsBoolean().Value;
                            break;

                        case "isLocked":
                            isLocked = reader.ReadAsBoolean().Value;
                            break;

                        case "dynamicMove":
                            var bMove_ = reader.ReadAsBoolean();
                            if (bMove_ != null)
                                bMove = bMove_.Value;
                            break;

                        case "dynamicSize":
                            var bSize_ = reader.ReadAsBoolean();
                            if (bSize_ != null)
                                bSize = bSize_.Value;
                            break;

                        case "shapeType":
                            var st_ = reader.ReadAsInt32();
                            if (st_ != null)
                                st = st_.Value;
                            break;

                        case "shapeData":
                            result = ReadShapeData(reader);
                            break;

                        // Any token that is not a string yields null here, and tag is then left
                        // unset.
                        case "alt":
                            if (reader.Read())
                                alt = reader.Value as string;
                            break;

                        case "allowRotate":
                            var allowRotate_ = reader.ReadAsBoolean();
                            if (allowRotate_ != null)
                                allowRotate = allowRotate_.Value;
                            break;

                        case "showHandle":
                            var showHandle_ = reader.ReadAsBoolean();
                            if (showHandle_ != null)
                                showHandle = showHandle_.Value;
                            break;

                        case "formulaItems":
                            // Only an object value is captured; JsonConvert.DeserializeObject
                            // without a target type returns a JObject, which matches the JObject
                            // cast on the write side.
                            if (reader.Read())
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    formulaItems = Newtonsoft.Json.JsonConvert.DeserializeObject(SheetSerializer2.ReadJsonAsString(reader, false));
                            break;

                        // Skips the array without using it, reading until an EndArray at or above
                        // the depth of the property name.
                        case "childrenData":
                            int d = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && d >= reader.Depth)
                                    break;
                            }
                            break;

                        // Example: "3" becomes int 3, "true" or "True" becomes bool true
                        // (bool.TryParse ignores case), and "abc" or null leaves allowResize null.
                        case "allowResize":
                            var allowResize_ = reader.ReadAsString();
                            int allowResizeInt = -1;
                            if (int.TryParse(allowResize_, out allowResizeInt))
                            {
                                allowResize = allowResizeInt;
                            }
                            else
                            {
                                bool allowResizeBool = false;
                                if (bool.TryParse(allowResize_, out allowResizeBool))
                                {
                                    allowResize = allowResizeBool;
                                }
                            }
                            break;

                        case "allowMove":
                            // Nullable flags keep a JSON null or missing value as null.
                            allowMove = reader.ReadAsBoolean();
                            break;

                        case "isFloatingObject":
                            isFloatingObject = reader.ReadAsBoolean();
                            break;
                    }
                }
            }

            if (!string.IsNullOrEmpty(alt))
                result.tag = alt;
            result.extraPayload = allowResize;
            result.printable = showHandle;
            result.selectable = allowRotate;
            result.lockedOverride = allowMove;
            result.visibleOverride = isFloatingObject;
            // Ensures Visibility exists when shapeData supplied no clientData, before the
            // visibility flags are stored.
            if (result.Visibility == null) result.Visibility = new ShapeVisibility();
            result.Visibility.Visible = isLocked;
            result.Visibility.Printable = canPrint;
            result.payload = formulaItems;
            result.FlagA = bMove;
            result.FlagB = bSize;

            // For slicers the object chain is created where missing, and Geometry is moved into
            // Grouping.Reference.Geometry. The formula takes the caption under the old Geometry,
            // or else the name; for example, with no caption and name "Slicer_1", the formula is
            // "Slicer_1". The formula must be read before Geometry is cleared on the next line.
            if (st == 6)
            {
                result.Grouping = (result.Grouping ?? new ShapeGroup2());
                result.Grouping.Reference = (result.Grouping.Reference ?? new ShapeReference3());
                result.Grouping.Reference.Geometry = (result.Geometry ?? new ShapeGeometry());
                result.Grouping.Reference.Geometry.Content = (result.Grouping.Reference.Geometry.Content ?? new ChartSeriesSet());
                result.Grouping.Reference.Geometry.Content.Series = (result.Grouping.Reference.Geometry.Content.Series ?? new ChartSeriesBinding());
                result.Grouping.Reference.Geometry.Content.Series.Reference = (result.Grouping.Reference.Geometry.Content.Series.Reference ?? new ChartFormulaRef());
                result.Grouping.Reference.Geometry.Content.Series.Reference.Formula = result?.Geometry?.Transform?.Transform?.Caption ?? name;
                result.Geometry = null;
            }

            // Only a TwoCellAnchor gets AnchorType derived from bMove and bSize; other anchors
            // keep them only in FlagA and FlagB. Each path adds exactly one "anchor" entry to the
            // bag.
            if (result is TwoCellAnchor oneAnchor)
            {
                oneAnchor.AnchorType = AutoShapeGeometryMap.ToAnchorType(StyleWriter.ToPlacement(bMove, bSize));

                shape.Properties.Add(new Tuple<string, object>("anchor", oneAnchor));

                return oneAnchor;
            }

            shape.Properties.Add(new Tuple<string, object>("anchor", result));
            return result;
        }

        /// <summary>
        /// Builds every candidate anchor at once and assigns each parsed part to each candidate
        /// that can hold it, then picks one after the loop. Both points with a pic give the
        /// DefaultTwoCellAnchor, both points without a pic give the TwoCellAnchor, one point gives
        /// the OneCellAnchor, and no point gives the AbsoluteAnchor. The casts to AnchoredShape
        /// target the base member rather than any same-named member declared on the derived type.
        /// </summary>
        private static AnchoredShape ReadShapeData(Newtonsoft.Json.JsonTextReader reader)
        {
            var twoAnchor = new OneCellAnchor();
            var oneAchor = new TwoCellAnchor();
            var startAnchor = new DefaultTwoCellAnchor();
            var absoluteAnchor = new AbsoluteAnchor();
            var startPos = new AnchorMarker();
            var endPos = new AnchorMarker();
            var cTwoPos = new ShapeDefinition();
            var cOnePos = new ShapeConnector();
            var rowSizePos = new OoLongRangeB();
            var colSizePos = new OoLongRangeC();
            var cClientData = new GroupedShape();
            var twoExt = new ShapeVisibility();
            var cGraphicFrame = new OoLongRangeC();
            var cPossibleChartSpace = new ShapeChart();
            var graphicFrame = new ShapeGeometry();


            bool bStart = false, bEnd = false;

            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        // The start marker is shared by all three point-based candidates, so
                        // whichever one is returned carries it.
                        case "startPoint":
                            startPos = ReadAnchorMarker(reader);
                            oneAchor.Geometry = startPos;
                            twoAnchor.Group = startPos;
                            startAnchor.Geometry = startPos;
                            bStart = true;
                            break;

                        // endPoint sets the derived Chart member, while the check after the loop
                        // reads the AnchoredShape Chart, which only "pic" sets.
                        case "endPoint":
                            endPos = ReadAnchorMarker(reader);
                            oneAchor.Chart = endPos;
                            startAnchor.Chart = endPos;
                            bEnd = true;
                            break;

                        case "pic":
                            cPossibleChartSpace = ChartJsonReader.ReadPictureShape(reader);
                            ((AnchoredShape)oneAchor).Chart = cPossibleChartSpace;
                            ((AnchoredShape)startAnchor).Chart = cPossibleChartSpace;
                            twoAnchor.Chart = cPossibleChartSpace;
                            absoluteAnchor.Chart = cPossibleChartSpace;
                            break;

                        case "sp":
                            cTwoPos = ChartJsonReader.ReadShape2(reader);
                            oneAchor.Definition = cTwoPos;
                            twoAnchor.Definition = cTwoPos;
                            startAnchor.Definition = cTwoPos;
                            ((AnchoredShape)absoluteAnchor).Definition = cTwoPos;
                            break;

                        case "cxnSp":
                            cOnePos = ChartJsonReader.ReadConnectorShape(reader);
                            oneAchor.Connector = cOnePos;
                            startAnchor.Connector = cOnePos;
                            ((AnchoredShape)twoAnchor).Connector = cOnePos;
                            absoluteAnchor.Connector = cOnePos;
                            break;

                        case "grpSp":
                            cClientData = ChartJsonReader.ReadGroupShape(reader);
                            oneAchor.Group = cClientData;
                            startAnchor.Group = cClientData;
                            ((AnchoredShape)twoAnchor).Group = cClientData;
                            ((AnchoredShape)absoluteAnchor).Group = cClientData;
                            break;

                        // x, y, width and height are kept in local ranges and take effect only on
                        // the absolute path, whatever anchorType the JSON declared.
                        case "x":
                            var x = reader.ReadAsDouble();
                            if (x != null)
                                rowSizePos.Low = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(x.Value, -1));
                            break;

                        case "y":
                            var y = reader.ReadAsDouble();
                            if (y != null)
                                rowSizePos.High = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(y.Value, -1));
                            break;

                        case "width":
                            var width = reader.ReadAsDouble();
                            if (width != null)
                                colSizePos.Low = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(width.Value, -1));
                            break;

                        case "height":
                            var height = reader.ReadAsDouble();
                            if (height != null)
                                colSizePos.High = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(height.Value, -1));
                            break;

                        case "clientData":
                            twoExt = ChartJsonReader.ReadWorksheetLocks(reader);
                            oneAchor.Visibility = twoExt;
                            startAnchor.Visibility = twoExt;
                            twoAnchor.Visibility = twoExt;
                            absoluteAnchor.Visibility = twoExt;
                            break;

                        // On the absolute path, the Group set here is later replaced by
                        // colSizePos.
                        case "ext":
                            cGraphicFrame = ChartJsonReader.ReadExtentSize(reader);
                            twoAnchor.Connector = cGraphicFrame;
                            absoluteAnchor.Group = cGraphicFrame;
                            break;

                        case "graphicFrame":
                            graphicFrame = ChartJsonReader.ReadGraphicFrame2(reader);
                            ((AnchoredShape)oneAchor).Geometry = graphicFrame;
                            ((AnchoredShape)startAnchor).Geometry = graphicFrame;
                            twoAnchor.Geometry = graphicFrame;
                            absoluteAnchor.Geometry = graphicFrame;
                            break;
                    }
                }
            }

            // Example: startPoint, endPoint and pic present return startAnchor; startPoint and
            // endPoint alone return oneAchor; startPoint alone returns twoAnchor.
            if (bEnd && bStart)
            {
                if (startAnchor != null && ((AnchoredShape)startAnchor).Chart != null)
                    return startAnchor;
                return oneAchor;
            }
            if (bEnd || bStart)
                return twoAnchor;
            // With no points, Definition and Group are assigned from the x/y and width/height
            // ranges, replacing whatever was assigned to these members during the loop.
            absoluteAnchor.Definition = rowSizePos;
            absoluteAnchor.Group = colSizePos;
            return absoluteAnchor;
        }

        /// <summary>
        /// Keys that are absent or hold JSON null leave the marker's defaults; offsets are
        /// converted back with PointsToPixels and then PointsToEmu.
        /// </summary>
        private static AnchorMarker ReadAnchorMarker(Newtonsoft.Json.JsonTextReader reader)
        {
            var enePos = new AnchorMarker();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "row":
                            var row = reader.ReadAsInt32();
                            if (row != null)
                                enePos.RowIndex = row.Value;
                            break;

                        case "col":
                            var col = reader.ReadAsInt32();
                            if (col != null)
                                enePos.ColIndex = col.Value;
                            break;

                        case "rowOffset":
                            var rowoff = reader.ReadAsDouble();
                            if (rowoff != null)
                                enePos.RowOffset = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(rowoff.Value, -1));
                            break;

                        case "colOffset":
                            var coloff = reader.ReadAsDouble();
                            if (coloff != null)
                                enePos.ColOffset = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(coloff.Value, -1));
                            break;
                    }
                }
            }

            return enePos;
        }
    }
}
