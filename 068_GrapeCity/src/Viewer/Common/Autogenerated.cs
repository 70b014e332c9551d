using System;
using System.Collections.Generic;

namespace GrapeCity.Viewer.Common
{
    /// <summary>
    /// Defines orientation constraint to print.
    /// </summary>
    public interface IOrientedPageView
    {
        /// <summary>
        /// Depcits page orientation if fixed. Null if it depends on rendering device.
        /// </summary>
        Model.PageSetup.Orientation? Orientation { get; }
    }

    /// <summary>
    /// Defines parameter information for printing in case of parameterized reports.
    /// </summary>
    public interface IParameter
    {
        /// <summary>
        /// Gets parameter name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets possible values for the parameter.
        /// </summary>
        IEnumerable<object> Values { get; }
    }

    /// <summary>
    /// Defines DPI restriction to print.
    /// </summary>
    public interface IRasteredPageView
    {
        /// <summary>
        /// Gets required dpi value.
        /// </summary>
        Point Resolution { get; }
    }

    /// <summary>
    /// Provides access to rendering pages with specified device resolution.
    /// </summary>
    public interface IRasteredRenderer : IDocumentRenderer
    {
        /// <summary>
        /// Renders page with specified index and screen dpi factor.
        /// </summary>
        /// <param name="index">Page to render.</param>
        /// <param name="screenDpiFactor">Screen DPI over 96 / 100%.</param>
        /// <returns>Rendering result page view.</returns>
        PageView RenderPage(int index, double screenDpiFactor);
    }

    /// <summary>
    /// Flags, specifying device kind to use during document rendering.
    /// </summary>
    [Flags]
    public enum DeviceKind
    {
        /// <summary>
        /// Screen device selection flag.
        /// </summary>
        Screen = 0x1,
        /// <summary>
        /// Paper device selection flag.
        /// </summary>
        Paper = 0x2,
        /// <summary>
        /// Export device selection flag.
        /// </summary>
        Export = 0x4
    }

    /// <summary>
    /// Provides possible document formats.
    /// </summary>
    public enum DocumentFormat
    {
        /// <summary>
        /// RPX document format. This is a zipped format of <c>.rpt</c> Visual Studio report and it's subreports.
        /// </summary>
        Rpx,
        /// <summary>
        /// RDF formal. This is a zipped format of binary serialized DocumentModel.
        /// </summary>
        Rdf,
        /// <summary>
        /// RDLX document format. This is a <c>.rdlx</c> Visual Studio report and it's subreports with serialized binary DocumentModel appended.
        /// </summary>
        Rdlx,
        /// <summary>
        /// RDF document of an earlier format version; exported as an RDF is.
        /// </summary>
        LegacyRdf
    }
}
