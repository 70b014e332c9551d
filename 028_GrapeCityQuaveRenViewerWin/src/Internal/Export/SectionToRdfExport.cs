/*
 * Exports the viewer's current document to an RDF file by saving the document directly, with
 * default RdfOptions passed to the base class.
 */
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Viewer.Win.Internal.Export;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
    internal class SectionToRdfExport : RdfExport
    {
        public SectionToRdfExport() : base(new RdfOptions())
        {
        }

        /// <summary>
        /// Without a document, it shows an error dialog, parented to viewer.Owner when set, and
        /// returns without writing. Otherwise it casts the document to DocumentBase&lt;Page&gt; and
        /// saves it with the inherited RdfFormat and SaveOptions.
        /// </summary>
        public override void DoExport(IExportViewer viewer, string fileName)
        {
            var doc = viewer.Document;
            if (doc == null)
            {
                if (viewer.Owner != null)
                    MessageBox.Show(viewer.Owner, ExportResources.GetResource("ErrorDialog_DocumentIsNotAvailable"), ExportResources.GetResource("ErrorDialog_Caption"));
                else MessageBox.Show(ExportResources.GetResource("ErrorDialog_DocumentIsNotAvailable"), ExportResources.GetResource("ErrorDialog_Caption"));
                return;
            }
            ((DocumentBase<Page>)doc).Save(fileName, RdfFormat, SaveOptions);
        }
    }
}
