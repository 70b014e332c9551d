/*
 * Defines the effect kinds that carry two values. The first is a float Transparency from 0 to 1,
 * kept in the shared TransparentEffect base with a fallback chosen by each subclass. The second is
 * an int setting with its own explicit key, range and default. Each subclass declares a second
 * property also named Transparency that returns int and uses that explicit key, so a reference
 * typed as the subclass reaches the int setting while a TransparentEffect reference reaches the
 * float. Every setter checks an inclusive range and throws ArgumentOutOfRangeException before
 * writing, and each HasDirect property passes its own name to the direct-value check.
 */
using System;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Base for the two-value effects. It keeps a per-kind fallback for the float Transparency and
    /// passes the store, root key and effect kind straight through to FormattingEffect.
    /// </summary>
    internal abstract class TransparentEffect : FormattingEffect
    {
        /// <summary>
        /// Value returned by the float Transparency while the store holds none. The constructor
        /// sets it once per subclass, for example 0.75 for PressureEffect, 0.15 for
        /// SmoothnessEffect and GridEffect, 0.25 for PencilSizeEffect, 0.3 for DetailEffect, and 0
        /// for the rest.
        /// </summary>
        private readonly float defaultTransparency;
        internal TransparentEffect(IFormattingSource2 stylesCache, string rootKey, EffectKind effectType, float defaultTransparency) : base(stylesCache, rootKey, effectType)
        {
            this.defaultTransparency = defaultTransparency;
        }
        public float Transparency
        {
            get => GetPropertyFormatting(defaultTransparency);
            set
            {
                // The range is 0 to 1 inclusive, so 0.5 is stored while 1.2 throws and leaves the
                // stored value unchanged. The message is built from Message032 with the two bounds
                // and the property name.
                if (value < 0f || value > 1f)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 1f, "Transparency"));
                }
                SetPropertyFormatting(value);
            }
        }
        /// <summary>
        /// Uses the parameterless check, unlike the subclasses, which pass an explicit HasDirect
        /// name for their int setting.
        /// </summary>
        internal bool HasDirectTransparency => HasDirectPropertyFormatting();
    }
    /// <summary>
    /// Crack kind. Its float transparency falls back to 0, and its int setting is stored under
    /// CrackSpacing, ranges from 0 to 100 and reads 24 when unset.
    /// </summary>
    internal class CrackEffect : TransparentEffect
    {
        internal CrackEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.Crack, 0f)
        {
        }
        /// <summary>
        /// Hides the inherited float Transparency: through a CrackEffect reference this returns the
        /// spacing, but through a TransparentEffect or FormattingEffect reference the 0-to-1 float
        /// is reached instead. The same holds for every sibling below.
        /// </summary>
        public int Transparency
        {
            get => GetPropertyFormatting(24, "CrackSpacing");
            set
            {
                // For example, 100 is stored, while 101 or -1 throws with CrackSpacing named in
                // the message.
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 100, "CrackSpacing"));
                }
                SetPropertyFormatting(value, "CrackSpacing");
            }
        }
        /// <summary>
        /// Passes the explicit name HasDirectCrackSpacing, so it concerns the int spacing and not
        /// the inherited float.
        /// </summary>
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectCrackSpacing");
    }
    /// <summary>
    /// StepPressure kind. Its int setting is stored under Pressure, ranges only from 0 to 4 and
    /// reads 0 when unset, and its float transparency also falls back to 0.
    /// </summary>
    internal class StepPressureEffect : TransparentEffect
    {
        internal StepPressureEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.StepPressure, 0f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(0, "Pressure");
            set
            {
                // Because the range is narrow, 4 is the highest step accepted and 5 throws, even
                // though sibling classes accept up to 100 under the same Pressure key name.
                if (value < 0 || value > 4)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 4, "Pressure"));
                }
                SetPropertyFormatting(value, "Pressure");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectPressure");
    }
    /// <summary>
    /// Pressure kind. Unlike most siblings, its float transparency falls back to 0.75. The int
    /// Pressure setting ranges from 0 to 100 and reads 30 when unset.
    /// </summary>
    internal class PressureEffect : TransparentEffect
    {
        internal PressureEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.Pressure, 0.75f)
        {
        }
        public int Transparency
        {
            // StepPressureEffect, BrushPressureEffect and PressureSketchEffect use the same
            // Pressure key name. Each instance reads it under its own root key, and EffectList
            // gives every entry a fresh Guid segment, so the defaults 0, 30, 14 and 22 apply per
            // entry.
            get => GetPropertyFormatting(30, "Pressure");
            set
            {
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 100, "Pressure"));
                }
                SetPropertyFormatting(value, "Pressure");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectPressure");
    }
    /// <summary>
    /// ShadeCount kind. Its int setting is NumberOfShades, from 0 to 6 inclusive, reading 2 when
    /// unset. Its float transparency falls back to 0.
    /// </summary>
    internal class ShadeCountEffect : TransparentEffect
    {
        internal ShadeCountEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.ShadeCount, 0f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(2, "NumberOfShades");
            set
            {
                // For example, 6 is the largest accepted count and 7 throws.
                if (value < 0 || value > 6)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 6, "NumberOfShades"));
                }
                SetPropertyFormatting(value, "NumberOfShades");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectNumberOfShades");
    }
    /// <summary>
    /// Grain kind. Its int GrainSize runs from 0 to 100 and reads 40 when unset. Its float
    /// transparency falls back to 0.
    /// </summary>
    internal class GrainEffect : TransparentEffect
    {
        internal GrainEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.Grain, 0f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(40, "GrainSize");
            set
            {
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 100, "GrainSize"));
                }
                SetPropertyFormatting(value, "GrainSize");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectGrainSize");
    }
    /// <summary>
    /// Scaling kind. Its int Scaling runs from 0 to 100 and reads 34 when unset.
    /// ScalingTextureEffect and ScalingGlassEffect repeat this key, range and default, and differ
    /// only in the EffectKind passed to the base.
    /// </summary>
    internal class ScalingEffect : TransparentEffect
    {
        internal ScalingEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.Scaling, 0f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(34, "Scaling");
            set
            {
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 100, "Scaling"));
                }
                SetPropertyFormatting(value, "Scaling");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectScaling");
    }
    /// <summary>
    /// Intensity kind. Its int Intensity runs from 0 to 10 and reads 5 when unset.
    /// SoftIntensityEffect uses the same key, range and default under its own kind.
    /// </summary>
    internal class IntensityEffect : TransparentEffect
    {
        internal IntensityEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.Intensity, 0f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(5, "Intensity");
            set
            {
                // For example, 10 is stored and 11 throws with Intensity named in the message.
                if (value < 0 || value > 10)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 10, "Intensity"));
                }
                SetPropertyFormatting(value, "Intensity");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectIntensity");
    }
    /// <summary>
    /// Smoothness kind. Its float transparency falls back to 0.15. Its int Smoothness runs from 0
    /// to 10 and reads 3 when unset, whereas SmoothnessPaintEffect reads 5 from the same key name.
    /// </summary>
    internal class SmoothnessEffect : TransparentEffect
    {
        internal SmoothnessEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.Smoothness, 0.15f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(3, "Smoothness");
            set
            {
                if (value < 0 || value > 10)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 10, "Smoothness"));
                }
                SetPropertyFormatting(value, "Smoothness");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectSmoothness");
    }
    /// <summary>
    /// Grid kind. Its float transparency falls back to 0.15. Its int GridSize runs from 0 to 10 and
    /// reads 4 when unset.
    /// </summary>
    internal class GridEffect : TransparentEffect
    {
        internal GridEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.Grid, 0.15f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(4, "GridSize");
            set
            {
                if (value < 0 || value > 10)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 10, "GridSize"));
                }
                SetPropertyFormatting(value, "GridSize");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectGridSize");
    }
    /// <summary>
    /// PencilSize kind. Its float transparency falls back to 0.25. Its int PencilSize runs from 0
    /// to 100 and reads 0 when unset, while PencilSizeSketchEffect reads 27 under the same key
    /// name.
    /// </summary>
    internal class PencilSizeEffect : TransparentEffect
    {
        internal PencilSizeEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.PencilSize, 0.25f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(0, "PencilSize");
            set
            {
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 100, "PencilSize"));
                }
                SetPropertyFormatting(value, "PencilSize");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectPencilSize");
    }
    /// <summary>
    /// Size kind. Its int Size runs from 0 to 100 with the high default of 97, and its float
    /// transparency falls back to 0.
    /// </summary>
    internal class SizeEffect : TransparentEffect
    {
        internal SizeEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.Size, 0f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(97, "Size");
            set
            {
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 100, "Size"));
                }
                SetPropertyFormatting(value, "Size");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectSize");
    }
    /// <summary>
    /// BrushPressure kind. Its int Pressure runs from 0 to 100 and reads 14 when unset.
    /// </summary>
    internal class BrushPressureEffect : TransparentEffect
    {
        internal BrushPressureEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.BrushPressure, 0f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(14, "Pressure");
            set
            {
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 100, "Pressure"));
                }
                SetPropertyFormatting(value, "Pressure");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectPressure");
    }
    /// <summary>
    /// BrushSize kind. Its int BrushSize runs from 0 to 10 and reads 2 when unset.
    /// BrushSizeStrokeEffect repeats this exactly under its own kind.
    /// </summary>
    internal class BrushSizeEffect : TransparentEffect
    {
        internal BrushSizeEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.BrushSize, 0f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(2, "BrushSize");
            set
            {
                if (value < 0 || value > 10)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 10, "BrushSize"));
                }
                SetPropertyFormatting(value, "BrushSize");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectBrushSize");
    }
    /// <summary>
    /// SoftIntensity kind. It has the same Intensity key, 0-to-10 range and default of 5 as
    /// IntensityEffect, and its float transparency falls back to 0.
    /// </summary>
    internal class SoftIntensityEffect : TransparentEffect
    {
        internal SoftIntensityEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.SoftIntensity, 0f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(5, "Intensity");
            set
            {
                if (value < 0 || value > 10)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 10, "Intensity"));
                }
                SetPropertyFormatting(value, "Intensity");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectIntensity");
    }
    /// <summary>
    /// ScalingTexture kind. Its Scaling runs from 0 to 100 and reads 34 when unset.
    /// </summary>
    internal class ScalingTextureEffect : TransparentEffect
    {
        internal ScalingTextureEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.ScalingTexture, 0f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(34, "Scaling");
            set
            {
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 100, "Scaling"));
                }
                SetPropertyFormatting(value, "Scaling");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectScaling");
    }
    /// <summary>
    /// PencilSizeSketch kind. Its PencilSize runs from 0 to 100 and reads 27 when unset, with float
    /// transparency falling back to 0.
    /// </summary>
    internal class PencilSizeSketchEffect : TransparentEffect
    {
        internal PencilSizeSketchEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.PencilSizeSketch, 0f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(27, "PencilSize");
            set
            {
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 100, "PencilSize"));
                }
                SetPropertyFormatting(value, "PencilSize");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectPencilSize");
    }
    /// <summary>
    /// PressureSketch kind. Its Pressure runs from 0 to 100 and reads 22 when unset.
    /// </summary>
    internal class PressureSketchEffect : TransparentEffect
    {
        internal PressureSketchEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.PressureSketch, 0f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(22, "Pressure");
            set
            {
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 100, "Pressure"));
                }
                SetPropertyFormatting(value, "Pressure");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectPressure");
    }
    /// <summary>
    /// Detail kind. Its float transparency falls back to 0.3. Its int Detail runs from 0 to 10 and
    /// reads 3 when unset.
    /// </summary>
    internal class DetailEffect : TransparentEffect
    {
        internal DetailEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.Detail, 0.3f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(3, "Detail");
            set
            {
                if (value < 0 || value > 10)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 10, "Detail"));
                }
                SetPropertyFormatting(value, "Detail");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectDetail");
    }
    /// <summary>
    /// SmoothnessPaint kind. Its Smoothness runs from 0 to 10 and reads 5 when unset, and its float
    /// transparency falls back to 0.
    /// </summary>
    internal class SmoothnessPaintEffect : TransparentEffect
    {
        internal SmoothnessPaintEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.SmoothnessPaint, 0f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(5, "Smoothness");
            set
            {
                if (value < 0 || value > 10)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 10, "Smoothness"));
                }
                SetPropertyFormatting(value, "Smoothness");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectSmoothness");
    }
    /// <summary>
    /// ScalingGlass kind. Its Scaling runs from 0 to 100 and reads 34 when unset.
    /// </summary>
    internal class ScalingGlassEffect : TransparentEffect
    {
        internal ScalingGlassEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.ScalingGlass, 0f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(34, "Scaling");
            set
            {
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 100, "Scaling"));
                }
                SetPropertyFormatting(value, "Scaling");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectScaling");
    }
    /// <summary>
    /// BrushSizeStroke kind. Its BrushSize runs from 0 to 10 and reads 2 when unset.
    /// </summary>
    internal class BrushSizeStrokeEffect : TransparentEffect
    {
        internal BrushSizeStrokeEffect(IFormattingSource2 stylesCache, string rootKey) : base(stylesCache, rootKey, EffectKind.BrushSizeStroke, 0f)
        {
        }
        public int Transparency
        {
            get => GetPropertyFormatting(2, "BrushSize");
            set
            {
                if (value < 0 || value > 10)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 10, "BrushSize"));
                }
                SetPropertyFormatting(value, "BrushSize");
            }
        }
        internal bool HasDirectTransparency => HasDirectPropertyFormatting("HasDirectBrushSize");
    }
}
