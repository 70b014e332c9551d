namespace GrapeCity.Documents.Pdf.Recognition.Model
{
    /// <summary>A row of a recognised table.</summary>
    public interface ITableRow : ITableVector
    {
    }

    /// <summary>A column of a recognised table.</summary>
    public interface ITableCol : ITableVector
    {
    }
}
