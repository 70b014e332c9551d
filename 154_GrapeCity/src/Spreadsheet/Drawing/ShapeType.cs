namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The kind of a drawing object (the shape API's Type), numbered as the Office shape types.</summary>
    public enum ShapeType
    {
        Unspecified = -2,
        AutoShape = 1,
        Callout = 2,
        Chart = 3,
        Comment = 4,
        Group = 6,
        FormControl = 8,
        Line = 9,
        LinkedPicture = 11,
        Picture = 13,
        Slicer = 25,
        Graphic = 28,
        /// <summary>A connector (Office has no number of its own for it; it follows the Office range).</summary>
        Connector = 29,
        /// <summary>A kind the ribbon does not handle (next free number).</summary>
        Unsupported = 30,
        OleObject = 7,
        OleObjectFrame = 12,
        WordArt = 15,
        TextBox = 17,
        CanvasItem = 20,
        // Other names the ribbon gives the kinds above.
        Note = Comment,
        GroupShape = Group,
        GraphicFrame = Graphic,
        SlicerView = Slicer,
    }
}
