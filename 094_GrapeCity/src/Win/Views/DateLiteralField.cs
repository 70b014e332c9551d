/*
 * Provides a non-typeable date field that shows fixed literal text through a LiteralSegment, with
 * a single space as the default. Null or empty text is rejected with ArgumentNullException both in
 * the constructor and in the LiteralText setter. A change made while an executor exists runs
 * inside an executor action that also resets the default selection.
 */
using System;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Text;
using GrapeCity.Win.Value.Date;

namespace GrapeCity.Win.Views
{
    class DateLiteralField : DateField
    {
        public DateLiteralField()
            : this(" ")
        { }

        public DateLiteralField(string literalText)
        {
            if (string.IsNullOrEmpty(literalText))
            {
                throw new ArgumentNullException("literalText");
            }
            this._segment = new LiteralSegment(literalText);
        }

        private LiteralSegment _segment;

        internal override ISegment Segment
        {
            get { return this._segment; }
        }

        /// <summary>
        /// Literal fields never accept input.
        /// </summary>
        internal override bool IsInputable
        {
            get { return false; }
        }

        public string LiteralText
        {
            get
            {
                return this._segment.LiteralText;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("value");
                }
                // Assigning the same text does nothing.
                if (this.LiteralText != value)
                {
                    if (this.SegmentsActionExecutor != null)
                    {
                        this.SegmentsActionExecutor.ExecuteAction((segments, context) =>
                        {
                            this._segment.LiteralText = value;
                            ((Segments)segments).ResetDefaultSelection();
                        }, false, true, false);
                    }
                    else
                    {
                        // Without an executor, only the segment text changes and no selection
                        // reset happens.
                        this._segment.LiteralText = value;
                    }
                }
            }
        }
    }
}
