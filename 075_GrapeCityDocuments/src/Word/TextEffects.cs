/*
 * Lazily builds and caches shadow, reflection, glow, 3-D format and 3-D scene child objects, all
 * bound to this bag's Store and RootKey, and offers fixed presets for the first three. A single
 * flag, isTextEffects, decides two things: whether each child's formatting key gets a trailing
 * '#', and whether the Has* checks also require the child to report direct values. Each preset
 * method fetches its child, resets it, and then writes a fixed table of values chosen by an enum
 * switch. HasDirectFormatting scans the store's direct formatting keys under a group prefix and
 * ignores keys ending in '#FinalRGB'. Equals and GetHashCode consider only the shadow, reflection
 * and glow that are directly set.
 */
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Imaging;
using System;
using System.Drawing;
using System.Globalization;

namespace GrapeCity.Documents.Word
{
    using ColorChannel = GrapeCity.Documents.Core.ColorChannel;
    /// <summary>
    /// Represents the effects applied to the text, spWordArt and pictures
    /// </summary>
    public class TextEffects : FormattingBag
    {
        /// <summary>
        /// Passed unchanged to the Shadow, Glow and ThreeDFormat constructors and negated for
        /// Reflection and ThreeDScene. Its inverse is NeedsKeySuffix, so false here means child
        /// keys get a '#' suffix and the Has* checks also consult the child.
        /// </summary>
        private bool isTextEffects;
        /// <summary>
        /// Each child is created on first read of its property and then reused. Clean, Equals and
        /// the Has* checks read these properties, so they can create children as a side effect.
        /// </summary>
        private OuterShadow shadow;
        private Reflection reflection;
        private Glow glow;
        /// <summary>
        /// Stays null while Store is a CanvasShape or GroupShape, because the ThreeDFormat getter
        /// returns before reaching its creation code.
        /// </summary>
        private ThreeDFormat threeDForm;
        /// <summary>
        /// Stays null only for a CanvasShape store; a GroupShape store still gets a scene, although
        /// it gets no 3-D format.
        /// </summary>
        private ThreeDScene threeDScene;
        /// <summary>
        /// Forwarded only to the Shadow, Glow and ThreeDFormat constructors. It is readonly, so it
        /// is fixed for the life of this object, and the copying constructor takes it from the
        /// source bag.
        /// </summary>
        private readonly bool _enableElements;

        /// <summary>
        /// Only records the two flags; no child effect exists until its property is first read.
        /// </summary>
        internal TextEffects(IFormattingSource2 parent, string parentKey, bool isTextEffects = false, bool enableElements = false)
            : base(parent, parentKey)
        {
            this.isTextEffects = isTextEffects;
            this._enableElements = enableElements;
        }

        /// <summary>
        /// The chained constructor runs first, so base(parent, parentKey) binds this instance and
        /// both flags come from srcEffects before CopyFormattingsTo is called on the source with
        /// the new parent. The source's cached child objects are not shared; this instance builds
        /// its own against its own store when they are first read.
        /// </summary>
        internal TextEffects(IFormattingSource2 parent, string parentKey, TextEffects srcEffects) :
            this(parent, parentKey, srcEffects.isTextEffects, srcEffects._enableElements)
        {
            srcEffects.CopyFormattingsTo(parent);
        }

        /// <summary>
        /// Represents an OuterShadow effect
        /// </summary>
        public OuterShadow Shadow
        {
            get
            {
                // Created once and cached, so later reads return the same object and settings
                // written through it stay attached to this bag.
                if (shadow == null)
                {
                    // Shadow receives isTextEffects unchanged, together with _enableElements.
                    shadow = new OuterShadow(Store, RootKey, isTextEffects, _enableElements);
                    // For a bag that is not text effects, the child's formatting key becomes its
                    // RootKey plus '#'. Every child getter below applies the same suffix rule.
                    if (NeedsKeySuffix)
                    {
                        ((FormattingBag)shadow).FormattingKey = shadow.RootKey + "#";
                    }
                }
                return shadow;
            }
        }

        /// <summary>
        /// Represents a Reflection effect
        /// </summary>
        public Reflection Reflection
        {
            get
            {
                if (reflection == null)
                {
                    // Unlike Shadow and Glow, this child gets the negation of isTextEffects and is
                    // not given _enableElements.
                    reflection = new Reflection(Store, RootKey, !isTextEffects);
                    if (NeedsKeySuffix)
                    {
                        ((FormattingBag)reflection).FormattingKey = reflection.RootKey + "#";
                    }
                }
                return reflection;
            }
        }

