using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a list of image effects.
    /// </summary>
    public class ImageEffectList : FormattingBagList<ImageEffect>
    {
        internal ImageEffectList(IFormattingSource2 store, string rootKey, bool useRgba, SolidColor overrideColor)
            : base(store, rootKey, new EffectCreationContext { AlphaFlag = useRgba, OverrideColor = overrideColor }.Restore)
        {
        }

        /// <summary>
        /// Adds alpha bi-level effect to the end of the list.
        /// </summary>
        /// <param name="threshold">Threshold</param>
        /// <returns>Added alpha bi-level effect.</returns>
        public AlphaBiLevel AddAlphaBiLevel(float threshold)
        {
            // Passing Count appends. Every Add method delegates this way, so range checks and
            // colour setup exist only in the Insert methods.
            return InsertAlphaBiLevel(Count, threshold);
        }
        /// <summary>
        /// Adds alpha ceiling effect to the end of the list.
        /// </summary>
        /// <returns>Added alpha ceiling effect.</returns>
        public AlphaCeiling AddAlphaCeiling()
        {
            return InsertAlphaCeiling(Count);
        }
        /// <summary>
        /// Adds alpha floor effect to the end of the list.
        /// </summary>
        /// <returns>Added alpha floor effect.</returns>
        public AlphaFloor AddAlphaFloor()
        {
            return InsertAlphaFloor(Count);
        }
        /// <summary>
        /// Adds alpha inverse effect to the end of the list.
        /// </summary>
        /// <param name="color">Color</param>
        /// <returns>Added alpha inverse effect.</returns>
        public AlphaInverse AddAlphaInverse(UserColor color)
        {
            return InsertAlphaInverse(Count, color);
        }
        /// <summary>
        /// Adds alpha modulation effect to the end of the list.
        /// </summary>
        /// <param name="amount">Amount</param>
        /// <returns>Added alpha modulation effect.</returns>
        public AlphaModulation AddAlphaModulation(float amount)
        {
            return InsertAlphaModulation(Count, amount);
        }
        /// <summary>
        /// Adds alpha replace effect to the end of the list.
        /// </summary>
        /// <param name="alpha">Alpha</param>
        /// <returns>Added alpha replace effect.</returns>
        public AlphaReplace AddAlphaReplace(float alpha)
        {
            return InsertAlphaReplace(Count, alpha);
        }
        /// <summary>
        /// Adds bi-level effect to the end of the list.
        /// </summary>
        /// <param name="threshold">Threshold</param>
        /// <returns>Added bi-level effect.</returns>
        public BiLevel AddBiLevel(float threshold)
        {
            return InsertBiLevel(Count, threshold);
        }
        /// <summary>
        /// Adds blur effect to the end of the list.
        /// </summary>
        /// <param name="radius">Radius</param>
        /// <returns>Added blur effect.</returns>
        public Blur AddBlur(float radius)
        {
            return InsertBlur(Count, radius);
        }
        /// <summary>
        /// Adds color change effect to the end of the list.
        /// </summary>
        /// <param name="colorFrom">Color to change from.</param>
        /// <param name="colorTo">Color to change to.</param>
        /// <returns>Added color change effect.</returns>
        public ColorChange AddColorChange(UserColor colorFrom, UserColor colorTo)
        {
            return InsertColorChange(Count, colorFrom, colorTo);
        }
        /// <summary>
        /// Adds color replacement effect to the end of the list.
        /// </summary>
        /// <param name="color">Color to replace.</param>
        /// <returns>Added color replacement effect.</returns>
        public ColorReplacement AddColorReplacement(UserColor color)
        {
            return InsertColorReplacement(Count, color);
        }
        /// <summary>
        /// Adds duotone effect to the end of the list.
        /// </summary>
        /// <param name="color1">Color 1.</param>
        /// <param name="color2">Color 2</param>
        /// <returns>Added duotone effect.</returns>
        public Duotone AddDuotone(UserColor color1, UserColor color2)
        {
            return InsertDuotone(Count, color1, color2);
        }
        /// <summary>
        /// Adds fill overlay effect to the end of the list.
        /// </summary>
        /// <returns>Added fill overlay effect.</returns>
        public FillOverlay AddFillOverlay()
        {
            return InsertFillOverlay(Count);
        }
        /// <summary>
        /// Adds grayscale effect to the end of the list.
        /// </summary>
        /// <returns>Added grayscale effect.</returns>
        public Grayscale AddGrayscale()
        {
            return InsertGrayscale(Count);
        }
        /// <summary>
        /// Adds HSL effect to the end of the list.
        /// </summary>
        /// <param name="hue">Hue</param>
        /// <param name="luminance">Luminance</param>
        /// <param name="saturation">Saturation</param>
        /// <returns>Added HSL effect.</returns>
        public HslEffect AddHsl(float hue, float luminance, float saturation)
        {
            return InsertHsl(Count, hue, luminance, saturation);
        }
        /// <summary>
        /// Adds luminance effect to the end of the list.
        /// </summary>
        /// <param name="brightness">Brightness</param>
        /// <param name="contrast">Contrast</param>
        /// <returns>Added luminance effect.</returns>
        public Luminance AddLuminance(float brightness, float contrast)
        {
            return InsertLuminance(Count, brightness, contrast);
        }
        /// <summary>
        /// Adds tint effect to the end of the list.
        /// </summary>
        /// <param name="amount">Amount</param>
        /// <param name="hue">Hue</param>
        /// <returns>Added tint effect.</returns>
        public Tint AddTint(float amount, float hue)
        {
            return InsertTint(Count, amount, hue);
        }

        /// <summary>
        /// Inserts alpha bi-level effect at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="threshold">Threshold</param>
        /// <returns>Inserted alpha bi-level effect.</returns>
        public AlphaBiLevel InsertAlphaBiLevel(int index, float threshold)
        {
            // The effect is placed in the list first and its value is set afterwards through the
            // public setter. That setter's range check therefore applies to the argument.
            var e = Insert(index, ImageEffectType.AlphaBiLevel) as AlphaBiLevel;
            e.Threshold = threshold;
            return e;
        }
        /// <summary>
        /// Inserts alpha ceiling effect at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>Inserted alpha ceiling effect.</returns>
        public AlphaCeiling InsertAlphaCeiling(int index)
        {
            return Insert(index, ImageEffectType.AlphaCeiling) as AlphaCeiling;
        }
        /// <summary>
        /// Inserts alpha floor effect at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>Inserted alpha floor effect.</returns>
        public AlphaFloor InsertAlphaFloor(int index)
        {
            return Insert(index, ImageEffectType.AlphaFloor) as AlphaFloor;
        }
        /// <summary>
        /// Inserts alpha inverse effect at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="color">Color</param>
        /// <returns>Inserted alpha inverse effect.</returns>
        public AlphaInverse InsertAlphaInverse(int index, UserColor color)
        {
            var e = Insert(index, ImageEffectType.AlphaInverse) as AlphaInverse;
            // Colours have no public setter, so SetColor is used; it replaces the cached
            // SolidColor on the new effect.
            e.SetColor(color);
            return e;
        }
        /// <summary>
        /// Inserts alpha modulation effect at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="amount">Amount</param>
        /// <returns>Inserted alpha modulation effect.</returns>
        public AlphaModulation InsertAlphaModulation(int index, float amount)
        {
            var e = Insert(index, ImageEffectType.AlphaModulation) as AlphaModulation;
            e.Amount = amount;
            return e;
        }
        /// <summary>
        /// Inserts alpha replace effect at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="alpha">Alpha</param>
        /// <returns>Inserted alpha replace effect.</returns>
        public AlphaReplace InsertAlphaReplace(int index, float alpha)
        {
            var e = Insert(index, ImageEffectType.AlphaReplace) as AlphaReplace;
            e.Alpha = alpha;
            return e;
        }
        /// <summary>
        /// Inserts bi-level effect at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="threshold">Threshold</param>
        /// <returns>Inserted bi-level effect.</returns>
        public BiLevel InsertBiLevel(int index, float threshold)
        {
            var e = Insert(index, ImageEffectType.BiLevel) as BiLevel;
            e.Threshold = threshold;
            return e;
        }
        /// <summary>
        /// Inserts blur effect at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="radius">Radius</param>
        /// <returns>Inserted blur effect.</returns>
        public Blur InsertBlur(int index, float radius)
        {
            var e = Insert(index, ImageEffectType.Blur) as Blur;
            e.Radius = radius;
            return e;
        }
        /// <summary>
        /// Inserts color change effect at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="colorFrom">Color to change from.</param>
        /// <param name="colorTo">Color to change to.</param>
        /// <returns>Inserted color change effect.</returns>
        public ColorChange InsertColorChange(int index, UserColor colorFrom, UserColor colorTo)
        {
            var e = Insert(index, ImageEffectType.ColorChange) as ColorChange;
            // Both colours are assigned after insertion, ColorFrom first and then ColorTo.
            e.SetColorFrom(colorFrom);
            e.SetColorTo(colorTo);
            return e;
        }
        /// <summary>
        /// Inserts color replacement effect at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="color">Color to replace.</param>
        /// <returns>Inserted color replacement effect.</returns>
        public ColorReplacement InsertColorReplacement(int index, UserColor color)
        {
            var e = Insert(index, ImageEffectType.ColorReplacement) as ColorReplacement;
            e.SetColor(color);
            return e;
        }
        /// <summary>
        /// Inserts duotone effect at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="color1">Color 1.</param>
        /// <param name="color2">Color 2</param>
        /// <returns>Inserted duotone effect.</returns>
        public Duotone InsertDuotone(int index, UserColor color1, UserColor color2)
        {
            var e = Insert(index, ImageEffectType.Duotone) as Duotone;
            e.SetColor1(color1);
            e.SetColor2(color2);
            return e;
        }
        /// <summary>
        /// Inserts fill overlay effect at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>Inserted fill overlay effect.</returns>
        public FillOverlay InsertFillOverlay(int index)
        {
            return Insert(index, ImageEffectType.FillOverlay) as FillOverlay;
        }
        /// <summary>
        /// Inserts grayscale effect at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>Inserted grayscale effect.</returns>
        public Grayscale InsertGrayscale(int index)
        {
            return Insert(index, ImageEffectType.Grayscale) as Grayscale;
        }
        /// <summary>
        /// Inserts HSL effect at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="hue">Hue</param>
        /// <param name="luminance">Luminance</param>
        /// <param name="saturation">Saturation</param>
        /// <returns>Inserted HSL effect.</returns>
        public HslEffect InsertHsl(int index, float hue, float luminance, float saturation)
        {
            // Each value passes through its own setter's range check. Note the argument order:
            // hue, luminance, saturation.
            var e = Insert(index, ImageEffectType.Hsl) as HslEffect;
            e.Hue = hue;
            e.Luminance = luminance;
            e.Saturation = saturation;
            return e;
        }
        /// <summary>
        /// Inserts luminance effect at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="brightness">Brightness</param>
        /// <param name="contrast">Contrast</param>
        /// <returns>Inserted luminance effect.</returns>
        public Luminance InsertLuminance(int index, float brightness, float contrast)
        {
            var e = Insert(index, ImageEffectType.Luminance) as Luminance;
            e.Brightness = brightness;
            e.Contrast = contrast;
            return e;
        }
        /// <summary>
        /// Inserts tint effect at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="amount">Amount</param>
        /// <param name="hue">Hue</param>
        /// <returns>Inserted tint effect.</returns>
        public Tint InsertTint(int index, float amount, float hue)
        {
            var e = Insert(index, ImageEffectType.Tint) as Tint;
            e.Amount = amount;
            e.Hue = hue;
            return e;
        }

        /// <summary>
        /// Appends an effect of any type without setting parameters, so all of its values read as
        /// their defaults.
        /// </summary>
        internal ImageEffect AddEffect(ImageEffectType Type)
        {
            return Insert(Count, Type);
        }

        /// <summary>
        /// The effect type is written under RootKey/&lt;guid&gt;/EffectType before the entry is
        /// inserted. CreateEffect reads exactly that key to decide which class to build.
        /// </summary>
        private ImageEffect Insert(int index, ImageEffectType type)
        {
            // A fresh Guid per insert gives each entry its own key, including several effects of
            // the same type.
            var g= Guid.NewGuid();
            var k = FormattingBag.JoinKeyPath(new[] { RootKey, g.ToString(), nameof(ImageEffect.EffectType) });
            Store.DirectFormatting[k] = type;
            try
            {
                return Insert(index, g);
            }
            catch (Exception ex)
            {
                // This removes the type entry so that a failed insert leaves no stray type record,
                // then rethrows.
                Store.DirectFormatting.Remove(k);
                throw ex;
            }
        }

        /// <summary>
        /// Rebuilds an effect from the stored type under key/EffectType. It throws when that entry
        /// is missing, when it holds a value that is not an ImageEffectType, or when the type has
        /// no case below.
        /// </summary>
        private static ImageEffect CreateEffect(IFormattingSource2 owner, string key,bool useRBGA,SolidColor rgbaColor)
        {
            var typeKey = FormattingBag.JoinKeyPath(new[] { key, nameof(ImageEffect.EffectType) });
            object o;
            if (!owner.DirectFormatting.TryGetValue(typeKey, out o))
                throw new Exception();
            ImageEffectType type;
            // Only an actual ImageEffectType value is accepted; an int or string stored under the
            // key is not converted.
            if (o is ImageEffectType)
                type = (ImageEffectType) o;
            else
                throw new Exception();
            switch (type)
            {
                case ImageEffectType.AlphaBiLevel:
                    return new AlphaBiLevel(owner, key);
                case ImageEffectType.AlphaCeiling:
                    return new AlphaCeiling(owner, key);
                case ImageEffectType.AlphaFloor:
                    return new AlphaFloor(owner, key);
                // Only AlphaInverse, ColorChange, ColorReplacement and Duotone receive the RGBA
                // flag and override colour.
                case ImageEffectType.AlphaInverse:
                    return new AlphaInverse(owner,key,useRBGA,rgbaColor);
                case ImageEffectType.AlphaModulation:
                    return new AlphaModulation(owner,key);
                case ImageEffectType.AlphaModulationComplex:
                    return new AlphaModulationComplex(owner,key);
                case ImageEffectType.AlphaReplace:
                    return new AlphaReplace(owner,key);
                case ImageEffectType.BiLevel:
                    return new BiLevel(owner, key);
                case ImageEffectType.Blur:
                    return new Blur(owner, key);
                case ImageEffectType.ColorChange:
                    return new ColorChange(owner, key,useRBGA,rgbaColor);
                case ImageEffectType.ColorReplacement:
                    return new ColorReplacement(owner, key,useRBGA,rgbaColor);
                case ImageEffectType.Duotone:
                    return new Duotone(owner, key,useRBGA,rgbaColor);
                case ImageEffectType.FillOverlay:
                    // FillOverlay is always given false, whatever useRBGA is.
                    return new FillOverlay(owner, key,false);
                case ImageEffectType.Grayscale:
                    return new Grayscale(owner, key);
                case ImageEffectType.Hsl:
                    return new HslEffect(owner, key);
                case ImageEffectType.Luminance:
                    return new Luminance(owner, key);
                case ImageEffectType.Tint:
                    return new Tint(owner, key);
                // A new ImageEffectType member needs a case here, or stored effects of that type
                // cannot be rebuilt.
                default:
                    throw new Exception();
            }
        }

        /// <summary>
        /// Holds the RGBA flag and override colour, so Restore can rebuild an effect from only an
        /// owner and a key.
        /// </summary>
        private sealed class EffectCreationContext
        {
            public bool AlphaFlag;
            public SolidColor OverrideColor;

            internal ImageEffect Restore(IFormattingSource2 owner, string key)
            {
                return CreateEffect(owner, key, AlphaFlag, OverrideColor);
            }
        }

    }

}
