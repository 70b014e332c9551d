/*
 * Holds shape effect settings on top of the inherited TextEffects, reading and writing them
 * through the base formatting store (Store) under one RootKey. InnerShadow, PresetShadow,
 * SoftEdge, Blur and FillOverlay are wrappers over that same store and key; each is created on
 * first read and then cached. The chart flag given to the first constructor is passed on to the
 * base class and to some of these wrappers. The three ApplyBuiltIn methods reset the effects they
 * touch and then write a fixed set of values for the chosen preset id. Presence flags check the
 * store for direct entries, and Equals and GetHashCode use those flags to decide which sub-effects
 * take part.
 */
using GrapeCity.Documents.Core;
using Newtonsoft.Json;
using System;
namespace GrapeCity.Documents.Word
{
    /// <summary>
    ///  Represents effects associated with the shape.
    /// </summary>
    public class ShapeEffects : TextEffects
    {
        /// <summary>
        /// Cached wrapper objects: each stays null until its property is first read, and the same
        /// instance is returned after that.
        /// </summary>
        private InnerShadow _innerShadow;
        private PresetShadow _presetShadow;
        private SoftEdge _softEdge;
        private Blur _blur;
        private FillOverlay _fillOverlay;
        /// <summary>
        /// Set only by the first constructor. It is passed to InnerShadow, PresetShadow and
        /// FillOverlay when they are created, but not to SoftEdge or Blur.
        /// </summary>
        private bool _isChartEffects;

        /// <summary>
        /// Passes true and the chart flag to the base constructor and keeps the flag so wrappers
        /// created later receive the same value. Lists of chart effects call this with
        /// isChartEffects set to true.
        /// </summary>
        internal ShapeEffects(IFormattingSource2 core, string rootKey, bool isChartEffects=false) : base(core, rootKey,
            true,isChartEffects)
        {
            _isChartEffects = isChartEffects;
        }

        /// <summary>
        /// Passes the other ShapeEffects to the base constructor. _isChartEffects is not assigned
        /// here, so it keeps its default false, and wrappers later created from this instance get
        /// false for their chart flag.
        /// </summary>
        internal ShapeEffects(IFormattingSource2 core, string rootKey, ShapeEffects ph) : base(core, rootKey, ph)
        {
        }

        /// <summary>
        /// Gets <see cref="InnerShadow" />. 
        /// </summary>
        public InnerShadow InnerShadow
        {
            get
            {
                // Created on first access only, so every later read returns the same object. Code
                // that holds a reference from an earlier read sees the same wrapper as code that
                // reads the property again.
                if (_innerShadow == null)
                {
                    // Built over the shared Store and RootKey, with a true argument and the chart
                    // flag. A value set through this wrapper therefore lands in the same store
                    // that the presence flags and Equals read.
                    _innerShadow = new InnerShadow(Store, RootKey, true, _isChartEffects);
                }

                return _innerShadow;
            }
        }

        /// <summary>
        /// Gets <see cref="PresetShadow" />. 
        /// </summary>
        public PresetShadow PresetShadow
        {
            get
            {
                if (_presetShadow == null)
                {
                    // PresetShadow receives the chart flag but not the extra true argument that
                    // InnerShadow gets.
                    _presetShadow = new PresetShadow(Store, RootKey,_isChartEffects);
                }

                return _presetShadow;
            }
        }

        /// <summary>
        /// Gets <see cref="SoftEdge" />.
        /// </summary>
        public SoftEdge SoftEdge
        {
            get
            {
                if (_softEdge == null)
                {
                    // SoftEdge is built from only the store and root key. No chart flag is passed,
                    // whatever this instance was constructed with.
                    _softEdge = new SoftEdge(Store, RootKey);
                }

                return _softEdge;
            }
        }

        /// <summary>
        /// Gets <see cref="Blur" />.
        /// </summary>
        public Blur Blur
        {
            get
            {
                if (_blur == null)
                {
                    // Blur is built, like SoftEdge, from only the store and root key.
                    _blur = new Blur(Store, RootKey);
                }

                return _blur;
            }
        }