        /// <summary>
        /// Represents a Glow effect
        /// </summary>
        public Glow Glow
        {
            get
            {
                if (glow == null)
                {
                    // Same cached creation and suffix rule as Shadow, with the flag passed
                    // unchanged along with _enableElements.
                    glow = new Glow(Store, RootKey, isTextEffects, _enableElements);
                    if (NeedsKeySuffix)
                    {
                        ((FormattingBag)glow).FormattingKey = glow.RootKey + "#";
                    }
                }
                return glow;
            }
        }

        /// <summary>
        /// Retrieves the object that specifies 3-D formatting for a shape element.
        /// </summary>
        /// <returns>
        /// The ThreeDFormat object.
        /// </returns>
        public ThreeDFormat ThreeDFormat
        {
            get
            {
                // Canvas and group shapes get no 3-D format. The getter returns null without
                // caching anything, so callers must allow for null, as Clean does with a
                // null-conditional call.
                if (Store is CanvasShape || Store is GroupShape)
                    return null;
                if (threeDForm == null)
                {
                    threeDForm = new ThreeDFormat(Store, RootKey, isTextEffects, _enableElements);
                    if (NeedsKeySuffix)
                    {
                        ((FormattingBag)threeDForm).FormattingKey = threeDForm.RootKey + "#";
                    }
                }
                return threeDForm;
            }
        }


        /// <summary>
        /// Retrieves the object that specifies 3-D scene properties.
        /// </summary>
        /// <returns>
        /// The ThreeDScene object.
        /// </returns>
        public ThreeDScene ThreeDScene
        {
            get
            {
                // Only a canvas shape is excluded here; a group shape still receives a ThreeDScene
                // even though ThreeDFormat returns null for it.
                if (Store is CanvasShape)
                    return null;
                if (threeDScene == null)
                {
                    // As with Reflection, the negated isTextEffects flag is passed and
                    // _enableElements is not.
                    threeDScene = new ThreeDScene(Store, RootKey, !isTextEffects);
                    if (NeedsKeySuffix)
                    {
                        ((FormattingBag)threeDScene).FormattingKey = threeDScene.RootKey + "#";
                    }
                }
                return threeDScene;
            }
        }
        /// <summary>
        /// Applies a predefined shadow effect specified by index to the selection
        /// </summary>
        /// <param name="shadowId">The shadow Id to apply</param>
        public void ApplyBuiltInShadow(BuiltInShadowId shadowId)
        {
            // The worker is virtual, so a derived class's override decides which values this
            // public call writes.
            ApplyBuiltInShadowInt(shadowId);
        }
        /// <summary>
        /// Applies a predefined reflection effect specified by index to the selection.
        /// </summary>
        /// <param name="reflectionId">The reflection Id to apply </param>
        public void ApplyBuiltInReflection(BuiltInReflectionId reflectionId)
        {
            // Forwards to the overridable reflection preset worker.
            ApplyBuiltInReflectionInt(reflectionId);
        }

        /// <summary>
        /// Applies a predefined glow effect specified by index to the selection.
        /// </summary>
        /// <param name="glowId">The glow Id to apply </param>
        public void ApplyBuiltInGlow(BuiltInGlowId glowId)
        {
            // Forwards to the overridable glow preset worker.
            ApplyBuiltInGlowInt(glowId);
        }
        /// <summary>
        /// Cleans non-customized format values in all members of TextEffects
        /// </summary>
        public virtual void Clean()
        {
            // Reading Shadow, Reflection and Glow creates any of them not yet cached, so Clean
            // always reaches these three children.
            this.Shadow.Clean();
            this.Reflection.Clean();
            this.Glow.Clean();
            // ThreeDFormat is null for canvas and group shape stores and ThreeDScene for canvas
            // shape stores, hence the null-conditional calls here.
            this.ThreeDFormat?.Clean();
            this.ThreeDScene?.Clean();
        }
        /// <summary>
        /// Revert all non-custom changes made to the default effects of applying a style
        /// </summary>
        public void Reset()
        {
            // Clears the formatting held through this bag; the cached child objects stay in their
            // fields and are reused by later property reads.
            this.ClearFormatting();
        }

