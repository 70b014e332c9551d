namespace GrapeCity.Win.Containers
{
    /// <summary>
    /// Something that carries the text its tooltip shows (ToolTipTextHolder, ToolTipTextWrapper); written from those two,
    /// which implement it.
    /// </summary>
    internal interface IToolTipContent
    {
        string ToolTipText { get; set; }
    }
}
