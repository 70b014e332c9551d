/*
 * Reads one JSON object of color-transform settings from a Newtonsoft.Json token reader into a new
 * SheetDrawingModel. ReadColorTransforms walks the object's property names. Each recognized name
 * is followed by an array whose elements are read one at a time by a per-kind helper, and the
 * finished list is stored in a model member. The reader is the only shared state: each helper is
 * called with the reader on an element's token and must leave it where the next Read reaches the
 * following element or the array's end. The 'val' key is the one scalar, converted by
 * HexStringToBytes and kept in Payload.
 */
namespace GrapeCity.Documents.Excel;

using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

internal partial class ChartJsonReader
{
    /// <summary>
    /// Reads tokens until the object it starts in closes or input runs out, and returns the model
    /// with whichever keys were seen; a key that never appears leaves its member as the
    /// SheetDrawingModel constructor set it.
    /// </summary>
    public static SheetDrawingModel ReadColorTransforms(Newtonsoft.Json.JsonTextReader a)
    {
        SheetDrawingModel model = new SheetDrawingModel();
        // Depth of the starting token. Newtonsoft gives an object's StartObject and EndObject the
        // same depth, and its properties and their values one more: for {"tint":[{}]} entered at
        // depth 0, "tint" and its StartArray are at 1, the element's StartObject at 2, and the
        // outer EndObject back at 0.
        int depth = a.Depth;
        while (a.Read())
        {
            // Only an EndObject at or above the starting depth ends the loop, so closing braces of
            // objects nested inside values (depth 2 or more in the example) are passed over.
            if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= a.Depth)
            {
                break;
            }

            // Value tokens of unrecognized keys reach this point and are skipped one by one, since
            // nothing here skips a whole value.
            if (a.TokenType != Newtonsoft.Json.JsonToken.PropertyName)
            {
                continue;
            }

            // The match is exact and case-sensitive. Names with no case fall through, and the loop
            // then walks their value token by token, so a property name nested inside an unlisted
            // object value is also matched against these cases and can fill the model.
            switch (a.Value as string)
            {
                case "tint":
                {
                    // Every array case below follows this shape: step onto the StartArray,
                    // remember its depth, then read elements until the matching EndArray.
                    List<OoSettingGroupC> tints = new List<OoSettingGroupC>();
                    // Moves from the property name onto its value, which this code treats as the
                    // array's opening token.
                    a.Read();
                    // Depth of the StartArray; in the example it is 1, and the element objects
                    // inside sit at 2.
                    int tintDepth = a.Depth;
                    while (a.Read())
                    {
                        // Breaks only on the EndArray at the array's own depth, so EndArray tokens
                        // of arrays nested inside elements do not end the list early. If input
                        // ends first, Read returns false and the partial list is still stored.
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && tintDepth >= a.Depth)
                        {
                            break;
                        }

                        // No token-type filter here: every token that is not the closing bracket
                        // is handed to ReadPercentValue, so the loop relies on it moving past the
                        // whole element; any token it leaves unconsumed is handed to it again as
                        // if it began a new element.
                        tints.Add(ReadPercentValue(a, false));
                    }

                    // Assigning rather than appending means a repeated 'tint' key replaces the
                    // earlier list, so the last occurrence wins; an empty array stores an empty
                    // list.
                    model.Anchors = tints;
                    break;
                }
                case "shade":
                {
                    // Same shape as 'tint', reading each element with ReadPercentValue, but the
                    // list goes to Guides.
                    List<OoSettingGroupC> shades = new List<OoSettingGroupC>();
                    a.Read();
                    int shadeDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && shadeDepth >= a.Depth)
                        {
                            break;
                        }

                        shades.Add(ReadPercentValue(a, false));
                    }

