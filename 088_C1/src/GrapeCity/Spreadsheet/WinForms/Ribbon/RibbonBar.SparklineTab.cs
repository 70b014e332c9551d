/*
 * Draws the sparkline style previews in the ribbon gallery, builds the "Group" panel of the
 * sparkline tab, and keeps the tab's controls in step with the active worksheet. State changes
 * arrive through OnSparklineStateChanged, which decides whether to refresh at all. When it does,
 * it calls RefreshSparklineTab, which runs five updaters in a fixed order: group commands, type
 * toggles, point check boxes, style selection and group state. Several menu handlers read colours
 * and flags from the first sparkline group of the active cell and from the current selections.
 * Each style preset is carried through the ribbon as a tuple of preset and tooltip format string.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using FarPoint.Win.Spread.Controls;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	public partial class RibbonBar
	{
		#region Events

		/// <summary>
		/// Paints one preset preview using the preset's colours, but the chart type and show flags
		/// of the active cell's first sparkline group, so the gallery reflects what applying the
		/// preset would look like.
		/// </summary>
		private void DrawSparklinePreview(object sender, C1.Win.Ribbon.DrawItemEventArgs e)
		{
			Graphics graphics = e.Graphics;
			// Scale factor relative to 96 DPI; at 144 DPI it is 1.5, and every pixel offset below
			// is multiplied by it.
			float scale = graphics.DpiX / 96.0f;

			// Item2 of this tuple is the tooltip format string later filled in by
			// UpdateStyleTooltips; only Item1 is needed for drawing.
			var presetInfo = (Tuple<SparklineCommand.SparklineStylePreset, string>)((RibbonItem)e.Item.Tag).TagData;
			SparklineCommand.SparklineStylePreset preset = presetInfo.Item1;
			SparklineSetting presetSetting = SparklineCommand.GetSparklineStylePreset(preset);
			Color seriesColor = presetSetting.SeriesColor;

			IWorkbook workbook = spreadControl.AsWorkbook();
			ColorManager colorManager = workbook.WorkbookSet.ColorManager;
			ISparklineGroups sparklineGroups = workbook.ActiveSheet.ActiveCell.SparklineGroups;
			// With no sparkline group on the active cell nothing is drawn, not even the item
			// frame, because the return skips DrawItemFrame.
			if (sparklineGroups.Count == 0)
			{
				return;
			}

			// Only the first group's flags are used even when the active cell belongs to several
			// groups.
			var activeSetting = (SparklineSetting)workbook.ActiveSheet.ActiveCell.SparklineGroups[0];
			bool showHigh = activeSetting.ShowHigh;
			bool showLow = activeSetting.ShowLow;
			bool showFirst = activeSetting.ShowFirst;
			bool showLast = activeSetting.ShowLast;
			bool showNegative = activeSetting.ShowNegative;
			bool showMarkers = activeSetting.ShowMarkers;
			SparkType sparkType = sparklineGroups[0].Type;

			System.Drawing.Rectangle bounds = e.Bounds;
			if (sparkType == SparkType.Line)
			{
				// Line preview box: at scale 1.5 the height is 18.5 × 1.5 = 27.75, rounded to 28;
				// the box is then centred in the item bounds.
				int width = (int)Math.Round(IconSize * scale, MidpointRounding.AwayFromZero);
				int height = (int)Math.Round(18.5 * scale, MidpointRounding.AwayFromZero);
				int left = bounds.X + (bounds.Width - width) / 2;
				int top = bounds.Y + (bounds.Height - height) / 2;
				// Marker side rounds away from zero, so scale 1 gives 2.5 → 3 with half 1, and
				// scale 1.5 gives 3.75 → 4 with half 2.
				int markerSize = (int)Math.Round(2.5 * scale, MidpointRounding.AwayFromZero);
				int markerHalf = markerSize / 2;
				// Six fixed points form the zigzag; every offset is relative to the first point,
				// and negative y offsets move upward. The start is inset by half a marker, so the
				// first marker stays inside the box.
				int x1 = left + markerHalf;
				int y1 = top + (int)Math.Round(9f * scale, MidpointRounding.AwayFromZero) + markerHalf;
				int x2 = x1 + (int)Math.Round(4f * scale, MidpointRounding.AwayFromZero);
				int y2 = y1 + (int)Math.Round(5.5 * scale, MidpointRounding.AwayFromZero);
				int x3 = x1 + (int)Math.Round(8.5 * scale, MidpointRounding.AwayFromZero);
				int y3 = y1 + (int)Math.Round((-3.5) * scale, MidpointRounding.AwayFromZero);
				int x4 = x1 + (int)Math.Round(17.5 * scale, MidpointRounding.AwayFromZero);
				int y4 = y1 + (int)Math.Round(9f * scale, MidpointRounding.AwayFromZero);
				int x5 = x1 + (int)Math.Round(25.5 * scale, MidpointRounding.AwayFromZero);
				int y5 = y1 + (int)Math.Round((-8f) * scale, MidpointRounding.AwayFromZero);
				// The last point is placed at the right edge of the box, inset by half a marker,
				// instead of at a scaled offset, so the line always spans the full width.
				int x6 = x1 + (width - 1) - markerHalf;
				int y6 = y1 + (int)Math.Round((-3.5) * scale, MidpointRounding.AwayFromZero);

				// Anti-aliasing is switched on only for the line segments and restored before the
				// markers are filled, so markers are drawn with the caller's smoothing mode.
				SmoothingMode oldSmoothingMode = graphics.SmoothingMode;
				graphics.SmoothingMode = SmoothingMode.AntiAlias;

				// スパークライン描画
				Pen pen = new Pen(System.Drawing.Color.FromArgb(colorManager.ToArgbColor(workbook, presetSetting.SeriesColor).ToArgb()), Math.Max(1f, 0.75f * scale));
				// The segments join the points in order; the pen width set just above is 0.75 ×
				// scale but never below 1 pixel.
				graphics.DrawLine(pen, x1, y1, x2, y2);
				graphics.DrawLine(pen, x2, y2, x3, y3);
				graphics.DrawLine(pen, x3, y3, x4, y4);
				graphics.DrawLine(pen, x4, y4, x5, y5);
				graphics.DrawLine(pen, x5, y5, x6, y6);
				pen.Dispose();

				graphics.SmoothingMode = oldSmoothingMode;

				// Showing markers implies every special point, so all six point markers are filled
				// below.
				if (showMarkers)
				{
					showHigh = true;
					showLow = true;
					showNegative = true;
					showFirst = true;
					showLast = true;
				}

				// The brush exists only when some marker will be drawn. Each fill below is guarded
				// by a flag that makes hasMarker true, so the null brush is never used. Markers
				// take the series colour, not the preset's marker colours.
				bool hasMarker = showMarkers || showHigh || showLow || showNegative || showFirst || showLast;
				SolidBrush markerBrush = hasMarker ? new SolidBrush(System.Drawing.Color.FromArgb(colorManager.ToArgbColor(workbook, seriesColor).ToArgb())) : null;

				// 有効ポイントのうち、該当するポイントのマーカーをブラシで塗り潰す
				if (showFirst)
				{
					// Each flag has a fixed point. First is point 1, Negative is point 2 (below
					// the start), Markers is point 3, Low is point 4 (lowest), High is point 5
					// (highest) and Last is point 6.
					graphics.FillRectangle(markerBrush, x1 - markerHalf, y1 - markerHalf, markerSize, markerSize);
				}
				if (showNegative)
				{
					graphics.FillRectangle(markerBrush, x2 - markerHalf, y2 - markerHalf, markerSize, markerSize);
				}
				if (showMarkers)
				{
					graphics.FillRectangle(markerBrush, x3 - markerHalf, y3 - markerHalf, markerSize, markerSize);
				}
				if (showLow)
				{
					graphics.FillRectangle(markerBrush, x4 - markerHalf, y4 - markerHalf, markerSize, markerSize);
				}
				if (showHigh)
				{
					graphics.FillRectangle(markerBrush, x5 - markerHalf, y5 - markerHalf, markerSize, markerSize);
				}
				if (showLast)
				{
					graphics.FillRectangle(markerBrush, x6 - markerHalf, y6 - markerHalf, markerSize, markerSize);
				}
				// Disposes the brush only in the case where it was created.
				if (hasMarker)
				{
					markerBrush.Dispose();
				}
			}
			else
			{
				// Column and win/loss previews draw 14 bars. At scale 1 each bar is 3 px wide with
				// a 1 px gap, giving a step of 4 and a total width of 14 × 4 − 1 = 55. The bars
				// are centred horizontally and hang from a baseline at the vertical middle.
				int barWidth = (int)Math.Round(3 * scale, MidpointRounding.AwayFromZero);
				int barGap = (int)Math.Round(1 * scale, MidpointRounding.AwayFromZero);
				int barStep = barWidth + barGap;
				int totalWidth = 14 * barStep - barGap;
				int x = bounds.X + (bounds.Width - totalWidth) / 2;
				int baseLine = bounds.Y + bounds.Height / 2;

				float[] values;
				int highIndex;
				int lowIndex;
				if (sparkType == SparkType.Column)
				{
					// Fixed sample data for column previews; index 2 (17.5) is the maximum and
					// index 5 (−13) the minimum.
					values = new[] { 11.0f, 7.0f, 17.5f, 8.5f, -7.0f, -13.0f, -5.0f, -3.0f, -7.0f, 13.0f, 7.0f, 10.5f, -7.0f, 11.0f };
					highIndex = 2;
					lowIndex = 5;
				}
				else
				{
					// Any type other than Line or Column uses these equal-magnitude ±7.5 values,
					// with high and low fixed at indices 11 and 3.
					values = new[] { 7.5f, -7.5f, -7.5f, -7.5f, 7.5f, 7.5f, -7.5f, 7.5f, 7.5f, 7.5f, 7.5f, 7.5f, -7.5f, 7.5f };
					highIndex = 11;
					lowIndex = 3;
				}

				// Set brush.
				for (int index = 0; index < values.Length; index++)
				{
					// Bar heights are rounded like the other offsets: at scale 1, 17.5 becomes 18
					// and −7 stays −7.
					int barHeight = (int)Math.Round(values[index] * scale, MidpointRounding.AwayFromZero);

					// Colour precedence: the first, high and last indices are tested before sign,
					// so they never take the negative colour. Among negative bars the low colour
					// overrides the negative colour; at index 5 with both flags set, the column
					// preview shows LowColor.
					Color barColor = seriesColor;
					if (index == 0)
					{
						if (showFirst)
						{
							barColor = presetSetting.FirstColor;
						}
					}
					else if (index == highIndex)
					{
						if (showHigh)
						{
							barColor = presetSetting.HighColor;
						}
					}
					else if (index == values.Length - 1)
					{
						if (showLast)
						{
							barColor = presetSetting.LastColor;
						}
					}
					else if (values[index] < 0)
					{
						if (showNegative)
						{
							barColor = presetSetting.NegativeColor;
						}

						if (index == lowIndex)
						{
							if (showLow)
							{
								barColor = presetSetting.LowColor;
							}
						}
					}

					SolidBrush barBrush = new SolidBrush(System.Drawing.Color.FromArgb(colorManager.ToArgbColor(workbook, barColor).ToArgb()));
					// Positive bars end on the baseline row itself (top = baseLine − (h − 1));
					// negative bars start one row below it, so the two directions never overlap.
					if (barHeight > 0)
					{
						graphics.FillRectangle(barBrush, x, baseLine - (barHeight - 1), barWidth, barHeight);
					}
					else
					{
						graphics.FillRectangle(barBrush, x, baseLine + 1, barWidth, -barHeight);
					}
					barBrush.Dispose();

					x += barStep;
				}
			}

			// The frame is drawn last so it sits on top of the preview.
			DrawItemFrame(e);
		}

		/// <summary>
		/// Enables the Markers entry only when the selection contains a line sparkline. It then
		/// recolours the icon of each point-colour submenu from the active cell's first group. The
		/// code assumes the active cell has at least one sparkline group.
		/// </summary>
		private void UpdateMarkerMenu(object sender, EventArgs e)
		{
			var menu = (RibbonMenu)sender;
			menu.Items["Markers"].Enabled = HasLineSparklineSelected();

			var items = menu.Items;

			SparklineGroup sparklineGroup = (SparklineGroup)ActiveWorksheet.ActiveCell.SparklineGroups[0];
			for (int index = 0, count = items.Count; index < count; index++)
			{
				Color color;
				switch (items[index].Name)
				{
					case "Negative":
						color = sparklineGroup.NegativeColor;
						break;
					case "Markers":
						color = sparklineGroup.MarkersColor;
						break;
					case "High":
						color = sparklineGroup.HighColor;
						break;
					case "Low":
						color = sparklineGroup.LowColor;
						break;
					case "First":
						color = sparklineGroup.FirstColor;
						break;
					case "Last":
						color = sparklineGroup.LastColor;
						break;
					// Items without a point-colour name are skipped, leaving their icons
					// unchanged.
					default:
						continue;
				}

				// Each named item is cast to RibbonMenu, so every entry with one of these names
				// must be a submenu.
				RibbonColorPicker.UpdateIconColor((RibbonMenu)items[index], color, null);
			}
		}

		/// <summary>
		/// Hosted colour-set selectors are set to the active group's series colour. The Weight
		/// entry is enabled only while a line sparkline is selected; other entries are left alone.
		/// </summary>
		private void SyncColorPicker(object sender, EventArgs e)
		{
			var colorPicker = (RibbonColorPicker)sender;
			foreach (RibbonItem item in colorPicker.Items)
			{
				var host = item.NativeItem as global::RibbonControlHost2;
				if (host != null)
				{
					var selector = (ColorSetSelector)host.Control;

					// カラーセットの色を更新
					SparklineGroup sparklineGroup = (SparklineGroup)ActiveWorksheet.ActiveCell.SparklineGroups[0];
					selector.SelectedColor = sparklineGroup.SeriesColor;
				}
				else if (item.Name == "Weight")
				{
					item.Enabled = HasLineSparklineSelected();
				}
			}
		}

		/// <summary>
		/// Walks every selection range and its non-empty sparkline cells and returns true at the
		/// first one whose group is a line type. It returns false when there are no selections or
		/// no line sparklines.
		/// </summary>
		private bool HasLineSparklineSelected()
		{
			var selections = ActiveWorksheet.View.GetSelections(false);
			foreach (var selection in selections)
			{
				var sparklines = ActiveWorksheet.Sparklines.EnumerateNonEmptyItems(selection.Row, selection.Column, selection.Row2, selection.Column2);
				foreach (var sparkline in sparklines)
				{
					SparklineGroup sparklineGroup = sparkline.Value.Group;
					if (sparklineGroup.Type == SparkType.Line)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Builds the "Group" panel with the Axis menu, Group and Ungroup buttons and the Clear
		/// split button, then appends it to the tab.
		/// </summary>
		private void CreateSparklineGroup2(RibbonTab tab, global::RibbonResourceManager resources)
		{
			// Group
			var group = new RibbonGroup("Group");
			group.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.SparklinesLine, RibbonIconItem.SmallIconSize);

			// Axis
			var axisMenu = new RibbonMenu("Axis");
			axisMenu.AddItem(new RibbonLabel("Horizontal"));

			// GeneralAxis and DateAxis share a toggle group and cannot be released by clicking, so
			// they behave as a radio pair. Each sends its own name as the command parameter, so
			// renaming a button changes what the command receives.
			var toggleButton = new RibbonToggleButton("GeneralAxis");
			toggleButton.CommandName = "SparklineAxisType";
			toggleButton.CommandParameter = toggleButton.Name;
			toggleButton.CanDepress = false;
			toggleButton.ToggleGroupName = "AxisType";
			axisMenu.AddItem(toggleButton);

			toggleButton = new RibbonToggleButton("DateAxis");
			toggleButton.CommandName = "SparklineAxisType";
			toggleButton.CommandParameter = toggleButton.Name;
			toggleButton.CanDepress = false;
			toggleButton.ToggleGroupName = "AxisType";
			axisMenu.AddItem(toggleButton);

			axisMenu.AddSeparator();

			// ShowAxis and PlotDataRTL are independent on/off toggles with no command parameter.
			toggleButton = new RibbonToggleButton("ShowAxis");
			toggleButton.CommandName = "SparklineShowAxis";
			axisMenu.AddItem(toggleButton);

			toggleButton = new RibbonToggleButton("PlotDataRTL");
			toggleButton.CommandName = "SparklineRightToLeft";
			axisMenu.AddItem(toggleButton);

			axisMenu.AddItem(new RibbonLabel("VerticalMin"));

			// The three minimum options share one command and differ only in the SparkScale value
			// they pass; the maximum options below follow the same pattern in their own toggle
			// group.
			toggleButton = new RibbonToggleButton("MinAutomatic");
			toggleButton.CommandName = "SparklineVerticalMinValue";
			toggleButton.CommandParameter = SparkScale.Single;
			toggleButton.CanDepress = false;
			toggleButton.ToggleGroupName = "VerticalMin";
			axisMenu.AddItem(toggleButton);

			toggleButton = new RibbonToggleButton("MinSame");
			toggleButton.CommandName = "SparklineVerticalMinValue";
			toggleButton.CommandParameter = SparkScale.Group;
			toggleButton.CanDepress = false;
			toggleButton.ToggleGroupName = "VerticalMin";
			axisMenu.AddItem(toggleButton);

			toggleButton = new RibbonToggleButton("MinCustom");
			toggleButton.CommandName = "SparklineVerticalMinValue";
			toggleButton.CommandParameter = SparkScale.Custom;
			toggleButton.CanDepress = false;
			toggleButton.ToggleGroupName = "VerticalMin";
			axisMenu.AddItem(toggleButton);

			axisMenu.AddItem(new RibbonLabel("VerticalMax"));

			toggleButton = new RibbonToggleButton("MaxAutomatic");
			toggleButton.CommandName = "SparklineVerticalMaxValue";
			toggleButton.CommandParameter = SparkScale.Single;
			toggleButton.CanDepress = false;
			toggleButton.ToggleGroupName = "VerticalMax";
			axisMenu.AddItem(toggleButton);

			toggleButton = new RibbonToggleButton("MaxSame");
			toggleButton.CommandName = "SparklineVerticalMaxValue";
			toggleButton.CommandParameter = SparkScale.Group;
			toggleButton.CanDepress = false;
			toggleButton.ToggleGroupName = "VerticalMax";
			axisMenu.AddItem(toggleButton);

			toggleButton = new RibbonToggleButton("MaxCustom");
			toggleButton.CommandName = "SparklineVerticalMaxValue";
			toggleButton.CommandParameter = SparkScale.Custom;
			toggleButton.CanDepress = false;
			toggleButton.ToggleGroupName = "VerticalMax";
			axisMenu.AddItem(toggleButton);

			group.Add(axisMenu);

			// グループ化
			var groupButton = new RibbonButton("Group");
			groupButton.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.ArrangeGroup, RibbonIconItem.SmallIconSize);
			groupButton.CommandName = "SparklineGroup";
			group.Add(groupButton);

			// Group解除
			var ungroupButton = new RibbonButton("Ungroup");
			ungroupButton.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.UngroupShapes, RibbonIconItem.SmallIconSize);
			ungroupButton.CommandName = "SparklineUngroup";
			group.Add(ungroupButton);

			// スパークライン削除
			var clearButton = new RibbonSplitButton("Clear");
			clearButton.ReadyFlag = false;
			clearButton.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.ClearCells);
			clearButton.CommandName = "SparklineClear";

			var clearItem = new RibbonButton("Sparklines");
			clearItem.CommandName = "SparklineClear";
			clearItem.UseSameIconAsParent = true;
			clearButton.AddItem(clearItem);

			clearItem = new RibbonButton("Groups");
			clearItem.UseSameIconAsParent = true;
			clearItem.CommandName = "SparklineClearGroup";
			clearButton.AddItem(clearItem);

			group.Add(clearButton);

			tab.Groups.Add(group);
		}

		#endregion;

		#region Public Events

		/// <summary>
		/// A tab that is not showing only has its state invalidated, so the refresh waits until it
		/// is selected. On a protected sheet, when layout editing is not allowed or sorting is
		/// allowed, the tab is put into BeginUpdate and not refreshed. IsUpdatingState is true for
		/// the whole refresh that follows.
		/// </summary>
		private void OnSparklineStateChanged(StateEventArgs e)
		{
			global::RibbonTabItem tab = FindTabContainer(RibbonTabType.Sparkline, true);

			if (!tab.Selected)
			{
				((RibbonTab)tab.Tag).InvalidateState();
				return;
			}

			Worksheet worksheet = ActiveWorksheet;
			if (worksheet.ProtectionMode != ProtectionMode.None)
			{
				if (!CanEditLayout || AllowSorting)
				{
					((RibbonTab)tab.Tag).BeginUpdate();
					return;
				}
			}
			((RibbonTab)tab.Tag).EndUpdate(false);

			IsUpdatingState = true;
			// A full refresh also rebuilds the gallery tooltips. Worksheet events refresh only on
			// a selection change. Cell events refresh when a sparkline changed, or when the active
			// cell moved and TryUpdateCache reports true for the new cell.
			if (e.RefreshAll)
			{
				RefreshSparklineTab(tab);
				RefreshStyleGallery(tab);
			}
			else
			{
				var worksheetArgs = e as WorksheetStateEventArgs;
				if (worksheetArgs != null)
				{
					if (worksheetArgs.Selection)
					{
						RefreshSparklineTab(tab);
					}
				}
				else
				{
					var cellArgs = e as CellStateEventArgs;
					if (cellArgs != null)
					{
						if (cellArgs.Sparkline)
						{
							RefreshSparklineTab(tab);
						}
						else if (cellArgs.ActiveCellChanged)
						{
							FarPoint.Win.Spread.SheetView sheetView = spreadControl.ActiveSheet;
							int row;
							int column;
							worksheet.View.GetActiveCell(out row, out column);
							if (((RibbonTab)tab.Tag).TryUpdateCache(sheetView, row, column))
							{
								RefreshSparklineTab(tab);
							}
						}
					}
				}
			}

			IsUpdatingState = false;
		}

		#endregion;

		#region Private Methods

		/// <summary>
		/// Updates the gallery selection only while the Style group is enabled, comparing it
		/// against the active cell's first sparkline group.
		/// </summary>
		private void UpdateStyleSelection(global::RibbonTabItem tab)
		{
			int index = tab.Groups.IndexOf("Style");
			global::RibbonGroup2 group = tab.Groups[index];
			if (group.Enabled)
			{
				SparklineGroup sparklineGroup = (SparklineGroup)ActiveWorksheet.ActiveCell.SparklineGroups[0];
				SelectMatchingStyle(group, sparklineGroup);
			}
		}

		private void SelectMatchingStyle(global::RibbonGroup2 group, SparklineGroup sparklineGroup)
		{
			global::RibbonGallery2 gallery;
			if (RibbonItemCollection.TryFindByName<global::RibbonGallery2>(group.Items, "Style", out gallery))
			{
				// With more than one selection range no single style applies, so the gallery
				// selection is cleared.
				if (ActiveWorksheet.View.SelectionCount > 1)
				{
					gallery.SelectedIndex = -1;
					return;
				}

				// Each preset's enum value is used as its gallery index, so the enum order must
				// match the gallery item order from Preset1 to Preset36. Items before the
				// match are cleared and items after it are left as they are. With no match, every
				// item in this range is cleared.
				for (var preset = SparklineCommand.SparklineStylePreset.Preset1; preset <= SparklineCommand.SparklineStylePreset.Preset36; preset++)
				{
					if (MatchesStylePreset(sparklineGroup, preset))
					{
						gallery.Items[(int)preset].Selected = true;
						return;
					}

					gallery.Items[(int)preset].Selected = false;
				}
			}
		}

		/// <summary>
		/// A preset matches only if all seven colours are equal; show flags and chart type are not
		/// compared. The first mismatch returns false.
		/// </summary>
		private bool MatchesStylePreset(SparklineGroup sparklineGroup, SparklineCommand.SparklineStylePreset preset)
		{
			SparklineSetting presetSetting = SparklineCommand.GetSparklineStylePreset(preset);
			if (presetSetting.SeriesColor.Equals(sparklineGroup.SeriesColor))
			{
				if (presetSetting.NegativeColor.Equals(sparklineGroup.NegativeColor))
				{
					if (presetSetting.MarkersColor.Equals(sparklineGroup.MarkersColor))
					{
						if (presetSetting.FirstColor.Equals(sparklineGroup.FirstColor))
						{
							if (presetSetting.LastColor.Equals(sparklineGroup.LastColor))
							{
								if (presetSetting.HighColor.Equals(sparklineGroup.HighColor))
								{
									if (presetSetting.LowColor.Equals(sparklineGroup.LowColor))
									{
										// 全てのスタイル要素が一致した場合に true を返します。
										return true;
									}
								}
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Only the tooltips are rebuilt here; the gallery selection is handled by
		/// UpdateStyleSelection.
		/// </summary>
		private void RefreshStyleGallery(global::RibbonTabItem tab)
		{
			int index = tab.Groups.IndexOf("Style");
			global::RibbonGroup2 group = tab.Groups[index];

			// Style
			global::RibbonGallery2 gallery;
			if (RibbonItemCollection.TryFindByName<global::RibbonGallery2>(group.Items, "Style", out gallery))
			{
				UpdateStyleTooltips(gallery.Items);
			}
		}

		/// <summary>
		/// Fills each gallery tooltip by formatting the preset's string with a colour display name.
		/// It uses the low colour when the preset shows low or negative points, and the series
		/// colour otherwise.
		/// </summary>
		private void UpdateStyleTooltips(global::GalleryItemCollection items)
		{
			ColorManager colorManager = Workbook.WorkbookSet.ColorManager;
			foreach (global::GalleryItemModel item in items)
			{
				var galleryItem = (RibbonGalleryItem)item.Tag;
				var presetInfo = (Tuple<SparklineCommand.SparklineStylePreset, string>)((RibbonItem)galleryItem).TagData;
				SparklineCommand.SparklineStylePreset preset = presetInfo.Item1;
				SparklineSetting presetSetting = SparklineCommand.GetSparklineStylePreset(preset);

				System.Drawing.Color lowColor = System.Drawing.Color.FromArgb(colorManager.ToArgbColor(Workbook, presetSetting.LowColor).ToArgb());
				System.Drawing.Color seriesColor = System.Drawing.Color.FromArgb(colorManager.ToArgbColor(Workbook, presetSetting.SeriesColor).ToArgb());
				string colorName = presetSetting.ShowLow || presetSetting.ShowNegative ? ColorExtentions.GetColorDisplayName(lowColor) : ColorExtentions.GetColorDisplayName(seriesColor);

				item.ToolTip = string.Format(presetInfo.Item2, colorName);
			}
		}

		/// <summary>
		/// Runs when a drop-down opens and returns early when there is no active worksheet. Switch
		/// is enabled from the active sparkline group's IsSwitchable; EditSingle is enabled when
		/// exactly one sparkline is selected. Other entries are not touched.
		/// </summary>
		private void UpdateSparklineMenuItems(object sender, EventArgs e)
		{
			Worksheet worksheet = ActiveWorksheet;
			if (worksheet == null)
			{
				return;
			}

			var dropDown = (global::DropDownBase)sender;
			global::RibbonItemCollection2 items = dropDown.Items;
			for (int index = 0, count = items.Count; index < count; index++)
			{
				global::RibbonItem2 item = items[index];
				switch (item.Name)
				{
					case "Switch":
						GrapeCity.Spreadsheet.ISparklineGroup sparklineGroup;
						GrapeCity.Spreadsheet.ISparkline sparkline;
						TryGetActiveSparkline(out sparklineGroup, out sparkline);
						SetItemEnabled(item, ((GrapeCity.Spreadsheet.SparklineGroup)sparklineGroup).IsSwitchable());
						break;
					case "EditSingle":
						int row;
						int column;
						SetItemEnabled(item, SparklineCommand.IsSingleSparklineSelected(worksheet, out row, out column, worksheet.View.GetSelections(true)));
						break;
				}
			}
		}

		/// <summary>
		/// The style selection runs after the type buttons, which may have just resized the gallery
		/// items for the chosen type.
		/// </summary>
		private void RefreshSparklineTab(global::RibbonTabItem tab)
		{
			UpdateSparklineGroupCommands(tab);
			UpdateSparklineTypeButtons(tab);
			UpdateSparklinePointButtons(tab);
			UpdateStyleSelection(tab);
			UpdateSparklineGroupState(tab);
		}

		/// <summary>
		/// Enables the first drop-down of the "Sparkline" group only when the selected range holds
		/// exactly one sparkline group. An empty selection list falls back to the active cell as a
		/// one-cell reference.
		/// </summary>
		private void UpdateSparklineGroupCommands(global::RibbonTabItem tab)
		{
			int index = tab.Groups.IndexOf("Sparkline");
			if (index < 0)
			{
				return;
			}

			RibbonGroup group = (RibbonGroup)tab.Groups[index].Tag;
			if (group.Enabled)
			{
				Worksheet worksheet = ActiveWorksheet;
				var dropDown = (RibbonDropDownBase)group.Items[0];

				Reference[] selections = worksheet.View.GetSelections(true);
				if (selections.Length == 0)
				{
					int row, column;
					worksheet.View.GetActiveCell(out row, out column);
					selections = new[] { new Reference(row, column, row, column) };
				}

				SetItemEnabled(dropDown.DropDownCore, worksheet.Range(selections).SparklineGroups.Count == 1);
			}
		}

		/// <summary>
		/// Finds the single type shared by every sparkline group; mixed types, or no groups at all,
		/// leave it null, so no type toggle is pressed.
		/// </summary>
		private void UpdateSparklineTypeButtons(global::RibbonTabItem tab)
		{
			int index = tab.Groups.IndexOf("Sparklines");
			if (index < 0)
			{
				return;
			}

			RibbonGroup group = (RibbonGroup)tab.Groups[index].Tag;
			if (group.Enabled)
			{
				bool first = true;
				SparkType? commonType = null;

				foreach (ISparklineGroup sparklineGroup in EnumerateSparklineGroups())
				{
					if (first)
					{
						commonType = sparklineGroup.Type;
						first = false;
					}
					else if (commonType != sparklineGroup.Type)
					{
						commonType = null;
						break;
					}
				}

				foreach (RibbonItem item in group.Items)
				{
					var toggleButton = item as RibbonToggleButton;
					if (toggleButton != null)
					{
						object parameter = item.CommandParameter;
						// Only toggles whose parameter is a SparkType equal to the shared type are
						// pressed; a null shared type never matches.
						bool pressed = parameter is SparkType && (SparkType)parameter == commonType;
						toggleButton.Pressed = pressed;
						if (pressed)
						{
							index = tab.Groups.IndexOf("Style");

							// Style
							global::RibbonGallery2 gallery;
							if (index >= 0 && RibbonItemCollection.TryFindByName<global::RibbonGallery2>(tab.Groups[index].Items, "Style", out gallery))
							{
								// Line previews use 40-pixel items with vertical spacing, other
								// types use 72 × 56 items. The resize is skipped once the gallery
								// has been sized and the width already fits: switching from column
								// to win/loss keeps width 72, so nothing changes, TagData
								// included.
								int itemWidth = commonType == SparkType.Line ? 40 : 72;
								var ribbonGallery = (RibbonGallery)gallery.Tag;
								if (ribbonGallery.TagData != null)
								{
									if (gallery.ItemSize.Width == itemWidth)
									{
										continue;
									}
								}

								ribbonGallery.TagData = commonType;
								if (commonType == SparkType.Line)
								{
									gallery.ItemSize = new System.Drawing.Size(40, IconSize);
									gallery.ItemSpacing = new System.Drawing.Size(0, 12);
								}
								else
								{
									gallery.ItemSize = new System.Drawing.Size(72, 56);
									gallery.ItemSpacing = System.Drawing.Size.Empty;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Combines the show flags of every group into three states: each flag starts from the
		/// first group and becomes null as soon as any later group differs. Three groups with High
		/// visible, hidden and visible give null.
		/// </summary>
		private void UpdateSparklinePointButtons(global::RibbonTabItem tab)
		{
			int index = tab.Groups.IndexOf("Show");
			if (index < 0)
			{
				return;
			}

			global::RibbonGroup2 group = tab.Groups[index];
			if (group.Enabled)
			{
				bool first = true;
				bool? high = null;
				bool? low = null;
				bool? negative = null;
				bool? firstPoint = null;
				bool? lastPoint = null;
				bool? markers = null;
				bool hasLine = false;

				foreach (ISparklineGroup sparklineGroup in EnumerateSparklineGroups())
				{
					if (sparklineGroup.Type == SparkType.Line)
					{
						hasLine = true;
					}

					if (first)
					{
						high = sparklineGroup.Points.Highpoint.Visible;
						low = sparklineGroup.Points.Lowpoint.Visible;
						negative = sparklineGroup.Points.Negative.Visible;
						firstPoint = sparklineGroup.Points.Firstpoint.Visible;
						lastPoint = sparklineGroup.Points.Lastpoint.Visible;
						markers = sparklineGroup.Points.Markers.Visible;
						first = false;
					}
					else
					{
						if (high.HasValue)
						{
							if (sparklineGroup.Points.Highpoint.Visible != high.Value)
							{
								high = null;
							}
						}
						if (low.HasValue)
						{
							if (sparklineGroup.Points.Lowpoint.Visible != low.Value)
							{
								low = null;
							}
						}
						if (negative.HasValue)
						{
							if (sparklineGroup.Points.Negative.Visible != negative.Value)
							{
								negative = null;
							}
						}
						if (firstPoint.HasValue)
						{
							if (sparklineGroup.Points.Firstpoint.Visible != firstPoint.Value)
							{
								firstPoint = null;
							}
						}
						if (lastPoint.HasValue)
						{
							if (sparklineGroup.Points.Lastpoint.Visible != lastPoint.Value)
							{
								lastPoint = null;
							}
						}
						if (markers.HasValue)
						{
							if (sparklineGroup.Points.Markers.Visible != markers.Value)
							{
								markers = null;
							}
						}
					}
				}

				// Every item in the Show group is cast to CheckBoxItem. Mixed (null) flags are
				// shown unchecked, and Markers is enabled only when at least one group is a line
				// sparkline.
				foreach (global::RibbonItem2 item in group.Items)
				{
					var checkBox = (global::CheckBoxItem)item;
					switch (item.Name)
					{
						case "High":
							checkBox.Checked = high ?? false;
							break;
						case "Low":
							checkBox.Checked = low ?? false;
							break;
						case "Negative":
							checkBox.Checked = negative ?? false;
							break;
						case "First":
							checkBox.Checked = firstPoint ?? false;
							break;
						case "Last":
							checkBox.Checked = lastPoint ?? false;
							break;
						case "Markers":
							checkBox.Checked = markers ?? false;
							checkBox.Enabled = hasLine;
							break;
					}
				}
			}
		}

		#endregion;

	}
}