        /// <summary>
        /// True when the store holds a direct entry in the 'OuterShadow' group other than one
        /// ending in '#FinalRGB'. For a bag that is not text effects, the Shadow child must also
        /// report UsesDirectValues.
        /// </summary>
        internal bool HasOuterShadow
        {
            get
            {
                bool result = HasDirectFormatting(RootKey, "OuterShadow");
                if (NeedsKeySuffix)
                {
                    // The && short-circuits, so the Shadow child is read, and created if needed,
                    // only when the key check has already passed.
                    result = result && ((FormattingBag)Shadow).UsesDirectValues;
                }
                return result;
            }
        }

        /// <summary>
        /// Same two-step test for the 'Reflection' group and the Reflection child.
        /// </summary>
        internal bool HasReflection
        {
            get
            {
                bool result = HasDirectFormatting(RootKey, "Reflection");
                if (NeedsKeySuffix)
                {
                    result = result && ((FormattingBag)this.Reflection).UsesDirectValues;
                }
                return result;
            }
        }

        /// <summary>
        /// Same two-step test for the 'Glow' group; Glow is used without a cast, unlike the other
        /// checks.
        /// </summary>
        internal bool HasGlow
        {
            get
            {
                bool result = HasDirectFormatting(RootKey, "Glow");
                if (NeedsKeySuffix)
                {
                    result = result && this.Glow.UsesDirectValues;
                }
                return result;
            }
        }

        /// <summary>
        /// Same two-step test for the 'ThreeDFormat' group and the ThreeDFormat child.
        /// </summary>
        internal bool HasThreeDFormat
        {
            get
            {
                bool result = HasDirectFormatting(RootKey, "ThreeDFormat");
                if (NeedsKeySuffix)
                {
                    result = result && ((FormattingBag)this.ThreeDFormat).UsesDirectValues;
                }
                return result;
            }
        }

        /// <summary>
        /// Same two-step test for the 'ThreeDScene' group. Neither this check nor HasThreeDFormat
        /// takes part in Equals or GetHashCode.
        /// </summary>
        internal bool HasDirectThreeDScene
        {
            get
            {
                bool result = HasDirectFormatting(RootKey, "ThreeDScene");
                if (NeedsKeySuffix)
                {
                    result = result && ((FormattingBag)this.ThreeDScene).UsesDirectValues;
                }
                return result;
            }
        }

        /// <summary>
        /// True exactly when isTextEffects is false. It governs both the '#' suffix on child
        /// formatting keys and the extra UsesDirectValues test in the Has* checks.
        /// </summary>
        private protected bool NeedsKeySuffix
        {
            get { return !isTextEffects; }
        }

