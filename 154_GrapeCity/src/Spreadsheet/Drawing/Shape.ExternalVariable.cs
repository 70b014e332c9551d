namespace GrapeCity.Spreadsheet.Drawing
{
    partial class Shape
    {
        /// <summary>
        /// An external variable (a formula binding such as a control's linked cell) owned by a
        /// shape. Its formula is evaluated in the sheet that holds the shape, not the active one.
        /// </summary>
        internal abstract class ShapeExternalVariable : ExternalVariable
        {
            private protected abstract Shape Shape { get; }

            protected override IWorksheet ContextWorksheet
            {
                get { return Shape?.WorksheetDrawing?.Worksheet ?? base.ContextWorksheet; }
            }
        }
    }
}