                    model.Guides = shades;
                    break;
                }
                case "comp":
                {
                    // Elements here are objects read by ReadComplementColor into OoEmptyModelA
                    // entries.
                    List<OoEmptyModelA> complements = new List<OoEmptyModelA>();
                    a.Read();
                    int complementDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && complementDepth >= a.Depth)
                        {
                            break;
                        }

                        // Unlike the percent cases, only a StartObject begins an element; numbers,
                        // strings or nulls in the array are skipped. ReadComplementColor is
                        // expected to consume through the element's EndObject, otherwise a
                        // StartObject nested inside it would be taken as another element.
                        if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                        {
                            complements.Add(ReadComplementColor(a));
                        }
                    }

                    // A repeated 'comp' key replaces this list as well.
                    model.Connectors = complements;
                    break;
                }
                case "inv":
                {
                    // Same object-filtered shape as 'comp', with elements read by ReadInverseColor
                    // and stored in Groups.
                    List<OoEmptyModelB> inverses = new List<OoEmptyModelB>();
                    a.Read();
                    int inverseDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && inverseDepth >= a.Depth)
                        {
                            break;
                        }

                        // Non-object tokens in the 'inv' array are ignored, so [null, {}] yields
                        // one entry.
                        if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                        {
                            inverses.Add(ReadInverseColor(a));
                        }
                    }

                    model.Groups = inverses;
                    break;
                }
                case "gray":
                {
                    // Same object-filtered shape again, with ReadGrayscaleColor producing
                    // OoEmptyModelC entries for Legends.
                    List<OoEmptyModelC> grays = new List<OoEmptyModelC>();
                    a.Read();
                    int grayDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && grayDepth >= a.Depth)
                        {
                            break;
                        }

                        if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                        {
                            grays.Add(ReadGrayscaleColor(a));
                        }
                    }

                    model.Legends = grays;
                    break;
                }
                case "alpha":
                {
                    // Reads with ReadPercentValue like 'tint' and 'shade'; the three lists differ
                    // only in destination, with 'alpha' going to Notes.
                    List<OoSettingGroupC> alphas = new List<OoSettingGroupC>();
                    a.Read();
                    int alphaDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && alphaDepth >= a.Depth)
                        {
                            break;
                        }

                        alphas.Add(ReadPercentValue(a, false));
                    }

                    model.Notes = alphas;
                    break;
                }
                case "alphaMod":
                {
                    // Elements are read by ReadPercentModifier into OoSettingGroupA; 'hueMod'
                    // further down uses the same helper and type but stores into Shadows.
                    List<OoSettingGroupA> alphaMods = new List<OoSettingGroupA>();
                    a.Read();
                    int alphaModDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && alphaModDepth >= a.Depth)
                        {
                            break;
                        }

                        // As with the other unfiltered loops, each non-closing token is passed to
                        // the helper, which must advance past the full element.
                        alphaMods.Add(ReadPercentModifier(a, false));
                    }

                    model.Fills = alphaMods;
                    break;
                }
                case "alphaOff":
                {
                    // Elements are read by ReadPercentOffsetModifier into OoSettingGroupB and
                    // stored in Borders.
                    List<OoSettingGroupB> alphaOffsets = new List<OoSettingGroupB>();
                    a.Read();
                    int alphaOffDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && alphaOffDepth >= a.Depth)
                        {
                            break;
                        }

                        alphaOffsets.Add(ReadPercentOffsetModifier(a, false));
                    }

                    model.Borders = alphaOffsets;
                    break;
                }
                case "hue":
                {
                    // Elements are read by ReadHueValue into OoIntSettingB and stored in Lines.
                    List<OoIntSettingB> hues = new List<OoIntSettingB>();
                    a.Read();
                    int hueDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && hueDepth >= a.Depth)
                        {
                            break;
                        }

                        hues.Add(ReadHueValue(a, false));
                    }

                    model.Lines = hues;
                    break;
                }
                case "hueMod":
                {
                    // Same helper and element type as 'alphaMod'; only the destination, Shadows,
                    // differs.
                    List<OoSettingGroupA> hueMods = new List<OoSettingGroupA>();
                    a.Read();
                    int hueModDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && hueModDepth >= a.Depth)
                        {
                            break;
                        }

                        hueMods.Add(ReadPercentModifier(a, false));
                    }

                    model.Shadows = hueMods;
                    break;
                }
                case "hueOff":
                {
                    // Elements are read by ReadHueOffsetValue into OoIntSettingA and stored in
                    // Textures.
                    List<OoIntSettingA> hueOffsets = new List<OoIntSettingA>();
                    a.Read();
                    int hueOffDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && hueOffDepth >= a.Depth)
                        {
                            break;
                        }

                        hueOffsets.Add(ReadHueOffsetValue(a, false));
                    }

                    model.Textures = hueOffsets;
                    break;
                }
                // From 'sat' through 'blueOff', fifteen keys share one shape: each array is read
                // with ReadColorModifier into a List<OoIntSettingC>, and only the destination
                // member differs. The three 'sat' keys fill Paths, Markers and Labels in that
                // order.
                case "sat":
                {
                    List<OoIntSettingC> saturations = new List<OoIntSettingC>();
                    a.Read();
                    int satDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && satDepth >= a.Depth)
                        {
                            break;
                        }

                        // Called for every token up to the matching EndArray, so a two-element
                        // array such as [{},{}] yields two entries only if ReadColorModifier
                        // consumes each element through its own end.
                        saturations.Add(ReadColorModifier(a, false));
                    }

                    model.Paths = saturations;
                    break;
                }
                case "satMod":
                {
                    List<OoIntSettingC> satMods = new List<OoIntSettingC>();
                    a.Read();
                    int satModDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && satModDepth >= a.Depth)
                        {
                            break;
                        }

                        satMods.Add(ReadColorModifier(a, false));
                    }

                    // Each of these fifteen lists is assigned, not merged, so a repeated key keeps
                    // only its last array.
                    model.Markers = satMods;
                    break;
                }
                case "satOff":
                {
                    List<OoIntSettingC> satOffsets = new List<OoIntSettingC>();
                    a.Read();
                    int satOffDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && satOffDepth >= a.Depth)
                        {
                            break;
                        }

                        satOffsets.Add(ReadColorModifier(a, false));
                    }

                    model.Labels = satOffsets;
                    break;
                }
                // The three 'lum' keys fill Images, Tables and Charts in that order.
                case "lum":
                {
                    List<OoIntSettingC> lums = new List<OoIntSettingC>();
                    a.Read();
                    int lumDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && lumDepth >= a.Depth)
                        {
                            break;
                        }

                        lums.Add(ReadColorModifier(a, false));
                    }

                    model.Images = lums;
                    break;
                }
                case "lumMod":
                {
                    List<OoIntSettingC> lumMods = new List<OoIntSettingC>();
                    a.Read();
                    // Depth of this array's StartArray; a nested EndArray deeper down does not
                    // satisfy the check below.
                    int lumModDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && lumModDepth >= a.Depth)
                        {
                            break;
                        }

                        lumMods.Add(ReadColorModifier(a, false));
                    }

                    model.Tables = lumMods;
                    break;
                }
                case "lumOff":
                {
                    List<OoIntSettingC> lumOffsets = new List<OoIntSettingC>();
                    a.Read();
                    int lumOffDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && lumOffDepth >= a.Depth)
                        {
                            break;
                        }

                        lumOffsets.Add(ReadColorModifier(a, false));
                    }

                    model.Charts = lumOffsets;
                    break;
                }
                // The three 'red' keys fill Bars, Arrows and Callouts in that order.
                case "red":
                {
                    List<OoIntSettingC> reds = new List<OoIntSettingC>();
                    a.Read();
                    int redDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && redDepth >= a.Depth)
                        {
                            break;
                        }

                        reds.Add(ReadColorModifier(a, false));
                    }

                    model.Bars = reds;
                    break;
                }
                case "redMod":
                {
                    List<OoIntSettingC> redMods = new List<OoIntSettingC>();
                    a.Read();
                    int redModDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && redModDepth >= a.Depth)
                        {
                            break;
                        }

                        // Unfiltered like the other ReadColorModifier loops: the helper receives
                        // whatever token follows the previous element.
                        redMods.Add(ReadColorModifier(a, false));
                    }

                    model.Arrows = redMods;
                    break;
                }
                case "redOff":
                {
                    List<OoIntSettingC> redOffsets = new List<OoIntSettingC>();
                    a.Read();
                    int redOffDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && redOffDepth >= a.Depth)
                        {
                            break;
                        }

                        redOffsets.Add(ReadColorModifier(a, false));
                    }

                    model.Callouts = redOffsets;
                    break;
                }
                // The three 'green' keys fill Frames, Hyperlinks and Comments in that order.
                case "green":
                {
                    List<OoIntSettingC> greens = new List<OoIntSettingC>();
                    a.Read();
                    int greenDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && greenDepth >= a.Depth)
                        {
                            break;
                        }

                        greens.Add(ReadColorModifier(a, false));
                    }

                    model.Frames = greens;
                    break;
                }
                case "greenMod":
                {
                    List<OoIntSettingC> greenMods = new List<OoIntSettingC>();
                    a.Read();
                    int greenModDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && greenModDepth >= a.Depth)
                        {
                            break;
                        }

                        // Any token the helper leaves unread is passed to it again on the next
                        // pass, so it must finish the element it starts.
                        greenMods.Add(ReadColorModifier(a, false));
                    }

                    model.Hyperlinks = greenMods;
                    break;
                }
                case "greenOff":
                {
                    List<OoIntSettingC> greenOffsets = new List<OoIntSettingC>();
                    a.Read();
                    int greenOffDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && greenOffDepth >= a.Depth)
                        {
                            break;
                        }

                        greenOffsets.Add(ReadColorModifier(a, false));
                    }

                    model.Comments = greenOffsets;
                    break;
                }
                // The three 'blue' keys fill Cells, Fonts and Effects in that order.
                case "blue":
                {
                    List<OoIntSettingC> blues = new List<OoIntSettingC>();
                    a.Read();
                    int blueDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && blueDepth >= a.Depth)
                        {
                            break;
                        }

                        blues.Add(ReadColorModifier(a, false));
                    }

                    model.Cells = blues;
                    break;
                }
                case "blueMod":
                {
                    List<OoIntSettingC> blueMods = new List<OoIntSettingC>();
                    a.Read();
                    int blueModDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && blueModDepth >= a.Depth)
                        {
                            break;
                        }

                        // Same unfiltered read as the other channel keys; the result goes to
                        // Fonts.
                        blueMods.Add(ReadColorModifier(a, false));
                    }

                    model.Fonts = blueMods;
                    break;
                }
                case "blueOff":
                {
                    List<OoIntSettingC> blueOffsets = new List<OoIntSettingC>();
                    a.Read();
                    int blueOffDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && blueOffDepth >= a.Depth)
                        {
                            break;
                        }

                        blueOffsets.Add(ReadColorModifier(a, false));
                    }

                    model.Effects = blueOffsets;
                    break;
                }
                // Object-filtered like 'comp': ReadGammaColor reads each object element into
                // OoEmptyModelD for Pictures.
                case "gamma":
                {
                    List<OoEmptyModelD> gammas = new List<OoEmptyModelD>();
                    a.Read();
                    int gammaDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && gammaDepth >= a.Depth)
                        {
                            break;
                        }

                        // Scalar or null entries in the 'gamma' array are skipped and add nothing
                        // to the list.
                        if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                        {
                            gammas.Add(ReadGammaColor(a));
                        }
                    }

                    model.Pictures = gammas;
                    break;
                }
                // Object-filtered as well: ReadInvGammaColor reads each object element into
                // OoEmptyModelE for Embeds.
                case "invGamma":
                {
                    List<OoEmptyModelE> invGammas = new List<OoEmptyModelE>();
                    a.Read();
                    int invGammaDepth = a.Depth;
                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && invGammaDepth >= a.Depth)
                        {
                            break;
                        }

                        // Only object elements count; in [1, {}] the number is skipped and one
                        // entry is added.
                        if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                        {
                            invGammas.Add(ReadInvGammaColor(a));
                        }
                    }

                    model.Embeds = invGammas;
                    break;
                }
                // The one scalar key: no array loop is used, and the value is read in a single
                // step.
                case "val":
                {
                    // ReadAsString advances onto the value and returns it as a string; for a JSON
                    // null it yields null, and that null is what HexStringToBytes receives. A
                    // repeated 'val' key overwrites Payload.
                    model.Payload = HexStringToBytes(a.ReadAsString());
                    break;
                }
            }
        }

        // Reached when the starting object closes or the reader runs out of tokens; in the second
        // case the model holds only the keys read so far.
        return model;
    }
}
