namespace GrapeCity.Viewer.Common
{

    /// <summary>
    /// Represents an object capable of rendering a
    /// document into pageviews.
    /// </summary>
    public interface IDocumentRenderer
    {

        /// <summary>
        /// Generates the pageview for the page of the document
        /// provided on creation.
        /// </summary>
        /// <param name="index">the index of the page to render</param>
        PageView RenderPage(int index);

    }

}
