/*
 * An image effect that lays a fill over an image and blends it using a blend mode. Its FillFormat
 * is created on first access with NoFill as the default and every ThemeColor2 flag allowed,
 * sharing this effect's formatting source and root key. The blend mode is a property formatting
 * that defaults to Overlay. Equality and hashing consider the blend mode and the fill only where
 * they are set directly, and otherwise defer to the ImageEffect base.
 */
using System;
using System.Linq;
using System.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    public class FillOverlay: ImageEffect
    {
        private FillFormat _fill;

        #region constructor

        internal FillOverlay(IFormattingSource2 attachInfo, string rootKey, bool isGroupShapeFillFormatOnly = false) 
            : base(attachInfo, rootKey, ImageEffectType.FillOverlay)
        {
            // This flag is later passed as the fill's isOutlineFormat argument.
            _isGroupShapeFillFormatOnly = isGroupShapeFillFormatOnly;
        }
        internal FillOverlay(IFormattingSource2 attachInfo, string rootKey, FillOverlay source) 
            : this(attachInfo, rootKey, false)
        {
            // Formattings are copied first. The fill is cloned only when the source's fill has
            // direct formatting; checking this creates the source's fill if it did not exist.
            source.CopyFormattingsTo(attachInfo);

            if (source.HasDirectFill)
            {
                _fill = new FillFormat(attachInfo, RootKey, source.Fill);
            }

            // Assigned after cloning because the chained constructor set it to false.
            _isGroupShapeFillFormatOnly = source._isGroupShapeFillFormatOnly;
        }

        #endregion

        #region public
        public FillFormat Fill
        {
            get
            {
                // The flag fills the isOutlineFormat position of the FillFormat constructor, and
                // the effective-data limit is Landscape.
                if (_fill is null)
                    _fill = new FillFormat(
                        Store, RootKey,
                        FillType.NoFill,
                        ThemeColor2.All,
                        ThemeDefaults.Portrait,
                        ThemeDefaults.Landscape,
                        Color.White, _isGroupShapeFillFormatOnly);

                return _fill;
            }
        }

        public BlendMode BlendMode
        {
            get => this.GetPropertyFormatting(BlendMode.Overlay);
            set => SetPropertyFormatting(value);

        }

        #endregion

        #region internal

        public void Reset()
        {
            // Clears the stored formattings but keeps the existing fill object.
            base.ClearFormatting();
        }

        protected internal override void FixInheritedValues()
        {
            Fill.FixInheritedValues();
            this.SetFormatting("BlendMode", this.BlendMode, BlendMode.Overlay, false);
        }

        #endregion

        #region private

        private bool _isGroupShapeFillFormatOnly;

        /// <summary>
        /// Reads Fill.RootKey, so calling this creates the fill if it is absent.
        /// </summary>
        internal bool HasDirectFill => Store.HasDirectFormatting(Fill.RootKey);

        internal bool HasDirectBlendMode => HasDirectPropertyFormatting("HasDirectBlendMode");

        /// <summary>
        /// The blend mode and fill are compared only when both sides set them directly; after that,
        /// the base effect comparison decides.
        /// </summary>
        protected bool Equals(FillOverlay other)
        {
            if (HasDirectBlendMode != other.HasDirectBlendMode)
                return false;
            if (HasDirectBlendMode && BlendMode != other.BlendMode)
                return false;
            if (HasDirectFill != other.HasDirectFill)
                return false;
            if (HasDirectFill && !Fill.Equals(other.Fill))
                return false;
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((FillOverlay)obj);
        }

        public override int GetHashCode()
        {
            var r = 0;
            if (HasDirectBlendMode)
            {
                r = HashHelper.Combine(this.BlendMode, r);
            }

            if (HasDirectFill)
            {
                // With a direct fill, the hash returns here, so the base hash is left out.
                return HashHelper.Combine(Fill.GetHashCode(), r);
            }

            return HashHelper.Combine(base.GetHashCode(), r);
        }
        #endregion
    }
}
