/*
 * A rectangle given by Left, Top, Width and Height, tied to its LayoutGroup; Right and Bottom are
 * exclusive ends, e.g. Left 3, Width 2 gives Right 5.
 */
namespace GrapeCity.Documents.Excel
{
    internal class LayoutBox
    {
        public int Left;

        public int Width;

        public int Top;

        public int Height;

        public LayoutGroup Group;

        public int Right
        {
            get
            {
                return this.Left + this.Width;
            }
        }

        public int Bottom
        {
            get
            {
                return this.Top + this.Height;
            }
        }

        public LayoutBox()
        {
        }
    }
}
