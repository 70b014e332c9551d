/*
 * Adapts a Viewer to the IExportViewer interface by forwarding export, render, document and
 * export-availability requests to it unchanged. HandleError alone does not call straight through;
 * it queues the viewer's handling on the viewer's UI thread.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.Viewer.Win.Internal.Export;
using IRenderingExtension =
    GrapeCity.QuaveRen.Extensibility.Rendering.IRenderingExtension;
using StreamProvider =
    GrapeCity.QuaveRen.Extensibility.Rendering.IO.StreamProvider;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Win.Export
{
    // Encapsulation of the export to internal calls to reporting
    internal class ExportViewer : IExportViewer
    {
        /// <summary>
        /// Sole state; a null viewer is not rejected here, so the first member call would throw
        /// instead.
        /// </summary>
        private readonly Viewer.Win.Viewer _viewer;

        public ExportViewer(Viewer.Win.Viewer viewer)
        {
            _viewer = viewer;
        }

        public void Export(IDocumentExportEx export, FileInfo file)
        {
            _viewer.Export(export, file);
        }

        public void Export(IDocumentExportEx export, Stream stream)
        {
            _viewer.Export(export, stream);
        }

        public void Render(IRenderingExtension export,
            StreamProvider streamProvider, NameValueCollection settings)
        {
            _viewer.Render(export, streamProvider, settings);
        }

        public QuaveRen.Document.SectionDocument Document => _viewer.Document;
        public bool CanExport => _viewer.CanExport;
        public IWin32Window Owner => _viewer;

        public void HandleError(Exception exception)
        {
            // BeginInvoke queues the call on the thread owning the viewer's handle and returns
            // without waiting, so errors raised on worker threads reach the control safely.
            _viewer.BeginInvoke(new MethodInvoker(() => _viewer.HandleError(exception)));
        }
    }
}
