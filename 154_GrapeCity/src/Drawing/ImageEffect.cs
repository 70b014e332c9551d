/*
 * Defines two value types for drawing data: a linear gradient's angle stored as a scaled integer,
 * and the set of picture effects attached to an image. Each type keeps a static EmptyInternal
 * instance. Its static constructor fills in the non-zero starting values, so copying EmptyInternal
 * gives an initialised value rather than an all-zero struct. Blip copies itself by plain struct
 * assignment and deep-copies only its picture layer. Its equality compares the effect fields
 * first, then either the link or the embedded picture.
 */
using System;
using System.Runtime.InteropServices;
using GrapeCity.Core;
using GrapeCity.CalcEngine;

namespace GrapeCity.Drawing
{
    /// <summary>
    /// Holds a gradient angle as an integer in units of 1/60000, with INVALID_ANGLE marking a
    /// missing angle.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    internal struct LinearShadeProperties
    {
        internal const int INVALID_ANGLE = int.MinValue;
        internal static LinearShadeProperties EmptyInternal;

        /// <summary>
        /// Raw scaled angle, read and written through Angle.
        /// </summary>
        internal int _angle;
        // Identifies whether the gradient angle is proportional to a shape's size.
        internal bool _scaled; // Default value : false
        static LinearShadeProperties()
        {
            EmptyInternal._angle = -1;
        }
        /// <summary>
        /// Converts between the stored integer and a double, rounding halves away from zero.
        /// Setting 45.5 stores 45.5 × 60000 = 2730000, and reading gives 2730000 / 60000 = 45.5
        /// back. The getter yields NaN only when _angle equals INVALID_ANGLE.
        /// </summary>
        internal double Angle
        {
            get
            {
                return _angle == INVALID_ANGLE ? double.NaN : (_angle * (1 / 60000d));
            }
            set
            {
                _angle = (int)Math.Round(value * 60000.0, MidpointRounding.AwayFromZero);
            }
        }
    }

    /// <summary>
    /// Collects the effects and compression settings applied to one picture. Reference-type members
    /// are shared between copies unless Clone replaces them.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    internal struct Blip : IEquatable<Blip>
    {
        internal static Blip EmptyInternal;
        internal Media _embedPicture;
        // Specifies a hyperlink which is bound to an external object to a part
        // OpenXml : r:link (Section 5.1.4.4.24)
        internal string _link;

        internal int _alphaBiLevel; // (int)-1
        internal bool _alphaCeiling;
        internal bool _alphaFloor;
        internal bool _alphaInverse;
        internal int _alphaModulationFixed; // (int)100000
        internal int _alphaReplace;
        internal int _biLevel;
        internal ColorChangeEffect _colorChange;
        internal SchemeColor _colorReplacement;
        internal PictureEffectDuoTone _duotone; // null
        internal bool _grayScale;
        // Specifies whether to use the resolution stored in the picture itself or to use a custom resolution.
        internal bool _useLocalDpi;
        internal SchemeColor _hslEffect;
        internal BlurEffect _blur;
        internal LuminanceEffect _luminanceEffect;
        internal TintEffect _tintEffect;

        // Optional Attributes

        // Specifies the compression state the picture should be left as after any picture processing is completed.
        internal BlipCompression _cstate;

        // Specifies the shape properties of picture effects layers.
        internal PictureLayer _pictureLayer;

        /// <summary>
        /// Gives EmptyInternal the starting values that differ from a zeroed struct: alpha
        /// modulation of 100000, and -1 in the bi-level, alpha-replace, blur-radius and tint-hue
        /// fields. It also sets the default colour change, no HSL scheme colour type and local DPI
        /// switched on.
        /// </summary>
        static Blip()
        {
            EmptyInternal._cstate = BlipCompression.None;
            EmptyInternal._alphaModulationFixed = 100000;
            EmptyInternal._alphaBiLevel = -1;
            EmptyInternal._alphaReplace = -1;
            EmptyInternal._blur.Radius = -1;
            EmptyInternal._colorChange = ColorChangeEffect.DefaultInternal;
            EmptyInternal._hslEffect.Type = SchemeColorType.None;
            EmptyInternal._tintEffect.Hue = -1;
            EmptyInternal._biLevel = -1;
            EmptyInternal._useLocalDpi = true;
        }

        #region Clone
        /// <summary>
        /// Struct assignment copies every field, and only the picture layer is then cloned. Editing
        /// the copy's layer leaves the source untouched, while _duotone and the other reference
        /// fields stay shared.
        /// </summary>
        internal Blip Clone()
        {
            Blip result = this;
            if (this._pictureLayer != null)
            {
                result._pictureLayer = this._pictureLayer.Clone();
            }
            return result;
        }
        #endregion Clone

        /// <summary>
        /// Puts the colour-mode effects (bi-level, grayscale, duotone, brightness and contrast)
        /// back to their starting values. Alpha, tint, blur and the other effects stay in place.
        /// </summary>
        internal void ResetColorType()
        {
            _biLevel = -1;
            _grayScale = false;
            _duotone = null;
            _luminanceEffect = new LuminanceEffect();
        }

        /// <summary>
        /// Compares effect fields one by one; colour-change and HSL colours use Equals with a false
        /// flag. Only brightness and contrast of the luminance effect, and amount and hue of the
        /// tint, count. The picture layer is not part of the comparison.
        /// </summary>
        public bool Equals(Blip other)
        {
            if (this._alphaBiLevel == other._alphaBiLevel &&
                this._alphaCeiling == other._alphaCeiling &&
                this._alphaFloor == other._alphaFloor &&
                this._alphaInverse == other._alphaInverse &&
                this._alphaModulationFixed == other._alphaModulationFixed &&
                this._alphaReplace == other._alphaReplace &&
                this._biLevel == other._biLevel &&
                this._colorChange.ColorFrom.Equals(ref other._colorChange.ColorFrom, false) &&
                this._colorChange.ColorTo.Equals(ref other._colorChange.ColorTo, false) &&
                this._colorChange.UseAlpha == other._colorChange.UseAlpha &&
                this._colorReplacement.Equals(other._colorReplacement) &&
                (this._duotone == null && other._duotone == null || this._duotone != null && this._duotone.Equals(other._duotone)) &&
                this._grayScale == other._grayScale &&
                this._useLocalDpi == other._useLocalDpi &&
                this._hslEffect.Equals(ref other._hslEffect, false) &&
                this._luminanceEffect.Brightness == other._luminanceEffect.Brightness &&
                this._luminanceEffect.Contrast == other._luminanceEffect.Contrast &&
                this._tintEffect.Amount == other._tintEffect.Amount &&
                this._tintEffect.Hue == other._tintEffect.Hue &&
                this._cstate == other._cstate &&
                this._blur.GrowBounds == other._blur.GrowBounds &&
                this._blur.Radius == other._blur.Radius)
            {
                // With no link on either side, the pictures match only when their content types
                // agree and both refer to the same Data object, not merely equal bytes. A link on
                // this side is compared case-insensitively and the embedded pictures are ignored.
                // A link on only the other side falls through to false.
                if (string.IsNullOrEmpty(this._link))
                {
                    if(string.IsNullOrEmpty(other._link))
                        return this._embedPicture.ContentType == other._embedPicture.ContentType && object.ReferenceEquals(this._embedPicture.Data, other._embedPicture.Data);
                }
                else
                {
                    return string.Equals(_link, other._link, StringComparison.OrdinalIgnoreCase);
                }
            }
            return false;
        }
    }
}
