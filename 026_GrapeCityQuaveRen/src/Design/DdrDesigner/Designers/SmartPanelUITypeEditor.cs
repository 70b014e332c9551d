/*
 * Modal type editor that opens the designer smart panel for a component. It uses the edited value
 * when that is a component and otherwise falls back to the property grid's context instance.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal class SmartPanelUITypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var instance = value as IComponent;
			if (instance == null)
			{
				// Used when the edited value itself is not a component, such as a plain property
				// value on a component.
				if (context.Instance is IComponent)
				{
					instance = context.Instance as IComponent;
				}
				else
				{
					System.Diagnostics.Trace.TraceError("Item is not component");
					// When neither the value nor the context instance is a component, the error is
					// traced and false is returned in place of an edited value.
					return false;
				}
			}

			InvokeSmartPanel(instance.Site, instance);
			// The base UITypeEditor returns the value it is given, so the property value stays
			// unchanged after the panel is shown.
			return base.EditValue(context, provider, value);
		}

		void InvokeSmartPanel(IServiceProvider site, IComponent instance)
		{
			// A missing DesignerActionUIService is only traced.
			if (!(site.GetService(typeof(DesignerActionUIService)) is DesignerActionUIService actUI))
			{
				System.Diagnostics.Trace.TraceError("Ui service is not available");
				return;
			}
			actUI.ShowUI(instance);
		}
	}
}
