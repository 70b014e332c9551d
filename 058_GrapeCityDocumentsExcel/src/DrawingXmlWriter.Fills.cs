/*
 * Serializes drawing fill, effect, picture and shape-geometry models into nested JSON through a
 * JsonStreamWriter2, with one static writer per element kind. Most writers open an object, write
 * nothing more when the model is null, and otherwise write each child that is present before
 * closing the object. A child object is written in three steps: name the property, call the writer
 * for that child, then call EndProperty. Because of this, the writers nest by calling one another,
 * and the effect containers reach themselves again through several paths. The writer passed in is
 * the only shared state, and output is appended in call order, so the order of statements fixes
 * the order of properties in the JSON.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    internal partial class DrawingXmlWriter
    {
        public static void WriteReflectionEffect(JsonStreamWriter2 a, ChartTextOptions b)
        {
            a.StartObject();
                // This is the only guard, so a non-null model cannot produce a partial reflection
                // object; it is either empty or complete.
                if (b != null)
                {
                    a.WriteProperty("blurRad", System.Convert.ToDouble(b.Timeout));
                    a.WriteProperty("stA", b.Start.Value);
                    a.WriteProperty("stPos", b.End.Value);
                    a.WriteProperty("endA", b.Step.Value);
                    a.WriteProperty("endPos", b.Range.Value);
                    a.WriteProperty("dist", System.Convert.ToDouble(b.Delay));
                    a.WriteProperty("dir", b.Repeat);
                    a.WriteProperty("fadeDir", b.Interval);
                    a.WriteProperty("sx", b.Left.Value);
                    a.WriteProperty("sy", b.Right.Value);
                    a.WriteProperty("kx", b.Top);
                    a.WriteProperty("ky", b.Bottom);
                    a.WriteProperty("algn", (int)b.Mode);
                    a.WriteProperty("rotWithShape", b.Enabled);
                }
            a.EndObject();
        }

        //CT_RelativeOffsetEffect
        public static void WriteRelativeOffset(JsonStreamWriter2 a, RangeSpacing b)
        {
            a.StartObject();
                if (b != null)
                {
                    a.WriteProperty("tx", b.Start.Value);
                    a.WriteProperty("ty", b.End.Value);
                }
            a.EndObject();
        }

        //CT_SoftEdgesEffect
        public static void WriteSoftEdge(JsonStreamWriter2 a, PositionOffset b)
        {
            a.StartObject();
                if (b != null)
                {
                    a.WriteProperty("rad", (double)b.Value);
                }
            a.EndObject();
        }

        //CT_TintEffect
        public static void WriteTint(JsonStreamWriter2 a, BorderSpacing b)
        {
            a.StartObject();
                if (b != null)
                {
                    a.WriteProperty("hue", b.Index);
                    a.WriteProperty("amt", b.Style.Value);
                }
            a.EndObject();
        }

        //CT_TransformEffect
        public static void WriteTransform(JsonStreamWriter2 a, ChartGridOptions b)
        {
            a.StartObject();
                if (b != null)
                {
                    a.WriteProperty("sx", b.Start.Value);
                    a.WriteProperty("sy", b.End.Value);
                    a.WriteProperty("kx", b.Rows);
                    a.WriteProperty("ky", b.Columns);
                    a.WriteProperty("tx", System.Convert.ToDouble(b.Min));
                    a.WriteProperty("ty", System.Convert.ToDouble(b.Max));
                }
            a.EndObject();
        }

        /// <summary>
        /// Writes up to six color parts, each only when its member is non-null, always in the order
        /// Fill, Line, Shadow, Glow, SoftEdge, ThreeD. Fill, Line and ThreeD go through
        /// WriteColorTransforms, and Shadow goes through WriteHslColorTransforms. Glow is written
        /// under sysClr by WriteSysColor, and SoftEdge under schemeClr by WriteSrgbColor. The same
        /// block recurs in the other color containers and fill writers, so any change to it has to
        /// be repeated in every copy to keep their output alike.
        /// </summary>
        public static void WriteColorContainerA(JsonStreamWriter2 a, ChartElement2 b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Fill != null)
                    {
                        // Every WritePropertyName is paired with an EndProperty once the nested
                        // writer returns. The pairs must stay balanced, or the next sibling would
                        // be written inside the wrong property.
                        a.WritePropertyName(""); WriteColorTransforms(a, b.Fill); a.EndProperty();
                    }
                    if (b.Line != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.Line); a.EndProperty();
                    }
                    if (b.Shadow != null)
                    {
                        a.WritePropertyName(""); WriteHslColorTransforms(a, b.Shadow); a.EndProperty();
                    }
                    if (b.Glow != null)
                    {
                        a.WritePropertyName("sysClr"); WriteSysColor(a, b.Glow); a.EndProperty();
                    }
                    if (b.SoftEdge != null)
                    {
                        a.WritePropertyName("schemeClr"); WriteSrgbColor(a, b.SoftEdge); a.EndProperty();
                    }
                    if (b.ThreeD != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.ThreeD); a.EndProperty();
                    }
                }
            a.EndObject();
        }

        /// <summary>
        /// Produces the same layout as WriteColorContainerA, read through the IShapeEffects
        /// members. Any model exposing these six members therefore yields the same property names
        /// in the same order.
        /// </summary>
        public static void WriteColorContainerB(JsonStreamWriter2 a, IShapeEffects b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Fill != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.Fill); a.EndProperty();
                    }
                    if (b.Line != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.Line); a.EndProperty();
                    }
                    if (b.Shadow != null)
                    {
                        a.WritePropertyName(""); WriteHslColorTransforms(a, b.Shadow); a.EndProperty();
                    }
                    if (b.Glow != null)
                    {
                        a.WritePropertyName("sysClr"); WriteSysColor(a, b.Glow); a.EndProperty();
                    }
                    if (b.SoftEdge != null)
                    {
                        a.WritePropertyName("schemeClr"); WriteSrgbColor(a, b.SoftEdge); a.EndProperty();
                    }
                    if (b.ThreeD != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.ThreeD); a.EndProperty();
                    }
                }
            a.EndObject();
        }

        //CT_NoFillProperties
        public static void WriteNoFill(JsonStreamWriter2 a, ChartPlotArea b)
        {
            a.WriteValue(true);
        }

        /// <summary>
        /// Same six-part color layout as the other containers, for a chart wall model. A null wall
        /// gives an empty object.
        /// </summary>
        public static void WriteColorContainerC(JsonStreamWriter2 a, ChartWall b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Fill != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.Fill); a.EndProperty();
                    }
                    if (b.Line != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.Line); a.EndProperty();
                    }
                    if (b.Shadow != null)
                    {
                        a.WritePropertyName(""); WriteHslColorTransforms(a, b.Shadow); a.EndProperty();
                    }
                    if (b.Glow != null)
                    {
                        a.WritePropertyName("sysClr"); WriteSysColor(a, b.Glow); a.EndProperty();
                    }
                    if (b.SoftEdge != null)
                    {
                        a.WritePropertyName("schemeClr"); WriteSrgbColor(a, b.SoftEdge); a.EndProperty();
                    }
                    if (b.ThreeD != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.ThreeD); a.EndProperty();
                    }
                }
            a.EndObject();
        }

        /// <summary>
        /// Despite its name, this method writes only the six optional color parts of the floor
        /// model, in the shared order. solidFill entries in the fill choices therefore hold exactly
        /// this object.
        /// </summary>
        public static void WriteSolidFill(JsonStreamWriter2 a, ChartFloor b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Fill != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.Fill); a.EndProperty();
                    }
                    if (b.Line != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.Line); a.EndProperty();
                    }
                    if (b.Shadow != null)
                    {
                        a.WritePropertyName(""); WriteHslColorTransforms(a, b.Shadow); a.EndProperty();
                    }
                    if (b.Glow != null)
                    {
                        a.WritePropertyName("sysClr"); WriteSysColor(a, b.Glow); a.EndProperty();
                    }
                    if (b.SoftEdge != null)
                    {
                        a.WritePropertyName("schemeClr"); WriteSrgbColor(a, b.SoftEdge); a.EndProperty();
                    }
                    if (b.ThreeD != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.ThreeD); a.EndProperty();
                    }
                }
            a.EndObject();
        }

        //CT_LinearShadeProperties
        public static void WriteLinearShade(JsonStreamWriter2 a, LineFormatState b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.SizeSet) a.WriteProperty("ang", b.Size);
                    if (b.WeightSet) a.WriteProperty("scaled", b.Weight);
                }
            a.EndObject();
        }

        /// <summary>
        /// Always writes an empty object and ignores the model, so a null model and a populated one
        /// give identical output.
        /// </summary>
        public static void WriteEmptyFormatA(JsonStreamWriter2 a, ImageClipShape b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Writes fillToRect through WriteRectangleBounds when Brush is present. path is the
        /// Outline enum as an integer, written only when OutlineSet is true. With neither set, the
        /// object is empty.
        /// </summary>
        public static void WritePathGradient(JsonStreamWriter2 a, DataLabelFormat b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Brush != null)
                    {
                        a.WritePropertyName("fillToRect"); WriteRectangleBounds(a, b.Brush); a.EndProperty();
                    }
                    if (b.OutlineSet) a.WriteProperty("path", (int)b.Outline);
                }
            a.EndObject();
        }

        /// <summary>
        /// Like WriteEmptyFormatA, this writes an empty object and never reads its argument.
        /// </summary>
        public static void WriteEmptyFormatB(JsonStreamWriter2 a, DragAxis b)
        {
            a.StartObject();
            a.EndObject();
        }

        //CT_GradientStop
        public static void WriteGradientStop(JsonStreamWriter2 a, ChartTrendline b)
        {
            a.StartObject();
                if (b != null)
                {
                    a.WriteProperty("colorFillType", 0);
                    a.WriteProperty("pos", b.Layout.Value);
                    if (b.Fill != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.Fill); a.EndProperty();
                    }
                    if (b.Line != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.Line); a.EndProperty();
                    }
                    if (b.Shadow != null)
                    {
                        a.WritePropertyName(""); WriteHslColorTransforms(a, b.Shadow); a.EndProperty();
                    }
                    if (b.Glow != null)
                    {
                        a.WritePropertyName("sysClr"); WriteSysColor(a, b.Glow); a.EndProperty();
                    }
                    if (b.SoftEdge != null)
                    {
                        a.WritePropertyName("schemeClr"); WriteSrgbColor(a, b.SoftEdge); a.EndProperty();
                    }
                    if (b.ThreeD != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.ThreeD); a.EndProperty();
                    }
                }
            a.EndObject();
        }

        //CT_GradientStopList
        public static void WriteGradientStops(JsonStreamWriter2 a, TrendlineList b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Items != null)
                    {
                        if (b.Items.Count > 0)
                        {
                            a.WritePropertyName("gs"); a.StartArray();
                                // Stops are written in list order as unnamed array elements.
                                // Reordering the list reorders the gradient in the output.
                                foreach (ChartTrendline i in b.Items)
                                {
                                    WriteGradientStop(a, i);
                                }
                            a.EndArray(); a.EndProperty();
                        }
                    }
                    a.WriteProperty("dumy", b.IsLocked);
                }
            a.EndObject();
        }

        //CT_GradientFillProperties
        public static void WriteGradientFill(JsonStreamWriter2 a, ChartDataSeries b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Trendlines != null)
                    {
                        a.WritePropertyName(""); WriteGradientStops(a, b.Trendlines); a.EndProperty();
                    }
                    if (b.Markers != null)
                    {
                        a.WritePropertyName("lin"); WriteLinearShade(a, b.Markers); a.EndProperty();
                    }
                    if (b.Labels != null)
                    {
                        a.WritePropertyName("path"); WritePathGradient(a, b.Labels); a.EndProperty();
                    }
                    if (b.Colors != null)
                    {
                        a.WritePropertyName("tileRect"); WriteRectangleBounds(a, b.Colors); a.EndProperty();
                    }
                    // flip is the Layout enum as an integer, written only when HasLayout is true.
                    // rotWithShape likewise depends on HasSmooth, so an IsSmooth of false reaches
                    // the output only when HasSmooth marks it as set.
                    if (b.HasLayout) a.WriteProperty("flip", (int)b.Layout);
                    if (b.HasSmooth) a.WriteProperty("rotWithShape", b.IsSmooth);
                    if (b.Fill != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.Fill); a.EndProperty();
                    }
                    if (b.Line != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.Line); a.EndProperty();
                    }
                    if (b.Shadow != null)
                    {
                        a.WritePropertyName(""); WriteHslColorTransforms(a, b.Shadow); a.EndProperty();
                    }
                    if (b.Glow != null)
                    {
                        a.WritePropertyName("sysClr"); WriteSysColor(a, b.Glow); a.EndProperty();
                    }
                    if (b.SoftEdge != null)
                    {
                        a.WritePropertyName("schemeClr"); WriteSrgbColor(a, b.SoftEdge); a.EndProperty();
                    }
                    if (b.ThreeD != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.ThreeD); a.EndProperty();
                    }
                }
            a.EndObject();
        }

        /// <summary>
        /// Writes tile settings, each of the six properties guarded by its own Set flag and omitted
        /// when that flag is false.
        /// </summary>
        public static void WriteTileProperties(JsonStreamWriter2 a, ChartSeriesLayout b)
        {
            a.StartObject();
                if (b != null)
                {
                    // Width and Height pass through EmuToPoints and then PixelsToPoints, in that
                    // order, before being written as tx and ty. Margin and Padding are written as
                    // read.
                    if (b.WidthSet) a.WriteProperty("tx", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(b.Width)));
                    if (b.HeightSet) a.WriteProperty("ty", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(b.Height)));
                    if (b.MarginSet) a.WriteProperty("sx", b.Margin.Value);
                    if (b.PaddingSet) a.WriteProperty("sy", b.Padding.Value);
                    if (b.AlignmentSet) a.WriteProperty("flip", (int)b.Alignment);
                    if (b.AnchorSet) a.WriteProperty("algn", (int)b.Anchor);
                }
            a.EndObject();
        }

        //CT_StretchInfoProperties
        public static void WriteStretch(JsonStreamWriter2 a, PlotAreaOptions b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Fill != null)
                    {
                        a.WritePropertyName("fillRect"); WriteRectangleBounds(a, b.Fill); a.EndProperty();
                    }
                }
            a.EndObject();
        }

        /// <summary>
        /// Writes an empty object whatever the argument holds.
        /// </summary>
        public static void WriteEmptyFormatC(JsonStreamWriter2 a, PrintQuality2 b)
        {
            a.StartObject();
            a.EndObject();
        }

        //CT_Blip
        public static void WriteBlipEffects(JsonStreamWriter2 a, ChartFormatting b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Axis != null)
                    {
                        a.WritePropertyName("alphaBiLevel"); WriteThresholdModel(a, b.Axis); a.EndProperty();
                    }
                    if (b.Title != null)
                    {
                        a.WritePropertyName("alphaCeiling"); WriteEmptyEffectA(a, b.Title); a.EndProperty();
                    }
                    if (b.Legend != null)
                    {
                        a.WritePropertyName("alphaFloor"); WriteEmptyEffectB(a, b.Legend); a.EndProperty();
                    }
                    if (b.Grid != null)
                    {
                        a.WritePropertyName("alphaInv"); WriteColorChoice(a, b.Grid); a.EndProperty();
                    }
                    if (b.Units != null)
                    {
                        a.WritePropertyName("alphaMod"); WriteAlphaModContainer(a, b.Units); a.EndProperty();
                    }
                    if (b.Marker != null)
                    {
                        a.WritePropertyName("alphaModFix"); WriteAlphaModulationEffect(a, b.Marker); a.EndProperty();
                    }
                    if (b.Trendline != null)
                    {
                        a.WritePropertyName("alphaRepl"); WriteAlphaValueEffect(a, b.Trendline); a.EndProperty();
                    }
                    if (b.ErrorBar != null)
                    {
                        a.WritePropertyName("biLevel"); WriteThresholdEffect(a, b.ErrorBar); a.EndProperty();
                    }
                    if (b.Label != null)
                    {
                        a.WritePropertyName("blur"); WriteGrowRadiusEffect(a, b.Label); a.EndProperty();
                    }
                    if (b.DataTable != null)
                    {
                        a.WritePropertyName("clrChange"); WriteColorChangeEffect(a, b.DataTable); a.EndProperty();
                    }
                    if (b.Format != null)
                    {
                        a.WritePropertyName("clrRepl"); WriteFillColorChoice(a, b.Format); a.EndProperty();
                    }
                    if (b.Border != null)
                    {
                        a.WritePropertyName("duotone"); WriteOutlineColorChoice(a, b.Border); a.EndProperty();
                    }
                    if (b.Layout != null)
                    {
                        a.WritePropertyName("fillOverlay"); WriteFillOverlay(a, b.Layout); a.EndProperty();
                    }
                    if (b.Options != null)
                    {
                        a.WritePropertyName("grayscl"); WriteEmptyEffectC(a, b.Options); a.EndProperty();
                    }
                    if (b.Margin != null)
                    {
                        a.WritePropertyName("hsl"); WriteHslEffect(a, b.Margin); a.EndProperty();
                    }
                    if (b.Padding != null)
                    {
                        a.WritePropertyName("lum"); WriteBrightnessContrastEffect(a, b.Padding); a.EndProperty();
                    }
                    if (b.Spacing != null)
                    {
                        a.WritePropertyName("tint"); WriteTint(a, b.Spacing); a.EndProperty();
                    }
                    if (b.Image != null)
                    {
                        // The blipBlob property is named before the source is chosen, so exactly
                        // one WriteBlipData call fills it whichever branch runs.
                        a.WritePropertyName("blipBlob");
                            // When the image has format None, the data is looked up in the list
                            // held in Font. The first OoStyledModel found there supplies it
                            // through its Style. If Font is null or holds no such item, the image
                            // itself is written. For example, an image with Format None and a Font
                            // list whose second item is an OoStyledModel is written from that
                            // item's Style. An image with any other format is written directly,
                            // without consulting Font.
                            if (b.Image.Format == ImageFileFormat.None)
                            {
                                var c = FindEmbeddedBlip(b.Font);
                                if (c != null)
                                {
                                    WriteBlipData(a, c.Style);
                                }
                                else
                                {
                                    WriteBlipData(a, b.Image);
                                }
                            }
                            else
                            {
                                WriteBlipData(a, b.Image);
                            }
                        a.EndProperty();
                    }
                    // Font is also written here as extLst. An OoStyledModel that supplied the
                    // blipBlob data therefore appears again inside extLst.
                    if (b.Font != null)
                    {
                        a.WritePropertyName("extLst"); WriteExtensionList(a, b.Font); a.EndProperty();
                    }
                    // embed and link are written only when their strings are non-null, so an
                    // absent reference leaves no key rather than a null value.
                    if (b.Text != null) a.WriteProperty("embed", b.Text);
                    if (b.Caption != null) a.WriteProperty("link", b.Caption);
                    a.WriteProperty("cstate", (int)b.Kind);
                }
            a.EndObject();
        }

        /// <summary>
        /// Returns the first item in the list that is an OoStyledModel, scanning by index from the
        /// start. A null list, a null Items collection, or a list with no such item all give null,
        /// which WriteBlipEffects treats as a signal to write the image itself.
        /// </summary>
        public static OoStyledModel FindEmbeddedBlip(ShapeItemList a)
        {
            if (a == null)
                return null;

            if (a.Items == null)
                return null;

            for (var i = 0; i < a.Items.Count; i++)
            {
                if (a.Items[i] is OoStyledModel)
                {
                    return a.Items[i] as OoStyledModel;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes blob only when Bytes is non-null, as the string StyleWriter.ToDataUri builds from
        /// the bytes and the format. type is written whenever the model is non-null, as the enum
        /// name from ToString, so a model with no bytes still reports its format.
        /// </summary>
        public static void WriteBlipData(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.ImageData b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Bytes != null)
                    {
                        a.WriteProperty("blob", StyleWriter.ToDataUri(b.Bytes, b.Format));
                    }
                    a.WriteProperty("type", b.Format.ToString());
                }
            a.EndObject();
        }

        //CT_BlipFillProperties
        public static void WriteBlipFill(JsonStreamWriter2 a, ChartDataPoint b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Details != null)
                    {
                        a.WritePropertyName("blip"); WriteBlipEffects(a, b.Details); a.EndProperty();
                    }
                    if (b.Fill3 != null)
                    {
                        a.WritePropertyName("srcRect"); WriteRectangleBounds(a, b.Fill3); a.EndProperty();
                    }
                    if (b.Layout != null)
                    {
                        a.WritePropertyName("tile"); WriteTileProperties(a, b.Layout); a.EndProperty();
                    }
                    if (b.Geometry != null)
                    {
                        a.WritePropertyName("stretch"); WriteStretch(a, b.Geometry); a.EndProperty();
                    }
                    if (b.IndexSet) a.WriteProperty("dpi", System.Convert.ToDouble(b.Index));
                    if (b.VisibleSet) a.WriteProperty("rotWithShape", b.Visible);
                    if (b.Fill != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.Fill); a.EndProperty();
                    }
                    if (b.Line != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.Line); a.EndProperty();
                    }
                    if (b.Shadow != null)
                    {
                        a.WritePropertyName(""); WriteHslColorTransforms(a, b.Shadow); a.EndProperty();
                    }
                    if (b.Glow != null)
                    {
                        a.WritePropertyName("sysClr"); WriteSysColor(a, b.Glow); a.EndProperty();
                    }
                    if (b.SoftEdge != null)
                    {
                        a.WritePropertyName("schemeClr"); WriteSrgbColor(a, b.SoftEdge); a.EndProperty();
                    }
                    if (b.ThreeD != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.ThreeD); a.EndProperty();
                    }
                }
            a.EndObject();
        }

        /// <summary>
        /// Writes an empty object and ignores the pattern style argument.
        /// </summary>
        public static void WriteEmptyFormatD(JsonStreamWriter2 a, PatternFillStyle b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Writes an empty object. The format argument is never read, so every format value
        /// produces the same output.
        /// </summary>
        public static void WriteOpaqueElement(JsonStreamWriter2 a, ImageFileFormat b)
        {
            a.StartObject();
            a.EndObject();
        }

        //CT_PatternFillProperties
        public static void WritePatternFill(JsonStreamWriter2 a, ChartAxisLink b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Primary != null)
                    {
                        a.WritePropertyName(""); WriteColorChoice(a, b.Primary); a.EndProperty();
                    }
                    if (b.Secondary != null)
                    {
                        a.WritePropertyName(""); WriteColorChoice(a, b.Secondary); a.EndProperty();
                    }
                    // prst is one above the stored Scale, so a Scale of 0 is written as 1 and a
                    // Scale of 4 as 5. The +1 is applied before the int cast, and the property is
                    // left out when ScaleSet is false.
                    if (b.ScaleSet) a.WriteProperty("prst", (int)(b.Scale+1));
                    if (b.Fill != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.Fill); a.EndProperty();
                    }
                    if (b.Line != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.Line); a.EndProperty();
                    }
                    if (b.Shadow != null)
                    {
                        a.WritePropertyName(""); WriteHslColorTransforms(a, b.Shadow); a.EndProperty();
                    }
                    if (b.Glow != null)
                    {
                        a.WritePropertyName("sysClr"); WriteSysColor(a, b.Glow); a.EndProperty();
                    }
                    if (b.SoftEdge != null)
                    {
                        a.WritePropertyName("schemeClr"); WriteSrgbColor(a, b.SoftEdge); a.EndProperty();
                    }
                    if (b.ThreeD != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.ThreeD); a.EndProperty();
                    }
                }
            a.EndObject();
        }

        /// <summary>
        /// Writes only the six optional color parts of the model, in the shared order, and nothing
        /// specific to grouping.
        /// </summary>
        public static void WriteGroupFill(JsonStreamWriter2 a, ChartScatterElement b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Fill != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.Fill); a.EndProperty();
                    }
                    if (b.Line != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.Line); a.EndProperty();
                    }
                    if (b.Shadow != null)
                    {
                        a.WritePropertyName(""); WriteHslColorTransforms(a, b.Shadow); a.EndProperty();
                    }
                    if (b.Glow != null)
                    {
                        a.WritePropertyName("sysClr"); WriteSysColor(a, b.Glow); a.EndProperty();
                    }
                    if (b.SoftEdge != null)
                    {
                        a.WritePropertyName("schemeClr"); WriteSrgbColor(a, b.SoftEdge); a.EndProperty();
                    }
                    if (b.ThreeD != null)
                    {
                        a.WritePropertyName(""); WriteColorTransforms(a, b.ThreeD); a.EndProperty();
                    }
                }
            a.EndObject();
        }

        /// <summary>
        /// Checks each fill kind independently, with no branch excluding the others. The object
        /// therefore carries every kind whose member is non-null, in the order noFill, solidFill,
        /// gradFill, blipFill, pattFill, grpFill. A caller that wants a single fill in the output
        /// must leave the other members null.
        /// </summary>
        public static void WriteFillChoiceA(JsonStreamWriter2 a, ChartElementSet b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.PlotArea != null)
                    {
                        a.WritePropertyName("noFill"); WriteNoFill(a, b.PlotArea); a.EndProperty();
                    }
                    if (b.Floor != null)
                    {
                        a.WritePropertyName("solidFill"); WriteSolidFill(a, b.Floor); a.EndProperty();
                    }
                    if (b.DataSeries != null)
                    {
                        a.WritePropertyName("gradFill"); WriteGradientFill(a, b.DataSeries); a.EndProperty();
                    }
                    if (b.DataPoint != null)
                    {
                        a.WritePropertyName("blipFill"); WriteBlipFill(a, b.DataPoint); a.EndProperty();
                    }
                    if (b.AxisLink != null)
                    {
                        a.WritePropertyName("pattFill"); WritePatternFill(a, b.AxisLink); a.EndProperty();
                    }
                    if (b.ScatterElement != null)
                    {
                        a.WritePropertyName("grpFill"); WriteGroupFill(a, b.ScatterElement); a.EndProperty();
                    }
                }
            a.EndObject();
        }

        /// <summary>
        /// Produces the same six independent fill branches as WriteFillChoiceA, in the same order,
        /// read from a ShapeStyle3. WriteEffectContainer uses this method for its fill entry.
        /// </summary>
        public static void WriteFillChoiceB(JsonStreamWriter2 a, ShapeStyle3 b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.FillFormat != null)
                    {
                        a.WritePropertyName("noFill"); WriteNoFill(a, b.FillFormat); a.EndProperty();
                    }
                    if (b.LineFormat != null)
                    {
                        a.WritePropertyName("solidFill"); WriteSolidFill(a, b.LineFormat); a.EndProperty();
                    }
                    if (b.ShadowFormat != null)
                    {
                        a.WritePropertyName("gradFill"); WriteGradientFill(a, b.ShadowFormat); a.EndProperty();
                    }
                    if (b.GlowFormat != null)
                    {
                        a.WritePropertyName("blipFill"); WriteBlipFill(a, b.GlowFormat); a.EndProperty();
                    }
                    if (b.ReflectionFormat != null)
                    {
                        a.WritePropertyName("pattFill"); WritePatternFill(a, b.ReflectionFormat); a.EndProperty();
                    }
                    if (b.SoftEdgeFormat != null)
                    {
                        a.WritePropertyName("grpFill"); WriteGroupFill(a, b.SoftEdgeFormat); a.EndProperty();
                    }
                }
            a.EndObject();
        }

        /// <summary>
        /// Writes an empty object regardless of the blend mode passed in.
        /// </summary>
        public static void WriteEmptyFormatE(JsonStreamWriter2 a, BlendMode b)
        {
            a.StartObject();
            a.EndObject();
        }

        //CT_FillOverlayEffect
        public static void WriteFillOverlay(JsonStreamWriter2 a, ShapeEffects b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.FillFormat != null)
                    {
                        a.WritePropertyName("noFill"); WriteNoFill(a, b.FillFormat); a.EndProperty();
                    }
                    if (b.LineFormat != null)
                    {
                        a.WritePropertyName("solidFill"); WriteSolidFill(a, b.LineFormat); a.EndProperty();
                    }
                    if (b.ShadowFormat != null)
                    {
                        a.WritePropertyName("gradFill"); WriteGradientFill(a, b.ShadowFormat); a.EndProperty();
                    }
                    if (b.GlowFormat != null)
                    {
                        a.WritePropertyName("blipFill"); WriteBlipFill(a, b.GlowFormat); a.EndProperty();
                    }
                    if (b.ReflectionFormat != null)
                    {
                        a.WritePropertyName("pattFill"); WritePatternFill(a, b.ReflectionFormat); a.EndProperty();
                    }
                    if (b.SoftEdgeFormat != null)
                    {
                        a.WritePropertyName("grpFill"); WriteGroupFill(a, b.SoftEdgeFormat); a.EndProperty();
                    }
                    a.WriteProperty("blend", (int)b.Transform3D);
                }
            a.EndObject();
        }

        //CT_EffectReference
        public static void WriteEffectReference(JsonStreamWriter2 a, ShapeText2 b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Text != null)
                    {
                        a.WriteProperty("ref", b.Text);
                    }
                }
            a.EndObject();
        }

        /// <summary>
        /// Writes an empty object and never reads the layout argument.
        /// </summary>
        public static void WriteEmptyFormatF(JsonStreamWriter2 a, HierarchyLayout b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Writes an effect container. A nested parent container comes first under cont, then the
        /// effect reference, then each effect that is present, in a fixed order. type is written
        /// next whenever the model is non-null, and name follows only when Description is non-null.
        /// </summary>
        public static void WriteEffectContainer(JsonStreamWriter2 a, ShapeObject b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Parent != null)
                    {
                        // The method calls itself for Parent, and it is reached again through
                        // WriteAlphaModContainer and WriteBlendContainer. Nesting depth therefore
                        // follows the model, and recursion ends only where those links are null.
                        // The links must not lead back to a container that is already being
                        // written.
                        a.WritePropertyName("cont"); WriteEffectContainer(a, b.Parent); a.EndProperty();
                    }
                    if (b.Text != null)
                    {
                        a.WritePropertyName("effect"); WriteEffectReference(a, b.Text); a.EndProperty();
                    }
                    if (b.Style != null)
                    {
                        a.WritePropertyName("alphaBiLevel"); WriteThresholdModel(a, b.Style); a.EndProperty();
                    }
                    if (b.FillFormat != null)
                    {
                        a.WritePropertyName("alphaCeiling"); WriteEmptyEffectA(a, b.FillFormat); a.EndProperty();
                    }
                    if (b.LineFormat != null)
                    {
                        a.WritePropertyName("alphaFloor"); WriteEmptyEffectB(a, b.LineFormat); a.EndProperty();
                    }
                    if (b.ShadowFormat != null)
                    {
                        a.WritePropertyName("alphaInv"); WriteColorChoice(a, b.ShadowFormat); a.EndProperty();
                    }
                    if (b.Group != null)
                    {
                        a.WritePropertyName("alphaMod"); WriteAlphaModContainer(a, b.Group); a.EndProperty();
                    }
                    if (b.Picture != null)
                    {
                        a.WritePropertyName("alphaModFix"); WriteAlphaModulationEffect(a, b.Picture); a.EndProperty();
                    }
                    if (b.Chart != null)
                    {
                        a.WritePropertyName("alphaOutset"); WriteRadiusEffect(a, b.Chart); a.EndProperty();
                    }
                    if (b.Table != null)
                    {
                        a.WritePropertyName("alphaRepl"); WriteAlphaValueEffect(a, b.Table); a.EndProperty();
                    }
                    if (b.Comment != null)
                    {
                        a.WritePropertyName("biLevel"); WriteThresholdEffect(a, b.Comment); a.EndProperty();
                    }
                    if (b.SmartArt != null)
                    {
                        a.WritePropertyName("blend"); WriteBlendContainer(a, b.SmartArt); a.EndProperty();
                    }
                    if (b.Hyperlink != null)
                    {
                        a.WritePropertyName("blur"); WriteGrowRadiusEffect(a, b.Hyperlink); a.EndProperty();
                    }
                    if (b.MarkerStyle != null)
                    {
                        a.WritePropertyName("clrChange"); WriteColorChangeEffect(a, b.MarkerStyle); a.EndProperty();
                    }
                    if (b.BorderStyle != null)
                    {
                        a.WritePropertyName("clrRepl"); WriteFillColorChoice(a, b.BorderStyle); a.EndProperty();
                    }
                    if (b.FontStyle != null)
                    {
                        a.WritePropertyName("duotone"); WriteOutlineColorChoice(a, b.FontStyle); a.EndProperty();
                    }
                    if (b.ShapeStyle != null)
                    {
                        // fill reuses WriteFillChoiceB, so several fill kinds can appear together
                        // inside one container, just as they can at top level.
                        a.WritePropertyName("fill"); WriteFillChoiceB(a, b.ShapeStyle); a.EndProperty();
                    }
                    if (b.ShapeEffects != null)
                    {
                        a.WritePropertyName("fillOverlay"); WriteFillOverlay(a, b.ShapeEffects); a.EndProperty();
                    }
                    if (b.TextStyle != null)
                    {
                        a.WritePropertyName("glow"); WriteGlowEffect(a, b.TextStyle); a.EndProperty();
                    }
                    if (b.ParagraphStyle != null)
                    {
                        a.WritePropertyName("grayscl"); WriteEmptyEffectC(a, b.ParagraphStyle); a.EndProperty();
                    }
                    if (b.ListStyle != null)
                    {
                        a.WritePropertyName("hsl"); WriteHslEffect(a, b.ListStyle); a.EndProperty();
                    }
                    if (b.LayoutStyle != null)
                    {
                        a.WritePropertyName("innerShdw"); WriteInnerShadowEffect(a, b.LayoutStyle); a.EndProperty();
                    }
                    if (b.AnchorStyle != null)
                    {
                        a.WritePropertyName("lum"); WriteBrightnessContrastEffect(a, b.AnchorStyle); a.EndProperty();
                    }
                    if (b.WidthStyle != null)
                    {
                        a.WritePropertyName("outerShdw"); WriteOuterShadowEffect(a, b.WidthStyle); a.EndProperty();
                    }
                    if (b.HeightStyle != null)
                    {
                        a.WritePropertyName(""); WritePresetShadowEffect(a, b.HeightStyle); a.EndProperty();
                    }
                    if (b.PositionStyle != null)
                    {
                        a.WritePropertyName("reflection"); WriteReflectionEffect(a, b.PositionStyle); a.EndProperty();
                    }
                    if (b.ExtensionStyle != null)
                    {
                        a.WritePropertyName("relOff"); WriteRelativeOffset(a, b.ExtensionStyle); a.EndProperty();
                    }
                    if (b.ExtensionData != null)
                    {
                        a.WritePropertyName("softEdge"); WriteSoftEdge(a, b.ExtensionData); a.EndProperty();
                    }
                    if (b.ExtensionList != null)
                    {
                        a.WritePropertyName("tint"); WriteTint(a, b.ExtensionList); a.EndProperty();
                    }
                    if (b.Extension != null)
                    {
                        a.WritePropertyName("xfrm"); WriteTransform(a, b.Extension); a.EndProperty();
                    }
                    // type is the DefaultKind enum as an integer. It is written even when no
                    // effects are present, so an otherwise empty container still carries type.
                    a.WriteProperty("type", (int)b.DefaultKind);
                    if (b.Description != null)
                    {
                        a.WriteProperty("name", b.Description);
                    }
                }
            a.EndObject();
        }

        /// <summary>
        /// Wraps one effect container under cont. This is one of the paths through which
        /// WriteEffectContainer reaches itself again.
        /// </summary>
        public static void WriteAlphaModContainer(JsonStreamWriter2 a, ShapeGroup b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.ShapeObject != null)
                    {
                        a.WritePropertyName("cont"); WriteEffectContainer(a, b.ShapeObject); a.EndProperty();
                    }
                }
            a.EndObject();
        }

        /// <summary>
        /// Wraps one effect container under cont and always writes blend, the Transform enum as an
        /// integer, for a non-null model. A blend entry with no container still records its mode.
        /// </summary>
        public static void WriteBlendContainer(JsonStreamWriter2 a, ShapeReference2 b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.ShapeObject != null)
                    {
                        a.WritePropertyName("cont"); WriteEffectContainer(a, b.ShapeObject); a.EndProperty();
                    }
                    a.WriteProperty("blend", (int)b.Transform);
                }
            a.EndObject();
        }

        //CT_EffectList
        public static void WriteEffectListItems(JsonStreamWriter2 a, ChartStyle b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Title != null)
                    {
                        a.WritePropertyName("blur"); WriteGrowRadiusEffect(a, b.Title); a.EndProperty();
                    }
                    if (b.PlotArea != null)
                    {
                        a.WritePropertyName("fillOverlay"); WriteFillOverlay(a, b.PlotArea); a.EndProperty();
                    }
                    if (b.Legend != null)
                    {
                        a.WritePropertyName("glow"); WriteGlowEffect(a, b.Legend); a.EndProperty();
                    }
                    if (b.Axis != null)
                    {
                        a.WritePropertyName("innerShdw"); WriteInnerShadowEffect(a, b.Axis); a.EndProperty();
                    }
                    if (b.Series != null)
                    {
                        a.WritePropertyName("outerShdw"); WriteOuterShadowEffect(a, b.Series); a.EndProperty();
                    }
                    if (b.DataLabels != null)
                    {
                        a.WritePropertyName(""); WritePresetShadowEffect(a, b.DataLabels); a.EndProperty();
                    }
                    if (b.Gridlines != null)
                    {
                        a.WritePropertyName("reflection"); WriteReflectionEffect(a, b.Gridlines); a.EndProperty();
                    }
                    if (b.Markers != null)
                    {
                        a.WritePropertyName("softEdge"); WriteSoftEdge(a, b.Markers); a.EndProperty();
                    }
                }
            a.EndObject();
        }

        //CT_EffectProperties
        public static void WriteEffectChoice(JsonStreamWriter2 a, ChartContainer b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.ChartStyle != null)
                    {
                        a.WritePropertyName("effectLst"); WriteEffectListItems(a, b.ChartStyle); a.EndProperty();
                    }
                    if (b.ShapeObject != null)
                    {
                        a.WritePropertyName("effectDag"); WriteEffectContainer(a, b.ShapeObject); a.EndProperty();
                    }
                }
            a.EndObject();
        }

        /// <summary>
        /// Writes an empty object and ignores the shape type argument.
        /// </summary>
        public static void WriteEmptyFormatG(JsonStreamWriter2 a, AutoShapeType2 b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Writes an empty object and ignores the text warp argument.
        /// </summary>
        public static void WriteEmptyFormatH(JsonStreamWriter2 a, TextWarpShape b)
        {
            a.StartObject();
            a.EndObject();
        }

        //CT_GeomGuide
        public static void WriteGuideDefinition(JsonStreamWriter2 a, NameValuePair b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Name != null)
                    {
                        a.WriteProperty("name", b.Name);
                    }
                    if (b.Value != null)
                    {
                        a.WriteProperty("fmla", b.Value);
                    }
                }
            a.EndObject();
        }

        //CT_GeomGuideList
        public static void WriteGuideList(JsonStreamWriter2 a, NameValueList b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Items != null)
                    {
                        if (b.Items.Count > 0)
                        {
                            a.WritePropertyName("gd"); a.StartArray();
                                // Guides are written as unnamed array elements in list order. A
                                // null entry becomes an empty object rather than being dropped.
                                foreach (NameValuePair i in b.Items)
                                {
                                    WriteGuideDefinition(a, i);
                                }
                            a.EndArray(); a.EndProperty();
                        }
                    }
                    a.WriteProperty("dumy", b.IsEnabled);
                }
            a.EndObject();
        }

        //CT_AdjPoint2D
        public static void WritePointCoordinates(JsonStreamWriter2 a, LinkTarget b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Address != null)
                    {
                        a.WriteProperty("x", b.Address);
                    }
                    if (b.DisplayText != null)
                    {
                        a.WriteProperty("y", b.DisplayText);
                    }
                }
            a.EndObject();
        }

        //CT_GeomRect
        public static void WriteGuideRectangle(JsonStreamWriter2 a, FontSettings b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Family != null)
                    {
                        a.WriteProperty("l", b.Family);
                    }
                    if (b.Size != null)
                    {
                        a.WriteProperty("t", b.Size);
                    }
                    if (b.Color != null)
                    {
                        a.WriteProperty("r", b.Color);
                    }
                    if (b.Style != null)
                    {
                        a.WriteProperty("b", b.Style);
                    }
                }
            a.EndObject();
        }

        //CT_XYAdjustHandle
        public static void WriteXYAdjustHandle(JsonStreamWriter2 a, TextStyle b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Link != null)
                    {
                        a.WritePropertyName("pos"); WritePointCoordinates(a, b.Link); a.EndProperty();
                    }
                    if (b.FontFamily != null)
                    {
                        a.WriteProperty("gdRefX", b.FontFamily);
                    }
                    if (b.FontSize != null)
                    {
                        a.WriteProperty("minX", b.FontSize);
                    }
                    if (b.FontColor != null)
                    {
                        a.WriteProperty("maxX", b.FontColor);
                    }
                    if (b.FontStyle != null)
                    {
                        a.WriteProperty("gdRefY", b.FontStyle);
                    }
                    if (b.Alignment != null)
                    {
                        a.WriteProperty("minY", b.Alignment);
                    }
                    if (b.Spacing != null)
                    {
                        a.WriteProperty("maxY", b.Spacing);
                    }
                }
            a.EndObject();
        }

        //CT_PolarAdjustHandle
        public static void WritePolarAdjustHandle(JsonStreamWriter2 a, ParagraphStyle b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Link != null)
                    {
                        a.WritePropertyName("pos"); WritePointCoordinates(a, b.Link); a.EndProperty();
                    }
                    if (b.FontFamily != null)
                    {
                        a.WriteProperty("gdRefR", b.FontFamily);
                    }
                    if (b.FontSize != null)
                    {
                        a.WriteProperty("minR", b.FontSize);
                    }
                    if (b.FontColor != null)
                    {
                        a.WriteProperty("maxR", b.FontColor);
                    }
                    if (b.FontStyle != null)
                    {
                        a.WriteProperty("gdRefAng", b.FontStyle);
                    }
                    if (b.Alignment != null)
                    {
                        a.WriteProperty("minAng", b.Alignment);
                    }
                    if (b.Spacing != null)
                    {
                        a.WriteProperty("maxAng", b.Spacing);
                    }
                }
            a.EndObject();
        }

        //CT_ConnectionSite
        public static void WriteConnectionSite(JsonStreamWriter2 a, LinkedStyle b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.Link != null)
                    {
                        a.WritePropertyName("pos"); WritePointCoordinates(a, b.Link); a.EndProperty();
                    }
                    if (b.Name != null)
                    {
                        a.WriteProperty("ang", b.Name);
                    }
                }
            a.EndObject();
        }

        //CT_AdjustHandleList
        public static void WriteAdjustHandles(JsonStreamWriter2 a, StyleList b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.TextStyles != null)
                    {
                        foreach (TextStyle i in b.TextStyles)
                        {
                            a.WritePropertyName("ahXY"); WriteXYAdjustHandle(a, i); a.EndProperty();
                        }
                    }
                    if (b.ParagraphStyles != null)
                    {
                        foreach (ParagraphStyle i in b.ParagraphStyles)
                        {
                            a.WritePropertyName("ahPolar"); WritePolarAdjustHandle(a, i); a.EndProperty();
                        }
                    }
                }
            a.EndObject();
        }

        //CT_ConnectionSiteList
        public static void WriteConnectionSites(JsonStreamWriter2 a, StyleSet b)
        {
            a.StartObject();
                if (b != null)
                {
                    if (b.LinkedStyles != null)
                    {
                        if (b.LinkedStyles.Count > 0)
                        {
                            a.WritePropertyName("cxn"); a.StartArray();
                                foreach (LinkedStyle i in b.LinkedStyles)
                                {
                                    WriteConnectionSite(a, i);
                                }
                            a.EndArray(); a.EndProperty();
                        }
                    }
                    a.WriteProperty("dumy", b.IsEnabled);
                }
            a.EndObject();
        }

        /// <summary>
        /// Writes id from Width and idx from Height, both unconditionally whenever the model is
        /// non-null.
        /// </summary>
        public static void WriteConnectionReference(JsonStreamWriter2 a, SizePair b)
        {
            a.StartObject();
                if (b != null)
                {
                    a.WriteProperty("id", b.Width);
                    a.WriteProperty("idx", b.Height);
                }
            a.EndObject();
        }
    }
}
