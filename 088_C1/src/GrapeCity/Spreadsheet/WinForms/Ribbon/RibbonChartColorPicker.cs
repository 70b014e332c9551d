/*
 * Builds a chart color gallery in which each item shows one palette as a strip of six color
 * swatches, with a tooltip naming its colors. Items are created on the first drop-down: four
 * colorful palettes, then thirteen monochromatic ones, each carrying a theme index as its command
 * parameter. Later drop-downs redraw every item's icon when the workbook's Theme object has been
 * replaced, relying on that fixed item order; tooltips are not rebuilt then.
 */
using C1.Win.Ribbon;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using System;
using System.Buffers.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using System.Text;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    internal sealed class RibbonChartColorPicker : RibbonGallery
    {
        /// <summary>
        /// Theme instance the icons were last drawn for, compared by reference on each drop-down.
        /// </summary>
        private Theme _theme;

        public RibbonChartColorPicker(string name) : base(name)
        {
            // Item creation waits for the drop-down event instead of running in the constructor.
            this.NativeGallery.DropDown += C1RibbonGallery_DropDown;
        }

        private void C1RibbonGallery_DropDown(object sender, EventArgs e)
        {
            if (this.Items.Count == 0)
            {
                var workbook = this.OwnerBar.Workbook;
                var resources = RibbonBar.GetResourceManager();
                var themesTooltipFormat = resources.GetString("ChartDesign.ChartStyles.ChangeColors.Colorful.Palette.Text");
                int themeIdx = 0;
                for (int i = 0; i < 4; i++)
                {
                    // GetQuickColors returns the palette colors and reports a theme index through
                    // themeIdx, which becomes the item's command parameter. The tooltip numbers
                    // palettes from 1, so i = 0 is shown as "1".
                    SchemeColor[] schemeColors = Helpers.ColorHelper.GetQuickColors(i, out themeIdx, 4);
                    RibbonGalleryItem item = new();
                    item.CommandParameter = themeIdx;
                    item.GroupName = resources.GetString("ChartDesign.ChartStyles.ChangeColors.Colorful.Text");
                    item.ToolTip = $"<b>{string.Format(themesTooltipFormat, i + 1)}</b><br>{GeneratePaletteColorsTooltipText(workbook, schemeColors, resources)}";
                    item.IconSet.Add(GeneratePaletteColorsIcon(workbook, schemeColors));
                    this.Items.Add(item);
                }

                themesTooltipFormat = resources.GetString("ChartDesign.ChartStyles.ChangeColors.Monochromatic.Palette.Text");
                int monochromaticThemeIdx = 0;
                for (int i = 0; i < 13; i++)
                {
                    SchemeColor[] schemeColors = Helpers.ColorHelper.GetQuickColors(i, out monochromaticThemeIdx, 4, false);
                    string palleteTooltip;

                    // The seventh monochromatic palette takes a fixed tooltip from resources
                    // instead of a generated one.
                    if (i == 6)
                    {
                        palleteTooltip = resources.GetString("ChartDesign.ChartStyles.ChangeColors.Monochromatic7ToolTip.Text");
                    }
                    else
                    {
                        palleteTooltip = GeneratePaletteColorsTooltipText(workbook, schemeColors, resources, isColorfull: false);
                    }

                    var item = new RibbonGalleryItem();
                    item.CommandParameter = monochromaticThemeIdx;
                    item.GroupName = resources.GetString("ChartDesign.ChartStyles.ChangeColors.Monochromatic.Text");
                    item.ToolTip = $"<b>{string.Format(themesTooltipFormat, i + 1)}</b><br>{palleteTooltip}";
                    item.IconSet.Add(GeneratePaletteColorsIcon(workbook, schemeColors));
                    this.Items.Add(item);
                }
            }
            else if (this.Items.Count > 0)
            {
                // Only a different Theme instance triggers a redraw. The indices assume the
                // creation order: Items[0..3] are colorful and Items[4..16] monochromatic.
                if (!ReferenceEquals(_theme, this.OwnerBar.Workbook.Theme))
                {
                    // update colors
                    var workbook = this.OwnerBar.Workbook;
                    int themeIdx = 0;
                    for (int i = 0; i < 4; i++)
                    {
                        SchemeColor[] schemeColors = Helpers.ColorHelper.GetQuickColors(i, out themeIdx, 4);
                        var item = this.Items[i];
                        item.IconSet.Clear();
                        item.IconSet.Add(GeneratePaletteColorsIcon(workbook, schemeColors));
                    }
                    int monochromaticThemeIdx = 0;
                    for (int i = 0; i < 13; i++)
                    {
                        SchemeColor[] schemeColors = Helpers.ColorHelper.GetQuickColors(i, out monochromaticThemeIdx, 4, false);
                        var item = this.Items[i + 4];
                        item.IconSet.Clear();
                        item.IconSet.Add(GeneratePaletteColorsIcon(this.OwnerBar.Workbook, schemeColors));
                    }
                }
            }
            // Recorded after both branches, so the next drop-down compares against the theme that
            // was just drawn.
            _theme = this.OwnerBar.Workbook.Theme;
        }

        /// <summary>
        /// Describes a palette in words. A monochromatic palette whose first color has a zero
        /// saturation transform is described as one gradient: when the first color's tint is lower
        /// than the second's the dark-to-light format is used, otherwise light-to-dark, filled with
        /// the closest name of the first color. Any other palette lists each color's closest name
        /// separated by commas, such as "Blue, Orange, Gray".
        /// </summary>
        private string GeneratePaletteColorsTooltipText(IWorkbook workbook, SchemeColor[] schemeColors, ResourceManager resources, bool isColorfull = true)
        {
            string result = String.Empty;

            // info about monohromatic gradient
            if (!isColorfull && schemeColors[0].GetColorTransform(ColorTransformType.Saturation).Value == 0)
            {
                var argb = ((Workbook)workbook).WorkbookSet.ColorManager.ToArgbColor(workbook, schemeColors[0]);
                var kindOfGradient = schemeColors[0].GetColorTransform(ColorTransformType.Tint).Value < schemeColors[1].GetColorTransform(ColorTransformType.Tint).Value ? resources.GetString("ChartDesign.ChartStyles.ChangeColors.Monochromatic.Palette.GradientDarkToLight.Text") : resources.GetString("ChartDesign.ChartStyles.ChangeColors.Monochromatic.Palette.GradientLightToDark.Text");

                return string.Format(kindOfGradient, Helpers.ColorHelper.GetClosestColorName(workbook, argb));
            }

            for (int i = 0; i < schemeColors.Length; i++)
            {
                var argb = ((Workbook)workbook).WorkbookSet.ColorManager.ToArgbColor(workbook, schemeColors[i]);
                result += (i == 0 ? "" : ", ") + Helpers.ColorHelper.GetClosestColorName(workbook, argb);
            }

            return result;
        }

        private Icon GeneratePaletteColorsIcon(IWorkbook workbook, SchemeColor[] schemeColors)
        {
            // Six 32-pixel swatches placed 35 pixels apart give 6 * 35 - 3 = 207 pixels of width,
            // with no gap after the last swatch at x = 175. schemeColors must hold at least six
            // entries.
            const int width = 6 * 35 - 3;
            Bitmap canvasColors = new Bitmap(width, 32);

            using (Graphics g = Graphics.FromImage(canvasColors))
            {
                g.Clear(System.Drawing.Color.White);

                for (int i = 0; i < 6; i++)
                {
                    Color argb = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, schemeColors[i]);
                    using (Brush brush = new SolidBrush(System.Drawing.Color.FromArgb(argb.A, argb.R, argb.G, argb.B)))
                    {
                        g.FillRectangle(brush, i * 35, 0, 32, 32);
                    }
                }
            }
            return Icon.FromImage(new Size(width, 32), System.Drawing.Color.Empty, canvasColors);
        }
    }
}
