namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The sheet's relation list of OLE objects and controls (DrawingContext.xv); RelationCollection
    /// implements it and Worksheet3 casts it back on set. No caller reads a member through it.
    /// </summary>
    internal interface ekf
    {
    }
}
