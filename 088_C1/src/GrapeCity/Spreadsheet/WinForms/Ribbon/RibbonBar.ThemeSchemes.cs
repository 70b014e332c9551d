/*
 * Manages and paints the ribbon's theme galleries for fonts, colors and whole themes. Editing a
 * custom font scheme runs a dialog and resolves a possibly clashing new name and an alphabetical
 * slot. It then moves the scheme in CustomFontSchemes and in the Page Layout Themes Fonts gallery
 * together, since both are indexed by the same position; deleting removes it from both at that
 * position. A right-click menu keeps the clicked gallery item in its Tag so the click handler can
 * route Edit or Delete to the matching built-in command. The draw handlers paint each gallery item
 * by hand from the workbook's theme and the item's scheme, scaling sizes by DPI against 96.
 */
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Native;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using static GrapeCity.Spreadsheet.Sparkline;
using GrapeCity.Spreadsheet.Win;
using Microsoft.Win32;
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Spread = FarPoint.Win.Spread;
// GrapeCity.Drawing's shapes have the names of the GDI+ ones this file draws with.
using Pen = System.Drawing.Pen;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    using Rectangle = System.Drawing.Rectangle; // the GDI drawing of the gallery items, not GrapeCity.Drawing's
    using Pen = System.Drawing.Pen;
    using Point = System.Drawing.Point;
    /// <summary>	
    /// Represents the Ribbon bar for the <see cref="FarPoint.Win.Spread.RalraNo"/> control.
    /// </summary>
    public partial class RibbonBar : Control, C1.Win.Ribbon.IC1RibbonHolder
    {
        /// <summary>
        /// Returns the name to use for a renamed font scheme and, through resIndex, the slot where
        /// it belongs in alphabetical order. Each existing scheme whose name sorts before the new
        /// one (ordinal, case-insensitive) sets resIndex to one past its own position. For [Alpha,
        /// Beta, Delta] and "Carbon" the result is resIndex 2 and the name unchanged. An exact,
        /// case-sensitive match hands both the name and the index to
        /// ThemeFontsDialog.GenerateThemeFontSchemeName instead.
        /// </summary>
        private string ResolveSchemeName(string name, out int resIndex)
        {
            resIndex = 0;
            var insertIdx = 0;
            foreach (var fontScheme in CustomFontSchemes)
            {
                if (fontScheme.Name == name)
                    return Dialogs.ThemeFontsDialog.GenerateThemeFontSchemeName(name, out resIndex);
                // The scheme being renamed still has its old name here, so it is counted too;
                // MoveFontScheme allows for that by inserting at resIndex - 1 when the scheme
                // moves forward.
                if (string.Compare(fontScheme.Name, name, StringComparison.OrdinalIgnoreCase) < 0)
                    resIndex = insertIdx + 1;
                insertIdx++;
            }

            return name;
        }

        /// <summary>
        /// Handles the edit-fonts command; commandParameter must be the ThemeFontScheme from the
        /// gallery. Returns true only when the dialog is confirmed, after the original scheme
        /// object has taken the dialog's name and its major and minor typefaces. Cancel leaves the
        /// scheme untouched and returns false.
        /// </summary>
        private bool EditFontScheme(BuiltInCommands commandId, object commandParameter)
        {
            ThemeFontScheme fontScheme = (ThemeFontScheme)commandParameter;
            Dialogs.ThemeFontsDialog fontSchemeDlg = new Dialogs.ThemeFontsDialog();
            fontSchemeDlg.LoadScheme(fontScheme, spreadControl);
            // The dialog is modal over the spread control's top-level window.
            if (fontSchemeDlg.ShowDialog(spreadControl.TopLevelControl) == DialogResult.OK)
            {
                if (fontSchemeDlg.FontScheme.Name != fontScheme.Name)
                {
                    int resIndex;
                    fontSchemeDlg.FontScheme.Name = ResolveSchemeName(fontSchemeDlg.FontScheme.Name, out resIndex);
                    // MoveFontScheme finds the scheme by reference, so moving it before the rename
                    // is fine; only ResolveSchemeName depended on the old name being in place.
                    MoveFontScheme(fontScheme, resIndex);
                    fontScheme.Name = fontSchemeDlg.FontScheme.Name;
                }
                var wb = spreadControl.AsWorkbook();
                var ci = wb.WorkbookSet.Culture;

                // Typefaces are read from the dialog's copy using the workbook set's culture and
                // written onto the original scheme object.
                var major = fontSchemeDlg.FontScheme.Major.GetFont(ci);
                fontScheme.Major.SetFont(wb, major.Typeface);
                var minor = fontSchemeDlg.FontScheme.Minor.GetFont(ci);
                fontScheme.Minor.SetFont(wb, minor.Typeface);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves a scheme to insertion slot resIndex by rebuilding CustomFontSchemes as a new array
        /// of the same length, and moves the gallery item at the same index so both keep one order.
        /// resIndex is counted with the scheme still in place, so a forward move lands at resIndex
        /// - 1. If the Fonts gallery is not found nothing changes, not even the array.
        /// </summary>
        private void MoveFontScheme(ThemeFontScheme themeFontScheme, int resIndex)
        {
            var ribbonGallery = GetRibbonItem<RibbonGallery2>(RibbonTabType.PageLayout, "Themes", "Fonts");
            if(ribbonGallery == null)
                return;
            var curIndex = 0;
            var themeFontCount = CustomFontSchemes.Length;
            // Linear search by reference; curIndex ends at the scheme's position, or at the length
            // if it is absent.
            for (curIndex = 0; curIndex < themeFontCount; curIndex++)
            {
                if (ReferenceEquals(CustomFontSchemes[curIndex], themeFontScheme))
                    break;
            }

            var newThemeFontSchemes = new ThemeFontScheme[themeFontCount];
            // Forward move example: for [A, B, C, D], moving A (curIndex 0) to resIndex 3 shifts B
            // and C down to 0 and 1, puts A at 2 and copies D to 3, giving [B, C, A, D].
            if (curIndex < resIndex)
            {
                Array.Copy(CustomFontSchemes, 0, newThemeFontSchemes, 0, curIndex); // Copy the first part without the current element.
                Array.Copy(CustomFontSchemes, curIndex + 1, newThemeFontSchemes, curIndex, resIndex - curIndex - 1); // Copy from just after the current element through the position to insert in the new array.
                newThemeFontSchemes[resIndex - 1] = themeFontScheme; // Insert the element at the correct position.
                var copyLength = themeFontCount - resIndex; // Figure out length of rest of array.
                if (copyLength > 0)
                {
                    Array.Copy(CustomFontSchemes, resIndex, newThemeFontSchemes, resIndex, copyLength); //  Copy the remaining elements in the original Array, starting from the insert position, to the end of the new array.
                }

                var item = ribbonGallery.Items[curIndex];
                ribbonGallery.Items.RemoveAt(curIndex);
                // Removing first shifts later items down by one, which is why the insert position
                // is resIndex - 1, mirroring the array.
                ribbonGallery.Items.Insert(resIndex-1, item);
            }
            else // curIndex >= resIndex
            {
                // Backward move example: for [A, B, C, D], moving D (curIndex 3) to resIndex 1
                // keeps A, puts D at 1 and shifts B and C up to 2 and 3, giving [A, D, B, C]. With
                // curIndex equal to resIndex the array comes out unchanged.
                Array.Copy(CustomFontSchemes, 0, newThemeFontSchemes, 0, resIndex); // First copy the beginning of the original Array to the beginning of the new Array
                newThemeFontSchemes[resIndex] = themeFontScheme; // Insert the element at the correct index.
                Array.Copy(CustomFontSchemes, resIndex, newThemeFontSchemes, resIndex + 1, curIndex - resIndex); //  From the insert position to current element
                var copyLength = themeFontCount - curIndex - 1; // Figure out how many elements are left in source array.
                if(copyLength > 0)
                {
                    Array.Copy(CustomFontSchemes, curIndex + 1, newThemeFontSchemes, curIndex + 1, themeFontCount - curIndex - 1); // Copy the remaining elements in the original Array, from just past the current element through the end, to the end of the new array.
                }

                var item = ribbonGallery.Items[curIndex];
                ribbonGallery.Items.RemoveAt(curIndex);
                ribbonGallery.Items.Insert(resIndex, item);
            }
            // The field is replaced only after the new array is fully built.
            CustomFontSchemes = newThemeFontSchemes;
        }

        /// <summary>
        /// Handles the delete-fonts command by removing the scheme in commandParameter from
        /// CustomFontSchemes and removing the gallery item at the same index. Returns false with no
        /// change when the Fonts gallery is missing, otherwise true.
        /// </summary>
        private bool DeleteFontScheme(BuiltInCommands commandId, object commandParameter)
        {
            var fontScheme = (ThemeFontScheme)commandParameter;
            var ribbonGallery = GetRibbonItem<RibbonGallery2>(RibbonTabType.PageLayout, "Themes", "Fonts");
            if(ribbonGallery == null)
                return false;
            var curIndex = 0;
            var themeFontCount = CustomFontSchemes.Length;
            for (curIndex = 0; curIndex < themeFontCount; curIndex++)
            {
                if (ReferenceEquals(CustomFontSchemes[curIndex], fontScheme))
                    break;
            }

            // Deleting the only scheme leaves CustomFontSchemes null rather than an empty array.
            if (CustomFontSchemes.Length > 1)
            {
                var newThemeFontSchemes = new ThemeFontScheme[CustomFontSchemes.Length - 1];
                // Example: for [A, B, C], deleting B (curIndex 1) copies A, then moves C to index
                // 1, giving [A, C].
                Array.Copy(CustomFontSchemes, 0, newThemeFontSchemes, 0, curIndex); //Copy[the source Array] the first part without the current element
                Array.Copy(CustomFontSchemes, curIndex + 1, newThemeFontSchemes, curIndex, CustomFontSchemes.Length - curIndex - 1); // Copy from just[after the current element] through the last in the source Array
                CustomFontSchemes = newThemeFontSchemes;
            }
            else
            {
                CustomFontSchemes = null;
            }
            ribbonGallery.Items.RemoveAt(curIndex);
            return true;
        }

        /// <summary>
        /// Opens the right-click menu for a gallery item. Edit is added only when the item's
        /// TagData is not a Theme, so theme items get a one-item menu with Delete alone. The menu
        /// keeps the gallery item in its Tag for the click handler.
        /// </summary>
        private void ShowFontSchemeMenu(object sender, System.Windows.Forms.MouseEventArgs args)
        {
            var item = (RibbonGalleryItem)((GalleryItemModel)sender).Tag;
            
            var rm = CreateRibbonResources();
            var menu = new ContextMenuStripEx();
            // Uses the active skin's context-menu renderer so the menu matches the spread control.
            menu.Renderer = this.spreadControl.ActiveSkin.ContextMenuRenderer;
            if(!(item.TagData is Theme))
                menu.AddTallMenuItem(rm.GetString("PageLayout.Themes.Edit"),null, null);
            menu.AddTallMenuItem(rm.GetString("PageLayout.Themes.Delete"), null, null);
            menu.ItemClicked += OnFontSchemeMenuItemClicked;
            menu.Tag = item;
            menu.Show(args.Location);
        }

        /// <summary>
        /// Routes a menu click to the command for the item's scheme type, for both font and color
        /// schemes. Delete runs when the menu has a single item or when its second item was
        /// clicked, which matches the Edit-then-Delete order built by ShowFontSchemeMenu; otherwise
        /// Edit runs. TagData of any other type matches no case and nothing runs.
        /// </summary>
        private void OnFontSchemeMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            var owner = e.ClickedItem.Owner;
            var tag = owner.Tag;
            if (tag is RibbonGalleryItem galleryItem)
            {
                switch (galleryItem.TagData)
                {
                    case ThemeFontScheme fontScheme:
                        if (owner.Items.Count == 1 || ReferenceEquals(owner.Items[1], e.ClickedItem))
                            ExecuteCommand(BuiltInCommands.DeleteFonts, fontScheme);
                        else
                            ExecuteCommand(BuiltInCommands.EditFonts, fontScheme);
                        break;
                    case ThemeColorScheme colorScheme:
                        if (owner.Items.Count == 1 || ReferenceEquals(owner.Items[1], e.ClickedItem))
                            ExecuteCommand(BuiltInCommands.DeleteColors, colorScheme);
                        else
                            ExecuteCommand(BuiltInCommands.EditColors, colorScheme);
                        break;
                }
            }
        }

        /// <summary>
        /// Paints one font scheme item. The frame is drawn first, then the content is drawn into an
        /// off-screen bitmap the size of the bounds inset by 3 logical pixels and copied onto the
        /// item. At 144 DPI the scale is 1.5 and the inset is Math.Round(4.5, AwayFromZero) = 5.
        /// </summary>
        private void DrawFontSchemeItem(object sender, C1.Win.Ribbon.DrawItemEventArgs args)
        {
            var graphics = args.Graphics;
            var dpiScale = graphics.DpiX / 96f;
            DrawItemFrame(args, true);
            var bounds = args.Bounds;
            var borderMargin = (int) Math.Round(3 * dpiScale, MidpointRounding.AwayFromZero);
            bounds.Inflate(-borderMargin, -borderMargin);
            // CreateBitmapFromDrawing calls DrawFontSchemeContent with these args as its last
            // parameter; the bitmap is disposed once it has been drawn.
            var bitmap = CreateBitmapFromDrawing(bounds.Width, bounds.Height, args, DrawFontSchemeContent);
            graphics.DrawImage(bitmap, bounds.X, bounds.Y);
            bitmap.Dispose();
        }

        /// <summary>
        /// Draws a framed box with a large major-font "A" and minor-font "a" on a shared baseline.
        /// To its right go the scheme name in bold and, below it, the major and minor typeface
        /// names at 10 points.
        /// </summary>
        private void DrawFontSchemeContent(Graphics g, int width, int height, object arg)
        {
            // Get the item.
            var drawItemEventArgs = (C1.Win.Ribbon.DrawItemEventArgs)arg;
            var item = drawItemEventArgs.Item;
            var tag = ((RibbonGalleryItem)item.Tag);
            var fontTheme = (ThemeFontScheme)((RibbonItem)tag).TagData;

            // Selected items get FillColor and hot ones HotLightFill; otherwise -1, whose bits
            // make opaque white.
            var backgroundArgb =
                tag.Selected ? FillColor
                : drawItemEventArgs.State == DrawItemState.HotLight ? HotLightFill
                : -1;
            var backgroundBrush = new SolidBrush(System.Drawing.Color.FromArgb(backgroundArgb));
            g.FillRectangle(backgroundBrush, 0, 0, width, height);
            backgroundBrush.Dispose();

            var dpiScale = drawItemEventArgs.Graphics.DpiX / 96f;
            
            // Preview box size: at 96 DPI it is 40 + 6 by 43 + 6, i.e. 46 by 49, placed 6 logical
            // pixels from the left and centred vertically.
            var w = (int) Math.Round(40 * dpiScale, MidpointRounding.AwayFromZero) + 6;
            var h = (int) Math.Round(43 * dpiScale, MidpointRounding.AwayFromZero) + 6;
            var border1 = (int)Math.Round(6 * dpiScale, MidpointRounding.AwayFromZero);
            var y = (height - h) / 2;
            var rectOut = new Rectangle(border1, y, w, h);
            // DrawRectangle covers one pixel more than its width and height, so shrinking by one
            // keeps the outline inside the w by h area.
            rectOut.Width-=1;
            rectOut.Height-=1;
            g.FillRectangle(Brushes.White, rectOut);
            Pen pen = new Pen(System.Drawing.Color.FromArgb(unchecked((int)0xff616c81)));
            g.DrawRectangle(pen, rectOut);
            pen.Dispose();
            // The inner outline sits 2 pixels in; rectOut now bounds the glyph area used for the
            // baseline below.
            rectOut.Inflate(-2, -2);
            pen = new Pen(System.Drawing.Color.FromArgb(unchecked((int)0xffc3c8d5)));
            g.DrawRectangle(pen, rectOut);
            pen.Dispose();
            var workbook = (Workbook)spreadControl.AsWorkbook();
            var context = new SpreadWindowGraphics(g, 0);
            var drawingContext = context.CreateDrawingSurface(workbook, 1.0);
            // Starts as a 16-point major theme font in the control's fore colour;
            // ResolveRenderFont swaps in this scheme's typeface.
            Font textFont = GrapeCity.Spreadsheet.Font.Empty;
            textFont.Size = 16;
            textFont.Style = FontStyle.Regular;
            textFont.ThemeFont = ThemeFont.Major;
            textFont.Color = Color.FromArgb(ForeColor.ToArgb());
            ResolveRenderFont(ref textFont, fontTheme);
            var windowsFont = context.GetWindowsFont(textFont, 0, true);
            // The ascent from the Windows outline metrics is what aligns the two glyphs on one
            // baseline. The GDI font is needed only for that and is disposed at once.
            var windowsFontAscent = windowsFont.GetOutlineTextMetric().otmTextMetrics.tmAscent;
            windowsFont.Dispose();
            var textPaintJustMajorSpecific = WindowsGraphics.TextPaintingData.Create(workbook, drawingContext, ref textFont);
            var maxSize = new SizeInt(-width, -height);
            var formatResult = FormatResult.Create("A", DisplayValueStyle.Text, FormatColorEnum.Black);
            var sizeJustMajor = context.MeasureText(workbook, ref formatResult, maxSize, ref textPaintJustMajorSpecific);
            
            // The minor font starts from the major settings with only ThemeFont changed, then is
            // resolved against the same scheme.
            Font minor = textFont;
            minor.ThemeFont = ThemeFont.Minor;
            ResolveRenderFont(ref minor, fontTheme);
            int windowsMinorFontAscent;
            WindowsGraphics.TextPaintingData textPaintJustMinorSpecific;
            // When both resolve to the same font, the major metrics and painting data are reused
            // instead of creating a second Windows font.
            if (minor.Equals(ref textFont))
            {
                windowsMinorFontAscent = windowsFontAscent;
                textPaintJustMinorSpecific = textPaintJustMajorSpecific;
            }
            else
            {
                windowsFont = context.GetWindowsFont(minor, 0, true);
                windowsMinorFontAscent = windowsFont.GetOutlineTextMetric().otmTextMetrics.tmAscent;
                windowsFont.Dispose();
                textPaintJustMinorSpecific = WindowsGraphics.TextPaintingData.Create(workbook, drawingContext, ref minor);
            }

            var formatResultJustMinor = FormatResult.Create("a", DisplayValueStyle.Text, FormatColorEnum.Black);
            var sizeJustMinor = context.MeasureText(workbook, ref formatResultJustMinor, maxSize, ref textPaintJustMinorSpecific);

            // The baseline leaves room for the largest ascent above it and the largest part below
            // the ascent, and puts that line at the bottom of rectOut. For ascents 13 and 11 and
            // heights 17 and 15, fontHeight is 13 and extraHeight is 4. At 96 DPI the inner height
            // is 44, so baseLine is rectOut.Y + 27 + 13 = rectOut.Y + 40.
            var fontHeight = Math.Max(windowsMinorFontAscent, windowsFontAscent);
            var extraHeight = Math.Max(sizeJustMinor.Height - windowsMinorFontAscent, sizeJustMajor.Height - windowsFontAscent);
            var baseLine = rectOut.Y + (rectOut.Height - (fontHeight + extraHeight)) + fontHeight;

            // The "A" starts a third of its own width in from the box edge. Each glyph's top is
            // the baseline minus its own ascent, so both sit on the same line. Rect takes left,
            // top, right and bottom here.
            var x = rectOut.X + sizeJustMajor.Width / 3;
            y = baseLine - windowsFontAscent;
            context.DrawText(workbook, "A", new Rect(x, y, x+sizeJustMajor.Width, y+sizeJustMajor.Height), ref textPaintJustMajorSpecific);

            x += sizeJustMajor.Width;
            y = baseLine - windowsMinorFontAscent;
            context.DrawText(workbook, "a", new Rect(x, y, x+sizeJustMinor.Width, y+sizeJustMinor.Height), ref textPaintJustMinorSpecific);

            // The text column starts 12 logical pixels right of the box, level with its top.
            x = rectOut.Right+(int) Math.Round(12 * dpiScale, MidpointRounding.AwayFromZero);
            y = rectOut.Y;
            // The bold copy of the item font is disposed after drawing; the measured height moves
            // the next line down.
            var boldFont = new System.Drawing.Font(drawItemEventArgs.Font, System.Drawing.FontStyle.Bold);
            var textSize = TextRenderer.MeasureText(g, fontTheme.Name, boldFont);
            TextRenderer.DrawText(g, fontTheme.Name, boldFont, new Point(x, y), drawItemEventArgs.ForeColor, System.Windows.Forms.TextFormatFlags.NoPadding | System.Windows.Forms.TextFormatFlags.SingleLine);
            boldFont.Dispose();
            y += textSize.Height;

            // Resizing the painting data to 10 points and re-measuring "A" gives the line height
            // for the typeface-name lines; their right edge is the bitmap width.
            textPaintJustMajorSpecific.Font.Size = 10;
            sizeJustMajor = context.MeasureText(workbook, ref formatResult, maxSize, ref textPaintJustMajorSpecific);
            context.DrawText(workbook, textFont.Name, new Rect(x, y, width, y+sizeJustMajor.Height), ref textPaintJustMajorSpecific, GrapeCity.Native.TextFormatFlags.SingleLine);
            y += sizeJustMajor.Height;

            // The minor line uses the same 10-point size, and its bottom edge is the bitmap
            // height.
            textPaintJustMinorSpecific.Font.Size = textPaintJustMajorSpecific.Font.Size;
            context.DrawText(workbook, minor.Name, new Rect(x, y, width, height), ref textPaintJustMinorSpecific, GrapeCity.Native.TextFormatFlags.SingleLine);
            context.Dispose();
        }

        /// <summary>
        /// Resolves a theme font for drawing. The scheme gets the first chance; if ThemeFont is
        /// still set afterwards, the workbook's own theme resolves it.
        /// </summary>
        private void ResolveRenderFont(ref Font textFont, ThemeFontScheme fontTheme)
        {
            var workbook = spreadControl.AsWorkbook();
            fontTheme.GetRenderFont(workbook, ref textFont);
            if(textFont.ThemeFont!=ThemeFont.None)
                workbook.Theme.GetRenderFont(workbook, ref textFont);
        }
        
        /// <summary>
        /// Paints a color scheme item: a row of square blocks for the theme colors from Dark2
        /// through Accent6 in enum order, then the scheme name vertically centred in the remaining
        /// width.
        /// </summary>
        private void DrawColorSchemeItem(object sender, C1.Win.Ribbon.DrawItemEventArgs e)
        {
            IWorkbook workbook = spreadControl.AsWorkbook();
            var gfx = e.Graphics;
            var galleryItem = e.Item;
            RibbonGallery gallery = (RibbonGallery)((RibbonGallery2)galleryItem.Parent).Tag;
            var tag = ((RibbonGalleryItem)galleryItem.Tag);
            var colorTheme = ((ThemeColorScheme)((RibbonItem)tag).TagData);
            var rGallery = e.Bounds;
            var dpiScale = gfx.DpiX / 96f;
            DrawItemFrame(e, false);

            var p3 = new Pen(System.Drawing.Color.FromArgb(unchecked((int)0xff868686)));
            // Each block is 12 logical pixels. The fill is one pixel smaller and offset by one so
            // the outline drawn over it stays visible, and blocks step by side + 2 to leave a gap.
            // At 96 DPI the step is 14 pixels.
            var colorBlockSide = (int)Math.Round(12 * dpiScale, MidpointRounding.AwayFromZero);
            var size = colorBlockSide - 1;
            var x3 = rGallery.X + colorBlockSide;
            // Centred using side + 1, since the outline covers one extra pixel.
            var y3 = rGallery.Y + (rGallery.Height - (colorBlockSide + 1)) / 2;
            for (var ci = ThemeColors.Dark2 ; ci <= ThemeColors.Accent6; ci++)
            {
                var cbx = colorTheme[ci].ToGdiColor(workbook);
                var cb = new SolidBrush(cbx);
                gfx.FillRectangle(cb, x3 + 1, y3 + 1, size, size);
                cb.Dispose();
                gfx.DrawRectangle(p3, x3, y3, colorBlockSide, colorBlockSide);
                x3 += colorBlockSide + 2;
            }
            p3.Dispose();

            // Half a block of gap comes before the name; the text rectangle runs to the item's
            // right edge and keeps the graphics clip.
            x3 += colorBlockSide / 2;
            TextRenderer.DrawText(gfx, colorTheme.Name, e.Font, new Rectangle(x3, rGallery.Y, rGallery.Right - x3, rGallery.Height), e.ForeColor, System.Windows.Forms.TextFormatFlags.PreserveGraphicsClipping | System.Windows.Forms.TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// Bitmap-drawing callback with the same signature as DrawFontSchemeContent. It clears to
        /// white and draws the workbook theme's split colour button in the top width-by-width
        /// square.
        /// </summary>
        private void DrawFontPreviewBackground(Graphics g, int width, int height, object arg)
        {
            g.Clear(System.Drawing.Color.White);
            DrawSplitColorButton(g, new Rectangle(0, 0, width, width), DrawItemState.None, Font, ForeColor, spreadControl.AsWorkbook().Theme, false);
        }

        /// <summary>
        /// Builds an sz-by-sz swatch of four theme colours inside a one-pixel border: Light2 and
        /// Dark2 on top, Accent1 and Accent2 below. The caller owns the returned Bitmap.
        /// </summary>
        private Bitmap CreateColorSwatch(int sz)
        {
            var workbook = Workbook;
            var bitmap = new Bitmap(sz,sz);
            using (var gfx = Graphics.FromImage(bitmap))
            {
                // Each quadrant is half of the inside area. For sz 16, margin is 7 and xx is 8, so
                // the fills cover pixels 1-7 and 8-14 and the border takes 0 and 15.
                var margin = (sz - 2) >> 1;
                var xx = 1 + margin;
                var theme = spreadControl.AsWorkbook().Theme;
                using (var brush = new SolidBrush(System.Drawing.Color.FromArgb(theme.GetRenderColor(workbook, SchemeColor.CreateThemeColor(SchemeThemeColors.Light2)).ToArgb())))
                    gfx.FillRectangle(brush, 1, 1, margin, margin);
                using (var brush = new SolidBrush(System.Drawing.Color.FromArgb(theme.GetRenderColor(workbook, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark2)).ToArgb())))
                    gfx.FillRectangle(brush, xx, 1, margin, margin);
                using (var brush = new SolidBrush(System.Drawing.Color.FromArgb(theme.GetRenderColor(workbook, SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1)).ToArgb())))
                    gfx.FillRectangle(brush, 1, xx, margin, margin);
                using (var brush = new SolidBrush(System.Drawing.Color.FromArgb(theme.GetRenderColor(workbook, SchemeColor.CreateThemeColor(SchemeThemeColors.Accent2)).ToArgb())))
                    gfx.FillRectangle(brush, xx, xx, margin, margin);
                DrawSwatchBorder(gfx, sz);
            }
            return bitmap;
        }

        private void DrawSwatchBorder(Graphics g, int boundsSize)
        {
            // DrawRectangle spans size + 1 pixels, so decrementing first keeps the border on the
            // last row and column; size 16 draws at 0 and 15.
            boundsSize--;
            var pen = new Pen(System.Drawing.Color.FromArgb(BorderColor), 1f);
            g.DrawRectangle(pen, 0, 0, boundsSize, boundsSize);
            pen.Dispose();
        }

        /// <summary>
        /// Bitmap-drawing callback that shows the workbook theme's minor font as a 10-point "A"
        /// centred in the top width-by-width square on white, then borders that square.
        /// </summary>
        private void DrawFontSample(Graphics g, int width, int height, object arg)
        {
            g.Clear(System.Drawing.Color.White);
            var textFont = GrapeCity.Spreadsheet.Font.Empty;
            textFont.Size = 10;
            textFont.Style = FontStyle.Regular;
            textFont.ThemeFont = ThemeFont.Minor;
            textFont.Color = Color.FromArgb(ForeColor.ToArgb());
            var workbook = (Workbook)spreadControl.AsWorkbook();
            workbook.Theme.GetRenderFont(workbook, ref textFont);
            var context = new SpreadWindowGraphics(g, 0);
            var drawingContext = context.CreateDrawingSurface(workbook, 1.0);
            var textPaint = WindowsGraphics.TextPaintingData.Create(workbook, drawingContext, ref textFont);
            context.DrawText(workbook, "A", new Rect(0, 0, width, width), ref textPaint, GrapeCity.Native.TextFormatFlags.HorizontalCenter | GrapeCity.Native.TextFormatFlags.VerticalCenter);
            context.Dispose();
            DrawSwatchBorder(g, width);
        }

        /// <summary>
        /// Paints a whole-theme item: the theme's split colour button preview above its name, which
        /// is centred and ellipsised in a strip at the bottom.
        /// </summary>
        private void DrawThemeItem(object sender, C1.Win.Ribbon.DrawItemEventArgs e)
        {
            var g = e.Graphics;
            var bounds = e.Bounds;
            var state = e.State;    // Hot, Selected, Focus
            var galleryItem = e.Item;
            
            var font = e.Font;
            var color = e.ForeColor;
            var dpiScale = g.DpiX / 96f;
            
            RibbonGallery gallery = (RibbonGallery)((RibbonGallery2)galleryItem.Parent).Tag;
            var tag = ((RibbonGalleryItem)galleryItem.Tag);
            var theme = (Theme)((RibbonItem)tag).TagData;
            var name = theme.Name;

            // Selection and hot
            DrawItemFrame(e, true);

            int textHeight;
            // The name's text height is measured once, with the first item drawn, and cached as an
            // int in the parent gallery's TagData. Every later item reuses it, so all items share
            // one strip height even when their names differ.
            var heightDrawn = ((RibbonItem)gallery).TagData;
            switch (heightDrawn)
            {
                case int valueAsInt:
                    textHeight = valueAsInt;
                    break;
                default:
                    textHeight = TextRenderer.MeasureText(g, name, font).Height;
                    ((RibbonItem)gallery).TagData = textHeight;
                    break;
            }

            // Insets are 7 and 4 logical pixels; the bottom textHeight pixels of the inset area
            // hold the name and the rest holds the preview.
            var x = (int)Math.Round(7 * dpiScale, MidpointRounding.AwayFromZero);
            var y = (int)Math.Round(4 * dpiScale, MidpointRounding.AwayFromZero);
            var rOuter = bounds;
            rOuter.Inflate(-x, -y);
            rOuter.Height -= textHeight;
            var border = (int)Math.Round(dpiScale, MidpointRounding.AwayFromZero);
            var textRect = new Rectangle(rOuter.X, rOuter.Bottom,rOuter.Width, textHeight);
            DrawSplitColorButton(g, rOuter, state, e.Font, e.ForeColor, theme, true);
            TextRenderer.DrawText(g, name, font, textRect, color, System.Windows.Forms.TextFormatFlags.PreserveGraphicsClipping | System.Windows.Forms.TextFormatFlags.EndEllipsis | System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.HorizontalCenter);
        }
    }
}
