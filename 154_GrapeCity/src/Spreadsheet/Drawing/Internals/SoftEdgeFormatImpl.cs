/*
 * Reads and writes a soft-edge effect on one or more shapes, or on their text when the text flag
 * is set. Each setter goes through SetSoftEdgeFormatInfor, which walks the shapes, wraps each
 * change in UI notifications and a layout-cache clear, and finds or creates the soft-edge entry in
 * the effect list obtained from ShadowFormatImpl. The getters read only the first shape. Type and
 * Radius share one stored radius: each preset type writes a fixed radius, and the type is
 * recovered by matching that radius.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet.Charts;

namespace GrapeCity.Spreadsheet.Drawing.Internals
{
    internal sealed class SoftEdgeFormatImpl : ISoftEdgeFormat
    {
        /// <summary>
        /// Selects which property the shared update path writes; the untyped value is cast to
        /// double for Radius and to SoftEdgeType for Type.
        /// </summary>
        internal enum UpdateSoftEdgeFormatType
        {
            Radius,
            Type,
        }

        private Shape[] _shapes;
        /// <summary>
        /// Passed to every ShadowFormatImpl effect lookup, and in the update loop it limits changes
        /// to shapes whose IsSupportedText returns true.
        /// </summary>
        private bool _isText;

        internal SoftEdgeFormatImpl(Shape[] shapes, bool isText = false)
        {
            _shapes = shapes;
            _isText = isText;
        }

        public SoftEdgeFormatImpl(ShapeProperties shapeProperties, ChartObject chartObject)
        {
            // The chart constructor wraps the chart element in a single-shape array so the same
            // per-shape code serves charts.
            _shapes = new Shape[] { new ChartElementShapeWrapper(shapeProperties, chartObject) };
            _isText = false;
        }

        /// <summary>
        /// Linear scan that returns the first SoftEdgeEffect in the list, or null when there is
        /// none; any later soft-edge entries are ignored.
        /// </summary>
        private GrapeCity.Drawing.Effects.SoftEdgeEffect GetEffect(ref GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Effects.Effect> effects)
        {

            for (int i = 0, length = effects.Length; i < length; i++)
            {
                if (effects[i] is GrapeCity.Drawing.Effects.SoftEdgeEffect) return effects[i] as GrapeCity.Drawing.Effects.SoftEdgeEffect;

            }
            return null;

        }

        internal void SetSoftEdgeFormatInfor(Shape shape, UpdateSoftEdgeFormatType updateType, object value)
        {
            // Null and group shapes are skipped, so an update leaves a group itself unchanged.
            if (shape == null || shape is IGroupShape) return;
            // Choosing None removes the soft-edge entry rather than storing a zero radius, so a
            // later read finds no effect and reports None.
            if (updateType == UpdateSoftEdgeFormatType.Type && (SoftEdgeType)value == SoftEdgeType.None)
            {
                ref var effects = ref ShadowFormatImpl.GetEffects(shape, _isText, false);
                if (effects.Length>0)
                {
                    var effect = GetEffect(ref effects);
                    if (effect != null) effects.Remove(effect);
                }
                return;
            }

            ref var innerEffects = ref ShadowFormatImpl.GetEffects(shape, _isText, true);
            var softEdgeEffect = GetEffect(ref innerEffects);
            // A missing effect is appended and the list is applied back to the shape first; the
            // switch below then mutates that same effect object.
            if (softEdgeEffect == null)
            {
                softEdgeEffect = new GrapeCity.Drawing.Effects.SoftEdgeEffect();

                innerEffects.Add(softEdgeEffect);
                ShadowFormatImpl.ApplyEffects(shape, innerEffects, _isText);
            }
            switch (updateType)
            {
                case UpdateSoftEdgeFormatType.Radius:
                    softEdgeEffect.Radius = (double)value;
                    break;
                case UpdateSoftEdgeFormatType.Type:
                    UpdateEffect(ref softEdgeEffect, (SoftEdgeType)value);
                    break;
            }
        }

        internal void SetSoftEdgeFormatInfor(UpdateSoftEdgeFormatType updateType, object value)
        {
            Shape s = _shapes[0];
            int count = _shapes == null ? 0 : _shapes.Length;
            int i = 0;
            // The first shape is handled before the count is checked, and the loop stops once the
            // index reaches the shape count.
            for (;;)
            {
                if (!_isText || s.IsSupportedText())
                {

                    // A notification before the change, a cleared painting-layout cache for the
                    // root, and a second notification with layout enabled bracket each shape's
                    // update.
                    s.NotifyUI(layout: false, notifyCalcEngine: true, notifyUI: true);
                    SetSoftEdgeFormatInfor(s, updateType, value);
                    s.WorksheetDrawing.ClearCachePaintingLayout(s.Root, false, true, false);
                    s.NotifyUI(layout: true, notifyCalcEngine: true, notifyUI: true);
                }

                if (++i >= count) break;
                s = _shapes[i];
            }

        }

        public double Radius
        {
            get
            {
                var shape = _shapes[0];
                ref var innerEffects = ref ShadowFormatImpl.GetEffects(shape, _isText, false);
                var effect = GetEffect(ref innerEffects);
                if (effect == null) return 0;
                return effect.Radius;
            }

            set
            {
                // A positive radius is stored as is, zero removes the effect through Type = None,
                // and a negative value is ignored.
                if (value > 0)
                {
                    SetSoftEdgeFormatInfor(UpdateSoftEdgeFormatType.Radius, value);
                }
                else
                {
                    if (value == 0) this.Type = SoftEdgeType.None;
                }
            }
        }

        private SoftEdgeType GetSoftEdgeType(GrapeCity.Drawing.Effects.SoftEdgeEffect effect)
        {
            // Matches exact double values, so only the preset radii map to a type. For example,
            // Type2 stores 10/3 (about 3.333) and reads back as Type2, while a radius of 5 set
            // through Radius reads back as None.
            switch (effect.Radius)
            {
                case 0:
                    return SoftEdgeType.None;
                case 4 / 3d:
                    return SoftEdgeType.Type1;
                case 10 / 3d:
                    return SoftEdgeType.Type2;
                case 20 / 3d:
                    return SoftEdgeType.Type3;
                case 40 / 3d:
                    return SoftEdgeType.Type4;
                case 100 / 3d:
                    return SoftEdgeType.Type5;
                case 200 / 3d:
                    return SoftEdgeType.Type6;
                default:
                    return SoftEdgeType.None;

            }

        }
        public SoftEdgeType Type
        {
            get
            {
                var shape = _shapes[0];
                ref var innerEffects = ref ShadowFormatImpl.GetEffects(shape, _isText, false);
                var effect = GetEffect(ref innerEffects);
                if (effect == null) return SoftEdgeType.None;
                return GetSoftEdgeType(effect);
            }

            set
            {
                SetSoftEdgeFormatInfor(UpdateSoftEdgeFormatType.Type, value);
            }
        }
        /// <summary>
        /// Writes the preset radius for each type. An unlisted enum value leaves the radius
        /// unchanged. None stores 0 here, but the None path in SetSoftEdgeFormatInfor returns
        /// before this method is reached.
        /// </summary>
        private void UpdateEffect(ref GrapeCity.Drawing.Effects.SoftEdgeEffect effect, SoftEdgeType type)
        {

            switch (type)
            {
                case SoftEdgeType.None:
                    effect.Radius = 0;
                    break;
                case SoftEdgeType.Type1:
                    effect.Radius = 4 / 3d;
                    break;
                case SoftEdgeType.Type2:
                    effect.Radius = 10 / 3d;
                    break;
                case SoftEdgeType.Type3:
                    effect.Radius = 20 / 3d;
                    break;
                case SoftEdgeType.Type4:
                    effect.Radius = 40 / 3d;
                    break;
                case SoftEdgeType.Type5:
                    effect.Radius = 100 / 3d;
                    break;
                case SoftEdgeType.Type6:
                    effect.Radius = 200 / 3d;
                    break;
                default:
                    break;
            }
        }
    }
}
