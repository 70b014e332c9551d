/*
 * Translates a DrawingML blip's effect children and its extension list between Open XML SDK
 * elements and the library's ImageData model, in both directions. ReadBlipEffect dispatches on an
 * element's local name and adds one ImageEffect per recognized child. WriteBlipEffect dispatches
 * on the effect type and appends the matching DrawingML element. ReadBlipExtensionList sends exts
 * with the four listed URIs to ReadBlipExtension and keeps every other ext as a deep-cloned copy
 * in UnparsedExtensions. BuildBlipExtensionList rebuilds the list from ImageData, writing the
 * known extensions first and then those copies. Image layers point to embedded pictures through a
 * key that ResolveEmbeddedImage maps to a bytes hash and GetEmbedKey maps back to a stored name.
 */
using System;
using System.Collections.Generic;

using A = DocumentFormat.OpenXml.Drawing;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Reads one child of a blip and appends the matching effect to imageData.Effects, so
        /// calling it for each child in turn keeps the effects in document order. Matching is done
        /// on LocalName rather than on the SDK type, and most branches then cast with as. Every
        /// property assignment is guarded by a null check on the SDK attribute, so an absent
        /// attribute leaves the new effect's default in place. A name not listed here falls through
        /// the switch and adds nothing.
        /// </summary>
        private void ReadBlipEffect(DocumentFormat.OpenXml.OpenXmlElement element, ImageData imageData)
        {
            var c = element.LocalName;
            switch (c)
            {
                case "alphaBiLevel":
                {
                        var a1 = element as A.AlphaBiLevel;
                        // AddEffect both creates the effect and registers it, so the effect is
                        // already in the collection before any of its properties are set.
                        var d = imageData.Effects.AddEffect(ImageEffectType.AlphaBiLevel) as AlphaBiLevel;
                        // Percentage attributes are converted with ThousandthsToFraction, and
                        // WriteBlipEffect converts them back with UnitsToPercentThousandths, so
                        // the two helpers must stay inverses for a round trip to keep values.
                        if (a1.Threshold != null) d.Threshold = ThousandthsToFraction(a1.Threshold.Value);
                    }
                    break;

                case "alphaCeiling":
                    {
                        var effect = imageData.Effects.AddEffect(ImageEffectType.AlphaCeiling);
                    }
                    break;

                case "alphaFloor":
                    {
                        var effect = imageData.Effects.AddEffect(ImageEffectType.AlphaFloor);
                    }
                    break;

                case "alphaInv":
                    {
                        var a1 = element as A.AlphaInverse;
                        var d = imageData.Effects.AddEffect(ImageEffectType.AlphaInverse) as AlphaInverse;
                        ReadSolidColorChildren(a1, d.Color);
                    }
                    break;

                case "alphaMod":
                    {
                        var a1 = element as A.AlphaModulationEffect;
                        var d = imageData.Effects.AddEffect(ImageEffectType.AlphaModulationComplex) as AlphaModulationComplex;

                        // With no effect container, the effect stays registered without a
                        // Container, and WriteBlipEffect then writes an empty alphaMod element for
                        // it.
                        if (a1.EffectContainer == null) break;

                        // The whole alphaMod element is deep-cloned and stored unparsed, so its
                        // nested effect container comes back unchanged on write; WriteBlipEffect
                        // takes the container from this stored copy.
                        d.Container = new AdjustValueCollection(element.CloneNode(true));
                    }
                    break;

                case "alphaModFix":
                    {
                        // Unlike the other branches, this one checks the runtime type first and
                        // adds no effect at all when the element is not an AlphaModulationFixed.
                        if (!(element is A.AlphaModulationFixed))
                            break;

                        var a1 = element as A.AlphaModulationFixed;
                        var d = imageData.Effects.AddEffect(ImageEffectType.AlphaModulation) as AlphaModulation;
                        if (a1.Amount != null) d.Amount = ThousandthsToFraction(a1.Amount.Value);
                        break;
                    }

                case "alphaRepl":
                    {
                        var a1 = element as A.AlphaReplace;
                        var d = imageData.Effects.AddEffect(ImageEffectType.AlphaReplace) as AlphaReplace;
                        if (a1.Alpha != null) d.Alpha = ThousandthsToFraction(a1.Alpha.Value);
                    }
                    break;

                case "biLevel":
                    {
                        var a1 = element as A.BiLevel;
                        var d = imageData.Effects.AddEffect(ImageEffectType.BiLevel) as BiLevel;
                        if (a1.Threshold != null) d.Threshold = ThousandthsToFraction(a1.Threshold.Value);
                    }
                    break;

                case "blur":
                    {
                        var a1 = element as A.Blur;
                        var d = imageData.Effects.AddEffect(ImageEffectType.Blur) as Blur;
                        ReadBlur(a1, d, false);
                    }
                    break;

                case "clrChange":
                    {
                        var a1 = element as A.ColorChange;
                        var d = imageData.Effects.AddEffect(ImageEffectType.ColorChange) as ColorChange;

                        // UseAlpha, ColorFrom and ColorTo are each read only when present, so a
                        // missing part keeps the effect's default.
                        if (a1.UseAlpha != null) d.UseAlpha = a1.UseAlpha.Value;

                        if (a1.ColorFrom != null)
                            ReadSolidColorChildren(a1.ColorFrom, d.ColorFrom);

                        if (a1.ColorTo != null)
                            ReadSolidColorChildren(a1.ColorTo, d.ColorTo);
                    }
                    break;

                case "clrRepl":
                    {
                        var a1 = element as A.ColorReplacement;
                        var d = imageData.Effects.AddEffect(ImageEffectType.ColorReplacement) as ColorReplacement;
                        ReadSolidColorChildren(a1, d.Color);
                    }
                    break;

                case "duotone":
                    {
                        var a1 = element as A.Duotone;
                        var d = imageData.Effects.AddEffect(ImageEffectType.Duotone) as Duotone;

                        // ReadAlternatingColors fills Color1 and Color2 from the element's color
                        // children. WriteBlipEffect writes Color1 before Color2, so the order set
                        // here is the order written back.
                        ReadAlternatingColors(a1, d.Color1, d.Color2);
					}
                    break;

                case "fillOverlay":
                    {
                        var a1 = element as A.FillOverlay;
                        var d = imageData.Effects.AddEffect(ImageEffectType.FillOverlay) as FillOverlay;

                        ReadFillOverlay(a1, d);
                    }
                    break;

                case "grayscl":
                    {
                        var effect = imageData.Effects.AddEffect(ImageEffectType.Grayscale);
                    }
                    break;

                case "hsl":
                    {
                        var a1 = element as A.Hsl;
                        var d = imageData.Effects.AddEffect(ImageEffectType.Hsl) as HslEffect;

                        // Hue uses the sixty-thousandths conversion while luminance and saturation
                        // use thousandths; the Hsl branch of WriteBlipEffect mirrors this per
                        // attribute.
                        if (a1.Hue != null) d.Hue = SixtyThousandthsToUnits(a1.Hue.Value);
                        if (a1.Luminance != null) d.Luminance = ThousandthsToFraction(a1.Luminance.Value);
                        if (a1.Saturation != null) d.Saturation = ThousandthsToFraction(a1.Saturation.Value);
                    }
                    break;

                case "lum":
                    {
                        var a1 = element as A.LuminanceEffect;
                        var d = imageData.Effects.AddEffect(ImageEffectType.Luminance) as Luminance;

                        if (a1.Brightness != null) d.Brightness = ThousandthsToFraction(a1.Brightness.Value);
                        if (a1.Contrast != null) d.Contrast = ThousandthsToFraction(a1.Contrast.Value);
                    }
                    break;

                case "tint":
                    {
                        var a1 = element as A.TintEffect;
                        var d = imageData.Effects.AddEffect(ImageEffectType.Tint) as Tint;

                        if (a1.Amount != null) d.Amount = ThousandthsToFraction(a1.Amount.Value);
                        // As in Hsl, the tint hue goes through SixtyThousandthsToUnits, not the
                        // percentage conversion used for Amount.
                        if (a1.Hue != null) d.Hue = SixtyThousandthsToUnits(a1.Hue.Value);
                    }
                    break;

                // An extLst child is not an effect: nothing is added to Effects, and
                // ReadBlipExtensionList stores its results directly on imageData.
                case "extLst":
                    {
                        var a1 = element as A.BlipExtensionList;
                        ReadBlipExtensionList(a1, imageData);
                    }
                    break;
			}
		}

        /// <summary>
        /// Appends to parent the DrawingML element for one effect, the reverse of ReadBlipEffect.
        /// Where the model has HasDirect flags, an attribute is written only when it was set
        /// directly, so an attribute that was absent on read stays absent on write. Thresholds and
        /// the AlphaReplace alpha have no such flag and are written every time. An effect type not
        /// listed here appends nothing.
        /// </summary>
        private void WriteBlipEffect(DocumentFormat.OpenXml.OpenXmlElement parent, ImageEffect effect)
        {
            var t = effect.EffectType;
            switch (t)
            {
                case ImageEffectType.AlphaBiLevel:
                    {
                        var c = effect as AlphaBiLevel;
                        var e = parent.AppendChild(new A.AlphaBiLevel());
                        e.Threshold = UnitsToPercentThousandths(c.Threshold);
                    }
                    break;

                case ImageEffectType.AlphaCeiling:
                    {
                        parent.AppendChild(new A.AlphaCeiling());
                    }
                    break;

                case ImageEffectType.AlphaFloor:
                    {
                        parent.AppendChild(new A.AlphaFloor());
                    }
                    break;

                case ImageEffectType.AlphaInverse:
                    {
                        var c = effect as AlphaInverse;
                        var e = parent.AppendChild(new A.AlphaInverse());
                        WriteSolidColorChild(e, c.Color);
                    }
                    break;

                case ImageEffectType.AlphaModulation:
                    {
                        var c = effect as AlphaModulation;
                        // AlphaModulation maps to alphaModFix, and AlphaModulationComplex below
                        // maps to alphaMod, matching the pairing used in ReadBlipEffect.
                        var e = parent.AppendChild(new A.AlphaModulationFixed());
                        if (c.HasDirectAmount)
                            e.Amount = UnitsToPercentThousandths(c.Amount);
                    }
                    break;

                case ImageEffectType.AlphaModulationComplex:
                    {
                        var c = effect as AlphaModulationComplex;
                        var e = parent.AppendChild(new A.AlphaModulationEffect());
                        if (c.Container != null)
                            e.EffectContainer = c.Container.Clone().Element as A.EffectContainer;
                    }
                    break;

                case ImageEffectType.AlphaReplace:
                    {
                        var c = effect as AlphaReplace;
                        var e = parent.AppendChild(new A.AlphaReplace());
                        e.Alpha = UnitsToPercentThousandths(c.Alpha);
                    }
                    break;

                case ImageEffectType.BiLevel:
                    {
                        var c = effect as BiLevel;
                        var e = parent.AppendChild(new A.BiLevel());
                        e.Threshold = UnitsToPercentThousandths(c.Threshold);
                    }
                    break;

                case ImageEffectType.Blur:
                    {
                        var c = effect as Blur;
                        // BuildBlur and BuildFillOverlay below return finished elements, so those
                        // two branches append the result instead of filling an empty element.
                        parent.AppendChild(BuildBlur(c, false));
                    }
                    break;

                case ImageEffectType.ColorChange:
                    {
                        var c = effect as ColorChange;
                        var e = parent.AppendChild(new A.ColorChange());

                        if (c.HasDirectUseAlpha)
                            e.UseAlpha = c.UseAlpha;

                        // ColorFrom and ColorTo are written every time, even though ReadBlipEffect
                        // treats each of them as optional.
                        e.ColorFrom = CreateSolidColorElement<A.ColorFrom>(c.ColorFrom);

                        e.ColorTo = CreateSolidColorElement<A.ColorTo>(c.ColorTo);
                    }
                    break;

                case ImageEffectType.ColorReplacement:
                    {
                        var c = effect as ColorReplacement;
                        var e = parent.AppendChild(new A.ColorReplacement());
                        WriteSolidColorChild(e, c.Color);
                    }
                    break;

                case ImageEffectType.Duotone:
                    {
                        var c = effect as Duotone;
                        var e = parent.AppendChild<A.Duotone>(new A.Duotone());
                        // The order of these two calls sets the order of the duotone colors in the
                        // output, which ReadAlternatingColors relies on when reading back.
                        WriteSolidColorChild(e, c.Color1);
                        WriteSolidColorChild(e, c.Color2);
                    }
                    break;

                case ImageEffectType.FillOverlay:
                    {
                        var c = effect as FillOverlay;
                        parent.AppendChild(BuildFillOverlay(c));
                    }
                    break;

                case ImageEffectType.Grayscale:
                    {
                        parent.AppendChild(new A.Grayscale());
                    }
                    break;

                case ImageEffectType.Hsl:
                    {
                        var c = effect as HslEffect;
                        var e = parent.AppendChild(new A.Hsl());
                        if (c.HasDirectHue)
                            e.Hue = UnitsToSixtyThousandths(c.Hue);
                        if (c.HasDirectLuminance)
                            e.Luminance = UnitsToPercentThousandths(c.Luminance);
                        if (c.HasDirectSaturation)
                            e.Saturation = UnitsToPercentThousandths(c.Saturation);
                    }
                    break;

                case ImageEffectType.Luminance:
                    {
                        var c = effect as Luminance;
                        var e = parent.AppendChild(new A.LuminanceEffect());
                        if (c.HasDirectBrightness)
                            e.Brightness = UnitsToPercentThousandths(c.Brightness);
                        if (c.HasDirectContrast)
                            e.Contrast = UnitsToPercentThousandths(c.Contrast);
                    }
                    break;

                case ImageEffectType.Tint:
                    {
                        var c = effect as Tint;
                        var e = parent.AppendChild(new A.TintEffect());
                        if (c.HasDirectAmount)
                            e.Amount = UnitsToPercentThousandths(c.Amount);
                        if (c.HasDirectHue)
                            e.Hue = UnitsToSixtyThousandths(c.Hue);
                    }
                    break;
			}
        }
		
		/// <summary>
		/// Walks the children of an extLst. Children that are not named ext, are not a
		/// BlipExtension, or carry no Uri are skipped. For example, a list holding an ext with an
		/// imgProps child followed by an ext with an unlisted URI sends the first to
		/// ReadBlipExtension and deep-clones the second into UnparsedExtensions. Calling this again
		/// on the same ImageData adds to the list already stored there.
		/// </summary>
		private void ReadBlipExtensionList(A.BlipExtensionList extensionList, ImageData imageData)
        {
            foreach (DocumentFormat.OpenXml.OpenXmlElement e in (DocumentFormat.OpenXml.OpenXmlElement)extensionList)
            {
                if (e.LocalName == "ext")
                {
                    var ext = e as A.BlipExtension;

                    if (ext != null && ext.Uri != null)
                    {
                        string extUri = ext.Uri.Value;

                        // A C# switch on strings compares ordinally and case-sensitively, so a URI
                        // that differs from a listed one only in letter case goes to the default
                        // branch and is kept unparsed.
                        switch (extUri)
                        {
                            case "{BEBA8EAE-BF5A-486C-A8C5-ECC9F3942E4B}":  // Office2010.Drawing.ImageProperties
                            case "{28A0092B-C50C-407E-A947-70E740481C1C}":  // Office2010.Drawing.UseLocalDpi
                            case "{C809E66F-F1BF-436E-b5F7-EEA9579F0CBA}":  // Office2013.Word.Drawing.WebVideoProperty
                            case "{96DAC541-7B7A-43D3-8B79-37D633B846F1}":  // Office2019.Drawing.SVG.SVGBlip
                                ReadBlipExtension(ext, imageData);
                                break;
                             default:
                                 // The list is created only when needed, so UnparsedExtensions
                                 // stays null when every ext was recognized;
                                 // BuildBlipExtensionList checks for null to skip this part.
                                 var extList = imageData.UnparsedExtensions ?? new List<AdjustValueCollection>();
                                 extList.Add(new AdjustValueCollection(e.CloneNode(true)));
                                 imageData.UnparsedExtensions = extList;
                                 break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds an extLst from ImageData, or returns null when nothing needs writing so the
        /// caller can leave the element out. Blocks are written in a fixed order: image properties,
        /// local DPI, web video, SVG, then the unparsed copies. A document read with the list
        /// [unknown ext, imgProps] is therefore written back as [imgProps, unknown ext].
        /// </summary>
        private A.BlipExtensionList BuildBlipExtensionList(ImageData imageData)
        {
            A.BlipExtensionList e = null;
            if (imageData.HasDirectImageAdjustments)
            {
                 // Each block creates the list on first need with ??, so any block can be the
                 // first to run without emitting an empty extLst.
                 e = e ?? new A.BlipExtensionList();
                 var s = e.AppendChild<A.BlipExtension>(new A.BlipExtension());
                 s.Uri = "{BEBA8EAE-BF5A-486C-A8C5-ECC9F3942E4B}";
                 s.AppendChild(CreateImageProperties(imageData.ImageAdjustments));
            }

            if (imageData.HasDirectUseLocalCompression)
            {
                 e = e ?? new A.BlipExtensionList();
                 var s = e.AppendChild<A.BlipExtension>(new A.BlipExtension());
                 s.Uri = "{28A0092B-C50C-407E-A947-70E740481C1C}";

                 // Val is written from UseLocalCompression even when it is true; on read, a
                 // missing Val is treated as true.
                 s.AppendChild(new DocumentFormat.OpenXml.Office2010.Drawing.UseLocalDpi() { Val = imageData.UseLocalCompression });
            }

            if (imageData.HasDirectWebVideoProperties)
            {
                 e = e ?? new A.BlipExtensionList();
                 var s = e.AppendChild<A.BlipExtension>(new A.BlipExtension());
                 s.Uri = "{C809E66F-F1BF-436E-b5F7-EEA9579F0CBA}";

                 s.AppendChild(CreateWebVideoProperty(imageData.WebVideoProperties));
            }

            // HasComplementaryImage controls the SVG block, and the SVG content comes from
            // ComplementaryVectorData through CreateSvgBlip.
            if (imageData.HasComplementaryImage)
            {
                 e = e ?? new A.BlipExtensionList();
                 var s = e.AppendChild<A.BlipExtension>(new A.BlipExtension());
                 s.Uri = "{96DAC541-7B7A-43D3-8B79-37D633B846F1}";

                 s.AppendChild(CreateSvgBlip(imageData.ComplementaryVectorData));
            }

            if (imageData.UnparsedExtensions != null)
            {
                e = e ?? new A.BlipExtensionList();
                foreach (var ext in imageData.UnparsedExtensions)
                {
                    // Each stored copy is cloned again, so the copy in ImageData stays detached
                    // and can be written any number of times.
                    e.AppendChild(ext.Clone().Element as DocumentFormat.OpenXml.OpenXmlElement);
                }
            }

            return e;
        }

        /// <summary>
        /// Dispatches the children of one ext by local name, handling each child in turn. Each
        /// branch casts to the SDK type and skips the child when the cast fails, for example when
        /// an element shares the local name but is not the expected SDK class. Unlisted names are
        /// ignored here; only ReadBlipExtensionList keeps unknown content.
        /// </summary>
        private void ReadBlipExtension(A.BlipExtension extension, ImageData imageData)
        {
            foreach (DocumentFormat.OpenXml.OpenXmlElement e in (DocumentFormat.OpenXml.OpenXmlElement)extension)
            {
                string s = e.LocalName;
                switch (s)
                {
                    case "imgProps":
                        {
                            var e1 = e as DocumentFormat.OpenXml.Office2010.Drawing.ImageProperties;
                            if (e1 == null) break;

                            ReadImageProperties(e1, imageData);
                        }
                        break;
                    case "useLocalDpi":
                        {
                            var e1 = e as DocumentFormat.OpenXml.Office2010.Drawing.UseLocalDpi;
                            if (e1 == null) break;

                            // A useLocalDpi element without Val counts as true;
                            // BuildBlipExtensionList always writes Val, so the read value survives
                            // a round trip.
                            imageData.UseLocalCompression = e1.Val == null ? true : e1.Val.Value;
                        }
                        break;
                    case "webVideoPr":
                        {
                            var e1 = e as DocumentFormat.OpenXml.Office2013.Word.Drawing.WebVideoProperty;
                            if (e1 == null) break;

                            // The existing WebVideoProperties object is filled in place rather
                            // than replaced.
                            ReadWebVideoProperties(e1, imageData.WebVideoProperties);
                        }
                        break;
                    case "svgBlip":
                        {
                            var e1 = e as DocumentFormat.OpenXml.Office2019.Drawing.SVG.SVGBlip;
                            if (e1 == null) break;

                            ReadSvgBlip(e1, imageData);
                        }
                        break;
				}
			}
		}

        /// <summary>
        /// Only imgLayer children are read, and each is read into the same ImageAdjustments, so
        /// with several layers a later layer's embed key overwrites the image hash set by an
        /// earlier one.
        /// </summary>
        private void ReadImageProperties(DocumentFormat.OpenXml.Office2010.Drawing.ImageProperties imageProperties, ImageData imageData)
        {
            foreach (DocumentFormat.OpenXml.OpenXmlElement e in (DocumentFormat.OpenXml.OpenXmlElement)imageProperties)
            {
                if (e.LocalName == "imgLayer")
                {
                    var layer = e as DocumentFormat.OpenXml.Office2010.Drawing.ImageLayer;
                    if (layer != null)
                    {
                        ReadImageLayer(layer, imageData.ImageAdjustments);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps exactly one layer, so written image properties always hold a single imgLayer built
        /// from the whole formatting object.
        /// </summary>
        private DocumentFormat.OpenXml.Office2010.Drawing.ImageProperties CreateImageProperties(ImageFormatting formatting)
        {
            return new DocumentFormat.OpenXml.Office2010.Drawing.ImageProperties()
            {
                ImageLayer = CreateImageLayer(formatting)
            };
        }

        /// <summary>
        /// Resolves the layer's embed key into formatting.Image before reading effects. Each
        /// imgEffect child that casts to the SDK ImageEffect is passed to ReadImageEffect along
        /// with formatting.LayerEffects.
        /// </summary>
        private void ReadImageLayer(DocumentFormat.OpenXml.Office2010.Drawing.ImageLayer imageLayer, ImageFormatting formatting)
        {
            if (imageLayer.Embed != null)
                ResolveEmbeddedImage(imageLayer.Embed.Value, formatting.Image);

            foreach (DocumentFormat.OpenXml.OpenXmlElement e in (DocumentFormat.OpenXml.OpenXmlElement)imageLayer)
            {
                if (e.LocalName == "imgEffect")
                {
                    var effect = e as DocumentFormat.OpenXml.Office2010.Drawing.ImageEffect;
                    if (effect != null)
                        ReadImageEffect(effect, formatting.LayerEffects);
                }
            }
        }

        /// <summary>
        /// Mirrors ReadImageLayer. The Embed attribute is left out when GetEmbedKey returns null
        /// because there is no image. The layer effects are written in the order they appear in
        /// formatting.LayerEffects.
        /// </summary>
        private DocumentFormat.OpenXml.Office2010.Drawing.ImageLayer CreateImageLayer(ImageFormatting formatting)
        {
            var e = new DocumentFormat.OpenXml.Office2010.Drawing.ImageLayer();
            var s = GetEmbedKey(formatting.Image);
            if (s != null)
                e.Embed = s;
            foreach (var p in formatting.LayerEffects)
            {
                e.AppendChild(CreateImageEffect(p));
            }
            return e;
        }

        /// <summary>
        /// Looks up the key in the content-type map and copies the value into BytesHash. When the
        /// key is not in the map, BytesHash keeps its previous value and nothing is thrown.
        /// </summary>
        private void ResolveEmbeddedImage(string key, EmbeddedImageData imageData)
        {
            if (imageData.GetContentTypeMap().ContainsKey(key))
                imageData.BytesHash = imageData.GetContentTypeMap()[key];
        }

        /// <summary>
        /// Reverse of ResolveEmbeddedImage: returns null when there is no image, otherwise the Name
        /// of the image store entry under BytesHash. That entry is indexed directly, so the store
        /// must hold the hash whenever HasImage is true.
        /// </summary>
        private string GetEmbedKey(EmbeddedImageData imageData)
        {
            if (!imageData.HasImage)
                return null;
            return imageData.GetImageStore()[imageData.BytesHash].Name;
        }
	}
}