        /// <summary>
        /// Reports whether any direct setting exists in the group that KeyFormat builds from
        /// parentKey and baseKey, not counting keys that end in '#FinalRGB'. For example, if the
        /// only keys under the Glow group end in '#FinalRGB', no key qualifies and the result is
        /// false; one more key under that group makes it true.
        /// </summary>
        internal protected override bool HasDirectFormatting(string parentKey, string baseKey)
        {
            //check if has custom format settings other than the final Rgb!
            const string rootRgbKey = "#FinalRGB";
            // The trailing '#' makes the prefix end at a separator, so a stored key matches only
            // if the base key is followed by '#'. A key that merely shares the base key's leading
            // characters does not match.
            var groupKeyCls = string.Format(CultureInfo.InvariantCulture, KeyFormat, parentKey, baseKey) + "#";
            var parentCollection = Store;
            // Returns early when the store reports no direct formatting at all, so the key
            // collection is not scanned.
            if (!parentCollection.HasDirectFormatting(null))
                return false;
            // The outcome does not depend on enumeration order, since any single qualifying key
            // returns true at once.
            foreach (var key in parentCollection.DirectFormatting.Keys)
            {
                if (key.StartsWith(groupKeyCls))
                {
                    if (!key.EndsWith(rootRgbKey))
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Gets the cached shadow (creating it if needed) and resets it before the switch, so an id
        /// with no matching case leaves the shadow as Reset left it. Every case writes all of
        /// Alignment, Angle, Blur, Distance, ScaleX, ScaleY, SkewX, SkewY, Color.RGB and
        /// Color.Transparency, so nothing from an earlier preset survives.
        /// </summary>
        protected internal virtual void ApplyBuiltInShadowInt(BuiltInShadowId shadowId)
        {
            var s = this.Shadow;
            s.Reset();
            switch (shadowId)
            {
                // None writes zeros, a null alignment and black at zero transparency, rather than
                // leaving the values unset.
                case BuiltInShadowId.None:
                    s.Alignment = null;
                    s.Angle = 0;
                    s.Blur = 0;
                    s.Distance = 0;
                    s.ScaleX = 0;
                    s.ScaleY = 0;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0;
                    break;
                // The eight directional Offset presets share Blur 4, Distance 3, ScaleX and ScaleY
                // 100, no skew, black and transparency 0.6; only Angle and Alignment vary. The
                // alignment is always on the side opposite the named direction: OffsetBottomRight
                // uses Angle 45 with TopLeft, OffsetBottom uses 90 with Top, OffsetRight uses 0
                // with Left, and OffsetTop uses 270 with Bottom.
                case BuiltInShadowId.OffsetBottomRight:
                    s.Alignment = RectangleAlignment.TopLeft;
                    s.Angle = 45;
                    s.Blur = 4;
                    s.Distance = 3;
                    s.ScaleX = 100;
                    s.ScaleY = 100;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.6f;
                    break;
                case BuiltInShadowId.OffsetBottom:
                    s.Alignment = RectangleAlignment.Top;
                    s.Angle = 90;
                    s.Blur = 4;
                    s.Distance = 3;
                    s.ScaleX = 100;
                    s.ScaleY = 100;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.6f;
                    break;
                case BuiltInShadowId.OffsetBottomLeft:
                    s.Alignment = RectangleAlignment.TopRight;
                    s.Angle = 135;
                    s.Blur = 4;
                    s.Distance = 3;
                    s.ScaleX = 100;
                    s.ScaleY = 100;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.6f;
                    break;
                case BuiltInShadowId.OffsetRight:
                    s.Alignment = RectangleAlignment.Left;
                    s.Angle = 0;
                    s.Blur = 4;
                    s.Distance = 3;
                    s.ScaleX = 100;
                    s.ScaleY = 100;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.6f;
                    break;
                // OffsetCenter is the one Offset preset with Distance 0, Blur 5, centre alignment
                // and a scale of 102 on both axes.
                case BuiltInShadowId.OffsetCenter:
                    s.Alignment = RectangleAlignment.Center;
                    s.Angle = 0;
                    s.Blur = 5;
                    s.Distance = 0;
                    s.ScaleX = 102;
                    s.ScaleY = 102;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.6f;
                    break;
                case BuiltInShadowId.OffsetLeft:
                    s.Alignment = RectangleAlignment.Right;
                    s.Angle = 180;
                    s.Blur = 4;
                    s.Distance = 3;
                    s.ScaleX = 100;
                    s.ScaleY = 100;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.6f;
                    break;
                case BuiltInShadowId.OffsetTopRight:
                    s.Alignment = RectangleAlignment.BottomLeft;
                    s.Angle = 315;
                    s.Blur = 4;
                    s.Distance = 3;
                    s.ScaleX = 100;
                    s.ScaleY = 100;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.6f;
                    break;
                case BuiltInShadowId.OffsetTop:
                    s.Alignment = RectangleAlignment.Bottom;
                    s.Angle = 270;
                    s.Blur = 4;
                    s.Distance = 3;
                    s.ScaleX = 100;
                    s.ScaleY = 100;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.6f;
                    break;
                case BuiltInShadowId.OffsetTopLeft:
                    s.Alignment = RectangleAlignment.BottomRight;
                    s.Angle = 225;
                    s.Blur = 4;
                    s.Distance = 3;
                    s.ScaleX = 100;
                    s.ScaleY = 100;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.6f;
                    break;
                // The nine Inside presets set a null alignment and zero scale. The eight
                // directional ones share Blur 5, Distance 4 and transparency 0.5 and reuse the
                // Offset presets' angles; InsideTopLeft, for example, uses 225 like OffsetTopLeft.
                case BuiltInShadowId.InsideTopLeft:
                    s.Alignment = null;
                    s.Angle = 225;
                    s.Blur = 5;
                    s.Distance = 4;
                    s.ScaleX = 0;
                    s.ScaleY = 0;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.5f;
                    break;
                case BuiltInShadowId.InsideTop:
                    s.Alignment = null;
                    s.Angle = 270;
                    s.Blur = 5;
                    s.Distance = 4;
                    s.ScaleX = 0;
                    s.ScaleY = 0;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.5f;
                    break;
                case BuiltInShadowId.InsideTopRight:
                    s.Alignment = null;
                    s.Angle = 315;
                    s.Blur = 5;
                    s.Distance = 4;
                    s.ScaleX = 0;
                    s.ScaleY = 0;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.5f;
                    break;
                case BuiltInShadowId.InsideLeft:
                    s.Alignment = null;
                    s.Angle = 180;
                    s.Blur = 5;
                    s.Distance = 4;
                    s.ScaleX = 0;
                    s.ScaleY = 0;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.5f;
                    break;
                // InsideCenter stands apart with Blur 9, Distance 0 and zero transparency.
                case BuiltInShadowId.InsideCenter:
                    s.Alignment = null;
                    s.Angle = 0;
                    s.Blur = 9;
                    s.Distance = 0;
                    s.ScaleX = 0;
                    s.ScaleY = 0;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0;
                    break;
                case BuiltInShadowId.InsideRight:
                    s.Alignment = null;
                    s.Angle = 0;
                    s.Blur = 5;
                    s.Distance = 4;
                    s.ScaleX = 0;
                    s.ScaleY = 0;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.5f;
                    break;
                case BuiltInShadowId.InsideBottomLeft:
                    s.Alignment = null;
                    s.Angle = 135;
                    s.Blur = 5;
                    s.Distance = 4;
                    s.ScaleX = 0;
                    s.ScaleY = 0;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.5f;
                    break;
                case BuiltInShadowId.InsideBottom:
                    s.Alignment = null;
                    s.Angle = 90;
                    s.Blur = 5;
                    s.Distance = 4;
                    s.ScaleX = 0;
                    s.ScaleY = 0;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.5f;
                    break;
                case BuiltInShadowId.InsideBottomRight:
                    s.Alignment = null;
                    s.Angle = 45;
                    s.Blur = 5;
                    s.Distance = 4;
                    s.ScaleX = 0;
                    s.ScaleY = 0;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.5f;
                    break;
                // The five perspective presets keep ScaleX at 100 but set ScaleY to 30, -20 or
                // -30, and use higher transparency, from 0.68 to 0.8. Four of them add a
                // horizontal skew; ProspectiveBelow has none.
                case BuiltInShadowId.ProspectiveUpperLeft:
                    s.Alignment = RectangleAlignment.Center;
                    s.Angle = 128;
                    s.Blur = 4.724961f;
                    s.Distance = 24.41f;
                    s.ScaleX = 100;
                    s.ScaleY = 30f;
                    s.SkewX = 21.67f;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.68f;
                    break;
                case BuiltInShadowId.ProspectiveUpperRight:
                    s.Alignment = RectangleAlignment.BottomLeft;
                    s.Angle = 250;
                    s.Blur = 4.724961f;
                    s.Distance = 15.75f;
                    s.ScaleX = 100;
                    s.ScaleY = 30f;
                    s.SkewX = -30f;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.68f;
                    break;
                // The negative ScaleY values belong to ProspectiveBelow, ProspectiveLowerLeft and
                // ProspectiveLowerRight; the two upper presets use positive 30.
                case BuiltInShadowId.ProspectiveBelow:
                    s.Alignment = RectangleAlignment.Bottom;
                    s.Angle = 90;
                    s.Blur = 5.91f;
                    s.Distance = 3f;
                    s.ScaleX = 100;
                    s.ScaleY = -20;
                    s.SkewX = 0;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.75f;
                    break;
                case BuiltInShadowId.ProspectiveLowerLeft:
                    s.Alignment = RectangleAlignment.BottomLeft;
                    s.Angle = 25f;
                    s.Blur = 4.724961f;
                    s.Distance = 0;
                    s.ScaleX = 100;
                    s.ScaleY = -30f;
                    s.SkewX = 13.34f;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.8f;
                    break;
                // LowerRight mirrors LowerLeft's SkewX (-13.34 against 13.34) and keeps the same
                // BottomLeft alignment and 0.8 transparency, but uses Angle 33.34 instead of 25.
                case BuiltInShadowId.ProspectiveLowerRight:
                    s.Alignment = RectangleAlignment.BottomLeft;
                    s.Angle = 33.34f;
                    s.Blur = 4.724961f;
                    s.Distance = 0;
                    s.ScaleX = 100;
                    s.ScaleY = -30;
                    s.SkewX = -13.34f;
                    s.SkewY = 0;
                    s.Color.RGB = Color.Black;
                    s.Color.Transparency = 0.8f;
                    break;
            }
        }
        /// <summary>
        /// Same reset-then-write shape as the shadow presets. Every case writes all thirteen
        /// reflection values, and an id with no matching case leaves the reflection as Reset left
        /// it.
        /// </summary>
        protected internal virtual void ApplyBuiltInReflectionInt(BuiltInReflectionId reflectionId)
        {
            var r = this.Reflection;
            r.Reset();
            switch (reflectionId)
            {
                // None zeroes every value and clears the alignment to null.
                case BuiltInReflectionId.None:
                    r.Distance = 0;
                    r.Angle = 0;
                    r.Blur = 0;
                    r.Alignment = null;
                    r.ScaleX = 0;
                    r.ScaleY = 0;
                    r.SkewX = 0;
                    r.SkewY = 0;
                    r.StartOpacity = 0;
                    r.EndOpacity = 0;
                    r.StartOpacityPosition = 0;
                    r.EndOpacityPosition = 0;
                    r.OpacityAngle = 0;
                    break;
                // All nine non-None presets share Angle 90, Blur 0.5, BottomLeft alignment, ScaleX
                // 100, ScaleY -100, no skew, StartOpacityPosition 0 and OpacityAngle 90. Distance
                // picks the group: 0 for the Touching presets, 2.361969 for the 4Offset ones and
                // 4.724961 for the 8Offset ones.
                case BuiltInReflectionId.TightTouching:
                    r.Distance = 0;
                    r.Angle = 90;
                    r.Blur = 0.5f;
                    r.Alignment = RectangleAlignment.BottomLeft;
                    r.ScaleX = 100;
                    r.ScaleY = -100;
                    r.SkewX = 0;
                    r.SkewY = 0;
                    r.StartOpacity = 55f;
                    r.EndOpacity = 0.3f;
                    r.StartOpacityPosition = 0;
                    r.EndOpacityPosition = 45.5f;
                    r.OpacityAngle = 90;
                    break;
                // The Half presets use StartOpacity 60 and EndOpacity 0.9. HalfTouching ends its
                // opacity ramp at position 58; both offset variants end it at 60.
                case BuiltInReflectionId.HalfTouching:
                    r.Distance = 0;
                    r.Angle = 90;
                    r.Blur = 0.5f;
                    r.Alignment = RectangleAlignment.BottomLeft;
                    r.ScaleX = 100;
                    r.ScaleY = -100;
                    r.SkewX = 0;
                    r.SkewY = 0;
                    r.StartOpacity = 60;
                    r.EndOpacity = 0.9f;
                    r.StartOpacityPosition = 0;
                    r.EndOpacityPosition = 58;
                    r.OpacityAngle = 90;
                    break;
                // The Full presets use StartOpacity 55 and EndOpacity 0.05 and end the ramp at
                // position 85 at all three distances.
                case BuiltInReflectionId.FullTouching:
                    r.Distance = 0;
                    r.Angle = 90;
                    r.Blur = 0.5f;
                    r.Alignment = RectangleAlignment.BottomLeft;
                    r.ScaleX = 100;
                    r.ScaleY = -100;
                    r.SkewX = 0;
                    r.SkewY = 0;
                    r.StartOpacity = 55;
                    r.EndOpacity = 0.05f;
                    r.StartOpacityPosition = 0;
                    r.EndOpacityPosition = 85;
                    r.OpacityAngle = 90;
                    break;
                // Tight presets with an offset use StartOpacity 50 and end position 50, where
                // TightTouching uses 55 and 45.5; EndOpacity is 0.3 in all three.
                case BuiltInReflectionId.Tight4Offset:
                    r.Distance = 2.361969f;
                    r.Angle = 90;
                    r.Blur = 0.5f;
                    r.Alignment = RectangleAlignment.BottomLeft;
                    r.ScaleX = 100;
                    r.ScaleY = -100;
                    r.SkewX = 0;
                    r.SkewY = 0;
                    r.StartOpacity = 50f;
                    r.EndOpacity = 0.3f;
                    r.StartOpacityPosition = 0;
                    r.EndOpacityPosition = 50f;
                    r.OpacityAngle = 90;
                    break;
                case BuiltInReflectionId.HalfT4Offset:
                    r.Distance = 2.361969f;
                    r.Angle = 90;
                    r.Blur = 0.5f;
                    r.Alignment = RectangleAlignment.BottomLeft;
                    r.ScaleX = 100;
                    r.ScaleY = -100;
                    r.SkewX = 0;
                    r.SkewY = 0;
                    r.StartOpacity = 60;
                    r.EndOpacity = 0.9f;
                    r.StartOpacityPosition = 0;
                    r.EndOpacityPosition = 60f;
                    r.OpacityAngle = 90;
                    break;
                case BuiltInReflectionId.Full4Offset:
                    r.Distance = 2.361969f;
                    r.Angle = 90;
                    r.Blur = 0.5f;
                    r.Alignment = RectangleAlignment.BottomLeft;
                    r.ScaleX = 100;
                    r.ScaleY = -100;
                    r.SkewX = 0;
                    r.SkewY = 0;
                    r.StartOpacity = 55;
                    r.EndOpacity = 0.05f;
                    r.StartOpacityPosition = 0;
                    r.EndOpacityPosition = 85f;
                    r.OpacityAngle = 90;
                    break;
                // The three 8Offset presets repeat the 4Offset opacity values exactly and differ
                // only in Distance.
                case BuiltInReflectionId.Tight8Offset:
                    r.Distance = 4.724961f;
                    r.Angle = 90;
                    r.Blur = 0.5f;
                    r.Alignment = RectangleAlignment.BottomLeft;
                    r.ScaleX = 100;
                    r.ScaleY = -100;
                    r.SkewX = 0;
                    r.SkewY = 0;
                    r.StartOpacity = 50f;
                    r.EndOpacity = 0.3f;
                    r.StartOpacityPosition = 0;
                    r.EndOpacityPosition = 50f;
                    r.OpacityAngle = 90;
                    break;
                case BuiltInReflectionId.HalfT8Offset:
                    r.Distance = 4.724961f;
                    r.Angle = 90;
                    r.Blur = 0.5f;
                    r.Alignment = RectangleAlignment.BottomLeft;
                    r.ScaleX = 100;
                    r.ScaleY = -100;
                    r.SkewX = 0;
                    r.SkewY = 0;
                    r.StartOpacity = 60;
                    r.EndOpacity = 0.9f;
                    r.StartOpacityPosition = 0;
                    r.EndOpacityPosition = 60f;
                    r.OpacityAngle = 90;
                    break;
                case BuiltInReflectionId.Full8Offset:
                    r.Distance = 4.724961f;
                    r.Angle = 90;
                    r.Blur = 0.5f;
                    r.Alignment = RectangleAlignment.BottomLeft;
                    r.ScaleX = 100;
                    r.ScaleY = -100;
                    r.SkewX = 0;
                    r.SkewY = 0;
                    r.StartOpacity = 55;
                    r.EndOpacity = 0.05f;
                    r.StartOpacityPosition = 0;
                    r.EndOpacityPosition = 85f;
                    r.OpacityAngle = 90;
                    break;
            }
        }
        /// <summary>
        /// Fetches and resets the cached glow, then writes the radius and colour for the preset; an
        /// id with no matching case leaves the glow as Reset left it. The 24 accent presets form a
        /// grid of four radii (5, 8, 11, 18) by six theme accents. All of them use transparency 0.6
        /// and one HSL saturation adjustment of 175.
        /// </summary>
        protected internal virtual void ApplyBuiltInGlowInt(BuiltInGlowId glowId)
        {
            var g = this.Glow;
            g.Reset();
            switch (glowId)
            {
                case BuiltInGlowId.None:
                    // None writes radius 0 with black at zero transparency, and empties the
                    // adjustment list without adding one.
                    g.Radius = 0;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.RGB = Color.Black;
                    g.Color.Transparency = 0;
                    break;
                case BuiltInGlowId.Radius5Accent1:
                    g.Radius = 5;
                    // In every case the Clear call comes before the theme colour is set and
                    // AddAdjustment runs, so the saturation entry goes onto a list emptied first
                    // rather than beside entries from an earlier preset.
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent1;
                    g.Color.Transparency = 0.6f;
                    // Radius5Accent1 ends with Radius 5, theme colour Accent1, transparency 0.6
                    // and a saturation adjustment of 175; Radius18Accent6 differs only in using 18
                    // and Accent6.
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius5Accent2:
                    g.Radius = 5;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent2;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius5Accent3:
                    g.Radius = 5;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent3;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius5Accent4:
                    g.Radius = 5;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent4;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius5Accent5:
                    g.Radius = 5;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent5;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius5Accent6:
                    g.Radius = 5;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent6;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                // Radius 8 row: the same colour settings as the radius 5 row, for Accent1 through
                // Accent6.
                case BuiltInGlowId.Radius8Accent1:
                    g.Radius = 8;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent1;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius8Accent2:
                    g.Radius = 8;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent2;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius8Accent3:
                    g.Radius = 8;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent3;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius8Accent4:
                    g.Radius = 8;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent4;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius8Accent5:
                    g.Radius = 8;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent5;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius8Accent6:
                    g.Radius = 8;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent6;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                // Radius 11 row, with the same colour settings again.
                case BuiltInGlowId.Radius11Accent1:
                    g.Radius = 11;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent1;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius11Accent2:
                    g.Radius = 11;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent2;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius11Accent3:
                    g.Radius = 11;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent3;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius11Accent4:
                    g.Radius = 11;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent4;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius11Accent5:
                    g.Radius = 11;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent5;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius11Accent6:
                    g.Radius = 11;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent6;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                // Radius 18 row, the largest radius among the presets.
                case BuiltInGlowId.Radius18Accent1:
                    g.Radius = 18;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent1;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius18Accent2:
                    g.Radius = 18;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent2;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius18Accent3:
                    g.Radius = 18;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent3;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius18Accent4:
                    g.Radius = 18;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent4;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius18Accent5:
                    g.Radius = 18;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent5;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius18Accent6:
                    g.Radius = 18;
                    g.Color.ColorAdjustments.Clear();
                    g.Color.ThemeColor = ThemeColorId.Accent6;
                    g.Color.Transparency = 0.6f;
                    g.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
            }
        }

        /// <summary>
        /// Two bags are equal when they agree on which of shadow, reflection and glow are directly
        /// set, and each set one compares equal; the 3-D format and 3-D scene are ignored. A null
        /// or non-TextEffects argument gives false, and two bags with none of the three set are
        /// equal whatever else they hold.
        /// </summary>
        public override bool Equals(object fmt)
        {
            var effect = fmt as TextEffects;
            if (effect == null)
                return false;
            // Presence flags are compared before any child, so a bag with a direct shadow never
            // equals one without it, whatever the children's values. Reading these flags can
            // create child objects on both bags.
            if (HasOuterShadow != effect.HasOuterShadow)
                return false;
            if (HasReflection != effect.HasReflection)
                return false;
            if (HasGlow != effect.HasGlow)
                return false;
            // Child comparison runs only for effects present on both sides, since the flags have
            // already been found to match.
            if (HasOuterShadow)
            {
                if (!Shadow.Equals(effect.Shadow))
                    return false;
            }
            if (HasReflection)
            {
                if (!Reflection.Equals(effect.Reflection))
                    return false;
            }
            if (HasGlow)
            {
                if (!Glow.Equals(effect.Glow))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Mixes in only the effects that Equals inspects, in the same shadow, reflection, glow
        /// order, starting from 0. A bag with none of the three set hashes to 0, and equal bags
        /// hash alike provided the children's hashes follow their own Equals.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;
            if (HasOuterShadow)
            {
                hash = HashHelper.Combine(hash, Shadow);
            }
            if (HasReflection)
            {
                hash = HashHelper.Combine(hash, Reflection);
            }
            if (HasGlow)
            {
                hash = HashHelper.Combine(hash, Glow);
            }
            return hash;
        }
    }
}
