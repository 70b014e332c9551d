/*
 * A serializable value type holding Start, Length and Width, all three set by its constructor in
 * one call.
 */
namespace GrapeCity.Win.Views.Drawing
{
    [System.Serializable()]
    internal struct TextLineInfo
    {
        public int Start;
        public int Length;
        public int Width;
        public TextLineInfo(int start, int length, int width)
        {
            this.Start = start;
            this.Length = length;
            this.Width = width;
        }
    }

}
