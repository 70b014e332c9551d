using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a drawing shape: a preset or custom geometry with fill, outline and effects, and
    /// optionally a text frame.
    /// </summary>
    public class Shape : ShapeBase, IBrowsable<Shape>, IShapeFormat
    {
        private FillFormat _fill;
        private LineFormat _line;
        private ShapeEffects _effects;
        private ShapeStyle _style;
        private TextFrameFormat _textFrameFormat;

        internal Shape(Body body) : base(body)
        {
        }

        /// <summary>
        /// Gets the previous shape in the same body.
        /// </summary>
        [Navigation]
        public Shape Previous => ParentBody.findPreviousContentByDoubleLinkedList<Shape>(Start, null, MarkerType.Start);

        /// <summary>
        /// Gets the next shape in the same body.
        /// </summary>
        [Navigation]
        public Shape Next => ParentBody.findNextContentByDoubleLinkedList<Shape>(Start, null, MarkerType.Start);

        /// <summary>
        /// Gets the fill of the shape.
        /// </summary>
        [Navigation]
        public FillFormat Fill
        {
            get
            {
                if (_fill == null)
                {
                    _fill = new FillFormat(FillFormatting, string.Empty, FillType.NoFill, ThemeColor2.h, ThemeDefaults.a, ThemeDefaults.a, System.Drawing.Color.White, false, false, (WordColor)null, true, (string)null);
                    FillFormatting.Fill = _fill;
                }
                return _fill;
            }
        }

        /// <summary>
        /// Gets the outline of the shape.
        /// </summary>
        [Navigation]
        public LineFormat Line
        {
            get
            {
                if (_line == null)
                {
                    _line = new LineFormat(LineFormatting, string.Empty, false, true);
                    LineFormatting.Line = _line;
                }
                return _line;
            }
        }

        /// <summary>
        /// Gets the effects of the shape.
        /// </summary>
        [Navigation]
        public ShapeEffects Effects
        {
            get
            {
                if (_effects == null)
                {
                    _effects = new ShapeEffects(EffectsFormatting, string.Empty, false);
                    EffectsFormatting.Effects = _effects;
                }
                return _effects;
            }
        }

        /// <summary>
        /// Gets the theme references (fill, line, effects and font) of the shape.
        /// </summary>
        public ShapeStyle Style => _style ?? (_style = new ShapeStyle(this, string.Empty));

        /// <summary>
        /// Gets or sets the geometry of the shape.
        /// </summary>
        public GeometryType GeometryType
        {
            get => formatting.GetPropertyFormatting(GeometryType.Rectangle, nameof(GeometryType));
            set => formatting.SetPropertyFormatting(value, nameof(GeometryType));
        }

        /// <summary>
        /// Gets the text frame of the shape, or null when the shape has none.
        /// </summary>
        public TextFrame TextFrame => Children.OfType<TextFrame>().FirstOrDefault();

        /// <summary>
        /// Gets the frame linking this shape to the text of another shape's text frame, or null.
        /// </summary>
        public LinkedTextFrame LinkedTextFrame => Children.OfType<LinkedTextFrame>().FirstOrDefault();

        /// <summary>
        /// Adds a text frame to the shape.
        /// </summary>
        /// <param name="text">The text of the frame (none when null).</param>
        /// <param name="style">The style of the text (none when null).</param>
        /// <returns>The new text frame.</returns>
        public TextFrame AddTextFrame(string text = null, Style style = null)
        {
            if (TextFrame != null || LinkedTextFrame != null)
                throw new System.InvalidOperationException(LocalizedMessages.Message001);
            return GetRange().TextFrames.Insert(text, style, InsertLocation.End);
        }

        /// <summary>
        /// Applies an effects preset to the shape.
        /// </summary>
        /// <param name="preset">The preset.</param>
        public void ApplyEffectsPreset(ShapeEffectsPreset preset)
        {
            ShapeEffectPresets.ApplyShapePreset(this, preset);
        }

        /// <summary>
        /// The format of the text frame (or linked text frame) of the shape.
        /// </summary>
        internal TextFrameFormat TextBodyFormat => _textFrameFormat ?? (_textFrameFormat = new TextFrameFormat(this, string.Empty));

        internal AdjustValueCollection ConnectorProperties
        {
            get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, nameof(ConnectorProperties));
            set => formatting.SetPropertyFormatting(value, nameof(ConnectorProperties));
        }

        internal AdjustValueCollection DrawingShapeExtensionList
        {
            get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, nameof(DrawingShapeExtensionList));
            set => formatting.SetPropertyFormatting(value, nameof(DrawingShapeExtensionList));
        }

        internal AdjustValueCollection ShapeLocks
        {
            get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, nameof(ShapeLocks));
            set => formatting.SetPropertyFormatting(value, nameof(ShapeLocks));
        }

        internal AdjustValueCollection OfficeArtExtensionList
        {
            get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, nameof(OfficeArtExtensionList));
            set => formatting.SetPropertyFormatting(value, nameof(OfficeArtExtensionList));
        }

        internal override ContentKind ContentKind => ContentKind.Shape2;

        internal override ContentObject Clone(Body body)
        {
            var ns = new Shape(body);
            ns.Copying = true;
            ((IFormattingSource2)this).CopyDirectFormattingTo(ns);
            if (_fill != null)
            {
                ns._fill = new FillFormat(ns.FillFormatting, string.Empty, _fill);
                ns.FillFormatting.Fill = ns._fill;
            }
            if (_line != null)
            {
                ns._line = new LineFormat(ns.LineFormatting, string.Empty, _line);
                ns.LineFormatting.Line = ns._line;
            }
            if (_effects != null)
            {
                ns._effects = new ShapeEffects(ns.EffectsFormatting, string.Empty, _effects);
                ns.EffectsFormatting.Effects = ns._effects;
            }
            ns.Copying = false;
            ns.RefreshFormatting(false);
            return ns;
        }

        #region IShapeFormat

        // A format category takes part in the formatting chain once it has been created (or the
        // shape has a style, which supplies the theme's values).
        bool IShapeFormatBase.IsVisible => _fill != null;

        bool IShapeFormatBase.IsLocked => _effects != null;

        bool IShapeFormat.IsFilled => _line != null;

        bool IShapeFormat.IsClosed => _style != null || HasFormatting(nameof(ShapeStyle));

        AdjustValueCollection IShapeEffectsFormat.Transform
        {
            get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, "ShapePropertiesExtensionList");
            set => formatting.SetPropertyFormatting(value, "ShapePropertiesExtensionList");
        }

        /// <summary>
        /// The custom geometry as read (custGeom).
        /// </summary>
        AdjustValueCollection IShapeFormat.Anchor
        {
            get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, "CustomGeometry");
            set => formatting.SetPropertyFormatting(value, "CustomGeometry");
        }

        /// <summary>
        /// The adjust values of the preset geometry as read (avLst).
        /// </summary>
        AdjustValueCollection IShapeFormat.Position
        {
            get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, "PresetGeometryAdjustValueList");
            set => formatting.SetPropertyFormatting(value, "PresetGeometryAdjustValueList");
        }

        List<int> IShapeFormat.AdjustmentValues
        {
            get => formatting.GetPropertyFormatting<List<int>>(null, "AdjustmentValues");
            set => formatting.SetPropertyFormatting(value, "AdjustmentValues");
        }

        #endregion
    }
}
