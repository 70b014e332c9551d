/*
 * Embedded data editor with an extra XSLT file field docked at the bottom. It listens to the
 * builder's PropertyChanged and refreshes that field only when the property named by
 * xsltFilePropertyName changes.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	internal sealed class XmlEmbeddedEditor : EmbeddedEditor
	{
		public XmlEmbeddedEditor(IServiceProvider serviceProvider, XmlAndJsonConnectionBuilder connectionBuilder, string dataPropertyName,
								 string filePropertyName, string xsltFilePropertyName)
			: base(serviceProvider, connectionBuilder, dataPropertyName, filePropertyName)
		{
			var xsltControl = AddEditor(DataSourceSmartPanel.ConnectionEditor_SelectXsltFileOrUrl, connectionBuilder, xsltFilePropertyName);
			xsltControl.Dock = System.Windows.Forms.DockStyle.Bottom;

			// Every XmlAndJsonConnectionBuilder implements INotifyPropertyChanged, so this check
			// succeeds for any builder of that type.
			var notifier = connectionBuilder as INotifyPropertyChanged;
			if (notifier != null)
				notifier.PropertyChanged += (sender, args) =>
				   {
					   if (args.PropertyName == xsltFilePropertyName)
						   xsltControl.UpdateValue();
				   };
		}
	}
}
