namespace GrapeCity.Spreadsheet.Drawing.Internals
{
    using System.Collections.Generic;
    using System.Drawing;
    using GrapeCity.CalcEngine;
    using GrapeCity.Drawing;
    using GrapeCity.Drawing.Effects;
    using System.Linq;

    /// <summary>
    /// Get the IGlowFormat.
    /// </summary>
    internal sealed class GlowFormatImpl : IGlowFormat
    {
        #region Internal method
        /// <summary>
        /// Used to indicate the type of status to update.
        /// </summary>
        internal enum UpdateGlowFormatType
        {
            Radius,
            Transparency
        }
        #endregion

        #region Fileds and Constructors
        /// <summary>
        /// The glow format's sharp.
        /// </summary>
        private Shape[] _shapes;

        /// <summary>
        /// Is shape or text, True: Text Effect Format, false: Shape Effect Format.
        /// </summary>
        private bool _isText;

        /// <summary>
        /// Supports creating GlowFormat object.
        /// </summary>
        /// <param name="shapes">The specified shapes in GlowFormat interface.</param>
        /// <param name="isText">Text or shape effect flag.</param>
        internal GlowFormatImpl(Shape[] shapes, bool isText = false)
        {
            this._shapes = shapes;
            this._isText = isText;
        }

        /// <summary>
        /// Supports creating GlowFormat object for chart.
        /// </summary>
        /// <param name="shapeProperties">The specified GlowFormat shape properties.</param>
        public GlowFormatImpl(ShapeProperties shapeProperties, Charts.ChartObject chartObject)
        {
            this._shapes = new[] { new Charts.ChartElementShapeWrapper(shapeProperties, chartObject) };
            this._isText = false;
        }
        #endregion

        #region Private method
        /// <summary>
        /// Get GlowEffect from effects.
        /// </summary>
        /// <param name="effects">The specified effects.</param>
        /// <returns>The GlowEffect.</returns>
        private GlowEffect GetEffect(Shape shape, ref DynamicArray<Effect> effects, bool modifiable)
        {
            // Scans only the first Length entries of the backing array; slots past Length are
            // ignored.
            int l = effects.Length;
            for (int i = 0; i < l; i++)
            {
                var e = effects._innerArray[i];
                var glowEffect = e as GlowEffect;

                if (glowEffect != null)
                {
                    // When the glow is shared with the parent group, it is cloned in place so that
                    // editing this shape leaves the group's glow unchanged.
                    if (modifiable)
                    {
                        var groupShape = shape._parent as GroupShape;
                        // The recursive call passes modifiable false, so it only reads the group's
                        // effect list and never clones inside it.
                        if (groupShape != null && GetEffect(groupShape, ref groupShape.ShapeProperties._effects, false) == glowEffect)
                        {
                            effects._innerArray[i] = glowEffect = (GlowEffect)glowEffect.Clone();
                        }
                    }

                    return glowEffect;
                }
            }

            return null;
        }

        /// <summary>
        /// Update GlowEffect infor.
        /// </summary>
        /// <param name="shape">The specified shape.</param>
        /// <param name="updateType">Update type.</param>
        /// <param name="value">The specified value will be set.</param>
        internal void SetGlowFormatInfor(Shape shape, UpdateGlowFormatType updateType, object value)
        {
            if (shape == null)
                return;

            // Only the Radius path assigns value1; for Transparency it stays zero and is never
            // read.
            double value1 = 0;
            if (updateType == UpdateGlowFormatType.Radius)
            {
                value1 = (double)value;
                // A radius of zero or less removes the glow instead of storing it, and an absent
                // effect list is never created just to delete from it.
                if (value1 <= 0)
                {
                    ref var effects = ref ShadowFormatImpl.GetEffects(shape, _isText, false);
                    if (effects._size > 0)
                    {
                        var glowEffect = GetEffect(shape, ref effects, false);
                        if (glowEffect != null)
                        {
                            effects.Remove(glowEffect);
                        }
                    }
                    return;
                }
            }

            // Passing true creates the effect list when it is missing, so the add below always has
            // a list to go into.
            ref var createdEffects = ref ShadowFormatImpl.GetEffects(shape, _isText, true);
            var createdGlowEffect = GetEffect(shape, ref createdEffects, true);
            if (createdGlowEffect == null)
            {
                createdGlowEffect = new GlowEffect();
                createdEffects.Add(createdGlowEffect);
                // A new glow is added with default values and the list is applied to the shape
                // before the requested property is set on it.
                ShadowFormatImpl.ApplyEffects(shape, createdEffects, _isText);
            }

            switch (updateType)
            {
                case UpdateGlowFormatType.Radius:
                    createdGlowEffect.Radius = value1;
                    break;
                case UpdateGlowFormatType.Transparency:
                    var color = createdGlowEffect.Color;
                    // Transparency is stored as alpha, the inverse: a transparency of 0.25 becomes
                    // alpha 0.75.
                    color.Apply(new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Alpha, (1 - (double)value)));
                    createdGlowEffect.Color = color;
                    break;
            }
        }

