using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Ribbon;
using GrapeCity.Spreadsheet;
using Color = GrapeCity.Spreadsheet.Color;

namespace FarPoint.Win.Spread.Controls
{
    /// <summary>
    /// A control that shows colours for the user to pick and keeps the picked one (the ribbon's colour pickers host one in
    /// their drop-down).
    /// </summary>
    public abstract class ColorSelector : Control
    {
        private Color selectedColor = Color.Empty;

        /// <summary>Gets or sets the colour shown as selected (Color.Empty: none).</summary>
        public Color SelectedColor
        {
            get { return selectedColor; }
            set
            {
                selectedColor = value;
                Invalidate();
            }
        }
    }

    /// <summary>
    /// A colour selector made of titled sets of colour swatches laid out in rows (a theme set with its tints, a standard set).
    /// Theme colours are drawn through the attached workbook's theme. Clicking a swatch (or SelectColor) selects the colour
    /// and raises ColorSelected.
    /// </summary>
    public class ColorSetSelector : ColorSelector
    {
        private const int Swatch = 13;
        private const int Gap = 5;
        private readonly List<ColorSet> sets = new List<ColorSet>();
        private IWorkbook workbook;

        private sealed class ColorSet
        {
            internal string Title;
            internal int Columns;
            internal readonly List<Color> Colors = new List<Color>();
        }

        public ColorSetSelector()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>Occurs when a colour is picked; the event's Result is the colour (a GrapeCity.Spreadsheet.Color).</summary>
        public event QueryValueHandler ColorSelected;

        /// <summary>Takes the workbook whose theme resolves the theme colours, and redraws.</summary>
        public void Attach(IWorkbook workbook)
        {
            this.workbook = workbook;
            Invalidate();
        }

        /// <summary>Adds a titled set of colours laid out in rows of the given number of columns.</summary>
        public void AddColorSet(string title, int columns, IEnumerable<Color> colors)
        {
            var set = new ColorSet { Title = title, Columns = Math.Max(1, columns) };
            set.Colors.AddRange(colors);
            sets.Add(set);
            Invalidate();
        }

        /// <summary>Selects the colour and raises ColorSelected with it.</summary>
        public void SelectColor(Color color)
        {
            SelectedColor = color;
            ColorSelected?.Invoke(this, new QueryValueEventArgs(color));
        }

        /// <summary>The index of the selected colour among all the sets' colours in order, or -1.</summary>
        public int GetSelectedIndex()
        {
            int index = 0;
            foreach (ColorSet set in sets)
            {
                foreach (Color color in set.Colors)
                {
                    if (color.Equals(SelectedColor))
                        return index;
                    index++;
                }
            }
            return -1;
        }

        private int Scale(int value)
        {
            return (int)Math.Round(value * DeviceDpi / 96f, MidpointRounding.AwayFromZero);
        }

        private int TitleHeight
        {
            get { return Font.Height + Scale(Gap); }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            int width = 0, height = Scale(Gap);
            int cell = Scale(Swatch + Gap);
            foreach (ColorSet set in sets)
            {
                int rows = (set.Colors.Count + set.Columns - 1) / set.Columns;
                width = Math.Max(width, set.Columns * cell + Scale(Gap));
                height += TitleHeight + rows * cell + Scale(Gap);
            }
            return new Size(width, height);
        }

