/*
 * Builds the smart panel or wizard for the selected explorer node by testing node kinds in a fixed
 * order: embedded image, parameter, data source, data set, then slicer. The first branch that
 * returns wins. When the report designer cannot be found, a branch falls through to the later
 * checks, and null is returned when nothing applies.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	partial class DdrExplorerModel
	{
		private sealed class ExplorerWizardProvider : IWizardProvider, IComponent
		{
			private readonly DdrExplorerModel _model;
			public ExplorerWizardProvider(DdrExplorerModel ddrExplorerModel)
			{
				_model = ddrExplorerModel;
			}
			/// <summary>
			/// Yields null when the report's designer is not a ReportDesigner.
			/// </summary>
			private ReportDesigner ReportDesigner => _model.DesignerHost.GetDesigner(_model.Report) as ReportDesigner;
			IWizardNavigator IWizardProvider.CreateWizard()
			{
				if (_model.IsEmbeddedImageNodeSelected)
				{
					var designer = ReportDesigner;
					if (designer != null)
						return ReportSmartPanelBuilder.BuildReportResourcesSmartPanel(designer);
				}

				if (_model.IsReportParameterNodeSelected || _model.IsReportParametersRootNodeSelected)
				{
					// When the parameters root is selected and its Tag is not a ReportParameter,
					// no panel is built.
					if (!(_model.SelectedItem.Tag is PageReportModel.ReportParameter parameter))
						return null;

					var designer = ReportDesigner;
					if (designer != null)
						return ReportSmartPanelBuilder.BuildReportParametersSmartPanel(designer, parameter);
				}
				if (_model.IsDataSourceNodeSelected)
				{
				// A shared data source, when present, takes precedence over the selected node's
				// tag and switches the panel to shared mode.
				return DataSourceSmartPanelBuilder.BuildMainSmartPanel(_model.ServiceProvider, _model.SharedDataSource ?? (PageReportModel.DataSource)_model.SelectedItem.Tag, 
					_model.SharedDataSource != null ? DataSourceSmartPanelMode.SharedDataSource : DataSourceSmartPanelMode.LocalDataSource);
				}

				if (_model.IsDataSetNodeSelected)
				{
					var dataSet = (PageReportModel.DataSet)_model.SelectedItem.Tag;
					var parentNode = _model.SelectedItem.Parent;
					// This assumes the selected data set node has a parent.
					var dataSource = parentNode.Tag as PageReportModel.DataSource;
					// For local data sets, the loop walks up through the ancestors until one is
					// tagged with a DataSource or the root is passed, leaving dataSource null in
					// the latter case. Shared data sets only try the immediate parent.
					if (dataSet.SharedDataSet == null)
					{
						while (parentNode != null && dataSource == null)
						{
							parentNode = parentNode.Parent;
							dataSource = parentNode?.Tag as PageReportModel.DataSource;
						}
					}

					return DataSetWizard
						.BuildDataSetWizard(_model.ServiceProvider, dataSet, dataSource, _model.Report);
				}
				if (_model.IsReportSlicerNodeSelected)
				{
					if (!(_model.SelectedItem.Tag is PageReportModel.ReportSlicer slicer))
						return null;

					var designer = ReportDesigner;
					if (designer != null)
						return ReportSmartPanelBuilder.BuildReportSlicersSmartPanel(designer, slicer);
				}
				return null;
			}
			/// <summary>
			/// Dispose does nothing and Disposed is never raised here; Site is a plain stored
			/// property.
			/// </summary>
			public void Dispose()
			{
			}
			public ISite Site { get; set; }
			public event System.EventHandler Disposed;
		}
	}
}
