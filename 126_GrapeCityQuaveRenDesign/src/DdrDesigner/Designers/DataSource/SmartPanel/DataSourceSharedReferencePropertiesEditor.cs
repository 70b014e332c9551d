/*
 * Hosts a DataSourceSharedReferenceEditor for the given data source as the only child of a
 * designer action container, so the shared-reference editor can sit in the data source smart
 * panel.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal class DataSourceSharedReferencePropertiesEditor : DesignerActionContainer
	{
		private readonly DataSourceSharedReferenceEditor _dataSourceSharedReferenceEditor;
		public DataSourceSharedReferencePropertiesEditor(IServiceProvider serviceProvider, PageReportModel.DataSource dataSource) : base(serviceProvider)
		{
			_dataSourceSharedReferenceEditor = new DataSourceSharedReferenceEditor(ServiceProvider, dataSource);
			Controls.Add(_dataSourceSharedReferenceEditor);
		}
	}
}
