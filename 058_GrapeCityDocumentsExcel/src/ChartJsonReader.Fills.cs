/*
 * Reads the fill, picture, effect and custom-geometry parts of a chart drawing from JSON into
 * model objects, with one static method per JSON object shape. Within this file a caller passes
 * the shared JsonTextReader either on the PropertyName token of the key that holds the object or,
 * for array elements, on the element's StartObject. Each method records that token's Depth and
 * reads forward until the first EndObject at that depth or above, so on return the reader sits on
 * the object's closing brace and the caller's own loop continues with the next sibling key. Inside
 * the loop each key is matched exactly and case-sensitively. Scalar values are read in place by
 * advancing one token, and nested objects are passed to another Read method. The methods call each
 * other as the JSON nests, for example ReadBlip to ReadBlendFill to ReadBlipFill and back to
 * ReadBlip, and ReadEffectNode into itself through cont.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  internal partial class ChartJsonReader
  {
    /// <summary>
    /// Builds one ChartTrendline from a stop object. pos goes to Layout through ReadIntegerValue,
    /// and each of the six colour keys goes to its own property through its own reader. Its caller
    /// in this file is ReadGradientStopList, which passes the reader on the element's StartObject.
    /// A repeated key overwrites the earlier value, and an absent key leaves that property at the
    /// ChartTrendline default.
    /// </summary>
    public static ChartTrendline ReadGradientStop(Newtonsoft.Json.JsonTextReader reader)
    {
        ChartTrendline trendline = new ChartTrendline();
        // depth is the depth of the entry token. For a StartObject at depth 3, the object's own
        // keys sit at depth 4 and its closing EndObject at depth 3. The test below therefore stops
        // exactly at this object's brace and passes over the closing braces of any nested values,
        // which are deeper.
        int depth = reader.Depth;
        while (reader.Read())
        {
            // Using >= rather than == means an EndObject shallower than the entry level also ends
            // the loop, so the reader never runs past an enclosing brace into the caller's keys.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            // Only PropertyName tokens are acted on. Value tokens of keys that match nothing,
            // including whole nested objects or arrays, are stepped over one token at a time by
            // this same loop, because nothing calls Skip.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                // For a PropertyName token, reader.Value holds the key text. The as-cast and null
                // test keep the comparisons below working on a string.
                if ((key = (reader.Value as string)) != null)
                {
                    // The chain of negated comparisons acts as a string switch: the first key that
                    // matches decides the branch, and a key that matches none falls through with
                    // no effect. The == comparison is ordinal and case-sensitive, so a key spelled
                    // Pos is ignored.
                    if (!(key == "pos"))
                    {
                        if (!(key == "scrgbClr"))
                        {
                            if (!(key == "srgbClr"))
                            {
                                if (!(key == "hslClr"))
                                {
                                    if (!(key == "sysClr"))
                                    {
                                        if (!(key == "schemeClr"))
                                        {
                                            if (key == "prstClr")
                                            {
                                                // The colour branches hand the reader over while it
                                                // is still on the key, so reading the value token is
                                                // left to the called method, here ReadColorChoice
                                                // for prstClr.
                                                trendline.ThreeD = ChartJsonReader.ReadColorChoice(reader);
                                            }
                                        }
                                        else
                                        {
                                            trendline.SoftEdge = ChartJsonReader.ReadTransforms(reader);
                                        }
                                    }
                                    else
                                    {
                                        trendline.Glow = ChartJsonReader.ReadColor(reader);
                                    }
                                }
                                else
                                {
                                    trendline.Shadow = ChartJsonReader.ReadColorTransforms2(reader);
                                }
                            }
                            else
                            {
                                // The six colour keys do not exclude each other. If both srgbClr
                                // and schemeClr are present, both Line and SoftEdge are set, and
                                // neither clears the other.
                                trendline.Line = ChartJsonReader.ReadColorTransforms(reader);
                            }
                        }
                        else
                        {
                            trendline.Fill = ChartJsonReader.ReadColorTransform(reader);
                        }
                    }
                    else
                    {
                        // pos is passed to ReadIntegerValue with true as its second argument. Like
                        // the object-valued branches, it does not first call reader.Read to step
                        // onto the value.
                        trendline.Layout = ChartJsonReader.ReadIntegerValue(reader, true);
                    }
                }
            }
        }
        // An empty object still returns a new ChartTrendline with every property at its
        // constructor default, never null.
        return trendline;
    }

    /// <summary>
    /// Reads an object that holds the gs array of stops into TrendlineList.Items, plus a dumy
    /// boolean stored in IsLocked. Keys other than these two are stepped over.
    /// </summary>
    public static TrendlineList ReadGradientStopList(Newtonsoft.Json.JsonTextReader reader)
    {
        TrendlineList trendlineList = new TrendlineList();
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "gs"))
                    {
                        if (key == "dumy")
                        {
                            // reader.Read moves from the dumy key onto its value token.
                            // Convert.ToBoolean then takes a JSON boolean as is, turns a JSON null
                            // into false, and parses the strings true or false in any letter case;
                            // other text throws FormatException.
                            reader.Read();
                            trendlineList.IsLocked = Convert.ToBoolean(reader.Value);
                        }
                    }
                    else
                    {
                        // A new list is built each time gs is met, so a repeated gs replaces Items
                        // instead of appending to it. An empty array gives an empty list, not
                        // null.
                        List<ChartTrendline> list = new List<ChartTrendline>();
                        // This Read steps from the gs key onto StartArray. arrayDepth is that
                        // token's depth, which is also the depth of the matching EndArray.
                        reader.Read();
                        int arrayDepth = reader.Depth;
                        // The loop ends only at this array's own EndArray, because an EndArray of
                        // an array nested inside an element is deeper and fails the depth test.
                        // Example: with gs at depth 2, StartArray is at 2, each element's
                        // StartObject at 3, and the loop stops at the EndArray at 2.
                        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndArray || reader.Depth > arrayDepth))
                        {
                            // Only object elements become stops; numbers, strings or nulls in the
                            // array are read and dropped. ReadGradientStop reads the element
                            // through its EndObject, so the next pass of this loop starts at the
                            // following element.
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                            {
                                list.Add(ChartJsonReader.ReadGradientStop(reader));
                            }
                        }
                        trendlineList.Items = list;
                    }
                }
            }
        }
        return trendlineList;
    }

    /// <summary>
    /// Maps a gradient fill object onto ChartDataSeries. gsLst goes to Trendlines, lin to Markers,
    /// path to Labels and tileRect to Colors, each through its own reader. flip and the three
    /// boolean keys are read in place, and the six colour keys are handled as in ReadGradientStop.
    /// </summary>
    public static ChartDataSeries ReadGradientFill(Newtonsoft.Json.JsonTextReader reader)
    {
        ChartDataSeries series = new ChartDataSeries();
        // The same depth bookkeeping as every reader here: the loop ends at the EndObject whose
        // depth is at or above the entry token's, leaving the reader on this object's closing
        // brace for the caller.
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "gsLst"))
                    {
                        if (!(key == "lin"))
                        {
                            if (!(key == "path"))
                            {
                                if (!(key == "tileRect"))
                                {
                                    if (!(key == "flip"))
                                    {
                                        if (!(key == "flipSpecified"))
                                        {
                                            if (!(key == "rotWithShape"))
                                            {
                                                if (!(key == "rotWithShapeSpecified"))
                                                {
                                                    if (!(key == "scrgbClr"))
                                                    {
                                                        if (!(key == "srgbClr"))
                                                        {
                                                            if (!(key == "hslClr"))
                                                            {
                                                                if (!(key == "sysClr"))
                                                                {
                                                                    if (!(key == "schemeClr"))
                                                                    {
                                                                        if (key == "prstClr")
                                                                        {
                                                                            series.ThreeD = ChartJsonReader.ReadColorChoice(reader);
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        series.SoftEdge = ChartJsonReader.ReadTransforms(reader);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    series.Glow = ChartJsonReader.ReadColor(reader);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                series.Shadow = ChartJsonReader.ReadColorTransforms2(reader);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            series.Line = ChartJsonReader.ReadColorTransforms(reader);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        series.Fill = ChartJsonReader.ReadColorTransform(reader);
                                                    }
                                                }
                                                else
                                                {
                                                    // rotWithShapeSpecified is stored in HasSmooth on
                                                    // its own and is not inferred from rotWithShape.
                                                    // HasSmooth is therefore true only when the JSON
                                                    // itself carries true for this key, whatever
                                                    // IsSmooth holds.
                                                    reader.Read();
                                                    series.HasSmooth = Convert.ToBoolean(reader.Value);
                                                }
                                            }
                                            else
                                            {
                                                // rotWithShape goes to IsSmooth after one Read onto
                                                // its value; a JSON null gives false.
                                                reader.Read();
                                                series.IsSmooth = Convert.ToBoolean(reader.Value);
                                            }
                                        }
                                        else
                                        {
                                            // flipSpecified sets HasLayout independently of flip,
                                            // so a JSON object may carry a flip value with
                                            // HasLayout left false, or the reverse.
                                            reader.Read();
                                            series.HasLayout = Convert.ToBoolean(reader.Value);
                                        }
                                    }
                                    else
                                    {
                                        // flip is cast from an integer to DragAxis without a range
                                        // check, so a number with no named member is kept as a raw
                                        // value. A JSON null gives 0. A fractional number is
                                        // rounded to the nearest integer, with halves going to the
                                        // even neighbour, so 2.5 becomes 2.
                                        reader.Read();
                                        series.Layout = (DragAxis)Convert.ToInt32(reader.Value);
                                    }
                                }
                                else
                                {
                                    // tileRect is read by ReadRectangleBounds, the same reader
                                    // that this file uses for srcRect and fillRect.
                                    series.Colors = ChartJsonReader.ReadRectangleBounds(reader);
                                }
                            }
                            else
                            {
                                series.Labels = ChartJsonReader.ReadFillPath(reader);
                            }
                        }
                        else
                        {
                            series.Markers = ChartJsonReader.ReadLinearGradient(reader);
                        }
                    }
                    else
                    {
                        // gsLst passes the reader on its key to ReadGradientStopList, which reads
                        // the wrapping object and the gs array inside it.
                        series.Trendlines = ChartJsonReader.ReadGradientStopList(reader);
                    }
                }
            }
        }
        return series;
    }

    /// <summary>
    /// Reads picture tiling settings into ChartSeriesLayout. tx and ty become Width and Height
    /// after a unit conversion, sx and sy go to Margin and Padding through ReadIntegerValue, and
    /// flip and algn are integer codes cast to DragAxis and Alignment. Each ...Specified key sets
    /// its matching ...Set flag on its own, without checking whether the value key was present.
    /// </summary>
    public static ChartSeriesLayout ReadBlipFillTile(Newtonsoft.Json.JsonTextReader reader)
    {
        ChartSeriesLayout layout = new ChartSeriesLayout();
        int depth = reader.Depth;
        while (reader.Read())
        {
            // A JSON null where the object is expected returns null instead of an empty layout.
            // The first token read after the caller's key is that key's value, at the entry depth.
            // Without this exit the loop would go on reading the caller's following keys until it
            // reached an enclosing EndObject.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null && depth >= reader.Depth)
            {
                return null;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "tx"))
                    {
                        if (!(key == "txSpecified"))
                        {
                            if (!(key == "ty"))
                            {
                                if (!(key == "tySpecified"))
                                {
                                    if (!(key == "sx"))
                                    {
                                        if (!(key == "sxSpecified"))
                                        {
                                            if (!(key == "sy"))
                                            {
                                                if (!(key == "sySpecified"))
                                                {
                                                    if (!(key == "flip"))
                                                    {
                                                        if (!(key == "flipSpecified"))
                                                        {
                                                            if (!(key == "algn"))
                                                            {
                                                                if (key == "algnSpecified")
                                                                {
                                                                    reader.Read();
                                                                    // algnSpecified feeds AnchorSet. As with every
                                                                    // ...Specified key here, the flag and its value are
                                                                    // stored separately, so a false flag does not stop
                                                                    // algn from being stored.
                                                                    layout.AnchorSet = Convert.ToBoolean(reader.Value);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                reader.Read();
                                                                // algn is cast to Alignment unchecked; a JSON null
                                                                // becomes 0, and an integer with no named member is
                                                                // kept as is.
                                                                layout.Anchor = (Alignment)Convert.ToInt32(reader.Value);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            reader.Read();
                                                            layout.AlignmentSet = Convert.ToBoolean(reader.Value);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        reader.Read();
                                                        // flip here is cast to DragAxis and stored in
                                                        // Alignment, while algn above goes to Anchor;
                                                        // flipSpecified feeds AlignmentSet.
                                                        layout.Alignment = (DragAxis)Convert.ToInt32(reader.Value);
                                                    }
                                                }
                                                else
                                                {
                                                    reader.Read();
                                                    layout.PaddingSet = Convert.ToBoolean(reader.Value);
                                                }
                                            }
                                            else
                                            {
                                                // sy, like sx, is passed to ReadIntegerValue with
                                                // the reader still on the key instead of being read
                                                // by hand as tx and ty are.
                                                layout.Padding = ChartJsonReader.ReadIntegerValue(reader, true);
                                            }
                                        }
                                        else
                                        {
                                            reader.Read();
                                            layout.MarginSet = Convert.ToBoolean(reader.Value);
                                        }
                                    }
                                    else
                                    {
                                        layout.Margin = ChartJsonReader.ReadIntegerValue(reader, true);
                                    }
                                }
                                else
                                {
                                    reader.Read();
                                    layout.HeightSet = Convert.ToBoolean(reader.Value);
                                }
                            }
                            else
                            {
                                reader.Read();
                                // ty goes through the same two conversions as tx before it is
                                // stored in Height.
                                layout.Height = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(Convert.ToDouble(reader.Value), -1));
                            }
                        }
                        else
                        {
                            reader.Read();
                            layout.WidthSet = Convert.ToBoolean(reader.Value);
                        }
                    }
                    else
                    {
                        reader.Read();
                        layout.Width = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(Convert.ToDouble(reader.Value), -1));
                    }
                }
            }
        }
        return layout;
    }

    /// <summary>
    /// Reads a stretch object into PlotAreaOptions. Only fillRect is kept, in Fill, through
    /// ReadRectangleBounds; all other keys are stepped over.
    /// </summary>
    public static PlotAreaOptions ReadBlipFillStretch(Newtonsoft.Json.JsonTextReader reader)
    {
        PlotAreaOptions options = new PlotAreaOptions();
        int depth = reader.Depth;
        while (reader.Read())
        {
            // Unlike ReadBlipFillTile, this null exit tests for equal depth. Only a null at
            // exactly the entry depth, which is the value directly after the caller's key, returns
            // null; a null met at any other depth is stepped over by the loop.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null && depth == reader.Depth)
            {
                return null;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                // Putting the null test and the key comparison in one condition makes fillRect the
                // only key acted on. A second fillRect overwrites Fill.
                if ((key = (reader.Value as string)) != null && key == "fillRect")
                {
                    options.Fill = ChartJsonReader.ReadRectangleBounds(reader);
                }
            }
        }
        return options;
    }

    /// <summary>
    /// Walks through a compression-state object without keeping any of it and returns
    /// PrintQuality2.email, whatever the JSON holds. The loop still has to run so the reader ends
    /// on the object's closing brace and the caller stays in step with the token stream.
    /// </summary>
    public static GrapeCity.Documents.Excel.Drawing.OOModels.PrintQuality2 ReadBlipCompressionState(Newtonsoft.Json.JsonTextReader reader)
    {
        GrapeCity.Documents.Excel.Drawing.OOModels.PrintQuality2 result = GrapeCity.Documents.Excel.Drawing.OOModels.PrintQuality2.email;
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return result;
    }

    /// <summary>
    /// Fills ChartFormatting from a blip object. Each image-effect key is read by its own effect
    /// reader into its own property, blipBlob goes to Image through ReadBlipBinaryData, extLst goes
    /// to Font, embed and link are kept as strings in Text and Caption, and cstate is an integer
    /// code stored in Kind.
    /// </summary>
    public static ChartFormatting ReadBlip(Newtonsoft.Json.JsonTextReader reader)
    {
        ChartFormatting formatting = new ChartFormatting();
        // Because fillOverlay leads to ReadBlendFill, whose blipFill leads to ReadBlipFill and its
        // blip back here, this method can recurse. The depth recorded here is per call, so each
        // level stops at its own closing brace, and recursion is as deep as the JSON nests.
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "alphaBiLevel"))
                    {
                        if (!(key == "alphaCeiling"))
                        {
                            if (!(key == "alphaFloor"))
                            {
                                if (!(key == "alphaInv"))
                                {
                                    if (!(key == "alphaMod"))
                                    {
                                        if (!(key == "alphaModFix"))
                                        {
                                            if (!(key == "alphaRepl"))
                                            {
                                                if (!(key == "biLevel"))
                                                {
                                                    if (!(key == "blur"))
                                                    {
                                                        if (!(key == "clrChange"))
                                                        {
                                                            if (!(key == "clrRepl"))
                                                            {
                                                                if (!(key == "duotone"))
                                                                {
                                                                    if (!(key == "fillOverlay"))
                                                                    {
                                                                        if (!(key == "grayscl"))
                                                                        {
                                                                            if (!(key == "hsl"))
                                                                            {
                                                                                if (!(key == "lum"))
                                                                                {
                                                                                    if (!(key == "tint"))
                                                                                    {
                                                                                        if (!(key == "blipBlob"))
                                                                                        {
                                                                                            if (!(key == "extLst"))
                                                                                            {
                                                                                                if (!(key == "embed"))
                                                                                                {
                                                                                                    if (!(key == "link"))
                                                                                                    {
                                                                                                        if (key == "cstate")
                                                                                                        {
                                                                                                            reader.Read();
                                                                                                            // cstate is cast to PrintQuality2 without a range
                                                                                                            // check, and a JSON null gives 0. This is the only
                                                                                                            // place in this file where Kind receives a value.
                                                                                                            formatting.Kind = (GrapeCity.Documents.Excel.Drawing.OOModels.PrintQuality2)Convert.ToInt32(reader.Value);
                                                                                                        }
                                                                                                    }
                                                                                                    else
                                                                                                    {
                                                                                                        // ReadAsString moves onto the value and returns it
                                                                                                        // as text. A JSON null returns null, which replaces
                                                                                                        // any Caption set by an earlier link key.
                                                                                                        formatting.Caption = reader.ReadAsString();
                                                                                                    }
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    // embed is kept as a plain string in Text; nothing
                                                                                                    // here resolves it to the image it names. The
                                                                                                    // decoded image, if any, comes from blipBlob
                                                                                                    // instead.
                                                                                                    formatting.Text = reader.ReadAsString();
                                                                                                }
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                formatting.Font = ChartJsonReader.ReadExtensionList(reader);
                                                                                            }
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            // blipBlob is read by ReadBlipBinaryData, which
                                                                                            // decodes an inline payload into bytes and an image
                                                                                            // format.
                                                                                            formatting.Image = ChartJsonReader.ReadBlipBinaryData(reader);
                                                                                        }
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        formatting.Spacing = ChartJsonReader.ReadHueEffect(reader);
                                                                                    }
                                                                                }
                                                                                else
                                                                                {
                                                                                    formatting.Padding = ChartJsonReader.ReadBrightnessContrast(reader);
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                formatting.Margin = ChartJsonReader.ReadHslAdjustment(reader);
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            formatting.Options = ChartJsonReader.ReadEmptyFill(reader);
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        // fillOverlay is read by ReadBlendFill. That method
                                                                        // can reach ReadBlipFill and, through its blip key,
                                                                        // this method again.
                                                                        formatting.Layout = ChartJsonReader.ReadBlendFill(reader);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    formatting.Border = ChartJsonReader.ReadColorChoiceLine(reader);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                formatting.Format = ChartJsonReader.ReadColorChoiceFill(reader);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            formatting.DataTable = ChartJsonReader.ReadColorChangeEffect(reader);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        formatting.Label = ChartJsonReader.ReadGlowEffect(reader);
                                                    }
                                                }
                                                else
                                                {
                                                    formatting.ErrorBar = ChartJsonReader.ReadThresholdMap(reader);
                                                }
                                            }
                                            else
                                            {
                                                formatting.Trendline = ChartJsonReader.ReadAlphaValue(reader);
                                            }
                                        }
                                        else
                                        {
                                            formatting.Marker = ChartJsonReader.ReadAlphaEffect(reader);
                                        }
                                    }
                                    else
                                    {
                                        formatting.Units = ChartJsonReader.ReadEffectContainerRef(reader);
                                    }
                                }
                                else
                                {
                                    formatting.Grid = ChartJsonReader.ReadColorChoice2(reader);
                                }
                            }
                            else
                            {
                                formatting.Legend = ChartJsonReader.ReadUnsupportedEffect(reader);
                            }
                        }
                        else
                        {
                            formatting.Title = ChartJsonReader.ReadPassThroughEffect(reader);
                        }
                    }
                    else
                    {
                        formatting.Axis = ChartJsonReader.ReadThresholdEffect(reader);
                    }
                }
            }
        }
        return formatting;
    }

    /// <summary>
    /// Reads an inline image into ImageData. blob is a data-URI style string whose payload after
    /// the last comma is decoded into Bytes, and Format comes either from that string or from an
    /// explicit type key. Whichever of the two keys is read last decides Format, because each one
    /// assigns it.
    /// </summary>
    public static GrapeCity.Documents.Excel.Drawing.OOModels.ImageData ReadBlipBinaryData(Newtonsoft.Json.JsonTextReader reader)
    {
        GrapeCity.Documents.Excel.Drawing.OOModels.ImageData imageData = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData();
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "blob"))
                    {
                        if (key == "type")
                        {
                            // type must be the exact, case-sensitive name of an ImageFileFormat
                            // member, or a numeric string. Any other text makes Enum.Parse throw
                            // ArgumentException, and a JSON null makes it throw
                            // ArgumentNullException. ReadAsString has already moved the reader
                            // onto the value.
                            imageData.Format = (ImageFileFormat)Enum.Parse(typeof(ImageFileFormat), reader.ReadAsString(), false);
                        }
                    }
                    else
                    {
                        // ReadAsString moves onto the blob value. A JSON null gives null here
                        // rather than an empty string.
                        string text = reader.ReadAsString();
                        // An empty blob string leaves Bytes and Format as they were, without any
                        // decoding.
                        if (text != string.Empty)
                        {
                            // The payload is everything after the last comma. Example: if the
                            // comma is at index 21 in text of the form header;base64,payload,
                            // Substring(22) is decoded. Using the last comma instead of the first
                            // keeps any comma inside the header part out of the payload.
                            int num = text.LastIndexOf(",", StringComparison.Ordinal);
                            // Decoding needs both a comma and the text base64 somewhere in the
                            // string. A string lacking either leaves the image empty instead of
                            // throwing. The Contains test is case-sensitive, so BASE64 does not
                            // count.
                            if (num != -1 && text.Contains("base64"))
                            {
                                // Convert.FromBase64String throws FormatException on a payload
                                // that is not valid base64, including one with a bad length, and
                                // nothing in this method catches it.
                                imageData.Bytes = Convert.FromBase64String(text.Substring(num + 1));
                                // Format is taken from the whole string, header included, by
                                // StyleWriter.ParseImageFormat. A type key read after this line
                                // overrides it.
                                imageData.Format = StyleWriter.ParseImageFormat(text);
                            }
                        }
                    }
                }
            }
        }
        return imageData;
    }

    /// <summary>
    /// Reads a picture fill into ChartDataPoint. blip goes to Details, srcRect to Fill3, tile to
    /// Layout and stretch to Geometry, each through its own reader. dpi and rotWithShape, with
    /// their Specified flags, are read in place, and the six colour keys are handled as in
    /// ReadGradientStop.
    /// </summary>
    public static ChartDataPoint ReadBlipFill(Newtonsoft.Json.JsonTextReader reader)
    {
        ChartDataPoint dataPoint = new ChartDataPoint();
        // Nested readers called from here, such as ReadBlip for blip, record their own depth, so
        // when they return this loop resumes at the next key of the picture fill.
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "blip"))
                    {
                        if (!(key == "srcRect"))
                        {
                            if (!(key == "tile"))
                            {
                                if (!(key == "stretch"))
                                {
                                    if (!(key == "dpi"))
                                    {
                                        if (!(key == "dpiSpecified"))
                                        {
                                            if (!(key == "rotWithShape"))
                                            {
                                                if (!(key == "rotWithShapeSpecified"))
                                                {
                                                    if (!(key == "scrgbClr"))
                                                    {
                                                        if (!(key == "srgbClr"))
                                                        {
                                                            if (!(key == "hslClr"))
                                                            {
                                                                if (!(key == "sysClr"))
                                                                {
                                                                    if (!(key == "schemeClr"))
                                                                    {
                                                                        if (key == "prstClr")
                                                                        {
                                                                            dataPoint.ThreeD = ChartJsonReader.ReadColorChoice(reader);
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        dataPoint.SoftEdge = ChartJsonReader.ReadTransforms(reader);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    dataPoint.Glow = ChartJsonReader.ReadColor(reader);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                dataPoint.Shadow = ChartJsonReader.ReadColorTransforms2(reader);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            dataPoint.Line = ChartJsonReader.ReadColorTransforms(reader);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        dataPoint.Fill = ChartJsonReader.ReadColorTransform(reader);
                                                    }
                                                }
                                                else
                                                {
                                                    reader.Read();
                                                    // rotWithShapeSpecified goes to VisibleSet on its
                                                    // own, separate from rotWithShape in Visible.
                                                    dataPoint.VisibleSet = Convert.ToBoolean(reader.Value);
                                                }
                                            }
                                            else
                                            {
                                                reader.Read();
                                                // rotWithShape is read one token ahead and stored in
                                                // Visible; a JSON null gives false.
                                                dataPoint.Visible = Convert.ToBoolean(reader.Value);
                                            }
                                        }
                                        else
                                        {
                                            reader.Read();
                                            // dpiSpecified sets IndexSet independently of dpi, in
                                            // the same way as the other Specified keys.
                                            dataPoint.IndexSet = Convert.ToBoolean(reader.Value);
                                        }
                                    }
                                    else
                                    {
                                        reader.Read();
                                        // dpi goes through Convert.ToUInt32. A negative number
                                        // throws OverflowException, a JSON null gives 0, and a
                                        // fractional value is rounded to the nearest integer with
                                        // halves to even.
                                        dataPoint.Index = Convert.ToUInt32(reader.Value);
                                    }
                                }
                                else
                                {
                                    // ReadBlipFillStretch returns null for a JSON null, so
                                    // Geometry can be null after this call even though the data
                                    // point itself is new.
                                    dataPoint.Geometry = ChartJsonReader.ReadBlipFillStretch(reader);
                                }
                            }
                            else
                            {
                                // ReadBlipFillTile can also return null for a JSON null, leaving
                                // Layout null.
                                dataPoint.Layout = ChartJsonReader.ReadBlipFillTile(reader);
                            }
                        }
                        else
                        {
                            // srcRect is read by ReadRectangleBounds into Fill3, the same reader
                            // used for fillRect and tileRect.
                            dataPoint.Fill3 = ChartJsonReader.ReadRectangleBounds(reader);
                        }
                    }
                    else
                    {
                        // blip recurses into ReadBlip, which can lead back here through
                        // fillOverlay and blipFill.
                        dataPoint.Details = ChartJsonReader.ReadBlip(reader);
                    }
                }
            }
        }
        return dataPoint;
    }

    /// <summary>
    /// Walks through a preset-pattern object and returns PatternFillStyle.pct5 whatever it
    /// contains. Reading to the closing brace is still needed so the caller's loop continues at the
    /// right token. ReadPatternFill reads its own prst value as an integer instead.
    /// </summary>
    public static Drawing.OOModels.PatternFillStyle ReadPresetPattern(Newtonsoft.Json.JsonTextReader reader)
    {
        Drawing.OOModels.PatternFillStyle result = Drawing.OOModels.PatternFillStyle.pct5;
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns ImageFileFormat.png after stepping over the object, without reading any value. Only
    /// the stepping-over matters to the caller, which needs the reader left on the closing brace.
    /// </summary>
    public static ImageFileFormat ReadPictureFormat(Newtonsoft.Json.JsonTextReader reader)
    {
        ImageFileFormat result = ImageFileFormat.png;
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return result;
    }

    /// <summary>
    /// Maps a pattern fill onto ChartAxisLink. fgClr and bgClr both go through ReadFillColor into
    /// Primary and Secondary, prst becomes Scale, prstSpecified becomes ScaleSet, and the six
    /// colour keys follow the shared mapping.
    /// </summary>
    public static ChartAxisLink ReadPatternFill(Newtonsoft.Json.JsonTextReader reader)
    {
        ChartAxisLink axisLink = new ChartAxisLink();
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "fgClr"))
                    {
                        if (!(key == "bgClr"))
                        {
                            if (!(key == "prst"))
                            {
                                if (!(key == "prstSpecified"))
                                {
                                    if (!(key == "scrgbClr"))
                                    {
                                        if (!(key == "srgbClr"))
                                        {
                                            if (!(key == "hslClr"))
                                            {
                                                if (!(key == "sysClr"))
                                                {
                                                    if (!(key == "schemeClr"))
                                                    {
                                                        if (key == "prstClr")
                                                        {
                                                            axisLink.ThreeD = ChartJsonReader.ReadColorChoice(reader);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        axisLink.SoftEdge = ChartJsonReader.ReadTransforms(reader);
                                                    }
                                                }
                                                else
                                                {
                                                    axisLink.Glow = ChartJsonReader.ReadColor(reader);
                                                }
                                            }
                                            else
                                            {
                                                axisLink.Shadow = ChartJsonReader.ReadColorTransforms2(reader);
                                            }
                                        }
                                        else
                                        {
                                            axisLink.Line = ChartJsonReader.ReadColorTransforms(reader);
                                        }
                                    }
                                    else
                                    {
                                        axisLink.Fill = ChartJsonReader.ReadColorTransform(reader);
                                    }
                                }
                                else
                                {
                                    reader.Read();
                                    // prstSpecified is stored in ScaleSet without regard to
                                    // whether prst was present.
                                    axisLink.ScaleSet = Convert.ToBoolean(reader.Value);
                                }
                            }
                            else
                            {
                                reader.Read();
                                // prst is shifted down by one and wrapped modulo 54 before the
                                // cast: 1 gives 0, 54 gives 53, and 55 wraps back to 0. The C#
                                // remainder keeps the sign of the dividend, so 0 gives -1 and -5
                                // gives -6, and the cast stores those as raw values.
                                axisLink.Scale = (Drawing.OOModels.PatternFillStyle)((Convert.ToInt32(reader.Value) - 1) % 54);
                            }
                        }
                        else
                        {
                            // bgClr uses the same ReadFillColor reader as fgClr; only the target
                            // property differs.
                            axisLink.Secondary = ChartJsonReader.ReadFillColor(reader);
                        }
                    }
                    else
                    {
                        axisLink.Primary = ChartJsonReader.ReadFillColor(reader);
                    }
                }
            }
        }
        return axisLink;
    }

    /// <summary>
    /// Reads an object that carries only the six colour keys into ChartScatterElement. The fill
    /// readers use it for grpFill. The same key-to-property mapping is also written out inside
    /// ReadGradientStop, ReadGradientFill, ReadBlipFill and ReadPatternFill.
    /// </summary>
    public static ChartScatterElement ReadColorChoice3(Newtonsoft.Json.JsonTextReader reader)
    {
        ChartScatterElement scatterElement = new ChartScatterElement();
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    // scrgbClr goes to Fill, srgbClr to Line, hslClr to Shadow, sysClr to Glow,
                    // schemeClr to SoftEdge and prstClr to ThreeD, each read by a different
                    // method. The order of keys in the JSON does not matter.
                    if (!(key == "scrgbClr"))
                    {
                        if (!(key == "srgbClr"))
                        {
                            if (!(key == "hslClr"))
                            {
                                if (!(key == "sysClr"))
                                {
                                    if (!(key == "schemeClr"))
                                    {
                                        if (key == "prstClr")
                                        {
                                            scatterElement.ThreeD = ChartJsonReader.ReadColorChoice(reader);
                                        }
                                    }
                                    else
                                    {
                                        scatterElement.SoftEdge = ChartJsonReader.ReadTransforms(reader);
                                    }
                                }
                                else
                                {
                                    scatterElement.Glow = ChartJsonReader.ReadColor(reader);
                                }
                            }
                            else
                            {
                                scatterElement.Shadow = ChartJsonReader.ReadColorTransforms2(reader);
                            }
                        }
                        else
                        {
                            scatterElement.Line = ChartJsonReader.ReadColorTransforms(reader);
                        }
                    }
                    else
                    {
                        scatterElement.Fill = ChartJsonReader.ReadColorTransform(reader);
                    }
                }
            }
        }
        return scatterElement;
    }

    /// <summary>
    /// Reads a fill-choice object into ChartElementSet by key. noFill goes to PlotArea, solidFill
    /// to Floor, gradFill to DataSeries, blipFill to DataPoint, pattFill to AxisLink and grpFill to
    /// ScatterElement. Nothing requires that only one fill is present: each key found sets its own
    /// property, and the others stay at their defaults.
    /// </summary>
    public static ChartElementSet ReadShapeFillProperties(Newtonsoft.Json.JsonTextReader reader)
    {
        ChartElementSet elementSet = new ChartElementSet();
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "noFill"))
                    {
                        if (!(key == "solidFill"))
                        {
                            if (!(key == "gradFill"))
                            {
                                if (!(key == "blipFill"))
                                {
                                    if (!(key == "pattFill"))
                                    {
                                        if (key == "grpFill")
                                        {
                                            elementSet.ScatterElement = ChartJsonReader.ReadColorChoice3(reader);
                                        }
                                    }
                                    else
                                    {
                                        elementSet.AxisLink = ChartJsonReader.ReadPatternFill(reader);
                                    }
                                }
                                else
                                {
                                    elementSet.DataPoint = ChartJsonReader.ReadBlipFill(reader);
                                }
                            }
                            else
                            {
                                elementSet.DataSeries = ChartJsonReader.ReadGradientFill(reader);
                            }
                        }
                        else
                        {
                            elementSet.Floor = ChartJsonReader.ReadLineColor(reader);
                        }
                    }
                    else
                    {
                        elementSet.PlotArea = ChartJsonReader.ReadOptionalFlag(reader);
                    }
                }
            }
        }
        return elementSet;
    }

    /// <summary>
    /// Uses the same six fill keys and the same readers as ReadShapeFillProperties, but stores into
    /// ShapeStyle3. ReadEffectNode uses it for its fill key, so a fill inside an effect node comes
    /// out as a ShapeStyle3 rather than a ChartElementSet.
    /// </summary>
    public static ShapeStyle3 ReadShapeFillPropertiesSet(Newtonsoft.Json.JsonTextReader reader)
    {
        ShapeStyle3 shapeStyle = new ShapeStyle3();
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "noFill"))
                    {
                        if (!(key == "solidFill"))
                        {
                            if (!(key == "gradFill"))
                            {
                                if (!(key == "blipFill"))
                                {
                                    if (!(key == "pattFill"))
                                    {
                                        if (key == "grpFill")
                                        {
                                            shapeStyle.SoftEdgeFormat = ChartJsonReader.ReadColorChoice3(reader);
                                        }
                                    }
                                    else
                                    {
                                        shapeStyle.ReflectionFormat = ChartJsonReader.ReadPatternFill(reader);
                                    }
                                }
                                else
                                {
                                    shapeStyle.GlowFormat = ChartJsonReader.ReadBlipFill(reader);
                                }
                            }
                            else
                            {
                                shapeStyle.ShadowFormat = ChartJsonReader.ReadGradientFill(reader);
                            }
                        }
                        else
                        {
                            shapeStyle.LineFormat = ChartJsonReader.ReadLineColor(reader);
                        }
                    }
                    else
                    {
                        shapeStyle.FillFormat = ChartJsonReader.ReadOptionalFlag(reader);
                    }
                }
            }
        }
        return shapeStyle;
    }

    /// <summary>
    /// Steps over a blend-mode object and returns BlendMode.over whatever it holds. The blend keys
    /// in ReadBlendFill and ReadBlendEffect read their mode as an integer in place instead.
    /// </summary>
    public static BlendMode ReadBlendMode(Newtonsoft.Json.JsonTextReader reader)
    {
        BlendMode result = BlendMode.over;
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return result;
    }

    /// <summary>
    /// The fill-choice dispatch again, into ShapeEffects, with one extra key, blend. ReadBlip,
    /// ReadEffectNode and ReadEffectList call this for fillOverlay, so an overlay carries both a
    /// fill and a blend mode.
    /// </summary>
    public static ShapeEffects ReadBlendFill(Newtonsoft.Json.JsonTextReader reader)
    {
        ShapeEffects effects = new ShapeEffects();
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "noFill"))
                    {
                        if (!(key == "solidFill"))
                        {
                            if (!(key == "gradFill"))
                            {
                                if (!(key == "blipFill"))
                                {
                                    if (!(key == "pattFill"))
                                    {
                                        if (!(key == "grpFill"))
                                        {
                                            if (key == "blend")
                                            {
                                                reader.Read();
                                                // blend is cast from an integer to BlendMode and
                                                // stored in Transform3D without a range check; a
                                                // JSON null gives 0.
                                                effects.Transform3D = (BlendMode)Convert.ToInt32(reader.Value);
                                            }
                                        }
                                        else
                                        {
                                            effects.SoftEdgeFormat = ChartJsonReader.ReadColorChoice3(reader);
                                        }
                                    }
                                    else
                                    {
                                        effects.ReflectionFormat = ChartJsonReader.ReadPatternFill(reader);
                                    }
                                }
                                else
                                {
                                    // blipFill leads to ReadBlipFill, which can reach ReadBlip
                                    // and, through its fillOverlay, this method again. Each level
                                    // stops at its own closing brace.
                                    effects.GlowFormat = ChartJsonReader.ReadBlipFill(reader);
                                }
                            }
                            else
                            {
                                effects.ShadowFormat = ChartJsonReader.ReadGradientFill(reader);
                            }
                        }
                        else
                        {
                            effects.LineFormat = ChartJsonReader.ReadLineColor(reader);
                        }
                    }
                    else
                    {
                        effects.FillFormat = ChartJsonReader.ReadOptionalFlag(reader);
                    }
                }
            }
        }
        return effects;
    }

    /// <summary>
    /// Keeps only ref, as a string, in ShapeText2.Text. ReadEffectNode uses it for its effect key.
    /// </summary>
    public static ShapeText2 ReadEffectReference(Newtonsoft.Json.JsonTextReader reader)
    {
        ShapeText2 shapeText = new ShapeText2();
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null && key == "ref")
                {
                    // ReadAsString returns a JSON number as its text and a JSON null as null. A
                    // second ref key overwrites the first.
                    shapeText.Text = reader.ReadAsString();
                }
            }
        }
        return shapeText;
    }

    /// <summary>
    /// Skips the object and always returns sib (the schema default of the container type).
    /// </summary>
    public static HierarchyLayout ReadEffectKind(Newtonsoft.Json.JsonTextReader reader)
    {
        HierarchyLayout result = HierarchyLayout.sib;
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return result;
    }

    /// <summary>
    /// Reads an effect container node into ShapeObject. cont is another node read recursively into
    /// Parent, effect is a reference read into Text, type is an integer code cast to
    /// HierarchyLayout, name is kept as Description, and each remaining key is an effect or
    /// transform with its own reader and property.
    /// </summary>
    public static ShapeObject ReadEffectNode(Newtonsoft.Json.JsonTextReader reader)
    {
        ShapeObject shapeObject = new ShapeObject();
        // Recursion reaches this method through cont here, through ReadEffectContainerRef for
        // alphaMod and through ReadBlendEffect for blend. Each call keeps its own depth, so nested
        // nodes stop at their own braces, and recursion is as deep as the JSON nests.
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "cont"))
                    {
                        if (!(key == "effect"))
                        {
                            // The effect keys shared with ReadBlip, alphaBiLevel through tint, go
                            // to the same reader methods there, so both read a given effect the
                            // same way and differ only in the property that receives it.
                            if (!(key == "alphaBiLevel"))
                            {
                                if (!(key == "alphaCeiling"))
                                {
                                    if (!(key == "alphaFloor"))
                                    {
                                        if (!(key == "alphaInv"))
                                        {
                                            if (!(key == "alphaMod"))
                                            {
                                                if (!(key == "alphaModFix"))
                                                {
                                                    if (!(key == "alphaOutset"))
                                                    {
                                                        if (!(key == "alphaRepl"))
                                                        {
                                                            if (!(key == "biLevel"))
                                                            {
                                                                if (!(key == "blend"))
                                                                {
                                                                    if (!(key == "blur"))
                                                                    {
                                                                        if (!(key == "clrChange"))
                                                                        {
                                                                            if (!(key == "clrRepl"))
                                                                            {
                                                                                if (!(key == "duotone"))
                                                                                {
                                                                                    if (!(key == "fill"))
                                                                                    {
                                                                                        if (!(key == "fillOverlay"))
                                                                                        {
                                                                                            if (!(key == "glow"))
                                                                                            {
                                                                                                if (!(key == "grayscl"))
                                                                                                {
                                                                                                    if (!(key == "hsl"))
                                                                                                    {
                                                                                                        if (!(key == "innerShdw"))
                                                                                                        {
                                                                                                            if (!(key == "lum"))
                                                                                                            {
                                                                                                                if (!(key == "outerShdw"))
                                                                                                                {
                                                                                                                    if (!(key == "prstShdw"))
                                                                                                                    {
                                                                                                                        if (!(key == "reflection"))
                                                                                                                        {
                                                                                                                            if (!(key == "relOff"))
                                                                                                                            {
                                                                                                                                if (!(key == "softEdge"))
                                                                                                                                {
                                                                                                                                    if (!(key == "tint"))
                                                                                                                                    {
                                                                                                                                        if (!(key == "xfrm"))
                                                                                                                                        {
                                                                                                                                            if (!(key == "type"))
                                                                                                                                            {
                                                                                                                                                if (key == "name")
                                                                                                                                                {
                                                                                                                                                    // name is stored as text in Description; a JSON null
                                                                                                                                                    // clears any earlier name.
                                                                                                                                                    shapeObject.Description = reader.ReadAsString();
                                                                                                                                                }
                                                                                                                                            }
                                                                                                                                            else
                                                                                                                                            {
                                                                                                                                                reader.Read();
                                                                                                                                                // type is cast to HierarchyLayout without a range
                                                                                                                                                // check, and a JSON null becomes 0. ReadEffectKind,
                                                                                                                                                // which returns sib without reading the value, is
                                                                                                                                                // not used for this key.
                                                                                                                                                shapeObject.DefaultKind = (HierarchyLayout)Convert.ToInt32(reader.Value);
                                                                                                                                            }
                                                                                                                                        }
                                                                                                                                        else
                                                                                                                                        {
                                                                                                                                            // xfrm is read by ReadTransformEffect into
                                                                                                                                            // Extension. It is one of the keys that ReadBlip
                                                                                                                                            // does not accept.
                                                                                                                                            shapeObject.Extension = ChartJsonReader.ReadTransformEffect(reader);
                                                                                                                                        }
                                                                                                                                    }
                                                                                                                                    else
                                                                                                                                    {
                                                                                                                                        shapeObject.ExtensionList = ChartJsonReader.ReadHueEffect(reader);
                                                                                                                                    }
                                                                                                                                }
                                                                                                                                else
                                                                                                                                {
                                                                                                                                    shapeObject.ExtensionData = ChartJsonReader.ReadLuminanceEffect(reader);
                                                                                                                                }
                                                                                                                            }
                                                                                                                            else
                                                                                                                            {
                                                                                                                                shapeObject.ExtensionStyle = ChartJsonReader.ReadTranslateEffect(reader);
                                                                                                                            }
                                                                                                                        }
                                                                                                                        else
                                                                                                                        {
                                                                                                                            shapeObject.PositionStyle = ChartJsonReader.ReadShadowTransform(reader);
                                                                                                                        }
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        shapeObject.HeightStyle = ChartJsonReader.ReadInnerShadow(reader);
                                                                                                                    }
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    shapeObject.WidthStyle = ChartJsonReader.ReadReflectionEffect(reader);
                                                                                                                }
                                                                                                            }
                                                                                                            else
                                                                                                            {
                                                                                                                shapeObject.AnchorStyle = ChartJsonReader.ReadBrightnessContrast(reader);
                                                                                                            }
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            shapeObject.LayoutStyle = ChartJsonReader.ReadOuterShadow(reader);
                                                                                                        }
                                                                                                    }
                                                                                                    else
                                                                                                    {
                                                                                                        shapeObject.ListStyle = ChartJsonReader.ReadHslAdjustment(reader);
                                                                                                    }
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    shapeObject.ParagraphStyle = ChartJsonReader.ReadEmptyFill(reader);
                                                                                                }
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                shapeObject.TextStyle = ChartJsonReader.ReadColorChoiceShadow(reader);
                                                                                            }
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            // fillOverlay uses ReadBlendFill, which adds a blend
                                                                                            // mode to the fill keys, while the fill key below
                                                                                            // uses ReadShapeFillPropertiesSet with the fill keys
                                                                                            // alone.
                                                                                            shapeObject.ShapeEffects = ChartJsonReader.ReadBlendFill(reader);
                                                                                        }
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        // fill reads a full fill choice through
                                                                                        // ReadShapeFillPropertiesSet into ShapeStyle.
                                                                                        shapeObject.ShapeStyle = ChartJsonReader.ReadShapeFillPropertiesSet(reader);
                                                                                    }
                                                                                }
                                                                                else
                                                                                {
                                                                                    shapeObject.FontStyle = ChartJsonReader.ReadColorChoiceLine(reader);
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                shapeObject.BorderStyle = ChartJsonReader.ReadColorChoiceFill(reader);
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            shapeObject.MarkerStyle = ChartJsonReader.ReadColorChangeEffect(reader);
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        shapeObject.Hyperlink = ChartJsonReader.ReadGlowEffect(reader);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // blend in a node goes to ReadBlendEffect, which can
                                                                    // itself hold a cont node. Inside ReadBlendFill, by
                                                                    // contrast, blend is a plain integer mode.
                                                                    shapeObject.SmartArt = ChartJsonReader.ReadBlendEffect(reader);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                shapeObject.Comment = ChartJsonReader.ReadThresholdMap(reader);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            shapeObject.Table = ChartJsonReader.ReadAlphaValue(reader);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        shapeObject.Chart = ChartJsonReader.ReadSoftEdgeEffect(reader);
                                                    }
                                                }
                                                else
                                                {
                                                    shapeObject.Picture = ChartJsonReader.ReadAlphaEffect(reader);
                                                }
                                            }
                                            else
                                            {
                                                // alphaMod goes through ReadEffectContainerRef,
                                                // whose cont key leads back into this method.
                                                shapeObject.Group = ChartJsonReader.ReadEffectContainerRef(reader);
                                            }
                                        }
                                        else
                                        {
                                            shapeObject.ShadowFormat = ChartJsonReader.ReadColorChoice2(reader);
                                        }
                                    }
                                    else
                                    {
                                        shapeObject.LineFormat = ChartJsonReader.ReadUnsupportedEffect(reader);
                                    }
                                }
                                else
                                {
                                    shapeObject.FillFormat = ChartJsonReader.ReadPassThroughEffect(reader);
                                }
                            }
                            else
                            {
                                shapeObject.Style = ChartJsonReader.ReadThresholdEffect(reader);
                            }
                        }
                        else
                        {
                            shapeObject.Text = ChartJsonReader.ReadEffectReference(reader);
                        }
                    }
                    else
                    {
                        // cont recurses into a fresh ReadEffectNode call. The nested node is
                        // stored in Parent, and a second cont replaces the first.
                        shapeObject.Parent = ChartJsonReader.ReadEffectNode(reader);
                    }
                }
            }
        }
        return shapeObject;
    }

    /// <summary>
    /// Wraps one cont node in ShapeGroup. ReadBlip and ReadEffectNode use it for alphaMod. Without
    /// a cont key, ShapeObject keeps its default.
    /// </summary>
    public static ShapeGroup ReadEffectContainerRef(Newtonsoft.Json.JsonTextReader reader)
    {
        ShapeGroup group = new ShapeGroup();
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null && key == "cont")
                {
                    group.ShapeObject = ChartJsonReader.ReadEffectNode(reader);
                }
            }
        }
        return group;
    }

    /// <summary>
    /// Reads a blend effect into ShapeReference2. cont is a nested node read by ReadEffectNode, and
    /// blend is an integer cast to BlendMode in Transform; a JSON null gives 0.
    /// </summary>
    public static ShapeReference2 ReadBlendEffect(Newtonsoft.Json.JsonTextReader reader)
    {
        ShapeReference2 reference = new ShapeReference2();
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "cont"))
                    {
                        if (key == "blend")
                        {
                            reader.Read();
                            reference.Transform = (BlendMode)Convert.ToInt32(reader.Value);
                        }
                    }
                    else
                    {
                        reference.ShapeObject = ChartJsonReader.ReadEffectNode(reader);
                    }
                }
            }
        }
        return reference;
    }

    /// <summary>
    /// Reads a flat list of effects into ChartStyle, one property per effect key. Each key uses the
    /// same reader that ReadEffectNode uses for it, so an effect reads the same in a list as in a
    /// node. cont, xfrm and the colour-adjust keys are not accepted here and are stepped over.
    /// </summary>
    public static ChartStyle ReadEffectList(Newtonsoft.Json.JsonTextReader reader)
    {
        ChartStyle chartStyle = new ChartStyle();
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "blur"))
                    {
                        if (!(key == "fillOverlay"))
                        {
                            if (!(key == "glow"))
                            {
                                if (!(key == "innerShdw"))
                                {
                                    if (!(key == "outerShdw"))
                                    {
                                        if (!(key == "prstShdw"))
                                        {
                                            if (!(key == "reflection"))
                                            {
                                                if (key == "softEdge")
                                                {
                                                    chartStyle.Markers = ChartJsonReader.ReadLuminanceEffect(reader);
                                                }
                                            }
                                            else
                                            {
                                                chartStyle.Gridlines = ChartJsonReader.ReadShadowTransform(reader);
                                            }
                                        }
                                        else
                                        {
                                            chartStyle.DataLabels = ChartJsonReader.ReadInnerShadow(reader);
                                        }
                                    }
                                    else
                                    {
                                        chartStyle.Series = ChartJsonReader.ReadReflectionEffect(reader);
                                    }
                                }
                                else
                                {
                                    chartStyle.Axis = ChartJsonReader.ReadOuterShadow(reader);
                                }
                            }
                            else
                            {
                                chartStyle.Legend = ChartJsonReader.ReadColorChoiceShadow(reader);
                            }
                        }
                        else
                        {
                            chartStyle.PlotArea = ChartJsonReader.ReadBlendFill(reader);
                        }
                    }
                    else
                    {
                        chartStyle.Title = ChartJsonReader.ReadGlowEffect(reader);
                    }
                }
            }
        }
        return chartStyle;
    }

    /// <summary>
    /// Accepts either form of effects: effectLst as a flat list through ReadEffectList into
    /// ChartStyle, or effectDag as a node through ReadEffectNode into ShapeObject. The two are not
    /// exclusive; if both keys appear, both properties are set.
    /// </summary>
    public static ChartContainer ReadEffectProperties(Newtonsoft.Json.JsonTextReader reader)
    {
        ChartContainer container = new ChartContainer();
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "effectLst"))
                    {
                        if (key == "effectDag")
                        {
                            container.ShapeObject = ChartJsonReader.ReadEffectNode(reader);
                        }
                    }
                    else
                    {
                        container.ChartStyle = ChartJsonReader.ReadEffectList(reader);
                    }
                }
            }
        }
        return container;
    }

    /// <summary>
    /// Returns AutoShapeType2.line after stepping over the object, without looking at any key. The
    /// walk to the closing brace keeps the caller's reader in step.
    /// </summary>
    public static AutoShapeType2 ReadLineCapStyle(Newtonsoft.Json.JsonTextReader reader)
    {
        AutoShapeType2 result = AutoShapeType2.line;
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return result;
    }

    /// <summary>
    /// Steps over the object and returns TextWarpShape.textNoShape whatever the JSON contains,
    /// leaving the reader on the closing brace.
    /// </summary>
    public static TextWarpShape ReadTextShapeKind(Newtonsoft.Json.JsonTextReader reader)
    {
        TextWarpShape result = TextWarpShape.textNoShape;
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return result;
    }

    /// <summary>
    /// Reads one geometry guide as a pair of strings: name goes to Name, and the fmla text goes to
    /// Value without being parsed or evaluated.
    /// </summary>
    public static NameValuePair ReadGeometryGuide(Newtonsoft.Json.JsonTextReader reader)
    {
        NameValuePair pair = new NameValuePair();
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "name"))
                    {
                        if (key == "fmla")
                        {
                            pair.Value = reader.ReadAsString();
                        }
                    }
                    else
                    {
                        pair.Name = reader.ReadAsString();
                    }
                }
            }
        }
        return pair;
    }

    /// <summary>
    /// Reads an object holding the gd array of guides into NameValueList.Items, plus a dumy boolean
    /// stored in IsEnabled. The array is read the same way as in ReadGradientStopList.
    /// </summary>
    public static NameValueList ReadGeometryGuideList(Newtonsoft.Json.JsonTextReader reader)
    {
        NameValueList pairList = new NameValueList();
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "gd"))
                    {
                        if (key == "dumy")
                        {
                            reader.Read();
                            pairList.IsEnabled = Convert.ToBoolean(reader.Value);
                        }
                    }
                    else
                    {
                        List<NameValuePair> list = new List<NameValuePair>();
                        // This Read steps from the gd key onto StartArray; arrayDepth is its
                        // depth, and the loop below ends at the EndArray with that same depth.
                        reader.Read();
                        int arrayDepth = reader.Depth;
                        // EndArray tokens of deeper arrays fail the depth test and are passed
                        // over. Non-object elements are dropped, and each object element is read
                        // to its closing brace by ReadGeometryGuide. A repeated gd replaces Items,
                        // and an empty array gives an empty list.
                        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndArray || reader.Depth > arrayDepth))
                        {
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                            {
                                list.Add(ChartJsonReader.ReadGeometryGuide(reader));
                            }
                        }
                        pairList.Items = list;
                    }
                }
            }
        }
        return pairList;
    }

    /// <summary>
    /// Reads a point whose x and y are kept as strings in Address and DisplayText. ReadAsString
    /// returns a JSON number as its text, so both plain numbers and guide names survive unchanged.
    /// </summary>
    public static LinkTarget ReadGeometryPoint(Newtonsoft.Json.JsonTextReader reader)
    {
        LinkTarget linkTarget = new LinkTarget();
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "x"))
                    {
                        if (key == "y")
                        {
                            linkTarget.DisplayText = reader.ReadAsString();
                        }
                    }
                    else
                    {
                        linkTarget.Address = reader.ReadAsString();
                    }
                }
            }
        }
        return linkTarget;
    }

    /// <summary>
    /// Reads a rectangle whose l, t, r and b edges are kept as strings in Family, Size, Color and
    /// Style. Nothing is parsed or checked against the others; a missing edge leaves its property
    /// at the default.
    /// </summary>
    public static FontSettings ReadGeometryRect(Newtonsoft.Json.JsonTextReader reader)
    {
        FontSettings fontSettings = new FontSettings();
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "l"))
                    {
                        if (!(key == "t"))
                        {
                            if (!(key == "r"))
                            {
                                if (key == "b")
                                {
                                    fontSettings.Style = reader.ReadAsString();
                                }
                            }
                            else
                            {
                                fontSettings.Color = reader.ReadAsString();
                            }
                        }
                        else
                        {
                            fontSettings.Size = reader.ReadAsString();
                        }
                    }
                    else
                    {
                        fontSettings.Family = reader.ReadAsString();
                    }
                }
            }
        }
        return fontSettings;
    }

    /// <summary>
    /// Reads a geometry handle into TextStyle. pos is a nested point read by ReadGeometryPoint into
    /// Link, and gdRefX, minX, maxX, gdRefY, minY and maxY are strings stored in FontFamily,
    /// FontSize, FontColor, FontStyle, Alignment and Spacing.
    /// </summary>
    public static TextStyle ReadGeometryHandle(Newtonsoft.Json.JsonTextReader reader)
    {
        TextStyle textStyle = new TextStyle();
        int depth = reader.Depth;
        while (reader.Read())
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
            {
                break;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string key;
                if ((key = (reader.Value as string)) != null)
                {
                    if (!(key == "pos"))
                    {
                        if (!(key == "gdRefX"))
                        {
                            if (!(key == "minX"))
                            {
                                if (!(key == "maxX"))
                                {
                                    if (!(key == "gdRefY"))
                                    {
                                        if (!(key == "minY"))
                                        {
                                            if (key == "maxY")
                                            {
                                                textStyle.Spacing = reader.ReadAsString();
                                            }
                                        }
                                        else
                                        {
                                            textStyle.Alignment = reader.ReadAsString();
                                        }
                                    }
                                    else
                                    {
                                        textStyle.FontStyle = reader.ReadAsString();
                                    }
                                }
                                else
                                {
                                    textStyle.FontColor = reader.ReadAsString();
                                }
                            }
                            else
                            {
                                textStyle.FontSize = reader.ReadAsString();
                            }
                        }
                        else
                        {
                            textStyle.FontFamily = reader.ReadAsString();
                        }
                    }
                    else
                    {
                        // pos passes the reader on its key to ReadGeometryPoint, which reads the
                        // nested object through its closing brace so that this loop resumes at the
                        // handle's next key.
                        textStyle.Link = ChartJsonReader.ReadGeometryPoint(reader);
                    }
                }
            }
        }
        return textStyle;
    }
  }
}
