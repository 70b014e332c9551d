/*
 * Property page for a style sheet designer that shows two editors, one for the sheet's source and
 * one for its URI, each bound by property name and labelled from resources.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class StyleSheetPropertyPage : ItemBasePage<StyleSheetDesigner>
	{
		public StyleSheetPropertyPage(IServiceProvider serviceProvider) : base(serviceProvider, "SheetProperty_Panel")
		{
		}

		protected override void InitializeControls(Control.ControlCollection controls, StyleSheetDesigner designer)
		{
			AddEditor(StyleSheetResources.LabelSource, designer, designer.SourceProperty.Name);
			AddEditor(StyleSheetResources.LabelUri, designer, designer.ValueProperty.Name);
		}
	}
}
