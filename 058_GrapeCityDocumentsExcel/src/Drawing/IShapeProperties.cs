namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// A note's lossless comment settings (Comment2.Properties; ShapeProperties implements it):
    /// showShadow, indicatorSize, indicatorColor, ignoreDefaultLocation and commentState of the
    /// comment JSON. Null means "not set".
    /// </summary>
    internal interface IShapeProperties
    {
        bool? ShadowOn { get; set; }

        double? ShapeIndicatorSize { get; set; }

        string ShapeIndicatorColor { get; set; }

        bool? IgnoreDefaultLocation { get; set; }

        int? CommentState { get; set; }

        /// <summary>A copy with the same values.</summary>
        IShapeProperties by();
    }
}
