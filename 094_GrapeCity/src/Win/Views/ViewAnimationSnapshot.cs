/*
 * Holds header bitmaps captured for a view animation, plus per-view lists in the subclasses: years
 * and months for the month view, and year-zero flags and DateTime values for the year view. Every
 * list is kept by reference as passed in. Dispose empties the shared bitmap list and disposes each
 * bitmap, so callers must not reuse those bitmaps afterwards.
 */
using System.Drawing;
using System.Collections.Generic;

namespace GrapeCity.Win.Views
{
    internal class ViewAnimationSnapshot
    {
        private List<Bitmap> _lstHeaderBmp;

        public List<Bitmap> LstHeaderBmp { get { return _lstHeaderBmp; } set { _lstHeaderBmp = value; } }

        public void Dispose()
        {
            // Walks backward so each RemoveAt leaves the unvisited indexes unchanged; afterwards
            // the caller's list is empty.
            for (int i = this.LstHeaderBmp.Count-1; i >= 0; i--)
            {
                Bitmap bmp = this.LstHeaderBmp[i];

                // Removes the bitmap from the list before disposing it, so the list never holds a
                // disposed bitmap.
                this.LstHeaderBmp.RemoveAt(i);

                bmp.Dispose();
            }
        }

        public ViewAnimationSnapshot(List<Bitmap> lstHeaderBmp)
        {
            this.LstHeaderBmp = lstHeaderBmp;
        }
    }

internal class MonthViewAnimationSnapshot : ViewAnimationSnapshot
{
    private List<int> _lstYear;
    private List<int> _lstMonth;

    public List<int> Years { get { return _lstYear; } set { _lstYear = value; } }
    public List<int> Months { get { return _lstMonth; } set { _lstMonth = value; } }

    public MonthViewAnimationSnapshot(List<Bitmap> lstHeaderBmp, List<int> Years, List<int> Months) : base(lstHeaderBmp)
    {
        this.Years = Years;
        this.Months = Months;
    }
}

    internal class YearViewAnimationSnapshot : ViewAnimationSnapshot
    {
        private List<bool> _isInYearZero;
        private List<System.DateTime> _lstValue;

        public List<bool> IsInYearZero { get { return _isInYearZero; } set { _isInYearZero = value; } }
        public List<System.DateTime> Value { get { return _lstValue; } set { _lstValue = value; } }

        public YearViewAnimationSnapshot(List<Bitmap> lstHeaderBmp, List<bool> IsInYearZero, List<System.DateTime> Value)
            : base(lstHeaderBmp)
        {
            this.IsInYearZero = IsInYearZero;
            this.Value = Value;
        }
    }

}
