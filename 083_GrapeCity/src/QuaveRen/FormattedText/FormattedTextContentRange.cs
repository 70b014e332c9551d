/*
 * Describes which part of a formatted-text item a rendered piece covers, so that layout can split
 * the item across pages or columns and resume it later. The covered region lives in a nested
 * StaticRange of vertical and horizontal start/end values, where an end of -1 means "to the end of
 * the item". The outer range adds the owning item, a drawing offset, the saved BoxStatus, and
 * optional horizontal measurements. ContinueRange builds the StaticRange for the next piece from
 * where the current one stopped.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Text;

namespace GrapeCity.QuaveRen.FormattedText
{
    /// <summary>
    /// Represents a range of formatted text per two positions in text.
    /// </summary>
    internal class FormattedTextContentRange : ContentRange, IStaticContentRange, IContentRange
    {
        FormattedTextReportItem _owner;
        private readonly System.Drawing.PointF _offset;
        /// <summary>
        /// Stays -1 unless the constructor that takes horizontal measurements supplies a value; the
        /// same holds for _horizontalStart.
        /// </summary>
        private readonly float _horizontalWidth = -1;
        private readonly float _horizontalStart = -1;
        private readonly System.Drawing.SizeF _horizontalActualSize = SizeF.Empty;
        private readonly bool _hasMoreVertical;
        private readonly BoxStatus _boxStatus;
        /// <summary>
        /// Starts null and is filled lazily from _boxStatus by CurrentBoxStatus.
        /// </summary>
        private BoxStatus _currentBoxStatus;
        
        private FormattedTextContentRange.StaticRange _staticRange;

        /// <summary>
        /// Every public constructor chains here, so _staticRange is set before the owner, offset
        /// and status are assigned.
        /// </summary>
        private FormattedTextContentRange(FormattedTextContentRange.StaticRange staticRange)
        {
            _staticRange = staticRange;
        }

        /// <summary>
        /// Covers the whole item: vertical 0 to -1 and horizontal 0 to -1, so both Complete
        /// properties report true until an end is changed.
        /// </summary>
        public FormattedTextContentRange(FormattedTextReportItem owner,
            BoxStatus boxStatus, System.Drawing.PointF offset)
            : this(new FormattedTextContentRange.StaticRange(0, -1, 0, -1))
        {
            _owner = owner;
            _offset = offset;
            _boxStatus = boxStatus;
        }

        public FormattedTextContentRange(
            FormattedTextContentRange.StaticRange staticRange,
            FormattedTextReportItem owner,
            BoxStatus boxStatus, System.Drawing.PointF offset)
            : this(staticRange)
        {
            _owner = owner;
            _offset = offset;
            _boxStatus = boxStatus;
        }

        public FormattedTextContentRange(
            FormattedTextContentRange.StaticRange staticRange,
            FormattedTextReportItem owner,
            BoxStatus boxStatus,
            System.Drawing.PointF offset,
            float horizontalStart,
            float horizontalWidth,
            bool hasMoreVertical, SizeF actualSize)
            : this(staticRange, owner, boxStatus, offset)
        {
            _horizontalStart = horizontalStart;
            _horizontalWidth = horizontalWidth;
            _horizontalActualSize = actualSize;
            _hasMoreVertical = hasMoreVertical;
        }


        #region IContentRange implementation
        /// <summary>
        /// Matches by reference only, so a different item with equal content still gives -1.
        /// </summary>
        public int CompareTo(FormattedTextReportItem peer)
        {
            if (peer == null)
                return -1;
            return ReferenceEquals(_owner, peer) ? 0 : -1;
        }
        #endregion

        public override GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem Owner
        {
            get { return _owner; }
        }

        public System.Drawing.PointF Offset
        {
            get { return _offset; }
        }

        internal BoxStatus BoxStatus
        {
            get { return _boxStatus; }
        }

        internal float HorizontalStart
        {
            get { return _horizontalStart; }
        }

        internal float HorizontalWidth
        {
            get { return _horizontalWidth; }
        }

        internal bool HasMoreVertical
        {
            get { return _hasMoreVertical; }
        }

        internal SizeF HorizontalActualSize
        {
            get { return _horizontalActualSize; }
        }

        internal FormattedTextReportItem FormattedText
        {
            get { return (FormattedTextReportItem)Owner; }
        }

        /// <summary>
        /// Until a value is assigned, reads return the same BoxStatus object passed to the
        /// constructor, not a copy; assigning null brings back that fallback on the next read.
        /// </summary>
        internal BoxStatus CurrentBoxStatus
        {
            get
            {
                if (_currentBoxStatus == null)
                    _currentBoxStatus = _boxStatus;
                return _currentBoxStatus;
            }
            set { _currentBoxStatus = value; }
        }
        #region IStaticContentRange Members

        public float StartVertRange
        {
            get { return _staticRange.StartVertRange; }
        }

        public float EndVertRange
        {
            get { return _staticRange.EndVertRange; }
            set { _staticRange.EndVertRange = value; }
        }

        public float StartHorzRange
        {
            get { return _staticRange.StartHorzRange; }
        }

        public float EndHorzRange
        {
            get { return _staticRange.EndHorzRange; }
            set { _staticRange.EndHorzRange = value; }
        }

        /// <summary>
        /// True only for the default 0 to -1 span; any other start, or any real end value, marks a
        /// partial piece.
        /// </summary>
        public virtual bool CompleteItemHorizontally
        {
            get { return StartHorzRange == 0 && EndHorzRange == -1; }
        }

        public virtual bool CompleteItemVertically
        {
            get { return StartVertRange == 0 && EndVertRange == -1; }
        }

        #endregion

        public override string ToString()
        {
            // Prints both starts and then both ends, which is not the order the StaticRange
            // constructor takes its arguments.
            return string.Format("[StartHorz:{0} StartVert:{1} EndHorz:{2} EndVert:{3}]",
                            _staticRange.StartHorzRange,
                            _staticRange.StartVertRange,
                            _staticRange.EndHorzRange,
                            _staticRange.EndVertRange);
        }

        internal FormattedTextContentRange.StaticRange StaticContentRange
        {
            get { return _staticRange; }
            set { _staticRange = value; }
        }

        public sealed class StaticRange
        {
            private float _startVertRange;
            private float _endVertRange;
            private float _startHorzRange;
            private float _endHorzRange;

            /// <summary>
            /// Starts at the given vertical position and stays open to the end vertically and
            /// across the full width.
            /// </summary>
            public StaticRange(float startVertRange)
                : this(startVertRange, -1, 0, -1)
            { }

            public StaticRange(float startVertRange, float endVertRange, float startHorzRange, float endHorzRange)
            {
                this._startVertRange = startVertRange;
                this._endVertRange = endVertRange;
                this._startHorzRange = startHorzRange;
                this._endHorzRange = endHorzRange;
            }

            /// <summary>
            /// Negative starts are clamped to 0, and both ends are reset to -1, so the new range
            /// always runs to the end of the item.
            /// </summary>
            public StaticRange(
                StaticRange range,
                float startVertRange,
                float startHorzRange)
                : this(System.Math.Max(0, startVertRange),
                                        -1,
                                        System.Math.Max(0, startHorzRange),
                                        -1)

            { }

            public float StartVertRange
            {
                get { return _startVertRange; }
            }

            public float StartHorzRange
            {
                get { return _startHorzRange; }
            }

            public float EndVertRange
            {
                get { return _endVertRange; }
                set { _endVertRange = value; }
            }

            public float EndHorzRange
            {
                get { return _endHorzRange; }
                set { _endHorzRange = value; }
            }

            /// <summary>
            /// The new start moves along the layout direction past whatever this range already
            /// covered. For example, with start (0, 0) and end (vertical 120, horizontal 300):
            /// Vertical gives start (0, 300), and Horizontal gives start (120, 300). If neither
            /// direction matches, both starts remain 0.
            /// </summary>
            public FormattedTextContentRange.StaticRange ContinueRange(LayoutContext context)
            {
                float startVert = 0;
                float startHorz = 0;

                if (context.LayoutDirection == LayoutDirection.Vertical)
                {
                    startVert = this.StartVertRange;
                    // An end of 0 or -1 means no horizontal progress was recorded, so the old
                    // horizontal start is kept.
                    if (this.EndHorzRange <= 0)
                        startHorz = this.StartHorzRange;
                    else
                        startHorz = this.EndHorzRange;
                }
                if (context.LayoutDirection == LayoutDirection.Horizontal)
                {
                    // Without a positive horizontal end, the horizontal start stays 0 and is not
                    // copied from this range.
                    if (this.EndHorzRange > 0)
                        startHorz = this.EndHorzRange;
                    if (this.EndVertRange <= 0)
                        startVert = this.StartVertRange;
                    else
                        startVert = this.EndVertRange;
                }
                return new FormattedTextContentRange.StaticRange(
                    this, startVert, startHorz);
            }
        }
    }
}