        /// <summary>
        /// Gets <see cref="FillOverlay" />.
        /// </summary>
        public FillOverlay FillOverlay
        {
            get
            {
                if (_fillOverlay == null)
                {
                    // FillOverlay receives the chart flag, like InnerShadow and PresetShadow.
                    _fillOverlay = new FillOverlay(Store, RootKey,_isChartEffects);
                }

                return _fillOverlay;
            }
        }

        
        /// <summary>
        /// Clears the formatting through ClearFormatting instead of resetting each wrapper in turn.
        /// The cached wrapper objects stay in their fields and keep pointing at the same store and
        /// key.
        /// </summary>
        public override void Clean()
        {
            ClearFormatting();
        }

        /// <summary>
        /// True when HasDirectFormatting reports an "InnerShadow" entry under RootKey. Equals and
        /// GetHashCode use this to decide whether InnerShadow is compared and hashed.
        /// </summary>
        internal bool HasInnerShadow
        {
            get { return HasDirectFormatting(RootKey, "InnerShadow"); }
        }

        /// <summary>
        /// Needs both conditions. If the "PresetShadow" entry exists but its Type is
        /// PresetShadowType.NoShadow, the result is false. Because &amp;&amp; short-circuits,
        /// PresetShadow is read (and created if still null) only when the entry exists.
        /// </summary>
        internal bool HasReflection
        {
            get
            {
                return HasDirectFormatting(RootKey, "PresetShadow") &&
                       PresetShadow.Type != PresetShadowType.NoShadow;
            }
        }

        /// <summary>
        /// True when a "SoftEdge" entry exists under RootKey. This flag governs whether SoftEdge
        /// takes part in Equals and GetHashCode.
        /// </summary>
        internal bool HasGlow
        {
            get { return HasDirectFormatting(RootKey, "SoftEdge"); }
        }

        /// <summary>
        /// True when a "Blur" entry exists under RootKey. This flag governs whether Blur takes part
        /// in Equals and GetHashCode.
        /// </summary>
        internal bool HasThreeDFormat
        {
            get { return HasDirectFormatting(RootKey, "Blur"); }
        }

        /// <summary>
        /// True when a "FillOverlay" entry exists under RootKey. This flag governs whether
        /// FillOverlay takes part in Equals and GetHashCode.
        /// </summary>
        internal bool HasDirectFillOverlay
        {
            get { return HasDirectFormatting(RootKey, "FillOverlay"); }
        }
        
        /// <summary>
        /// Reads and writes the "EffectDag" entry as an AdjustValueCollection. The getter passes
        /// null as the first argument to GetPropertyFormatting.
        /// </summary>
        internal AdjustValueCollection NeedsKeySuffix
        {
            get { return GetPropertyFormatting<AdjustValueCollection>(null, "EffectDag"); }
            set { SetPropertyFormatting(value, "EffectDag"); }
        }

        /// <summary>
        /// Removes the "EffectDag" entry that the NeedsKeySuffix setter writes, so a later read of
        /// NeedsKeySuffix no longer finds a stored value for it.
        /// </summary>
        internal void ClearEffectDag()
        {
            RemoveDirectFormatting("EffectDag");
        }
        
