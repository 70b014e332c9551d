/*
 * Represents a grid cell that holds at most one layout area and exposes it as its only child. The
 * cell is its own child collection, so enumeration, Count and the indexer all see zero items when
 * Content is null and one item otherwise. EffectiveBorders reads the content's style through
 * BordersImpl, which resolves width, style and color for each of the four sides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout.Data;

namespace GrapeCity.QuaveRen.Layout
{
    internal sealed class LCell : LContainer, IGridCell
    {
        public LCell(Rect<int> bounds, ILayoutArea parent, ILayoutArea content)
            : base(bounds, parent) { Content = content; }

        public LCell(Rect<int> bounds, ILayoutArea parent) : base(bounds, parent) { }

        public CellSpan RowSpan { get; set; }

        /// <summary>
        /// Returns the cell itself, so callers walking Children get the zero-or-one item view that
        /// this class implements.
        /// </summary>
        public override IItemCollection<ILayoutArea> Children => this;

        public CellSpan ColumnSpan { get; set; }

        public ILayoutArea Content { get; private set; }

        /// <summary>
        /// A new BordersImpl is built on every read, so it reflects the content's style at that
        /// moment; with no content there are no borders and the result is null.
        /// </summary>
        public IBorders EffectiveBorders => Content != null ? new BordersImpl(Content) : null;

        public IEnumerator<ILayoutArea> GetEnumerator()
        {
            if (Content != null){
                yield return Content;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        int IItemCollection<ILayoutArea>.Count => (Content == null) ? 0 : 1;

        /// <summary>
        /// Only index 0 is valid, and only when Content is set; an empty cell rejects every index,
        /// including 0.
        /// </summary>
        ILayoutArea IItemCollection<ILayoutArea>.this[int index]
        {
            get
            {
                if (index >= 0 && index < (((Content == null) ? 0 : 1)))
                    return Content;

                throw new ArgumentOutOfRangeException(nameof(index));
            }
        }

        public override bool Equals(object obj)
        {
            // Equality covers only the two spans and the content, so two cells with different
            // bounds or parents but the same spans and content compare equal.
            var arg = obj as LCell;
            return arg != null && object.Equals(arg.RowSpan, RowSpan) && object.Equals(arg.ColumnSpan, ColumnSpan) && object.Equals(arg.Content, Content);
        }

        public override int GetHashCode()
        {
            // With content, the two span hashes and the content hash are combined by XOR; without
            // content, the base hash is used.
            return Content == null ? base.GetHashCode() : RowSpan.GetHashCode() ^ ColumnSpan.GetHashCode() ^ Content.GetHashCode();
        }
    }

    /// <summary>
    /// Resolves the four borders once in the constructor and keeps the values, so later reads of
    /// the properties return what the style held at construction time.
    /// </summary>
    internal sealed class BordersImpl : IBorders
    {
        public BordersImpl(ILayoutArea area)
        {
            var style = Utils.GetStyle(area);

            LeftBorderWidth = Utils.GetBorderWidthAsLength(style, Utils.Border.Left);
            TopBorderWidth = Utils.GetBorderWidthAsLength(style, Utils.Border.Top);
            RightBorderWidth = Utils.GetBorderWidthAsLength(style, Utils.Border.Right);
            BottomBorderWidth = Utils.GetBorderWidthAsLength(style, Utils.Border.Bottom);

            // The default style is looked up once and passed to each side as its fallback.
            var defaultBorderStyle = Utils.GetDefaultBorderStyle(style);
            LeftBorderStyle = Utils.GetBorderStyle(style, Utils.Border.Left, defaultBorderStyle);
            TopBorderStyle = Utils.GetBorderStyle(style, Utils.Border.Top, defaultBorderStyle);
            RightBorderStyle = Utils.GetBorderStyle(style, Utils.Border.Right, defaultBorderStyle);
            BottomBorderStyle = Utils.GetBorderStyle(style, Utils.Border.Bottom, defaultBorderStyle);

            // The style's default border color is the fallback for each side that has no color of
            // its own.
            var defaultBorderColor = style.DefaultBorderColor;
            LeftBorderColor = Utils.GetBorderColorAsString(style, Utils.Border.Left, defaultBorderColor);
            TopBorderColor = Utils.GetBorderColorAsString(style, Utils.Border.Top, defaultBorderColor);
            RightBorderColor = Utils.GetBorderColorAsString(style, Utils.Border.Right, defaultBorderColor);
            BottomBorderColor = Utils.GetBorderColorAsString(style, Utils.Border.Bottom, defaultBorderColor);
        }

        public Length LeftBorderWidth { get; private set; }

        public Length TopBorderWidth { get; private set; }

        public Length RightBorderWidth { get; private set; }

        public Length BottomBorderWidth { get; private set; }

        public string LeftBorderStyle { get; private set; }

        public string TopBorderStyle { get; private set; }

        public string RightBorderStyle { get; private set; }

        public string BottomBorderStyle { get; private set; }

        public string LeftBorderColor { get; private set; }

        public string TopBorderColor { get; private set; }

        public string RightBorderColor { get; private set; }

        public string BottomBorderColor { get; private set; }
    }
}
