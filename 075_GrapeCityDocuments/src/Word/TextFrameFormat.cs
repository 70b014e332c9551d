using GrapeCity.Documents.Core;
using A = DocumentFormat.OpenXml.Drawing;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specifies the direction text runs in a text frame (numbered as the file format's values).
    /// </summary>
    public enum TextOrientation
    {
        /// <summary>Horizontal text.</summary>
        Horizontal = 0,
        /// <summary>Text rotated 90 degrees.</summary>
        Vertical = 1,
        /// <summary>Text rotated 270 degrees.</summary>
        Vertical270 = 2,
        /// <summary>Letters stacked one above the other.</summary>
        WordArtVertical = 3,
        /// <summary>East Asian vertical text.</summary>
        EastAsianVertical = 4,
        /// <summary>Mongolian vertical text.</summary>
        MongolianVertical = 5,
        /// <summary>Stacked letters, right to left.</summary>
        WordArtLeftToRight = 6,
    }

    /// <summary>
    /// Specifies the vertical position of text in a text frame (numbered as the file format's
    /// values).
    /// </summary>
    public enum TextVerticalAnchor
    {
        /// <summary>At the top.</summary>
        Top = 0,
        /// <summary>In the middle.</summary>
        Center = 1,
        /// <summary>At the bottom.</summary>
        Bottom = 2,
    }

    /// <summary>
    /// Represents the format of the text frame of a shape: margins, wrapping, text direction,
    /// anchoring, autofit and the 3-D look of the text.
    /// </summary>
    public class TextFrameFormat : FormattingBag
    {
        private EdgeExtent _margin;
        private TextColumnsFormat _columns;
        private ThreeDScene _scene;
        private ThreeDFormat _threeDFormat;

        internal TextFrameFormat(IFormattingSource2 store, string parentKey)
            : base(store, parentKey)
        {
        }

        /// <summary>
        /// Gets the distances between the text and the frame, in points (7.2 left and right, 3.6
        /// top and bottom by default).
        /// </summary>
        public EdgeExtent Margin => _margin ?? (_margin = new EdgeExtent(Store, ConcateKeys(RootKey, nameof(Margin)), 7.2f, 3.6f, 7.2f, 3.6f));

        /// <summary>
        /// Gets or sets whether text wraps at the frame's edges.
        /// </summary>
        public bool WordWrap
        {
            get => GetPropertyFormatting(true);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Gets or sets the direction of the text.
        /// </summary>
        public TextOrientation Orientation
        {
            get => GetPropertyFormatting(TextOrientation.Horizontal);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Gets or sets whether the text stays upright when the shape is rotated.
        /// </summary>
        public bool NoTextRotation
        {
            get => GetPropertyFormatting(false);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Gets or sets the vertical position of the text in the frame.
        /// </summary>
        public TextVerticalAnchor VerticalAnchor
        {
            get => GetPropertyFormatting(TextVerticalAnchor.Top);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Gets or sets whether the shape grows to fit its text.
        /// </summary>
        public bool FitShapeToText
        {
            get => GetPropertyFormatting(false);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Gets or sets the rotation of the text in the frame, in degrees.
        /// </summary>
        public float Rotation
        {
            get => GetPropertyFormatting(0f);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Whether the text block is centered horizontally in the frame (Flexible) or not.
        /// </summary>
        internal LayoutMode2 HorizontalAnchor
        {
            get => GetPropertyFormatting(LayoutMode2.Fixed);
            set => SetPropertyFormatting(value);
        }

        internal TextColumnsFormat TextBody => _columns ?? (_columns = new TextColumnsFormat(Store, RootKey));

        internal A.TextHorizontalOverflowValues HorizontalOverflow
        {
            get => GetPropertyFormatting(A.TextHorizontalOverflowValues.Overflow);
            set => SetPropertyFormatting(value);
        }

        internal A.TextVerticalOverflowValues VerticalOverflow
        {
            get => GetPropertyFormatting(A.TextVerticalOverflowValues.Overflow);
            set => SetPropertyFormatting(value);
        }

        internal bool CompatibleLineSpacing
        {
            get => GetPropertyFormatting(false);
            set => SetPropertyFormatting(value);
        }

        internal bool ForceAntiAlias
        {
            get => GetPropertyFormatting(false);
            set => SetPropertyFormatting(value);
        }

        internal bool FromWordArt
        {
            get => GetPropertyFormatting(false);
            set => SetPropertyFormatting(value);
        }

        internal bool UseFirstLastParagraphSpacing
        {
            get => GetPropertyFormatting(false);
            set => SetPropertyFormatting(value);
        }

        internal bool NormalEastAsianFlow
        {
            get => GetPropertyFormatting(false);
            set => SetPropertyFormatting(value);
        }

        internal bool NoAutoFit
        {
            get => GetPropertyFormatting(false);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// The normAutofit element as read (font scale and line spacing reduction).
        /// </summary>
        internal AdjustValueCollection NormalAutoFit
        {
            get => GetPropertyFormatting<AdjustValueCollection>(null);
            set => SetPropertyFormatting(value);
        }

        internal bool FlatText
        {
            get => GetPropertyFormatting(false);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// The depth of flat text, in points.
        /// </summary>
        internal float FlatTextZ
        {
            get => GetPropertyFormatting(0f);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// The preset warp of the text (prstTxWarp).
        /// </summary>
        internal A.TextShapeValues WrapFormat
        {
            get => GetPropertyFormatting(A.TextShapeValues.TextNoShape);
            set => SetPropertyFormatting(value);
        }

        internal AdjustValueCollection AdjustValueList
        {
            get => GetPropertyFormatting<AdjustValueCollection>(null);
            set => SetPropertyFormatting(value);
        }

        internal AdjustValueCollection ExtensionList
        {
            get => GetPropertyFormatting<AdjustValueCollection>(null);
            set => SetPropertyFormatting(value);
        }

        internal ThreeDScene ThreeDScene => _scene ?? (_scene = new ThreeDScene(Store, RootKey, false));

        internal ThreeDFormat ThreeDFormat => _threeDFormat ?? (_threeDFormat = new ThreeDFormat(Store, RootKey));

        internal bool HasThreeDScene => _scene != null || HasDirectFormatting(RootKey, nameof(ThreeDScene));

        internal bool HasThreeDFormat => _threeDFormat != null || HasDirectFormatting(RootKey, nameof(ThreeDFormat));
    }

    /// <summary>
    /// The columns of the text in a text frame.
    /// </summary>
    internal class TextColumnsFormat : FormattingBag
    {
        internal TextColumnsFormat(IFormattingSource2 store, string parentKey)
            : base(store, parentKey)
        {
        }

        internal int ColumnCount
        {
            get => GetPropertyFormatting(1);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// The space between columns, in points.
        /// </summary>
        internal float ColumnSpacing
        {
            get => GetPropertyFormatting(0f);
            set => SetPropertyFormatting(value);
        }

        internal bool RightToLeftColumns
        {
            get => GetPropertyFormatting(false);
            set => SetPropertyFormatting(value);
        }
    }
}
