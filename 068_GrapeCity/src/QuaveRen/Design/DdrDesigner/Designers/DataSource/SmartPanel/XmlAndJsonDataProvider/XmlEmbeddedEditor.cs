/*
 * Embedded XML editor that adds a field for the XSLT file below the data editor. The field
 * refreshes whenever the builder reports a change to the property named by xsltFilePropertyName.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	internal sealed class XmlEmbeddedEditor : EmbeddedEditor
	{
		public XmlEmbeddedEditor(IServiceProvider serviceProvider, XmlAndJsonConnectionBuilder connectionBuilder, string dataPropertyName, string filePropertyName, string xsltFilePropertyName)
			: base(serviceProvider, connectionBuilder, dataPropertyName, filePropertyName)
		{
			var xsltFileEditor = AddEditor(Resources.DataSourceSmartPanel.ConnectionEditor_SelectXsltFileOrUrl, connectionBuilder, xsltFilePropertyName);
			xsltFileEditor.Dock = DockStyle.Bottom;

			INotifyPropertyChanged notifier = connectionBuilder;
			if (notifier != null)
			{
				// The change is matched by property name, so xsltFilePropertyName must equal the
				// builder property's actual name.
				notifier.PropertyChanged += (sender, args) =>
				{
					if (args.PropertyName == xsltFilePropertyName)
						xsltFileEditor.UpdateValue();
				};
			}
		}
	}
}
