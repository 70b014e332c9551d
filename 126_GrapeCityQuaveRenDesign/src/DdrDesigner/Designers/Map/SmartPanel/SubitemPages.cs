/*
 * Appearance page for a map sub-item: the shared map appearance editors come first, then one row
 * holding a shadow offset editor, whose second cell is null and stays empty.
 */
using TypedValueEditor = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TypedValueEditor;
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	using Common = GrapeCity.QuaveRen.Design.Resources.MapSmartPanel;

	static class SubitemPages
	{
		public class AppearancePage : MapPages.AppearancePage<SubItemDesigner>
		{
			public AppearancePage(IServiceProvider serviceProvider)
				: base(serviceProvider)
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, SubItemDesigner designer)
			{
				base.InitializeControls(controls, designer);

				// add shadow editors: offset & text offset 
				AddTable(new TypedValueEditor[,]
					{
						{
							CreateEditor(Common.ShadowOffsetLabel, designer, Styles.ShadowOffset),
							null
						}
					});
			}
		}
	}
}
