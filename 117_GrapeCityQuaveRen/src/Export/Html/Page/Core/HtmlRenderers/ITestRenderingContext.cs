using GrapeCity.QuaveRen.Core.Export.Html.Page;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers
{
    /// <summary>
    /// Extension to <see cref="IPageRenderingContext"/> to simulate some parts of a report rendering.
    /// </summary>
    internal interface ITestRenderingContext : IPageRenderingContext
    {
        /// <summary>
        /// Converts a length given in twips into the string form the page renderer writes, so tests
        /// can check output without a full report layout.
        /// </summary>
        string TranslateTwips(float value);
    }
}
