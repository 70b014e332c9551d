namespace GrapeCity.Documents.Excel;

using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

internal partial class ChartJsonReader
{
    /// <summary>
    /// Builds a new model from one JSON object. Only keys that appear set a property, so an absent
    /// key leaves that property at its default. Keys match case-sensitively, because a switch on a
    /// string compares ordinally; an unlisted key matches no case and is passed over.
    /// </summary>
    public static SheetDrawingModel ReadColorTransforms(JsonReader2 a)
    {
        SheetDrawingModel model = new SheetDrawingModel();
        // Record mi before the loop, so that only the EndObject at this level or above ends the
        // read. EndObject tokens of nested objects come at a greater mi and do not stop it.
        int depth = a.mi;
        while (a.zf())
        {
            // The loop also ends when zf returns false. Whatever was gathered up to that point is
            // still returned.
            if (a.mf == JsonTokenType.EndObject && depth >= a.mi)
            {
                break;
            }

            // Only property names pick a branch. Every other token at this level falls through to
            // the next zf call.
            if (a.mf != JsonTokenType.PropertyName)
            {
                continue;
            }

            // A property name that is not a string becomes null through "as" and matches no case.
            switch (a.mg as string)
            {
                case "tint":
                {
                    List<OoSettingGroupC> tints = new List<OoSettingGroupC>();
                    // This zf call comes before mi is read, so tintDepth is taken after that step.
                    // The inner loop then stops at the EndArray whose mi is no greater than it.
                    // The same pattern repeats in every array branch below.
                    a.zf();
                    int tintDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && tintDepth >= a.mi)
                        {
                            break;
                        }

                        // Every token up to the closing EndArray goes to ReadPercentValue, with no
                        // StartObject filter. Each such call must leave the reader positioned so
                        // the next zf continues inside this array.
                        tints.Add(ReadPercentValue(a, false));
                    }

                    // The list is assigned, not appended. If "tint" appears twice, the later array
                    // replaces the earlier one. An empty array gives an empty list, not null.
                    model.Anchors = tints;
                    break;
                }
                case "shade":
                {
                    List<OoSettingGroupC> shades = new List<OoSettingGroupC>();
                    a.zf();
                    int shadeDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && shadeDepth >= a.mi)
                        {
                            break;
                        }

                        shades.Add(ReadPercentValue(a, false));
                    }

