/*
 * An error bar of a series; ISeries exposes one for X and one for Y. Direction is read-only, while
 * Type, ValueType, Amount, Plus, Minus and EndStyle can be set.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IErrorBar
    {
        ISeries Parent { get; }
        ErrorBarDirection Direction { get; }
        ErrorBarInclude Type { get; set; }
        ErrorBarType ValueType { get; set; }
        double Amount { get; set; }
        string Plus { get; set; }
        string Minus { get; set; }
        EndStyleCap EndStyle { get; set; }
        IChartFormat Format { get; }
        void ClearFormats();
        void Delete();
    }
}
