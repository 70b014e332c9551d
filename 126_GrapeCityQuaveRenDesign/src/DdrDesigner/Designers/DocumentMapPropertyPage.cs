/*
 * Builds the property page for a document map item by passing the panel key "DocumentMap_Panel" to
 * the base page, then adding two labelled editors bound by name to the designer's source and
 * numbering style properties.
 */
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class DocumentMapPropertyPage : ItemBasePage<DocumentMapDesigner>
	{
		public DocumentMapPropertyPage(IServiceProvider serviceProvider)
			: base(serviceProvider, "DocumentMap_Panel")
		{
		}

		protected override void InitializeControls(Control.ControlCollection controls, DocumentMapDesigner designer)
		{
			AddEditor(DocumentMapResources.LabelSource, designer, designer.SourceProperty.Name);
			AddEditor(DocumentMapResources.LabelNumberingStyle, designer, designer.NumberingStyleProperty.Name);
		}
	}
}
