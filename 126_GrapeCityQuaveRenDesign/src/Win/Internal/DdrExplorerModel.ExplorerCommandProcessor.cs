/*
 * Wires each Data Explorer command to a model method and to a state handler built from three
 * conditions. The conditions are lambdas over _model, so they read the current selection,
 * enabled-node flags and master-report status each time they are evaluated. The first condition
 * varies per command. The second is Fn(true) except for the two add-data commands, and the third
 * is always Fn(false).
 */
using GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	partial class DdrExplorerModel
	{
		private sealed partial class ExplorerCommandProcessor : StandardCommandProcessor
		{
			private void InitializeHandlersMap()
			{
				AddMenuCommandHandler(ReportCommandIds.DataExplorerAddDataSource, obj => _model.AddDataSource());
				// Passes null, so the model method receives no explicit data source.
				AddMenuCommandHandler(ReportCommandIds.DataExplorerAddDataSet, obj => _model.AddDataSet(null));
				AddMenuCommandHandler(ReportCommandIds.DataExplorerAddParameter, obj => _model.AddParameter());
				AddMenuCommandHandler(ReportCommandIds.DataExplorerAddSlicer, obj => _model.AddSlicer());
				AddMenuCommandHandler(ReportCommandIds.DataExplorerAddEmbeddedImage, obj => _model.AddEmbeddedImage());
				AddMenuCommandHandler(ReportCommandIds.DataExplorerAddEmbeddedStyleSheet, obj => _model.AddEmbeddedStyleSheet());
				AddMenuCommandHandler(ReportCommandIds.DataExplorerEdit, obj => _model.EditExplorerItem());
				AddMenuCommandHandler(ReportCommandIds.DataExplorerRemove, obj => _model.RemoveExplorerItem());
				AddMenuCommandHandler(ReportCommandIds.DataExplorerShareDataSource, obj => _model.ShareSelectedDataSource());
				AddMenuCommandHandler(ReportCommandIds.DataExplorerEditSharedDataSource, obj => _model.EditSharedDataSource());
				// The first condition needs the DataSources root node selected and the DataSources
				// flag set. The second needs only CanUseLocalDataSources plus that flag.
				AddStateHandler(ReportCommandIds.DataExplorerAddDataSource,
					() => _model.IsDataSourcesRootNodeSelected
						  && _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSources),
					() => _model.CanUseLocalDataSources
						  && _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSources), Fn(false));
				// The second condition checks CanUseLocalDataSources and IsValid and ignores the
				// DataSets flag, unlike the first.
				AddStateHandler(ReportCommandIds.DataExplorerAddDataSet,
					() => _model.IsDataSourceNodeSelected
						  && _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSets),
					() => _model.CanUseLocalDataSources && _model.IsValid, Fn(false));
				// Accepts either the parameters root or a single parameter node, so adding works
				// from both places.
				AddStateHandler(ReportCommandIds.DataExplorerAddParameter, () =>
						(_model.IsReportParametersRootNodeSelected ||_model.IsReportParameterNodeSelected)
						&& _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.Parameters), Fn(true), Fn(false));
				// Slicers are gated by SlicersNodeEnabled rather than an EnabledNodes flag.
				AddStateHandler(ReportCommandIds.DataExplorerAddSlicer, () =>
						(_model.IsReportSlicersRootNodeSelected || _model.IsReportSlicerNodeSelected)
						&& _model.SlicersNodeEnabled, Fn(true), Fn(false));

				AddStateHandler(ReportCommandIds.DataExplorerAddEmbeddedImage,
					() => _model.IsEmbeddedImageNodeSelected || _model.IsEmbeddedImagesRootNodeSelected,
					Fn(true), Fn(false));

				AddStateHandler(ReportCommandIds.DataExplorerAddEmbeddedStyleSheet,
					() => _model.IsEmbeddedStyleSheetNodeSelected || _model.IsEmbeddedStyleSheetsRootNodeSelected,
					Fn(true), Fn(false));

				// Because && binds tighter than ||, each line is a separate alternative. Every
				// alternative rejects items from the master report, and images and style sheets
				// need no EnabledNodes flag. For example, with a data set node selected and the
				// DataSets flag cleared, the data set alternative is false.
				AddStateHandler(ReportCommandIds.DataExplorerEdit, () => _model.IsEmbeddedImageNodeSelected && !_model.IsSelectedItemFromMasterReport
														  || _model.IsReportParameterNodeSelected && !_model.IsSelectedItemFromMasterReport && _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.Parameters)
														  || _model.IsReportSlicerNodeSelected && !_model.IsSelectedItemFromMasterReport && _model.SlicersNodeEnabled
														  || _model.IsDataSourceNodeSelected && !_model.IsSelectedItemFromMasterReport && _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSources)
														  || _model.IsDataSetNodeSelected && !_model.IsSelectedItemFromMasterReport && _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSets)
														  || _model.IsEmbeddedStyleSheetNodeSelected && !_model.IsSelectedItemFromMasterReport,
					Fn(true), Fn(false));

				// Uses exactly the same condition as Edit, so both commands are enabled together.
				AddStateHandler(ReportCommandIds.DataExplorerRemove, () => _model.IsEmbeddedImageNodeSelected && !_model.IsSelectedItemFromMasterReport
														  || _model.IsReportParameterNodeSelected && !_model.IsSelectedItemFromMasterReport && _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.Parameters)
														  || _model.IsReportSlicerNodeSelected && !_model.IsSelectedItemFromMasterReport && _model.SlicersNodeEnabled
														  || _model.IsDataSourceNodeSelected && !_model.IsSelectedItemFromMasterReport && _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSources)
														  || _model.IsDataSetNodeSelected && !_model.IsSelectedItemFromMasterReport && _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSets)
														  || _model.IsEmbeddedStyleSheetNodeSelected && !_model.IsSelectedItemFromMasterReport,
					Fn(true), Fn(false));

				// The cast of SelectedItem.Tag to DataSource runs only after
				// IsDataSourceNodeSelected is true, thanks to short-circuit evaluation. Sharing is
				// offered only when the source has no DataSourceReference yet.
				AddStateHandler(ReportCommandIds.DataExplorerShareDataSource,
					() => _model.IsDataSourceNodeSelected && 
						  !_model.IsSelectedItemFromMasterReport && 
						  string.IsNullOrEmpty(((PageReportModel.DataSource)_model.SelectedItem.Tag).DataSourceReference) &&
						  _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSources),
					Fn(true), Fn(false));
				// This is the inverse of sharing: it needs a non-empty DataSourceReference and
				// does not check whether the item comes from the master report.
				AddStateHandler(ReportCommandIds.DataExplorerEditSharedDataSource,
					() => _model.IsDataSourceNodeSelected && !string.IsNullOrEmpty(((PageReportModel.DataSource)_model.SelectedItem.Tag).DataSourceReference)
						  && _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSources),
					Fn(true), Fn(false));
			}
		}
	}
}
