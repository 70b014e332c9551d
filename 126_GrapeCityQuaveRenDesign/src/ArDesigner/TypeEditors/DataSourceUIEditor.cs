/*
 * Drop-down property editor for a section report's data source. EditValue returns the incoming
 * value unchanged if the editor service, report, component or data-source icon setting rules out
 * editing. Otherwise it runs a DataSourceEditorControl and reads its selected item. For connection
 * and file-based source types it opens a DatasourceDialog to configure the item. In every case
 * where it picks a different source, it clears the report's DataMember.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class DataSourceUIEditor : UITypeEditor
	{
		/// <summary>
		/// Replaced with a new control on each EditValue call.
		/// </summary>
		private DataSourceEditorControl _dataSourceEditor;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var edSvc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (edSvc == null)
			{
				return value;
			}
			var sectionReport = context.Instance as SectionReport;
			if (sectionReport == null)
			{
				return value;
			}
			var c = context.Instance as IComponent;
			if (c == null)
			{
				return value;
			}

			var designerService = c.Site.GetService(typeof(IARDesignerService)) as IARDesignerService;
			// Editing is blocked only when the designer service exists and hides the icon; if the
			// service is missing, editing goes ahead.
			if (designerService != null && !designerService.ShowDataSourceIcon)
			{
				return value;
			}
			_dataSourceEditor = new DataSourceEditorControl();
			// Looked up by name, so the null-conditional calls below skip the reset when the
			// report exposes no DataMember property.
			var dataMemberDescriptor = TypeDescriptor.GetProperties(sectionReport)["DataMember"];
			_dataSourceEditor.Start(context, edSvc, c.Site, sectionReport.DataSource);
			var selItem = _dataSourceEditor.SelectedItem;
			// For these types the picked item is not returned directly; it seeds a dialog where it
			// gets configured.
			if (selItem is OleDBDataSource || selItem is OdbcDataSource || selItem is SqlDBDataSource || selItem is XMLDataSource || selItem is CsvDataSource || selItem is JsonDataSource)
			{
				var uIService = c.Site.GetService(typeof(IUIService)) as IUIService;
				if (uIService == null)
				{
					return value;
				}

				var idesigner = c.Site.GetService(typeof(IARDesignerService)) as IARDesignerService;

				// The third argument is true only when no IARDesignerService is found.
				DatasourceDialog datasourceDialog = new DatasourceDialog(sectionReport, uIService, idesigner == null)
				{
					Text = CommonResources.REPORTDATASOURCETITLE,
					DataSource = selItem
				};
				if (uIService.ShowDialog(datasourceDialog) == DialogResult.OK)
				{
					dataMemberDescriptor?.SetValue(sectionReport, null);
					return datasourceDialog.DataSource;
				}
				// On cancel, the report's current source is kept and DataMember is left untouched.
				return sectionReport.DataSource;
			}
			// An empty-string selection means no source: DataMember is cleared and the property
			// becomes null.
			if (selItem is string && (string)selItem == string.Empty)
			{
				dataMemberDescriptor?.SetValue(sectionReport, null);
				return null;
			}
			// This is a reference comparison, so re-picking the same object keeps the current
			// DataMember.
			if (selItem != sectionReport.DataSource)
			{
				dataMemberDescriptor?.SetValue(sectionReport, null);
			}
			return selItem;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}
	}
}
