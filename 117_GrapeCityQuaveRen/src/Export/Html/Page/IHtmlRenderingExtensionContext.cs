using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Annotations;
using GrapeCity.QuaveRen.Export.Html.Page.Extensibility;
using GrapeCity.QuaveRen.Export.Html.Page.Resources;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Extensibility;
using GrapeCity.QuaveRen.Rendering.Html;
using GrapeCity.QuaveRen.Rendering.Resources;

namespace GrapeCity.QuaveRen.Export.Html.Page
{
    /// <summary>
    /// Represents the Rendering Extension context.
    /// </summary>
    public interface IHtmlRenderingExtensionContext
    {
        /// <summary>
        /// Gets object that wraps on report's HTML head element text interactions.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:Do not call overridable methods in constructors")]
        XhtmlTextWriter HeadWriter { get; }

        /// <summary>
        /// Gets object that wraps on report's HTML body element text interactions.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:Do not call overridable methods in constructors")]
        XhtmlTextWriter BodyWriter { get; }

        /// <summary>
        /// Gets object that wraps on report's HTML all page text interactions.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:Do not call overridable methods in constructors")]
        XhtmlTextWriter PageWriter { get; }

        /// <summary>
        /// Get HTML rendering settings.
        /// </summary>
        HtmlSettings HtmlSettings { get; }

        /// <summary>
        /// Gets the report drillthrough context for the current page.
        /// </summary>
        ReportDrillthroughContext ReportDrillthroughContext { get; }
    }
}
