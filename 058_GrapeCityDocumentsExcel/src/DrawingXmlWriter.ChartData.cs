/*
 * Turns drawing and chart model objects into JSON through JsonStreamWriter2, with one static
 * writer per model type that emits a single value, usually an object. Composite writers open a
 * property with WritePropertyName, call the writer for the child model, then close it with
 * EndProperty, so each nested writer is expected to emit one value between those calls. Chart
 * series data flows from WriteChartDataSource through the number and string reference writers into
 * the data-set writers and on into extension lists, where WriteDataObjectExtension can reach back
 * into shape properties. An omitPoints flag passed down from the reference writers decides whether
 * cached points are emitted. The shown writers keep no state of their own and write only to the
 * writer argument.
 */
using System;
using AxisTitle = GrapeCity.Documents.Excel.Drawing.OOModels.AxisTitle; // two imported namespaces hold this name: the one this file means
using System.Linq;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using ChartSeries = GrapeCity.Documents.Excel.Drawing.OOModels.ChartSeries; // ambiguity

namespace GrapeCity.Documents.Excel
{
    internal partial class DrawingXmlWriter
    {
        /// <summary>
        /// Writes each color-transform list of the model as a named JSON array in a fixed order,
        /// from tint through invGamma, then the optional val. A null model still yields an empty
        /// object {}, and a list that is null or empty is skipped entirely, so an absent list and
        /// an empty one produce the same output.
        /// </summary>
        public static void WriteColorTransforms(JsonStreamWriter2 writer, DrawingModelCollections model)
        {
            writer.StartObject();
            if (model != null)
            {
                // tint, shade and alpha all hold OoSettingGroupC items and share
                // WriteFractionValue, so a change to that helper affects all three arrays.
                if (model.ShapeEntries != null && model.ShapeEntries.Count > 0)
                {
                    writer.WritePropertyName("tint");
                    // Each array is framed by StartArray/EndArray inside a
                    // WritePropertyName/EndProperty pair; the same framing repeats for every list
                    // below, so keep the four calls paired when adding a list.
                    writer.StartArray();
                    foreach (OoSettingGroupC item in model.ShapeEntries)
                    {
                        WriteFractionValue(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                if (model.GroupEntries != null && model.GroupEntries.Count > 0)
                {
                    writer.WritePropertyName("shade");
                    writer.StartArray();
                    foreach (OoSettingGroupC item in model.GroupEntries)
                    {
                        WriteFractionValue(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                // comp, inv, gray, gamma and invGamma each use a dedicated item writer; every list
                // entry becomes one array element, so a list of three entries yields a
                // three-element array.
                if (model.ChartEntries != null && model.ChartEntries.Count > 0)
                {
                    writer.WritePropertyName("comp");
                    writer.StartArray();
                    foreach (OoEmptyModelA item in model.ChartEntries)
                    {
                        WriteComplement(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                if (model.TextEntries != null && model.TextEntries.Count > 0)
                {
                    writer.WritePropertyName("inv");
                    writer.StartArray();
                    foreach (OoEmptyModelB item in model.TextEntries)
                    {
                        WriteInverse(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                if (model.FillEntries != null && model.FillEntries.Count > 0)
                {
                    writer.WritePropertyName("gray");
                    writer.StartArray();
                    foreach (OoEmptyModelC item in model.FillEntries)
                    {
                        WriteGray(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                if (model.FrameEntries != null && model.FrameEntries.Count > 0)
                {
                    writer.WritePropertyName("alpha");
                    writer.StartArray();
                    foreach (OoSettingGroupC item in model.FrameEntries)
                    {
                        WriteFractionValue(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                // alphaMod and hueMod both take OoSettingGroupA items through WriteModulatedValue,
                // while alphaOff uses the offset writer and hue and hueOff use the two
                // integer-setting writers.
                if (model.PathEntries != null && model.PathEntries.Count > 0)
                {
                    writer.WritePropertyName("alphaMod");
                    writer.StartArray();
                    foreach (OoSettingGroupA item in model.PathEntries)
                    {
                        WriteModulatedValue(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                if (model.GuideEntries != null && model.GuideEntries.Count > 0)
                {
                    writer.WritePropertyName("alphaOff");
                    writer.StartArray();
                    foreach (OoSettingGroupB item in model.GuideEntries)
                    {
                        WriteOffsetValue(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                if (model.LayerEntries != null && model.LayerEntries.Count > 0)
                {
                    writer.WritePropertyName("hue");
                    writer.StartArray();
                    foreach (OoIntSettingB item in model.LayerEntries)
                    {
                        WriteHue(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                if (model.AltPathEntries != null && model.AltPathEntries.Count > 0)
                {
                    writer.WritePropertyName("hueMod");
                    writer.StartArray();
                    foreach (OoSettingGroupA item in model.AltPathEntries)
                    {
                        WriteModulatedValue(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                if (model.HyperlinkEntries != null && model.HyperlinkEntries.Count > 0)
                {
                    writer.WritePropertyName("hueOff");
                    writer.StartArray();
                    foreach (OoIntSettingA item in model.HyperlinkEntries)
                    {
                        WriteHueOffset(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                // From sat onward each item is reduced to its integer Value and the whole list
                // goes out in one WriteArray call instead of a per-item writer; items with Values
                // 50000 and 75000 become the array [50000, 75000].
                if (model.LineSegments != null && model.LineSegments.Count > 0)
                {
                    writer.WritePropertyName("sat");
                    // ToArray runs the projection once and hands WriteArray a fixed int[] in list
                    // order.
                    int[] values = (from x in model.LineSegments select x.Value).ToArray();
                    writer.WriteArray(values);
                    writer.EndProperty();
                }
                if (model.ArcSegments != null && model.ArcSegments.Count > 0)
                {
                    writer.WritePropertyName("satMod");
                    int[] values = (from x in model.ArcSegments select x.Value).ToArray();
                    writer.WriteArray(values);
                    writer.EndProperty();
                }
                if (model.CurveSegments != null && model.CurveSegments.Count > 0)
                {
                    writer.WritePropertyName("satOff");
                    int[] values = (from x in model.CurveSegments select x.Value).ToArray();
                    writer.WriteArray(values);
                    writer.EndProperty();
                }
                if (model.CubicSegments != null && model.CubicSegments.Count > 0)
                {
                    writer.WritePropertyName("lum");
                    int[] values = (from x in model.CubicSegments select x.Value).ToArray();
                    writer.WriteArray(values);
                    writer.EndProperty();
                }
                if (model.QuadSegments != null && model.QuadSegments.Count > 0)
                {
                    writer.WritePropertyName("lumMod");
                    int[] values = (from x in model.QuadSegments select x.Value).ToArray();
                    writer.WriteArray(values);
                    writer.EndProperty();
                }
                if (model.CloseSegments != null && model.CloseSegments.Count > 0)
                {
                    writer.WritePropertyName("lumOff");
                    int[] values = (from x in model.CloseSegments select x.Value).ToArray();
                    writer.WriteArray(values);
                    writer.EndProperty();
                }
                if (model.MoveSegments != null && model.MoveSegments.Count > 0)
                {
                    writer.WritePropertyName("red");
                    int[] values = (from x in model.MoveSegments select x.Value).ToArray();
                    writer.WriteArray(values);
                    writer.EndProperty();
                }
                if (model.StartSegments != null && model.StartSegments.Count > 0)
                {
                    writer.WritePropertyName("redMod");
                    int[] values = (from x in model.StartSegments select x.Value).ToArray();
                    writer.WriteArray(values);
                    writer.EndProperty();
                }
                if (model.EndSegments != null && model.EndSegments.Count > 0)
                {
                    writer.WritePropertyName("redOff");
                    int[] values = (from x in model.EndSegments select x.Value).ToArray();
                    writer.WriteArray(values);
                    writer.EndProperty();
                }
                if (model.LeftSegments != null && model.LeftSegments.Count > 0)
                {
                    writer.WritePropertyName("green");
                    int[] values = (from x in model.LeftSegments select x.Value).ToArray();
                    writer.WriteArray(values);
                    writer.EndProperty();
                }
                if (model.RightSegments != null && model.RightSegments.Count > 0)
                {
                    writer.WritePropertyName("greenMod");
                    int[] values = (from x in model.RightSegments select x.Value).ToArray();
                    writer.WriteArray(values);
                    writer.EndProperty();
                }
                if (model.TopSegments != null && model.TopSegments.Count > 0)
                {
                    writer.WritePropertyName("greenOff");
                    int[] values = (from x in model.TopSegments select x.Value).ToArray();
                    writer.WriteArray(values);
                    writer.EndProperty();
                }
                if (model.BottomSegments != null && model.BottomSegments.Count > 0)
                {
                    writer.WritePropertyName("blue");
                    int[] values = (from x in model.BottomSegments select x.Value).ToArray();
                    writer.WriteArray(values);
                    writer.EndProperty();
                }
                if (model.InnerSegments != null && model.InnerSegments.Count > 0)
                {
                    writer.WritePropertyName("blueMod");
                    int[] values = (from x in model.InnerSegments select x.Value).ToArray();
                    writer.WriteArray(values);
                    writer.EndProperty();
                }
                if (model.OuterSegments != null && model.OuterSegments.Count > 0)
                {
                    writer.WritePropertyName("blueOff");
                    int[] values = (from x in model.OuterSegments select x.Value).ToArray();
                    writer.WriteArray(values);
                    writer.EndProperty();
                }
                // gamma and invGamma return to per-item writers rather than a Value projection.
                if (model.EffectEntries != null && model.EffectEntries.Count > 0)
                {
                    writer.WritePropertyName("gamma");
                    writer.StartArray();
                    foreach (OoEmptyModelD item in model.EffectEntries)
                    {
                        WriteGamma(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                if (model.ImageEntries != null && model.ImageEntries.Count > 0)
                {
                    writer.WritePropertyName("invGamma");
                    writer.StartArray();
                    foreach (OoEmptyModelE item in model.ImageEntries)
                    {
                        WriteInverseGamma(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                // val is written only when ThemeSet is true, so an unset ThemeSettings is left out
                // rather than written as its default; the cast to int means a number is written.
                if (model.ThemeSet)
                {
                    writer.WriteProperty("val", (int)model.ThemeSettings);
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// Writes the items under ext, one WriteHyperlink call per item; a null model or a null or
        /// empty Items list leaves {}.
        /// </summary>
        public static void WriteExtensionList(JsonStreamWriter2 writer, ShapeItemList model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Items != null && model.Items.Count > 0)
                {
                    writer.WritePropertyName("ext");
                    writer.StartArray();
                    foreach (OoModelBase item in model.Items)
                    {
                        WriteHyperlink(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// Emits sx from Start and sy from End, each through WriteRatio; a null model gives {}.
        /// </summary>
        public static void WriteScaling2D(JsonStreamWriter2 writer, ConnectorEnds model)
        {
            writer.StartObject();
            if (model != null)
            {
                // sx and sy are independent: a model with only Start set writes sx and no sy.
                if (model.Start != null)
                {
                    writer.WritePropertyName("sx");
                    WriteRatio(writer, model.Start);
                    writer.EndProperty();
                }
                if (model.End != null)
                {
                    writer.WritePropertyName("sy");
                    WriteRatio(writer, model.End);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// Writes off and ext as nested objects, then rot, then flipH and flipV; a null model gives
        /// {}.
        /// </summary>
        public static void WriteTransform2D(JsonStreamWriter2 writer, LineEndSettings model)
        {
            writer.StartObject();
            if (model != null)
            {
                // off comes from HeadStyle through WriteOffsetPoint and ext from TailStyle through
                // WriteExtentSize.
                if (model.HeadStyle != null)
                {
                    writer.WritePropertyName("off");
                    WriteOffsetPoint(writer, model.HeadStyle);
                    writer.EndProperty();
                }
                if (model.TailStyle != null)
                {
                    writer.WritePropertyName("ext");
                    WriteExtentSize(writer, model.TailStyle);
                    writer.EndProperty();
                }
                // rot is unconditional once model is non-null, so a zero Size is still written;
                // the two flags below work the other way, with false represented only by absence.
                writer.WriteProperty("rot", model.Size);
                if (model.HeadEnabled)
                {
                    // The value written here is always true, since the branch is reached only when
                    // HeadEnabled is set; the same holds for flipV below.
                    writer.WriteProperty("flipH", model.HeadEnabled);
                }
                if (model.TailEnabled)
                {
                    writer.WriteProperty("flipV", model.TailEnabled);
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// Same layout as WriteTransform2D with the child pair chOff and chExt added after off and
        /// ext; offsets go through WriteOffsetPoint and extents through WriteExtentSize.
        /// </summary>
        public static void WriteGroupTransform2D(JsonStreamWriter2 writer, LineEndPair model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.StartHead != null)
                {
                    writer.WritePropertyName("off");
                    WriteOffsetPoint(writer, model.StartHead);
                    writer.EndProperty();
                }
                if (model.StartTail != null)
                {
                    writer.WritePropertyName("ext");
                    WriteExtentSize(writer, model.StartTail);
                    writer.EndProperty();
                }
                if (model.EndHead != null)
                {
                    // chOff and chExt come from the End pair of the model, while off and ext above
                    // come from the Start pair.
                    writer.WritePropertyName("chOff");
                    WriteOffsetPoint(writer, model.EndHead);
                    writer.EndProperty();
                }
                if (model.EndTail != null)
                {
                    writer.WritePropertyName("chExt");
                    WriteExtentSize(writer, model.EndTail);
                    writer.EndProperty();
                }
                // rot comes from Weight and is written even when zero; flipH and flipV follow the
                // same only-when-true rule as in WriteTransform2D.
                writer.WriteProperty("rot", model.Weight);
                if (model.StartEnabled)
                {
                    writer.WriteProperty("flipH", model.StartEnabled);
                }
                if (model.EndEnabled)
                {
                    writer.WriteProperty("flipV", model.EndEnabled);
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// The explicit double casts mean the JSON carries floating-point numbers for x, y and z; a
        /// 64-bit integer above 2^53 would be rounded, for example 9007199254740993 becomes
        /// 9007199254740992.
        /// </summary>
        public static void WritePoint3D(JsonStreamWriter2 writer, LongTriple model)
        {
            writer.StartObject();
            if (model != null)
            {
                writer.WriteProperty("x", (double)model.Primary);
                writer.WriteProperty("y", (double)model.Secondary);
                writer.WriteProperty("z", (double)model.Tertiary);
            }
            writer.EndObject();
        }
        /// <summary>
        /// Same conversion as WritePoint3D under the keys dx, dy and dz, with the same precision
        /// limit for very large values.
        /// </summary>
        public static void WriteVector3D(JsonStreamWriter2 writer, LongTriple2 model)
        {
            writer.StartObject();
            if (model != null)
            {
                writer.WriteProperty("dx", (double)model.Primary);
                writer.WriteProperty("dy", (double)model.Secondary);
                writer.WriteProperty("dz", (double)model.Tertiary);
            }
            writer.EndObject();
        }
        /// <summary>
        /// lat, lon and rev are written without a cast, unlike the point and vector writers, so
        /// they go through the writer overload for their own type.
        /// </summary>
        public static void WriteGeoLocation(JsonStreamWriter2 writer, IntTriple model)
        {
            writer.StartObject();
            if (model != null)
            {
                writer.WriteProperty("lat", model.Primary);
                writer.WriteProperty("lon", model.Secondary);
                writer.WriteProperty("rev", model.Tertiary);
            }
            writer.EndObject();
        }
        /// <summary>
        /// Left, Top, Right and Bottom are read through .Value with no check, so each must be
        /// present whenever model is non-null; only a null model itself is tolerated and yields {}.
        /// </summary>
        public static void WriteRectangleBounds(JsonStreamWriter2 writer, EdgeValues model)
        {
            writer.StartObject();
            if (model != null)
            {
                writer.WriteProperty("l", model.Left.Value);
                writer.WriteProperty("t", model.Top.Value);
                writer.WriteProperty("r", model.Right.Value);
                writer.WriteProperty("b", model.Bottom.Value);
            }
            writer.EndObject();
        }
        /// <summary>
        /// The model is ignored and an empty object is always written, so the enclosing property
        /// still appears in the output with no content.
        /// </summary>
        public static void WriteEmptyShapeSettings(JsonStreamWriter2 writer, Alignment model)
        {
            writer.StartObject();
            writer.EndObject();
        }
        /// <summary>
        /// Writes each set color member in the order Fill, Line, Shadow, Glow, SoftEdge, ThreeD;
        /// Shadow goes through the HSL transform writer, Glow through WriteSysColor, SoftEdge
        /// through WriteSrgbColor and the rest through the WriteColorTransforms overload for their
        /// type.
        /// </summary>
        public static void WriteColorChoice(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeProperties model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Fill != null)
                {
                    writer.WritePropertyName("");
                    WriteColorTransforms(writer, model.Fill);
                    writer.EndProperty();
                }
                if (model.Line != null)
                {
                    writer.WritePropertyName("");
                    WriteColorTransforms(writer, model.Line);
                    writer.EndProperty();
                }
                if (model.Shadow != null)
                {
                    writer.WritePropertyName("");
                    WriteHslColorTransforms(writer, model.Shadow);
                    writer.EndProperty();
                }
                if (model.Glow != null)
                {
                    writer.WritePropertyName("sysClr");
                    WriteSysColor(writer, model.Glow);
                    writer.EndProperty();
                }
                if (model.SoftEdge != null)
                {
                    writer.WritePropertyName("schemeClr");
                    WriteSrgbColor(writer, model.SoftEdge);
                    writer.EndProperty();
                }
                if (model.ThreeD != null)
                {
                    writer.WritePropertyName("");
                    WriteColorTransforms(writer, model.ThreeD);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// List counterpart of WriteColorChoice: each non-empty list becomes an array whose
        /// elements are written by the overload matching the item type; null or empty lists are
        /// skipped and a null model gives {}.
        /// </summary>
        public static void WriteColorChoiceList(JsonStreamWriter2 writer, ShapeListSet model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.ShapeStyles != null && model.ShapeStyles.Count > 0)
                {
                    writer.WritePropertyName("");
                    writer.StartArray();
                    foreach (OoDrawingModel item in model.ShapeStyles)
                    {
                        WriteColorTransforms(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                if (model.BodyStyles != null && model.BodyStyles.Count > 0)
                {
                    writer.WritePropertyName("");
                    writer.StartArray();
                    foreach (SheetDrawingModel item in model.BodyStyles)
                    {
                        WriteColorTransforms(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                if (model.TextStyles != null && model.TextStyles.Count > 0)
                {
                    writer.WritePropertyName("");
                    writer.StartArray();
                    foreach (SheetDrawingInfo item in model.TextStyles)
                    {
                        WriteHslColorTransforms(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                if (model.LineStyles != null && model.LineStyles.Count > 0)
                {
                    writer.WritePropertyName("sysClr");
                    writer.StartArray();
                    foreach (DrawingContainer item in model.LineStyles)
                    {
                        WriteSysColor(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                if (model.FrameStyles != null && model.FrameStyles.Count > 0)
                {
                    writer.WritePropertyName("schemeClr");
                    writer.StartArray();
                    foreach (DrawingContainerLite item in model.FrameStyles)
                    {
                        WriteSrgbColor(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                if (model.DrawingModels != null && model.DrawingModels.Count > 0)
                {
                    writer.WritePropertyName("");
                    writer.StartArray();
                    foreach (DrawingModelCollections item in model.DrawingModels)
                    {
                        WriteColorTransforms(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// Ignores the model and always writes {}.
        /// </summary>
        public static void WriteEmptyMarker(JsonStreamWriter2 writer, ColorMode model)
        {
            writer.StartObject();
            writer.EndObject();
        }
        /// <summary>
        /// embed and name appear only when non-null, while builtIn is always written from Visible,
        /// so a false value shows up explicitly.
        /// </summary>
        public static void WriteSoundFile(JsonStreamWriter2 writer, TextSettings model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Text != null)
                {
                    writer.WriteProperty("embed", model.Text);
                }
                if (model.AltText != null)
                {
                    writer.WriteProperty("name", model.AltText);
                }
                writer.WriteProperty("builtIn", model.Visible);
            }
            writer.EndObject();
        }
        /// <summary>
        /// The nested snd and extLst objects come first, then the optional string attributes, each
        /// omitted when null; history, highlightClick and endSnd are always written from Wrap,
        /// AutoFit and Locked, so their false values appear explicitly.
        /// </summary>
        public static void WriteHyperlinkSettings(JsonStreamWriter2 writer, TextBodyProperties model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.TextSettings != null)
                {
                    writer.WritePropertyName("snd");
                    WriteSoundFile(writer, model.TextSettings);
                    writer.EndProperty();
                }
                if (model.ItemList != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionList(writer, model.ItemList);
                    writer.EndProperty();
                }
                if (model.Name != null)
                {
                    writer.WriteProperty("id", model.Name);
                }
                if (model.Caption != null)
                {
                    writer.WriteProperty("invalidUrl", model.Caption);
                }
                if (model.Description != null)
                {
                    writer.WriteProperty("action", model.Description);
                }
                if (model.Hint != null)
                {
                    writer.WriteProperty("tgtFrame", model.Hint);
                }
                if (model.Tooltip != null)
                {
                    writer.WriteProperty("tooltip", model.Tooltip);
                }
                writer.WriteProperty("history", model.Wrap);
                writer.WriteProperty("highlightClick", model.AutoFit);
                writer.WriteProperty("endSnd", model.Locked);
            }
            writer.EndObject();
        }
        /// <summary>
        /// Writes a bare JSON value, not an object, so the caller must already have opened a
        /// property or array slot; model is dereferenced without a null check and must be non-null.
        /// </summary>
        public static void WriteBoolElementValue(JsonStreamWriter2 writer, BoolFlag model)
        {
            writer.WriteValue(model.Value);
        }
        /// <summary>
        /// Renders the flag as the string "1" for true and "0" for false through WriteValueElement
        /// instead of as a JSON boolean.
        /// </summary>
        public static void WriteBoolAttributeValue(JsonStreamWriter2 writer, BoolFlag model)
        {
            WriteValueElement(writer, model.Value ? "1" : "0");
        }
        /// <summary>
        /// Writes the Number of a DoubleValue as a bare value; model must be non-null.
        /// </summary>
        public static void WriteStringValue(JsonStreamWriter2 writer, DoubleValue model)
        {
            writer.WriteValue(model.Number);
        }
        /// <summary>
        /// Index is cast to double, so a ptCount of 12 goes out as a floating-point 12; the
        /// data-set writers use this for ptCount.
        /// </summary>
        public static void WriteDoubleValue(JsonStreamWriter2 writer, UIntValue model)
        {
            writer.WriteValue((double)model.Index);
        }
        /// <summary>
        /// Writes Count as a bare value; model must be non-null.
        /// </summary>
        public static void WriteIntValue(JsonStreamWriter2 writer, IntValue model)
        {
            writer.WriteValue(model.Count);
        }
        /// <summary>
        /// id is written only when Name is non-null; otherwise, and for a null model, the result is
        /// {}.
        /// </summary>
        public static void WriteIdReference(JsonStreamWriter2 writer, StringValue model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Name != null)
                {
                    writer.WriteProperty("id", model.Name);
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// Writes one extension entry: its payload under dataObject, then uri from Guid, then
        /// showDataLabelsRange when the flag is set.
        /// </summary>
        public static void WriteDataObjectExtension(JsonStreamWriter2 writer, ExtensionEntry model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Payload != null)
                {
                    writer.WritePropertyName("dataObject");
                    // The payload is dispatched on its runtime type, checked in the order
                    // ReferenceHolder, FormulaHolder, FlagHolder, and the matching writer supplies
                    // the object that sits between the property name and EndProperty.
                    if (model.Payload is ReferenceHolder)
                    {
                        WriteExtDataObjectFormat(writer, model.Payload as ReferenceHolder);
                    }
                    if (model.Payload is FormulaHolder)
                    {
                        WriteDataLabelRangeExtension(writer, model.Payload as FormulaHolder);
                    }
                    if (model.Payload is FlagHolder)
                    {
                        WriteDisplayBlanksExtension(writer, model.Payload as FlagHolder);
                    }
                    writer.EndProperty();
                }
                if (model.Guid != null)
                {
                    writer.WriteProperty("uri", model.Guid);
                }
                // Both a non-null Flag and IsSet are required, so an unset flag is omitted rather
                // than written as false.
                if (model.Flag != null && model.Flag.IsSet)
                {
                    writer.WriteProperty("showDataLabelsRange", model.Flag.Value);
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// Writes the entries under ext, each through WriteDataObjectExtension, which can in turn
        /// write shape properties; a null model gives {}.
        /// </summary>
        public static void WriteExtensionListHolder(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Entries != null && model.Entries.Count > 0)
                {
                    writer.WritePropertyName("ext");
                    writer.StartArray();
                    foreach (ExtensionEntry item in model.Entries)
                    {
                        WriteDataObjectExtension(writer, item);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                // dumy is written from Locked even when Entries is null or empty, so a non-null
                // list always yields at least this property.
                writer.WriteProperty("dumy", model.Locked);
            }
            writer.EndObject();
        }
        /// <summary>
        /// A non-null model always gets extDataType 0; the spPr object follows only when Reference
        /// is non-null and is written by WriteShapeProperties.
        /// </summary>
        public static void WriteExtDataObjectFormat(JsonStreamWriter2 writer, ReferenceHolder model)
        {
            writer.StartObject();
            if (model != null)
            {
                writer.WriteProperty("extDataType", 0);
                if (model.Reference != null)
                {
                    writer.WritePropertyName("spPr");
                    WriteShapeProperties(writer, model.Reference);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// Writes one numeric point as v, idx and formatCode; idx is always present for a non-null
        /// model and Code is cast to double, so an index of 3 goes out as a floating-point 3.
        /// </summary>
        public static void WriteNumericPoint(JsonStreamWriter2 writer, NamedRef model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Title != null)
                {
                    writer.WriteProperty("v", model.Title);
                }
                writer.WriteProperty("idx", (double)model.Code);
                if (model.Note != null)
                {
                    writer.WriteProperty("formatCode", model.Note);
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// Writes a number cache or literal: formatCode, then ptCount and pt unless omitPoints is
        /// true, then extLst. With omitPoints true only formatCode and extLst can appear, so the
        /// format and extensions survive while the cached points are dropped.
        /// </summary>
        public static void WriteNumberDataSet(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionPart model, bool omitPoints)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Key != null)
                {
                    writer.WriteProperty("formatCode", model.Key);
                }
                // ptCount and pt both test omitPoints, so apart from their own null and empty
                // checks they appear or vanish together.
                if (model.Index != null && !omitPoints)
                {
                    writer.WritePropertyName("ptCount");
                    WriteDoubleValue(writer, model.Index);
                    writer.EndProperty();
                }
                // Each point contributes only its Title to a flat string array; idx and per-point
                // formatCode are not written here, so points titled "1.5" and "2" give ["1.5","2"]
                // and array position is the only ordering carried.
                if (model.NamedRefs != null && !omitPoints && model.NamedRefs.Count > 0)
                {
                    writer.WritePropertyName("pt");
                    string[] values = (from x in model.NamedRefs select x.Title).ToArray();
                    writer.WriteArray(values);
                    writer.EndProperty();
                }
                if (model.ExtensionList != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionListHolder(writer, model.ExtensionList);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// Writes a numRef: f is the Identifier passed through StyleWriter.StripFormulaPrefix,
        /// numCache the cached data set and extLst the extensions, each only when set.
        /// </summary>
        public static void WriteNumberReference(JsonStreamWriter2 writer, ExtensionContent model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Identifier != null)
                {
                    writer.WriteProperty("f", StyleWriter.StripFormulaPrefix(model.Identifier));
                }
                if (model.ExtensionPart != null)
                {
                    writer.WritePropertyName("numCache");
                    // omitPoints is the negation of Enabled, so with Enabled false the cache keeps
                    // formatCode and extLst but loses ptCount and pt; with Enabled true the points
                    // are written.
                    WriteNumberDataSet(writer, model.ExtensionPart, !model.Enabled);
                    writer.EndProperty();
                }
                if (model.ExtensionItems != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionListHolder(writer, model.ExtensionItems);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// numRef and numLit are written independently when set; numLit always keeps its points
        /// because omitPoints is passed as false.
        /// </summary>
        public static void WriteNumberSource(JsonStreamWriter2 writer, ExtensionContainer model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Content != null)
                {
                    writer.WritePropertyName("numRef");
                    WriteNumberReference(writer, model.Content);
                    writer.EndProperty();
                }
                if (model.Extension != null)
                {
                    writer.WritePropertyName("numLit");
                    WriteNumberDataSet(writer, model.Extension, false);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// String counterpart of WriteNumericPoint: v when Name is non-null, and idx always, cast
        /// to double.
        /// </summary>
        public static void WriteStringPoint(JsonStreamWriter2 writer, NamedValue model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Name != null)
                {
                    writer.WriteProperty("v", model.Name);
                }
                writer.WriteProperty("idx", (double)model.Value);
            }
            writer.EndObject();
        }
        /// <summary>
        /// Same structure as WriteNumberDataSet without formatCode: ptCount and pt depend on
        /// omitPoints, extLst does not, and points are flattened to their Name strings.
        /// </summary>
        public static void WriteStringDataSet(JsonStreamWriter2 writer, NamedValueSet model, bool omitPoints)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Index != null && !omitPoints)
                {
                    writer.WritePropertyName("ptCount");
                    WriteDoubleValue(writer, model.Index);
                    writer.EndProperty();
                }
                if (model.Values != null && !omitPoints && model.Values.Count > 0)
                {
                    writer.WritePropertyName("pt");
                    string[] values = (from x in model.Values select x.Name).ToArray();
                    writer.WriteArray(values);
                    writer.EndProperty();
                }
                if (model.Extensions != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionListHolder(writer, model.Extensions);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// Writes a strRef whose f is stripped the same way as a numRef formula; its strCache is
        /// always written with omitPoints true, so only the cache's extLst can appear inside it,
        /// never ptCount or pt.
        /// </summary>
        public static void WriteStringReference(JsonStreamWriter2 writer, ExtensionGroup model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Title != null)
                {
                    writer.WriteProperty("f", StyleWriter.StripFormulaPrefix(model.Title));
                }
                if (model.Data != null)
                {
                    writer.WritePropertyName("strCache");
                    WriteStringDataSet(writer, model.Data, true);
                    writer.EndProperty();
                }
                if (model.Extensions != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionListHolder(writer, model.Extensions);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// This writer reads model without a null check, so callers must pass a non-null model;
        /// WriteSeriesText does so by testing Layout first. f goes through WriteFormulaRef rather
        /// than StripFormulaPrefix.
        /// </summary>
        public static void WriteTextDataSource(JsonStreamWriter2 writer, ExternalReference model)
        {
            writer.StartObject();
            if (model.Id != null)
            {
                writer.WritePropertyName("f");
                WriteFormulaRef(writer, model.Id);
                writer.EndProperty();
            }
            // v is omitted when Name is null or empty.
            if (!string.IsNullOrEmpty(model.Name))
            {
                writer.WriteProperty("v", model.Name);
            }
            writer.EndObject();
        }
        /// <summary>
        /// Writes the series text in whichever forms are set: strRef from Group, rich from Font
        /// through WriteTextBody, txData from Layout; the checks are independent, so more than one
        /// can appear.
        /// </summary>
        public static void WriteSeriesText(JsonStreamWriter2 writer, GroupedExtension model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Group != null)
                {
                    writer.WritePropertyName("strRef");
                    WriteStringReference(writer, model.Group);
                    writer.EndProperty();
                }
                if (model.Font != null)
                {
                    writer.WritePropertyName("rich");
                    WriteTextBody(writer, model.Font);
                    writer.EndProperty();
                }
                if (model.Layout != null)
                {
                    writer.WritePropertyName("txData");
                    WriteTextDataSource(writer, model.Layout);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// Writes Text as a bare value; model must be non-null.
        /// </summary>
        public static void WriteCellValue(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.TextValue model)
        {
            writer.WriteValue(model.Text);
        }
        /// <summary>
        /// Writes only the pt array of Name strings; no ptCount or extensions belong to this
        /// literal list, and a null or empty Values list gives {}.
        /// </summary>
        public static void WriteStringLiteralList(JsonStreamWriter2 writer, NamedValueList model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Values != null && model.Values.Count > 0)
                {
                    writer.WritePropertyName("pt");
                    string[] values = (from x in model.Values select x.Name).ToArray();
                    writer.WriteArray(values);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// Writes a multi-level cache: ptCount, then one lvl entry per group, then extLst. Each
        /// level is a full string data set with omitPoints false, so every level keeps its own
        /// ptCount and pt; two groups give a two-element lvl array.
        /// </summary>
        public static void WriteMultiLevelLevelData(JsonStreamWriter2 writer, NamedValueGroupSet model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Index != null)
                {
                    writer.WritePropertyName("ptCount");
                    WriteDoubleValue(writer, model.Index);
                    writer.EndProperty();
                }
                if (model.Groups != null && model.Groups.Count > 0)
                {
                    writer.WritePropertyName("lvl");
                    writer.StartArray();
                    foreach (NamedValueSet item in model.Groups)
                    {
                        WriteStringDataSet(writer, item, false);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                if (model.Extensions != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionListHolder(writer, model.Extensions);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// f from Text is stripped like the other formula references; the level data and extLst
        /// follow only when set.
        /// </summary>
        public static void WriteMultiLevelStringReference(JsonStreamWriter2 writer, ChartText model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Text != null)
                {
                    writer.WriteProperty("f", StyleWriter.StripFormulaPrefix(model.Text));
                }
                if (model.Fill != null)
                {
                    writer.WritePropertyName("");
                    WriteMultiLevelLevelData(writer, model.Fill);
                    writer.EndProperty();
                }
                if (model.Outline != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionListHolder(writer, model.Outline);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// Writes every data source form the series holds, in the order multiLvlStrRef, numRef,
        /// numLit, strRef, strLit, skipping null ones. The literal forms numLit and strLit always
        /// keep their points, strRef always drops its cached points, and numRef drops them only
        /// when its Enabled is false.
        /// </summary>
        public static void WriteChartDataSource(JsonStreamWriter2 writer, ChartSeries model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Title != null)
                {
                    writer.WritePropertyName("multiLvlStrRef");
                    WriteMultiLevelStringReference(writer, model.Title);
                    writer.EndProperty();
                }
                if (model.Line != null)
                {
                    writer.WritePropertyName("numRef");
                    WriteNumberReference(writer, model.Line);
                    writer.EndProperty();
                }
                if (model.Marker != null)
                {
                    writer.WritePropertyName("numLit");
                    WriteNumberDataSet(writer, model.Marker, false);
                    writer.EndProperty();
                }
                if (model.Label != null)
                {
                    writer.WritePropertyName("strRef");
                    WriteStringReference(writer, model.Label);
                    writer.EndProperty();
                }
                if (model.Tooltip != null)
                {
                    writer.WritePropertyName("strLit");
                    WriteStringDataSet(writer, model.Tooltip, false);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// strRef from Font and v from Caption are written independently when non-null; a null
        /// model gives {}.
        /// </summary>
        public static void WriteSeriesTextValue(JsonStreamWriter2 writer, AxisTitle model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Font != null)
                {
                    writer.WritePropertyName("strRef");
                    WriteStringReference(writer, model.Font);
                    writer.EndProperty();
                }
                if (model.Caption != null)
                {
                    writer.WriteProperty("v", model.Caption);
                }
            }
            writer.EndObject();
        }
        /// <summary>
        /// Ignores the model and always writes {}.
        /// </summary>
        public static void WriteEmptyChartData(JsonStreamWriter2 writer, LayoutTarget model)
        {
            writer.StartObject();
            writer.EndObject();
        }
    }
}
