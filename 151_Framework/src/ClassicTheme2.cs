/*
 * Paints the framework's RenderElement objects with Windows visual style parts and reports the
 * edge padding and preferred sizes that layout code needs for them. Draw tests the element's
 * runtime type and hands it to one protected virtual Draw* method, which maps the element's
 * direction, orientation, check state and normalized ThemeState to one theme part and paints it
 * over the bounds with a new VisualStyleRenderer. GetEdgesSize is also called from DrawBorder to
 * find the interior that the frame must leave unpainted. Most choices depend on three shared
 * inputs read at call time: IsSupported, the OS major version, and the integer value of
 * CurrentTheme.Current.Name compared with ModernThemeName. The class keeps no instance state, so
 * each call stands alone.
 */
using GrapeCity.Framework.Drawing.Themes;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

/// <summary>
/// ja: WindowsXPのビジュアルスタイルを表すクラスです。
/// en: The class which indicates a WindowsXP's visual style.
/// </summary>
internal class ClassicTheme2 : ControlTheme {
    /// <summary>
    /// Threshold for the integer value of CurrentTheme.Current.Name. Values at or above it take the
    /// newer-theme branches in GetEdgesSize, DrawCheckButton, DrawScrollBarGripper and
    /// DrawProgressBarChunk, and values below take the older ones. The test is a plain integer
    /// comparison, so every theme name whose value falls in a range is treated the same way, and
    /// changing this number moves all four methods at once.
    /// </summary>
    private const int ModernThemeName = 257;

