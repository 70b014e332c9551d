namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A pivot cache's x14 pivotCacheDefinition extension settings, where -1 means not set.
    /// </summary>
    internal class CellMargins
    {
        public int SupportSubqueryNonVisual = -1;
        public int SupportSubqueryCalcMem = -1;
        public int SupportAddCalcMems = -1;
        public int SlicerData = -1;

        public CellMargins Clone()
        {
            // A memberwise copy covers all four ints.
            return (CellMargins)MemberwiseClone();
        }
    }
}
