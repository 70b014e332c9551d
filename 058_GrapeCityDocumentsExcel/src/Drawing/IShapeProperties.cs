namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// A note's shape settings (Comment2.Properties; ShapeProperties implements it). Null means
    /// "not set". The comment writers read these five under other names (CommentState, ShadowOn,
    /// ... / Visible, Placement, Locked ...): not yet joined.
    /// </summary>
    internal interface IShapeProperties
    {
        bool? IsVisible { get; set; }

        double? Opacity { get; set; }

        string Label { get; set; }

        bool? IsEnabled { get; set; }

        int? ZOrder { get; set; }

        /// <summary>A copy with the same values.</summary>
        IShapeProperties by();
    }
}
