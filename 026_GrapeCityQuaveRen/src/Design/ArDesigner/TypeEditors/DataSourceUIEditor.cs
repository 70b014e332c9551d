/*
 * Edits a SectionReport's DataSource property through the drop-down tree, and for the built-in
 * source types opens a settings dialog before the value is stored. EditValue returns the original
 * value unchanged when there is no editor service, the instance is not a SectionReport, or the
 * designer service turns data source icons off. When a different source is accepted or the source
 * is cleared, the report's DataMember property is set to null.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	public class DataSourceUIEditor : UITypeEditor
	{
		private DataSourceEditorControl _dataSourceEditor;

		public DataSourceUIEditor() { }

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService edSvc = provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService))
													as IWindowsFormsEditorService;
			if (edSvc == null)
				return value;

			SectionReport v = context.Instance as SectionReport;
			if (v == null)
				return value;

			IComponent com = context.Instance as IComponent;
			if (com == null)
				return value;

			var ARDesignerService = com.Site.GetService(typeof(IARDesignerService)) as IARDesignerService;
			if (ARDesignerService != null)
			{
				if (!ARDesignerService.ShowDataSourceIcon)
				{
					return value;
				}
			}

			_dataSourceEditor = new DataSourceEditorControl();
			PropertyDescriptor p = TypeDescriptor.GetProperties(v)["DataMember"];

			// Start blocks until the drop-down closes, so by the next line SelectedItem holds the
			// user's pick or the preselected current value.
			_dataSourceEditor.Start(context, edSvc, com.Site, v.DataSource);
			object selectedItem = _dataSourceEditor.SelectedItem;

			// Built-in types go through DatasourceDialog seeded with the picked object; OK returns
			// the dialog's configured source, Cancel keeps the current one.
			if (selectedItem is GrapeCity.QuaveRen.Data.OleDBDataSource
				|| selectedItem is GrapeCity.QuaveRen.Data.OdbcDataSource
				|| selectedItem is GrapeCity.QuaveRen.Data.SqlDBDataSource
				|| selectedItem is GrapeCity.QuaveRen.Data.XMLDataSource
				|| selectedItem is GrapeCity.QuaveRen.Data.CsvDataSource)
			{
				IUIService uiService = com.Site.GetService(typeof(IUIService)) as IUIService;
				if (uiService == null)
					return value;
				IARDesignerService designerService = com.Site.GetService(typeof(IARDesignerService)) as IARDesignerService;
				DatasourceDialog dlg = new DatasourceDialog(v, uiService, designerService == null);
				dlg.Text = CommonResources.REPORTDATASOURCETITLE;
				dlg.DataSource = selectedItem;
				if (uiService.ShowDialog(dlg) == DialogResult.OK)
				{
					if (p != null)
						p.SetValue(v, null);
					return dlg.DataSource;
				}
				else
				{
					return v.DataSource;
				}
			}
			else if (selectedItem is string && (string)selectedItem == string.Empty)
			{
				if (p != null)
					p.SetValue(v, null);
				return null;
			}
			else if (selectedItem != v.DataSource && p != null)
				p.SetValue(v, null);

			return selectedItem;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Drop-down style makes the property grid show an arrow button that calls EditValue.
			return UITypeEditorEditStyle.DropDown;
		}
	}
}