        /// <summary>
        /// Resets the preset, inner and outer shadows before the switch, so a shape ends up with at
        /// most the one kind of shadow that the chosen case writes. For example, applying InsideTop
        /// after OffsetBottom leaves no trace of the earlier outer shadow values. No case writes to
        /// PresetShadow, so it is always left reset.
        /// </summary>
        protected internal override void ApplyBuiltInShadowInt(
            BuiltInShadowId shadowId)
        {
            // Every case that sets a color uses this same black with ColorType set to Custom.
            System.Drawing.Color black = System.Drawing.Color.Black;

            // preset shadow
            this.PresetShadow.Reset();

            // inner shadow
            InnerShadow inner= this.InnerShadow;
            // The inner shadow is reset before the switch, so outer and perspective presets also
            // clear any inner shadow set earlier.
            inner.Reset();

            // outer Shadow
            OuterShadow outer = this.Shadow;
            // Shadow is the outer shadow from the base class. Resetting it here means inner
            // presets also clear an earlier outer shadow.
            outer.Reset();

            // The cases fall into three groups. The outer offset cases use Blur 4, Distance 3 and
            // transparency 0.6, except OffsetCenter. The inner cases use Blur 5, Distance 4 and
            // transparency 0.5, except InsideCenter. The perspective cases use transparency 0.8 or
            // 0.85 with ScaleY, SkewX or both.
            switch (shadowId)
            {
                // An id with no case of its own leaves all three shadows in their reset state.
                default: 
                    break;
                // outer
                case BuiltInShadowId.OffsetBottomRight:
                    // Each offset case pairs an Angle with an Alignment: 45 with TopLeft, 90 with
                    // Top, 135 with TopRight, 180 with Right, 225 with BottomRight and 315 with
                    // BottomLeft.
                    outer.Alignment= RectangleAlignment.TopLeft;
                    outer.Angle = 45;
                    outer.Blur = 4;
                    outer.Distance = 3;
                    outer.RotateWithObject = false;
                    outer.Color.ColorType = ColorSource.Custom;
                    outer.Color.RGB = black;
                    // The transparency values set in this method all lie between 0 and 1 (from 0.5
                    // to 0.85), while the scale values are whole numbers such as 102, 90 or -23.
                    outer.Color.Transparency = 0.6f;
                    break;
                case BuiltInShadowId.OffsetBottom:
                    outer.Alignment= RectangleAlignment.Top;
                    outer.Angle = 90;
                    outer.Blur = 4;
                    outer.Distance = 3;
                    outer.RotateWithObject = false;
                    outer.Color.ColorType = ColorSource.Custom;
                    outer.Color.RGB = black;
                    outer.Color.Transparency = 0.6f;
                    break;
                case BuiltInShadowId.OffsetBottomLeft:
                    outer.Alignment= RectangleAlignment.TopRight;
                    outer.Angle = 135;
                    outer.Blur = 4;
                    outer.Distance = 3;
                    outer.RotateWithObject = false;
                    outer.Color.ColorType = ColorSource.Custom;
                    outer.Color.RGB = black;
                    outer.Color.Transparency = 0.6f;
                    break;
                // This case sets no Angle, so the value left by Reset stands.
                case BuiltInShadowId.OffsetRight:
                    outer.Alignment= RectangleAlignment.Left;
                    outer.Blur = 4;
                    outer.Distance = 3;
                    outer.RotateWithObject = false;
                    outer.Color.ColorType = ColorSource.Custom;
                    outer.Color.RGB = black;
                    outer.Color.Transparency = 0.6f;
                    break;
                // This case sets no Angle or Distance. It scales the shadow to 102 on both axes
                // with Blur 5 and Center alignment.
                case BuiltInShadowId.OffsetCenter:
                    outer.Alignment= RectangleAlignment.Center;
                    outer.Blur = 5;
                    outer.ScaleX = 102;
                    outer.ScaleY = 102;
                    outer.RotateWithObject = false;
                    outer.Color.ColorType = ColorSource.Custom;
                    outer.Color.RGB = black;
                    outer.Color.Transparency = 0.6f;
                    break;
                case BuiltInShadowId.OffsetLeft:
                    outer.Alignment= RectangleAlignment.Right;
                    outer.Angle = 180;
                    outer.Blur = 4;
                    outer.Distance = 3;
                    outer.RotateWithObject = false;
                    outer.Color.ColorType = ColorSource.Custom;
                    outer.Color.RGB = black;
                    outer.Color.Transparency = 0.6f;
                    break;
                case BuiltInShadowId.OffsetTopRight:
                    outer.Alignment= RectangleAlignment.BottomLeft;
                    outer.Angle = 315;
                    outer.Blur = 4;
                    outer.Distance = 3;
                    outer.RotateWithObject = false;
                    outer.Color.ColorType = ColorSource.Custom;
                    outer.Color.RGB = black;
                    outer.Color.Transparency = 0.6f;
                    break;
                // This case sets no Alignment, so the value left by Reset stands, while Angle 270
                // and the other settings match the other offset cases.
                case BuiltInShadowId.OffsetTop:
                    outer.Angle = 270;
                    outer.Blur = 4;
                    outer.Distance = 3;
                    outer.RotateWithObject = false;
                    outer.Color.ColorType = ColorSource.Custom;
                    outer.Color.RGB = black;
                    outer.Color.Transparency = 0.6f;
                    break;
                case BuiltInShadowId.OffsetTopLeft:
                    outer.Alignment= RectangleAlignment.BottomRight;
                    outer.Angle = 225;
                    outer.Blur = 4;
                    outer.Distance = 3;
                    outer.RotateWithObject = false;
                    outer.Color.ColorType = ColorSource.Custom;
                    outer.Color.RGB = black;
                    outer.Color.Transparency = 0.6f;
                    break;
                
                // inner
                case BuiltInShadowId.InsideTopLeft:
                    // The inner cases set no Alignment, scale or RotateWithObject. Only Angle,
                    // Blur, Distance and color are written, and Angle runs through 225, 270, 315,
                    // 180, 135, 90 and 45 for the named directions.
                    inner.Angle = 225;
                    inner.Blur = 5;
                    inner.Distance = 4;
                    inner.Color.ColorType = ColorSource.Custom;
                    inner.Color.RGB = black;
                    inner.Color.Transparency = 0.5f;
                    break;
                case BuiltInShadowId.InsideTop:
                    inner.Angle = 270;
                    inner.Blur = 5;
                    inner.Distance = 4;
                    inner.Color.ColorType = ColorSource.Custom;
                    inner.Color.RGB = black;
                    inner.Color.Transparency = 0.5f;
                    break;
                case BuiltInShadowId.InsideTopRight:
                    inner.Angle = 315;
                    inner.Blur = 5;
                    inner.Distance = 4;
                    inner.Color.ColorType = ColorSource.Custom;
                    inner.Color.RGB = black;
                    inner.Color.Transparency = 0.5f;
                    break;
                case BuiltInShadowId.InsideLeft:
                    inner.Angle = 180;
                    inner.Blur = 5;
                    inner.Distance = 4;
                    inner.Color.ColorType = ColorSource.Custom;
                    inner.Color.RGB = black;
                    inner.Color.Transparency = 0.5f;
                    break;
                // The centered inner shadow sets only Blur 9 and the black custom color. Angle,
                // Distance and Transparency keep their reset values.
                case BuiltInShadowId.InsideCenter:
                    inner.Blur = 9;
                    inner.Color.ColorType = ColorSource.Custom;
                    inner.Color.RGB = black;
                    break;
                // This case sets no Angle, so the reset value stands, while Blur, Distance and
                // transparency match the other directional inner cases.
                case BuiltInShadowId.InsideRight:
                    inner.Blur = 5;
                    inner.Distance = 4;
                    inner.Color.ColorType = ColorSource.Custom;
                    inner.Color.RGB = black;
                    inner.Color.Transparency = 0.5f;
                    break;
                case BuiltInShadowId.InsideBottomLeft:
                    inner.Angle = 135;
                    inner.Blur = 5;
                    inner.Distance = 4;
                    inner.Color.ColorType = ColorSource.Custom;
                    inner.Color.RGB = black;
                    inner.Color.Transparency = 0.5f;
                    break;
                case BuiltInShadowId.InsideBottom:
                    inner.Angle = 90;
                    inner.Blur = 5;
                    inner.Distance = 4;
                    inner.Color.ColorType = ColorSource.Custom;
                    inner.Color.RGB = black;
                    inner.Color.Transparency = 0.5f;
                    break;
                case BuiltInShadowId.InsideBottomRight:
                    inner.Angle = 45;
                    inner.Blur = 5;
                    inner.Distance = 4;
                    inner.Color.ColorType = ColorSource.Custom;
                    inner.Color.RGB = black;
                    inner.Color.Transparency = 0.5f;
                    break;
                
                // perspective
                case BuiltInShadowId.ProspectiveUpperLeft:
                    // The two upper cases use ScaleY 23 with no Distance. The sign of SkewX
                    // separates them: 20 for left and -20 for right.
                    outer.Alignment = RectangleAlignment.BottomRight;
                    outer.Angle = 225;
                    outer.Blur = 6;
                    outer.ScaleY = 23;
                    outer.SkewX = 20;
                    outer.RotateWithObject = false;
                    outer.Color.ColorType = ColorSource.Custom;
                    outer.Color.RGB = black;
                    outer.Color.Transparency = 0.8f;
                    break;
                case BuiltInShadowId.ProspectiveUpperRight:
                    outer.Alignment = RectangleAlignment.BottomLeft;
                    outer.Angle = 315;
                    outer.Blur = 6;
                    outer.ScaleY = 23;
                    outer.SkewX = -20;
                    outer.RotateWithObject = false;
                    outer.Color.ColorType = ColorSource.Custom;
                    outer.Color.RGB = black;
                    outer.Color.Transparency = 0.8f;
                    break;
                // This case sets no Alignment. It combines Distance 25 with ScaleX 90, a negative
                // ScaleY of -19, Blur 12 and the highest transparency in the method, 0.85.
                case BuiltInShadowId.ProspectiveBelow:
                    outer.Angle = 90;
                    outer.Blur = 12;
                    outer.Distance = 25;
                    outer.ScaleX = 90;
                    outer.ScaleY = -19;
                    outer.RotateWithObject = false;
                    outer.Color.ColorType = ColorSource.Custom;
                    outer.Color.RGB = black;
                    outer.Color.Transparency = 0.85f;
                    break;
                // The lower cases mirror the upper ones. ScaleY is -23 instead of 23, Distance is
                // 1, and SkewX is 13.34 for left and -13.34 for right.
                case BuiltInShadowId.ProspectiveLowerLeft:
                    outer.Alignment = RectangleAlignment.BottomRight;
                    outer.Angle = 135;
                    outer.Blur = 6;
                    outer.Distance = 1;
                    outer.ScaleY = -23;
                    outer.SkewX = 13.34f;
                    outer.RotateWithObject = false;
                    outer.Color.ColorType = ColorSource.Custom;
                    outer.Color.RGB = black;
                    outer.Color.Transparency = 0.8f;
                    break;
                case BuiltInShadowId.ProspectiveLowerRight:
                    outer.Alignment = RectangleAlignment.BottomLeft;
                    outer.Angle = 45;
                    outer.Blur = 6;
                    outer.Distance = 1;
                    outer.ScaleY = -23;
                    outer.SkewX = -13.34f;
                    outer.RotateWithObject = false;
                    outer.Color.ColorType = ColorSource.Custom;
                    outer.Color.RGB = black;
                    outer.Color.Transparency = 0.8f;
                    break;
            }
        }

