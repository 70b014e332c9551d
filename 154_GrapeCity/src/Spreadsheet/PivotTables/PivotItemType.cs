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
        BlankPivotItem=14,
        // The subtotal items by the number the field's subtotal function list gives them: Total1 is
        // the default subtotal, Total2 Sum, Total3 CountA, ... Total12 VarP (see
        // PivotField.GenerateSubtotalItems).
        Total1=Default,
        Total2=Sum,
        Total3=CountA,
        Total4=Average,
        Total5=Max,
        Total6=Min,
        Total7=Product,
        Total8=Count,
        Total9=StdDev,
        Total10=StdDevP,
        Total11=Var,
        Total12=VarP
    }
}
