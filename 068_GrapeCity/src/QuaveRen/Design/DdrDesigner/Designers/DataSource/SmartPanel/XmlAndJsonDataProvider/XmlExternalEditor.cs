/*
 * External XML editor that adds a field for the XSLT file docked at the top. The field is
 * refreshed from the builder whenever a property change names xsltFilePropertyName.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	internal sealed class XmlExternalEditor : ExternalEditor
	{
		public XmlExternalEditor(IServiceProvider serviceProvider, XmlAndJsonConnectionBuilder connectionBuilder, string filePropertyName,
			string xsltFilePropertyName)
			: base(serviceProvider, connectionBuilder, filePropertyName)
		{
			var xsltFileEditor = AddEditor(Resources.DataSourceSmartPanel.ConnectionEditor_SelectXsltFileOrUrl, connectionBuilder, xsltFilePropertyName);
			// BringToFront changes the z-order, which WinForms uses when it lays out docked
			// controls.
			xsltFileEditor.BringToFront();
			xsltFileEditor.Dock = DockStyle.Top;

			INotifyPropertyChanged notifier = connectionBuilder;
			if (notifier != null)
			{
				notifier.PropertyChanged += (sender, args) =>
				{
					if (args.PropertyName == xsltFilePropertyName)
						xsltFileEditor.UpdateValue();
				};
			}
		}
	}
}