        /// <summary>The swatch rectangles of every colour, in order, with each set's title position.</summary>
        private IEnumerable<KeyValuePair<Color, Rectangle>> Layout(Action<string, Point> title)
        {
            int cell = Scale(Swatch + Gap), swatch = Scale(Swatch);
            int y = Scale(Gap);
            foreach (ColorSet set in sets)
            {
                title?.Invoke(set.Title, new Point(Scale(Gap), y));
                y += TitleHeight;
                for (int i = 0; i < set.Colors.Count; i++)
                {
                    var rect = new Rectangle(Scale(Gap) + (i % set.Columns) * cell, y + (i / set.Columns) * cell, swatch, swatch);
                    yield return new KeyValuePair<Color, Rectangle>(set.Colors[i], rect);
                }
                y += (set.Colors.Count + set.Columns - 1) / set.Columns * cell + Scale(Gap);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            foreach (var swatch in Layout((text, at) => TextRenderer.DrawText(g, text, Font, at, ForeColor)))
            {
                if (workbook != null || swatch.Key.Type == ColorType.ARGB)
                {
                    using (var brush = new SolidBrush(ToDrawingColor(swatch.Key)))
                        g.FillRectangle(brush, swatch.Value);
                }
                g.DrawRectangle(swatch.Key.Equals(SelectedColor) ? Pens.OrangeRed : Pens.Gray, swatch.Value);
            }
        }

        private System.Drawing.Color ToDrawingColor(Color color)
        {
            Color argb = workbook != null ? workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, color) : color;
            return System.Drawing.Color.FromArgb(argb.ToArgb());
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Left)
                return;
            foreach (var swatch in Layout(null))
            {
                if (swatch.Value.Contains(e.Location))
                {
                    SelectColor(swatch.Key);
                    return;
                }
            }
        }
    }

    /// <summary>Fills the spreadsheet's colour selectors.</summary>
    public partial class ColorPicker
    {
        /// <summary>
        /// Gives the selector the cell colour sets: the ten theme colours (backgrounds, texts, accents) with five rows of their
        /// tints below, then the standard colours.
        /// </summary>
        public static void CreateCellColorSetSelector(ColorSetSelector selector, string themeColorsTitle, string standardColorsTitle)
        {
            GrapeCity.Core.ThemeColors[] themeColors =
            {
                GrapeCity.Core.ThemeColors.Background1, GrapeCity.Core.ThemeColors.Text1, GrapeCity.Core.ThemeColors.Background2,
                GrapeCity.Core.ThemeColors.Text2, GrapeCity.Core.ThemeColors.Accent1, GrapeCity.Core.ThemeColors.Accent2,
                GrapeCity.Core.ThemeColors.Accent3, GrapeCity.Core.ThemeColors.Accent4, GrapeCity.Core.ThemeColors.Accent5,
                GrapeCity.Core.ThemeColors.Accent6,
            };
            var theme = new List<Color>();
            foreach (var themeColor in themeColors)
                theme.Add(Color.FromThemeColor(themeColor, 0d));
            for (int row = 0; row < 5; row++)
            {
                for (int column = 0; column < themeColors.Length; column++)
                    theme.Add(Color.FromThemeColor(themeColors[column], GetTintValue(row, column)));
            }
            selector.AddColorSet(themeColorsTitle, themeColors.Length, theme);

            var standard = new List<Color>();
            foreach (RibbonColorPaletteEntry entry in RibbonColorPalette.GetColorPalette(C1.Win.Ribbon.OfficeColorPalette.Standard))
                standard.Add(Color.FromArgb(entry.Color.ToArgb()));
            selector.AddColorSet(standardColorsTitle, standard.Count, standard);
        }

        /// <summary>
        /// The tint of a cell of the theme palette's five tinted rows (the ribbon's own table, RibbonBar.GetTintValue): column 0
        /// gives -0.05, -0.15, -0.25, -0.35, -0.5; column 1 0.5, 0.35, 0.25, 0.15, 0.05; column 2 -0.1, -0.25, -0.5, -0.75,
        /// -0.9; the others 0.8, 0.6, 0.4, -0.25, -0.5.
        /// </summary>
        private static double GetTintValue(int row, int column)
        {
            switch (column)
            {
                case 0:
                    return row == 4 ? -0.5d : (row * -0.1d) - 0.05d;
                case 1:
                    return row == 0 ? 0.5d : ((4 - row) * 0.1d) + 0.05d;
                case 2:
                    return row == 4 ? -0.9d : row == 0 ? -0.1d : row * -0.25d;
                default:
                    return row < 3 ? 0.8d - (row * 0.2d) : (row - 2) * -0.25d;
            }
        }
    }
}
