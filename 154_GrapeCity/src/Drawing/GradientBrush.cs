/*
 * Models a DrawingML gradient fill (gradFill) as an array of colour stops plus either linear
 * settings or path settings, with an optional tile rectangle and flip mode. The _flag bits record
 * which parts were set explicitly, and WriteXml, Union, Equals and the recolouring members consult
 * them, so each setter that changes a part also updates its bit. ReadXml fills the fields from a
 * gradFill element and WriteXml writes them back in the same child order. GetGradientColorType
 * classifies the stops, angle and path into a style, variant, colour type and preset.
 * GradientStyle, Variant, GradientColorType, PresetGradientType, GetColor and
 * GetRepresentativeColor each rerun that classification on every call. Most recolouring methods
 * return a new brush, while the transparency members and WithSchemeColor change the stops in
 * place.
 */
using GrapeCity.Spreadsheet.Drawing.Internals;
using System;
using System.Linq;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.CalcEngine;

namespace GrapeCity.Drawing
{
    /// <summary>
    /// Represents a gradient color fill.
    /// </summary>
    /// <remarks>
    /// The class is not available for use.
    /// </remarks>
    public sealed class GradientBrush : Brush
    {
        /// <summary>
        /// Bits of _flag owned by this class, marking which parts of the gradient were given
        /// explicitly. Bit 0x0001 is not declared here, but Union reads it to decide whether to
        /// copy Visible. The property setters treat the angle and path bits as a pair, setting one
        /// and clearing the other.
        /// </summary>
        internal const UInt16 AngleFlag = 0x0002;
        internal const UInt16 PathFlag = 0x0004;
        internal const UInt16 StopsFlag = 0x0008;
        internal const UInt16 TileRectFlag = 0x0010;
        /// <summary>
        /// Written in decimal but is bit 0x0020. ReadXml sets it when a flip attribute is present,
        /// while WriteXml decides whether to write flip by looking at _tileFlipMode rather than at
        /// this bit.
        /// </summary>
        internal const UInt16 TileFlipFlag = 32;
        internal const UInt16 RotateFlag = 0x0040;
        /// <summary>
		/// Returns/sets gradient stops.
		/// </summary>
		internal SchemeGradientStop[] Stops;
        /// <summary>
        /// Linear settings (lin). m_Angle holds int.MinValue when there is no angle, and Angle
        /// reports that as NaN.
        /// </summary>
        private LinearSettings _linePath;
        /// <summary>
        /// Path settings (path): the shade kind and fillToRect. Being a struct, it is copied as a
        /// whole by the clone methods and by Union.
        /// </summary>
        internal PathSettings PathInfo;
        /// <summary>
        /// Tile rectangle (tileRect), written only when TileRectFlag is set.
        /// </summary>
        internal Rect TileBounds;
        private TileFlipMode _tileFlipMode;
        /// <summary>
        /// Marker value meaning that no flip attribute was given. The TileFlipMode getter reports
        /// it as None, and WriteXml omits flip for it.
        /// </summary>
        private const TileFlipMode TileFlipMode_Unspecified = (TileFlipMode)(-1);

        /// <FSharp_Hidden />
        public override Brush ApplyColorTransform(ColorTransform colorTransform)
        {
            // Builds a fresh stop array in which each stop's colour has colorTransform applied and
            // keeps its position, then attaches it to a base clone carrying this brush's other
            // fields, so this brush keeps its own array. Stops must be non-null, because its
            // Length is read without a check, and StopsFlag is not consulted.
            var from = this.Stops;
            var count = from.Length;
            var to = new SchemeGradientStop[count];
            for (int i = 0; i < count; ++i)
            {
                var c = from[i].stopColor;
                c.Apply(colorTransform);
                to[i] = new SchemeGradientStop(c, from[i].positionUnits);
            }

            // Copies the same fields that CloneShallow copies, then puts the new stop array in
            // place of whatever base.Clone left in Stops.
            var clone = (GradientBrush)base.Clone();
            clone.Stops = to;
            clone._tileFlipMode = this._tileFlipMode;
            clone._linePath = this._linePath;
            clone.PathInfo = this.PathInfo;
            clone.TileBounds = this.TileBounds;
            return clone;
        }

        /// <FSharp_Hidden />
        public override Brush ApplyColor(SchemeColor color)
            => this.RecolorStops(null, color, true);

        /// <summary>
        /// Style mode: only background-role and text-role stops are rewritten, each through
        /// ResolveColor with colorStyle. ApplyColor above uses replace mode instead, where every
        /// stop is mixed with the given colour.
        /// </summary>
        internal override Brush ApplyColorStyle(ColorStyle colorStyle, SchemeColor color)
            => this.RecolorStops(colorStyle, color, false);

        /// <summary>
        /// Copy-on-write recolouring: the stop array is cloned only when the first stop needing a
        /// change is found, and a shallow clone of the brush receives the new array. If no stop
        /// qualifies, StopsFlag is unset or Stops is null, this same instance is returned, so
        /// reference equality with the original shows that nothing changed.
        /// </summary>
        internal Brush RecolorStops(ColorStyle colorStyle, SchemeColor newColor, bool isReplaceMode)
        {
            var stops = Stops;
            SchemeGradientStop[] clone = null;

            if (((_flag & GradientBrush.StopsFlag) != 0) && stops != null)
            {
                for (int i = 0, n = stops.Length; i < n; i++)
                {
                    var sc = stops[i].Color;
                    // In replace mode every stop qualifies; otherwise only stops whose colour has
                    // the background or text role are rewritten, and the other stops keep their
                    // colour.
                    if (sc.IsBackgroundRole() ||
                        sc.IsTextRole() ||
                        isReplaceMode)
                    {
                        if (clone == null)
                        {
                            // Cloned lazily, so a brush with nothing to recolour allocates
                            // nothing. Stops already visited stay at their original values in the
                            // copy.
                            clone = GrapeCity.CalcEngine.ArrayHelper.Clone<SchemeGradientStop>(stops);
                        }

                        // Replace mode mixes the old stop colour with newColor through MixColor;
                        // style mode resolves it against colorStyle through ResolveColor. Either
                        // way the stop's position is carried over.
                        var nsc = isReplaceMode ? MixColor(sc, newColor) : this.ResolveColor(colorStyle, sc, newColor);
                        clone[i] = new SchemeGradientStop(nsc, stops[i].Position);
                    }
                }

                if (clone != null)
                {
                    // The shallow clone shares everything except the stop array, which is swapped
                    // for the recoloured copy.
                    var result = CloneShallow();
                    result.Stops = clone;
                    return result;
                }
            }

            return this;
        }


