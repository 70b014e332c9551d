/*
 * Holds an image's formatting and a set of effect classes. Each is a FormattingBag view over the
 * owner's formatting store at a root key. ImageFormatting lazily wraps the embedded image data and
 * its layer effect list over that same store and root key. It compares and hashes only the parts
 * that were set directly. FormattingEffect adds a fixed category and a Visible flag to four
 * subclasses, whose numeric properties are range-checked on write and fall back to a default on
 * read when nothing is stored.
 */
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal class ImageFormatting : FormattingBag
    {
        #region fields

        /// <summary>
        /// Created on the first read of Image and reused afterward, over the same Store and RootKey
        /// as this bag.
        /// </summary>
        private EmbeddedImageData _original;
        private EffectList _layerEffects;

        #endregion

        internal ImageFormatting(IFormattingSource2 owner, string rootKey)
            : base(owner, rootKey)
        {
        }
        public EmbeddedImageData Image
            => _original ?? (_original = new EmbeddedImageData(Store, RootKey, false));

        public EffectList LayerEffects => _layerEffects ?? (_layerEffects = new EffectList(Store, RootKey));

        /// <summary>
        /// Clears the image hash, empties the layer effect list, then drops the remaining
        /// formatting. Going through the accessors creates either wrapper first if it was never
        /// read.
        /// </summary>
        public void Reset()
        {
            Image.BytesHash = null;
            LayerEffects.Clear();
            ClearFormatting();
        }

        /// <summary>
        /// Checks direct formatting under RootKey and "Original", which is what the Image property
        /// wraps.
        /// </summary>
        internal bool HasDirectOriginal => HasDirectFormatting(RootKey, "Original");

        internal bool HasDirectLayerEffects => HasDirectFormatting(RootKey, nameof(LayerEffects));

        /// <summary>
        /// Two instances match when the same parts are set directly and those parts are equal. A
        /// part unset on both sides is skipped, so its default never affects the result.
        /// </summary>
        protected bool IsEqualTo(ImageFormatting o)
        {
            if (HasDirectOriginal != o.HasDirectOriginal)
                return false;
            if (HasDirectOriginal && !Image.Equals(o.Image))
                return false;
            if (HasDirectLayerEffects != o.HasDirectLayerEffects)
                return false;
            if (HasDirectLayerEffects && !LayerEffects.Equals(o.LayerEffects))
                return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            if (null == obj)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requires the exact runtime type, so an instance of a subclass never equals a plain
            // ImageFormatting.
            if (obj.GetType() != GetType())
                return false;
            return IsEqualTo((ImageFormatting)obj);
        }

        /// <summary>
        /// Mixes in only directly set parts, matching IsEqualTo, so equal instances hash alike.
        /// With nothing set directly the result stays 0.
        /// </summary>
        public override int GetHashCode()
        {
            int v = 0;
            if (HasDirectOriginal)
                v = HashHelper.Combine(Image, v);
            if (HasDirectLayerEffects)
                v = HashHelper.Combine(LayerEffects, v);
            return v;
        }
    }

    internal abstract class FormattingEffect : FormattingBag
    {
        /// <summary>
        /// Fixed at construction. Each subclass passes its own kind; for example, BlurEffect passes
        /// EffectKind.Blur2.
        /// </summary>
        private readonly EffectKind _at;

        internal FormattingEffect(IFormattingSource2 owner, string rootKey, EffectKind at)
        : base(owner, rootKey)
        {
            _at = at;
        }

        public EffectKind Category => _at;

        public bool Visible
        {
            // Reads true when no value is stored.
            get { return GetPropertyFormatting<bool>(true, nameof(Visible)); }
            set {  SetPropertyFormatting(value, nameof(Visible)); }
        }

        internal bool HasDirectVisible => HasDirectPropertyFormatting(nameof(HasDirectVisible));
    }

    internal class BlurEffect : FormattingEffect
    {
        internal BlurEffect(IFormattingSource2 owner, string rootKey) : base(owner, rootKey, EffectKind.Blur2)
        {
        }

        public int Radius
        {
            get
            {
                return GetPropertyFormatting<int>(10, "Radius");
            }
            set
            {
                // Accepts 0 through 100 inclusive. Any other value throws before
                // SetPropertyFormatting runs, so a rejected value leaves the earlier one in place.
                // An unset Radius reads as 10.
                if (value < 0 || value > 100)
                    throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032,0,100,"Radius"));
                SetPropertyFormatting(value, "Radius");
            }
        }

        internal bool HasDirectRadius
            => HasDirectPropertyFormatting("HasDirectRadius");
    }

    internal class ChalkEffect : FormattingEffect
    {
        internal ChalkEffect(IFormattingSource2 owner, string rootKey) : base(owner, rootKey, EffectKind.BrightnessContrast2)
        {
        }

        public float Brightness
        {
            get => GetPropertyFormatting<float>(0, "Brightness");
            set
            {
                // Both bounds are inclusive: -1 and 1 are stored, while 1.01 throws. An unset
                // value reads as 0.
                if (value < -1 || value > 1)
                    throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032,-1f,1f,"Brightness"));
                SetPropertyFormatting(value, "Brightness");
            }
        }

        public float Contrast
        {
            get => GetPropertyFormatting<float>(0, "Contrast");
            set
            {
                // Same inclusive -1 to 1 range as Brightness, with 0 read when unset.
                if (value < -1 || value > 1)
                    throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032,-1f,1f,"Contrast"));
                SetPropertyFormatting(value, "Contrast");
            }
        }

        internal bool HasDirectBrightness
            => HasDirectPropertyFormatting("HasDirectBrightness");

        internal bool HasDirectContrast
            => HasDirectPropertyFormatting(nameof(HasDirectContrast));
    }

    internal class CutoutEffect : FormattingEffect
    {
        internal CutoutEffect(IFormattingSource2 owner, string rootKey) : base(owner, rootKey, EffectKind.ColorTemperature2)
        {
        }

        public int Temperature
        {
            // Reads 6500 when unset. The setter accepts 1500 through 11500, so 1499 throws and
            // 11500 is stored.
            get => GetPropertyFormatting<int>(6500, "Temperature");
            set
            {
                if (value < 1500 || value > 11500)
                    throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032,1500,11500,"Temperature"));
                SetPropertyFormatting(value, "Temperature");
            }
        }

        internal bool HasDirectTemperature
            => HasDirectPropertyFormatting("HasDirectTemperature");
    }

    internal class GlassEffect : FormattingEffect
    {
        internal GlassEffect(IFormattingSource2 owner, string rootKey) : base(owner, rootKey, EffectKind.Saturation2)
        {
        }

        public float Amount
        {
            // Reads 1 when unset. The setter accepts 0 through 4 inclusive, so 4.5 throws.
            get => GetPropertyFormatting<float>(1, "Amount");
            set
            {
                if (value < 0f || value > 4f)
                    throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 4f, "Amount"));
                SetPropertyFormatting(value, "Amount");
            }
        }

        internal bool HasDirectAmount 
            => HasDirectPropertyFormatting("HasDirectAmount");
    }
}
