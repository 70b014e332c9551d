/*
 * Fills a chart colour gallery lazily when its drop-down opens: the first opening builds four
 * colourful items and then thirteen monochromatic items. Each item carries the combination ID from
 * ColorHelper as its command parameter, an icon of colour swatches and a tooltip. Later openings
 * only repaint the icons, and only when the workbook theme differs from the one recorded at the
 * previous opening.
 */
using System;
using System.Linq;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Helpers;
using GrapeCity.Spreadsheet.WinForms.Ribbon;
using GrapeCity.Core;

/// <summary>Represents a gallery of colorful and monochromatic chart color combinations.</summary>
internal sealed class ThemeColorGallery : RibbonGallery
{
	/// <summary>
	/// Theme seen at the last drop-down opening; the next opening compares against it to decide
	/// whether icons must be repainted.
	/// </summary>
	private Theme _theme;
	public ThemeColorGallery(string name)
		: base(name)
	{
		MenuControlDropDownForm.DropDown += DropDownList_DropDown;
	}

	private void DropDownList_DropDown(object sender, EventArgs e)
	{
		// Items are created only here, colourful first; the refresh branch relies on that order
		// when it indexes Items[i + 4].
		if (Items.Count == 0)
		{

			var workbook = ((RibbonItem)this).ParentRibbon.Workbook;
			var res = RibbonBar.CreateRibbonResources();
			SchemeColor[] quickColors;
			string colorCombinationString = res.GetString("ChartDesign.ChartStyles.ChangeColors.Colorful.Palette.Text");
			// Runs four times, with i in 0..3; i selects the palette, and i + 1 is the number
			// shown in the tooltip title.
			for (int i = 0; i < Enumerable.Range(0, 4).Count(); i++)
			{
				int colorCombinationID;
				quickColors = ColorHelper.GetQuickColors(i, out colorCombinationID, 4, true);
				RibbonGalleryItem galleryItem = new RibbonGalleryItem()
				{
					CommandParameter = colorCombinationID,
					GroupName = res.GetString("ChartDesign.ChartStyles.ChangeColors.Colorful.Text"),
					ToolTip = "<b>" + string.Format(colorCombinationString, i + 1) + "</b><br>" + GetDescription(workbook, quickColors, res, true)
				};
				galleryItem.IconSet.Add(CreateIcon(workbook, quickColors));
				Items.Add(galleryItem);
			}

			colorCombinationString = res.GetString("ChartDesign.ChartStyles.ChangeColors.Monochromatic.Palette.Text");
			// Enumerable.Range(4, 13).Count() is 13, so i runs 0..12, not 4..16, and the tooltip
			// numbering starts again at 1 for this group.
			for (int i = 0; i < Enumerable.Range(4, 13).Count(); i++)
			{
				int colorCombinationID;
				quickColors = ColorHelper.GetQuickColors(i, out colorCombinationID, 4, false);
				string descString;
				// The seventh monochromatic palette (i == 6) gets a fixed tooltip text instead of
				// a generated description.
				if (i == 6)
				{
					descString = res.GetString("ChartDesign.ChartStyles.ChangeColors.Monochromatic7ToolTip.Text");
				}
				else
				{
					descString = GetDescription(workbook, quickColors, res, false);
				}
				RibbonGalleryItem galleryItem = new RibbonGalleryItem()
				{
					CommandParameter = colorCombinationID,
					GroupName = res.GetString("ChartDesign.ChartStyles.ChangeColors.Monochromatic.Text"),
					ToolTip = "<b>" + string.Format(colorCombinationString, i + 1) + "</b><br>" + descString
				};
				galleryItem.IconSet.Add(CreateIcon(workbook, quickColors));
				Items.Add(galleryItem);
			}
		}
		else if (Items.Count > 0 && _theme != ((RibbonItem)this).ParentRibbon.Workbook.Theme)
		{
			SchemeColor[] quickColors;
			for (int i = 0; i < Enumerable.Range(0, 4).Count(); i++)
			{
				int colorCombinationID;
				quickColors = ColorHelper.GetQuickColors(i, out colorCombinationID, 4, true);
				var galleryItem = Items[i];
				galleryItem.IconSet.Clear();
				galleryItem.IconSet.Add(CreateIcon(((RibbonItem)this).ParentRibbon.Workbook, quickColors));
			}
			for (int i = 0; i < Enumerable.Range(0, 13).Count(); i++)
			{
				int colorCombinationID;
				quickColors = ColorHelper.GetQuickColors(i, out colorCombinationID, 4, false);
				// The offset of 4 skips the colourful items added first.
				var galleryItem = Items[i + 4];
				galleryItem.IconSet.Clear();
				galleryItem.IconSet.Add(CreateIcon(((RibbonItem)this).ParentRibbon.Workbook, quickColors));
			}
		}
		// Recorded on every opening, including the first, so an unchanged theme skips the repaint
		// next time.
		_theme = ((RibbonItem)this).ParentRibbon.Workbook.Theme;
	}

	private string GetDescription(IWorkbook workbook, SchemeColor[] quickColors, RibbonResourceManager res, bool flag = true)
	{
		string descString = string.Empty;
		// A monochromatic palette whose first colour has a shade value of 0 is described as one
		// named colour with a gradient direction; every other palette lists each colour's name.
		if (!flag && quickColors[0].GetColorTransform(ColorTransformType.Shade).Value == 0)
		{
			var color = ((Workbook)workbook).WorkbookSet.ColorManager.ToArgbColor(workbook, quickColors[0]);
			var s1Lum = quickColors[0].GetColorTransform(ColorTransformType.Luminance).Value;
			var s2Lum = quickColors[1].GetColorTransform(ColorTransformType.Luminance).Value;
			// If the first luminance is lower than the second, the palette is described as dark to
			// light; otherwise, including when they are equal, as light to dark.
			var colorDescription = s1Lum < s2Lum ? res.GetString("ChartDesign.ChartStyles.ChangeColors.Monochromatic.Palette.GradientDarkToLight.Text") : res.GetString("ChartDesign.ChartStyles.ChangeColors.Monochromatic.Palette.GradientLightToDark.Text");
			descString = string.Format(colorDescription, ColorHelper.GetClosestColorName(workbook, color));
			return descString;
		}

		// Joins the names as "A, B, C", putting a separator before each name except the first; an
		// empty array gives an empty string.
		for (var i = 0; i < quickColors.Length; i++)
		{
			var color = ((Workbook)workbook).WorkbookSet.ColorManager.ToArgbColor(workbook, quickColors[i]);
			descString += (i == 0 ? "" : ", ") + ColorHelper.GetClosestColorName(workbook, color);
		}
		return descString;
	}

	private Icon CreateIcon(IWorkbook workbook, SchemeColor[] quickColors)
	{
		// Six 32-pixel squares placed 35 pixels apart start at x = 0, 35, … 175, so the last one
		// ends at 207, leaving white 3-pixel gaps. quickColors must hold at least six entries.
		int iSize = 207;
		System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(iSize, 32);
		using (var g = System.Drawing.Graphics.FromImage(bitmap))
		{
			g.Clear(System.Drawing.Color.White);
			for (int j = 0; j < 6; j++)
			{
				var color = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, quickColors[j]);
				using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B)))
				{
					g.FillRectangle(brush, j * 35, 0, 32, 32);
				}
			}
		}
		return Icon.FromImage(new System.Drawing.Size(iSize, 32), System.Drawing.Color.Empty, bitmap);
	}
}