        /// <summary>
        /// Resets the base Reflection and then writes one preset. Every case sets Angle 90, Blur
        /// 0.5, BottomLeft alignment, ScaleY -100 and RotateWithObject false. The cases differ only
        /// in Distance, StartOpacity, EndOpacity and EndOpacityPosition. An unlisted id leaves the
        /// reflection reset.
        /// </summary>
        protected internal override void ApplyBuiltInReflectionInt(
            BuiltInReflectionId reflectionId)
        {
            Reflection reflection= this.Reflection;
            reflection.Reset();
            switch (reflectionId)
            {
                // An id with no case of its own leaves the reflection as Reset left it.
                default: 
                    break;
                // The three Touching cases set no Distance, so the reset value stands.
                // TightTouching uses StartOpacity 52, while every other case uses 50.
                // EndOpacityPosition grows with size: 35 for Tight, 55 for Half and 90 for Full.
                case BuiltInReflectionId.TightTouching:
                    reflection.Angle = 90;
                    reflection.Blur = 0.5f;
                    reflection.Alignment = RectangleAlignment.BottomLeft;
                    reflection.ScaleY = -100;
                    reflection.RotateWithObject = false;
                    reflection.StartOpacity = 52;
                    reflection.EndOpacity = 0.3f;
                    reflection.EndOpacityPosition = 35;
                    break;
                case BuiltInReflectionId.HalfTouching:
                    reflection.Angle = 90;
                    reflection.Blur = 0.5f;
                    reflection.Alignment = RectangleAlignment.BottomLeft;
                    reflection.ScaleY = -100;
                    reflection.RotateWithObject = false;
                    reflection.StartOpacity = 50;
                    reflection.EndOpacity = 0.3f;
                    reflection.EndOpacityPosition = 55;
                    break;
                case BuiltInReflectionId.FullTouching:
                    reflection.Angle = 90;
                    reflection.Blur = 0.5f;
                    reflection.Alignment = RectangleAlignment.BottomLeft;
                    reflection.ScaleY = -100;
                    reflection.RotateWithObject = false;
                    reflection.StartOpacity = 50;
                    reflection.EndOpacity = 0.3f;
                    reflection.EndOpacityPosition = 90;
                    break;
                // The 4 offset cases add Distance 4. EndOpacityPosition is 38.5, 55.5 and 90 for
                // Tight, Half and Full, with EndOpacity 0.3 in each.
                case BuiltInReflectionId.Tight4Offset:              
                    reflection.Distance = 4;
                    reflection.Angle = 90;
                    reflection.Blur = 0.5f;
                    reflection.Alignment = RectangleAlignment.BottomLeft;
                    reflection.ScaleY = -100;
                    reflection.RotateWithObject = false;
                    reflection.StartOpacity = 50;
                    reflection.EndOpacity = 0.3f;
                    reflection.EndOpacityPosition = 38.5f;
                    break;
                case BuiltInReflectionId.HalfT4Offset:
                    reflection.Distance = 4;
                    reflection.Angle = 90;
                    reflection.Blur = 0.5f;
                    reflection.Alignment = RectangleAlignment.BottomLeft;
                    reflection.ScaleY = -100;
                    reflection.RotateWithObject = false;
                    reflection.StartOpacity = 50;
                    reflection.EndOpacity = 0.3f;
                    reflection.EndOpacityPosition = 55.5f;
                    break;
                case BuiltInReflectionId.Full4Offset:
                    reflection.Distance = 4;
                    reflection.Angle = 90;
                    reflection.Blur = 0.5f;
                    reflection.Alignment = RectangleAlignment.BottomLeft;
                    reflection.ScaleY = -100;
                    reflection.RotateWithObject = false;
                    reflection.StartOpacity = 50;
                    reflection.EndOpacity = 0.3f;
                    reflection.EndOpacityPosition = 90;
                    break;
                // The 8 offset cases use Distance 8. Here EndOpacity varies: 0.275 for Tight, 0.3
                // for Half and 0.295 for Full, with EndOpacityPosition 40, 55.5 and 92.
                case BuiltInReflectionId.Tight8Offset:
                    reflection.Distance = 8;
                    reflection.Angle = 90;
                    reflection.Blur = 0.5f;
                    reflection.Alignment = RectangleAlignment.BottomLeft;
                    reflection.ScaleY = -100;
                    reflection.RotateWithObject = false;
                    reflection.StartOpacity = 50;
                    reflection.EndOpacity = 0.275f;
                    reflection.EndOpacityPosition = 40;
                    break;
                case BuiltInReflectionId.HalfT8Offset:
                    reflection.Distance = 8;
                    reflection.Angle = 90;
                    reflection.Blur = 0.5f;
                    reflection.Alignment = RectangleAlignment.BottomLeft;
                    reflection.ScaleY = -100;
                    reflection.RotateWithObject = false;
                    reflection.StartOpacity = 50;
                    reflection.EndOpacity = 0.3f;
                    reflection.EndOpacityPosition = 55.5f;
                    break;
                case BuiltInReflectionId.Full8Offset:
                    reflection.Distance = 8;
                    reflection.Angle = 90;
                    reflection.Blur = 0.5f;
                    reflection.Alignment = RectangleAlignment.BottomLeft;
                    reflection.ScaleY = -100;
                    reflection.RotateWithObject = false;
                    reflection.StartOpacity = 50;
                    reflection.EndOpacity = 0.295f;
                    reflection.EndOpacityPosition = 92;
                    break;
            }
        }

