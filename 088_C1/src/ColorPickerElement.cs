/*
 * Builds the swatch grid shown in a ribbon color picker from a palette and reports the chosen
 * color back to the owning ribbon item. ColorPickerElement hosts a single ColorPickerGrid and
 * rebuilds it whenever a style set is applied. The grid's layout setters only mark the owner
 * dirty; the cells themselves are recreated in RebuildSwatches, which lays out either large
 * swatches in a fixed number of columns or small swatches in one row, optionally with five shade
 * rows under each color. Clicking a swatch sets SelectedColor, which re-checks matching swatches
 * and raises MouseEnter on the item, and then RefreshColors raises Clicked and DropDown.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;

/// <summary>
/// The constructor gives the grid the Highlight palette by default and adds the grid as this
/// element's only child, so no swatch exists until the first style pass calls RebuildSwatches.
/// </summary>
internal class ColorPickerElement : C1.Win.Ribbon.XRibbonElement
{ private readonly ColorPickerGrid colorGrid; internal ColorPickerElement(IRibbonItem ribbonItem) : base(ribbonItem) { colorGrid = new ColorPickerGrid(this); ColorGrid.Palette = ColorPalette.GetColorPalette(OfficeColorPalette.Highlight); Children.Add(ColorGrid); }
  /// <summary>
  /// Reporting List makes the swatches, which report ListItem, read as list entries.
  /// </summary>
  protected override AccessibleRole AccRole { get { return AccessibleRole.List; }
  }
  /// <summary>
  /// The cast goes through object, so a ribbon item that is not a ColorPickerItem2 throws
  /// InvalidCastException here; assigning a value has no effect.
  /// </summary>
  protected override string AccValue { get { return ((ColorPickerItem2)(object)RibbonItem).Color.ToString(); }
    set { }
  }
  /// <summary>
  /// Walks the cells row by row and yields the first child of each filled cell, which is the swatch
  /// that PlaceElement wrapped in a StackPanel; empty cells, such as the spacer row above the
  /// shades, are skipped.
  /// </summary>
  protected override ArrayList AccChildren { get { ArrayList children = new System.Collections.ArrayList(); for (int row = 0; row < ColorGrid.Rows.Count; row++) { for (int col = 0; col < ColorGrid.Columns.Count; col++) { C1.Framework.Element cell = ColorGrid[row, col].Element; if (cell != null && cell.HasChildren) { children.Add(cell.Children[0]); }
        }
      } return children; }
  }
  internal ColorPickerGrid ColorGrid { get { return colorGrid; }
  }
  /// <summary>
  /// The grid is rebuilt before the base call, so the base pass already sees the new swatches and
  /// the border colors taken from this style.
  /// </summary>
  internal override void ApplyStyleRecursive(XStyleSet set) { ColorGrid.RebuildSwatches(set.RibbonStyle); base.ApplyStyleRecursive(set); }
  /// <summary>
  /// Called after SelectedColor has changed: raises this element's Clicked, then the item's
  /// DropDown; the 'as' cast yields null for other item types and the second event is skipped.
  /// </summary>
  internal void RefreshColors() { this.RaiseClicked(); ColorPickerItem2 item = (object)RibbonItem as ColorPickerItem2; if ((RibbonItem2)item != null) { item.RaiseDropDown(); }
  }
  /// <summary>
  /// Called from the SelectedColor setter, so MouseEnter on the item fires before the Clicked and
  /// DropDown raised by RefreshColors.
  /// </summary>
  internal void ReleaseColors() { ColorPickerItem2 item = (object)RibbonItem as ColorPickerItem2; if ((RibbonItem2)item != null) { item.RaiseMouseEnter(); }
  } }

/// <summary>
/// The static constructor builds one centered style for the StackPanel wrappers and a frozen copy
/// of it that every swatch uses as its own style.
/// </summary>
internal class ColorPickerGrid : C1.Framework.GridPanel
{ internal static Style FrozenCenteredStyle; static ColorPickerGrid() { centeredStyle = new C1.Framework.Style(); centeredStyle.VerticalAlignment = C1.Framework.Alignment.Center; centeredStyle.HorizontalAlignment = C1.Framework.Alignment.Center; FrozenCenteredStyle = new C1.Framework.Style(centeredStyle); FrozenCenteredStyle.Freeze(C1.Framework.DynamicStyle.Empty); }
  /// <summary>
  /// Defaults are five columns, the fixed large-swatch layout and tooltips turned on.
  /// </summary>
  private Color selectedColor = Color.Empty; private int columnCount = 5; private bool fixedColumns = true; private bool showTooltips = true; internal ColorPickerGrid(ColorPickerElement owner) { this.owner = owner; }
  private const int LargeSwatchSize = 26; internal ColorPickerElement Owner { get { return owner; }
  }
  public Color SelectedColor { get { return selectedColor; }
    // Only a real change updates the checked swatches and raises MouseEnter; assigning the current
    // color again does nothing.
    set { if (selectedColor != value) { selectedColor = value; UpdateCheckedStates(); Owner.ReleaseColors(); }
    }
  }
  public ColorPalette Palette { get { return palette; }
    // The test compares references, so even an equal but distinct palette object marks the owner
    // dirty.
    set { if ((object)palette != (object)value) { palette = value; Owner.SetDirty(); }
    }
  }
  public bool FixedColumnsEnabled { get { return fixedColumns; }
    set { if (fixedColumns != value) { fixedColumns = value; Owner.SetDirty(); }
    }
  }
  public int ColumnCount { get { return columnCount; }
    // Zero or negative values are accepted here and replaced at build time: by 5 in the fixed
    // layout and by the palette count otherwise.
    set { if (columnCount != value) { columnCount = value; Owner.SetDirty(); }
    }
  }
  public bool ShadesEnabled { get { return showShades; }
    // Has effect only when the fixed layout is off; it then forces all colors into one row so each
    // color gets its own column of shades.
    set { if (showShades != value) { showShades = value; Owner.SetDirty(); }
    }
  }
  public bool TooltipsEnabled { get { return showTooltips; }
    // No rebuild is needed because each swatch reads this flag every time its tooltip is
    // requested.
    set { showTooltips = value; }
  }
  /// <summary>
  /// Returns the column, not a flat index, of the first match found scanning row by row, or -1 when
  /// none matches; in right-to-left layout the column is the mirrored one. Color.Equals also
  /// compares whether a color is named, so a known color and an ARGB-built color with the same
  /// value do not match.
  /// </summary>
  public int IndexOfColor(Color color) { int rowCount = _rows.Count; int colCount = _cols.Count; for (int row = 0; row < rowCount; row++) { for (int col = 0; col < colCount; col++) { C1.Framework.Element visual = this[row, col].Element; if (visual != null && visual.HasChildren) { if (((ColorSwatchButton)visual.Children[0]).SwatchColor.Equals(color)) { return col; }
        }
      } }
    return -1; }
  /// <summary>
  /// Right-to-left state changes the mirrored column of every swatch, so the grid must be rebuilt.
  /// </summary>
  protected override void OnRightToLeftChanged() { Owner.SetDirty(); }
  /// <summary>
  /// RebuildSwatches fills the border colors and each swatch reads them when it paints.
  /// </summary>
  private const int SmallSwatchSize = 13; internal System.Drawing.Color HotBorderColor; internal System.Drawing.Color PressedBorderColor; internal System.Drawing.Color BorderColor; private ColorPalette palette = null; private static C1.Framework.Style centeredStyle; private bool showShades = false; private readonly ColorPickerElement owner;
  /// <summary>
  /// Checks every swatch whose color equals the selection and unchecks the rest, so several
  /// swatches can be checked when the palette or its shades repeat a color.
  /// </summary>
  private void UpdateCheckedStates() { int rowCount = _rows.Count; int colCount = _cols.Count; Color current = selectedColor; for (int row = 0; row < rowCount; row++) { for (int col = 0; col < colCount; col++) { C1.Framework.Element cell = this[row, col].Element; if (cell != null && cell.HasChildren) { ColorSwatchButton swatch = (ColorSwatchButton)cell.Children[0]; swatch.Checked = swatch.SwatchColor.Equals(current); }
      }
    }
  } internal System.Drawing.Color InnerHotBorderColor; internal void RebuildSwatches(RibbonThemeStyle style) { _rows.Clear(); _cols.Clear(); if (palette == null) { return; }
    // The grid was already emptied above, so a null palette leaves no cells; otherwise the border
    // colors come from the theme's color set, or from fixed fallback values when no theme is
    // given.
    if (style == null) { InnerHotBorderColor = System.Drawing.Color.FromArgb(255, 226, 148); HotBorderColor = System.Drawing.Color.FromArgb(242, 148, 54); PressedBorderColor = System.Drawing.Color.FromArgb(239, 72, 16); BorderColor = System.Drawing.Color.FromArgb(197, 197, 197); }
    else { C1.Win.Ribbon.StyleColorSet colors = style.ColorSet; InnerHotBorderColor = colors[C1.Win.Ribbon.StyleColor.ColorInnerHotBorder]; HotBorderColor = colors[C1.Win.Ribbon.StyleColor.ColorHotBorder]; PressedBorderColor = colors[C1.Win.Ribbon.StyleColor.ColorPressedBorder]; BorderColor = colors[C1.Win.Ribbon.StyleColor.ColorBorder]; }
    // Each color goes to row index / columns and column index % columns, mirrored as columns - 1 -
    // column in right-to-left layout; for example index 6 with 5 columns lands in row 1, column 1,
    // or column 3 when mirrored. After layout the checked states are reapplied, so the selection
    // survives a rebuild.
    int count = this.palette.Count; int columns = this.columnCount; bool rightToLeft = this.Owner.IsRightToLeft; if (fixedColumns) { if (columns <= 0) { columns = 5; }
      // The tooltip combines name and description, shows the name alone, or stays empty when the
      // entry has no name.
      for (int index = 0; index < count; index++) { PaletteColorEntry entry = this.palette[index]; string toolTip = string.Empty; if (!string.IsNullOrEmpty(entry.ColorName)) { if (!string.IsNullOrEmpty(entry.Description)) { toolTip = string.Format(C1.Win.Ribbon.Localization.Strings.ColorPickerStrings.ColorWithDescription, entry.ColorName, entry.Description); }
          else { toolTip = entry.ColorName; }
        }
        // Passing true for both first and last makes each large swatch draw a full rectangle
        // border.
        ColorSwatchButton swatch = new ColorSwatchButton(this, entry.Color, toolTip, ((C1.Win.Ribbon.ISupportDpi)this.Owner.RibbonItem).LogicalToDeviceUnits(26), true, true); this.PlaceElement(swatch, index / columns, !rightToLeft ? index % columns : columns - 1 - index % columns); }
      // Cells are 30 logical units for a 26-unit swatch, leaving a margin around each one.
      foreach (C1.Framework.GridRow gridRow in _rows) { gridRow.Height = ((C1.Win.Ribbon.ISupportDpi)this.Owner.RibbonItem).LogicalToDeviceUnits(30); }
      foreach (C1.Framework.GridColumn gridColumn in _cols) { gridColumn.Width = ((C1.Win.Ribbon.ISupportDpi)this.Owner.RibbonItem).LogicalToDeviceUnits(30); }
    }
    else { if (showShades || columns <= 0) { columns = count; }
      // Shades need one column per base color, so they override any column count here.
      for (int index = 0; index < count; index++) { PaletteColorEntry entry = this.palette[index]; string toolTip = string.Empty; if (!string.IsNullOrEmpty(entry.ColorName)) { if (!string.IsNullOrEmpty(entry.Description)) { toolTip = string.Format(C1.Win.Ribbon.Localization.Strings.ColorPickerStrings.ColorWithDescription, entry.ColorName, entry.Description); }
          else { toolTip = entry.ColorName; }
        }
        ColorSwatchButton swatch = new ColorSwatchButton(this, entry.Color, toolTip, ((C1.Win.Ribbon.ISupportDpi)this.Owner.RibbonItem).LogicalToDeviceUnits(13), true, true); this.PlaceElement(swatch, index / columns, !rightToLeft ? index % columns : columns - 1 - index % columns); }
      // Cells are 17 logical units for 13-unit swatches.
      foreach (C1.Framework.GridRow gridRow in _rows) { gridRow.Height = ((C1.Win.Ribbon.ISupportDpi)this.Owner.RibbonItem).LogicalToDeviceUnits(17); }
      foreach (C1.Framework.GridColumn gridColumn in _cols) { gridColumn.Width = ((C1.Win.Ribbon.ISupportDpi)this.Owner.RibbonItem).LogicalToDeviceUnits(17); }
      // For each base color, five shade swatches go in rows 2 to 6 of its column, mirrored in
      // right-to-left layout. The base color's LightnessByte picks the percents: 0 gives lighter
      // 50 to 5, below 51 gives lighter 90 to 10, below 204 gives lighter 80, 60, 40 then darker
      // 25 and 50, below 255 gives darker 10 to 90, and 255 gives darker 5 to 50.
      if (showShades) { for (int index = 0; index < count; index++) { PaletteColorEntry entry = this.palette[index]; HslColor2 hsl = new HslColor2(entry.Color); int column = !rightToLeft ? index : count - 1 - index; int lightness = hsl.LightnessByte; if (lightness == 0) { this.AddShadeSwatch(1, column, entry, hsl, 50); this.AddShadeSwatch(2, column, entry, hsl, 35); this.AddShadeSwatch(3, column, entry, hsl, 25); this.AddShadeSwatch(4, column, entry, hsl, 15); this.AddShadeSwatch(5, column, entry, hsl, 5); }
          else if (lightness < 51) { this.AddShadeSwatch(1, column, entry, hsl, 90); this.AddShadeSwatch(2, column, entry, hsl, 75); this.AddShadeSwatch(3, column, entry, hsl, 50); this.AddShadeSwatch(4, column, entry, hsl, 25); this.AddShadeSwatch(5, column, entry, hsl, 10); }
          else if (lightness < 204) { this.AddShadeSwatch(1, column, entry, hsl, 80); this.AddShadeSwatch(2, column, entry, hsl, 60); this.AddShadeSwatch(3, column, entry, hsl, 40); this.AddShadeSwatch(4, column, entry, hsl, -25); this.AddShadeSwatch(5, column, entry, hsl, -50); }
          else if (lightness < 255) { this.AddShadeSwatch(1, column, entry, hsl, -10); this.AddShadeSwatch(2, column, entry, hsl, -25); this.AddShadeSwatch(3, column, entry, hsl, -50); this.AddShadeSwatch(4, column, entry, hsl, -75); this.AddShadeSwatch(5, column, entry, hsl, -90); }
          else { this.AddShadeSwatch(1, column, entry, hsl, -5); this.AddShadeSwatch(2, column, entry, hsl, -15); this.AddShadeSwatch(3, column, entry, hsl, -25); this.AddShadeSwatch(4, column, entry, hsl, -35); this.AddShadeSwatch(5, column, entry, hsl, -50); }
        }
        // Row 1 is left empty by the shade placement, so it becomes a 3-unit gap under the base
        // row, and one more 2-unit row is appended below the shades.
        this._rows[1].Height = ((C1.Win.Ribbon.ISupportDpi)this.Owner.RibbonItem).LogicalToDeviceUnits(3); this._rows[_rows.Add()].Height = ((C1.Win.Ribbon.ISupportDpi)this.Owner.RibbonItem).LogicalToDeviceUnits(2); }
    } this.UpdateCheckedStates(); }
  /// <summary>
  /// A positive percent picks a Lighter format and a negative one a Darker format with the sign
  /// dropped, so -25 reads as 25; with no color name the tooltip stays empty.
  /// </summary>
  private void AddShadeSwatch(int row, int column, PaletteColorEntry color, HslColor2 hsl, int percent) { string toolTip = string.Empty; if (!string.IsNullOrEmpty(color.ColorName)) { if (!string.IsNullOrEmpty(color.Description)) { if (percent > 0) { toolTip = string.Format(C1.Win.Ribbon.Localization.Strings.ColorPickerStrings.LighterColorWithDescription, color.ColorName, color.Description, percent); }
        else { toolTip = string.Format(C1.Win.Ribbon.Localization.Strings.ColorPickerStrings.DarkerColorWithDescription, color.ColorName, color.Description, -percent); }
      }
      else { if (percent > 0) { toolTip = string.Format(C1.Win.Ribbon.Localization.Strings.ColorPickerStrings.LighterColor, color.ColorName, percent); }
        else { toolTip = string.Format(C1.Win.Ribbon.Localization.Strings.ColorPickerStrings.DarkerColor, color.ColorName, -percent); }
      }
    }
    // The shade is placed one row lower than its number, so rows 1 to 5 fill grid rows 2 to 6;
    // flagging the top row as first and the bottom row as last lets the five swatches draw as a
    // single outlined strip.
    ColorSwatchButton swatch = new ColorSwatchButton(this, hsl.Lighten(percent).ToColor(), toolTip, ((C1.Win.Ribbon.ISupportDpi)this.Owner.RibbonItem).LogicalToDeviceUnits(13), row == 1, row == 5); this.PlaceElement(swatch, row + 1, column); }
  /// <summary>
  /// Rows and columns grow as needed, so callers can place cells in any order; each button is
  /// wrapped in a centered StackPanel as its only child, which the cell-scanning methods rely on.
  /// </summary>
  private void PlaceElement(C1.Framework.Element btn, int row, int column) { while (row >= _rows.Count) { _rows.Add(); }
    while (column >= _cols.Count) { _cols.Add(); }
    StackPanel panel = new StackPanel(centeredStyle, false); panel.Children.Add(btn); this[row, column].Element = panel; }
  /// <summary>
  /// A check button that paints one color, exposes its tooltip and acts as a list item for
  /// accessibility.
  /// </summary>
  private class ColorSwatchButton : CheckButtonElement, IToolTipElement, IAccessibleElement2
  { private ElementAccessibleObject2 accessibleObject; private ColorPickerGrid grid; private Color color = Color.Empty; private bool isFirst = false; private bool isLast = false; internal ColorSwatchButton(ColorPickerGrid panel, Color color, string tt, int size, bool isFirst, bool isLast) { grid = panel; this.color = color; _toolTipText = tt; this.isFirst = isFirst; this.isLast = isLast; Style = ColorPickerGrid.FrozenCenteredStyle; Size = new Size(size, size); }
    /// <summary>
    /// Returning an empty string while the grid has tooltips turned off hides the text without
    /// rebuilding.
    /// </summary>
    string IToolTipElement.ToolTipText { get { if (!grid.TooltipsEnabled) { return string.Empty; }
        return _toolTipText; }
    }
    internal Color SwatchColor { get { return color; }
    }
    Element IAccessibleElement2.Element { get { return this; }
    }
    /// <summary>
    /// Created on first request and reused afterwards.
    /// </summary>
    AccessibleObject IAccessibleElement2.AccessibilityObject { get { if (accessibleObject == null) { accessibleObject = new ElementAccessibleObject2(this); }
        return accessibleObject; }
    }
    AccessibleRole IAccessibleElement2.AccessibilityRole { get { return AccessibleRole.ListItem; }
    }
    string IAccessibleElement2.Name { get { return SwatchColor.ToString(); }
    }
    string IAccessibleElement2.Value { get { return string.Empty; }
      set { }
    }
    /// <summary>
    /// Checked is the only state reported, mapped to Selected.
    /// </summary>
    AccessibleStates IAccessibleElement2.AccessibilityStates { get { AccessibleStates states = AccessibleStates.None; if (Checked) { states |= AccessibleStates.Selected; }
        return states; }
    }
    ArrayList IAccessibleElement2.AccessibleChildren { get { return null; }
    }
    string IAccessibleElement2.KeyboardShortcut { get { return "Click"; }
    }
    /// <summary>
    /// Clicks only when enabled and visible, so the grid's click path runs exactly as for a mouse
    /// click.
    /// </summary>
    void IAccessibleElement2.DoDefaultAction() { if (IsEnabled && IsVisible) { PerformClick(); }
    }
    void IAccessibleElement2.SetFocusToElement() { }
    /// <summary>
    /// Fills the whole cell with the color, then draws a border one device-scaled pixel wide,
    /// shrinking the bounds by that width so the pen stays inside the cell.
    /// </summary>
    public override void RenderContent(Graphics graphics, System.Drawing.Rectangle bounds) { using (Brush backBrush = new SolidBrush(color)) { graphics.FillRectangle(backBrush, bounds); }
      // For example, with a width of 2 the rectangle narrows by 2 and shifts by 1. Hot or pressed
      // swatches get an outer ring plus an inner ring one unit further in. Otherwise strip members
      // draw only their open outline, with ends stretched by half the width so they meet the
      // neighbours' lines.
      int sw = ScaleToDeviceDPI(1); int halfBorder = (int)(sw / 2f); bounds.Width -= sw; bounds.Height -= sw; bounds.X += halfBorder; bounds.Y += halfBorder; Pen pen; if (IsPressed || IsHot) { pen = new Pen(IsPressed ? grid.PressedBorderColor : grid.HotBorderColor, sw); graphics.DrawRectangle(pen, bounds); pen.Color = grid.InnerHotBorderColor; bounds.Inflate(ScaleToDeviceDPI(-1), ScaleToDeviceDPI(-1)); graphics.DrawRectangle(pen, bounds); }
      else { pen = new Pen(grid.BorderColor, sw); if (isFirst && isLast) { graphics.DrawRectangle(pen, bounds); }
        else if (isFirst) { graphics.DrawLines(pen, new Point[] { new Point(bounds.Left, bounds.Bottom + halfBorder), new Point(bounds.Left, bounds.Top - halfBorder), new Point(bounds.Right, bounds.Top - halfBorder), new Point(bounds.Right, bounds.Bottom + halfBorder) }
          ); }
        else if (isLast) { graphics.DrawLines(pen, new Point[] { new Point(bounds.Right, bounds.Top - halfBorder), new Point(bounds.Right, bounds.Bottom + halfBorder), new Point(bounds.Left, bounds.Bottom + halfBorder), new Point(bounds.Left, bounds.Top - halfBorder) }
          ); }
        else { graphics.DrawLine(pen, new Point(bounds.Left, bounds.Bottom + halfBorder), new Point(bounds.Left, bounds.Top - halfBorder)); graphics.DrawLine(pen, new Point(bounds.Right, bounds.Top - halfBorder), new Point(bounds.Right, bounds.Bottom + halfBorder)); }
      } pen.Dispose(); }
    /// <summary>
    /// Setting the color first updates the checked swatches and raises MouseEnter; RefreshColors
    /// then raises Clicked and DropDown with the new color already stored.
    /// </summary>
    protected override void OnClick() { grid.SelectedColor = color; grid.Owner.RefreshColors(); }
  }
}
