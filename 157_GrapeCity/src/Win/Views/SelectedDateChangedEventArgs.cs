/*
 * Stores one DateTimeEx given to the constructor and exposes it through a getter only, with no
 * setter to replace it later.
 */
using GrapeCity.Win.Calendar;
namespace GrapeCity.Win.Views
{
    internal class SelectedDateChangedEventArgs
    {

        public SelectedDateChangedEventArgs(DateTimeEx originalSelectedDate)
        {
            _originalSelectedDate = originalSelectedDate;
        }

        /// <summary>
        /// The constructor always overwrites this null initializer, and passing null stores null.
        /// </summary>
        private DateTimeEx _originalSelectedDate = null;

        /// <summary>
        /// 元の選択日付
        /// </summary>
        public GrapeCity.Win.Calendar.DateTimeEx OriginalSelectedDate
        {
            get { return _originalSelectedDate; }
        }
    }
}
