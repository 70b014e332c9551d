/*
 * Wires the report explorer's data commands into the designer. The dispatcher registers a
 * MenuCommand for each command ID in the IMenuCommandService and routes every invocation to one
 * callback. The command processor maps the same IDs to model actions and to predicates that depend
 * on which explorer node is selected. A wizard provider chooses the editor that matches the
 * selected node. A value comparer for parameters, a schema field holder and the root node tags
 * complete this part of the explorer model.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO.Compression;
using GrapeCity.QuaveRen.Core.Rdl.Dom.GdiCore;
using GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors;
using GrapeCity.QuaveRen.Design.ArDesigner.NodeBuilders;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.ArDesigner.Services.ReportExplorer;
using GrapeCity.QuaveRen.Design.ArDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ToolboxService;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DefaultUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.LayoutModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Ast;
using GrapeCity.QuaveRen.Rdl.NodeConverters.Infrastructure;
using GrapeCity.QuaveRen.Rdl.Publishing;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
    internal partial class DdrExplorerModel : ExplorerModelBase
    {
        /// <summary>
        /// Defines custom commands processor for the report explorer commands.
        /// </summary>
        private sealed partial class ReportExplorerCommandProcessor : StandardCommandProcessor
        {
            private void InitializeHandlersMap()
            {
                // Each handler ignores its argument and acts on the model's current selection, so
                // every action works on whatever node is selected when the command runs.
                AddMenuCommandHandler(DdrCommands.DataExplorerAddDataSource, _ => _model.AddDataSource());
                AddMenuCommandHandler(DdrCommands.DataExplorerAddDataSet, _ => _model.AddDataSet());
                AddMenuCommandHandler(DdrCommands.DataExplorerAddParameter, _ => _model.AddParameter());
                AddMenuCommandHandler(DdrCommands.DataExplorerAddSlicer, _ => _model.AddSlicer());
                AddMenuCommandHandler(DdrCommands.DataExplorerAddEmbeddedImage, _ => _model.AddEmbeddedImage());
                AddMenuCommandHandler(DdrCommands.DataExplorerAddEmbeddedStyleSheet,
                    _ => _model.AddEmbeddedStyleSheet());
                AddMenuCommandHandler(DdrCommands.DataExplorerEdit, _ => _model.EditExplorerItem());
                AddMenuCommandHandler(DdrCommands.DataExplorerRemove, _ => _model.RemoveExplorerItem());
                AddMenuCommandHandler(DdrCommands.DataExplorerShareDataSource, _ => _model.ShareSelectedDataSource());
                AddMenuCommandHandler(DdrCommands.DataExplorerEditSharedDataSource,
                    _ => _model.EditSharedDataSource());

                // The first predicate follows the selection: for example, with the Data Sources
                // root selected and the DataSources bit set in EnabledNodes it gives true. The
                // second predicate drops the selection and asks only whether local data sources
                // can be used and the bit is set.
                this.AddStateHandler<bool>(DdrCommands.DataExplorerAddDataSource,
                    () => _model.IsDataSourcesRootNodeSelected &&
                          _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSources),
                    () => _model.CanUseLocalDataSources &&
                          _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSources));
                // Data sets are added under a data source, so the first predicate requires a data
                // source node to be selected. The second predicate asks instead for local data
                // sources and a valid model.
                this.AddStateHandler<bool>(DdrCommands.DataExplorerAddDataSet,
                    () => _model.IsDataSourceNodeSelected &&
                          _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSets),
                    () => _model.CanUseLocalDataSources && _model.IsValid);
                // Either the Parameters root or an existing parameter node may be selected; a new
                // parameter does not have to be added at the root.
                this.AddStateHandler<bool>(DdrCommands.DataExplorerAddParameter,
                    () => (_model.IsReportParametersRootNodeSelected || _model.IsReportParameterNodeSelected) &&
                          _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.Parameters));
                // Slicers are gated by SlicersNodeEnabled rather than by a bit in EnabledNodes.
                this.AddStateHandler<bool>(DdrCommands.DataExplorerAddSlicer,
                    () => (_model.IsReportSlicersRootNodeSelected || _model.IsReportSlicerNodeSelected) &&
                          _model.SlicersNodeEnabled);
                // Images and style sheets have no enable bit, so only the selection decides for
                // them.
                this.AddStateHandler<bool>(DdrCommands.DataExplorerAddEmbeddedImage, () =>
                    _model.IsEmbeddedImageNodeSelected || _model.IsEmbeddedImagesRootNodeSelected);
                this.AddStateHandler<bool>(DdrCommands.DataExplorerAddEmbeddedStyleSheet,
                    () => _model.IsEmbeddedStyleSheetNodeSelected || _model.IsEmbeddedStyleSheetsRootNodeSelected);
                // The checks run in order and return true on the first kind that matches. An item
                // from the master report is never editable. For example, a data set node that
                // comes from the master report fails every check and gives false.
                this.AddStateHandler<bool>(DdrCommands.DataExplorerEdit, () =>
                {
                    if (_model.IsEmbeddedImageNodeSelected &&
                        !_model.IsSelectedItemFromMasterReport) return true;
                    if (_model.IsReportParameterNodeSelected &&
                        !_model.IsSelectedItemFromMasterReport &&
                        _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.Parameters)) return true;
                    if (_model.IsReportSlicerNodeSelected &&
                        !_model.IsSelectedItemFromMasterReport &&
                        _model.SlicersNodeEnabled) return true;
                    if (_model.IsDataSourceNodeSelected &&
                        !_model.IsSelectedItemFromMasterReport &&
                        _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSources)) return true;
                    if (_model.IsDataSetNodeSelected &&
                        !_model.IsSelectedItemFromMasterReport &&
                        _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSets)) return true;
                    return _model.IsEmbeddedStyleSheetNodeSelected
                           && !_model.IsSelectedItemFromMasterReport;
                });
                // Removal follows exactly the same rules as editing.
                this.AddStateHandler<bool>(DdrCommands.DataExplorerRemove, () =>
                {
                    if (_model.IsEmbeddedImageNodeSelected &&
                        !_model.IsSelectedItemFromMasterReport) return true;
                    if (_model.IsReportParameterNodeSelected &&
                        !_model.IsSelectedItemFromMasterReport &&
                        _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.Parameters)) return true;
                    if (_model.IsReportSlicerNodeSelected &&
                        !_model.IsSelectedItemFromMasterReport &&
                        _model.SlicersNodeEnabled) return true;
                    if (_model.IsDataSourceNodeSelected &&
                        !_model.IsSelectedItemFromMasterReport &&
                        _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSources)) return true;
                    if (_model.IsDataSetNodeSelected &&
                        !_model.IsSelectedItemFromMasterReport &&
                        _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSets)) return true;
                    return _model.IsEmbeddedStyleSheetNodeSelected
                           && !_model.IsSelectedItemFromMasterReport;
                });
                // Sharing is offered only for a local data source, meaning one whose
                // DataSourceReference is null or empty. The cast of Tag is reached only after
                // IsDataSourceNodeSelected is true, because && short-circuits.
                this.AddStateHandler<bool>(DdrCommands.DataExplorerShareDataSource, () =>
                    _model.IsDataSourceNodeSelected && !_model.IsSelectedItemFromMasterReport &&
                    string.IsNullOrEmpty(((DataSource)_model.SelectedItem.Tag).DataSourceReference) &&
                    _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSources));
                // This is the mirror case: the data source already points to a shared data source.
                // Unlike sharing, it does not exclude items from the master report.
                this.AddStateHandler<bool>(DdrCommands.DataExplorerEditSharedDataSource, () =>
                    _model.IsDataSourceNodeSelected &&
                    !string.IsNullOrEmpty(((DataSource)_model.SelectedItem.Tag).DataSourceReference) &&
                    _model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSources));
            }
        }
        /// <summary>
        /// Defines custom command dispatcher for the report explorer module.
        /// It allows to provide custom menu commands in the IMenuCommandService.
        /// </summary>
        private sealed class ReportExplorerCommandDispatcher : MenuCommandDispatcherBase
        {
            /// <summary>
            /// The base constructor runs first, so _mcs is already set when the commands are
            /// registered here.
            /// </summary>
            public ReportExplorerCommandDispatcher(IMenuCommandService? menuCommandService,
                Action<CommandID> action)
                : base(menuCommandService)
            {
                InitializeMenuCommandService(action);
            }

            public override void InitializeMenuCommandService(Action<CommandID> action)
            {
                // Without a menu command service there is nothing to register into, and
                // _menuCommands is left as it is.
                if (_mcs == null)
                    return;

                // RemoveCommands is called before the list is rebuilt, so a repeated call does not
                // start from the entries of an earlier call.
                RemoveCommands();

                // Every command shares the single callback, which receives the CommandID and so
                // can tell the commands apart.
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerAddDataSource, action));
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerAddDataSet, action));
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerAddParameter, action));
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerAddSlicer, action));
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerAddEmbeddedImage, action));
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerAddEmbeddedStyleSheet, action));
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerEdit, action));
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerRemove, action));
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerShareDataSource, action));
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerEditSharedDataSource, action));
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerAddSharedDataSet, action));

                // Any command already registered under the same CommandID is removed first. The
                // standard MenuCommandService rejects duplicate IDs, and this way the explorer's
                // command is the one that stays registered.
                foreach (MenuCommand command in _menuCommands)
                {
                    var exist = _mcs.FindCommand(command.CommandID);
                    if (exist != null)
                        _mcs.RemoveCommand(exist);

                    _mcs.AddCommand(command);
                }
            }
        }

        /// <summary>
        /// Defines a report schema field implementation.
        /// </summary>
        private sealed class SchemaFieldImp : ISchemaField
        {
            /// <summary>
            /// These fields are set once in the constructor and only read afterwards, so a schema
            /// field never changes after it is created.
            /// </summary>
            private readonly string _name;
            private readonly Type _dataType;
            private readonly IDataSet _dataSet;

            public SchemaFieldImp(IDataSet dataSet, string name, Type dataType)
            {
                _name = name;
                _dataType = dataType;
                _dataSet = dataSet;
            }

            public string Name => _name;
            public Type DataType => _dataType;
            public IDataSet DataSet => _dataSet;
        }

        /// <summary>
        /// Provides wizards for the report explorer's elements.
        /// </summary>
        private sealed class ReportExplorerWizardProvider : IWizardProvider
        {
            private readonly DdrExplorerModel _model;

            public ReportExplorerWizardProvider(DdrExplorerModel ddrExplorerModel)
            {
                _model = ddrExplorerModel;
            }

            /// <summary>
            /// The designer is looked up again on each access. The "as" cast gives null when the
            /// report's designer is not a ReportDesigner.
            /// </summary>
            private ReportDesigner ReportDesigner => _model.DesignerHost.GetDesigner(_model.Report) as ReportDesigner;

            /// <summary>
            /// The node kinds are tested in a fixed order. If an image, parameter or slicer branch
            /// finds no ReportDesigner, control falls through to the later checks and, in the end,
            /// to null.
            /// </summary>
            IWizardNavigator? IWizardProvider.CreateWizard()
            {
                if (_model.IsEmbeddedImageNodeSelected)
                {
                    var reportDesigner = ReportDesigner;
                    if (reportDesigner != null)
                        return ReportSmartPanelBuilder.BuildReportResourcesSmartPanel(reportDesigner);
                }
                if (_model.IsReportParameterNodeSelected || _model.IsReportParametersRootNodeSelected)
                {
                    // When the Parameters root is selected, its Tag is not a ReportParameter, so
                    // this returns null before any panel is built.
                    if (!(_model.SelectedItem.Tag is ReportParameter reportParameter))
                        return null;
                    var reportDesigner = ReportDesigner;
                    if (reportDesigner != null)
                        return ReportSmartPanelBuilder.BuildReportParametersSmartPanel(reportDesigner, reportParameter);
                }
                if (_model.IsDataSourceNodeSelected)
                {
                    // A known SharedDataSource takes precedence over the selected node's data
                    // source and switches the panel into shared-edit mode.
                    return DataSourceSmartPanelBuilder.BuildMainSmartPanel(_model.ServiceProvider,
                        _model.SharedDataSource ?? (DataSource)_model.SelectedItem.Tag,
                        _model.SharedDataSource != null
                            ? DataSourceSmartPanelMode.EditSharedDataSource
                            : DataSourceSmartPanelMode.EditDataSource);
                }
                if (_model.IsDataSetNodeSelected)
                {
                    var dataSet = (DataSet)_model.SelectedItem.Tag;
                    // A data set built on a shared data set gets no data source. Any other data
                    // set uses its parent node's data source, so the parent is expected to be a
                    // data source node.
                    var dataSource = dataSet.SharedDataSet == null
                        ? (DataSource)_model.SelectedItem.Parent.Tag
                        : null;
                    return DataSetWizard.BuildDataSetWizard(_model.ServiceProvider, dataSet, dataSource, _model.Report);
                }
                if (_model.IsReportSlicerNodeSelected)
                {
                    if (!(_model.SelectedItem.Tag is ReportSlicer slicer))
                        return null;
                    var reportDesigner = ReportDesigner;
                    if (reportDesigner != null)
                        return ReportSmartPanelBuilder.BuildReportSlicersSmartPanel(reportDesigner, slicer);
                }

                // This is reached when no node kind matched, or when a matched branch could not
                // obtain a designer.
                return null;
            }

            public void Dispose()
            {
            }

            public ISite? Site { get; set; }

            public event EventHandler? Disposed;
        }
        /// <summary>
        /// Defines custom comparer for the ReportParameter class.
        /// Overrides default reference comparer (used for the parameter cache).
        /// </summary>
        private class ReportParameterComparer : IEqualityComparer<ReportParameter>
        {
            public static readonly IEqualityComparer<ReportParameter> Instance = new ReportParameterComparer();

            /// <summary>
            /// Two parameters are equal when these six properties match; reference equality also
            /// makes two nulls equal.
            /// </summary>
            public bool Equals(ReportParameter? x, ReportParameter? y)
            {
                if (x == y)
                    return true;
                if (x == null || y == null)
                    return false;

                return x.Name == y.Name &&
                       x.Hidden == y.Hidden &&
                       x.Multiline == y.Multiline &&
                       x.MultiValue == y.MultiValue &&
                       x.Nullable == y.Nullable &&
                       x.DataType == y.DataType;
            }

            /// <summary>
            /// Only Name and DataType feed the hash. Both are compared in Equals, so equal
            /// parameters always collide. Parameters that differ only in, say, Hidden share a hash
            /// but are not equal.
            /// </summary>
            public int GetHashCode(ReportParameter d)
            {
                if (d == null)
                    return 0;

                int hCode1 = d.Name == null ? 0 : d.Name.GetHashCode();
                int hCode2 = d.DataType.GetHashCode();

                return hCode1 ^ hCode2;
            }
        }

        #region Consts

        /// <summary>
        /// Tags for the explorer's top-level nodes. Structure is first, so it is the enum's default
        /// value 0.
        /// </summary>
        internal enum RootTag
        {
            Structure,
            Outline,
            DataSources,
            SharedDataSets,
            Parameters,
            Slicers,
            Images,
            StyleSheets,
            CommonValues
        }

        #endregion
    }
}
