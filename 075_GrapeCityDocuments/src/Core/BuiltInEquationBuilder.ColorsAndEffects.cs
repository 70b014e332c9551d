/*
 * Converts DrawingML color and effect markup to and from the Word model objects used by the
 * equation builder. The reading methods walk OpenXml elements by local name or attribute name and
 * fill existing model objects (ColorBase, ShapeEffects, shadow and reflection objects) in place.
 * The writing methods build fresh OpenXml elements from those objects. RGB and system colors share
 * ReadColorTransforms and WriteColorTransforms for their transform children. Shadow readers share
 * ReadShadowBase for distance, direction and color, and each shadow writer throws when no direct
 * color is set. Ratio values pass through the Thousandths helpers, angles through the
 * SixtyThousandths helpers and lengths through the EMU helpers.
 */
#nullable enable
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        #region ColorBase

        /// <summary>
        /// Fills dest from a percentage-based RGB color (scrgbClr). A missing element or channel
        /// counts as 0, so a null color yields black. ColorType is set to Triangle in every case.
        /// </summary>
        private void ReadRgbColor(DocumentFormat.OpenXml.Drawing.RgbColorModelPercentage? color, Word.ColorBase dest)
        {
            int r = 0, g = 0, b = 0;
            if (color != null)
            {
                if (color.RedPortion != null)
                    r = ThousandthsToByte(color.RedPortion.Value);
                if (color.GreenPortion != null)
                    g = ThousandthsToByte(color.GreenPortion.Value);
                if (color.BluePortion != null)
                    b = ThousandthsToByte(color.BluePortion.Value);
            }
            // Alpha is forced to 0, so ToArgb yields only the 24 RGB bits. For example, r=255,
            // g=128, b=0 gives 0x00FF8000, which is 16744448.
            var color3 = System.Drawing.Color.FromArgb(0, r, g, b);

            dest.ColorType = ColorSource.Triangle;
            dest.IntRgb = color3.ToArgb();

            // Child elements are color transforms and are passed on to dest.ColorAdjustments. A
            // color without children leaves the adjustments untouched.
            if (color != null && color.HasChildren)
                ReadColorTransforms(color, dest.ColorAdjustments);
        }

        /// <summary>
        /// Inverse of ReadRgbColor. It builds a new percentage color from the channels of dest.RGB,
        /// then appends the adjustments as transform children. ColorType is not checked here.
        /// </summary>
        private DocumentFormat.OpenXml.Drawing.RgbColorModelPercentage WriteRgbColor(Word.ColorBase dest)
        {
            var rgbColor = new DocumentFormat.OpenXml.Drawing.RgbColorModelPercentage();
            var rgb = dest.RGB;
            rgbColor.RedPortion = ByteToThousandths(rgb.R);
            rgbColor.GreenPortion = ByteToThousandths(rgb.G);
            rgbColor.BluePortion = ByteToThousandths(rgb.B);

            // WriteColorTransforms returns null when there are no adjustments.
            rgbColor.Append(WriteColorTransforms(dest.ColorAdjustments));

            return rgbColor;
        }

        /// <summary>
        /// Sets ColorType to Diamond even when color is null. In that case SystemColor, IntRgb and
        /// the adjustments keep their previous values.
        /// </summary>
        private void ReadSystemColor(DocumentFormat.OpenXml.Drawing.SystemColor? color, Word.ColorBase dest)
        {
            dest.ColorType = ColorSource.Diamond;
            if (color != null)
            {
                // The raw InnerText is kept, so the name written back by WriteSystemColor is the
                // same text that was read.
                if (color.Val != null)
                    dest.SystemColor = color.Val.InnerText;
                // lastClr is hex text, so "FF8000" parses to 16744448. NumberStyles.HexNumber
                // accepts no "0x" prefix or sign, and a failed parse keeps the previous IntRgb.
                if (color.LastColor != null && int.TryParse(color.LastColor.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var col))
                {
                    dest.IntRgb = col;
                }
                if (color.HasChildren)
                    ReadColorTransforms(color, dest.ColorAdjustments);
            }
        }

        /// <summary>
        /// Builds a new system color from dest. Its transforms go in as children the same way as in
        /// WriteRgbColor.
        /// </summary>
        private DocumentFormat.OpenXml.Drawing.SystemColor WriteSystemColor(Word.ColorBase dest)
        {
            // ActiveBorder only gives Val an instance to work with. The next line replaces its
            // text with the stored name, so any name read by ReadSystemColor is written back
            // unchanged.
            var x = new DocumentFormat.OpenXml.Drawing.SystemColor() { Val = DocumentFormat.OpenXml.Drawing.SystemColorValues.ActiveBorder };
            x.Val.InnerText = dest.SystemColor;
            // "X6" pads to at least six uppercase hex digits, so 16744448 becomes "FF8000" and 255
            // becomes "0000FF". A value with bits set above the low 24 prints more than six
            // digits.
            x.LastColor = dest.IntRgb.ToString("X6", CultureInfo.InvariantCulture);

            x.Append(WriteColorTransforms(dest.ColorAdjustments));

            return x;
        }

        /// <summary>
        /// Every child element is offered to ReadColorTransform in document order. Children that
        /// are not known transforms are ignored there.
        /// </summary>
        private void ReadColorTransforms(OpenXmlElement e, ColorTransformList effects)
        {
            foreach (var a in e.Elements())
                ReadColorTransform(a, effects);
        }

        /// <summary>
        /// Returns null, not an empty array, when effects is empty. Otherwise it returns one
        /// element per adjustment in list order, each made by CreateColorTransform.
        /// </summary>
        private OpenXmlElement[]? WriteColorTransforms(ColorTransformList effects)
        {
            if (effects.Count == 0)
                return null;

            var res = new System.Collections.Generic.List<OpenXmlElement>();

            foreach (ColorTransform e in effects)
                res.Add(CreateColorTransform(e));
            return res.ToArray();
        }


        /// <summary>
        /// Maps one transform element to a (ColorSpace, ColorChannel, amount) entry by its local
        /// name; names not listed are ignored. The val attribute is read once up front, even for
        /// elements that carry none, and its result is only used by the cases that need a value.
        /// </summary>
        private void ReadColorTransform(OpenXmlElement e, ColorTransformList effects)
        {
            TryGetIntAttribute(e, "val", out int val);
            switch (e.LocalName)
            {
                // Channel elements follow a naming pattern: the plain name uses
                // ColorChannel.Default, the "Mod" form uses ColorChannel.First and the "Off" form
                // uses ColorChannel.Last. CreateColorTransform maps the same pairs back to element
                // types.
                case "alpha":
                    effects.AddAdjustment(ColorSpace.alpha, ColorChannel.Default, ThousandthsToUnits(val));
                    break;
                case "alphaMod":
                    effects.AddAdjustment(ColorSpace.alpha, ColorChannel.First, ThousandthsToUnits(val));
                    break;
                case "alphaOff":
                    effects.AddAdjustment(ColorSpace.alpha, ColorChannel.Last, ThousandthsToUnits(val));
                    break;
                case "blue":
                    effects.AddAdjustment(ColorSpace.blue, ColorChannel.Default, ThousandthsToUnits(val));
                    break;
                case "blueMod":
                    effects.AddAdjustment(ColorSpace.blue, ColorChannel.First, ThousandthsToUnits(val));
                    break;
                case "blueOff":
                    effects.AddAdjustment(ColorSpace.blue, ColorChannel.Last, ThousandthsToUnits(val));
                    break;
                // comp, gamma, gray, inv and invGamma take no value. The 1f only records that the
                // transform is present, and CreateColorTransform writes these elements without a
                // value.
                case "comp":
                    effects.AddAdjustment(ColorSpace.comp, ColorChannel.Default, 1f);
                    break;
                case "gamma":
                    effects.AddAdjustment(ColorSpace.gamma, ColorChannel.Default, 1f);
                    break;
                case "gray":
                    effects.AddAdjustment(ColorSpace.gray, ColorChannel.Default, 1f);
                    break;
                case "green":
                    effects.AddAdjustment(ColorSpace.green, ColorChannel.Default, ThousandthsToUnits(val));
                    break;
                case "greenMod":
                    effects.AddAdjustment(ColorSpace.green, ColorChannel.First, ThousandthsToUnits(val));
                    break;
                case "greenOff":
                    effects.AddAdjustment(ColorSpace.green, ColorChannel.Last, ThousandthsToUnits(val));
                    break;
                // hue and hueOff are angles and go through the sixty-thousandths conversion.
                // hueMod is a ratio and uses thousandths, matching the writer.
                case "hue":
                    effects.AddAdjustment(ColorSpace.hue, ColorChannel.Default, SixtyThousandthsToUnits(val));
                    break;
                case "hueMod":
                    effects.AddAdjustment(ColorSpace.hue, ColorChannel.First, ThousandthsToUnits(val));
                    break;
                case "hueOff":
                    effects.AddAdjustment(ColorSpace.hue, ColorChannel.Last, SixtyThousandthsToUnits(val));
                    break;
                case "inv":
                    effects.AddAdjustment(ColorSpace.inv, ColorChannel.Default, 1f);
                    break;
                case "invGamma":
                    effects.AddAdjustment(ColorSpace.invGamma, ColorChannel.Default, 1f);
                    break;
                case "lum":
                    effects.AddAdjustment(ColorSpace.lum, ColorChannel.Default, ThousandthsToUnits(val));
                    break;
                case "lumMod":
                    effects.AddAdjustment(ColorSpace.lum, ColorChannel.First, ThousandthsToUnits(val));
                    break;
                case "lumOff":
                    effects.AddAdjustment(ColorSpace.lum, ColorChannel.Last, ThousandthsToUnits(val));
                    break;
                case "red":
                    effects.AddAdjustment(ColorSpace.red, ColorChannel.Default, ThousandthsToUnits(val));
                    break;
                case "redMod":
                    effects.AddAdjustment(ColorSpace.red, ColorChannel.First, ThousandthsToUnits(val));
                    break;
                case "redOff":
                    effects.AddAdjustment(ColorSpace.red, ColorChannel.Last, ThousandthsToUnits(val));
                    break;
                case "sat":
                    effects.AddAdjustment(ColorSpace.sat, ColorChannel.Default, ThousandthsToUnits(val));
                    break;
                case "satMod":
                    effects.AddAdjustment(ColorSpace.sat, ColorChannel.First, ThousandthsToUnits(val));
                    break;
                case "satOff":
                    effects.AddAdjustment(ColorSpace.sat, ColorChannel.Last, ThousandthsToUnits(val));
                    break;
                case "shade":
                    effects.AddAdjustment(ColorSpace.shade, ColorChannel.Default, ThousandthsToUnits(val));
                    break;
                case "tint":
                    effects.AddAdjustment(ColorSpace.tint, ColorChannel.Default, ThousandthsToUnits(val));
                    break;
            }
        }

        /// <summary>
        /// Inverse of ReadColorTransform. It picks the element type from Action and, for channel
        /// transforms, from Mode, converting Amount with the same scale the reader used. It returns
        /// null for any combination without a case, including a Mode other than the three handled.
        /// </summary>
        private OpenXmlElement? CreateColorTransform(ColorTransform x)
        {
            switch (x.Action)
            {
                case ColorSpace.alpha:
                    switch (x.Mode)
                    {
                        case ColorChannel.Default:
                            return new Alpha() { Val = UnitsToThousandths(x.Amount) };
                        case ColorChannel.First:
                            return new AlphaModulation() { Val = UnitsToThousandths(x.Amount) };
                        case ColorChannel.Last:
                            return new AlphaOffset() { Val = UnitsToThousandths(x.Amount) };
                    }

                    break;
                case ColorSpace.blue:
                    switch (x.Mode)
                    {
                        case ColorChannel.Default:
                            return new Blue() { Val = UnitsToThousandths(x.Amount) };
                        case ColorChannel.First:
                            return new BlueModulation() { Val = UnitsToThousandths(x.Amount) };
                        case ColorChannel.Last:
                            return new BlueOffset() { Val = UnitsToThousandths(x.Amount) };
                    }

                    break;
                // Value-less transforms ignore both Amount and Mode.
                case ColorSpace.comp:
                    return new Complement();
                case ColorSpace.gamma:
                    return new Gamma();
                case ColorSpace.gray:
                    return new Gray();
                case ColorSpace.green:
                    switch (x.Mode)
                    {
                        case ColorChannel.Default:
                            return new Green() { Val = UnitsToThousandths(x.Amount) };
                        case ColorChannel.First:
                            return new GreenModulation() { Val = UnitsToThousandths(x.Amount) };
                        case ColorChannel.Last:
                            return new GreenOffset() { Val = UnitsToThousandths(x.Amount) };
                    }

                    break;
                // Uses the same scale split as the reader: Default and Last in sixty-thousandths,
                // First in thousandths.
                case ColorSpace.hue:
                    switch (x.Mode)
                    {
                        case ColorChannel.Default:
                            return new Hue() { Val = UnitsToSixtyThousandths(x.Amount) };
                        case ColorChannel.First:
                            return new HueModulation() { Val = UnitsToThousandths(x.Amount) };
                        case ColorChannel.Last:
                            return new HueOffset() { Val = UnitsToSixtyThousandths(x.Amount) };
                    }

                    break;
                case ColorSpace.inv:
                    return new Inverse();
                case ColorSpace.invGamma:
                    return new InverseGamma();
                case ColorSpace.lum:
                    switch (x.Mode)
                    {
                        case ColorChannel.Default:
                            return new Luminance() { Val = UnitsToThousandths(x.Amount) };
                        case ColorChannel.First:
                            return new LuminanceModulation() { Val = UnitsToThousandths(x.Amount) };
                        case ColorChannel.Last:
                            return new LuminanceOffset() { Val = UnitsToThousandths(x.Amount) };
                    }

                    break;
                case ColorSpace.red:
                    switch (x.Mode)
                    {
                        case ColorChannel.Default:
                            return new Red() { Val = UnitsToThousandths(x.Amount) };
                        case ColorChannel.First:
                            return new RedModulation() { Val = UnitsToThousandths(x.Amount) };
                        case ColorChannel.Last:
                            return new RedOffset() { Val = UnitsToThousandths(x.Amount) };
                    }

                    break;
                case ColorSpace.sat:
                    switch (x.Mode)
                    {
                        case ColorChannel.Default:
                            return new Saturation() { Val = UnitsToThousandths(x.Amount) };
                        case ColorChannel.First:
                            return new SaturationModulation() { Val = UnitsToThousandths(x.Amount) };
                        case ColorChannel.Last:
                            return new SaturationOffset() { Val = UnitsToThousandths(x.Amount) };
                    }

                    break;
                // shade and tint have only one form, so Mode is ignored for them.
                case ColorSpace.shade:
                    return new Shade() { Val = UnitsToThousandths(x.Amount) };
                case ColorSpace.tint:
                    return new Tint() { Val = UnitsToThousandths(x.Amount) };
            }
            
            return null;
        }

        #endregion

        #region ShapeEffects

        /// <summary>
        /// Dispatches one effect-container element into effects by its local name. Any other name
        /// is skipped without error.
        /// </summary>
        private void ReadEffect(OpenXmlElement e, Word.ShapeEffects effects)
        {
            switch (e.LocalName)
            {
                case "effectDag":
                    // The effect DAG is not parsed. A deep clone is kept so the source tree is not
                    // shared, and WriteEffects later writes it back verbatim.
                    effects.NeedsKeySuffix = new AdjustValueCollection(e.CloneNode(true));
                    break;
                case "effectLst":
                    // The as cast gives null for an element of another type, and ReadEffectList
                    // returns at once on null.
                    ReadEffectList(e as DocumentFormat.OpenXml.Drawing.EffectList, effects);
                    break;
                case "scene3d":
                    ReadThreeDScene(e, effects.ThreeDScene);
                    break;
                case "sp3d":
                    ReadThreeDFormat(e, effects.ThreeDFormat);
                    break;
            }
        }

        /// <summary>
        /// Appends the effect children to e in a fixed order: first either the stored DAG or a
        /// freshly built effect list, then the 3D scene and the 3D shape if their flags are set.
        /// </summary>
        private void WriteEffects(OpenXmlElement e, Word.ShapeEffects effects)
        {
            if (effects.NeedsKeySuffix != null)
            {
                // Cloning again on each write leaves the stored element without a parent, so the
                // same ShapeEffects can be written more than once. An OpenXml element already
                // attached to a parent cannot be appended elsewhere.
                e.AppendChild((DocumentFormat.OpenXml.Drawing.EffectDag)effects.NeedsKeySuffix.Clone().Element);
            }
            else
            {
                // When no DAG is stored, an effect list is always appended, even if it ends up
                // with no children.
                e.AppendChild(CreateEffectList(effects));
            }

            if (((Word.TextEffects)effects).HasDirectThreeDScene)
                e.AppendChild(BuildScene3D(effects.ThreeDScene));

            if (((Word.TextEffects)effects).HasThreeDFormat)
                e.AppendChild(BuildShape3D(effects.ThreeDFormat));
        }


        /// <summary>
        /// Handles the shape-only effects itself and hands every other child to ReadTextEffect,
        /// which covers the effects shared with text. A null list leaves effects unchanged.
        /// </summary>
        private void ReadEffectList(DocumentFormat.OpenXml.Drawing.EffectList? list, Word.ShapeEffects effects)
        {
            if (list == null)
                return;
            foreach (var x in list.Elements())
            {
                switch (x.LocalName)
                {
                    case "innerShdw":
                        ReadInnerShadow(x as DocumentFormat.OpenXml.Drawing.InnerShadow, effects.InnerShadow);
                        break;
                    case "prstShdw":
                        ReadPresetShadow(x as DocumentFormat.OpenXml.Drawing.PresetShadow, effects.PresetShadow);
                        break;
                    case "blur":
                        ReadBlur(x as DocumentFormat.OpenXml.Drawing.Blur, effects.Blur, true);
                        break;
                    case "fillOverlay":
                        ReadFillOverlay(x as DocumentFormat.OpenXml.Drawing.FillOverlay, effects.FillOverlay);
                        break;
                    case "softEdge":
                        ReadSoftEdge(x as DocumentFormat.OpenXml.Drawing.SoftEdge, effects.SoftEdge);
                        break;
                    default:
                        // Unknown names fall through to ReadTextEffect, which ignores what it does
                        // not recognize.
                        ReadTextEffect(x, effects);
                        break;
                }
            }
        }
       
        /// <summary>
        /// Builds a new effect list, assigning each child property only when its guard is true.
        /// Effects whose guard is false produce no element.
        /// </summary>
        private DocumentFormat.OpenXml.Drawing.EffectList CreateEffectList(Word.ShapeEffects x)
        {
            var res = new DocumentFormat.OpenXml.Drawing.EffectList();

            if (x.HasThreeDFormat)
                res.Blur = BuildBlur(x.Blur, true);
            if (x.HasDirectFillOverlay)
                res.FillOverlay = BuildFillOverlay(x.FillOverlay);

            if (((Word.TextEffects)x).HasGlow)
                res.Glow = BuildGlow(x.Glow);
            if (x.HasInnerShadow)
                res.InnerShadow = CreateInnerShadow(x.InnerShadow);
            if (x.HasOuterShadow)
                res.OuterShadow = CreateOuterShadow(x.Shadow);
            if (x.HasReflection)
                res.PresetShadow = CreatePresetShadow(x.PresetShadow);
            if (((Word.TextEffects)x).HasReflection)
                res.Reflection = BuildReflection(x.Reflection);
            if (x.HasGlow)
                res.SoftEdge = BuildSoftEdge(x.SoftEdge);

            return res;
        }

        /// <summary>
        /// Both outerShdw and shadow fill effects.Shadow. ReadOuterShadow reads attributes
        /// generically, so either element type is accepted.
        /// </summary>
        private void ReadTextEffect(OpenXmlElement e, Word.TextEffects effects)
        {
            switch (e.LocalName)
            {
                case "outerShdw":
                case "shadow":
                    ReadOuterShadow(e, effects.Shadow);
                    break;
                case "reflection":
                    ReadReflection(e as DocumentFormat.OpenXml.Drawing.Reflection, effects.Reflection);
                    break;
                case "glow":
                    ReadGlow(e as DocumentFormat.OpenXml.Drawing.Glow, effects.Glow);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Reads the outer-shadow-specific attributes by name. It then lets ReadShadowBase handle
        /// dist, dir and the color children, which this switch does not list.
        /// </summary>
        private void ReadOuterShadow(OpenXmlElement e, Word.OuterShadow shadow)
        {
            foreach (var attr in e.GetAttributes())
            {
                switch (attr.LocalName)
                {
                    case "algn":
                        // The literal "none" is stored as a null Alignment. CreateOuterShadow
                        // writes a null alignment back as "none".
                        if (attr.Value == "none")
                            shadow.Alignment = null;
                        else
                            shadow.Alignment = (Word.RectangleAlignment)ParseEnumValue<DocumentFormat.OpenXml.Drawing.RectangleAlignmentValues>(attr);
                        break;
                    case "blurRad":
                        shadow.Blur = EmuToPoints(ParseIntValue(attr));
                        break;
                    case "sx":
                        shadow.ScaleX = ThousandthsToUnits(ParseIntValue(attr));
                        break;
                    case "sy":
                        shadow.ScaleY = ThousandthsToUnits(ParseIntValue(attr));
                        break;
                    case "kx":
                        shadow.SkewX = SixtyThousandthsToUnits(ParseIntValue(attr));
                        break;
                    case "ky":
                        shadow.SkewY = SixtyThousandthsToUnits(ParseIntValue(attr));
                        break;
                    case "rotWithShape":
                        shadow.RotateWithObject = ParseBoolValue(attr);
                        break;
                }
            }
            ReadShadowBase(e, shadow);
        }

        /// <summary>
        /// Builds a new outer shadow, setting each attribute only under its guard. Attributes whose
        /// guard is false stay absent from the XML.
        /// </summary>
        private DocumentFormat.OpenXml.Drawing.OuterShadow CreateOuterShadow(Word.OuterShadow shadow)
        {
            var res = new DocumentFormat.OpenXml.Drawing.OuterShadow();

            if (((Word.ShadowBase)shadow).HasDirectDistance)
                res.Distance = (long)PointsToEmu(shadow.Distance);
            if (((Word.ShadowBase)shadow).HasDirectAngle)
                res.Direction = UnitsToSixtyThousandths(shadow.Angle);

            if (shadow.HasDirectDistance)
            {
                if (shadow.Alignment is Word.RectangleAlignment x)
                    res.Alignment = (DocumentFormat.OpenXml.Drawing.RectangleAlignmentValues)x;
                else
                {
                    // The alignment enum has no member for "none", so a value is assigned first
                    // and its text is then overwritten. This gives algn="none" in the output.
                    res.Alignment = DocumentFormat.OpenXml.Drawing.RectangleAlignmentValues.BottomLeft;
                    res.Alignment.InnerText = "none";
                }
            }

            if (((Word.InnerShadow)shadow).HasDirectDistance)
                res.BlurRadius = (long)PointsToEmu(shadow.Blur);
            if (shadow.HasDirectAngle)
                res.HorizontalRatio = UnitsToThousandths(shadow.ScaleX);
            if (shadow.HasDirectColor)
                res.VerticalRatio = UnitsToThousandths(shadow.ScaleY);
            if (shadow.HasDirectSkewX)
                res.HorizontalSkew = UnitsToSixtyThousandths(shadow.SkewX);
            if (shadow.HasDirectSkewY)
                res.VerticalSkew = UnitsToSixtyThousandths(shadow.SkewY);
            if (shadow.HasDirectRotateWithObject)
                res.RotateWithShape = shadow.RotateWithObject;

            // A missing direct color raises ShapeEffectAbsentColorException before any color child
            // is written, so this method does not return a shadow without a color.
            if (!((Word.ShadowBase)shadow).HasDirectColor)
                throw new Word.ShapeEffectAbsentColorException("OuterShadow");
            
            WriteSolidColorChild(res, shadow.Color);
            return res;
        }

        private void ReadPresetShadow(DocumentFormat.OpenXml.Drawing.PresetShadow? presetShadow, Word.PresetShadow shadow)
        {
            if (presetShadow == null)
                return;

            // An absent preset attribute leaves shadow.Type unchanged.
            if(presetShadow.Preset?.HasValue ?? false)
                shadow.Type = (GrapeCity.Documents.Word.PresetShadowType)(presetShadow.Preset.Value);
            // Distance, direction and color come from the shared base reader, after the preset
            // type.
            ReadShadowBase(presetShadow, shadow);
        }


        /// <summary>
        /// Unlike distance and angle, the preset type is written unconditionally, so an unset Type
        /// still produces a prst attribute.
        /// </summary>
        private DocumentFormat.OpenXml.Drawing.PresetShadow CreatePresetShadow(Word.PresetShadow shadow)
        {
            var res = new DocumentFormat.OpenXml.Drawing.PresetShadow();
            if (((Word.ShadowBase)shadow).HasDirectDistance)
                res.Distance = (long)PointsToEmu(shadow.Distance);
            if (shadow.HasDirectAngle)
                res.Direction = UnitsToSixtyThousandths(shadow.Angle);

            res.Preset = (DocumentFormat.OpenXml.Drawing.PresetShadowValues)(shadow.Type);

            // Applies the same color requirement as the outer shadow; the exception names the
            // element type.
            if (!shadow.HasDirectColor)
                throw new Word.ShapeEffectAbsentColorException("PresetShadow");
            
            WriteSolidColorChild(res, shadow.Color);
            return res;
        }

        /// <summary>
        /// A null x leaves y unchanged. Blur is copied only when blurRad is present, and the
        /// remaining attributes go through ReadShadowBase.
        /// </summary>
        private void ReadInnerShadow(DocumentFormat.OpenXml.Drawing.InnerShadow? x, Word.InnerShadow y)
        {
            if (x == null)
                return;

            if(x.BlurRadius?.HasValue ?? false)
                y.Blur = EmuToPoints(x.BlurRadius.Value);
            ReadShadowBase(x, y);
        }

        /// <summary>
        /// Writes distance, direction and blur under their guards, then requires a direct color
        /// like the other shadow writers.
        /// </summary>
        private DocumentFormat.OpenXml.Drawing.InnerShadow CreateInnerShadow(Word.InnerShadow shadow)
        {
            var res = new DocumentFormat.OpenXml.Drawing.InnerShadow();
            if (((Word.ShadowBase)shadow).HasDirectDistance)
                res.Distance = (long)PointsToEmu(shadow.Distance);
            if (shadow.HasDirectAngle)
                res.Direction = UnitsToSixtyThousandths(shadow.Angle);
            if (shadow.HasDirectDistance)
                res.BlurRadius = (long)PointsToEmu(shadow.Blur);
            
            if (!shadow.HasDirectColor)
                throw new Word.ShapeEffectAbsentColorException("InnerShadow");
            
            WriteSolidColorChild(res, shadow.Color);
            return res;
        }

        /// <summary>
        /// Shared by all shadow readers. dist (EMU) becomes points and dir becomes Angle, each only
        /// when TryGetIntAttribute succeeds, so missing attributes keep the current values.
        /// </summary>
        private void ReadShadowBase(OpenXmlElement e, Word.ShadowBase shadow)
        {
            if (TryGetIntAttribute(e, "dist", out int distance))
                shadow.Distance = EmuToPoints(distance);
            if (TryGetIntAttribute(e, "dir", out int direction))
                shadow.Angle = SixtyThousandthsToUnits(direction);

            // Color is read from the children only when there are any, so a shadow without a color
            // child keeps its previous color.
            if (e.HasChildren)
                ReadSolidColorChildren(e, shadow.Color);
        }

        /// <summary>
        /// Reads each recognized reflection attribute into reflection, skipping unknown ones.
        /// Unlike the shadow readers, it reads no color children.
        /// </summary>
        private void ReadReflection(OpenXmlElement e, Word.Reflection reflection)
        {
            foreach (var attr in e.GetAttributes())
            {
                switch (attr.LocalName)
                {
                    case "dist":
                        reflection.Distance = EmuToPoints(ParseIntValue(attr));
                        break;
                    case "dir":
                        reflection.Angle = SixtyThousandthsToUnits(ParseIntValue(attr));
                        break;
                    case "blurRad":
                        reflection.Blur = EmuToPoints(ParseIntValue(attr));
                        break;
                    case "algn":
                        if (attr.Value == "none")
                            reflection.Alignment = null;
                        else
                            reflection.Alignment = (Word.RectangleAlignment)ParseEnumValue<DocumentFormat.OpenXml.Drawing.RectangleAlignmentValues>(attr);
                        break;
                    case "sx":
                        reflection.ScaleX = ThousandthsToUnits(ParseIntValue(attr));
                        break;
                    case "sy":
                        reflection.ScaleY = ThousandthsToUnits(ParseIntValue(attr));
                        break;
                    case "kx":
                        reflection.SkewX = SixtyThousandthsToUnits(ParseIntValue(attr));
                        break;
                    case "ky":
                        reflection.SkewY = SixtyThousandthsToUnits(ParseIntValue(attr));
                        break;
                    case "rotWithShape":
                        reflection.RotateWithObject = ParseBoolValue(attr);
                        break;
                    // stA and endA are the start and end opacities, and stPos and endPos are the
                    // positions where they apply, all in thousandths. fadeDir is an angle in
                    // sixty-thousandths.
                    case "stA":
                        reflection.StartOpacity = ThousandthsToUnits(ParseIntValue(attr));
                        break;
                    case "endA":
                        reflection.EndOpacity = ThousandthsToUnits(ParseIntValue(attr));
                        break;
                    case "stPos":
                        reflection.StartOpacityPosition = ThousandthsToUnits(ParseIntValue(attr));
                        break;
                    case "endPos":
                        reflection.EndOpacityPosition = ThousandthsToUnits(ParseIntValue(attr));
                        break;
                    case "fadeDir":
                        reflection.OpacityAngle = SixtyThousandthsToUnits(ParseIntValue(attr));
                        break;
                }
            }
        }

        #endregion
    }
}
