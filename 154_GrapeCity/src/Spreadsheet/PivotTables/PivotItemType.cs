namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// Values 2 to 12 follow the same subtotal order as the subtotal flags, and GrandTotalItem and
    /// BlankPivotItem come after them.
    /// </summary>
    internal enum PivotItemType : byte
    {
        Data=0,
        Default=1,
        Sum=2,
        CountA=3,
        Average=4,
        Max=5,
        Min=6,
        Product=7,
        Count=8,
        StdDev=9,
        StdDevP=10,
        Var=11,
        VarP=12,
        GrandTotalItem=13,
        BlankPivotItem=14
    }
}
