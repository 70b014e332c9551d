namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// A drawing object that holds others (shapes and their formats).
    /// </summary>
    public interface IContainer
    {
    }
}
