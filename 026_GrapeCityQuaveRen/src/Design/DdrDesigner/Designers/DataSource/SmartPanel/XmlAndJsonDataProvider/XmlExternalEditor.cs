/*
 * External source editor with an extra XSLT file field docked at the top. The field is refreshed
 * from the builder whenever the property named by xsltFilePropertyName changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	internal sealed class XmlExternalEditor : ExternalEditor
	{
		public XmlExternalEditor(IServiceProvider serviceProvider, XmlAndJsonConnectionBuilder connectionBuilder, string filePropertyName, string xsltFilePropertyName)
			: base(serviceProvider, connectionBuilder, filePropertyName)
		{
			var xsltFileControl = AddEditor(DataSourceSmartPanel.ConnectionEditor_SelectXsltFileOrUrl, connectionBuilder, xsltFilePropertyName);
			// BringToFront changes the field's z-order, which WinForms uses to order docking among
			// the editor's docked controls.
			xsltFileControl.BringToFront();
			xsltFileControl.Dock = DockStyle.Top;

			var notifier = connectionBuilder as INotifyPropertyChanged;
			if (notifier != null)
				notifier.PropertyChanged += (sender, args) =>
						{
							if (args.PropertyName == xsltFilePropertyName)
								xsltFileControl.UpdateValue();
						};
		}
	}
}
