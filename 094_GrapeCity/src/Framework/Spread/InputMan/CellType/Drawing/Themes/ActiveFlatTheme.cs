/*
 * Draws flat-style parts of InputMan cell controls: buttons, check boxes, radio buttons, borders,
 * spin and drop-down buttons, caption buttons, status bars and arrow-like symbols. Draw picks a
 * per-element method from the element's runtime type, and unknown elements go to a system or
 * classic theme. Each method reads the element's ThemeState flags and picks colors from the shared
 * ActiveFlatColorTable. It fills and outlines through ComponentRender and draws arrows through
 * SymbolRender or the nested SymbolHelper. The color table computes every button color on demand
 * from current system colors, using interpolation and piecewise per-channel formulas. The only
 * state is the color table chosen at construction, so one theme instance can serve any number of
 * draw calls.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using ComponentRender = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender;
using ButtonState = System.Windows.Forms.ButtonState;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
  /// <summary>
  /// Theme whose drawing methods are virtual, so a subclass can restyle one element kind while
  /// keeping Draw's dispatch and GetEdgesSize's measurements.
  /// </summary>
  internal class ActiveFlatTheme : Theme
  {
    /// <summary>
    /// Never null after construction; every color lookup in the drawing methods goes through this
    /// table via ColorTable.
    /// </summary>
    private GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ActiveFlatTheme.ActiveFlatColorTable _colorTable;

    /// <summary>
    /// Chains to the table constructor with null, which selects the shared SystemColor table.
    /// </summary>
    public ActiveFlatTheme()
      : this((ActiveFlatTheme.ActiveFlatColorTable) null)
    {
    }

    /// <summary>
    /// A null table is replaced with ActiveFlatColorTable.SystemColor, so the drawing methods never
    /// need a null check on ColorTable.
    /// </summary>
    public ActiveFlatTheme(ActiveFlatTheme.ActiveFlatColorTable colorTable) => this._colorTable = colorTable != null ? colorTable : ActiveFlatTheme.ActiveFlatColorTable.SystemColor;

    public ActiveFlatTheme.ActiveFlatColorTable ColorTable => this._colorTable;

    /// <summary>
    /// Always true here, so the IsSupported guards in Draw, GetEdgesSize and GetPreferredSize only
    /// return early for a subclass that overrides this.
    /// </summary>
    public override bool IsSupported => true;

    /// <summary>
    /// Entry point for every element kind: it validates the bounds, then hands the element to
    /// exactly one drawing method or to a fallback theme.
    /// </summary>
    public override void Draw(Graphics graphics, ThemeElement element, Rectangle bounds)
    {
      // Nothing is drawn when ComponentRender.IsValidBounds rejects the rectangle, so the
      // per-element methods below may assume usable bounds when reached through here.
      if (!this.IsSupported || !GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.IsValidBounds(bounds))
        return;
      // The type tests run in this order and the first match wins, so an element type derived from
      // an earlier-tested type is drawn by that earlier branch. There is no branch for
      // SymbolThemeElement, so DrawSymbol is not reached through this dispatch.
      if ((object) element is PushButtonThemeElement)
        this.DrawPushButton(graphics, element as PushButtonThemeElement, bounds);
      else if ((object) element is CheckButtonThemeElement)
        this.DrawCheckButton(graphics, element as CheckButtonThemeElement, bounds);
      else if ((object) element is CheckBoxThemeElement)
        this.DrawCheckBox(graphics, element as CheckBoxThemeElement, bounds);
      else if ((object) element is RadioButtonThemeElement)
        this.DrawRadioButton(graphics, element as RadioButtonThemeElement, bounds);
      else if ((object) element is BorderThemeElement)
        this.DrawBorder(graphics, element as BorderThemeElement, bounds);
      else if ((object) element is SpinThemeElement.SpinButtonThemeElement)
        this.DrawSpinButton(graphics, element as SpinThemeElement.SpinButtonThemeElement, bounds);
      else if ((object) element is CaptionButtonThemeElement)
        this.DrawCaptionButton(graphics, element as CaptionButtonThemeElement, bounds);
      else if ((object) element is DropDownButtonThemeElement)
        this.DrawDropDownButton(graphics, element as DropDownButtonThemeElement, bounds);
      else if ((object) element is StatusBarThemeElement)
      {
        this.DrawStatusBar(graphics, element as StatusBarThemeElement, bounds);
      }
      else if ((object) element is StatusBarThemeElement.PaneThemeElement)
      {
        this.DrawStatusBarPane(graphics, element as StatusBarThemeElement.PaneThemeElement, bounds);
      }
      else
      {
        // A fresh fallback theme is created on each call: SystemTheme when it reports support,
        // otherwise ClassicTheme, so unknown element kinds still get drawn.
        Theme theme = new SystemTheme();
        if (!theme.IsSupported)
          theme = new ClassicTheme();
        theme.Draw(graphics, element, bounds);
      }
    }

    /// <summary>
    /// Draws a two-pixel frame: an outer line whose color depends on state, and a white line just
    /// inside it.
    /// </summary>
    protected virtual void DrawBorder(Graphics graphics, BorderThemeElement element, Rectangle bounds)
    {
      // Graphics.DrawRectangle covers Width+1 by Height+1 pixels, so shrinking by one keeps the
      // outline inside the given bounds.
      --bounds.Width;
      --bounds.Height;
      using (Pen pen = new Pen(ActiveFlatTheme.GetActiveBorderColor(element.State)))
        graphics.DrawRectangle(pen, bounds);
      // Steps one pixel inward so the white line sits directly inside the colored one; the width
      // and height already reduced above stay reduced.
      bounds.Inflate(-1, -1);
      graphics.DrawRectangle(Pens.White, bounds);
    }

    /// <summary>
    /// Disabled is tested first and overrides everything else. For example, Disabled|Hot yields
    /// GrayText, Hot or Pressed alone yields Highlight, and any other state yields Control.
    /// </summary>
    private static Color GetActiveBorderColor(ThemeState state) => (state & ThemeState.Disabled) == ThemeState.Disabled ? SystemColors.GrayText : ((state & ThemeState.Pressed) == ThemeState.Pressed || (state & ThemeState.Hot) == ThemeState.Hot ? SystemColors.Highlight : SystemColors.Control);

    /// <summary>
    /// Fills the button with a state-dependent background and adds a border only for pressed, hot,
    /// default or plain disabled buttons. DrawCheckButton and DrawCaptionButton reuse it for their
    /// unchecked or plain look.
    /// </summary>
    public virtual void DrawPushButton(Graphics graphics, PushButtonThemeElement element, Rectangle bounds)
    {
      ThemeState themeState = element.State;
      Color color;
      // The branches are ordered so that Pressed wins over Hot, and Disabled is matched only when
      // it is the sole flag. For example, Disabled|Hot falls into the Hot branch and gets the
      // selected color. IsDefault is only considered when no state flag chose a color.
      if ((themeState & ThemeState.Hot) == ThemeState.Hot && (themeState & ThemeState.Pressed) == ThemeState.Pressed)
        color = this.ColorTable.ButtonPressedBackColor;
      else if ((themeState & ThemeState.Pressed) == ThemeState.Pressed)
        color = this.ColorTable.ButtonPressedBackColor;
      else if ((themeState & ThemeState.Hot) == ThemeState.Hot)
        color = this.ColorTable.ButtonSelectedBackColor;
      else if (themeState == ThemeState.Disabled)
        color = this.ColorTable.ButtonDisabledBackColor;
      else if (element.IsDefault)
        color = this.ColorTable.ButtonSelectedBackColor;
      else
        color = this.ColorTable.ButtonNormalBackColor;
      // The background covers the whole bounds; borders are drawn over it afterwards.
      GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.FillRectangle(graphics, color, bounds);
      // Hot, pressed and default buttons get the highlight border; a normal, non-default button
      // shows no border at all.
      if ((themeState & ThemeState.Pressed) == ThemeState.Pressed || (themeState & ThemeState.Hot) == ThemeState.Hot || element.IsDefault)
        GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.DrawBorder(graphics, this.ColorTable.ButtonBorderColor, bounds);
      // Runs after the highlight border, so for a default button whose state is exactly Disabled
      // the disabled border is painted over it.
      if (themeState == ThemeState.Disabled)
        GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.DrawBorder(graphics, this.ColorTable.ButtonDisabledBorderColor, bounds);
    }

    /// <summary>
    /// An unchecked check button looks like a non-default push button. Checked and indeterminate
    /// states both use the checked background with a full border.
    /// </summary>
    public virtual void DrawCheckButton(Graphics graphics, CheckButtonThemeElement element, Rectangle bounds)
    {
      if (element.CheckState == CheckState.Unchecked)
      {
        // A temporary PushButtonThemeElement carries the same state with IsDefault false, so an
        // unchecked button never gets the default-button border.
        this.DrawPushButton(graphics, new PushButtonThemeElement(element.State, false), bounds);
      }
      else
      {
        // Applies to every CheckState other than Unchecked, including Indeterminate.
        GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.FillRectangle(graphics, this.ColorTable.ButtonCheckedBackColor, bounds);
        // Exact comparison: only a state that is purely Disabled gets the disabled border;
        // Disabled combined with other flags gets the highlight border.
        if (element.State == ThemeState.Disabled)
          GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.DrawBorder(graphics, this.ColorTable.ButtonDisabledBorderColor, bounds);
        else
          GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.DrawBorder(graphics, this.ColorTable.ButtonBorderColor, bounds);
      }
    }

    /// <summary>
    /// Draws one half of a spin control, which is a background, an optional border and an arrow. In
    /// the normal or disabled state the face is inset inside a Window-colored strip that separates
    /// it from its neighbour.
    /// </summary>
    public virtual void DrawSpinButton(
      Graphics graphics,
      SpinThemeElement.SpinButtonThemeElement element,
      Rectangle bounds)
    {
      ThemeState themeState = element.State;
      Color color;
      Color foreColor;
      // The first two tests compare for equality, so only a state made of exactly Hot or exactly
      // Pressed matches them. Hot|Pressed is caught by the combined test that follows. Any other
      // combination, such as Disabled|Hot, falls through to the normal colors.
      if (themeState == ThemeState.Hot)
      {
        color = this.ColorTable.ButtonSelectedBackColor;
        foreColor = this.ColorTable.ButtonSelectedForeColor;
      }
      else if (themeState == ThemeState.Pressed)
      {
        color = this.ColorTable.ButtonPressedBackColor;
        foreColor = this.ColorTable.ButtonPressedForeColor;
      }
      else if ((themeState & ThemeState.Hot) == ThemeState.Hot && (themeState & ThemeState.Pressed) == ThemeState.Pressed)
      {
        color = this.ColorTable.ButtonPressedBackColor;
        foreColor = this.ColorTable.ButtonPressedBackColor;
      }
      else if (themeState == ThemeState.Disabled)
      {
        color = this.ColorTable.ButtonDisabledBackColor;
        foreColor = this.ColorTable.ButtonDisabledForeColor;
      }
      else
      {
        color = this.ColorTable.ButtonNormalBackColor;
        foreColor = this.ColorTable.ButtonNormalForeColor;
      }
      // Starts as the full bounds and shrinks only in the normal or disabled case; the border and
      // the arrow below still use the unshrunk bounds.
      Rectangle buttonBounds = bounds;
      // A zero state means no flags are set. Only then, or when Disabled is set, is the face
      // inset, so hot and pressed faces fill the whole area.
      if ((themeState & ThemeState.Disabled) == ThemeState.Disabled || (int) themeState == 0)
      {
        // A zero Align value and Bottom both take the vertical inset path. Every other alignment
        // shrinks horizontally instead.
        if ((int) element.Align == 0 || element.Align == SpinButtonAlign.Bottom)
        {
          // Takes one pixel from the height; for a zero Align the Y shift moves that gap to the
          // top edge, for Bottom it stays at the bottom.
          --buttonBounds.Height;
          if ((int) element.Align == 0)
            ++buttonBounds.Y;
          // The Window fill paints the one-pixel-trimmed area; the Inflate that follows pulls the
          // face in by 2 horizontally and 1 vertically. For example, a 17x10 area at (0,0) with
          // Bottom alignment becomes a 17x9 Window fill and a 13x7 face at (2,1).
          GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.FillRectangle(graphics, SystemColors.Window, buttonBounds);
          buttonBounds.Inflate(-2, -1);
        }
        else
        {
          // Same idea along the horizontal axis: one pixel of width is taken, moved to the left
          // edge for Left alignment, and the face is then inset by 1 horizontally and 2
          // vertically.
          --buttonBounds.Width;
          if (element.Align == SpinButtonAlign.Left)
            ++buttonBounds.X;
          GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.FillRectangle(graphics, SystemColors.Window, buttonBounds);
          buttonBounds.Inflate(-1, -2);
        }
      }
      GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.FillRectangle(graphics, color, buttonBounds);
      // The highlight border uses the original bounds, so it frames the whole button even when the
      // face was inset.
      if ((themeState & ThemeState.Hot) == ThemeState.Hot)
        GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.DrawBorder(graphics, this.ColorTable.ButtonBorderColor, bounds);
      // The arrow box is the bounds minus GetEdgesSize for this element, then minus the element's
      // own Padding.
      Rectangle contentBounds = Alignmentor.DeflateRectangle(bounds, this.GetEdgesSize((ThemeElement) element, bounds));
      Rectangle symbolBounds = Alignmentor.DeflateRectangle(contentBounds, element.Padding);
      // The arrow color is derived from SystemColors.Control and ControlText for the element's
      // state, and the last argument tells SymbolRender whether the element is disabled.
      GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.SymbolRender.Draw(graphics, symbolBounds, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols.Arrow, this.ConvertThemeDirectionToSymbolDirection(element.Direction), GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ActiveFlatTheme.ActiveFlatColorTable.GetPushButtonForeColor(SystemColors.Control, SystemColors.ControlText, element.State), (element.State & ThemeState.Disabled) == ThemeState.Disabled);
    }

    /// <summary>
    /// Draws a square check box: a state-tinted background with a one-pixel border, then a check
    /// mark sized from the full box when the box is checked or indeterminate.
    /// </summary>
    protected virtual void DrawCheckBox(
      Graphics graphics,
      CheckBoxThemeElement element,
      Rectangle bounds)
    {
      // Three chained choices: Pressed gives the selected color, Hot gives the pressed color,
      // Disabled gives the disabled color, and anything else gives the checked background. All
      // tests use equality, so a combined state such as Hot|Pressed gets the checked background.
      Color color = element.State == ThemeState.Pressed ? this.ColorTable.ButtonSelectedBackColor : this.ColorTable.ButtonCheckedBackColor;
      Color backColor = element.State == ThemeState.Hot ? this.ColorTable.ButtonPressedBackColor : color;
      Color buttonCheckedBackColor = element.State == ThemeState.Disabled ? this.ColorTable.ButtonDisabledBackColor : backColor;
      // Leaves a one-pixel margin around the box; the background and border are drawn inside it.
      bounds.Inflate(-1, -1);
      GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.FillRectangle(graphics, buttonCheckedBackColor, bounds);
      // Subtracting one from width and height keeps the outline inside the filled area, because
      // DrawRectangle covers one extra pixel on each axis.
      using (Pen pen = new Pen(element.State == ThemeState.Disabled ? this.ColorTable.ButtonDisabledBorderColor : this.ColorTable.ButtonBorderColor))
        graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
      // An unchecked box stops after the background and border.
      if (element.CheckState == CheckState.Unchecked)
        return;
      // Restores the full bounds, so the mark's offset and size are computed from the box size the
      // caller passed in.
      bounds.Inflate(1, 1);
      Square square = (Square) bounds;
      // The mark is shifted by about 23% of the size horizontally and 22% vertically, truncated
      // toward zero. For a 13-pixel box both offsets are 2 (2.98 and 2.85 truncated).
      square.Offset((int) ((double) square.Size * 0.22900000214576721), (int) ((double) square.Size * 0.21899999678134918));
      // Smaller boxes keep a larger share of their size for the mark. A 13-pixel box gives
      // (int)(13*0.539)=7, and a 16-pixel box gives (int)(16*0.474)=7.
      square.Size = (int) ((double) square.Size * ((double) square.Size < 14.0 ? 0.53899997472763062 : 0.47399997711181641));
      // A checked box draws the mark in WindowText, or in ControlDark when the Disabled flag is
      // set. Any other check state, such as Indeterminate, always uses ControlDark.
      if (element.CheckState == CheckState.Checked)
        ClassicTheme.DrawCheckedMark(graphics, square, (element.State & ThemeState.Disabled) != 0 ? SystemColors.ControlDark : SystemColors.WindowText);
      else
        ClassicTheme.DrawCheckedMark(graphics, square, SystemColors.ControlDark);
    }

    /// <summary>
    /// Draws a radio button as an antialiased circle with a state-dependent fill and border, plus a
    /// small solid dot when it is checked.
    /// </summary>
    protected virtual void DrawRadioButton(
      Graphics graphics,
      RadioButtonThemeElement element,
      Rectangle bounds)
    {
      // The fill color follows the normalized state, while the disabled fill, border and mark
      // tests below compare the raw element.State for equality.
      ThemeState state = Theme.NormalizeThemeState(element.State);
      Color color = state == ThemeState.Pressed ? this.ColorTable.ButtonSelectedBackColor : this.ColorTable.ButtonCheckedBackColor;
      Color backColor = state == ThemeState.Hot ? this.ColorTable.ButtonPressedBackColor : color;
      Color buttonCheckedBackColor = element.State == ThemeState.Disabled ? this.ColorTable.ButtonDisabledBackColor : backColor;
      // Shrinking by one keeps the ellipse outline within the bounds, because the pen covers one
      // extra pixel on the right and bottom.
      --bounds.Width;
      --bounds.Height;
      // The fill is drawn without changing SmoothingMode; only the outline below is antialiased.
      using (Brush brush = (Brush) new SolidBrush(buttonCheckedBackColor))
        graphics.FillEllipse(brush, bounds);
      using (Pen pen = new Pen(element.State == ThemeState.Disabled ? this.ColorTable.ButtonDisabledBorderColor : this.ColorTable.ButtonBorderColor))
      {
        // The caller's smoothing mode is saved and restored, so the Graphics is returned unchanged
        // after the outline.
        SmoothingMode smoothingMode = graphics.SmoothingMode;
        graphics.SmoothingMode = SmoothingMode.HighQuality;
        graphics.DrawEllipse(pen, bounds);
        graphics.SmoothingMode = smoothingMode;
      }
      // An unchecked radio button shows only the circle.
      if (!element.Checked)
        return;
      // Moves the box down one pixel and then shrinks it 3 pixels per side. For a 12x12 button at
      // (0,0), the 11x11 circle box becomes X=3, Y=4, W=5, H=5.
      bounds.Offset(0, 1);
      bounds.Inflate(-3, -3);
      Color markColor = element.State == ThemeState.Disabled ? SystemColors.ControlDark : SystemColors.WindowText;
      using (Brush brush = (Brush) new SolidBrush(markColor))
      {
        // Two overlapping rectangles, 2x4 and 4x2, form a 4x4 dot with its corners cut. Its
        // top-left lies one pixel right of bounds.X, which gives pixels x 4..7, y 4..7 in the
        // example above.
        graphics.FillRectangle(brush, new Rectangle(bounds.X + 2, bounds.Y, 2, 4));
        graphics.FillRectangle(brush, new Rectangle(bounds.X + 1, bounds.Y + 1, 4, 2));
      }
    }

    /// <summary>
    /// Draws one symbol in the table's ForeColor, or in element.Color when that color is set. Arrow
    /// variants and the dot go through SymbolHelper; the zoom symbols go through SymbolRender.
    /// </summary>
    public virtual void DrawSymbol(
      Graphics graphics,
      SymbolThemeElement element,
      Rectangle bounds)
    {
      // Checks the bounds itself, because Draw's dispatch does not route symbol elements here.
      if (!ComponentRender.IsValidBounds(bounds))
        return;
      // An empty element.Color means no override, and the table's ForeColor is used.
      Color foreColor = this.ColorTable.ForeColor;
      if (!element.Color.IsEmpty)
        foreColor = element.Color;
      // Symbols.None draws nothing. A symbol value with no case here also draws nothing.
      switch (element.Symbol)
      {
        case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols.None:
          return;
        case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols.Arrow:
          ActiveFlatTheme.SymbolHelper.DrawSingleArrow(graphics, bounds, element.Direction, foreColor);
          break;
        case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols.ArrowUnderline:
          ActiveFlatTheme.SymbolHelper.DrawArrowUnderline(graphics, bounds, element.Direction, foreColor);
          break;
        case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols.ArrowDoubleUnderline:
          ActiveFlatTheme.SymbolHelper.DrawArrowDoubleUnderline(graphics, bounds, element.Direction, foreColor);
          break;
        case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols.ArrowThickUnderline:
          ActiveFlatTheme.SymbolHelper.DrawArrowThickUnderline(graphics, bounds, element.Direction, foreColor);
          break;
        case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols.ArrowOverline:
          ActiveFlatTheme.SymbolHelper.DrawArrowOverline(graphics, bounds, element.Direction, foreColor);
          break;
        case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols.ArrowDoubleOverline:
          ActiveFlatTheme.SymbolHelper.DrawArrowDoubleOverline(graphics, bounds, element.Direction, foreColor);
          break;
        case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols.ArrowThickOverline:
          ActiveFlatTheme.SymbolHelper.DrawArrowThickOverline(graphics, bounds, element.Direction, foreColor);
          break;
        case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols.DoubleArrow:
          ActiveFlatTheme.SymbolHelper.DrawDoubleArrow(graphics, bounds, element.Direction, foreColor);
          break;
        case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols.Dot:
          ActiveFlatTheme.SymbolHelper.DrawDot(graphics, bounds, foreColor);
          break;
        // Only the zoom symbols pass the disabled flag; the SymbolHelper arrows ignore the
        // element's state and always use the chosen color.
        case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols.ZoomIn:
        case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols.ZoomOut:
          GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.SymbolRender.Draw(graphics, bounds, element.Symbol, element.Direction, foreColor, (element.State & ThemeState.Disabled) == ThemeState.Disabled);
          break;
      }
    }

    /// <summary>
    /// Draws a drop-down button with the same background rules as the spin button: in the idle or
    /// disabled state the face is inset inside a Window strip, and the arrow is centered inside the
    /// edges and padding.
    /// </summary>
    protected virtual void DrawDropDownButton(
      Graphics graphics,
      DropDownButtonThemeElement element,
      Rectangle bounds)
    {
      Rectangle rect = bounds;
      // Only a state with no flags, or one that is exactly Disabled, gets the inset. Disabled
      // combined with another flag fills the full bounds.
      if ((int) element.State == 0 || element.State == ThemeState.Disabled)
      {
        // The Window strip loses one pixel at the top and bottom. The face is then inset by 2
        // horizontally and 1 vertically, so a 17x20 button at (0,0) gets a Window fill at
        // (0,1,17,18) and a face at (2,2,13,16).
        rect.Inflate(0, -1);
        GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.FillRectangle(graphics, SystemColors.Window, rect);
        rect.Inflate(-2, -1);
      }
      ThemeState themeState = element.State;
      Color color;
      // Same order as DrawPushButton without the default-button case: Pressed wins over Hot, and
      // the disabled color applies only to a state that is purely Disabled.
      if ((themeState & ThemeState.Hot) == ThemeState.Hot && (themeState & ThemeState.Pressed) == ThemeState.Pressed)
        color = this.ColorTable.ButtonPressedBackColor;
      else if ((themeState & ThemeState.Pressed) == ThemeState.Pressed)
        color = this.ColorTable.ButtonPressedBackColor;
      else if ((themeState & ThemeState.Hot) == ThemeState.Hot)
        color = this.ColorTable.ButtonSelectedBackColor;
      else
        color = themeState != ThemeState.Disabled ? this.ColorTable.ButtonNormalBackColor : this.ColorTable.ButtonDisabledBackColor;
      GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.FillRectangle(graphics, color, rect);
      // The highlight border frames the full bounds, not the inset face.
      if ((themeState & ThemeState.Hot) == ThemeState.Hot)
        GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.DrawBorder(graphics, this.ColorTable.ButtonBorderColor, bounds);
      // GetEdgesSize has no drop-down case, so this deflates by nothing unless the element's type
      // derives from one of the types listed there. The Padding deflation always applies.
      bounds = Alignmentor.DeflateRectangle(bounds, this.GetEdgesSize((ThemeElement) element, bounds));
      bounds = Alignmentor.DeflateRectangle(bounds, element.Padding);
      // The arrow color comes from the system Control/ControlText pair for the element's state,
      // not from the table's colors.
      GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.SymbolRender.Draw(graphics, bounds, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols.Arrow, this.ConvertThemeDirectionToSymbolDirection(element.Direction), GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ActiveFlatTheme.ActiveFlatColorTable.GetPushButtonForeColor(SystemColors.Control, SystemColors.ControlText, element.State), (element.State & ThemeState.Disabled) == ThemeState.Disabled);
    }

    /// <summary>
    /// Maps the four ThemeDirection members one-to-one onto SymbolDirection.
    /// </summary>
    private SymbolDirection ConvertThemeDirectionToSymbolDirection(
      ThemeDirection direction)
    {
      switch (direction)
      {
        case ThemeDirection.Left:
          return SymbolDirection.Left;
        case ThemeDirection.Up:
          return SymbolDirection.Up;
        case ThemeDirection.Right:
          return SymbolDirection.Right;
        case ThemeDirection.Down:
          return SymbolDirection.Down;
        // Any value outside the four directions throws ArgumentException, which fails the whole
        // draw call for spin and drop-down buttons.
        default:
          throw new ArgumentException("direction can only be a member of ThemeDirection", nameof (direction));
      }
    }

    /// <summary>
    /// A caption button is drawn as a plain non-default push button in the element's state, with
    /// the caption glyph inside its 2-pixel edges.
    /// </summary>
    protected virtual void DrawCaptionButton(
      Graphics graphics,
      CaptionButtonThemeElement element,
      Rectangle bounds)
    {
      this.DrawPushButton(graphics, new PushButtonThemeElement(element.State, false), bounds);
      // The glyph is always black, whatever the state; GetEdgesSize gives caption buttons a
      // 2-pixel edge on every side.
      GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.DrawCaptionButtonSymbol(graphics, Alignmentor.DeflateRectangle(bounds, this.GetEdgesSize((ThemeElement) element, bounds)), element.ButtonType, Color.Black);
    }

    /// <summary>
    /// A status bar is only a fill with the table's base BackColor, with no border.
    /// </summary>
    protected virtual void DrawStatusBar(
      Graphics graphics,
      StatusBarThemeElement element,
      Rectangle bounds)
    {
      GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.FillRectangle(graphics, this.ColorTable.BackColor, bounds);
    }

    /// <summary>
    /// A status bar pane draws only a GrayText border and leaves its interior to be painted by
    /// others.
    /// </summary>
    protected virtual void DrawStatusBarPane(
      Graphics graphics,
      StatusBarThemeElement.PaneThemeElement element,
      Rectangle bounds)
    {
      GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.DrawBorder(graphics, SystemColors.GrayText, bounds);
    }

    /// <summary>
    /// Reports how much of each side the theme's own frame takes, which callers use to deflate
    /// content areas. Drawing methods here also call it to place arrows and glyphs.
    /// </summary>
    public override Padding GetEdgesSize(ThemeElement element, Rectangle bounds)
    {
      if (!this.IsSupported)
        return Padding.Empty;
      // Push and check buttons use 1 pixel per side. Header, progress bar, caption button and
      // border elements use 2, and every other element uses none.
      if ((object) element is PushButtonThemeElement)
        return new Padding(1);
      if ((object) element is CheckButtonThemeElement)
        return new Padding(1);
      if ((object) element is HeaderThemeElement)
        return new Padding(2);
      if ((object) element is ProgressBarThemeElement)
        return new Padding(2);
      if ((object) element is CaptionButtonThemeElement)
        return new Padding(2);
      return (object) element is BorderThemeElement ? new Padding(2) : Padding.Empty;
    }

    /// <summary>
    /// Only check boxes and radio buttons have a fixed size here; every other element gets the
    /// proposed size back unchanged.
    /// </summary>
    public override Size GetPreferredSize(ThemeElement element, Size proposedSize)
    {
      if (!this.IsSupported)
        return proposedSize;
      // The 13x13 check box and 12x12 radio button sizes are passed through DpiHelper.Scale before
      // they are returned.
      if ((object) element is CheckBoxThemeElement)
        return GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(new Size(13, 13));
      return (object) element is RadioButtonThemeElement ? GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(new Size(12, 12)) : proposedSize;
    }

    /// <summary>
    /// Converts theme flags to WinForms ButtonState flags: Disabled adds Inactive and Pressed adds
    /// Pushed. Hot has no ButtonState counterpart, so a Hot-only state maps to Normal.
    /// </summary>
    private ButtonState ThemeStateToButtonState(ThemeState themeState)
    {
      ButtonState buttonState = ButtonState.Normal;
      if ((themeState & ThemeState.Disabled) != 0)
        buttonState |= ButtonState.Inactive;
      if ((themeState & ThemeState.Pressed) != 0)
        buttonState |= ButtonState.Pushed;
      return buttonState;
    }

    /// <summary>
    /// Holds a base back and fore color and exposes every button color as a virtual property,
    /// computed on each access. Only a few properties read the stored colors; most results come
    /// from the current system colors.
    /// </summary>
    internal class ActiveFlatColorTable
    {
      private Color _backColor;
      private Color _foreColor;
      /// <summary>
      /// Built once per process and shared by every theme created without an explicit table.
      /// </summary>
      private static readonly ActiveFlatTheme.ActiveFlatColorTable _system = new ActiveFlatTheme.ActiveFlatColorTable(SystemColors.Control, SystemColors.ControlText);

      /// <summary>
      /// Both colors are stored as given and never changed afterwards; no property setter exists.
      /// </summary>
      public ActiveFlatColorTable(Color backColor, Color foreColor)
      {
        this._backColor = backColor;
        this._foreColor = foreColor;
      }

      public Color BackColor => this._backColor;

      public Color ForeColor => this._foreColor;

      /// <summary>
      /// Returns the same shared instance on every call, so themes created without a table all
      /// refer to one object.
      /// </summary>
      public static ActiveFlatTheme.ActiveFlatColorTable SystemColor => ActiveFlatTheme.ActiveFlatColorTable._system;

      /// <summary>
      /// The state flags passed here decide which branch of GetPushButtonBackColor applies. The
      /// pressed color uses Pressed|Hot, the checked color uses Pressed alone, and the selected
      /// color uses Hot.
      /// </summary>
      public virtual Color ButtonPressedBackColor => ActiveFlatTheme.ActiveFlatColorTable.GetPushButtonBackColor(this._backColor, this._foreColor, ThemeState.Pressed | ThemeState.Hot);

      public virtual Color ButtonPressedForeColor => ActiveFlatTheme.ActiveFlatColorTable.GetPushButtonForeColor(this._backColor, this._foreColor, ThemeState.Pressed);

      public virtual Color ButtonSelectedBackColor => ActiveFlatTheme.ActiveFlatColorTable.GetPushButtonBackColor(this._backColor, this._foreColor, ThemeState.Hot);

      public virtual Color ButtonSelectedForeColor => ActiveFlatTheme.ActiveFlatColorTable.GetPushButtonForeColor(this._backColor, this._foreColor, ThemeState.Hot);

      /// <summary>
      /// Uses the Pressed-only branch, which blends Highlight 85% toward Window. In high contrast
      /// it gives plain Highlight.
      /// </summary>
      public virtual Color ButtonCheckedBackColor => ActiveFlatTheme.ActiveFlatColorTable.GetPushButtonBackColor(this._backColor, this._foreColor, ThemeState.Pressed);

      public virtual Color ButtonCheckedForeColor => ActiveFlatTheme.ActiveFlatColorTable.GetPushButtonForeColor(this._backColor, this._foreColor, ThemeState.Pressed | ThemeState.Hot);

      /// <summary>
      /// Always blends from SystemColors.Control rather than the table's back color, so a custom
      /// back color does not change the disabled look.
      /// </summary>
      public virtual Color ButtonDisabledBackColor => ActiveFlatTheme.ActiveFlatColorTable.GetPushButtonBackColor(SystemColors.Control, this._foreColor, ThemeState.Disabled);

      public virtual Color ButtonDisabledForeColor => ActiveFlatTheme.ActiveFlatColorTable.GetPushButtonForeColor(this._backColor, this._foreColor, ThemeState.Disabled);

      /// <summary>
      /// The two border colors are fixed system colors, independent of the table's back and fore
      /// colors.
      /// </summary>
      public virtual Color ButtonDisabledBorderColor => SystemColors.ControlDark;

      public virtual Color ButtonNormalBackColor => ActiveFlatTheme.ActiveFlatColorTable.GetPushButtonBackColor(this._backColor, this._foreColor, ThemeState.Normal);

      public virtual Color ButtonNormalForeColor => ActiveFlatTheme.ActiveFlatColorTable.GetPushButtonForeColor(this._backColor, this._foreColor, ThemeState.Normal);

      public virtual Color ButtonBorderColor => SystemColors.Highlight;

      public virtual Color EditBorderColor => SystemColors.Window;

      /// <summary>
      /// Computes a button background for a set of state flags. Only the disabled case reads
      /// backColor; the other cases use system colors and the high-contrast setting alone, and
      /// foreColor is never read. Disabled is tested first, then Pressed|Hot, Hot, Normal (no
      /// Pressed), and lastly Pressed.
      /// </summary>
      internal static Color GetPushButtonBackColor(Color backColor, Color foreColor, ThemeState state)
      {
        // Each channel is blended between Window and the given back color by
        // GetChannelValueOfDropDownBackColor, whose disabled branch is chosen because the Disabled
        // flag is passed through.
        if ((state & ThemeState.Disabled) == ThemeState.Disabled)
        {
          Color window = SystemColors.Window;
          Color color = backColor;
          int dropDownBackColor1 = ActiveFlatTheme.ActiveFlatColorTable.GetChannelValueOfDropDownBackColor(window.R, color.R, 0, state);
          int dropDownBackColor2 = ActiveFlatTheme.ActiveFlatColorTable.GetChannelValueOfDropDownBackColor(window.G, color.G, 0, state);
          int dropDownBackColor3 = ActiveFlatTheme.ActiveFlatColorTable.GetChannelValueOfDropDownBackColor(window.B, color.B, 0, state);
          return Color.FromArgb(dropDownBackColor1, dropDownBackColor2, dropDownBackColor3);
        }
        // Pressed together with Hot gives the halfway mix of Highlight and Window, or Highlight
        // itself in high contrast.
        if ((state & ThemeState.Pressed) == ThemeState.Pressed && (state & ThemeState.Hot) == ThemeState.Hot)
          return SystemInformation.HighContrast ? SystemColors.Highlight : ActiveFlatTheme.ActiveFlatColorTable.InterpolateColors(SystemColors.Highlight, SystemColors.Window, 0.5f);
        // The hot color mixes Highlight 70% toward Window. If that mix is not at least 0.05 darker
        // in brightness than the normal button color (Control 15% toward Window), EnsureDarkness
        // darkens it 14% toward black so that hover stays visible.
        if ((state & ThemeState.Hot) == ThemeState.Hot)
          return SystemInformation.HighContrast ? SystemColors.Highlight : ActiveFlatTheme.ActiveFlatColorTable.EnsureDarkness(ActiveFlatTheme.ActiveFlatColorTable.InterpolateColors(SystemColors.Control, SystemColors.Window, 0.15f), ActiveFlatTheme.ActiveFlatColorTable.InterpolateColors(SystemColors.Highlight, SystemColors.Window, 0.7f), 0.05f);
        // Any state without Pressed reaching here gives the normal color, which is Control 15%
        // toward Window, or Control in high contrast.
        if ((state & ThemeState.Pressed) != ThemeState.Pressed)
          return SystemInformation.HighContrast ? SystemColors.Control : ActiveFlatTheme.ActiveFlatColorTable.InterpolateColors(SystemColors.Control, SystemColors.Window, 0.15f);
        // Reached only for Pressed without Hot or Disabled.
        return SystemInformation.HighContrast ? SystemColors.Highlight : ActiveFlatTheme.ActiveFlatColorTable.InterpolateColors(SystemColors.Highlight, SystemColors.Window, 0.85f);
      }

      /// <summary>
      /// Computes a text or glyph color per channel for a set of state flags. Each branch chooses
      /// three source colors and passes their channels to GetChannelValueOfDropDownForeColor, whose
      /// branches follow the same state order as this method.
      /// </summary>
      internal static Color GetPushButtonForeColor(Color backColor, Color foreColor, ThemeState state)
      {
        // Disabled is tested first. The Window and ControlDark channels select one of two fixed
        // levels or a blend. For example, Window 255 with ControlDark 160 falls through to
        // AlphaBlending(160,255,230), which gives 169.
        if ((state & ThemeState.Disabled) == ThemeState.Disabled)
        {
          Color window = SystemColors.Window;
          Color controlDark = SystemColors.ControlDark;
          int dropDownForeColor1 = ActiveFlatTheme.ActiveFlatColorTable.GetChannelValueOfDropDownForeColor(window.R, controlDark.R, 0, state);
          int dropDownForeColor2 = ActiveFlatTheme.ActiveFlatColorTable.GetChannelValueOfDropDownForeColor(window.G, controlDark.G, 0, state);
          int dropDownForeColor3 = ActiveFlatTheme.ActiveFlatColorTable.GetChannelValueOfDropDownForeColor(window.B, controlDark.B, 0, state);
          return Color.FromArgb(dropDownForeColor1, dropDownForeColor2, dropDownForeColor3);
        }
        // Pressed together with Hot uses Window, Highlight and HighlightText as the three inputs.
        if ((state & ThemeState.Pressed) == ThemeState.Pressed && (state & ThemeState.Hot) == ThemeState.Hot)
        {
          Color window = SystemColors.Window;
          Color highlight = SystemColors.Highlight;
          Color highlightText = SystemColors.HighlightText;
          int dropDownForeColor1 = ActiveFlatTheme.ActiveFlatColorTable.GetChannelValueOfDropDownForeColor(window.R, highlight.R, highlightText.R, state);
          int dropDownForeColor2 = ActiveFlatTheme.ActiveFlatColorTable.GetChannelValueOfDropDownForeColor(window.G, highlight.G, highlightText.G, state);
          int dropDownForeColor3 = ActiveFlatTheme.ActiveFlatColorTable.GetChannelValueOfDropDownForeColor(window.B, highlight.B, highlightText.B, state);
          // When Window is pure white and Highlight and HighlightText match exactly one of the two
          // listed combinations, a fixed color replaces the computed channels. Otherwise the
          // per-channel results are returned.
          if (window.R == byte.MaxValue && window.G == byte.MaxValue && window.B == byte.MaxValue)
          {
            if (highlight.B == (byte) 106 && highlight.G == (byte) 36 && highlight.R == (byte) 10)
            {
              if (highlightText.B == byte.MaxValue && highlightText.G == byte.MaxValue && highlightText.R == byte.MaxValue)
                return Color.FromArgb((int) byte.MaxValue, (int) byte.MaxValue, (int) byte.MaxValue);
            }
            else if (highlight.B == (byte) 112 && highlight.G == (byte) 160 && highlight.R == (byte) 147 && highlightText.B == byte.MaxValue && highlightText.G == byte.MaxValue && highlightText.R == byte.MaxValue)
              return Color.FromArgb(102, 102, 102);
          }
          // Each channel is computed independently, so the result can mix levels from different
          // rules.
          return Color.FromArgb(dropDownForeColor1, dropDownForeColor2, dropDownForeColor3);
        }
        // Pressed or Hot alone uses Window, MenuText and Highlight. For example, channels 255, 0
        // and 215 miss every 220 rule and the 128 rule (second is not above 86), which gives 40.
        if ((state & ThemeState.Pressed) == ThemeState.Pressed || (state & ThemeState.Hot) == ThemeState.Hot)
        {
          Color window = SystemColors.Window;
          Color menuText = SystemColors.MenuText;
          Color highlight = SystemColors.Highlight;
          int dropDownForeColor1 = ActiveFlatTheme.ActiveFlatColorTable.GetChannelValueOfDropDownForeColor(window.R, menuText.R, highlight.R, state);
          int dropDownForeColor2 = ActiveFlatTheme.ActiveFlatColorTable.GetChannelValueOfDropDownForeColor(window.G, menuText.G, highlight.G, state);
          int dropDownForeColor3 = ActiveFlatTheme.ActiveFlatColorTable.GetChannelValueOfDropDownForeColor(window.B, menuText.B, highlight.B, state);
          return Color.FromArgb(dropDownForeColor1, dropDownForeColor2, dropDownForeColor3);
        }
        // The normal state is the only one that reads the caller's colors: Window, backColor and
        // foreColor. For example, channels 255, 240 and 0 match no rule, which gives 30 per
        // channel, or (30,30,30).
        Color windowColor = SystemColors.Window;
        int dropDownForeColor4 = ActiveFlatTheme.ActiveFlatColorTable.GetChannelValueOfDropDownForeColor(windowColor.R, backColor.R, foreColor.R, state);
        int dropDownForeColor5 = ActiveFlatTheme.ActiveFlatColorTable.GetChannelValueOfDropDownForeColor(windowColor.G, backColor.G, foreColor.G, state);
        int dropDownForeColor6 = ActiveFlatTheme.ActiveFlatColorTable.GetChannelValueOfDropDownForeColor(windowColor.B, backColor.B, foreColor.B, state);
        return Color.FromArgb(dropDownForeColor4, dropDownForeColor5, dropDownForeColor6);
      }

      /// <summary>
      /// Blends cs over cd with an 8-bit alpha: alpha/255 of cs plus the rest of cd, rounded half
      /// up. AlphaBlending(200,100,128) = 100.39 + 49.80 = 150.20, which gives 150.
      /// </summary>
      private static int AlphaBlending(int cs, int cd, int alpha)
      {
        double a = (double) cs * (double) alpha / (double) byte.MaxValue + (double) cd * (1.0 - (double) alpha / (double) byte.MaxValue);
        // With channels and alpha in 0..255 the blend stays within 0..255. Any value beyond half a
        // step outside that range throws a plain Exception.
        if (a < -0.5 || a > (double) byte.MaxValue + 0.5)
          throw new Exception("Out of range!");
        // Adding 0.5 before the cast rounds to nearest for the non-negative values this range
        // allows.
        return (int) (a + 0.5);
      }

      /// <summary>
      /// Computes one channel of a background color from up to three source channels and state
      /// flags. channel0 and channel1 are blended, and channel2 is used only in the pressed and hot
      /// branches. A state matching no branch, such as Hot|Disabled, is caught by the first test;
      /// the method returns 0 only when no branch runs.
      /// </summary>
      private static int GetChannelValueOfDropDownBackColor(
        int channel0,
        int channel1,
        int channel2,
        ThemeState state)
      {
        int result = 0;
        // Disabled or no flags: channel1 is blended over channel0 with alpha 214, or 230 when
        // channel1 exceeds channel0 by more than 137. For example, 240 over 255 at alpha 214 gives
        // 242.41, which becomes 242.
        if ((state & ThemeState.Disabled) == ThemeState.Disabled || (int) state == 0)
        {
          int first = channel0;
          int second = channel1;
          result = (double) second <= (double) (first + 137) ? ActiveFlatTheme.ActiveFlatColorTable.AlphaBlending(second, first, 214) : ActiveFlatTheme.ActiveFlatColorTable.AlphaBlending(second, first, 230);
        }
        else if ((state & ThemeState.Pressed) == ThemeState.Pressed && (state & ThemeState.Hot) == ThemeState.Hot)
        {
          bool matched = false;
          int first = channel0;
          int second = channel1;
          int third = channel2;
          // Each value is a squared difference divided by 4. Their sum times 1.5 is compared with
          // a threshold to tell near-equal inputs from spread-out ones. For example, equal
          // channels give 0 and take the scaled-channel2 result.
          double distance01 = ((double) first - (double) second) * ((double) first - (double) second) / 4.0;
          double distance02 = ((double) first - (double) third) * ((double) first - (double) third) / 4.0;
          double distance21 = ((double) third - (double) second) * ((double) third - (double) second) / 4.0;
          // The two linear regions, split at channel0 = 60, decide whether the scaled channel2
          // gets the +35 offset. Outside them the offset is 0. When the inputs are far apart, both
          // cases use an even 128-alpha blend of channel1 over channel0.
          if (first < 60)
          {
            if (-37 * first - 185 * third + 6845 <= 0 && 0.4588235294117647 * (double) first + 0.65841 * (double) second - 1.1411765 * (double) third + 1.0 <= 0.0)
            {
              matched = true;
              result = (distance01 + distance02 + distance21) * 1.5 <= 768.0 ? (int) (0.8705882352941177 * (double) third + 35.5) : ActiveFlatTheme.ActiveFlatColorTable.AlphaBlending(second, first, 128);
            }
          }
          else if (3 * first + 16 * third - 4541 < 0 && 0.4588235294117647 * (double) first + 0.65841 * (double) second - 1.1411765 * (double) third + 1.0 > 0.0)
          {
            matched = true;
            result = (distance01 + distance02 + distance21) * 1.5 <= 768.0 ? (int) (0.8705882352941177 * (double) third + 35.5) : ActiveFlatTheme.ActiveFlatColorTable.AlphaBlending(second, first, 128);
          }
          // With channels 255, 0 and 255 the spread is large, so the result is
          // AlphaBlending(0,255,128) = 127.
          if (!matched)
            result = (distance01 + distance02 + distance21) * 1.5 <= 768.0 ? (int) (0.8705882352941177 * (double) third + 0.5) : ActiveFlatTheme.ActiveFlatColorTable.AlphaBlending(second, first, 128);
        }
        else if ((state & ThemeState.Pressed) == ThemeState.Pressed || (state & ThemeState.Hot) == ThemeState.Hot)
        {
          bool matched = false;
          int first = channel0;
          int second = channel1;
          int third = channel2;
          double distance01 = ((double) first - (double) second) * ((double) first - (double) second) / 4.0;
          double distance02 = ((double) first - (double) third) * ((double) first - (double) third) / 4.0;
          double distance21 = ((double) third - (double) second) * ((double) third - (double) second) / 4.0;
          // The single-flag branch follows the same pattern as the combined one, with a larger
          // spread threshold (1728), a 0.776 scale with a +57 offset inside the regions, and blend
          // alpha 77. The regions are split at channel1 = 160 instead of channel0.
          if (second < 160)
          {
            if (!(-3.75 * (double) third + 2.411764705882353 * (double) first + 1.353125 * (double) second + 1.0 <= 0.0) || 34 * third + 7 * first - 1972 < 0)
            {
              matched = true;
              result = (distance01 + distance02 + distance21) * 1.5 <= 1728.0 ? (int) (0.7764705882352941 * (double) third + 57.5) : ActiveFlatTheme.ActiveFlatColorTable.AlphaBlending(second, first, 77);
            }
          }
          else if ((double) third * -1.357143 + (double) first * 1.0026 + (double) second * 0.4857 + 1.0 > 0.0 && (double) third * -0.505 + (double) first * 0.075 + 100.0 > 0.0)
          {
            matched = true;
            result = (distance01 + distance02 + distance21) * 1.5 <= 1728.0 ? (int) (0.7764705882352941 * (double) third + 57.5) : ActiveFlatTheme.ActiveFlatColorTable.AlphaBlending(second, first, 77);
          }
          if (!matched)
            result = (distance01 + distance02 + distance21) * 1.5 <= 1728.0 ? (int) (0.7764705882352941 * (double) third + 0.5) : ActiveFlatTheme.ActiveFlatColorTable.AlphaBlending(second, first, 77);
        }
        // Stays 0 when no state branch applied.
        return result;
      }

      /// <summary>
      /// Maps up to three source channels to one fore channel by testing which side of fixed linear
      /// boundaries the inputs fall on. Most outcomes are fixed levels, and only the disabled
      /// fall-through and one pressed-hot case derive the value from an input.
      /// </summary>
      private static int GetChannelValueOfDropDownForeColor(
        int channel0,
        int channel1,
        int channel2,
        ThemeState state)
      {
        int result = 0;
        // Only channel0 and channel1 are read here. The first rule applies only while channel0 is
        // at most 212; when both boundary inequalities of a rule hold, a fixed level is returned,
        // and otherwise a 230-alpha blend of channel1 over channel0.
        if ((state & ThemeState.Disabled) == ThemeState.Disabled)
        {
          int first = channel0;
          int second = channel1;
          if (first <= 212 && (double) second + 0.1 * (double) first - 209.0 > 0.0 && (double) second - 0.07377 * (double) first - 193.361 > 0.0)
            result = 235;
          else if ((double) second + 0.12222222222222222 * (double) first - 161.0 > 0.0 && (double) second - 0.10303030303030303 * (double) first - 140.7273 > 0.0)
            result = 142;
          else
            result = ActiveFlatTheme.ActiveFlatColorTable.AlphaBlending(second, first, 230);
        }
        else if ((state & ThemeState.Pressed) == ThemeState.Pressed && (state & ThemeState.Hot) == ThemeState.Hot)
        {
          bool matched = false;
          bool secondMatched = false;
          int first = channel0;
          int second = channel1;
          int third = channel2;
          // Any of these four regions gives the level 239. For example, channels 255, 10 and 255
          // satisfy the second test (channel2 ≥ 115 and 265 < 304). At channel2 = 115 the third
          // test's bound is 1.9231*115+8.8462 ≈ 230, which meets the first test's bound.
          if (third < 115 && first + second < 230)
          {
            matched = true;
            result = 239;
          }
          else if (third >= 115 && first + second < 304)
          {
            matched = true;
            result = 239;
          }
          else if (third >= 115 && third < 128 && (double) (first + second) < 1.9231 * (double) third + 8.8462)
          {
            matched = true;
            result = 239;
          }
          else if (third >= 128 && third < 151 && (double) (first + second) < 2.174 * (double) third + 150.261)
          {
            matched = true;
            result = 239;
          }
          // Only tested when no 239 region matched. Above this line channel2 passes through when
          // it is below 75 and 120 is used otherwise. Below it the same rule applies with 60 in
          // place of 120.
          if (!matched && (double) first > 520.844 - 1.4935064935064934 * (double) second)
          {
            secondMatched = true;
            result = third < 75 ? third : 120;
          }
          if (!matched && !secondMatched)
            result = third < 75 ? third : 60;
        }
        else if ((state & ThemeState.Pressed) == ThemeState.Pressed || (state & ThemeState.Hot) == ThemeState.Hot)
        {
          bool matched = false;
          bool secondMatched = false;
          int first = channel0;
          int second = channel1;
          int third = channel2;
          // The 220 level covers points below a boundary in channel0 that depends on channel2. One
          // boundary line applies for channel1 below 115, another for channel1 of 152 and up, and
          // the middle band interpolates between them.
          if (second < 115 && (double) first < 164.0 - 0.42353 * (double) third)
          {
            matched = true;
            result = 220;
          }
          else if (second >= 152 && (double) first < 218.0 - 0.43137254901960786 * (double) third)
          {
            matched = true;
            result = 220;
          }
          else if (second >= 115 && second < 152)
          {
            // Slope and intercept are chosen so that the middle boundary meets the lower one at
            // channel1 = 115 (164 − 0.42353·c2) and the upper one at 152 (218 − 0.43137·c2), which
            // keeps the boundary continuous.
            double slope = (54.0 - 0.007842549019607847 * (double) third) / 37.0;
            double intercept = 164.0 - 0.42353 * (double) third - 115.0 * slope;
            if ((double) first < slope * (double) second + intercept)
            {
              matched = true;
              result = 220;
            }
          }
          // Only tested when no 220 rule matched; otherwise the fixed fallback 40 is used.
          if (!matched && second > 86 && (double) first > 328.5748 - 0.5748 * (double) third)
          {
            secondMatched = true;
            result = 128;
          }
          if (!matched && !secondMatched)
            result = 40;
        }
        else
        {
          bool matched = false;
          bool secondMatched = false;
          int first = channel0;
          int second = channel1;
          int third = channel2;
          // The normal state splits on channel0: 48 and below, 248 and up, or the range between.
          // Each part tests channel1 against a bound that depends on the channel2 band (up to 115,
          // 116–152, above 152); a match gives 220.
          if (first <= 48)
          {
            if (third <= 115 && second < 135 || third > 115 && third <= 152 && third > second - 20 || third > 152 && second < 172)
            {
              matched = true;
              result = 220;
            }
          }
          else if (first >= 248)
          {
            if (third <= 115 && second < 89 || third > 115 && third <= 152 && (double) third > 0.8605 * (double) second + 38.4186 || third > 152 && second < 132)
            {
              matched = true;
              result = 220;
            }
          }
          else
          {
            // For channel0 between 49 and 247 the middle band's line passes through the lower
            // bound (146.04 − 0.23·c0) at channel2 = 115 and the upper bound (181.6 − 0.2·c0) at
            // 152. The bound therefore has no jump between bands.
            double slope = (35.56 + 0.03 * (double) first) / 37.0;
            double intercept = 146.04 - 0.23 * (double) first - 115.0 * slope;
            if (third <= 115 && (double) second < -0.23 * (double) first + 146.04 || third > 115 && third <= 152 && (double) second < slope * (double) third + intercept || third > 152 && (double) second < -0.2 * (double) first + 181.6)
            {
              matched = true;
              result = 220;
            }
          }
          // Without a 220 match, channel2 above 70 together with channel1 above 155 gives 100;
          // everything else gives 30.
          if (!matched && third > 70 && second > 155)
          {
            secondMatched = true;
            result = 100;
          }
          if (!matched && !secondMatched)
            result = 30;
        }
        return result;
      }

      /// <summary>
      /// Returns color unchanged unless its brightness is within percentage of brightColor's or
      /// above it; then it is moved 14% toward black. For example, brightness 0.90 against 0.93 −
      /// 0.05 = 0.88 triggers the darkening.
      /// </summary>
      private static Color EnsureDarkness(
        Color brightColor,
        Color color,
        float percentage)
      {
        // Only one darkening step is applied, so the result is not re-checked and may still be
        // brighter than the threshold.
        if ((double) color.GetBrightness() > (double) brightColor.GetBrightness() - (double) percentage)
          color = ActiveFlatTheme.ActiveFlatColorTable.InterpolateColors(color, Color.Black, 0.14f);
        return color;
      }

      /// <summary>
      /// Linear mix of the RGB channels: percentage 0 gives firstColor and 1 gives secondColor.
      /// Alpha is not carried over, so the result is always opaque.
      /// </summary>
      private static Color InterpolateColors(Color firstColor, Color secondColor, float percentage)
      {
        int r = (int) firstColor.R;
        int g = (int) firstColor.G;
        int b = (int) firstColor.B;
        // Convert.ToByte rounds to the nearest integer with ties to even. Mixing 100 toward 200 at
        // 0.15 gives 115, and 0.5 between 0 and 255 gives 127.5, which rounds to 128.
        byte red = Convert.ToByte((float) ((double) r + ((double) secondColor.R - (double) r) * (double) percentage));
        byte green = Convert.ToByte((float) ((double) g + ((double) secondColor.G - (double) g) * (double) percentage));
        byte blue = Convert.ToByte((float) ((double) b + ((double) secondColor.B - (double) b) * (double) percentage));
        return Color.FromArgb((int) red, (int) green, (int) blue);
      }
    }

    /// <summary>
    /// Pixel-level arrow and dot glyphs drawn with one-pixel lines. Each glyph is centered in the
    /// bounds and reduced through a shrink value taken from the bounds height, so glyphs keep their
    /// shape in small cells.
    /// </summary>
    private static class SymbolHelper
    {
      /// <summary>
      /// Draws a small filled dot near the bounds center in the given color.
      /// </summary>
      public static void DrawDot(Graphics graphics, Rectangle bounds, Color foreColor)
      {
        int dotSize = 4;
        // Bounds narrower or shorter than 8 pixels get the minimal dot instead of the rounded one.
        if (bounds.Width < 8 || bounds.Height < 8)
          dotSize = 1;
        // The anchor sits one pixel up and left of the center. For 10x10 bounds at (0,0) it is
        // (4,4).
        Point point = new Point(bounds.Left + bounds.Width / 2 - 1, bounds.Top + bounds.Height / 2 - 1);
        using (Pen pen = new Pen(foreColor))
        {
          if (dotSize == 4)
          {
            // The rows are 3, 5, 5 and 3 pixels wide, which makes a rounded dot 5 pixels wide and
            // 4 tall. The small case draws a 2-pixel line, because DrawLine includes both end
            // points.
            graphics.DrawLine(pen, point.X, point.Y, point.X + 2, point.Y);
            graphics.DrawLine(pen, point.X - 1, point.Y + 1, point.X + 3, point.Y + 1);
            graphics.DrawLine(pen, point.X - 1, point.Y + 2, point.X + 3, point.Y + 2);
            graphics.DrawLine(pen, point.X, point.Y + 3, point.X + 2, point.Y + 3);
          }
          else
            graphics.DrawLine(pen, point.X, point.Y, point.X + 1, point.Y);
        }
      }

      /// <summary>
      /// Draws a solid triangular arrowhead pointing in the given direction. Its length and
      /// half-height are 4 − shrink pixels, centered in the bounds.
      /// </summary>
      public static void DrawSingleArrow(
        Graphics graphics,
        Rectangle bounds,
        SymbolDirection direction,
        Color foreColor)
      {
        using (Pen pen = new Pen(foreColor))
        {
          Point point = Point.Empty;
          int size = 4;
          int shrink = 0;
          // Height of 15 or more gives shrink 0, 12–14 gives 1, 8–11 gives 2, and 0–7 gives 3. A
          // negative height matches no branch and keeps 0.
          if (bounds.Height >= 12 && bounds.Height < 15)
            shrink = 1;
          else if (bounds.Height >= 8 && bounds.Height < 12)
            shrink = 2;
          else if (bounds.Height >= 0 && bounds.Height < 8)
            shrink = 3;
          switch (direction)
          {
            case SymbolDirection.Left:
              // The tip is at point and the rows extend right to X+4−shrink. For a 10x10 box at
              // (0,0), shrink is 2 and point is (4,5), giving three rows: (4..6,5) and (5..6,4)
              // and (5..6,6).
              point = new Point(bounds.Left + (bounds.Width - size + shrink) / 2, bounds.Top + bounds.Height / 2);
              // Each pass draws the row at distance index above and below the center line,
              // starting index pixels farther from the tip. This builds the triangle's slanted
              // sides.
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X + index, point.Y - index, point.X + 4 - shrink, point.Y - index);
                graphics.DrawLine(pen, point.X + index, point.Y + index, point.X + 4 - shrink, point.Y + index);
              }
              break;
            case SymbolDirection.Up:
              // Same triangle rotated: the tip is at the top center, and the columns run down to
              // Y+4−shrink.
              point = new Point(bounds.Left + bounds.Width / 2, bounds.Top + (bounds.Height - size + shrink) / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y + index, point.X - index, point.Y + size - shrink);
                graphics.DrawLine(pen, point.X + index, point.Y + index, point.X + index, point.Y + size - shrink);
              }
              break;
            case SymbolDirection.Right:
              // Measured from the right edge, so the tip is at point and the rows extend left. The
              // centering mirrors the left case.
              point = new Point(bounds.Right - (bounds.Width - size + shrink) / 2, bounds.Top + bounds.Height / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y - index, point.X - 4 + shrink, point.Y - index);
                graphics.DrawLine(pen, point.X - index, point.Y + index, point.X - 4 + shrink, point.Y + index);
              }
              break;
            case SymbolDirection.Down:
              // Measured from the bottom edge, so the tip is at the bottom and the columns extend
              // upward.
              point = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom - (bounds.Height - size + shrink) / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y - index, point.X - index, point.Y - 4 + shrink);
                graphics.DrawLine(pen, point.X + index, point.Y - index, point.X + index, point.Y - 4 + shrink);
              }
              break;
          }
        }
      }

      /// <summary>
      /// Draws an arrowhead with a bar across its tip. For left and up the glyph is 6 pixels long;
      /// for right and down it is 5, which is used only for centering from the right or bottom
      /// edge.
      /// </summary>
      public static void DrawArrowOverline(
        Graphics graphics,
        Rectangle bounds,
        SymbolDirection direction,
        Color foreColor)
      {
        using (Pen pen = new Pen(foreColor))
        {
          Point point = Point.Empty;
          int size = 6;
          int shrink = 0;
          if (bounds.Height >= 12 && bounds.Height < 15)
            shrink = 1;
          else if (bounds.Height >= 8 && bounds.Height < 12)
            shrink = 2;
          else if (bounds.Height >= 0 && bounds.Height < 8)
            shrink = 3;
          switch (direction)
          {
            case SymbolDirection.Left:
              point = new Point(bounds.Left + (bounds.Width - size + shrink) / 2, bounds.Top + bounds.Height / 2);
              // The bar spans Y−3+shrink to Y+4−shrink at the tip. The arrow body starts 2 pixels
              // behind it, leaving a one-pixel gap.
              graphics.DrawLine(pen, point.X, point.Y - 3 + shrink, point.X, point.Y + 4 - shrink);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X + 2 + index, point.Y - index, point.X + size - shrink, point.Y - index);
                graphics.DrawLine(pen, point.X + 2 + index, point.Y + index, point.X + size - shrink, point.Y + index);
              }
              break;
            case SymbolDirection.Up:
              point = new Point(bounds.Left + bounds.Width / 2, bounds.Top + (bounds.Height - size + shrink) / 2);
              graphics.DrawLine(pen, point.X - 3 + shrink, point.Y, point.X + 4 - shrink, point.Y);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y + 2 + index, point.X - index, point.Y + size - shrink);
                graphics.DrawLine(pen, point.X + index, point.Y + 2 + index, point.X + index, point.Y + size - shrink);
              }
              break;
            case SymbolDirection.Right:
              // Right uses rightSize 5 to center the glyph and to end the arrow rows. The bar is
              // drawn at point.X and the rows start at X−1, with no gap.
              int rightSize = 5;
              point = new Point(bounds.Right - (bounds.Width - rightSize + shrink) / 2, bounds.Top + bounds.Height / 2);
              graphics.DrawLine(pen, point.X, point.Y - 3 + shrink, point.X, point.Y + 4 - shrink);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - 1 - index, point.Y - index, point.X - rightSize + shrink, point.Y - index);
                graphics.DrawLine(pen, point.X - 1 - index, point.Y + index, point.X - rightSize + shrink, point.Y + index);
              }
              break;
            case SymbolDirection.Down:
              int downSize = 5;
              point = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom - (bounds.Height - downSize + shrink) / 2);
              graphics.DrawLine(pen, point.X - 3 + shrink, point.Y, point.X + 4 - shrink, point.Y);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y - 1 - index, point.X - index, point.Y - downSize + shrink);
                graphics.DrawLine(pen, point.X + index, point.Y - 1 - index, point.X + index, point.Y - downSize + shrink);
              }
              break;
          }
        }
      }

      /// <summary>
      /// Draws an arrowhead with two parallel bars in front of its tip, each bar 2 pixels apart.
      /// </summary>
      public static void DrawArrowDoubleOverline(
        Graphics graphics,
        Rectangle bounds,
        SymbolDirection direction,
        Color foreColor)
      {
        using (Pen pen = new Pen(foreColor))
        {
          Point point = Point.Empty;
          int size = 8;
          int shrink = 0;
          if (bounds.Height >= 12 && bounds.Height < 15)
            shrink = 1;
          else if (bounds.Height >= 8 && bounds.Height < 12)
            shrink = 2;
          else if (bounds.Height >= 0 && bounds.Height < 8)
            shrink = 3;
          switch (direction)
          {
            case SymbolDirection.Left:
              point = new Point(bounds.Left + (bounds.Width - size + shrink) / 2, bounds.Top + bounds.Height / 2);
              // With size 8 this loop runs for index 0 and 2, drawing bars at X and X+2. The
              // arrowhead starts at X+4.
              for (int index = 0; index < size / 2; index += 2)
                graphics.DrawLine(pen, point.X + index, point.Y - 3 + shrink, point.X + index, point.Y + 4 - shrink);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X + 4 + index, point.Y - index, point.X + size - shrink, point.Y - index);
                graphics.DrawLine(pen, point.X + 4 + index, point.Y + index, point.X + size - shrink, point.Y + index);
              }
              break;
            case SymbolDirection.Up:
              point = new Point(bounds.Left + bounds.Width / 2, bounds.Top + (bounds.Height - size + shrink) / 2);
              for (int index = 0; index < size / 2; index += 2)
                graphics.DrawLine(pen, point.X - 3 + shrink, point.Y + index, point.X + 4 - shrink, point.Y + index);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y + 4 + index, point.X - index, point.Y + size - shrink);
                graphics.DrawLine(pen, point.X + index, point.Y + 4 + index, point.X + index, point.Y + size - shrink);
              }
              break;
            case SymbolDirection.Right:
              // The right and down cases draw their two bars explicitly at X and X−2, and use 7
              // for centering and as the far end of the arrow rows.
              int rightSize = 7;
              point = new Point(bounds.Right - (bounds.Width - rightSize + shrink) / 2, bounds.Top + bounds.Height / 2);
              graphics.DrawLine(pen, point.X, point.Y - 3 + shrink, point.X, point.Y + 4 - shrink);
              graphics.DrawLine(pen, point.X - 2, point.Y - 3 + shrink, point.X - 2, point.Y + 4 - shrink);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - 3 - index, point.Y - index, point.X - rightSize + shrink, point.Y - index);
                graphics.DrawLine(pen, point.X - 3 - index, point.Y + index, point.X - rightSize + shrink, point.Y + index);
              }
              break;
            case SymbolDirection.Down:
              int downSize = 7;
              point = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom - (bounds.Height - downSize + shrink) / 2);
              graphics.DrawLine(pen, point.X - 3 + shrink, point.Y, point.X + 4 - shrink, point.Y);
              graphics.DrawLine(pen, point.X - 3 + shrink, point.Y - 2, point.X + 4 - shrink, point.Y - 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y - 3 - index, point.X - index, point.Y - downSize + shrink);
                graphics.DrawLine(pen, point.X + index, point.Y - 3 - index, point.X + index, point.Y - downSize + shrink);
              }
              break;
          }
        }
      }

      /// <summary>
      /// Draws an arrowhead with a 2-pixel-thick bar in front of its tip.
      /// </summary>
      public static void DrawArrowThickOverline(
        Graphics graphics,
        Rectangle bounds,
        SymbolDirection direction,
        Color foreColor)
      {
        using (Pen pen = new Pen(foreColor))
        {
          Point point = Point.Empty;
          int size = 7;
          int shrink = 0;
          if (bounds.Height >= 12 && bounds.Height < 15)
            shrink = 1;
          else if (bounds.Height >= 8 && bounds.Height < 12)
            shrink = 2;
          else if (bounds.Height >= 0 && bounds.Height < 8)
            shrink = 3;
          switch (direction)
          {
            case SymbolDirection.Left:
              point = new Point(bounds.Left + (bounds.Width - size + shrink) / 2, bounds.Top + bounds.Height / 2);
              // Two adjacent lines at X and X+1 form the thick bar, and the arrowhead starts at
              // X+3.
              for (int index = 0; index < 2; ++index)
                graphics.DrawLine(pen, point.X + index, point.Y - 3 + shrink, point.X + index, point.Y + 4 - shrink);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X + 3 + index, point.Y - index, point.X + size - shrink, point.Y - index);
                graphics.DrawLine(pen, point.X + 3 + index, point.Y + index, point.X + size - shrink, point.Y + index);
              }
              break;
            case SymbolDirection.Up:
              point = new Point(bounds.Left + bounds.Width / 2, bounds.Top + (bounds.Height - size + shrink) / 2);
              for (int index = 0; index < 2; ++index)
                graphics.DrawLine(pen, point.X - 3 + shrink, point.Y + index, point.X + 4 - shrink, point.Y + index);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y + 3 + index, point.X - index, point.Y + size - shrink);
                graphics.DrawLine(pen, point.X + index, point.Y + 3 + index, point.X + index, point.Y + size - shrink);
              }
              break;
            case SymbolDirection.Right:
              // Right and down draw the thick bar at X and X−1 and use 6 to center the glyph and
              // end the rows.
              int rightSize = 6;
              point = new Point(bounds.Right - (bounds.Width - rightSize + shrink) / 2, bounds.Top + bounds.Height / 2);
              graphics.DrawLine(pen, point.X, point.Y - 3 + shrink, point.X, point.Y + 4 - shrink);
              graphics.DrawLine(pen, point.X - 1, point.Y - 3 + shrink, point.X - 1, point.Y + 4 - shrink);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - 2 - index, point.Y - index, point.X - rightSize + shrink, point.Y - index);
                graphics.DrawLine(pen, point.X - 2 - index, point.Y + index, point.X - rightSize + shrink, point.Y + index);
              }
              break;
            case SymbolDirection.Down:
              int downSize = 6;
              point = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom - (bounds.Height - downSize + shrink) / 2);
              graphics.DrawLine(pen, point.X - 3 + shrink, point.Y, point.X + 4 - shrink, point.Y);
              graphics.DrawLine(pen, point.X - 3 + shrink, point.Y - 1, point.X + 4 - shrink, point.Y - 1);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y - 2 - index, point.X - index, point.Y - downSize + shrink);
                graphics.DrawLine(pen, point.X + index, point.Y - 2 - index, point.X + index, point.Y - downSize + shrink);
              }
              break;
          }
        }
      }

      /// <summary>
      /// Draws an arrowhead with a bar behind its base, on the side away from the tip. The glyph is
      /// 6 pixels long in every direction.
      /// </summary>
      public static void DrawArrowUnderline(
        Graphics graphics,
        Rectangle bounds,
        SymbolDirection direction,
        Color foreColor)
      {
        using (Pen pen = new Pen(foreColor))
        {
          Point point = Point.Empty;
          int size = 6;
          int shrink = 0;
          if (bounds.Height >= 12 && bounds.Height < 15)
            shrink = 1;
          else if (bounds.Height >= 8 && bounds.Height < 12)
            shrink = 2;
          else if (bounds.Height >= 0 && bounds.Height < 8)
            shrink = 3;
          switch (direction)
          {
            case SymbolDirection.Left:
              point = new Point(bounds.Left + (bounds.Width - size + shrink) / 2, bounds.Top + bounds.Height / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X + index, point.Y - index, point.X + 4 - shrink, point.Y - index);
                graphics.DrawLine(pen, point.X + index, point.Y + index, point.X + 4 - shrink, point.Y + index);
              }
              // The bar sits at X+size−1−shrink. With shrink 0 the arrow rows end at X+4, so the
              // bar at X+5 leaves no gap.
              graphics.DrawLine(pen, point.X + size - 1 - shrink, point.Y - 3 + shrink, point.X + size - 1 - shrink, point.Y + 4 - shrink);
              break;
            case SymbolDirection.Up:
              point = new Point(bounds.Left + bounds.Width / 2, bounds.Top + (bounds.Height - size + shrink) / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y + index, point.X - index, point.Y + 4 - shrink);
                graphics.DrawLine(pen, point.X + index, point.Y + index, point.X + index, point.Y + 4 - shrink);
              }
              graphics.DrawLine(pen, point.X - 3 + shrink, point.Y + size - 1 - shrink, point.X + 4 - shrink, point.Y + size - 1 - shrink);
              break;
            case SymbolDirection.Right:
              point = new Point(bounds.Right - (bounds.Width - size + shrink) / 2, bounds.Top + bounds.Height / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y - index, point.X - 4 + shrink, point.Y - index);
                graphics.DrawLine(pen, point.X - index, point.Y + index, point.X - 4 + shrink, point.Y + index);
              }
              // For right the bar is at X−size+shrink, mirroring the left case across the tip.
              graphics.DrawLine(pen, point.X - size + shrink, point.Y - 3 + shrink, point.X - size + shrink, point.Y + 4 - shrink);
              break;
            case SymbolDirection.Down:
              point = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom - (bounds.Height - size + shrink) / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y - index, point.X - index, point.Y - 4 + shrink);
                graphics.DrawLine(pen, point.X + index, point.Y - index, point.X + index, point.Y - 4 + shrink);
              }
              graphics.DrawLine(pen, point.X - 3 + shrink, point.Y - size + shrink, point.X + 4 - shrink, point.Y - size + shrink);
              break;
          }
        }
      }

      /// <summary>
      /// Draws an arrowhead with two parallel bars behind its base, 2 pixels apart.
      /// </summary>
      public static void DrawArrowDoubleUnderline(
        Graphics graphics,
        Rectangle bounds,
        SymbolDirection direction,
        Color foreColor)
      {
        using (Pen pen = new Pen(foreColor))
        {
          Point point = Point.Empty;
          int size = 8;
          int shrink = 0;
          if (bounds.Height >= 12 && bounds.Height < 15)
            shrink = 1;
          else if (bounds.Height >= 8 && bounds.Height < 12)
            shrink = 2;
          else if (bounds.Height >= 0 && bounds.Height < 8)
            shrink = 3;
          switch (direction)
          {
            case SymbolDirection.Left:
              point = new Point(bounds.Left + (bounds.Width - size + shrink) / 2, bounds.Top + bounds.Height / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X + index, point.Y - index, point.X + 4 - shrink, point.Y - index);
                graphics.DrawLine(pen, point.X + index, point.Y + index, point.X + 4 - shrink, point.Y + index);
              }
              // Runs for number 5 and 7 (size 8), so the bars sit at X+5−shrink and X+7−shrink
              // behind the arrow, which ends at X+4−shrink.
              for (int number = size - 3; number < size; number += 2)
                graphics.DrawLine(pen, point.X + number - shrink, point.Y - 3 + shrink, point.X + number - shrink, point.Y + 4 - shrink);
              break;
            case SymbolDirection.Up:
              point = new Point(bounds.Left + bounds.Width / 2, bounds.Top + (bounds.Height - size + shrink) / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y + index, point.X - index, point.Y + 4 - shrink);
                graphics.DrawLine(pen, point.X + index, point.Y + index, point.X + index, point.Y + 4 - shrink);
              }
              graphics.DrawLine(pen, point.X - 3 + shrink, point.Y + 5 - shrink, point.X + 4 - shrink, point.Y + 5 - shrink);
              graphics.DrawLine(pen, point.X - 3 + shrink, point.Y + 7 - shrink, point.X + 4 - shrink, point.Y + 7 - shrink);
              break;
            case SymbolDirection.Right:
              point = new Point(bounds.Right - (bounds.Width - size + shrink) / 2, bounds.Top + bounds.Height / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y - index, point.X - 4 + shrink, point.Y - index);
                graphics.DrawLine(pen, point.X - index, point.Y + index, point.X - 4 + shrink, point.Y + index);
              }
              // Right places the two bars at X−size+shrink and 2 pixels toward the tip from there;
              // down mirrors this vertically.
              graphics.DrawLine(pen, point.X - size + shrink, point.Y - 3 + shrink, point.X - size + shrink, point.Y + 4 - shrink);
              graphics.DrawLine(pen, point.X - size + 2 + shrink, point.Y - 3 + shrink, point.X - size + 2 + shrink, point.Y + 4 - shrink);
              break;
            case SymbolDirection.Down:
              point = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom - (bounds.Height - size + shrink) / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y - index, point.X - index, point.Y - 4 + shrink);
                graphics.DrawLine(pen, point.X + index, point.Y - index, point.X + index, point.Y - 4 + shrink);
              }
              graphics.DrawLine(pen, point.X - 3 + shrink, point.Y - size + shrink, point.X + 4 - shrink, point.Y - size + shrink);
              graphics.DrawLine(pen, point.X - 3 + shrink, point.Y - size + shrink + 2, point.X + 4 - shrink, point.Y - size + shrink + 2);
              break;
          }
        }
      }

      /// <summary>
      /// Draws an arrowhead with a 2-pixel-thick bar behind its base.
      /// </summary>
      public static void DrawArrowThickUnderline(
        Graphics graphics,
        Rectangle bounds,
        SymbolDirection direction,
        Color foreColor)
      {
        using (Pen pen = new Pen(foreColor))
        {
          Point point = Point.Empty;
          int size = 7;
          int shrink = 0;
          if (bounds.Height >= 12 && bounds.Height < 15)
            shrink = 1;
          else if (bounds.Height >= 8 && bounds.Height < 12)
            shrink = 2;
          else if (bounds.Height >= 0 && bounds.Height < 8)
            shrink = 3;
          switch (direction)
          {
            case SymbolDirection.Left:
              point = new Point(bounds.Left + (bounds.Width - size + shrink) / 2, bounds.Top + bounds.Height / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X + index, point.Y - index, point.X + 4 - shrink, point.Y - index);
                graphics.DrawLine(pen, point.X + index, point.Y + index, point.X + 4 - shrink, point.Y + index);
              }
              // Runs for number 5 and 6 (size 7), giving two adjacent bars at X+5−shrink and
              // X+6−shrink.
              for (int number = size - 2; number < size; ++number)
                graphics.DrawLine(pen, point.X + number - shrink, point.Y - 3 + shrink, point.X + number - shrink, point.Y + 4 - shrink);
              break;
            case SymbolDirection.Up:
              point = new Point(bounds.Left + bounds.Width / 2, bounds.Top + (bounds.Height - size + shrink) / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y + index, point.X - index, point.Y + 4 - shrink);
                graphics.DrawLine(pen, point.X + index, point.Y + index, point.X + index, point.Y + 4 - shrink);
              }
              graphics.DrawLine(pen, point.X - 3 + shrink, point.Y + 5 - shrink, point.X + 4 - shrink, point.Y + 5 - shrink);
              graphics.DrawLine(pen, point.X - 3 + shrink, point.Y + 6 - shrink, point.X + 4 - shrink, point.Y + 6 - shrink);
              break;
            case SymbolDirection.Right:
              point = new Point(bounds.Right - (bounds.Width - size + shrink) / 2, bounds.Top + bounds.Height / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y - index, point.X - 4 + shrink, point.Y - index);
                graphics.DrawLine(pen, point.X - index, point.Y + index, point.X - 4 + shrink, point.Y + index);
              }
              graphics.DrawLine(pen, point.X - size + shrink, point.Y - 3 + shrink, point.X - size + shrink, point.Y + 4 - shrink);
              graphics.DrawLine(pen, point.X - size + 1 + shrink, point.Y - 3 + shrink, point.X - size + 1 + shrink, point.Y + 4 - shrink);
              break;
            case SymbolDirection.Down:
              point = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom - (bounds.Height - size + shrink) / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y - index, point.X - index, point.Y - 4 + shrink);
                graphics.DrawLine(pen, point.X + index, point.Y - index, point.X + index, point.Y - 4 + shrink);
              }
              graphics.DrawLine(pen, point.X - 3 + shrink, point.Y - size + shrink, point.X + 4 - shrink, point.Y - size + shrink);
              graphics.DrawLine(pen, point.X - 3 + shrink, point.Y - size + shrink + 1, point.X + 4 - shrink, point.Y - size + shrink + 1);
              break;
          }
        }
      }

      /// <summary>
      /// Draws two arrowheads one behind the other in the same direction. Both shrink, so the
      /// centering and the second head's far end subtract shrink twice.
      /// </summary>
      public static void DrawDoubleArrow(
        Graphics graphics,
        Rectangle bounds,
        SymbolDirection direction,
        Color foreColor)
      {
        using (Pen pen = new Pen(foreColor))
        {
          Point point = Point.Empty;
          int size = 8;
          int shrink = 0;
          if (bounds.Height >= 12 && bounds.Height < 15)
            shrink = 1;
          else if (bounds.Height >= 8 && bounds.Height < 12)
            shrink = 2;
          else if (bounds.Height >= 0 && bounds.Height < 8)
            shrink = 3;
          switch (direction)
          {
            case SymbolDirection.Left:
              // With shrink 0 and 16-pixel-wide bounds at 0, point.X is (16−8)/2 = 4. The first
              // head spans X..X+4 and the second X+4..X+8.
              point = new Point(bounds.Left + (bounds.Width - size + shrink * 2) / 2, bounds.Top + bounds.Height / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X + index, point.Y - index, point.X + 4 - shrink, point.Y - index);
                graphics.DrawLine(pen, point.X + index, point.Y + index, point.X + 4 - shrink, point.Y + index);
              }
              for (int index = 0; index < 4 - shrink; ++index)
              {
                // The second head starts 4−shrink pixels after the first tip and ends at
                // X+size−2·shrink, so the two heads stay touching at every shrink level.
                graphics.DrawLine(pen, point.X + 4 + index - shrink, point.Y - index, point.X + size - shrink * 2, point.Y - index);
                graphics.DrawLine(pen, point.X + 4 + index - shrink, point.Y + index, point.X + size - shrink * 2, point.Y + index);
              }
              break;
            case SymbolDirection.Up:
              point = new Point(bounds.Left + bounds.Width / 2, bounds.Top + (bounds.Height - size + shrink * 2) / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y + index, point.X - index, point.Y + 4 - shrink);
                graphics.DrawLine(pen, point.X + index, point.Y + index, point.X + index, point.Y + 4 - shrink);
              }
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y + 4 + index - shrink, point.X - index, point.Y + size - shrink * 2);
                graphics.DrawLine(pen, point.X + index, point.Y + 4 + index - shrink, point.X + index, point.Y + size - shrink * 2);
              }
              break;
            case SymbolDirection.Right:
              point = new Point(bounds.Right - (bounds.Width - size + shrink * 2) / 2, bounds.Top + bounds.Height / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y - index, point.X - 4 + shrink, point.Y - index);
                graphics.DrawLine(pen, point.X - index, point.Y + index, point.X - 4 + shrink, point.Y + index);
              }
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - 4 - index + shrink, point.Y - index, point.X - size + shrink * 2, point.Y - index);
                graphics.DrawLine(pen, point.X - 4 - index + shrink, point.Y + index, point.X - size + shrink * 2, point.Y + index);
              }
              break;
            case SymbolDirection.Down:
              point = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom - (bounds.Height - size + shrink * 2) / 2);
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y - index, point.X - index, point.Y - 4 + shrink);
                graphics.DrawLine(pen, point.X + index, point.Y - index, point.X + index, point.Y - 4 + shrink);
              }
              for (int index = 0; index < 4 - shrink; ++index)
              {
                graphics.DrawLine(pen, point.X - index, point.Y - 4 - index + shrink, point.X - index, point.Y - size + shrink * 2);
                graphics.DrawLine(pen, point.X + index, point.Y - 4 - index + shrink, point.X + index, point.Y - size + shrink * 2);
              }
              break;
          }
        }
      }
    }
  }
}