    /// <summary>
    /// ja: ビジュアルスタイルがサポートされているかどうかを取得します。
    /// en: Gets whether visual style is supported.
    /// </summary>
    /// <returns>ビジュアルスタイルがサポートされている場合は true。ja</returns>
    /// <returns>値が true の場合はビジュアルスタイルがサポートされています。値が false の場合はビジュアルスタイルがサポートされていません。　en</returns>
    public override Boolean IsSupported { get { return System.Windows.Forms.Application.RenderWithVisualStyles; } }
    /// <summary>
    /// ja: 指定した描画オブジェクトのエッジのサイズを取得します。
    /// en: Gets a size of an edge of the specified drawing object.
    /// </summary>
    /// <param name="element" type="RenderElement">エッジのサイズを取得する描画オブジェクト。ja</param>
    /// <param name="bounds" type="Rectangle">指定した描画オブジェクトの表示先となる範囲。ja</param>
    /// <returns>指定した描画オブジェクトのエッジのサイズ。ja</returns>
    public override Padding GetEdgesSize(RenderElement element, Rectangle bounds) {
        // With visual styles off, no edge is reserved. This matches Draw, which paints nothing in
        // that case, so callers that lay out content get the full bounds back. The bounds argument
        // is never read, so the result depends only on the element's type and, for headers, on its
        // direction.
        if(!this.IsSupported)
            return Padding.Empty;
        // Type tests run in order and the first match returns. An element that is an instance of
        // several tested types therefore gets the padding of the earliest one. Push buttons
        // reserve four pixels on every side.
        if(element is PushButtonElement)
            return new Padding(4);
        // Header padding follows Direction. The four-pixel side is the side the arrow points to,
        // and each padding is the Down padding carried through the same turns that DrawHeader
        // applies to the image. For example, Down gives left 1, top 1, right 3, bottom 4. A
        // clockwise quarter turn moves bottom to left, left to top, top to right and right to
        // bottom, which gives Left its (4, 1, 1, 3). Any other direction reserves nothing.
        if(element is HeaderElement) {
            switch(((HeaderElement)element).Direction) {
                case ArrowDirection.Down:
                    return new Padding(1, 1, 3, 4);
                case ArrowDirection.Left:
                    return new Padding(4, 1, 1, 3);
                case ArrowDirection.Right:
                    return new Padding(1, 1, 4, 3);
                case ArrowDirection.Up:
                    return new Padding(1, 4, 3, 1);
                default:
                    return Padding.Empty;
            }
        }
        // Only the thumb among the scroll bar parts reserves an edge, two pixels all round.
        // Arrows, tracks and the gripper fall through to Padding.Empty.
        if(element is ScrollBarElement.ScrollBarThumbButton)
            return new Padding(2);
        // Progress bars reserve a frame only under the older theme group. At or above
        // ModernThemeName there is no padding. Otherwise the frame is 4 pixels left and right and
        // 3 top and bottom, so a 100 x 20 bar loses 8 pixels of width and 6 of height to its
        // frame.
        if(element is ProgressBarElement) {
            if((int)CurrentTheme.Current.Name >= ModernThemeName)
                return Padding.Empty;
            return new Padding(4, 3, 4, 3);
        }
        // Borders reserve two pixels per side. DrawBorder reads this value back to decide how much
        // of the rectangle is frame when ClipContent is set, so changing it also changes how much
        // DrawBorder paints.
        if(element is BorderElement)
            return new Padding(2);
        // Check buttons share the push button's four-pixel edge, because DrawCheckButton paints
        // them with push button parts.
        if(element is CheckButtonElement)
            return new Padding(4);
        // Every other element type reports no edges, including check boxes, radio buttons, arrow
        // buttons, status bar parts and spin buttons.
        return Padding.Empty;
    }
    /// <summary>
    /// ja: 指定した描画オブジェクトの推奨サイズを取得します。
    /// en: Gets a recommended size of the specified drawing object.
    /// </summary>
    /// <param name="element" type="RenderElement">推奨サイズを取得する描画オブジェクト。ja</param>
    /// <param name="defaultSize" type="Size"><see cref="IsSupported" /> がfalseの際などの推奨サイズ。ja</param>
    /// <returns>指定した描画オブジェクトの推奨サイズ。ja</returns>
    /// <returns>指定した描画オブジェクトの推奨サイズ。　en</returns>
    public override Size GetPreferredSize(RenderElement element, Size defaultSize) {
        // With visual styles off, the caller's fallback size is returned unchanged.
        if(!this.IsSupported)
            return defaultSize;
        // Check boxes and radio buttons take the drawn size of the theme's unchecked, normal part,
        // measured on GraphicsPathNative.MeasurementGraphics. The element's check and hover state
        // are not read, so one size serves every state of the box. A new renderer is created on
        // each call.
        if(element is GrapeCity.Framework.Drawing.Themes.CheckBoxElement)
            return new VisualStyleRenderer(VisualStyleElement.Button.CheckBox.UncheckedNormal).GetPartSize(GraphicsPathNative.MeasurementGraphics, ThemeSizeType.Draw);
        if(element is RadioButtonElement)
            return new VisualStyleRenderer(VisualStyleElement.Button.RadioButton.UncheckedNormal).GetPartSize(GraphicsPathNative.MeasurementGraphics, ThemeSizeType.Draw);
        // Any other element keeps the caller's default size, even when visual styles are on.
        return defaultSize;
    }
    /// <summary>
    /// ja: 指定した描画オブジェクトが持つ描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws according to a descriptor of the specified drawing object to the GDI+ surface.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画先となるGDI+描画面。ja</param>
    /// <param name="element" type="RenderElement">描画を行う描画オブジェクト。ja</param>
    /// <param name="bounds" type="Rectangle">指定した描画オブジェクトの表示先となる範囲。ja</param>
    public override void Draw(Graphics graphics, RenderElement element, Rectangle bounds) {
        // Both guards return without painting anything: visual styles are off, or
        // BoundsHelper.IsValidBounds rejects the rectangle. The Draw* methods below do not repeat
        // these checks, so they rely on them when reached through this method.
        if(!this.IsSupported || !BoundsHelper.IsValidBounds(bounds))
            return;
        // Dispatch is by runtime type, tested in the order written, and the first match draws and
        // returns. An element type that derives from a type tested earlier would be handled by the
        // earlier branch, so a new element type goes above any listed base it extends. Because of
        // the is test just before it, the as cast in each branch cannot produce null.
        if(element is PushButtonElement) {
            this.DrawPushButton(graphics, element as PushButtonElement, bounds);
            return;
        }
        if(element is HeaderElement) {
            this.DrawHeader(graphics, element as HeaderElement, bounds);
            return;
        }
        // The sort arrow is a separate element from the header background. To show both, both are
        // passed to Draw, the header first, so that the arrow is painted on top.
        if(element is HeaderElement.HeaderSortArrowElement) {
            this.DrawHeaderSortArrow(graphics, element as HeaderElement.HeaderSortArrowElement, bounds);
            return;
        }
        // The check box type is written with its full namespace, here and in the method that draws
        // it, so the themes namespace's CheckBoxElement is the type tested.
        if(element is GrapeCity.Framework.Drawing.Themes.CheckBoxElement) {
            this.DrawCheckBox(graphics, element as GrapeCity.Framework.Drawing.Themes.CheckBoxElement, bounds);
            return;
        }
        // Check buttons are painted as push buttons whose look follows CheckState, not as check
        // boxes.
        if(element is CheckButtonElement) {
            this.DrawCheckButton(graphics, element as CheckButtonElement, bounds);
            return;
        }
        if(element is RadioButtonElement) {
            this.DrawRadioButton(graphics, element as RadioButtonElement, bounds);
            return;
        }
        // The five scroll bar parts are separate element types, each drawn into its own bounds.
        // Nothing here places the arrows, thumb, gripper or tracks relative to each other; the
        // caller supplies each rectangle.
        if(element is ScrollBarElement.ScrollBarArrowButton) {
            this.DrawScrollBarArrowButton(graphics, element as ScrollBarElement.ScrollBarArrowButton, bounds);
            return;
        }
        if(element is ScrollBarElement.ScrollBarThumbButton) {
            this.DrawScrollBarThumbButton(graphics, element as ScrollBarElement.ScrollBarThumbButton, bounds);
            return;
        }
        if(element is ScrollBarElement.ScrollBarGripper) {
            this.DrawScrollBarGripper(graphics, element as ScrollBarElement.ScrollBarGripper, bounds);
            return;
        }
        if(element is ScrollBarElement.ScrollBarLowerTrack) {
            this.DrawScrollBarLowerTrack(graphics, element as ScrollBarElement.ScrollBarLowerTrack, bounds);
            return;
        }
        if(element is ScrollBarElement.ScrollBarUpperTrack) {
            this.DrawScrollBarUpperTrack(graphics, element as ScrollBarElement.ScrollBarUpperTrack, bounds);
            return;
        }
        // The progress bar frame and its chunks are separate elements. GetEdgesSize gives the
        // frame padding that a caller can use to place chunks inside the frame.
        if(element is ProgressBarElement) {
            this.DrawProgressBar(graphics, element as ProgressBarElement, bounds);
            return;
        }
        if(element is ProgressBarElement.ProgressBarChunkElement) {
            this.DrawProgressBarChunk(graphics, element as ProgressBarElement.ProgressBarChunkElement, bounds);
            return;
        }
        // Status bar background, panes, gripper and gripper pane are also separate elements, each
        // painted with one fixed part regardless of state.
        if(element is StatusBarElement) {
            this.DrawStatusBar(graphics, element as StatusBarElement, bounds);
            return;
        }
        if(element is StatusBarElement.StatusBarPaneElement) {
            this.DrawStatusBarPane(graphics, element as StatusBarElement.StatusBarPaneElement, bounds);
            return;
        }
        if(element is StatusBarElement.StatusBarGripperElement) {
            this.DrawStatusBarGripper(graphics, element as StatusBarElement.StatusBarGripperElement, bounds);
            return;
        }
        if(element is StatusBarElement.StatusBarGripperPaneElement) {
            this.DrawStatusBarGripperPane(graphics, element as StatusBarElement.StatusBarGripperPaneElement, bounds);
            return;
        }
        // Command buttons reuse the horizontal scroll bar thumb look; see DrawCommandButton.
        if(element is CommandButtonElement) {
            this.DrawCommandButton(graphics, element as CommandButtonElement, bounds);
            return;
        }
        // Symbols are the one element type not painted with a theme part. DrawSymbol hands them to
        // SymbolPainter with a chosen colour.
        if(element is SymbolElement) {
            this.DrawSymbol(graphics, element as SymbolElement, bounds);
            return;
        }
        // The spin button element is nested in SpinButton2. Its Align value decides which of four
        // spin parts is drawn.
        if(element is SpinButton2.SpinButtonElement) {
            this.DrawSpinButton(graphics, element as SpinButton2.SpinButtonElement, bounds);
            return;
        }
        // Caption buttons map to the window title bar parts chosen by ButtonType.
        if(element is CaptionButtonElement) {
            this.DrawCaptionButton(graphics, element as CaptionButtonElement, bounds);
            return;
        }
        if(element is DropDownButtonElement) {
            this.DrawDropDownButton(graphics, element as DropDownButtonElement, bounds);
            return;
        }
        // BorderElement is tested last. An element that matches none of the branches leaves the
        // method with nothing drawn and no error.
        if(element is BorderElement) {
            this.DrawBorder(graphics, element as BorderElement, bounds);
            return;
        }
    }
    /// <summary>
    /// ja: 指定した <see cref="CheckButtonElement" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="CheckButtonElement" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="checkButton" type="CheckButtonElement">描画を行う <see cref="CheckButtonElement" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawCheckButton(Graphics graphics, CheckButtonElement checkButton, Rectangle bounds) {
        // The starting part follows IsDefault, as in DrawPushButton. The switch below may replace
        // it depending on CheckState and the normalized state.
        VisualStyleElement element = checkButton.IsDefault
            ? VisualStyleElement.Button.PushButton.Default
            : VisualStyleElement.Button.PushButton.Normal;
        // State is normalized once through ControlTheme.NormalizeThemeState, and each test below
        // compares the result for equality. A returned value that none of the tests lists keeps
        // the part already chosen.
        var state = ControlTheme.NormalizeThemeState(checkButton.State);
        switch(checkButton.CheckState) {
            // A checked button is drawn held down: Pressed in every state, Disabled included. The
            // only exception is hovering under the older theme group, which shows Hot instead.
            case CheckState.Checked:
                // Under the newer theme group a hovered checked button still shows Pressed, so
                // hover gives no visible change while checked.
                if(state == ThemeState.Hovered && (int)CurrentTheme.Current.Name < ModernThemeName)
                    element = VisualStyleElement.Button.PushButton.Hot;
                else
                    element = VisualStyleElement.Button.PushButton.Pressed;
                break;
            // Unchecked and indeterminate buttons look the same. Pressed, Hovered and Disabled map
            // to their own parts. Normal under the older theme group becomes Default whatever
            // IsDefault says, while under the newer group Normal keeps the IsDefault choice. Any
            // other state keeps the starting part.
            case CheckState.Unchecked:
            case CheckState.Indeterminate:
                // The tests run in this order and stop at the first match, so exactly one part is
                // chosen for each listed state.
                if(state == ThemeState.Pressed)
                    element = VisualStyleElement.Button.PushButton.Pressed;
                else if(state == ThemeState.Hovered)
                    element = VisualStyleElement.Button.PushButton.Hot;
                else if(state == ThemeState.Disabled)
                    element = VisualStyleElement.Button.PushButton.Disabled;
                else if(state == ThemeState.Normal && (int)CurrentTheme.Current.Name < ModernThemeName)
                    element = VisualStyleElement.Button.PushButton.Default;
                break;
        }
        // One renderer is created per call for the chosen part; nothing is cached between paints.
        VisualStyleRenderer renderer = new VisualStyleRenderer(element);
        renderer.DrawBackground(graphics, bounds);
    }
    /// <summary>
    /// ja: 指定した <see cref="BorderElement" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="BorderElement" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="border" type="BorderElement">描画を行う <see cref="BorderElement" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawBorder(Graphics graphics, BorderElement border, Rectangle bounds) {
        // The part is chosen one of three ways. On OS major version 6 or later,
        // UseVistaVisualStyle chooses between the numeric "Edit" class part and the "ListView"
        // class part. On earlier versions the TextBox edit part is used, and only Disabled is told
        // apart from the other states.
        var state = ControlTheme.NormalizeThemeState(border.State);
        VisualStyleRenderer renderer = null;
        // Major version 6 and above are Windows Vista and later in the Windows NT version
        // numbering.
        if(Environment.OSVersion.Version.Major >= 6) {
            if(border.UseVistaVisualStyle) {
                // Part and state go to the "Edit" class as raw numbers. State 1 is the starting
                // value, kept for any normalized state the tests below do not list. Hovered and
                // Pressed share one state, so a pressed border looks hovered.
                var nState = 1;
                if(state == ThemeState.Disabled)
                    nState = 4;           // EP_EDITBORDER_NOSCROLL{ EBNS_DISABLED }
                else if(state == ThemeState.Hovered || state == ThemeState.Pressed)
                    nState = 2;           // EP_EDITBORDER_NOSCROLL{ EBNS_HOT }
                else if(state == ThemeState.Focused)
                    nState = 3;           // EP_EDITBORDER_NOSCROLL{ EBNS_FOCUSED }
                // This renderer is built from class name, part and state numbers rather than from
                // a library VisualStyleElement.
                renderer = new VisualStyleRenderer("Edit", 6, nState);
            }
            else {
                // Without UseVistaVisualStyle the border uses the "ListView" class with part 0 and
                // state 0 whatever the element's state, so it does not change on hover, focus or
                // disabling.
                renderer = new VisualStyleRenderer("ListView", 0, 0);
            }
        }
        else {
            // Before version 6 only two looks exist. Disabled gets the disabled text edit part,
            // and every other state, focused and hovered included, gets the normal one.
            renderer = new VisualStyleRenderer(state == ThemeState.Disabled
                ? VisualStyleElement.TextBox.TextEdit.Disabled
                : VisualStyleElement.TextBox.TextEdit.Normal
            );
        }
        // With ClipContent only the frame is painted. The interior is the bounds shrunk by
        // GetEdgesSize for this border, and it is taken out of the clip so the part's fill leaves
        // whatever lies inside untouched.
        if(border.ClipContent) {
            Rectangle innerRect = AlignmentHelper.DeflateRectangle(bounds, GetEdgesSize(border, bounds));
            // If the shrunk rectangle has zero or negative width or height, as when the bounds are
            // no larger than the edges, the clip step is skipped and the whole part is painted.
            if(innerRect.Width > 0 && innerRect.Height > 0) {
                // Graphics.Clip returns a copy of the current clip region. Saving it here and
                // assigning it back after drawing undoes the ExcludeClip; without the restore,
                // later drawing on this Graphics would keep skipping the interior.
                Region origRegion = graphics.Clip;
                graphics.ExcludeClip(innerRect);
                renderer.DrawBackground(graphics, bounds);
                graphics.Clip = origRegion;
            }
            else {
                // A frame with no interior has nothing to protect, so the part is painted over the
                // full bounds.
                renderer.DrawBackground(graphics, bounds);
            }
        }
        else {
            // Without ClipContent the part's interior fill is painted as well, covering the whole
            // rectangle.
            renderer.DrawBackground(graphics, bounds);
        }
    }
    /// <summary>
    /// ja: 指定した <see cref="DropDownButtonElement" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="DropDownButtonElement" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="dropDownButton" type="DropDownButtonElement">描画を行う <see cref="DropDownButtonElement" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawDropDownButton(Graphics graphics, DropDownButtonElement dropDownButton, Rectangle bounds) {
        // Direction chooses the family of parts: Down uses combo box parts, while Left, Right and
        // Up use the scroll bar arrow buttons. In every family Pressed, Hovered and Disabled
        // choose their own parts, and any other normalized state keeps the Normal part set just
        // before each switch.
        var state = ControlTheme.NormalizeThemeState(dropDownButton.State);
        VisualStyleElement element = null;
        // Down is the only direction drawn as a combo box button; the others look like scroll bar
        // arrows.
        if(dropDownButton.Direction == ArrowDirection.Down) {
            // The Vista-style parts need both OS major version 6 or later and UseVistaVisualStyle.
            // Otherwise the classic combo box drop-down button is drawn, even on newer systems.
            if(Environment.OSVersion.Version.Major >= 6 && dropDownButton.UseVistaVisualStyle) {
                // RightAlignLayout chooses the combo box border style parts instead of the
                // drop-down style parts. Both sets come from VisualStyleElements, not from the
                // library's VisualStyleElement classes.
                if(dropDownButton.RightAlignLayout) {
                    element = VisualStyleElements.ComboBoxStyles.ComboBoxBorderStyles.Normal;
                    switch(state) {
                        case ThemeState.Pressed:
                            element = VisualStyleElements.ComboBoxStyles.ComboBoxBorderStyles.Pressed;
                            break;
                        case ThemeState.Hovered:
                            element = VisualStyleElements.ComboBoxStyles.ComboBoxBorderStyles.Hot;
                            break;
                        case ThemeState.Disabled:
                            element = VisualStyleElements.ComboBoxStyles.ComboBoxBorderStyles.Disabled;
                            break;
                    }
                }
                else {
                    // Without RightAlignLayout the drop-down style parts are used, with the same
                    // state mapping as the border branch.
                    element = VisualStyleElements.ComboBoxStyles.ComboBoxDropDownStyles.Normal;
                    switch(state) {
                        case ThemeState.Pressed:
                            element = VisualStyleElements.ComboBoxStyles.ComboBoxDropDownStyles.Pressed;
                            break;
                        case ThemeState.Hovered:
                            element = VisualStyleElements.ComboBoxStyles.ComboBoxDropDownStyles.Hot;
                            break;
                        case ThemeState.Disabled:
                            element = VisualStyleElements.ComboBoxStyles.ComboBoxDropDownStyles.Disabled;
                            break;
                    }
                }
                // The bounds are filled white before the part is drawn, so the Vista-style part is
                // painted over white rather than over whatever was on the surface. The classic
                // branch below does no such fill.
                BoundsHelper.FillRectangle(graphics, Color.White, bounds);
            }
            else {
                // The classic drop-down button part, used before version 6 or when
                // UseVistaVisualStyle is off.
                element = VisualStyleElement.ComboBox.DropDownButton.Normal;
                switch(state) {
                    case ThemeState.Pressed:
                        element = VisualStyleElement.ComboBox.DropDownButton.Pressed;
                        break;
                    case ThemeState.Hovered:
                        element = VisualStyleElement.ComboBox.DropDownButton.Hot;
                        break;
                    case ThemeState.Disabled:
                        element = VisualStyleElement.ComboBox.DropDownButton.Disabled;
                        break;
                }
            }
        }
        else {
            // Left uses the scroll bar's left arrow button parts with the same state mapping.
            if(dropDownButton.Direction == ArrowDirection.Left) {
                element = VisualStyleElement.ScrollBar.ArrowButton.LeftNormal;
                switch(state) {
                    case ThemeState.Pressed:
                        element = VisualStyleElement.ScrollBar.ArrowButton.LeftPressed;
                        break;
                    case ThemeState.Hovered:
                        element = VisualStyleElement.ScrollBar.ArrowButton.LeftHot;
                        break;
                    case ThemeState.Disabled:
                        element = VisualStyleElement.ScrollBar.ArrowButton.LeftDisabled;
                        break;
                }
            }
            else {
                // Right uses the right arrow button parts.
                if(dropDownButton.Direction == ArrowDirection.Right) {
                    element = VisualStyleElement.ScrollBar.ArrowButton.RightNormal;
                    switch(state) {
                        case ThemeState.Pressed:
                            element = VisualStyleElement.ScrollBar.ArrowButton.RightPressed;
                            break;
                        case ThemeState.Hovered:
                            element = VisualStyleElement.ScrollBar.ArrowButton.RightHot;
                            break;
                        case ThemeState.Disabled:
                            element = VisualStyleElement.ScrollBar.ArrowButton.RightDisabled;
                            break;
                    }
                }
                else {
                    // Up uses the up arrow button parts.
                    if(dropDownButton.Direction == ArrowDirection.Up) {
                        element = VisualStyleElement.ScrollBar.ArrowButton.UpNormal;
                        switch(state) {
                            case ThemeState.Pressed:
                                element = VisualStyleElement.ScrollBar.ArrowButton.UpPressed;
                                break;
                            case ThemeState.Hovered:
                                element = VisualStyleElement.ScrollBar.ArrowButton.UpHot;
                                break;
                            case ThemeState.Disabled:
                                element = VisualStyleElement.ScrollBar.ArrowButton.UpDisabled;
                                break;
                        }
                    }
                }
            }
        }
        // The chosen part is painted over the full bounds with a renderer created for this call.
        VisualStyleRenderer renderer = new VisualStyleRenderer(element);
        renderer.DrawBackground(graphics, bounds);
    }
    /// <summary>
    /// ja: 指定した <see cref="CommandButtonElement" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="CommandButtonElement" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="commandButton" type="CommandButtonElement">描画を行う <see cref="CommandButtonElement" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawCommandButton(Graphics graphics, CommandButtonElement commandButton, Rectangle bounds) {
        // Command buttons borrow the horizontal scroll bar thumb part, so they share its Pressed,
        // Hot and Disabled looks. Any other normalized state stays Normal.
        VisualStyleElement element = VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Normal;
        switch(ControlTheme.NormalizeThemeState(commandButton.State)) {
            case ThemeState.Pressed:
                element = VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Pressed;
                break;
            case ThemeState.Hovered:
                element = VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Hot;
                break;
            case ThemeState.Disabled:
                element = VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Disabled;
                break;
        }
        VisualStyleRenderer renderer = new VisualStyleRenderer(element);
        renderer.DrawBackground(graphics, bounds);
    }
    /// <summary>
    /// ja: 指定した <see cref="PushButtonElement" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="PushButtonElement" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="pushButton" type="PushButtonElement">描画を行う <see cref="PushButtonElement" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawPushButton(Graphics graphics, PushButtonElement pushButton, Rectangle bounds) {
        // IsDefault only shows in states the switch leaves alone. A default button that is
        // pressed, hovered or disabled looks the same as any other button in that state.
        VisualStyleElement element = pushButton.IsDefault
            ? VisualStyleElement.Button.PushButton.Default
            : VisualStyleElement.Button.PushButton.Normal;
        // Focused and any other normalized value not listed keep the IsDefault-based part.
        switch(ControlTheme.NormalizeThemeState(pushButton.State)) {
            case ThemeState.Pressed:
                element = VisualStyleElement.Button.PushButton.Pressed;
                break;
            case ThemeState.Hovered:
                element = VisualStyleElement.Button.PushButton.Hot;
                break;
            case ThemeState.Disabled:
                element = VisualStyleElement.Button.PushButton.Disabled;
                break;
        }
        VisualStyleRenderer renderer = new VisualStyleRenderer(element);
        renderer.DrawBackground(graphics, bounds);
    }
    /// <summary>
    /// ja: 指定した <see cref="HeaderElement" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="HeaderElement" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="header" type="HeaderElement">描画を行う <see cref="HeaderElement" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawHeader(Graphics graphics, HeaderElement header, Rectangle bounds) {
        // Headers have three looks: Hovered gives Hot, Pressed gives Pressed, and everything else,
        // disabled included, gives Normal.
        var state = ControlTheme.NormalizeThemeState(header.State);
        VisualStyleElement element = VisualStyleElement.Header.Item.Normal;
        if(state == ThemeState.Hovered)
            element = VisualStyleElement.Header.Item.Hot;
        else if(state == ThemeState.Pressed)
            element = VisualStyleElement.Header.Item.Pressed;
        var renderer = new VisualStyleRenderer(element);
        // Transform.Elements gives the six matrix values. The first four hold scale, rotation and
        // shear, and the last two hold the translation. Checking the first four against 1, 0, 0, 1
        // tells whether the transform does no more than translate.
        var elements = graphics.Transform.Elements;
        // A downward header under a transform that only translates is drawn straight onto the
        // surface. Every other case, Down under a scaled or rotated transform included, goes
        // through an off-screen bitmap.
        if(header.Direction == ArrowDirection.Down && elements[0] == 1 && elements[1] == 0 && elements[2] == 0 && elements[3] == 1) {
            renderer.DrawBackground(graphics, bounds);
        }
        else {
            // For Left and Right the bitmap's width and height are swapped, because the header is
            // first drawn facing down and then given a quarter turn. Example: bounds 20 wide and
            // 80 high with Left give an 80 x 20 bitmap, which becomes 20 x 80 after the turn and
            // matches the bounds. The bitmap takes its resolution from graphics.
            using(Bitmap bitmap = new Bitmap(
                   header.Direction == ArrowDirection.Left || header.Direction == ArrowDirection.Right ? bounds.Height : bounds.Width,
                   header.Direction == ArrowDirection.Left || header.Direction == ArrowDirection.Right ? bounds.Width : bounds.Height,
                   graphics
            )) {
                // The part is drawn into the bitmap's own coordinates from the origin, so the
                // target's transform has no effect on how the part is rendered. It applies only
                // when the finished bitmap is drawn onto graphics.
                using(Graphics bitmapGraphics = Graphics.FromImage(bitmap)) {
                    renderer.DrawBackground(bitmapGraphics, new Rectangle(Point.Empty, bitmap.Size));
                }
                // The turns move the thick bottom edge of the downward image to the side the arrow
                // points to, as GetEdgesSize expects. A clockwise quarter turn takes it to the
                // left. Rotate270, three clockwise quarter turns, takes it to the right, and the
                // vertical flip that follows keeps it there while mirroring top and bottom. A
                // vertical flip alone takes it to the top.
                switch(header.Direction) {
                    case ArrowDirection.Right:
                        bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        bitmap.RotateFlip(RotateFlipType.RotateNoneFlipY);
                        break;
                    case ArrowDirection.Left:
                        bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        break;
                    case ArrowDirection.Up:
                        bitmap.RotateFlip(RotateFlipType.RotateNoneFlipY);
                        break;
                    case ArrowDirection.Down:
                    default:
                        break;
                }
                // DrawImageUnscaled places the bitmap at the bounds' top-left corner and does not
                // fit it to the bounds, so the turned bitmap's size must already equal the bounds.
                // The using blocks dispose of the bitmap and its Graphics.
                graphics.DrawImageUnscaled(bitmap, bounds.Location);
            }
        }
    }
    /// <summary>
    /// ja: 指定した <see cref="HeaderElement.HeaderSortArrowElement" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="HeaderElement.HeaderSortArrowElement" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="sortArrow" type="HeaderElement.HeaderSortArrowElement">描画を行う <see cref="HeaderElement.HeaderSortArrowElement" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawHeaderSortArrow(Graphics graphics, HeaderElement.HeaderSortArrowElement sortArrow, Rectangle bounds) {
        // Only Down chooses the downward sort arrow; every other Direction, Left and Right
        // included, draws the upward one. The element's state is not read.
        VisualStyleRenderer renderer = new VisualStyleRenderer(
            sortArrow.Direction == ArrowDirection.Down
                ? VisualStyleElement.Header.SortArrow.SortedDown
                : VisualStyleElement.Header.SortArrow.SortedUp
        );
        renderer.DrawBackground(graphics, bounds);
    }
    /// <summary>
    /// ja: 指定した <see cref="CheckBoxElement" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="CheckBoxElement" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="checkBox" type="CheckBoxElement">描画を行う <see cref="CheckBoxElement" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawCheckBox(Graphics graphics, GrapeCity.Framework.Drawing.Themes.CheckBoxElement checkBox, Rectangle bounds) {
        // The part comes from a two-level switch. CheckState chooses the unchecked, checked or
        // mixed group, and the normalized state chooses Normal, Hot, Disabled or Pressed within
        // it. Example: Indeterminate with Hovered gives MixedHot.
        var state = ControlTheme.NormalizeThemeState(checkBox.State);
        // A state that the inner switches do not list keeps this starting part whatever the
        // CheckState, so such a box is drawn unchecked.
        VisualStyleElement element = VisualStyleElement.Button.CheckBox.UncheckedNormal;
        // A CheckState value outside the three cases also leaves the starting part.
        switch (checkBox.CheckState) {
            case CheckState.Unchecked:
                switch(state) {
                    case ThemeState.Normal:
                        element = VisualStyleElement.Button.CheckBox.UncheckedNormal;
                        break;
                    case ThemeState.Hovered:
                        element = VisualStyleElement.Button.CheckBox.UncheckedHot;
                        break;
                    case ThemeState.Disabled:
                        element = VisualStyleElement.Button.CheckBox.UncheckedDisabled;
                        break;
                    case ThemeState.Pressed:
                        element = VisualStyleElement.Button.CheckBox.UncheckedPressed;
                        break;
                }
                break;
            case CheckState.Checked:
                switch(state) {
                    case ThemeState.Normal:
                        element = VisualStyleElement.Button.CheckBox.CheckedNormal;
                        break;
                    case ThemeState.Hovered:
                        element = VisualStyleElement.Button.CheckBox.CheckedHot;
                        break;
                    case ThemeState.Disabled:
                        element = VisualStyleElement.Button.CheckBox.CheckedDisabled;
                        break;
                    case ThemeState.Pressed:
                        element = VisualStyleElement.Button.CheckBox.CheckedPressed;
                        break;
                }
                break;
            case CheckState.Indeterminate:
                switch(state) {
                    case ThemeState.Normal:
                        element = VisualStyleElement.Button.CheckBox.MixedNormal;
                        break;
                    case ThemeState.Hovered:
                        element = VisualStyleElement.Button.CheckBox.MixedHot;
                        break;
                    case ThemeState.Disabled:
                        element = VisualStyleElement.Button.CheckBox.MixedDisabled;
                        break;
                    case ThemeState.Pressed:
                        element = VisualStyleElement.Button.CheckBox.MixedPressed;
                        break;
                }
                break;
        }
        VisualStyleRenderer renderer = new VisualStyleRenderer(element);
        renderer.DrawBackground(graphics, bounds);
    }
    /// <summary>
    /// ja: 指定した <see cref="RadioButtonElement" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="RadioButtonElement" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="radioButton" type="RadioButtonElement">描画を行う <see cref="RadioButtonElement" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawRadioButton(Graphics graphics, RadioButtonElement radioButton, Rectangle bounds) {
        // The same two-level choice as DrawCheckBox, but Checked is a plain boolean, so there is
        // no mixed group.
        var state = ControlTheme.NormalizeThemeState(radioButton.State);
        VisualStyleElement element = VisualStyleElement.Button.RadioButton.UncheckedNormal;
        // Checked chooses between the checked and unchecked groups. A state that is not listed
        // keeps UncheckedNormal even when Checked is true.
        if(radioButton.Checked) {
            switch(state) {
                case ThemeState.Normal:
                    element = VisualStyleElement.Button.RadioButton.CheckedNormal;
                    break;
                case ThemeState.Hovered:
                    element = VisualStyleElement.Button.RadioButton.CheckedHot;
                    break;
                case ThemeState.Disabled:
                    element = VisualStyleElement.Button.RadioButton.CheckedDisabled;
                    break;
                case ThemeState.Pressed:
                    element = VisualStyleElement.Button.RadioButton.CheckedPressed;
                    break;
            }
        }
        else {
            switch(state) {
                case ThemeState.Normal:
                    element = VisualStyleElement.Button.RadioButton.UncheckedNormal;
                    break;
                case ThemeState.Hovered:
                    element = VisualStyleElement.Button.RadioButton.UncheckedHot;
                    break;
                case ThemeState.Disabled:
                    element = VisualStyleElement.Button.RadioButton.UncheckedDisabled;
                    break;
                case ThemeState.Pressed:
                    element = VisualStyleElement.Button.RadioButton.UncheckedPressed;
                    break;
            }
        }
        VisualStyleRenderer renderer = new VisualStyleRenderer(element);
        renderer.DrawBackground(graphics, bounds);
    }
    /// <summary>
    /// ja: 指定した <see cref="ScrollBarElement.ScrollBarArrowButton" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="ScrollBarElement.ScrollBarArrowButton" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="arrowButton" type="ScrollBarElement.ScrollBarArrowButton">描画を行う <see cref="ScrollBarElement.ScrollBarArrowButton" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawScrollBarArrowButton(Graphics graphics, ScrollBarElement.ScrollBarArrowButton arrowButton, Rectangle bounds) {
        // Unlike most methods here, each case creates and uses its renderer where the part is
        // chosen. A direction or state with no case draws nothing at all.
        var state = ControlTheme.NormalizeThemeState(arrowButton.State);
        // The four directions have the same layout: one switch for the basic states, then one for
        // ParentHovered.
        switch(arrowButton.Direction) {
            case ArrowDirection.Left:
                switch(state) {
                    case ThemeState.Normal:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.LeftNormal).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Hovered:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.LeftHot).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Pressed:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.LeftPressed).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Disabled:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.LeftDisabled).DrawBackground(graphics, bounds);
                        break;
                }
                // The second switch handles ParentHovered, which none of the four cases above
                // matches, so at most one of the two switches draws. Before OS major version 6 the
                // arrow keeps its normal look. From 6 on, the "ScrollBar" class is asked for the
                // numeric part and state named in the comments, for which the library has no
                // VisualStyleElement.
                switch(state) {
                    case ThemeState.ParentHovered:
                        // On older systems a hovered parent gives no visible change to the arrow.
                        if(Environment.OSVersion.Version.Major < 6)
                            new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.LeftNormal).DrawBackground(graphics, bounds);
                        else
                            new VisualStyleRenderer("ScrollBar", /* SBP_ARROWBTN */ 1, /* ABS_LEFTHOVER */ 0x13).DrawBackground(graphics, bounds);
                        break;
                }
                break;
            case ArrowDirection.Right:
                switch(state) {
                    case ThemeState.Normal:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.RightNormal).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Hovered:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.RightHot).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Pressed:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.RightPressed).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Disabled:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.RightDisabled).DrawBackground(graphics, bounds);
                        break;
                }
                // Same ParentHovered handling as Left, with the right arrow's hover state.
                switch(state) {
                    case ThemeState.ParentHovered:
                        if(Environment.OSVersion.Version.Major < 6)
                            new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.RightNormal).DrawBackground(graphics, bounds);
                        else
                            new VisualStyleRenderer("ScrollBar", 1, /* ABS_RIGHTHOVER */ 0x14).DrawBackground(graphics, bounds);
                        break;
                }
                break;
            case ArrowDirection.Down:
                switch(state) {
                    case ThemeState.Normal:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.DownNormal).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Hovered:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.DownHot).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Pressed:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.DownPressed).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Disabled:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.DownDisabled).DrawBackground(graphics, bounds);
                        break;
                }
                // Same ParentHovered handling, with the down arrow's hover state.
                switch(state) {
                    case ThemeState.ParentHovered:
                        if(Environment.OSVersion.Version.Major < 6)
                            new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.DownNormal).DrawBackground(graphics, bounds);
                        else
                            new VisualStyleRenderer("ScrollBar", 1, /* ABS_DOWNHOVER */ 0x12).DrawBackground(graphics, bounds);
                        break;
                }
                break;
            case ArrowDirection.Up:
                switch(state) {
                    case ThemeState.Normal:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.UpNormal).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Hovered:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.UpHot).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Pressed:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.UpPressed).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Disabled:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.UpDisabled).DrawBackground(graphics, bounds);
                        break;
                }
                // Same ParentHovered handling, with the up arrow's hover state.
                switch(state) {
                    case ThemeState.ParentHovered:
                        if(Environment.OSVersion.Version.Major < 6)
                            new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.UpNormal).DrawBackground(graphics, bounds);
                        else
                            new VisualStyleRenderer("ScrollBar", 1, /* ABS_UPHOVER */ 0x11).DrawBackground(graphics, bounds);
                        break;
                }
                break;
        }
    }
    /// <summary>
    /// ja: 指定した <see cref="ScrollBarElement.ScrollBarThumbButton" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="ScrollBarElement.ScrollBarThumbButton" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="thumbButton" type="ScrollBarElement.ScrollBarThumbButton">描画を行う <see cref="ScrollBarElement.ScrollBarThumbButton" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawScrollBarThumbButton(Graphics graphics, ScrollBarElement.ScrollBarThumbButton thumbButton, Rectangle bounds) {
        // Orientation for scroll bar parts uses the ProgressBarOrientation type. Horizontal and
        // Vertical choose the thumb part set, and any other value draws nothing.
        var state = ControlTheme.NormalizeThemeState(thumbButton.State);
        switch(thumbButton.Orientation) {
            case ProgressBarOrientation.Horizontal:
                switch(state) {
                    case ThemeState.Normal:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Normal).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Hovered:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Hot).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Pressed:
                    // The combined value Pressed | Hovered is listed on its own, so a thumb that
                    // is both pressed and hovered is drawn as pressed rather than left blank.
                    case ThemeState.Pressed | ThemeState.Hovered:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Pressed).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Disabled:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Disabled).DrawBackground(graphics, bounds);
                        break;
                }
                break;
            case ProgressBarOrientation.Vertical:
                switch(state) {
                    case ThemeState.Normal:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ThumbButtonVertical.Normal).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Hovered:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ThumbButtonVertical.Hot).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Pressed:
                    case ThemeState.Pressed | ThemeState.Hovered:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ThumbButtonVertical.Pressed).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Disabled:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.ThumbButtonVertical.Disabled).DrawBackground(graphics, bounds);
                        break;
                }
                break;
        }
    }
    /// <summary>
    /// ja: 指定した <see cref="ScrollBarElement.ScrollBarGripper" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="ScrollBarElement.ScrollBarGripper" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="gripper" type="ScrollBarElement.ScrollBarGripper">描画を行う <see cref="ScrollBarElement.ScrollBarGripper" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawScrollBarGripper(Graphics graphics, ScrollBarElement.ScrollBarGripper gripper, Rectangle bounds) {
        // The gripper is drawn only when the bounds are longer than the system's thumb size along
        // the bar and more than 8 pixels across it. Smaller bounds get nothing. Example: a
        // horizontal thumb wider than SystemInformation.HorizontalScrollBarThumbWidth and 10
        // pixels high is drawn, while at 8 pixels high it is not.
        var orientation = gripper.Orientation;
        switch(orientation) {
            case ProgressBarOrientation.Horizontal:
                // Both limits are strict comparisons, so bounds exactly at either limit are
                // skipped.
                if(bounds.Width > SystemInformation.HorizontalScrollBarThumbWidth && bounds.Height > 8) {
                    VisualStyleElement element = VisualStyleElement.ScrollBar.GripperHorizontal.Normal;
                    // State is compared without NormalizeThemeState here. Under the newer theme
                    // group, Pressed and Hovered or ParentHovered choose the VisualStyleElements
                    // gripper parts. Under the older group, and for every other state, the normal
                    // gripper is drawn.
                    if((int)CurrentTheme.Current.Name >= ModernThemeName) {
                        switch(gripper.State) {
                            case ThemeState.Pressed:
                                element = VisualStyleElements.ScrollBarStyles.HorizontalGripperStyles.Pressed;
                                break;
                            case ThemeState.Hovered:
                            case ThemeState.ParentHovered:
                                element = VisualStyleElements.ScrollBarStyles.HorizontalGripperStyles.Hot;
                                break;
                        }
                    }
                    new VisualStyleRenderer(element).DrawBackground(graphics, bounds);
                }
                break;
            case ProgressBarOrientation.Vertical:
                // Vertical uses the same rule with the axes swapped: height against
                // SystemInformation.VerticalScrollBarThumbHeight, and width more than 8.
                if(bounds.Height > SystemInformation.VerticalScrollBarThumbHeight && bounds.Width > 8) {
                    VisualStyleElement element = VisualStyleElement.ScrollBar.GripperVertical.Normal;
                    if((int)CurrentTheme.Current.Name >= ModernThemeName) {
                        switch(gripper.State) {
                            case ThemeState.Pressed:
                                element = VisualStyleElements.ScrollBarStyles.VerticalGripperStyles.Pressed;
                                break;
                            case ThemeState.Hovered:
                            case ThemeState.ParentHovered:
                                element = VisualStyleElements.ScrollBarStyles.VerticalGripperStyles.Hot;
                                break;
                        }
                    }
                    new VisualStyleRenderer(element).DrawBackground(graphics, bounds);
                }
                break;
        }
    }
    /// <summary>
    /// ja: 指定した <see cref="ScrollBarElement.ScrollBarLowerTrack" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="ScrollBarElement.ScrollBarLowerTrack" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="lowerTrack" type="ScrollBarElement.ScrollBarLowerTrack">描画を行う <see cref="ScrollBarElement.ScrollBarLowerTrack" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawScrollBarLowerTrack(Graphics graphics, ScrollBarElement.ScrollBarLowerTrack lowerTrack, Rectangle bounds) {
        // On horizontal bars the lower track is the left track, and in DrawScrollBarUpperTrack the
        // upper track is the right one. Vertical bars use the lower and upper track parts. States
        // other than the four listed draw nothing.
        var state = ControlTheme.NormalizeThemeState(lowerTrack.State);
        switch(lowerTrack.Orientation) {
            case ProgressBarOrientation.Horizontal:
                switch(state) {
                    case ThemeState.Normal:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.LeftTrackHorizontal.Normal).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Hovered:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.LeftTrackHorizontal.Hot).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Pressed:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.LeftTrackHorizontal.Pressed).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Disabled:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.LeftTrackHorizontal.Disabled).DrawBackground(graphics, bounds);
                        break;
                }
                break;
            case ProgressBarOrientation.Vertical:
                switch(state) {
                    case ThemeState.Normal:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.LowerTrackVertical.Normal).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Hovered:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.LowerTrackVertical.Hot).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Pressed:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.LowerTrackVertical.Pressed).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Disabled:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.LowerTrackVertical.Disabled).DrawBackground(graphics, bounds);
                        break;
                }
                break;
        }
    }
    /// <summary>
    /// ja: 指定した <see cref="ScrollBarElement.ScrollBarUpperTrack" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="ScrollBarElement.ScrollBarUpperTrack" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="upperTrack" type="ScrollBarElement.ScrollBarUpperTrack">描画を行う <see cref="ScrollBarElement.ScrollBarUpperTrack" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawScrollBarUpperTrack(Graphics graphics, ScrollBarElement.ScrollBarUpperTrack upperTrack, Rectangle bounds) {
        // Mirror of DrawScrollBarLowerTrack for the track on the other side of the thumb, with the
        // same four states.
        var state = ControlTheme.NormalizeThemeState(upperTrack.State);
        switch(upperTrack.Orientation) {
            case ProgressBarOrientation.Horizontal:
                switch(state) {
                    case ThemeState.Normal:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.RightTrackHorizontal.Normal).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Hovered:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.RightTrackHorizontal.Hot).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Pressed:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.RightTrackHorizontal.Pressed).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Disabled:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.RightTrackHorizontal.Disabled).DrawBackground(graphics, bounds);
                        break;
                }
                break;
            case ProgressBarOrientation.Vertical:
                switch(state) {
                    case ThemeState.Normal:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.UpperTrackVertical.Normal).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Hovered:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.UpperTrackVertical.Hot).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Pressed:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.UpperTrackVertical.Pressed).DrawBackground(graphics, bounds);
                        break;
                    case ThemeState.Disabled:
                        new VisualStyleRenderer(VisualStyleElement.ScrollBar.UpperTrackVertical.Disabled).DrawBackground(graphics, bounds);
                        break;
                }
                break;
        }
    }
    /// <summary>
    /// ja: 指定した <see cref="ProgressBarElement" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="ProgressBarElement" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="progressBar" type="ProgressBarElement">描画を行う <see cref="ProgressBarElement" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawProgressBar(Graphics graphics, ProgressBarElement progressBar, Rectangle bounds) {
        // Only Orientation is read; the progress bar frame has no state-dependent look.
        VisualStyleElement element = null;
        // Before OS major version 6 the library's bar parts are used; anything other than
        // Horizontal counts as vertical.
        if(Environment.OSVersion.Version.Major < 6) {
            if(progressBar.Orientation == ProgressBarOrientation.Horizontal)
                element = VisualStyleElement.ProgressBar.Bar.Normal;
            else
                element = VisualStyleElement.ProgressBar.BarVertical.Normal;           // PP_BARVERT
        }
        else {
            // From version 6 on, the frame parts come from VisualStyleElements.
            if(progressBar.Orientation == ProgressBarOrientation.Horizontal)
                element = VisualStyleElements.ProgressBarStyles.ProgressPulseStyles.Normal;
            else
                element = VisualStyleElements.ProgressBarStyles.ProgressBarPulseStyles.Normal;
        }
        // The frame part is painted over the full bounds. Chunks are drawn separately by
        // DrawProgressBarChunk.
        new VisualStyleRenderer(element).DrawBackground(graphics, bounds);
    }
    /// <summary>
    /// ja: 指定した <see cref="ProgressBarElement.ProgressBarChunkElement" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="ProgressBarElement.ProgressBarChunkElement" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="chunk" type="ProgressBarElement.ProgressBarChunkElement">描画を行う <see cref="ProgressBarElement.ProgressBarChunkElement" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawProgressBarChunk(Graphics graphics, ProgressBarElement.ProgressBarChunkElement chunk, Rectangle bounds) {
        // The part depends on the OS version and on whether Direction is horizontal. Only Left and
        // Right count as horizontal, so Up, Down and any other value take the vertical part.
        VisualStyleElement element = null;
        if(Environment.OSVersion.Version.Major < 6) {
            if(chunk.Direction == ArrowDirection.Left || chunk.Direction == ArrowDirection.Right) {
                element = VisualStyleElement.ProgressBar.Chunk.Normal;
            }
            else {
                element = VisualStyleElement.ProgressBar.ChunkVertical.Normal;
            }
        }
        else {
            if(chunk.Direction == ArrowDirection.Left || chunk.Direction == ArrowDirection.Right) {
                element = VisualStyleElements.ProgressBarStyles.ProgressVerticalTrackStyles.Normal;
            }
            else {
                element = VisualStyleElements.ProgressBarStyles.ProgressVerticalChunkStyles.Normal;
            }
        }
        // Under the newer theme group the part is drawn as it is for every direction, and no
        // mirroring happens.
        if((int)CurrentTheme.Current.Name >= ModernThemeName) {
            new VisualStyleRenderer(element).DrawBackground(graphics, bounds);
            return;
        }
        // Under the older group, Right and Down draw directly, while Left and Up draw the same
        // part reversed along the fill axis. Any other Direction draws nothing.
        switch(chunk.Direction) {
            case ArrowDirection.Right:
            case ArrowDirection.Down:
                new VisualStyleRenderer(element).DrawBackground(graphics, bounds);
                break;
            case ArrowDirection.Left:
                // The mirrored case renders into a bitmap the size of the bounds, cleared to
                // transparent so that pixels the part leaves unpainted do not cover the surface.
                // It then flips the bitmap left to right and draws it unscaled at the bounds'
                // corner.
                var bmp1 = new Bitmap(bounds.Width, bounds.Height, graphics);
                var g = Graphics.FromImage(bmp1);
                g.Clear(Color.Transparent);
                new VisualStyleRenderer(element).DrawBackground(g, new Rectangle(Point.Empty, bounds.Size));
                g.Dispose();
                bmp1.RotateFlip(RotateFlipType.RotateNoneFlipX);
                graphics.DrawImageUnscaled(bmp1, bounds.Location);
                bmp1.Dispose();
                break;
            case ArrowDirection.Up:
                // Up does the same with a top-to-bottom flip.
                var bmp2 = new Bitmap(bounds.Width, bounds.Height, graphics);
                var g2 = Graphics.FromImage(bmp2);
                g2.Clear(Color.Transparent);
                new VisualStyleRenderer(element).DrawBackground(g2, new Rectangle(Point.Empty, bounds.Size));
                g2.Dispose();
                bmp2.RotateFlip(RotateFlipType.RotateNoneFlipY);
                graphics.DrawImageUnscaled(bmp2, bounds.Location);
                bmp2.Dispose();
                break;
        }
    }
    /// <summary>
    /// ja: 指定した <see cref="StatusBarElement" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="StatusBarElement" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="statusBar" type="StatusBarElement">描画を行う <see cref="StatusBarElement" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawStatusBar(Graphics graphics, StatusBarElement statusBar, Rectangle bounds) {
        // The status bar background ignores the element's state and always uses the normal part.
        new VisualStyleRenderer(VisualStyleElement.Status.Bar.Normal).DrawBackground(graphics, bounds);
    }
    /// <summary>
    /// ja: 指定した <see cref="StatusBarElement.StatusBarPaneElement" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="StatusBarElement.StatusBarPaneElement" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="pane" type="StatusBarElement.StatusBarPaneElement">描画を行う <see cref="StatusBarElement.StatusBarPaneElement" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawStatusBarPane(Graphics graphics, StatusBarElement.StatusBarPaneElement pane, Rectangle bounds) {
        // When ShouldDrawRightEdge is false, the pane is drawn one pixel wider than its bounds
        // while the clip is held to the original bounds. The part's rightmost column, its right
        // edge, then falls outside the clip and is cut off. Example: bounds 50 wide draw a 51-wide
        // part clipped back to 50.
        GraphicsState graphicsState = null;
        if(!pane.ShouldDrawRightEdge) {
            // Graphics.Save captures the clip before SetClip replaces it, and Restore below puts
            // it back. Without that, the caller's clip would stay narrowed to this pane.
            graphicsState = graphics.Save();
            graphics.SetClip(bounds, CombineMode.Replace);
            // Rectangle is a value type, so widening bounds changes only this method's copy.
            bounds.Width += 1;
        }
        // With ShouldDrawRightEdge true, the part is drawn at its own size with its right edge
        // visible.
        new VisualStyleRenderer(VisualStyleElement.Status.Pane.Normal).DrawBackground(graphics, bounds);
        // Restore runs under the same condition as Save above, so each saved state is restored
        // exactly once.
        if(!pane.ShouldDrawRightEdge && graphicsState != null) {
            graphics.Restore(graphicsState);
        }
    }
    /// <summary>
    /// ja: 指定した <see cref="StatusBarElement.StatusBarGripperElement" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="StatusBarElement.StatusBarGripperElement" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="gripper" type="StatusBarElement.StatusBarGripperElement">描画を行う <see cref="StatusBarElement.StatusBarGripperElement" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawStatusBarGripper(Graphics graphics, StatusBarElement.StatusBarGripperElement gripper, Rectangle bounds) {
        // The gripper ignores the element's state and always uses the normal part.
        new VisualStyleRenderer(VisualStyleElement.Status.Gripper.Normal).DrawBackground(graphics, bounds);
    }
    /// <summary>
    /// ja: 指定した <see cref="StatusBarElement.StatusBarGripperPaneElement" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="StatusBarElement.StatusBarGripperPaneElement" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="gripperPane" type="StatusBarElement.StatusBarGripperPaneElement">描画を行う <see cref="StatusBarElement.StatusBarGripperPaneElement" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawStatusBarGripperPane(Graphics graphics, StatusBarElement.StatusBarGripperPaneElement gripperPane, Rectangle bounds) {
        // The gripper pane is drawn with its normal part whatever its state.
        new VisualStyleRenderer(VisualStyleElement.Status.GripperPane.Normal).DrawBackground(graphics, bounds);
    }
    /// <summary>
    /// ja: 指定した SymbolElement で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to SymbolElement's presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="symbol" type="SymbolElement">描画を行う SymbolElement。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawSymbol(Graphics graphics, SymbolElement symbol, Rectangle bounds) {
        // Colour precedence: a non-empty symbol Color wins. Otherwise a disabled symbol uses
        // SystemColors.GrayText, and any other state uses SystemColors.WindowText. Example: a
        // disabled symbol whose Color is set to red is drawn red.
        var state = ControlTheme.NormalizeThemeState(symbol.State);
        Color color = SystemColors.WindowText;
        if(state == ThemeState.Disabled)
            color = SystemColors.GrayText;
        // Because the explicit colour is applied last, setting it also hides the disabled grey.
        if(!symbol.Color.IsEmpty)
            color = symbol.Color;
        // No theme part is involved, so a symbol looks the same under any visual style. The shape
        // and orientation come from the element's Symbol and Direction.
        SymbolPainter.Draw(graphics, bounds, symbol.Symbol, symbol.Direction, color, false);
    }
    /// <summary>
    /// ja: 指定した SpinButtonElement で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to SpinButtonElement's presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="spinButton" type="SpinButton2.SpinButtonElement">描画を行う SpinButtonElement。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawSpinButton(Graphics graphics, SpinButton2.SpinButtonElement spinButton, Rectangle bounds) {
        // Align chooses the button: Top2 the up part, Bottom2 the down part, Right2 the horizontal
        // up part and Left2 the horizontal down part. Within each, Disabled is tested before
        // Hovered and Pressed, and any other state gets Normal.
        var state = ControlTheme.NormalizeThemeState(spinButton.State);
        VisualStyleElement element = null;
        // A disabled button is drawn disabled even if it is also reported as hovered or pressed,
        // because Disabled is checked first.
        switch(spinButton.Align) {
            case ButtonAlign.Top2:
                if(state == ThemeState.Disabled)
                    element = VisualStyleElement.Spin.Up.Disabled;
                else if(state == ThemeState.Hovered)
                    element = VisualStyleElement.Spin.Up.Hot;
                else if(state == ThemeState.Pressed)
                    element = VisualStyleElement.Spin.Up.Pressed;
                else
                    element = VisualStyleElement.Spin.Up.Normal;
                break;
            case ButtonAlign.Bottom2:
                if(state == ThemeState.Disabled)
                    element = VisualStyleElement.Spin.Down.Disabled;
                else if(state == ThemeState.Hovered)
                    element = VisualStyleElement.Spin.Down.Hot;
                else if(state == ThemeState.Pressed)
                    element = VisualStyleElement.Spin.Down.Pressed;
                else
                    element = VisualStyleElement.Spin.Down.Normal;
                break;
            case ButtonAlign.Right2:
                if(state == ThemeState.Disabled)
                    element = VisualStyleElement.Spin.UpHorizontal.Disabled;
                else if(state == ThemeState.Hovered)
                    element = VisualStyleElement.Spin.UpHorizontal.Hot;
                else if(state == ThemeState.Pressed)
                    element = VisualStyleElement.Spin.UpHorizontal.Pressed;
                else
                    element = VisualStyleElement.Spin.UpHorizontal.Normal;
                break;
            case ButtonAlign.Left2:
                if(state == ThemeState.Disabled)
                    element = VisualStyleElement.Spin.DownHorizontal.Disabled;
                else if(state == ThemeState.Hovered)
                    element = VisualStyleElement.Spin.DownHorizontal.Hot;
                else if(state == ThemeState.Pressed)
                    element = VisualStyleElement.Spin.DownHorizontal.Pressed;
                else
                    element = VisualStyleElement.Spin.DownHorizontal.Normal;
                break;
        }
        // With an Align value outside the four cases, element stays null and nothing is drawn.
        if(element != null)
            new VisualStyleRenderer(element).DrawBackground(graphics, bounds);
    }
    /// <summary>
    /// ja: 指定した <see cref="CaptionButtonElement" /> で提供される描画情報に従って、対象となるGDI+描画面に描画を行います。
    /// en: Draws to the GDI+ interface according to <see cref="CaptionButtonElement" />'s presentation information.
    /// </summary>
    /// <param name="graphics" type="Graphics">描画を行うGDI+描画面。ja</param>
    /// <param name="captionButton" type="CaptionButtonElement">描画を行う <see cref="CaptionButtonElement" />。ja</param>
    /// <param name="bounds" type="Rectangle">描画を行う領域。ja</param>
    protected virtual void DrawCaptionButton(Graphics graphics, CaptionButtonElement captionButton, Rectangle bounds) {
        // ButtonType chooses the window caption part: close, help, maximize, minimize or restore.
        // Hovered, Pressed and Disabled choose the matching look, and any other normalized state
        // falls back to Normal.
        VisualStyleElement element = null;
        var state = ControlTheme.NormalizeThemeState(captionButton.State);
        switch(captionButton.ButtonType) {
            case CaptionButton.Close:
                if(state == ThemeState.Hovered)
                    element = VisualStyleElement.Window.CloseButton.Hot;
                else if(state == ThemeState.Pressed)
                    element = VisualStyleElement.Window.CloseButton.Pressed;
                else if(state == ThemeState.Disabled)
                    element = VisualStyleElement.Window.CloseButton.Disabled;
                else
                    element = VisualStyleElement.Window.CloseButton.Normal;
                break;
            case CaptionButton.Help:
                if(state == ThemeState.Hovered)
                    element = VisualStyleElement.Window.HelpButton.Hot;
                else if(state == ThemeState.Pressed)
                    element = VisualStyleElement.Window.HelpButton.Pressed;
                else if(state == ThemeState.Disabled)
                    element = VisualStyleElement.Window.HelpButton.Disabled;
                else
                    element = VisualStyleElement.Window.HelpButton.Normal;
                break;
            case CaptionButton.Maximize:
                if(state == ThemeState.Hovered)
                    element = VisualStyleElement.Window.MaxButton.Hot;
                else if(state == ThemeState.Pressed)
                    element = VisualStyleElement.Window.MaxButton.Pressed;
                else if(state == ThemeState.Disabled)
                    element = VisualStyleElement.Window.MaxButton.Disabled;
                else
                    element = VisualStyleElement.Window.MaxButton.Normal;
                break;
            case CaptionButton.Minimize:
                if(state == ThemeState.Hovered)
                    element = VisualStyleElement.Window.MinButton.Hot;
                else if(state == ThemeState.Pressed)
                    element = VisualStyleElement.Window.MinButton.Pressed;
                else if(state == ThemeState.Disabled)
                    element = VisualStyleElement.Window.MinButton.Disabled;
                else
                    element = VisualStyleElement.Window.MinButton.Normal;
                break;
            case CaptionButton.Restore:
                if(state == ThemeState.Hovered)
                    element = VisualStyleElement.Window.RestoreButton.Hot;
                else if(state == ThemeState.Pressed)
                    element = VisualStyleElement.Window.RestoreButton.Pressed;
                else if(state == ThemeState.Disabled)
                    element = VisualStyleElement.Window.RestoreButton.Disabled;
                else
                    element = VisualStyleElement.Window.RestoreButton.Normal;
                break;
        }
        // Other ButtonType values leave element null, and this check then skips drawing.
        if(element != null)
            new VisualStyleRenderer(element).DrawBackground(graphics, bounds);
    }
}
