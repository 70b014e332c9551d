/*
 * Saves the viewer's current section document to an RDF file, using the format and save options
 * held by RdfExport.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
  internal class SectionToRdfExport : RdfExport
  {
    public SectionToRdfExport() : base(new RdfExport.RdfOptions())
    {
    }

    /// <summary>
    /// Runs on the calling thread. With no document it shows an error box, parented to viewer.Owner
    /// when one exists, and saves nothing; exceptions from Save are not caught here.
    /// </summary>
    public override void DoExport(IExportViewer viewer, string fileName)
    {
      if (viewer.Document == null)
      {
        if (viewer.Owner != null)
        {
          MessageBox.Show(viewer.Owner, ExportResources.GetResource("ErrorDialog_DocumentIsNotAvailable"), ExportResources.GetResource("ErrorDialog_Caption"));
        }
        else
        {
          MessageBox.Show(ExportResources.GetResource("ErrorDialog_DocumentIsNotAvailable"), ExportResources.GetResource("ErrorDialog_Caption"));
        }
      }
      else
        viewer.Document.Save(fileName, this.RdfFormat, this.SaveOptions);
    }
  }
}