        /// <summary>
        /// Only the first background-role stop decides the colour. Its style colour for colorIndex
        /// and variation is looked up once, and ApplyColorStyle then recolours every
        /// background-role and text-role stop with that single colour. With no such stop, StopsFlag
        /// unset or null stops, the brush is returned unchanged.
        /// </summary>
        internal override Brush ApplyStyleColors(GrapeCity.Spreadsheet.Charts.ColorStyle colorStyle, int colorIndex, int variation)
        {
            var stops = Stops;

            if (((_flag & GradientBrush.StopsFlag) != 0) && stops != null)
            {
                for (int i = 0, n = stops.Length; i < n; i++)
                {
                    var gradientStop = stops[i];
                    if (gradientStop.Color.IsBackgroundRole())
                    {
                        return ApplyColorStyle(colorStyle, colorStyle.GetStyleColor(gradientStop.Color, colorIndex, variation));
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Starts with no angle: m_Angle is int.MinValue, so Angle reads NaN and WriteXml skips
        /// lin. Rotation with shape is on with its RotateFlag set, and flip is left unspecified.
        /// </summary>
        internal GradientBrush()
        {
            _linePath.m_Angle = int.MinValue;
            this.RotateWithShape = true;
            _flag |= RotateFlag;

            this._tileFlipMode = TileFlipMode_Unspecified;
        }

        /// <summary>
		/// Returns/sets gradient stops.
		/// </summary>
		public SchemeGradientStop[] GradientStops
        {
            get { return Stops; }
            // Unlike assigning the Stops field directly, this setter also sets StopsFlag. The
            // recolouring, transparency and Is...Based members all require that flag before they
            // look at the stops.
            internal set
            {
                Stops = value;
                _flag |= StopsFlag;
            }
        }

        /// <summary>
        /// Convenience overload that packs the four numbers into a Rectangle for the path
        /// constructor below.
        /// </summary>
        internal GradientBrush(double left, double top, double width, double height, SchemeGradientStop[] stops)
            : this(new Rectangle(left, top, width, height), stops)
        {
        }
        /// <summary>
        /// Builds a rectangle-shade path gradient whose fillToRect is rect. The angle is cleared to
        /// NaN, and both StopsFlag and PathFlag are set, so WriteXml emits gsLst and path but no
        /// lin. Does not chain to the parameterless constructor, so its rotation and flip
        /// initialisation does not run here.
        /// </summary>
        internal GradientBrush(Rectangle rect, SchemeGradientStop[] stops)
        {
            this.PathInfo.m_PathShade = PathShadeType.Rectangle;
            this.PathInfo.m_Rect = rect;
            this.Stops = stops;

            _linePath.Angle = double.NaN;
            _flag |= StopsFlag | PathFlag;
        }

        /// <summary>
        /// Degrees, converted from the 60000ths held in _linePath; NaN when there is no angle.
        /// Setting it marks the gradient as linear: PathFlag is cleared and AngleFlag set, so
        /// WriteXml then writes lin and no path.
        /// </summary>
        public double Angle
        {
            get { return this._linePath.Angle; }
            internal set
            {
                this._linePath.Angle = value;
                _flag &= unchecked((UInt16)~PathFlag);
                _flag |= GradientBrush.AngleFlag;
            }
        }

        /// <summary>
		/// Returns/sets whether the end-points are specified manually.
		/// </summary>
		public bool Scaled
        {
            get { return this._linePath.m_Scaled; }
            // Uses the same flag switch as the Angle setter, so changing scaled also makes the
            // gradient linear.
            internal set
            {
                this._linePath.m_Scaled = value;
                _flag &= unchecked((UInt16)~PathFlag);
                _flag |= GradientBrush.AngleFlag;
            }
        }
        /// <summary>
        /// Linear gradient with the given scaled flag and an angle in degrees. Sets AngleFlag and
        /// StopsFlag and leaves PathFlag clear. Does not chain to the parameterless constructor, so
        /// its rotation and flip initialisation does not run here.
        /// </summary>
        internal GradientBrush(bool m_Scaled, double m_Angle, SchemeGradientStop[] stops)
        {
            this._linePath.m_Scaled = m_Scaled;
            this._linePath.Angle = m_Angle;
            this.Stops = stops;
            _flag |= AngleFlag | StopsFlag;
        }
        /// <summary>
		/// Returns how the gradient section ends. 
		/// </summary>
		public PathShadeType PathShadeType
        {
            get { return this.PathInfo.m_PathShade; }
            // Setting the shade kind makes the gradient a path gradient: PathFlag is set and
            // AngleFlag cleared.
            internal set
            {
                this.PathInfo.m_PathShade = value;
                _flag |= PathFlag;
                _flag &= unchecked((UInt16)~AngleFlag);
            }
        }

        /// <summary>
        /// True when AngleFlag is set. That happens after the Angle or Scaled setter, after the
        /// linear constructor, or after ReadXml met a lin element.
        /// </summary>
        internal bool IsPredefined()
        {
            return (this._flag & AngleFlag) != 0;
        }

        /// <summary>
		/// Returns/sets end-points when the gradient section's path is not linear.
		/// </summary>
		public Rectangle FillToRect
        {
            // This is the same rectangle as PathInfo.m_Rect, which GetGradientColorType compares
            // against fixed corner and centre layouts.
            get { return this.PathInfo.m_Rect; }
            internal set
            {
                // Same flag switch as the PathShadeType setter, so the gradient is treated as a
                // path gradient from here on.
                this.PathInfo.m_Rect = value;
                _flag |= PathFlag;
                _flag &= unchecked((UInt16)~AngleFlag);
            }
        }

        /// <summary>
		/// Gets/sets the speed and direction to use to stretch a gradient. 
		/// </summary>
		public Rect TileRect
        {
            get { return this.TileBounds; }
            // Setting the rectangle also sets TileRectFlag, so WriteXml writes tileRect.
            internal set
            {
                this.TileBounds = value;
                _flag |= TileRectFlag;
            }
        }

        /// <summary>
        ///  Returns/sets the flip mode for a stretched gradient.
		/// </summary>
		public TileFlipMode TileFlipMode
        {
            // Reports None while the field holds the unspecified marker, so a reader of this
            // property cannot tell an absent flip attribute from an explicit none. Equals and
            // WriteXml still use the raw field.
            get { return this._tileFlipMode != TileFlipMode_Unspecified ? this._tileFlipMode : TileFlipMode.None; }
            // The setter leaves _flag untouched.
            internal set
            {
                this._tileFlipMode = value;
            }
        }

        /// <FSharp_Hidden />
        public override double Transparency
        {
            // Taken from the first stop only. Its alpha transform, defaulting to 1 when absent, is
            // turned into transparency: alpha 0.25 gives 0.75, and no alpha gives 0. A brush
            // without StopsFlag or without stops reports 0.
            get
            {
                var stops = this.Stops;
                if (((this._flag & GradientBrush.StopsFlag) != 0) && stops != null && stops.Length > 0)
                {
                    var schemeColor = stops[0].Color;
                    var alpha = schemeColor.GetColorTransformValue(ColorTransformType.Alpha, 1);
                    return 1 - alpha;
                }
                return 0;
            }
            // Also affects only the first stop, and only when StopsFlag is set and stops exist.
            // Any non-zero value is stored as alpha 1 - value, so 0.3 becomes alpha 0.7, changed
            // inside this brush's own array.
            set
            {
                var stops = this.Stops;
                if (((this._flag & GradientBrush.StopsFlag) != 0) && stops != null && stops.Length > 0)
                {
                    // Zero transparency is expressed by having no alpha transform at all, rather
                    // than an alpha of 1.
                    if (value == 0.0)
                    {
                        stops[0].stopColor.RemoveColorTransform(ColorTransformType.Alpha);
                        return;
                    }
                    value = 1 - value;
                    stops[0].stopColor.Apply(new ColorTransform(ColorTransformType.Alpha, value));
                }
            }
        }

        /// <summary>
        /// Unlike the Transparency setter, strips the alpha transform from every stop, not just the
        /// first. It reads Stops without checking StopsFlag or null.
        /// </summary>
        private protected override void ResetTransparencyCore()
        {
            var stops = this.Stops;
            for(int i = 0; i < stops.Length; ++ i)
            {
                stops[i].stopColor.RemoveColorTransform(ColorTransformType.Alpha);
            }
        }


        /// <summary>
        /// Works in place on this brush's own array and returns the same instance. Each stop keeps
        /// its own colour transforms (Transform, Transforms) and takes the rest from color. The caller's color is
        /// also left holding the last stop's two values, because it is passed by ref.
        /// </summary>
        internal override Brush WithSchemeColor(ref SchemeColor color)
        {
            GradientBrush brush = this;
            // Nothing is changed when StopsFlag is clear or there are no stops, and color is then
            // left as it was passed.
            if (((_flag & GradientBrush.StopsFlag) != 0) && brush.Stops != null)
            {
                int i = 0;
                for (int n = brush.Stops.Length; i < n; ++i)
                {
                    color.Transform = brush.Stops[i].Color.Transform;
                    color.Transforms = brush.Stops[i].Color.Transforms;
                    brush.Stops[i] = new SchemeGradientStop(color, brush.Stops[i].Position);
                }
            }
            return brush;
        }

        /// <summary>
        /// Any other gradient counts as the same kind, whatever its stops, angle or path.
        /// </summary>
        internal override bool IsSameKind(Brush brush)
            => (brush is GradientBrush);

        /// <summary>
        /// Runs the full classification on every read and keeps only the colour type.
        /// GradientStyle, Variant and PresetGradientType do the same for their own outputs, so
        /// reading several of them repeats the work.
        /// </summary>
        public GradientColorType GradientColorType
        {
            get
            {
                GradientColorType gradientColorType;
                GradientStyle gradientStyle;
                int variant;
                double degree;
                PresetGradientType presetGradientType;

                GetGradientColorType(out gradientColorType, out gradientStyle, out variant, out degree, out presetGradientType);
                return gradientColorType;
            }
        }

        /// <summary>
        /// Unspecified unless TryFindPreset matched during classification, which needs a recognised
        /// style and at least three stops.
        /// </summary>
        public PresetGradientType PresetGradientType
        {
            get
            {
                GradientColorType gradientColorType;
                GradientStyle gradientStyle;
                int variant;
                double degree;
                PresetGradientType presetGradientType;

                GetGradientColorType(out gradientColorType, out gradientStyle, out variant, out degree, out presetGradientType);
                return presetGradientType;
            }
        }

        /// <summary>
        /// Searches preset types 0 to 23 and, for each, candidate variants from 1 up to
        /// variantLimit - 1, asking FillFormatImpl for that preset's stops at the same count. A
        /// candidate matches when every stop has the same position (unless ignorePosition is set)
        /// and a colour that IsSameType accepts. Colours are compared first as stored and, when a
        /// workbook is given, again after both are resolved to RGB. The first match wins; zero
        /// stops never match because matched starts false.
        /// </summary>
        internal static bool TryFindPreset(GradientStyle style, SchemeGradientStop[] stops, double angle, out int variant, out PresetGradientType presetGradientType, bool ignorePosition = false, Workbook workbook = null)
        {
            int count = stops.Length;
            // FromCenter has two candidate variants (1 and 2); every other style has four (1 to
            // 4).
            int variantLimit = style == GradientStyle.FromCenter ? 3 : 5;
            for (int typeIndex = 0; typeIndex < 24; typeIndex++)
            {
                var presetType = (PresetGradientType)typeIndex;
                bool matched = false;
                for (int candidate = 1; candidate < variantLimit; candidate++)
                {
                    // A null result means this type has no stops for this variant and count, and
                    // the candidate is skipped.
                    var presetStops = FillFormatImpl.GetPresetGradientStop(candidate, style, presetType, count);
                    if (presetStops != null)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            var color = stops[i].stopColor;
                            var presetColor = presetStops[i].stopColor;
                            // A position mismatch goes straight to the failure below without any
                            // colour comparison.
                            if (ignorePosition || presetStops[i].positionUnits == stops[i].positionUnits)
                            {
                                if (presetColor.IsSameType(ref color, true))
                                {
                                    matched = true;
                                    continue;
                                }
                                // Colours that differ as stored may still match once both are
                                // resolved to RGB through the workbook.
                                if (workbook != null)
                                {
                                    color.ResolveRgb(workbook);
                                    presetColor.ResolveRgb(workbook);
                                    if (presetColor.IsSameType(ref color, true))
                                    {
                                        matched = true;
                                        continue;
                                    }
                                }
                            }
                            matched = false;
                            break;
                        }
                    }
                    if (matched)
                    {
                        // A candidate-1 match at the opposite angle of its style is reported as
                        // variant 2. For example, a Vertical style at 180 degrees matching
                        // candidate 1 yields variant 2. The last test pairs the default
                        // GradientStyle value with 315 degrees.
                        if (candidate == 1 &&
                            (style == GradientStyle.Horizontal && angle == 270.0 ||
                             style == GradientStyle.Vertical && angle == 180.0 ||
                             style == GradientStyle.DiagonalUp && angle == 225.0 ||
                             style == default(GradientStyle) && angle == 315.0))
                        {
                            variant = 2;
                        }
                        else
                        {
                            variant = candidate;
                        }
                        presetGradientType = presetType;
                        return true;
                    }
                }
            }
            // No preset matched, so the outputs are set to variant 0 and Unspecified before
            // returning false.
            variant = 0;
            presetGradientType = PresetGradientType.Unspecified;
            return false;
        }

        /// <summary>
        /// Classifies the gradient in stages. The angle, or failing that the corner and centre path
        /// settings, gives an initial style; a recognised style with three or more stops is tried
        /// against the presets and returns early on a match. Otherwise the stops are scanned for a
        /// shared colour with a consistent tint or shade, which decides whether the result can be
        /// PresetColors. Finally, two-stop and three-stop gradients at standard positions take
        /// their style and variant from the angle or path. Stops must hold at least one entry,
        /// since stop 0 is read unconditionally.
        /// </summary>
        private void GetGradientColorType(out GradientColorType gradientColorType, out GradientStyle gradientStyle, out int variant, out double degree, out PresetGradientType presetGradientType)
        {
            // These defaults are returned when nothing is recognised: Unspecified style and colour
            // type, and variant -1.
            gradientStyle = GradientStyle.Unspecified;
            variant = -1;
            // degree starts at 0.5 and is replaced by the shared tint or shade value when
            // positions are checked.
            degree = 50.0 / 100;
            gradientColorType = GradientColorType.Unspecified;
            presetGradientType = PresetGradientType.Unspecified;
            const double DegreeUndefined = -1;
            bool preset = false;
            var gradientStops = this.Stops;
            var length = gradientStops.Length;
            var schemeColor = gradientStops[0].Color;
            var angle = this.Angle;
            // Opposite angles give the same style: 0 and 180 are Vertical, 90 and 270 Horizontal,
            // 45 and 225 DiagonalUp, 135 and 315 DiagonalDown. Which of the pair it was is settled
            // later through the variant. A NaN angle fails every test and reaches the path checks.
            if (angle == 0.0)
            {
                gradientStyle = GradientStyle.Vertical;
            }
            else if (angle == 45.0 || angle == 225.0)
            {
                gradientStyle = GradientStyle.DiagonalUp;
            }
            else if (angle == 90.0)
            {
                gradientStyle = GradientStyle.Horizontal;
            }
            else if (angle == 135.0 || angle == 315.0)
            {
                gradientStyle = GradientStyle.DiagonalDown;
            }
            else if (angle == 180.0)
            {
                gradientStyle = GradientStyle.Vertical;
            }
            else if (angle == 270.0)
            {
                gradientStyle = GradientStyle.Horizontal;
            }
            else
            {
                // Four corner layouts, each a fixed pair of fillToRect and tileRect values, map to
                // FromCorner variants 1 to 4. Only the FromCenter test looks at the shade kind,
                // and it needs a rectangle with all four values at 50000.
                if (this.FillToRect.Equals(new Rectangle(0.0, 0.0, 100000.0, 100000.0)) && this.TileBounds.Equals(new Rect(-100000, -100000, 0, 0)))
                {
                    variant = 1;
                    gradientStyle = GradientStyle.FromCorner;
                }
                else if (this.FillToRect.Equals(new Rectangle(100000.0, 0.0, 0.0, 100000.0)) && this.TileBounds.Equals(new Rect(0, -100000, -100000, 0)))
                {
                    variant = 2;
                    gradientStyle = GradientStyle.FromCorner;
                }
                else if (this.FillToRect.Equals(new Rectangle(0.0, 100000.0, 100000.0, 0.0)) && this.TileBounds.Equals(new Rect(-100000, 0, 0, -100000)))
                {
                    variant = 3;
                    gradientStyle = GradientStyle.FromCorner;
                }
                else if (this.FillToRect.Equals(new Rectangle(100000.0, 100000.0, 0.0, 0.0)) && this.TileBounds.Equals(new Rect(0, 0, -100000, -100000)))
                {
                    variant = 4;
                    gradientStyle = GradientStyle.FromCorner;
                }
                else if (this.PathInfo.m_PathShade == PathShadeType.Rectangle && this.PathInfo.m_Rect.Equals(new Rectangle(50000.0, 50000.0, 50000.0, 50000.0)))
                {
                    gradientStyle = GradientStyle.FromCenter;
                }
            }

            // The preset lookup runs only for recognised styles with at least three stops. A
            // corner variant found above is kept in preference to the preset's own variant.
            if (gradientStyle != GradientStyle.Unspecified)
            {
                if (length >= 3)
                {
                    int presetVariant;
                    if (TryFindPreset(gradientStyle, gradientStops, angle, out presetVariant, out presetGradientType))
                    {
                        if (variant == -1)
                        {
                            variant = presetVariant;
                        }
                        gradientColorType = GradientColorType.PresetColors;
                        return;
                    }
                }
            }

            // noColorTransformGradinet stays true when every stop passes IsSameType against stop
            // 0; a gradient with a single stop passes trivially.
            var noColorTransformGradinet = true;
            for (int i = 1; i < length; ++i)
            {
                var schemeColor1 = gradientStops[i].Color;
                if (!schemeColor.IsSameType(ref schemeColor1, true))
                {
                    noColorTransformGradinet = false;
                    break;
                }
            }

            var colorTransform = 0.0;
            var checkPositions = true;
            if (noColorTransformGradinet)
            {
                // Tint scan: the first tint found sets colorTransform, and a stop with a different
                // tint marks the gradient MultiColors with variant 1 and ends the scan. For
                // example, tints 0.4, 0.4, 0.6 break at the third stop with tintCount 2.
                var tintCount = 0;
                var tintValue = DegreeUndefined;
                for (int i = 0; i < length; ++i)
                {
                    var c = gradientStops[i].Color;
                    if (c.TransformCount != 0)
                    {
                        if ((tintValue = c.GetColorTransformValue(ColorTransformType.Tint, DegreeUndefined)) != DegreeUndefined)
                        {
                            if (tintCount == 0)
                            {
                                colorTransform = tintValue;
                            }
                            else if ((double)colorTransform != tintValue)
                            {
                                gradientColorType = GradientColorType.MultiColors;
                                variant = 1;
                                break;
                            }
                            tintCount++;
                        }
                    }
                }
                // Shades are scanned in the same way only when no stop, or every stop, carries the
                // single tint value. With some but not all stops tinted, the shade scan is skipped
                // and the tint value stands.
                if (tintCount == 0 || tintCount >= length)
                {
                    colorTransform = 0.0;
                    tintCount = 0;
                    tintValue = DegreeUndefined;
                    for (int i = 0; i < length; ++i)
                    {
                        var c = gradientStops[i].Color;
                        if (c.TransformCount != 0)
                        {
                            if ((tintValue = c.GetColorTransformValue(ColorTransformType.Shade, DegreeUndefined)) != DegreeUndefined)
                            {
                                if (tintCount == 0)
                                {
                                    colorTransform = tintValue;
                                }
                                else if ((double)colorTransform != tintValue)
                                {
                                    // Two different shades end the classification where it stands:
                                    // the style from the angle or path, variant -1 or the corner
                                    // variant, and colour type Unspecified.
                                    return;
                                }
                                tintCount++;
                            }
                        }
                    }

                    // Neither tint nor shade singles out some of the stops, so the position check
                    // is skipped and preset stays false.
                    if (tintCount == 0 || tintCount >= length)
                    {
                        checkPositions = false;
                    }
                }
            }
            // Reached when the colours differ, or when some but not all stops carry one tint or
            // shade value. preset becomes true only when all stops passed IsSameType and sit at 0
            // and 100000 (two stops) or at 0, 50000 and 100000 (three stops).
            if (checkPositions)
            {
                degree = colorTransform;
                if (noColorTransformGradinet)
                {
                    if (length == 2 && Stops[0].positionUnits == 0 && Stops[1].positionUnits == 100000 ||
                        length == 3 && Stops[0].positionUnits == 0 && Stops[1].positionUnits == 50000 && Stops[2].positionUnits == 100000)
                    {
                        preset = true;
                    }
                }
            }

            // Two stops at 0 and 100000: the first angle of each pair gives variant 1 and the
            // opposite angle gives variant 2, so 270 degrees yields Horizontal variant 2. These
            // cases overwrite any colour type set by the tint scan.
            if (length == 2)
            {
                if (Stops[0].positionUnits == 0 && Stops[1].positionUnits == 100000)
                {
                    switch (angle)
                    {
                        case 0.0:
                            gradientStyle = GradientStyle.Vertical;
                            variant = 1;
                            gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                            break;
                        case 45.0:
                            gradientStyle = GradientStyle.DiagonalUp;
                            variant = 1;
                            gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                            break;
                        case 90.0:
                            gradientStyle = GradientStyle.Horizontal;
                            variant = 1;
                            gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                            break;
                        case 135.0:
                            gradientStyle = GradientStyle.DiagonalDown;
                            variant = 1;
                            gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                            break;
                        case 180.0:
                            gradientStyle = GradientStyle.Vertical;
                            variant = 2;
                            gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                            break;
                        case 225.0:
                            gradientStyle = GradientStyle.DiagonalUp;
                            variant = 2;
                            gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                            break;
                        case 270.0:
                            gradientStyle = GradientStyle.Horizontal;
                            variant = 2;
                            gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                            break;
                        case 315.0:
                            gradientStyle = GradientStyle.DiagonalDown;
                            variant = 2;
                            gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                            break;
                        default:
                            // No listed angle applies, so the corner layouts are checked as
                            // before. FromCenter is tested after that chain rather than inside it.
                            if (this.FillToRect.Equals(new Rectangle(0.0, 0.0, 100000.0, 100000.0)) && this.TileBounds.Equals(new Rect(-100000, -100000, 0, 0)))
                            {
                                gradientStyle = GradientStyle.FromCorner;
                                variant = 1;
                                gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                            }
                            else if (this.FillToRect.Equals(new Rectangle(100000.0, 0.0, 0.0, 100000.0)) && this.TileBounds.Equals(new Rect(0, -100000, -100000, 0)))
                            {
                                gradientStyle = GradientStyle.FromCorner;
                                variant = 2;
                                gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                            }
                            else if (this.FillToRect.Equals(new Rectangle(0.0, 100000.0, 100000.0, 0.0)) && this.TileBounds.Equals(new Rect(-100000, 0, 0, -100000)))
                            {
                                gradientStyle = GradientStyle.FromCorner;
                                variant = 3;
                                gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                            }
                            else if (this.FillToRect.Equals(new Rectangle(100000.0, 100000.0, 0.0, 0.0)) && this.TileBounds.Equals(new Rect(0, 0, -100000, -100000)))
                            {
                                gradientStyle = GradientStyle.FromCorner;
                                variant = 4;
                                gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                            }
                            if (this.PathInfo.m_PathShade == PathShadeType.Rectangle && this.PathInfo.m_Rect.Equals(new Rectangle(50000.0, 50000.0, 50000.0, 50000.0)))
                            {
                                gradientStyle = GradientStyle.FromCenter;
                                // Variant 1 when the first stop has neither a tint nor a shade,
                                // otherwise 2; -1 is the not-found default passed to
                                // GetColorTransformValue here.
                                variant = gradientStops[0].Color.GetColorTransformValue(ColorTransformType.Tint, -1) == -1 &&
                                          gradientStops[0].Color.GetColorTransformValue(ColorTransformType.Shade, -1) == -1 ? 1 : 2;
                                gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                            }
                            break;
                    }
                }
            }
            else if (length == 3 && Stops[0].positionUnits == 0 && Stops[1].positionUnits == 50000 && Stops[2].positionUnits == 100000)
            {
                // Three stops at 0, 50000 and 100000: the style is always set from the angle or
                // path, but the variant (3 for the first angle of a pair, 4 for the opposite) and
                // the colour type are set only if the tint scan left the colour type Unspecified.
                // Other stop counts or positions keep whatever the earlier stages produced.
                switch (angle)
                {
                    case 0.0:
                        gradientStyle = GradientStyle.Vertical;
                        if (gradientColorType == GradientColorType.Unspecified)
                        {
                            variant = 3;
                            gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                        }
                        break;
                    case 45.0:
                        gradientStyle = GradientStyle.DiagonalUp;
                        if (gradientColorType == GradientColorType.Unspecified)
                        {
                            variant = 3;
                            gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                        }
                        break;
                    case 90.0:
                        gradientStyle = GradientStyle.Horizontal;
                        if (gradientColorType == GradientColorType.Unspecified)
                        {
                            variant = 3;
                            gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                        }
                        break;
                    case 135.0:
                        gradientStyle = GradientStyle.DiagonalDown;
                        if (gradientColorType == GradientColorType.Unspecified)
                        {
                            variant = 3;
                            gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                        }
                        break;
                    case 180.0:
                        gradientStyle = GradientStyle.Vertical;
                        if (gradientColorType == GradientColorType.Unspecified)
                        {
                            variant = 4;
                            gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                        }
                        break;
                    case 225.0:
                        gradientStyle = GradientStyle.DiagonalUp;
                        if (gradientColorType == GradientColorType.Unspecified)
                        {
                            variant = 4;
                            gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                        }
                        break;
                    case 270.0:
                        gradientStyle = GradientStyle.Horizontal;
                        if (gradientColorType == GradientColorType.Unspecified)
                        {
                            variant = 4;
                            gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                        }
                        break;
                    case 315.0:
                        gradientStyle = GradientStyle.DiagonalDown;
                        if (gradientColorType == GradientColorType.Unspecified)
                        {
                            variant = 4;
                            gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                        }
                        break;
                    default:
                        // The corner and centre layouts are checked as in the two-stop case, each
                        // again guarded by the colour-type check.
                        if (this.FillToRect.Equals(new Rectangle(0.0, 0.0, 100000.0, 100000.0)) && this.TileBounds.Equals(new Rect(-100000, -100000, 0, 0)))
                        {
                            gradientStyle = GradientStyle.FromCorner;
                            if (gradientColorType == GradientColorType.Unspecified)
                            {
                                variant = 1;
                                gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                            }
                        }
                        else if (this.FillToRect.Equals(new Rectangle(100000.0, 0.0, 0.0, 100000.0)) && this.TileBounds.Equals(new Rect(0, -100000, -100000, 0)))
                        {
                            gradientStyle = GradientStyle.FromCorner;
                            if (gradientColorType == GradientColorType.Unspecified)
                            {
                                variant = 2;
                                gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                            }
                        }
                        else if (this.FillToRect.Equals(new Rectangle(0.0, 100000.0, 100000.0, 0.0)) && this.TileBounds.Equals(new Rect(-100000, 0, 0, -100000)))
                        {
                            gradientStyle = GradientStyle.FromCorner;
                            if (gradientColorType == GradientColorType.Unspecified)
                            {
                                variant = 3;
                                gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                            }
                        }
                        else if (this.FillToRect.Equals(new Rectangle(100000.0, 100000.0, 0.0, 0.0)) && this.TileBounds.Equals(new Rect(0, 0, -100000, -100000)))
                        {
                            gradientStyle = GradientStyle.FromCorner;
                            if (gradientColorType == GradientColorType.Unspecified)
                            {
                                variant = 4;
                                gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                            }
                        }
                        else if (this.PathInfo.m_PathShade == PathShadeType.Rectangle && this.PathInfo.m_Rect.Equals(new Rectangle(50000.0, 50000.0, 50000.0, 50000.0)))
                        {
                            gradientStyle = GradientStyle.FromCenter;
                            if (gradientColorType == GradientColorType.Unspecified)
                            {
                                variant = gradientStops[0].Color.GetColorTransformValue(ColorTransformType.Tint, -1) == -1 &&
                                                gradientStops[0].Color.GetColorTransformValue(ColorTransformType.Shade, -1) == -1 ? 1 : 2;
                                gradientColorType = preset ? GradientColorType.PresetColors : GradientColorType.MultiColors;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Unspecified when neither the angle nor the corner and centre path settings are
        /// recognised, recomputed on each read.
        /// </summary>
        public GradientStyle GradientStyle
        {
            get
            {
                GradientColorType gradientColorType;
                GradientStyle gradientStyle;
                int variant;
                double degree;
                PresetGradientType presetGradientType;

                GetGradientColorType(out gradientColorType, out gradientStyle, out variant, out degree, out presetGradientType);
                return gradientStyle;
            }
        }

        /// <summary>
        /// Returns (isReverse, isMirror), which GetColor and GetRepresentativeColor use to pick a
        /// stop. Corner and centre styles never mirror, and they reverse only for FromCenter
        /// variant 2. Linear styles mirror for variants above 2. They reverse at variant 3 for the
        /// default style value or DiagonalUp, at variant 4 for Horizontal or Vertical, and at any
        /// other variant only for DiagonalDown. For example, Horizontal variant 4 gives (true,
        /// true).
        /// </summary>
        internal static Tuple<bool, bool> GetStyleFlags(int variant, GradientStyle style)
        {
            var isFromCornerOrCenter = style == GradientStyle.FromCorner || style == GradientStyle.FromCenter;
            bool isMirror;
            bool isReverse;

            if (isFromCornerOrCenter)
            {
                isMirror = false;
                isReverse = (style == GradientStyle.FromCenter && variant == 2);
            }
            else
            {
                isMirror = variant > 2;
                switch (variant)
                {
                    case 3:
                        isReverse = (style == default(GradientStyle) || style == GradientStyle.DiagonalUp);
                        break;
                    case 4:
                        isReverse = (style == GradientStyle.Horizontal || style == GradientStyle.Vertical);
                        break;
                    default:
                        isReverse = (style == GradientStyle.DiagonalDown);
                        break;
                }
            }
            return new Tuple<bool, bool>(isReverse, isMirror);
        }

        public int Variant
        {
            get
            {
                GradientColorType gradientColorType;
                GradientStyle gradientStyle;
                int variant;
                double degree;
                PresetGradientType presetGradientType;

                GetGradientColorType(out gradientColorType, out gradientStyle, out variant, out degree, out presetGradientType);
                return variant;
            }
        }

        /// <summary>
        /// Picks stop 0 unless the classification says reversed. If reversed, it picks the middle
        /// stop (count / 2) when mirrored, or the last stop when not; with three reversed, mirrored
        /// stops that is stop 1. The stops must be non-empty.
        /// </summary>
        public override SchemeColor GetColor()
        {
            var stops = this.Stops;

            GradientColorType gradientColorType;
            GradientStyle gradientStyle;
            int variant;
            double degree;
            PresetGradientType presetGradientType;

            GetGradientColorType(out gradientColorType, out gradientStyle, out variant, out degree, out presetGradientType);
            var tuple = GetStyleFlags(variant, gradientStyle);
            var isReverse = tuple.Item1;
            var isMirror = tuple.Item2;

            var count = stops.Length;
            var index = !isReverse ? 0 : (isMirror ? count / 2 : count - 1);
            return stops[index].stopColor;
        }

        /// <summary>
        /// Inverts GetColor's test on isReverse: stop 0 when reversed, otherwise the middle stop if
        /// mirrored, else the last stop. A plain Vertical variant 1 gradient thus yields its last
        /// stop here and its first stop from GetColor.
        /// </summary>
        internal SchemeColor GetRepresentativeColor()
        {
            var stops = this.Stops;

            GradientColorType gradientColorType;
            GradientStyle gradientStyle;
            int variant;
            double degree;
            PresetGradientType presetGradientType;

            GetGradientColorType(out gradientColorType, out gradientStyle, out variant, out degree, out presetGradientType);
            var tuple = GetStyleFlags(variant, gradientStyle);
            var isReverse = tuple.Item1;
            var isMirror = tuple.Item2;

            var count = stops.Length;
            var index = isReverse ? 0 : (isMirror ? count / 2 : count - 1);
            return stops[index].stopColor;
        }

        /// <summary>
        /// Reads a gradFill element with the reader on its start tag. Attributes and child elements
        /// are told apart only by the first letter of their local name, and each part read sets its
        /// flag so WriteXml writes it back. The loop ends at the first end tag it meets, so each
        /// child branch must leave the reader past its own end tag.
        /// </summary>
        internal void ReadXml(System.Xml.XmlReader reader)
        {
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    // 'f' is taken as flip; every other attribute name is read as rotWithShape.
                    switch (reader.LocalName[0])
                    {
                        case 'f': // flip
                            _tileFlipMode = OpenXmlHelper.GetTileFlipMode(reader);
                            _flag |= TileFlipFlag;
                            break;
                        default: // rotWithShape
                            this.RotateWithShape = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            _flag |= RotateFlag;
                            break;
                    }
                } while (reader.MoveToNextAttribute());
                // Returns from the attributes to the element, so that IsEmptyElement below
                // describes gradFill itself.
                reader.MoveToElement();
            }

            bool empty = reader.IsEmptyElement;

            if (!empty)
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.LocalName[0])
                            {
                                case 'g': // gs
                                    // The helper reads the gs entries, and StopsFlag is set just
                                    // as the GradientStops setter would set it.
                                    this.Stops = OpenXmlHelper.ReadGradientStopList(reader);
                                    _flag |= StopsFlag;
                                    break;
                                case 'l': // lin
                                    empty = reader.IsEmptyElement;
                                    // Reset first, so a lin without ang ends up with no angle
                                    // (int.MinValue) and one without scaled reads false.
                                    this._linePath = LinearSettings.Default;
                                    if (reader.MoveToFirstAttribute())
                                    {
                                        do
                                        {
                                            switch (reader.LocalName[0])
                                            {
                                                default: //ang
                                                    // ang is stored as the raw integer, in 60000ths of a
                                                    // degree, with no conversion.
                                                    this._linePath.m_Angle = XmlConvert.ToInt32(reader.Value);
                                                    break;
                                                case 's': //scaled
                                                    this._linePath.m_Scaled = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                                    break;
                                            }
                                        } while (reader.MoveToNextAttribute());
                                    }
                                    // AngleFlag is set here, but PathFlag is not cleared, unlike
                                    // in the Angle setter.
                                    _flag |= AngleFlag;
                                    if (!empty)
                                    {
                                        // A non-empty lin is expected to hold only its end tag;
                                        // this single read consumes it so the outer loop does not
                                        // end on it.
                                        reader.Read(); /* read end element */
                                    }

                                    break;
                                case 'p': // path
                                    empty = reader.IsEmptyElement;
                                    if (reader.AttributeCount != 0)
                                    {
                                        // The first attribute's value decides the shade: a value
                                        // starting with 'c' gives Circle, 's' gives Shape, and
                                        // anything else gives Rectangle. With no attributes, the
                                        // shade is left as it was.
                                        switch (reader.GetAttribute(0)[0])
                                        {
                                            case 'c':
                                                this.PathInfo.m_PathShade = PathShadeType.Circle;
                                                break;
                                            case 's':
                                                this.PathInfo.m_PathShade = PathShadeType.Shape;
                                                break;
                                            default:
                                                this.PathInfo.m_PathShade = PathShadeType.Rectangle;
                                                break;
                                        }
                                    }
                                    if (!empty)
                                    {
                                        bool hasEEnded = false;
                                        // Reads until the path element's own end tag, treating
                                        // each child element as fillToRect.
                                        while (!hasEEnded && reader.Read())
                                        {
                                            switch (reader.NodeType)
                                            {
                                                case XmlNodeType.Element: // fillToRect
                                                    this.PathInfo.m_Rect.ReadXml(reader);
                                                    break;
                                                case XmlNodeType.EndElement:
                                                    hasEEnded = true;
                                                    break;
                                            }
                                        }
                                    }
                                    _flag |= PathFlag;
                                    break;
                                case 't': // tileRect
                                    // The Rect reads its own tileRect element.
                                    this.TileBounds.ReadXml(reader);
                                    _flag |= TileRectFlag;
                                    break;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            // An end tag at this level belongs to gradFill itself and ends the
                            // read.
                            return;
                    }
                }
            }
        }

        // CT_GradientFillProperties
        internal override void WriteXml(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, ExportContext context, bool autoRemovedMicrosoftExt, ref int nextID, string defaultNamespacePrefix = "a", bool isForce=false)
        {
            // An invisible brush writes an empty brush in its place unless isForce is set.
            if(!isForce && this.Visible == false)
            {
                (Brush.Empty as Brush).WriteXml(writer, part, context, autoRemovedMicrosoftExt, ref nextID);
                return;
            }

            var invariant = System.Globalization.CultureInfo.InvariantCulture;

            // Children are written in the order gsLst, lin, path, tileRect, the order DrawingML's
            // gradFill content model lists. Which optional parts appear depends on _flag and on
            // the unspecified markers.
            writer.WriteStartElement("a", "gradFill", null);
            // flip is written for any stored mode other than the unspecified marker, including an
            // explicit None. Its text comes from a table indexed by the enum's numeric value.
            if (this._tileFlipMode != TileFlipMode_Unspecified)
            {
                writer.WriteAttributeString("flip", OpenXmlHelper.TileFlipMode_Texts[(int)this._tileFlipMode]);
            }
            // rotWithShape appears only when a value is held; ResetRotation clears it.
            if(this._rotatedWithShape.HasValue)
            {
                writer.WriteAttributeString("rotWithShape", this._rotatedWithShape.Value ? "1": "0");
            }
            // gsLst is written whenever the stop array exists, whether or not StopsFlag is set.
            var stops = this.Stops;
            if (stops != null)
            {
                writer.WriteStartElement("a", "gsLst", null);
                for (int i = 0, n = stops.Length; i < n; ++i)
                {
                    var stop = stops[i];
                    writer.WriteStartElement("a", "gs", null);
                    // Positions are written as stored, formatted with the invariant culture.
                    writer.WriteAttributeString("pos", stop.positionUnits.ToString(invariant));
                    stop.stopColor.WriteTo(writer, context.Workbook, "a");
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            // lin needs both a stored angle and AngleFlag. A stored angle of exactly -1 produces a
            // lin carrying only scaled, which is always written when lin is.
            if (this._linePath.m_Angle != int.MinValue && (_flag & AngleFlag) != 0)
            {
                writer.WriteStartElement("a", "lin", null);
                if (this._linePath.m_Angle != -1)
                {
                    writer.WriteAttributeString("ang", this._linePath.m_Angle.ToString(invariant));
                }
                writer.WriteAttributeString("scaled", this._linePath.m_Scaled ? "1" : "0");
                writer.WriteEndElement();
            }
            if ((_flag & PathFlag) != 0)
            {
                writer.WriteStartElement("a", "path", null);
                // Indexed by the enum's numeric value, so m_nPathShadeTypeTexts must follow
                // PathShadeType's order: rect, circle, shape.
                writer.WriteAttributeString("path", m_nPathShadeTypeTexts[(int)this.PathInfo.m_PathShade]);
                this.PathInfo.m_Rect.WriteXml(writer, "a", "fillToRect");
                writer.WriteEndElement();
            }
            if ((_flag & TileRectFlag) != 0)
            {
                this.TileBounds.WriteXml(writer, "a", "tileRect");
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Null arrays are equal only to null. Otherwise the lengths must match and each pair of
        /// stops must satisfy EqualsWithStyle with the given colour style and dominant colour.
        /// </summary>
        internal bool StopsEqual(SchemeGradientStop[] x, SchemeGradientStop[] y, ColorStyle colorStyle, SchemeColor dominantColor)
        {
            bool xIsNull = (x == null);
            bool yIsNull = (y == null);

            if (xIsNull == false && yIsNull == false)
            {
                if (x.Length != y.Length)
                    return false;

                for (int i = 0, n = x.Length; i < n; ++i)
                {
                    if (!x[i].EqualsWithStyle(y[i], colorStyle, dominantColor))
                    {
                        return false;
                    }
                }
                return true;
            }
            return xIsNull == yIsNull;
        }

        public override bool Equals(Brush other)
        {
            // Passes a null colorStyle and a default dominant colour to the styled comparison.
            return this.Equals(other, null, default(SchemeColor));
        }

        internal override bool Equals(Brush brush, ColorStyle colorStyle, SchemeColor dominantColor)
        {
            GradientBrush gradientBrush = brush as GradientBrush;
            if (gradientBrush != null)
            {
                // Compares stored values rather than reported ones: the raw angle integer and the
                // raw flip field, so unspecified differs from None. It also compares _flag, so
                // brushes with equal values but different explicitly-set parts are unequal. In
                // this comparison, rotation and visibility count only through their _flag bits.
                return _linePath.m_Angle == gradientBrush._linePath.m_Angle &&
                        _linePath.m_Scaled == gradientBrush._linePath.m_Scaled &&
                        PathInfo.m_Rect.left == gradientBrush.PathInfo.m_Rect.left &&
                        PathInfo.m_Rect.top == gradientBrush.PathInfo.m_Rect.top &&
                        PathInfo.m_Rect.Equals(gradientBrush.PathInfo.m_Rect) &&
                        TileBounds.Equals(gradientBrush.TileBounds) &&
                        PathInfo.m_PathShade == gradientBrush.PathInfo.m_PathShade &&
                        _tileFlipMode == gradientBrush._tileFlipMode &&
                        StopsEqual(Stops, gradientBrush.Stops, colorStyle, dominantColor) &&
                        _flag == gradientBrush._flag;
            }

            return false;
        }

        private protected override Brush CreateInstance()
        {
            return new GradientBrush();
        }

        /// <summary>
        /// A shallow clone plus a new stop array holding the same elements, so replacing a stop in
        /// the clone leaves this brush's array intact. Assigning through GradientStops also sets
        /// StopsFlag on the copy. Null or zero-length stops are left as the shallow clone has them.
        /// </summary>
        public override Brush Clone()
        {
            var result = this.CloneShallow();

            if (this.Stops != null)
            {
                int count = this.Stops.Length;
                if (count > 0)
                {
                    result.GradientStops = new SchemeGradientStop[count];
                    System.Array.Copy(this.Stops, result.Stops, count);
                }
            }

            return result;
        }

        /// <summary>
        /// base.Clone plus the fields this class adds. Stops is not reassigned here, so callers
        /// that need their own stop array set it afterwards, as RecolorStops and Clone do.
        /// </summary>
        internal GradientBrush CloneShallow()
        {
            var result = (GradientBrush)base.Clone();
            result._tileFlipMode = this._tileFlipMode;
            result._linePath = this._linePath;
            result.PathInfo = this.PathInfo;
            result.TileBounds = this.TileBounds;
            return result;
        }

        /// <summary>
        /// Overlays brush onto a Clone of this one. Each part whose flag is set on brush (stops,
        /// linear settings, path settings, rotation) replaces this brush's part and sets that flag
        /// on the result, and bit 1 carries Visible. Tile rectangle and flip are not taken from
        /// brush. The result shares brush's stop array when stops are taken. A brush that is not a
        /// gradient is returned as given.
        /// </summary>
        internal override Brush Union(Brush brush)
        {
            var attr = brush as GradientBrush;
            if (attr != null)
            {
                var result = (GradientBrush)this.Clone();
                if (brush.HasFlag(StopsFlag))
                {
                    result._flag |= StopsFlag;
                    result.Stops = attr.Stops;
                }

                if (brush.HasFlag(AngleFlag))
                {
                    result._flag |= AngleFlag;
                    result._linePath = attr._linePath;
                }

                if (brush.HasFlag(PathFlag))
                {
                    result._flag |= PathFlag;
                    result.PathInfo = attr.PathInfo;
                }

                if (brush.HasFlag(RotateFlag))
                {
                    result._flag |= RotateFlag;
                    result.RotateWithShape = attr.RotateWithShape;
                }
                if (brush.HasFlag(1))
                {
                    result.Visible = attr.Visible;
                }
                return result;
            }
            return brush;
        }

        /// <summary>
        /// Sets a transparency/alpha value for each stop of the gradient brush.
        /// </summary>
        /// <param name="fromTransparent">A value in the range of 0.0-1.0.</param>
        /// <param name="toTransparent">A value in the range of 0.0-1.0.</param>
        public void ApplyTransparent(double fromTransparent, double toTransparent)
        {
            // Spreads transparency linearly: stop i of n + 1 gets from + (to - from) * i / n, and
            // the last stop gets exactly to. Three stops from 0 to 0.5 give 0, 0.25 and 0.5, while
            // a single stop just gets toTransparent. Stops must be non-empty, and values are set
            // in place in this brush's array.
            double delta = toTransparent - fromTransparent;
            var stops = this.Stops;
            var n = stops.Length - 1;
            for (int i = 0; i < n; i++)
            {
                stops[i].stopColor.Transparency =
                    fromTransparent + delta * i / n;
            }
            stops[n].stopColor.Transparency = toTransparent;
        }

        /// <summary>
        /// True when any stop has a background-role colour. Like the two checks below, which look
        /// for text-role colours and for m_ac respectively, it needs StopsFlag and non-null stops.
        /// </summary>
        internal override bool IsSchemeBased()
        {
            if (((this._flag & GradientBrush.StopsFlag) != 0) && this.Stops != null)
            {
                for (int i = 0, n = this.Stops.Length; i < n; ++i)
                {
                    if (this.Stops[i].Color.IsBackgroundRole())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        internal override bool IsPresetBased()
        {
            if (((this._flag & GradientBrush.StopsFlag) != 0) && this.Stops != null)
            {
                for (int i = 0, n = this.Stops.Length; i < n; ++i)
                {
                    if (this.Stops[i].Color.IsTextRole())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal override bool IsSystemBased()
        {
            if (((this._flag & GradientBrush.StopsFlag) != 0) && this.Stops != null)
            {
                for (int i = 0, n = this.Stops.Length; i < n; ++i)
                {
                    if (this.Stops[i].Color.m_ac())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Drops the rotation value and its flag, so WriteXml omits rotWithShape and Union will not
        /// carry rotation from this brush.
        /// </summary>
        internal void ResetRotation()
        {
            _rotatedWithShape = null;
            _flag &= unchecked((UInt16)~(RotateFlag));
        }

        /// <summary>
        /// Attribute texts for path, in PathShadeType's numeric order.
        /// </summary>
        private static string[] m_nPathShadeTypeTexts = new string[]
        {
            "rect",
            "circle",
            "shape"
        };
    }

    /// <summary>
    /// The a:lin part of a gradient: the angle as written (60000ths of a degree; int.MinValue for no
    /// angle) and the scaled flag. Angle is the same angle in degrees (NaN for none).
    /// </summary>
    internal struct LinearSettings
    {
        internal int m_Angle;
        internal bool m_Scaled;

        /// <summary>
        /// Has no angle and scaled false; ReadXml resets to this value before reading lin
        /// attributes.
        /// </summary>
        internal static readonly LinearSettings Default = new LinearSettings { m_Angle = int.MinValue };

        internal double Angle
        {
            // Converts in both directions: 45 degrees is stored as 2700000, and 2700000 reads back
            // as 45.
            get { return m_Angle == int.MinValue ? double.NaN : m_Angle / 60000.0; }
            // The setter rounds, so 33.33334 degrees becomes 2000000, and NaN maps back to
            // int.MinValue, clearing the angle.
            set { m_Angle = double.IsNaN(value) ? int.MinValue : (int)Math.Round(value * 60000.0); }
        }
    }

    /// <summary>The a:path part of a gradient: the path kind and its a:fillToRect.</summary>
    internal struct PathSettings
    {
        internal PathShadeType m_PathShade;
        internal Rectangle m_Rect;
    }
}
