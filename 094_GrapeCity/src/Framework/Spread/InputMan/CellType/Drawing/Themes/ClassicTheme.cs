/*
 * Paints themed UI elements in a flat, classic style, using ColorScheme colors, GDI+ primitives
 * and WinForms ControlPaint. Draw is the entry point: it rejects invalid bounds, then tests the
 * element's runtime type and hands it to one protected virtual Draw method, so a subclass can
 * restyle a single element by overriding that method. GetEdgesSize and GetPreferredSize report
 * border widths and fixed glyph sizes, which the composite painters (drop-down, spin and
 * scroll-bar arrow buttons) use to shrink bounds before drawing their inner arrow. The public
 * static helpers draw check marks, radio glyphs, progress-bar chunk regions and a dither brush
 * without needing an instance. The only instance state is the color scheme fixed at construction.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using Font = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font;
using GdiGraphics = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics;
using GdiBackgroundMode = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.BackgroundMode;
using GdiTextAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.TextAlignment;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
    internal class ClassicTheme : Theme
    {
        #region Fields

        /// <summary>
        /// Color scheme that every instance painter reads its colors from; both constructors set it
        /// and nothing reassigns it afterwards.
        /// </summary>
        private ColorScheme _colorScheme;
        #endregion //Fields

        #region Constructors

        public ClassicTheme()
        {
            _colorScheme = ColorScheme.System;
        }

        /// <summary>
        /// Lets a derived theme supply its own palette; passing null falls back to the system
        /// scheme, so ColorScheme is never null.
        /// </summary>
        protected ClassicTheme(ColorScheme colorScheme)
        {
            _colorScheme = colorScheme ?? ColorScheme.System;
        }

        #endregion //Constructors

        #region Properties

        public ColorScheme ColorScheme
        {
            get { return _colorScheme; }
        }

        /// <summary>
        /// Always true here, so the IsSupported guards in this class never short-circuit unless a
        /// subclass overrides this.
        /// </summary>
        public override bool IsSupported
        {
            get { return true; }
        }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Returns the border thickness that callers strip off before placing content, e.g. a 30x20
        /// push button with Padding(4) leaves a 22x12 content area. Element types not listed,
        /// including command buttons in this class, report no edges.
        /// </summary>
        public override Padding GetEdgesSize(ThemeElement element, System.Drawing.Rectangle bounds)
        {
            if (!IsSupported)
                return Padding.Empty;

            if (element is PushButtonThemeElement)
                return new Padding(4);
            if (element is CheckButtonThemeElement)
                return new Padding(4);
            if (element is HeaderThemeElement)
                return new Padding(2);
            if (element is ProgressBarThemeElement)
                return new Padding(2);
            if (element is BorderThemeElement)
                return new Padding(2);

            return Padding.Empty;
        }

        /// <summary>
        /// Check boxes and radio buttons get a fixed DPI-scaled size that ignores proposedSize;
        /// every other element keeps the size it was offered.
        /// </summary>
        public override System.Drawing.Size GetPreferredSize(ThemeElement element, System.Drawing.Size proposedSize)
        {
            if (!IsSupported)
                return proposedSize;

            if (element is CheckBoxThemeElement)
                return DpiHelper.Scale(new Size(13, 13));
            if (element is RadioButtonThemeElement)
                return DpiHelper.Scale(new Size(12, 12));

            return proposedSize;
        }

        /// <summary>
        /// The first matching type test wins, so if one listed element type derives from another,
        /// the derived one must be tested before its base. Unknown element types draw nothing.
        /// </summary>
        public override void Draw(System.Drawing.Graphics graphics, ThemeElement element, System.Drawing.Rectangle bounds)
        {
            if (!IsSupported || !ComponentRender.IsValidBounds(bounds))
                return;

            if (element is SymbolThemeElement)
                DrawSymbol(graphics, element as SymbolThemeElement, bounds);
            else if (element is PushButtonThemeElement)
                DrawPushButton(graphics, element as PushButtonThemeElement, bounds);
            else if (element is CheckButtonThemeElement)
                DrawCheckButton(graphics, element as CheckButtonThemeElement, bounds);
            else if (element is HeaderThemeElement)
                DrawHeader(graphics, element as HeaderThemeElement, bounds);
            else if (element is HeaderThemeElement.SortArrowThemeElement)
                DrawHeaderSortArrow(graphics, element as HeaderThemeElement.SortArrowThemeElement, bounds);
            else if (element is CheckBoxThemeElement)
                DrawCheckBox(graphics, element as CheckBoxThemeElement, bounds);
            else if (element is RadioButtonThemeElement)
                DrawRadioButton(graphics, element as RadioButtonThemeElement, bounds);
            else if (element is ScrollBarThemeElement.ArrowButtonThemeElement)
                DrawScrollBarArrowButton(graphics, element as ScrollBarThemeElement.ArrowButtonThemeElement, bounds);
            else if (element is ScrollBarThemeElement.ThumbButtonThemeElement)
                DrawScrollBarThumbButton(graphics, element as ScrollBarThemeElement.ThumbButtonThemeElement, bounds);
            else if (element is ScrollBarThemeElement.GripperThemeElement)
                DrawScrollBarGripper(graphics, element as ScrollBarThemeElement.GripperThemeElement, bounds);
            else if (element is ScrollBarThemeElement.LowerTrackThemeElement)
                DrawScrollBarLowerTrack(graphics, element as ScrollBarThemeElement.LowerTrackThemeElement, bounds);
            else if (element is ScrollBarThemeElement.UpperTrackThemeElement)
                DrawScrollBarUpperTrack(graphics, element as ScrollBarThemeElement.UpperTrackThemeElement, bounds);
            else if (element is ProgressBarThemeElement)
                DrawProgressBar(graphics, element as ProgressBarThemeElement, bounds);
            else if (element is ProgressBarThemeElement.ChunkThemeElement)
                DrawProgressBarChunk(graphics, element as ProgressBarThemeElement.ChunkThemeElement, bounds);
            else if (element is StatusBarThemeElement)
                DrawStatusBar(graphics, element as StatusBarThemeElement, bounds);
            else if (element is StatusBarThemeElement.PaneThemeElement)
                DrawStatusBarPane(graphics, element as StatusBarThemeElement.PaneThemeElement, bounds);
            else if (element is StatusBarThemeElement.GripperThemeElement)
                DrawStatusBarGripper(graphics, element as StatusBarThemeElement.GripperThemeElement, bounds);
            else if (element is StatusBarThemeElement.GripperPaneThemeElement)
                DrawStatusBarGripperPane(graphics, element as StatusBarThemeElement.GripperPaneThemeElement, bounds);
            else if (element is CommandButtonThemeElement)
                DrawCommandButton(graphics, element as CommandButtonThemeElement, bounds);
            else if (element is SpinThemeElement.SpinButtonThemeElement)
                DrawSpinButton(graphics, element as SpinThemeElement.SpinButtonThemeElement, bounds);
            else if (element is DropDownButtonThemeElement)
                DrawDropDownButton(graphics, element as DropDownButtonThemeElement, bounds);
            else if (element is CaptionButtonThemeElement)
                DrawCaptionButton(graphics, element as CaptionButtonThemeElement, bounds);
            else if (element is BorderThemeElement)
                DrawBorder(graphics, element as BorderThemeElement, bounds);
        }

        #region CheckButton

        /// <summary>
        /// A pressed unchecked button is drawn as if checked, so it looks pushed in while the mouse
        /// is down.
        /// </summary>
        protected virtual void DrawCheckButton(System.Drawing.Graphics graphics, CheckButtonThemeElement element, System.Drawing.Rectangle bounds)
        {
            var checkState = element.CheckState;
            if (checkState == CheckState.Unchecked && (element.State & ThemeState.Pressed) == ThemeState.Pressed)
                checkState = CheckState.Checked;

            switch (checkState)
            {
                // Any check state outside the three handled values draws nothing.
                default:
                    return;
                case CheckState.Checked:
                    ComponentRender.FillRectangle(graphics, ColorScheme.Background, bounds);
                    // Shrinking by one pixel keeps the one-pixel outline inside bounds, because a
                    // GDI+ rectangle outline covers Width+1 by Height+1 pixels.
                    bounds.Width--;
                    bounds.Height--;
                    using (var pen = new Pen(ColorScheme.Shade))
                        graphics.DrawRectangle(pen, bounds);
                    break;
                case CheckState.Indeterminate:
                    // The indeterminate face is a two-color checkerboard from CreateDitherBrush,
                    // which sets it apart from the solid checked face.
                    using (var brush = CreateDitherBrush(ColorScheme.Light, ColorScheme.Background))
                        graphics.FillRectangle(brush, bounds);
                    bounds.Width--;
                    bounds.Height--;
                    using (var pen = new Pen(ColorScheme.Shade))
                        graphics.DrawRectangle(pen, bounds);
                    break;
                // An unchecked button looks like a plain, non-default push button in the normal
                // state.
                case CheckState.Unchecked:
                    DrawPushButton(graphics, new PushButtonThemeElement(ThemeState.Normal, false), bounds);
                    break;
            }
        }
        #endregion //CheckButton

        #region Border

        protected virtual void DrawBorder(System.Drawing.Graphics graphics, BorderThemeElement element, System.Drawing.Rectangle bounds)
        {
            ControlPaint.DrawBorder3D(graphics, bounds, Border3DStyle.Sunken);
        }

        #endregion //Border

        #region DropDownButton

        /// <summary>
        /// Draws a command-button frame, then an arrow inside whatever edges GetEdgesSize reports
        /// for a command button, minus the element's own padding.
        /// </summary>
        protected virtual void DrawDropDownButton(System.Drawing.Graphics graphics, DropDownButtonThemeElement element, System.Drawing.Rectangle bounds)
        {
            ThemeState themeState = NormalizeThemeState(element.State);

            DrawCommandButton(graphics, new CommandButtonThemeElement(themeState), bounds);
            bounds = Alignmentor.DeflateRectangle(bounds, GetEdgesSize(new CommandButtonThemeElement(themeState), bounds));
            // When pressed, the arrow moves one pixel right and down so it seems to sink with the
            // button.
            if ((themeState & ThemeState.Pressed) == ThemeState.Pressed)
                bounds.Offset(1, 1);

            var disabled = (themeState & ThemeState.Disabled) == ThemeState.Disabled;
            bounds = Alignmentor.DeflateRectangle(bounds, element.Padding);
            // Disabled arrows use the disabled foreground color and also pass the disabled flag on
            // to SymbolRender.
            SymbolRender.Draw(graphics, bounds, Symbols.Arrow, (SymbolDirection)element.Direction, disabled ? ColorScheme.DisabledForeground : ColorScheme.Foreground, disabled);
        }

        #endregion //DropDownButton

        #region CaptionButton

        protected virtual void DrawCaptionButton(Graphics graphics, CaptionButtonThemeElement element, Rectangle bounds)
        {
            ControlPaint.DrawCaptionButton(graphics, bounds, element.ButtonType, ThemeStateToButtonState(element.State));
        }

        #endregion //CaptionButton

        #region CommandButton

        /// <summary>
        /// Builds the button from the outside in: two one-pixel rings, then a filled face. Each
        /// Inflate(-1, -1) trims one pixel per side, so a 10x10 button has its rings at 10x10 and
        /// 8x8 and a 6x6 face. Bounds are re-checked after every shrink so a tiny button stops
        /// drawing instead of painting an invalid rectangle.
        /// </summary>
        protected virtual void DrawCommandButton(System.Drawing.Graphics graphics, CommandButtonThemeElement element, System.Drawing.Rectangle bounds)
        {
            ThemeState themeState = NormalizeThemeState(element.State);

            if (!ComponentRender.IsValidBounds(bounds))
                return;

            // Equality, not a flag test: only a state that normalizes to exactly Pressed gets the
            // flat pressed look.
            if (themeState == ThemeState.Pressed)
            {
                ComponentRender.DrawBorder(graphics, ColorScheme.Shade, bounds);
                bounds.Inflate(-1, -1);
                if (!ComponentRender.IsValidBounds(bounds))
                    return;

                ComponentRender.DrawBorder(graphics, ColorScheme.Background, bounds);
            }
            else
            {
                // The raised look pairs a lighter color with a darker one; the outer ring uses
                // Background and DarkShade, the inner one Light and Shade.
                ComponentRender.DrawBorder3D(graphics, ColorScheme.Background, ColorScheme.DarkShade, bounds);
                bounds.Inflate(-1, -1);
                if (!ComponentRender.IsValidBounds(bounds))
                    return;

                ComponentRender.DrawBorder3D(graphics, ColorScheme.Light, ColorScheme.Shade, bounds);
            }

            bounds.Inflate(-1, -1);
            if (!ComponentRender.IsValidBounds(bounds))
                return;

            ComponentRender.FillRectangle(graphics, ColorScheme.Background, bounds);
        }
        #endregion //CommandButton

        #region PushButton

        /// <summary>
        /// Like DrawCommandButton but with an extra outer ring when the button is the default or
        /// pressed. For example, a 20x20 default button in the normal state gets a foreground
        /// outline at 20x20, raised rings at 18x18 and 16x16, and a 14x14 face.
        /// </summary>
        protected virtual void DrawPushButton(System.Drawing.Graphics graphics, PushButtonThemeElement element, System.Drawing.Rectangle bounds)
        {
            ThemeState themeState = NormalizeThemeState(element.State);

            if (!ComponentRender.IsValidBounds(bounds))
                return;

            // The black outer ring marks the default button and is also shown while pressed; it
            // costs one pixel on each side.
            if (element.IsDefault || themeState == ThemeState.Pressed)
            {
                ComponentRender.DrawBorder(graphics, ColorScheme.Foreground, bounds);
                bounds.Inflate(-1, -1);
                if (!ComponentRender.IsValidBounds(bounds))
                    return;
            }

            if (themeState == ThemeState.Pressed)
            {
                ComponentRender.DrawBorder(graphics, ColorScheme.Shade, bounds);
                bounds.Inflate(-1, -1);
                if (!ComponentRender.IsValidBounds(bounds))
                    return;

                ComponentRender.DrawBorder(graphics, ColorScheme.Background, bounds);
            }
            else
            {
                // The outer raised ring here starts with Light, not Background as in
                // DrawCommandButton, so push buttons show a brighter top-left edge.
                ComponentRender.DrawBorder3D(graphics, ColorScheme.Light, ColorScheme.DarkShade, bounds);
                bounds.Inflate(-1, -1);
                if (!ComponentRender.IsValidBounds(bounds))
                    return;

                ComponentRender.DrawBorder3D(graphics, ColorScheme.Background, ColorScheme.Shade, bounds);
            }

            bounds.Inflate(-1, -1);
            if (!ComponentRender.IsValidBounds(bounds))
                return;

            ComponentRender.FillRectangle(graphics, ColorScheme.Background, bounds);
        }
        #endregion //PushButton

        #region Header

        /// <summary>
        /// The face is filled before the border so the border lines draw on top of it. A pressed
        /// header gets a single flat shade outline and skips the raised rings.
        /// </summary>
        protected virtual void DrawHeader(System.Drawing.Graphics graphics, HeaderThemeElement element, System.Drawing.Rectangle bounds)
        {
            ThemeState themeState = NormalizeThemeState(element.State);

            ComponentRender.FillRectangle(graphics, ColorScheme.Background, bounds);
            if (themeState == ThemeState.Pressed)
            {
                ComponentRender.DrawBorder(graphics, ColorScheme.Shade, bounds);
                return;
            }

            ComponentRender.DrawBorder3D(graphics, ColorScheme.Light, ColorScheme.DarkShade, bounds);
            bounds.Inflate(-1, -1);
            if (!ComponentRender.IsValidBounds(bounds))
                return;

            ComponentRender.DrawBorder3D(graphics, ColorScheme.Background, ColorScheme.Shade, bounds);
        }

        /// <summary>
        /// Sort arrows are sent through DrawSymbol, so any override of DrawSymbol also changes
        /// them.
        /// </summary>
        protected virtual void DrawHeaderSortArrow(System.Drawing.Graphics graphics, HeaderThemeElement.SortArrowThemeElement element, System.Drawing.Rectangle bounds)
        {
            DrawSymbol(graphics, new SymbolThemeElement(element.State, Symbols.Arrow, (SymbolDirection)element.Direction), bounds);
        }
        #endregion //Header

        #region Win32
        /// <summary>
        /// Maps state flags one by one, so combined states carry over: Disabled with Pressed
        /// becomes Inactive with Pushed, and any state with neither flag stays Normal.
        /// </summary>
        private ButtonState ThemeStateToButtonState(ThemeState themeState)
        {
            var state = ButtonState.Normal;
            if ((themeState & ThemeState.Disabled) != 0)
                state |= ButtonState.Inactive;
            if ((themeState & ThemeState.Pressed) != 0)
                state |= ButtonState.Pushed;
            return state;
        }
        #endregion //Win32

        #region CheckBox

        protected virtual void DrawCheckBox(System.Drawing.Graphics graphics, CheckBoxThemeElement element, System.Drawing.Rectangle bounds)
        {
            // ControlPaint needs the Checked flag in addition to the mixed style for the
            // indeterminate glyph, so it is added in that branch as well.
            if (element.CheckState == CheckState.Indeterminate)
            {
                ControlPaint.DrawMixedCheckBox(graphics, bounds, ThemeStateToButtonState(element.State) | ButtonState.Checked);
            }
            else if (element.CheckState == CheckState.Checked)
            {
                ControlPaint.DrawCheckBox(graphics, bounds, ThemeStateToButtonState(element.State) | ButtonState.Checked);
            }
            else
            {
                ControlPaint.DrawCheckBox(graphics, bounds, ThemeStateToButtonState(element.State));
            }
        }
        #endregion //CheckBox

        #region RadioButton

        /// <summary>
        /// The checked dot is added on top of whatever disabled or pushed look the state mapping
        /// produced.
        /// </summary>
        protected virtual void DrawRadioButton(System.Drawing.Graphics graphics, RadioButtonThemeElement element, System.Drawing.Rectangle bounds)
        {
            var state = ThemeStateToButtonState(element.State);
            if (element.Checked)
            {
                state |= ButtonState.Checked;
            }
            ControlPaint.DrawRadioButton(graphics, bounds, state);
        }
        #endregion //RadioButton

        #region ScrollBar

        /// <summary>
        /// The state goes to DrawCommandButton unnormalized; it normalizes it there, while the
        /// disabled test below reads the raw flags.
        /// </summary>
        protected virtual void DrawScrollBarArrowButton(System.Drawing.Graphics graphics, ScrollBarThemeElement.ArrowButtonThemeElement element, System.Drawing.Rectangle bounds)
        {
            DrawCommandButton(graphics, new CommandButtonThemeElement(element.State), bounds);
            bounds = Alignmentor.DeflateRectangle(bounds, GetEdgesSize(new CommandButtonThemeElement(element.State), bounds));
            var disabled = (element.State & ThemeState.Disabled) == ThemeState.Disabled;
            SymbolRender.Draw(graphics, bounds, Symbols.Arrow, (SymbolDirection)element.Direction, disabled ? ColorScheme.DisabledForeground : ColorScheme.Foreground, disabled);
        }

        protected virtual void DrawScrollBarThumbButton(System.Drawing.Graphics graphics, ScrollBarThemeElement.ThumbButtonThemeElement element, System.Drawing.Rectangle bounds)
        {
            // Only a state that is exactly Disabled draws a disabled thumb; every other state,
            // including pressed or hot, draws as Normal, so the thumb never looks pushed in.
            if (element.State == ThemeState.Disabled)
                DrawCommandButton(graphics, new CommandButtonThemeElement(ThemeState.Disabled), bounds);
            else
                DrawCommandButton(graphics, new CommandButtonThemeElement(ThemeState.Normal), bounds);
        }
        /// <summary>
        /// The classic scroll bar has no gripper, so this draws nothing; a subclass may override
        /// it.
        /// </summary>
        protected virtual void DrawScrollBarGripper(System.Drawing.Graphics graphics, ScrollBarThemeElement.GripperThemeElement element, System.Drawing.Rectangle bounds)
        {
        }

        protected virtual void DrawScrollBarLowerTrack(System.Drawing.Graphics graphics, ScrollBarThemeElement.LowerTrackThemeElement element, System.Drawing.Rectangle bounds)
        {
            DrawScrollBarTrack(graphics, element.State, bounds);
        }

        protected virtual void DrawScrollBarUpperTrack(System.Drawing.Graphics graphics, ScrollBarThemeElement.UpperTrackThemeElement element, System.Drawing.Rectangle bounds)
        {
            DrawScrollBarTrack(graphics, element.State, bounds);
        }

        /// <summary>
        /// Both track halves share this painter. Normal and disabled tracks get a light 50% hatch
        /// of the background color on white; any other normalized state gets a darker hatch.
        /// </summary>
        private void DrawScrollBarTrack(System.Drawing.Graphics graphics, ThemeState state, System.Drawing.Rectangle bounds)
        {
            state = NormalizeThemeState(state);
            Color foreColor, backColor;
            if (state == ThemeState.Normal || state == ThemeState.Disabled)
            {
                foreColor = ColorScheme.Background;
                backColor = System.Drawing.Color.White;
            }
            else
            {
                foreColor = System.Drawing.SystemColors.ControlDarkDark;
                backColor = ControlPaint.Dark(ColorScheme.Shade);
            }
            // HatchStyle.Percent50 alternates the two colors pixel by pixel, giving the dotted
            // track surface.
            using (var brush = new HatchBrush(HatchStyle.Percent50, foreColor, backColor))
                graphics.FillRectangle(brush, bounds);
        }
        #endregion

        #region ProgressBar
        protected virtual void DrawProgressBar(System.Drawing.Graphics graphics, ProgressBarThemeElement element, System.Drawing.Rectangle bounds)
        {
            // Both orientations draw the same one-pixel bevel; an orientation value outside the
            // two handled here draws nothing.
            switch (element.Orientation)
            {
                case ThemeOrientation.Horizontal:
                    ComponentRender.DrawBevel(graphics, System.Drawing.SystemColors.ControlDark, System.Drawing.SystemColors.ControlLightLight, bounds, 1);
                    break;
                case ThemeOrientation.Vertical:
                    ComponentRender.DrawBevel(graphics, System.Drawing.SystemColors.ControlDark, System.Drawing.SystemColors.ControlLightLight, bounds, 1);
                    break;
            }
        }

        protected virtual void DrawProgressBarChunk(System.Drawing.Graphics graphics, ProgressBarThemeElement.ChunkThemeElement element, System.Drawing.Rectangle bounds)
        {
            DrawProgressBarChunk(graphics, element, bounds, System.Drawing.SystemColors.Highlight);
        }

        /// <summary>
        /// Fills every chunk rectangle of the bar in one call. GetNearestColor maps the requested
        /// color to the nearest one the device can show, so the fill matches a palette-limited
        /// display.
        /// </summary>
        public static void DrawProgressBarChunk(System.Drawing.Graphics graphics, ProgressBarThemeElement.ChunkThemeElement element, System.Drawing.Rectangle bounds, System.Drawing.Color foreColor)
        {
            Region clipRegion = GetProgressBarChunkRegion(element, bounds);
            using (var brush = new SolidBrush(graphics.GetNearestColor(foreColor)))
                graphics.FillRegion(brush, clipRegion);
        }
        #endregion //ProgressBar

        #region StatusBar
        protected virtual void DrawStatusBar(System.Drawing.Graphics graphics, StatusBarThemeElement element, System.Drawing.Rectangle bounds)
        {
            ComponentRender.FillRectangle(graphics, ColorScheme.Background, bounds);
        }

        /// <summary>
        /// The colors go in shade-then-light order, the reverse of the light-then-dark order used
        /// for raised buttons, so the pane looks sunken.
        /// </summary>
        protected virtual void DrawStatusBarPane(System.Drawing.Graphics graphics, StatusBarThemeElement.PaneThemeElement element, System.Drawing.Rectangle bounds)
        {
            ComponentRender.DrawBorder3D(graphics, ColorScheme.Shade, ColorScheme.Light, bounds);
        }

        /// <summary>
        /// Draws the diagonal size grip over the background color of the scheme.
        /// </summary>
        protected virtual void DrawStatusBarGripper(System.Drawing.Graphics graphics, StatusBarThemeElement.GripperThemeElement element, System.Drawing.Rectangle bounds)
        {
            ControlPaint.DrawSizeGrip(graphics, ColorScheme.Background, bounds);
        }

        /// <summary>
        /// The classic status bar has nothing to paint behind the gripper, so this draws nothing.
        /// </summary>
        protected virtual void DrawStatusBarGripperPane(System.Drawing.Graphics graphics, StatusBarThemeElement.GripperPaneThemeElement element, System.Drawing.Rectangle bounds)
        {
        }
        #endregion //StatusBar
        #region Symbol

        /// <summary>
        /// Picks the arrow color in priority order: a color set on the element wins, otherwise
        /// disabled or normal foreground from the scheme. The disabled test uses equality on the
        /// normalized state, so only a state that normalizes to exactly Disabled gets the disabled
        /// color.
        /// </summary>
        protected virtual void DrawSymbol(System.Drawing.Graphics graphics, SymbolThemeElement element, System.Drawing.Rectangle bounds)
        {
            ThemeState themeState = NormalizeThemeState(element.State);

            var foreColor = ColorScheme.Foreground;
            if (themeState == ThemeState.Disabled)
            {
                foreColor = ColorScheme.DisabledForeground;
            }

            if (!element.Color.IsEmpty)
                foreColor = element.Color;

            SymbolRender.Draw(graphics, bounds, element.Symbol, element.Direction, foreColor, false);
        }
        #endregion //Symbol

        #region SpinButton

        /// <summary>
        /// Same layering as the drop-down button: frame, then edge and padding deflation, then an
        /// arrow moved one pixel right and down while pressed.
        /// </summary>
        protected virtual void DrawSpinButton(System.Drawing.Graphics graphics, SpinThemeElement.SpinButtonThemeElement element, System.Drawing.Rectangle bounds)
        {
            DrawCommandButton(graphics, new CommandButtonThemeElement(element.State), bounds);
            bounds = Alignmentor.DeflateRectangle(bounds, GetEdgesSize(new CommandButtonThemeElement(element.State), bounds));
            bounds = Alignmentor.DeflateRectangle(bounds, element.Padding);
            if ((element.State & ThemeState.Pressed) == ThemeState.Pressed)
                bounds.Offset(1, 1);

            var disabled = (element.State & ThemeState.Disabled) == ThemeState.Disabled;
            SymbolRender.Draw(graphics, bounds, Symbols.Arrow, (SymbolDirection)element.Direction, disabled ? ColorScheme.DisabledForeground : ColorScheme.Foreground, disabled);
        }

        #endregion //SpinButton

        #region Static Drawing Methods

        /// <summary>
        /// Thickness defaults to a fixed fraction of the square side: a 14-pixel square gives
        /// (int)(14 * 0.429) = 6.
        /// </summary>
        public static void DrawCheckedMark(Graphics graphics, Square bounds, Color color)
        {
            DrawCheckedMark(graphics, bounds, color, (int)(bounds.Size * 0.429f));
        }

        /// <summary>
        /// Draws a tick from repeated one-pixel lines. Each pass draws a short stroke up-left and a
        /// long stroke up-right from a shared corner point, then moves that point up one pixel;
        /// after thickness passes the strokes are thickness pixels thick. For a 14-pixel square
        /// with thickness 6, the corner starts at (X+6, Y+14), the short stroke runs to (X+1, Y+9),
        /// the long one to (X+14, Y+6), and the point climbs six times.
        /// </summary>
        public static void DrawCheckedMark(Graphics graphics, Square bounds, Color color, int thickness)
        {
            // A zero or negative thickness or size would draw nothing useful, so the method
            // returns early.
            if (thickness <= 0 || bounds.Size <= 0)
                return;

            // At 144 dpi and above the whole mark is shifted one pixel right and down.
            if (DpiHelper.DeviceDpiX >= 144)
                bounds.Offset(1, 1);

            var x = bounds.X;
            var y = bounds.Y;
            var size = bounds.Size;
            var offset = thickness;
            using (var pen = new Pen(color))
            {
                y += size;
                x += thickness;
                // offset only counts the passes; the drawing position moves through y.
                while (offset > 0)
                {
                    graphics.DrawLine(pen, x, y, x - thickness + 1, y - thickness + 1);
                    graphics.DrawLine(pen, x, y, x + (size - thickness), y - (size - thickness));
                    offset--;
                    y--;
                }
            }
        }

        /// <summary>
        /// The mixed mark is simply the whole square filled with one color.
        /// </summary>
        public static void DrawMixedMark(Graphics graphics, Square bounds, Color color)
        {
            ComponentRender.FillRectangle(graphics, color, (Rectangle)bounds);
        }

        /// <summary>
        /// Draws a radio button by writing several glyphs of the Marlett font on top of each other
        /// at the same spot, each in its own color, so later glyphs paint over earlier ones and the
        /// order of the TextOut calls matters. The font size is scaled by 96 / DeviceDpiX: a
        /// 16-pixel square gives 12 at 96 dpi and 6 at 192 dpi.
        /// </summary>
        public static void DrawRadio(Graphics graphics, Square bounds, bool isChecked, ColorScheme colorScheme, Color backColor)
        {
            Gdi.Font font = new Gdi.Font("Marlett", bounds.Size * 0.75f / DpiHelper.DeviceDpiX * 96);
            GdiGraphics graph = GdiGraphics.FromGdiplusGraphics(graphics);
            // The font, text alignment, background mode and text color already in the device
            // context are saved so they can all be put back after drawing.
            var prevFont = graph.DeviceContext.SelectObject(font.Handle);
            var prevAlign = graph.DeviceContext.SetTextAlign(GdiTextAlignment.Left);
            // Transparent background mode keeps each glyph from filling its cell, which would wipe
            // out the layers drawn before it.
            var prevMode = graph.DeviceContext.SetBackgroundMode(GdiBackgroundMode.Transparent);
            Color colorOld = graph.DeviceContext.ForegroundColor;
            graph.DeviceContext.ForegroundColor = colorScheme.Shade;
            graph.DeviceContext.TextOut("j", bounds.Location);
            graph.DeviceContext.ForegroundColor = colorScheme.Light;
            graph.DeviceContext.TextOut("k", bounds.Location);
            graph.DeviceContext.ForegroundColor = backColor;
            graph.DeviceContext.TextOut("n", bounds.Location);
            graph.DeviceContext.ForegroundColor = colorScheme.DarkShade;
            graph.DeviceContext.TextOut("l", bounds.Location);
            graph.DeviceContext.ForegroundColor = colorScheme.DimLight;
            graph.DeviceContext.TextOut("m", bounds.Location);
            // The center glyph is added only for a checked button, in the foreground color.
            if (isChecked)
            {
                graph.DeviceContext.ForegroundColor = colorScheme.Foreground;
                graph.DeviceContext.TextOut("i", bounds.Location);
            }
            // Each saved setting is restored after the transform is reset. The previous font is
            // selected back before the wrapper and the font are disposed, so the new font is no
            // longer selected in the device context when it is freed.
            graph.Transform = new Gdi.TransformMatrix();
            graph.DeviceContext.ForegroundColor = colorOld;
            graph.DeviceContext.BackgroundMode = prevMode;
            graph.DeviceContext.TextAlign = prevAlign;
            graph.DeviceContext.SelectObject(prevFont);
            graph.Dispose();
            font.Dispose();
        }

        /// <summary>
        /// Draws only the checked-center glyph in the given color, with the same save, draw and
        /// restore steps as DrawRadio. Here the font size is not scaled by DPI.
        /// </summary>
        public static void DrawRadioMark(Graphics graphics, Square bounds, Color color)
        {
            Font font = new Font("Marlett", bounds.Size * 0.75f);
            GdiGraphics graph = GdiGraphics.FromGdiplusGraphics(graphics);
            var prevFont = graph.DeviceContext.SelectObject(font.Handle);
            var prevAlign = graph.DeviceContext.SetTextAlign(GdiTextAlignment.Left);
            var prevMode = graph.DeviceContext.SetBackgroundMode(GdiBackgroundMode.Transparent);
            Color colorOld = graph.DeviceContext.ForegroundColor;
            graph.DeviceContext.ForegroundColor = color;
            graph.DeviceContext.TextOut("i", bounds.Location);
            graph.Transform = new Gdi.TransformMatrix();
            graph.DeviceContext.ForegroundColor = colorOld;
            graph.DeviceContext.BackgroundMode = prevMode;
            graph.DeviceContext.TextAlign = prevAlign;
            graph.DeviceContext.SelectObject(prevFont);
            graph.Dispose();
            font.Dispose();
        }

        /// <summary>
        /// Builds the area a progress fill covers, either one block or a row of chunks separated by
        /// gaps.
        /// </summary>
        public static Region GetProgressBarChunkRegion(ProgressBarThemeElement.ChunkThemeElement element, Rectangle bounds)
        {
            // Invalid bounds give an empty region placed at the bounds location rather than null,
            // so callers can always fill the result.
            if (!ComponentRender.IsValidBounds(bounds))
                return new Region(new Rectangle(bounds.Location, Size.Empty));

            if (element.Style == ProgressBarThemeElement.ChunkStyle.Continuous)
                return new Region(bounds);

            // Left and Right fill along the width; any other direction fills along the height.
            bool isHorizontal = element.Direction == ThemeDirection.Left || element.Direction == ThemeDirection.Right;

            int chunkSize, chunkSpaceSize;
            // In relative mode the chunk length is two thirds of the bar's thickness and the gap
            // is 2 pixels: a 15-pixel-high horizontal bar gets 10-pixel chunks.
            if (element.SizeMode == ProgressBarThemeElement.ChunkSizeMode.RelativeToAvailableSpace)
            {
                chunkSize = isHorizontal ? (bounds.Height * 2) / 3 : (bounds.Width * 2) / 3;
                chunkSpaceSize = 2;
            }
            else
            {
                chunkSize = element.ChunkSize;
                chunkSpaceSize = element.ChunkSpaceSize;
            }
            int substanceSize = isHorizontal ? bounds.Width : bounds.Height;
            // Whole chunk-plus-gap units that fit, plus one more for any remainder so the far end
            // is reached. For a 100-pixel-wide bar with 10-pixel chunks and 2-pixel gaps, 100 / 12
            // = 8 with 4 left over, giving 9 chunks.
            int chunkCount = substanceSize / (chunkSize + chunkSpaceSize);
            if (chunkCount < 0)
                return new Region(bounds);
            if (substanceSize % (chunkSize + chunkSpaceSize) > 0)
                chunkCount++;

            Rectangle[] rectangles = new Rectangle[chunkCount];
            Size unitSize = isHorizontal ? new Size(chunkSize, bounds.Height) : new Size(bounds.Width, chunkSize);
            Rectangle rect = new Rectangle(bounds.Location, unitSize);
            rectangles[0] = rect;
            // Each chunk starts one chunk-plus-gap step after the previous one: x offsets 0, 12,
            // ... 96 in the example, so the last chunk runs 6 pixels past the right edge.
            for (int i = 1; i < chunkCount; i++)
            {
                Point point = rect.Location;
                if (isHorizontal)
                    point.Offset(chunkSize + chunkSpaceSize, 0);
                else
                    point.Offset(0, chunkSize + chunkSpaceSize);
                rect.Location = point;
                rectangles[i] = rect;
            }

            // For right-to-left fills, every chunk is shifted back by the overshoot so the last
            // chunk ends exactly on the far edge and the partial chunk falls at the start instead.
            // In the example all chunks move 6 pixels left. Up does the same vertically.
            if (element.Direction == ThemeDirection.Left)
            {
                int offset = rectangles[chunkCount - 1].Right - bounds.Right;
                for (int i = 0; i < chunkCount; i++)
                    rectangles[i].X -= offset;
            }
            else if (element.Direction == ThemeDirection.Up)
            {
                int offset = rectangles[chunkCount - 1].Bottom - bounds.Bottom;
                for (int i = 0; i < chunkCount; i++)
                    rectangles[i].Y -= offset;
            }

            // The chunk rectangles are combined into one region so the caller can fill them in a
            // single call.
            Region region = new Region(rectangles[0]);
            for (int i = 1; i < chunkCount; i++)
                region.Union(rectangles[i]);
            return region;
        }

        /// <summary>
        /// Returns a brush that tiles a 2x2 checkerboard: light at (0,0) and (1,1), face color at
        /// (0,1) and (1,0), so the two colors alternate on every pixel. The caller owns and must
        /// dispose the brush.
        /// </summary>
        public static Brush CreateDitherBrush(Color lightColor, Color faceColor)
        {
            using (var bitmap = new Bitmap(2, 2))
            {
                bitmap.SetPixel(0, 0, lightColor);
                bitmap.SetPixel(0, 1, faceColor);
                bitmap.SetPixel(1, 1, lightColor);
                bitmap.SetPixel(1, 0, faceColor);
                return new TextureBrush(bitmap);
            }
        }
        #endregion //Static Drawing Methods
        #endregion //Methods
    }
}
