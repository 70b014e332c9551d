/*
 * Reads and edits the shadow entry in the effect lists of one or more drawing shapes, or of a
 * single chart element wrapped as a shape; in text mode the list comes from each shape's text
 * format rather than its shape properties. Property getters look only at the first shape, and most
 * of them fall back to the theme's effects when that shape has no explicit effects of its own.
 * Property setters go through SetShadowFormatInfor, which visits every shape, brackets each change
 * with NotifyUI calls and clears cached painting layout. It then edits the first shadow effect
 * found, cloning it first when the parent group shape holds the same object, or adds a plain outer
 * shadow when none exists. Shadow types up to Shadow20 are stored as preset effects, higher types
 * are expanded into fixed outer or inner effect parameters, Type reads them back by matching those
 * same parameters, and offsets are stored as a direction in degrees plus a distance and converted
 * to and from X and Y.
 */
namespace GrapeCity.Spreadsheet.Drawing.Internals
{
    using GrapeCity.Spreadsheet.Charts;
    using GrapeCity.Core;
    using GrapeCity.CalcEngine;
    using GrapeCity.Drawing;
    using GrapeCity.Drawing.Effects;
    using System;

    /// <summary>
    /// The code relies on OuterShadowEffect deriving from InnerShadowEffect and PresetShadowEffect
    /// from OuterShadowEffect. A single InnerShadowEffect variable therefore holds whichever shadow
    /// kind a list contains, and `as` casts to the richer types decide which properties can be
    /// touched, so members that exist only on outer shadows, such as RotateWithShape or the scaling
    /// factors, are skipped for plain inner shadows.
    /// </summary>
    internal sealed class ShadowFormatImpl : IShadowFormat
    {
        /// <summary>
        /// Selects the branch of the per-shape SetShadowFormatInfor switch. Each setter passes one
        /// of these together with its value boxed as object, and the branch unboxes it to the
        /// matching type. Visible with a false value never reaches the switch, because it takes a
        /// separate removal path first.
        /// </summary>
        internal enum UpdateShadowFormatType
        {
            Blur,
            OffsetX,
            OffsetY,
            RotateWithShape,
            Size,
            Style,
            Transparency,
            Type,
            Visible
        }
        /// <summary>
        /// Shapes the format applies to. Getters read only index 0, while the property setters and
        /// the Increment methods apply the change to every element in order.
        /// </summary>
        private Shape[] _shapes;
        /// <summary>
        /// When true, effects are read from and written to each shape's text format instead of its
        /// shape properties, and every setter loop skips shapes whose IsSupportedText returns
        /// false.
        /// </summary>
        private bool _isText;
        /// <summary>
        /// Keeps the given shape array itself; isText defaults to false, so shape-level effects are
        /// edited unless text mode is asked for.
        /// </summary>
        internal ShadowFormatImpl(Shape[] shapes, bool isText = false)
        {
            _shapes = shapes;
            _isText = isText;
        }

        /// <summary>
        /// Wraps one chart element in a ChartElementShapeWrapper so it passes through the same
        /// shape-based code paths; chart elements use shape-level effects, never text effects.
        /// </summary>
        public ShadowFormatImpl(ShapeProperties shapeProperties, ChartObject chartObject)
        {
            _shapes = new Shape[] { new ChartElementShapeWrapper(shapeProperties, chartObject) };
            _isText = false;
        }

        /// <summary>
        /// Returns a reference to the live effect list, so callers can add, remove or replace
        /// entries in place and the change lands directly in the text format or shape properties
        /// that own the list.
        /// </summary>
        internal static ref DynamicArray<Effect> GetEffects(Shape shape, bool isText, bool isCreate = false)
        {
            if (isText)
            {
                // isCreate is passed through, so a caller asking to create can get a text format
                // made on demand, while the null check below covers a shape that yields no text
                // format.
                var textFormat = WorksheetDrawing.GetOrCreateTextFormat(shape, isCreate);
                if (textFormat != null)
                {
                    return ref textFormat.Effects;
                }
                else
                {
                    // With no text format there is no list to point at, so a reference to the
                    // shared Shape.EmptyEffects list is returned in its place.
                    return ref Shape.EmptyEffects;
                }
            }
            else
            {
                // Shape-level effects live directly on the shape's properties, and the ref is
                // taken to that field itself.
                return ref shape.ShapeProperties._effects;
            }
        }

        /// <summary>
        /// Replaces the whole effect list in one assignment instead of editing it in place; in text
        /// mode the text format is requested with creation enabled, so the assignment always has a
        /// text format to write to.
        /// </summary>
        internal static void ApplyEffects(Shape shape, DynamicArray<Effect> effects, bool isText)
        {
            if (isText)
            {
                var textFormat = WorksheetDrawing.GetOrCreateTextFormat(shape, true);
                textFormat.Effects = effects;
            }
            else
            {
                shape.ShapeProperties._effects = effects;
            }
        }

        /// <summary>
        /// Finds the shadow a getter should report for one shape. When isCreate is true and neither
        /// the explicit list nor the theme holds a shadow, a new OuterShadowEffect is appended to
        /// the shape's own list and returned; otherwise null means the shape has no shadow.
        /// </summary>
        private InnerShadowEffect GetOrCreateEffect(Shape shape, bool isCreate = false)
        {
            ref var effects = ref GetEffects(shape, _isText, isCreate);
            InnerShadowEffect effect;
            // An empty explicit list means the shape's look comes from the theme, so the shadow is
            // searched in a temporary list filled with the theme's effects; the shape's own list
            // stays empty, and the getters still report the theme shadow.
            if (effects.Length == 0)
            {
                var themeEffects = shape.ShapeProperties.GetThemeEffects(shape.WorksheetDrawing.Worksheet._workbook.Theme);
                // Starts at capacity 0 and takes the whole theme array; when the theme gives no
                // effects it stays empty and the search below returns null.
                var defaultEffects = new DynamicArray<Effect>(0);
                if (themeEffects != null)
                    defaultEffects.Add(themeEffects, 0, themeEffects.Length);
                // modifiable is true even for getters, so a theme shadow that is the same object
                // as the parent group's shadow would be cloned into this temporary list rather
                // than into the shape's list.
                effect = GetShadowEffect<InnerShadowEffect>(shape, ref defaultEffects, true);
            }
            else
            {
                // The shape has explicit effects, so only those are searched and the theme is
                // ignored, even when the explicit list holds no shadow. With modifiable true, a
                // getter on a shape that shares its parent group's shadow object replaces that
                // entry in the shape's own list with a clone.
                effect = GetShadowEffect<InnerShadowEffect>(shape, ref effects, true);
            }
            if (effect != null)
                return effect;
            // Reached only when no shadow was found. The new effect goes into the shape's own
            // list, not the temporary theme copy, so it becomes an explicit effect.
            if (isCreate)
            {
                effect = new OuterShadowEffect();
                effects.Add(effect);
                return effect;
            }
            return null;
        }

