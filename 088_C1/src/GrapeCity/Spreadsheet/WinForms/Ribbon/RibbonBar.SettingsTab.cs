/*
 * Drives the ribbon commands for note and comment navigation and note display, and builds and
 * refreshes the Settings and Shape Format ribbon tabs. Each command handler takes the built-in
 * command and an untyped parameter, casts that parameter to the type its buttons store in
 * CommandParameter, and returns whether the action took effect. The settings buttons all route to
 * a small set of dialog handlers, and the button the user picked decides which dialog page opens.
 * The state-update methods find items by the names given when the groups were built, so the names
 * in the builders and the switch statements must match.
 */
using C1.Win.Ribbon;

using FarPoint.Win.Spread;

using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.UI;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using WF = System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public partial class RibbonBar : WF.Control, IC1RibbonHolder
    {
        // Ribbon commands

        private bool NavigateNote(BuiltInCommands a, object param)
        {
            // The parameter must be a NoteCommandAction; any value other than NextNote or
            // PreviousNote makes the comment branch return false.
            NoteActionsCommand.NoteCommandAction noteCmdAction = (NoteActionsCommand.NoteCommandAction)param;
            SheetView curView = spreadControl.ActiveSheet;
            Worksheet curSheet = ActiveWorksheet;
            int row, col;
            curSheet.View.GetActiveCell(out row, out col);
            Workbook workbook = curSheet.Workbook;
            
            // try to navigate to existing comment, or commented cell if comment/note is not present
            CommentBase curComment = ActiveComment;
            // Tri-state search mode: false searches plain cell notes only, true searches threaded
            // or legacy comments through NoteActionsCommand, and null (only when shapes are
            // selected) means both kinds are compared below and the nearer one wins. An active
            // legacy comment forces comment mode, and a note on the active cell forces note mode.
            bool? searchComments = !HasShapeSelection ? (bool?)false : null;
            if (curComment != null && curComment.IsLegacyComment())
                searchComments = true;
            else if (!String.IsNullOrEmpty(curView.GetNote(row, col)))
                searchComments = false;

            // Set on every pass of the note branch before any break, so it is always assigned when
            // the loop exits to the activation step below.
            WorksheetReference noteRef;
            // Repeats until a target is found or the user declines to wrap around; the `continue`
            // in the note branch re-enters here with comment mode chosen.
            while (true)
            {
                if (searchComments == true)
                {
                    CommandResult res;
                    // Retries the comment command across sheets: a failure carrying a string
                    // message asks the user whether to wrap, and OK restarts the search from the
                    // workbook's first or last visible sheet.
                    while (true)
                    {
                        NoteActionsCommand cmd;
                        switch (noteCmdAction)
                        {
                            case NoteActionsCommand.NoteCommandAction.NextNote:
                                // Starting from the current comment when there is one keeps the
                                // order among comments; otherwise the search starts from the
                                // active cell.
                                cmd = (curComment != null) ? NoteActionsCommand.Next(curSheet, curComment) : NoteActionsCommand.Next(curSheet, row, col);
                                break;
                            case NoteActionsCommand.NoteCommandAction.PreviousNote:
                                cmd = (curComment != null) ? NoteActionsCommand.Previous(curSheet, curComment) : NoteActionsCommand.Previous(curSheet, row, col);
                                break;
                            default:
                                return false;
                        }
                        res = cmd.Execute(workbook);
                        if (res.Success)
                            break;

                        string error = res.CustomData as string;
                        // A failure with no string message, or a user who cancels, leaves the loop
                        // with res still unsuccessful, so the view adjustment below is skipped.
                        if (error == null || MessageBox.Show(error, Spread.MessageBoxCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                            break;

                        IWorksheets sheets = ((IWorkbook)workbook).Worksheets;
                        if (noteCmdAction == NoteActionsCommand.NoteCommandAction.NextNote)
                        {
                            int index = 0;
                            // Next wraps to the first visible sheet. For example, if sheet 0 is
                            // hidden and sheet 1 is visible, index stops at 1.
                            while ((curSheet = (Worksheet)sheets[index]).Visible != SheetVisibility.Visible)
                                index++;
                        }
                        else
                        {
                            // Previous wraps the other way, scanning back from the last sheet to
                            // the last visible one.
                            int index = sheets.Count - 1;
                            while ((curSheet = (Worksheet)sheets[index]).Visible != SheetVisibility.Visible)
                                index--;
                        }

                        // Row and column -1 with no current comment make the next command search
                        // from the very start (or end) of the newly chosen sheet.
                        row = col = -1;
                        curComment = null;
                    }

                    // After a successful move the command has already activated the target, so the
                    // sheet, view and selected comment shape are read again rather than reused.
                    if (res.Success && (noteCmdAction == NoteActionsCommand.NoteCommandAction.NextNote || noteCmdAction == NoteActionsCommand.NoteCommandAction.PreviousNote))
                    {
                        curView = spreadControl.ActiveSheet;
                        curSheet = ActiveWorksheet;
                        GrapeCity.Spreadsheet.Drawing.Shape sh = curSheet.Drawing.GetSelectedShape(0);
                        SpreadView sv = spreadControl.GetRootWorkbook();
                        int rView = sv.GetActiveRowViewportIndex();
                        int cView = sv.GetActiveColumnViewportIndex();

                        CommentBase activeComment = ActiveComment;
                        int cRow = activeComment.Row;
                        int cCol = activeComment.Column;

                        // A comment is in the scrolling area on an axis when its index lies
                        // outside the frozen leading and trailing bands. For example, with 2
                        // frozen rows, 100 rows and 1 trailing frozen row, rows 2 to 98 count as
                        // scrollable.
                        bool isRowVr = cRow >= curView.FrozenRowCount && cRow < curView.RowCount - curView.FrozenTrailingRowCount;
                        bool isColVr = cCol >= curView.FrozenColumnCount && cCol < curView.ColumnCount - curView.FrozenTrailingColumnCount;

                        // When the comment sits in frozen bands on both axes no scrolling can
                        // reveal it, so the handler returns false.
                        if (!isRowVr && !isColVr)
                            return false;

                        // These flags choose which active viewport indices are clamped before the
                        // visibility test below.
                        bool suppressRow = false, suppressCol = false;
                        if (!isRowVr)
                            suppressCol = true;
                        else if (!isColVr)
                            suppressRow = true;
                        else
                            suppressCol = suppressRow = true;

                        if (suppressRow)
                        {
                            // An index of -1 is moved to 0, and one equal to the viewport count is
                            // moved back to count - 1, so the index lies within 0 to count - 1.
                            if (rView == -1) rView++;
                            else if (rView == sv.GetRowViewportCount()) rView--;
                        }
                        if (suppressCol)
                        {
                            if (cView == -1) cView++;
                            else if (cView == sv.GetColumnViewportCount()) cView--;
                        }

                        SpreadViewportInfo vpi = sv.GetViewportInfo(curView);

                        // The viewport's rectangle is compared with the comment shape's anchored
                        // rectangle. Scrolling happens only when they do not overlap, so a comment
                        // that is already partly visible leaves the view unchanged.
                        Rectangle viewportRect = RalraNoTreeHelper.GetViewportVirtualRectangle(spreadControl, rView, cView);
                        GrapeCity.Drawing.Rectangle drawingRect = curSheet.Drawing.GetRectangleFromAnchorPoints(null, sh, curSheet.View.DisplayFormulas, true, 1.0D);
                        Rectangle cellRect = new Rectangle((int)drawingRect.X, (int)drawingRect.Y, (int)drawingRect.Width, (int)drawingRect.Height);
                        if (!viewportRect.IntersectsWith(cellRect))
                            spreadControl.ShowShape(sh, rView, cView);
                    }

                    // Returns true once comment mode has run, even if the user cancelled the
                    // wrap-around prompt.
                    return true;
                }

                // Note mode never keeps a comment as its starting point, so it is cleared before
                // searching from the row and column.
                curComment = null;
                if (noteCmdAction == NoteActionsCommand.NoteCommandAction.NextNote)
                {
                    noteRef = FindNextNote(curView, row, col);
                    // Only in undecided mode is the next comment also looked up (the false
                    // argument is passed on to NavigateNext) so the two candidates can be
                    // compared.
                    if (searchComments == null)
                    {
                        var commentRef = NoteActionsCommand.NavigateNext(curSheet, row, col, false);
                        if (commentRef.IsEmpty)
                        {
                            // With no comment ahead, finding a note fixes note mode. With neither
                            // found, the mode stays null, so the next sheet after a wrap again
                            // compares both kinds.
                            if (!noteRef.IsEmpty)
                                searchComments = false;
                        }
                        else
                        {
                            // A comment wins when no note was found or when the note does not come
                            // before it (compare result 0 or more). The loop then restarts in
                            // comment mode from the same position.
                            if (noteRef.IsEmpty || WorksheetReference.CompareLocation(noteRef, commentRef) >= 0)
                            {
                                searchComments = true;
                                continue;
                            }
                            searchComments = false;
                        }
                    }

                    // A found note ends the loop. Otherwise the reached-end prompt decides: cancel
                    // ends the loop with noteRef empty, and OK wraps to the first visible sheet.
                    if (!noteRef.IsEmpty || MessageBox.Show(GrapeCity.Spreadsheet.Localization.Localizer.Exceptions.GetLocalizedText("Navigation.ReachedEnd", null), spreadControl.MessageBoxCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                        break;

                    IWorksheets sheets = ((IWorkbook)workbook).Worksheets;
                    int i = 0;
                    while ((curSheet = (Worksheet)sheets[i]).Visible != SheetVisibility.Visible)
                        i++;
                    // The sheet view is taken from the control's sheet collection at the
                    // worksheet's index, which keeps curView and curSheet pointing at the same
                    // sheet.
                    curView = Spread.Sheets[curSheet.Index];
                    row = col = -1;
                    curComment = null;
                }
                else
                {
                    noteRef = FindPreviousNote(curView, row, col);
                    if (searchComments == null)
                    {
                        var commentRef = NoteActionsCommand.NavigatePrevious(curSheet, row, col, false);
                        if (commentRef.IsEmpty)
                        {
                            if (!noteRef.IsEmpty)
                                searchComments = false;
                        }
                        else
                        {
                            // Mirror of the forward case: going backwards, a comment wins when the
                            // note does not come after it (compare result 0 or less).
                            if (noteRef.IsEmpty || WorksheetReference.CompareLocation(noteRef, commentRef) <= 0)
                            {
                                searchComments = true;
                                continue;
                            }
                            searchComments = false;
                        }
                    }

                    if (!noteRef.IsEmpty || MessageBox.Show(GrapeCity.Spreadsheet.Localization.Localizer.Exceptions.GetLocalizedText("Navigation.ReachedEnd", null), spreadControl.MessageBoxCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                        break;

                    IWorksheets sheets = ((IWorkbook)workbook).Worksheets;
                    // Backward wrap-around starts from the last visible sheet.
                    int i = sheets.Count - 1;
                    while ((curSheet = (Worksheet)sheets[i]).Visible != SheetVisibility.Visible)
                        i--;
                    curView = Spread.Sheets[curSheet.Index];
                    row = col = -1;
                    curComment = null;
                }
            }

            // An empty reference means the user stopped at the end of the notes, so nothing is
            // activated, yet the method still reports true.
            if (!noteRef.IsEmpty)
            {
                noteRef.Worksheet.Cells[noteRef.Range.Row, noteRef.Range.Column].Activate();
                // Activating the cell may switch sheets, so a full cell-state update refreshes
                // every ribbon item that depends on the active cell.
                NotifyStateChange(CellStateEventArgs.FullUpdateEventArgs);
            }

            return true;
        }

        private bool ToggleNoteStyle(BuiltInCommands a, object param)
        {
            var currentView = spreadControl.ActiveSheet;
            Worksheet curSheet = ActiveWorksheet;
            int currentRow, currentColumn;
            curSheet.View.GetActiveCell(out currentRow, out currentColumn);

            // With shapes selected, the toggle runs as an undoable command on the sheet. Without
            // them, the active cell's style is flipped directly, outside the undo manager.
            if (HasShapeSelection)
            {
                var cmd = NoteActionsCommand.ToggleNote(curSheet);
                return spreadControl.UndoManager.Execute(cmd).Success;
            }
            else
            {
                NoteStyle noteStyle = currentView.Cells[currentRow, currentColumn].NoteStyle;
                // Any style other than StickyNote becomes StickyNote, and StickyNote becomes
                // PopupNote.
                currentView.Cells[currentRow, currentColumn].NoteStyle = noteStyle != NoteStyle.StickyNote ? NoteStyle.StickyNote : NoteStyle.PopupNote;
                return true;
            }
        }

        private bool ShowNotes(BuiltInCommands a, object param)
        {
            var currentView = spreadControl.ActiveSheet;
            Worksheet curSheet = ActiveWorksheet;

            // The shape path toggles all notes and ignores the parameter. The other path requires
            // the parameter to be a bool that says whether notes are shown.
            if (HasShapeSelection)
                return (spreadControl.UndoManager.Execute(NoteActionsCommand.ToggleAllNotes(curSheet)).Success);
            else
            {
                currentView.ShowNotes((bool)param);
                return true;
            }
        }

        private bool ConvertNotesToComments(BuiltInCommands a, object param)
        {
            // Conversion covers the whole workbook as one undoable command, so a single undo
            // restores all notes.
            var cmd = NoteActionsCommand.ConvertToComments(spreadControl.AsWorkbook());
            return (spreadControl.UndoManager.Execute(cmd).Success);
        }

        #region Tab Pages

        #region Settings

        private RibbonTab CreateSettingsTab(RibbonResourceManager localizer, bool settingsTabVisible)
        {
            RibbonTab tab = new RibbonTab(RibbonTabType.Settings, "Settings");
            // The groups are added only when the flag is false. Resources are still applied to the
            // tab either way.
            if (!settingsTabVisible)
            {
                AddSpreadSettingsGroup(tab, localizer);
                AddSheetSettingsGroup(tab, localizer);
                AddAppearanceGroup(tab, localizer);
                AddOtherGroup(tab, localizer);
            }
            // Applied after the groups are added, so the localized text reaches the buttons
            // created above.
            localizer.ApplyTabResources(tab.Core);

            return tab;
        }

        private void AddSpreadSettingsGroup(RibbonTab tab, RibbonResourceManager localizer)
        {
            RibbonGroup group = new RibbonGroup("Spread");
            // Every button in this group shares the SpreadSettings command and differs only in
            // CommandParameter, which ShowSpreadSettingsDialog casts to OptionsTab to open that
            // dialog page.
            RibbonButton button = new RibbonButton("General")
            {
                CommandName = "SpreadSettings",
                CommandParameter = SpreadOptionsForm.OptionsTab.General,
                LargeIcon = true,
            };

            group.Add(button);
            group.Add(new RibbonButton("Edit")
            {
                CommandName = "SpreadSettings",
                CommandParameter = SpreadOptionsForm.OptionsTab.Edit2,
            });
            group.Add(new RibbonButton("Scrollbars")
            {
                CommandName = "SpreadSettings",
                CommandParameter = SpreadOptionsForm.OptionsTab.ScrollBars,
            });
            button = new RibbonButton("SplitBox")
            {
                CommandName = "SpreadSettings",
                CommandParameter = SpreadOptionsForm.OptionsTab.SplitBox,
            };
            button.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.Tables);
            group.Add(button);
            group.Add(new RibbonButton("View")
            {
                CommandName = "SpreadSettings",
                CommandParameter = SpreadOptionsForm.OptionsTab.View,
            });
            group.Add(new RibbonButton("Titles")
            {
                CommandName = "SpreadSettings",
                CommandParameter = SpreadOptionsForm.OptionsTab.Titles,
            });
            group.Add(new RibbonButton("Calculation")
            {
                CommandName = "SpreadSettings",
                CommandParameter = SpreadOptionsForm.OptionsTab.Calculation,
            });
            
            tab.Groups.Add(group);
        }

        private void AddSheetSettingsGroup(RibbonTab tab, RibbonResourceManager localizer)
        {
            RibbonGroup group = new RibbonGroup("Sheet");
            group.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.SheetSettings);
            // As with the Spread group, all buttons share SheetSettings and carry the
            // SheetSettingsDialog page that ShowSheetSettingsDialog opens.
            RibbonButton button = new RibbonButton("General")
            {
                LargeIcon = true,
                CommandName = "SheetSettings",
                CommandParameter = SheetSettingsDialog.SettingsTab.General,
            };
            group.Add(button);
            group.Add(new RibbonButton("Colors")
            {
                CommandName = "SheetSettings",
                CommandParameter = SheetSettingsDialog.SettingsTab.Colors,
            });
            group.Add(new RibbonButton("Headers")
            {
                CommandName = "SheetSettings",
                CommandParameter = SheetSettingsDialog.SettingsTab.Headers,
            });
            group.Add(new RibbonButton("Gridlines")
            {
                CommandName = "SheetSettings",
                CommandParameter = SheetSettingsDialog.SettingsTab.GridLines,
            });
            button = new RibbonButton("Fonts")
            {
                CommandName = "SheetSettings",
                CommandParameter = SheetSettingsDialog.SettingsTab.Fonts,
            };
            group.Add(button);
            button.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.Font);
            group.Add(button);

            tab.Groups.Add(group);
        }

        private void AddAppearanceGroup(RibbonTab tab, RibbonResourceManager localizer)
        {
            RibbonGroup group = new RibbonGroup("Appearance");
            // Each Appearance button has its own command. The names SheetSkin and TabStrip are
            // matched by UpdateSettingsTabState.
            RibbonButton button = new RibbonButton("SpreadSkin")
            {
                LargeIcon = true,
                CommandName = "SpreadSkinSettings",
            };
            group.Add(button);
            group.Add(new RibbonButton("SheetSkin")
            {
                CommandName = "SheetSkinSettings",
            });
            RibbonButton focusButton = new RibbonButton("FocusIndicator")
            {
                CommandName = "FocusIndicatorSettings",
            };
            focusButton.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.CellStyles);
            group.Add(focusButton);
            group.Add(new RibbonButton("TabStrip")
            {
                CommandName = "TabStripSettings",
            });

            tab.Groups.Add(group);
        }

        private void AddOtherGroup(RibbonTab tab, RibbonResourceManager localizer)
        {
            RibbonGroup group = new RibbonGroup("Other");
            // The name GroupInfo is matched by UpdateSettingsTabState to enable the button only
            // when a sheet exists.
            RibbonButton button = new RibbonButton("GroupInfo");
            button.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.DataOutline);
            button.CommandName = "GroupInfoSettings";
            group.Add(button);

            group.Add(new RibbonButton("InputMap")
            {
                LargeIcon = true,
                CommandName = "InputMapSettings",
            });

            tab.Groups.Add(group);
        }

        private void UpdateSettingsState(StateEventArgs args)
        {
            // Looks up the Settings tab header, passing true to the lookup, and refreshes its
            // items from the current control state.
            RibbonTabItem header = FindTabContainer(RibbonTabType.Settings, true);
            UpdateSettingsTabState(header);
        }

        private void UpdateSettingsTabState(RibbonTabItem header)
        {
            // A tab that is not selected is only marked stale, so the enabled states are
            // recomputed when it is next shown.
            RibbonTab tab = (RibbonTab)header.Tag;
            if (!header.Selected)
            {
                tab.InvalidateState();
                return;
            }

            // Raised around the updates below and lowered when they finish.
            IsUpdatingState = true;

            if (header != null)
            {
                bool haveSheet = spreadControl.ActiveSheet != null;
                // Sheet-dependent items require both an active sheet and IsDrawingLocked to be
                // true. The Spread group has no case here and is never disabled by this method.
                bool enabled = IsDrawingLocked;
                foreach (global::RibbonGroup2 group in header.Groups)
                {
                    switch (group.Name)
                    {
                        case "Sheet":
                            group.Enabled = haveSheet && enabled;
                            break;

                        case "Appearance":
                            foreach (RibbonItem2 item in group.Items)
                            {
                                switch (item.Name)
                                {
                                    case "SheetSkin":
                                        item.Enabled = haveSheet && enabled;
                                        break;

                                    case "TabStrip":
                                        // The tab strip button depends only on an active sheet
                                        // existing.
                                        item.Enabled = haveSheet;
                                        break;
                                }
                            }
                            break;

                        case "Other":
                            foreach (RibbonItem2 item in group.Items)
                            {
                                switch (item.Name)
                                {
                                    case "GroupInfo":
                                        item.Enabled = haveSheet && enabled;
                                        break;
                                }
                            }
                            break;
                    }
                }
            }

            IsUpdatingState = false;
        }

        private bool ShowSpreadSettingsDialog(BuiltInCommands a, object b)
        {
            // The parameter must be a SpreadOptionsForm.OptionsTab (set on each Spread group
            // button). Only the OK result counts as success.
            var dlg = new SpreadOptionsForm(spreadControl, (SpreadOptionsForm.OptionsTab)b);
            return dlg.ShowDialog(this.spreadControl.TopLevelControl) == DialogResult.OK;
        }

        private bool ShowSheetSettingsDialog(BuiltInCommands a, object b)
        {
            var dlg = new SheetSettingsDialog(spreadControl, (SheetSettingsDialog.SettingsTab)b);
            return dlg.ShowDialog(this.spreadControl.TopLevelControl) == DialogResult.OK;
        }

        private bool ShowSpreadSkinsDialog(BuiltInCommands a, object b)
        {
            SpreadSkinsForm dlg = new SpreadSkinsForm(spreadControl);
            // An OK result may change the whole skin, so a full workbook state update is sent
            // before the dialog is disposed.
            bool reloadState = dlg.ShowDialog(this.spreadControl.TopLevelControl) == DialogResult.OK;
            if (reloadState)
                NotifyStateChange(WorkbookStateEventArgs.FullUpdateEventArgs);
            dlg.Dispose();

            return reloadState;
        }

        private bool ShowSheetSkinsDialog(BuiltInCommands a, object b)
        {
            SheetSkinsForm dlg = new SheetSkinsForm(spreadControl);
            bool reloadState = dlg.ShowDialog(this.spreadControl.TopLevelControl) == DialogResult.OK;
            // A sheet skin can change headings and gridlines, so only those flags are sent to the
            // page layout tab refresh.
            if (reloadState)
                UpdatePageLayoutTab(new WorksheetStateEventArgs { HeadingsRow = true, HorizontalGridlines = true, VerticalGridlines = true });
            dlg.Dispose();

            return reloadState;
        }

        private bool ShowFocusIndicatorDialog(BuiltInCommands a, object b)
        {
            FocusEditorForm dlg = new FocusEditorForm();
            dlg.PreviewGrid.RightToLeft = this.spreadControl.RightToLeft;
            dlg.PreviewGrid.Skin = spreadControl.Skin;

            // When the control has its own focus renderer, that renderer is edited. Otherwise the
            // skin's renderer is edited, and the change must be stored on the skin.
            bool cloneSkin = false;
            if (spreadControl.FocusRenderer != null)
                dlg.FocusRenderer = spreadControl.FocusRenderer;
            else
            {
                dlg.FocusRenderer = spreadControl.Skin.FocusRenderer;
                cloneSkin = true;
            }

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                // A built-in default skin is cloned before its renderer is replaced, so the shared
                // default instance keeps its own focus renderer.
                if (cloneSkin && DefaultSpreadSkins.Contains(spreadControl.Skin))
                {
                    spreadControl.Skin = (SpreadSkin)spreadControl.Skin.Clone();
                    List<string> skins = new List<string>();
                    int newCtr;

                    for (newCtr = 0; newCtr <= DefaultSpreadSkins.Count - 1; newCtr++)
                        skins.Add(DefaultSpreadSkins.GetAt(newCtr).Name);

                    newCtr = 1;

                    // Picks a name that differs from every default skin name. If "CustomSkin1" is
                    // taken, the loop yields CustomSkin1 again, then CustomSkin2, and stops at the
                    // first name not in the list.
                    string newName = "CustomSkin" + newCtr.ToString();
                    while (skins.Contains(newName))
                    {
                        newName = "CustomSkin" + newCtr.ToString();
                        newCtr++;
                    }

                    spreadControl.Skin.Name = newName;
                }

                // The edited renderer goes back where it came from: the skin (possibly the clone)
                // or the control.
                if (cloneSkin)
                    spreadControl.Skin.FocusRenderer = dlg.FocusRenderer;
                else
                    spreadControl.FocusRenderer = dlg.FocusRenderer;

                return true;
            }
            else
            {
                return false;
            }
        }

        private bool ShowSheetsEditor(BuiltInCommands a, object b)
        {
            // Each editor handler returns false and shows nothing when the control has no sheets.
            if (spreadControl.Sheets.Count > 0)
            {
                spreadControl.ShowCollectionEditor(spreadControl, CollectionEditorOptions.Sheets);
                return true;
            }
            else
                return false;
        }

        private bool ShowActiveSheetEditor(BuiltInCommands a, object b)
        {
            if (spreadControl.Sheets.Count > 0)
            {
                spreadControl.ShowCollectionEditor(spreadControl.ActiveSheet, CollectionEditorOptions.ActiveSheet);
                return true;
            }
            else
                return false;
        }

        private bool ShowCellsEditor(BuiltInCommands a, object b)
        {
            // The cells editor also needs an active sheet, because it edits that sheet's cells.
            // The result is true only on OK.
            if (spreadControl.Sheets.Count > 0 && spreadControl.ActiveSheet != null)
            {
                CellsEditorForm cellsEditorForm = new CellsEditorForm(spreadControl.ActiveSheet);
                return cellsEditorForm.ShowDialog(this.spreadControl.TopLevelControl) == DialogResult.OK;
            }
            else
                return false;
        }

        private bool ShowTabStripSettingsDialog(BuiltInCommands a, object b)
        {
            var tabEditor = new GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.TabStripSettingsDialog(spreadControl);
            // Success is reported only when the tab strip dialog returns OK.
            return tabEditor.ShowDialog(this.spreadControl.TopLevelControl) == DialogResult.OK;
        }

        private bool ShowActiveSheetItemsEditor(BuiltInCommands a, object b)
        {
            if (spreadControl.Sheets.Count > 0)
            {
                spreadControl.ShowCollectionEditor(spreadControl.ActiveSheet, CollectionEditorOptions.ActiveSheetItems);
                return true;
            }
            else
                return false;
        }

        private bool ShowInputMapDialog(BuiltInCommands a, object b)
        {
            // Needs at least one sheet and an active sheet before opening the input map editor.
            if (spreadControl.Sheets.Count == 0 || spreadControl.ActiveSheet == null)
                return false;

            bool res = false;
            InputMap dInputMap = spreadControl.GetInputMap(InputMapMode.WhenAncestorOfFocused, OperationMode.Normal);
            bool excelCompatible = spreadControl.Features.ExcelCompatibleKeyboardShortcuts;
            try
            {
                res = spreadControl.ShowInputMapEditor(this) == DialogResult.OK;
                // After the editor closes, an empty map is installed when none exists for the
                // focused-ancestor, normal-mode combination, so later lookups of that map find
                // one.
                dInputMap = spreadControl.GetInputMap(InputMapMode.WhenAncestorOfFocused, OperationMode.Normal);
                if (dInputMap == null)
                {
                    dInputMap = new InputMap();
                    spreadControl.SetInputMap(InputMapMode.WhenAncestorOfFocused, OperationMode.Normal, dInputMap);
                }
            }
            catch
            {
            }
            
            return res;
        }

        #endregion

        #region ShapeFormat

        /// <summary>
        /// Builds every group first, then applies resources, then sizes combo labels so the sizing
        /// works on the localized text.
        /// </summary>
        private RibbonTab CreateShapeFormatTab(RibbonResourceManager localizer)
        {
            RibbonTab tab = new RibbonTab(RibbonTabType.ShapeFormat, "ShapeFormat");
            AddInsertShapesGroup(tab, localizer);
            AddShapeStylesGroup(tab, localizer);
            AddWordArtStylesGroup(tab, localizer);
            CreateArrangeGroup(tab, localizer);
            CreateSizeGroup(tab, localizer);
            CreatePropertiesGroup(tab, localizer);

            // A null localizer is replaced with freshly created resources before being used below.
            if (localizer == null)
                localizer = CreateRibbonResources();
            localizer.ApplyTabResources(tab.Core);

            AutoSizeComboLabels(tab.Groups["Size"]);
            AutoSizeComboLabels(tab.Groups["Properties"]);

            // The variable holds the InsertShapes group. The change-shape gallery inside its
            // EditShape menu gets its text set explicitly from the resource key below.
            global::RibbonGroup2 properties = tab.Core.Groups["InsertShapes"];
            RibbonMenuItem menu = (RibbonMenuItem)properties.Items["EditShape"];
            RibbonGallery2 galleryChangeShapeType = (RibbonGallery2)menu.Items["Shapes"];
            galleryChangeShapeType.Text = localizer.GetString("ShapeFormat.InsertShapes.EditShape.ChangeShape.Text", System.Globalization.CultureInfo.CurrentCulture);
            return tab;
        }

        private void AddInsertShapesGroup(RibbonTab tab, RibbonResourceManager localizer)
        {
            RibbonGroup group = new RibbonGroup("InsertShapes");
            group.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.InsertIllustrations);

            // The insert gallery shows 6 items in the collapsed ribbon. Its item command is
            // InsertShape.
            RibbonGallery gallery = BuildShapeGallery(null, localizer, true, true, "InsertShape");
            gallery.VisibleItems = 6;
            group.Add(gallery);

            RibbonMenu menu = new RibbonMenu("EditShape");
            // The handler runs on each drop-down, so the enabled state of the menu items reflects
            // the shapes selected at that moment.
            menu.NativeMenu.DropDown += UpdateEditShapeMenu;
            menu.DroppedDown = false;

            // Second shape gallery, built with the ChangeShapeType command and different flags,
            // shown collapsed as the first entry of the EditShape menu.
            RibbonGallery galleryChangeShapeType = BuildShapeGallery(null, localizer, false, true, "ChangeShapeType");
            galleryChangeShapeType.Expanded = false;
            galleryChangeShapeType.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.CropToShape);

            RibbonItemCollection menuItems = menu.Items;
            menuItems.Add(galleryChangeShapeType);
            menuItems.AddSeparator();

            RibbonButton button = new RibbonButton("EditPoints");
            button.LargeIcon = true;
            button.CommandName = "ShapeEditPoints";
            menuItems.Add(button);

            button = new RibbonButton("RerouteConnectors");
            button.LargeIcon = true;
            button.CommandName = "ShapeRerouteConnectors";
            menuItems.Add(button);

            group.Add(menu);
            tab.Groups.Add(group);
        }

        private void UpdateEditShapeMenu(object sender, EventArgs e)
        {
            var menu = (RibbonMenuItem)sender;
            RibbonItemCollection2 menuItems = menu.Items;
            var sheet = ActiveWorksheet;
            // Reads the drawing objects currently being processed. Both menu items judge their
            // enabled state from this array.
            var shapes = sheet.Drawing.GetProcessingDrawingObjects();
            for (int i = 0, count = menuItems.Count; i < count; i++)
            {
                RibbonItem2 item = menuItems[i];
                switch (item.Name)
                {
                    case "EditPoints":
                        {
                            ButtonControl bn = (ButtonControl)item;
                            // Point editing needs exactly one shape, one that supports point
                            // editing, and no point-editing session already open on its drawing.
                            bn.Enabled = shapes.Length == 1 && shapes[0].CanEditPoints && shapes[0].WorksheetDrawing.ShapeEditingData == null;
                        }
                        break;
                    case "RerouteConnectors":
                        {
                            ButtonControl bn = (ButtonControl)item;
                            // Rerouting is offered only when HasFullyConnectedConnector accepts
                            // the current shapes.
                            bn.Enabled = HasFullyConnectedConnector(shapes);
                        }
                        break;
                }
            }
        }

        private void AddShapeStylesGroup(RibbonTab tab, RibbonResourceManager localizer)
        {
            // With no sheets the ShapeStyles group is left out of the tab, and state updates that
            // look it up by name find nothing.
            if (spreadControl.Sheets.Count == 0)
                return;
            RibbonGroup group = new RibbonGroup("ShapeStyles");
            RibbonGallery button = CreateShapeStylesGallery(localizer);
            
            // Enabled on the shape styles gallery before it is added to the group.
            button.AllowGroupFiltering = true;

            group.Add(button);
            // Same fill items as the WordArt group, but with the flag set to false here and true
            // there.
            AddFillItems(group, localizer, false);
            tab.Groups.Add(group);
        }

        private void AddWordArtStylesGroup(RibbonTab tab, RibbonResourceManager localizer)
        {
            // Also skipped when the control has no sheets. The WordArt gallery shows 3 items and
            // uses the FormatShape command.
            if (spreadControl.Sheets.Count == 0)
                return;
            RibbonGroup group = new RibbonGroup("WordArtStyles");
            RibbonGallery gallery = CreateWordArtGallery(localizer, "FormatShape", true);
            gallery.VisibleItems = 3;
            group.Add(gallery);
            AddFillItems(group, localizer, true);

            tab.Groups.Add(group);
        }

        #endregion

        #endregion
    }
}
