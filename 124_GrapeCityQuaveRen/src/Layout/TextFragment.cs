/*
 * Represents a laid-out piece of text that is both a layout area and its own text content range.
 * New and Fork choose an interactive subclass when needed. The constructor copies the owner,
 * single-line flag and scale from a source range, and stores start, end, offset and width only
 * when they differ from the defaults. Text is read back through TextContentRange.GetText on this
 * object. The fragment has no children and rejects SetChildren.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Layout
{
    using Extensibility.Layout;
    internal class TextFragment : LayoutArea, ITextContentRange
    {
        private readonly int[] _range;

        public static TextFragment New(int width, int height, Arrangement2 arrangement, ITextContentRange content)
        {
            return ReportItemExtensions.IsInteractive(content.Owner) ? 
                (TextFragment) new InteractiveImpl(width, height, arrangement, content) : 
                new TextFragment(width, height, arrangement, content);
        }

        protected TextFragment(int width, int height, Arrangement2 arrangement, ITextContentRange content) : 
            base(new Rect<int>(Point<int>.Origin, new Size<int>(width, height)), null, arrangement)
        {
            Owner = content.Owner;
            IsSingleLine = content.IsSingleLine;

            // The defaults are start 0, end -1, offset 0 and a content width equal to the fragment
            // width. Any difference allocates the four-slot array; otherwise the getters below
            // return those defaults.
            if (width != content.Width || content.HorizontalOffset != 0 || content.StartPosition != 0 || content.EndPosition >= 0)
            {
                _range = new int[]
                {
                    content.StartPosition,
                    content.EndPosition,
                    content.HorizontalOffset,
                    content.Width
                };
            }

            ScaleX = content.ScaleX;
        }

        public override string ToString()
        {
            return string.Format("Text '{0}, {1}'", Text, base.ToString());
        }

        public TextFragment Fork(ITextItem item)
        {
            // Casting to IFragment reaches the explicit integer Width and Height rather than the
            // float ones.
            IFragment fragment = this;
            var text = this is InteractiveImpl
                ? new InteractiveImpl(fragment.Width, fragment.Height, Arrangement, this)
                : new TextFragment(fragment.Width, fragment.Height, Arrangement, this);
            // The copy first reads its range from this fragment, then takes the new item as owner.
            text.Owner = item;
            return text;
        }

        public IReportItem Owner { get; private set; }
        public int StartPosition { get { return _range != null ? _range[0] : 0; } }
        public int EndPosition { get { return _range != null ? _range[1] : -1; } }
        public int HorizontalOffset { get { return _range != null ? _range[2] : 0; } }
        public bool IsSingleLine { get { return _rawData.Data1 == 1; } private set { _rawData.Data1 = value ? (byte)1 : (byte)0; } }
        public float ScaleX { get; private set; }
        public virtual string Text { get { return TextContentRange.GetText(this); } }

        /// <summary>
        /// Width of the source text range, which may differ from the fragment's bounds width.
        /// </summary>
        int ITextContentRange.Width { get { return _range != null ? _range[3] : Bounds.Width; } }
        int ITextContentRange.Height { get { return Bounds.Height; } }

        /// <summary>
        /// The fragment is its own content range, and assignments are ignored.
        /// </summary>
        public override IContentRange ContentRange { get { return this; } set { } }

        private class InteractiveImpl : TextFragment
        {
            public InteractiveImpl(int width, int height, Arrangement2 arrangement, ITextContentRange content) : base(width, height, arrangement, content)
            {
                InteractivityAreas = new List<InteractiveArea>();
            }

            public override bool IsInteractive => true;

            public override IList<InteractiveArea> InteractivityAreas { get; }
        }
        public override IReadOnlyList<ILayoutArea> Children => ItemCollectionExtensions.Empty<ILayoutArea>();

        internal override void SetChildren<T>(IEnumerable<T> kids) => throw new System.NotSupportedException();
    }
}