        /// <summary>
        /// Returns the first entry of type T in the list, or null when none matches. With
        /// modifiable true the caller intends to change the result, so a shadow shared with the
        /// parent group is first replaced by a clone in this list and the clone is returned.
        /// </summary>
        private T GetShadowEffect<T>(Shape shape, ref DynamicArray<Effect> effects, bool modifiable)
            where T : InnerShadowEffect
        {
            // Loops by Length over the backing _innerArray, so only the first Length slots are
            // looked at.
            int size = effects.Length;
            for (var i = 0; i < size; ++i)
            {
                var effect = effects._innerArray[i] as T;
                if (effect == null)
                    continue;
                // An entry whose exact type is ReflectionEffect is passed over while looking for a
                // general shadow type and the search goes on, so reflections are not returned as
                // shadows; a search for ReflectionEffect itself accepts them.
                if (typeof(T) == typeof(ReflectionEffect) || effect.GetType() != typeof(ReflectionEffect))
                {
                    if (modifiable)
                    {
                        // Only a GroupShape parent counts; a shape with any other parent, or none,
                        // keeps its effect as is.
                        var parent = shape._parent as GroupShape;
                        // The parent's shape-property effects are searched with modifiable false,
                        // so the check never clones at the parent level and does not climb
                        // further. If the parent's first match is the very same object, editing it
                        // here would also change the group's shadow, so a clone is written into
                        // this shape's slot and becomes the object returned and edited.
                        if (parent != null && GetShadowEffect<T>(parent, ref parent.ShapeProperties._effects, false) == effect)
                        {
                            //改effect的时候要克隆，
                            effect = (T)(effects._innerArray[i] = effect.Clone());
                        }
                    }
                    // Returns the first acceptable match; later entries of type T are never looked
                    // at, so a list with two shadows only ever has its first one read or edited.
                    return effect;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a PresetShadowEffect for a shadow type. A type that GetPresetShadow maps to
        /// Unspecified gets a plain OuterShadowEffect instead, so a preset with no kind is never
        /// returned.
        /// </summary>
        private OuterShadowEffect CreatePresetShadowEffect(ShadowType type)
        {
            var effect = new PresetShadowEffect
            {
                PresetShadow = GetPresetShadow(type)
            };
            if (effect.PresetShadow == PresetShadow.Unspecified)
                return new OuterShadowEffect();
            return effect;
        }

        /// <summary>
        /// Reads the first outer shadow, presets included, from the shape's explicit list only;
        /// unlike GetOrCreateEffect there is no theme fallback and no cloning, and plain inner
        /// shadows are skipped by the type filter.
        /// </summary>
        private OuterShadowEffect GetOuterEffect(Shape shape)
        {
            return GetShadowEffect<OuterShadowEffect>(shape, ref GetEffects(shape, _isText), false);
        }

        /// <summary>
        /// Applies one property change to a single shape. Hiding removes or hides the shadow and
        /// returns early; every other update gets a modifiable shadow, adding a default
        /// OuterShadowEffect when the list has none, and then changes it according to updateType.
        /// Called once per shape by the setter loop and the Increment methods.
        /// </summary>
        internal void SetShadowFormatInfor(Shape shape, UpdateShadowFormatType updateType, object value)
        {
            // A null shape is ignored rather than reported, so a caller looping over shapes goes
            // on with the rest.
            if (shape == null)
                return;

            // Hiding is handled apart from the general path so that switching a shadow off does
            // not first create a new one.
            if (updateType == UpdateShadowFormatType.Visible && !(bool)value)
            {
                // Creation is requested so that, in text mode, a text format exists to hold the
                // copied theme effects below.
                ref var effects = ref GetEffects(shape, _isText, true);
                if (effects._size > 0)
                {
                    // The shadow is only detached from this shape's list, not changed, so it is
                    // looked up with modifiable false and needs no clone even when the parent
                    // group holds the same object. A list with effects but no shadow is left as
                    // is.
                    var effect = GetShadowEffect<InnerShadowEffect>(shape, ref effects, false);
                    if (effect != null)
                    {
                        effects.Remove(effect);
                    }
                }
                else
                {
                    // The list is empty, so the shape follows the theme, and removing nothing
                    // would leave the theme shadow reported through the getters' theme fallback.
                    // Every theme effect is cloned into the explicit list, which ends that
                    // fallback, and the copied shadow is then hidden. With no theme effects, or
                    // none of them a shadow, the copies stay and nothing is hidden.
                    var defaultEffects = shape.ShapeProperties.GetThemeEffects(shape.WorksheetDrawing.Worksheet._workbook.Theme);
                    for (var i = 0; defaultEffects != null && i < defaultEffects.Length; i++)
                    {
                        effects.Add(defaultEffects[i].Clone());
                    }
                    // The search runs over the clones just added, so hiding changes only this
                    // shape's copy and never the theme's own effect objects.
                    var themeShadow = GetShadowEffect<InnerShadowEffect>(shape, ref effects, false);
                    if (themeShadow != null)
                        themeShadow.Visible = false;
                }
                return;
            }
            {
                // General path: the list is fetched with creation on, and the shadow with
                // modifiable true so a group-shared shadow is cloned before any property is
                // written.
                ref var effects = ref GetEffects(shape, _isText, true);
                var effect = GetShadowEffect<InnerShadowEffect>(shape, ref effects, true);
                // With no shadow in the explicit list, a default OuterShadowEffect is added, even
                // when the theme has a shadow; the theme's shadow values are not copied into it.
                if (effect == null)
                {
                    effect = new OuterShadowEffect();
                    effects.Add(effect);
                }
                // Null when the shadow is a plain inner one; the branches that touch outer-only
                // properties check this and do nothing for inner shadows.
                var outerEffect = effect as OuterShadowEffect;
                switch (updateType)
                {
                    case UpdateShadowFormatType.Blur:
                        // Blur maps straight onto Radius; the public setter has already dropped
                        // negative values.
                        effect.Radius = (double)value;
                        break;
                    case UpdateShadowFormatType.OffsetX:
                        {
                            // Only the X value changes here. The current Y offset is read back
                            // from this shape, and both values are turned back into one direction
                            // and distance.
                            TranslateEffectOffSet((double)value, GetOffsetY(shape), out var distance, out var direction);
                            effect.Direction = direction; effect.Distance = distance;
                        }
                        break;
                    case UpdateShadowFormatType.OffsetY:
                        {
                            // Mirror of the OffsetX case. The current X offset comes from this
                            // shape.
                            TranslateEffectOffSet(GetOffsetX(shape), (double)value, out var distance, out var direction);
                            effect.Direction = direction; effect.Distance = distance;
                        }
                        break;
                    // RotateWithShape exists only on outer shadows, so the value is silently
                    // dropped for a plain inner shadow.
                    case UpdateShadowFormatType.RotateWithShape:
                        if (outerEffect != null)
                            outerEffect.RotateWithShape = (bool)value;
                        break;
                    case UpdateShadowFormatType.Size:
                        // The percentage is stored as a factor on both axes, so Size 150 becomes
                        // 1.5 horizontally and vertically; the Size getter reads back only the
                        // horizontal factor times 100.
                        if (outerEffect != null)
                            outerEffect.HorizontalScalingFactor = outerEffect.VerticalScalingFactor = (double)value / 100;
                        break;
                    case UpdateShadowFormatType.Style:
                        // Switching to inner swaps the outer shadow for a new InnerShadowEffect
                        // appended at the end of the list. A shadow that is already inner
                        // (outerEffect null) is left unchanged.
                        if ((ShadowStyle)value == ShadowStyle.Inner)
                        {
                            if (outerEffect != null)
                            {
                                effects.Remove(outerEffect);
                                var innerEffect = new InnerShadowEffect();
                                // Only radius, visibility, color, direction and distance carry
                                // over; outer-only settings such as alignment, scaling, skew and
                                // RotateWithShape are dropped, and so is a preset's kind.
                                innerEffect.Radius = outerEffect.Radius;
                                innerEffect.Visible = outerEffect.Visible;
                                innerEffect.Color = outerEffect.Color;
                                innerEffect.Direction = outerEffect.Direction;
                                innerEffect.Distance = outerEffect.Distance;
                                effects.Add(innerEffect);
                            }
                        }
                        else if ((ShadowStyle)value == ShadowStyle.Outer || (ShadowStyle)value == ShadowStyle.OuterCenter)
                        {
                            // An inner or preset shadow is replaced with a fresh default
                            // OuterShadowEffect, so none of its radius, color or offset is kept. A
                            // plain outer shadow is kept as it is, including its alignment.
                            if (outerEffect == null || outerEffect is PresetShadowEffect)
                            {
                                effects.Remove(effect);
                                effect = new OuterShadowEffect();
                                effects.Add(effect);
                            }
                            // OuterCenter differs from Outer only by centering the alignment;
                            // choosing Outer afterwards does not reset an alignment set this way.
                            if ((ShadowStyle)value == ShadowStyle.OuterCenter)
                                ((OuterShadowEffect)effect).Alignment = RectAlignment.Center;
                        }
                        break;
                    case UpdateShadowFormatType.Transparency:
                        // The public setter has already turned transparency into opacity, so
                        // transparency 0.25 arrives here as 0.75. (double)value unboxes first
                        // because the boxed object holds a double, which cannot be unboxed
                        // straight to float. The color is read, transformed and written back to
                        // the effect.
                        var color = effect.Color;
                        color.Apply(new ColorTransform(ColorTransformType.Alpha, (float)(double)value));
                        effect.Color = color;
                        break;
                    case UpdateShadowFormatType.Type:
                        {
                            var type = (ShadowType)value;
                            var presetEffect = outerEffect as PresetShadowEffect;
                            // If the current shadow is a preset, only its kind is changed, via
                            // GetPresetShadow, and the effect object stays in its slot.
                            if (presetEffect != null)
                            {
                                presetEffect.PresetShadow = GetPresetShadow(type);
                                // This return leaves the whole method, not just the switch;
                                // nothing follows the switch, so no later step is skipped.
                                return;
                            }
                            // Both helpers remove the current shadow and rebuild it from the type;
                            // they differ in the fixed values chosen for some types.
                            if (_isText)
                            {
                                UpdateTextShadowFormat(type, ref effects, ref effect);
                            }
                            else
                            {
                                UpdateShapeShadowFormat(type, ref effects, ref effect);
                            }
                        }
                        break;
                    case UpdateShadowFormatType.Visible:
                        effect.Visible = (bool)value;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Replaces the current shadow of a text effect list with one built from a ShadowType. The
        /// branches depend on the declared order of ShadowType: values up to Shadow20 become preset
        /// effects, Shadow21 to Shadow29 outer shadows, Shadow30 to Shadow38 inner shadows, and
        /// Shadow39 and later outer shadows with skew and scaling. GetTextShadowType recognizes the
        /// parameter sets written here.
        /// </summary>
        private void UpdateTextShadowFormat(ShadowType shadowType, ref DynamicArray<Effect> effects, ref InnerShadowEffect effect)
        {
            var outerEffect = effect as OuterShadowEffect;
            // The old shadow is removed before anything is added, so the list does not end up
            // holding both the old and the new shadow.
            effects.Remove(effect);
            // Preset range: a preset effect is appended, then every preset effect in the list, the
            // new one and any other, is set to the kind for shadowType.
            if (shadowType <= ShadowType.Shadow20)
            {
                // CreatePresetShadowEffect is typed as OuterShadowEffect, so outerEffect holds a
                // preset or, for a type without a preset kind, a plain outer shadow.
                outerEffect = CreatePresetShadowEffect(shadowType);
                effects.Add(outerEffect);
                int count = effects.Length;
                bool found = false;
                for (var i = 0; i < count; i++)
                {
                    var presetEffect = effects._innerArray[i] as PresetShadowEffect;
                    if (presetEffect != null)
                    {
                        presetEffect.PresetShadow = GetPresetShadow(shadowType);
                        found = true;
                    }
                }
                // found stays false only when CreatePresetShadowEffect fell back to a plain outer
                // shadow and no other preset was already in the list; then the whole list, other
                // effects included, is cleared and one plain outer shadow is left.
                if (!found)
                {
                    effects.Clear();
                    effects.Add(CreatePresetShadowEffect(shadowType));
                }
            }
            else
            {
                // Shadow21 to Shadow29: an outer shadow colored from the theme's Text1 with alpha
                // 102 and a LuminanceModulation transform of 35000.
                if (shadowType < ShadowType.Shadow30)
                {
                    outerEffect = new OuterShadowEffect();
                    SchemeColor color = outerEffect.Color;
                    color.InternalAlpha = 102;
                    // `with` takes the Text1 theme color and sets only its alpha, so of the
                    // effect's default color only the alpha set above survives.
                    color = SchemeColor.CreateThemeColor(SchemeThemeColors.Text1) with { InternalAlpha = color.InternalAlpha };
                    color.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 35000));
                    outerEffect.Color = color;
                    effects.Add(outerEffect);
                }
                else if (shadowType < ShadowType.Shadow39)
                {
                    // Shadow30 to Shadow38: effect itself is replaced by a new inner shadow, and
                    // the switch below writes to effect, not outerEffect, which here still holds
                    // the cast of the removed shadow.
                    effect = new InnerShadowEffect();
                    SchemeColor color = effect.Color;
                    // Shadow34 keeps whatever alpha the new inner effect's default color has; the
                    // other inner types use 128.
                    if (shadowType != ShadowType.Shadow34)
                    {
                        color.InternalAlpha = 128;
                    }
                    color = SchemeColor.CreateThemeColor(SchemeThemeColors.Text1) with { InternalAlpha = color.InternalAlpha };
                    color.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 35000));
                    effect.Color = color;
                    effects.Add(effect);
                }
                else
                {
                    // Shadow39 and later: an outer shadow with alpha 82 for text; the shape
                    // version uses other alphas.
                    outerEffect = new OuterShadowEffect();
                    SchemeColor color = outerEffect.Color;
                    color.InternalAlpha = 82;
                    color = SchemeColor.CreateThemeColor(SchemeThemeColors.Text1) with { InternalAlpha = color.InternalAlpha };
                    color.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 35000));
                    outerEffect.Color = color;
                    effects.Add(outerEffect);
                }
                // This assigns through the public RotateWithShape property, so it runs the whole
                // setter path: every shape in _shapes, not only the one being rebuilt, goes
                // through the RotateWithShape update, with its NotifyUI calls and cache clearing.
                // That update sets false on each shape's first shadow when it is an outer one and
                // adds a default outer shadow to a shape that has none.
                RotateWithShape = false;
                // Only the case matching the type created above writes parameters, and each case
                // writes to the object just added to the list.
                switch (shadowType)
                {
                    // Shadow21 to Shadow29 set all nine outer parameters and Visible, which are
                    // exactly the fields GetTextShadowType compares to recognize them. The cases
                    // differ essentially in alignment and direction, except Shadow25, which is
                    // centered with no distance and a 1.02 scale.
                    case ShadowType.Shadow21:
                        {
                            outerEffect.Alignment = RectAlignment.TopLeft;
                            outerEffect.Direction = 45;
                            outerEffect.Distance = 4;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.Radius = 5.333333333333333;
                            outerEffect.RotateWithShape = false;
                            outerEffect.VerticalScalingFactor = 1;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow22:
                        {
                            outerEffect.Alignment = RectAlignment.Top;
                            outerEffect.Direction = 90;
                            outerEffect.Distance = 4;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.Radius = 5.333333333333333;
                            outerEffect.RotateWithShape = false;
                            outerEffect.VerticalScalingFactor = 1;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow23:
                        {
                            outerEffect.Alignment = RectAlignment.TopRight;
                            outerEffect.Direction = 135;
                            outerEffect.Distance = 4;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.Radius = 5.333333333333334;
                            outerEffect.RotateWithShape = false;
                            outerEffect.VerticalScalingFactor = 1;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow24:
                        {
                            outerEffect.Alignment = RectAlignment.Left;
                            outerEffect.Direction = 0;
                            outerEffect.Distance = 4;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.Radius = 5.333333333333333;
                            outerEffect.RotateWithShape = false;
                            outerEffect.VerticalScalingFactor = 1;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow25:
                        {
                            outerEffect.Alignment = RectAlignment.Center;
                            outerEffect.Direction = 0;
                            outerEffect.Distance = 0;
                            outerEffect.HorizontalScalingFactor = 1.02;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.Radius = 6.666666666666667;
                            outerEffect.RotateWithShape = false;
                            outerEffect.VerticalScalingFactor = 1.02;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow26:
                        {
                            outerEffect.Alignment = RectAlignment.Right;
                            outerEffect.Direction = 180;
                            outerEffect.Distance = 4;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.Radius = 5.333333333333333;
                            outerEffect.RotateWithShape = false;
                            outerEffect.VerticalScalingFactor = 1;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow27:
                        {
                            outerEffect.Alignment = RectAlignment.BottomLeft;
                            outerEffect.Direction = 315;
                            outerEffect.Distance = 4;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.Radius = 5.333333333333333;
                            outerEffect.RotateWithShape = false;
                            outerEffect.VerticalScalingFactor = 1;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow28:
                        {
                            outerEffect.Alignment = RectAlignment.Bottom;
                            outerEffect.Direction = 270;
                            outerEffect.Distance = 4;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.Radius = 5.333333333333333;
                            outerEffect.RotateWithShape = false;
                            outerEffect.VerticalScalingFactor = 1;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow29:
                        {
                            outerEffect.Alignment = RectAlignment.BottomRight;
                            outerEffect.Direction = 225;
                            outerEffect.Distance = 4;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.Radius = 5.333333333333333;
                            outerEffect.RotateWithShape = false;
                            outerEffect.VerticalScalingFactor = 1;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Visible = true;
                        }
                        break;
                    // Inner cases write only direction, distance, radius and Visible on the new
                    // inner effect; all but Shadow34 share distance 5.333333333333333 and radius
                    // 6.666666666666667 and differ only in direction.
                    case ShadowType.Shadow30:
                        {
                            effect.Direction = 225;
                            effect.Distance = 5.333333333333333;
                            effect.Radius = 6.666666666666667;
                            effect.Visible = true;
                            break;
                        }
                    case ShadowType.Shadow31:
                        {
                            effect.Direction = 270;
                            effect.Distance = 5.333333333333333;
                            effect.Radius = 6.666666666666667;
                            effect.Visible = true;
                            break;
                        }
                    case ShadowType.Shadow32:
                        {
                            effect.Direction = 315;
                            effect.Distance = 5.333333333333333;
                            effect.Radius = 6.666666666666667;
                            effect.Visible = true;
                            break;
                        }
                    case ShadowType.Shadow33:
                        {
                            effect.Direction = 180;
                            effect.Distance = 5.333333333333333;
                            effect.Radius = 6.666666666666667;
                            effect.Visible = true;
                            break;
                        }
                    // Shadow34 is the one inner type with zero distance and radius 12;
                    // GetTextShadowType tests it before Shadow35, which shares direction 0.
                    case ShadowType.Shadow34:
                        {
                            effect.Direction = 0;
                            effect.Distance = 0;
                            effect.Radius = 12;
                            effect.Visible = true;
                            break;
                        }
                    case ShadowType.Shadow35:
                        {
                            effect.Direction = 0;
                            effect.Distance = 5.333333333333333;
                            effect.Radius = 6.666666666666667;
                            effect.Visible = true;
                            break;
                        }
                    case ShadowType.Shadow36:
                        {
                            effect.Direction = 135;
                            effect.Distance = 5.333333333333333;
                            effect.Radius = 6.666666666666667;
                            effect.Visible = true;
                            break;
                        }
                    case ShadowType.Shadow37:
                        {
                            effect.Direction = 90;
                            effect.Distance = 5.333333333333333;
                            effect.Radius = 6.666666666666667;
                            effect.Visible = true;
                            break;
                        }
                    case ShadowType.Shadow38:
                        {
                            effect.Direction = 45;
                            effect.Distance = 5.333333333333333;
                            effect.Radius = 6.666666666666667;
                            effect.Visible = true;
                            break;
                        }
                    // Shadow39 to Shadow43 set neither Visible nor RotateWithShape in their cases,
                    // and GetTextShadowType does not compare those two fields for these types.
                    case ShadowType.Shadow39:
                        {
                            outerEffect.Radius = 6.29994750656168;
                            outerEffect.Direction = 128;
                            outerEffect.Distance = 32.5;
                            outerEffect.HorizontalSkew = 21.67;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.VerticalScalingFactor = 0.3;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Alignment = RectAlignment.Center;
                            break;
                        }
                    case ShadowType.Shadow40:
                        {
                            outerEffect.Radius = 6.306666666666667;
                            outerEffect.Direction = 250;
                            outerEffect.Distance = 21.06666666666667;
                            outerEffect.HorizontalSkew = -30;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.VerticalScalingFactor = 0.3;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Alignment = RectAlignment.BottomLeft;
                        }
                        break;
                    case ShadowType.Shadow41:
                        {
                            outerEffect.Radius = 7.88;
                            outerEffect.Direction = 90;
                            outerEffect.Distance = 4;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.VerticalScalingFactor = -0.2;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Alignment = RectAlignment.Bottom;
                            // Shadow41, Shadow42 and Shadow43 also write _e.Alpha;
                            // GetTextShadowType recognizes them partly by Color.Alpha being 64 for
                            // Shadow41 and 51 for the other two.
                            outerEffect._e.Alpha = 64;
                        }
                        break;
                    case ShadowType.Shadow42:
                        {
                            outerEffect.Radius = 6.30666666666666;
                            outerEffect.Direction = 25;
                            outerEffect.Distance = 0;
                            outerEffect.HorizontalSkew = 13.34;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.VerticalScalingFactor = -0.3;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Alignment = RectAlignment.BottomLeft;
                            outerEffect._e.Alpha = 51;
                        }
                        break;
                    case ShadowType.Shadow43:
                        {
                            outerEffect.Radius = 6.30666666666666;
                            outerEffect.Direction = 33;
                            outerEffect.Distance = 0;
                            outerEffect.HorizontalSkew = -13.34;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.VerticalScalingFactor = -0.3;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Alignment = RectAlignment.BottomLeft;
                            outerEffect._e.Alpha = 51;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Same structure as UpdateTextShadowFormat for shape-level effects: preset handling and
        /// the Shadow21 to Shadow38 colors and parameters are nearly the same, while Shadow39 and
        /// later use different alphas, radii, skews, distances and alignments. GetShapeShadowType
        /// recognizes the values written here.
        /// </summary>
        private void UpdateShapeShadowFormat(ShadowType shadowType, ref DynamicArray<Effect> effects, ref InnerShadowEffect effect)
        {
            var outerEffect = effect as OuterShadowEffect;
            // As in the text version, the old shadow is removed before the replacement is added.
            effects.Remove(effect);
            if (shadowType <= ShadowType.Shadow20)
            {
                outerEffect = CreatePresetShadowEffect(shadowType);
                effects.Add(outerEffect);
                int count = effects.Length;
                bool found = false;
                for (var i = 0; i < count; i++)
                {
                    var presetEffect = effects._innerArray[i] as PresetShadowEffect;
                    if (presetEffect != null)
                    {
                        presetEffect.PresetShadow = GetPresetShadow(shadowType);
                        found = true;
                    }
                }
                // As in the text version, clearing happens only when the type has no preset kind
                // and no other preset was already in the list; then every other effect goes too.
                if (!found)
                {
                    effects.Clear();
                    effects.Add(CreatePresetShadowEffect(shadowType));
                }
            }
            else
            {
                // Shadow21 to Shadow29 get the same Text1-based color with alpha 102 and luminance
                // modulation 35000 as in the text version.
                if (shadowType < ShadowType.Shadow30)
                {
                    outerEffect = new OuterShadowEffect();
                    SchemeColor color = outerEffect.Color;
                    color.InternalAlpha = 102;
                    color = SchemeColor.CreateThemeColor(SchemeThemeColors.Text1) with { InternalAlpha = color.InternalAlpha };
                    color.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 35000));
                    outerEffect.Color = color;
                    effects.Add(outerEffect);
                }
                else if (shadowType < ShadowType.Shadow39)
                {
                    // Inner types behave as in the text version, with alpha 128 except for
                    // Shadow34.
                    effect = new InnerShadowEffect();
                    SchemeColor color = effect.Color;
                    if (shadowType != ShadowType.Shadow34)
                    {
                        color.InternalAlpha = 128;
                    }
                    color = SchemeColor.CreateThemeColor(SchemeThemeColors.Text1) with { InternalAlpha = color.InternalAlpha };
                    color.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 35000));
                    effect.Color = color;
                    effects.Add(effect);
                }
                else
                {
                    outerEffect = new OuterShadowEffect();
                    SchemeColor color = outerEffect.Color;
                    // Shadow41 gets alpha 38 and the others get 51, the same numbers
                    // GetShapeShadowType compares with Color.Alpha for Shadow41 to Shadow43.
                    if (shadowType == ShadowType.Shadow41)
                    {
                        color.InternalAlpha = 38;
                    }
                    else
                    {
                        color.InternalAlpha = 51;
                    }
                    color = SchemeColor.CreateThemeColor(SchemeThemeColors.Text1) with { InternalAlpha = color.InternalAlpha };
                    color.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 35000));
                    outerEffect.Color = color;
                    effects.Add(outerEffect);
                }
                // As in the text version, this runs the full RotateWithShape setter over every
                // shape in _shapes.
                RotateWithShape = false;
                switch (shadowType)
                {
                    case ShadowType.Shadow21:
                        {
                            outerEffect.Alignment = RectAlignment.TopLeft;
                            outerEffect.Direction = 45;
                            outerEffect.Distance = 4;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.Radius = 5.333333333333333;
                            outerEffect.RotateWithShape = false;
                            outerEffect.VerticalScalingFactor = 1;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow22:
                        {
                            outerEffect.Alignment = RectAlignment.Top;
                            outerEffect.Direction = 90;
                            outerEffect.Distance = 4;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.Radius = 5.333333333333333;
                            outerEffect.RotateWithShape = false;
                            outerEffect.VerticalScalingFactor = 1;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow23:
                        {
                            outerEffect.Alignment = RectAlignment.TopRight;
                            outerEffect.Direction = 135;
                            outerEffect.Distance = 4;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.Radius = 5.333333333333333;
                            outerEffect.RotateWithShape = false;
                            outerEffect.VerticalScalingFactor = 1;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow24:
                        {
                            outerEffect.Alignment = RectAlignment.Left;
                            outerEffect.Direction = 0;
                            outerEffect.Distance = 4;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.Radius = 5.333333333333333;
                            outerEffect.RotateWithShape = false;
                            outerEffect.VerticalScalingFactor = 1;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow25:
                        {
                            outerEffect.Alignment = RectAlignment.Center;
                            outerEffect.Direction = 0;
                            outerEffect.Distance = 0;
                            outerEffect.HorizontalScalingFactor = 1.02;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.Radius = 6.666666666666667;
                            outerEffect.RotateWithShape = false;
                            outerEffect.VerticalScalingFactor = 1.02;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow26:
                        {
                            outerEffect.Alignment = RectAlignment.Right;
                            outerEffect.Direction = 180;
                            outerEffect.Distance = 4;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.Radius = 5.333333333333333;
                            outerEffect.RotateWithShape = false;
                            outerEffect.VerticalScalingFactor = 1;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow27:
                        {
                            outerEffect.Alignment = RectAlignment.BottomLeft;
                            outerEffect.Direction = 315;
                            outerEffect.Distance = 4;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.Radius = 5.333333333333333;
                            outerEffect.RotateWithShape = false;
                            outerEffect.VerticalScalingFactor = 1;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow28:
                        {
                            outerEffect.Alignment = RectAlignment.Bottom;
                            outerEffect.Direction = 270;
                            outerEffect.Distance = 4;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.Radius = 5.333333333333333;
                            outerEffect.RotateWithShape = false;
                            outerEffect.VerticalScalingFactor = 1;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow29:
                        {
                            outerEffect.Alignment = RectAlignment.BottomRight;
                            outerEffect.Direction = 225;
                            outerEffect.Distance = 4;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.Radius = 5.333333333333333;
                            outerEffect.RotateWithShape = false;
                            outerEffect.VerticalScalingFactor = 1;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow30:
                        {
                            effect.Direction = 225;
                            effect.Distance = 5.333333333333333;
                            effect.Radius = 6.666666666666667;
                            effect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow31:
                        {
                            effect.Direction = 270;
                            effect.Distance = 5.333333333333333;
                            effect.Radius = 6.666666666666667;
                            effect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow32:
                        {
                            effect.Direction = 315;
                            effect.Distance = 5.333333333333333;
                            effect.Radius = 6.666666666666667;
                            effect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow33:
                        {
                            effect.Direction = 180;
                            effect.Distance = 5.333333333333333;
                            effect.Radius = 6.666666666666667;
                            effect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow34:
                        {
                            effect.Direction = 0;
                            effect.Distance = 0;
                            effect.Radius = 12;
                            effect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow35:
                        {
                            effect.Direction = 0;
                            effect.Distance = 5.333333333333333;
                            effect.Radius = 6.666666666666667;
                            effect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow36:
                        {
                            effect.Direction = 135;
                            effect.Distance = 5.333333333333333;
                            effect.Radius = 6.666666666666667;
                            effect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow37:
                        {
                            effect.Direction = 90;
                            effect.Distance = 5.333333333333333;
                            effect.Radius = 6.666666666666667;
                            effect.Visible = true;
                        }
                        break;
                    case ShadowType.Shadow38:
                        {
                            effect.Direction = 45;
                            effect.Distance = 5.333333333333333;
                            effect.Radius = 6.666666666666667;
                            effect.Visible = true;
                        }
                        break;
                    // Shape-level Shadow39 and Shadow40 mirror each other: radius 8, no distance,
                    // skew plus or minus 20, vertical scale 0.23, directions 225 and 315, and
                    // bottom-right or bottom-left alignment.
                    case ShadowType.Shadow39:
                        {
                            outerEffect.Radius = 8;
                            outerEffect.Direction = 225;
                            outerEffect.Distance = 0;
                            outerEffect.HorizontalSkew = 20;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.VerticalScalingFactor = 0.23;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Alignment = RectAlignment.BottomRight;
                            break;
                        }
                    case ShadowType.Shadow40:
                        {
                            outerEffect.Radius = 8;
                            outerEffect.Direction = 315;
                            outerEffect.Distance = 0;
                            outerEffect.HorizontalSkew = -20;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.VerticalScalingFactor = 0.23;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Alignment = RectAlignment.BottomLeft;
                            break;
                        }
                    // Among Shadow39 to Shadow43 only Shadow41 sets a horizontal scale other than
                    // 1 (0.9), so the Size getter reports 90 for it. Its distance literal is
                    // compared with == in GetShapeShadowType, which matches because the same
                    // literal is written here.
                    case ShadowType.Shadow41:
                        {
                            outerEffect.Radius = 16;
                            outerEffect.Direction = 90;
                            outerEffect.Distance = 33.333333333333336;
                            outerEffect.HorizontalSkew = 0;
                            outerEffect.HorizontalScalingFactor = 0.9;
                            outerEffect.VerticalScalingFactor = -0.19;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Alignment = RectAlignment.Bottom;
                            outerEffect._e.Alpha = 38;
                        }
                        break;
                    // Shadow42 and Shadow43 mirror each other in direction, skew sign and
                    // alignment, and both write _e.Alpha 51.
                    case ShadowType.Shadow42:
                        {
                            outerEffect.Radius = 8;
                            outerEffect.Direction = 135;
                            outerEffect.Distance = 1.3333333333333333;
                            outerEffect.HorizontalSkew = 13.34;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.VerticalScalingFactor = -0.23;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Alignment = RectAlignment.BottomRight;
                            outerEffect._e.Alpha = 51;
                            break;
                        }
                    case ShadowType.Shadow43:
                        {
                            outerEffect.Radius = 8;
                            outerEffect.Direction = 45;
                            outerEffect.Distance = 1.3333333333333333;
                            outerEffect.HorizontalSkew = -13.34;
                            outerEffect.HorizontalScalingFactor = 1;
                            outerEffect.VerticalScalingFactor = -0.23;
                            outerEffect.VerticalSkew = 0;
                            outerEffect.Alignment = RectAlignment.BottomLeft;
                            outerEffect._e.Alpha = 51;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Turns a Cartesian offset into the whole-degree direction and distance the effects store.
        /// Atan2 gives radians in (−π, π], converted to degrees; negative angles get 360 added. For
        /// x 3 and y 4: 53.13° rounds to 53 and distance is 5; reading back gives 5·cos 53° ≈ 3.009
        /// and 5·sin 53° ≈ 3.993, so a set offset can come back slightly changed. For x −1 and y
        /// −1: −135° becomes 225, distance about 1.414. A zero offset gives direction 0 and
        /// distance 0.
        /// </summary>
        private void TranslateEffectOffSet(double offSetX, double offSetY, out double distance, out double direction)
        {
            direction = (Math.Atan2(offSetY, offSetX)) * 180 / Math.PI;
            // Rounding comes after the wrap, so an angle such as 359.6 rounds up to 360 rather
            // than to 0; cosine and sine give the same result for both.
            direction = Math.Round(direction < 0 ? direction + 360 : direction, MidpointRounding.AwayFromZero);
            distance = Math.Sqrt(offSetX * offSetX + offSetY * offSetY);
        }

        /// <summary>
        /// Applies one update to every shape: index 0 first, then each following index until the
        /// count is reached, each shape being handled on its own by the per-shape overload.
        /// </summary>
        private void SetShadowFormatInfor(UpdateShadowFormatType updateType, object value)
        {
            var shape = _shapes[0];
            var size = _shapes == null ? 0 : _shapes.Length;
            var i = 0;
            while (true)
            {
                // In text mode a shape without text support is skipped entirely, with no UI
                // notification.
                if (!_isText || shape.IsSupportedText())
                {
                    // The edit is bracketed by NotifyUI with false before and true after, and the
                    // cached painting layout is cleared between the edit and the closing call.
                    shape.NotifyUI(false, true, true);
                    SetShadowFormatInfor(shape, updateType, value);
                    shape.ClearCachePaintingLayout();
                    shape.NotifyUI(true, true, true);
                }
                // Pre-increment stops the loop once every index below size has been handled; with
                // one shape it runs exactly once.
                if (++i >= size)
                {
                    break;
                }
                shape = _shapes[i];
            }
        }


        /// <summary>
        /// Reports the first shape's shadow radius, taken from the theme when the shape has no
        /// explicit effects, or 0 with no shadow at all.
        /// </summary>
        public double Blur
        {
            get
            {
                var shape = _shapes[0];
                var effect = GetOrCreateEffect(shape);
                if (effect != null)
                {
                    return effect.Radius;
                }
                return 0D;
            }
            set
            {
                // Negative values are ignored without an error; zero is accepted.
                if (value >= 0D)
                {
                    SetShadowFormatInfor(UpdateShadowFormatType.Blur, value);
                }
            }
        }

        /// <summary>
        /// Each read builds a new ColorFormatImpl over all shapes; when the first shape has no
        /// shadow, a new OuterShadowEffect that belongs to no list is passed instead of null.
        /// </summary>
        public IColorFormat ForeColor
        {
            get
            {
                var shape = _shapes[0];
                var effect = GetOrCreateEffect(shape);
                var value = new ColorFormatImpl(_shapes, effect ?? new OuterShadowEffect(), _isText);
                return value;
            }
        }

        /// <summary>
        /// Projects the polar offset onto the X axis with the direction in degrees: direction 225
        /// and distance 4 give 4·cos 225° ≈ −2.83. Used by the getters and by the OffsetY update,
        /// which needs the current X when only Y is set.
        /// </summary>
        private double GetOffsetX(Shape shape)
        {
            var effect = GetOrCreateEffect(shape);
            if (effect != null)
            {
                return effect.Distance * Math.Cos(effect.Direction * Math.PI / 180);
            }
            return 0D;
        }

        /// <summary>
        /// Setting OffsetX keeps each shape's own current Y and recomputes direction and distance
        /// from the pair.
        /// </summary>
        public double OffsetX
        {
            get
            {
                return GetOffsetX(_shapes[0]);
            }

            set
            {
                SetShadowFormatInfor(UpdateShadowFormatType.OffsetX, value);
            }
        }

        /// <summary>
        /// Y counterpart of GetOffsetX using sine: direction 90 and distance 4 give Y 4 and X about
        /// 0, and direction 225 with distance 4 gives Y ≈ −2.83.
        /// </summary>
        private double GetOffsetY(Shape shape)
        {
            var effect = GetOrCreateEffect(shape);
            if (effect != null)
            {
                return effect.Distance * Math.Sin(effect.Direction * Math.PI / 180);
            }
            return 0D;
        }

        /// <summary>
        /// Setting OffsetY keeps each shape's own current X.
        /// </summary>
        public double OffsetY
        {
            get
            {
                return GetOffsetY(_shapes[0]);
            }

            set
            {
                SetShadowFormatInfor(UpdateShadowFormatType.OffsetY, value);
            }
        }

        /// <summary>
        /// Read from the explicit list only: a shape with an empty explicit list reports false even
        /// if its theme has a shadow, and so does a shape whose shadow is plain inner.
        /// </summary>
        public bool RotateWithShape
        {
            get
            {
                var shape = _shapes[0];
                var effect = GetOuterEffect(shape);
                if (effect != null)
                {
                    return effect.RotateWithShape;
                }
                return false;
            }
            set
            {
                SetShadowFormatInfor(UpdateShadowFormatType.RotateWithShape, value);
            }
        }

        /// <summary>
        /// Reports the horizontal scaling factor as a percentage, from the explicit list only; a
        /// factor of 1 reads as 100, and the getter returns 0 when no outer shadow is found.
        /// </summary>
        public double Size
        {
            get
            {
                var shape = _shapes[0];
                var effect = GetOuterEffect(shape);
                if (effect != null)
                {
                    return effect.HorizontalScalingFactor * 100;
                }
                return 0D;
            }
            set
            {
                // Negative sizes are ignored; there is no upper bound.
                if (value >= 0D)
                {
                    SetShadowFormatInfor(UpdateShadowFormatType.Size, value);
                }
            }
        }

        /// <summary>
        /// With no shadow at all the getter still reports Outer; only a plain inner shadow reports
        /// Inner, and OuterCenter is never reported, even after it was set.
        /// </summary>
        public ShadowStyle Style
        {
            get
            {
                var shape = _shapes[0];
                var effect = GetOrCreateEffect(shape);
                // A preset or plain outer shadow reads as Outer.
                if (effect != null && !(effect is OuterShadowEffect))
                {
                    return ShadowStyle.Inner;
                }
                return ShadowStyle.Outer;
            }
            set
            {
                SetShadowFormatInfor(UpdateShadowFormatType.Style, value);
            }
        }

        /// <summary>
        /// Alpha is read as a color transform value, defaulting to 1 when none is present, and
        /// turned into transparency: alpha 0.75 reads as 0.25, and a color with no alpha transform
        /// reads as 0.
        /// </summary>
        public double Transparency
        {
            get
            {
                var shape = _shapes[0];
                var effect = GetOrCreateEffect(shape);
                if (effect != null)
                {
                    return 1 - effect.Color.GetColorTransformValue(ColorTransformType.Alpha, 1d);
                }
                return 0D;
            }
            set
            {
                // Values outside 0 to 1 are ignored; the value passed on is opacity, 1 minus
                // transparency.
                if (value >= 0D && value <= 1)
                {
                    SetShadowFormatInfor(UpdateShadowFormatType.Transparency, 1 - value);
                }
            }
        }

        /// <summary>
        /// Maps a text shadow back to a ShadowType by comparing its parameters with those written
        /// by UpdateTextShadowFormat; an effect matching no set gives Unspecified. Some values are
        /// compared with == and others through ReflectionFormatImpl.DoubleEquals.
        /// </summary>
        private ShadowType GetTextShadowType(InnerShadowEffect effect)
        {
            if (effect == null)
                return ShadowType.Unspecified;
            var type = ShadowType.Unspecified;
            var outerEffect = effect as OuterShadowEffect;
            if (outerEffect != null)
            {
                // The outer chain checks Shadow21 to Shadow29 first, each needing every outer
                // parameter plus Visible on and RotateWithShape off, then Shadow39 to Shadow43,
                // which compare neither of those two fields.
                if (outerEffect.Alignment == RectAlignment.TopLeft && outerEffect.Direction == 45
                     && outerEffect.Distance == 4 && outerEffect.HorizontalScalingFactor == 1
                     && outerEffect.HorizontalSkew == 0 && ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 5.333333333333333, 1)
                     && !outerEffect.RotateWithShape && outerEffect.VerticalScalingFactor == 1
                     && outerEffect.VerticalSkew == 0 && outerEffect.Visible)
                {
                    type = ShadowType.Shadow21;
                }
                else if (outerEffect.Alignment == RectAlignment.Top && outerEffect.Direction == 90
                  && outerEffect.Distance == 4 && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.HorizontalSkew == 0 && ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 5.333333333333333, 1)
                  && !outerEffect.RotateWithShape && outerEffect.VerticalScalingFactor == 1
                  && outerEffect.VerticalSkew == 0 && outerEffect.Visible)
                {
                    type = ShadowType.Shadow22;
                }
                else if (outerEffect.Alignment == RectAlignment.TopRight && outerEffect.Direction == 135
                  && outerEffect.Distance == 4 && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.HorizontalSkew == 0 && ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 5.333333333333333, 1)
                  && !outerEffect.RotateWithShape && outerEffect.VerticalScalingFactor == 1
                  && outerEffect.VerticalSkew == 0 && outerEffect.Visible)
                {
                    type = ShadowType.Shadow23;
                }
                else if (outerEffect.Alignment == RectAlignment.Left && outerEffect.Direction == 0
                  && outerEffect.Distance == 4 && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.HorizontalSkew == 0 && ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 5.333333333333333, 1)
                  && !outerEffect.RotateWithShape && outerEffect.VerticalScalingFactor == 1
                  && outerEffect.VerticalSkew == 0 && outerEffect.Visible)
                {
                    type = ShadowType.Shadow24;
                }
                else if (outerEffect.Alignment == RectAlignment.Center && outerEffect.Direction == 0
                  && outerEffect.Distance == 0 && outerEffect.HorizontalScalingFactor == 1.02
                  && outerEffect.HorizontalSkew == 0 && ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 6.666666666666667, 1)
                  && !outerEffect.RotateWithShape && outerEffect.VerticalScalingFactor == 1.02
                  && outerEffect.VerticalSkew == 0 && outerEffect.Visible)
                {
                    type = ShadowType.Shadow25;
                }
                else if (outerEffect.Alignment == RectAlignment.Right && outerEffect.Direction == 180
                  && outerEffect.Distance == 4 && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.HorizontalSkew == 0 && ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 5.333333333333333, 1)
                  && !outerEffect.RotateWithShape && outerEffect.VerticalScalingFactor == 1
                  && outerEffect.VerticalSkew == 0 && outerEffect.Visible)
                {
                    type = ShadowType.Shadow26;
                }
                else if (outerEffect.Alignment == RectAlignment.BottomLeft && outerEffect.Direction == 315
                  && outerEffect.Distance == 4 && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.HorizontalSkew == 0 && ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 5.333333333333333, 1)
                  && !outerEffect.RotateWithShape && outerEffect.VerticalScalingFactor == 1
                  && outerEffect.VerticalSkew == 0 && outerEffect.Visible)
                {
                    type = ShadowType.Shadow27;
                }
                else if (outerEffect.Alignment == RectAlignment.Bottom && outerEffect.Direction == 270
                  && outerEffect.Distance == 4 && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.HorizontalSkew == 0 && ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 5.333333333333333, 1)
                  && !outerEffect.RotateWithShape && outerEffect.VerticalScalingFactor == 1
                  && outerEffect.VerticalSkew == 0 && outerEffect.Visible)
                {
                    type = ShadowType.Shadow28;
                }
                else if (outerEffect.Alignment == RectAlignment.BottomRight && outerEffect.Direction == 225
                  && outerEffect.Distance == 4 && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.HorizontalSkew == 0 && ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 5.333333333333333, 1)
                  && !outerEffect.RotateWithShape && outerEffect.VerticalScalingFactor == 1
                  && outerEffect.VerticalSkew == 0 && outerEffect.Visible)
                {
                    type = ShadowType.Shadow29;
                }
                else if (ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 6.29994750656168, 1) && outerEffect.Direction == 128
                  && outerEffect.Distance == 32.5
                  && outerEffect.HorizontalSkew == 21.67
                  && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.VerticalScalingFactor == 0.3
                  && outerEffect.VerticalSkew == 0
                  && outerEffect.Alignment == RectAlignment.Center)
                {
                    type = ShadowType.Shadow39;
                }
                else if (ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 6.306666666666667, 1) && outerEffect.Direction == 250
                  && ReflectionFormatImpl.DoubleEquals(outerEffect.Distance, 21.06666666666667, 1)
                  && outerEffect.HorizontalSkew == -30
                  && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.VerticalScalingFactor == 0.3
                  && outerEffect.VerticalSkew == 0
                  && outerEffect.Alignment == RectAlignment.BottomLeft)
                {
                    type = ShadowType.Shadow40;
                }
                else if (outerEffect.Radius == 7.88 && outerEffect.Direction == 90
                  && outerEffect.Distance == 4
                  && outerEffect.HorizontalSkew == 0
                  && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.VerticalScalingFactor == -0.2
                  && outerEffect.VerticalSkew == 0
                  && outerEffect.Alignment == RectAlignment.Bottom
                  && outerEffect.Color.Alpha == 64)
                {
                    type = ShadowType.Shadow41;
                }
                else if (ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 6.30666666666666, 1) && outerEffect.Direction == 25
                  && outerEffect.Distance == 0
                  && outerEffect.HorizontalSkew == 13.34
                  && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.VerticalScalingFactor == -0.3
                  && outerEffect.VerticalSkew == 0
                  && outerEffect.Alignment == RectAlignment.BottomLeft
                  && outerEffect.Color.Alpha == 51)
                {
                    type = ShadowType.Shadow42;
                }
                else if (ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 6.30666666666666, 1) && outerEffect.Direction == 33
                  && outerEffect.Distance == 0
                  && outerEffect.HorizontalSkew == -13.34
                  && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.VerticalScalingFactor == -0.3
                  && outerEffect.VerticalSkew == 0
                  && outerEffect.Alignment == RectAlignment.BottomLeft
                  && outerEffect.Color.Alpha == 51)
                {
                    type = ShadowType.Shadow43;
                }
            }
            // This chain runs for every effect, outer ones included, because OuterShadowEffect is
            // an InnerShadowEffect; a match here replaces any type found above, so an outer shadow
            // with direction 225, distance about 5.33, radius about 6.67 and Visible on reports
            // Shadow30.
            if (effect.Direction == 225 && ReflectionFormatImpl.DoubleEquals(effect.Distance, 5.333333333333333, 1)
               && ReflectionFormatImpl.DoubleEquals(effect.Radius, 6.666666666666667, 1) && effect.Visible)
            {
                type = ShadowType.Shadow30;
            }
            else if (effect.Direction == 270 && ReflectionFormatImpl.DoubleEquals(effect.Distance, 5.333333333333333, 1)
              && ReflectionFormatImpl.DoubleEquals(effect.Radius, 6.666666666666667, 1) && effect.Visible)
            {
                type = ShadowType.Shadow31;
            }
            else if (effect.Direction == 315 && ReflectionFormatImpl.DoubleEquals(effect.Distance, 5.333333333333333, 1)
              && ReflectionFormatImpl.DoubleEquals(effect.Radius, 6.666666666666667, 1) && effect.Visible)
            {
                type = ShadowType.Shadow32;
            }
            else if (effect.Direction == 180 && ReflectionFormatImpl.DoubleEquals(effect.Distance, 5.333333333333333, 1)
              && ReflectionFormatImpl.DoubleEquals(effect.Radius, 6.666666666666667, 1) && effect.Visible)
            {
                type = ShadowType.Shadow33;
            }
            else if (effect.Direction == 0 && ReflectionFormatImpl.DoubleEquals(effect.Distance, 0, 1)
              && ReflectionFormatImpl.DoubleEquals(effect.Radius, 12, 1) && effect.Visible)
            {
                type = ShadowType.Shadow34;
            }
            else if (effect.Direction == 0 && ReflectionFormatImpl.DoubleEquals(effect.Distance, 5.333333333333333, 1)
              && ReflectionFormatImpl.DoubleEquals(effect.Radius, 6.666666666666667, 1) && effect.Visible)
            {
                type = ShadowType.Shadow35;
            }
            else if (effect.Direction == 135 && ReflectionFormatImpl.DoubleEquals(effect.Distance, 5.333333333333333, 1)
              && ReflectionFormatImpl.DoubleEquals(effect.Radius, 6.666666666666667, 1) && effect.Visible)
            {
                type = ShadowType.Shadow36;
            }
            else if (effect.Direction == 90 && ReflectionFormatImpl.DoubleEquals(effect.Distance, 5.333333333333333, 1)
              && ReflectionFormatImpl.DoubleEquals(effect.Radius, 6.666666666666667, 1) && effect.Visible)
            {
                type = ShadowType.Shadow37;
            }
            else if (effect.Direction == 45 && ReflectionFormatImpl.DoubleEquals(effect.Distance, 5.333333333333333, 1)
              && ReflectionFormatImpl.DoubleEquals(effect.Radius, 6.666666666666667, 1) && effect.Visible)
            {
                type = ShadowType.Shadow38;
            }
            return type;
        }

        /// <summary>
        /// Shape-level counterpart of GetTextShadowType; it differs in the Shadow39 to Shadow43
        /// parameter sets, which match those written by UpdateShapeShadowFormat.
        /// </summary>
        private ShadowType GetShapeShadowType(InnerShadowEffect effect)
        {
            if (effect == null)
                return ShadowType.Unspecified;
            var type = ShadowType.Unspecified;
            var outerEffect = effect as OuterShadowEffect;
            if (outerEffect != null)
            {
                if (outerEffect.Alignment == RectAlignment.TopLeft && outerEffect.Direction == 45
                     && outerEffect.Distance == 4 && outerEffect.HorizontalScalingFactor == 1
                     && outerEffect.HorizontalSkew == 0 && ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 5.333333333333333, 1)
                     && !outerEffect.RotateWithShape && outerEffect.VerticalScalingFactor == 1
                     && outerEffect.VerticalSkew == 0 && outerEffect.Visible)
                {
                    type = ShadowType.Shadow21;
                }
                else if (outerEffect.Alignment == RectAlignment.Top && outerEffect.Direction == 90
                  && outerEffect.Distance == 4 && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.HorizontalSkew == 0 && ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 5.333333333333333, 1)
                  && !outerEffect.RotateWithShape && outerEffect.VerticalScalingFactor == 1
                  && outerEffect.VerticalSkew == 0 && outerEffect.Visible)
                {
                    type = ShadowType.Shadow22;
                }
                else if (outerEffect.Alignment == RectAlignment.TopRight && outerEffect.Direction == 135
                  && outerEffect.Distance == 4 && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.HorizontalSkew == 0 && ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 5.333333333333333, 1)
                  && !outerEffect.RotateWithShape && outerEffect.VerticalScalingFactor == 1
                  && outerEffect.VerticalSkew == 0 && outerEffect.Visible)
                {
                    type = ShadowType.Shadow23;
                }
                else if (outerEffect.Alignment == RectAlignment.Left && outerEffect.Direction == 0
                  && outerEffect.Distance == 4 && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.HorizontalSkew == 0 && ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 5.333333333333333, 1)
                  && !outerEffect.RotateWithShape && outerEffect.VerticalScalingFactor == 1
                  && outerEffect.VerticalSkew == 0 && outerEffect.Visible)
                {
                    type = ShadowType.Shadow24;
                }
                else if (outerEffect.Alignment == RectAlignment.Center && outerEffect.Direction == 0
                  && outerEffect.Distance == 0 && outerEffect.HorizontalScalingFactor == 1.02
                  && outerEffect.HorizontalSkew == 0 && ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 6.666666666666667, 1)
                  && !outerEffect.RotateWithShape && outerEffect.VerticalScalingFactor == 1.02
                  && outerEffect.VerticalSkew == 0 && outerEffect.Visible)
                {
                    type = ShadowType.Shadow25;
                }
                else if (outerEffect.Alignment == RectAlignment.Right && outerEffect.Direction == 180
                  && outerEffect.Distance == 4 && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.HorizontalSkew == 0 && ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 5.333333333333333, 1)
                  && !outerEffect.RotateWithShape && outerEffect.VerticalScalingFactor == 1
                  && outerEffect.VerticalSkew == 0 && outerEffect.Visible)
                {
                    type = ShadowType.Shadow26;
                }
                else if (outerEffect.Alignment == RectAlignment.BottomLeft && outerEffect.Direction == 315
                  && outerEffect.Distance == 4 && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.HorizontalSkew == 0 && ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 5.333333333333333, 1)
                  && !outerEffect.RotateWithShape && outerEffect.VerticalScalingFactor == 1
                  && outerEffect.VerticalSkew == 0 && outerEffect.Visible)
                {
                    type = ShadowType.Shadow27;
                }
                else if (outerEffect.Alignment == RectAlignment.Bottom && outerEffect.Direction == 270
                  && outerEffect.Distance == 4 && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.HorizontalSkew == 0 && ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 5.333333333333333, 1)
                  && !outerEffect.RotateWithShape && outerEffect.VerticalScalingFactor == 1
                  && outerEffect.VerticalSkew == 0 && outerEffect.Visible)
                {
                    type = ShadowType.Shadow28;
                }
                else if (outerEffect.Alignment == RectAlignment.BottomRight && outerEffect.Direction == 225
                  && outerEffect.Distance == 4 && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.HorizontalSkew == 0 && ReflectionFormatImpl.DoubleEquals(outerEffect.Radius, 5.333333333333333, 1)
                  && !outerEffect.RotateWithShape && outerEffect.VerticalScalingFactor == 1
                  && outerEffect.VerticalSkew == 0 && outerEffect.Visible)
                {
                    type = ShadowType.Shadow29;
                }
                else if (outerEffect.Radius == 8 && outerEffect.Direction == 225
                  && outerEffect.Distance == 0
                  && outerEffect.HorizontalSkew == 20
                  && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.VerticalScalingFactor == 0.23
                  && outerEffect.VerticalSkew == 0
                  && outerEffect.Alignment == RectAlignment.BottomRight)
                {
                    type = ShadowType.Shadow39;
                }
                else if (outerEffect.Radius == 8 && outerEffect.Direction == 315
                  && outerEffect.Distance == 0
                  && outerEffect.HorizontalSkew == -20
                  && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.VerticalScalingFactor == 0.23
                  && outerEffect.VerticalSkew == 0
                  && outerEffect.Alignment == RectAlignment.BottomLeft)
                {
                    type = ShadowType.Shadow40;
                }
                else if (outerEffect.Radius == 16 && outerEffect.Direction == 90
                  && outerEffect.Distance == 33.333333333333336
                  && outerEffect.HorizontalSkew == 0
                  && outerEffect.HorizontalScalingFactor == 0.9
                  && outerEffect.VerticalScalingFactor == -0.19
                  && outerEffect.VerticalSkew == 0
                  && outerEffect.Alignment == RectAlignment.Bottom
                  && outerEffect.Color.Alpha == 38)
                {
                    type = ShadowType.Shadow41;
                }
                else if (outerEffect.Radius == 8 && outerEffect.Direction == 135
                  && ReflectionFormatImpl.DoubleEquals(outerEffect.Distance, 1.3333333333333333, 1)
                  && outerEffect.HorizontalSkew == 13.34
                  && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.VerticalScalingFactor == -0.23
                  && outerEffect.VerticalSkew == 0
                  && outerEffect.Alignment == RectAlignment.BottomRight
                  && outerEffect.Color.Alpha == 51)
                {
                    type = ShadowType.Shadow42;
                }
                else if (outerEffect.Radius == 8 && outerEffect.Direction == 45
                  && ReflectionFormatImpl.DoubleEquals(outerEffect.Distance, 1.3333333333333333, 1)
                  && outerEffect.HorizontalSkew == -13.34
                  && outerEffect.HorizontalScalingFactor == 1
                  && outerEffect.VerticalScalingFactor == -0.23
                  && outerEffect.VerticalSkew == 0
                  && outerEffect.Alignment == RectAlignment.BottomLeft
                  && outerEffect.Color.Alpha == 51)
                {
                    type = ShadowType.Shadow43;
                }
            }
            // As in the text version, this inner chain also runs for outer shadows and replaces
            // any match above.
            if (effect.Direction == 225 && ReflectionFormatImpl.DoubleEquals(effect.Distance, 5.333333333333333, 1)
               && ReflectionFormatImpl.DoubleEquals(effect.Radius, 6.666666666666667, 1) && effect.Visible)
            {
                type = ShadowType.Shadow30;
            }
            else if (effect.Direction == 270 && ReflectionFormatImpl.DoubleEquals(effect.Distance, 5.333333333333333, 1)
              && ReflectionFormatImpl.DoubleEquals(effect.Radius, 6.666666666666667, 1) && effect.Visible)
            {
                type = ShadowType.Shadow31;
            }
            else if (effect.Direction == 315 && ReflectionFormatImpl.DoubleEquals(effect.Distance, 5.333333333333333, 1)
              && ReflectionFormatImpl.DoubleEquals(effect.Radius, 6.666666666666667, 1) && effect.Visible)
            {
                type = ShadowType.Shadow32;
            }
            else if (effect.Direction == 180 && ReflectionFormatImpl.DoubleEquals(effect.Distance, 5.333333333333333, 1)
              && ReflectionFormatImpl.DoubleEquals(effect.Radius, 6.666666666666667, 1) && effect.Visible)
            {
                type = ShadowType.Shadow33;
            }
            else if (effect.Direction == 0 && ReflectionFormatImpl.DoubleEquals(effect.Distance, 0, 1)
              && ReflectionFormatImpl.DoubleEquals(effect.Radius, 12, 1) && effect.Visible)
            {
                type = ShadowType.Shadow34;
            }
            else if (effect.Direction == 0 && ReflectionFormatImpl.DoubleEquals(effect.Distance, 5.333333333333333, 1)
              && ReflectionFormatImpl.DoubleEquals(effect.Radius, 6.666666666666667, 1) && effect.Visible)
            {
                type = ShadowType.Shadow35;
            }
            else if (effect.Direction == 135 && ReflectionFormatImpl.DoubleEquals(effect.Distance, 5.333333333333333, 1)
              && ReflectionFormatImpl.DoubleEquals(effect.Radius, 6.666666666666667, 1) && effect.Visible)
            {
                type = ShadowType.Shadow36;
            }
            else if (effect.Direction == 90 && ReflectionFormatImpl.DoubleEquals(effect.Distance, 5.333333333333333, 1)
              && ReflectionFormatImpl.DoubleEquals(effect.Radius, 6.666666666666667, 1) && effect.Visible)
            {
                type = ShadowType.Shadow37;
            }
            else if (effect.Direction == 45 && ReflectionFormatImpl.DoubleEquals(effect.Distance, 5.333333333333333, 1)
              && ReflectionFormatImpl.DoubleEquals(effect.Radius, 6.666666666666667, 1) && effect.Visible)
            {
                type = ShadowType.Shadow38;
            }
            return type;
        }

        /// <summary>
        /// Maps each of the twenty preset kinds to its ShadowType; it is the exact inverse of
        /// GetPresetShadow, and any other kind gives Unspecified.
        /// </summary>
        private ShadowType GetPresetShadowType(PresetShadow presetShadow)
        {
            switch (presetShadow)
            {
                case PresetShadow.TopLeft:
                    return ShadowType.Shadow1;
                case PresetShadow.TopLeftLarge:
                    return ShadowType.Shadow10;
                case PresetShadow.BackLeftLongPerspective:
                    return ShadowType.Shadow11;
                case PresetShadow.BackRightLongPerspective:
                    return ShadowType.Shadow12;
                case PresetShadow.TopLeftDouble:
                    return ShadowType.Shadow13;
                case PresetShadow.BottomRightSmall:
                    return ShadowType.Shadow14;
                case PresetShadow.FrontLeftLongPerspective:
                    return ShadowType.Shadow15;
                case PresetShadow.FrontRightLongPerspective:
                    return ShadowType.Shadow16;
                case PresetShadow.OuterBox3D:
                    return ShadowType.Shadow17;
                case PresetShadow.InnerBox3D:
                    return ShadowType.Shadow18;
                case PresetShadow.BackCenterPerspective:
                    return ShadowType.Shadow19;
                case PresetShadow.TopRight:
                    return ShadowType.Shadow2;
                case PresetShadow.FrontBottom:
                    return ShadowType.Shadow20;
                case PresetShadow.BackLeftPerspective:
                    return ShadowType.Shadow3;
                case PresetShadow.BackRightPerspective:
                    return ShadowType.Shadow4;
                case PresetShadow.BottomLeft:
                    return ShadowType.Shadow5;
                case PresetShadow.BottomRight:
                    return ShadowType.Shadow6;
                case PresetShadow.FrontLeftPerspective:
                    return ShadowType.Shadow7;
                case PresetShadow.FrontRightPerspective:
                    return ShadowType.Shadow8;
                case PresetShadow.TopLeftSmall:
                    return ShadowType.Shadow9;
            }
            return ShadowType.Unspecified;
        }

        /// <summary>
        /// Maps Shadow1 to Shadow20 to their preset kinds; every other value, Shadow21 and later
        /// included, gives Unspecified, which makes CreatePresetShadowEffect fall back to a plain
        /// outer shadow.
        /// </summary>
        private PresetShadow GetPresetShadow(ShadowType shadow)
        {
            switch (shadow)
            {
                case ShadowType.Shadow1:
                    return PresetShadow.TopLeft;
                case ShadowType.Shadow10:
                    return PresetShadow.TopLeftLarge;
                case ShadowType.Shadow11:
                    return PresetShadow.BackLeftLongPerspective;
                case ShadowType.Shadow12:
                    return PresetShadow.BackRightLongPerspective;
                case ShadowType.Shadow13:
                    return PresetShadow.TopLeftDouble;
                case ShadowType.Shadow14:
                    return PresetShadow.BottomRightSmall;
                case ShadowType.Shadow15:
                    return PresetShadow.FrontLeftLongPerspective;
                case ShadowType.Shadow16:
                    return PresetShadow.FrontRightLongPerspective;
                case ShadowType.Shadow17:
                    return PresetShadow.OuterBox3D;
                case ShadowType.Shadow18:
                    return PresetShadow.InnerBox3D;
                case ShadowType.Shadow19:
                    return PresetShadow.BackCenterPerspective;
                case ShadowType.Shadow2:
                    return PresetShadow.TopRight;
                case ShadowType.Shadow20:
                    return PresetShadow.FrontBottom;
                case ShadowType.Shadow3:
                    return PresetShadow.BackLeftPerspective;
                case ShadowType.Shadow4:
                    return PresetShadow.BackRightPerspective;
                case ShadowType.Shadow5:
                    return PresetShadow.BottomLeft;
                case ShadowType.Shadow6:
                    return PresetShadow.BottomRight;
                case ShadowType.Shadow7:
                    return PresetShadow.FrontLeftPerspective;
                case ShadowType.Shadow8:
                    return PresetShadow.FrontRightPerspective;
                case ShadowType.Shadow9:
                    return PresetShadow.TopLeftSmall;
                default:
                    return PresetShadow.Unspecified;
            }
        }


        /// <summary>
        /// Reads only the first shape's explicit list, with no theme fallback.
        /// </summary>
        public ShadowType Type
        {
            get
            {
                var shape = _shapes[0];
                ref var effects = ref GetEffects(shape, _isText);
                // A preset effect anywhere in the list wins, even when another shadow comes before
                // it; its kind maps back to one of Shadow1 to Shadow20.
                var presetEffect = GetShadowEffect<PresetShadowEffect>(shape, ref effects, false);
                var type = presetEffect != null ? GetPresetShadowType(presetEffect.PresetShadow) : ShadowType.Unspecified;
                // With no preset, or one whose kind has no mapping, the first shadow is matched
                // against the text or shape parameter sets according to _isText.
                if (type == ShadowType.Unspecified)
                {
                    type = _isText ? GetTextShadowType(GetShadowEffect<InnerShadowEffect>(shape, ref effects, false)) :
                                    GetShapeShadowType(GetShadowEffect<InnerShadowEffect>(shape, ref effects, false));
                }
                return type;
            }
            set
            {
                // Unspecified is ignored, so a shadow cannot be cleared through Type; hiding goes
                // through Visible.
                if (value != ShadowType.Unspecified)
                {
                    SetShadowFormatInfor(UpdateShadowFormatType.Type, value);
                }
            }
        }

        /// <summary>
        /// Reports the first shape's shadow visibility, theme shadow included, or false when there
        /// is none.
        /// </summary>
        public bool Visible
        {
            get
            {
                var shape = _shapes[0];
                var effect = GetOrCreateEffect(shape);
                if (effect != null)
                {
                    return effect.Visible;
                }
                return false;
            }
            set
            {
                // false hides the shadow through the removal path in SetShadowFormatInfor; true
                // finds or adds an explicit shadow and switches it on.
                SetShadowFormatInfor(UpdateShadowFormatType.Visible, value);
            }
        }

        /// <summary>
        /// Shifts every shape's shadow by the same X amount relative to that shape's own current
        /// offset, so shapes with different offsets stay different; each shape's Y is kept by the
        /// OffsetX update.
        /// </summary>
        public void IncrementOffsetX(double increment)
        {
            foreach (var shape in _shapes)
            {
                if (!_isText || shape.IsSupportedText())
                {
                    shape.NotifyUI(false, true, true);
                    // The current X is read before the update and the increment added to it: X 2
                    // with increment 1.5 is set as 3.5, before the whole-degree rounding of the
                    // direction.
                    SetShadowFormatInfor(shape, UpdateShadowFormatType.OffsetX, GetOffsetX(shape) + increment);
                    // Clears the layout through the shape's WorksheetDrawing, not through
                    // shape.ClearCachePaintingLayout as the property setter loop does.
                    shape.WorksheetDrawing.ClearCachePaintingLayout(shape, true, true, false);
                    shape.NotifyUI(true, true, true);
                }
            }
        }

        /// <summary>
        /// Same as IncrementOffsetX on the Y axis, keeping each shape's X.
        /// </summary>
        public void IncrementOffsetY(double increment)
        {
            foreach (var shape in _shapes)
            {
                if (!_isText || shape.IsSupportedText())
                {
                    shape.NotifyUI(false, true, true);
                    SetShadowFormatInfor(shape, UpdateShadowFormatType.OffsetY, GetOffsetY(shape) + increment);
                    shape.WorksheetDrawing.ClearCachePaintingLayout(shape, true, true, false);
                    shape.NotifyUI(true, true, true);
                }
            }
        }
    }
}
