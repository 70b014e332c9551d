/*
 * Shows the DataMemberEditorControl drop-down for a SectionReport whose data source is a DataSet.
 * It returns the chosen table name, or an empty string for the none entry.
 */
using System;
using System.Data;
using System.Drawing.Design;
using SectionReport = GrapeCity.QuaveRen.SectionReport;
using System.ComponentModel;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	public class DataMemberUIEditor : UITypeEditor
	{
		private IWindowsFormsEditorService _edSvc;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Each guard below returns the value unchanged: no editor service, an instance that is
			// not a SectionReport component, a designer service that hides the data source icon,
			// or a source that is not a DataSet.
			_edSvc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (_edSvc == null)
				return value;

			var report = context.Instance as SectionReport;
			if (report == null)
				return value;

			var comp = context.Instance as IComponent;
			if (comp == null)
				return value;

			var serv = comp.Site.GetService(typeof(IARDesignerService)) as IARDesignerService;
			if (serv != null && !serv.ShowDataSourceIcon)
				return value;

			object selectedDataSource = report.DataSource;
			if (!(selectedDataSource is DataSet))
				return value;

			var dataMemberEditorControl = new DataMemberEditorControl();
			dataMemberEditorControl.Start(context, _edSvc, selectedDataSource as DataSet, value as string);

			// Start returns only once the drop-down has closed. The none text and an empty
			// selection both map to an empty string.
			if (dataMemberEditorControl.SelectedItem != null)
			{
				var noneString = CommonResources.DESIGNNONE;
				var selectedItem = dataMemberEditorControl.SelectedItem.ToString();

				return selectedItem.CompareTo(noneString) != 0 ? selectedItem : string.Empty;
			}

			return string.Empty;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}
	}
}
