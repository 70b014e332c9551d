/*
 * Builds the ribbon's Sparkline tab and the Slicer tab's style gallery, groups and command
 * handlers, and paints the owner-drawn slicer style previews. CreateSparklineTab adds its groups
 * in a fixed order and then applies resources, patching some text by group position. Slicer
 * previews are sized by ComputeSlicerItemMetrics and painted by DrawSlicerStyleItem through
 * DrawStylePreview and DrawBorderLine. Slicer state flows from UpdateSlicerState to
 * UpdateSlicerGroups and UpdateSlicerGroupValues, which read the current selection through
 * GetSelectedSlicers. The Set and Show handlers run slicer commands through the control's
 * UndoManager and report whether they succeeded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Extensions;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.UI;
using static GrapeCity.Spreadsheet.Commands.SparklineCommand;
using C1.Win.Ribbon;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	public partial class RibbonBar
	{
		#region Sparkline

		/// <summary>
		/// Adds the five groups, then applies resources. Groups[1] is the group added second, by
		/// CreateSparklineDataGroup, so reordering these calls would retitle a different group.
		/// </summary>
		RibbonTab CreateSparklineTab(RibbonResourceManager loader)
		{
			var tab = new RibbonTab(RibbonTabType.Sparkline, "Sparkline");
			var group = CreateSparklineGroup(tab, loader);
			CreateSparklineDataGroup(tab, loader);
			CreateSparklineShowGroup(tab, loader);
			CreateSparklineStyleGroup(tab, loader);
			CreateSparklineGroup2(tab, loader);

			// A null loader is replaced only here, after the groups are built, so the resource
			// text below always has a source.
			if (loader == null)
				loader = CreateRibbonResources();
			var core = tab.Core;
			loader.ApplyTabResources(core);
			core.Groups[1].Text = loader.GetString("Sparkline.Type.Text");
			// EditGroup copies the Edit button's tooltip, so this must come after
			// ApplyTabResources has set that tooltip.
			var button = (RibbonDropDownBase)group.Items["Edit"];
			button.Items["EditGroup"].ToolTip = button.ToolTip;
			return tab;
		}

		/// <summary>
		/// The Edit split button's own click and its EditGroup item both send SparklineEditData
		/// with true, and EditSingle sends it with false. Its menu also holds the hidden/empty-cell
		/// and switch row/column commands.
		/// </summary>
		RibbonGroup CreateSparklineGroup(RibbonTab tab, RibbonResourceManager loader)
		{
			var group = new RibbonGroup("Sparkline");
			group.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.Sparkline, RibbonIconItem.LargeIconSize);

			var edit = new RibbonSplitButton("Edit");
			// The menu items are refreshed by UpdateSparklineMenuItems each time the drop-down
			// opens, not when they are built.
			edit.Core.DropDown += UpdateSparklineMenuItems;
			edit.IsSuspended = true;

			var edit2 = new RibbonButton("EditGroup");
			edit2.UseSameIconAsParent = true;
			edit.AddItem(edit2);

			var edit1 = new RibbonButton("EditSingle");
			edit.AddItem(edit1);

			edit.CommandName = edit2.CommandName = edit1.CommandName = "SparklineEditData";
			edit.CommandParameter = edit2.CommandParameter = true;
			edit1.CommandParameter = false;

			edit.AddSeparator();
			edit.AddItem(new RibbonButton("HiddenEmpty") { CommandName = "SparklineHiddenDisplay" });

			var button = new RibbonButton("Switch");
			button.CommandName = "SparklineSwitchRowColumn";
			button.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.SwitchData);
			edit.AddItem(button);

			group.Add(edit);

			tab.Groups.Add(group);
			return group;
		}

		/// <summary>
		/// The loader argument is not used. The group comes from the CreateSparklineGroup(bool)
		/// overload.
		/// </summary>
		void CreateSparklineDataGroup(RibbonTab tab, RibbonResourceManager loader)
		{
			var group = CreateSparklineGroup(true);
			tab.Groups.Add(group);
		}

		/// <summary>
		/// Each check box is bound to the command that toggles one kind of highlighted sparkline
		/// point.
		/// </summary>
		void CreateSparklineShowGroup(RibbonTab tab, RibbonResourceManager loader)
		{
			var group = new RibbonGroup("Show");
			group.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.Sparkline, RibbonIconItem.LargeIconSize);

			var button = new RibbonCheckBox("High");
			button.CommandName = "SparklineHighPoint";
			group.Add(button);

			button = new RibbonCheckBox("Low");
			button.CommandName = "SparklineLowPoint";
			group.Add(button);

			button = new RibbonCheckBox("Negative");
			button.CommandName = "SparklineNegativePoints";
			group.Add(button);

			button = new RibbonCheckBox("First");
			button.CommandName = "SparklineFirstPoint";
			group.Add(button);

			button = new RibbonCheckBox("Last");
			button.CommandName = "SparklineLastPoint";
			group.Add(button);

			button = new RibbonCheckBox("Markers");
			button.CommandName = "SparklineMarkers";
			group.Add(button);

			tab.Groups.Add(group);
		}

		/// <summary>
		/// Builds a gallery of the style presets, a line-colour picker that also holds the weight
		/// gallery, and a menu of marker colours, each routed to its own handler.
		/// </summary>
		void CreateSparklineStyleGroup(RibbonTab tab, RibbonResourceManager loader)
		{
			var group = new RibbonGroup("Style");
			group.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.ShapeOutline, RibbonIconItem.LargeIconSize);

			var gallery = new RibbonGallery("Style");
			gallery.CommandName = "ChangeSparklineStyle";

			gallery.VisibleItems = 6;
			gallery.NativeGallery.OwnerDraw = true;
			gallery.NativeGallery.DrawItem += DrawSparklinePreview;
			var items = gallery.Items;
			// Steps through the enum's underlying values from Preset1 to Preset36 inclusive. The
			// numeric value is also the index that GetSparklineStyleToolTip splits into ranges.
			for (var n = SparklineStylePreset.Preset1; n <= SparklineStylePreset.Preset36; n++)
			{
				var item = new RibbonGalleryItem(n.ToString());
				var setting = GetSparklineStylePreset(n);
				var toolTip = GetSparklineStyleToolTip(loader, setting, (int)n);
				item.CommandParameter = n;
				// Each item carries its preset and its tooltip text, so UpdateStyleTooltips gets
				// both from the gallery items.
				item.TagData = new Tuple<SparklineStylePreset, string>(n, toolTip);
				items.Add(item);
			}
			UpdateStyleTooltips(gallery.NativeGallery.Items);
			group.Add(gallery);

			var color = new RibbonColorPicker("SparklineColor", true);
			color.IsShowText = false;
			color.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.ShapeOutline, RibbonIconItem.SmallIconSize);
			color.DropDown += SyncColorPicker;
			color.MoreColorsText = loader.GetString("ShapeFormat.WordArtStyles.Outline.MoreColors.Text");
			// Opaque black is the picker's starting colour and its initial command parameter.
			var black = Color.FromArgb(unchecked((int)0xFF000000));
			color.CommandParameter = black;
			color.SetCommandColor(black, Workbook);
			CreateWeightGallery(color, loader, "ChangeSparklineStyle");

			group.Add(color);

			var menu = new RibbonMenu("MarkerColor");
			menu.DropDown += UpdateMarkerMenu;
			menu.IsShowText = false;
			// The "more colors" text comes from a freshly created resource manager rather than
			// from loader.
			var moreColorsText = CreateRibbonResources().GetString("ShapeFormat.WordArtStyles.Outline.MoreColors.Text");
			menu.AddItem(new ThemedColorMenu("Negative", OnMarkerColorChanged, null, null, moreColorsText));
			menu.AddItem(new ThemedColorMenu("Markers", OnMarkerColorChanged, null, null, moreColorsText));
			menu.AddSeparator();
			menu.AddItem(new ThemedColorMenu("High", OnMarkerColorChanged, null, null, moreColorsText));
			menu.AddItem(new ThemedColorMenu("Low", OnMarkerColorChanged, null, null, moreColorsText));
			menu.AddItem(new ThemedColorMenu("First", OnMarkerColorChanged, null, null, moreColorsText));
			menu.AddItem(new ThemedColorMenu("Last", OnMarkerColorChanged, null, null, moreColorsText));

			// Only entries that are RibbonMenu instances get the outline icon, so the separator is
			// passed over by the type test.
			var childItems = menu.Items;
			for (int i = 0, end = childItems.Count; i < end; i++)
			{
				if (childItems[i] is RibbonMenu subMenu)
				{
					subMenu.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.ShapeOutline, RibbonIconItem.SmallIconSize);
				}
			}

			group.Add(menu);

			tab.Groups.Add(group);
		}

		/// <summary>
		/// Composes a tooltip from the index. index % 6 + 1 is the colour number; below 24 is
		/// accent, 24 to 29 is dark, and the rest is colourful. The overlay is darker below 12,
		/// none from 12 to 17, and lighter from 18 to 23.
		/// </summary>
		string GetSparklineStyleToolTip(RibbonResourceManager loader, SparklineSetting setting, int index)
		{
			var template = loader.GetString("Sparkline.Style.Style.SparklineStyle.ToolTip");
			string type;
			var colorIndexText = (index % 6 + 1).ToString();
			if (index < 24)
			{
				type = loader.GetString("Sparkline.Style.Style.SparklineStyleAccent.Text");
			}
			else if (index < 30)
			{
				type = loader.GetString("Sparkline.Style.Style.SparklineStyleDark.Text");
			}
			else
			{
				type = loader.GetString("Sparkline.Style.Style.SparklineStyleColorful.Text");
			}
			var overlayText = string.Empty;
			if (index < 12)
			{
				overlayText = loader.GetString("Sparkline.Style.Style.Darker");
			}
			else if (index < 18)
			{
				overlayText = loader.GetString("Sparkline.Style.Style.NoDarkOrLight");
			}
			else if (index < 24)
			{
				overlayText = loader.GetString("Sparkline.Style.Style.Lighter");
			}
			// Percent is 50 below 6, 25 from 6 to 11, and otherwise 40. Only the darker and
			// lighter overlays use it.
			var percent = 40;
			if (index < 6)
			{
				percent = 50;
			}
			else if (index < 12)
			{
				percent = 25;
			}
			// "{0}" is passed as an argument, so the result keeps a literal {0} slot for the item
			// name.
			var itemName = "{0}";
			// Example: index 7 gives colour "2", accent, and the darker text formatted with 25.
			// Index 26 gives colour "#3", dark, and an empty overlay.
			if (index < 12 || index > 17 && index < 24)
			{
				overlayText = string.Format(overlayText, percent);
			}
			else
			{
				colorIndexText = "#" + colorIndexText;
			}
			return string.Format(template, itemName, type, colorIndexText, overlayText);

		}
		#endregion

		#region Slicer

		/// <summary>
		/// Custom table styles flagged as available slicer styles come first under the Custom
		/// heading. Every BuiltInSlicerStyles value follows. Custom items store the style name in
		/// TagData and built-in items store the enum, and DrawSlicerStyleItem depends on that
		/// difference.
		/// </summary>
		RibbonGallery CreateSlicerStyleGallery(RibbonResourceManager loader)
		{
			var gallery = new RibbonGallery("SlicerStyles");
			gallery.CommandName = "ApplySlicerStyle";
			gallery.ShowImage = false;
			gallery.UseOriginSizeAsKey = true;

			var items = gallery.Items;
			gallery.VisibleItems = 8;
			gallery.NativeGallery.OwnerDraw = true;
			gallery.NativeGallery.DrawItem += DrawSlicerStyleItem;
			// The item size is in scale-independent units. The out values are not used here.
			gallery.ItemSize = ComputeSlicerItemMetrics(
				DPIUtils.ScaleFactor,
				out var padding,
				out var lineHeight,
				out var space);
			var w = spreadControl.AsWorkbook();
			var styles = w.TableStyles;
			var sp = styles.CustomStyleStartIndex;
			var l = styles.Count;
			// Custom styles occupy indexes from CustomStyleStartIndex up to Count, so the loop
			// runs only when that range is not empty.
			if (sp < l)
			{
				var text = loader.GetString("TableDesign.TableStyles.Custom");
				for (; sp != l; sp++)
				{
					var ts = styles[sp];
					if (ts.ShowAsAvailableSlicerStyle)
					{
						var item = new RibbonGalleryItem(ts.Name);
						item.TagData = ts.Name;
						item.GroupName = text;
						items.Add(item);
					}
				}
			}

			var text2 = loader.GetString("TableDesign.TableStyles.Light");
			var slicerStyleToolTipText = loader.GetString("Slicer.SlicerStyles.SlicerStyleLight.ToolTip");
			var i = 1;
			// The heading starts as Light. At SlicerStyleDark1 it switches to Dark once, and
			// numbering restarts at 1, so every later value is labelled dark.
			foreach (var s in (BuiltInSlicerStyles[])Enum.GetValues(typeof(BuiltInSlicerStyles)))
			{
				if (s == BuiltInSlicerStyles.SlicerStyleDark1)
				{
					text2 = loader.GetString("TableDesign.TableStyles.Dark");
					slicerStyleToolTipText = loader.GetString("Slicer.SlicerStyles.SlicerStyleDark.ToolTip");
					i = 1;
				}
				var item = new RibbonGalleryItem(styles[s].Name);
				item.TagData = s;
				item.GroupName = text2;
				var str = ColorExtentions.GetTableStyleColorName(spreadControl.AsWorkbook(), (TableStyle)w.TableStyles[s], false, false);
				// Example tooltip: "<colour name>, <light style text> 3" for the third light
				// style.
				item.ToolTip = str + ", " + slicerStyleToolTipText + " " + i++;
				items.Add(item);
			}

			return gallery;
		}

		/// <summary>
		/// Runs only when HasChartSwitchIcon is set. Every graphic frame among the objects being
		/// processed is cast to a slicer, and the parameter's text is the action applied to them
		/// all.
		/// </summary>
		bool ExecuteSlicerAction(BuiltInCommands cmd, object parameter)
		{
			if (HasChartSwitchIcon)
			{
				var drawing = ActiveWorksheet.Drawing;
				var slicers = new List<Slicers.ISlicer>();
				var shapes = drawing.GetProcessingDrawingObjects();
				var h = shapes.Length;
				for (var i = 0; i < h; i++)
				{
					if (shapes[i].Type == Drawing.ShapeType.GraphicFrame)
					{
						slicers.Add((Slicers.Slicer)((GraphicFrame)shapes[i]).GraphicObject);
					}
				}

				var command = GrapeCity.Spreadsheet.Commands.SlicerActionsCommand.Apply(slicers.ToArray(), parameter.ToString());
				return spreadControl.UndoManager.Execute(command).Success;
			}

			return false;
		}

		Size ComputeSlicerItemMetrics(
			float scale,
			out int padding,
			out int lineHeight,
			out int space)
		{
			// Rounding is away from zero. At scale 1.5, space becomes 2 and width 62+12=74, which
			// returns as 49; height 88 returns as 59.
			padding = (int)Math.Round(4 * scale, MidpointRounding.AwayFromZero);
			space = (int)Math.Round(1 * scale, MidpointRounding.AwayFromZero);
			lineHeight = (int)Math.Round(8 * scale, MidpointRounding.AwayFromZero);
			var width = (int)Math.Round(41 * scale, MidpointRounding.AwayFromZero);
			width += padding * 2;
			// The height is a header line with a space above and below, four item rows of line
			// plus space each, two more spaces, and padding top and bottom.
			var height = lineHeight + space * 2 + (lineHeight + space) * 4 + space * 2 + padding * 2;
			return new Size(
				(int)Math.Round(width / scale, MidpointRounding.AwayFromZero),
				(int)Math.Round(height / scale, MidpointRounding.AwayFromZero));
		}

		/// <summary>
		/// The scale comes from the Graphics DPI over 96, so the metrics match the pixels being
		/// drawn. The inner rectangle is the item bounds shrunk by padding.
		/// </summary>
		void DrawSlicerStyleItem(object sender, DrawItemEventArgs e)
		{
			var g = e.Graphics;
			var scale = g.DpiX / 96;
			_ = ComputeSlicerItemMetrics(scale, out var padding, out var lineHeight, out var space);
			var r = e.Bounds;
			r.Inflate(-padding, -padding);
			DrawItemFrame(e, true);
			var workbook = spreadControl.AsWorkbook();
			var model = (GalleryItemModel)e.Item;
			var rgi = (RibbonGalleryItem)model.Tag;
			TableStyle tableStyle;
			var styleName = rgi.TagData;
			// A built-in enum tag looks up the style by type, and any other tag looks it up by its
			// string name.
			if (styleName is BuiltInSlicerStyles builtInType)
			{
				tableStyle = (TableStyle)workbook.TableStyles[builtInType];
			}
			else
			{
				tableStyle = (TableStyle)workbook
					.TableStyles[rgi.TagData.ToString()];
			}

			var diff = tableStyle[TableStyleElementType.WholeTable].Formatting;

			// A sign space of -1 draws the whole-table fill and borders with no text strokes.
			DrawStylePreview(g, r, lineHeight, -1, diff);

			diff = tableStyle[TableStyleElementType.HeaderRow].Formatting;
			var itemSignSpace = space * 2;
			// The header band is one line tall plus a space above and below. Its strokes are
			// indented by that same amount on each side.
			var rect = new Rectangle(r.X, r.Y, r.Width, lineHeight + itemSignSpace);
			DrawStylePreview(g, rect, lineHeight, itemSignSpace, diff);

			// The four item rows start one space below the header, are inset by itemSignSpace on
			// both sides, and step down by line plus space.
			var r11 = new Rectangle(rect.X + itemSignSpace, rect.Bottom + space, rect.Width - itemSignSpace * 2, lineHeight);
			var elements = new[] {
				TableStyleElementType.SelectedItemWithData,
				TableStyleElementType.SelectedItemWithNoData,
				TableStyleElementType.UnselectedItemWithData,
				TableStyleElementType.UnselectedItemWithNoData
			};
			for (var i = 0; i < 4; i++)
			{
				diff = tableStyle[elements[i]].Formatting;
				DrawStylePreview(g, r11, lineHeight, 0, diff);
				r11.Y += lineHeight + space;
			}
		}

		/// <summary>
		/// Paints the fill, then the four border sides with a shared pen, then three short strokes
		/// in the font colour when signSpace is zero or more. A positive signSpace narrows the
		/// stroke area on both sides.
		/// </summary>
		void DrawStylePreview(Graphics g, Rectangle r, int lineHeight, int signSpace, DifferentialFormat df)
		{
			var workbook = spreadControl.AsWorkbook();
			var fill = df.Fill;
			if (!fill.IsEmpty())
			{
				var b = fill.ToGdiBrush(workbook, ref r, out var needDispose);
				if (b != null)
				{
					g.FillRectangle(b, r);
					if (needDispose)
					{
						b.Dispose();
					}
				}
			}

			var x = r.X;
			var y = r.Y;
			// Right-1 and Bottom-1 keep the border lines inside the rectangle.
			var right = r.Right - 1;
			var bottom = r.Bottom - 1;

			var border = df.Border;
			// The running line starts as Empty. A pen is created only when a side's colour differs
			// from the previous one, and it is disposed once after all four sides.
			var blankLine = BorderLine.Empty;
			System.Drawing.Pen p = null;
			DrawBorderLine(g, x, y, right, y, ref blankLine, border.Top, ref p);
			DrawBorderLine(g, x, y, x, bottom, ref blankLine, border.Left, ref p);
			DrawBorderLine(g, x, bottom, right, bottom, ref blankLine, border.Bottom, ref p);
			DrawBorderLine(g, right, y, right, bottom, ref blankLine, border.Right, ref p);
			p?.Dispose();

			if (signSpace >= 0)
			{
				if (signSpace != 0)
				{
					r.X += signSpace;
					r.Width -= signSpace * 2;
				}
				var foreColor = df.Font.Color;
				if (!foreColor.IsEmpty())
				{
					y = r.Y + ((r.Height - 1) / 2);
					var width = r.Width;
					var parts = width - lineHeight * 3;
					p = new System.Drawing.Pen(foreColor.ToGdiColor(workbook));
					for (var i = 0; i < 3; i++)
					{
						x = r.X + (int)Math.Round((parts / 4.0) * (i + 1), MidpointRounding.AwayFromZero) + (lineHeight * i);
						g.DrawLine(p, x, y, x + lineHeight - 1, y);
					}
					p.Dispose();
				}
			}
		}

		/// <summary>
		/// The pen is replaced only when the colour changes. While sides match the Empty starting
		/// line, p stays null and nothing is drawn.
		/// </summary>
		private void DrawBorderLine(Graphics g, int startX, int startY, int endX, int endY, ref BorderLine currentLine, BorderLine cellBorderLine, ref System.Drawing.Pen p)
		{
			if (!currentLine.Color.Equals(cellBorderLine.Color))
			{
				p?.Dispose();
				currentLine = cellBorderLine;
				var lineColor = currentLine.Color.ToGdiColor(spreadControl.AsWorkbook());
				p = new System.Drawing.Pen(lineColor);
			}
			if (p != null)
			{
				g.DrawLine(p, startX, startY, endX, endY);
			}
		}

		/// <summary>
		/// The arrange buttons are shared, with resource keys taken from the PageLayout base.
		/// </summary>
		RibbonGroup CreateSlicerArrangeGroup(RibbonTab tab, RibbonResourceManager loader)
		{
			var group = new RibbonGroup("Arrange");
			group.ResourceKeyBase = "PageLayout";

			AddArrangeButtons(group, loader);

			tab.Groups.Add(group);
			return group;
		}

		/// <summary>
		/// The Columns box sits at index 0, so the boxes appended by AddCropAndSizeItems are read
		/// at indexes 1 and 2 and rebound to slicer commands.
		/// </summary>
		void CreateButtonsGroup(RibbonTab tab, RibbonResourceManager loader)
		{
			var group = new RibbonGroup("Buttons");

			var column = new RibbonNumericBox("Columns");
			column.CommandName = "SlicerColumnsCount";
			column.LargeIcon = false;
			column.IsSuspended = true;
			column.Minimum = 1;
			// The column count is limited to 1 through 20000.
			column.Maximum = 20000;
			group.Add(column);

			AddCropAndSizeItems(group, loader, false);
			var rowheight = (RibbonNumericBox)group.Items[1];
			rowheight.CommandName = "SlicerButtonHeight";
			rowheight.IsSuspended = false;
			rowheight.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.PictureSize, RibbonIconItem.SmallIconSize);
			var colwidth = (RibbonNumericBox)group.Items[2];
			colwidth.CommandName = "SlicerButtonWidth";
			colwidth.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.PictureWidth, RibbonIconItem.SmallIconSize);

			tab.Groups.Add(group);
		}
		
		void CreateSlicerSizeGroup(RibbonTab tab, RibbonResourceManager loader)
		{
			var group = new RibbonGroup("Size");
			group.ResourceKeyBase = "PictureFormat";
			group.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.PictureSize);

			AddCropAndSizeItems(group, loader, false);

			tab.Groups.Add(group);
		}

		/// <summary>
		/// An unselected tab is only invalidated, to refresh later. The groups are refreshed for
		/// slicer shape-state events or for RefreshAll, with IsUpdatingState raised for the
		/// duration.
		/// </summary>
		void UpdateSlicerState(StateEventArgs args)
		{
			var tab = FindTabContainer(RibbonTabType.Slicer, true);
			var rTab = (RibbonTab)tab.Tag;

			if (!tab.Selected)
			{
				rTab.InvalidateState();
				return;
			}

			IsUpdatingState = true;

			var sheet = ActiveWorksheet;
			if (sheet != null)
			{
				tab.Enabled = true;
				if (args is ShapeStateEventArgs shapeStateEventArgs)
				{
					if (shapeStateEventArgs.Slicer)
					{
						UpdateSlicerGroups(tab);
					}
				}
				else if (args.RefreshAll)
				{
					UpdateSlicerGroups(tab);
				}
			}
			else
			{
				tab.Enabled = false;
			}

			IsUpdatingState = false;
		}

		/// <summary>
		/// A graphic frame counts as a slicer. A group with selected children is searched
		/// recursively, and that call writes the same otherSelect flag. Any other shape type sets
		/// otherSelect.
		/// </summary>
		List<Slicers.Slicer> GetSelectedSlicers(Drawing.Shape[] shapes,out bool otherSelect)
		{
			otherSelect = false;
			var slicers = new List<Slicers.Slicer>();
			var length = shapes.Length;
			for (var i = 0; i < length; i++)
			{
				var shape = shapes[i];
				switch (shape.Type)
				{
					case ShapeType.Group:
						var group = (ICompositeShape)shapes[i];
						if (group.ContainsSelectedChild())
						{
							slicers.AddRange(GetSelectedSlicers(group.GetSelectedChilds(), out otherSelect));
						}
						break;
					case ShapeType.GraphicFrame:
						slicers.Add((Slicers.Slicer)((GraphicFrame)shape).GraphicObject);
						break;
					default:
						otherSelect = true;
						break;
				}
			}

			return slicers;
		}
		
		/// <summary>
		/// The odd variable names hold the "Slicer", "SlicerStyles" and "Buttons" groups. Arrange
		/// and Size are updated immediately as they are found.
		/// </summary>
		void UpdateSlicerGroups(RibbonTabItem tab)
		{
			global::RibbonGroup2 c1DocumentLayout = null;
			global::RibbonGroup2 header = null;
			global::RibbonGroup2 footer = null;
			foreach (global::RibbonGroup2 item in tab.Groups)
			{
				switch (item.Name)
				{
					case "Slicer":
						c1DocumentLayout = item;
						break;
					case "SlicerStyles":
						header = item;
						break;
					case "Arrange":
						UpdateArrangeGroup(tab, item);
						break;
					case "Buttons":
						footer = item;
						break;
					case "Size":
						UpdateSizeGroup(tab);
						break;
				}
			}

			UpdateSlicerGroupValues(c1DocumentLayout, footer, header);
		}

		/// <summary>
		/// Indexes slict[0] when the caption or style group is present, so at least one slicer must
		/// be selected. The caption is shown only if every caption matches ignoring case; otherwise
		/// it is null.
		/// </summary>
		void UpdateSlicerGroupValues(global::RibbonGroup2 group, global::RibbonGroup2 footer, global::RibbonGroup2 style)
		{
			var drawing = ActiveWorksheet.Drawing;
			var shape = drawing.SelectedDrawingObjects;
			List<Slicers.Slicer> slict = GetSelectedSlicers(shape, out var otherSelect);
			var length = slict.Count;
			if (group != null)
			{
				var caption = ((Slicers.ISlicer)slict[0]).Caption;
				for (var i = 1; i < length; i++)
				{
					if (!string.Equals(caption, ((Slicers.ISlicer)slict[i]).Caption, StringComparison.OrdinalIgnoreCase))
					{
						caption = null;
						break;
					}
				}
				((RibbonTextBoxItem)group.Items["Caption"]).Text = caption;
			}
			if (footer != null)
			{
				UpdateSlicerButtonsState(footer,slict, otherSelect);
			}
			// The gallery item whose name equals the first slicer's style name is selected.
			if (style != null && RibbonItemCollection.TryFindByName<RibbonGallery2>(style.Items, "SlicerStyles", out var ge))
			{
				var styleName = ((Slicers.ISlicer)slict[0]).Style.Name;
				for (int i = 0, end = ge.Items.Count; i < end; i++)
				{
					if (ge.Items[i].Name == styleName)
					{
						ge.Items[i].Selected = true;
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// A selection that includes a non-slicer shape disables the whole group. Otherwise each
		/// value keeps the first slicer's setting until another slicer differs. For example,
		/// slicers with 1 and 2 columns leave the Columns box empty.
		/// </summary>
		void UpdateSlicerButtonsState(global::RibbonGroup2 footer,List<Slicers.Slicer> slict, bool otherSelect)
		{
			if (otherSelect)
			{
				footer.Enabled = false;
				return;
			}
			footer.Enabled = true;
			Slicers.ISlicer slicer = slict[0];
			int? columns = slicer.NumberOfColumns;
			double? heigth = slicer.RowHeight;
			double? width = slicer.ColumnWidth;
			int end = slict.Count;
			for (var itemIndex = 1; itemIndex < end; itemIndex++)
			{
				slicer = slict[itemIndex];
				if (columns.HasValue)
				{
					if (columns.Value != slicer.NumberOfColumns)
					{
						columns = null;
					}
				}
				if (heigth.HasValue)
				{
					if (heigth.Value != slicer.RowHeight)
					{
						heigth = null;
					}
				}
				if (width.HasValue)
				{
					if (width.Value != slicer.ColumnWidth)
					{
						width = null;
					}
				}
			}
			var item = (RibbonNumericBoxItem)footer.Items["Columns"];
			if (columns.HasValue)
			{
				item.Value = columns.Value;
			}
			else
			{
				item.ValueIsNull = true;
			}
			item = (RibbonNumericBoxItem)footer.Items["Height"];
			if (heigth.HasValue)
			{
				item.Value = (decimal)heigth.Value;
			}
			else
			{
				item.ValueIsNull = true;
			}
			item = (RibbonNumericBoxItem)footer.Items["Width"];
			if (width.HasValue)
			{
				item.Value = (decimal)width.Value;
			}
			else
			{
				item.ValueIsNull = true;
			}
		}

		/// <summary>
		/// The parameter is converted to text and applied as the caption through an undoable
		/// command.
		/// </summary>
		bool SetSlicerCaption(BuiltInCommands cmd, object parameter)
		{
			var appCommand = GrapeCity.Spreadsheet.Commands.SlicerActionsCommand.SlicerCaption(ActiveWorksheet, Convert.ToString(parameter));
			return spreadControl.UndoManager.Execute(appCommand).Success;
		}

		/// <summary>
		/// Opens a modal settings dialog for the selected slicers and reports true only on OK.
		/// </summary>
		bool ShowSlicerSettings(BuiltInCommands cmd, object parameter)
		{
			var drawing = ActiveWorksheet.Drawing;
			var shape = drawing.SelectedDrawingObjects;
			List<Slicers.Slicer> slict = GetSelectedSlicers(shape, out _);
			var slicers = slict.ToArray();
			var form = new SlicerSettingsForm(slicers, this.spreadControl.AsWorkbook());
			return form.ShowDialog(this.spreadControl.TopLevelControl) == System.Windows.Forms.DialogResult.OK;
		}

		bool SetColumnsCount(BuiltInCommands cmd, object parameter)
		{
			// The range check keeps the int cast from overflowing. The cast truncates toward zero,
			// so 2.7 becomes 2.
			if (CalcHelper.TryConvertToNumber(parameter, out double n) && n >= int.MinValue && n <= int.MaxValue)
			{
				var command = GrapeCity.Spreadsheet.Commands.SlicerActionsCommand.ChangeColumnsCount(ActiveWorksheet, (int)n);
				return spreadControl.UndoManager.Execute(command).Success;
			}
			return false;
		}
		/// <summary>
		/// The converted width is passed unchanged as a double.
		/// </summary>
		bool SetButtonWidth(BuiltInCommands cmd, object parameter)
		{
			if (CalcHelper.TryConvertToNumber(parameter, out double n))
			{
				var command = GrapeCity.Spreadsheet.Commands.SlicerActionsCommand.ChangeButtonWidth(ActiveWorksheet, n);
				return spreadControl.UndoManager.Execute(command).Success;
			}
			return false;
		}

		/// <summary>
		/// The converted height is passed unchanged as a double.
		/// </summary>
		bool SetButtonHeight(BuiltInCommands cmd, object parameter)
		{
			if (CalcHelper.TryConvertToNumber(parameter, out var n))
			{
				var command = GrapeCity.Spreadsheet.Commands.SlicerActionsCommand.ChangeButtonHeight(ActiveWorksheet, n);
				return spreadControl.UndoManager.Execute(command).Success;
			}
			return false;
		}
		
		/// <summary>
		/// Raises a state change with Slicer set, which makes UpdateSlicerState refresh the slicer
		/// groups when the tab is selected.
		/// </summary>
		void RaiseSlicerStateChange()
		{
			var e = new ShapeStateEventArgs();
			e.Slicer = true;
			NotifyStateChange(e);
		}
		
		#endregion
	}
}