        /// <summary>
        /// Update GlowEffect infor.
        /// </summary>
        /// <param name="updateType">Update type.</param>
        /// <param name="value">The specified value will be set.</param>
        private void SetGlowFormatInfor(UpdateGlowFormatType updateType, object value)
        {
            // Reads _shapes[0] before the null check below, so the array must hold at least one
            // shape.
            var shape = _shapes[0];
            int l = _shapes == null ? 0 : _shapes.Length;
            int i = 0;
            do
            {
                // In text mode, shapes that do not support text are skipped but the loop still
                // moves on to the next one.
                if (_isText == false || shape.IsSupportedText())
                {
                    // The shape is notified before and after the change, with its cached layout
                    // cleared in between, so the display repaints from the new glow.
                    shape.NotifyUI(false, true, true);
                    SetGlowFormatInfor(shape, updateType, value);
                    shape.WorksheetDrawing.ClearCachePaintingLayout(shape.Root, false, true);
                    shape.NotifyUI(true, true, true);
                }

                if (++i >= l)
                {
                    break;
                }

                shape = _shapes[i];
            }
            while (true);
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets a value that represents the IColorFormat instance.
        /// </summary>
        public IColorFormat Color
        {
            get
            {
                Shape shape = _shapes[0];

                ref var effects = ref ShadowFormatImpl.GetEffects(shape, _isText, false);
                var glowEffect = GetEffect(shape, ref effects, false);

                // With no glow present, the color format wraps a fresh default glow that is not
                // attached to the shape.
                if (glowEffect == null)
                    glowEffect = new GlowEffect();

                return new ColorFormatImpl(_shapes, glowEffect, _isText);
            }
        }

        /// <summary>
        /// Gets or sets a value that represents the radius of the glow effect.
        /// </summary>
        public double Radius
        {
            get
            {
                Shape shape = _shapes[0];

                ref var effects = ref ShadowFormatImpl.GetEffects(shape, _isText, false);
                var glowEffect = GetEffect(shape, ref effects, false);

                if (glowEffect == null)
                    return 0.0;

                return glowEffect.Radius;
            }

            set
            {
                SetGlowFormatInfor(UpdateGlowFormatType.Radius, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that represents the transparency of the glow effect.
        /// </summary>
        public double Transparency
        {
            get
            {
                Shape shape = _shapes[0];
                ref var effects = ref ShadowFormatImpl.GetEffects(shape, _isText, false);
                var glowEffect = GetEffect(shape, ref effects, false);

                if (glowEffect == null)
                    return 0.0;

                // Reports the inverse of the stored alpha, matching the conversion used by the
                // setter.
                return 1 - glowEffect.Color.GetColorTransformValue(GrapeCity.Core.ColorTransformType.Alpha, 1d);
            }

            set
            {
                // Out-of-range values, and NaN, which fails both comparisons, are ignored without
                // an error.
                if (!(value >= 0 && value <= 1))
                    return;

                SetGlowFormatInfor(UpdateGlowFormatType.Transparency, value);
            }
        }

        #endregion
    }
}
