namespace GrapeCity.Documents.Pdf.Recognition.Model
{
    /// <summary>A row of a recognised table.</summary>
    internal interface ITableRow : ITableVector
    {
    }

    /// <summary>A column of a recognised table.</summary>
    internal interface ITableCol : ITableVector
    {
    }
}
