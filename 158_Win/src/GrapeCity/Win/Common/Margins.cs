namespace GrapeCity.Win.Common
{
    /// <summary>
    /// Space on the four sides of a box (left, top, right, bottom, as Padding takes them), written from its callers: 157's
    /// button and text painters (page, paragraph and line margins) and 158's tab renderers (border and selected-tab margins).
    /// </summary>
    [System.Serializable]
    public struct Margins
    {
        public static readonly Margins Empty = new Margins(0, 0, 0, 0);

        public Margins(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }
    }
}
