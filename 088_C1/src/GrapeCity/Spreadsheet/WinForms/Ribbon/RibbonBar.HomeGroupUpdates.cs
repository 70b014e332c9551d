/*
 * Keeps the Home tab's ribbon groups in step with the current selection and editing state, and
 * runs that tab's formatting commands. The Update*Group methods each find their group by name,
 * enable or disable it and its items from permission flags such as CanEditCells,
 * CanFormatAlignment and IsReadOnlyMode, then mirror a shared StyleFormat onto combos and toggle
 * buttons. For selected shapes, GetCommonShapeStyleFormat folds the shapes' text settings into one
 * StyleFormat that records where they disagree. The command handlers at the end build a
 * StyleFormat or FormatCellsActionCommand and run it through ApplyStyleFormat or the control's
 * UndoManager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

using GrapeCity.Common;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.WinForms.Ribbon.Controls;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	// 150's global Command would hide the spreadsheet's command class.
	using Command = GrapeCity.Spreadsheet.Commands.Command;

	public partial class RibbonBar
	{
		/// <summary>
		/// Folds the fonts and text-frame alignments of the text-capable shapes into one
		/// StyleFormat, marking each attribute that differs between shapes so the ribbon can show a
		/// mixed state; hasText reports whether any shape took part, and StyleFormat.Empty is
		/// returned when none did.
		/// </summary>
		private StyleFormat GetCommonShapeStyleFormat(GrapeCity.Spreadsheet.Drawing.Shape[] shapes, out bool hasText)
		{
			// Each *Differs flag latches true at the first disagreement and then stops further
			// comparisons for that attribute.
			bool hAlignmentDiffers;
			bool vAlignmentDiffers;
			bool nameDiffers;
			bool sizeDiffers;
			bool boldDiffers;
			bool italicDiffers;
			bool underlineDiffers;
			// Each value below starts unset (null or NaN) and takes the first shape's explicit
			// setting; later shapes are only compared against it.
			HorizontalAlignment? horizontalAlignment;
			VerticalAlignment? verticalAlignment;
			string str;
			double size;
			bool? bold;
			bool? italic;
			UnderlineStyle? underlineStyle;
			hasText = false;
			hAlignmentDiffers = false;
			vAlignmentDiffers = false;
			nameDiffers = false;
			sizeDiffers = false;
			boldDiffers = false;
			italicDiffers = false;
			underlineDiffers = false;
			horizontalAlignment = null;
			verticalAlignment = null;
			str = null;
			size = double.NaN;
			bold = null;
			italic = null;
			underlineStyle = null;
			Font font;
			// Only the shapes returned here are scanned, and shapeArray[0] is read later only when
			// hasText is true, so an empty array never reaches that index.
			GrapeCity.Spreadsheet.Drawing.Shape[] shapeArray = ShapeActionsCommand.GetShapesForStyleFormat(shapes, true);
			for (int i = 0; i < shapeArray.Length; i++)
			{
				GrapeCity.Spreadsheet.Drawing.Shape shape = shapeArray[i];
				// Shapes that do not support text, or for which GetFont fails, are skipped
				// entirely and affect no attribute.
				if (shape.IsSupportedText() && GrapeCity.Spreadsheet.Drawing.Shape.GetFont(shape, out font))
				{
					hasText = true;
					IShape textShape = shape;
					HorizontalAlignment shapeHAlignment = textShape.TextFrame.HorizontalAlignment;
					VerticalAlignment shapeVAlignment = textShape.TextFrame.VerticalAlignment;
					// Both alignments are taken from the first text shape together, so once
					// hasText is true horizontalAlignment and verticalAlignment both have values.
					if (!horizontalAlignment.HasValue)
					{
						horizontalAlignment = shapeHAlignment;
						verticalAlignment = shapeVAlignment;
					}
					else
					{
						if (!hAlignmentDiffers && horizontalAlignment != shapeHAlignment)
						{
							hAlignmentDiffers = true;
						}
						if (!vAlignmentDiffers && verticalAlignment != shapeVAlignment)
						{
							vAlignmentDiffers = true;
						}
					}
					// The name is captured only when a shape sets it explicitly; once captured,
					// any later shape with a different Name marks a difference, even one whose
					// name is not explicitly set.
					if (str == null)
					{
						if (font.IsSet(FontAttributes.Name))
						{
							str = font.Name;
						}
					}
					else if (!nameDiffers && !string.Equals(str, font.Name))
					{
						nameDiffers = true;
					}
					// If earlier shapes left the size unset it stays NaN, and a later shape that
					// does set one becomes the reference: sizes unset, 12, 14 give 12 and then a
					// difference.
					if (double.IsNaN(size))
					{
						if (font.IsSet(FontAttributes.Size))
						{
							// A stored size of 0 means the workbook's Normal style size, so a
							// shape with 0 and one with 11 match when Normal is 11.
							if (font.Size != 0)
							{
								size = font.Size;
							}
							else
							{
								Font normalFont = ((Workbook)this.Workbook).Styles.GetNormalStyleRef().Font;
								size = normalFont.Size;
							}
						}
					}
					else if (!sizeDiffers)
					{
						// After a reference size exists, a shape without an explicit size counts
						// as differing.
						if (!font.IsSet(FontAttributes.Size))
						{
							sizeDiffers = true;
						}
						else
						{
							double num = size;
							double size1 = (font.Size != 0 ? font.Size : ((Workbook)this.Workbook).Styles.GetNormalStyleRef().Font.Size);
							if (num != size1)
							{
								sizeDiffers = true;
							}
						}
					}
					// Bold, italic and underline follow the same pattern: capture the first
					// explicit value, then latch a difference on any later mismatch.
					if (!bold.HasValue)
					{
						if (font.IsSet(FontAttributes.Bold))
						{
							bold = new bool?(font.Bold);
						}
					}
					else if (!boldDiffers)
					{
						if (bold != font.Bold)
						{
							boldDiffers = true;
						}
					}
					if (!italic.HasValue)
					{
						if (font.IsSet(FontAttributes.Italic))
						{
							italic = new bool?(font.Italic);
						}
					}
					else if (!italicDiffers)
					{
						if (italic != font.Italic)
						{
							italicDiffers = true;
						}
					}
					if (!underlineStyle.HasValue)
					{
						if (font.IsSet(FontAttributes.Underline))
						{
							underlineStyle = new UnderlineStyle?(font.Underline);
						}
					}
					else if (!underlineDiffers)
					{
						if (underlineStyle != font.Underline)
						{
							underlineDiffers = true;
						}
					}
				}
			}
			// From here the gathered values are written into a fresh StyleFormat, and only when at
			// least one text shape was seen.
			StyleFormat styleFormat = StyleFormat.Empty;
			if (hasText)
			{
				font = styleFormat.Font;
				// Differing names leave Name null; an empty common name is also null but is marked
				// as set, which keeps the two cases apart.
				if (nameDiffers)
				{
					font.Name = null;
				}
				else if (string.IsNullOrEmpty(str))
				{
					font.Name = null;
					font.Set(FontAttributes.Name);
				}
				else
				{
					font.Name = str;
				}
				if (sizeDiffers)
				{
					// Mixed sizes are encoded as 0 for text boxes and as the negated reference
					// size otherwise; ApplyFontAttributes shows a negative size as "11+" for -11
					// and 0 as an empty box.
					font.Size = (shapeArray[0].Type == GrapeCity.Spreadsheet.Drawing.ShapeType.TextBox ? 0 : -size);
				}
				else
				{
					font.Size = size;
				}
				// Bold and italic are the first explicit value, or false when no shape set one.
				font.Bold = bold.GetValueOrDefault();
				font.Italic = italic.GetValueOrDefault();
				// Underline falls back to None when shapes disagree or none set it.
				font.Underline = (!underlineDiffers && underlineStyle.HasValue ? underlineStyle.Value : UnderlineStyle.None);
				styleFormat.Font = font;
				Alignment alignment = styleFormat.Alignment;
				// Mixed horizontal alignments become General, which ApplyAlignmentAttributes shows
				// with no alignment button checked.
				alignment.HAlignment = (!hAlignmentDiffers && horizontalAlignment.HasValue ? horizontalAlignment.Value : HorizontalAlignment.General);
				// Mixed vertical alignments become Distributed, which likewise leaves Top, Middle
				// and Bottom all unchecked.
				alignment.VAlignment = (!vAlignmentDiffers && verticalAlignment.HasValue ? verticalAlignment.Value : VerticalAlignment.Distributed);
				styleFormat.Alignment = alignment;
			}
			return styleFormat;
		}

		/// <summary>
		/// Reports whether filtering is in effect: the active table's AutoFilter is checked when a
		/// table is active, and only otherwise the worksheet's own AutoFilter; a null worksheet
		/// gives false.
		/// </summary>
		private bool IsFilterActive(IWorksheet worksheet, Reference reference)
		{
			if (worksheet == null)
			{
				return false;
			}
			ITable table = this.ActiveTable;
			if (table != null)
			{
				if (table.AutoFilter != null && table.AutoFilter.FilterMode)
				{
					return true;
				}
			}
			else if (worksheet.AutoFilter != null && worksheet.AutoFilter.FilterMode)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Refreshes the Editing group's items; nothing is touched while a cell is in edit mode,
		/// and a tab without an "Editing" group is left alone.
		/// </summary>
		private void UpdateEditingGroup(WorksheetStateEventArgs e, RibbonTabItem tab)
		{
			if (this.spreadControl.EditMode)
			{
				return;
			}
			int num = tab.Groups.IndexOf("Editing");
			if (num >= 0)
			{
				Worksheet worksheet = this.ActiveWorksheet;
				// flag allows editing actions when editing is allowed, the sheet is unprotected,
				// or sorting is not allowed.
				bool protectionMode = worksheet.ProtectionMode != ProtectionMode.None;
				bool readOnly = this.IsReadOnlyMode;
				bool hasSelection = this.HasSelection;
				bool flag = (this.AllowEditing || !protectionMode ? true : !this.AllowSorting);
				global::RibbonGroup2 group = tab.Groups[num];
				// The group stays enabled in read-only mode even without CanFormatAlignment; the
				// individual items then decide what can be used.
				group.Enabled = (this.CanFormatAlignment ? true : readOnly);
				foreach (RibbonItem2 ribbonItem in group.Items)
				{
					string name = ribbonItem.Name;
					if (name == "SortFilter")
					{
						// The assignment sets the enabled state first; the deeper range check in
						// UpdateRangeItemEnabled runs only when the item is enabled and, if event
						// arguments are given, when selection, filter or sort changed. A null e
						// always triggers the check.
						if (!(ribbonItem.Enabled = hasSelection && flag) || e != null && !e.Selection && !e.Filter && !e.Sort)
						{
							continue;
						}
						this.UpdateRangeItemEnabled(ribbonItem);
					}
					else if (name == "Clear")
					{
						// Clear is enabled in read-only mode regardless, otherwise it needs
						// CanEditCells plus either flag or the FormatCells result.
						ribbonItem.Enabled = ((flag || this.IsWorksheetLocked(worksheet, WorksheetLocks.FormatCells)) && this.CanEditCells ? true : readOnly);
					}
					else if (name == "FindSelect")
					{
						// FindSelect depends only on the secondary edit mode, not on protection or
						// selection.
						ribbonItem.Enabled = !this.spreadControl.EditMode2;
					}
					else if (name != "AutoSum")
					{
						// Items not named above share the rule of editing allowed, not read-only,
						// and a selection.
						ribbonItem.Enabled = flag && !readOnly && hasSelection;
					}
					else
					{
						// AutoSum also requires the spreadsheet to allow user-entered formulas.
						ribbonItem.Enabled = (flag && !readOnly && hasSelection && this.Spread.AllowUserFormulas);
					}
				}
			}
		}

		/// <summary>
		/// Decides whether the sort and filter item can act on the current selection, choosing
		/// among pivot cells, tables and plain ranges.
		/// </summary>
		private void UpdateRangeItemEnabled(RibbonItem2 ribbonItem)
		{
			if (this.IsReadOnlyMode)
			{
				ribbonItem.Enabled = false;
				return;
			}
			// When CanMergeCells is false only a data model implementing INameSupport enables the
			// item.
			if (this.CanMergeCells)
			{
				Worksheet worksheet = this.ActiveWorksheet;
				WorksheetView view = worksheet.View;
				IRange activeCell = worksheet.ActiveCell;
				GrapeCity.Spreadsheet.API.PivotTables.IPivotCell pivotCell = (activeCell != null ? activeCell.PivotCell : null);
				// An active cell inside a pivot table needs the AutoFilter result from
				// IsWorksheetLocked, plus either pivot filters or a pivot cell type that accepts
				// filtering.
				if (pivotCell != null)
				{
					ribbonItem.Enabled = (!this.IsWorksheetLocked(worksheet, WorksheetLocks.AutoFilter) ? false : this.HasPivotFilters() || this.IsPivotCellEditable(pivotCell));
					return;
				}
				else if (this.ActiveTable != null)
				{
					// Inside an active table sorting and filtering are always offered.
					ribbonItem.Enabled = true;
					return;
				}
				else
				{
					// For plain ranges the item is disabled as soon as any selection area, clipped
					// to the accessible range, gives true from Tables.IsAvailable.
					bool flag = true;
					int selectionCount = view.SelectionCount;
					for (int i = 0; i < selectionCount; i++)
					{
						Reference selection = view.GetSelection(i);
						// Each selection is refined before the table test, so the check sees the
						// clipped bounds, not the raw selection.
						worksheet.RefineAccessibleRangeReference(ref selection);
						if (worksheet.Tables.IsAvailable(selection.Row, selection.Column, selection.Row2, selection.Column2))
						{
							flag = false;
							break;
						}
					}
					ribbonItem.Enabled = flag;
					return;
				}
			}
			else if (this.spreadControl.ActiveSheet.Models.Data is INameSupport)
			{
				ribbonItem.Enabled = true;
				return;
			}
			else
			{
				ribbonItem.Enabled = false;
				return;
			}
		}

		/// <summary>
		/// True when the active pivot table has any page field, or any row or column field that
		/// PivotTableHelper reports as filtered; false without a worksheet, without the AutoFilter
		/// result or without an active pivot table.
		/// </summary>
		private bool HasPivotFilters()
		{
			if (this.ActiveWorksheet == null || !this.IsWorksheetLocked(this.ActiveWorksheet, WorksheetLocks.AutoFilter))
			{
				return false;
			}
			else
			{
				IPivotTable pivotTable = this.ActivePivotTable;
				if (pivotTable == null)
				{
					return false;
				}
				else
				{
					// Page fields count as filters just by being present; row fields are scanned
					// before column fields, and scanning stops at the first hit.
					return (pivotTable.PageFields.Count > 0 || this.HasFilteredFields(pivotTable.RowFields) ? true : this.HasFilteredFields(pivotTable.ColumnFields));
				}
			}
		}

		/// <summary>
		/// Linear scan that returns at the first filtered field; an empty collection gives false.
		/// </summary>
		private bool HasFilteredFields(IPivotFields fields)
		{
			int count = fields.Count;
			for (int i = 0; i < count; i++)
			{
				if (PivotTables.PivotTableHelper.IsFiltered(fields[i]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Data-label regions and subtotal or total expand-collapse cells are excluded; every other
		/// pivot cell type counts as editable.
		/// </summary>
		private bool IsPivotCellEditable(GrapeCity.Spreadsheet.API.PivotTables.IPivotCell pivotCell)
		{
			GrapeCity.Spreadsheet.API.PivotTables.PivotCellType pivotCellType = pivotCell.PivotCellType;
			if (pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataLabelsRegion || pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.SubTotalExpandCollapse || pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.TotalExpandCollapse)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// True when the active sheet view's data model implements IGroupSupport; several groups
		/// below turn off when it does.
		/// </summary>
		private bool ContainsSlicers
		{
			get
			{
				return this.ActiveSheetView.Models.Data is IGroupSupport;
			}
		}

		/// <summary>
		/// Enables the Font group and mirrors the current font into its controls; the group is off
		/// whenever ContainsSlicers is true.
		/// </summary>
		private void UpdateFontGroup(CellStateEventArgs e, RibbonTabItem tab, ref StyleFormat styleFormat)
		{
			int num = tab.Groups.IndexOf("Font");
			if (num >= 0)
			{
				global::RibbonGroup2 group = tab.Groups[num];
				bool enabled = !this.ContainsSlicers;
				if (enabled)
				{
					// While an editor is open, only a rich text editor keeps the group enabled; in
					// read-only mode without an editor the group keeps its enabled value.
					Control editingControl2 = this.spreadControl.EditingControl2;
					if (editingControl2 != null)
					{
						enabled = editingControl2 is IRichTextEditor;
					}
					else if (!this.IsReadOnlyMode)
					{
						enabled = this.CanEditCells;
					}
				}
				// Assigns and tests in one step, so a disabled group gets no launcher or control
				// updates.
				if (group.Enabled = enabled)
				{
					group.LauncherEnabled = this.CanFormatAlignment;
					this.ApplyFontAttributes(e.Font, group, ref styleFormat);
					// Outside edit mode every disabled child of a toolbar item is enabled again;
					// only one level of nesting below the group is visited.
					if (!this.spreadControl.EditMode)
					{
						foreach (RibbonItem2 ribbonItem in group.Items)
						{
							ToolBarItem toolBarItem = ribbonItem as ToolBarItem;
							if (toolBarItem == null)
							{
								continue;
							}
							else
							{
								foreach (RibbonItem2 childItem in toolBarItem.Items)
								{
									if (childItem.Enabled)
									{
										continue;
									}
									childItem.Enabled = true;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies the attributes flagged in attributes from styleFormat.Font into the Font group's
		/// controls; FontAttributes.None changes nothing.
		/// </summary>
		private void ApplyFontAttributes(FontAttributes attributes, global::RibbonGroup2 group, ref StyleFormat styleFormat)
		{
			Worksheet worksheet = this.ActiveWorksheet;
			if (attributes != FontAttributes.None)
			{
				Font font = styleFormat.Font;
				if ((attributes & FontAttributes.Name) != FontAttributes.None)
				{
					string name = font.Name;
					if (string.IsNullOrEmpty(name))
					{
						// A missing or empty name shows the workbook's Normal style font name.
						name = worksheet.Workbook.Styles.NormalStyle.Font.Name;
					}
					this.SetComboText(group.Items, "Name", name);
				}
				if ((attributes & FontAttributes.Size) != FontAttributes.None)
				{
					// NaN shows the Normal style size, negative shows the magnitude with "+" (-11
					// gives "11+"), zero shows an empty box, positive values round to one decimal
					// away from zero (10.25 gives "10.3").
					string str = (double.IsNaN(font.Size) ? Math.Round(worksheet.Workbook.Styles.NormalStyle.Font.Size, 1, MidpointRounding.AwayFromZero).ToString() : (font.Size >= 0 ? (font.Size <= 0 ? "" : Math.Round(font.Size, 1, MidpointRounding.AwayFromZero).ToString()) : string.Concat(-font.Size, "+")));
					this.SetComboText(group.Items, "Size", str);
				}
				if ((attributes & FontAttributes.Bold) != FontAttributes.None)
				{
					this.SetItemCheckedByName(group.Items, "Bold", font.Bold);
				}
				if ((attributes & FontAttributes.Italic) != FontAttributes.None)
				{
					this.SetItemCheckedByName(group.Items, "Italic", font.Italic);
				}
				if ((attributes & FontAttributes.Underline) != FontAttributes.None)
				{
					SplitButton2 item = (SplitButton2)group.Items["Underline"];
					// The split button stands for single underline when its current icon equals
					// its first child's icon, otherwise double; it is pressed only when the font's
					// underline matches that style.
					UnderlineStyle underlineStyle = (item.IconSet[0] == ((ButtonControl)item.Items[0]).IconSet[0] ? UnderlineStyle.Single : UnderlineStyle.Double);
					item.Pressed = font.Underline == underlineStyle;
				}
			}
		}

		/// <summary>
		/// For shapes the Alignment group is always enabled and its buttons follow the shape
		/// alignment.
		/// </summary>
		private void UpdateShapeAlignmentGroup(ShapeStateEventArgs e, RibbonTabItem tab, ref StyleFormat styleFormat)
		{
			int num = tab.Groups.IndexOf("Alignment");
			if (num >= 0)
			{
				global::RibbonGroup2 group = tab.Groups[num];
				this.ApplyAlignmentAttributes(e.Alignment, group, ref styleFormat, true);
			}
		}

		/// <summary>
		/// Enables the Alignment group for cells, disabled during edit mode, and mirrors alignment,
		/// merge, indent and wrap state.
		/// </summary>
		private void UpdateAlignmentGroup(CellStateEventArgs e, RibbonTabItem tab, ref StyleFormat styleFormat)
		{
			int num = tab.Groups.IndexOf("Alignment");
			if (num >= 0)
			{
				global::RibbonGroup2 group = tab.Groups[num];
				bool enabled = !this.spreadControl.EditMode;
				if (group.Enabled = enabled)
				{
					bool canFormatAlignment = this.CanFormatAlignment;
					group.LauncherEnabled = canFormatAlignment;
					Worksheet worksheet = this.ActiveWorksheet;
					// flag needs CanEditCells, at least one of AllowEditing, the FormatCells
					// result or sorting not allowed, and no slicers.
					bool flag = (!this.CanEditCells || !(this.AllowEditing || this.IsWorksheetLocked(worksheet, WorksheetLocks.FormatCells) || !this.AllowSorting) ? false : !this.ContainsSlicers);
					this.ApplyAlignmentAttributes(e.Alignment, group, ref styleFormat, flag);
					if (flag)
					{
						if (RibbonItemCollection.TryFindByName<RibbonItem2>(group.Items, "Merge", out RibbonItem2 mergeItem))
						{
							// Merge also requires CanFormatAlignment and no merge restriction.
							bool flag1 = (!flag || !canFormatAlignment ? false : !this.IsMergeRestricted);
							enabled = flag1;
							mergeItem.Enabled = flag1;
							// A disabled merge button is always shown unpressed, whether it is a
							// split button or a toggle button.
							if (!enabled)
							{
								SplitButton2 splitButton = mergeItem as SplitButton2;
								if (splitButton != null)
								{
									splitButton.Pressed = false;
								}
								else
								{
									RibbonToggleButton2 toggleButton = mergeItem as RibbonToggleButton2;
									if (toggleButton != null)
									{
										toggleButton.Pressed = false;
									}
								}
							}
							else if (e.MergedCells)
							{
								// Only when the event reports merged-cell changes does the pressed
								// state follow the selection's MergeCells, false when there is no
								// selection.
								IRange selection = worksheet.Selection;
								bool flag2 = (selection != null ? selection.MergeCells : false);
								SplitButton2 splitButton1 = mergeItem as SplitButton2;
								if (splitButton1 != null)
								{
									splitButton1.Pressed = flag2;
								}
								else
								{
									RibbonToggleButton2 toggleButton1 = mergeItem as RibbonToggleButton2;
									if (toggleButton1 != null)
									{
										toggleButton1.Pressed = flag2;
									}
								}
							}
						}
						RibbonItemCollection2 items = group.Items;
						// A disabled Indent item is enabled again together with WrapText.
						if (RibbonItemCollection.TryFindByName<RibbonItem2>(items, "Indent", out RibbonItem2 indentItem) && !indentItem.Enabled)
						{
							indentItem.Enabled = true;
							this.SetNamedItemEnabled(items, "WrapText", true, null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the group's enabled state and, when enabled and attributes is not None, checks the
		/// button that matches each alignment.
		/// </summary>
		private void ApplyAlignmentAttributes(AlignmentAttributes attributes, global::RibbonGroup2 group, ref StyleFormat styleFormat, bool enabled)
		{
			// Writing Enabled here overrides any value the caller assigned to the group.
			group.Enabled = enabled;
			if (enabled)
			{
				bool canMergeCells = this.CanMergeCells;
				if (attributes != AlignmentAttributes.None)
				{
					Alignment alignment = styleFormat.Alignment;
					if ((attributes & AlignmentAttributes.HAlignment) != AlignmentAttributes.None)
					{
						// Left, Center and Right act as a radio set: the matching button is
						// checked and the other two cleared; General or any other value clears all
						// three.
						switch (alignment.HAlignment)
						{
							case HorizontalAlignment.Left:
							{
								this.SetItemCheckedByName(group.Items, "LeftAlign", true);
								this.SetItemCheckedByName(group.Items, "CenterAlign", false);
								this.SetItemCheckedByName(group.Items, "RightAlign", false);
								break;
							}
							case HorizontalAlignment.Center:
							{
								this.SetItemCheckedByName(group.Items, "CenterAlign", true);
								this.SetItemCheckedByName(group.Items, "LeftAlign", false);
								this.SetItemCheckedByName(group.Items, "RightAlign", false);
								break;
							}
							case HorizontalAlignment.Right:
							{
								this.SetItemCheckedByName(group.Items, "RightAlign", true);
								this.SetItemCheckedByName(group.Items, "LeftAlign", false);
								this.SetItemCheckedByName(group.Items, "CenterAlign", false);
								break;
							}
							default:
							{
								this.SetItemCheckedByName(group.Items, "LeftAlign", false);
								this.SetItemCheckedByName(group.Items, "CenterAlign", false);
								this.SetItemCheckedByName(group.Items, "RightAlign", false);
								break;
							}
						}
					}
					if ((attributes & AlignmentAttributes.VAlignment) != AlignmentAttributes.None)
					{
						switch (alignment.VAlignment)
						{
							case VerticalAlignment.Top:
							{
								this.SetItemCheckedByName(group.Items, "TopAlign", true);
								this.SetItemCheckedByName(group.Items, "MiddleAlign", false);
								this.SetItemCheckedByName(group.Items, "BottomAlign", false);
								break;
							}
							case VerticalAlignment.Center:
							{
								this.SetItemCheckedByName(group.Items, "MiddleAlign", true);
								this.SetItemCheckedByName(group.Items, "TopAlign", false);
								this.SetItemCheckedByName(group.Items, "BottomAlign", false);
								break;
							}
							case VerticalAlignment.Bottom:
							{
								this.SetItemCheckedByName(group.Items, "BottomAlign", true);
								this.SetItemCheckedByName(group.Items, "TopAlign", false);
								this.SetItemCheckedByName(group.Items, "MiddleAlign", false);
								break;
							}
							default:
							{
								this.SetItemCheckedByName(group.Items, "TopAlign", false);
								this.SetItemCheckedByName(group.Items, "MiddleAlign", false);
								this.SetItemCheckedByName(group.Items, "BottomAlign", false);
								break;
							}
						}
					}
					// With CanMergeCells the wrap toggle follows the style's WrapText; otherwise
					// Orientation is disabled and wrap comes from the active cell's type.
					if (canMergeCells)
					{
						if ((attributes & AlignmentAttributes.WrapText) != AlignmentAttributes.None && RibbonItemCollection.TryFindByName<RibbonItem2>(group.Items, "WrapText", out RibbonItem2 wrapTextItem))
						{
							RibbonToggleButton2 toggleButton = (RibbonToggleButton2)wrapTextItem;
							toggleButton.Pressed = alignment.WrapText;
						}
					}
					else
					{
						// This branch reads the FarPoint active cell, since only its cell type can
						// report word wrap here.
						FarPoint.Win.Spread.SheetView sheetView = this.spreadControl.ActiveSheet;
						this.SetNamedItemEnabled(group.Items, "Orientation", false, null);
						FarPoint.Win.Spread.Cell activeCell = sheetView.ActiveCell;
						if (activeCell != null)
						{
							IWordWrapSupport cellType = activeCell.CellType as IWordWrapSupport;
							if (cellType != null)
							{
								// A cell type supporting word wrap enables the WrapText toggle and
								// presses it to match; if the item is absent the method simply
								// returns.
								if (!RibbonItemCollection.TryFindByName<RibbonItem2>(group.Items, "WrapText", out RibbonItem2 wrapTextItem1))
								{
									return;
								}
								else
								{
									wrapTextItem1.Enabled = true;
									((RibbonToggleButton2)wrapTextItem1).Pressed = cellType.WordWrap;
									return;
								}
							}
						}
						// Reached when there is no active cell or its type does not support word
						// wrap.
						this.SetNamedItemEnabled(group.Items, "WrapText", false, null);
					}
				}
			}
		}

		/// <summary>
		/// Enables the Clipboard group and its Copy, Cut and Paste items; the group is looked up on
		/// the tab only when none is passed.
		/// </summary>
		private void UpdateClipboardGroup(RibbonTabItem tab, global::RibbonGroup2 group = null)
		{
			if (group == null)
			{
				int num = tab.Groups.IndexOf("Clipboard");
				if (num < 0)
				{
					return;
				}
				else
				{
					group = tab.Groups[num];
				}
			}
			// With drawing objects selected the group is always enabled; otherwise it needs
			// CanFormatAlignment.
			bool isDrawingSelected = this.HasChartSwitchIcon;
			bool flag = (!isDrawingSelected && this.CanFormatAlignment ? true : isDrawingSelected);
			if (group.Enabled = flag)
			{
				Control editingControl2 = this.spreadControl.EditingControl2;
				bool flag1 = editingControl2 != null;
				TextBoxBase textBoxBase = (flag1 ? this.FindEditableTextBox(editingControl2) : null);
				// With an editor open, copy and cut need an editable text box inside it; without
				// one they depend on the inverse of CanInsertComments.
				bool flag2 = (flag1 ? textBoxBase != null : !this.CanInsertComments);
				foreach (RibbonItem2 ribbonItem in group.Items)
				{
					string name = ribbonItem.Name;
					if (name == "Copy")
					{
						if (!isDrawingSelected)
						{
							this.SetItemEnabled(ribbonItem, flag2);
						}
						else
						{
							// For drawings, Copy follows whether any drawing object is selected,
							// while Cut checks the selected-shape count.
							this.SetItemEnabled(ribbonItem, this.ActiveWorksheet.Drawing.ContainsSelectedDrawingObjects);
						}
					}
					else if (name == "Cut")
					{
						if (!isDrawingSelected)
						{
							this.SetItemEnabled(ribbonItem, flag2);
						}
						else
						{
							this.SetItemEnabled(ribbonItem, ((IWorksheet)this.ActiveWorksheet).Shapes.SelectedShapes.Count > 0);
						}
					}
					else if (name == "Paste")
					{
						// Outside editing, Paste needs a worksheet, a selected drawing object when
						// drawings are in play, and then AllowEditing, rich clipboard turned off,
						// or ClipboardPasteCommand allowing execution.
						if (!flag1)
						{
							Worksheet worksheet = this.ActiveWorksheet;
							bool flag3 = worksheet != null && (!isDrawingSelected || worksheet.Drawing.ContainsSelectedDrawingObjects);
							this.SetItemEnabled(ribbonItem, flag3 && (this.AllowEditing || !this.spreadControl.Features.RichClipboard || ClipboardPasteCommand.CanExecute(worksheet)));
						}
						else
						{
							// Inside an editor, a rich text editor accepts the numeric clipboard
							// format, and a RichTextBox also accepts RTF.
							IRichTextEditor richTextEditor = editingControl2 as IRichTextEditor;
							if (richTextEditor != null)
							{
								bool flag4 = GrapeCity.Spreadsheet.Clipboard.IsAvailable(13);
								if (!flag4 && richTextEditor is RichTextBox)
								{
									flag4 = GrapeCity.Spreadsheet.Clipboard.IsAvailable("Rich Text Format");
								}
								this.SetItemEnabled(ribbonItem, flag4);
							}
							else if (textBoxBase != null)
							{
								// A plain text box checks only the numeric format; any other
								// editor leaves Paste as it was.
								this.SetItemEnabled(ribbonItem, GrapeCity.Spreadsheet.Clipboard.IsAvailable(13));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Depth-first search that returns the control itself if it is a writable TextBoxBase,
		/// otherwise the first writable one among its descendants; a read-only text box still has
		/// its children searched, and null means none found.
		/// </summary>
		private TextBoxBase FindEditableTextBox(Control control)
		{
			TextBoxBase textBoxBase = control as TextBoxBase;
			if (textBoxBase != null && !textBoxBase.ReadOnly)
			{
				return textBoxBase;
			}
			else
			{
				foreach (Control childControl in control.Controls)
				{
					textBoxBase = this.FindEditableTextBox(childControl);
					if (textBoxBase == null)
					{
						continue;
					}
					else
					{
						return textBoxBase;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Enables the Number group and sets the number-format combo to the category of the current
		/// number format.
		/// </summary>
		private void UpdateNumberGroup(CellStateEventArgs e, RibbonTabItem tab, ref StyleFormat styleFormat)
		{
			int num = tab.Groups.IndexOf("Number");
			if (num >= 0)
			{
				// The group requires CanEditCells, a true FormatCells result, no slicers and no
				// edit mode.
				bool flag = (!this.CanEditCells || !this.IsWorksheetLocked(this.ActiveWorksheet, WorksheetLocks.FormatCells) || this.ContainsSlicers ? false : !this.spreadControl.EditMode);
				global::RibbonGroup2 group = tab.Groups[num];
				if (group.Enabled = flag)
				{
					group.LauncherEnabled = this.CanFormatAlignment;
					if (RibbonItemCollection.TryFindByName<RibbonItem2>(group.Items, "NumberFormat", out RibbonItem2 numberFormatItem))
					{
						ComboBoxCore comboBox = (ComboBoxCore)numberFormatItem;
						IWorkbook workbook = this.spreadControl.AsWorkbook();
						// A format with no matching category puts the defaultFontName field's text
						// into the combo.
						if (FarPoint.Win.Spread.FormatCells.TryGetNumberFormatCategory(styleFormat.NumberFormat, workbook, out PredefinedNumberFormats predefinedNumberFormat))
						{
							int category = (int)predefinedNumberFormat;
							// Categories 4 and 5 are not selected by index; the combo text is set
							// to defaultThemeName instead.
							if (category == 4 || category == 5)
							{
								comboBox.Text = defaultThemeName;
								return;
							}
							else
							{
								// The enum value is used directly as the item index, so the
								// combo's items must follow the enum's order; IsUpdatingState is
								// true only during this assignment.
								this.IsUpdatingState = true;
								comboBox.SelectedIndex = category;
								this.IsUpdatingState = false;
								return;
							}
						}
						else
						{
							comboBox.Text = defaultFontName;
						}
					}
				}
			}
		}

		/// <summary>
		/// Enables the CellType group under the same editing and protection rule as the Alignment
		/// group, but not during edit mode, and then sets its launcher from CanFormatAlignment.
		/// </summary>
		private void UpdateCellTypeGroup(CellStateEventArgs e, RibbonTabItem tab, ref StyleFormat styleFormat)
		{
			int num = tab.Groups.IndexOf("CellType");
			if (num >= 0)
			{
				Worksheet worksheet = this.ActiveWorksheet;
				bool flag = (!this.CanEditCells || !(this.AllowEditing || this.IsWorksheetLocked(worksheet, WorksheetLocks.FormatCells) || !this.AllowSorting) ? false : !this.spreadControl.EditMode);
				global::RibbonGroup2 group = tab.Groups[num];
				if (group.Enabled = flag)
				{
					group.LauncherEnabled = this.CanFormatAlignment;
				}
			}
		}

		/// <summary>
		/// Enables the Styles group and its galleries from editing, protection and slicer state.
		/// </summary>
		private void UpdateStylesGroup(CellStateEventArgs e, RibbonTabItem tab, ref StyleFormat styleFormat)
		{
			int num = tab.Groups.IndexOf("Styles");
			if (num >= 0)
			{
				Worksheet worksheet = this.ActiveWorksheet;
				// flag needs CanEditCells, either the FormatCells result or sorting not allowed,
				// no slicers and no edit mode.
				bool flag = this.CanEditCells && (this.IsWorksheetLocked(worksheet, WorksheetLocks.FormatCells) || !this.AllowSorting) && !this.ContainsSlicers && !this.spreadControl.EditMode;
				global::RibbonGroup2 group = tab.Groups[num];
				// AllowEditing alone can keep the group enabled even when flag is false.
				if (group.Enabled = (flag ? true : this.AllowEditing))
				{
					bool canFormatAlignment = this.CanFormatAlignment;
					foreach (RibbonItem2 ribbonItem in group.Items)
					{
						string name = ribbonItem.Name;
						if (name == "ConditionalFormatting")
						{
							this.SetItemEnabled(ribbonItem, canFormatAlignment);
						}
						else if (name == "FormatAsTable")
						{
							// Format as Table also needs CanFormatAlignment and filtering not
							// disabled.
							this.SetItemEnabled(ribbonItem, canFormatAlignment & flag && !this.IsFilterDisabled);
						}
						else if (name == "CellStyles")
						{
							// A visible cell-styles gallery is also told to highlight the active
							// cell's style.
							this.SetItemEnabled(ribbonItem, flag);
							if (flag)
							{
								RibbonGallery2 gallery = (RibbonGallery2)ribbonItem;
								if (gallery.Visible)
								{
									((CellStylesUIViewControl)gallery.ItemsPanel.Control).ShowActiveCellStyle(true);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds Styles galleries after workbook-level changes: cell styles when styles change,
		/// table style galleries when theme colours or fonts change.
		/// </summary>
		private void UpdateWorkbookStylesGroup(WorkbookStateEventArgs e, RibbonTabItem tab)
		{
			int num = tab.Groups.IndexOf("Styles");
			if (num >= 0)
			{
				global::RibbonGroup2 group = tab.Groups[num];
				foreach (RibbonItem2 ribbonItem in group.Items)
				{
					string name = ribbonItem.Name;
					if (name == "CellStyles")
					{
						if (!e.Style && !e.Styles)
						{
							continue;
						}
						RibbonGallery2 gallery = (RibbonGallery2)ribbonItem;
						CellStylesUIViewControl itemsPanel = (CellStylesUIViewControl)gallery.ItemsPanel.Control;
						// The gallery's collection is regenerated from the spreadsheet control
						// before the active cell's style is shown again.
						itemsPanel.GenerateCollection(this.spreadControl, e.Styles);
						itemsPanel.ShowActiveCellStyle(true);
					}
					else if (name == "FormatAsTable")
					{
						if (!e.ThemeColors && !e.ThemeFonts)
						{
							continue;
						}
						this.RefreshTableStyleGalleries();
					}
				}
			}
		}

		/// <summary>
		/// Applies a vertical alignment to the current target and always reports success.
		/// </summary>
		private bool SetVerticalAlignment(BuiltInCommands command, object parameter)
		{
			StyleFormat styleFormat = StyleFormat.Empty;
			Alignment alignment = Alignment.Empty;
			// A non-null parameter must box a VerticalAlignment.
			if (parameter != null)
			{
				alignment.VAlignment = (VerticalAlignment)parameter;
			}
			else
			{
				// Without a parameter, the workbook set's default vertical alignment is used when
				// CanMergeCells is true; otherwise the fixed cast value 255 is applied.
				alignment.VAlignment = (!this.CanMergeCells ? (VerticalAlignment)255 : Styles.DefaultAlignment(this.Workbook.WorkbookSet).VAlignment);
			}
			styleFormat.Alignment = alignment;
			this.ApplyStyleFormat(ref styleFormat);
			return true;
		}

		/// <summary>
		/// Applies a horizontal alignment, General when the parameter is null; the result is always
		/// true.
		/// </summary>
		private bool SetHorizontalAlignment(BuiltInCommands command, object parameter)
		{
			StyleFormat styleFormat = StyleFormat.Empty;
			Alignment alignment = Alignment.Empty;
			alignment.HAlignment = (parameter != null ? (HorizontalAlignment)parameter : HorizontalAlignment.General);
			styleFormat.Alignment = alignment;
			this.ApplyStyleFormat(ref styleFormat);
			return true;
		}

		/// <summary>
		/// Shifts the indent of every selected range by one level through the undo manager,
		/// returning the command's Success.
		/// </summary>
		private bool ChangeIndent(BuiltInCommands command, object parameter)
		{
			// Only IncreaseIndent raises the indent; every other command lowers it by one.
			bool arg = command == BuiltInCommands.IncreaseIndent;
			IWorksheet worksheet = this.ActiveWorksheet;
			FormatCellsActionCommand formatCellsActionCommand = FormatCellsActionCommand.InsertIndent(worksheet, UIHelper.GetExecutionSelections(worksheet), (arg ? 1 : -1));
			return this.spreadControl.UndoManager.Execute(formatCellsActionCommand).Success;
		}

		/// <summary>
		/// Adds or removes one decimal place on the selections through the undo manager and returns
		/// whether it succeeded.
		/// </summary>
		private bool ChangeDecimalPlaces(BuiltInCommands command, object parameter)
		{
			bool flag = command == BuiltInCommands.IncreaseDecimal;
			IWorksheet worksheet = this.ActiveWorksheet;
			// The boolean passed is true only for IncreaseDecimal.
			FormatCellsActionCommand formatCellsActionCommand = FormatCellsActionCommand.IncreaseDecimal(worksheet, UIHelper.GetExecutionSelections(worksheet), flag);
			return this.spreadControl.UndoManager.Execute(formatCellsActionCommand).Success;
		}

		/// <summary>
		/// Runs an AutoSum command for the function given in the parameter on the active worksheet,
		/// through the undo manager.
		/// </summary>
		private bool InsertAutoSum(BuiltInCommands command, object parameter)
		{
			Worksheet worksheet = this.ActiveWorksheet;
			// The parameter is cast straight to BuiltinFunction with no check.
			BuiltinFunction builtinFunction = (BuiltinFunction)parameter;
			Command autoSumCommand = AutoSumCommand.Create(worksheet, builtinFunction, true);
			return this.spreadControl.UndoManager.Execute(autoSumCommand).Success;
		}
	}
}
