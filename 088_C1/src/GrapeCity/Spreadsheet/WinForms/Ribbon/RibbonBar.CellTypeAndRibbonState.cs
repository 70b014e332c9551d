/*
 * Handles ribbon commands for the spreadsheet control and keeps the Home tab's enabled state in
 * step with what is selected. The command handlers apply cell styles and cell types, open the
 * cell-type dialog, toggle formula display and show or hide trace arrows. UpdateRibbonState picks
 * an updater by the runtime type of its state argument, and IsUpdatingState is true while that
 * runs. Cell-related updaters read the active cell's StyleFormat once and pass it by ref to every
 * group updater. UpdateTabGroups keeps activeGroup set to the Font group while a rich-text editor
 * exists, and RefreshRichTextState relies on that field.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Dialogs;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using C1.Win.Ribbon;
using FpWorksheet = FarPoint.Win.Spread.SheetView;
using WinBaseStyleInfo = GrapeCity.Spreadsheet.Win.BaseStyleInfo;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	using CellRange = FarPoint.Win.Spread.Model.CellRange; // not 154's global CellRange
	using ICellType = FarPoint.Win.Spread.CellType.ICellType; // not 154's GrapeCity.Spreadsheet.ICellType
	public partial class RibbonBar : Control, IC1RibbonHolder
	{
		/// <summary>
		/// The argument is either a BuiltInStyle or a style name, and any other type throws at the
		/// string cast. The style applies to the active sheet's execution selections through the
		/// undo manager, so it can be undone. The return value is the command's Success flag.
		/// </summary>
		private bool ApplyCellStyle(BuiltInCommands a, object b)
		{
			IWorkbook workbook = this.spreadControl.AsWorkbook();
			IWorksheet sheet = workbook.ActiveSheet;
			CellStyleCommand c;
			if (b is BuiltInStyle result)
			{
				c = CellStyleCommand.Apply(sheet, UIHelper.GetExecutionSelections(sheet), result);
			}
			else
			{
				c = CellStyleCommand.Apply(sheet, UIHelper.GetExecutionSelections(sheet), (string)b);
			}
			return this.spreadControl.UndoManager.Execute(c).Success;
		}

		/// <summary>
		/// Passes a null cell type with locked false to ApplyCellType, so this clears the cell type
		/// across the selection rather than only checking whether that is possible. It returns
		/// false only when there is no active sheet.
		/// </summary>
		private bool CanResetCellType(BuiltInCommands a, object b)
		{
			if (spreadControl.ActiveSheet == null)
				return false;
			return ApplyCellType(ActiveSheetView, null, false);
		}


		/// <summary>
		/// Each selection is normalized and then handled as one of four shapes: the whole sheet
		/// (row and column -1), whole rows (column -1), whole columns (row -1), or a block of
		/// cells. Locked is only ever written as true, so passing false never unlocks anything.
		/// Returns true for any non-null sheet, even when nothing was changed.
		/// </summary>
		private bool ApplyCellType(FpWorksheet sheet, ICellType cellType, bool locked)
		{
			if (sheet == null)
				return false;
			CellRange r = null;
			int selectionCount = 0; int i = 0;
			int j = 0;
			int k = 0;
			selectionCount = Convert.ToInt32(sheet.SelectionCount);
			// The last row holding style data limits how far cell-level writes go, so per-cell
			// types that would shadow the row or column setting are overwritten without touching
			// every row. For example, with RowCount 1000 and the last styled row 49, only cells in
			// rows 0..49 are written. A value of -1 means there are no styled rows, and the
			// cell-level pass is skipped.
			int num4 = sheet.GetLastNonEmptyRow(NonEmptyItemFlag.Style);
			if(selectionCount > 0)
			{
				for(i = 0; i <= (selectionCount-1); i++)
				{
					r = sheet.GetSelection(i);
					r = NormalizeRange(spreadControl, r, false, false);
					if(r.Column == -1 && r.Row == -1)
					{
						// Whole-sheet case: the default style, every column, rows up to the last
						// styled row, and the matching cells all get the type, so no lower level
						// keeps an older one.
						sheet.DefaultStyle.CellType = cellType;
						if (sheet.ColumnCount > 0)
							sheet.Columns[0, (sheet.ColumnCount - 1)].CellType = cellType;
						if (num4 != -1)
						{
							// Clamps to the last real row in case the styled-row index is past
							// RowCount.
							int num5 = Math.Min(num4, (sheet.RowCount - 1));
							sheet.Rows[0, num5].CellType = cellType;
							if(sheet.ColumnCount !=0)
								sheet.Cells[0, 0, num5, sheet.ColumnCount - 1].CellType = cellType;
						}
						if (locked)
						{
							((WinBaseStyleInfo)(sheet.DefaultStyle)).Locked = locked;
						}
					}
					else if(r.Column ==-1)
					{
						// Whole-row case: each selected row gets the type. Cells are then written
						// from r.Row up to the smaller of the selection's last row and the last
						// styled row. For example, r.Row 10, RowCount 5 and num4 12 give cell rows
						// 10..12.
						for(k = 0; k <= (r.RowCount-1); k++)
						{
							sheet.Rows[k + r.Row].CellType = cellType;
							if (locked)
								sheet.Rows[k+r.Row].Locked = locked;
						}
						if(num4 != -1)
						{
							int num2 = Math.Min(((r.Row+r.RowCount) - 1), num4);
							if (sheet.ColumnCount != 0)
								sheet.Cells[r.Row, 0, num2, (sheet.ColumnCount - 1)].CellType = cellType;
						}
					}
					else if(r.Row == -1)
					{
						// Whole-column case: each selected column gets the type, and its cells are
						// written from row 0 down to the last styled row, clamped to RowCount - 1.
						for(j = 0; j <= (r.ColumnCount-1); j++)
						{
							sheet.Columns[j + r.Column].CellType = cellType;
							if (locked)
								sheet.Columns[j + r.Column].Locked = locked;						
						}
						if (num4 != -1)
						{
							int num3 = Math.Min(num4, (sheet.RowCount - 1));
							sheet.Cells[0, r.Column, num3, r.Column + r.ColumnCount - 1].CellType = cellType;
						}
					}	
					else
					{
						// Cell-block case. When the GCEditCellType legacy flag is off and no row
						// or column view index is set, the type goes through a
						// FormatCellsActionCommand on the workbook's undo manager. bEdited then
						// skips the per-cell CellType writes, but Locked is still applied to each
						// cell.
						Worksheet workSheet = this.spreadControl.ActiveSheet.AsWorksheet() as Worksheet;
						var spreadView = this.spreadControl.GetRootWorkbook();

						bool bEdited = false;
						if ((spreadControl.LegacyBehaviors & LegacyBehaviors.GCEditCellType) == 0)
						{
							if (!sheet.Models.IsAnyColumnViewIndexSet() && !sheet.Models.IsAnyRowViewIndexSet())
							{
								bEdited = true;
								FormatCellsActionCommand cmd = new FormatCellsActionCommand(StyleFormat.Empty, workSheet, null, cellType);
								spreadView.UndoManager.Execute(cmd);
							}
						}

						for (k = 0; k <= (r.RowCount-1); k++)
						{
							for (j = 0; j <= r.ColumnCount - 1; j++)
							{
								if (!bEdited)
								{
									sheet.Cells[k + r.Row, j + r.Column].CellType = cellType;
								}
								if (locked) 
									sheet.Cells[k+r.Row, j+r.Column].Locked = locked;
							}
						}
					}
						
				}
			}
			else if((((((-1 < sheet.ActiveRowIndex) && (-1 < sheet.ActiveColumnIndex)) && (sheet.ActiveRowIndex < sheet.RowCount)) && (sheet.ActiveColumnIndex < sheet.ColumnCount))))
			{
				// With no selection, only the active cell is changed, and only when its indices
				// lie inside the sheet.
				sheet.Cells[sheet.ActiveRowIndex, sheet.ActiveColumnIndex].CellType = cellType;
				if (locked)
					sheet.Cells[sheet.ActiveRowIndex, sheet.ActiveColumnIndex].Locked = locked;
			}
			return true;
		}

		/// <summary>
		/// Passes the active cell's cell-type class name, for example "TextCellType", to the
		/// CellTypes command, or null when the cell has no cell type. ActiveSheet must not be null
		/// here.
		/// </summary>
		private void RefreshCellTypeMenu(object sender, EventArgs e)
		{
			ICellType cellt = spreadControl.ActiveSheet.ActiveCell.CellType;
			if (cellt != null)
				this.ExecuteCommand(BuiltInCommands.CellTypes, cellt.GetType().Name);
			else
				this.ExecuteCommand(BuiltInCommands.CellTypes, null);
		}

		/// <summary>
		/// Maps a cell-type class name to a new default instance of that type and opens the dialog
		/// with it. A name that matches no case leaves the type null, and the dialog still opens.
		/// </summary>
		private bool SetCellTypeByName(BuiltInCommands a, object b)
		{
			ICellType primitiveType = null;
			string str = (string)b;
			switch (str)
			{
				case "GeneralCellType":
					primitiveType = new GeneralCellType();
					break;

				case "TextCellType":
					primitiveType = new TextCellType();
					break;

				case "NumberCellType":
					primitiveType = new NumberCellType();
					break;

				case "PercentCellType":
					primitiveType = new PercentCellType();
					break;

				case "CurrencyCellType":
					primitiveType = new CurrencyCellType();
					break;

				case "RegularExpressionCellType":
					primitiveType = new RegularExpressionCellType();
					break;

				case "BarCodeCellType":
					primitiveType = new BarCodeCellType();
					break;

				case "ButtonCellType":
					primitiveType = new ButtonCellType();
					break;

				case "CheckBoxCellType":
					primitiveType = new CheckBoxCellType();
					break;

				case "MultiOptionCellType":
					primitiveType = new MultiOptionCellType();
					break;

				case "ComboBoxCellType":
					primitiveType = new ComboBoxCellType();
					break;

				case "MultiColumnComboBoxCellType":
					primitiveType = new MultiColumnComboBoxCellType();
					break;

				case "ListBoxCellType":
					primitiveType = new ListBoxCellType();
					break;

				case "RichTextCellType":
					primitiveType = new RichTextCellType();
					break;

				case "DateTimeCellType":
					primitiveType = new DateTimeCellType();
					break;

				case "ImageCellType":
					primitiveType = new ImageCellType();
					break;

				case "ColorPickerCellType":
					primitiveType = new ColorPickerCellType();
					break;

				case "ProgressCellType":
					primitiveType = new ProgressCellType();
					break;

				case "SliderCellType":
					primitiveType = new SliderCellType();
					break;

				case "MaskCellType":
					primitiveType = new MaskCellType();
					break;

				case "HyperLinkCellType":
					primitiveType = new HyperLinkCellType();
					break;

				case "GcMaskCellType":
				case "GcNumberCellType":
				case "GcTextBoxCellType":
				case "GcCharMaskCellType":
				case "GcComboBoxCellType":
				case "GcDateTimeCellType":
				case "GcTimeSpanCellType":
					// For the Gc names, the first plugin whose DisplayName occurs inside the
					// requested name wins. For example, a DisplayName of "Number" would match
					// "GcNumberCellType". If no plugin matches, the type stays null.
					for (int num2 = 0; num2 <= (this.cellTypePlugins.Count - 1); num2++)
					{
						// Every entry in cellTypePlugins must implement IPluginCellTypeSetting, or
						// this cast throws.
						IPluginCellTypeSetting setting = (IPluginCellTypeSetting)this.cellTypePlugins[num2];
						string strA = Convert.ToString(setting.GetProperty("DisplayName"));
						if (((string)b).IndexOf(strA) >= 0)
						{
							primitiveType = setting.CellType;
							break;
						}
					}
					break;
			}
			return ShowCellTypesDialog(primitiveType);
		}

		/// <summary>
		/// The dialog opens only when there is an active sheet with an active cell or a non-empty
		/// selection. Returns true only when the user closes it with OK. In every other case a
		/// warning is shown and false is returned.
		/// </summary>
		internal bool ShowCellTypesDialog(ICellType cellType)
		{
			if(this.spreadControl.ActiveSheet != null)
				if (this.spreadControl.ActiveSheet.ActiveCell != null
					|| (this.spreadControl.ActiveSheet.GetSelections() != null && this.spreadControl.ActiveSheet.GetSelections().Length != 0))
			    {
				    // Cancel Edit mode
				    if (this.spreadControl.EditMode)
				    {
					// Editing is stopped first so the dialog does not run while an in-cell edit is
					// still open.
					this.spreadControl.StopCellEditing();
				    }
				    Form cellTypeDlg = BuiltInDialogs.CellTypes(this.spreadControl, cellType);
				    return (cellTypeDlg.ShowDialog(this) == DialogResult.OK);
			    }
			ResourceManager rsSheet = new ResourceManager("GrapeCity.Spreadsheet.WinForms.Ribbon.Resources.Strings.CommonStrings", typeof(RibbonBar).Assembly);
			MessageBox.Show(rsSheet.GetString("NoSelectedItemError"), this.spreadControl.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		private bool ToggleFormulaDisplay(BuiltInCommands a, object b)
		{
			// The cast throws if AsWorksheet returns anything but a Worksheet. Flipping
			// View.DisplayFormulas switches between showing formulas and showing values, and the
			// handler always reports success.
			Worksheet worksheet = (Worksheet)(this.ActiveSheetView.AsWorksheet());
			var view = worksheet.View;
			var displayFormulas = !view.DisplayFormulas;
			view.DisplayFormulas = displayFormulas;
			return true;
		}

		/// <summary>
		/// Precedent arrows are shown only when the active cell's HasFormula is true. When it is
		/// false, an information message appears. When HasFormula has no value or the range is
		/// null, the method returns false without any message.
		/// </summary>
		private bool TracePrecedents(BuiltInCommands a, object b)
		{
			if (ActiveSheetView == null)
				return false;
			int r = ActiveSheetView.ActiveRowIndex;
			int c = ActiveSheetView.ActiveColumnIndex;
			IRange rng = ActiveSheetView.AsWorksheet().Cells[r, c];
			if(rng != null)
				if(rng.HasFormula.HasValue)
					if (rng.HasFormula.Value)
					{
						spreadControl.ShowPrecedents(spreadControl.ActiveSheetIndex, r, c);
						return true;
					}
					else
					{
						ResourceManager rsSheet = new ResourceManager("GrapeCity.Spreadsheet.WinForms.Ribbon.Resources.Strings.CommonStrings", typeof(RibbonBar).Assembly);
						MessageBox.Show(rsSheet.GetString("Designer.FormulasTracePrecedentsMsg"), this.spreadControl.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);

					}
			return false;
		}

		private bool TraceDependents(BuiltInCommands a, object b)
		{
			if (ActiveSheetView == null)
				return false;
			int r = ActiveSheetView.ActiveRowIndex;
			int c = ActiveSheetView.ActiveColumnIndex;
			IRange rng = ActiveSheetView.AsWorksheet().Cells[r, c];
			// This tests only that DirectDependents is non-null, not that it holds any entries.
			if(rng != null )
				if(rng.DirectDependents != null)
				{
					spreadControl.ShowDependents(spreadControl.ActiveSheetIndex, r, c);
					return true;
				}
				else
				{
					ResourceManager rsSheet = new ResourceManager("GrapeCity.Spreadsheet.WinForms.Ribbon.Resources.Strings.CommonStrings", typeof(RibbonBar).Assembly);
					MessageBox.Show(rsSheet.GetString("Designer.FormulasTraceDependentssMsg"), this.spreadControl.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);

				}
			return false;
		}

		/// <summary>
		/// Removes every precedent and dependent arrow on the active sheet, unlike the two handlers
		/// below, which act on the active cell only.
		/// </summary>
		private bool HideFormulaTraces(BuiltInCommands a, object b)
		{
			if (ActiveSheetView == null)
				return false;
			int sheetIndex = spreadControl.ActiveSheetIndex;
			spreadControl.HidePrecedents(sheetIndex);
			spreadControl.HideDependents(sheetIndex);
			return true;
		}
		private bool HidePrecedentArrows(BuiltInCommands a, object b)
		{
			if (ActiveSheetView == null || ActiveSheetView.ActiveCell == null)
				return false;
			spreadControl.HidePrecedents(spreadControl.ActiveSheetIndex, ActiveSheetView.ActiveRowIndex, ActiveSheetView.ActiveColumnIndex);
			return true;
		}

		private bool HideDependentArrows(BuiltInCommands a, object b)
		{
			if (ActiveSheetView == null || ActiveSheetView.ActiveCell == null)
				return false;
			spreadControl.HideDependents(spreadControl.ActiveSheetIndex, ActiveSheetView.ActiveRowIndex, ActiveSheetView.ActiveColumnIndex);
			return true;
		}

		/// <summary>
		/// In Normal state, the groups are re-enabled first and the tab is then refreshed only if
		/// it is selected. In Restricted and ReadOnly states, only the groups are updated. Any
		/// other state leaves the tab unchanged.
		/// </summary>
		private void UpdateTabState2(RibbonTab tab, InteractionState type)
		{
			switch (type)
			{
				case InteractionState.Normal:
					ApplyTabGroups(tab, type);
					if (!tab.Selected)
					{
						return;
					}
					RefreshTab(tab, true);
					break;
				case InteractionState.Restricted:
				case InteractionState.ReadOnly:
					UpdateTabGroups(tab, type);
					break;

				default:
					return;
			}
		}

		private void UpdateTabGroups(RibbonTab tab, InteractionState type)
		{
			// The two flags give three combinations. Normal gives devetools false and other true.
			// Restricted gives both false. ReadOnly gives devetools true and other false.
			bool devetools = type == InteractionState.ReadOnly;
			bool other = !devetools && type != InteractionState.Restricted;
			foreach (RibbonGroup grp in tab.Groups)
			{
				RibbonItemCollection items = grp.Items;
				switch (grp.Name)
				{
					case "Clipboard":
						{
							this.UpdateClipboardGroup(tab.Core, grp.NativeGroup);
							break;
						}
					case "Font":
						{
							// In ReadOnly state the whole Font group is disabled and nothing below
							// runs for it.
							if (devetools)
							{
								grp.Enabled = other;
								break;
							}
							bool b2 = this.IsReadOnlyMode;
							// A full drawing-object update runs here only in read-only mode when
							// the tab is not selected and its cache is empty.
							if (b2 && !tab.Selected && tab.IsCacheEmpty())
							{
								this.UpdateDrawingObjectState(ShapeStateEventArgs.FullUpdateEventArgs, tab.Core);
							}
							bool richTextMode = this.richTextEditor != null;
							for (int i = 0, c = items.Count; i < c; i++)
							{
								RibbonToolBar tools = items[i] as RibbonToolBar;
								if (tools != null)
								{
									// In Normal state, or when no rich-text editor is active,
									// every toolbar item is set to other. In Restricted state with
									// a rich-text editor open, only Borders and FillColor are
									// disabled and the other items keep their current state.
									if (other || !richTextMode)
									{
										this.SetNamedItemEnabled(tools.Core.Items, null, other, null);
									}
									else
									{
										RibbonItemCollection toolItems = tools.Items;
										for (int t = 0, tc = toolItems.Count; t < tc; t++)
										{
											RibbonItem item = toolItems[t];
											switch (item.Name)
											{
												case "Borders":
												case "FillColor":
													item.Enabled = false;
													break;
											}
										}
									}
								}
							}
							if (!richTextMode)
								continue;
							// The native Font group is stored so RefreshRichTextState can write
							// the editor's selection font into it. The handlers are attached so
							// the group follows selection and format changes made in the editor.
							activeGroup = grp.NativeGroup;
							RefreshRichTextState(richTextEditor, null);
							richTextEditor.SelectionChanged += new EventHandler(RefreshRichTextState);
							richTextEditor.FormatChanged += new EventHandler(RefreshRichTextState);

							break;
						}

					case "Cells":
						// Unless the state is ReadOnly, when rich-text editing is on the Format
						// item is left untouched while the other items follow other.
						if (devetools || spreadControl.Features.RichTextEdit != RichTextEditMode.On)
						{
							grp.Enabled = other;
							break;
						}
						for (int j = 0, c = items.Count; j < c; j++)
						{
							RibbonItem item = items[j];
							if (item.Name != "Format")
							{
								item.Enabled = other;
							}
						}
						break;
					case "Editing":
						// Clear is never changed. FindSelect stays enabled in Restricted state and
						// is disabled only in ReadOnly. All other items follow other.
						for (int k = 0, c = items.Count; k < c; k++)
						{
							RibbonItem item = items[k];
							if (item.Name == "Clear")
							    continue;
							if (item.Name == "FindSelect")
							    item.Enabled = !devetools;
							else
							    item.Enabled = other;

						}

						break;

					default:
						grp.Enabled = other;
						break;
				}
			}
		}

		

		/// <summary>
		/// The sender must be a TextBoxBase. Font is disabled while its text is a formula being
		/// entered. Cells copies Font's enabled state, and computes it the same way only when there
		/// is no Font group. The Function Library group and the visible formula bar buttons are
		/// then refreshed.
		/// </summary>
		private void RefreshFormulaState(object sender, EventArgs e)
		{
			Worksheet sheet = ActiveWorksheet;
			sheet.View.GetActiveCell(out int r, out int c);
			RibbonTab hometab = Tabs["Home"];
			if (hometab != null)
			{
				RibbonGroup font = hometab.Groups["Font"];
				if (font != null)
				{
					font.Enabled = !UIHelper.IsInputtedFormula(sheet, r, c, ((TextBoxBase)sender).Text, null, false);
				}
				RibbonGroup cells = hometab.Groups["Cells"];
				if (cells != null)
				{
					cells.Enabled = font?.Enabled ?? !UIHelper.IsInputtedFormula(sheet, r, c, ((TextBoxBase)sender).Text, null, false);
				}
			}
			RibbonTab formulas = Tabs["Formulas"];
			if (formulas != null)
			{
				RibbonGroup calcGroup = formulas.Groups["FunctionLibrary"];
				if (calcGroup != null)
				{
					UpdateFunctionLibraryGroup(calcGroup);
				}
			}
			if (formulaBar != null && formulaBar.Visible)
			{
				formulaBar.RefreshButtonStates();
			}
		}

		/// <summary>
		/// This assumes the Home tab and its Font group exist. When Font is enabled and the editor
		/// has focus, the font of the editor's selection is shown in activeGroup.
		/// </summary>
		private void RefreshRichTextState(object sender, EventArgs e)
		{
			RefreshFormulaState(richTextEditor, null);
			if (Tabs["Home"].Groups["Font"].Enabled)
			{
				IRichTextEditor e2 = richTextEditor;
				StyleFormat format = StyleFormat.Empty;
				if (((Control)e2).Focused)
				{
					format.Font = e2.SelectionFont;
					ApplyFontAttributes(FontAttributes.All, activeGroup, ref format);
				}
			}
		}

		private void ApplyTabGroups(RibbonTab tab, InteractionState tabType)
		{
			UpdateTabGroups(tab, tabType);
		}

		/// <summary>
		/// Only the Home tab is updated, and while it is not selected its state is invalidated
		/// instead of recomputed. The sheet counts as active if it is visible, or if hidden-sheet
		/// editing is allowed. Otherwise the tab is disabled.
		/// </summary>
		private void UpdateRibbonState(StateEventArgs e)
		{
			RibbonTabItem tabType = FindTabContainer(RibbonTabType.Home, true);
			RibbonTab tab = (RibbonTab)tabType.Tag;
			if (!tabType.Selected)
			{
				tab.InvalidateState();
				return;
			}
			IsUpdatingState = true;
			Worksheet sheet = this.ActiveWorksheet;
			bool isActive = sheet != null && (sheet.Visible == SheetVisibility.Visible || (Spread.DesignerBehaviors & DesignerBehaviors.EditSheetHidden) != 0);
			if (isActive)
			{
				tabType.Enabled = true;
				// A worksheet event refreshes only the Editing group. Other events go to the
				// matching updater, checked in this order: cell, drawing object, workbook, system.
				// An event of none of these types with RefreshAll set triggers a full update.
				if (!(e is WorksheetStateEventArgs se))
				{
					if (e is CellStateEventArgs cse)
					{
						UpdateCellState(cse, tabType);
					}
					else if (e is DrawingObjectStateEventArgs dose)
					{
						this.UpdateDrawingObjectState(dose, tabType);
					}
					else if (e is WorkbookStateEventArgs wbe)
					{
						this.UpdateWorkbookState(wbe, tabType);
					}
					else if (e is SystemStateEventArgs ste)
					{
						UpdateSystemState(ste, tabType);
					}
					else if (e.RefreshAll)
					{
						// A full refresh shows drawing-object state when shapes are selected, the
						// sheet is a chart sheet, or a windowless object is active. Otherwise it
						// shows cell state.
						if (sheet.IsDrawingObjectAvailable() && sheet.Drawing.ContainsSelectedDrawingObjects ||
								(((ISheet)sheet).Type == WorksheetType.Chart || this.spreadControl.ActiveWindowlessObject != null))
						{
							this.UpdateDrawingObjectState(ShapeStateEventArgs.FullUpdateEventArgs, tabType);
						}
						else
						{
							UpdateCellState(CellStateEventArgs.FullUpdateEventArgs, tabType);
						}
						UpdateEditingGroup(WorksheetStateEventArgs.FullUpdateEventArgs, tabType);
					}
				}
				else
				{
					UpdateEditingGroup(se, tabType);
				}
			}
			else
			{
				tabType.Enabled = false;
			}
			IsUpdatingState = false;
		}

		private void UpdateSystemState(SystemStateEventArgs e, RibbonTabItem tabType)
		{
			// Clipboard       
			if (e.Clipboard)
			{
				UpdateClipboardGroup(tabType, null);
			}
		}

		private void UpdateWorkbookState(WorkbookStateEventArgs e, RibbonTabItem tabType)
		{
			bool styleRelated = e.Style || e.Styles;
			// The styles group changes for style or theme changes. The Font group also changes for
			// style changes or a theme-font change, while Alignment and Number change only for
			// style changes. For example, a ThemeColors-only change refreshes just the styles
			// group.
			if (styleRelated || e.ThemeColors || e.ThemeFonts)
			{
				UpdateWorkbookStylesGroup(e, tabType);
				if (styleRelated || e.ThemeFonts)
				{
					StyleFormat format = GetActiveCellStyle();
					CellStateEventArgs state = new CellStateEventArgs();
					state.Font = FontAttributes.All;
					UpdateFontGroup(state, tabType, ref format);
					if (styleRelated)
					{
						state.Alignment = AlignmentAttributes.All;
						state.NumberFormat = true;
						UpdateAlignmentGroup(state, tabType, ref format);
						UpdateNumberGroup(state, tabType, ref format);
					}
				}
			}
		}

		private void UpdateCellState(CellStateEventArgs e, RibbonTabItem tabType)
		{
			// The active cell's style is read once, and the same StyleFormat instance is passed by
			// ref to every group updater in this order. The Editing and Clipboard groups are
			// refreshed last.
			StyleFormat format = GetActiveCellStyle();
			UpdateFontGroup(e, tabType, ref format);
			UpdateAlignmentGroup(e, tabType, ref format);
			UpdateNumberGroup(e, tabType, ref format);
			UpdateCellTypeGroup(e, tabType, ref format);
			UpdateStylesGroup(e, tabType, ref format);
			UpdateCellButtons(tabType, ref format);
			UpdateEditingGroup(null, tabType);
			// Update clipboard.
			UpdateClipboardGroup(tabType, null);
		}

		private StyleFormat GetActiveCellStyle()
		{
			Worksheet worksheet = this.ActiveWorksheet;
			worksheet.View.GetActiveCell(out int r, out int c);
			FpWorksheet sheetView = this.spreadControl.ActiveSheet;
			// The active cell comes in view coordinates. It is mapped to model coordinates before
			// GetStyleFormat is called, so the style matches the right cell when the view order
			// differs from the model.
			var modelRow = sheetView.GetModelRowFromViewRow(r);
			var modelColumn = sheetView.GetModelColumnFromViewColumn(c);

			return worksheet.GetStyleFormat(modelRow, modelColumn, true);
		}

		private void UpdateDrawingObjectState(DrawingObjectStateEventArgs e, RibbonTabItem ribbonTabType)
		{
			var worksheet = this.ActiveWorksheet;
			var modified = false;
			// When HasChartSwitchIcon is false, no shapes are read: the flags stay 0, an empty
			// style is used, and modified stays false, so only the windowless-object path can
			// enable the Font group.
			var available = this.HasChartSwitchIcon;
			bool isActiveObjectEMF = this.spreadControl.ActiveWindowlessObject != null;
			int stateFlags;
			StyleFormat style;
			if (available)
			{
				Shape[] opShapes = ((WorksheetDrawing)((IWorksheet)worksheet).Shapes).GetProcessingDrawingObjects();
				stateFlags = this.GetShapeFlags(opShapes);
				style = this.GetCommonShapeStyleFormat(opShapes, out modified);
			}
			else
			{
				stateFlags = 0;
				style = new StyleFormat();
			}
			bool drawingsAvailable = available || isActiveObjectEMF;
			RibbonGroupCollection2 grps = ribbonTabType.Groups;
			for (int i = 0, c = grps.Count; i < c; i++)
			{
				global::RibbonGroup2 grp = grps[i];
				switch (grp.Name)
				{
					case "Clipboard":
						UpdateClipboardGroup(ribbonTabType, grp);
						break;
					case "Font":
						if (available || isActiveObjectEMF)
						{
							// Font is disabled when bit 4 of stateFlags is set. FillColor and
							// FontColor each test their own masks, Borders is always disabled, and
							// the other items follow modified.
							bool disableFontGroup = (stateFlags & 4) != 0;
							grp.Enabled = !disableFontGroup;
							if (disableFontGroup)
							{
								break;
							}
							Control editor = spreadControl.EditingControl2;
							grp.LauncherEnabled = CanInsertComments && (editor == null || editor is IRichTextEditor);
							foreach (RibbonItem2 comp in grp.Items)
							{
								if (comp is ToolBarItem tool)
								{
									foreach (RibbonItem2 item in tool.Items)
									{
										switch (item.Name)
										{
											case "FillColor":
												item.Enabled = (stateFlags & 76) == 0;
												break;
											case "FontColor":
												item.Enabled = (stateFlags & 110) == 0;
												break;
											case "Borders":
												item.Enabled = false;
												break;
											default:
												item.Enabled = modified;
												break;
										}
									}
								}
							}
							if (!modified)
							{
								break;
							}
							ApplyFontAttributes(e.Selection ? FontAttributes.All : e.Font, grp, ref style);
						}
						else
						{
							grp.Enabled = false;
						}
						break;
					case "Alignment":
						if (available)
						{
							// The assignment sets Enabled and also controls the branch, so the
							// items below change only when modified is true and the state is not
							// Restricted.
							if (grp.Enabled = modified && CurrentInteractionState != InteractionState.Restricted)
							{
								grp.LauncherEnabled = CanInsertComments;
								if (modified)
								{
									foreach (RibbonItem2 comp in grp.Items)
									{
										switch (comp.Name)
										{
											// Unnamed items are recognized by TagData, and only
											// the one tagged "Indent" is disabled. Merge and
											// WrapText are released and disabled.
											case null:
											case "":
												{
													Object tag = ((RibbonItem)comp.Tag).TagData;
													if (tag == null || !tag.Equals("Indent"))
													{
														continue;
													}
													comp.Enabled = false;
													break;
												}
											case "Merge":
												comp.Enabled = false;
												if (comp is SplitButton2)
												{
													((SplitButton2)comp).Pressed = false;
												}
												else if (comp is RibbonToggleButton2)
												{
													((RibbonToggleButton2)comp).Pressed = false;
												}
												break;
											case "WrapText":
												var wmCommand = (RibbonToggleButton2)comp;
												wmCommand.Pressed = false;
												wmCommand.Enabled = false;
												break;
										}
									}
								}
							}
							if (!modified)
							{
								break;
							}
							ApplyAlignmentAttributes(e.Selection ? AlignmentAttributes.All : e.Alignment, grp, ref style, CurrentInteractionState != InteractionState.Restricted);
						}
						else
						{
							grp.Enabled = false;
						}
						break;
					// Number, Styles and CellType groups are always disabled while drawing objects
					// are being processed.
					case "Number":
					case "Styles":
					case "CellType":
						grp.Enabled = false;
						break;
					case "Cells":
						// The Insert and Delete button parts are disabled. The Cells group stays
						// enabled when drawings are available or the sheet is a chart sheet.
						foreach (RibbonItem2 comp in grp.Items)
						{
							if (comp.Name == "Insert" || comp.Name == "Delete")
							{
								SplitButton2 comm = (SplitButton2)comp;
								comm.ButtonEnabled = (false);
							}
						}
						grp.Enabled = (drawingsAvailable || ((ISheet)worksheet).Type == WorksheetType.Chart);
						break;
					default:
						grp.Enabled = drawingsAvailable;
						break;
				}
			}
			// The Editing group is refreshed after every group on the tab has been processed.
			UpdateEditingGroup(null, ribbonTabType);
		}

	}
}
