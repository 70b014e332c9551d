namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Cell margins, where -1 on a side means not set.
    /// </summary>
    internal class CellMargins
    {
        public int Top = -1;
        public int Left = -1;
        public int Bottom = -1;
        public int Right = -1;

        public CellMargins Clone()
        {
            // A memberwise copy covers all four ints.
            return (CellMargins)MemberwiseClone();
        }
    }
}
