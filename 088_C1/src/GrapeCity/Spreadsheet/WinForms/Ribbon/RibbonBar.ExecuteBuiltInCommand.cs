/*
 * Dispatches a ribbon's built-in command to the method that carries it out. The switch maps the
 * BuiltInCommands value to a delegate that takes the command and a parameter object and returns
 * whether it acted. Some cases replace the parameter before the call, and a few do their work
 * inline through the spread control's UndoManager and return at once. After a delegate runs,
 * keyboard focus goes back to the spread unless the formula bar is active, and handled commands
 * are reported through RaiseCommandExecuted. Exceptions become a message box unless a closing
 * handler cancels it, and the outcome reaches the caller through the Handled flag of the
 * ExecuteCommandEventArgs.
 */
using System;

using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using CURSOR = System.Windows.Forms.Cursor;

using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.UndoRedo;

using C1.Win.Ribbon;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	public partial class RibbonBar
	{
		/// <summary>
		/// Works in two stages: the switch only chooses a delegate, and may overwrite parameter,
		/// then the try block below invokes it and does the follow-up work. The result is written
		/// to e.Handled rather than returned. Cases that act inline return from inside the switch,
		/// so they bypass the try block completely: no focus restore, no RaiseCommandExecuted, and
		/// no message box for their exceptions.
		/// </summary>
		private void ExecuteBuiltInCommand ( BuiltInCommands command, string commandName, object parameter, ExecuteCommandEventArgs e )
		{
			// The cast on null gives the local its delegate type, because var cannot infer a type
			// from a bare null literal.
			var handler =(Func<BuiltInCommands, object, bool>) null;
			// Each case converts a method group with an explicit cast, so any method wired in here
			// must take (BuiltInCommands, object) and return bool. That bool later becomes
			// e.Handled. Every handler receives the original command value as its first argument,
			// which is what lets one method serve several enum values below.
			switch ( command )
			{
				// Undo and Redo are one-to-one mappings, and the caller's parameter reaches the
				// handler unchanged.
				case BuiltInCommands.Undo : handler =(Func<BuiltInCommands, object, bool>) UndoCommand; break;
				case BuiltInCommands.Redo : handler =(Func<BuiltInCommands, object, bool>) RedoCommand; break;
				case BuiltInCommands.New : handler =(Func<BuiltInCommands, object, bool>) HandleResetCommand; break;
				case BuiltInCommands.Open : handler =(Func<BuiltInCommands, object, bool>) HandleOpenFromRecent; break;
				case BuiltInCommands.OpenRecentDocument : handler =(Func<BuiltInCommands, object, bool>) HandleOpenCommand; break;
				case BuiltInCommands.ClearRecentDocuments : handler =(Func<BuiltInCommands, object, bool>) HandleClearRecentDocuments; break;
				// Save and SaveAs go to separate handlers. Because each handler also receives the
				// command value, either one could branch on it without changing this switch.
				case BuiltInCommands.Save : handler =(Func<BuiltInCommands, object, bool>) HandleSaveOrSaveAs; break;
				case BuiltInCommands.SaveAs : handler =(Func<BuiltInCommands, object, bool>) HandleSaveAs; break;
				// Print, PrintPdf and PrintPreview each have their own handler, so changing one
				// output path leaves the other two untouched.
				case BuiltInCommands.Print : handler =(Func<BuiltInCommands, object, bool>) PrintActiveSheet; break;
				case BuiltInCommands.PrintPdf : handler =(Func<BuiltInCommands, object, bool>) PrintToPdfFile; break;
				case BuiltInCommands.PrintPreview : handler =(Func<BuiltInCommands, object, bool>) ShowPrintPreview; break;
				case BuiltInCommands.Properties : handler =(Func<BuiltInCommands, object, bool>) ShowDocumentProperties; break;
				case BuiltInCommands.About : handler =(Func<BuiltInCommands, object, bool>) ShowAboutDialog; break;
				// The dialog commands in this group report success only through the bool their
				// handler returns, so a dialog that returns false leaves the command unhandled and
				// skips RaiseCommandExecuted.
				case BuiltInCommands.FormatCells : handler =(Func<BuiltInCommands, object, bool>) ShowFormatCellsDialog; break;
				case BuiltInCommands.FormatComment : handler =(Func<BuiltInCommands, object, bool>) ShowFormatCommentDialog; break;
				case BuiltInCommands.FormatControl : handler =(Func<BuiltInCommands, object, bool>) ShowFormatControlDialog; break;
				// From here on, most formatting commands pass the caller's parameter straight
				// through, so the handler sees whatever value the ribbon control attached to the
				// command, such as a chosen font name or size.
				case BuiltInCommands.FontName : handler =(Func<BuiltInCommands, object, bool>) ApplyFontName; break;
				case BuiltInCommands.FontSize : handler =(Func<BuiltInCommands, object, bool>) ApplyFontSize; break;
				// IncreaseFontSize falls through to DecreaseFontSize. The shared ChangeFontSize
				// receives the command value as its first argument, and that is the only thing
				// that distinguishes the two requests.
				case BuiltInCommands.IncreaseFontSize :
				case BuiltInCommands.DecreaseFontSize : handler =(Func<BuiltInCommands, object, bool>) ChangeFontSize; break;
				case BuiltInCommands.Bold : handler =(Func<BuiltInCommands, object, bool>) ApplyBold; break;
				case BuiltInCommands.Italic : handler =(Func<BuiltInCommands, object, bool>) ApplyItalic; break;
				case BuiltInCommands.Underline : handler =(Func<BuiltInCommands, object, bool>) ApplyUnderline; break;
				case BuiltInCommands.Borders : handler =(Func<BuiltInCommands, object, bool>) ApplyBorder; break;
				case BuiltInCommands.FillColor : handler =(Func<BuiltInCommands, object, bool>) ApplyBackColor; break;
				case BuiltInCommands.FontColor : handler =(Func<BuiltInCommands, object, bool>) ApplyForeColor; break;
				case BuiltInCommands.Orientation : handler =(Func<BuiltInCommands, object, bool>) ApplyTextRotation; break;
				case BuiltInCommands.WrapText : handler =(Func<BuiltInCommands, object, bool>) ApplyWrapText; break;
				case BuiltInCommands.HorizontalAlign : handler =(Func<BuiltInCommands, object, bool>) SetHorizontalAlignment; break;
				case BuiltInCommands.VerticalAlign : handler =(Func<BuiltInCommands, object, bool>) SetVerticalAlignment; break;
				// Merge chooses its handler from the parameter. With a null parameter it goes to
				// ResetCellFormatting, the same target as Unmerge. With any non-null parameter it
				// goes to ApplyHorizontalAlignment, which then receives that parameter unchanged.
				case BuiltInCommands.Merge :
					if ( parameter is null ) handler =(Func<BuiltInCommands, object, bool>) ResetCellFormatting;
					else handler =(Func<BuiltInCommands, object, bool>) ApplyHorizontalAlignment;
					break;
				// Unmerge and a null-parameter Merge reach the same method with the same
				// null-or-caller parameter. Only the command value passed alongside tells them
				// apart.
				case BuiltInCommands.Unmerge : handler =(Func<BuiltInCommands, object, bool>) ResetCellFormatting; break;
				// Both indent directions share ChangeIndent, which again separates them only
				// through the command argument.
				case BuiltInCommands.DecreaseIndent:
				case BuiltInCommands.IncreaseIndent : handler =(Func<BuiltInCommands, object, bool>) ChangeIndent; break;
				case BuiltInCommands.NumberFormat : handler =(Func<BuiltInCommands, object, bool>) ApplyNumberFormat; break;
				case BuiltInCommands.CellStyle : handler =(Func<BuiltInCommands, object, bool>) ApplyCellStyle; break;
				case BuiltInCommands.DeleteCellStyle : handler =(Func<BuiltInCommands, object, bool>) DeleteCellStyle; break;
				case BuiltInCommands.ModifyCellStyle : handler =(Func<BuiltInCommands, object, bool>) ModifyCellStyle; break;
				case BuiltInCommands.DuplicateCellStyle : handler =(Func<BuiltInCommands, object, bool>) AddCellStyle; break;
				case BuiltInCommands.NewCellStyle : handler =(Func<BuiltInCommands, object, bool>) ShowNewCellStyleDialog; break;
				case BuiltInCommands.NewTableStyle : handler =(Func<BuiltInCommands, object, bool>) CreateTableStyleFromEditor; break;
				case BuiltInCommands.ClearTableStyle : handler =(Func<BuiltInCommands, object, bool>) RunTableStyleCommand; break;
				// Both decimal-place directions share ChangeDecimalPlaces in the same way.
				case BuiltInCommands.IncreaseDecimal:
				case BuiltInCommands.DecreaseDecimal : handler =(Func<BuiltInCommands, object, bool>) ChangeDecimalPlaces; break;
				case BuiltInCommands.InsertSlicer : handler =(Func<BuiltInCommands, object, bool>) InsertSlicer; break;
				case BuiltInCommands.SlicerCaption : handler =(Func<BuiltInCommands, object, bool>) SetSlicerCaption; break;
				case BuiltInCommands.SlicerSettings : handler =(Func<BuiltInCommands, object, bool>) ShowSlicerSettings; break;
				case BuiltInCommands.ApplySlicerStyle : handler =(Func<BuiltInCommands, object, bool>) ExecuteSlicerAction; break;
				case BuiltInCommands.SlicerColumnsCount : handler =(Func<BuiltInCommands, object, bool>) SetColumnsCount; break;
				case BuiltInCommands.SlicerButtonWidth : handler =(Func<BuiltInCommands, object, bool>) SetButtonWidth; break;
				case BuiltInCommands.SlicerButtonHeight : handler =(Func<BuiltInCommands, object, bool>) SetButtonHeight; break;
				// Pivot table and table creation are separate dialog handlers, while the later
				// table and pivot option commands are grouped onto shared handlers.
				case BuiltInCommands.CreatePivotTable : handler =(Func<BuiltInCommands, object, bool>) ShowPivotTableDialog; break;
				case BuiltInCommands.CreateTable : handler =(Func<BuiltInCommands, object, bool>) ShowTableDialog; break;
				case BuiltInCommands.AutoFunction : handler =(Func<BuiltInCommands, object, bool>) InsertAutoSum; break;
				// InsertComment discards the caller's parameter and puts a
				// SpreadView.BuiltInAction.Actions value in its place, so PerformBuiltInAction
				// learns from the parameter which action to run. DeleteSheet, HideSheet,
				// CreateLink and the two auto-fit commands use the same pattern with other action
				// values.
				case BuiltInCommands.InsertComment : parameter = SpreadView.BuiltInAction.Actions.InsertComment ; handler =(Func<BuiltInCommands, object, bool>) PerformBuiltInAction; break;
				case BuiltInCommands.DeleteSheet : parameter = SpreadView.BuiltInAction.Actions.DeleteSheet ; handler =(Func<BuiltInCommands, object, bool>) PerformBuiltInAction; break;
				case BuiltInCommands.HideSheet : parameter = SpreadView.BuiltInAction.Actions.HideSheet ; handler =(Func<BuiltInCommands, object, bool>) PerformBuiltInAction; break;
				// Sheet protection and workbook protection use separate toggle handlers;
				// ProtectWorkbook is mapped a few cases below.
				case BuiltInCommands.ProtectSheet : handler =(Func<BuiltInCommands, object, bool>) ToggleSheetProtection; break;
				// The active comment is read once into a local, so the legacy check and the delete
				// below act on the same object even if the active comment changes during the call.
				case BuiltInCommands.DeleteComment : var comment = ActiveComment ; if ( comment is null ) break ;
					// A legacy comment is removed as its shape. ShapeActionsCommand.Delete builds
					// a command for the shape reached through the IComment interface, and running
					// it through UndoManager.Execute makes the deletion undoable. Handled is taken
					// from the Success flag of the result.
					if ( comment.IsLegacyComment() ) { var deleteCommand = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Delete( ((IComment)comment).Shape ) ; e.Handled = spreadControl.UndoManager.Execute( deleteCommand ).Success ;
					// This return sits inside the switch and outside the try block, so focus is
					// not restored, CommandExecuted is not raised, and an exception from Execute
					// reaches the caller instead of a message box.
					return ; }
					// Any comment that is not legacy is removed through the DeleteThreadedComment
					// undo action. The comment local is not passed to that action, and Handled is
					// whatever PerformUndoAction returns.
					e.Handled = spreadControl.UndoManager.PerformUndoAction( FarPoint.Win.Spread.UndoRedo.UndoAction.DeleteThreadedComment() ) ;

					// This return is the same early exit as in the legacy branch, with the same
					// follow-up steps skipped.
					return;
				// CreateLink follows the parameter-replacing pattern with the InsertHyperlink
				// action. Any value the ribbon attached to the command is lost.
				case BuiltInCommands.CreateLink : parameter = SpreadView.BuiltInAction.Actions.InsertHyperlink ; handler =(Func<BuiltInCommands, object, bool>) PerformBuiltInAction; break;
				case BuiltInCommands.ProtectWorkbook : handler =(Func<BuiltInCommands, object, bool>) ToggleWorkbookProtection; break;
				// Threaded-comment navigation and display use their own handlers and are kept
				// separate from the note commands further down.
				case BuiltInCommands.NavigateComment : handler =(Func<BuiltInCommands, object, bool>) NavigateThreadedComment; break;
				case BuiltInCommands.ShowComment : handler =(Func<BuiltInCommands, object, bool>) ShowThreadedComments; break;
				case BuiltInCommands.HideRows : handler =(Func<BuiltInCommands, object, bool>) ExecuteHideRows; break;
				case BuiltInCommands.HideColumns : handler =(Func<BuiltInCommands, object, bool>) ExecuteHideColumns; break;
				case BuiltInCommands.UnhideRows : handler =(Func<BuiltInCommands, object, bool>) ExecuteUnhideRows; break;
				case BuiltInCommands.UnhideColumns : handler =(Func<BuiltInCommands, object, bool>) ExecuteUnhideColumns; break;
				// The auto-fit commands become the AutoFitColumn and AutoFitRow actions, again
				// replacing the caller's parameter.
				case BuiltInCommands.AutoFitColumnWidth : parameter = SpreadView.BuiltInAction.Actions.AutoFitColumn ; handler =(Func<BuiltInCommands, object, bool>) PerformBuiltInAction; break;
				case BuiltInCommands.AutoFitRowHeight : parameter = SpreadView.BuiltInAction.Actions.AutoFitRow ; handler =(Func<BuiltInCommands, object, bool>) PerformBuiltInAction; break;
				// Width and height fitting share ExecuteScaleToFit and are told apart by the
				// command value. The explicit scale value goes to SetZoom instead.
				case BuiltInCommands.ScaleToFitWidth :
				case BuiltInCommands.ScaleToFitHeight : handler =(Func<BuiltInCommands, object, bool>) ExecuteScaleToFit; break;
				case BuiltInCommands.ScaleToFitScale : handler =(Func<BuiltInCommands, object, bool>) SetZoom; break;
				// The vertical, horizontal and combined gridline toggles all reach ApplyGridlines,
				// which must branch on the command to know which lines to change. Printing
				// gridlines is a separate command with its own handler.
				case BuiltInCommands.ToggleVerticalGridlines :
				case BuiltInCommands.ToggleHorizontalGridlines :
				case BuiltInCommands.ToggleGridlines : handler =(Func<BuiltInCommands, object, bool>) ApplyGridlines; break;
				case BuiltInCommands.PrintGridlines : handler =(Func<BuiltInCommands, object, bool>) SetPrintGridlines; break;
				// The three heading toggles share ApplyHeadingsVisibility in the same way, while
				// PrintHeadings stays separate.
				case BuiltInCommands.ToggleColumnHeadings :
				case BuiltInCommands.ToggleRowHeadings :
				case BuiltInCommands.ToggleHeadings : handler =(Func<BuiltInCommands, object, bool>) ApplyHeadingsVisibility; break;
				case BuiltInCommands.PrintHeadings : handler =(Func<BuiltInCommands, object, bool>) SetPrintHeadings; break;
				case BuiltInCommands.InsertCells : handler =(Func<BuiltInCommands, object, bool>) ExecuteInsert; break;
				case BuiltInCommands.InsertSheet : handler =(Func<BuiltInCommands, object, bool>) ExecuteInsertSheet; break;
				case BuiltInCommands.RenameSheet : handler =(Func<BuiltInCommands, object, bool>) ExecuteEditSheetName; break;
				case BuiltInCommands.MoveOrCopySheet : handler =(Func<BuiltInCommands, object, bool>) ExecuteMoveOrCopySheets; break;
				case BuiltInCommands.UnhideSheets : handler =(Func<BuiltInCommands, object, bool>) ExecuteUnhideSheets; break;
				case BuiltInCommands.LockCell : handler =(Func<BuiltInCommands, object, bool>) ExecuteSetCellLocked; break;
				case BuiltInCommands.CreateSparkline : handler =(Func<BuiltInCommands, object, bool>) ShowSparklineDialog; break;
				case BuiltInCommands.ChangeSparklineType : handler =(Func<BuiltInCommands, object, bool>) ChangeSparklineType; break;
				case BuiltInCommands.ChangeSparklineStyle : handler =(Func<BuiltInCommands, object, bool>) ApplySparklineStyle; break;
				case BuiltInCommands.SparklineAxisType : handler =(Func<BuiltInCommands, object, bool>) ShowSparklineDateRange; break;
				case BuiltInCommands.SparklineHighPoint : handler =(Func<BuiltInCommands, object, bool>) ToggleHighPoint; break;
				case BuiltInCommands.SparklineLowPoint : handler =(Func<BuiltInCommands, object, bool>) ToggleLowPoint; break;
				case BuiltInCommands.SparklineNegativePoints : handler =(Func<BuiltInCommands, object, bool>) ToggleNegativePoints; break;
				case BuiltInCommands.SparklineFirstPoint : handler =(Func<BuiltInCommands, object, bool>) ToggleFirstPoint; break;
				case BuiltInCommands.SparklineLastPoint : handler =(Func<BuiltInCommands, object, bool>) ToggleLastPoint; break;
				case BuiltInCommands.SparklineMarkers : handler =(Func<BuiltInCommands, object, bool>) ToggleMarkers; break;
				case BuiltInCommands.SparklineShowAxis : handler =(Func<BuiltInCommands, object, bool>) ToggleShowAxis; break;
				case BuiltInCommands.SparklineRightToLeft : handler =(Func<BuiltInCommands, object, bool>) ToggleRightToLeft; break;
				case BuiltInCommands.SparklineVerticalMinValue : handler =(Func<BuiltInCommands, object, bool>) SetMinAxisScale; break;
				case BuiltInCommands.SparklineVerticalMaxValue : handler =(Func<BuiltInCommands, object, bool>) SetMaxAxisScale; break;
				case BuiltInCommands.SparklineGroup : handler =(Func<BuiltInCommands, object, bool>) GroupSparklines; break;
				case BuiltInCommands.SparklineUngroup : handler =(Func<BuiltInCommands, object, bool>) GroupSparklinesEntire; break;
				case BuiltInCommands.SparklineClear : handler =(Func<BuiltInCommands, object, bool>) ClearSparklines; break;
				case BuiltInCommands.SparklineClearGroup : handler =(Func<BuiltInCommands, object, bool>) ClearSparklineGroups; break;
				case BuiltInCommands.CreateEnhancedSparkline : handler =(Func<BuiltInCommands, object, bool>) ShowSparklineSettings; break;
				case BuiltInCommands.EnhancedSparklineSettings : handler =(Func<BuiltInCommands, object, bool>) ShowSparklineSettingsCommand; break;
				// Camera and Picture use Try-named handlers whose bool return decides Handled like
				// any other handler.
				case BuiltInCommands.Camera : handler =(Func<BuiltInCommands, object, bool>) TryStartDrawing; break;
				case BuiltInCommands.Picture : handler =(Func<BuiltInCommands, object, bool>) TryInsertPicture; break;
				// Copy, Cut and Paste each get their own handler. PasteSpecial is routed
				// separately to a dialog further down.
				case BuiltInCommands.Copy : handler =(Func<BuiltInCommands, object, bool>) CopySelection; break;
				case BuiltInCommands.Cut : handler =(Func<BuiltInCommands, object, bool>) CutSelection; break;
				case BuiltInCommands.Paste : handler =(Func<BuiltInCommands, object, bool>) PasteSelection; break;
				case BuiltInCommands.RowHeight : handler =(Func<BuiltInCommands, object, bool>) ExecuteRowHeight; break;
				case BuiltInCommands.ColumnWidth : handler =(Func<BuiltInCommands, object, bool>) ExecuteColumnWidth; break;
				case BuiltInCommands.DefaultColumnWidth : handler =(Func<BuiltInCommands, object, bool>) ExecuteDefaultColumnWidth; break;
				case BuiltInCommands.Fill : handler =(Func<BuiltInCommands, object, bool>) ExecuteFill; break;
				case BuiltInCommands.Clear : handler =(Func<BuiltInCommands, object, bool>) ExecuteClear; break;
				// ClearHyperlinks and RemoveHyperlinks share ExecuteClear with Clear, but their
				// parameter is replaced by a string literal naming the variant, whereas Clear
				// passes its own parameter through. These literals are the only value, besides the
				// command, that separates the variants inside ExecuteClear.
				case BuiltInCommands.ClearHyperlinks : parameter ="ClearHyperlinks"; handler =(Func<BuiltInCommands, object, bool>) ExecuteClear; break;
				case BuiltInCommands.RemoveHyperlinks : parameter ="RemoveHyperlinks"; handler =(Func<BuiltInCommands, object, bool>) ExecuteClear; break;
				case BuiltInCommands.CustomizeThemeColors : handler =(Func<BuiltInCommands, object, bool>) CreateColorScheme; break;
				case BuiltInCommands.CustomizeThemeFonts : handler =(Func<BuiltInCommands, object, bool>) CreateFontScheme; break;
				case BuiltInCommands.DeleteCells : handler =(Func<BuiltInCommands, object, bool>) ExecuteDelete; break;
				case BuiltInCommands.DeleteShape : handler =(Func<BuiltInCommands, object, bool>) DeleteSelectedShape; break;
				case BuiltInCommands.LockShape : handler =(Func<BuiltInCommands, object, bool>) ToggleShapeLock; break;
				case BuiltInCommands.NameManager : handler =(Func<BuiltInCommands, object, bool>) ShowNameManagerCommand; break;
				case BuiltInCommands.DefineName : handler =(Func<BuiltInCommands, object, bool>) ShowDefineNameCommand; break;
				case BuiltInCommands.CalculateWorkbook : handler =(Func<BuiltInCommands, object, bool>) CalculateWorkbookCommand; break;
				case BuiltInCommands.CalculateSheet : handler =(Func<BuiltInCommands, object, bool>) CalculateSheetCommand; break;
				case BuiltInCommands.ChangeCalculation : handler =(Func<BuiltInCommands, object, bool>) SetCalculationCommand; break;
				case BuiltInCommands.MoreAccountingFormats : handler =(Func<BuiltInCommands, object, bool>) ExecuteAccountingFormat; break;
				case BuiltInCommands.AddSymbol : handler =(Func<BuiltInCommands, object, bool>) InsertSymbol; break;
				case BuiltInCommands.RemoveDuplicates : handler =(Func<BuiltInCommands, object, bool>) RemoveDuplicatesDialog; break;
				case BuiltInCommands.ConvertToRange : handler =(Func<BuiltInCommands, object, bool>) ConvertTableToRange; break;
				case BuiltInCommands.BrowseTheme : handler =(Func<BuiltInCommands, object, bool>) ApplyThemeFile; break;
				// Theme, ThemeColors and ThemeFonts share ApplyThemeCommand. Browsing for a theme
				// file goes to a different handler.
				case BuiltInCommands.Theme:
				case BuiltInCommands.ThemeColors:
				case BuiltInCommands.ThemeFonts : handler =(Func<BuiltInCommands, object, bool>) ApplyThemeCommand; break;
				case BuiltInCommands.Sort : handler =(Func<BuiltInCommands, object, bool>) SortRange; break;
				case BuiltInCommands.Filter : handler =(Func<BuiltInCommands, object, bool>) ExecuteFilterBy; break;
				case BuiltInCommands.ToggleFilter : handler =(Func<BuiltInCommands, object, bool>) ToggleAutoFilter; break;
				case BuiltInCommands.ClearFilter : handler =(Func<BuiltInCommands, object, bool>) ClearFilters; break;
				case BuiltInCommands.ReapplyFilter : handler =(Func<BuiltInCommands, object, bool>) ReapplyFilter; break;
				case BuiltInCommands.InsertShape : handler =(Func<BuiltInCommands, object, bool>) TryInsertShape; break;
				case BuiltInCommands.AnnotationMode : handler =(Func<BuiltInCommands, object, bool>) ToggleAnnotationMode; break;
				case BuiltInCommands.ChangeShapeType : handler =(Func<BuiltInCommands, object, bool>) ApplyAutoShapeType; break;
				// The Zoom command uses HandleZoomCommand, which is separate from SetZoom, the
				// handler used by ScaleToFitScale.
				case BuiltInCommands.Zoom : handler =(Func<BuiltInCommands, object, bool>) HandleZoomCommand; break;
				case BuiltInCommands.InsertFunction : handler =(Func<BuiltInCommands, object, bool>) ToggleInsertFunctionCommand; break;
				case BuiltInCommands.GoalSeek : handler =(Func<BuiltInCommands, object, bool>) ShowGoalSeek; break;
				case BuiltInCommands.DataTable : handler =(Func<BuiltInCommands, object, bool>) ShowDataTable; break;
				case BuiltInCommands.ForecastSheet : handler =(Func<BuiltInCommands, object, bool>) ShowForecastSheet; break;
				case BuiltInCommands.RenameTable : handler =(Func<BuiltInCommands, object, bool>) RenameTable; break;
				case BuiltInCommands.ResizeTable : handler =(Func<BuiltInCommands, object, bool>) ShowTableResizeDialog; break;
				case BuiltInCommands.Find : handler =(Func<BuiltInCommands, object, bool>) ExecuteFind; break;
				case BuiltInCommands.GoTo : handler =(Func<BuiltInCommands, object, bool>) ExecuteGoTo; break;
				case BuiltInCommands.SpecialCells : handler =(Func<BuiltInCommands, object, bool>) ExecuteSelectSpecialCells; break;
				case BuiltInCommands.InsertChartDialog : handler =(Func<BuiltInCommands, object, bool>) ShowInsertChartDialog; break;
				case BuiltInCommands.InsertChart : handler =(Func<BuiltInCommands, object, bool>) ApplyChartType; break;
				case BuiltInCommands.SetTransparentColor : handler =(Func<BuiltInCommands, object, bool>) StartAnnotationMode; break;
				case BuiltInCommands.SpreadSettings : handler =(Func<BuiltInCommands, object, bool>) ShowSpreadSettingsDialog; break;
				case BuiltInCommands.SheetSettings : handler =(Func<BuiltInCommands, object, bool>) ShowSheetSettingsDialog; break;
				case BuiltInCommands.SpreadSkinSettings : handler =(Func<BuiltInCommands, object, bool>) ShowSpreadSkinsDialog; break;
				case BuiltInCommands.SheetSkinSettings : handler =(Func<BuiltInCommands, object, bool>) ShowSheetSkinsDialog; break;
				case BuiltInCommands.FocusIndicatorSettings : handler =(Func<BuiltInCommands, object, bool>) ShowFocusIndicatorDialog; break;
				case BuiltInCommands.StyleSettings : handler =(Func<BuiltInCommands, object, bool>) ShowSheetsEditor; break;
				case BuiltInCommands.TabStripSettings : handler =(Func<BuiltInCommands, object, bool>) ShowTabStripSettingsDialog; break;
				case BuiltInCommands.AlternatingRowSettings : handler =(Func<BuiltInCommands, object, bool>) ShowActiveSheetEditor; break;
				case BuiltInCommands.GroupInfoSettings : handler =(Func<BuiltInCommands, object, bool>) ShowActiveSheetItemsEditor; break;
				case BuiltInCommands.CellColumnRowSettings : handler =(Func<BuiltInCommands, object, bool>) ShowCellsEditor; break;
				case BuiltInCommands.InputMapSettings : handler =(Func<BuiltInCommands, object, bool>) ShowInputMapDialog; break;
				case BuiltInCommands.InsertFormControl : handler =(Func<BuiltInCommands, object, bool>) BeginInsertDrawingObject; break;
				case BuiltInCommands.FormatAsTable : handler =(Func<BuiltInCommands, object, bool>) ExecuteTableStyleCommand; break;
				case BuiltInCommands.CellTypes : handler =(Func<BuiltInCommands, object, bool>) SetCellTypeByName; break;
				case BuiltInCommands.ClearCellType : handler =(Func<BuiltInCommands, object, bool>) CanResetCellType; break;
				case BuiltInCommands.TraceDependents : handler =(Func<BuiltInCommands, object, bool>) TraceDependents; break;
				case BuiltInCommands.TracePrecedents : handler =(Func<BuiltInCommands, object, bool>) TracePrecedents; break;
				case BuiltInCommands.ShowFormulas : handler =(Func<BuiltInCommands, object, bool>) ToggleFormulaDisplay; break;
				case BuiltInCommands.RemoveArrows : handler =(Func<BuiltInCommands, object, bool>) HideFormulaTraces; break;
				case BuiltInCommands.RemoveDependentArrows : handler =(Func<BuiltInCommands, object, bool>) HideDependentArrows; break;
				case BuiltInCommands.RemovePrecedentArrows : handler =(Func<BuiltInCommands, object, bool>) HidePrecedentArrows; break;
				case BuiltInCommands.ShapeZOrder : handler =(Func<BuiltInCommands, object, bool>) ExecuteZOrder; break;
				case BuiltInCommands.GroupShape : handler =(Func<BuiltInCommands, object, bool>) ExecuteGroupAction; break;
				case BuiltInCommands.UngroupShape : handler =(Func<BuiltInCommands, object, bool>) ExecuteUngroupAction; break;
				case BuiltInCommands.RegroupShape : handler =(Func<BuiltInCommands, object, bool>) ExecuteDefaultShapeAction; break;
				case BuiltInCommands.RotateShape : handler =(Func<BuiltInCommands, object, bool>) ExecuteShapeActionCommand; break;
				// The shape fill and outline commands, for both the shape and its text, share
				// ExecuteShapeCommand2, which is distinct from ExecuteShapeCommand used further
				// down.
				case BuiltInCommands.ShapeFill :
				case BuiltInCommands.ShapeOutline :
				case BuiltInCommands.ShapeTextFill :
				case BuiltInCommands.ShapeTextOutline : handler =(Func<BuiltInCommands, object, bool>) ExecuteShapeCommand2; break;
				// The picture-fill commands for shape and text share ApplyPictureFill and are told
				// apart by the command value.
				case BuiltInCommands.ShapePictureFill :
				case BuiltInCommands.ShapeTextPictureFill : handler =(Func<BuiltInCommands, object, bool>) ApplyPictureFill; break;
				case BuiltInCommands.SparklineColor : handler =(Func<BuiltInCommands, object, bool>) ApplySeriesColor; break;
				case BuiltInCommands.MarkerColor : handler =(Func<BuiltInCommands, object, bool>) ApplySparklineColor; break;
				// The conditional formatting commands split into applying a rule, a new-rule
				// dialog, a manager dialog and clearing, each with its own handler.
				case BuiltInCommands.CfRule : handler =(Func<BuiltInCommands, object, bool>) HandleConditionalFormatCommand; break;
				case BuiltInCommands.NewCfRule : handler =(Func<BuiltInCommands, object, bool>) ShowNewConditionalFormatDialog; break;
				case BuiltInCommands.ManageCfRules : handler =(Func<BuiltInCommands, object, bool>) ShowConditionalFormattingManager; break;
				case BuiltInCommands.ClearCfRule : handler =(Func<BuiltInCommands, object, bool>) ClearConditionalFormatting; break;
				case BuiltInCommands.AlignShape : handler =(Func<BuiltInCommands, object, bool>) ExecuteAlignOrDistribute; break;
				case BuiltInCommands.TextToColumns : handler =(Func<BuiltInCommands, object, bool>) ShowTextToColumns; break;
				case BuiltInCommands.DataValidation : handler =(Func<BuiltInCommands, object, bool>) ShowValidationDialog; break;
				case BuiltInCommands.CircleInvalidData : handler =(Func<BuiltInCommands, object, bool>) CircleInvalidData; break;
				case BuiltInCommands.PictureStyles : handler =(Func<BuiltInCommands, object, bool>) ExecutePictureStyleCommand; break;
				case BuiltInCommands.FormatShape : handler =(Func<BuiltInCommands, object, bool>) ApplyShapeStyle; break;
				case BuiltInCommands.ClearValidationCircles : handler =(Func<BuiltInCommands, object, bool>) ClearValidationCircles; break;
				// Width and height changes share ChangePictureSize, which knows the dimension only
				// from the command value.
				case BuiltInCommands.ShapeWidth:
				case BuiltInCommands.ShapeHeight : handler =(Func<BuiltInCommands, object, bool>) ChangePictureSize; break;
				// These five shape behaviour commands share ExecuteShapeCommand.
				case BuiltInCommands.ShapePlacement:
				case BuiltInCommands.ShapeCanMove:
				case BuiltInCommands.ShapeCanSize:
				case BuiltInCommands.ShapeEditPoints:
				case BuiltInCommands.ShapeRerouteConnectors : handler =(Func<BuiltInCommands, object, bool>) ExecuteShapeCommand; break;
				case BuiltInCommands.CropPicture : handler =(Func<BuiltInCommands, object, bool>) HandleCropCommand; break;
				case BuiltInCommands.CropToShape : handler =(Func<BuiltInCommands, object, bool>) ChangeShapeType; break;
				// Group, Ungroup and the outline commands map one-to-one. Their parameter passes
				// through unchanged.
				case BuiltInCommands.Group : handler =(Func<BuiltInCommands, object, bool>) GroupPivotItems; break;
				case BuiltInCommands.Ungroup : handler =(Func<BuiltInCommands, object, bool>) UngroupSelection; break;
				case BuiltInCommands.ShowDetail : handler =(Func<BuiltInCommands, object, bool>) ShowOutlineDetails; break;
				case BuiltInCommands.HideDetail : handler =(Func<BuiltInCommands, object, bool>) HideOutlineDetails; break;
				case BuiltInCommands.ClearOutline : handler =(Func<BuiltInCommands, object, bool>) ClearOutline; break;
				case BuiltInCommands.Outline : handler =(Func<BuiltInCommands, object, bool>) ShowOutlineSettings; break;
				case BuiltInCommands.SwitchChartRowColumn : handler =(Func<BuiltInCommands, object, bool>) ExecuteUndoChartAction; break;
				case BuiltInCommands.SelectChartData : handler =(Func<BuiltInCommands, object, bool>) ShowSelectDataSource; break;
				case BuiltInCommands.ChangeChartType : handler =(Func<BuiltInCommands, object, bool>) ShowChangeChartType; break;
				case BuiltInCommands.MoveChart : handler =(Func<BuiltInCommands, object, bool>) ShowMoveChart; break;
				// Brightness/contrast and sharpen share one adjustment handler. Saturation, color
				// tone and recolor share another.
				case BuiltInCommands.PictureBrightnessContrast :
				case BuiltInCommands.PictureSharpen : handler =(Func<BuiltInCommands, object, bool>) ApplyPictureAdjustment; break;
				case BuiltInCommands.PictureSaturation :
				case BuiltInCommands.PictureColorTone :
				case BuiltInCommands.PictureRecolor : handler =(Func<BuiltInCommands, object, bool>) ApplyPictureRecolor; break;
				case BuiltInCommands.PictureTransparency : handler =(Func<BuiltInCommands, object, bool>) ApplyTransparency; break;
				case BuiltInCommands.PictureArtisticEffects : handler =(Func<BuiltInCommands, object, bool>) ApplyArtisticEffect; break;
				case BuiltInCommands.ResetPicture : handler =(Func<BuiltInCommands, object, bool>) ResetPictureStyle; break;
				// The effect and glow commands are routed to IsCommandEnabled or IsCommandVisible.
				// They are invoked like any other handler, so the bool those methods return
				// becomes e.Handled.
				case BuiltInCommands.ShapeEffects : handler =(Func<BuiltInCommands, object, bool>) IsCommandEnabled; break;
				case BuiltInCommands.TextEffects : handler =(Func<BuiltInCommands, object, bool>) IsCommandVisible; break;
				case BuiltInCommands.ShapeGlowColor : handler =(Func<BuiltInCommands, object, bool>) IsCommandEnabled; break;
				case BuiltInCommands.TextGlowColor : handler =(Func<BuiltInCommands, object, bool>) IsCommandVisible; break;
				case BuiltInCommands.ShapeFormatText : handler =(Func<BuiltInCommands, object, bool>) ApplyGradientPreset; break;
				case BuiltInCommands.ReplacePicture : handler =(Func<BuiltInCommands, object, bool>) ReplacePictureCommand; break;
				case BuiltInCommands.Background : handler =(Func<BuiltInCommands, object, bool>) ApplySheetFromFile; break;
				// The page-break, print-area and page-setup commands each map to their own
				// handler.
				case BuiltInCommands.PageBreak : handler =(Func<BuiltInCommands, object, bool>) InsertPageBreak; break;
				case BuiltInCommands.RemovePageBreak : handler =(Func<BuiltInCommands, object, bool>) RemovePageBreak; break;
				case BuiltInCommands.ResetPageBreak : handler =(Func<BuiltInCommands, object, bool>) ResetAllPageBreaks; break;
				case BuiltInCommands.PrintArea : handler =(Func<BuiltInCommands, object, bool>) ApplyPrintArea; break;
				case BuiltInCommands.PageSetup : handler =(Func<BuiltInCommands, object, bool>) ShowPageSetupDialog; break;
				case BuiltInCommands.PageOrientation : handler =(Func<BuiltInCommands, object, bool>) SetPageOrientation; break;
				case BuiltInCommands.PaperSize : handler =(Func<BuiltInCommands, object, bool>) SetPaperSize; break;
				case BuiltInCommands.Margin : handler =(Func<BuiltInCommands, object, bool>) SetPrintMargins; break;
				// InsertNote and EditNote share EditOrAddNote, which can tell them apart by the
				// command value.
				case BuiltInCommands.InsertNote:
				case BuiltInCommands.EditNote : handler =(Func<BuiltInCommands, object, bool>) EditOrAddNote; break;
				case BuiltInCommands.NavigateNote : handler =(Func<BuiltInCommands, object, bool>) NavigateNote; break;
				case BuiltInCommands.ToggleNote : handler =(Func<BuiltInCommands, object, bool>) ToggleNoteStyle; break;
				case BuiltInCommands.ShowAllNotes : handler =(Func<BuiltInCommands, object, bool>) ShowNotes; break;
				case BuiltInCommands.ConvertToComments : handler =(Func<BuiltInCommands, object, bool>) ConvertNotesToComments; break;
				case BuiltInCommands.SparklineEditData : handler =(Func<BuiltInCommands, object, bool>) EditSparklines; break;
				case BuiltInCommands.SparklineHiddenDisplay : handler =(Func<BuiltInCommands, object, bool>) ShowSparklineGroupDialog; break;
				case BuiltInCommands.SparklineSwitchRowColumn : handler =(Func<BuiltInCommands, object, bool>) SwitchRowColumn; break;
				// Freeze panes and split have separate handlers, so neither command changes the
				// other's state here.
				case BuiltInCommands.FreezePanes : handler =(Func<BuiltInCommands, object, bool>) HandleFreezePanesCommand; break;
				case BuiltInCommands.Split : handler =(Func<BuiltInCommands, object, bool>) HandleSplitCommand; break;
				// Inserting or deleting a table row or column all go to ExecuteTableAction, which
				// must branch on the command value.
				case BuiltInCommands.InsertTableRow :
				case BuiltInCommands.InsertTableColumn :
				case BuiltInCommands.DeleteTableRow :
				case BuiltInCommands.DeleteTableColumn : handler =(Func<BuiltInCommands, object, bool>) ExecuteTableAction; break;
				// Selecting a table row or column shares one handler in the same way.
				case BuiltInCommands.SelectTableRow :
				case BuiltInCommands.SelectTableColumn : handler =(Func<BuiltInCommands, object, bool>) SelectTableRowOrColumn; break;
				// Each legacy-shape command maps to its own Execute method rather than to the
				// shared shape handlers above.
				case BuiltInCommands.BackColorLegacyShape : handler =(Func<BuiltInCommands, object, bool>) ExecuteBackColor; break;
				case BuiltInCommands.ForeColorLegacyShape : handler =(Func<BuiltInCommands, object, bool>) ExecuteForeColor; break;
				case BuiltInCommands.OutlineColorLegacyShape : handler =(Func<BuiltInCommands, object, bool>) ExecuteOutlineColor; break;
				case BuiltInCommands.ThicknessLegacyShape : handler =(Func<BuiltInCommands, object, bool>) ExecuteThickness; break;
				case BuiltInCommands.OutlineStyleLegacyShape : handler =(Func<BuiltInCommands, object, bool>) ExecuteOutlineStyle; break;
				case BuiltInCommands.DropShadowLegacyShape : handler =(Func<BuiltInCommands, object, bool>) ExecuteDropShadow; break;
				case BuiltInCommands.BringToFrontLegacyShape : handler =(Func<BuiltInCommands, object, bool>) ExecuteBringToFront; break;
				case BuiltInCommands.SendToBackLegacyShape : handler =(Func<BuiltInCommands, object, bool>) ExecuteSendToBack; break;
				case BuiltInCommands.RotateLegacyShape : handler =(Func<BuiltInCommands, object, bool>) ExecuteRotate; break;
				case BuiltInCommands.FlipLegacyShape : handler =(Func<BuiltInCommands, object, bool>) ExecuteFlip; break;
				case BuiltInCommands.ScaleLegacyShape : handler =(Func<BuiltInCommands, object, bool>) ExecuteScale; break;
				case BuiltInCommands.SetPictureLegacyShape : handler =(Func<BuiltInCommands, object, bool>) ExecutePicture; break;
				case BuiltInCommands.MoveLegacyShape : handler =(Func<BuiltInCommands, object, bool>) ExecuteMove; break;
				// PickFromDropDownList looks up the DataValidationShowList action in the spread
				// control's action map and runs it through UndoManager.Perform. If the map has no
				// such action, Handled is false and nothing runs. Like DeleteComment, it returns
				// inside the switch, so the follow-up steps and the catch block do not apply.
				case BuiltInCommands.PickFromDropDownList : var action = spreadControl.GetActionMap().Get( SpreadActions.DataValidationShowList ) ; e.Handled = action is not null && spreadControl.UndoManager.Perform( action ) ; return;
				// The seven table style options share ExecuteTableOptionCommand, and the command
				// value says which option to change.
				case BuiltInCommands.TableHeaderRow :
				case BuiltInCommands.TableTotalRow :
				case BuiltInCommands.TableBandedRows :
				case BuiltInCommands.TableFirstColumn :
				case BuiltInCommands.TableLastColumn :
				case BuiltInCommands.TableBandedColumns :
				case BuiltInCommands.TableFilterButton : handler =(Func<BuiltInCommands, object, bool>) ExecuteTableOptionCommand; break;
				case BuiltInCommands.InsertWordArt : handler =(Func<BuiltInCommands, object, bool>) InsertWordArt; break;
				case BuiltInCommands.PictureInCell : handler =(Func<BuiltInCommands, object, bool>) TryApplyEditCommands; break;
				case BuiltInCommands.LoadHistory : handler =(Func<BuiltInCommands, object, bool>) HandleRedoCommand; break;
				case BuiltInCommands.SaveHistory : handler =(Func<BuiltInCommands, object, bool>) HandleUndoCommand; break;
				case BuiltInCommands.DeleteColors : handler =(Func<BuiltInCommands, object, bool>) RemoveCustomColorScheme; break;
				case BuiltInCommands.EditColors : handler =(Func<BuiltInCommands, object, bool>) EditColorScheme; break;
				case BuiltInCommands.DeleteFonts : handler =(Func<BuiltInCommands, object, bool>) DeleteFontScheme; break;
				case BuiltInCommands.EditFonts : handler =(Func<BuiltInCommands, object, bool>) EditFontScheme; break;
				// PasteSpecial opens a dialog handler rather than reusing PasteSelection.
				case BuiltInCommands.PasteSpecial : handler =(Func<BuiltInCommands, object, bool>) ShowPasteSpecialDialog; break;
				case BuiltInCommands.ApplyTableStyle : handler =(Func<BuiltInCommands, object, bool>) ApplyQuickStyleObject; break;
				// The pivot subtotal, grand-total, layout and blank-row options have separate
				// handlers.
				case BuiltInCommands.PivotTableSubtotals : handler =(Func<BuiltInCommands, object, bool>) ApplySubtotalsOption; break;
				case BuiltInCommands.PivotTableGrandTotals : handler =(Func<BuiltInCommands, object, bool>) ApplyGrandTotalsOption; break;
				case BuiltInCommands.PivotTableReportLayout : handler =(Func<BuiltInCommands, object, bool>) ApplyReportLayoutOption; break;
				case BuiltInCommands.PivotTableBlankRows : handler =(Func<BuiltInCommands, object, bool>) ApplyBlankRowsOption; break;
				// The pivot header and banding options share ToggleTableStyleOption, keyed by the
				// command value.
				case BuiltInCommands.PivotTableRowHeaders :
				case BuiltInCommands.PivotTableColumnHeaders :
				case BuiltInCommands.PivotTableBannedRows :
				case BuiltInCommands.PivotTableBannedColumn : handler =(Func<BuiltInCommands, object, bool>) ToggleTableStyleOption; break;
				case BuiltInCommands.ChangeEnhancedChartColor : handler =(Func<BuiltInCommands, object, bool>) ApplyChartColorCommand; break;
				case BuiltInCommands.ChangeEnhancedChartStyle : handler =(Func<BuiltInCommands, object, bool>) ApplyChartStyleCommand; break;
				// After FocusCell runs, the focus step below can still move keyboard focus to the
				// spread control.
				case BuiltInCommands.FocusCell : handler =(Func<BuiltInCommands, object, bool>) HandleFocusCellCommand; break;
				default : break;
			}
			// The call, the focus restore and the CommandExecuted notification share one try
			// block. An exception from any of the three lands in the same catch.
			try
			{
				// The handler's bool is written straight to the args. If the handler throws,
				// Handled keeps whatever value it had when this method was entered.
				e.Handled = handler ( command, parameter );
				// Focus is returned to the spread only while this ribbon contains it, so input
				// does not stay on a ribbon button after a click. The step is skipped while the
				// formula bar is active, so an edit there keeps the keyboard. It runs even when
				// the handler reported false.
				if ( ContainsFocus && ! IsFormulaBarActive() )
				{ ( (Control) Spread ).Focus();
				}
				// CommandExecuted is raised only for handled commands, and only after the focus
				// change, so subscribers already see focus back on the spread.
				if ( e.Handled ) RaiseCommandExecuted ( e );
			}
			catch ( Exception ex ) {
				var message = (string) null;
				// A subscribed closingHandler runs first, with this ribbon as sender and fresh
				// CancelEventArgs.
				if ( ! ( closingHandler is null ) )
				{ var cancelArgs = new CancelEventArgs ();
					closingHandler ( this , cancelArgs );
					// Setting Cancel suppresses the message box. The exception is then swallowed
					// without any report, and this method returns normally.
					if ( cancelArgs.Cancel ) { return; }
				}
				// Only the exception's Message text is shown. Its type and stack trace are not
				// reported anywhere in this method.
				message = ex.Message;
				// A null or empty message produces no dialog, yet the exception is still
				// swallowed. Otherwise the box uses the spread's MessageBoxCaption as its title, a
				// single OK button, and BuilderCapacity cast to MessageBoxIcon as its icon.
				if ( ! (string.IsNullOrEmpty(message)) )
				{	MessageBox.Show ( message , Spread.MessageBoxCaption , MessageBoxButtons.OK , (MessageBoxIcon) BuilderCapacity ); }
			}
		}
	}
}
