/*
 * Builds the Quick Access Toolbar and the Review tab of the ribbon, and keeps the Review tab's
 * groups (threaded comments, notes, protection) in step with the spreadsheet control. Tab
 * construction creates ribbon items whose CommandName and CommandParameter select a command, and
 * the command handlers here (navigation, showing threads, toggling protection, adding or editing
 * notes) act on the active worksheet through the control. State changes reach
 * OnReviewTabStateChanged, which decides which Update*Group methods to run, while the Notes menu
 * is refreshed separately each time it drops down. Groups and items are later found again by the
 * names given at creation, so those names must stay in step.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.Dialogs;

using Worksheet = GrapeCity.Spreadsheet.Worksheet;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon {
	public partial class RibbonBar : Control, C1.Win.Ribbon.IC1RibbonHolder {

		private void BuildQuickAccessToolbar(RibbonResourceManager resourceManager) {
			RibbonButton btnNew = new RibbonButton("New");
			btnNew.ResourceKeyBase = "ApplicationMenu";
			btnNew.IconSet.SetIcon("BlankPage", 14, null, false);
				
			RibbonButton btnOpen = new RibbonButton("Open");
			btnOpen.ResourceKeyBase = "ApplicationMenu";
			btnOpen.IconSet.SetIcon("Open", 185, null, false);
				
			RibbonButton btnSave = new RibbonButton("Save");
			btnSave.ResourceKeyBase = "ApplicationMenu";
			btnSave.IconSet.SetIcon("Save", 244, null, false);
				
			RibbonSplitButton btnUndo = new RibbonSplitButton("Undo");
			btnUndo.IconSet.SetIcon("Undo", 327, null, false);
				
			RibbonSplitButton btnRedo = new RibbonSplitButton("Redo");
			btnRedo.IconSet.SetIcon("Redo", 227, null, false);
				
			// Existing toolbar items are cleared and disposed first, so calling this again does
			// not leave duplicates.
			RibbonQatItemCollection qatItems = Qat.Items;
			if (qatItems.Count > 0) qatItems.ClearAndDisposeItems();
			
			// The order of this array is the order of the buttons on the toolbar; the loops below
			// use a fixed count of 5, which must match its length.
			RibbonItem[] qatItemsToAdd = new RibbonItem[] { btnUndo, btnRedo, btnNew, btnOpen, btnSave };
			for (int i = 0; i < 5; i++) {
				RibbonItem item = qatItemsToAdd[i];
				qatItems.Add(item);
				// Each item's resources are looked up under "Qat." plus the item name, such as
				// "Qat.Undo".
				resourceManager.ApplyResources(item.NativeItem, "Qat." + item.Name);
			}
			// The same five item objects are then added to the toolbar's menu list.
			qatItems = Qat.MenuItems;
			if (qatItems.Count > 0) qatItems.ClearAndDisposeItems();
			for (int i = 0; i < 5; i++) {
				qatItems.Add(qatItemsToAdd[i]);
			}
		}

		private RibbonTab CreateReviewTab(RibbonResourceManager resourceManager, bool isGrouped) {
			RibbonTab tab = new RibbonTab(RibbonTabType.Review, "Review");
			// In the grouped layout no groups are added here, so the Update*Group methods find no
			// group by name and return early.
			if (!isGrouped) {
				AddThreadedCommentsGroup(tab, resourceManager);
				AddNotesGroup(tab, resourceManager);
				AddProtectGroup(tab, resourceManager);
			}
			// Resources are applied to the tab only after its groups have been added.
			resourceManager.ApplyTabResources(tab.Core);
			return tab;
		}

		private bool IsPinningAvailable() {
			SpreadView spreadView = this.spreadControl?.GetRootWorkbook();
			// False when there is no control or no root workbook, thanks to the null-conditional
			// call.
			return spreadView != null && (spreadView.IsPinnedColumnAvailable() || spreadView.IsPinnedRowAvailable());
		}

		private void AddThreadedCommentsGroup(RibbonTab tab, ComponentResourceManager manager) {
			// Without the enhanced shape engine the Comments group is never created, and
			// UpdateThreadedCommentsGroup then returns at its IndexOf check.
			if (!this.spreadControl.Features.EnhancedShapeEngine) return;
			
			RibbonGroup commentGroup = new RibbonGroup("Comments");
			commentGroup.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.Comments);
				
			RibbonButton newButton = new RibbonButton("New");
			newButton.UseSameIconAsParent = true;
			newButton.CommandName = "InsertComment";
			commentGroup.Add(newButton);
			
			RibbonButton deleteButton = new RibbonButton("Delete");
			deleteButton.CommandName = "DeleteComment";
			commentGroup.Add(deleteButton);
			
			RibbonButton previousButton = new RibbonButton("Previous");
			// Previous and Next share one command name; NavigateThreadedComment casts
			// CommandParameter to ThreadedCommandAction to pick the direction.
			previousButton.CommandName = "NavigateComment";
			previousButton.CommandParameter = ThreadedCommandAction.Previous;
			commentGroup.Add(previousButton);
				
			RibbonButton nextButton = new RibbonButton("Next");
			nextButton.CommandName = "NavigateComment";
			nextButton.CommandParameter = ThreadedCommandAction.Next;
			commentGroup.Add(nextButton);
				
			RibbonButton showButton = new RibbonButton("Show");
			showButton.CommandName = "ShowComment";
			commentGroup.Add(showButton);
				
			tab.Groups.Add(commentGroup);
		}

		private void AddNotesGroup(RibbonTab tab, ComponentResourceManager manager) {
			RibbonGroup group = new RibbonGroup("Notes");
			
			RibbonMenu notesButton = new RibbonMenu("Notes");
			// The menu items are refreshed by UpdateNotesMenu every time the menu drops down, not
			// when the ribbon state changes.
			notesButton.NativeMenu.DropDown += UpdateNotesMenu;
			notesButton.UseSameIconAsParent = true;
			RibbonItemCollection subItems = notesButton.Items;
			
			// The item names given here ("New", "Previous", "ShowHide", "ShowAll", and so on) are
			// the keys UpdateNotesMenu switches on.
			RibbonButton newNote = new RibbonButton("New");
			newNote.CommandName = "InsertNote";
			notesButton.AddItem(newNote);

			RibbonButton nextNote = new RibbonButton("Previous");
			nextNote.CommandName = "NavigateNote";
			// The item named "Previous" carries the Previous action and the one named "Next"
			// carries Next, whatever the local variable names say.
			nextNote.CommandParameter = NoteActionsCommand.NoteCommandAction.Previous;
			subItems.Add(nextNote);

			RibbonButton prevNote = new RibbonButton("Next");
			prevNote.CommandName = "NavigateNote";
			prevNote.CommandParameter = NoteActionsCommand.NoteCommandAction.Next;
			subItems.Add(prevNote);

			RibbonButton hideNote = new RibbonButton("ShowHide");
			hideNote.CommandName = "ToggleNote";
			subItems.Add(hideNote);

			RibbonButton showAllNotes = new RibbonToggleButton("ShowAll");
			showAllNotes.CommandName = "ShowAllNotes";
			subItems.Add(showAllNotes);

			RibbonButton convertToComment = new RibbonButton("ConvertToComment");
			convertToComment.CommandName = "ConvertToComments";
			subItems.Add(convertToComment);

			group.Add(notesButton);
			tab.Groups.Add(group);
		}

		/// <summary>
		/// Returns true when the sheet has no default data model, when it has no notes in range, or
		/// when any note in range is hidden; false only when at least one note exists and every one
		/// is shown. Example: a single note at row 2, column 3 with a visible shape sets hasNotes,
		/// finds nothing hidden, and returns false.
		/// </summary>
		private bool AreNotesHidden(SheetView sheet) {
			bool hasNotes = false;

			DefaultSheetDataModel model = sheet.Models.Data as DefaultSheetDataModel;
			if (model == null) return true;
			IOptimizedEnumerationSupport2 enumerate = model.EnumNotes;
			
			// Starting from -1 begins the enumeration before the first row; -1 is also the value
			// returned when no more rows are found.
			int index = enumerate.NextNonEmptyRow(-1);
			int maxRow = sheet.RowCount - 1;
			int maxCol = sheet.ColumnCount - 1;
			// Notes past the sheet's current row or column count are ignored.
			while (index != -1 && index <= maxRow) {
				int col = enumerate.NextNonEmptyColumnInRow(index, -1);
				while (col != -1 && col <= maxCol) {
					hasNotes = true;
					PSShape shape = sheet.GetCellNoteInternal(index, col);
					// A note with no shape object counts as hidden unless the cell's note style is
					// StickyNote.
					if (shape == null) {
						if (sheet.Cells[index, col].NoteStyle != NoteStyle.StickyNote) {
							return true;
						}
					} else if (shape.Visible == false) {
						return true;
					}
					col = enumerate.NextNonEmptyColumnInRow(index, col);
				}
				index = enumerate.NextNonEmptyRow(index);
			}
			return !hasNotes;
		}

		/// <summary>
		/// The out value reports whether any worksheet has comments; the return value is true if
		/// comments are found or, failing that, if any sheet's data model holds at least one note.
		/// When comments are found it returns at once without scanning notes.
		/// </summary>
		private bool HasAnyComments(out bool anyComments) {
			foreach (Worksheet workSheet in ((IWorkbook)this.Workbook).Worksheets) {
				if (workSheet.Comments.Count > 0) {
					anyComments = true;
					return true;
				}
			}
			anyComments = false;
			foreach (SheetView sheet in this.Spread.Sheets) {
				var model = sheet.Models.Data as DefaultSheetDataModel;
				if (model != null && model.EnumNotes.NextNonEmptyRow(-1) >= 0) {
					return true;
				}
			}
			return false;
		}

		private void UpdateNotesMenu(object sender, EventArgs e) {
			int row, col;
			RibbonMenuItem notesMenu = (RibbonMenuItem)sender;
			RibbonItemCollection2 items = notesMenu.Items;

			SheetView spreadSheet = this.spreadControl.ActiveSheet;
			Worksheet cSheet = this.ActiveWorksheet;
			bool selectedCells = this.HasSelection;
			// Without a selection row and col stay -1, which later keeps GetNote from being called
			// and disables ShowHide.
			if (selectedCells) {
				cSheet.View.GetActiveCell(out row, out col);
			} else {
				row = col = -1;
			}

			// This holds the result of IsWorksheetLocked for InsertCells; it feeds both the "New"
			// and "ConvertToComment" checks.
			bool hasPermissionsToAddNote = IsWorksheetLocked(cSheet, WorksheetLocks.InsertCells);
			CommentBase activeComment = this.ActiveComment;
			bool isNoteSelected = activeComment != null && activeComment.IsLegacyComment();
			// Parsed as isNoteSelected || (row != -1 && note text not empty), since && binds
			// tighter than ||.
			bool activeCellHasNote = isNoteSelected || row != -1 && !String.IsNullOrEmpty(spreadSheet.GetNote(row, col));

			RibbonItem2 newItem = null;
			bool anyNote, anyComment;
			anyNote = HasAnyComments(out anyComment);

			foreach (RibbonItem2 rBtn in items) {
				switch (rBtn.Name) {
					case "New":
						newItem = rBtn;
						bool canAddNote = false;
						// "New" is hidden rather than disabled; it shows only with a cell
						// selection, permission to insert or a writable control, no active
						// threaded comment (a legacy one is allowed), and a shape selection.
						if (selectedCells && (this.CanInsertComments || !this.IsReadOnlyMode) && (isNoteSelected || activeComment == null) && this.HasShapeSelection) {
							canAddNote = hasPermissionsToAddNote || !cSheet.ActiveCell.Locked;
						}
						rBtn.Visible = canAddNote;
						break;
					case "ShowHide":
						rBtn.Enabled = activeCellHasNote;
						break;
					case "ConvertToComment":
						rBtn.Enabled = hasPermissionsToAddNote && this.HasShapeSelection && anyComment;
						break;
					case "ShowAll":
						// ShowAll is checked only when the sheet has notes and none of them is
						// hidden.
						SetItemChecked(rBtn, !AreNotesHidden(spreadSheet));
						break;
					case "Previous":
					case "Next":
						// Navigation is disabled while a sticky note is the active windowless
						// object, and whenever there are no notes or comments at all.
						if (anyNote && !(this.spreadControl.ActiveWindowlessObject is StickyNoteCommentBase)) {
							rBtn.Enabled = selectedCells;
						} else {
							rBtn.Enabled = false;
						}
						break;
					default:
						rBtn.Enabled = true;
						break;
				}
			}
			// The entry that drops down is relabelled each time: with a legacy comment active it
			// runs EditNote, otherwise InsertNote, and its text and the first item's tooltip are
			// reloaded from resources to match.
			if (newItem != null && newItem.Visible) {
				// Tag holds the RibbonButton wrapper, whose CommandName decides which command the
				// entry runs.
				RibbonButton item = (RibbonButton)newItem.Tag;
				RibbonResourceManager manager = CreateRibbonResources();
				if (activeComment != null && activeComment.IsLegacyComment()) {
					item.CommandName = "EditNote";
					item.Text = manager.GetString("Review.Notes.Notes.Edit.Text");
					items[0].ToolTip = manager.GetString("Review.Notes.Notes.Edit.ToolTip");
				} else {
					item.CommandName = "InsertNote";
					item.Text = manager.GetString("Review.Notes.Notes.New.Text");
					items[0].ToolTip = manager.GetString("Review.Notes.Notes.New.ToolTip");
				}
			}
		}

		/// <summary>
		/// An active sticky note object takes priority; otherwise the note of the active cell is
		/// returned, which may be null.
		/// </summary>
		private PSShape GetActiveNote() {
			SheetView sheetView = this.spreadControl.ActiveSheet;
			Worksheet cSheet = this.ActiveWorksheet;
			if (this.spreadControl.ActiveWindowlessObject != null) {
				var note = this.spreadControl.ActiveWindowlessObject as StickyNoteCommentBase;
				if (note != null) {
					return note;
				}
			}
			int row, col;
			cSheet.View.GetActiveCell(out row, out col);
			return sheetView.GetCellNoteInternal(row, col);
		}

		private void AddProtectGroup(RibbonTab tab, ComponentResourceManager manager) {

			RibbonGroup group = new RibbonGroup("Protect");
			
			RibbonButton protectSheet = new RibbonButton("ProtectSheet");
			protectSheet.UseSameIconAsParent = true;
			group.Add(protectSheet);
			
			RibbonToggleButton protectWorkbook = new RibbonToggleButton("ProtectWorkbook");
			group.Add(protectWorkbook);
						
			tab.Groups.Add(group);
		}

		private void OnReviewTabStateChanged(GrapeCity.Spreadsheet.UI.StateEventArgs e) {
			// IsUpdatingState stays set while the groups are rewritten and is cleared at the end.
			this.IsUpdatingState = true;
			RibbonTabItem reviewTab = this.FindTabContainer(RibbonTabType.Review, true);
			if (reviewTab.Selected) {
				bool refreshAll = false;
				CellStateEventArgs csea = e as CellStateEventArgs;
				// Cell events refresh only the Comments group, and only when they concern
				// comments; worksheet events always refresh all three groups.
				if (csea != null) {
					if (csea.Comment) {
						UpdateThreadedCommentsGroup(reviewTab);
					}
				} else if (e is WorksheetStateEventArgs) {
					refreshAll = true;
				} else {
					DrawingObjectStateEventArgs saea = e as DrawingObjectStateEventArgs;
					if (saea != null) {
						if (saea.Selection) {
							UpdateThreadedCommentsGroup(reviewTab);
						}
					} else {
						// Any other event type refreshes everything only when it asks for a full
						// refresh.
						refreshAll = e.RefreshAll;
					}
				}
				if (refreshAll) {
					UpdateThreadedCommentsGroup(reviewTab);
					UpdateProtectGroup(reviewTab);
					UpdateNotesGroup(reviewTab);
				}
			} else {
				((RibbonTab)reviewTab.Tag).InvalidateState();
			}
			this.IsUpdatingState = false;
		}

		private void UpdateNotesGroup(RibbonTabItem reviewTab) {
			int nIndex = reviewTab.Groups.IndexOf("Notes");
			if (nIndex == -1) {
				return;
			}
			global::RibbonGroup2 group = reviewTab.Groups[nIndex];
			// The assignment and the test are one step: the group is enabled, and the menu checks
			// below run, only for an ordinary worksheet with no slicers and no pinned rows or
			// columns.
			if (
				group.Enabled = this.ActiveSheetView != null &&
				             ((ISheet)this.ActiveWorksheet).Type == WorksheetType.Worksheet &&
				             !this.ContainsSlicers &&
				             !IsPinningAvailable()
				) {
				RibbonMenuItem notesMenu = (RibbonMenuItem)group.Items[0];

				// In cell edit mode the menu is disabled and the later checks are skipped.
				if (this.spreadControl.EditMode) {
					notesMenu.Enabled = false;
					return;
				}

				if (this.HasShapeSelection) {
					CommentBase legacyComment = this.ActiveComment;
					if (legacyComment != null && legacyComment.IsLegacyComment()) {
						// While a selected legacy note's text is being edited, its menu is
						// disabled.
						notesMenu.Enabled = !((IComment)legacyComment).Shape.IsEditingText;
					} else {
						notesMenu.Enabled = true;
					}
				} else {
					notesMenu.Enabled = true;
				}
			}
		}

		private void UpdateThreadedCommentsGroup(RibbonTabItem reviewTab) {
			int nIndex = reviewTab.Groups.IndexOf("Comments");
			if (nIndex == -1) {
				return;
			}
			global::RibbonGroup2 group = reviewTab.Groups[nIndex];
			Worksheet worksheet = this.ActiveWorksheet;
			// The group's Enabled value is set and tested at once; it needs a worksheet-type
			// sheet, a selection and no pinning.
			if (
				group.Enabled = this.ActiveSheetView != null &&
				             ((ISheet)worksheet).Type == WorksheetType.Worksheet &&
				             this.HasSelection && !IsPinningAvailable()
				) {

				var currentComment = this.ActiveComment;
				// The difference between the threaded and plain comment counts is used as the
				// unresolved count. Example: 3 threaded and 3 plain comments give 0, so the other
				// sheets are scanned.
				int unresolvedThreadCount = worksheet.CommentsThreaded.Count - worksheet.Comments.Count;
				bool workbookHasThreads = currentComment != null;
				bool hasUnresolvedThreads = unresolvedThreadCount != 0;
				bool isSelectingComment;

				if (!hasUnresolvedThreads) {
					// Only visible sheets other than the active one are checked, and the scan
					// stops at the first with a nonzero difference.
					foreach (Worksheet sheet in ((IWorkbook)worksheet.Workbook).Worksheets) {
						if (sheet == worksheet) continue;
						if (sheet.Visible == SheetVisibility.Visible && sheet.CommentsThreaded.Count - sheet.Comments.Count != 0) {
							hasUnresolvedThreads = true;
							break;
						}
					}
				}

				isSelectingComment = currentComment != null && currentComment.IsLegacyComment();
				// The cast to ICommentThreaded only runs when an active comment exists and is not
				// legacy, because of short-circuit evaluation.
				SetNamedItemEnabled(group.Items, "New", (this.CanInsertComments || !this.IsReadOnlyMode) && (!workbookHasThreads || (!isSelectingComment && !((ICommentThreaded)currentComment).Resolved)), null);
				SetNamedItemEnabled(group.Items, "Delete", workbookHasThreads, null);
				SetNamedItemEnabled(group.Items, "Previous", hasUnresolvedThreads, null);
				SetNamedItemEnabled(group.Items, "Next", hasUnresolvedThreads, null);
				SetNamedItemEnabled(group.Items, "Show", workbookHasThreads && !isSelectingComment, null);
			}
		}

		private bool NavigateThreadedComment(BuiltInCommands id, Object parameter) {
			var parameterObj = (ThreadedCommandAction)parameter;
			Worksheet cSheet = this.ActiveWorksheet;
			// The search starts from the active sheet in the chosen direction.
			ThreadedCommentCommand getter = parameterObj == ThreadedCommandAction.Next ? ThreadedCommentCommand.Next(cSheet) : ThreadedCommentCommand.Previous(cSheet);
			var result = getter.Execute(this.ActiveWorksheet.Workbook);
			if (!result.Success) {
				// wrap-around
				if (parameterObj == ThreadedCommandAction.Next) {
					// On failure the search wraps: Next restarts from the first worksheet and
					// Previous from the last, both at position -1,-1.
					getter = ThreadedCommentCommand.Next(((IWorkbook)cSheet.Workbook).Worksheets[0], -1, -1);
				} else {
					IWorksheets worksheets = ((IWorkbook)cSheet.Workbook).Worksheets;
					getter = ThreadedCommentCommand.Previous(worksheets[worksheets.Count - 1], -1, -1);
				}
				result = getter.Execute(this.ActiveWorksheet.Workbook);
			}
			if (result.Success) {
				SpreadView rootWorkbook = this.spreadControl.GetRootWorkbook();
				// On success the found cell is scrolled into view, and a one-cell selection change
				// is raised so the ribbon state follows the new active cell.
				rootWorkbook.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
				this.OnSelectionChanged(this.spreadControl, new FarPoint.Win.Spread.SelectionChangedEventArgs(rootWorkbook, new FarPoint.Win.Spread.Model.CellRange(result.ActiveCell.Row, result.ActiveCell.Column, 1, 1)));
				ICommentThreaded thread = this.ActiveWorksheet.ActiveCell.CommentThreaded;
				// The thread pane is opened only if the new active cell holds a threaded comment.
				if (thread != null) {
					rootWorkbook.ShowCommentThreaded();
				}
				return true;
			}
			return false;
		}

		private bool ShowThreadedComments(BuiltInCommands id, Object parameter) {
			this.spreadControl.GetRootWorkbook().ShowCommentThreaded();
			return true;
		}

		private void UpdateProtectGroup(RibbonTabItem reviewTab) {
			int nIndex = reviewTab.Groups.IndexOf("Protect");
			if (nIndex == -1) {
				return;
			}
			global::RibbonGroup2 group = reviewTab.Groups[nIndex];
			RibbonResourceManager manager = CreateRibbonResources();
			RibbonItem2 protectButton;
			if (RibbonItemCollection.TryFindByName<RibbonItem2>(group.Items, "ProtectSheet", out protectButton)) {
				bool sheetAvailable = this.ActiveSheetView != null;
				bool sheetIsProtected = sheetAvailable && this.ActiveWorksheet.ProtectionMode != ProtectionMode.None;
				ButtonControl protectSheet = (ButtonControl)protectButton;
				protectSheet.Enabled = sheetAvailable;
				// Text and tooltip switch between the protect and unprotect resource keys
				// according to the sheet's current protection mode.
				string key = sheetIsProtected ? "Review.Protect.UnProtectSheet" : "Review.Protect.ProtectSheet";
				protectSheet.Text = manager.GetString(key + ".Text", this.Culture);
				protectSheet.ToolTip = manager.GetString(key + ".ToolTip", this.Culture);
			}
			if (RibbonItemCollection.TryFindByName<RibbonItem2>(group.Items, "ProtectWorkbook", out protectButton)) {
				((RibbonToggleButton2)protectButton).Pressed = ((Workbook)this.spreadControl.AsWorkbook()).Protection != ProtectionMode.None;
			}
		}

		private bool ToggleSheetProtection(BuiltInCommands id, Object parameter) {
			// A protected sheet is first tried with an empty password; if that unprotect fails, or
			// the sheet is not protected, the protect dialog opens instead. The method always
			// returns true.
			if (this.ActiveWorksheet.ProtectionMode == ProtectionMode.Protected && ((ISheet)this.ActiveWorksheet).Unprotect(string.Empty)) {
				ForwardStateChange(this, GrapeCity.Spreadsheet.UI.StateEventArgs.GetFullUpdateEventArgs(StateType.RibbonTab));
			} else {
				BuiltInDialogs.ProtectSheet(this.spreadControl);
			}

			return true;
		}

		private bool ToggleWorkbookProtection(BuiltInCommands id, Object parameter) {
			if (((Workbook)this.spreadControl.AsWorkbook()).Protection == ProtectionMode.Protected) {
				if (
					this.spreadControl.SetProtect(false, "")
					) {
					// A full ribbon-tab update is forwarded only when removing protection
					// succeeded.
					ForwardStateChange(this, GrapeCity.Spreadsheet.UI.StateEventArgs.GetFullUpdateEventArgs(StateType.RibbonTab));
				}
			} else {
				if (
					!BuiltInDialogs.ProtectWorkbook(this.spreadControl)
					) {
					// When the protect dialog returns false, the toggle's pressed state is set
					// back from the workbook's actual protection.
					RibbonTabItem reviewTab = FindTabContainer(RibbonTabType.Review, true);
					int nIndex = reviewTab.Groups.IndexOf("Protect");
					if (nIndex == -1) {
						// The only path that returns false: no Protect group exists on the Review
						// tab.
						return false;
					}
					global::RibbonGroup2 group = reviewTab.Groups[nIndex];
					RibbonToggleButton2 protectWorkbookToggle;
					if (RibbonItemCollection.TryFindByName<RibbonToggleButton2>(group.Items, "ProtectWorkbook", out protectWorkbookToggle)) {
						protectWorkbookToggle.Pressed = ((Workbook)this.spreadControl.AsWorkbook()).Protection != ProtectionMode.None;
					}
				}
			}

			return true;
		}

		private bool EditOrAddNote(BuiltInCommands id, Object parameter) {
			var sheet = this.ActiveWorksheet;
			if (id == BuiltInCommands.EditNote) {
				// Both edit and add run through the control's UndoManager; any id other than
				// EditNote adds a note.
				return this.spreadControl.UndoManager.Execute(NoteActionsCommand.Edit(sheet)).Success;
			}
			return this.spreadControl.UndoManager.Execute(NoteActionsCommand.Add(sheet)).Success;
		}

		private WorksheetReference FindNextNote(SheetView activeSheet, int row, int col) {
			// Values, formulas and tags are excluded, so they alone do not make a cell count as
			// non-empty during the scan.
			const ExcludeContents exclude = ExcludeContents.Value | ExcludeContents.Formula | ExcludeContents.Tag;
			Worksheet ws = (Worksheet)activeSheet.AsWorksheet();
			while (true) {
				if (ws != null) {
					DefaultSheetDataModel dm = activeSheet.Models.Data as DefaultSheetDataModel;
					if (dm != null) {
						// Row -1 means "start at the sheet's first non-empty row"; otherwise the
						// scan continues after the given column in the given row.
						if (row == -1) {
							row = dm.NextNonEmptyRow(row, exclude);
						}
						while (row != -1) {
							col = dm.NextNonEmptyColumnInRow(row, col, exclude);
							if (col != -1) {
								if (!activeSheet.GetColumnVisible(col)) {
									// Skipping a hidden column or a cell with no note text still
									// moves forward, because col now holds the column just found.
									continue;
								}
								if (String.IsNullOrEmpty(((BaseSheetDataModel)dm).GetNote(row, col))) {
									continue;
								}
								return new WorksheetReference(ws, row, col);
							}
							do {
								row = dm.NextNonEmptyRow(row, exclude);
							} while (row != -1 && !activeSheet.GetRowVisible(row));
							col = -1;
						}
					}
				}

				// When a sheet is exhausted the search moves to later visible sheets that yield a
				// worksheet and starts each at -1,-1; past the last sheet it returns Empty, with
				// no wrap-around.
				SheetViewCollection coll = activeSheet.RalraNo.Sheets;
				int index = coll.IndexOf(activeSheet) + 1;
				int count = coll.Count;
				ws = null;
				while (ws == null) {
					if (index >= count) {
						return WorksheetReference.Empty;
					}
					activeSheet = coll[index++];
					if (activeSheet.Visible) {
						ws = (Worksheet)activeSheet.AsWorksheet();
					}
				}
				row = -1;
				col = -1;
			}
		}

		/// <summary>
		/// Mirrors FindNextNote but walks rows, columns and sheets backward.
		/// </summary>
		private WorksheetReference FindPreviousNote(SheetView activeSheet, int row, int col) {
			const ExcludeContents exclude = ExcludeContents.Value | ExcludeContents.Formula | ExcludeContents.Tag;
			Worksheet ws = (Worksheet)activeSheet.AsWorksheet();
			while (true) {
				if (ws != null) {
					DefaultSheetDataModel dm = activeSheet.Models.Data as DefaultSheetDataModel;
					if (dm != null) {
						if (row == -1) {
							// Row -1 is handed to PreviousNonEmptyRow to get the sheet's starting
							// row for the backward scan.
							row = dm.PreviousNonEmptyRow(row, exclude);
						}
						while (row != -1) {
							col = dm.PreviousNonEmptyColumnInRow(row, col, exclude);
							if (col != -1) {
								if (!activeSheet.GetColumnVisible(col)) {
									continue;
								}
								if (String.IsNullOrEmpty(((BaseSheetDataModel)dm).GetNote(row, col))) {
									continue;
								}
								return new WorksheetReference(ws, row, col);
							}
							do {
								row = dm.PreviousNonEmptyRow(row, exclude);
							} while (row != -1 && !activeSheet.GetRowVisible(row));
							col = -1;
						}
					}
				}

				// Earlier visible sheets are tried in turn; before the first sheet Empty is
				// returned.
				SheetViewCollection coll = activeSheet.RalraNo.Sheets;
				int index = coll.IndexOf(activeSheet) - 1;
				ws = null;
				while (ws == null) {
					if (index < 0) {
						return WorksheetReference.Empty;
					}
					activeSheet = coll[index--];
					if (activeSheet.Visible) {
						ws = (Worksheet)activeSheet.AsWorksheet();
					}
				}
				row = -1;
				col = -1;
			}
		}
	}
}
