using System;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// Bit 1 (value 2) has no member. Sum begins at 4.
    /// </summary>
    [Flags]
    public enum ConsolidationFunction
    {
        None = 0,
        Automatic = 1,
        // A calculated field's data field function (MoveFieldCommand; its totals come from the field's formula, not from a
        // function). No number shown: the free bit between Automatic and Sum.
        CalculatedValue = 1 << 1,
        Sum = 1 << 2,
        Count = 1 << 3,
        Average = 1 << 4,
        Max = 1 << 5,
        Min = 1 << 6,
        Product = 1 << 7,
        CountNumbers = 1 << 8,
        StdDev = 1 << 9,
        StdDevP = 1 << 10,
        Var = 1 << 11,
        VarP = 1 << 12,
        // PivotField.GetSubtotalFunction gives None for a field with no subtotal; the grand total then takes the data field's function.
        Unspecified = None,
    }
}
