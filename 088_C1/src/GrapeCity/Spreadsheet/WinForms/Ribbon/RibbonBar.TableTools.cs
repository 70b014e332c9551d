/*
 * Keeps the ribbon's table design tab in step with the active table, and runs the table commands
 * through the spreadsheet's undo manager. It also holds shared ribbon helpers that set item state,
 * fill galleries, size labels, pick icons, read the clipboard and draw bitmaps. State events go
 * into UpdateTableTabState, which picks the Update* refreshers that match the event type. Those
 * refreshers write item state through SetItemEnabled, SetItemChecked and SetComboText. Most
 * helpers that change an item's value or selection raise IsUpdatingState for the length of the
 * change and then clear it. SetRibbonState keeps commandRouter as a flag set in which some flags
 * exclude each other.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Common;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	public partial class RibbonBar : System.Windows.Forms.Control, IC1RibbonHolder
	{
		#region GrapeCity.*

		private bool ConvertTableToRange(BuiltInCommands command, object parameter)
		{
			// Uses the table under the active cell, not the selected range, so the command acts on
			// whichever table holds the cursor.
			var worksheet1 = spreadControl.ActiveSheet;
			var table1 = worksheet1.GetTable(worksheet1.ActiveRowIndex, worksheet1.ActiveColumnIndex);
			var resourceStrings = CreateRibbonResources();
			
			try
			{
				// Nothing changes unless the user answers Yes; No falls through and returns false.
				if (System.Windows.Forms.MessageBox.Show(resourceStrings.GetString("TableDesign.ConvertToRangeMessage"), spreadControl.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				{
					var spreadView1 = spreadControl.GetRootWorkbook();
					// Passing the conversion to UndoManager.Perform records it as one undoable
					// step, and its result becomes the command's result.
					var convertTableToRangeUndoAction1 = new ConvertTableToRangeUndoAction(spreadControl, worksheet1, table1.Name);
					return spreadView1.UndoManager.Perform(convertTableToRangeUndoAction1);
				}
			}
			catch (Exception exception1)
			{
				// Any exception from the conversion is shown as a warning instead of being passed
				// up, and the method then returns false.
				System.Windows.Forms.MessageBox.Show(exception1.Message, spreadControl.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			return false;
		}

		private void UpdateTableTabState(StateEventArgs state)
		{
			// When the table design tab is not the selected tab, it is only marked through
			// InvalidateState and no ribbon items are touched.
			RibbonTabItem ribbonTab = FindTabContainer(RibbonTabType.TableDesign, true);
			if (ribbonTab != ribbonHost.SelectedTab)
			{
				((RibbonTab)ribbonTab.Tag).InvalidateState();
				return;
			}
			// IsUpdatingState stays true while the refreshers below write item values, and is
			// cleared at the end.
			IsUpdatingState = true;

			var tableStateEventArgs = state as TableStateEventArgs;
			if (tableStateEventArgs != null)
			{
				// The table properties group, which holds the name box, is rewritten only when the
				// event flags a name change; the style checkboxes are refreshed for every table
				// event.
				if (tableStateEventArgs.Name)
				{
					UpdateTableProperties(ribbonTab);
				}
				UpdateTableStyleOptions(ribbonTab);
			}
			else
			{
				var cellStateEventArgs = state as CellStateEventArgs;
				if (cellStateEventArgs != null)
				{
					if (cellStateEventArgs.Table)
					{
						// The active cell's table decides the result: inside a table every group
						// is refreshed, and outside one the contextual group named "Cell" is
						// hidden.
						if (ActiveWorksheet.ActiveCell.Table != null)
						{
							UpdateTableProperties(ribbonTab);
							UpdateTableTools(ribbonTab);
							UpdateTableStyleOptions(ribbonTab);
							UpdateTableStyleSelection(ribbonTab);
						}
						else
						{
							HideContextualGroup("Cell");
						}
					}
				}
				else
				{
					var workbookStateEventArgs = state as WorkbookStateEventArgs;
					if (workbookStateEventArgs != null)
					{
						RefreshTableStylesForState(workbookStateEventArgs, ribbonTab);
					}
					else
					{
						var worksheetStateEventArgs = state as WorksheetStateEventArgs;
						if (worksheetStateEventArgs != null)
						{
							// Only filter or selection changes on the worksheet affect the style
							// options, since filter buttons and header state depend on them.
							if (worksheetStateEventArgs.Filter || worksheetStateEventArgs.Selection)
							{
								UpdateTableStyleOptions(ribbonTab);
							}
						}
						else if (state.RefreshAll)
						{
							UpdateTableProperties(ribbonTab);
							UpdateTableTools(ribbonTab);
							UpdateTableStyleOptions(ribbonTab);
							UpdateTableStyleSelection(ribbonTab);
						}
					}
				}
			}
			IsUpdatingState = false;
		}

		/// <summary>
		/// A full refresh rebuilds the galleries and returns. A change to theme colors or fonts
		/// rebuilds the galleries and then reselects the current style, because table style
		/// previews depend on the theme.
		/// </summary>
		private void RefreshTableStylesForState(StateEventArgs state, RibbonTabItem tab)
		{
			if (state.RefreshAll)
			{
				RefreshTableStyleGalleries();
				return;
			}

			if (state is CellStateEventArgs { ActiveCellChanged: true } or CellStateEventArgs { Table: true })
			{
				UpdateTableStyleSelection(tab);
				return;
			}

			if (state is not WorkbookStateEventArgs workbookStateEventArgs) return;
			if (workbookStateEventArgs.ThemeColors || workbookStateEventArgs.ThemeFonts)
			{
				RefreshTableStyleGalleries();
				UpdateTableStyleSelection(tab);
			}
		}

		private void UpdateTableStyleSelection(RibbonTabItem tab)
		{
			// Returns quietly when the tab has no "TableStyles" group or that group has no gallery
			// of that name.
			var groupIndex = tab.Groups.IndexOf("TableStyles");
			if (groupIndex < 0)
			{
				return;
			}
			var ribbonGroup1 = tab.Groups[groupIndex];
			RibbonGallery2 gallery;

			if (RibbonItemCollection.TryFindByName<RibbonGallery2>(ribbonGroup1.Items, "TableStyles", out gallery))
			{
				ITable table1 = ActiveTable;
				var tableStyleName1 = table1.TableStyleName;
				int index = 0;
				// Selects the first gallery item whose Name equals the table's style name; when
				// none match, the selection is left as it was.
				for (int count = gallery.Items.Count; index < count; index++)
				{
					if (gallery.Items[index].Name == tableStyleName1)
					{
						gallery.Items[index].Selected = true;
						break;
					}
				}
				var worksheet1 = ActiveWorksheet;
				// The gallery is enabled when AllowEditing is set or the worksheet lock check
				// passes, and never while IsReadOnlyMode is true.
				gallery.Enabled = (AllowEditing || IsWorksheetLocked(worksheet1, WorksheetLocks.EditingTables)) && !IsReadOnlyMode;
			}
		}

		private void UpdateTableStyleOptions(RibbonTabItem tab)
		{
			int optionsIndex = tab.Groups.IndexOf("TableStyleOptions");
			int stylesIndex = tab.Groups.IndexOf("TableStyles");

			if (optionsIndex == -1)
			{
				return;
			}
			var ribbonGroup1 = tab.Groups[optionsIndex];
			var ribbonGroup2 = tab.Groups[stylesIndex];
			// This assigns and then tests: the group's Enabled is set to !IsReadOnlyMode, and the
			// items are refreshed only when it comes out true.
			if (ribbonGroup1.Enabled = !IsReadOnlyMode)
			{
				ITable table1 = ActiveTable;
				var worksheet1 = ActiveWorksheet;
				// flag1 means the sheet is protected and editing is not allowed, and it disables
				// the structural options (header, total, filter). flag2 governs the style options
				// (banding, first and last column).
				bool flag1 = worksheet1.ProtectionMode != ProtectionMode.None && !AllowEditing;
				bool flag2 = IsWorksheetLocked(worksheet1, WorksheetLocks.EditingTables) || AllowEditing;

				foreach (RibbonItem2 item1 in ribbonGroup1.Items)
				{
					switch (item1.Name)
					{
						case ("HeaderRow"):
							SetItemEnabled(item1, !flag1);
							SetItemChecked(item1, table1.ShowHeaders);
							break;
						case ("TotalRow"):
							SetItemEnabled(item1, !flag1);
							SetItemChecked(item1, table1.ShowTotals);
							break;
						case ("FilterButton"):
							// The filter button can only be turned on while the header row is
							// shown, because table filter buttons sit in the header.
							SetItemEnabled(item1, !flag1 && table1.ShowHeaders);
							SetItemChecked(item1, table1.ShowAutoFilterDropDown);
							break;
						case ("BandedRows"):
							SetItemEnabled(item1, flag2);
							SetItemChecked(item1, table1.ShowTableStyleRowStripes);
							break;
						case ("BandedColumns"):
							SetItemEnabled(item1, flag2);
							SetItemChecked(item1, table1.ShowTableStyleColumnStripes);
							break;
						case ("FirstColumn"):
							SetItemEnabled(item1, flag2);
							SetItemChecked(item1, table1.ShowTableStyleFirstColumn);
							break;
						case ("LastColumn"):
							SetItemEnabled(item1, flag2);
							SetItemChecked(item1, table1.ShowTableStyleLastColumn);
							break;
					}
				}
			}
			// Tooltips are rewritten even in read-only mode, because they depend on theme colors
			// and not on whether editing is allowed.
			UpdateTableStyleTooltips(ribbonGroup2.Items);
		}

		private void UpdateTableStyleTooltips(RibbonItemCollection2 items)
		{
			RibbonGallery2 gallery;
			RibbonItemCollection.TryFindByName<RibbonGallery2>(items, "TableStyles", out gallery);
			IWorkbook workbook1 = spreadControl.AsWorkbook();
			// Only gallery items whose TagData is a BuiltInTableStyles value are changed. The text
			// before the first comma is replaced with the style's color name, and the second
			// comma-separated part is kept. For example, "A, B" becomes "<color name>, B". Each
			// tooltip must already contain a comma.
			foreach (GalleryItemModel galleryItem1 in gallery.Items)
			{
				RibbonGalleryItem ribbonGalleryItem1 = (RibbonGalleryItem)galleryItem1.Tag;
				BuiltInTableStyles builtInTableStyles1;
				object styleParameter = ((RibbonItem)ribbonGalleryItem1).TagData;
				if (styleParameter is BuiltInTableStyles)
				{
					builtInTableStyles1 = (BuiltInTableStyles)styleParameter;

					string str1 = ColorExtentions.GetTableStyleColorName(spreadControl.AsWorkbook(), (TableStyle)workbook1.TableStyles[builtInTableStyles1], true, false);
					galleryItem1.ToolTip = str1 + ", " + galleryItem1.ToolTip.Split(',')[1].Trim();
				}
			}
		}

		private bool ExecuteTableOptionCommand(BuiltInCommands command, object parameter)
		{
			TableActions action;
			bool value;
			Table table1 = ActiveTable;
			if (table1 == null)
			{
				return false;
			}
			// Only these seven commands map to a TableActions value; any other command returns
			// false without touching the table.
			switch (command)
			{
				case BuiltInCommands.TableHeaderRow:
					action = TableActions.ShowHideHeader;
					break;
				case BuiltInCommands.TableTotalRow:
					action = TableActions.ShowHideTotal;
					break;
				case BuiltInCommands.TableBandedRows:
					action = TableActions.StyleBandedRow;
					break;
				case BuiltInCommands.TableFirstColumn:
					action = TableActions.StyleFirstColumn;
					break;
				case BuiltInCommands.TableLastColumn:
					action = TableActions.StyleLastColumn;
					break;
				case BuiltInCommands.TableBandedColumns:
					action = TableActions.StyleBandedColumn;
					break;
				case BuiltInCommands.TableFilterButton:
					action = TableActions.ShowHideFilterButtons;
					break;
				default:
					return false;
			}
			// A total-row command with a null parameter toggles the current state. Every other
			// case needs parameter to be a boxed bool holding the new value.
			if (command == BuiltInCommands.TableTotalRow && parameter == null)
			{
				value = !table1.ShowTotals;
			}
			else
			{
				value = (bool)parameter;
			}
			var tableActionsCommand = new TableActionsCommand(table1, action, value);
			// Returns whether the undo manager reports the table action as successful, so the
			// change is recorded for undo.
			return spreadControl.UndoManager.Execute(tableActionsCommand).Success;
		}

		private void UpdateTableProperties(RibbonTabItem tab)
		{
			int num = tab.Groups.IndexOf("Properties");
			if (num >= 0)
			{
				var ribbonGroup = tab.Groups[num];
				// Puts the active table's name in the "TableName" box; it must be called only
				// while a table is active.
				SetComboText(ribbonGroup.Items, "TableName", ActiveTable.Name);
				ribbonGroup.Enabled = (ActiveWorksheet.ProtectionMode == ProtectionMode.None || AllowEditing) && !IsReadOnlyMode;
			}
		}

		private void UpdateTableTools(RibbonTabItem tab)
		{
			int num = tab.Groups.IndexOf("Tools");
			if (num >= 0)
			{
				var ribbonGroup = tab.Groups[num];
				// This assigns and then tests: the tools group is enabled when the sheet is
				// unprotected or editing is allowed, and only then are its items updated.
				if (ribbonGroup.Enabled = (ActiveWorksheet.ProtectionMode == ProtectionMode.None || AllowEditing))
				{
					bool enabled = !IsReadOnlyMode;
					foreach (RibbonItem2 item in ribbonGroup.Items)
					{
						// "InsertSlicer" is skipped, so its enabled state is left as other code
						// set it.
						if (item.Name != "InsertSlicer")
						{
							SetItemEnabled(item, enabled);
						}
					}
				}
			}
		}

		private bool RenameTable(BuiltInCommands command, object parameter)
		{
			Table table1 = ActiveTable;
			string text1 = (string)parameter;
			// The name comparison ignores case, so changing only the case (for example "T1" to
			// "t1") issues no command and returns false.
			if (string.Compare(table1.Name, text1, StringComparison.OrdinalIgnoreCase) != 0)
			{
				var tableActionsCommand = new TableActionsCommand(table1, text1);
				return spreadControl.UndoManager.Execute(tableActionsCommand).Success;
			}
			return false;
		}

		private bool ShowTableResizeDialog(BuiltInCommands command, object parameter)
		{
			// The dialog is modeless, so this returns true at once, before the user resizes
			// anything.
			ShowModelessDialog(FarPoint.Win.Spread.Dialogs.BuiltInDialogs.TableResize(spreadControl));
			return true;
		}

		/// <summary>
		/// RibbonBar を持つフォームを生成します。
		/// </summary>
		/// <returns>RibbonBar を持つフォーム</returns>
		public static System.Windows.Forms.Form CreateRibbonForm()
		{
			var ribbonTestForm1 = new global::RibbonFormHandler();
			return ribbonTestForm1;
		}

		private void NotifyCellDataChanged()
		{
			// Sends a cell state event with only DataChanged set, so listeners refresh
			// data-dependent items and nothing else.
			var cellStateEventArgs1 = new CellStateEventArgs();
			cellStateEventArgs1.DataChanged = true;
			NotifyStateChange(cellStateEventArgs1);
		}

		private void NotifyShapeDataChanged()
		{
			var shapeStateEventArgs1 = new ShapeStateEventArgs();
			shapeStateEventArgs1.DataChanged = true;
			NotifyStateChange(shapeStateEventArgs1);
		}

		private void SetRibbonState(global::RibbonStateFlags state)
		{
			// _a replaces the whole state. _b, _c, _e, _g and _k exclude each other, and so do _d
			// and _f: setting one clears the others in its group. Any other flag is added. For
			// example, a state of _b|_d given _c becomes _c|_d.
			switch (state)
			{
				case global::RibbonStateFlags._a:
					commandRouter = global::RibbonStateFlags._a;
					return;
				case global::RibbonStateFlags._b:
				case global::RibbonStateFlags._c:
				case global::RibbonStateFlags._e:
				case global::RibbonStateFlags._g:
				case global::RibbonStateFlags._k:
					this.commandRouter = (commandRouter & ~(global::RibbonStateFlags._b | global::RibbonStateFlags._c | global::RibbonStateFlags._e | global::RibbonStateFlags._g | global::RibbonStateFlags._k)) | state;
					return;
				case global::RibbonStateFlags._d:
				case global::RibbonStateFlags._f:
					this.commandRouter = (commandRouter & ~(global::RibbonStateFlags._d | global::RibbonStateFlags._f)) | state;
					return;
				case global::RibbonStateFlags._i:
					this.commandRouter = (commandRouter & ~global::RibbonStateFlags._i) | state;
					return;
				default:
					commandRouter |= state;
					return;
			}
		}

		internal bool HasChartSwitchIcon
		{
			get
			{
				Worksheet worksheet1 = ActiveWorksheet;
				// True only with an active worksheet, the enhanced shape engine on, drawing
				// objects available, and at least one of them selected.
				return worksheet1 != null && spreadControl.Features.EnhancedShapeEngine && (worksheet1.IsDrawingObjectAvailable() && worksheet1.Drawing.SelectedDrawingObjectCount > 0);
			}
		}

		internal bool IsReadOnlyMode
		{
			get
			{
				Worksheet worksheet1 = ActiveWorksheet;
				if (worksheet1 != null)
				{
					// With the enhanced shape engine, a selected drawing object counts as
					// read-only for cell commands; so does any active windowless object. With no
					// active sheet the result is false.
					if (spreadControl.Features.EnhancedShapeEngine && worksheet1.IsDrawingObjectAvailable() && worksheet1.Drawing.SelectedDrawingObjectCount > 0)
					{
						return true;
					}
					var fpObject1 = spreadControl.ActiveWindowlessObject;
					return fpObject1 != null;
				}
				return false;
			}
		}

		private IShapeRange SelectedShapes
		{
			get
			{
				Worksheet worksheet1 = ActiveWorksheet;
				IWorksheet worksheet2 = worksheet1;
				IShapeRange shapeRange1 = worksheet2.Shapes.SelectedShapes;
				// With exactly one selected graphic frame that has its own inner selection, the
				// inner shapes are returned; in every other case the top-level selection is
				// returned.
				if (shapeRange1.Count == 1)
				{
					IShape shape1 = shapeRange1[0];
					if (((IShapeBase)shape1).Type == ShapeType.GraphicFrame)
					{
						var graphicFrame1 = (GraphicFrame)shape1;
						IShapeRange shapeRange2 = ((IShapes)graphicFrame1.GraphicObject).SelectedShapes;
						if (shapeRange2.Count > 0)
						{
							return shapeRange2;
						}
					}
				}
				return shapeRange1;
			}
		}

		private Shape[] SelectedShapes2
		{
			get
			{
				Worksheet worksheet1 = ActiveWorksheet;
				IWorksheet worksheet2 = worksheet1;
				IShapeRange shapeRange1 = worksheet2.Shapes.SelectedShapes;
				int count = shapeRange1.Count;
				// When one shape is selected: a group with selected children yields those
				// children, and a graphic frame with inner selections yields its inner shapes. Any
				// other single shape is returned alone in a one-element array.
				if (count == 1)
				{
					IShape shape1 = shapeRange1[0];
					IShapeRange frameShapes = null;
					switch (((IShapeBase)shape1).Type)
					{
						case ShapeType.GraphicFrame:
							{
								GraphicFrame graphicFrame1 = (GraphicFrame)shape1;
								frameShapes = ((IShapes)graphicFrame1.GraphicObject).SelectedShapes;
								break;
							}
						case ShapeType.Group:
							{
								GroupShape groupShape1 = (GroupShape)shape1;
								if (groupShape1.ContainsSelectedChild())
								{
									return groupShape1.GetSelectedChilds();
								}
								break;
							}
					}
					if (frameShapes == null || frameShapes.Count == 0)
					{
						return new Shape[]
						{
							(Shape)shape1
						};
					}
					shapeRange1 = frameShapes;
					count = frameShapes.Count;
				}
				// Copies the chosen range into an array, casting each item to the concrete Shape
				// type.
				var shapeArray1 = new Shape[count];
				for (int index = 0; index < count; index++)
				{
					shapeArray1[index] = (Shape)shapeRange1[index];
				}
				return shapeArray1;
			}
		}

		private bool IsButtonWidthEnabled
		{
			get
			{
				// Looks at the workbook set's pending copy source and returns true as soon as one
				// copied range overlaps a table. With nothing being copied, the result is false.
				Workbook workbook1 = ((WorkbookBase)(Workbook)spreadControl.AsWorkbook()).WorkbookSet.CopyingWorkbook;
				if (workbook1 == null)
				{
					return false;
				}
				WorksheetReference[] references = workbook1.CopyingRanges;
				var worksheet1 = (Worksheet)references[0].Worksheet;
				int count = references.Length;
				if (count > 0)
				{
					for (int index = 0; index < count; index++)
					{
						Reference reference1 = references[index].Range;
						((WorksheetBase)worksheet1).RefineAccessibleRangeReference(ref reference1);
						Table[] tables1 = worksheet1.Tables.Query(reference1, false);
						if (tables1.Length != 0)
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		private System.Drawing.Bitmap CreateTableStyleBitmap(Workbook workbook, TableStyle tableStyle, System.Drawing.Size size)
		{
			var bitmap1 = new System.Drawing.Bitmap(size.Width, size.Height);
			return bitmap1;
		}

		private void AddGalleryItems(RibbonGallery gallery, string[] groupNames, int[] itemCounts, bool showIcon, bool showText, System.Drawing.SizeF itemSize, object[,] parameters)
		{
			RibbonGalleryItemCollection items = gallery.Items;
			// Item names are the group name plus a 1-based counter, for example "G1" and "G2" for
			// group "G" with count 2. The parameter for item n of group g is parameters[g, n-1],
			// so itemCounts and the second dimension of parameters must cover every group and
			// item.
			for (int groupIndex = 0; groupIndex < groupNames.Length; groupIndex++)
			{
				string text1 = groupNames[groupIndex];
				int itemCount = itemCounts[groupIndex];
				for (int itemIndex = 1; itemIndex <= itemCount; itemIndex++)
				{
					var ribbonGalleryItem = new RibbonGalleryItem(text1 + itemIndex.ToString());
					((RibbonIconItem)ribbonGalleryItem).SmallIcon = showIcon;
					ribbonGalleryItem.LargeIcon = showText;
					ribbonGalleryItem.ImageScale = itemSize;
					ribbonGalleryItem.GroupName = text1;
					ribbonGalleryItem.CommandParameter = parameters[groupIndex, itemIndex - 1];
					items.Add(ribbonGalleryItem);
				}
			}
		}

		internal static C1Icon GetBestIcon(C1.Framework.IconSet icons, int size)
		{
			int count1 = icons.Count;
			switch (count1)
			{
				// An empty set yields null, and a set of one yields that icon whatever its size.
				case 0:
					{
						return null;
					}
				case 1:
					{
						return ((System.Collections.ObjectModel.Collection<C1Icon>)icons)[0];
					}
				default:
					{
						var size1 = new System.Drawing.Size(size, size);
						C1Icon c1Icon1;
						// With no exact size match, the first icon at least as wide as requested
						// is used, which assumes the set is ordered by size; if none is big
						// enough, the last icon is used. For size 24 with 16, 32 and 48, the 32
						// icon is used.
						// net48's KeyedCollection has no TryGetValue: Contains and the key indexer do its work.
						c1Icon1 = icons.Contains(size1) ? icons[size1] : null;
						if (c1Icon1 == null)
						{
							for (int index = 0; index < count1; index++)
							{
								c1Icon1 = ((System.Collections.ObjectModel.Collection<C1Icon>)icons)[index];
								if (c1Icon1.Size.Width >= size)
								{
									return c1Icon1;
								}
							}
							return ((System.Collections.ObjectModel.Collection<C1Icon>)icons)[count1 - 1];
						}
						return c1Icon1;
					}
			}
		}

		private string BrowseForImageFile()
		{
			// The filter list is read from another form's resources. FilterIndex is 1-based, so 2
			// preselects the second filter. Cancel returns null.
			var openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Filter = new ComponentResourceManager(Type.GetType("FarPoint.Win.Spread.Dialogs.FillEffectForm, FarPoint.Win.Spread")).GetString("openFileDialog1.Filter");
			openFileDialog1.FilterIndex = 2;
			if (openFileDialog1.ShowDialog(this.TopLevelControl) == DialogResult.OK)
			{
				return openFileDialog1.FileName;
			}
			return null;
		}

		private void AutoSizeComboLabels(RibbonGroup group)
		{
			int maxWidth = 0;
			System.Drawing.Font font1 = this.Font;
			// First pass: measures the widest label among the group's combo boxes and numeric
			// boxes; other items are skipped.
			foreach (RibbonItem ribbonItem1 in (IEnumerable<RibbonItem>)group.Items)
			{
				RibbonComboBox ribbonComboBox1 = ribbonItem1 as RibbonComboBox;
				int width;
				if (ribbonComboBox1 == null)
				{
					RibbonNumericBox ribbonNumericBox1 = ribbonItem1 as RibbonNumericBox;
					if (ribbonNumericBox1 != null)
					{
						width = TextRenderer.MeasureText(ribbonNumericBox1.Label, font1).Width;
					}
					else
					{
						continue;
					}
				}
				else
				{
					width = TextRenderer.MeasureText(ribbonComboBox1.Label, font1).Width;
				}
				if (width > maxWidth)
				{
					maxWidth = width;
				}
			}
			float scaleFactor = DPIUtils.ScaleFactor;
			if (scaleFactor != 1f)
			{
				// Pixel widths are turned into unscaled units and rounded up, so labels are not
				// clipped. For example, 151 px at scale 1.5 gives 100.67, which becomes 101.
				maxWidth = (int)Math.Ceiling((double)((float)maxWidth / scaleFactor));
			}
			// Second pass: gives every combo box and numeric box that same label width, so their
			// input fields line up.
			foreach (RibbonItem ribbonItem2 in (IEnumerable<RibbonItem>)group.Items)
			{
				RibbonComboBox ribbonComboBox2 = ribbonItem2 as RibbonComboBox;
				if (ribbonComboBox2 == null)
				{
					RibbonNumericBox ribbonNumericBox2 = ribbonItem2 as RibbonNumericBox;
					if (ribbonNumericBox2 == null)
					{
						continue;
					}
					ribbonNumericBox2.LabelWidth = maxWidth;
				}
				else
				{
					ribbonComboBox2.LabelWidth = maxWidth;
				}
			}
		}

		private void ReleasePressedButtons(RibbonGroup2 group, bool releaseAll = false)
		{
			var ribbonItemCollection = group.Items;
			int index = 0;
			int count = ribbonItemCollection.Count;
			// Unpresses the first pressed toggle button and stops there, unless releaseAll is set,
			// in which case every pressed toggle is released.
			while (index < count)
			{
				var ribbonItem = ribbonItemCollection[index];
				var ribbonToggleButton = ribbonItem as RibbonToggleButton2;
				if (ribbonToggleButton != null && ribbonToggleButton.Pressed)
				{
					IsUpdatingState = true;
					ribbonToggleButton.Pressed = false;
					IsUpdatingState = false;
					if (!releaseAll)
					{
						break;
					}
				}
				index++;
			}
		}

		private void SetGalleryValue(RibbonItemCollection2 items, string name, object value)
		{
			RibbonItem2 ribbonItem1;
			if (RibbonItemCollection.TryFindByName<RibbonItem2>(items, name, out ribbonItem1))
			{
				SelectGalleryItemByValue(ribbonItem1, value);
			}
		}

		private RibbonGallery SelectGalleryItemByValue(RibbonItem2 item, object value)
		{
			int selectedIndex = -1;
			// The item's Tag must hold the RibbonGallery it stands for.
			var ribbonGallery1 = (RibbonGallery)item.Tag;
			var galleryItems = ribbonGallery1.Items;
			int index = 0;
			int count = galleryItems.Count;
			while (index < count)
			{
				var ribbonGalleryItem1 = galleryItems[index];
				// The == here on two object values compares references. The first match is
				// selected, and -1 clears the selection when nothing matches.
				if (((RibbonItem)ribbonGalleryItem1).TagData == value) {
					selectedIndex = index;
					break;
				}
				index++;
			}
			IsUpdatingState = true;
			ribbonGallery1.SelectedIndex = selectedIndex;
			IsUpdatingState = false;
			return ribbonGallery1;
		}

		private void SetItemCheckedByName(RibbonItemCollection2 items, string name, bool isChecked)
		{
			RibbonItem2 ribbonItem1;
			if (RibbonItemCollection.TryFindByName<RibbonItem2>(items, name, out ribbonItem1))
			{
				SetItemChecked(ribbonItem1, isChecked);
			}
		}

		private void SetItemChecked(RibbonItem2 item, bool isChecked)
		{
			IsUpdatingState = true;
			// Only toggle buttons, split buttons and checkbox items are changed; other item types
			// are ignored.
			switch (item)
			{
				case RibbonToggleButton2 ribbonToggleButton1:
					ribbonToggleButton1.Pressed = isChecked;
					break;
				case SplitButton2 splitButton1:
					splitButton1.Pressed = isChecked;
					break;
				case CheckBoxItem checkBoxItem1:
					checkBoxItem1.Checked = isChecked;
					break;
			}
			IsUpdatingState = false;
		}

		private RibbonItem2 SetNamedItemEnabled(RibbonItemCollection2 items, string name, bool enabled, string excludedName = null)
		{
			// A null name applies the setting to every item except the one called excludedName and
			// returns that excluded item (the last one, if several share the name). Otherwise only
			// the named item is changed and returned, or null is returned when it is not found.
			if (name == null)
			{
				RibbonItem2 excludedItem = null;
				var index = 0;
				int count = items.Count;
				while (index < count)
				{
					var ribbonItem = items[index];
					if (excludedName == null || !(ribbonItem.Name == excludedName))
					{
						SetItemEnabled(ribbonItem, enabled);
					}
					else
					{
						excludedItem = ribbonItem;
					}
					index++;
				}
				return excludedItem;
			}
			RibbonItem2 ribbonItem2;
			if (RibbonItemCollection.TryFindByName<RibbonItem2>(items, name, out ribbonItem2))
			{
				SetItemEnabled(ribbonItem2, enabled);
				return ribbonItem2;
			}
			return null;
		}

		private void SetItemEnabled(RibbonItem2 item, bool enabled)
		{
			switch (item)
			{
				// Numeric boxes are made read-only instead of disabled; toolbars pass the setting
				// to their children. Hosted controls and galleries with an items panel have the
				// inner WinForms control enabled or disabled instead of the ribbon item.
				case RibbonNumericBoxItem ribbonNumericBox1:
					ribbonNumericBox1.ReadOnly = !enabled;
					break;
				case ToolBarItem toolBarItem1:
					foreach (RibbonItem2 childItem in toolBarItem1.Items)
					{
						SetItemEnabled(childItem, enabled);
					}
					break;
				case RibbonControlHost2 ribbonControlHost1:
					ribbonControlHost1.Control.Enabled = enabled;
					break;
				case RibbonGallery2 ribbonGallery1:
					{
						RibbonControlHost2 itemsPanel1 = ribbonGallery1.ItemsPanel;
						if (itemsPanel1 != null)
						{
							itemsPanel1.Control.Enabled = enabled;
						}
						else
						{
							ribbonGallery1.Enabled = enabled;
						}
						break;
					}
				default:
					item.Enabled = enabled;
					break;
			}
		}

		private void SetTabGroupsEnabled(RibbonTab tab, bool enabled)
		{
			foreach (RibbonGroup ribbonGroup1 in (IEnumerable<RibbonGroup>)tab.Groups)
			{
				ribbonGroup1.Enabled = enabled;
			}
		}

		internal void SetTabsVisibility(bool hide)
		{
			// hide calls EndUpdate(false) on every tab, contextual tabs included. Otherwise
			// BeginUpdate is called only on tabs that are visible.
			if (hide)
			{
				foreach (RibbonTab ribbonTab1 in (IEnumerable<RibbonTab>)Tabs)
				{
					ribbonTab1.EndUpdate(false);
				}
				RibbonTabGroupCollection contextualTabGroups1 = ContextualTabGroups;
				foreach (RibbonContextualTabGroup ribbonContextualTabGroup1 in (IEnumerable<RibbonContextualTabGroup>)contextualTabGroups1)
				{
					foreach (RibbonTab ribbonTab2 in (IEnumerable<RibbonTab>)ribbonContextualTabGroup1.Tabs)
					{
						ribbonTab2.EndUpdate(false);
					}
				}
				return;
			}
			foreach (RibbonTab ribbonTab3 in (IEnumerable<RibbonTab>)Tabs)
			{
				if (ribbonTab3.Visible)
				{
					ribbonTab3.BeginUpdate();
				}
			}
			RibbonTabGroupCollection contextualTabGroups2 = ContextualTabGroups;
			foreach (RibbonContextualTabGroup ribbonContextualTabGroup2 in (IEnumerable<RibbonContextualTabGroup>)contextualTabGroups2)
			{
				foreach (RibbonTab ribbonTab4 in (IEnumerable<RibbonTab>)ribbonContextualTabGroup2.Tabs)
				{
					if (ribbonTab4.Visible)
					{
						ribbonTab4.BeginUpdate();
					}
				}
			}
		}

		private void SetComboText(RibbonItemCollection2 items, string name, string text)
		{
			RibbonItem2 ribbonItem;
			if (RibbonItemCollection.TryFindByName<RibbonItem2>(items, name, out ribbonItem))
			{
				IsUpdatingState = true;
				switch (ribbonItem)
				{
					case ComboBoxCore ribbonComboBox:
						// An exact match in the list is selected by index; any other text is
						// written into the edit portion as it is.
						var index = ribbonComboBox.Items.IndexOf(text);
						if (index >= 0)
							ribbonComboBox.SelectedIndex = index;
						else
							ribbonComboBox.Text = text;
						break;
					case RibbonTextBoxItem ribbonTextBox:
						ribbonTextBox.Text = text;
						break;
				}
				IsUpdatingState = false;
			}
		}

		private void SetNumericValueByName(RibbonItemCollection2 items, string name, decimal value)
		{
			RibbonItem2 ribbonItem1;
			if (RibbonItemCollection.TryFindByName<RibbonItem2>(items, name, out ribbonItem1))
			{
				SetNumericItemValue(ribbonItem1, value);
			}
		}

		private void SetNumericItemValue(RibbonItem2 item, decimal value)
		{
			IsUpdatingState = true;
			// Items that are not numeric boxes are ignored, though the updating flag is still
			// raised and cleared.
			var ribbonNumericBox = item as RibbonNumericBoxItem;
			if (ribbonNumericBox != null)
			{
				ribbonNumericBox.Value = value;
			}
			IsUpdatingState = false;
		}

		private void ClearUndoRedoHistory()
		{
			// Either list may be null, so each is cleared only when present.
			spreadControl.UndoManager.UndoList?.Clear();
			spreadControl.UndoManager.RedoList?.Clear();
		}

		private RibbonBar.ClipboardContentFlags GetClipboardContentFlags()
		{
			// Each clipboard format present adds one flag: shape data adds Horizontal, chart info
			// adds Vertical, a CellInfoRange adds Top, and plain text adds Bottom. A null data
			// object gives None2.
			RibbonBar.ClipboardContentFlags result = RibbonBar.ClipboardContentFlags.None2;
			IDataObject dataObject1 = System.Windows.Forms.Clipboard.GetDataObject();
			if (dataObject1 != null)
			{
				if ((spreadControl.Features.EnhancedShapeEngine && GrapeCity.Spreadsheet.Clipboard.IsAvailable("Excel 2007 Internal Shape")) || dataObject1.GetDataPresent("FarPoint.Win.Spread.ShapeClipboardObject"))
				{
					result |= RibbonBar.ClipboardContentFlags.Horizontal;
				}
				if (dataObject1.GetDataPresent("FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo"))
				{
					result |= RibbonBar.ClipboardContentFlags.Vertical;
				}
				if (dataObject1.GetDataPresent(typeof(CellInfoRange)))
				{
					result |= RibbonBar.ClipboardContentFlags.Top;
				}
				if (dataObject1.GetDataPresent(typeof(string)))
				{
					result |= RibbonBar.ClipboardContentFlags.Bottom;
				}
			}
			return result;
		}

		private bool IsSelectedTab(RibbonTabType tabType)
		{
			// The selected tab's Tag must hold its RibbonTab.
			return ((RibbonTab)ribbonHost.SelectedTab.Tag).TabType == tabType;
		}

		private System.Drawing.Bitmap CreateBitmapFromDrawing(int width, int height, object state, System.Action<System.Drawing.Graphics, int, int, object> draw)
		{
			System.Drawing.Bitmap bitmap1 = null;
			// A screen DC serves only as the template for a compatible memory DC, and it is
			// released and disposed straight away.
			System.Drawing.Graphics graphics1 = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
			IntPtr hdc1 = graphics1.GetHdc();
			IntPtr hDC1 = CreateCompatibleDC(hdc1);
			graphics1.ReleaseHdc(hdc1);
			graphics1.Dispose();
			if (hDC1 != IntPtr.Zero)
			{
				var bitmapInfo1 = new RibbonBar.BitmapData2(width, height, RibbonBar.IconSize);
				IntPtr bits;
				// The drawing goes into a DIB section described by BitmapData2, so the callback
				// draws straight into its pixels. If the DC or the section cannot be created, null
				// is returned.
				IntPtr hBitmap = CreateDIBSection(hDC1, bitmapInfo1, 0U, out bits, IntPtr.Zero, 0U);
				if (hBitmap != IntPtr.Zero)
				{
					IntPtr previousObject = SelectObject(hDC1, hBitmap);
					graphics1 = System.Drawing.Graphics.FromHdc(hDC1);
					draw(graphics1, width, height, state);
					// The Graphics is disposed before Image.FromHbitmap copies the pixels, so all
					// drawing is flushed first.
					graphics1.Dispose();
					bitmap1 = System.Drawing.Image.FromHbitmap(hBitmap);
					// The previous object is selected back before DeleteObject, because GDI will
					// not delete a bitmap that is still selected into a DC; the memory DC is
					// deleted last.
					SelectObject(hDC1, previousObject);
					DeleteObject(hBitmap);
				}
				DeleteDC(hDC1);
			}
			return bitmap1;
		}

		private RibbonTab CreateViewTab(global::RibbonResourceManager resources, bool skipGroups)
		{
			var result = new RibbonTab(RibbonTabType.View, "View");
			// With skipGroups the View tab is built empty. Resources are applied after any groups
			// are added, so the groups get them too.
			if (!skipGroups)
			{
				AddShowGroup(result, resources);
				AddZoomGroup(result, resources);
				AddWindowGroup(result, resources);
			}
			resources.ApplyTabResources(result.Core);
			return result;
		}

		#endregion
	}
}
