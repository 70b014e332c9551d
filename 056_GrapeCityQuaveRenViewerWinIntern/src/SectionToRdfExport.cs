/*
 * Saves the viewer's section document as RDF, using the format and save options held by the base
 * class.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
	class SectionToRdfExport : RdfExport
	{
		public SectionToRdfExport()
			: base(new RdfExport.RdfOptions())
		{
		}

		public override void DoExport(IExportViewer viewer, string fileName)
		{
			// With no section document, a message box is shown, parented to the viewer's owner
			// when there is one, and nothing is saved.
			if (viewer.Document == null)
			{
				if (viewer.Owner != null)
				{
					MessageBox.Show(viewer.Owner,
						ExportResources.GetResource("ErrorDialog_DocumentIsNotAvailable"),
						ExportResources.GetResource("ErrorDialog_Caption"));
				}
				else
				{
					MessageBox.Show(ExportResources.GetResource("ErrorDialog_DocumentIsNotAvailable"),
						ExportResources.GetResource("ErrorDialog_Caption"));
				}

				return;
			}

			viewer.Document.Save(fileName, RdfFormat, SaveOptions);
		}
	}
}
