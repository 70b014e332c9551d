/*
 * Provides the date field for the year within an era, edited as an integer segment of
 * CalendarHelper.MaxEraYearDigit digits and backed by an EraYearEntity that is created when the
 * field attaches to an owner.
 */
using System;
using GrapeCity.Win.Spread.InputMan;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Text;
using GrapeCity.Win.Value.Date;

namespace GrapeCity.Win.Views
{
    class DateEraYearField : DateInputField
    {
        public DateEraYearField()
            : base()
        {
            // The range is 0 to 10^digits − 1; for example, 2 digits gives 0 to 99.
            this._segment = new IntegerSegmentEx(CalendarHelper.MaxEraYearDigit, 0, (int)(Math.Pow(10, CalendarHelper.MaxEraYearDigit) - 1));
        }

        private IntegerSegmentEx _segment;

        internal override ISegment Segment
        {
            get { return this._segment; }
        }

        internal EraYearEntity EraYearEntity
        {
            get { return this.DateTimeEntity as EraYearEntity; }
        }

        /// <summary>
        /// There is no owner check here; the base OnOwnerAttach calls this only when Owner is set.
        /// </summary>
        internal override DateTimeEntity CreateDateTimeEntity()
        {
            return new EraYearEntity(this.Owner.DateTimeEntitySet);
        }
    }
}
