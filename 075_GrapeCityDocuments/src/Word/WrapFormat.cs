using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specifies how text wraps around a shape.
    /// </summary>
    public enum WrapType
    {
        /// <summary>The shape is in the line of text, like a character.</summary>
        Inline,
        /// <summary>Text wraps around the bounding box of the shape.</summary>
        Square,
        /// <summary>Text wraps tightly around the outline (wrap polygon) of the shape.</summary>
        Tight,
        /// <summary>Text wraps around the outline and fills its open parts.</summary>
        Through,
        /// <summary>Text is above and below the shape only.</summary>
        TopBottom,
        /// <summary>Text does not wrap: the shape is in front of or behind the text.</summary>
        None,
    }

    /// <summary>
    /// Specifies the sides of a shape text may wrap on (numbered as the file format's values).
    /// </summary>
    public enum WrapSide
    {
        /// <summary>Both sides.</summary>
        BothSides = 0,
        /// <summary>The left side only.</summary>
        Left = 1,
        /// <summary>The right side only.</summary>
        Right = 2,
        /// <summary>The side with more room.</summary>
        Largest = 3,
    }

    /// <summary>
    /// Represents the text wrapping of a shape: its type, the sides text wraps on, the distances
    /// from the text and the wrap outline.
    /// </summary>
    public class WrapFormat : FormattingBag
    {
        internal WrapFormat(IFormattingSource2 store, string parentKey)
            : base(store, parentKey)
        {
        }

        /// <summary>
        /// Gets or sets how text wraps around the shape.
        /// </summary>
        public WrapType Type
        {
            get => GetPropertyFormatting(WrapType.Inline);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Gets or sets the sides text wraps on.
        /// </summary>
        public WrapSide Side
        {
            get => GetPropertyFormatting(WrapSide.BothSides);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Gets or sets whether a shape that text does not wrap around is behind the text
        /// (otherwise it is in front of it).
        /// </summary>
        public bool BehindText
        {
            get => GetPropertyFormatting(false);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Gets or sets the distance between the shape and the text on the left, in points.
        /// </summary>
        public float DistanceLeft
        {
            get => GetPropertyFormatting(0f);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Gets or sets the distance between the shape and the text on the right, in points.
        /// </summary>
        public float DistanceRight
        {
            get => GetPropertyFormatting(0f);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Gets or sets the distance between the shape and the text above it, in points.
        /// </summary>
        public float DistanceTop
        {
            get => GetPropertyFormatting(0f);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Gets or sets the distance between the shape and the text below it, in points.
        /// </summary>
        public float DistanceBottom
        {
            get => GetPropertyFormatting(0f);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// The outline text wraps around (for <see cref="WrapType.Tight"/> and
        /// <see cref="WrapType.Through"/>), in the file format's 21600-based units; null when none.
        /// </summary>
        internal List<PointF> WrapPolygon
        {
            get => GetPropertyFormatting<List<PointF>>(null);
            set => SetPropertyFormatting(value);
        }
    }
}
