/*
 * A property page that shows two editors, for the source and the URI or value of a
 * StyleSheetDesigner.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class StyleSheetPropertyPage : ItemBasePage<StyleSheetDesigner>
	{
		public StyleSheetPropertyPage(IServiceProvider serviceProvider)
			: base(serviceProvider, "SheetProperty_Panel")
		{
		}

		/// <summary>
		/// The editors bind to descriptor names, so renaming the designer's properties flows
		/// through here.
		/// </summary>
		protected override void InitializeControls(Control.ControlCollection controls, StyleSheetDesigner designer)
		{
			AddEditor(StyleSheetResources.LabelSource, designer, designer.SourceProperty.Name);
			AddEditor(StyleSheetResources.LabelUri, designer, designer.ValueProperty.Name);
		}
	}
}