        /// <summary>
        /// Resets the base Glow and then writes one of 24 presets. These form a grid of radius 5,
        /// 8, 11 or 18 against theme colors Accent1 to Accent6, all with transparency 0.6 and an
        /// HSL saturation adjustment of 175. For example, Radius11Accent3 gives Radius 11 with
        /// ThemeColor Accent3. An unlisted id leaves the glow reset.
        /// </summary>
        protected internal override void ApplyBuiltInGlowInt(
            BuiltInGlowId glowId)
        {
            Glow glow = this.Glow;
            glow.Reset();
            switch (glowId)
            {
                // An id with no case of its own leaves the glow as Reset left it.
                default: 
                    break;
                // radius 5
                case BuiltInGlowId.Radius5Accent1:
                    glow.Radius = 5;

                    // Clearing the adjustments first drops any entries left from before, so that
                    // the saturation entry added below is not stacked on top of them.
                    glow.Color.ColorAdjustments.Clear();
                    // The glow color comes from the theme accent and not from a fixed RGB value,
                    // unlike the shadow presets, which use black.
                    glow.Color.ThemeColor = ThemeColorId.Accent1;
                    glow.Color.Transparency = 0.6f;
                    // A single saturation adjustment of 175 in the HSL space, the same in every
                    // glow case.
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius5Accent2:
                    glow.Radius = 5;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent2;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius5Accent3:
                    glow.Radius = 5;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent3;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius5Accent4:
                    glow.Radius = 5;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent4;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius5Accent5:
                    glow.Radius = 5;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent5;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius5Accent6:
                    glow.Radius = 5;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent6;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                
                // Radius 8
                case BuiltInGlowId.Radius8Accent1:
                    // The radius 8 cases repeat the radius 5 pattern with only the radius changed.
                    glow.Radius = 8;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent1;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius8Accent2:
                    glow.Radius = 8;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent2;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius8Accent3:
                    glow.Radius = 8;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent3;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius8Accent4:
                    glow.Radius = 8;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent4;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius8Accent5:
                    glow.Radius = 8;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent5;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius8Accent6:
                    glow.Radius = 8;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent6;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                
                // Radius 11
                case BuiltInGlowId.Radius11Accent1:
                    // The radius 11 cases repeat the same pattern with Radius 11.
                    glow.Radius = 11;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent1;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius11Accent2:
                    glow.Radius = 11;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent2;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius11Accent3:
                    glow.Radius = 11;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent3;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius11Accent4:
                    glow.Radius = 11;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent4;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius11Accent5:
                    glow.Radius = 11;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent5;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius11Accent6:
                    glow.Radius = 11;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent6;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                
                // Radius 18
                case BuiltInGlowId.Radius18Accent1:
                    // The radius 18 cases repeat the same pattern with Radius 18, the largest glow
                    // offered here.
                    glow.Radius = 18;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent1;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius18Accent2:
                    glow.Radius = 18;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent2;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius18Accent3:
                    glow.Radius = 18;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent3;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius18Accent4:
                    glow.Radius = 18;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent4;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius18Accent5:
                    glow.Radius = 18;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent5;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
                case BuiltInGlowId.Radius18Accent6:
                    glow.Radius = 18;
                    glow.Color.ColorAdjustments.Clear();
                    glow.Color.ThemeColor = ThemeColorId.Accent6;
                    glow.Color.Transparency = 0.6f;
                    glow.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.Saturation, 175);
                    break;
            }
        }

