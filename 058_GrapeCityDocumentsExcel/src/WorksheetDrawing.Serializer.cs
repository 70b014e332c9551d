/*
 * Rebuilds drawing objects (shapes, connectors, pictures, groups, graphic frames and their
 * property objects) from JSON, with each method consuming one JSON object from a shared Newtonsoft
 * JsonTextReader and returning a populated model. Every reader records the reader's depth on
 * entry, loops until the EndObject that closes its own object, and dispatches on property names.
 * Nested objects are handed to other readers that continue on the same reader, so when a nested
 * call returns, the caller resumes right after that value. Scalar keys are read by advancing one
 * token and converting reader.Value, with scaling for width and rotation. ReadDrawingObject is the
 * general entry: it gathers every known part, then builds the model type that shapeType selects,
 * recursing for group members, while narrower readers such as ReadShape2, ReadConnectorShape and
 * ReadGroupShape build one type directly.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel
{
    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Fills a ChartSeriesOptions3 from one JSON object of line settings. Fill, dash, join, end
        /// and extension keys go to their own readers on the same reader. Width, cap, compound type
        /// and alignment are scalars read here. After the object closes, a zero width overrides
        /// whatever fill was read.
        /// </summary>
        public static ChartSeriesOptions3 ReadLineStyle(Newtonsoft.Json.JsonTextReader reader)
        {
            ChartSeriesOptions3 result = new ChartSeriesOptions3();
            // Depth of the token the reader sits on at entry, either the property name or the
            // opening brace of this object. Both share the depth of the matching closing brace, so
            // comparing against it finds the end of this object and not the end of a nested one.
            int depth = reader.Depth;
            while (reader.Read())
            {
                // An EndObject at this depth or shallower closes this object, while EndObjects of
                // nested values sit deeper and are passed over. Keys not handled below are walked
                // token by token rather than skipped as a block, so their nested property names
                // also reach the switch.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // Each nested reader is called while the reader is on the property name and
                    // returns once that value's object has closed, so the loop resumes at the next
                    // key of this object.
                    switch (reader.Value as string)
                    {
                        // Four fill keys (noFill, solidFill, gradFill, pattFill) each have their
                        // own slot; the reset after the loop clears or replaces all four together.
                        case "noFill":
                            result.Title = ReadOptionalFlag(reader); break;
                        case "solidFill":
                            result.PlotArea = ReadLineColor(reader); break;
                        case "gradFill":
                            result.Legend = ReadGradientFill(reader); break;
                        case "pattFill":
                            result.Axis = ReadPatternFill(reader); break;
                        case "prstDash":
                            result.LineOptions = ReadDashSetting(reader); break;
                        case "custDash":
                            result.FillOptions = ReadDashStops(reader); break;
                        case "round":
                            result.MarkerOptions = ReadFillSpecification(reader); break;
                        case "bevel":
                            result.DataOptions = ReadShapeEffect(reader); break;
                        case "miter":
                            result.BorderOptions = ReadLineLimit(reader); break;
                        // headEnd and tailEnd use the same ReadLineEnd reader and differ only in
                        // the slot they fill.
                        case "headEnd":
                            result.ValueTrackerA = ReadLineEnd(reader); break;
                        case "tailEnd":
                            result.ValueTrackerB = ReadLineEnd(reader); break;
                        case "extLst":
                            result.DataLabels = ReadExtensionList(reader); break;
                        // Scalar keys advance one token onto the value before reading
                        // reader.Value; without that Read, the value would be the property name
                        // itself.
                        case "w":
                            reader.Read();
                            // Width is multiplied by 9525 and truncated by the cast to long. For
                            // example, 2 gives 19050, 1.5 gives 14287.5 and stores 14287, and any
                            // value below 1/9525 ends up 0, which triggers the reset after the
                            // loop.
                            result.SeriesIndex = (long)(Convert.ToDouble(reader.Value) * 9525d); break;
                        case "cap":
                            reader.Read();
                            var val = reader.Value;
                            // A cap value that Convert.ToInt32 cannot turn into a number is logged
                            // and skipped, leaving Kind at its default so the rest of the object
                            // is still read. Other exception types, such as OverflowException, are
                            // not caught.
                            try
                            {
                                result.Kind = (LineCapStyle2)Convert.ToInt32(val);
                            }
                            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException)
                            {
                                logger.LogWarning(ex, $"Can't format to number of property cap[{val}].");
                            }
                            break;
                        // Unlike cap, cmpd and algn have no catch, so a value that Convert.ToInt32
                        // rejects throws out of the method. An integer outside the enum's named
                        // values is still cast and stored.
                        case "cmpd":
                            reader.Read();
                            result.Mode = (LineCompoundType)Convert.ToInt32(reader.Value); break;
                        case "algn":
                            reader.Read();
                            result.AxisKind = (PenAlignment)Convert.ToInt32(reader.Value); break;
                    }
                }
            }
            // SeriesIndex holds the scaled width, so this runs when the width was absent, zero or
            // truncated to zero. The line then gets a fresh ChartPlotArea in the slot that noFill
            // fills and loses any solid, gradient or pattern fill read above, whatever order the
            // keys came in.
            if (result.SeriesIndex == 0)
            {
                result.Title = new ChartPlotArea();
                result.PlotArea = null;
                result.Legend = null;
                result.Axis = null;
            }
            return result;
        }

        /// <summary>
        /// Reads a shape property object into ChartOptions3: transform, geometry, one fill choice,
        /// line, effects, 3D settings and bwMode. It returns null instead when the value itself is
        /// JSON null.
        /// </summary>
        public static ChartOptions3 ReadShapeProperties2(Newtonsoft.Json.JsonTextReader reader)
        {
            ChartOptions3 result = new ChartOptions3();
            int depth = reader.Depth;
            while (reader.Read())
            {
                // When called on the property name, the next token is the value, so a Null at the
                // entry depth means the whole value is null. A null inside the object, such as a
                // nested key's value, sits deeper and does not end the read.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null && depth == reader.Depth) //如果经过多个PropertyName依然来到Null则表明真的是Null
                    return null;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "xfrm":
                            result.Title = ReadTransform2D(reader); break;
                        case "custGeom":
                            result.ChartModel = ReadCustomGeometry(reader); break;
                        case "prstGeom":
                            result.PlotOptions = ReadPresetGeometry(reader); break;
                        case "noFill":
                            result.LegendOptions = ReadOptionalFlag(reader); break;
                        case "solidFill":
                            result.LineFormat = ReadLineColor(reader); break;
                        case "gradFill":
                            result.ShadowFormat = ReadGradientFill(reader); break;
                        case "blipFill":
                            result.Format = ReadBlipFill(reader); break;
                        case "pattFill":
                            result.GlowFormat = ReadPatternFill(reader); break;
                        case "grpFill":
                            result.ReflectionFormat = ReadColorChoice3(reader); break;
                        case "ln":
                            // The outline reuses ReadLineStyle, so the zero-width reset there also
                            // applies to shape outlines.
                            result.SoftEdgeFormat = ReadLineStyle(reader); break;
                        case "effectLst":
                            result.SeriesOptions = ReadEffectList(reader); break;
                        case "effectDag":
                            result.StyleOptions = ReadEffectNode(reader); break;
                        case "scene3d":
                            result.ShapeObject = ReadScene3D(reader); break;
                        case "sp3d":
                            result.LayoutOptions = ReadShape3D(reader); break;
                        case "extLst":
                            result.AnchorOptions = ReadExtensionList(reader); break;
                        case "bwMode":
                            reader.Read();
                            // bwMode arrives as a number and is cast to ColorMode with no range
                            // check.
                            result.ColorMode = (ColorMode)Convert.ToInt32(reader.Value); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads group shape properties into ShapeData2, much as ReadShapeProperties2 reads a
        /// single shape's. It uses the group transform reader, has no geometry, line or sp3d keys
        /// and no null-value check, and adds a bwModeSpecified boolean stored in Visible.
        /// </summary>
        public static ShapeData2 ReadGroupShapeProperties(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeData2 result = new ShapeData2();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "xfrm":
                            result.RootNode = ReadGroupTransform2D(reader); break;
                        case "noFill":
                            result.Geometry = ReadOptionalFlag(reader); break;
                        case "solidFill":
                            result.Frame = ReadLineColor(reader); break;
                        case "gradFill":
                            result.LockFlags = ReadGradientFill(reader); break;
                        case "blipFill":
                            result.Effects = ReadBlipFill(reader); break;
                        case "pattFill":
                            result.Outline = ReadPatternFill(reader); break;
                        case "grpFill":
                            result.Shadow = ReadColorChoice3(reader); break;
                        case "effectLst":
                            result.TextBody = ReadEffectList(reader); break;
                        case "effectDag":
                            result.TextStyle = ReadEffectNode(reader); break;
                        case "scene3d":
                            result.Color = ReadScene3D(reader); break;
                        case "extLst":
                            result.Extent = ReadExtensionList(reader); break;
                        case "bwMode":
                            reader.Read();
                            result.Cache = (ColorMode)Convert.ToInt32(reader.Value); break;
                        case "bwModeSpecified":
                            reader.Read();
                            // Convert.ToBoolean returns false for a JSON null and true for any
                            // non-zero number, and it parses "true" or "false" strings regardless
                            // of case; any other string throws.
                            result.Visible = Convert.ToBoolean(reader.Value); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a reference object made of an index and a color, the color going through
        /// ReadLineColor. ReadShapeStyle uses it for lnRef, fillRef and effectRef.
        /// </summary>
        public static ShapeOffset2 ReadStyleColorReference(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeOffset2 result = new ShapeOffset2();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "idx":
                            reader.Read();
                            // Convert.ToUInt32 throws OverflowException for a negative number, so
                            // idx must be zero or more.
                            result.Size = Convert.ToUInt32(reader.Value); break;
                        case "ColorProp":
                            result.Bounds = ReadLineColor(reader); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a font reference into ShapeTextStyle: run properties under TextCharacterProperties
        /// and an idx that is cast to GridlineType.
        /// </summary>
        public static ShapeTextStyle ReadFontReference(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeTextStyle result = new ShapeTextStyle();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "TextCharacterProperties":
                            result.TextContent = ReadRunProperties(reader);
                            // The SoftEdge of the run's LineFormat is copied into Effect right
                            // after the run is read. Effect stays unset when the key is absent,
                            // when the run reader returns null, or when the run has no LineFormat.
                            if (result.TextContent != null && result.TextContent.LineFormat != null)
                            {
                                result.Effect = result.TextContent.LineFormat.SoftEdge;
                            }
                            break;
                        case "idx":
                            reader.Read();
                            result.BodyProperties = (GridlineType)Convert.ToInt32(reader.Value); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a style made of three references and a font reference, each a nested object. Keys
        /// may come in any order, and missing ones leave the defaults of a new ShapeLayout.
        /// </summary>
        public static ShapeLayout ReadShapeStyle(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeLayout result = new ShapeLayout();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        // The three reference keys share one reader and differ only in their
                        // destination slot.
                        case "lnRef":
                            result.Origin = ReadStyleColorReference(reader); break;
                        case "fillRef":
                            result.ExtentBox = ReadStyleColorReference(reader); break;
                        case "effectRef":
                            result.Margin = ReadStyleColorReference(reader); break;
                        case "fontRef":
                            result.Metrics = ReadFontReference(reader); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads an offset object, an extent object, a rotation and two flip flags into
        /// ChartOptions4.
        /// </summary>
        public static ChartOptions4 ReadTransform2D2(Newtonsoft.Json.JsonTextReader reader)
        {
            ChartOptions4 result = new ChartOptions4();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "off":
                            result.DataPoints = ReadPointOffset(reader); break;
                        case "ext":
                            result.DataValues = ReadExtentSize(reader); break;
                        case "rot":
                            reader.Read();
                            // Convert.ToInt32 rounds a fractional value before the multiplication
                            // by 60000. For example, 90 becomes 5400000, and 1.5 rounds to 2 and
                            // becomes 120000.
                            result.Index = Convert.ToInt32(reader.Value) * 60000; break;
                        case "flipH":
                            reader.Read();
                            result.Enabled = Convert.ToBoolean(reader.Value); break;
                        case "flipV":
                            reader.Read();
                            result.Hidden = Convert.ToBoolean(reader.Value); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads into TextOptions: two hyperlink objects (click and hover), an extension list, a
        /// numeric id, a name, a description and a hidden flag.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.TextOptions ReadNonVisualDrawingProps(Newtonsoft.Json.JsonTextReader reader)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.TextOptions result = new GrapeCity.Documents.Excel.Drawing.OOModels.TextOptions();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "hlinkClick":
                            // Click and hover go through the same ReadHyperlink and differ only in
                            // their slot.
                            result.FirstRun = ReadHyperlink(reader); break;
                        case "hlinkHover":
                            result.SecondRun = ReadHyperlink(reader); break;
                        case "extLst":
                            result.StyleRef = ReadExtensionList(reader); break;
                        case "id":
                            reader.Read();
                            result.Size = Convert.ToUInt32(reader.Value); break;
                        case "name":
                            // ReadAsString advances onto the value and returns it in one call, so
                            // string keys need no separate Read; a JSON null yields null.
                            result.Label = reader.ReadAsString(); break;
                        case "descr":
                            result.Placeholder = reader.ReadAsString(); break;
                        case "hidden":
                            reader.Read();
                            result.ShowLabel = Convert.ToBoolean(reader.Value); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a lock object through ReadGraphicFrameLocks2 and an extension list into
        /// ChartSeriesOptions4.
        /// </summary>
        public static ChartSeriesOptions4 ReadNonVisualGraphicFrameProps(Newtonsoft.Json.JsonTextReader reader)
        {
            ChartSeriesOptions4 result = new ChartSeriesOptions4();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "graphicFrameLocks":
                            result.Series = ReadGraphicFrameLocks2(reader); break;
                        case "extLst":
                            result.StyleRef = ReadExtensionList(reader); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads six boolean lock flags and an extension list into FlagOptions. Each missing flag
        /// keeps the default of a new FlagOptions.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.FlagOptions ReadGraphicFrameLocks2(Newtonsoft.Json.JsonTextReader reader)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.FlagOptions result = new GrapeCity.Documents.Excel.Drawing.OOModels.FlagOptions();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "extLst":
                            result.StyleRef = ReadExtensionList(reader); break;
                        case "noGrp":
                            reader.Read();
                            result.ShowValue = Convert.ToBoolean(reader.Value); break;
                        case "noDrilldown":
                            reader.Read();
                            result.ShowCategory = Convert.ToBoolean(reader.Value); break;
                        case "noSelect":
                            reader.Read();
                            result.ShowSeries = Convert.ToBoolean(reader.Value); break;
                        case "noChangeAspect":
                            reader.Read();
                            result.ShowLegend = Convert.ToBoolean(reader.Value); break;
                        case "noMove":
                            reader.Read();
                            result.ShowBubble = Convert.ToBoolean(reader.Value); break;
                        case "noResize":
                            reader.Read();
                            result.ShowPercent = Convert.ToBoolean(reader.Value); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads two flags into ShapeVisibility: fLocksWithSheet into Visible and fPrintsWithSheet
        /// into Printable.
        /// </summary>
        public static ShapeVisibility ReadWorksheetLocks(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeVisibility result = new ShapeVisibility();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "fLocksWithSheet":
                            reader.Read();
                            result.Visible = Convert.ToBoolean(reader.Value); break;
                        case "fPrintsWithSheet":
                            reader.Read();
                            result.Printable = Convert.ToBoolean(reader.Value); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the cNvPr object through the shared ReadNonVisualProps and the shape-specific
        /// cNvSpPr object into ShapeTextBox.
        /// </summary>
        public static ShapeTextBox ReadNonVisualShapeProps2(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeTextBox result = new ShapeTextBox();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "cNvPr":
                            result.TextBox = ReadNonVisualProps(reader); break;
                        case "cNvSpPr":
                            result.TextBoxBody = ReadNonVisualShapeProps(reader); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a ShapeDefinition directly from a shape object, covering the keys that
        /// ReadDrawingObject uses for shapes plus control. Booleans absent from the JSON keep the
        /// type's defaults rather than becoming true, and Layout is set only when style is present.
        /// </summary>
        public static ShapeDefinition ReadShape2(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeDefinition result = new ShapeDefinition();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        // Non-visual part, shape properties, style and text body are each nested
                        // objects with their own reader; spPr may return null when its value is
                        // JSON null.
                        case "nvSpPr":
                            result.TextBoxInfo = ReadNonVisualShapeProps2(reader); break;
                        case "spPr":
                            result.LayoutInfo = ReadShapeProperties2(reader); break;
                        case "style":
                            result.Layout = ReadShapeStyle(reader); break;
                        case "txBody":
                            result.ExtraData = ReadTextBody(reader, false); break;
                        case "macro":
                            result.Name = reader.ReadAsString(); break;
                        case "textlink":
                            result.AltText = reader.ReadAsString(); break;
                        case "fLocksText":
                            reader.Read();
                            result.Printable = Convert.ToBoolean(reader.Value); break;
                        case "fPublished":
                            reader.Read();
                            result.AutoFit = Convert.ToBoolean(reader.Value); break;
                        case "control":
                            reader.Read();
                            // The reader is moved onto the control value first, so ReadFormControl
                            // starts on the value's opening token rather than on the property
                            // name.
                            result.Alignment = FormControlJsonReader.ReadFormControl(reader); break;
                        case "shapeType":
                            reader.Read();
                            // Only an Integer token sets Kind; a string, float or null shapeType
                            // is read past, and Kind keeps its default.
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Integer)
                            {
                                result.Kind = Convert.ToInt32(reader.Value);
                            }
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the cNvPr object and the connector-specific cNvCxnSpPr object into ShapeLine.
        /// </summary>
        public static ShapeLine ReadNonVisualConnectorProps(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeLine result = new ShapeLine();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "cNvPr":
                            result.Line = ReadNonVisualProps(reader); break;
                        case "cNvCxnSpPr":
                            result.LineBody = ReadConnectorProps(reader); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a ShapeConnector directly, filling the same slots as ReadDrawingObject's
        /// shapeType 4 branch. Here fPublished absent from the JSON leaves IsLocked at the type
        /// default instead of true.
        /// </summary>
        public static ShapeConnector ReadConnectorShape(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeConnector result = new ShapeConnector();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "nvCxnSpPr":
                            result.Line = ReadNonVisualConnectorProps(reader); break;
                        case "spPr":
                            result.LayoutInfo = ReadShapeProperties2(reader); break;
                        case "style":
                            result.Layout = ReadShapeStyle(reader); break;
                        case "macro":
                            result.Name = reader.ReadAsString(); break;
                        case "fPublished":
                            reader.Read();
                            result.IsLocked = Convert.ToBoolean(reader.Value); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the cNvPr object and the picture-specific cNvPicPr object into ShapeEffect.
        /// </summary>
        public static ShapeEffect ReadNonVisualPictureProps(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeEffect result = new ShapeEffect();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "cNvPr":
                            result.EffectBase = ReadNonVisualProps(reader); break;
                        case "cNvPicPr":
                            result.EffectBody = ReadPictureProps(reader); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a name string, the Choice content and the Fallback shape into ShapeGroup2.
        /// </summary>
        public static ShapeGroup2 ReadAlternateContent(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeGroup2 result = new ShapeGroup2();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        // This key's value is taken as a string through ReadAsString, not as an
                        // object.
                        case "AlternateContent":
                            result.Name = reader.ReadAsString(); break;
                        case "Choice":
                            result.Reference = ReadChoiceContent(reader); break;
                        case "Fallback":
                            result.Container = ReadFallbackShape(reader); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads slicer info into ShapeGroupInfo: two strings plus the same three alternate content
        /// keys that ReadAlternateContent handles.
        /// </summary>
        public static ShapeGroupInfo ReadSlicerInfo(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeGroupInfo result = new ShapeGroupInfo();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "Name":
                            result.Reference = reader.ReadAsString(); break;
                        case "SlicerName":
                            result.Container = reader.ReadAsString(); break;
                        // The cast to ShapeGroup2 gives these keys the members that
                        // ReadAlternateContent fills. Their types differ from the Reference and
                        // Container set from Name and SlicerName just above, which take strings.
                        case "AlternateContent":
                            ((ShapeGroup2)result).Name = reader.ReadAsString(); break;
                        case "Choice":
                            ((ShapeGroup2)result).Reference = ReadChoiceContent(reader); break;
                        case "Fallback":
                            ((ShapeGroup2)result).Container = ReadFallbackShape(reader); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a wrapper whose only used key is Shape, read through ReadShape2. Every other token
        /// is walked past, and if Shape appears more than once, the last one wins.
        /// </summary>
        public static ShapeWrapper ReadFallbackShape(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeWrapper result = new ShapeWrapper();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "Shape")
                {
                    result.Shape = ReadShape2(reader);
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a graphic frame through ReadGraphicFrame2 and the Requires string into
        /// ShapeReference3.
        /// </summary>
        public static ShapeReference3 ReadChoiceContent(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeReference3 result = new ShapeReference3();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "GraphicalObjectFrame":
                            result.Geometry = ReadGraphicFrame2(reader); break;
                        case "Requires":
                            result.Identifier = reader.ReadAsString(); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a ShapeChart for a picture directly. ReadDrawingObject's shapeType 1 branch fills
        /// only Effect, Effects and LayoutInfo of the same type, while this reader also takes
        /// style, macro and fPublished.
        /// </summary>
        public static ShapeChart ReadPictureShape(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeChart result = new ShapeChart();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "nvPicPr":
                            result.Effect = ReadNonVisualPictureProps(reader); break;
                        case "blipFill":
                            result.Effects = ReadBlipFill(reader); break;
                        case "spPr":
                            result.LayoutInfo = ReadShapeProperties2(reader); break;
                        case "style":
                            result.Layout = ReadShapeStyle(reader); break;
                        case "macro":
                            result.Title = reader.ReadAsString(); break;
                        case "fPublished":
                            reader.Read();
                            result.Enabled = Convert.ToBoolean(reader.Value); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the cNvPr object and the cNvGraphicFramePr object into ShapeTransform.
        /// </summary>
        public static ShapeTransform ReadNonVisualGraphicFrame(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeTransform result = new ShapeTransform();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "cNvPr":
                            result.Transform = ReadNonVisualProps(reader); break;
                        case "cNvGraphicFramePr":
                            result.TransformData = ReadGraphicFrameProps(reader); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a ShapeGeometry from a graphic frame object. Its xfrm goes through
        /// ReadTransform2D, not ReadTransform2D2, and its graphic through ReadGraphicDataContainer.
        /// These are the three parts ReadDrawingObject's shapeType 8 branch keeps, and this reader
        /// also reads macro and fPublished.
        /// </summary>
        public static ShapeGeometry ReadGraphicFrame2(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeGeometry result = new ShapeGeometry();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "nvGraphicFramePr":
                            result.Transform = ReadNonVisualGraphicFrame(reader); break;
                        case "xfrm":
                            result.DataSource = ReadTransform2D(reader); break;
                        case "graphic":
                            result.Content = ReadGraphicDataContainer(reader); break;
                        case "macro":
                            result.Name = reader.ReadAsString(); break;
                        case "fPublished":
                            reader.Read();
                            result.Flagged = Convert.ToBoolean(reader.Value); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the cNvPr object and the group-specific cNvGrpSpPr object into ShapeMargin.
        /// </summary>
        public static ShapeMargin ReadNonVisualGroupShape(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeMargin result = new ShapeMargin();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "cNvPr":
                            result.Margin = ReadNonVisualProps(reader); break;
                        case "cNvGrpSpPr":
                            result.MarginData = ReadGroupProps(reader); break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads one drawing object of any kind. Because shapeType may come after the parts it
        /// governs, every recognized part is read into its own local first, and the returned type
        /// is chosen only after the closing brace. Parts the chosen type does not use are read and
        /// then dropped.
        /// </summary>
        public static ShapeBase3 ReadDrawingObject(Newtonsoft.Json.JsonTextReader reader)
        {
            // Default when shapeType is missing or null. 5 is not one of the specially handled
            // values, so such an object comes back as a ShapeDefinition with Kind 5.
            int shapeType = 5;
            int depth = reader.Depth;
            // The ShapeDefinition is created up front so its non-visual part and text body can be
            // stored straight into it; it is discarded if another type is chosen.
            ShapeDefinition textShape = new ShapeDefinition();
            ChartOptions3 shapeProperties = new ChartOptions3();
            ShapeLayout style = new ShapeLayout();
            string textlink = string.Empty;
            string macro = string.Empty;
            // Missing fLocksText and fPublished count as true here, unlike in ReadShape2 and
            // ReadConnectorShape, which leave them at the type defaults.
            bool fLocksText = true;
            bool fPublished = true;
            // Records whether style appeared, so Layout is assigned only when the JSON had a style
            // and the target's own default is kept otherwise.
            bool isStyled = false;
            ShapeLine connectorProps = new ShapeLine();
            ShapeMargin groupProps = new ShapeMargin();
            ShapeData2 groupShapeProperties = new ShapeData2();
            ShapeEffect pictureProps = new ShapeEffect();
            ChartDataPoint blipFill = new ChartDataPoint();
            ShapeTransform graphicFrameProps = new ShapeTransform();
            LineEndSettings transform = new LineEndSettings();
            ChartSeriesSet graphicData = new ChartSeriesSet();

            // Collects group members from the sp array; it is used only when shapeType is 3.
            List<ShapeBase3> children = new List<ShapeBase3>();

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "shapeType":
                            // ReadAsInt32 advances onto the value. A JSON null returns no value
                            // and keeps the default, and a non-numeric string throws.
                            int? value = reader.ReadAsInt32();
                            if (value.HasValue)
                            {
                                shapeType = value.Value;
                            }
                            break;
                        case "nvPicPr":
                            pictureProps = ReadNonVisualPictureProps(reader); break;
                        case "blipFill":
                            blipFill = ReadBlipFill(reader); break;
                        case "nvSpPr":
                            textShape.TextBoxInfo = ReadNonVisualShapeProps2(reader); break;
                        case "spPr":
                            // A JSON null spPr sets shapeProperties to null, and that null is then
                            // passed on to whichever result is built.
                            shapeProperties = ReadShapeProperties2(reader); break;
                        case "style":
                            style = ReadShapeStyle(reader); isStyled = true; break;
                        case "txBody":
                            textShape.ExtraData = ReadTextBody(reader, false); break;
                        case "macro":
                            macro = reader.ReadAsString(); break;
                        case "textlink":
                            textlink = reader.ReadAsString(); break;
                        case "fLocksText":
                            reader.Read();
                            fLocksText = Convert.ToBoolean(reader.Value); break;
                        case "fPublished":
                            reader.Read();
                            fPublished = Convert.ToBoolean(reader.Value); break;
                        case "nvCxnSpPr":
                            connectorProps = ReadNonVisualConnectorProps(reader);
                            break;
                        case "nvGrpSpPr":
                            groupProps = ReadNonVisualGroupShape(reader);
                            break;
                        case "grpSpPr":
                            groupShapeProperties = ReadGroupShapeProperties(reader);
                            break;
                        case "sp":
                            // The sp value is expected to be an array. This Read moves onto its
                            // opening bracket, and arrayDepth is that bracket's depth, which the
                            // closing bracket shares.
                            reader.Read();
                            int arrayDepth = reader.Depth;
                            while (reader.Read())
                            {
                                // Each StartObject that reaches this check is an array element.
                                // The recursive call consumes the whole element, including its
                                // nested objects, so deeper StartObjects never get here. An empty
                                // array leaves children empty.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= reader.Depth) break;
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    // Recursion lets groups nest to any depth, and each member is
                                    // resolved by its own shapeType.
                                    children.Add(ReadDrawingObject(reader));
                                }
                            }
                            break;
                        case "nvGraphicFramePr":
                            graphicFrameProps = ReadNonVisualGraphicFrame(reader);
                            break;
                        case "xfrm":
                            transform = ReadTransform2D(reader);
                            break;
                        case "graphic":
                            graphicData = ReadGraphicDataContainer(reader);
                            break;
                    }
                }
            }

            // Worked case: {"shapeType":4,"spPr":{...},"macro":"m"} takes the connector branch and
            // gets LayoutInfo from spPr, Name "m", IsLocked true by default and the default Line.
            // The values 1, 3, 4 and 8 each return a different type, and every other value falls
            // through to the ShapeDefinition at the end.
            if (shapeType == 1)
            {
                // Picture: only the picture's non-visual part, blip fill and shape properties are
                // kept; style, macro and fPublished are dropped.
                return new ShapeChart() { Effect = pictureProps, Effects = blipFill, LayoutInfo = shapeProperties };
            }
            else if (shapeType == 3)
            {
                // Group: Children is always set, to an empty list when there was no sp key.
                return new GroupedShape() { Margin = groupProps, ShapeData = groupShapeProperties, Children = children };
            }
            else if (shapeType == 4)
            {
                ShapeConnector connector = new ShapeConnector();
                connector.LayoutInfo = shapeProperties;
                if (isStyled) connector.Layout = style;
                connector.Line = connectorProps;
                connector.Name = macro;
                connector.IsLocked = fPublished;
                return connector;
            }
            else if (shapeType == 8)
            {
                // Graphic frame: only the transform, the non-visual frame part and the graphic
                // content are kept.
                return new ShapeGeometry() { DataSource = transform, Transform = graphicFrameProps, Content = graphicData };
            }
            // Text shape: scalars gathered in locals are copied in here, so their order in the
            // JSON does not matter.
            if (isStyled) textShape.Layout = style;
            textShape.LayoutInfo = shapeProperties;
            textShape.AltText = textlink;
            textShape.Name = macro;
            textShape.Printable = fLocksText;
            textShape.AutoFit = fPublished;
            // Kind keeps the raw shapeType, which lets later code tell the default 5 from other
            // values that also land here.
            textShape.Kind = shapeType;
            return textShape;
        }

        /// <summary>
        /// Builds a GroupedShape directly. Unlike the group branch of ReadDrawingObject, Children
        /// is assigned only when sp is present. Each element still goes through ReadDrawingObject,
        /// so members of any kind, including nested groups, are resolved by their own shapeType.
        /// </summary>
        public static GroupedShape ReadGroupShape(Newtonsoft.Json.JsonTextReader reader)
        {
            GroupedShape result = new GroupedShape();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "nvGrpSpPr":
                            result.Margin = ReadNonVisualGroupShape(reader); break;
                        case "grpSpPr":
                            result.ShapeData = ReadGroupShapeProperties(reader); break;
                        case "sp":
                            // A new list is made for each sp key, so a repeated sp replaces the
                            // earlier members rather than adding to them.
                            List<ShapeBase3> children = new List<ShapeBase3>();
                            reader.Read();
                            int arrayDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= reader.Depth) break;
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    children.Add(ReadDrawingObject(reader));
                                }
                            }
                            result.Children = children;
                            break;
                    }
                }
            }
            return result;
        }
    }
}
