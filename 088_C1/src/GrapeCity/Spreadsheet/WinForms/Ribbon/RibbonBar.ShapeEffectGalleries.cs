/*
 * Builds the owner-drawn ribbon galleries for shadow, reflection, soft-edge and glow effects,
 * shape styles and WordArt presets, plus the glow "more colors" handlers and an enabled-state
 * check for ribbon items. Each gallery item stores a Tuple in TagData whose first element is the
 * preset index or enum value, and a CommandParameter that is sent with the gallery's CommandName.
 * The glow, shape-style and WordArt builders create tooltips the same way. They apply each preset
 * to one reused preview shape, read the resulting colors back, and turn them into display names
 * through FormatColorText. In the glow menu, DropDown first sets the color selector from the
 * current selection, and the Query handler then runs the built-in glow-color command with the
 * picked color.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Drawing;
using System.Windows.Forms;


namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	using Color = System.Drawing.Color; // not GrapeCity.Spreadsheet.Color
	// 150's global Command would hide the spreadsheet's command class.
	using Command = GrapeCity.Spreadsheet.Commands.Command;

	public partial class RibbonBar
	{
		/// <summary>
		/// Builds the shadow gallery: one "no shadow" entry followed by 23 presets in three groups.
		/// The draw handler depends on the flags, and isText wins when isText and isPicture are
		/// both true.
		/// </summary>
		private RibbonGallery CreateShadowGallery(global::RibbonResourceManager resources, bool isText, bool isPicture = false)
		{
			RibbonGallery ribbonGallery = new RibbonGallery("Shadow");
			ribbonGallery.CommandName = (isText ? "TextEffects" : "ShapeEffects");
			ribbonGallery.VisibleItems = 3;
			ribbonGallery.ItemSize = new Size(56, 56);
			// With OwnerDraw on, the DrawItem handler attached below paints every item, so each
			// item here gets only data and no image.
			ribbonGallery.NativeGallery.OwnerDraw = true;
			if (isText)
			{
				ribbonGallery.NativeGallery.DrawItem += DrawPresetItem;
			}
			else if (isPicture)
			{
				ribbonGallery.NativeGallery.DrawItem += OnPictureStyleDrawItem3;
			}
			else
			{
				ribbonGallery.NativeGallery.DrawItem += DrawColorItem;
			}
			RibbonGalleryItemCollection items = ribbonGallery.Items;
			string groupName = resources.GetString("ShapeFormat.ShapeStyles.Effects.Shadow.NoShadow");
			RibbonGalleryItem item;
			((RibbonItem)(item = new RibbonGalleryItem())).TagData = new Tuple<int, GrapeCity.Spreadsheet.Drawing.Shape, object>(-1, null, 0);
			item.CommandParameter = ShadowType.Shadow43;
			item.GroupName = groupName;
			items.Add(item);
			item.ToolTip = resources.GetString("ShapeFormat.Properties.CanMove.None.Text");
			// shadowIndex is not reset between groups, so the indices run on across them: Outer
			// gets 20..28, Inner 29..37 and Perspective 38..42.
			int shadowIndex = 20;
			// groupCounts and groupKeys are parallel arrays. The loop runs over groupKeys.Length
			// and indexes groupCounts with the same i, so both arrays must keep the same length.
			int[] groupCounts = { 9, 9, 5 };
			string[] groupKeys = { "ShapeFormat.ShapeStyles.Effects.Shadow.Outer", "ShapeFormat.ShapeStyles.Effects.Shadow.Inner", "ShapeFormat.ShapeStyles.Effects.Shadow.Perspective" };
			for (int i = 0; i < groupKeys.Length; i++)
			{
				int groupCount = groupCounts[i];
				groupName = resources.GetString(groupKeys[i]);
				for (int j = 0; j < groupCount; j++)
				{
					RibbonGalleryItem shadowItem;
					((RibbonItem)(shadowItem = new RibbonGalleryItem())).TagData = new Tuple<int, GrapeCity.Spreadsheet.Drawing.Shape, object>(shadowIndex, null, 0);
					shadowItem.CommandName = (isText ? "TextEffects" : "ShapeEffects");
					shadowItem.GroupName = groupName;
					// The running index is cast straight to ShadowType, so the enum values from 20
					// to 42 must line up with these gallery positions.
					shadowItem.CommandParameter = (ShadowType)shadowIndex;
					items.Add(shadowItem);
					// The resource suffix is shadowIndex - 19, so tooltip keys run from item1 to
					// item23. For example, the first Inner item has index 29 and reads
					// "...Shadow.item10".
					shadowItem.ToolTip = resources.GetString("ShapeFormat.ShapeStyles.Effects.Shadow.item" + (shadowIndex - 19));
					shadowIndex++;
				}
			}
			return ribbonGallery;
		}

		/// <summary>
		/// Builds the reflection gallery: a "None" entry with index 0, then nine variations with
		/// indices 1..9. Text previews are drawn at 56 px and shape or picture previews at 66 px.
		/// </summary>
		private RibbonGallery CreateReflectionGallery(global::RibbonResourceManager resources, bool isText, bool isPicture)
		{
			RibbonGallery ribbonGallery = new RibbonGallery("Reflection");
			ribbonGallery.CommandName = (isText ? "TextEffects" : "ShapeEffects");
			ribbonGallery.VisibleItems = 3;
			if (isText)
			{
				ribbonGallery.ItemSize = new Size(56, 56);
			}
			else
			{
				ribbonGallery.ItemSize = new Size(66, 66);
			}
			ribbonGallery.NativeGallery.OwnerDraw = true;
			if (isText)
			{
				// isText is checked before isPicture, so text galleries always use DrawEffectItem.
				ribbonGallery.NativeGallery.DrawItem += DrawEffectItem;
			}
			else if (isPicture)
			{
				ribbonGallery.NativeGallery.DrawItem += OnPictureStyleDrawItem1;
			}
			else
			{
				ribbonGallery.NativeGallery.DrawItem += DrawShadowGalleryItem;
			}
			RibbonGalleryItemCollection items = ribbonGallery.Items;
			string groupName = resources.GetString("ShapeFormat.ShapeStyles.Effects.Reflection.NoReflection");
			RibbonGalleryItem item;
			((RibbonItem)(item = new RibbonGalleryItem())).TagData = new Tuple<int, GrapeCity.Spreadsheet.Drawing.Shape, object>(0, null, 0);
			item.CommandParameter = ReflectionType.None;
			item.ToolTip = resources.GetString("ShapeFormat.Properties.CanMove.None.Text");
			item.GroupName = groupName;
			items.Add(item);
			int reflectionIndex = 1;
			int variationCount = 9;
			groupName = resources.GetString("ShapeFormat.ShapeStyles.Effects.Reflection.ReflectionVariations");
			for (int i = 0; i < variationCount; i++)
			{
				RibbonGalleryItem reflectionItem;
				((RibbonItem)(reflectionItem = new RibbonGalleryItem())).TagData = new Tuple<int, GrapeCity.Spreadsheet.Drawing.Shape, object>(reflectionIndex, null, 0);
				// Here the index is used directly as the key suffix, so reflection.item1..item9
				// match ReflectionType values 1..9.
				reflectionItem.ToolTip = resources.GetString("ShapeFormat.ShapeStyles.Effects.Reflection.item" + reflectionIndex);
				reflectionItem.GroupName = groupName;
				reflectionItem.CommandParameter = (ReflectionType)reflectionIndex;
				items.Add(reflectionItem);
				reflectionIndex++;
			}
			return ribbonGallery;
		}

		/// <summary>
		/// Builds the soft-edge gallery. It always issues ShapeEffects because there is no text
		/// variant, and it holds a "None" entry plus six sized variations at 44 px.
		/// </summary>
		private RibbonGallery CreateSoftEdgesGallery(global::RibbonResourceManager resources, bool isPicture)
		{
			RibbonGallery ribbonGallery = new RibbonGallery("SoftEdges");
			ribbonGallery.CommandName = "ShapeEffects";
			ribbonGallery.VisibleItems = 3;
			ribbonGallery.ItemSize = new Size(44, 44);
			ribbonGallery.NativeGallery.OwnerDraw = true;
			if (isPicture)
			{
				ribbonGallery.NativeGallery.DrawItem += OnPictureStyleDrawItem4;
			}
			else
			{
				ribbonGallery.NativeGallery.DrawItem += DrawTextGradientGalleryItem;
			}
			RibbonGalleryItemCollection items = ribbonGallery.Items;
			string groupName = resources.GetString("ShapeFormat.ShapeStyles.Effects.SoftEdges.NoSoftEdges");
			RibbonGalleryItem item;
			((RibbonItem)(item = new RibbonGalleryItem())).TagData = new Tuple<int, GrapeCity.Spreadsheet.Drawing.Shape, object>(0, null, 0);
			item.CommandParameter = SoftEdgeType.None;
			item.ToolTip = resources.GetString("ShapeFormat.Properties.CanMove.None.Text");
			item.GroupName = groupName;
			items.Add(item);
			int softEdgeIndex = 1;
			// The sizes are parallel to the six variations, and variationCount must not exceed
			// sizes.Length or sizes[i] would go out of range.
			double[] sizes = { 1.0, 2.5, 5.0, 10.0, 25.0, 50.0 };
			int variationCount = 6;
			groupName = resources.GetString("ShapeFormat.ShapeStyles.Effects.SoftEdges.SoftEdgeVariations");
			for (int i = 0; i < variationCount; i++)
			{
				RibbonGalleryItem softEdgeItem;
				((RibbonItem)(softEdgeItem = new RibbonGalleryItem())).TagData = new Tuple<int, GrapeCity.Spreadsheet.Drawing.Shape, object>(softEdgeIndex, null, 0);
				// The tooltip is the size text followed by a localized suffix. For example, i = 2
				// gives softEdgeIndex 3 and the text "5" plus the suffix, because
				// double.ToString() drops the ".0". The decimal separator in values such as 2.5
				// follows the current culture.
				softEdgeItem.ToolTip = sizes[i].ToString() + resources.GetString("ShapeFormat.ShapeStyles.Effects.SoftEdges.item");
				softEdgeItem.CommandParameter = (SoftEdgeType)softEdgeIndex;
				softEdgeItem.GroupName = groupName;
				items.Add(softEdgeItem);
				softEdgeIndex++;
			}
			return ribbonGallery;
		}

		/// <summary>
		/// Builds the glow gallery, which is expanded and six items wide: a "None" entry, 24
		/// presets and a "More Glow Colors" menu. Each preset's tooltip comes from running the real
		/// Glow command on a preview shape and reading the resulting radius and color.
		/// </summary>
		private RibbonGallery CreateGlowGallery(global::RibbonResourceManager resources, bool isText, bool isPicture)
		{
			RibbonGallery ribbonGallery = new RibbonGallery("Glow");
			ribbonGallery.Expanded = true;
			ribbonGallery.CommandName = (isText ? "TextEffects" : "ShapeEffects");
			ribbonGallery.VisibleItems = 6;
			ribbonGallery.ItemSize = new Size(56, 56);
			ribbonGallery.NativeGallery.OwnerDraw = true;
			if (isText)
			{
				ribbonGallery.NativeGallery.DrawItem += DrawOutlineItem;
			}
			else if (isPicture)
			{
				ribbonGallery.NativeGallery.DrawItem += OnPictureStyleDrawItem2;
			}
			else
			{
				ribbonGallery.NativeGallery.DrawItem += DrawGlowGalleryItem;
			}
			RibbonGalleryItemCollection items = ribbonGallery.Items;
			string groupName = resources.GetString("ShapeFormat.ShapeStyles.Effects.Glow.NoGlow");
			RibbonGalleryItem item;
			((RibbonItem)(item = new RibbonGalleryItem())).TagData = new Tuple<int, GrapeCity.Spreadsheet.Drawing.Shape, object>(0, null, 0);
			item.ToolTip = resources.GetString("ShapeFormat.Properties.CanMove.None.Text");
			item.GroupName = groupName;
			item.CommandParameter = ShapeActionsCommand.ShapeGlowPreset.None;
			items.Add(item);
			int glowIndex = 1;
			// A single preview shape is reused for all 24 presets. Each Glow command overwrites
			// the glow left by the previous one, so every tooltip reflects only its own preset.
			GrapeCity.Spreadsheet.Drawing.Shape shape = CreatePreviewShape(false, false, default(Padding));
			int variationCount = 24;
			groupName = resources.GetString("ShapeFormat.ShapeStyles.Effects.Glow.GlowVariations");
			for (int i = 0; i < variationCount; i++)
			{
				RibbonGalleryItem glowItem = new RibbonGalleryItem();
				glowItem.GroupName = groupName;
				ShapeActionsCommand glowCommand = ShapeActionsCommand.Glow(new GrapeCity.Spreadsheet.Drawing.Shape[1] { shape }, (ShapeActionsCommand.ShapeGlowPreset)glowIndex, isText);
				((Command)glowCommand).UndoSupport = UndoSupport.None;
				((Command)glowCommand).Execute(null);
				// The glow is read back after execution, from the text font for text galleries and
				// from the shape for shape galleries, so the tooltip shows the values the preset
				// actually produced.
				IGlowFormat glowFormat = (isText ? ((IShapeBase)shape).TextFrame.TextRange.Font.Glow : ((IShapeBase)shape).Glow);
				glowItem.CommandParameter = (ShapeActionsCommand.ShapeGlowPreset)glowIndex;
				string format = resources.GetString("ShapeFormat.ShapeStyles.Effects.Glow.item");
				// The radius is scaled by 0.75 and truncated to an int. The last argument cycles
				// from 1 to 6 across the rows. For example, glowIndex 8 gives (8 - 1) % 6 + 1 = 2,
				// and glowIndex 13 gives 1.
				glowItem.ToolTip = string.Format(format, (int)(glowFormat.Radius * 0.75), FormatColorText(glowFormat.Color.Color, spreadControl.AsWorkbook() as Workbook), (glowIndex - 1) % 6 + 1);
				((RibbonItem)glowItem).TagData = new Tuple<int, GrapeCity.Spreadsheet.Drawing.Shape, object>(glowIndex, null, 0);
				items.Add(glowItem);
				glowIndex++;
			}
			// The query handler is picked by isText, so the menu's chosen color goes to either the
			// text-glow or the shape-glow command.
			ThemedColorMenu moreColorsItem = new ThemedColorMenu("MoreGlowColor", isText ? new QueryValueHandler(OnTextGlowColorQuery) : new QueryValueHandler(OnShapeGlowColorQuery), null, null, resources.GetString("ColorPicker.MoreColors"));
			if (isText)
			{
				// The DropDown handler is paired with the query handler above, so the selector
				// opens on the same target's current glow color.
				moreColorsItem.DropDown += OnTextGlowColorDropDown;
			}
			else
			{
				moreColorsItem.DropDown += OnShapeGlowColorDropDown;
			}
			moreColorsItem.Text = resources.GetString("ShapeFormat.WordArtStyles.Effects.Glow.MoreColor");
			moreColorsItem.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.MoreColors, RibbonIconItem.SmallIconSize);
			ribbonGallery.MenuItems.Add((RibbonItem)moreColorsItem);
			return ribbonGallery;
		}

		/// <summary>
		/// Finds the color selector that belongs to the sender and preselects it with the glow
		/// color of the selected shapes' text font. The scheme color is resolved through the
		/// workbook's ColorManager.
		/// </summary>
		private void OnTextGlowColorDropDown(object sender, EventArgs e)
		{
			global::DropDownBase dropDown;
			ColorSetSelector colorSetSelector = RibbonColorPicker.FindColorSetSelector(sender, out dropDown);
			Worksheet worksheet = ActiveWorksheet;
			IShapeRange selectedShapes = ((IWorksheet)worksheet).Shapes.SelectedShapes;
			((ColorSelector)colorSetSelector).SelectedColor = Workbook.WorkbookSet.ColorManager.ToColor(Workbook, ((IShapeBase)selectedShapes).TextFrame.TextRange.Font.Glow.Color.Color);
		}

		/// <summary>
		/// Does the same as the text variant, but reads the glow of the selected shapes themselves
		/// rather than their text font.
		/// </summary>
		private void OnShapeGlowColorDropDown(object sender, EventArgs e)
		{
			global::DropDownBase dropDown;
			ColorSetSelector colorSetSelector = RibbonColorPicker.FindColorSetSelector(sender, out dropDown);
			Worksheet worksheet = ActiveWorksheet;
			IShapeRange selectedShapes = ((IWorksheet)worksheet).Shapes.SelectedShapes;
			((ColorSelector)colorSetSelector).SelectedColor = Workbook.WorkbookSet.ColorManager.ToColor(Workbook, ((IShapeBase)selectedShapes).Glow.Color.Color);
		}

		/// <summary>
		/// This thin wrapper lets the shape menu reuse the shared command path with isText = false.
		/// </summary>
		private void OnShapeGlowColorQuery(object sender, QueryValueEventArgs e)
		{
			ExecuteColorPickerCommand(sender, e, false);
		}

		/// <summary>
		/// This thin wrapper sends the text menu through the shared command path with isText =
		/// true.
		/// </summary>
		private void OnTextGlowColorQuery(object sender, QueryValueEventArgs e)
		{
			ExecuteColorPickerCommand(sender, e, true);
		}

		/// <summary>
		/// Forwards the picked color in e.Result to the matching built-in command, which then
		/// applies it through the normal command pipeline.
		/// </summary>
		private void ExecuteColorPickerCommand(object sender, QueryValueEventArgs e, bool isText)
		{
			ExecuteCommand(isText ? BuiltInCommands.TextGlowColor : BuiltInCommands.ShapeGlowColor, e.Result);
		}

		/// <summary>
		/// Builds the shape-style gallery, which uses the FormatShape command and has seven items
		/// per row. The theme styles come first, and a "Presets" group starts at Style1. A
		/// rectangle on PreviewSheet is restyled to produce each tooltip.
		/// </summary>
		private RibbonGallery CreateShapeStylesGallery(global::RibbonResourceManager resources)
		{
			RibbonGallery ribbonGallery = new RibbonGallery("ShapeStyles");
			((RibbonIconItem)ribbonGallery).UseSameIconAsParent = true;
			ribbonGallery.VisibleItems = 7;
			ribbonGallery.ItemSize = new Size(56, 56);
			ribbonGallery.NativeGallery.OwnerDraw = true;
			ribbonGallery.NativeGallery.DrawItem += DrawShapeStyleItem;
			ribbonGallery.CommandName = "FormatShape";
			RibbonGalleryItemCollection items = ribbonGallery.Items;
			string groupName = resources.GetString("ShapeFormat.ShapeStyles.ShapeStyles.ThemeStyles");
			GrapeCity.Spreadsheet.Drawing.Shape shape = GrapeCity.Spreadsheet.Drawing.WorksheetDrawing.CreateNewShape(AutoShapeType.Rectangle, PreviewSheet, false);
			IShape previewShape = shape;
			// The loop increments the enum value, so it expects the values from ThemeStyle1 to
			// Style35 to be contiguous, with Style1 coming after the theme styles so that the
			// group switch happens once.
			for (ShapeStyle shapeStyle = ShapeStyle.ThemeStyle1; shapeStyle <= ShapeStyle.Style35; shapeStyle++)
			{
				if (shapeStyle == ShapeStyle.Style1)
				{
					groupName = resources.GetString("ShapeFormat.ShapeStyles.ShapeStyles.Presets");
				}
				RibbonGalleryItem item;
				((RibbonItem)(item = new RibbonGalleryItem())).TagData = new Tuple<ShapeStyle, GrapeCity.Spreadsheet.Drawing.Shape, object>(shapeStyle, null, 0);
				item.GroupName = groupName;
				item.CommandParameter = shapeStyle;
				items.Add(item);
				item.ToolTip = GetShapeStyleToolTip(shapeStyle, previewShape, resources);
			}
			return ribbonGallery;
		}

		/// <summary>
		/// Applies the style to the preview shape and builds its tooltip. The numeric style value
		/// divided by 7 picks the style family and its format, and the value modulo 7 picks a name
		/// from the comma-separated ColorArray.
		/// </summary>
		private string GetShapeStyleToolTip(ShapeStyle style, GrapeCity.Spreadsheet.Drawing.IShape shape, global::RibbonResourceManager resources)
		{
			string coloredOutlineFormat = resources.GetString("ShapeFormat.ShapeStyles.ShapeStyles.ColoredOutline");
			string coloredFillFormat = resources.GetString("ShapeFormat.ShapeStyles.ShapeStyles.ColoredFill");
			string lightOutlineFormat = resources.GetString("ShapeFormat.ShapeStyles.ShapeStyles.LightOutline");
			string subtleEffectFormat = resources.GetString("ShapeFormat.ShapeStyles.ShapeStyles.SubtleEffect");
			string moderateEffectFormat = resources.GetString("ShapeFormat.ShapeStyles.ShapeStyles.ModerateEffect");
			string intenseEffectFormat = resources.GetString("ShapeFormat.ShapeStyles.ShapeStyles.IntenseEffect");
			string transparentFormat = resources.GetString("ShapeFormat.ShapeStyles.ShapeStyles.Transparent");
			string transparentColoredOutlineFormat = resources.GetString("ShapeFormat.ShapeStyles.ShapeStyles.TransparentColoredOutline");
			string semitransparentFormat = resources.GetString("ShapeFormat.ShapeStyles.ShapeStyles.Semitransparent");
			string coloredFillNoOutlineFormat = resources.GetString("ShapeFormat.ShapeStyles.ShapeStyles.ColoredFillNoOutline");
			string gradientFillNoOutlineFormat = resources.GetString("ShapeFormat.ShapeStyles.ShapeStyles.GradientFillNoOutline");
			string[] colorNames = resources.GetString("ShapeFormat.ShapeStyles.ShapeStyles.ColorArray").Split(new char[1] { ',' });
			Workbook workbook = spreadControl.AsWorkbook() as Workbook;
			// ApplyShapeStyle changes the shape that was passed in, so the color reads below show
			// this style's result.
			ApplyShapeStyle(shape, style);
			int styleIndex = (int)style;
			// Worked example: a style value of 15 gives 15 / 7 = 2, the light-outline format with
			// the fill color, and 15 % 7 = 1, so colorNames[1]. Values 0..6, and any value of 77
			// or more, fall to the default branch and use the line color.
			switch (styleIndex / 7)
			{
			case 1:
				// ColorArray must split into at least seven names, since styleIndex % 7 can reach
				// 6.
				return string.Format(coloredFillFormat, FormatColorText(shape.Fill.ForeColor.Color, workbook), colorNames[styleIndex % 7]);
			case 2:
				return string.Format(lightOutlineFormat, FormatColorText(shape.Fill.ForeColor.Color, workbook), colorNames[styleIndex % 7]);
			case 3:
				return string.Format(subtleEffectFormat, FormatColorText(shape.Fill.ForeColor.Color, workbook), colorNames[styleIndex % 7]);
			case 4:
				return string.Format(moderateEffectFormat, FormatColorText(shape.Fill.ForeColor.Color, workbook), colorNames[styleIndex % 7]);
			case 5:
				return string.Format(intenseEffectFormat, FormatColorText(shape.Fill.ForeColor.Color, workbook), colorNames[styleIndex % 7]);
			case 6:
				// The transparent family reads the text font's fill, the outline families read the
				// line color, and the semitransparent family reads the shadow color. Every other
				// family reads the shape fill.
				return string.Format(transparentFormat, FormatColorText(shape.TextFrame.TextRange.Font.Fill.ForeColor.Color, workbook), colorNames[styleIndex % 7]);
			case 7:
				return string.Format(transparentColoredOutlineFormat, FormatColorText(shape.Line.ForeColor.Color, workbook), colorNames[styleIndex % 7]);
			case 8:
				return string.Format(semitransparentFormat, FormatColorText(shape.Shadow.ForeColor.Color, workbook), colorNames[styleIndex % 7]);
			case 9:
				return string.Format(coloredFillNoOutlineFormat, FormatColorText(shape.Fill.ForeColor.Color, workbook), colorNames[styleIndex % 7]);
			case 10:
				return string.Format(gradientFillNoOutlineFormat, FormatColorText(shape.Fill.ForeColor.Color, workbook), colorNames[styleIndex % 7]);
			default:
				return string.Format(coloredOutlineFormat, FormatColorText(shape.Line.ForeColor.Color, workbook), colorNames[styleIndex % 7]);
			}
		}

		/// <summary>
		/// Applies a WordArt preset to the preview shape and fills that preset's tooltip format
		/// with one to three color names read back from the font. Effects outside Style1..Style20
		/// return an empty string.
		/// </summary>
		private string GetPresetTextEffectToolTip(PresetTextEffect effect, GrapeCity.Spreadsheet.Drawing.IShape shape, global::RibbonResourceManager resources)
		{
			((IShapeBase)shape).TextEffect.PresetTextEffect = effect;
			Workbook workbook = (Workbook)spreadControl.AsWorkbook();
			string format1 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item1");
			string format2 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item2");
			string format3 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item3");
			string format4 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item4");
			string format5 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item5");
			string format6 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item6");
			string format7 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item7");
			string format8 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item8");
			string format9 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item9");
			string format10 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item10");
			string format11 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item11");
			string format12 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item12");
			string format13 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item13");
			string format14 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item14");
			string format15 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item15");
			string format16 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item16");
			string format17 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item17");
			string format18 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item18");
			string format19 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item19");
			string format20 = resources.GetString("ShapeFormat.WordArtStyles.PresetTextEffect.item20");
			// The font is read after PresetTextEffect has been set, so its colors are the ones
			// this preset produced.
			ITextFont textFont = ((IShapeBase)shape).TextFrame.TextRange.Font;
			switch (effect)
			{
			case PresetTextEffect.Style1:
				return string.Format(format1, FormatColorText(textFont.Fill.ForeColor.Color, workbook));
			case PresetTextEffect.Style2:
				return string.Format(format2, FormatColorText(textFont.Fill.ForeColor.Color, workbook));
			case PresetTextEffect.Style3:
				return string.Format(format3, FormatColorText(textFont.Fill.ForeColor.Color, workbook), FormatColorText(textFont.Line.ForeColor.Color, workbook));
			case PresetTextEffect.Style4:
				// Style4 takes its second color from the shape's own outline, as a raw ARGB value
				// passed to Color.FromArgb, rather than resolving a scheme color through
				// FormatColorText.
				return string.Format(format4, FormatColorText(textFont.Fill.ForeColor.Color, workbook), ColorExtentions.GetColorDisplayName(Color.FromArgb(((IShapeBase)shape).Line.ForeColor.ARGB)));
			case PresetTextEffect.Style5:
				return string.Format(format5, FormatColorText(textFont.Fill.ForeColor.Color, workbook));
			case PresetTextEffect.Style6:
				return string.Format(format6, FormatColorText(textFont.Fill.ForeColor.Color, workbook));
			case PresetTextEffect.Style7:
				return string.Format(format7, FormatColorText(textFont.Fill.ForeColor.Color, workbook));
			case PresetTextEffect.Style8:
				return string.Format(format8, FormatColorText(textFont.Fill.ForeColor.Color, workbook), FormatColorText(textFont.Line.ForeColor.Color, workbook));
			case PresetTextEffect.Style9:
				// Style9 is the only preset whose tooltip includes the font's glow color.
				return string.Format(format9, FormatColorText(textFont.Fill.ForeColor.Color, workbook), FormatColorText(textFont.Line.ForeColor.Color, workbook), FormatColorText(textFont.Glow.Color.Color, workbook));
			case PresetTextEffect.Style10:
				return string.Format(format10, FormatColorText(textFont.Fill.ForeColor.Color, workbook));
			case PresetTextEffect.Style11:
				return string.Format(format11, FormatColorText(textFont.Fill.ForeColor.Color, workbook), FormatColorText(textFont.Line.ForeColor.Color, workbook), FormatColorText(textFont.Shadow.ForeColor.Color, workbook));
			case PresetTextEffect.Style12:
				return string.Format(format12, FormatColorText(textFont.Fill.ForeColor.Color, workbook), FormatColorText(textFont.Line.ForeColor.Color, workbook), FormatColorText(textFont.Shadow.ForeColor.Color, workbook));
			case PresetTextEffect.Style13:
				return string.Format(format13, FormatColorText(textFont.Fill.ForeColor.Color, workbook), FormatColorText(textFont.Line.ForeColor.Color, workbook), FormatColorText(textFont.Shadow.ForeColor.Color, workbook));
			case PresetTextEffect.Style14:
				return string.Format(format14, FormatColorText(textFont.Fill.ForeColor.Color, workbook), FormatColorText(textFont.Line.ForeColor.Color, workbook), FormatColorText(textFont.Shadow.ForeColor.Color, workbook));
			case PresetTextEffect.Style15:
				return string.Format(format15, FormatColorText(textFont.Fill.ForeColor.Color, workbook));
			case PresetTextEffect.Style16:
				return string.Format(format16, FormatColorText(textFont.Fill.ForeColor.Color, workbook));
			case PresetTextEffect.Style17:
				return string.Format(format17, FormatColorText(textFont.Fill.ForeColor.Color, workbook));
			case PresetTextEffect.Style18:
				return string.Format(format18, FormatColorText(textFont.Fill.ForeColor.Color, workbook), FormatColorText(textFont.Shadow.ForeColor.Color, workbook));
			case PresetTextEffect.Style19:
				return string.Format(format19, FormatColorText(textFont.Fill.ForeColor.Color, workbook), FormatColorText(textFont.Line.ForeColor.Color, workbook));
			case PresetTextEffect.Style20:
				return string.Format(format20, FormatColorText(textFont.Fill.ForeColor.Color, workbook));
			default:
				return "";
			}
		}

		/// <summary>
		/// Resolves a scheme color to ARGB through the workbook's ColorManager, converts it to a
		/// System.Drawing.Color, and returns that color's display name. Tooltips therefore follow
		/// the workbook's current theme.
		/// </summary>
		private string FormatColorText(SchemeColor color, Workbook workbook)
		{
			return ColorExtentions.GetColorDisplayName(Color.FromArgb(((WorkbookBase)workbook).WorkbookSet.ColorManager.ToArgbColor(workbook, color).ToArgb()));
		}

		/// <summary>
		/// Builds the WordArt gallery from the 20 text-effect presets under the given command name,
		/// five items per row. It reuses one preview rectangle for the tooltips, and it can add a
		/// "Clear WordArt" menu button.
		/// </summary>
		private RibbonGallery CreateWordArtGallery(global::RibbonResourceManager resources, string commandName, bool showClearItem)
		{
			RibbonGallery ribbonGallery = new RibbonGallery("WordArt");
			ribbonGallery.CommandName = commandName;
			ribbonGallery.Expanded = true;
			((RibbonIconItem)ribbonGallery).UseSameIconAsParent = true;
			ribbonGallery.VisibleItems = 5;
			((RibbonItem)ribbonGallery).ResourceKeyBase = "ShapeFormat.WordArtStyles";
			ribbonGallery.ItemSize = new Size(56, 56);
			ribbonGallery.NativeGallery.OwnerDraw = true;
			ribbonGallery.NativeGallery.DrawItem += DrawPresetTextEffectItem;
			GrapeCity.Spreadsheet.Drawing.Shape shape = GrapeCity.Spreadsheet.Drawing.WorksheetDrawing.CreateNewShape(AutoShapeType.Rectangle, PreviewSheet, false);
			IShape previewShape = shape;
			for (PresetTextEffect presetTextEffect = PresetTextEffect.Style1; presetTextEffect <= PresetTextEffect.Style20; presetTextEffect++)
			{
				RibbonGalleryItem item;
				((RibbonItem)(item = new RibbonGalleryItem())).TagData = new Tuple<PresetTextEffect, GrapeCity.Spreadsheet.Drawing.Shape, object>(presetTextEffect, null, 0);
				item.CommandParameter = presetTextEffect;
				ribbonGallery.Items.Add(item);
				// The tooltip is computed after the item is added, and each call resets the
				// preview shape's preset before reading its colors.
				item.ToolTip = GetPresetTextEffectToolTip(presetTextEffect, previewShape, resources);
			}
			if (showClearItem)
			{
				// The clear button shares the gallery's command name and differs only in its
				// ClearWordArt parameter, so one command handler serves both.
				RibbonButton ribbonButton = new RibbonButton("ClearWordArt");
				ribbonButton.ShowImage = false;
				ribbonButton.CommandParameter = PresetTextEffect.ClearWordArt;
				ribbonButton.CommandName = commandName;
				ribbonGallery.MenuItems.Add(ribbonButton);
			}
			return ribbonGallery;
		}

		/// <summary>
		/// Reports whether an item is actually usable. The ribbon itself must be enabled, then the
		/// item and every ancestor item are checked in turn. When the walk reaches a RibbonGroup2,
		/// both that group and its tab must be enabled.
		/// </summary>
		private bool IsEnabledInHierarchy(global::RibbonItem2 item)
		{
			if (!item.Ribbon.Enabled)
			{
				return false;
			}
			while (item != null)
			{
				if (!item.Enabled)
				{
					return false;
				}
				global::RibbonItem2 parentItem;
				global::RibbonGroup2 parentGroup;
				object parent;
				// When the parent is not another item, the walk ends here. A group parent decides
				// the result, and any other parent, including null, exits the loop and returns
				// true.
				if ((parentItem = (parent = item.Parent) as global::RibbonItem2) == null)
				{
					if ((parentGroup = parent as global::RibbonGroup2) != null)
					{
						if (parentGroup.Enabled)
						{
							// Example: an enabled item inside an enabled group whose tab is
							// disabled returns false at this point.
							return parentGroup.Tab.Enabled;
						}
						return false;
					}
					break;
				}
				item = parentItem;
			}
			return true;
		}
	}
}
