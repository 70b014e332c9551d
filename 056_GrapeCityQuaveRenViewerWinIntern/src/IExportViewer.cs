using System;
using System.IO;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
    /// <summary>Provides methods to perform export operations.</summary>
    public interface IExportViewer
    {
        /// <summary>Performs specified export operation.</summary>
        /// <param name="export">The object that defines the settings of the export operation.</param>
        /// <param name="file">File to save exported content to.</param>
        void Export(IDocumentExportEx export, FileInfo file);

        /// <summary>Performs specified export operation.</summary>
        /// <param name="export">The object that defines the settings of the export operation.</param>
        /// <param name="stream">Stream to save exported content to.</param>
        void Export(IDocumentExportEx export, Stream stream);

        /// <summary>
        /// Renders a page report through the extension into the provider, using the given settings.
        /// </summary>
        void Render(IRenderingExtension export, StreamProvider streamProvider, System.Collections.Specialized.NameValueCollection settings);

        /// <summary>Gets the instance of the currently loaded <see cref="SectionDocument">Section-based document</see>.</summary>
        /// <value>The instance of the currently loaded <see cref="SectionDocument">Section-based document</see>
        /// or <see langword="null" />, if the current viewer instance was used to display Page-based report only.</value>
        SectionDocument Document { get; }

        /// <summary>Gets a value indicating whether the viewer has content that can be exported.</summary>
        /// <value>TRUE when the viewer contains data that can be exported.</value>
        bool CanExport { get; }

        /// <summary>Gets the value indicating the viewer's owner.</summary>
        /// <value>Value of the viewer's owner.</value>
        IWin32Window Owner { get; }

        /// <summary>
        /// Called from the export task with any exception thrown during export. The exception is
        /// not rethrown to DoExport's caller.
        /// </summary>
        void HandleError(Exception exception);
    }
}
