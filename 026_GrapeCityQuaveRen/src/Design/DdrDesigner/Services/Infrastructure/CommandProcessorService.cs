/*
 * Routes designer menu commands to their handlers. QueryStatus reports each command's support,
 * enabled, visible and latched flags, and Execute runs the command. Both first try a global stage:
 * undo and redo, code-editor clipboard commands, the shared border style, layer management and
 * report-level actions. If that stage does not claim the command, both resolve a
 * DesignerUICommandItem from the action lists of the primary selection, walking up its parent
 * chain. Services are fetched lazily and cached in fields. Layer commands replace the selection
 * and then call Execute again, so later steps see whatever selection the earlier steps left
 * behind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using VelneNo.Editor;
using VelneNo.Editor.TextSource;
using LayerDesigner = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportDesigner.LayerDesigner;
using Trace = System.Diagnostics.Trace;
using Fonts = GrapeCity.QuaveRen.Dashboard.Design.Tools.Fonts;
using DeletePrompt = GrapeCity.QuaveRen.Design.ArDesigner.Dialogs.DeletePrompt;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
#pragma warning disable SA1001 // Commas should be spaced correctly
	/// <summary>
	/// Implements ICommandTarget for the report designer. Handling is split between QueryStatus and
	/// Execute. The nested CodeEditorCommandProcessor is owned by this instance and is released in
	/// Dispose.
	/// </summary>
	internal sealed class CommandProcessorService : ICommandTarget, IDisposable
	{
		/// <summary>
		/// Lookup table for context menus. GetMenuIDForContext scans it from the top and returns
		/// the first entry whose IsApplicable accepts the component and UI context, so the order of
		/// entries decides ties. Several contexts share one menu; for example, the matrix row and
		/// column contexts both give MatrixGroupHeaderContextMenu. The chart and DV chart UI
		/// contexts appear twice, once with a type and once with null.
		/// </summary>
		private static readonly ContextMenuId[] contextMenus = new ContextMenuId[]
		{
			new ContextMenuId(typeof(Report), CommandConstants.ReportUIContext, CommandConstants.ReportContextMenu),
			new ContextMenuId(typeof(TextBox), CommandConstants.TextboxUIContext, CommandConstants.TextboxContextMenu),
			new ContextMenuId(typeof(CheckBox), CommandConstants.CheckboxUIContext, CommandConstants.CheckboxContextMenu),
			new ContextMenuId(typeof(Table), CommandConstants.TableRowUIContext, CommandConstants.TableRowContextMenu),
			new ContextMenuId(typeof(Table), CommandConstants.TableColumnUIContext, CommandConstants.TableColumnContextMenu),
			new ContextMenuId(null, CommandConstants.TableCellUIContext, CommandConstants.TableCellContextMenu),
			new ContextMenuId(null, CommandConstants.MergedTableCellUIContext, CommandConstants.MergedTableCellContextMenu),
			new ContextMenuId(null, CommandConstants.ContainerTableCellUIContext, CommandConstants.ContainerTableCellContextMenu),
			new ContextMenuId(null, CommandConstants.MergedContainerTableCellUIContext, CommandConstants.MergedContainerTableCellContextMenu),
			new ContextMenuId(typeof(Matrix), CommandConstants.MatrixRowUIContext, CommandConstants.MatrixGroupHeaderContextMenu),
			new ContextMenuId(typeof(Matrix), CommandConstants.MatrixColumnUIContext, CommandConstants.MatrixGroupHeaderContextMenu),
			new ContextMenuId(null, CommandConstants.MatrixDynaColumnGroupUIContext, CommandConstants.MatrixDynaGroupContextMenu),
			new ContextMenuId(null, CommandConstants.MatrixDynaRowGroupUIContext, CommandConstants.MatrixDynaGroupContextMenu),
			new ContextMenuId(null, CommandConstants.MatrixStaticColumnGroupUIContext, CommandConstants.MatrixStaticGroupContextMenu),
			new ContextMenuId(null, CommandConstants.MatrixStaticRowGroupUIContext, CommandConstants.MatrixStaticGroupContextMenu),
			new ContextMenuId(null, CommandConstants.MatrixCellUIContext, CommandConstants.MatrixCellContextMenu),
			new ContextMenuId(null, CommandConstants.MatrixCornerUIContext, CommandConstants.MatrixCellContextMenu),
			new ContextMenuId(typeof(GrapeCity.QuaveRen.PageReportModel.Chart), CommandConstants.ChartUIContext, CommandConstants.ChartContextMenu),
			new ContextMenuId(typeof(GrapeCity.QuaveRen.PageReportModel.Chart), CommandConstants.ChartDataAdornerUIContext, CommandConstants.ChartDataAdornerContextMenu),
			new ContextMenuId(typeof(GrapeCity.QuaveRen.PageReportModel.Chart), CommandConstants.ChartSeriesAdornerUIContext, CommandConstants.ChartSeriesAdornerContextMenu),
			new ContextMenuId(typeof(GrapeCity.QuaveRen.PageReportModel.Chart), CommandConstants.ChartCategoriesAdornerUIContext, CommandConstants.ChartCategoriesAdornerContextMenu),
			new ContextMenuId(null, CommandConstants.BandedListUIContext, CommandConstants.BandedListContextMenu),
			new ContextMenuId(null, CommandConstants.BarcodeUIContext, CommandConstants.BarcodeContextMenu),
			new ContextMenuId(null, CommandConstants.ChartUIContext, CommandConstants.ChartContextMenu),
			new ContextMenuId(null, CommandConstants.MapLayersAdornerUIContext, CommandConstants.MapLayersAdornerContextMenu),
			new ContextMenuId(null, CommandConstants.BulletGraphUIContext, CommandConstants.BulletChartContextMenu),
			new ContextMenuId(null, CommandConstants.SparklineGraphUIContext, CommandConstants.SparklineChartContextMenu),
			new ContextMenuId(null, CommandConstants.CalendarUIContext, CommandConstants.CalendarContextMenu),
			new ContextMenuId(typeof(FixedPage), CommandConstants.FixedPageUIContext, CommandConstants.FixedPageTabContextMenu),
			new ContextMenuId(null, CommandConstants.TablixColumnHierarchyUIContext, CommandConstants.TablixColumnHierarchyContextMenu),
			new ContextMenuId(null, CommandConstants.TablixRowHierarchyUIContext, CommandConstants.TablixRowHierarchyContextMenu),
			new ContextMenuId(null, CommandConstants.TablixBodyUIContext, CommandConstants.TablixBodyContextMenu),
			new ContextMenuId(null, CommandConstants.TablixCornerUIContext, CommandConstants.TablixCornerContextMenu),
			new ContextMenuId(null, CommandConstants.TablixColumnHeaderUIContext, CommandConstants.TablixColumnHeaderContextMenu),
			new ContextMenuId(null, CommandConstants.TablixRowHeaderUIContext, CommandConstants.TablixRowHeaderContextMenu),
			new ContextMenuId(null, CommandConstants.ListGridCellUIContext, CommandConstants.ListContextMenu),
			new ContextMenuId(null, CommandConstants.ListColumnHeaderUIContext, CommandConstants.ListColumnHeaderContextMenu),
			new ContextMenuId(null, CommandConstants.ListRowHeaderUIContext, CommandConstants.ListRowHeaderContextMenu),
			new ContextMenuId(typeof(PageReportModel.DV.Chart), CommandConstants.DvChartUIContext, CommandConstants.DvChartContextMenu),
			new ContextMenuId(typeof(PageReportModel.DV.Chart), CommandConstants.DvChartValuesUIContext, CommandConstants.DvChartValuesAdornerContextMenu),
			new ContextMenuId(typeof(PageReportModel.DV.Chart), CommandConstants.DvChartCategoryUIContext, CommandConstants.DvChartCategoryAdornerContextMenu),
			new ContextMenuId(typeof(PageReportModel.DV.Chart), CommandConstants.DvChartDetailsUIContext, CommandConstants.DvChartDetailsAdornerContextMenu),
			new ContextMenuId(typeof(PageReportModel.DV.Chart), CommandConstants.DvChartColorUIContext, CommandConstants.DvChartColorAdornerContextMenu),
			new ContextMenuId(typeof(PageReportModel.DV.Chart), CommandConstants.DvChartShapeUIContext, CommandConstants.DvChartShapeAdornerContextMenu),
			new ContextMenuId(typeof(PageReportModel.DV.Chart), CommandConstants.DvChartSizeUIContext, CommandConstants.DvChartSizeAdornerContextMenu),
			new ContextMenuId(null, CommandConstants.DvChartUIContext, CommandConstants.DvChartContextMenu),
		};

		/// <summary>
		/// Stays null until the first status query for command 364. After that, the result of the
		/// assembly load attempt is kept for the lifetime of this instance.
		/// </summary>
		private bool? _excelSupported;
		/// <summary>
		/// Created in the constructor. It gets the first chance at undo, redo and clipboard
		/// commands whenever the code editor can take focus.
		/// </summary>
		private readonly CodeEditorCommandProcessor _codeEditorCommandProcessor;
		private readonly IServiceProvider _serviceProvider;
		private ICoreSelectionTrackService _selectionService;
		private Actions.DesignerActionService designerActionService;
		private CoreUIService coreUIService;
		private IARDesignerService _eudService;
		private IDesignerHost designerHost;
		private UndoService undoService;
		/// <summary>
		/// Current border style, width and color. Commands 265, 267 and 269 change it through ref
		/// calls, and Execute passes it as a parameter to border commands 271 to 277.
		/// </summary>
		private BorderStyles.BorderStyleElements borderStyles;
#pragma warning restore SA1001 // Commas should be spaced correctly

		/// <summary>
		/// Only the provider is stored here. Every other service except the code editor processor
		/// is looked up on first use through the lazy properties further down.
		/// </summary>
		public CommandProcessorService(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException(nameof(serviceProvider));
			}

			_serviceProvider = serviceProvider;
			// Starts from the BorderStyles defaults, so border commands have a complete style even
			// before any set command arrives.
			borderStyles = new BorderStyles.BorderStyleElements(BorderStyles.DefaultStyle, BorderStyles.DefaultWidth, BorderStyles.DefaultColor);
			_codeEditorCommandProcessor = new CodeEditorCommandProcessor(serviceProvider);
		}

		/// <summary>
		/// Maps a component and UI context to a CommandID in the ReportsMenuGroup. The result is
		/// null only when the resolved menu id is negative.
		/// </summary>
		internal static CommandID GetMenuForContext(IComponent component, Guid uiContext)
		{
			int menuId = GetMenuIDForContext(component, uiContext);
			if (menuId < 0)
			{
				return null;
			}

			return new CommandID(CommandConstants.ReportsMenuGroup, menuId);
		}

		/// <summary>
		/// Status is decided in stages, and the first stage that answers wins. The stages are: the
		/// Excel check for 364, TestCommand, layer commands, then report, fixed-page or selection
		/// command items. Anything left over is reported as a plain supported command.
		/// </summary>
		public CommandStatus QueryStatus(CommandID command)
		{
			if (command.ID == 364)
			{
				// "Export to Excel" command
				if (_excelSupported == null)
				{
					// Defaults to true before the load attempt. Only the three listed load
					// failures flip it to false; any other exception propagates and leaves true
					// cached.
					_excelSupported = true;
					try
					{
						Assembly.Load(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Excel"));
					}
					catch (FileNotFoundException)
					{
						_excelSupported = false;
					}
					catch (FileLoadException)
					{
						_excelSupported = false;
					}
					catch (BadImageFormatException)
					{
						_excelSupported = false;
					}
				}

				// With no Excel assembly, or on a fixed-page report, command 364 comes back
				// disabled and hidden, and none of the later stages run.
				if (!_excelSupported.Value || Utils.IsFplReport(DesignerHost.RootComponent as PageReport))
				{
					return new CommandStatus(true, true, false, false, false);
				}
			}

			bool isGlobalCommand;
			// TestCommand sets isGlobalCommand when the command is fully answered at the global
			// level, so no command item lookup is needed.
			CommandStatus globalStatus = TestCommand(command, out isGlobalCommand);

			// An unsupported status from TestCommand is final. So is a global one. Only supported,
			// non-global commands go on to the layer and command item stages.
			if (isGlobalCommand || !globalStatus.IsSupported)
			{
				return globalStatus;
			}

			// Check layer commands.
			CommandStatus layerStatus = QueryLayerCommandStatus(command);
			// QueryLayerCommandStatus answers UnknownGroup for anything it does not handle. A
			// known group here means a layer command for a report that has at least one layer.
			if (layerStatus.IsGroupKnown)
			{
				return layerStatus;
			}

			DesignerUICommandItem commandItem = null;

			// Report commands resolve against the report, fixed-page commands against the fixed
			// page definition, and everything else against the current selection.
			if (IsReportCommand(command))
			{
				commandItem = GetCommandItemForReport(command);
			}
			else if (IsFplCommand(command))
			{
				// Fixed-page commands on a report that is not fixed-page come back disabled and
				// hidden, with no command item lookup.
				if (!Utils.IsFplReport(DesignerHost.RootComponent as PageReport))
				{
					return new CommandStatus(false, true, false, false, false);
				}

				commandItem = GetCommandItemForFplReport(command);
			}
			else
			{
				commandItem = GetCommandItemForSelection(command);
			}

			if (commandItem != null)
			{
				var enabled = commandItem.Enabled;
				// Command 31 is turned off when the report itself is the only selected object,
				// even if its command item says it is enabled.
				if (command.ID == 31 && SelectionService.PrimarySelection is Report && SelectionService.SelectionCount == 1)
				{
					// 'Select Band: Detail' is defined as a part of standard context menu.
					// If the context of the menu is the report and selection is empty, this menu command is disabled
					enabled = false;
				}

				return new CommandStatus(true, true, enabled, commandItem.Visible, commandItem.Latched);
			}

			// No handler was found, so the command is reported as supported with no other flags,
			// using CommandStatus.SupportedCommand.
			return CommandStatus.SupportedCommand;
		}

		/// <summary>
		/// Returns null at the first missing link: the action service, a PageReport root, or a
		/// fixed page definition. Otherwise it uses the definition's action lists.
		/// </summary>
		private DesignerUICommandItem GetCommandItemForFplReport(CommandID command)
		{
			if (DesignerActionService == null)
			{
				return null;
			}

			var fr = DesignerHost.RootComponent as PageReport;
			if (fr == null)
			{
				return null;
			}

			var def = Utils.GetFixedPageDefinition(fr.Report);
			if (def == null)
			{
				return null;
			}

			return GetCommandItemForComponent(def, command);
		}

		private static bool IsFplCommand(CommandID command)
		{
			return command.ID == 369 ||
				command.ID == 368 ||
				command.ID == 367 ||
				command.ID == 371;
		}

		/// <summary>
		/// Execution order: flush the code editor for save commands, then try the global handlers.
		/// After that, resolve a command item from the selection and either fan out over a
		/// multi-selection or run the single item. Unlike QueryStatus, there is no separate report
		/// or fixed-page route here; the global stage runs the report commands it claims.
		/// </summary>
		public CommandStatus Execute(CommandID command, ICollection paramsIn, out ICollection paramsOut)
		{
			if (IsSaveCommand(command))
			{
				// Save commands flush pending code editor text into the report before any save
				// handling runs.
				FlushCodeEditor();
			}

			CommandStatus commandStatus;
			if (ExecuteGlobalCommand(command, paramsIn, out paramsOut, out commandStatus))
			{
				return commandStatus;
			}

			// Only reached when ExecuteGlobalCommand did not claim the command. This includes
			// report commands whose report command item could not be found.
			DesignerUICommandItem commandItem = GetCommandItemForSelection(command);

			if (commandItem != null)
			{
				// For border commands, the caller's parameters are replaced by the command id and
				// the current borderStyles. This is how styles set earlier with 265, 267 and 269
				// reach the handler.
				if (command.Guid == CommandConstants.ReportsUICommandsGroup)
				{
					// Border commands
					if (command.ID == 271 ||
					    command.ID == 272 ||
					    command.ID == 273 ||
					    command.ID == 274 ||
					    command.ID == 275 ||
					    command.ID == 276 ||
					    command.ID == 277)
					{
						// Set current BorderStyles parameter
						paramsIn = new object[] { command.ID, borderStyles };
					}
				}

				// apply command to selection if command applies to collection of items and one of selected items applies to the command
				if (SelectionService.SelectionCount > 1 && AppliesToSelection(command, commandItem))
				{
					// Each selected component gets its own command item inside one transaction.
					// The result is always NoError, whatever the individual items returned.
					ApplyCommandToSelection(command, paramsIn, out paramsOut);
					return CommandStatus.NoError;
				}

				return commandItem.Execute(command, paramsIn, out paramsOut);
			}

			return CommandStatus.UnknownGroup;
		}

		/// <summary>
		/// Fan-out is allowed when the resolved item belongs to the primary selection, or for
		/// border commands other than 271. Border items may come from any selected item, as
		/// AnyItemSupportsCommand shows.
		/// </summary>
		private bool AppliesToSelection(CommandID command, DesignerUICommandItem commandItem)
		{
			// command item is bound to primary selection
			if (commandItem.RelatedComponent == SelectionService.PrimarySelection)
			{
				return true;
			}

			return IsBorderCommand(command) && command.ID != 271;
		}

		/// <summary>
		/// True when every non-null report component in the collection is hosted in a table or is a
		/// GridRowColumn. Items that are not IReportComponent are ignored, and an empty collection
		/// also gives true.
		/// </summary>
		private static bool IsGridSelection(ICollection collection)
		{
			foreach (var item in collection)
			{
				if (item == null)
				{
					continue;
				}

				var component = item as IReportComponent;
				if (component != null && !Utils.IsHostedInTable(component) && !(item is GridRowColumn))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Classifies a command by group and id. It returns a final status with isGlobalCommand
		/// set, a visible or unsupported status, or SupportedCommand, which lets QueryStatus go on
		/// to the command item lookup.
		/// </summary>
		private CommandStatus TestCommand(CommandID command, out bool isGlobalCommand)
		{
			isGlobalCommand = false;

			// Check commands that presents in Edit menu of VS but need some special handling
			if ((command.Guid == CommandConstants.VSStandardMenuGroup) &&
				((command.ID == 43
				|| command.ID == 29
				|| command.ID == 44
				|| command.ID == 30)
				&& (_codeEditorCommandProcessor.IsCodeEditorCanFocus || UndoService != null)))
			{
				// Undo and redo ids are treated as global only when the code editor can focus or
				// an undo service exists. Otherwise they fall into the standard menu switch below.
				isGlobalCommand = true;
				if (_codeEditorCommandProcessor.IsCodeEditorCanFocus)
				{
					// The code editor's answer wins only when it reports the command as supported.
					// Otherwise the in-place editor or the undo service decides.
					var status = _codeEditorCommandProcessor.TestCommand(command);
					if (status.IsSupported)
					{
						return status;
					}
				}

				bool isEnabled;
				// A focused in-place editor of the primary selection's designer takes over the
				// undo and redo state from the global undo list.
				if (SelectionService.PrimarySelection is IComponent && CoreUIService.GetInPlaceEditor(DesignerHost.GetDesigner(SelectionService.PrimarySelection as IComponent) as Designers.ReportComponentDesigner) is {} inplaceEditor && inplaceEditor.Focused)
				{
					// Ids 43 and 44 both read the undo side, and ids 29 and 30 read the redo side.
					isEnabled = (command.ID == 43 || command.ID == 44)
						? inplaceEditor.CanUndo
						: inplaceEditor.CanRedo;
				}
				else
				{
					// This branch uses UndoService unconditionally. It is reachable without a
					// service only when the code editor could focus but did not support the
					// command.
					isEnabled = (command.ID == 43 || command.ID == 44)
						? UndoService.HasUndoList
						: UndoService.HasRedoList;
				}

				return new CommandStatus(true, true, isEnabled, true, false);
			}

			// Check commands that presents in Edit menu of VS but need some special handling
			if ((command.Guid == CommandConstants.VSStandardMenuGroup))
			{
				// Clipboard and select-all ids go to the code editor first. They become global
				// only when it reports them as supported; otherwise they fall through to the
				// switch below.
				if (_codeEditorCommandProcessor.IsCodeEditorCanFocus &&
					(command.ID == 15 ||
					 command.ID == 16 ||
					 command.ID == 17 ||
					 command.ID == 26 ||
					 command.ID == 31))
				{
					var status = _codeEditorCommandProcessor.TestCommand(command);
					if (status.IsSupported)
					{
						isGlobalCommand = true;
						return status;
					}
				}

				// Ids 298, 299, 500 and 501 are fully handled in the global stage. The long second
				// list is reported as visible but not global, so QueryStatus still looks for a
				// command item to decide its flags.
				switch (command.ID)
				{
					case 298:
					case 299:
					case 500:
					case 501:
						isGlobalCommand = true;
						return CommandStatus.VisibleCommand;

					case 1:
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
					case 7:
					case 11:
					case 12:
					case 13:
					case 15:
					case 16:
					case 17:
					case 18:
					case 19:
					case 21:
					case 22:
					case 23:
					case 24:
					case 26:
					case 31:
					case 33:
					case 35:
					case 36:
					case 37:
					case 39:
					case 46:
					case 47:
					case 48:
					case 49:
					case 51:
					case 52:
					case 69:
					case 70:
					case 71:
					case 73:
					case 74:
					case 77:
					case 81:
					case 397:
					case 2057:
					case 2058:
					case 2059:
						return CommandStatus.VisibleCommand;
				}

				// Any other id in the standard menu group is reported unsupported, which ends
				// QueryStatus at this stage.
				return CommandStatus.UnsupportedCommand;
			}

			// Check Reports specific commands
			if (command.Guid == CommandConstants.ReportsUICommandsGroup)
			{
				// Ids 256 to 258 are answered here. The other listed ids are reported as visible
				// but continue to the layer and command item stages.
				switch (command.ID)
				{
					case 256:
					case 257:
					case 258:
						isGlobalCommand = true;
						return CommandStatus.VisibleCommand;

					case 384:
					case 385:
					case 386:
					case 387:
					case 388:

					case 265:
					case 266:
					case 267:
					case 268:
					case 269:
					case 270:
					case 271:
					case 272:
					case 273:
					case 274:
					case 275:
					case 276:
					case 277:

					case 363:
					case 364:
					case 373:
					case 527:
						return CommandStatus.VisibleCommand;

					default:
						// let commands continue to the next stage
						return CommandStatus.SupportedCommand;
				}
			}

			// Custom UI commands always continue to the command item lookup.
			if (command.Guid == CommandConstants.CustomUICommandGroup)
			{
				return CommandStatus.SupportedCommand;
			}

			// In this group, only 1809 and 1810 are flagged visible; every other id is just
			// supported. Both kinds continue to later stages.
			if (command.Guid == CommandConstants.ArCommandGroup)
			{
				switch (command.ID)
				{
					case 1809:
					case 1810:
						return CommandStatus.VisibleCommand;

					default:
						return CommandStatus.SupportedCommand;
				}
			}

			// A group outside the four handled ones gives UnknownGroup, and the caller reports it
			// as not supported.
			return CommandStatus.UnknownGroup;
		}

		/// <summary>
		/// Hands a DesignerAction to the report designer implementation, if one is registered. It
		/// then asks the command status service to invalidate cached states, so toolbar and menu
		/// flags are queried again after mode changes.
		/// </summary>
		private void ExecuteCommandViaImpl(DesignerAction action)
		{
			// Pass mouse mode changes to report designer
			IReportDesignerImpl reportDesigner = DesignerHost.GetService(typeof(IReportDesignerImpl)) as IReportDesignerImpl;
			ICommandsStatusService commandsStatus = DesignerHost.GetService(typeof(ICommandsStatusService)) as ICommandsStatusService;

			if (reportDesigner != null)
			{
				reportDesigner.ExecuteAction(action, null);
			}

			if (commandsStatus != null)
			{
				// Invalidate commands to query for new command status
				commandsStatus.InvalidateCommandsState();
			}
		}

		/// <summary>
		/// Runs the commands that do not depend on the selection. It returns true when the command
		/// was handled; status carries either an error or the code editor's result. A false return
		/// makes Execute go on to the selection-based command item.
		/// </summary>
		private bool ExecuteGlobalCommand(CommandID command, ICollection paramsIn, out ICollection paramsOut, out CommandStatus status)
		{
			status = CommandStatus.NoError;
			paramsOut = null;
			bool handled = false;

			if (command.Guid == CommandConstants.ReportsUICommandsGroup)
			{
				switch (command.ID)
				{
					case 256:
					case 257:
					case 258:
					case 259:
					case 260:
					case 364:
					case 373:
					case 384:
					case 385:
					case 386:
					case 388:
					case 527:
						DesignerUICommandItem commandItem;
						// Report-level ids run against the command item of the PageReport's
						// report. If any link in that chain is missing, the failure is traced and
						// handled stays false.
						if (DesignerHost != null &&
							DesignerHost.RootComponent is PageReport fr &&
							fr.Report != null &&
							(commandItem = GetCommandItemForComponent(fr.Report, command)) != null)
						{
							status = commandItem.Execute(command, paramsIn, out paramsOut);
							handled = true;
						}
						else
						{
							Trace.TraceError("Failed to route command to report designer action list");
						}

						break;

					case 265:
						// A non-empty paramsIn sets the border style from its first element as a
						// string. An empty or null paramsIn returns the current localized style
						// instead: a one-element array, or an empty array when the style string is
						// empty.
						if (paramsIn != null && paramsIn.Count > 0)
						{
							if (BorderStyles.BorderStyleElements.SetStyle(InputParamsToString(paramsIn), ref borderStyles))
							{
								// Style was set successfully
								handled = true;
								break;
							}

							// Operation failed, return error status
							status = CommandStatus.CreateExecutionError(Resources.CommonResources.InvalidBorderStyle);
							// A rejected style is still reported as handled by returning false
							// here. The caller gets the execution error in status, and
							// borderStyles is left as SetStyle left it.
							break;
						}

						// Return current value
						paramsOut = StringToOutputParams(borderStyles.LocalizedStyle);
						handled = true;
						break;

					case 266:
						// Returns the list of supported styles, with no parameters needed.
						paramsOut = BorderStyles.BorderVisualStyles;

						// Return all supported options
						handled = true;
						break;

					// Same set-or-get pattern as 265, for the border width. An invalid width
					// leaves handled false, so Execute goes on to the selection-based command
					// item.
					case 267:
						if (paramsIn != null && paramsIn.Count > 0)
						{
							// Set style
							if (BorderStyles.BorderStyleElements.SetWidth(InputParamsToString(paramsIn), ref borderStyles))
							{
								// Style was set successfully
								handled = true;
								break;
							}

							// Operation failed, return error status
							status = CommandStatus.CreateExecutionError(Resources.CommonResources.InvalidBorderWidth);
						}
						else
						{
							// Return current value
							paramsOut = StringToOutputParams(borderStyles.Width);
							handled = true;
						}

						break;

					case 268:
						paramsOut = BorderStyles.BorderWidths;

						// Return all supported options
						handled = true;
						break;

					// Same pattern for the border color. The service provider is passed through to
					// SetColor.
					case 269:
						if (paramsIn != null && paramsIn.Count > 0)
						{
							// Set style
							if (BorderStyles.BorderStyleElements.SetColor(_serviceProvider, InputParamsToString(paramsIn), ref borderStyles))
							{
								// Style was set successfully
								handled = true;
								break;
							}

							// Operation failed, return error status
							status = CommandStatus.CreateExecutionError(Resources.CommonResources.InvalidBorderColor);
						}
						else
						{
							// Return current value
							paramsOut = StringToOutputParams(borderStyles.Color);
							handled = true;
						}

						break;

					case 270:
						paramsOut = BorderStyles.BorderColors;

						// Return all supported options
						handled = true;
						break;
					case 387:
						// Returns the zoom values as strings for a drop-down list.
						paramsOut = ZoomValues.ValueStrings.ToArray();
						handled = true;
						break;
					case 520:
						// Change selection mode
						ExecuteCommandViaImpl(DesignerAction.MouseModeSelect);
						handled = true;
						break;
					case 521:
						// Change pan mode
						ExecuteCommandViaImpl(DesignerAction.MouseModePan);
						handled = true;
						break;
					case 363:
						ExecuteCommandViaImpl(DesignerAction.SetMasterReport);
						handled = true;
						break;
					case 2305:
					case 2306:
					case 2308:
					case 2309:
					case 2310:
						// Layer ids are handled here only; ExecuteLayerCommand returns false when
						// there is no report designer or no layers.
						handled = ExecuteLayerCommand(command.ID, paramsIn, out paramsOut);
						break;
				}
			}
			else if (command.Guid == CommandConstants.VSStandardMenuGroup)
			{
				// The code editor's result is used only when its status is supported. An
				// unsupported status lets the designer's undo handling and the switch below run.
				if (_codeEditorCommandProcessor.IsCodeEditorCanFocus)
				{
					bool result = _codeEditorCommandProcessor.ExecuteGlobalCommand(command, out status);
					if (status.IsSupported)
					{
						return result;
					}
				}

				// Single-step undo (43) and redo (29) go to the first focused target: the in-place
				// editor, then a text editor designer, then the global undo service. With no undo
				// service, control falls through to the switch, which does not handle these ids,
				// so handled stays false.
				if (command.ID == 43 || command.ID == 29)
				{
					if (UndoService != null)
					{
						// Global undo available
						if (SelectionService.PrimarySelection is IComponent &&
							CoreUIService.GetInPlaceEditor(DesignerHost.GetDesigner(SelectionService.PrimarySelection as IComponent) as Designers.ReportComponentDesigner) is {} inplaceEditor && inplaceEditor.Focused)
						{
							// focus is in text editor, change text undo list instead of global one in this case
							if (command.ID == 43)
							{
								inplaceEditor.Undo();
							}
							else
							{
								inplaceEditor.Redo();
							}
						}
						else if (SelectionService.PrimarySelection is IComponent && DesignerHost.GetDesigner(SelectionService.PrimarySelection as IComponent) is ITextEditorDesigner editor && editor.TextEditor.Focused)
						{
							// A focused text editor designer keeps its own undo history, separate
							// from the designer's global one.
							if (command.ID == 43)
							{
								editor.TextEditor.Editor.Undo();
							}
							else
							{
								editor.TextEditor.Editor.Redo();
							}
						}
						else if (command.ID == 43)
						{
							UndoService.Undo();
						}
						else
						{
							UndoService.Redo();
						}

						// Once routed to an editor or the undo service, the command counts as
						// handled, with NoError.
						status = CommandStatus.NoError;
						return true;
					}
				}

				else if (command.ID == 44 ||
					command.ID == 30)
				{
					if (UndoService != null)
					{
						// input command parameter - undo steps count
						int steps;
						// Works out the step count from paramsIn. A missing or non-single
						// parameter means one step. A single integer such as {3} gives 3 steps,
						// and a single null element gives -1, which is passed to the undo service
						// as is.
						if (paramsIn == null || paramsIn.Count != 1)
						{
							Trace.TraceInformation("Performing one-level undo/redo as multi-level undo parameter is undefined");
							steps = 1;
						}
						else
						{
							// set number of steps to perform
							var varSteps = InputParams<int>(paramsIn);
							steps = varSteps ?? -1;
						}

						// Global undo available
						if (command.ID == 44)
						{
							UndoService.Undo(steps);
						}
						else
						{
							UndoService.Redo(steps);
						}

						status = CommandStatus.NoError;
						return true;
					}
				}

				// List providers for fonts and the undo and redo history names. With no undo
				// service, 298 and 299 are still handled but paramsOut stays null.
				switch (command.ID)
				{
					case 500:
						paramsOut = Fonts.NameList;
						handled = true;
						break;

					case 501:
						paramsOut = Fonts.SizeList;
						handled = true;
						break;

					case 298:
						// Global undo available
						if (UndoService != null)
						{
							paramsOut = UndoService.GetUndoListNames();
						}

						handled = true;
						break;

					case 299:
						// Global undo available
						if (UndoService != null)
						{
							paramsOut = UndoService.GetRedoListNames();
						}

						handled = true;
						break;
				}
			}

			return handled;
		}

		/// <summary>
		/// Recomputed on every access from the PageReport root. Null when the root is not a
		/// PageReport or its report has no ReportDesigner.
		/// </summary>
		private Designers.ReportDesigner ReportDesigner
		{
			get
			{
				if (!(DesignerHost.RootComponent is PageReport pr))
					return null;
				return DesignerHost.GetDesigner(pr.Report) as Designers.ReportDesigner;
			}
		}

		/// <summary>
		/// Gives the layer command status for the reports group. Commands 2305, 2308, 2309 and 2310
		/// are always available once any layer exists. 2306 is available only when the active layer
		/// can be removed, and otherwise falls to UnknownGroup.
		/// </summary>
		private CommandStatus QueryLayerCommandStatus(CommandID command)
		{
			if (command.Guid != CommandConstants.ReportsUICommandsGroup || ReportDesigner == null)
			{
				return CommandStatus.UnknownGroup;
			}

			var layers = ReportDesigner.DesignerProperties.Layers;
			if (layers.Count == 0)
			{
				return CommandStatus.UnknownGroup;
			}

			// The active layer is matched by name, ignoring case. If the stored name matches no
			// layer, the first layer is used, so a layer is always chosen when Count > 0.
			LayerDesigner activeLayer = layers.FirstOrDefault(l => string.Equals(l.Name, ReportDesigner.ActiveLayer, StringComparison.InvariantCultureIgnoreCase))
				?? layers[0];

			CommandStatus visibleSupportedCommand = new CommandStatus(true, true, true, true, false);

			switch (command.ID)
			{
				case 2305:
				case 2308:
				case 2309:
				case 2310:
					return visibleSupportedCommand;
				case 2306:
					if (layers.CanRemove(activeLayer))
						return visibleSupportedCommand;
					break;
			}

			return CommandStatus.UnknownGroup;
		}

		/// <summary>
		/// Runs a layer command and returns true for every id once layers exist. Add and delete run
		/// in designer transactions, and activating the resulting layer happens after the commit.
		/// </summary>
		private bool ExecuteLayerCommand(int commandId, ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;

			if (ReportDesigner == null)
				return false;

			var layers = ReportDesigner.DesignerProperties.Layers;
			if (layers.Count == 0)
			{
				return false;
			}

			LayerDesigner activeLayer = layers.FirstOrDefault(l => string.Equals(l.Name, ReportDesigner.ActiveLayer, StringComparison.InvariantCultureIgnoreCase))
				?? layers[0];

			// Activation stores the layer name on the report designer and makes the layer the sole
			// selection, so later commands target it.
			Action<LayerDesigner> activateLayer = (layerDesigner) =>
				{
					ReportDesigner.ActiveLayer = layerDesigner.Name;
					SelectionService.SetSelectedComponents(new LayerDesigner[] { layerDesigner }, SelectionTypes.Replace);
				};

			switch (commandId)
			{
				case 2305:
					LayerDesigner newLayer;
					// A supplied name creates and names a new layer. Otherwise the collection
					// creates one with its own defaults, and the new layer is assumed to be the
					// last element.
					using (var tx = designerHost.CreateTransaction("Add layer"))
					{
						string layerName = InputParamsToString(paramsIn);
						if (!string.IsNullOrEmpty(layerName))
						{
							newLayer = new LayerDesigner(layers, new Layer());
							newLayer.NameProperty.SetValue(newLayer, layerName);
							layers.AddWithNotify(newLayer);
						}
						else
						{
							layers.AddWithNotify();
							newLayer = layers.Last();
						}

						tx.Commit();
					}

					activateLayer(newLayer);
					break;
				case 2306:
					// Removal needs both CanRemove and user confirmation, unless prompts are
					// turned off elsewhere. Cancelling leaves layers and selection unchanged.
					if (layers.CanRemove(activeLayer) && !DeletePrompt.CheckIfUserCancelledDeletion(new string[] { activeLayer.Name }))
					{
						// The index is captured before removal so that a neighbouring layer can be
						// activated afterwards.
						int index = layers.IndexOf(activeLayer);

						using (var tx = designerHost.CreateTransaction("Delete layer"))
						{
							Action<ReportComponentContainer> deleteAction = (container) =>
								{
									// Items on the layer are deleted before the layer itself,
									// inside the same transaction, so one undo restores both.
									DeleteItems(this.AllLayerItemsForDelete(activeLayer.Name, container).ToArray(), true);
								};

							if (IsFpl())
							{
								ForeachFplPage(deleteAction);
							}
							else
							{
								ForeachSection(deleteAction);
							}

							ReportDesigner.DesignerProperties.Layers.RemoveWithNotify(activeLayer);

							tx.Commit();
						}

						// Activates the layer that now sits at the old index, or the last layer if
						// the deleted one was last. Example with three layers: deleting index 2
						// leaves Count 2, and since 2 > 1 the last layer (index 1) is activated;
						// deleting index 0 activates the former second layer.
						activateLayer(index > layers.Count - 1 ? layers.Last() : layers[index]);
					}

					break;
				case 2308:
				case 2309:
					using (var tx = designerHost.CreateTransaction("Layer z-index"))
					{
						// Selects every item on the active layer in a container, then reissues the
						// same id in the standard group. GetCommandItemForSelection maps that id
						// to 33 or 11 on the enclosing Page or Body.
						Action<IReportComponentContainer> setZIndexAction = (items) =>
							{
								var layerItems = this.AllLayerItems(activeLayer.Name, items, (i) => i)
									.ToList();

								SelectionService.SetSelectedComponents(layerItems, SelectionTypes.Replace);

								Execute(new CommandID(CommandConstants.VSStandardMenuGroup, commandId), null, out _);
							};

						// Fixed-page reports repeat this for every page. Other reports use the
						// report as the single container.
						if (IsFpl())
						{
							ForeachFplPage(page =>
							{
								setZIndexAction(page);
							});
						}
						else
						{
							setZIndexAction(this.ReportDesigner.Report);
						}

						tx.Commit();
					}

					break;
				case 2310:
					// With a name, activates the matching layer, ignoring case; an unknown name
					// does nothing. With no name, returns the current active layer name.
					string activeLayerName = InputParamsToString(paramsIn);
					if (!string.IsNullOrEmpty(activeLayerName))
					{
						var foundLayer = layers.FirstOrDefault(l => string.Equals(l.Name, activeLayerName, StringComparison.InvariantCultureIgnoreCase));
						if (foundLayer != null)
						{
							activateLayer(foundLayer);
						}
					}
					else
					{
						paramsOut = new string[] { ReportDesigner.ActiveLayer };
					}

					break;
			}

			return true;
		}

		/// <summary>
		/// Reads ReportDesigner without a null check. Callers reach it only after
		/// ExecuteLayerCommand has confirmed the designer exists.
		/// </summary>
		private bool IsFpl()
		{
			return Utils.IsFplReport(ReportDesigner.Report);
		}

		/// <summary>
		/// Visits the page header, body and page footer, in that order. Header and footer are
		/// skipped when null; the body is always visited.
		/// </summary>
		private void ForeachSection(Action<ReportComponentContainer> action)
		{
			if (ReportDesigner.Report.PageHeader != null)
			{
				action(ReportDesigner.Report.PageHeader);
			}

			action(ReportDesigner.Report.Body);

			if (ReportDesigner.Report.PageFooter != null)
			{
				action(ReportDesigner.Report.PageFooter);
			}
		}

		/// <summary>
		/// For each page: select the page descriptor, issue command 370 with the page index and a
		/// true flag, then run the action on that page's content. Afterwards, command 370 is issued
		/// again with the index that was active at the start. The action therefore runs while each
		/// page is the current one, and the selection ends on the last page's descriptor.
		/// </summary>
		private void ForeachFplPage(Action<ReportComponentContainer> action)
		{
			var fplDesigner = Utils.GetFplDesigner(ReportDesigner.Report, designerHost);

			// Captured before the loop because each iteration changes the active page.
			int selectedIndex = fplDesigner.PageDescriptors.IndexOf(fplDesigner.ActivePageDescriptor);
			for (int pageIndex = 0; pageIndex < fplDesigner.PageDescriptors.Count; pageIndex++)
			{
				PageDescriptor pageDescriptorDesigner = fplDesigner.PageDescriptors[pageIndex];
				SelectionService.SetSelectedComponents(new PageDescriptor[] { pageDescriptorDesigner }, SelectionTypes.Replace);

				// Select to allow commands to use it
				Execute(new CommandID(CommandConstants.ReportsUICommandsGroup, 370), new ArrayList() { pageIndex, true }, out _); // skip changing view

				action(pageDescriptorDesigner.Page);
			}

			// Restore to original value
			Execute(new CommandID(CommandConstants.ReportsUICommandsGroup, 370), new int[] { selectedIndex }, out _);
		}

		/// <summary>
		/// Deletes report items by selecting each group of siblings and issuing the standard delete
		/// command, 17, through Execute. The previous DeletePrompt.DontDisplay value is restored in
		/// finally, even if a delete throws.
		/// </summary>
		private void DeleteItems(ICollection items, bool suppresPrompt)
		{
			bool oldPromptValue = DeletePrompt.DontDisplay;
			try
			{
				// prevent showing prompt to usr
				if (suppresPrompt)
					DeletePrompt.DontDisplay = true;
				// Items are grouped by Parent, so each delete command sees a selection whose items
				// all share one container. Objects that are not ReportItem are dropped.
				foreach (var parentItems in items.OfType<ReportItem>().GroupBy((i) => i.Parent))
				{
					SelectionService.SetSelectedComponents(parentItems.ToList(), SelectionTypes.Replace);
					// don't care about output params - really, no output params here
					Execute(new CommandID(CommandConstants.VSStandardMenuGroup, 17), null, out _);
				}
			}
			finally
			{
				DeletePrompt.DontDisplay = oldPromptValue;
			}
		}

		/// <summary>
		/// Depth-first search of a container tree for items on the named layer, ignoring case, with
		/// each match projected through action. A matching container is yielded and its children
		/// are still searched. FixedPage items are never yielded, but their contents are searched.
		/// </summary>
		private IEnumerable<T> AllLayerItems<T>(string layerName, IReportComponentContainer container, Func<ReportItem, T> action)
		{
			foreach (object component in container.Components)
			{
				var item = component as ReportItem;

				if (item != null && string.Equals(item.LayerName, layerName, StringComparison.InvariantCultureIgnoreCase)
					&& !(item is FixedPage))
				{
					yield return action(item);
				}

				var container2 = component as IReportComponentContainer;
				if (container2 != null)
				{
					foreach (T i in AllLayerItems(layerName, container2, action))
					{
						yield return i;
					}
				}
			}
		}

		/// <summary>
		/// Finds the items to delete for a layer. A matching item is yielded without searching
		/// inside it, because its children go with it. A non-matching container is searched
		/// instead. Example: a matching rectangle holding a matching textbox yields only the
		/// rectangle.
		/// </summary>
		private IEnumerable<ReportItem> AllLayerItemsForDelete(string layerName, IReportComponentContainer container)
		{
			foreach (object component in container.Components)
			{
				var reportItem = component as ReportItem;

				bool onLayer = reportItem != null && string.Equals(reportItem.LayerName, layerName, StringComparison.InvariantCultureIgnoreCase)
					&& !(reportItem is FixedPage);

				var container2 = component as IReportComponentContainer;
				if (container2 != null && !onLayer)
				{
					foreach (ReportItem i in AllLayerItemsForDelete(layerName, container2))
					{
						yield return i;
					}
				}

				if (onLayer)
				{
					yield return reportItem;
				}
			}
		}

		/// <summary>
		/// Lazy service lookup. A null result is not cached, so the provider is asked again on
		/// every access until the service appears. The properties below follow the same pattern.
		/// </summary>
		private ICoreSelectionTrackService SelectionService
		{
			get
			{
				if (_selectionService == null)
				{
					_selectionService = _serviceProvider.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;
				}

				return _selectionService;
			}
		}

		private Actions.DesignerActionService DesignerActionService
		{
			get
			{
				if (designerActionService == null)
				{
					designerActionService = _serviceProvider.GetService(typeof(Actions.DesignerActionService)) as Actions.DesignerActionService;
				}

				return designerActionService;
			}
		}

		private CoreUIService CoreUIService
		{
			get
			{
				if (coreUIService == null)
				{
					coreUIService = _serviceProvider.GetService(typeof(CoreUIService)) as CoreUIService;
				}

				return coreUIService;
			}
		}

		private IARDesignerService EudService
		{
			get
			{
				if (_eudService == null)
				{
					_eudService = _serviceProvider.GetService<IARDesignerService>();
				}

				return _eudService;
			}
		}

		private IDesignerHost DesignerHost
		{
			get
			{
				if (designerHost == null)
				{
					designerHost = _serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
				}

				return designerHost;
			}
		}

		private UndoService UndoService
		{
			get
			{
				if (undoService == null)
				{
					undoService = _serviceProvider.GetService(typeof(UndoService)) as UndoService;
				}

				return undoService;
			}
		}

		private DesignerUICommandItem GetCommandItemForComponent(IComponent component, CommandID command)
		{
			return GetCommandItemForComponent(DesignerActionService, component, command);
		}

		/// <summary>
		/// Gets the component's action lists from the action service and searches them from last to
		/// first. A command item from a later list therefore overrides one for the same command in
		/// an earlier list. Returns null when there are no lists or no list has the command.
		/// </summary>
		internal static DesignerUICommandItem GetCommandItemForComponent(Actions.DesignerActionService designerActionService, IComponent component, CommandID command)
		{
			var lists = designerActionService.GetComponentActions(component);
			if (lists == null)
			{
				return null;
			}

			// Traverse list of DesignerActionLists backwards, get first item implementing command
			for (int i = lists.Count - 1; i >= 0; i--)
			{
				DesignerUICommandItem item;
				if ((item = lists[i].GetCommandItem(command)) != null)
				{
					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Same as the fixed-page route, but resolves against the PageReport's report, and does not
		/// check whether the report is null.
		/// </summary>
		private DesignerUICommandItem GetCommandItemForReport(CommandID command)
		{
			if (DesignerActionService == null)
			{
				return null;
			}

			var root = DesignerHost.RootComponent as PageReport;
			if (root is null)
			{
				return null;
			}

			return GetCommandItemForComponent(root.Report, command);
		}

		/// <summary>
		/// Finds the handler for a command starting from the primary selection. Special cases come
		/// first: table-wide border 271 on grid selections, layout commands, children that are not
		/// components, formatting on nested items, and nested tablixes. After those, it walks up
		/// through parents until an action list supplies the command. A null result means the
		/// command is unhandled for this selection.
		/// </summary>
		private DesignerUICommandItem GetCommandItemForSelection(CommandID command)
		{
			if (SelectionService == null || DesignerActionService == null)
			{
				return null;
			}

			var item = SelectionService.PrimarySelection as IComponent;

			// Command 271 on a selection made only of table-hosted cells or grid rows and columns
			// is routed to the enclosing Table. Other data regions continue on the normal path.
			if (command.ID == 271 && IsGridSelection(SelectionService.GetSelectedComponents()))
			{
				var parentDataRegion = GetParentDataRegion(item);
				if (parentDataRegion is Table)
				{
					return GetCommandItemForComponent(parentDataRegion, command);
				}
			}

			var component = item as ReportComponent;
			if (IsLayoutCommand(command))
			{
				// Commands 2308 and 2309 climb to the nearest Page or Body ancestor, or to the
				// topmost component. They are then rewritten to standard commands 33 and 11, so
				// the container's own handler runs.
				if (command.ID == 2308 || command.ID == 2309)
				{
					while (component != null && component.Parent != null && !(component is Page || component is Body))
					{
						component = (item = component.Parent) as ReportComponent;
					}

					command = new CommandID(CommandConstants.VSStandardMenuGroup,
						command.ID == 2308
						? 33
						: 11);
				}
				else if (!Utils.CanLayoutComponent(DesignerHost, item))
				{
					// Other layout commands are refused for components that
					// Utils.CanLayoutComponent rejects.
					return null;
				}
			}

			// Focus check: an active text editor designer replaces the in-place editor's answer.
			// An inactive one leaves the in-place editor's focus state in place.
			bool inPlaceEditorFocused = false;
			var selectedItemAsComponent = SelectionService.PrimarySelection as IComponent;
			if (selectedItemAsComponent != null)
			{
				var inplaceEditor = CoreUIService.GetInPlaceEditor(DesignerHost.GetDesigner(selectedItemAsComponent) as Designers.ReportComponentDesigner);
				if (inplaceEditor != null)
				{
					inPlaceEditorFocused = inplaceEditor.Focused;
				}

				var textEditor = DesignerHost.GetDesigner(selectedItemAsComponent) as ITextEditorDesigner;
				if (textEditor != null && textEditor.TextEditor.Active)
				{
					inPlaceEditorFocused = textEditor.TextEditor.Focused;
				}
			}

			// A selection that is not a ReportComponent, such as a child object implementing
			// IReportItemChild, is tried first. If it does not supply the command, the parent walk
			// continues from its parent item.
			if (item == null || !(item is ReportComponent))
			{
				if (SelectionService.PrimarySelection is IReportItemChild itemDesigner)
				{
					DesignerUICommandItem commandItem;
					if ((commandItem = GetCommandItemForComponent(itemDesigner, command)) != null)
					{
						// With several objects selected, the child's item is used only when every
						// selected item supports the command and has it enabled.
						return (SelectionService.SelectionCount <= 1 || AllItemsSupportCommand(command)) ? commandItem : null;
					}

					item = itemDesigner.Parent;
				}
			}
			else if (!inPlaceEditorFocused && IsFormattingCommand(command) && component.Parent != null)
			{
				// Check if designer is in a state, when we want to see text-related formatting commands.
				// getting available commands for this state

				DesignerUICommandItem commandItem;
				// Formatting commands on nested items prefer the item's own handler, but only when
				// that handler is visible and enabled. Otherwise they look to the closest
				// ReportItem ancestor.
				if ((commandItem = GetCommandItemForComponent(component, command)) != null && commandItem.Visible && commandItem.Enabled)
				{
					return commandItem;
				}

				// try ancestors
				var parent = component.Parent;
				// When the direct parent is the report, body or a page header or footer, it is
				// used as is. Otherwise the walk climbs to the nearest ReportItem, which may be
				// null.
				if (!(parent is Report || parent is Body || parent is PageHeaderFooter))
				{
					while (parent != null)
					{
						if (parent is ReportItem)
						{
							break;
						}

						parent = parent.Parent;
					}
				}

				if (parent != null)
				{
					if ((commandItem = GetCommandItemForComponent(parent, command)) != null)
					{
						return commandItem;
					}
				}
			}

			// When select-all arrives without in-place editor focus, only the report may handle
			// it. This keeps a selected item's own select-all from taking over.
			bool isSelectAllAndInPlaceEditorNotFocused = command.ID == 31 && !inPlaceEditorFocused;

			// A tablix nested in another tablix first asks the outer tablix.
			if (component is Tablix && component.Parent is Tablix
				&& CommandItemForSelection(command, component.Parent, isSelectAllAndInPlaceEditorNotFocused, inPlaceEditorFocused, out var tablixCommandItem))
			{
				return tablixCommandItem;
			}

			// Each step first tries the item's own handler, then CommandItemForSelection.
			// Item-level commands stop at the first item; all others move up to the parent
			// component until an item that is not a ReportComponent, or a null parent, ends the
			// walk.
			while (item != null)
			{
				if (IsBorderCommand(command))
				{
					// Border related commands are applicable to report item and also to the group of selected items
					var anyItemSupportingBorderCommand = AnyItemSupportsCommand(command);
					if (anyItemSupportingBorderCommand != null)
					{
						return anyItemSupportingBorderCommand;
					}
				}

				DesignerUICommandItem commandItemForSelection;
				// A tablix is skipped when its designer has no selected cells. Its command item
				// then does not apply, and the walk goes on to its parent.
				if ((commandItemForSelection = GetCommandItemForComponent(item, command)) != null
					&& !(item is Tablix && (!(DesignerHost.GetDesigner(item) is TablixDesigner tablixDesigner) || tablixDesigner.ViewModel.SelectedCells.Cells.Count == 0))
					// Special case for SelectAll
					&& (!isSelectAllAndInPlaceEditorNotFocused || item is Report))
				{
					// In inplace control need only some commands
					// For text box appropriate non-visible menu items are processed for inplace editor:
					// Open, Cut, Copy, Paste, PasteAppend, Delete, SelectAll
					// Thus, common case is when command shouldnt be supported by the text box in place editor mode, but for some VS controlled commands we shouldnt
					if (inPlaceEditorFocused && IsVerticalAlignCommand(command))
					{
						// Vertical alignment commands are hidden while an in-place editor has
						// focus.
						return null;
					}

					// Special case for selection of multiple items:
					// Execute some commands only on primary selection item
					if (SelectionService.PrimarySelection == item && SelectionService.SelectionCount > 1
						&& item is ReportItem && !AllItemsSupportCommand(command))
					{
						// With several items selected, this stops here when not every selected
						// item supports the command, rather than running it on the primary item
						// alone.
						return null;
					}

					// Command 298 has no handler for a multi-selection.
					if (command.ID == 298 && SelectionService.SelectionCount > 1)
					{
						return null;
					}
					return commandItemForSelection;
				}

				if (CommandItemForSelection(command, item, isSelectAllAndInPlaceEditorNotFocused, inPlaceEditorFocused, out var commandItemForSelection2))
				{
					return commandItemForSelection2;
				}

				// Item-level commands should be handled by non-null parent item.
				if (IsItemCommand(command))
				{
					// Item-level commands are not passed up to parents: if the selected item has
					// no handler, the command is reported as unhandled.
					Trace.TraceWarning("Couldn't find handler for item-level command");
					return null;
				}

				// Get parent and continue
				component = item as ReportComponent;
				// Any non-component item in the parent chain ends the walk.
				if (component == null)
				{
					return null;
				}

				item = component.Parent;
			}

			return null;
		}

		/// <summary>
		/// Returns true when the search should stop. The out item may be null, which the caller
		/// returns as "no handler". False means keep walking. It applies the same select-all,
		/// vertical alignment and multi-selection rules as the main loop, then the fixed-page
		/// fallback for a selected Report.
		/// </summary>
		private bool CommandItemForSelection(CommandID command, IComponent selectedItem, bool isSelectAllAndInPlaceEditorNotFocused,
			bool inPlaceEditorFocused, out DesignerUICommandItem commandItemForSelection)
		{
			commandItemForSelection = null;

			// Get command from selected item
			DesignerUICommandItem commandItem;
			if ((commandItem = GetCommandItemForComponent(selectedItem, command)) != null)
			{
				// Special case for SelectAll
				if (isSelectAllAndInPlaceEditorNotFocused && !(selectedItem is Report))
				{
					// Select-all on anything but the report returns false, so the walk continues
					// toward the report.
					return false;
				}

				// In inplace control need only some commands
				// For text box appropriate non-visible menu items are processed for inplace editor:
				// Open, Cut, Copy, Paste, PasteAppend, Delete, SelectAll
				// Thus, common case is when command shouldnt be supported by the text box in place editor mode, but for some VS controlled commands we shouldnt
				if (inPlaceEditorFocused && IsVerticalAlignCommand(command))
				{
					return true;
				}

				// Special case for selection of multiple items:
				// Execute some commands only on primary selection item
				if (SelectionService.PrimarySelection == selectedItem && SelectionService.SelectionCount > 1
					&& selectedItem is ReportItem && !AllItemsSupportCommand(command))
				{
					return true;
				}

				commandItemForSelection = commandItem;
				return true;
			}

			// Fixed-page commands on a selected Report use the fixed page definition. The result
			// may be null, but the search still stops.
			if (IsFplCommand(command) && selectedItem is Report selectedReport)
			{
				var fr = Utils.GetFixedPageDefinition(selectedReport);
				commandItemForSelection = GetCommandItemForComponent(fr, command);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns ReportsDefaultContextMenu when no table entry applies, so an unmatched context
		/// still gets a menu.
		/// </summary>
		private static int GetMenuIDForContext(IComponent component, Guid uiContext)
		{
			for (int i = 0; i < contextMenus.Length; i++)
			{
				if (contextMenus[i].IsApplicable(component, uiContext))
				{
					return contextMenus[i].Id;
				}
			}

			return CommandConstants.ReportsDefaultContextMenu;
		}

		/// <summary>
		/// Packs a string into output parameters: an empty array for a null or empty string,
		/// otherwise a one-element array.
		/// </summary>
		internal static object[] StringToOutputParams(string stringValue)
		{
			object[] paramsOut;
			if (string.IsNullOrEmpty(stringValue))
			{
				paramsOut = new object[0];
			}
			else
			{
				paramsOut = new object[1];
				paramsOut[0] = stringValue;
			}

			return paramsOut;
		}

		/// <summary>
		/// Returns the first element as a string. A null or empty collection gives an empty string,
		/// and a first element that is not a string gives null. Callers test the result with
		/// IsNullOrEmpty, so both count as "no value".
		/// </summary>
		internal static string InputParamsToString(ICollection paramsIn)
		{
			if (paramsIn == null || paramsIn.Count == 0)
			{
				return string.Empty;
			}

			return paramsIn.Cast<object>().First() as string;
		}

		/// <summary>
		/// Unboxes the first element to T. The result is null when the collection is null or empty,
		/// or when its first element is null.
		/// </summary>
		internal static T? InputParams<T>(ICollection paramsIn)
			where T : struct
		{
			if (paramsIn == null)
			{
				return null;
			}

			IEnumerator enumerator = paramsIn.GetEnumerator();
			if (!enumerator.MoveNext() || enumerator.Current == null)
			{
				return null;
			}

			return (T)enumerator.Current;
		}

		/// <summary>
		/// Report-level ids, answered by the report's command item instead of the selection. This
		/// list matches the report ids in ExecuteGlobalCommand.
		/// </summary>
		internal static bool IsReportCommand(CommandID command)
		{
			if (command.Guid == CommandConstants.ReportsUICommandsGroup)
			{
				if (command.ID == 256 ||
					command.ID == 257 ||
					command.ID == 258 ||
					command.ID == 527 ||
					command.ID == 373 ||
					command.ID == 384 ||
					command.ID == 385 ||
					command.ID == 388 ||
					command.ID == 386 ||
					command.ID == 259 ||
					command.ID == 260 ||
					command.ID == 363 ||
					command.ID == 364)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Border ids, covering both the apply commands and the style, width and color get and set
		/// commands.
		/// </summary>
		private static bool IsBorderCommand(CommandID command)
		{
			if (command.Guid == CommandConstants.ReportsUICommandsGroup)
			{
				if (command.ID == 271 ||
					command.ID == 277 ||
					command.ID == 272 ||
					command.ID == 273 ||
					command.ID == 274 ||
					command.ID == 275 ||
					command.ID == 276 ||
					command.ID == 265 ||
					command.ID == 267 ||
					command.ID == 269 ||
					command.ID == 266 ||
					command.ID == 268 ||
					command.ID == 270)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Vertical alignment ids, which are hidden while an in-place editor has focus.
		/// </summary>
		private static bool IsVerticalAlignCommand(CommandID command)
		{
			if ((command.Guid == CommandConstants.VSStandardMenuGroup))
			{
				if (command.ID == 2057 ||
					command.ID == 2058 ||
					command.ID == 2059)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Standard commands that may be taken from a nested item's handler or its ReportItem
		/// ancestor. The check is skipped while an in-place editor has focus.
		/// </summary>
		private static bool IsFormattingCommand(CommandID command)
		{
			if ((command.Guid == CommandConstants.VSStandardMenuGroup))
			{
				if (command.ID == 16 ||
					command.ID == 15 ||
					command.ID == 26 ||
					command.ID == 17 ||
					command.ID == 1 ||
					command.ID == 6 ||
					command.ID == 3 ||
					command.ID == 4 ||
					command.ID == 7 ||
					command.ID == 2 ||
					command.ID == 37 ||
					command.ID == 36 ||
					command.ID == 35 ||
					command.ID == 24 ||
					command.ID == 49 ||
					command.ID == 48 ||
					command.ID == 23 ||
					command.ID == 47 ||
					command.ID == 22 ||
					command.ID == 21 ||
					command.ID == 46 ||
					command.ID == 12 ||
					command.ID == 13 ||
					command.ID == 11 ||
					command.ID == 33)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Standard commands checked by Utils.CanLayoutComponent, plus 2308 and 2309, which are
		/// redirected to the enclosing Page or Body.
		/// </summary>
		private static bool IsLayoutCommand(CommandID command)
		{
			if ((command.Guid != CommandConstants.VSStandardMenuGroup))
			{
				return false;
			}

			if (command.ID == 11 ||
				command.ID == 33 ||
				command.ID == 40 ||
				command.ID == 5 ||
				command.ID == 1 ||
				command.ID == 2 ||
				command.ID == 3 ||
				command.ID == 4 ||
				command.ID == 5 ||
				command.ID == 6 ||
				command.ID == 7 ||
				command.ID == 37 ||
				command.ID == 36 ||
				command.ID == 35 ||
				command.ID == 39 ||
				command.ID == 24 ||
				command.ID == 23 ||
				command.ID == 22 ||
				command.ID == 21 ||
				command.ID == 49 ||
				command.ID == 48 ||
				command.ID == 47 ||
				command.ID == 46 ||
				command.ID == 12 ||
				command.ID == 13 ||
				command.ID == 2309 ||
				command.ID == 2308)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Commands that must be handled by the selected item itself; the parent walk does not look
		/// further for them.
		/// </summary>
		private static bool IsItemCommand(CommandID command)
		{
			if (command.Guid == CommandConstants.ReportsUICommandsGroup)
			{
				if (// Border commands
					command.ID == 271 ||
					command.ID == 272 ||
					command.ID == 273 ||
					command.ID == 274 ||
					command.ID == 275 ||
					command.ID == 276 ||
					command.ID == 277)
				{
					return true;
				}
			}
			else if (command.Guid == CommandConstants.VSStandardMenuGroup)
			{
				if (command.ID == 11 ||
					command.ID == 33 ||
					command.ID == 40 ||
					command.ID == 5 ||
					command.ID == 51 ||
					command.ID == 397)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// True only when every selected object is a ReportItem or IReportItemChild whose command
		/// item exists and is enabled. A null entry, any other object type or a disabled item gives
		/// false, and an empty selection gives true.
		/// </summary>
		private bool AllItemsSupportCommand(CommandID command)
		{
			foreach (var item in SelectionService.GetSelectedComponents())
			{
				if (item == null)
				{
					return false;
				}

				DesignerUICommandItem commandItem = null;
				if (item is ReportItem || item is IReportItemChild)
				{
					commandItem = GetCommandItemForComponent(item as IComponent, command);
				}

				if (commandItem == null || commandItem.Enabled == false)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns the first enabled command item among selected ReportItems, in selection order,
		/// or null.
		/// </summary>
		private DesignerUICommandItem AnyItemSupportsCommand(CommandID command)
		{
			foreach (var item in SelectionService.GetSelectedComponents())
			{
				var reportItem = item as ReportItem;
				if (reportItem != null)
				{
					var designerUICommandItem = GetCommandItemForComponent(reportItem, command);
					if (designerUICommandItem != null && designerUICommandItem.Enabled)
					{
						return designerUICommandItem;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Command 397 in the standard group runs on only the first selected item that supports it.
		/// </summary>
		private static bool IsCommandApplicableToMultipleItems(CommandID command)
		{
			if ((command.Guid == CommandConstants.VSStandardMenuGroup))
			{
				if (command.ID == 397)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// For report components, the enclosing data region comes from Utils. For grid rows and
		/// columns, it is the parent, cast to DataRegion. Anything else gives null.
		/// </summary>
		private static DataRegion GetParentDataRegion(object selection)
		{
			var component = selection as IReportComponent;
			if (component != null)
			{
				return Utils.GetParentDataRegion(component);
			}

			var gridCell = selection as GridRowColumn;

			if (gridCell != null)
			{
				return gridCell.Parent as DataRegion;
			}

			return null;
		}

		/// <summary>
		/// Runs the command on every selected component that has its own command item, inside one
		/// transaction named after the command group. The transaction is committed in finally,
		/// including after an early return or an exception. paramsOut keeps the last item's output.
		/// </summary>
		private void ApplyCommandToSelection(CommandID command, ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;

			ICollection selectedList = SelectionService.GetSelectedComponents();
			if (selectedList.Count == 0)
			{
				return;
			}

			// several commands should have output params as input params to handle properly
			// this is cross the board flag and it is true if operation should thread paramsOut as paramsIn and paramsIn as ignored;
			bool isCrossParams = paramsIn != null && paramsIn.Cast<object>().All(o => o == null);

			// transaction to undo all operations which has been performed
			var transaction = DesignerHost.CreateTransaction(command.Guid.ToString());

			// When every input parameter is null, each item's output becomes the next item's
			// input. Example: with paramsIn {null}, the first item's result is handed to the
			// second item, and so on down the selection.
			try
			{
				// enumerate command handlers and execute
				foreach (var item in selectedList)
				{
					var component = item as IComponent;
					if (component != null)
					{
						DesignerUICommandItem commandItem;
						if ((commandItem = GetCommandItemForComponent(component, command)) != null)
						{
							var status = commandItem.Execute(command, paramsIn, out paramsOut);
							if (isCrossParams)
							{
								// thread tru parameters
								paramsIn = paramsOut;
							}

							// default command should be handled at first item
							if (status.IsSupported && IsCommandApplicableToMultipleItems(command) == false)
							{
								// Single-item commands stop after the first item that reports
								// support.
								return;
							}
						}
					}
				}
			}
			finally
			{
				// finalize transaction and unblock undo\redo history
				transaction.Commit();
			}
		}

		/// <summary>
		/// Standard command ids that trigger a code editor flush before execution.
		/// </summary>
		private static bool IsSaveCommand(CommandID command)
		{
			if (command.Guid == CommandConstants.VSStandardMenuGroup)
			{
				if (command.ID == 110 ||
					command.ID == 111 ||
					command.ID == 224 ||
					command.ID == 225 ||
					command.ID == 226 ||
					command.ID == 331)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Does nothing when there is no UI service or no code editor.
		/// </summary>
		private void FlushCodeEditor()
		{
			// To match actual RS report designer behavior, we issue explicit flush of the code editor
			// prior to any save actions.

			ICodeEditor codeEditor;
			if (CoreUIService == null || ((codeEditor = CoreUIService.GetCodeEditor()) == null))
			{
				return;
			}

			codeEditor.Flush();
		}

		/// <summary>
		/// Only the code editor processor holds an event subscription that needs releasing.
		/// </summary>
		public void Dispose()
		{
			_codeEditorCommandProcessor.Dispose();
		}

		/// <summary>
		/// The code editor's undo and clipboard commands. The editor and its syntax engine (Editors/CodeEditor.cs,
		/// VelneNo's SyntaxEdit) are left out of the build, so the editor a host registers is reached late-bound.
		/// </summary>
		internal sealed class CodeEditorCommandProcessor : IDisposable
		{
			/// <summary>
			/// Resolved once through the Editor property and then kept. It is cleared again in
			/// Dispose.
			/// </summary>
			private dynamic _codeEditor;
			private readonly IServiceProvider _serviceProvider;
			/// <summary>
			/// Fetched once in the constructor. If it is null, selection changes in the code editor
			/// do not invalidate command states.
			/// </summary>
			private readonly ICommandsStatusService _commandsStatus;

			internal CodeEditorCommandProcessor(IServiceProvider serviceProvider)
			{
				if (serviceProvider == null)
				{
					throw new ArgumentNullException(nameof(serviceProvider));
				}

				_serviceProvider = serviceProvider;
				_commandsStatus = _serviceProvider.GetService(typeof(ICommandsStatusService)) as ICommandsStatusService;
			}

			/// <summary>
			/// The first successful lookup also subscribes to the editor's selection changes. This
			/// happens once, because later calls return the cached editor. A null result is retried
			/// on the next access.
			/// </summary>
			private dynamic Editor
			{
				get
				{
					if (_codeEditor == null)
					{
						CoreUIService coreUIService = _serviceProvider.GetService(typeof(CoreUIService)) as CoreUIService;
						_codeEditor = coreUIService?.GetCodeEditor();
						if (_codeEditor != null)
						{
							_codeEditor.SyntaxEditor.Selection.SelectionChanged += new EventHandler(SelectionOnSelectionChanged);
						}
					}

					return _codeEditor;
				}
			}

			/// <summary>
			/// A selection change can change whether cut, copy or delete is enabled, so all command
			/// states are invalidated.
			/// </summary>
			private void SelectionOnSelectionChanged(object sender, EventArgs eventArgs)
			{
				if (_commandsStatus != null)
				{
					_commandsStatus.InvalidateCommandsState();
				}
			}

			/// <summary>
			/// Asks the UI service on every call instead of caching, so focus changes are seen
			/// right away.
			/// </summary>
			internal bool IsCodeEditorCanFocus
			{
				get
				{
					CoreUIService coreUIService = _serviceProvider.GetService(typeof(CoreUIService)) as CoreUIService;
					return coreUIService != null && coreUIService.IsCodeEditorCanFocus;
				}
			}

			/// <summary>
			/// Copy and cut need a non-null selection with non-zero length, and the selection's own
			/// check must agree.
			/// </summary>
			public bool CanCopy(dynamic selection)
			{
				return selection != null && selection.SelectionLength != 0 && selection.CanCopy();
			}

			public bool CanCut(dynamic selection)
			{
				return selection != null && selection.SelectionLength != 0 && selection.CanCut();
			}

			/// <summary>
			/// Paste is allowed when there is no selection object at all.
			/// </summary>
			public bool CanPaste(dynamic selection)
			{
				return selection == null || selection.CanPaste();
			}

			/// <summary>
			/// The status always has its first and visible flags set. An id outside the seven
			/// handled ones is marked unsupported. When no editor is available, supported stays
			/// true and enabled false, so callers show the command as disabled.
			/// </summary>
			internal CommandStatus TestCommand(CommandID command)
			{
				bool enabled = false;
				bool supported = true;

				dynamic editor = Editor?.SyntaxEditor;

				if (editor != null)
				{
					switch (command.ID)
					{
						// VSConstants.VSStd97CmdID.Undo
						case 43:
							enabled = editor.Source.CanUndo();
							break;

						// VSConstants.VSStd97CmdID.Redo
						case 29:
							enabled = editor.Source.CanRedo();
							break;

						// VSConstants.VSStd97CmdID.Copy
						case 15:
							enabled = CanCopy(editor.Selection);
							break;

						// VSConstants.VSStd97CmdID.Cut
						case 16:
							enabled = CanCut(editor.Selection);
							break;

						// VSConstants.VSStd97CmdID.Paste
						case 26:
							enabled = CanPaste(editor.Selection);
							break;

						// VSConstants.VSStd97CmdID.Delete
						case 17:
							enabled = !editor.Selection.IsEmpty;
							break;

						// VSConstants.VSStd97CmdID.SelectAll
						case 31:
							enabled = editor.Source.Text.Length > 0;
							break;
						default:
							supported = false;
							break;
					}
				}

				return new CommandStatus(true, supported, enabled, true, false);
			}

			/// <summary>
			/// Reads the cached _codeEditor field and does not trigger the Editor lookup. When
			/// nothing is cached, handled stays true and the status is NoError. Unknown ids give
			/// UnsupportedCommand.
			/// </summary>
			internal bool ExecuteGlobalCommand(CommandID command, out CommandStatus status)
			{
				bool handled = true;
				status = CommandStatus.NoError;

				dynamic editor = _codeEditor?.SyntaxEditor;

				if (editor != null)
				{
					switch (command.ID)
					{
						// VSConstants.VSStd97CmdID.Undo
						case 43:
							editor.Source.Undo();
							break;

						// VSConstants.VSStd97CmdID.Redo
						case 29:
							editor.Source.Redo();
							break;

						// VSConstants.VSStd97CmdID.Copy
						case 15:
							editor.Selection.Copy();
							break;

						// VSConstants.VSStd97CmdID.Cut
						case 16:
							editor.Selection.Cut();
							break;

						// VSConstants.VSStd97CmdID.Paste
						case 26:
							editor.Selection.Paste();
							break;

						// VSConstants.VSStd97CmdID.Delete
						case 17:
							editor.Selection.Delete();
							break;

						// VSConstants.VSStd97CmdID.SelectAll
						case 31:
							editor.Selection.SelectAll();
							break;
						default:
							handled = false;
							break;
					}
				}

				if (!handled)
				{
					status = CommandStatus.UnsupportedCommand;
				}

				// Always returns true. The caller relies on status.IsSupported to decide whether
				// to use this result.
				return true;
			}

			/// <summary>
			/// Unsubscribes the handler that Editor added, then drops the editor reference so a
			/// later Editor access would look it up again.
			/// </summary>
			public void Dispose()
			{
				if (_codeEditor != null)
				{
					if (_codeEditor.SyntaxEditor != null)
					{
						_codeEditor.SyntaxEditor.Selection.SelectionChanged -= new EventHandler(SelectionOnSelectionChanged);
					}

					_codeEditor = null;
				}
			}
		}
	}
#pragma warning restore SA1001 // Commas should be spaced correctly
}
