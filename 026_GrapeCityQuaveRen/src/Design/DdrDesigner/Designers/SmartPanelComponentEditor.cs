/*
 * Component editor that, instead of showing a dialog, opens the designer smart panel for the
 * edited component through the DesignerActionUIService found on the component's site.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal class SmartPanelComponentEditor : ComponentEditor
	{
		public override bool EditComponent(ITypeDescriptorContext context, object component)
		{
			var instance = component as IComponent;
			// Non-components are traced and reported as not edited.
			if (instance == null)
			{
				System.Diagnostics.Trace.TraceError("Item is not component");
				return false;
			}

			// Reports success even when the service is missing, since that case is only traced.
			InvokeSmartPanel(instance.Site, instance);
			return true;
		}

		void InvokeSmartPanel(IServiceProvider site, IComponent instance)
		{
			if (!(site.GetService(typeof(DesignerActionUIService)) is DesignerActionUIService actUI))
			{
				System.Diagnostics.Trace.TraceError("Ui service is not available");
				return;
			}
			actUI.ShowUI(instance);
		}
	}
}
