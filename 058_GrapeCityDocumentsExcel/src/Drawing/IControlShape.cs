namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The form control a control shape belongs to (FormControlShape.Formula; FormControlShape2
    /// implements it): copies and deletions of the shape go through it.
    /// </summary>
    internal interface IControlShape
    {
        ShapeBase CreateConnector(DrawingContext context, FormControlShape controlShape, int rowOffset, int columnOffset);

        void DeleteControl();
    }
}
