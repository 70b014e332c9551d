/*
 * Shows colors in an owner-drawn list, painting each item as a small filled swatch with a black
 * outline followed by a name. Items are either Color values, taken from the public static Color
 * properties of System.Drawing.Color and sorted by hue, then saturation, then brightness, or
 * string arrays whose first element is an HTML color and whose display name comes from the
 * assembly's resources. The constructor fixes the row height from the screen DPI and font before
 * any items are added. The two Add methods then append items and set SelectedIndex, and OnDrawItem
 * picks how to render each entry by its runtime type.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// A list-box control with only pure visual capabilities to select a color.
    /// </summary>
    internal class ColorListBox : ListBoxEx
    {
        /// <summary>
        /// Gap in pixels between the right edge of the swatch and the start of the text.
        /// </summary>
        private const int ColorBoxTextSpacePixels = 4;
        private const int VSpacePixels = 0;
        private const int ListItemTopAndLeftPadding = 2;
        /// <summary>
        /// Pixels taken off the row height to get the swatch height, so the swatch sits inside the
        /// row.
        /// </summary>
        private const int ColorBoxBottomPadding = 3;
        private readonly IServiceProvider _serviceProvider;
        /// <summary>
        /// Only the width (22) sizes the swatch; the height (10) serves just as the minimum row
        /// height in SetItemSize.
        /// </summary>
        readonly Size ColorBoxSize = new Size(22, 10);

        public ColorListBox(IServiceProvider serviceProvider, IThemeManager themeManager = null) : base(serviceProvider, themeManager)
        {
            _serviceProvider = serviceProvider;
            // OwnerDrawFixed gives every row the same ItemHeight and sends painting to OnDrawItem,
            // so SetItemSize has to run after this line for the computed height to apply.
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.SetItemSize();
            this.IntegralHeight = false;
        }

        /// <summary>
        /// Orders colors by hue, then saturation, then brightness. The constructor is private, so
        /// callers share the Singleton instance.
        /// </summary>
        internal sealed class HsbColorComparer : IComparer
        {
            private HsbColorComparer()
            {
            }

            public int Compare(Color x, Color y)
            {
                // Hue, saturation and brightness are floats; scaling by 10,000,000 and truncating
                // keeps small differences from collapsing to zero. Hue reaches 360, so the scaled
                // hue is held as a long and only its sign is kept.
                int temp = Math.Sign((long)(x.GetHue() * 10000000.0f) - (long)(y.GetHue() * 10000000.0f));
                if (temp == 0)
                {
                    // Saturation and brightness lie in 0..1, so their scaled values fit in an int
                    // and the raw difference is returned; callers such as Array.Sort use only its
                    // sign.
                    temp = (int)(x.GetSaturation() * 10000000.0f) - (int)(y.GetSaturation() * 10000000.0f);
                }
                if (temp == 0)
                {
                    temp = (int)(x.GetBrightness() * 10000000.0f) - (int)(y.GetBrightness() * 10000000.0f);
                }
                return temp;
            }
            int IComparer.
                Compare(object x, object y)
            {
                // If either argument is not a Color, the pair counts as equal (0).
                if ((x is Color) && (y is Color))
                {
                    return Compare((Color)x, (Color)y);
                }
                return 0;
            }

            public static readonly HsbColorComparer Singleton = new HsbColorComparer();
        }

        internal sealed class NamedColorComparer : IComparer
        {
            private NamedColorComparer()
            {
            }

            /// <summary>
            /// Case-sensitive, invariant-culture comparison of Color.Name, so the order does not
            /// change with the user's locale.
            /// </summary>
            public int Compare(Color x, Color y)
            {
                return string.Compare(x.Name, y.Name, false, CultureInfo.InvariantCulture);
            }
            int IComparer.
                Compare(object x, object y)
            {
                if ((x is Color) && (y is Color))
                {
                    return Compare((Color)x, (Color)y);
                }
                return 0;
            }

            public static readonly NamedColorComparer Singleton = new NamedColorComparer();
        }

        #region Public

        /// <summary>
        /// Specifies a palette that contains the colors to place in a ColorListBox
        /// control.
        /// </summary>
        internal enum ColorPalette
        {
            AllKnownColors,
            SystemColors,
            WebColors
        }

        /// <summary>
        /// Adds the colors of the specified color palette to the list.
        /// </summary>
        /// <param name="palette">The palette whose colors are added
        /// to the list.</param>
        /// <param name="selectedColor">The selected color.</param>
        /// <param name="supportsTransparent">Include transparent color if supported.</param>
        /// <param name="supportsDataVisualizer">Includes "Expression.." and "DataVisualizer.." entries if supported.</param>
        public void AddPaletteItems(ColorPalette palette, Color selectedColor, bool supportsTransparent, bool supportsDataVisualizer)
        {
            // This overload always passes supportsExpressions as true, so the selection offset is
            // 1 or 2.
            AddPaletteItems(palette, selectedColor, supportsTransparent, supportsDataVisualizer, true);
        }

        public static Color[] GetColors(bool supportsTransparent)
        {
            Color[] colors = ColorsFromStaticMembers(typeof(Color), supportsTransparent);
            Array.Sort(colors, HsbColorComparer.Singleton);
            return colors;
        }

        /// <summary>
        /// Adds the colors of the specified color palette to the list.
        /// </summary>
        /// <param name="palette">The palette whose colors are added
        /// to the list.</param>
        /// <param name="selectedColor">The selected color.</param>
        /// <param name="supportsTransparent">Include transparent color if supported.</param>
        /// <param name="supportsDataVisualizer">Includes "Expression.." and "DataVisualizer.." entries if supported.</param>
        /// <param name="supportsExpressions">Includes "Expression.." entry if supported.</param>
        public void AddPaletteItems(ColorPalette palette, Color selectedColor, bool supportsTransparent, bool supportsDataVisualizer, bool supportsExpressions)
        {
            Color[] colors;
            // Only WebColors is handled; AllKnownColors and SystemColors throw
            // ArgumentOutOfRangeException before any item is added.
            if (palette == ColorPalette.WebColors)
            {
                colors = GetColors(supportsTransparent);
            }
            else
            {
                throw new ArgumentOutOfRangeException("palette");
            }

            int selIndex = -1;
            // Counts the entries assumed to sit ahead of the colors. For example, a match at color
            // 5 with both flags set selects index 7; with expressions only it selects 6.
            int startIndex = supportsExpressions ? (supportsDataVisualizer ? 2 : 1) : 0;

            for (int i = 0; i < colors.Length; i++)
            {
                Color c = colors[i];
                this.Items.Add(c);
                // An Empty selection is shown as Transparent. When several colors match, the last
                // one wins. System.Drawing.Color equality also compares whether a color is named,
                // so an ARGB-only color with the same value as a named one does not match.
                if (c == selectedColor || (selectedColor == Color.Empty && c == Color.Transparent))
                {
                    selIndex = i + startIndex;
                }
            }
            // Stays -1 when nothing matched, which leaves the list with no selection.
            this.SelectedIndex = selIndex;
        }
        public void AddThemeColors(string[][] colors, Color selectedColor)
        {
            int selIndex = -1;
            for (int i = 0; i < colors.Length; i++)
            {
                Color c = ColorTranslator.FromHtml(colors[i][0]);
                // The whole string array is stored as the item, and OnDrawItem parses element 0
                // again when it paints the row.
                this.Items.Add(colors[i]);
                if (c == selectedColor)
                {
                    // The index equals the position in colors, so these items must be the only
                    // ones in the list for the selection to line up.
                    selIndex = i;
                }
            }
            this.SelectedIndex = selIndex;
        }

        #endregion

        #region Private

        private void SetItemSize()
        {
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                // Converts the font height by DPI/72. At 96 DPI with a font height of 13, this
                // gives 17.33, which truncates to 17; it never drops below 10.
                float x = g.DpiY / 72f * this.Font.Height;
                this.ItemHeight = (int)Math.Max(ColorBoxSize.Height, 0f + x);
            }
        }

        #endregion

        #region internal static utility methods

        /// <summary>
        /// return array of Color structs that where defined by properties
        /// in the specified type
        /// </summary>
        /// <param name="type">type of the class which holds the color static properties</param>
        /// <param name="hasTransparent">include the transparent color</param>
        public static Color[] ColorsFromStaticMembers(Type type, bool hasTransparent)
        {
            if (type == null)
            {
                return new Color[0];
            }
            // Lists the public static properties. With typeof(Color), these are the named colors.
            System.Reflection.PropertyInfo[] fieldNames = type.GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty);

            ArrayList colorObjs = new ArrayList(fieldNames.Length);
            foreach (System.Reflection.PropertyInfo propInfo in fieldNames)
            {
                System.Reflection.MethodInfo getMethod = propInfo.GetGetMethod();
                // Skips properties that have no public getter or that return something other than
                // Color.
                if (getMethod != null && getMethod.ReturnType == typeof(Color))
                {
                    // Static properties need no target object, so the instance argument is null.
                    Color color = (Color)propInfo.GetValue(null, null);
                    if (hasTransparent || color != Color.Transparent)
                        colorObjs.Add(color);
                }
            }
            return (Color[])colorObjs.ToArray(typeof(Color));
        }
        #endregion

        #region base overrides

        private static ResourceManager _resourceMan;

        private static string GetThemeColorName(string resName)
        {
            return ResourceManager.GetString(resName);
        }

        /// <summary>
        /// Created on first use and then reused. The base name must match the embedded resource, or
        /// GetString cannot find it.
        /// </summary>
        private static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceMan == null)
                {
                    _resourceMan = new ResourceManager("GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ColorListBox", typeof(ColorListBox).Assembly);
                }

                return _resourceMan;
            }
        }


        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // ControlRendering does the text drawing at the end of this method.
            var textMeasurer = new ControlRendering(_serviceProvider, null);
            Color itemColor = Color.Empty;
            string itemText = string.Empty;

            // The background is painted before the index check, so even the no-item call with
            // index -1 clears the area.
            e.DrawBackground();
            if (e.Index < 0)
            {
                return;
            }
            if (this.Items[e.Index] is Color)
            {
                itemColor = (Color)this.Items[e.Index];
                itemText = itemColor.Name;
            }
            else if (this.Items[e.Index] is string[])
            {
                itemColor = ColorTranslator.FromHtml(((string[])this.Items[e.Index])[0]);
                // The display name depends on the item's position, not on its content. The index
                // is cast to the BaseColor enum and that name is used as the resource key, so
                // theme colors must be added in enum order from index 0.
                itemText = GetThemeColorName(((GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.Colors.BaseColor)e.Index).ToString());
            }
            else if (this.Items[e.Index] != null)
            {
                // Any other item shows its ToString text with an empty, outlined swatch.
                itemText = this.Items[e.Index].ToString();
            }

            // One pixel narrower than the row, so the item rectangle's right edge stays inside the
            // row bounds.
            Rectangle bounds = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height);

            DrawItemRectangle(e.State, e.Index, e.Graphics, bounds);

            // Local offset (2,2), width 22, height row height minus 3; for a 17-pixel row at Y=34,
            // the swatch spans Y 36 to 50.
            Rectangle colorBoxBounds = new Rectangle(ListItemTopAndLeftPadding,
                ListItemTopAndLeftPadding, ColorBoxSize.Width, e.Bounds.Height - VSpacePixels - ColorBoxBottomPadding);
            colorBoxBounds.Offset(e.Bounds.Location);

            // An Empty color leaves the swatch unfilled, but the black outline is still drawn.
            if (!itemColor.IsEmpty)
            {
                using (Brush b = new SolidBrush(itemColor))
                {
                    e.Graphics.FillRectangle(b, colorBoxBounds);
                }
            }
            using (Pen noTransparentBlackPen = new Pen(Color.Black))
            {
                e.Graphics.DrawRectangle(noTransparentBlackPen, colorBoxBounds);
            }

            // After the offset, Right already includes e.Bounds.X, so the text starts 28 pixels
            // into the row (2 + 22 + 4).
            Rectangle textBounds = new Rectangle(colorBoxBounds.Right + ColorBoxTextSpacePixels,
                ListItemTopAndLeftPadding + e.Bounds.Y,
                e.Bounds.Width - (colorBoxBounds.Right + ColorBoxTextSpacePixels),
                e.Bounds.Height - ListItemTopAndLeftPadding);
            using (SolidBrush textBrush = new SolidBrush(ForeColor))
            {
                textMeasurer.DrawString(e.Graphics, itemText, Font, textBrush, textBounds);
            }
            // Drawn last so the focus rectangle sits on top of the swatch and the text.
            e.DrawFocusRectangle();

        }

        #endregion //base overrides
    }
}
