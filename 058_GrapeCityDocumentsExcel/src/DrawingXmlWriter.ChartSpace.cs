/*
 * Turns chart-part object models into JSON through a shared JsonStreamWriter2, with
 * WriteChartSpace as the outermost writer that hands each member to a writer for the chart, its
 * style, colors, print settings, user shapes and extensions. Most methods write one JSON object;
 * some write a bare value or write into an object the caller already opened. A child property is
 * usually written only when its source member is non-null, as WritePropertyName, then the nested
 * writer, then EndProperty. The methods share no state beyond the writer, so JSON property order
 * is the order of the statements.
 */
using System;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    internal partial class DrawingXmlWriter
    {
        /// <summary>
        /// Writes an object with a "data" array holding one entry per data set. Each entry can hold
        /// numDim from Ranges and strDim from Axes, and always holds a numeric id from Order. A
        /// null model, or one whose DataSets list is null or empty, gives an empty object rather
        /// than an empty array.
        /// </summary>
        public static void WriteChartData(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ChartDataModel model)
        {
            writer.StartObject();
            // The three tests short-circuit left to right, so DataSets is only counted once the
            // model is known to be non-null.
            if ((model != null && model.DataSets != null && model.DataSets.Count > 0))
            {
                writer.WritePropertyName("data");

                writer.StartArray();
                foreach (GrapeCity.Documents.Excel.Drawing.OOModels.CategoryDataSet i in model.DataSets)
                {
                    writer.StartObject();
                    // Only a null check here, unlike the strDim test below. An empty Ranges list
                    // still writes "numDim" with an empty array, while an empty Axes list leaves
                    // strDim out entirely.
                    if (i.Ranges != null)
                    {
                        writer.WritePropertyName("numDim");

                        writer.StartArray();
                        foreach (GrapeCity.Documents.Excel.Drawing.OOModels.DataSourceRange j in i.Ranges)
                        {
                            // Each range becomes one array element. WriteFieldA is expected to
                            // write a whole element and not a property, since no name is written
                            // before it.
                            WriteFieldA(writer, j);
                        }
                        writer.EndArray();

                        writer.EndProperty();
                    }
                    if ((i.Axes != null && i.Axes.Count > 0))
                    {
                        writer.WritePropertyName("strDim");

                        writer.StartArray();
                        foreach (GrapeCity.Documents.Excel.Drawing.OOModels.CategoryAxisRange k in i.Axes)
                        {
                            WriteFieldB(writer, k);
                        }
                        writer.EndArray();

                        writer.EndProperty();
                    }
                    // The id is written for every data set even when both arrays were skipped, so
                    // no entry is ever an empty object. Order is widened to double, so an Order of
                    // 3 is written as the number 3.
                    writer.WriteProperty("id", (double)i.Order);

                    writer.EndObject();
                }
                writer.EndArray();

                writer.EndProperty();
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes the chart element object. A null model gives an empty object; otherwise each
        /// child property appears only when its model member is non-null, always in the order
        /// below. The floor, sideWall and backWall entries share WriteSurface, each fed from a
        /// different member. The autoTitleDeleted, plotVisOnly and dispNaAsBlank entries share
        /// WriteBoolElementValue.
        /// </summary>
        public static void WriteChart(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.DrawingModel model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if (model.Layout != null)
                {
                    writer.WritePropertyName("title");

                    WriteTitle(writer, model.Layout);
                    writer.EndProperty();
                }
                if (model.Owner != null)
                {
                    writer.WritePropertyName("autoTitleDeleted");

                    WriteBoolElementValue(writer, model.Owner);
                    writer.EndProperty();
                }
                // pivotFmts needs a non-empty Shapes list. An empty list leaves the property out
                // rather than writing an empty array, and each shape entry becomes one element
                // through WritePivotFormat.
                if ((model.Shapes != null && model.Shapes.Count > 0))
                {
                    writer.WritePropertyName("pivotFmts");

                    writer.StartArray();
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.ShapeEntry i in model.Shapes)
                    {
                        WritePivotFormat(writer, i);
                    }
                    writer.EndArray();

                    writer.EndProperty();
                }
                if (model.Border != null)
                {
                    writer.WritePropertyName("view3D");

                    WriteView3D(writer, model.Border);
                    writer.EndProperty();
                }
                if (model.Fill != null)
                {
                    writer.WritePropertyName("floor");

                    WriteSurface(writer, model.Fill);
                    writer.EndProperty();
                }
                if (model.Line != null)
                {
                    writer.WritePropertyName("sideWall");

                    WriteSurface(writer, model.Line);
                    writer.EndProperty();
                }
                if (model.Shadow != null)
                {
                    writer.WritePropertyName("backWall");

                    WriteSurface(writer, model.Shadow);
                    writer.EndProperty();
                }
                if (model.Container != null)
                {
                    writer.WritePropertyName("plotArea");

                    WritePlotArea(writer, model.Container);
                    writer.EndProperty();
                }
                if (model.Options != null)
                {
                    writer.WritePropertyName("legend");

                    WriteLegend(writer, model.Options);
                    writer.EndProperty();
                }
                if (model.Theme != null)
                {
                    writer.WritePropertyName("plotVisOnly");

                    WriteBoolElementValue(writer, model.Theme);
                    writer.EndProperty();
                }
                if (model.Size != null)
                {
                    writer.WritePropertyName("dispBlanksAs");

                    // dispBlanksAs is written through WriteIntValueI, the only integer-valued
                    // child of the chart object, while the other flags here go through
                    // WriteBoolElementValue.
                    WriteIntValueI(writer, model.Size);
                    writer.EndProperty();
                }
                if (model.Foreground != null)
                {
                    writer.WritePropertyName("dispNaAsBlank");

                    WriteBoolElementValue(writer, model.Foreground);
                    writer.EndProperty();
                }
                if (model.Background != null)
                {
                    writer.WritePropertyName("");

                    WriteBoolElementValue(writer, model.Background);
                    writer.EndProperty();
                }
                if (model.Effects != null)
                {
                    writer.WritePropertyName("extLst");

                    // The extension list is written last, after every other chart child, as one
                    // nested object from WriteExtensionListHolder.
                    WriteExtensionListHolder(writer, model.Effects);
                    writer.EndProperty();
                }
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes a bare integer and not an object, so it only fits as the value of a property the
        /// caller has already named, as WriteChartSpace does for style. The model must be non-null
        /// because Flags is read with no check.
        /// </summary>
        public static void WriteStyleNumber(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions model)
        {
            writer.WriteValue((int)model.Flags);
        }

        /// <summary>
        /// Writes the pivot source object: name from Text, then a double-valued property from Font,
        /// then an extLst array with one element per entry in Runs. A null model gives an empty
        /// object, and an empty Runs list leaves extLst out.
        /// </summary>
        public static void WritePivotSource(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.TextModel model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if (model.Text != null)
                {
                    writer.WriteProperty("name", model.Text);
                }
                if (model.Font != null)
                {
                    writer.WritePropertyName("");

                    WriteDoubleValue(writer, model.Font);
                    writer.EndProperty();
                }
                if ((model.Runs != null && model.Runs.Count > 0))
                {
                    writer.WritePropertyName("extLst");

                    writer.StartArray();
                    // Each list entry goes through WriteExtensionListHolder as one array element,
                    // so the array length equals the Runs count.
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList i in model.Runs)
                    {
                        WriteExtensionListHolder(writer, i);
                    }
                    writer.EndArray();

                    writer.EndProperty();
                }
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes up to five optional bool elements. chartObject, data, formatting, selection and
        /// userInterface come from Primary, Secondary, Tertiary, Quaternary and Background in that
        /// order. A null model, or one with all five members null, gives an empty object.
        /// </summary>
        public static void WriteProtection(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ColorSet model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if (model.Primary != null)
                {
                    writer.WritePropertyName("chartObject");

                    WriteBoolElementValue(writer, model.Primary);
                    writer.EndProperty();
                }
                if (model.Secondary != null)
                {
                    writer.WritePropertyName("data");

                    WriteBoolElementValue(writer, model.Secondary);
                    writer.EndProperty();
                }
                if (model.Tertiary != null)
                {
                    writer.WritePropertyName("formatting");

                    WriteBoolElementValue(writer, model.Tertiary);
                    writer.EndProperty();
                }
                if (model.Quaternary != null)
                {
                    writer.WritePropertyName("selection");

                    WriteBoolElementValue(writer, model.Quaternary);
                    writer.EndProperty();
                }
                if (model.Background != null)
                {
                    writer.WritePropertyName("userInterface");

                    WriteBoolElementValue(writer, model.Background);
                    writer.EndProperty();
                }
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes the header and footer object. The six text entries each appear only when their
        /// string is non-null; an empty string is still written, because only null is tested.
        /// </summary>
        public static void WriteHeaderFooter(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.PrintSettings model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if (model.Header != null)
                {
                    writer.WriteProperty("oddHeader", model.Header);
                }
                if (model.Footer != null)
                {
                    writer.WriteProperty("oddFooter", model.Footer);
                }
                if (model.Prefix != null)
                {
                    writer.WriteProperty("evenHeader", model.Prefix);
                }
                if (model.Suffix != null)
                {
                    writer.WriteProperty("evenFooter", model.Suffix);
                }
                if (model.Label != null)
                {
                    writer.WriteProperty("firstHeader", model.Label);
                }
                if (model.Caption != null)
                {
                    writer.WriteProperty("firstFooter", model.Caption);
                }
                // alignWithMargins is written for every non-null model, whether its value is true
                // or false, unlike the two flags below.
                writer.WriteProperty("alignWithMargins", model.ShowGridlines);
                // These two flags are written only when true. For example, ShowHeaders false with
                // ShowFormulas true writes differentFirst alone, so here a missing flag in the
                // output means false.
                if (model.ShowHeaders != false)
                {
                    writer.WriteProperty("differentOddEven", model.ShowHeaders);
                }
                if (model.ShowFormulas != false)
                {
                    writer.WriteProperty("differentFirst", model.ShowFormulas);
                }
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes six margin values for every non-null model, with no member optional. A null model
        /// gives an empty object. The keys and the members they read are paired exactly as listed
        /// below.
        /// </summary>
        public static void WritePageMargins(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.Margins2 model)
        {
            writer.StartObject();
            if ((model != null))
            {
                writer.WriteProperty("l", model.Top);
                writer.WriteProperty("r", model.Bottom);
                writer.WriteProperty("t", model.Left);
                writer.WriteProperty("b", model.Right);
                writer.WriteProperty("header", model.HeaderMargin);
                writer.WriteProperty("footer", model.FooterMargin);
            }
            writer.EndObject();

        }

        /// <summary>
        /// Ignores its model entirely and always writes an empty object, even when the model is
        /// null.
        /// </summary>
        public static void WriteEmptyPrintPart(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.PageOrientation2 model)
        {
            writer.StartObject();
            writer.EndObject();

        }

        /// <summary>
        /// Writes the external data object: autoUpdate as a bool element from Owner and id from
        /// Text, each only when non-null. A null model gives an empty object.
        /// </summary>
        public static void WriteExternalData(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.DataLabel model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if (model.Owner != null)
                {
                    writer.WritePropertyName("autoUpdate");

                    WriteBoolElementValue(writer, model.Owner);
                    writer.EndProperty();
                }
                if (model.Text != null)
                {
                    writer.WriteProperty("id", model.Text);
                }
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes every page setup value for a non-null model, with no optional entries. Scale,
        /// Zoom and PrintScale are widened to double, ViewMode is cast to int, and the remaining
        /// members are passed through as declared.
        /// </summary>
        public static void WritePageSetup(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ViewSettings model)
        {
            writer.StartObject();
            if ((model != null))
            {
                writer.WriteProperty("paperSize", (double)model.Scale);
                writer.WriteProperty("firstPageNumber", (double)model.Zoom);
                writer.WriteProperty("orientation", (int)model.ViewMode);
                writer.WriteProperty("blackAndWhite", model.ShowGrid);
                writer.WriteProperty("draft", model.ShowRuler);
                writer.WriteProperty("useFirstPageNumber", model.ShowHeadings);
                writer.WriteProperty("horizontalDpi", model.PageWidth);
                writer.WriteProperty("verticalDpi", model.PageHeight);
                writer.WriteProperty("copies", (double)model.PrintScale);
            }
            writer.EndObject();

        }

        /// <summary>
        /// Builds the print settings object from WriteHeaderFooter, WritePageMargins and
        /// WritePageSetup, plus legacyDrawingHF through WriteIdReference. Each appears only when
        /// its member is non-null, in this fixed order, and a null model gives an empty object.
        /// </summary>
        public static void WritePrintSettings(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ExportOptions model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if (model.Print != null)
                {
                    writer.WritePropertyName("headerFooter");

                    WriteHeaderFooter(writer, model.Print);
                    writer.EndProperty();
                }
                if (model.Margins != null)
                {
                    writer.WritePropertyName("pageMargins");

                    WritePageMargins(writer, model.Margins);
                    writer.EndProperty();
                }
                if (model.View != null)
                {
                    writer.WritePropertyName("pageSetup");

                    WritePageSetup(writer, model.View);
                    writer.EndProperty();
                }
                if (model.Stroke != null)
                {
                    writer.WritePropertyName("legacyDrawingHF");

                    WriteIdReference(writer, model.Stroke);
                    writer.EndProperty();
                }
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes one luminance variation: lumMod from StartArrow and lumOff from EndArrow, each
        /// optional, so both null gives an empty object. The model itself is read without a null
        /// check, so callers must pass a non-null one.
        /// </summary>
        public static void WriteLuminanceVariation(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.LineEnds model)
        {
            writer.StartObject();
            if ((model.StartArrow != null))
            {
                writer.WritePropertyName("lumMod");

                WriteBaseValue(writer, model.StartArrow);
                writer.EndProperty();
            }
            if ((model.EndArrow != null))
            {
                writer.WritePropertyName("lumOff");

                WriteBaseValue(writer, model.EndArrow);
                writer.EndProperty();
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes a chart color style: a schemeClr array with one WriteSrgbColor element per run, a
        /// variation array with one WriteLuminanceVariation element per entry, and then an
        /// attribute object that is always present. The model is read without a null check, so it
        /// must be non-null.
        /// </summary>
        public static void WriteColorStyle(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.RichText2 model)
        {
            writer.StartObject();
            if ((model.Runs != null && model.Runs.Count > 0))
            {
                writer.WritePropertyName("schemeClr");

                writer.StartArray();
                foreach (GrapeCity.Documents.Excel.Drawing.OOModels.DrawingContainerLite i in model.Runs)
                {
                    WriteSrgbColor(writer, i);
                }
                writer.EndArray();

                writer.EndProperty();
            }
            // As with schemeClr, an empty list leaves the property out, so a model with no runs
            // and no variations writes only the attribute object.
            if ((model.LineEnds != null && model.LineEnds.Count > 0))
            {
                writer.WritePropertyName("variation");

                writer.StartArray();
                foreach (GrapeCity.Documents.Excel.Drawing.OOModels.LineEnds j in model.LineEnds)
                {
                    WriteLuminanceVariation(writer, j);
                }
                writer.EndArray();

                writer.EndProperty();
            }
            // The attribute object is written unconditionally and last. It holds two fixed
            // namespace strings under cs and a, then meth from Language and id from Text, with no
            // null test on either.
            writer.WritePropertyName("attribute");

            writer.StartObject();
            writer.WriteProperty("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle");
            writer.WriteProperty("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
            writer.WriteProperty("meth", model.Language);
            writer.WriteProperty("id", model.Text);
            writer.EndObject();

            writer.EndProperty();
            writer.EndObject();

        }

        /// <summary>
        /// Compares Caption to "auto" with string.Equals, which is ordinal and case-sensitive.
        /// "auto" writes the number 0 as val, while "Auto" or any other string is written as a
        /// string, so the JSON type of val depends on the input.
        /// </summary>
        public static void WriteColorValue(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ChartLayers model)
        {
            writer.StartObject();
            if (string.Equals(model.Caption, "auto"))
            {
                writer.WriteProperty("val", 0);
            }
            else
            {
                writer.WriteProperty("val", model.Caption);
            }
            writer.EndObject();

        }

        /// <summary>
        /// Wraps the val object from WriteColorValue under a styleClr property. A Caption of "auto"
        /// therefore ends up as styleClr holding val 0. The model must be non-null, since
        /// WriteColorValue reads Caption directly.
        /// </summary>
        public static void WriteStyleColor(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ChartLayers model)
        {
            writer.StartObject();
            writer.WritePropertyName("styleClr");

            WriteColorValue(writer, model);
            writer.EndObject();

        }

        /// <summary>
        /// Writes one style reference. idx is always present, with ZOrder widened to double. HSL
        /// color transforms from Shadow and ColorProp from Scene through WriteStyleColor are
        /// optional. The model is read without a null check, so it must be non-null.
        /// </summary>
        public static void WriteStyleReference(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeStyle2 model)
        {
            writer.StartObject();
            writer.WriteProperty("idx", (double)model.ZOrder);
            if ((model.Shadow != null))
            {
                writer.WritePropertyName("");

                WriteHslColorTransforms(writer, model.Shadow);
                writer.EndProperty();
            }
            if ((model.Scene != null))
            {
                writer.WritePropertyName("ColorProp");

                WriteStyleColor(writer, model.Scene);
                writer.EndProperty();
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes a one-property object holding mods from AltText. WriteShapeStyle calls it only
        /// when AltText is non-null, and it is written there under the attribute name.
        /// </summary>
        public static void WriteColorModifiers(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOptions2 model)
        {
            writer.StartObject();
            writer.WriteProperty("mods", model.AltText);
            writer.EndObject();

        }

        /// <summary>
        /// Writes one chart style entry. lnRef, fillRef and effectRef share WriteStyleReference,
        /// each fed from a different member. fontRef uses the text character reference writer, and
        /// the shape, run and body properties follow. Every part is optional, and the model must be
        /// non-null.
        /// </summary>
        public static void WriteShapeStyle(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOptions2 model)
        {
            writer.StartObject();
            if ((model.AltText != null))
            {
                writer.WritePropertyName("attribute");

                WriteColorModifiers(writer, model);
                writer.EndProperty();
            }
            if ((model.Style != null))
            {
                writer.WritePropertyName("lnRef");

                WriteStyleReference(writer, model.Style);
                writer.EndProperty();
            }
            if ((model.FillSettings != null))
            {
                writer.WritePropertyName("fillRef");

                WriteStyleReference(writer, model.FillSettings);
                writer.EndProperty();
            }
            if ((model.LineSettings != null))
            {
                writer.WritePropertyName("effectRef");

                WriteStyleReference(writer, model.LineSettings);
                writer.EndProperty();
            }
            if ((model.TextStyle != null))
            {
                writer.WritePropertyName("fontRef");

                WriteTextCharacterReference(writer, model.TextStyle);
                writer.EndProperty();
            }
            if ((model.Heading != null))
            {
                writer.WritePropertyName("spPr");

                WriteShapeProperties(writer, model.Heading);
                writer.EndProperty();
            }
            if ((model.Body != null))
            {
                writer.WritePropertyName("defRPr");

                WriteRunProperties(writer, model.Body);
                writer.EndProperty();
            }
            if ((model.LegendInfo != null))
            {
                writer.WritePropertyName("bodyPr");

                WriteBodyProperties(writer, model.LegendInfo);
                writer.EndProperty();
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes the marker layout: symbol is the ToString form of Locks and size is Priority cast
        /// to int, both always present. The model must be non-null because both members are read
        /// with no check.
        /// </summary>
        public static void WriteMarkerLayout(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeLocks model)
        {
            writer.StartObject();
            writer.WriteProperty("symbol", model.Locks.ToString());

            writer.WriteProperty("size", (int)model.Priority);
            writer.EndObject();

        }

        /// <summary>
        /// Writes the namespace attribute object: the two namespace constants and a numeric id. The
        /// uint id is widened to double, which holds every uint value exactly, since all are below
        /// 2^53.
        /// </summary>
        public static void WriteNamespaceAttributes(JsonStreamWriter2 writer, uint id)
        {
            writer.StartObject();
            writer.WriteProperty("cs", ChartStyleNamespace);

            writer.WriteProperty("a", DrawingNamespace);

            writer.WriteProperty("id", (double)id);
            writer.EndObject();

        }

        /// <summary>
        /// Writes the full chart style element object. The attribute entry is always first, then
        /// each named style part appears only when its member is non-null, in the fixed
        /// alphabetical order below. The model is read without a null check and must be non-null.
        /// </summary>
        public static void WriteChartStyleElements(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions model)
        {
            writer.StartObject();
            writer.WritePropertyName("attribute");

            // Version is the only value that reaches the attribute object here; the namespace
            // strings come from constants inside WriteNamespaceAttributes.
            WriteNamespaceAttributes(writer, model.Version);
            writer.EndProperty();
            if ((model.Title != null))
            {
                writer.WritePropertyName("axisTitle");

                WriteShapeStyle(writer, model.Title);
                writer.EndProperty();
            }
            if ((model.Subtitle != null))
            {
                writer.WritePropertyName("categoryAxis");

                WriteShapeStyle(writer, model.Subtitle);
                writer.EndProperty();
            }
            if ((model.Legend != null))
            {
                writer.WritePropertyName("chartArea");

                WriteShapeStyle(writer, model.Legend);
                writer.EndProperty();
            }
            if ((model.Axis != null))
            {
                writer.WritePropertyName("dataLabel");

                WriteShapeStyle(writer, model.Axis);
                writer.EndProperty();
            }
            if ((model.XAxis != null))
            {
                writer.WritePropertyName("dataLabelCallout");

                WriteShapeStyle(writer, model.XAxis);
                writer.EndProperty();
            }
            if ((model.YAxis != null))
            {
                writer.WritePropertyName("dataPoint");

                WriteShapeStyle(writer, model.YAxis);
                writer.EndProperty();
            }
            if ((model.ZAxis != null))
            {
                writer.WritePropertyName("dataPoint3D");

                WriteShapeStyle(writer, model.ZAxis);
                writer.EndProperty();
            }
            if ((model.Grid != null))
            {
                writer.WritePropertyName("dataPointLine");

                WriteShapeStyle(writer, model.Grid);
                writer.EndProperty();
            }
            if ((model.Series != null))
            {
                writer.WritePropertyName("dataPointMarker");

                WriteShapeStyle(writer, model.Series);
                writer.EndProperty();
            }
            // dataPointMarkerLayout is the only entry in this list not written by WriteShapeStyle.
            // It takes the Plot member, a ShapeLocks, through WriteMarkerLayout, so it carries
            // symbol and size instead of style references.
            if ((model.Plot != null))
            {
                writer.WritePropertyName("dataPointMarkerLayout");

                WriteMarkerLayout(writer, model.Plot);
                writer.EndProperty();
            }
            if ((model.Labels != null))
            {
                writer.WritePropertyName("dataPointWireframe");

                WriteShapeStyle(writer, model.Labels);
                writer.EndProperty();
            }
            if ((model.Ticks != null))
            {
                writer.WritePropertyName("dataTable");

                WriteShapeStyle(writer, model.Ticks);
                writer.EndProperty();
            }
            if ((model.Markers != null))
            {
                writer.WritePropertyName("downBar");

                WriteShapeStyle(writer, model.Markers);
                writer.EndProperty();
            }
            if ((model.Lines != null))
            {
                writer.WritePropertyName("dropLine");

                WriteShapeStyle(writer, model.Lines);
                writer.EndProperty();
            }
            if ((model.Areas != null))
            {
                writer.WritePropertyName("errorBar");

                WriteShapeStyle(writer, model.Areas);
                writer.EndProperty();
            }
            if ((model.Bars != null))
            {
                writer.WritePropertyName("floor");

                WriteShapeStyle(writer, model.Bars);
                writer.EndProperty();
            }
            if ((model.Pies != null))
            {
                writer.WritePropertyName("gridlineMajor");

                WriteShapeStyle(writer, model.Pies);
                writer.EndProperty();
            }
            if ((model.Rings != null))
            {
                writer.WritePropertyName("gridlineMinor");

                WriteShapeStyle(writer, model.Rings);
                writer.EndProperty();
            }
            if ((model.Bubbles != null))
            {
                writer.WritePropertyName("hiLoLine");

                WriteShapeStyle(writer, model.Bubbles);
                writer.EndProperty();
            }
            if ((model.Stocks != null))
            {
                writer.WritePropertyName("leaderLine");

                WriteShapeStyle(writer, model.Stocks);
                writer.EndProperty();
            }
            if ((model.Ranges != null))
            {
                writer.WritePropertyName("legend");

                WriteShapeStyle(writer, model.Ranges);
                writer.EndProperty();
            }
            if ((model.Errors != null))
            {
                writer.WritePropertyName("plotArea");

                WriteShapeStyle(writer, model.Errors);
                writer.EndProperty();
            }
            if ((model.Trends != null))
            {
                writer.WritePropertyName("plotArea3D");

                WriteShapeStyle(writer, model.Trends);
                writer.EndProperty();
            }
            if ((model.Callouts != null))
            {
                writer.WritePropertyName("seriesAxis");

                WriteShapeStyle(writer, model.Callouts);
                writer.EndProperty();
            }
            if ((model.Notes != null))
            {
                writer.WritePropertyName("seriesLine");

                WriteShapeStyle(writer, model.Notes);
                writer.EndProperty();
            }
            if ((model.Tooltips != null))
            {
                writer.WritePropertyName("title");

                WriteShapeStyle(writer, model.Tooltips);
                writer.EndProperty();
            }
            if ((model.Highlights != null))
            {
                writer.WritePropertyName("trendline");

                WriteShapeStyle(writer, model.Highlights);
                writer.EndProperty();
            }
            if ((model.Animations != null))
            {
                writer.WritePropertyName("trendlineLabel");

                WriteShapeStyle(writer, model.Animations);
                writer.EndProperty();
            }
            if ((model.Shadows != null))
            {
                writer.WritePropertyName("upBar");

                WriteShapeStyle(writer, model.Shadows);
                writer.EndProperty();
            }
            if ((model.Borders != null))
            {
                writer.WritePropertyName("valueAxis");

                WriteShapeStyle(writer, model.Borders);
                writer.EndProperty();
            }
            if ((model.Fills != null))
            {
                writer.WritePropertyName("wall");

                WriteShapeStyle(writer, model.Fills);
                writer.EndProperty();
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes the top-level chart space object and dispatches each member to its writer. The
        /// chart width and height are passed through unchanged to the user shape writers. A null
        /// model gives an empty object. Which properties appear depends on whether the chart is of
        /// an extended kind.
        /// </summary>
        public static void WriteChartSpace(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ChartPartModel model, double chartWidth, double chartHeight)
        {
            writer.StartObject();
            if ((model != null))
            {
                bool flag = false;
                // This reads model.Background.Container before the later null test on Background.
                // Background must therefore be non-null whenever the model is, or this line
                // throws.
                flag = ChartTypeHelper.HasExtendedChartKind(model.Background.Container);
                // date1904 and lang are written only for charts that are not of the extended kind,
                // each also needing its member to be non-null.
                if (((!flag && model.TitleModel != null)))
                {
                    writer.WritePropertyName("date1904");

                    WriteBoolElementValue(writer, model.TitleModel);
                    writer.EndProperty();
                }
                if (((!flag && model.Legend != null)))
                {
                    writer.WritePropertyName("lang");

                    WriteCellValue(writer, model.Legend);
                    writer.EndProperty();
                }
                if ((model.Caption != null))
                {
                    writer.WritePropertyName("roundedCorners");

                    WriteBoolElementValue(writer, model.Caption);
                    writer.EndProperty();
                }
                if ((model.ChartArea != null))
                {
                    writer.WritePropertyName("style");

                    // The same style property holds different shapes by chart kind. Extended
                    // charts get the full style element object, and other charts get a bare number
                    // from WriteStyleNumber.
                    if (flag)
                    {
                        WriteChartStyleElements(writer, model.ChartArea);
                    }
                    else
                    {
                        WriteStyleNumber(writer, model.ChartArea);
                    }
                    writer.EndProperty();
                }
                // Written for every non-extended chart, whatever the value of HasStyle; it is
                // never written for extended charts.
                if ((!flag))
                {
                    writer.WriteProperty("alternatContentSet", model.HasStyle);
                }
                if ((model.Label != null))
                {
                    // alternateContent is a plain property taken from Label. It is written for
                    // both chart kinds whenever Label is non-null.
                    writer.WriteProperty("alternateContent", model.Label);
                }
                if ((model.AxisSet != null))
                {
                    writer.WritePropertyName("clrMapOvr");

                    WriteColorMap(writer, model.AxisSet);
                    writer.EndProperty();
                }
                if ((model.DataTable != null))
                {
                    writer.WritePropertyName("pivotSource");

                    WritePivotSource(writer, model.DataTable);
                    writer.EndProperty();
                }
                if ((model.GridlineSet != null))
                {
                    writer.WritePropertyName("protection");

                    WriteProtection(writer, model.GridlineSet);
                    writer.EndProperty();
                }
                // chartData is the reverse of date1904 and lang: it is written only for the
                // extended kind, and only when DataLabels is non-null.
                if (flag && model.DataLabels != null)
                {
                    writer.WritePropertyName("chartData");

                    WriteChartData(writer, model.DataLabels);
                    writer.EndProperty();
                }

                if ((model.Background != null))
                {
                    writer.WritePropertyName("chart");

                    // The chart object goes through WriteChart, which is null-safe inside. The
                    // test here still decides whether the chart property appears at all.
                    WriteChart(writer, model.Background);
                    writer.EndProperty();
                }
                if ((model.ColorScheme != null))
                {
                    writer.WritePropertyName("colors");

                    WriteColorStyle(writer, model.ColorScheme);
                    writer.EndProperty();
                }
                if ((model.Fill != null))
                {
                    writer.WritePropertyName("spPr");

                    WriteShapeProperties(writer, model.Fill);
                    writer.EndProperty();
                }
                if ((model.Effects != null))
                {
                    writer.WritePropertyName("txPr");

                    WriteTextBody(writer, model.Effects);
                    writer.EndProperty();
                }
                if ((model.Layout != null))
                {
                    writer.WritePropertyName("externalData");

                    WriteExternalData(writer, model.Layout);
                    writer.EndProperty();
                }
                if ((model.Theme != null))
                {
                    writer.WritePropertyName("printSettings");

                    WritePrintSettings(writer, model.Theme);
                    writer.EndProperty();
                }
                // userShapes is an array opened and closed here. WriteUserShapes writes bare
                // elements into it, so the array can be empty when no segment has geometry or
                // chart content.
                if ((model.Text != null))
                {
                    writer.WritePropertyName("userShapes");

                    writer.StartArray();
                    WriteUserShapes(writer, model.Text, chartWidth, chartHeight);
                    writer.EndArray();

                    writer.EndProperty();
                }
                if ((model.Transform != null))
                {
                    writer.WritePropertyName("extLst");

                    WriteExtensionListHolder(writer, model.Transform);
                    writer.EndProperty();
                }
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes into an object the caller has already opened; this method neither starts nor ends
        /// one. useAnimation appears only when Visible has a value, and a non-null Series adds a
        /// hoverStyle property. The model must be non-null.
        /// </summary>
        public static void WriteAnimation(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartNode model)
        {
            if (model.Visible != null)
            {
                // The cast to bool cannot fail here, because the null test just above ensures that
                // Visible has a value.
                writer.WriteProperty("useAnimation", (bool)model.Visible);
            }
            if (model.Series != null)
            {
                WriteHoverStyle(writer, model.Series);
            }
        }

        /// <summary>
        /// Unlike the writers above, this one writes its own property name and object and never
        /// calls EndProperty. The caller must therefore be inside an open object. Color is skipped
        /// when null or empty, and the numeric and bool fields only when they have values.
        /// </summary>
        public static void WriteHoverStyle(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartElement model)
        {
            writer.WritePropertyName("hoverStyle");
            writer.StartObject();
            if (model.Layout != null)
            {
                // The border style comes first and adds its own borderStyle property inside
                // hoverStyle.
                WriteBorderStyle(writer, model.Layout);
            }
            if (!string.IsNullOrEmpty(model.Title))
            {
                writer.WriteProperty("color", model.Title);
            }
            if (model.Weight != null)
            {
                writer.WriteProperty("transparency", model.Weight.Value);
            }
            if (model.Enabled != null)
            {
                writer.WriteProperty("applyHoverStyle", (bool)model.Enabled);
            }
            if (model.Border != null)
            {
                // A symbol style nests a second borderStyle of its own. A hover style can
                // therefore hold borderStyle twice: once directly and once inside symbolStyle.
                WriteSymbolStyle(writer, model.Border);
            }
            writer.EndObject();
        }

        /// <summary>
        /// Writes a borderStyle property holding up to four optional fields. Width, transparency
        /// and dashStyle are written from Value only when each has a value, and color is skipped
        /// for null or empty strings. When nothing is set, an empty object is still written under
        /// the name.
        /// </summary>
        public static void WriteBorderStyle(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartPosition model)
        {
            writer.WritePropertyName("borderStyle");
            writer.StartObject();
            if (model.X != null)
            {
                writer.WriteProperty("width", model.X.Value);
            }
            if (!string.IsNullOrEmpty(model.Text))
            {
                writer.WriteProperty("color", model.Text);
            }
            if (model.Y != null)
            {
                writer.WriteProperty("transparency", model.Y.Value);
            }
            if (model.Index != null)
            {
                writer.WriteProperty("dashStyle", model.Index.Value);
            }
            writer.EndObject();
        }

        /// <summary>
        /// Writes a symbolStyle property with an optional color, transparency and nested
        /// borderStyle. It follows the same rule as the other hover writers, writing its own name
        /// and no EndProperty.
        /// </summary>
        public static void WriteSymbolStyle(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartBorder model)
        {
            writer.WritePropertyName("symbolStyle");
            writer.StartObject();
            if (!string.IsNullOrEmpty(model.Style))
            {
                writer.WriteProperty("color", model.Style);
            }
            if (model.Width != null)
            {
                writer.WriteProperty("transparency", model.Width.Value);
            }
            if (model.Position != null)
            {
                WriteBorderStyle(writer, model.Position);
            }
            writer.EndObject();
        }

        /// <summary>
        /// Writes an ext array with one element per series through WriteDataLabelsExtensionItem,
        /// then dumy from IsStacked. The dumy entry is always written for a non-null model, so only
        /// a null model gives an empty object.
        /// </summary>
        public static void WriteDataLabelsExtensions(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.SeriesCollection model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if ((model.Series != null && model.Series.Count > 0))
                {
                    writer.WritePropertyName("ext");

                    writer.StartArray();
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.Series i in model.Series)
                    {
                        WriteDataLabelsExtensionItem(writer, i);
                    }
                    writer.EndArray();

                    writer.EndProperty();
                }
                writer.WriteProperty("dumy", model.IsStacked);
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes one data label extension item: layout from Identity, dlblFieldTable from Points,
        /// showDataLabelsRange from Format and uri from Name. Each appears only when non-null, and
        /// a null item gives an empty object.
        /// </summary>
        public static void WriteDataLabelsExtensionItem(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.Series model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if ((model.Identity != null))
                {
                    writer.WritePropertyName("layout");

                    WriteLayout(writer, model.Identity);
                    writer.EndProperty();
                }
                if (model.Points != null)
                {
                    writer.WritePropertyName("dlblFieldTable");

                    WriteDataLabelFieldTable(writer, model.Points);
                    writer.EndProperty();
                }
                if (model.Format != null)
                {
                    writer.WritePropertyName("showDataLabelsRange");

                    WriteBoolElementValue(writer, model.Format);
                    writer.EndProperty();
                }
                if (model.Name != null)
                {
                    writer.WriteProperty("uri", model.Name);
                }
            }
            writer.EndObject();

        }

        /// <summary>
        /// Same shape as WriteDataLabelsExtensions, but over Extensions, with dumy taken from
        /// IsLoaded. Each element goes through WriteDataLabelExtension, and an empty list leaves
        /// ext out.
        /// </summary>
        public static void WriteDataLabelsContainer(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList2 model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if ((model.Extensions != null && model.Extensions.Count > 0))
                {
                    writer.WritePropertyName("ext");

                    writer.StartArray();
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionItem i in model.Extensions)
                    {
                        WriteDataLabelExtension(writer, i);
                    }
                    writer.EndArray();

                    writer.EndProperty();
                }
                writer.WriteProperty("dumy", model.IsLoaded);
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes one data label extension entry: layout, showDataLabelsRange, showLeaderLines,
        /// leaderLines through WriteDropLines, spPr and uri. Each is optional and appears in this
        /// order, and a null entry gives an empty object.
        /// </summary>
        public static void WriteDataLabelExtension(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionItem model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if ((model.Reference != null))
                {
                    writer.WritePropertyName("layout");

                    WriteLayout(writer, model.Reference);
                    writer.EndProperty();
                }
                if (model.Body != null)
                {
                    writer.WritePropertyName("showDataLabelsRange");

                    WriteBoolElementValue(writer, model.Body);
                    writer.EndProperty();
                }
                if (model.Content != null)
                {
                    writer.WritePropertyName("showLeaderLines");

                    WriteBoolElementValue(writer, model.Content);
                    writer.EndProperty();
                }
                if (model.Options != null)
                {
                    writer.WritePropertyName("leaderLines");

                    WriteDropLines(writer, model.Options);
                    writer.EndProperty();
                }
                if (model.ItemFill != null)
                {
                    writer.WritePropertyName("spPr");

                    WriteShapeProperties(writer, model.ItemFill);
                    writer.EndProperty();
                }
                if (model.Uri != null)
                {
                    writer.WriteProperty("uri", model.Uri);
                }
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes bare user shape elements into the array the caller has opened, and never opens or
        /// closes one itself. For each segment, geometry wins over chart content, and a segment
        /// with neither is skipped. Range segments are all written before sized segments. The model
        /// must be non-null, since Runs is read with no check.
        /// </summary>
        public static void WriteUserShapes(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.RichText model, double chartWidth, double chartHeight)
        {
            if ((model.Runs != null))
            {
                if (model.Runs.RangeSegments != null && model.Runs.RangeSegments.Count > 0)
                {
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.RangeSegment i in model.Runs.RangeSegments)
                    {
                        // The explicit cast to AnchoredShape throws at runtime unless every
                        // RangeSegment in the list really is an AnchoredShape. Such segments go to
                        // the anchored chart writer.
                        if (((GrapeCity.Documents.Excel.Drawing.OOModels.AnchoredShape)i).Geometry != null)
                        {
                            UserShapeWriter.WriteAnchoredChart(i, writer, chartWidth, chartHeight);
                        }
                        else if (i.Chart != null)
                        {
                            PictureConverter.WriteImageShape(i, writer, chartWidth, chartHeight);
                        }
                    }
                }
                // Sized segments follow the range segments. With two range and one sized segment,
                // the output holds the two range shapes first, then the sized one, whatever their
                // order in the document.
                if (model.Runs.SizedSegments != null && model.Runs.SizedSegments.Count > 0)
                {
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.SizedSegment j in model.Runs.SizedSegments)
                    {
                        if (j.Geometry != null)
                        {
                            UserShapeWriter.WriteAnchoredChart(j, writer, chartWidth, chartHeight);
                        }
                        else if (j.Chart != null)
                        {
                            PictureConverter.WriteImageShape(j, writer, chartWidth, chartHeight);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the fields every series shares: idx, order, tx, spPr, marker, a dPt array, data
        /// labels, a trendline array, an errBars array and extLst, each optional. WriteBarSeries
        /// and WriteScatterSeries repeat this same sequence after writing their own two data
        /// sources.
        /// </summary>
        public static void WriteSeriesCommon(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if (model.PrimaryAxis != null)
                {
                    writer.WritePropertyName("idx");

                    WriteDoubleValue(writer, model.PrimaryAxis);
                    writer.EndProperty();
                }
                if (model.SecondaryAxis != null)
                {
                    writer.WritePropertyName("order");

                    WriteDoubleValue(writer, model.SecondaryAxis);
                    writer.EndProperty();
                }
                if (model.PlotFormat != null)
                {
                    writer.WritePropertyName("tx");

                    WriteSeriesTextValue(writer, model.PlotFormat);
                    writer.EndProperty();
                }
                if (model.Fill != null)
                {
                    writer.WritePropertyName("spPr");

                    WriteShapeProperties(writer, model.Fill);
                    writer.EndProperty();
                }
                if (model.Layout != null)
                {
                    writer.WritePropertyName("marker");

                    WriteMarker(writer, model.Layout);
                    writer.EndProperty();
                }
                // dPt, trendline and errBars each need a non-empty list. An empty list leaves the
                // property out, and each item becomes one array element.
                if ((model.ChartGroups != null && model.ChartGroups.Count > 0))
                {
                    writer.WritePropertyName("dPt");

                    writer.StartArray();
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.ComplexShape i in model.ChartGroups)
                    {
                        WriteDataPoint(writer, i);
                    }
                    writer.EndArray();

                    writer.EndProperty();
                }
                if ((model.Frame != null))
                {
                    writer.WritePropertyName("");

                    WriteDataLabels(writer, model.Frame);
                    writer.EndProperty();
                }
                if ((model.Drawings != null && model.Drawings.Count > 0))
                {
                    writer.WritePropertyName("trendline");

                    writer.StartArray();
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.SeriesFrame j in model.Drawings)
                    {
                        WriteTrendline(writer, j);
                    }
                    writer.EndArray();

                    writer.EndProperty();
                }
                if ((model.Labels != null && model.Labels.Count > 0))
                {
                    writer.WritePropertyName("errBars");

                    writer.StartArray();
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.SeriesRoot k in model.Labels)
                    {
                        WriteErrorBars(writer, k);
                    }
                    writer.EndArray();

                    writer.EndProperty();
                }
                if ((model.Transform != null))
                {
                    writer.WritePropertyName("extLst");

                    WriteExtensionListHolder(writer, model.Transform);
                    writer.EndProperty();
                }
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes a bar-style series: cat from PrimaryAxis through WriteChartDataSource and val
        /// from SecondaryAxis through WriteNumberSource, then the shared series fields. A null
        /// model gives an empty object.
        /// </summary>
        public static void WriteBarSeries(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.BarPlotAreaModel model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if ((model.PrimaryAxis != null))
                {
                    writer.WritePropertyName("cat");

                    WriteChartDataSource(writer, model.PrimaryAxis);
                    writer.EndProperty();
                }
                if ((model.SecondaryAxis != null))
                {
                    writer.WritePropertyName("val");

                    WriteNumberSource(writer, model.SecondaryAxis);
                    writer.EndProperty();
                }
                // The cast reads the PlotAreaModel member. That differs from model.PrimaryAxis
                // above only if BarPlotAreaModel hides the base property with its own; otherwise
                // both read the same value.
                if ((((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)model).PrimaryAxis != null))
                {
                    writer.WritePropertyName("idx");

                    WriteDoubleValue(writer, ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)model).PrimaryAxis);
                    writer.EndProperty();
                }
                if ((((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)model).SecondaryAxis != null))
                {
                    writer.WritePropertyName("order");

                    WriteDoubleValue(writer, ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)model).SecondaryAxis);
                    writer.EndProperty();
                }
                if ((model.PlotFormat != null))
                {
                    writer.WritePropertyName("tx");

                    WriteSeriesTextValue(writer, model.PlotFormat);
                    writer.EndProperty();
                }
                if ((model.Fill != null))
                {
                    writer.WritePropertyName("spPr");

                    WriteShapeProperties(writer, model.Fill);
                    writer.EndProperty();
                }
                if ((model.Layout != null))
                {
                    writer.WritePropertyName("marker");

                    WriteMarker(writer, model.Layout);
                    writer.EndProperty();
                }
                if ((model.ChartGroups != null && model.ChartGroups.Count > 0))
                {
                    writer.WritePropertyName("dPt");

                    writer.StartArray();
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.ComplexShape i in model.ChartGroups)
                    {
                        WriteDataPoint(writer, i);
                    }
                    writer.EndArray();

                    writer.EndProperty();
                }
                if ((model.Frame != null))
                {
                    writer.WritePropertyName("");

                    WriteDataLabels(writer, model.Frame);
                    writer.EndProperty();
                }
                if ((model.Drawings != null && model.Drawings.Count > 0))
                {
                    writer.WritePropertyName("trendline");

                    writer.StartArray();
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.SeriesFrame j in model.Drawings)
                    {
                        WriteTrendline(writer, j);
                    }
                    writer.EndArray();

                    writer.EndProperty();
                }
                if ((model.Labels != null && model.Labels.Count > 0))
                {
                    writer.WritePropertyName("errBars");

                    writer.StartArray();
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.SeriesRoot k in model.Labels)
                    {
                        WriteErrorBars(writer, k);
                    }
                    writer.EndArray();

                    writer.EndProperty();
                }
                if ((model.Transform != null))
                {
                    writer.WritePropertyName("extLst");

                    WriteExtensionListHolder(writer, model.Transform);
                    writer.EndProperty();
                }
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes a scatter-style series. It matches WriteBarSeries field for field, except that
        /// the two data sources are named xVal and yVal instead of cat and val.
        /// </summary>
        public static void WriteScatterSeries(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.LinePlotAreaModel model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if ((model.PrimaryAxis != null))
                {
                    writer.WritePropertyName("xVal");

                    WriteChartDataSource(writer, model.PrimaryAxis);
                    writer.EndProperty();
                }
                if ((model.SecondaryAxis != null))
                {
                    writer.WritePropertyName("yVal");

                    WriteNumberSource(writer, model.SecondaryAxis);
                    writer.EndProperty();
                }
                // As in WriteBarSeries, the base-type cast matters only if LinePlotAreaModel hides
                // PrimaryAxis or SecondaryAxis. Here idx and order come from the PlotAreaModel
                // members.
                if ((((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)model).PrimaryAxis != null))
                {
                    writer.WritePropertyName("idx");

                    WriteDoubleValue(writer, ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)model).PrimaryAxis);
                    writer.EndProperty();
                }
                if ((((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)model).SecondaryAxis != null))
                {
                    writer.WritePropertyName("order");

                    WriteDoubleValue(writer, ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)model).SecondaryAxis);
                    writer.EndProperty();
                }
                if ((model.PlotFormat != null))
                {
                    writer.WritePropertyName("tx");

                    WriteSeriesTextValue(writer, model.PlotFormat);
                    writer.EndProperty();
                }
                if ((model.Fill != null))
                {
                    writer.WritePropertyName("spPr");

                    WriteShapeProperties(writer, model.Fill);
                    writer.EndProperty();
                }
                if ((model.Layout != null))
                {
                    writer.WritePropertyName("marker");

                    WriteMarker(writer, model.Layout);
                    writer.EndProperty();
                }
                if ((model.ChartGroups != null && model.ChartGroups.Count > 0))
                {
                    writer.WritePropertyName("dPt");

                    writer.StartArray();
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.ComplexShape i in model.ChartGroups)
                    {
                        WriteDataPoint(writer, i);
                    }
                    writer.EndArray();

                    writer.EndProperty();
                }
                if ((model.Frame != null))
                {
                    writer.WritePropertyName("");

                    WriteDataLabels(writer, model.Frame);
                    writer.EndProperty();
                }
                if ((model.Drawings != null && model.Drawings.Count > 0))
                {
                    writer.WritePropertyName("trendline");

                    writer.StartArray();
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.SeriesFrame j in model.Drawings)
                    {
                        WriteTrendline(writer, j);
                    }
                    writer.EndArray();

                    writer.EndProperty();
                }
                if ((model.Labels != null && model.Labels.Count > 0))
                {
                    writer.WritePropertyName("errBars");

                    writer.StartArray();
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.SeriesRoot k in model.Labels)
                    {
                        WriteErrorBars(writer, k);
                    }
                    writer.EndArray();

                    writer.EndProperty();
                }
                if ((model.Transform != null))
                {
                    writer.WritePropertyName("extLst");

                    WriteExtensionListHolder(writer, model.Transform);
                    writer.EndProperty();
                }
            }
            writer.EndObject();

        }

        /// <summary>
        /// Ignores its model and always writes an empty object, even for null.
        /// </summary>
        public static void WriteEmptyExtension(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.GridlineType model)
        {
            writer.StartObject();
            writer.EndObject();

        }

        /// <summary>
        /// Writes the color map override object. It holds an optional extLst from Scaling, then
        /// twelve color slots from bg1 through folHlink. With a non-null model every slot is always
        /// present, even at its default value.
        /// </summary>
        public static void WriteColorMap(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.AxisSet model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if ((model.Scaling != null))
                {
                    writer.WritePropertyName("extLst");

                    WriteExtensionList(writer, model.Scaling);
                    writer.EndProperty();
                }
                // Each slot is cast to int, so it is written as its numeric value and not as a
                // name.
                writer.WriteProperty("bg1", (int)model.XAxis);

                writer.WriteProperty("tx1", (int)model.YAxis);

                writer.WriteProperty("bg2", (int)model.ZAxis);

                writer.WriteProperty("tx2", (int)model.SecondaryXAxis);

                writer.WriteProperty("accent1", (int)model.SecondaryYAxis);

                writer.WriteProperty("accent2", (int)model.CategoryAxis);

                writer.WriteProperty("accent3", (int)model.ValueAxis);

                writer.WriteProperty("accent4", (int)model.SeriesAxis);

                writer.WriteProperty("accent5", (int)model.MajorGridlines);

                writer.WriteProperty("accent6", (int)model.MinorGridlines);

                writer.WriteProperty("hlink", (int)model.TitleAxis);

                writer.WriteProperty("folHlink", (int)model.DisplayUnits);
            }
            writer.EndObject();

        }

        /// <summary>
        /// Ignores its model and always writes an empty object, even for null.
        /// </summary>
        public static void WriteEmptyStyleSet(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.EmptyStyleSetModel model)
        {
            writer.StartObject();
            writer.EndObject();

        }

        /// <summary>
        /// This method and the two below write an identical shape: an object with sqref from Text
        /// when it is non-null. Otherwise they write an empty object, and a null model also gives
        /// an empty object.
        /// </summary>
        public static void WriteConditionalRange(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.AxisTitleText model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if ((model.Text != null))
                {
                    writer.WriteProperty("sqref", model.Text);
                }
            }
            writer.EndObject();

        }

        public static void WriteDataValidationRange(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.LegendEntryText model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if ((model.Text != null))
                {
                    writer.WriteProperty("sqref", model.Text);
                }
            }
            writer.EndObject();

        }

        public static void WriteSeriesRange(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.DataLabelText model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if ((model.Text != null))
                {
                    writer.WriteProperty("sqref", model.Text);
                }
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes a title text object with tx from Target through WriteSeriesText. A null model or
        /// a null Target gives an empty object.
        /// </summary>
        public static void WriteTitleText(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeReference model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if ((model.Target != null))
                {
                    writer.WritePropertyName("tx");

                    WriteSeriesText(writer, model.Target);
                    writer.EndProperty();
                }
            }
            writer.EndObject();

        }

        /// <summary>
        /// Writes an object with cat from Options through WriteChartDataSource, the same writer a
        /// bar series uses for its categories.
        /// </summary>
        public static void WriteCategoryReference(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.OptionsWrapper model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if ((model.Options != null))
                {
                    writer.WritePropertyName("cat");

                    WriteChartDataSource(writer, model.Options);
                    writer.EndProperty();
                }
            }
            writer.EndObject();

        }

        /// <summary>
        /// Wraps Binding as ser through WriteBarSeries, so the nested series uses the cat and val
        /// keys.
        /// </summary>
        public static void WriteSeriesReference(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.AxisBinding model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if ((model.Binding != null))
                {
                    writer.WritePropertyName("ser");

                    WriteBarSeries(writer, model.Binding);
                    writer.EndProperty();
                }
            }
            writer.EndObject();

        }

        /// <summary>
        /// Wraps Marker as ser through WriteLineSeries. A null model or a null Marker gives an
        /// empty object.
        /// </summary>
        public static void WriteLineSeriesReference(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.MarkerOptions model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if ((model.Marker != null))
                {
                    writer.WritePropertyName("ser");

                    WriteLineSeries(writer, model.Marker);
                    writer.EndProperty();
                }
            }
            writer.EndObject();

        }

        /// <summary>
        /// Wraps Point as ser through WriteScatterSeries, so this nested series uses the xVal and
        /// yVal keys, not cat and val.
        /// </summary>
        public static void WriteAreaSeriesReference(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.DataPointOptions model)
        {
            writer.StartObject();
            if ((model != null))
            {
                if ((model.Point != null))
                {
                    writer.WritePropertyName("ser");

                    WriteScatterSeries(writer, model.Point);
                    writer.EndProperty();
                }
            }
            writer.EndObject();

        }

    }
}
