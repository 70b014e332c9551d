/*
 * Keeps the ribbon's tabs, quick access toolbar and contextual tab groups in step with what the
 * user is doing in the spreadsheet control. Selection, shape and combo-box events become state
 * event args that are queued through NotifyStateChange. RequestRefresh, the refresh timer and
 * RefreshState flush that queue into ApplyStateChange. ApplyInteractionState switches the whole
 * ribbon between Normal, Restricted, ReadOnly, Overlay and Collapsed when in-place text or formula
 * editing starts or ends. RebuildRibbon recreates every built-in tab and keeps user-added custom
 * tabs. While IsUpdatingState is set, the timer tick and RefreshCellTab skip their work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using C1.Win.Ribbon;
using Font = GrapeCity.Spreadsheet.Font;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon {
	/// <summary>
	/// Represents the <see cref="RibbonBar" /> for <see cref="RalraNo"/>.
	/// </summary>
	public partial class RibbonBar : Control, IC1RibbonHolder {
		/// <summary>
		/// Moves the ribbon from CurrentInteractionState to kind by leaving the old state, storing
		/// the new one and then entering it. Any exception thrown along the way is swallowed, so a
		/// failed step leaves the ribbon partly switched.
		/// </summary>
		void ApplyInteractionState(InteractionState kind) {
			try {
				if (CurrentInteractionState == kind)
					return;

				// Overlay and Collapsed are treated as one state here: switching from one to the
				// other changes nothing, not even the stored state.
				if ((CurrentInteractionState == InteractionState.Overlay || CurrentInteractionState == InteractionState.Collapsed) && (kind == InteractionState.Overlay || kind == InteractionState.Collapsed))
					return;

				// Only Restricted disables New and Open on the quick access toolbar; every other
				// target state enables them.
				bool readOnly = kind == InteractionState.Restricted;

				RibbonItem item = Qat.Items["New"];
				if (item != null)
					item.Enabled = !readOnly;
				item = Qat.Items["Open"];
				if (item != null)
					item.Enabled = !readOnly;

				// Leaving the old state: each mode undoes its own entry step, and leaving
				// Restricted also detaches the editor handlers and drops the editor reference.
				switch (CurrentInteractionState) {
					case InteractionState.Collapsed:
						ribbonHost.ExitModelessSelecting();
						break;
					case InteractionState.Overlay:
						ribbonHost.ExitModelessFormShowing();
						break;
					case InteractionState.Restricted:
						if (richTextEditor != null) {
							richTextEditor.SelectionChanged -= RefreshRichTextState;
							richTextEditor.FormatChanged -= RefreshRichTextState;
							if (richTextEditor is TextBoxBase base2)
								base2.TextChanged -= RefreshFormulaState;
							richTextEditor = null;
						}
						UpdateTabsForSelection();
						break;
					case InteractionState.ReadOnly:
						UpdateTabsForSelection();
						break;
				}

				CurrentInteractionState = kind;
				if (kind != InteractionState.Normal || (this.pendingState != null && this.pendingState.Type == StateType.WorkbookOpened))
					ClearPendingState(); // to recalculate menu size

				// Entering the new state: Overlay and Collapsed return here, so the tab loops
				// below run only for Restricted, ReadOnly and Normal.
				switch (kind) {
					case InteractionState.Collapsed:
						this.ribbonHost.EnterModelessSelecting();
						return;
					case InteractionState.Overlay:
						ribbonHost.EnterModelessFormShowing();
						return;
					case InteractionState.Restricted:
						// Key tips and the Alt delay stay off while text or formulas are being
						// edited, and come back (800) only in Normal.
						this.ribbonHost.SupportsKeyTips = false;
						this.ribbonHost.AltKeyPressDelay = 0;
						// The editor is attached unless the workbook is read-only and comments
						// cannot be inserted; without an editor, no formula tracking is hooked up.
						this.richTextEditor = IsReadOnlyMode && !CanInsertComments ? null : spreadControl.EditingControl2 as IRichTextEditor;
						bool supportFormulaEdit = richTextEditor != null;
						if (supportFormulaEdit && spreadControl.AllowUserFormulas) {
							if (spreadControl.EditingControl is TextBoxBase tb) {
								// Called once by hand so the formula state matches the editor's
								// current text before the first TextChanged arrives.
								RefreshFormulaState(tb, null);
								tb.TextChanged += RefreshFormulaState;
							}
						}
						break;
					case InteractionState.ReadOnly:
						this.ribbonHost.SupportsKeyTips = false;
						this.ribbonHost.AltKeyPressDelay = 0;
						break;
					case InteractionState.Normal:
						this.ribbonHost.SupportsKeyTips = true;
						this.ribbonHost.AltKeyPressDelay = 800;
						break;
				}

				// show applicable tabs only
				foreach (RibbonTab tab in Tabs) {
					// Home, Insert and Formulas each have their own handler; every other built-in
					// tab, including custom ones, goes through UpdateTabState.
					switch (tab.TabType) {
						case RibbonTabType.Home:
							UpdateTabState2(tab, kind);
							break;
						case RibbonTabType.Insert:
							SetTabGroupsEnabled(tab, kind);
							break;
						case RibbonTabType.Formulas:
							OnTabStateChanged(tab, kind);
							break;
						default:
							UpdateTabState(tab, kind);
							break;
					}
				}

				// add here, the occurance of the tab is based on different evaluations unknow at compile time.
				foreach (RibbonContextualTabGroup group in ContextualTabGroups) {
					// Hidden groups and hidden tabs are skipped, so only the contextual tabs on
					// screen are switched.
					if (group.Visible) {
						foreach (RibbonTab tab in group.Tabs) {
							if (tab.Visible)
								UpdateTabState(tab, kind);
						}
					}
				}
			} catch (Exception) { /* Ignore */ }
		}

		/// <summary>
		/// Example: "Save As...(&amp;A)" loses "..." to become "Save As(&amp;A)", so t = 7 and t2 =
		/// 10. Because 10 is not less than 10, null is appended and the result is "Save As".
		/// Without "(&amp;", every '&amp;' is simply removed, so "&amp;Open" becomes "Open".
		/// </summary>
		string StripAccessKeys(string header) {
			// Remove ..., & shortcut strings ex: Save As..(&A) => Save As 
			header = header.Replace("...", "");
			int t = header.IndexOf("(&");
			if (t >= 0) {
				int t2 = header.IndexOf(')', t + 2);
				return header.Substring(0, t) + (t2 < header.Length - 1 ? header.Substring(t2 + 1) : null);
			} else
				return header.Replace("&", "");
		}
		/// <summary>
		/// Gets the current selected tab.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonTab SelectedTab {
			// The native tab's Tag holds the wrapping RibbonTab, which is how the native selection
			// is mapped back to the wrapper.
			get => (RibbonTab)ribbonHost.SelectedTab?.Tag;
			set => ribbonHost.SelectedTab = value.Core;
		}

		void OnRefreshTimerTick(object sender, EventArgs e) {
			// The flush is deferred while a rebuild or tab switch has IsUpdatingState set; the
			// pending state stays queued for a later tick or flush.
			if (!IsUpdatingState)
				FlushPendingState();
		}

		/// <summary>
		/// Flushes at once when a full refresh is pending, for a worksheet change that touches the
		/// selection, or for a cell change that cannot be combined or moves the active cell.
		/// Anything else waits for the timer so that several changes can be merged.
		/// </summary>
		internal void RequestRefresh() {
			if (this.pendingState.RefreshAll == false) {
				StateEventArgs args = this.pendingState;
				if (args is WorksheetStateEventArgs wsargs) {
					if (wsargs.Selection == false)
						return;
				} else if (args is CellStateEventArgs cargs) {
					if (cargs.Combinable && cargs.ActiveCellChanged == false)
						return;
				} else
					return;
			}
			FlushPendingState();
		}

		void FlushPendingState() {
			// The timer is stopped and the field cleared before applying, so this same state
			// cannot be applied again by a later tick.
			this.refreshTimer.Stop();
			StateEventArgs args = this.pendingState;
			this.pendingState = null;
			ApplyStateChange(args);
		}

		public override ISite Site {
			get => base.Site;
			set {
				base.Site = value;
				// In design mode the tabs are rebuilt at once so the designer shows them; false
				// only skips selecting a default tab.
				if (value != null && value.DesignMode) RebuildRibbon(false);
			}
		}

		/// <summary>
		/// Populates the Default Item set for the <see cref="Workbook"/> like Tabs, QAT &amp; Applicationmenu.
		/// </summary>
		public void GenerateDefaultItems() => RebuildRibbon(true);

		/// <summary>
		/// Rebuilds every built-in tab, and outside design mode also the contextual groups and
		/// theme tooltips. createQat only decides whether the first tab is selected when nothing is
		/// selected. The quick access toolbar is rebuilt either way.
		/// </summary>
		internal void RebuildRibbon(bool createQat) {
			if (this.spreadControl == null)
				return;

			// Stays set for the whole rebuild, so timer ticks and RefreshCellTab do nothing while
			// tabs are half built.
			IsUpdatingState = true;
			ClearPendingState();// to recalculate menu size
			bool designmode = DesignMode;
			RibbonResourceManager resources = CreateRibbonResources();

			BuildQuickAccessToolbar(resources);

			ConfigToolBarHolder.Items.ClearAndDisposeItems();
			RibbonTabCollection tabs = Tabs;
			var unApplicableTabs = new List<RibbonTab>();
			// Custom tabs are taken out before ClearAndDisposeTabs so they are not disposed, and
			// are appended again after the built-in tabs at the end.
			foreach (RibbonTab tab in tabs) {
				if (tab.TabType == RibbonTabType.Custom)
					unApplicableTabs.Add(tab);
			}
			foreach (RibbonTab tab in unApplicableTabs) {
				tabs.Remove(tab);
			}
			tabs.ClearAndDisposeTabs();
			tabs.Add(CreateHomeTab(resources, designmode));
			tabs.Add(CreateInsertTab(resources, designmode));
			tabs.Add(CreatePageLayoutTab(resources, designmode));
			tabs.Add(CreateFormulasTab(resources, designmode));
			tabs.Add(CreateDataTab(resources, designmode));
			tabs.Add(CreateReviewTab(resources, designmode));
			tabs.Add(CreateViewTab(resources, designmode));
			// The Developer tab, and below it the shape, picture and slicer contextual tabs, exist
			// only when HasShapeSelection is true.
			if (HasShapeSelection)
				tabs.Add(CreateDeveloperTab(resources, designmode));
			tabs.Add(CreateSettingsTab(resources, designmode));

			if (!designmode) {
				RibbonTabGroupCollection groups = ContextualTabGroups;
				groups.ClearAndDisposeTabGroups();
				// Two contextual groups are built, "Shape" and "Cell", with every group and tab
				// hidden until ShowContextualTab reveals one.
				RibbonContextualTabGroup gr = new RibbonContextualTabGroup("Shape");
				gr.Visible = false;
				RibbonTab tab = CreateChartDesignTab(resources);
				tab.Visible = false;
				gr.Tabs.Add(tab);
				tab = CreateChartDesignEnhancedTab(resources);
				tab.Visible = false;
				gr.Tabs.Add(tab);

				if (HasShapeSelection) {
					tab = CreateShapeFormatTab(resources);
					tab.Visible = false;
					gr.Tabs.Add(tab);
					tab = CreatePictureFormatTab(resources);
					tab.Visible = false;
					gr.Tabs.Add(tab);
					tab = CreateSlicerTab(resources);
					tab.Visible = false;
					gr.Tabs.Add(tab);
				}

				tab = CreateDrawingToolsTab(resources);
				tab.Visible = false;
				gr.Tabs.Add(tab);

				groups.Add(gr);
				gr = new RibbonContextualTabGroup("Cell");
				gr.Visible = false;
				tab = CreateTableDesignTab(resources);
				tab.Visible = false;
				gr.Tabs.Add(tab);
				tab = CreateSparklineTab(resources);
				tab.Visible = false;
				gr.Tabs.Add(tab);

				tab = CreateDesignTab(resources);
				tab.Visible = false;
				gr.Tabs.Add(tab);

				groups.Add(gr);

				// Generate Application menu
				if (ApplicationMenu.LeftPaneItems.Count == 0)
					BuildApplicationMenu(resources);

				// Theme, font and colour gallery tooltips are filled in with the workbook theme's
				// names, using the format strings from the resources.
				if (CanMergeCells) {
					Theme theme = ((Workbook)(object)this.spreadControl.AsWorkbook()).Theme;
					string text = resources.GetString("PageLayout.Themes.Themes.ToolTip");

					RibbonGallery2 button = this.GetRibbonItem<RibbonGallery2>(RibbonTabType.PageLayout, "Themes", "Themes");
					button.ToolTip = string.Format(text, theme.Name);

					ThemeFontScheme colorScheme = theme.FontScheme;
					// Major and minor fonts are resolved from the same scheme, so the Fonts
					// tooltip shows the scheme name and both font names.
					Font major = GrapeCity.Spreadsheet.Font.Empty;
					major.Style = FontStyle.Regular;
					major.ThemeFont = ThemeFont.Major;
					ResolveRenderFont(ref major, colorScheme);

					Font minor = major;
					minor.ThemeFont = ThemeFont.Minor;
					ResolveRenderFont(ref minor, colorScheme);

					string schemeName = colorScheme.Name;
					string majorName = major.Name;
					string minorName = minor.Name;

					text = resources.GetString("PageLayout.Themes.Fonts.ToolTip");
					button = this.GetRibbonItem<RibbonGallery2>(RibbonTabType.PageLayout, "Themes", "Fonts");
					button.ToolTip = string.Format(text, schemeName, majorName, minorName);

					ThemeColorScheme fontScheme = theme.ColorScheme;
					text = resources.GetString("PageLayout.Themes.Colors.ToolTip");
					button = this.GetRibbonItem<RibbonGallery2>(RibbonTabType.PageLayout, "Themes", "Colors");
					button.ToolTip = string.Format(text, fontScheme.Name);

					// set the default color on fill and font color
					RibbonTab _ = Tabs[0];
					RibbonColorPicker color = (RibbonColorPicker)_.Groups[1].Items["FillColor"];
					color.SetCommandColor((GrapeCity.Spreadsheet.Color)color.CommandParameter, null);
					color = (RibbonColorPicker)_.Groups[1].Items["FontColor"];
					color.SetCommandColor((GrapeCity.Spreadsheet.Color)color.CommandParameter, null);
				}
			}
			if (createQat) {
				if (this.ribbonHost.SelectedTab == null)
					Tabs[0].Selected = true;
			}

			foreach (RibbonTab tab in unApplicableTabs) {
				tabs.Add(tab);
			}
			IsUpdatingState = false;
		}

		/// <summary>
		/// Gets the <see cref="RibbonApplicationMenu" /> for the <see cref="RibbonBar" />.
		/// </summary>
		[Browsable(false)]
		public RibbonApplicationMenu ApplicationMenu {
			get {
				// The wrapper is created on first access and kept in the native menu's Tag, so
				// every later call returns the same instance.
				var ribapp = ribbonHost.ApplicationMenu;
				RibbonApplicationMenu tag = (RibbonApplicationMenu)ribapp.Tag;
				if (tag == null) {
					ribapp.Name = "ApplicationMenu";
					ribapp.Tag = tag = new RibbonApplicationMenu(ribapp);
				}
				return tag;
			}
		}

		/// <summary>
		/// Gets <see cref="RibbonQat"/> for the <see cref="RibbonBar"/>.
		/// </summary>
		[Browsable(false)]
		public RibbonQat Qat {
			get {
				// Same lazy Tag pattern as ApplicationMenu: one RibbonQat wrapper per native
				// toolbar.
				RibbonQat2 ribQat = ribbonHost.Qat;
				RibbonQat tag = (RibbonQat)ribQat.Tag;
				if (tag == null) {
					ribQat.Name = "Qat";
					ribQat.Tag = tag = new RibbonQat(ribQat);
				}
				return tag;
			}
		}

		/// <summary>
		/// Gets <see cref="RibbonConfigToolBar"/> for the <see cref="RibbonBar"/>.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public RibbonConfigToolBar ConfigToolBarHolder {
			get {
				// Same lazy Tag pattern: the wrapper is created once and stored in the native
				// control's Tag.
				ConfigToolBarControl ribobj = ribbonHost.ConfigToolBarHolder;
				RibbonConfigToolBar tag = (RibbonConfigToolBar)ribobj.Tag;
				if (tag == null) {
					ribobj.Name = "ConfigToolBarHolder";
					ribobj.Tag = tag = new RibbonConfigToolBar(ribobj);
				}
				return tag;
			}
		}
		/// <summary>
		/// These are static, so the custom schemes and themes are shared by every RibbonBar in the
		/// process.
		/// </summary>
		public static ThemeFontScheme[] CustomFontSchemes { get => customFontSchemes; set => customFontSchemes = value; }

		public static ThemeColorScheme[] CustomColorSchemes { get => colorSchemes; set => colorSchemes = value; }

		public static Theme[] CustomThemes { get => customThemes; set => customThemes = value; }

		/// <summary>
		/// While a cell is being edited, undo works on the editor text and reports true even when
		/// nothing could be undone. Otherwise an int value is turned into a count: with 5 entries
		/// in UndoList and value 2, Undo(3) is called.
		/// </summary>
		bool UndoCommand(BuiltInCommands key, object value) {
			if (this.spreadControl.EditMode) {
				if (spreadControl.EditingControl2 is TextBoxBase tb && tb.CanUndo)
					tb.Undo();
				return true;
			}

			if (value is int) // Undo N operations before the last operation
				return this.spreadControl.UndoManager.Undo(this.spreadControl.UndoManager.UndoList.Count - (int)value);
			else
				return this.spreadControl.UndoManager.Undo();
		}

		/// <summary>
		/// Mirrors UndoCommand: in edit mode it acts on the editor and returns true; for example, 4
		/// entries in RedoList with value 1 gives Redo(3).
		/// </summary>
		bool RedoCommand(BuiltInCommands key, object value) {
			if (this.spreadControl.EditMode) {
				if (spreadControl.EditingControl2 is RichTextBox rtb && rtb.CanRedo)
					rtb.Redo();
				return true;
			}

			if (value is int) // Redo N operations before the last operation
				return this.spreadControl.UndoManager.Redo(this.spreadControl.UndoManager.RedoList.Count - (int)value);
			else
				return this.spreadControl.UndoManager.Redo();
		}

		void OnSelectionChanged(object sender, SelectionChangedEventArgs args) {
			// While the ribbon is minimized no tab is shown, so selection changes are not tracked.
			if (!this.ribbonHost.Minimized) {
				Worksheet sheet = ActiveWorksheet;
				sheet.View.GetActiveCell(out var row, out var column);
				UpdateActiveCellState(row, column);
			}
		}

		/// <summary>
		/// Reloads the selected tab only when its cache no longer matches the active sheet and
		/// cell, then always queues a full SelectionChanged update. Nothing happens when no tab is
		/// selected.
		/// </summary>
		void UpdateActiveCellState(int row, int column) {
			RibbonTabItem tab = this.ribbonHost.SelectedTab;
			if (tab != null) {
				RibbonTab ribtab = (RibbonTab)tab.Tag;

				if (ribtab.IsCacheStale(spreadControl.ActiveSheet, row, column))
					UpdateTabsForSelection();

				NotifyStateChange(StateEventArgs.GetFullUpdateEventArgs(StateType.SelectionChanged));
			}
		}

		void RefreshCellTab() {
			if (IsUpdatingState)
				return;

			SheetView view = spreadControl.ActiveSheet;
			ActiveWorksheet.View.GetActiveCell(out int row, out int column);
			// A full refresh runs only when TryUpdateCache reports that the selected tab's cache
			// was changed.
			if (SelectedTab.TryUpdateCache(view, row, column))
				RefreshState();
		}

		/// <summary>
		/// Each known combo command raises only its own flag (number format, or fit-to-pages width
		/// or height); other combos are ignored.
		/// </summary>
		internal void ApplyComboBoxCommand(RibbonItem ribitem) {
			if (ribitem is RibbonComboBox combo) {
				switch (combo.CommandName) {
					case "NumberFormat":
						CellStateEventArgs e = new CellStateEventArgs();
						e.NumberFormat = true;
						ForwardStateChange(this, e);
						break;
					case "ScaleToFitWidth":
						WorksheetStateEventArgs e2 = new WorksheetStateEventArgs();
						e2.FitToPagesWide = true;
						ForwardStateChange(this, e2);
						break;
					case "ScaleToFitHeight":
						WorksheetStateEventArgs e3 = new WorksheetStateEventArgs();
						e3.FitToPagesTall = true;
						ForwardStateChange(this, e3);
						break;
				}
			}
		}

		void ForwardStateChange(object sender, StateEventArgs e) {
			// A cell note entering or leaving text editing switches the interaction state. While
			// the note is being edited, nothing else is forwarded.
			if (e is DrawingObjectStateEventArgs doargs) {
				if (doargs.DrawingObject is CellNote cellNote) {
					ApplyInteractionState(cellNote.IsEditingText ? InteractionState.Restricted : InteractionState.Normal);
					if (this.CurrentInteractionState != InteractionState.Normal)
						return; // no need to process more
				}
				// A drawing selection change is widened into a full DrawingObjectSelected update.
				if (doargs.Selection)
					e = StateEventArgs.GetFullUpdateEventArgs(StateType.DrawingObjectSelected);
			}
			NotifyStateChange(e);
		}

		void OnShapeChanged(object sender, ShapeEventArgs e) {
			Worksheet sheet = ActiveWorksheet;
			// With no active worksheet, only a full drawing update is queued.
			if (sheet == null) {
				NotifyStateChange(StateEventArgs.GetFullUpdateEventArgs(StateType.DrawingObjectSelected));
				return;
			}
			switch (e.Type) {
				case ShapeChangeType.SelectionChanged:
				case ShapeChangeType.Deleted:
				case ShapeChangeType.InstanceTypeChanged: {
						bool flag;
						// A single shape gives its own selection state; for a batch, flag is true
						// if any shape in the batch is selected.
						if (e.Shape != null)
							flag = e.Shape.Selected;
						else {
							flag = false;
							foreach (IShape shape in e.Shapes) {
								if (shape.Selected) {
									flag = true;
									break;
								}
							}
						}
						if (!flag) {
							// This condition is true only when unselecting a shape by code
							if (ActiveWorksheet.Drawing.ContainsSelectedDrawingObjects)
								NotifyStateChange(ShapeStateEventArgs.FullUpdateEventArgs);
							else if (IsDrawingLocked) {
								// A queued cell selection change is dropped first so that only the
								// full cell update is sent, and the break skips the drawing
								// notify.
								if (this.pendingState != null && this.pendingState.Type == StateType.CellSelectionChanged)
									ClearPendingState();
								NotifyStateChange(CellStateEventArgs.FullUpdateEventArgs);
								break;
							}
						}
						NotifyStateChange(StateEventArgs.GetFullUpdateEventArgs(StateType.DrawingObjectSelected));
						break;
					}
				case ShapeChangeType.InplaceEditorChanged: {
						ApplyInteractionState(e.Shape.IsEditingText ? InteractionState.Restricted : InteractionState.Normal);
						break;
					}
				case ShapeChangeType.LayoutChanged:
					if (sheet.Drawing.ContainsSelectedDrawingObjects) {
						ShapeStateEventArgs sargs = new ShapeStateEventArgs();
						sargs.Layout = true;
						Shape[] shapes = sheet.Drawing.GetProcessingDrawingObjects();
						// The picture format flag is added only when exactly one picture is being
						// processed.
						if (shapes.Length == 1 && shapes[0] is Picture)
							sargs.PictureFormat = true;
						NotifyStateChange(sargs);
					}
					break;

				case ShapeChangeType.FormulaEditorChanged:{
						Shape shape = (Shape)e.Shape;
						// Formula editing on a shape puts the ribbon in ReadOnly; when it ends,
						// Normal is restored before any picture refresh is queued.
						if (shape.IsEditingFormula) {
							ApplyInteractionState(InteractionState.ReadOnly);
							return;
						}

						if (CurrentInteractionState != InteractionState.Normal) {
							ApplyInteractionState(InteractionState.Normal);
							return;
						}

						if (shape is Picture) {
							NotifyStateChange(new ShapeStateEventArgs() {
								PictureFormat = true,
							});
							return;
						}
						break;
					}
				// Description, flip and rotation changes queue no update.
				case ShapeChangeType.DescriptionChanged:
				case ShapeChangeType.FlipChanged:
				case ShapeChangeType.RotationChanged:
					break;
				default: {
						WorksheetDrawing drawing = sheet.Drawing;
						int count = drawing.SelectedDrawingObjectCount;
						if (count != 0) {
							StateEventArgs args;
							// A single selected chart gets chart args, and any other selection
							// gets shape args. With nothing selected, nothing is queued.
							if (count == 1 && drawing.SelectedDrawingObjects[0].Type == ShapeType.Chart)
								args = ChartStateEventArgs.FullUpdateEventArgs;
							else {
								args = ShapeStateEventArgs.FullUpdateEventArgs;
								// Update the Insert tab, because the active shape is changed.
								if (e.Type == ShapeChangeType.Added) {
									// A new instance carries DataChanged, so the shared
									// FullUpdateEventArgs object itself is left unchanged.
									ShapeStateEventArgs temp = new ShapeStateEventArgs();
									temp.Combine(args);
									temp.DataChanged = true;
									args = temp;
								}
							}
							NotifyStateChange(args);
						}
						break;
					}
			}
		}

		/// <summary>
		/// Hides only the first visible contextual group, and only if it matches text, or any group
		/// when text is null. No group is hidden while a modeless form is showing.
		/// </summary>
		void HideContextualGroup(string text) {
			SpreadView view = this.spreadControl.GetRootWorkbook();
			if (!view.IsModelessFormShowing) {
				foreach (ContextualTabGroup group in this.ribbonHost.ContextualTabGroups) {
					if (group.Visible) {
						if (text != null && group.Name != text)
							break;

						foreach (RibbonTabItem tab in group.Tabs) {
							if (tab.Visible) {
								// If a tab being hidden is selected, Home is selected first so the
								// ribbon does not keep a hidden tab selected.
								if (tab.Selected)
									SelectHomeTab();
								RibbonTab ribtab = (RibbonTab)tab.Tag;
								// Tab groups disabled by a non-Normal state are re-enabled before
								// the tab is hidden, so it is shown enabled next time.
								if (CurrentInteractionState != InteractionState.Normal)
									SetTabGroupsEnabled(ribtab, true);
								ribtab.EndUpdate(true);
								tab.Visible = false;
							}
						}
						group.Visible = false;
						break;
					}
				}
			}
		}

		RibbonTabItem FindContextualTab(string text, RibbonTabType type) {
			// With no name, every contextual group is searched and the first tab of that type is
			// returned; otherwise only the named group is searched. Null means no such tab exists.
			if (string.IsNullOrEmpty(text)) {
				foreach (ContextualTabGroup group in this.ribbonHost.ContextualTabGroups) {
					RibbonTabItem tab = FindTabByType(group.Tabs, type);
					if (tab != null)
						return tab;
				}
			}
			else {
				RibbonContextualTabGroup group = this.ContextualTabGroups[text];
				if (group != null) {
					RibbonTabItem tab = FindTabByType(group.NativeGroup.Tabs, type);
					if (tab != null)
						return tab;
				}
			}
			return null;
		}

		void ShowContextualTab(string text, RibbonTabType type, bool autoSelect) {
			RibbonTabItem tab = this.FindContextualTab(text, type);

			if (tab != null) {
				ContextualTabGroup group = (ContextualTabGroup)tab.Owner;
				// Only one contextual group is shown at a time: the visible one is hidden before
				// this group is shown.
				if (!group.Visible) {
					this.HideContextualGroup(null);
					group.Visible = true;
				}

				tab.Visible = true;
				if (((RibbonTab)tab.Tag).TabType == RibbonTabType.ShapeFormat) {
					// The ShapeFormat tab is titled as a chart format tab while either chart
					// design tab is visible.
					bool chart = FindTabContainer(RibbonTabType.ChartDesign, true).Visible || FindTabContainer(RibbonTabType.ChartDesignEnhanced, true).Visible;
					tab.Text = CreateRibbonResources().GetString(chart ? "Chart.Format" : "ShapeFormat.Text");
				}

				if (autoSelect) {
					if (!this.ribbonHost.Minimized) {
						// IsUpdatingState brackets the selection so that the tab change does not
						// start a state flush; no selection is made while the ribbon is minimized.
						this.IsUpdatingState = true;
						tab.Selected = true;
						this.IsUpdatingState = false;
					}
				} else if (tab.Selected)
					this.SelectHomeTab();
			}
		}

		void SelectHomeTab() {
			// Does nothing if there is no Home tab; the flag again keeps the switch from starting
			// a flush.
			RibbonTabItem tab = this.FindTabContainer(RibbonTabType.Home, true);
			if (tab != null) {
				this.IsUpdatingState = true;
				tab.Selected = true;
				this.IsUpdatingState = false;
			}
		}

		void HideContextualTab(string text, RibbonTabType type) {
			RibbonTabItem tab = this.FindContextualTab(text, type);

			// Hides one contextual tab, and its group too once no tab in the group is still
			// visible.
			if (tab != null && tab.Visible) {
				ContextualTabGroup group = (ContextualTabGroup)tab.Owner;
				if (group.Visible) {
					bool sel = tab.Selected;
					RibbonTab ribtab = (RibbonTab)tab.Tag;
					if (CurrentInteractionState != InteractionState.Normal)
						SetTabGroupsEnabled(ribtab, true);
					ribtab.EndUpdate(true);
					tab.Visible = false;

					// check to see if any of the tabs are visible, if not then hide tab group
					foreach (RibbonTabItem tabItem in group.Tabs) {
						if (tabItem.Visible)
							return;
					}

					this.IsUpdatingState = true;
					group.Visible = false;
					// If the hidden tab was selected, selection moves to Home, or to the first
					// native tab when Home is missing.
					if (sel && this.Tabs.Count > 0) {
						RibbonTabItem setTab = FindTabContainer(RibbonTabType.Home, true) ?? this.ribbonHost.Tabs[0];
						setTab.Selected = true;
					}
					this.IsUpdatingState = false;
				}
			}
		}

		/// <summary>
		/// Refresh the state of <see cref="RibbonBar" />.
		/// </summary>
		public void RefreshState(bool includeWorkbook = false) {
			// Pending changes are dropped and replaced by a full update. With includeWorkbook
			// true, workbook state is applied first and the drawing update after it.
			if (this.spreadControl != null) {
				ClearPendingState();
				if (includeWorkbook)
					ApplyStateChange(WorkbookStateEventArgs.FullUpdateEventArgs);
				ApplyStateChange(StateEventArgs.GetFullUpdateEventArgs(StateType.DrawingObjectSelected));
			}
		}

		/// <summary>
		/// Builds a bit mask of shape kinds by ORing one flag set per shape: pictures and graphic
		/// frames add 2, WordArt 4, OLE objects 8, connectors 1 + 128 and other shapes 1. For
		/// example, a picture plus a connector (neither with supported text) gives 2 | 129 = 131.
		/// </summary>
		int GetShapeFlags(Shape[] shapes) {
			int cachedType = 0;
			bool checkFromChart = false;
			foreach (Shape shape in shapes) {
				if (shape.IsSupportedText())
					cachedType |= BuilderCapacity;
				switch (shape.Type) {
					case ShapeType.Picture:
					case ShapeType.GraphicFrame:
						cachedType |= 2;
						break;
					case ShapeType.WordArt:
						cachedType |= 4;
						break;
					case ShapeType.Group:
					case ShapeType.Chart: {
							ICompositeShape comp = (ICompositeShape)shape;

							// based on selected child check ONLY in Group otherwise not and return
							if (comp.ContainsSelectedChild()) {
								cachedType |= GetShapeFlags(comp.GetSelectedChilds());
								continue;
							}
							if (shape.Type == ShapeType.Chart) {
								// A chart seen after the IconSize bits are already set does not
								// add to the mask, but marks checkFromChart so that bit 32 is
								// cleared at the end.
								if ((cachedType & IconSize) != 0) {
									checkFromChart = true;
									continue;
								}
								cachedType |= (IconSize + 1);
								continue;
							}
							// A group without a selected child adds 2 if any direct child is a
							// picture or graphic frame, plus its own shape or connector flags.
							for (int t = 0; t < comp.Count; t++) {
								if (comp[t].Type == ShapeType.Picture
									|| comp[t].Type == ShapeType.GraphicFrame) {
									cachedType |= 2;
									break;
								}
							}
							if (shape.Connector)
								cachedType |= (1 + 128);
							else
								cachedType |= 1;
							break;
						}
					case ShapeType.OleObject:
						cachedType |= 8;
						break;
					case ShapeType.SlicerView:
						// Any slicer in the set ends the scan at once with HotLightState, whatever
						// was collected before.
						return HotLightState;
					default:
						if (shape.Connector)
							cachedType |= (1 + 128);
						else
							cachedType |= 1;
						break;
				}

				// Once every flag in AllFlagsMask is set, the remaining shapes cannot change the
				// result, so the scan stops.
				if (cachedType == AllFlagsMask)
					return AllFlagsMask;
			}

			// -33 has every bit set except 32, so the AND clears only that bit.
			return !checkFromChart ? cachedType : cachedType & -33;
		}
	}
}
