namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// A bordered, hoverable rectangle view that shows text and can be measured.
    /// </summary>
    public interface ITextView : IBorderedRectangleView, IHoverView, IRectangleViewMetrics
    {
        //proxy for text property, because must derive ITokenProxy to get data value with token, so can't : proxy<ITextView>
        string text { get; }

        /// <summary>
        /// A style supplied from outside the view's own options.
        /// </summary>
        IStyle _externalStyle { get; set; }

        IRectangleViewMetricsResult _getMeasureInfo();
    }
}
