/*
 * Extends the shared map appearance page for subitems with one extra row holding a shadow-offset
 * editor, added after the base page's controls.
 */
using System;

using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using Resources = GrapeCity.QuaveRen.Design.Resources.MapSmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	using Resources = GrapeCity.QuaveRen.Design.Resources.MapSmartPanel;
	internal static class SubitemPages
	{
		public class AppearancePage : MapPages.AppearancePage<SubItemDesigner>
		{
			public AppearancePage(IServiceProvider serviceProvider) : base(serviceProvider) { }

			protected override void InitializeControls(System.Windows.Forms.Control.ControlCollection controls, SubItemDesigner designer)
			{
				base.InitializeControls(controls, designer);

				// The second cell is null, so the right column of this two-column row stays empty.
				AddTable(new[,]
				{
					{
						CreateEditor(Resources.ShadowOffsetLabel, designer, Styles.ShadowOffset),
						null
					}
				});
			}
		}
	}
}