        /// <summary>
        /// Rejects null and other types, then defers to the base comparison, then requires the five
        /// presence flags to match. Only after that are the sub-effects compared, and only those
        /// that are present. For example, two instances that both lack a "Blur" entry are never
        /// compared on Blur at all.
        /// </summary>
        public override bool Equals(object fmt)
        {
            ShapeEffects sh = fmt as ShapeEffects;
            if (sh == null)
            {
                return false;
            }
            if (!base.Equals(sh))
            {
                return false;
            }
            // The flags are compared before any sub-effect values. A difference in presence alone
            // makes the instances unequal, even if the values read back would match.
            if (HasInnerShadow != sh.HasInnerShadow)
            {
                return false;
            }
            if (HasReflection != sh.HasReflection)
            {
                return false;
            }
            if (HasGlow != sh.HasGlow)
            {
                return false;
            }
            if (HasThreeDFormat != sh.HasThreeDFormat)
            {
                return false;
            }
            if (HasDirectFillOverlay != sh.HasDirectFillOverlay)
            {
                return false;
            }
            // Because the flags already match, checking only this instance's flag is enough to
            // know both sides have the entry.
            if (HasInnerShadow && !InnerShadow.Equals(sh.InnerShadow))
            {
                return false;
            }
            // The HasReflection flag decides whether PresetShadow is compared, so a PresetShadow
            // whose Type is NoShadow never takes part.
            if (HasReflection && !PresetShadow.Equals(sh.PresetShadow))
            {
                return false;
            }
            if (HasGlow && !SoftEdge.Equals(sh.SoftEdge))
            {
                return false;
            }
            if (HasThreeDFormat && !Blur.Equals(sh.Blur))
            {
                return false;
            }
            if (HasDirectFillOverlay && !FillOverlay.Equals(sh.FillOverlay))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the same presence checks as Equals and combines the base hash with only the
        /// sub-effects that are present. Instances that Equals treats as equal therefore fold in
        /// the same sub-effects in the same order.
        /// </summary>
        public override int GetHashCode()
        {
            int code = base.GetHashCode();
            // Skipping absent sub-effects keeps values that Equals ignores out of the hash.
            if (HasInnerShadow)
            {
                code = HashHelper.Combine(code, InnerShadow);
            }
            if (HasReflection)
            {
                code = HashHelper.Combine(code, PresetShadow);
            }
            if (HasGlow)
            {
                code = HashHelper.Combine(code, SoftEdge);
            }
            if (HasThreeDFormat)
            {
                code = HashHelper.Combine(code, Blur);
            }
            if (HasDirectFillOverlay)
            {
                code = HashHelper.Combine(code, FillOverlay);
            }
            return code;
        }
    }
}
