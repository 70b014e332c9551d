namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The shape that shows a slicer on a sheet (in the file, a graphic frame that names its
    /// slicer). Written from its callers.
    /// </summary>
    internal class GroupModel : ShapeBase
    {
        private AutoShapeKind slicer;

        public GroupModel(DrawingContext sheet, AutoShapeKind slicer, double left, double top, double width, double height)
            : base(sheet, slicer?.Name2, left, top, width, height)
        {
            this.slicer = slicer;
        }

        public GroupModel(DrawingContext sheet, AutoShapeKind slicer, double left, double top, double width, double height, RangeMap<double> rowValues, RangeMap<double> columnValues)
            : base(sheet, slicer?.Name2, left, top, width, height, rowValues, columnValues)
        {
            this.slicer = slicer;
        }

        /// <summary>The slicer this shape shows.</summary>
        public AutoShapeKind Slicer => slicer;

        /// <summary>Whether the user may move or resize the slicer (SpreadJS allowMove/allowResize).</summary>
        public bool AllowMove { get; set; } = true;

        public bool AllowResize { get; set; } = true;

        /// <summary>Places the slicer again (SpreadJS load): a null name keeps the shape's name.</summary>
        public void UpdatePosition(DrawingContext sheet, string name, double left, double top, double width, double height, RangeMap<double> rowValues, RangeMap<double> columnValues)
        {
            Reinitialize(sheet, name, left, top, width, height, rowValues, columnValues);
        }

        public override ShapeType Type => ShapeType.Slicer;

        public override ShapeKind Kind => ShapeKind.Shape;

        public override ShapeBase CreateOnSheet(DrawingContext sheet)
        {
            return new GroupModel(sheet, slicer?.Duplicate(sheet), Left, Top, Width, Height);
        }
    }
}
