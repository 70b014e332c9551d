/*
 * Colors every ToolStrip that uses the one shared renderer instance, by combining the WinForms
 * professional renderer with a private color table that holds optional theme colors. A theme calls
 * GetElements and invokes each element's ApplyColor delegate, which writes a color into that
 * shared table. From then on, the table's overridden properties and the renderer's paint overrides
 * read those colors whenever an item's text, arrow, button background or check image is drawn.
 * Check images can also be passed through the optional InvertIcon callback, along with the
 * background color they will be drawn on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Theming
{
    /// <summary>
    /// Provides ability to apply custom colors to <see cref="ToolStrip"/> control.
    /// Used <see cref="ToolStripProfessionalRenderer"/> as a base implementation.
    /// Singleton.
    /// </summary>
    public class ColorableToolStrip : ToolStripProfessionalRenderer, IIconicControl, IColorableControl
    {
        /// <summary>
        /// One table for the whole process, so a color applied through any element set returned by
        /// GetElements affects every ToolStrip that renders with Instance.
        /// </summary>
        private static readonly ToolStripCustomColorTable _colorTable = new ToolStripCustomColorTable();
        /// <summary>
        /// The Lazy default mode runs the private constructor at most once, on the first read of
        /// Instance, and hands every caller the same renderer.
        /// </summary>
        private static readonly Lazy<ColorableToolStrip> Lazy = new Lazy<ColorableToolStrip>(() => new ColorableToolStrip());

        public static ColorableToolStrip Instance => Lazy.Value;

        /// <summary>
        /// Passing the shared table to the base constructor lets the inherited drawing code, such
        /// as borders, grips, separators and margins, pick up the overridden colors without further
        /// overrides here.
        /// </summary>
        private ColorableToolStrip() : base(_colorTable)
        {
            // Turns off the base renderer's rounded toolbar corners, so a themed background or
            // border is drawn with square edges.
            RoundedEdges = false;
        }

        /// <summary>
        /// Returns <see cref="ToolStrip"/> colorable elements.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ColorableElement> GetElements()
        {
            // Each returned element's ApplyColor only stores a color in the table and repaints
            // nothing, so the change shows on the next paint of the affected ToolStrips.
            return _colorTable.GetColors();
        }

        /// <summary>
        /// Returns child controls with applied color scheme. Always returns empty <see cref="IEnumerable&lt;IColorableControl&gt;"/>.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IColorableControl> GetChildControls()
        {
            // The renderer is not a container, so a theme walking the control tree stops here.
            return Enumerable.Empty<IColorableControl>();
        }

        public Action<IColorableControl> ReApplyColors { get; set; }

        /// <summary>
        /// Used by GetInvertedImage: when null, check images are drawn unchanged; otherwise the
        /// callback receives a fresh bitmap copy and the background color, and its result is drawn
        /// instead.
        /// </summary>
        public Func<Bitmap, Color, Bitmap> InvertIcon { get; set; }

        /// <summary>
        /// <inheritdoc cref="ToolStripProfessionalRenderer.OnRenderItemText"/>
        /// </summary>
        /// <param name="e"> <see cref="ToolStripItemTextRenderEventArgs"/></param>
        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // Chooses the color from the item's Enabled state and overwrites whatever text color
            // the event carried, so per-item text colors are replaced by the two theme text
            // colors.
            e.TextColor = e.Item.Enabled ? _colorTable.ToolStripItemTextColor : _colorTable.ToolStripDisabledItemTextColor;
            base.OnRenderItemText(e);
        }

        /// <summary>
        /// <inheritdoc cref="ToolStripProfessionalRenderer.OnRenderArrow"/>
        /// </summary>
        /// <param name="e"> <see cref="ToolStripArrowRenderEventArgs"/></param>
        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            // All arrows drawn by this renderer, on menus and drop-down buttons alike, get the
            // single themed arrow color.
            e.ArrowColor = _colorTable.DropDownArrowColor;
            base.OnRenderArrow(e);
        }

        /// <summary>
        /// <inheritdoc cref="ToolStripProfessionalRenderer.OnRenderButtonBackground"/>
        /// </summary>
        /// <param name="e"> <see cref="ToolStripItemRenderEventArgs"/></param>
        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // Plain buttons and drop-down buttons share one background routine. Each passes its
            // own base method so the fallback draws the correct kind of button.
            DrawButtonBackground(e, base.OnRenderButtonBackground);
        }

        /// <summary>
        /// <inheritdoc cref="ToolStripProfessionalRenderer.OnRenderDropDownButtonBackground"/>
        /// </summary>
        /// <param name="e"> <see cref="ToolStripItemRenderEventArgs"/></param>
        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            DrawButtonBackground(e, base.OnRenderDropDownButtonBackground);
        }

        /// <summary>
        /// Sets the item's BackColor from its current state on every paint, then either lets the
        /// base renderer draw or fills a flat hover color itself. Precedence is Selected, then
        /// Pressed, then Checked, then normal; for example, a checked button under the mouse gets
        /// the selected color, not the checked one.
        /// </summary>
        static private void DrawButtonBackground(ToolStripItemRenderEventArgs e, Action<ToolStripItemRenderEventArgs> raiseBaseRenderEvent)
        {
            // Only ToolStripButton has a Checked state, so any other item, such as a drop-down
            // button, is treated as unchecked.
            var button = e.Item as ToolStripButton;
            var item = button == null ? e.Item : button;
            var isChecked = button == null ? false : button.Checked;
            if (item.Selected)
            {
                // The BackColor written here persists on the item, so it always reflects the state
                // at the most recent paint.
                item.BackColor = _colorTable.ButtonSelectedGradientBegin;
            }
            else if (item.Pressed)
            {
                item.BackColor = _colorTable.ButtonPressedGradientBegin;
            }
            else if (isChecked)
            {
                item.BackColor = _colorTable.ButtonCheckedGradientBegin;
            }
            else
            {
                item.BackColor = _colorTable.ToolStripGradientBegin;
            }
            // The base renderer draws in every case except an item that is only hovered: selected,
            // not pressed and not checked. Example: hovering a plain button takes the else branch;
            // pressing it, or hovering while checked, goes back to the base gradient drawing.
            if ((item.Selected == false) || (item.Pressed == true) || isChecked)
            {
                raiseBaseRenderEvent(e);
            }
            else
            {
                // The rectangle starts at 0,0 and covers the item's size, so it fills the whole
                // item in the item-relative coordinates the render graphics uses. No border is
                // drawn on this path.
                var rectangle = new Rectangle(0, 0, item.Size.Width, item.Size.Height);
                // The using declaration disposes the brush when the method returns, after the fill
                // has finished.
                using var brush = new SolidBrush(_colorTable.ButtonSelectedGradientBegin);
                e.Graphics.FillRectangle(brush, rectangle);
            }
        }

        /// <summary>
        /// Builds new event args that carry the replacement image but keep the original graphics,
        /// item and image rectangle, then lets the base draw the check from those args.
        /// </summary>
        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
        {
            // When no InvertIcon callback is set, the original image is passed through unchanged.
            var image = GetInvertedImage(e.Image, e.Item);
            var img = new ToolStripItemImageRenderEventArgs(e.Graphics, e.Item, image, e.ImageRectangle);

            base.OnRenderItemCheck(img);
        }

        private Image GetInvertedImage(Image image, ToolStripItem item)
        {
            if (InvertIcon == null) return image;
            // The image is copied into a new Bitmap before the callback receives it. The color is
            // the drop-down background for items on a menu and the toolbar middle gradient
            // otherwise, both read through ColorTable and so through the overrides below.
            return InvertIcon(new Bitmap(image), item.IsOnDropDown ? ColorTable.ToolStripDropDownBackground : ColorTable.ToolStripGradientMiddle);
        }

        /// <summary>
        /// Internal color table for <see cref="ColorableToolStrip"/>
        /// </summary>
        private class ToolStripCustomColorTable : ProfessionalColorTable
        {
            /// <summary>
            /// A null field means the theme never set that color, and the matching override falls
            /// back to the professional default.
            /// </summary>
            private Color? _toolStripBorder;
            private Color? _toolStripGradient;
            private Color? _checkBackground;
            private Color? _checkSelectedBackground;
            private Color? _imageMarginGradient;
            private Color? _menuItemSelected;
            private Color? _toolStripDropDownBackground;
            private Color? _menuItemSelectedGradient;
            private Color? _menuItemPressedGradient;
            private Color? _menuBorder;
            private Color? _menuItemBorder;
            private Color? _buttonSelected;
            private Color? _buttonSelectedBorder;
            private Color? _buttonHoverActive;
            private Color? _buttonHoverInactive;
            private Color? _buttonSelectedHighlightBorder;
            private Color? _buttonPressedBorder;
            private Color? _overflowButtonGradient;
            private Color? _toolStripPanelGradient;
            private Color? _separatorDark;
            private Color? _separatorLight;
            private Color? _gripDark;
            private Color? _gripLight;
            /// <summary>
            /// These three colors have no counterpart in the base table, so they start from system
            /// colors instead of null and are read directly by the renderer overrides.
            /// </summary>
            public Color DropDownArrowColor { get; private set; } = SystemColors.ControlDark;
            public Color ToolStripItemTextColor { get; private set; } = SystemColors.ControlText;
            public Color ToolStripDisabledItemTextColor { get; private set; } = SystemColors.GrayText;

            #region Default colors

            /// <summary>
            /// Each override returns the theme color when it is set, or the base default otherwise.
            /// Where one field feeds several gradient stops, setting it makes the gradient flat;
            /// for example, one ToolStrip background color makes ToolStripGradientBegin, Middle and
            /// End identical.
            /// </summary>
            public override Color ToolStripBorder => _toolStripBorder ?? base.ToolStripBorder;
            public override Color ToolStripGradientBegin => _toolStripGradient ?? base.ToolStripGradientBegin;
            public override Color ToolStripGradientEnd => _toolStripGradient ?? base.ToolStripGradientEnd;
            public override Color ToolStripGradientMiddle => _toolStripGradient ?? base.ToolStripGradientMiddle;
            public override Color CheckBackground => _checkBackground ?? base.CheckBackground;
            public override Color CheckSelectedBackground => _checkSelectedBackground ?? base.CheckSelectedBackground;
            public override Color ImageMarginGradientBegin => _imageMarginGradient ?? base.ImageMarginGradientBegin;
            public override Color ImageMarginGradientEnd => _imageMarginGradient ?? base.ImageMarginGradientEnd;
            public override Color ImageMarginGradientMiddle => _imageMarginGradient ?? base.ImageMarginGradientMiddle;
            public override Color MenuItemSelected => _menuItemSelected ?? base.MenuItemSelected;
            public override Color ToolStripDropDownBackground => _toolStripDropDownBackground ?? base.ToolStripDropDownBackground;
            public override Color MenuItemSelectedGradientBegin => _menuItemSelectedGradient ?? base.MenuItemSelectedGradientBegin;
            public override Color MenuItemSelectedGradientEnd => _menuItemSelectedGradient ?? base.MenuItemSelectedGradientEnd;
            public override Color MenuItemPressedGradientBegin => _menuItemPressedGradient ?? base.MenuItemPressedGradientBegin;
            public override Color MenuItemPressedGradientMiddle => _menuItemPressedGradient ?? base.MenuItemPressedGradientMiddle;
            public override Color MenuItemPressedGradientEnd => _menuItemPressedGradient ?? base.MenuItemPressedGradientEnd;
            public override Color MenuBorder => _menuBorder ?? base.MenuBorder;
            public override Color MenuItemBorder => _menuItemBorder ?? base.MenuItemBorder;
            /// <summary>
            /// The button fields map to states by their own logic: checked buttons use
            /// _buttonSelected, pressed buttons use _buttonHoverActive, and hovered (selected)
            /// buttons use _buttonHoverInactive.
            /// </summary>
            public override Color ButtonCheckedGradientBegin => _buttonSelected ?? base.ButtonCheckedGradientBegin;
            public override Color ButtonCheckedGradientEnd => _buttonSelected ?? base.ButtonCheckedGradientEnd;
            public override Color ButtonCheckedGradientMiddle => _buttonSelected ?? base.ButtonCheckedGradientMiddle;
            public override Color ButtonSelectedBorder => _buttonSelectedBorder ?? base.ButtonSelectedBorder;
            public override Color ButtonPressedGradientBegin => _buttonHoverActive ?? base.ButtonPressedGradientBegin;
            public override Color ButtonPressedGradientEnd => _buttonHoverActive ?? base.ButtonPressedGradientEnd;
            public override Color ButtonPressedGradientMiddle => _buttonHoverActive ?? base.ButtonPressedGradientMiddle;
            public override Color ButtonSelectedGradientBegin => _buttonHoverInactive ?? base.ButtonSelectedGradientBegin;
            public override Color ButtonSelectedGradientEnd => _buttonHoverInactive ?? base.ButtonSelectedGradientEnd;
            public override Color ButtonSelectedGradientMiddle => _buttonHoverInactive ?? base.ButtonSelectedGradientMiddle;
            public override Color ButtonSelectedHighlightBorder => _buttonSelectedHighlightBorder ?? base.ButtonSelectedHighlightBorder;
            public override Color ButtonPressedBorder => _buttonPressedBorder ?? base.ButtonPressedBorder;
            public override Color OverflowButtonGradientBegin => _overflowButtonGradient ?? base.OverflowButtonGradientBegin;
            public override Color OverflowButtonGradientEnd => _overflowButtonGradient ?? base.OverflowButtonGradientEnd;
            public override Color OverflowButtonGradientMiddle => _overflowButtonGradient ?? base.OverflowButtonGradientMiddle;
            public override Color ToolStripPanelGradientBegin => _toolStripPanelGradient ?? base.ToolStripPanelGradientBegin;
            public override Color ToolStripPanelGradientEnd => _toolStripPanelGradient ?? base.ToolStripPanelGradientEnd;
            public override Color SeparatorDark => _separatorDark ?? base.SeparatorDark;
            public override Color SeparatorLight => _separatorLight ?? base.SeparatorLight;
            public override Color GripDark => _gripDark ?? base.GripDark;
            public override Color GripLight => _gripLight ?? base.GripLight;

            #endregion

            /// <summary>
            /// Each call builds a fresh array, but every ApplyColor lambda captures this same
            /// table, so applying colors through any returned array updates the shared colors. A
            /// ControlType can appear twice with different ElementType keys; for example, a
            /// ToolStripSeparator Background sets the dark line and its Text sets the light line.
            /// </summary>
            public IEnumerable<ColorableElement> GetColors()
            {
                return new[]
                {
                    new ColorableElement{ControlType = ControlType.ToolStrip, ElementType = ElementType.Background, ApplyColor = color => _toolStripGradient = color},
                    new ColorableElement{ControlType = ControlType.ToolStrip, ElementType = ElementType.Border, ApplyColor = color => _toolStripBorder = color},
                    new ColorableElement{ControlType = ControlType.ToolStripDropDownChecked, ElementType = ElementType.Background, ApplyColor = color => _checkBackground = color},
                    new ColorableElement{ControlType = ControlType.ToolStripDropDownCheckedSelected, ElementType = ElementType.Background, ApplyColor = color => _checkSelectedBackground = color},
                    new ColorableElement{ControlType = ControlType.ToolStripDropDownImageMargin, ElementType = ElementType.Background, ApplyColor = color => _imageMarginGradient = color},
                    new ColorableElement{ControlType = ControlType.ToolStripDropDownSelected, ElementType = ElementType.Background, ApplyColor = color => _menuItemSelected = color},
                    new ColorableElement{ControlType = ControlType.ToolStripDropDown, ElementType = ElementType.Background, ApplyColor = color => _toolStripDropDownBackground = color},
                    new ColorableElement{ControlType = ControlType.MenuItemArrow, ElementType = ElementType.Background, ApplyColor = color => DropDownArrowColor = color},
                    new ColorableElement{ControlType = ControlType.MenuItemSelected, ElementType = ElementType.Background, ApplyColor = color => _menuItemSelectedGradient = color},
                    new ColorableElement{ControlType = ControlType.MenuItemPressed, ElementType = ElementType.Background, ApplyColor = color => _menuItemPressedGradient = color},
                    new ColorableElement{ControlType = ControlType.Menu, ElementType = ElementType.Border, ApplyColor = color => _menuBorder = color},
                    new ColorableElement{ControlType = ControlType.ToolStripMenuItem, ElementType = ElementType.Border, ApplyColor = color => _menuItemBorder = color},
                    new ColorableElement{ControlType = ControlType.ToolStripButtonSelected, ElementType = ElementType.Background, ApplyColor = color => _buttonSelected = color},
                    new ColorableElement{ControlType = ControlType.ToolStripButtonSelected, ElementType = ElementType.Border, ApplyColor = color => _buttonSelectedBorder = color},
                    new ColorableElement{ControlType = ControlType.ToolStripButtonHoverActive, ElementType = ElementType.Background, ApplyColor = color => _buttonHoverActive = color},
                    new ColorableElement{ControlType = ControlType.ToolStripButtonHoverInactive, ElementType = ElementType.Background, ApplyColor = color => _buttonHoverInactive = color},
                    new ColorableElement{ControlType = ControlType.ToolStripTextBoxSelected, ElementType = ElementType.Border, ApplyColor = color => _buttonSelectedHighlightBorder = color},
                    new ColorableElement{ControlType = ControlType.ToolStripPanelOverflowButton, ElementType = ElementType.Background, ApplyColor = color => _overflowButtonGradient = color},
                    new ColorableElement{ControlType = ControlType.ToolStripPanel, ElementType = ElementType.Background, ApplyColor = color => _toolStripPanelGradient = color},
                    new ColorableElement{ControlType = ControlType.ToolStripSeparator, ElementType = ElementType.Background, ApplyColor = color => _separatorDark = color},
                    new ColorableElement{ControlType = ControlType.ToolStripSeparator, ElementType = ElementType.Text, ApplyColor = color => _separatorLight = color},
                    new ColorableElement{ControlType = ControlType.ToolStripGrip, ElementType = ElementType.Background, ApplyColor = color => _gripDark = color},
                    new ColorableElement{ControlType = ControlType.ToolStripGrip, ElementType = ElementType.Text, ApplyColor = color => _gripLight = color},
                    new ColorableElement{ControlType = ControlType.ToolStripItem, ElementType = ElementType.Text, ApplyColor = color => ToolStripItemTextColor = color},
                    new ColorableElement{ControlType = ControlType.ToolStripItemDisabled, ElementType = ElementType.Text, ApplyColor = color => ToolStripDisabledItemTextColor = color},
                };
            }
        }
    }
}