                    // Shade entries are stored in Guides. The key-to-property pairing exists only
                    // in these assignments, so any code reading the model must use the same
                    // pairing.
                    model.Guides = shades;
                    break;
                }
                case "comp":
                {
                    List<OoEmptyModelA> complements = new List<OoEmptyModelA>();
                    a.zf();
                    int complementDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && complementDepth >= a.mi)
                        {
                            break;
                        }

                        // Only StartObject tokens produce an entry; stray scalars inside the array
                        // are skipped. ReadComplementColor receives the reader at StartObject.
                        if (a.mf == JsonTokenType.StartObject)
                        {
                            complements.Add(ReadComplementColor(a));
                        }
                    }

                    model.Connectors = complements;
                    break;
                }
                case "inv":
                {
                    List<OoEmptyModelB> inverses = new List<OoEmptyModelB>();
                    a.zf();
                    int inverseDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && inverseDepth >= a.mi)
                        {
                            break;
                        }

                        // Same StartObject filter as "comp". Non-object elements add nothing to
                        // the list.
                        if (a.mf == JsonTokenType.StartObject)
                        {
                            inverses.Add(ReadInverseColor(a));
                        }
                    }

                    model.Groups = inverses;
                    break;
                }
                case "gray":
                {
                    List<OoEmptyModelC> grays = new List<OoEmptyModelC>();
                    a.zf();
                    int grayDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && grayDepth >= a.mi)
                        {
                            break;
                        }

                        // Same StartObject filter: only object elements become grayscale entries.
                        if (a.mf == JsonTokenType.StartObject)
                        {
                            grays.Add(ReadGrayscaleColor(a));
                        }
                    }

                    model.Legends = grays;
                    break;
                }
                case "alpha":
                {
                    List<OoSettingGroupC> alphas = new List<OoSettingGroupC>();
                    a.zf();
                    int alphaDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && alphaDepth >= a.mi)
                        {
                            break;
                        }

                        // Alpha values use the same percent reader as tint and shade, with the
                        // same false argument, and are stored in Notes.
                        alphas.Add(ReadPercentValue(a, false));
                    }

                    model.Notes = alphas;
                    break;
                }
                case "alphaMod":
                {
                    List<OoSettingGroupA> alphaMods = new List<OoSettingGroupA>();
                    a.zf();
                    int alphaModDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && alphaModDepth >= a.mi)
                        {
                            break;
                        }

                        // alphaMod uses ReadPercentModifier, unlike alpha, which uses
                        // ReadPercentValue. The list element type (OoSettingGroupA) differs from
                        // alpha's, so the two readers are not interchangeable here.
                        alphaMods.Add(ReadPercentModifier(a, false));
                    }

                    model.Fills = alphaMods;
                    break;
                }
                case "alphaOff":
                {
                    List<OoSettingGroupB> alphaOffsets = new List<OoSettingGroupB>();
                    a.zf();
                    int alphaOffDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && alphaOffDepth >= a.mi)
                        {
                            break;
                        }

                        // alphaOff uses its own offset reader and element type (OoSettingGroupB).
                        alphaOffsets.Add(ReadPercentOffsetModifier(a, false));
                    }

                    model.Borders = alphaOffsets;
                    break;
                }
                case "hue":
                {
                    List<OoIntSettingB> hues = new List<OoIntSettingB>();
                    a.zf();
                    int hueDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && hueDepth >= a.mi)
                        {
                            break;
                        }

                        // Hue and hueOff use separate readers with distinct element types
                        // (OoIntSettingB and OoIntSettingA). hueMod instead shares
                        // ReadPercentModifier with alphaMod.
                        hues.Add(ReadHueValue(a, false));
                    }

                    model.Lines = hues;
                    break;
                }
                case "hueMod":
                {
                    List<OoSettingGroupA> hueMods = new List<OoSettingGroupA>();
                    a.zf();
                    int hueModDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && hueModDepth >= a.mi)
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
                    List<OoIntSettingA> hueOffsets = new List<OoIntSettingA>();
                    a.zf();
                    int hueOffDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && hueOffDepth >= a.mi)
                        {
                            break;
                        }

                        // hueOff entries are stored in Textures.
                        hueOffsets.Add(ReadHueOffsetValue(a, false));
                    }

                    model.Textures = hueOffsets;
                    break;
                }
                case "sat":
                {
                    List<OoIntSettingC> saturations = new List<OoIntSettingC>();
                    a.zf();
                    int satDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && satDepth >= a.mi)
                        {
                            break;
                        }

                        // From "sat" through "blueOff", all twelve keys use ReadColorModifier with
                        // false and produce OoIntSettingC lists. They differ only in the model
                        // property each list is assigned to.
                        saturations.Add(ReadColorModifier(a, false));
                    }

                    model.Paths = saturations;
                    break;
                }
                case "satMod":
                {
                    List<OoIntSettingC> satMods = new List<OoIntSettingC>();
                    a.zf();
                    int satModDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && satModDepth >= a.mi)
                        {
                            break;
                        }

                        // satMod and sat share a reader but are kept in separate lists: Paths for
                        // sat, Markers for satMod.
                        satMods.Add(ReadColorModifier(a, false));
                    }

                    model.Markers = satMods;
                    break;
                }
                case "satOff":
                {
                    List<OoIntSettingC> satOffsets = new List<OoIntSettingC>();
                    a.zf();
                    int satOffDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && satOffDepth >= a.mi)
                        {
                            break;
                        }

                        satOffsets.Add(ReadColorModifier(a, false));
                    }

                    model.Labels = satOffsets;
                    break;
                }
                case "lum":
                {
                    List<OoIntSettingC> lums = new List<OoIntSettingC>();
                    a.zf();
                    int lumDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && lumDepth >= a.mi)
                        {
                            break;
                        }

                        // The luminance keys go to Images, Tables and Charts, in the order lum,
                        // lumMod, lumOff.
                        lums.Add(ReadColorModifier(a, false));
                    }

                    model.Images = lums;
                    break;
                }
                case "lumMod":
                {
                    List<OoIntSettingC> lumMods = new List<OoIntSettingC>();
                    a.zf();
                    int lumModDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && lumModDepth >= a.mi)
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
                    a.zf();
                    int lumOffDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && lumOffDepth >= a.mi)
                        {
                            break;
                        }

                        lumOffsets.Add(ReadColorModifier(a, false));
                    }

                    model.Charts = lumOffsets;
                    break;
                }
                case "red":
                {
                    List<OoIntSettingC> reds = new List<OoIntSettingC>();
                    a.zf();
                    int redDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && redDepth >= a.mi)
                        {
                            break;
                        }

                        // The red channel keys go to Bars, Arrows and Callouts, in the order red,
                        // redMod, redOff.
                        reds.Add(ReadColorModifier(a, false));
                    }

                    model.Bars = reds;
                    break;
                }
                case "redMod":
                {
                    List<OoIntSettingC> redMods = new List<OoIntSettingC>();
                    a.zf();
                    int redModDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && redModDepth >= a.mi)
                        {
                            break;
                        }

                        redMods.Add(ReadColorModifier(a, false));
                    }

                    model.Arrows = redMods;
                    break;
                }
                case "redOff":
                {
                    List<OoIntSettingC> redOffsets = new List<OoIntSettingC>();
                    a.zf();
                    int redOffDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && redOffDepth >= a.mi)
                        {
                            break;
                        }

                        redOffsets.Add(ReadColorModifier(a, false));
                    }

                    model.Callouts = redOffsets;
                    break;
                }
                case "green":
                {
                    List<OoIntSettingC> greens = new List<OoIntSettingC>();
                    a.zf();
                    int greenDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && greenDepth >= a.mi)
                        {
                            break;
                        }

                        // The green channel keys go to Frames, Hyperlinks and Comments, in the
                        // order green, greenMod, greenOff.
                        greens.Add(ReadColorModifier(a, false));
                    }

                    model.Frames = greens;
                    break;
                }
                case "greenMod":
                {
                    List<OoIntSettingC> greenMods = new List<OoIntSettingC>();
                    a.zf();
                    int greenModDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && greenModDepth >= a.mi)
                        {
                            break;
                        }

                        greenMods.Add(ReadColorModifier(a, false));
                    }

                    model.Hyperlinks = greenMods;
                    break;
                }
                case "greenOff":
                {
                    List<OoIntSettingC> greenOffsets = new List<OoIntSettingC>();
                    a.zf();
                    int greenOffDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && greenOffDepth >= a.mi)
                        {
                            break;
                        }

                        greenOffsets.Add(ReadColorModifier(a, false));
                    }

                    model.Comments = greenOffsets;
                    break;
                }
                case "blue":
                {
                    List<OoIntSettingC> blues = new List<OoIntSettingC>();
                    a.zf();
                    int blueDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && blueDepth >= a.mi)
                        {
                            break;
                        }

                        // The blue channel keys go to Cells, Fonts and Effects, in the order blue,
                        // blueMod, blueOff.
                        blues.Add(ReadColorModifier(a, false));
                    }

                    model.Cells = blues;
                    break;
                }
                case "blueMod":
                {
                    List<OoIntSettingC> blueMods = new List<OoIntSettingC>();
                    a.zf();
                    int blueModDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && blueModDepth >= a.mi)
                        {
                            break;
                        }

                        blueMods.Add(ReadColorModifier(a, false));
                    }

                    model.Fonts = blueMods;
                    break;
                }
                case "blueOff":
                {
                    List<OoIntSettingC> blueOffsets = new List<OoIntSettingC>();
                    a.zf();
                    int blueOffDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && blueOffDepth >= a.mi)
                        {
                            break;
                        }

                        blueOffsets.Add(ReadColorModifier(a, false));
                    }

                    model.Effects = blueOffsets;
                    break;
                }
                case "gamma":
                {
                    List<OoEmptyModelD> gammas = new List<OoEmptyModelD>();
                    a.zf();
                    int gammaDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && gammaDepth >= a.mi)
                        {
                            break;
                        }

                        // Gamma elements are read only from StartObject tokens, like comp, inv and
                        // gray.
                        if (a.mf == JsonTokenType.StartObject)
                        {
                            gammas.Add(ReadGammaColor(a));
                        }
                    }

                    model.Pictures = gammas;
                    break;
                }
                case "invGamma":
                {
                    List<OoEmptyModelE> invGammas = new List<OoEmptyModelE>();
                    a.zf();
                    int invGammaDepth = a.mi;
                    while (a.zf())
                    {
                        if (a.mf == JsonTokenType.EndArray && invGammaDepth >= a.mi)
                        {
                            break;
                        }

                        // Same StartObject filter for invGamma; its entries are stored in Embeds.
                        if (a.mf == JsonTokenType.StartObject)
                        {
                            invGammas.Add(ReadInvGammaColor(a));
                        }
                    }

                    model.Embeds = invGammas;
                    break;
                }
                // "val" is the only key not read as an array. Its value comes from a single zi
                // call and is stored in Payload. A repeated "val" overwrites the earlier value.
                case "val":
                {
                    model.Payload = a.zi();
                    break;
                }
            }
        }

        // The model is returned even if no known key was found; in that case every property keeps
        // its default.
        return model;
    }
}
