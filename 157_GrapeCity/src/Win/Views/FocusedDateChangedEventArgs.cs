/*
 * Stores one DateTime given to the constructor and exposes it through a read-only property, so it
 * stays fixed after construction.
 */
using System;

using GrapeCity.Win.Calendar;
namespace GrapeCity.Win.Views
{
    internal class FocusedDateChangedEventArgs
    {

        public FocusedDateChangedEventArgs(System.DateTime originalFocusedDate)
        {
            _originalFocusedDate = originalFocusedDate;
        }

        /// <summary>
        /// DateTime is a value type, so later changes to the caller's variable do not affect the
        /// stored date.
        /// </summary>
        private System.DateTime _originalFocusedDate;

        /// <summary>
        /// 元のフォーカス日付
        /// </summary>
        public System.DateTime OriginalFocusedDate
        {
            get { return _originalFocusedDate; }
        }
    }
}
