using System.Collections.Generic;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a border line: its style, width, color, spacing and effects.
    /// </summary>
    public class Border : FormattingBag
    {
        private WordColor _color;

        internal Border(IFormattingSource2 store, string parentKey)
            : base(store, parentKey)
        {
        }

        internal Border(IFormattingSource2 store, string parentKey, string[] syncBaseKeys)
            : base(store, parentKey, syncBaseKeys)
        {
        }

        /// <summary>
        /// Gets or sets the line style; <see cref="LineStyle.None"/> means no border.
        /// </summary>
        public LineStyle LineStyle
        {
            get => GetPropertyFormatting(LineStyle.None);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Gets or sets the line width in points (for art borders, the width of the pictures).
        /// </summary>
        public float LineWidth
        {
            get => GetPropertyFormatting(0f);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Gets the line color.
        /// </summary>
        public WordColor Color => _color ?? (_color = new WordColor(Store, RootKey, SyncBaseKeys));

        /// <summary>
        /// Gets or sets whether the border has a shadow.
        /// </summary>
        public bool Shadow
        {
            get => GetPropertyFormatting(false);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Gets or sets the distance of the border from the text, in points.
        /// </summary>
        public uint Space
        {
            get => GetPropertyFormatting(0u);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Gets or sets whether the border looks raised (a frame effect).
        /// </summary>
        public bool FrameEffect
        {
            get => GetPropertyFormatting(false);
            set => SetPropertyFormatting(value);
        }

        internal bool HasLineStyle => HasDirectFormatting(nameof(LineStyle));

        internal bool HasLineWidth => HasDirectFormatting(nameof(LineWidth));

        internal bool HasShadow => HasDirectFormatting(nameof(Shadow));

        internal bool HasSpace => HasDirectFormatting(nameof(Space));

        internal bool HasFrameEffect => HasDirectFormatting(nameof(FrameEffect));

        /// <summary>
        /// As with fonts, creating the color object counts as having a color.
        /// </summary>
        internal bool HasColor => _color != null || HasDirectFormatting(RootKey, nameof(WordColor));

        protected internal override void FixInheritedValues()
        {
            SetFormatting(nameof(LineStyle), LineStyle, false);
            SetFormatting(nameof(LineWidth), LineWidth, false);
            SetFormatting(nameof(Shadow), Shadow, false);
            SetFormatting(nameof(Space), Space, false);
            SetFormatting(nameof(FrameEffect), FrameEffect, false);
            Color.FixInheritedValues();
        }
    }

    /// <summary>
    /// Represents the four border lines of an object.
    /// </summary>
    public class BorderCollection : FormattingBag
    {
        /// <summary>
        /// The key part every border collection is stored under, whatever its type.
        /// </summary>
        internal const string BordersKey = "Borders";

        private Border _top;
        private Border _left;
        private Border _bottom;
        private Border _right;

        /// <summary>
        /// The list built by <see cref="GetBorders"/>.
        /// </summary>
        internal List<Border> _borders;

        internal BorderCollection(IFormattingSource2 store, string parentKey)
            : base(store, parentKey)
        {
        }

        protected internal override string BaseKey => BordersKey;

        /// <summary>
        /// Gets the top border.
        /// </summary>
        public Border Top => _top ?? (_top = new Border(Store, ConcateKeys(RootKey, nameof(Top))));

        /// <summary>
        /// Gets the left border.
        /// </summary>
        public Border Left => _left ?? (_left = new Border(Store, ConcateKeys(RootKey, nameof(Left))));

        /// <summary>
        /// Gets the bottom border.
        /// </summary>
        public Border Bottom => _bottom ?? (_bottom = new Border(Store, ConcateKeys(RootKey, nameof(Bottom))));

        /// <summary>
        /// Gets the right border.
        /// </summary>
        public Border Right => _right ?? (_right = new Border(Store, ConcateKeys(RootKey, nameof(Right))));

        internal bool HasTop => _top != null || HasDirectFormatting(ConcateKeys(RootKey, nameof(Top)), nameof(Border));

        internal bool HasLeft => _left != null || HasDirectFormatting(ConcateKeys(RootKey, nameof(Left)), nameof(Border));

        internal bool HasBottom => _bottom != null || HasDirectFormatting(ConcateKeys(RootKey, nameof(Bottom)), nameof(Border));

        internal bool HasRight => _right != null || HasDirectFormatting(ConcateKeys(RootKey, nameof(Right)), nameof(Border));

        /// <summary>
        /// Sets the line style of the four borders.
        /// </summary>
        public void SetLineStyle(LineStyle style)
        {
            Top.LineStyle = style;
            Left.LineStyle = style;
            Bottom.LineStyle = style;
            Right.LineStyle = style;
        }

        /// <summary>
        /// The borders of the collection: top, left, bottom, right (derived collections add
        /// theirs).
        /// </summary>
        internal virtual List<Border> GetBorders()
        {
            _borders = new List<Border> { Top, Left, Bottom, Right };
            return _borders;
        }

        /// <summary>
        /// Copies the formatting of this collection to <paramref name="target"/>'s store.
        /// </summary>
        internal void CopyFormattingTo(BorderCollection target)
        {
            CopyFormattingsTo(target.Store);
        }

        /// <summary>
        /// A formatting value by its short name.
        /// </summary>
        internal virtual object ReadFormatting(string name)
        {
            return GetFormatting<object>(name, null);
        }

        protected internal override void FixInheritedValues()
        {
            foreach (Border border in GetBorders())
                border?.FixInheritedValues();
        }
    }
}
