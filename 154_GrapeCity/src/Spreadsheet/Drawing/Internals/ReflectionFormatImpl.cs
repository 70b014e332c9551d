/*
 * Reads and writes the reflection effect of one or more drawing shapes, either on the shape body
 * or on its text, depending on a flag fixed at construction. Getters look only at the first shape
 * in the array. Setters check the value, then run a per-shape update for every eligible shape,
 * with UI notification and layout-cache clearing around it. Nine fixed presets are written as full
 * sets of effect fields, and the current preset is found by comparing every field to within one
 * unit in the last place. Any field changed by hand after a preset is applied makes the type read
 * back as None.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing.Effects;
using GrapeCity.Drawing;
namespace GrapeCity.Spreadsheet.Drawing.Internals
{
    /// <summary>
    /// Works as a view over a caller-supplied shape array and keeps no copy of the effect values.
    /// Every read goes back to the first shape's live effect list, and every write goes out to the
    /// shapes' own lists.
    /// </summary>
    internal sealed class ReflectionFormatImpl : IReflectionFormat
    {
        /// <summary>
        /// The shapes this format edits. Getters read only index 0, so for a mixed selection they
        /// report the first shape's values. Setters walk the whole array.
        /// </summary>
        private Shape[] _shapes;
        /// <summary>
        /// When true, effects come from the text side through ShadowFormatImpl.GetEffects, and the
        /// text preset table is used for Type. Otherwise the shape-body table is used.
        /// </summary>
        private bool _isText;
        /// <summary>
        /// Stores the array reference as given, so later changes the caller makes to that array are
        /// seen here.
        /// </summary>
        internal ReflectionFormatImpl(Shape[] shapes, bool isText = false)
        {
            _shapes = shapes;
            _isText = isText;
        }

        /// <summary>
        /// Returns the first ReflectionEffect in the list, or null if there is none. With
        /// modifiable true, it also makes sure the returned instance is not the same object held by
        /// the parent group, so an edit cannot change the group's effect as well.
        /// </summary>
        private ReflectionEffect GetEffect(Shape shape, ref DynamicArray<Effect> effects, bool modifiable)
        {
            for (int count = effects.Length, i = 0; i < count; i++)
            {
                // Other effect kinds in the list, such as shadows, fail the cast and are skipped.
                // Only the first reflection found is used.
                var effect = effects._innerArray[i] as ReflectionEffect;
                if (effect != null)
                {
                    if (modifiable)
                    {
                        // Only a GroupShape parent is checked. A shape with no parent or a
                        // non-group parent returns its effect as is.
                        var group = shape._parent as GroupShape;
                        if (group != null)
                        {
                            // The group is searched with modifiable false, so the check looks up
                            // exactly one level and clones nothing above the group. Reference
                            // equality finds a shared instance, not just equal values.
                            if (GetEffect(group, ref group.ShapeProperties._effects, false) == effect)
                            {
                                // Writes the clone back into the same slot of the shape's list, so
                                // the caller and later lookups get the private copy while the
                                // group keeps the original.
                                effect = (ReflectionEffect)(effects._innerArray[i] = effect.Clone());
                            }
                        }
                    }
                    return effect;
                }
            }

            // Null here means no reflection exists yet. Getters turn this into their defaults, and
            // the setter creates a new effect.
            return null;
        }

        /// <summary>
        /// Selects which field the shared setter changes. Blur, Offset, Size and Transparency
        /// expect a boxed double. Type expects a boxed ReflectionType. Any other boxed type makes
        /// the cast in the setter throw.
        /// </summary>
        internal enum UpdateReflectionType
        {
            Blur,
            Offset,
            Size,
            Transparency,
            Type,
        }

        /// <summary>
        /// Applies one change to one shape. A None type removes the reflection. Any other change
        /// finds or creates a modifiable effect and then writes the field. The caller handles UI
        /// notification and cache clearing around this call.
        /// </summary>
        internal void SetReflectionFormatInfor(Shape shape, UpdateReflectionType updateType, object value)
        {
            if (shape == null)
            {
                return;
            }
            // The value is unboxed as ReflectionType only when updateType is Type, because the &&
            // stops first. For other update kinds the boxed double is never cast to the enum.
            if (updateType == UpdateReflectionType.Type && (ReflectionType)value == ReflectionType.None)//update none
            {
                // Fetched with false, so no group-shared effect gets cloned just to be removed.
                // Remove acts on the list this shape sees.
                ref var effects = ref ShadowFormatImpl.GetEffects(shape, _isText, false);
                if (effects.Length > 0)
                {
                    var effect = GetEffect(shape, ref effects, false);
                    if (effect != null)
                    {
                        effects.Remove(effect);
                    }
                }
                return;
            }
            // The true flag, together with GetEffect's modifiable path, gives an effect that
            // belongs to this shape alone before any field is written.
            ref var modifableEffects = ref ShadowFormatImpl.GetEffects(shape, _isText, true);
            var modifableEffect = GetEffect(shape, ref modifableEffects, true);
            // A shape with no reflection yet gets a fresh one, so setting Blur alone is enough to
            // start a reflection.
            if (modifableEffect == null)
            {
                modifableEffect = new ReflectionEffect();
                // -1 flips the copy vertically. All presets keep this value, so a newly created
                // effect has a scaling factor that matches every preset.
                modifableEffect.VerticalScalingFactor = -1;
                modifableEffects.Add(modifableEffect);
                // Called only after the list has grown, to push the new list back to the shape.
                // Field edits on an existing effect change the instance in place and skip this
                // step.
                ShadowFormatImpl.ApplyEffects(shape, modifableEffects, _isText);
            }
            // Blur, Offset and Transparency values arrive already checked by the public setters.
            // Transparency has already been turned into an alpha.
            switch (updateType)
            {
                case UpdateReflectionType.Blur:
                    modifableEffect.Radius = (double)value;
                    break;
                case UpdateReflectionType.Offset:
                    modifableEffect.Distance = (double)value;
                    break;
                case UpdateReflectionType.Size:
                    // Size comes in as a percentage and is stored as a fraction. For example, 35
                    // becomes 0.35 in EndAlphaPosition, and the Size getter multiplies it back to
                    // 35.
                    modifableEffect.EndAlphaPosition = (double)value * 0.01;
                    break;
                case UpdateReflectionType.Transparency:
                    // Receives 1 - transparency from the public setter. For example, a
                    // transparency of 0.48 stores a StartAlpha of 0.52.
                    modifableEffect.StartAlpha = (double)value;
                    break;
                case UpdateReflectionType.Type:
                    // Overwrites every field tied to the chosen preset on this instance. Passing
                    // it by ref lets the preset writer set fields on the same effect that is in
                    // the shape's list.
                    UpdateEffect(ref modifableEffect, (ReflectionType)value, _isText);
                    break;
                // Unreachable for the five listed update kinds. Any other value leaves the effect
                // unchanged, even though a newly created one has already been added.
                default:
                    return;
            }
        }

        /// <summary>
        /// Applies one change to every shape in the selection. When _isText is set, only shapes
        /// whose IsSupportedText returns true are changed, and the others are skipped silently.
        /// </summary>
        internal void SetReflectionFormatInfor(UpdateReflectionType updateType, object value)
        {
            var shape = _shapes[0];
            // The count controls how many more shapes follow index 0. A one-element array runs the
            // body exactly once.
            var c = _shapes == null ? 0 : _shapes.Length;
            var i = 0;
            while (true)
            {
                // When _isText is false, every shape is processed.
                if (!_isText || shape.IsSupportedText())
                {
                    // The false and true first arguments bracket the change, so NotifyUI sees a
                    // before call and an after call for each shape.
                    shape.NotifyUI(false, true, true);
                    SetReflectionFormatInfor(shape, updateType, value);
                    // Clears the cached painting layout from the shape's root, so the new
                    // reflection is laid out again instead of drawn from stale cache.
                    shape.WorksheetDrawing.ClearCachePaintingLayout(shape.Root, false, true, false);
                    shape.NotifyUI(true, true, true);
                }
                // Index 0 has already been handled before this check. With c = 3, the loop handles
                // shapes 0, 1 and 2 and breaks when i reaches 3.
                if ((++i) >= c)
                {
                    break;
                }
                shape = _shapes[i];
            }
        }

        /// <summary>
        /// Blur radius of the first shape's reflection. It reads 0 when there is no reflection.
        /// </summary>
        public double Blur
        {
            get
            {
                // Takes a non-modifiable lookup, so reading never clones a group-shared effect.
                var shape = _shapes[0];
                var effects = ShadowFormatImpl.GetEffects(shape, _isText, false);
                ReflectionEffect effect = GetEffect(shape, ref effects, false);
                return effect == null ? 0 : effect.Radius;
            }
            set
            {
                // Written as a negated test, so NaN fails along with negatives. Both are ignored
                // without an exception, and zero is accepted.
                if (!(value >= 0))
                {
                    return;
                }
                SetReflectionFormatInfor(UpdateReflectionType.Blur, value);
            }
        }
        /// <summary>
        /// Distance of the reflection from the shape. It reads 0 when there is none, and negative
        /// or NaN values are ignored on set.
        /// </summary>
        public double Offset
        {
            get
            {
                var shape = _shapes[0];
                var effects = ShadowFormatImpl.GetEffects(shape, _isText, false);
                ReflectionEffect effect = GetEffect(shape, ref effects, false);
                return effect == null ? 0 : effect.Distance;
            }
            set
            {
                if (!(value >= 0))
                {
                    return;
                }
                SetReflectionFormatInfor(UpdateReflectionType.Offset, value);
            }
        }
        /// <summary>
        /// Reflection size as a percentage of the shape, kept internally as the fraction
        /// EndAlphaPosition.
        /// </summary>
        public double Size
        {
            get
            {
                var shape = _shapes[0];
                var effects = ShadowFormatImpl.GetEffects(shape, _isText, false);
                ReflectionEffect effect = GetEffect(shape, ref effects, false);
                // For example, a stored 0.555 reads back as 55.5.
                return effect == null ? 0 : effect.EndAlphaPosition * 100;
            }
            set
            {
                // Accepts 0 to 100 inclusive. Values outside that range and NaN are ignored.
                if (!(0 <= value && value <= 100))
                {
                    return;
                }
                SetReflectionFormatInfor(UpdateReflectionType.Size, value);
            }
        }
        /// <summary>
        /// Inverse of the start alpha, from 0 (opaque) to 1 (clear).
        /// </summary>
        public double Transparency
        {
            get
            {
                var shape = _shapes[0];
                var effects = ShadowFormatImpl.GetEffects(shape, _isText, false);
                ReflectionEffect effect = GetEffect(shape, ref effects, false);
                // With no reflection the result is 1, fully transparent, which is consistent with
                // nothing being drawn.
                return effect == null ? 1 : (1 - effect.StartAlpha);
            }
            set
            {
                if (!(0 <= value && value <= 1))
                {
                    return;
                }
                // Converts transparency to alpha before storing. A value of 1 stores 0, and a
                // value of 0 stores 1.
                SetReflectionFormatInfor(UpdateReflectionType.Transparency, 1 - value);
            }
        }
        /// <summary>
        /// Matches the non-text Type1 preset written by UpdateEffect. Each of the ten checked
        /// fields must match: doubles within one unit in the last place, floats and alignment
        /// exactly. RotateWithShape is not checked.
        /// </summary>
        private bool IsType1(ReflectionEffect effect)
        {
            return effect != null &&
                   DoubleEquals(effect.Radius, 0.66666666666666663, 1) == true &&
                   DoubleEquals(effect.Distance, 0, 1) == true &&
                   effect.Direction == 90f &&
                   effect.HorizontalScalingFactor == 1f &&
                   effect.VerticalScalingFactor == -1f &&
                   DoubleEquals(effect.StartAlpha, 0.52, 1) == true &&
                   DoubleEquals(effect.StartAlphaPosition, 0, 1) == true &&
                   DoubleEquals(effect.EndAlpha, 0.003, 1) == true &&
                   DoubleEquals(effect.EndAlphaPosition, 0.35000000000000003, 1) == true &&
                   effect.Alignment == RectAlignment.BottomLeft;
        }
        /// <summary>
        /// Same as the non-text Type2 preset. It differs from Type1 in StartAlpha 0.5 and
        /// EndAlphaPosition 0.55.
        /// </summary>
        private bool IsType2(ReflectionEffect effect)
        {
            return effect != null &&
                   DoubleEquals(effect.Radius, 0.6666666666666666, 1) == true &&
                   DoubleEquals(effect.Distance, 0, 1) == true &&
                   effect.Direction == 90f &&
                   effect.HorizontalScalingFactor == 1f &&
                   effect.VerticalScalingFactor == -1f &&
                   DoubleEquals(effect.StartAlpha, 0.5, 1) == true &&
                   DoubleEquals(effect.StartAlphaPosition, 0, 1) == true &&
                   DoubleEquals(effect.EndAlpha, 0.003, 1) == true &&
                   DoubleEquals(effect.EndAlphaPosition, 0.55, 1) == true &&
                   effect.Alignment == RectAlignment.BottomLeft;
        }
        /// <summary>
        /// Differs from Type2 only in EndAlphaPosition, 0.9 instead of 0.55.
        /// </summary>
        private bool IsType3(ReflectionEffect effect)
        {
            return effect != null &&
                   DoubleEquals(effect.Radius, 0.6666666666666666, 1) == true &&
                   DoubleEquals(effect.Distance, 0, 1) == true &&
                   effect.Direction == 90f &&
                   effect.HorizontalScalingFactor == 1f &&
                   effect.VerticalScalingFactor == -1f &&
                   DoubleEquals(effect.StartAlpha, 0.5, 1) == true &&
                   DoubleEquals(effect.StartAlphaPosition, 0, 1) == true &&
                   DoubleEquals(effect.EndAlpha, 0.003, 1) == true &&
                   DoubleEquals(effect.EndAlphaPosition, 0.9, 1) == true &&
                   effect.Alignment == RectAlignment.BottomLeft;
        }
        /// <summary>
        /// First preset with a non-zero Distance. Its values mirror the non-text Type4 case in
        /// UpdateEffect.
        /// </summary>
        private bool IsType4(ReflectionEffect effect)
        {
            return effect != null &&
                   DoubleEquals(effect.Radius, 0.6666666666666666, 1) == true &&
                   DoubleEquals(effect.Distance, 5.333333333333333, 1) == true &&
                   effect.Direction == 90f &&
                   effect.HorizontalScalingFactor == 1f &&
                   effect.VerticalScalingFactor == -1f &&
                   DoubleEquals(effect.StartAlpha, 0.5, 1) == true &&
                   DoubleEquals(effect.StartAlphaPosition, 0, 1) == true &&
                   DoubleEquals(effect.EndAlpha, 0.003, 1) == true &&
                   DoubleEquals(effect.EndAlphaPosition, 0.385, 1) == true &&
                   effect.Alignment == RectAlignment.BottomLeft;
        }
        /// <summary>
        /// Same Distance as Type4. It differs only in EndAlphaPosition, 0.555 instead of 0.385.
        /// </summary>
        private bool IsType5(ReflectionEffect effect)
        {
            return effect != null &&
                   DoubleEquals(effect.Radius, 0.6666666666666666, 1) == true &&
                   DoubleEquals(effect.Distance, 5.333333333333333, 1) == true &&
                   effect.Direction == 90f &&
                   effect.HorizontalScalingFactor == 1f &&
                   effect.VerticalScalingFactor == -1f &&
                   DoubleEquals(effect.StartAlpha, 0.5, 1) == true &&
                   DoubleEquals(effect.StartAlphaPosition, 0, 1) == true &&
                   DoubleEquals(effect.EndAlpha, 0.003, 1) == true &&
                   DoubleEquals(effect.EndAlphaPosition, 0.555, 1) == true &&
                   effect.Alignment == RectAlignment.BottomLeft;
        }
        /// <summary>
        /// Same Distance as Types 4 and 5. It uses a smaller EndAlpha and EndAlphaPosition 0.9,
        /// matching the non-text Type6 case.
        /// </summary>
        private bool IsType6(ReflectionEffect effect)
        {
            return effect != null &&
                   DoubleEquals(effect.Radius, 0.66666666666666663, 1) == true &&
                   DoubleEquals(effect.Distance, 5.33333333333333304, 1) == true &&
                   effect.Direction == 90f &&
                   effect.HorizontalScalingFactor == 1f &&
                   effect.VerticalScalingFactor == -1f &&
                   DoubleEquals(effect.StartAlpha, 0.5, 1) == true &&
                   DoubleEquals(effect.StartAlphaPosition, 0, 1) == true &&
                   DoubleEquals(effect.EndAlpha, 0.0005, 1) == true &&
                   DoubleEquals(effect.EndAlphaPosition, 0.9, 1) == true &&
                   effect.Alignment == RectAlignment.BottomLeft;
        }
        /// <summary>
        /// Largest Distance group. EndAlpha and EndAlphaPosition are set to the Type7 values used
        /// in UpdateEffect.
        /// </summary>
        private bool IsType7(ReflectionEffect effect)
        {
            return effect != null &&
                   DoubleEquals(effect.Radius, 0.6666666666666666, 1) == true &&
                   DoubleEquals(effect.Distance, 10.666666666666666, 1) == true &&
                   effect.Direction == 90f &&
                   effect.HorizontalScalingFactor == 1f &&
                   effect.VerticalScalingFactor == -1f &&
                   DoubleEquals(effect.StartAlpha, 0.5, 1) == true &&
                   DoubleEquals(effect.StartAlphaPosition, 0, 1) == true &&
                   DoubleEquals(effect.EndAlpha, 0.0027500000000000003, 1) == true &&
                   DoubleEquals(effect.EndAlphaPosition, 0.4, 1) == true &&
                   effect.Alignment == RectAlignment.BottomLeft;
        }
        /// <summary>
        /// Differs from Type5 only in Distance, so an offset edit alone can move a Type5 effect
        /// onto this pattern.
        /// </summary>
        private bool IsType8(ReflectionEffect effect)
        {
            return effect != null &&
                   DoubleEquals(effect.Radius, 0.666666666666666630, 1) == true &&
                   DoubleEquals(effect.Distance, 10.666666666666666, 1) == true &&
                   effect.Direction == 90f &&
                   effect.HorizontalScalingFactor == 1f &&
                   effect.VerticalScalingFactor == -1f &&
                   DoubleEquals(effect.StartAlpha, 0.5, 1) == true &&
                   DoubleEquals(effect.StartAlphaPosition, 0, 1) == true &&
                   DoubleEquals(effect.EndAlpha, 0.003, 1) == true &&
                   DoubleEquals(effect.EndAlphaPosition, 0.555, 1) == true &&
                   effect.Alignment == RectAlignment.BottomLeft;
        }
        /// <summary>
        /// Same Distance as Types 7 and 8. It uses the EndAlpha and EndAlphaPosition 0.92 written
        /// by UpdateEffect for Type9.
        /// </summary>
        private bool IsType9(ReflectionEffect effect)
        {
            return effect != null &&
                   DoubleEquals(effect.Radius, 0.66666666666666663, 1) == true &&
                   DoubleEquals(effect.Distance, 10.666666666666666, 1) == true &&
                   effect.Direction == 90f &&
                   effect.HorizontalScalingFactor == 1f &&
                   effect.VerticalScalingFactor == -1f &&
                   DoubleEquals(effect.StartAlpha, 0.5, 1) == true &&
                   DoubleEquals(effect.StartAlphaPosition, 0, 1) == true &&
                   DoubleEquals(effect.EndAlpha, 0.0029500000000000004, 1) == true &&
                   DoubleEquals(effect.EndAlphaPosition, 0.92, 1) == true &&
                   effect.Alignment == RectAlignment.BottomLeft;
        }
        /// <summary>
        /// Maps an existing effect back to a preset by testing the presets in order and returning
        /// the first full match. Any field off by more than one unit gives None. For example,
        /// applying Type1 and then setting Size to 40 stores 0.4 in place of 0.35, so Type then
        /// reads None.
        /// </summary>
        private ReflectionType GetReflectionType(ReflectionEffect effect)
        {
            // Text presets have their own values. Each branch below mirrors the matching isText
            // case in UpdateEffect, so a type set on text reads back the same.
            if (_isText)
            {
                // Dereferences effect without a null check. The Type getter only calls this with a
                // non-null effect.
                if (DoubleEquals(effect.Radius, 0.6666666666666666, 1) == true &&
                    DoubleEquals(effect.Distance, 0, 1) == true &&
                    effect.Direction == 90f &&
                    effect.HorizontalScalingFactor == 1f &&
                    effect.VerticalScalingFactor == -1f &&
                    DoubleEquals(effect.StartAlpha, 0.55, 1) == true &&
                    DoubleEquals(effect.StartAlphaPosition, 0, 1) == true &&
                    DoubleEquals(effect.EndAlpha, 0.003, 1) == true &&
                    DoubleEquals(effect.EndAlphaPosition, 0.455, 1) == true &&
                    effect.Alignment == RectAlignment.BottomLeft)
                {
                    return ReflectionType.Type1;
                }
                else if (DoubleEquals(effect.Radius, 0.66666666666666663, 1) == true &&
                    DoubleEquals(effect.Distance, 0, 1) == true &&
                    effect.Direction == 90f &&
                    effect.HorizontalScalingFactor == 1f &&
                    effect.VerticalScalingFactor == -1f &&
                    DoubleEquals(effect.StartAlpha, 0.6000000000000001, 1) == true &&
                    DoubleEquals(effect.StartAlphaPosition, 0, 1) == true &&
                    DoubleEquals(effect.EndAlpha, 0.0090000000000000011, 1) == true &&
                    DoubleEquals(effect.EndAlphaPosition, 0.5800000000000001, 1) == true &&
                    effect.Alignment == RectAlignment.BottomLeft)
                {
                    return ReflectionType.Type2;
                }
                else if (DoubleEquals(effect.Radius, 0.6666666666666666, 1) == true &&
                    DoubleEquals(effect.Distance, 0, 1) == true &&
                    effect.Direction == 90f &&
                    effect.HorizontalScalingFactor == 1f &&
                    effect.VerticalScalingFactor == -1f &&
                    DoubleEquals(effect.StartAlpha, 0.55, 1) == true &&
                    DoubleEquals(effect.StartAlphaPosition, 0, 1) == true &&
                    DoubleEquals(effect.EndAlpha, 0.00050000000000000001, 1) == true &&
                    DoubleEquals(effect.EndAlphaPosition, 0.85000000000000009, 1) == true &&
                    effect.Alignment == RectAlignment.BottomLeft)
                {
                    return ReflectionType.Type3;
                }
                else if (DoubleEquals(effect.Radius, 0.6666666666666666, 1) == true &&
                    DoubleEquals(effect.Distance, 3.1492913385826773, 1) == true &&
                    effect.Direction == 90f &&
                    effect.HorizontalScalingFactor == 1f &&
                    effect.VerticalScalingFactor == -1f &&
                    DoubleEquals(effect.StartAlpha, 0.5, 1) == true &&
                    DoubleEquals(effect.StartAlphaPosition, 0, 1) == true &&
                    DoubleEquals(effect.EndAlpha, 0.003, 1) == true &&
                    DoubleEquals(effect.EndAlphaPosition, 0.5, 1) == true &&
                    effect.Alignment == RectAlignment.BottomLeft)
                {
                    return ReflectionType.Type4;
                }
                else if (DoubleEquals(effect.Radius, 0.6666666666666666, 1) == true &&
                    DoubleEquals(effect.Distance, 3.1492913385826773, 1) == true &&
                    effect.Direction == 90f &&
                    effect.HorizontalScalingFactor == 1f &&
                    effect.VerticalScalingFactor == -1f &&
                    DoubleEquals(effect.StartAlpha, 0.6000000000000001, 1) == true &&
                    DoubleEquals(effect.StartAlphaPosition, 0, 1) == true &&
                    DoubleEquals(effect.EndAlpha, 0.0090000000000000011, 1) == true &&
                    DoubleEquals(effect.EndAlphaPosition, 0.60000000000000008, 1) == true &&
                    effect.Alignment == RectAlignment.BottomLeft)
                {
                    return ReflectionType.Type5;
                }
                else if (DoubleEquals(effect.Radius, 0.66666666666666663, 1) == true &&
                    DoubleEquals(effect.Distance, 3.1492913385826773, 1) == true &&
                    effect.Direction == 90f &&
                    effect.HorizontalScalingFactor == 1f &&
                    effect.VerticalScalingFactor == -1f &&
                    DoubleEquals(effect.StartAlpha, 0.55, 1) == true &&
                    DoubleEquals(effect.StartAlphaPosition, 0, 1) == true &&
                    DoubleEquals(effect.EndAlpha, 0.00050000000000000001, 1) == true &&
                    DoubleEquals(effect.EndAlphaPosition, 0.85000000000000009, 1) == true &&
                    effect.Alignment == RectAlignment.BottomLeft)
                {
                    return ReflectionType.Type6;
                }
                else if (DoubleEquals(effect.Radius, 0.6666666666666666, 1) == true &&
                    DoubleEquals(effect.Distance, 6.29994750656168, 1) == true &&
                    effect.Direction == 90f &&
                    effect.HorizontalScalingFactor == 1f &&
                    effect.VerticalScalingFactor == -1f &&
                    DoubleEquals(effect.StartAlpha, 0.5, 1) == true &&
                    DoubleEquals(effect.StartAlphaPosition, 0, 1) == true &&
                    DoubleEquals(effect.EndAlpha, 0.003, 1) == true &&
                    DoubleEquals(effect.EndAlphaPosition, 0.5, 1) == true &&
                    effect.Alignment == RectAlignment.BottomLeft)
                {
                    return ReflectionType.Type7;
                }
                else if (DoubleEquals(effect.Radius, 0.66666666666666663, 1) == true &&
                   DoubleEquals(effect.Distance, 6.29994750656168, 1) == true &&
                   effect.Direction == 90f &&
                   effect.HorizontalScalingFactor == 1f &&
                   effect.VerticalScalingFactor == -1f &&
                   DoubleEquals(effect.StartAlpha, 0.6000000000000001, 1) == true &&
                   DoubleEquals(effect.StartAlphaPosition, 0, 1) == true &&
                   DoubleEquals(effect.EndAlpha, 0.0090000000000000011, 1) == true &&
                   DoubleEquals(effect.EndAlphaPosition, 0.60000000000000008, 1) == true &&
                   effect.Alignment == RectAlignment.BottomLeft)
                {
                    return ReflectionType.Type8;
                }
                else if (DoubleEquals(effect.Radius, 0.66666666666666663, 1) == true &&
                   DoubleEquals(effect.Distance, 6.29994750656168, 1) == true &&
                   effect.Direction == 90f &&
                   effect.HorizontalScalingFactor == 1f &&
                   effect.VerticalScalingFactor == -1f &&
                   DoubleEquals(effect.StartAlpha, 0.55, 1) == true &&
                   DoubleEquals(effect.StartAlphaPosition, 0, 1) == true &&
                   DoubleEquals(effect.EndAlpha, 0.00050000000000000001, 1) == true &&
                   DoubleEquals(effect.EndAlphaPosition, 0.85000000000000009, 1) == true &&
                   effect.Alignment == RectAlignment.BottomLeft)
                {
                    return ReflectionType.Type9;
                }
                else
                {
                    // The text presets do not cover this effect, for example after a single field
                    // was edited by hand.
                    return ReflectionType.None;
                }
            }
            else
            {
                // Shape-body presets go through the IsTypeN helpers, in the same order as the
                // enum.
                if (IsType1(effect))
                {
                    return ReflectionType.Type1;
                }
                else if (IsType2(effect))
                {
                    return ReflectionType.Type2;
                }
                else if (IsType3(effect))
                {
                    return ReflectionType.Type3;
                }
                else if (IsType4(effect))
                {
                    return ReflectionType.Type4;
                }
                else if (IsType5(effect))
                {
                    return ReflectionType.Type5;
                }
                else if (IsType6(effect))
                {
                    return ReflectionType.Type6;
                }
                else if (IsType7(effect))
                {
                    return ReflectionType.Type7;
                }
                else if (IsType8(effect))
                {
                    return ReflectionType.Type8;
                }
                else if (IsType9(effect))
                {
                    return ReflectionType.Type9;
                }
                else
                {
                    // Reached when none of the nine helpers matches. Setting this as a type takes
                    // a separate path in SetReflectionFormatInfor.
                    return ReflectionType.None;
                }
            }
        }

        /// <summary>
        /// Compares two doubles by their distance in representable steps, not by absolute
        /// difference. Two values are equal when their bit patterns differ by at most units. For
        /// example, 1.0 and the next larger double differ by 1 and are equal with the default units
        /// of 1.
        /// </summary>
        internal static bool DoubleEquals(double value1, double value2, int units = 1)
        {
            // For same-sign IEEE 754 doubles, the ordering of the 64-bit patterns follows the
            // ordering of magnitudes, so subtracting the patterns counts the doubles between the
            // two values.
            long lValue1 = BitConverter.DoubleToInt64Bits(value1);
            long lValue2 = BitConverter.DoubleToInt64Bits(value2);
            // An arithmetic shift by 63 leaves only the sign: 0 for non-negative and -1 for
            // negative patterns. With different signs the step count is meaningless, so only exact
            // equality is tested.
            if ((lValue1 >> 63) != (lValue2 >> 63))
            {
                // With differing signs, this is true only for +0.0 against -0.0.
                if (value1 == value2)
                {
                    return true;
                }
                return false;
            }
            // Both values share a sign here, so the subtraction stays within range and its
            // absolute value is the step distance.
            long diff = Math.Abs(lValue1 - lValue2);
            if (diff <= units)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes every field of a preset onto the effect, so a later GetReflectionType call
        /// recognizes it. Text and shape-body presets use different tables.
        /// </summary>
        private void UpdateEffect(ref ReflectionEffect effect, ReflectionType type, bool isText)
        {
            // Set before the switch, so even an unknown type value leaves the alignment at
            // BottomLeft.
            effect.Alignment = RectAlignment.BottomLeft;
            if (isText)
            {
                // Only text presets clear RotateWithShape. The shape-body branch leaves whatever
                // value the effect already had.
                effect.RotateWithShape = false;
                switch (type)
                {
                    // The text preset values match the first text test in GetReflectionType. A
                    // change here must be made in both places, or the type stops reading back.
                    case ReflectionType.Type1:
                        effect.Radius = 0.6666666666666666;
                        effect.Distance = 0;
                        effect.Direction = 90f;
                        effect.HorizontalScalingFactor = 1;
                        effect.VerticalScalingFactor = -1;
                        effect.StartAlpha = 0.55;
                        effect.StartAlphaPosition = 0;
                        effect.EndAlpha = 0.003;
                        effect.EndAlphaPosition = 0.455;
                        effect.Alignment = RectAlignment.BottomLeft;
                        break;
                    case ReflectionType.Type2:
                        effect.Radius = 0.66666666666666663;
                        effect.Distance = 0;
                        effect.Direction = 90f;
                        effect.HorizontalScalingFactor = 1;
                        effect.VerticalScalingFactor = -1;
                        effect.StartAlpha = 0.6000000000000001;
                        effect.StartAlphaPosition = 0;
                        effect.EndAlpha = 0.0090000000000000011;
                        effect.EndAlphaPosition = 0.5800000000000001;
                        effect.Alignment = RectAlignment.BottomLeft;
                        break;
                    case ReflectionType.Type3:
                        effect.Radius = 0.66666666666666663;
                        effect.Distance = 0;
                        effect.Direction = 90f;
                        effect.HorizontalScalingFactor = 1;
                        effect.VerticalScalingFactor = -1;
                        effect.StartAlpha = 0.55;
                        effect.StartAlphaPosition = 0;
                        effect.EndAlpha = 0.00050000000000000001;
                        effect.EndAlphaPosition = 0.85000000000000009;
                        effect.Alignment = RectAlignment.BottomLeft;
                        break;
                    case ReflectionType.Type4:
                        effect.Radius = 0.66666666666666663;
                        effect.Distance = 3.1492913385826773;
                        effect.Direction = 90f;
                        effect.HorizontalScalingFactor = 1;
                        effect.VerticalScalingFactor = -1;
                        effect.StartAlpha = 0.5;
                        effect.StartAlphaPosition = 0;
                        effect.EndAlpha = 0.003;
                        effect.EndAlphaPosition = 0.5;
                        effect.Alignment = RectAlignment.BottomLeft;
                        break;
                    case ReflectionType.Type5:
                        effect.Radius = 0.66666666666666663;
                        effect.Distance = 3.1492913385826773;
                        effect.Direction = 90f;
                        effect.HorizontalScalingFactor = 1;
                        effect.VerticalScalingFactor = -1;
                        effect.StartAlpha = 0.6000000000000001;
                        effect.StartAlphaPosition = 0;
                        effect.EndAlpha = 0.0090000000000000011;
                        effect.EndAlphaPosition = 0.60000000000000008;
                        effect.Alignment = RectAlignment.BottomLeft;
                        break;
                    case ReflectionType.Type6:
                        effect.Radius = 0.66666666666666663;
                        effect.Distance = 3.1492913385826773;
                        effect.Direction = 90f;
                        effect.HorizontalScalingFactor = 1;
                        effect.VerticalScalingFactor = -1;
                        effect.StartAlpha = 0.55;
                        effect.StartAlphaPosition = 0;
                        effect.EndAlpha = 0.00050000000000000001;
                        effect.EndAlphaPosition = 0.85000000000000009;
                        effect.Alignment = RectAlignment.BottomLeft;
                        break;
                    case ReflectionType.Type7:
                        effect.Radius = 0.66666666666666663;
                        effect.Distance = 6.29994750656168;
                        effect.Direction = 90f;
                        effect.HorizontalScalingFactor = 1;
                        effect.VerticalScalingFactor = -1;
                        effect.StartAlpha = 0.5;
                        effect.StartAlphaPosition = 0;
                        effect.EndAlpha = 0.003;
                        effect.EndAlphaPosition = 0.5;
                        effect.Alignment = RectAlignment.BottomLeft;
                        break;
                    case ReflectionType.Type8:
                        effect.Radius = 0.66666666666666663;
                        effect.Distance = 6.29994750656168;
                        effect.Direction = 90f;
                        effect.HorizontalScalingFactor = 1;
                        effect.VerticalScalingFactor = -1;
                        effect.StartAlpha = 0.6000000000000001;
                        effect.StartAlphaPosition = 0;
                        effect.EndAlpha = 0.0090000000000000011;
                        effect.EndAlphaPosition = 0.60000000000000008;
                        effect.Alignment = RectAlignment.BottomLeft;
                        break;
                    case ReflectionType.Type9:
                        effect.Radius = 0.66666666666666663;
                        effect.Distance = 6.29994750656168;
                        effect.Direction = 90f;
                        effect.HorizontalScalingFactor = 1;
                        effect.VerticalScalingFactor = -1;
                        effect.StartAlpha = 0.55;
                        effect.StartAlphaPosition = 0;
                        effect.EndAlpha = 0.00050000000000000001;
                        effect.EndAlphaPosition = 0.85000000000000009;
                        effect.Alignment = RectAlignment.BottomLeft;
                        break;
                    // Clears the alignment, then sends zeros through the public setters. Each
                    // setter walks all shapes through SetReflectionFormatInfor, and Transparency 0
                    // stores a StartAlpha of 1.
                    case ReflectionType.None:
                        effect.Alignment = RectAlignment.Unspecified;
                        Transparency = 0;
                        Size = 0;
                        Blur = 0;
                        Offset = 0;
                        break;
                    // An unknown type leaves the other fields as they were.
                    default:
                        return;
                }
            }
            else
            {
                // Shape-body presets, kept in step with IsType1 through IsType9. Every value set
                // here must match the helper of the same number.
                switch (type)
                {
                    // Matches IsType1 field for field, including StartAlpha 0.52 and
                    // EndAlphaPosition 0.35000000000000003.
                    case ReflectionType.Type1:
                        effect.Radius = 0.66666666666666663;
                        effect.Distance = 0;
                        effect.Direction = 90f;
                        effect.HorizontalScalingFactor = 1;
                        effect.VerticalScalingFactor = -1;
                        effect.StartAlpha = 0.52;
                        effect.StartAlphaPosition = 0;
                        effect.EndAlpha = 0.003;
                        effect.EndAlphaPosition = 0.35000000000000003;
                        effect.Alignment = RectAlignment.BottomLeft;
                        break;
                    case ReflectionType.Type2:
                        effect.Radius = 0.6666666666666666;
                        effect.Distance = 0;
                        effect.Direction = 90f;
                        effect.HorizontalScalingFactor = 1;
                        effect.VerticalScalingFactor = -1;
                        effect.StartAlpha = 0.5;
                        effect.StartAlphaPosition = 0;
                        effect.EndAlpha = 0.003;
                        effect.EndAlphaPosition = 0.55;
                        effect.Alignment = RectAlignment.BottomLeft;
                        break;
                    case ReflectionType.Type3:
                        effect.Radius = 0.6666666666666666;
                        effect.Distance = 0;
                        effect.Direction = 90f;
                        effect.HorizontalScalingFactor = 1;
                        effect.VerticalScalingFactor = -1;
                        effect.StartAlpha = 0.5;
                        effect.StartAlphaPosition = 0;
                        effect.EndAlpha = 0.003;
                        effect.EndAlphaPosition = 0.9;
                        effect.Alignment = RectAlignment.BottomLeft;
                        break;
                    case ReflectionType.Type4:
                        effect.Radius = 0.6666666666666666;
                        effect.Distance = 5.333333333333333;
                        effect.Direction = 90f;
                        effect.HorizontalScalingFactor = 1;
                        effect.VerticalScalingFactor = -1;
                        effect.StartAlpha = 0.5;
                        effect.StartAlphaPosition = 0;
                        effect.EndAlpha = 0.003;
                        effect.EndAlphaPosition = 0.385;
                        effect.Alignment = RectAlignment.BottomLeft;
                        break;
                    case ReflectionType.Type5:
                        effect.Radius = 0.6666666666666666;
                        effect.Distance = 5.333333333333333;
                        effect.Direction = 90f;
                        effect.HorizontalScalingFactor = 1;
                        effect.VerticalScalingFactor = -1;
                        effect.StartAlpha = 0.5;
                        effect.StartAlphaPosition = 0;
                        effect.EndAlpha = 0.003;
                        effect.EndAlphaPosition = 0.555;
                        effect.Alignment = RectAlignment.BottomLeft;
                        break;
                    case ReflectionType.Type6:
                        effect.Radius = 0.66666666666666663;
                        effect.Distance = 5.33333333333333304;
                        effect.Direction = 90f;
                        effect.HorizontalScalingFactor = 1;
                        effect.VerticalScalingFactor = -1;
                        effect.StartAlpha = 0.5;
                        effect.StartAlphaPosition = 0;
                        effect.EndAlpha = 0.0005;
                        effect.EndAlphaPosition = 0.9;
                        effect.Alignment = RectAlignment.BottomLeft;
                        break;
                    case ReflectionType.Type7:
                        effect.Radius = 0.6666666666666666;
                        effect.Distance = 10.666666666666666;
                        effect.Direction = 90f;
                        effect.HorizontalScalingFactor = 1;
                        effect.VerticalScalingFactor = -1;
                        effect.StartAlpha = 0.5;
                        effect.StartAlphaPosition = 0;
                        effect.EndAlpha = 0.0027500000000000003;
                        effect.EndAlphaPosition = 0.4;
                        effect.Alignment = RectAlignment.BottomLeft;
                        break;
                    case ReflectionType.Type8:
                        effect.Radius = 0.666666666666666630;
                        effect.Distance = 10.666666666666666;
                        effect.Direction = 90f;
                        effect.HorizontalScalingFactor = 1;
                        effect.VerticalScalingFactor = -1;
                        effect.StartAlpha = 0.5;
                        effect.StartAlphaPosition = 0;
                        effect.EndAlpha = 0.003;
                        effect.EndAlphaPosition = 0.555;
                        effect.Alignment = RectAlignment.BottomLeft;
                        break;
                    case ReflectionType.Type9:
                        effect.Radius = 0.66666666666666663;
                        effect.Distance = 10.666666666666666;
                        effect.Direction = 90f;
                        effect.HorizontalScalingFactor = 1;
                        effect.VerticalScalingFactor = -1;
                        effect.StartAlpha = 0.5;
                        effect.StartAlphaPosition = 0;
                        effect.EndAlpha = 0.0029500000000000004;
                        effect.EndAlphaPosition = 0.92;
                        effect.Alignment = RectAlignment.BottomLeft;
                        break;
                    // Same zeroing as the text branch: the alignment is cleared, and the remaining
                    // values go through the property setters for every shape.
                    case ReflectionType.None:
                        effect.Alignment = RectAlignment.Unspecified;
                        Transparency = 0;
                        Size = 0;
                        Blur = 0;
                        Offset = 0;
                        break;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Preset of the first shape's reflection, recognized only when all of its fields match a
        /// preset exactly. Setting None removes the reflection from every eligible shape.
        /// </summary>
        public ReflectionType Type
        {
            get
            {
                var shape = _shapes[0];
                var effects = ShadowFormatImpl.GetEffects(shape, _isText, false);
                ReflectionEffect effect = GetEffect(shape, ref effects, false);
                // A shape without a reflection reads None without entering the preset comparison.
                return effect == null ? ReflectionType.None : GetReflectionType(effect);
            }
            set
            {
                // Passes the enum boxed. SetReflectionFormatInfor checks for None before any other
                // handling, so removal never creates an effect first.
                SetReflectionFormatInfor(UpdateReflectionType.Type, value);
            }
        }
    }
}
