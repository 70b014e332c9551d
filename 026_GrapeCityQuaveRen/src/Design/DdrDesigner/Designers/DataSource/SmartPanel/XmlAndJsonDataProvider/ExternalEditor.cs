/*
 * Shows one value editor for the builder property whose name is passed in, typically the file or
 * URL of the data. The editor is refreshed whenever the builder reports a change to that property.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	/// <summary>
	/// The component editor for external XML/JSON source.
	/// </summary>
	internal class ExternalEditor : ItemBasePage
	{
		public ExternalEditor(IServiceProvider serviceProvider, XmlAndJsonConnectionBuilder connectionBuilder, string propertyName) : base(serviceProvider, "")
		{
			var editor = AddEditor(DataSourceSmartPanel.ConnectionEditor_SelectFileOrUrl, connectionBuilder, propertyName);
			editor.Dock = DockStyle.Top;

			// A builder that does not implement `INotifyPropertyChanged` gets no refresh; the
			// editor still shows its initial value.
			if (connectionBuilder is INotifyPropertyChanged notify)
				notify.PropertyChanged += (sender, args) =>
				{
					if (args.PropertyName == propertyName)
					{
						editor.UpdateValue();
					}
				};
		}
	}
}
