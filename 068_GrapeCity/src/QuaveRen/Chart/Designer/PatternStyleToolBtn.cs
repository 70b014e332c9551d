/*
 * A drop-down for choosing a HatchStyle that also paints its own button face. It hosts an
 * owner-drawn DropDownListBox filled with the HatchStyle constants. DrawItem paints each list
 * entry as a pattern swatch followed by its text, and Picked copies the list's selected entry into
 * the public HatchStyle field. The face and the list swatches both use the foreColor/backColor
 * pair set through the write-only properties.
 */
namespace GrapeCity.QuaveRen.Chart.Designer
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using System.Drawing;
  using System.Drawing.Drawing2D;

  internal class PatternStyleToolBtn : ToolStripDropDown, IItemPainter, IItemListPainter
  {
    private DropDownListBox control;

    private Color backColor = Color.Transparent;
    private Color foreColor = Color.Black;

    private const int LINE_WEIGHT = 2;
    public HatchStyle HatchStyle;

    public PatternStyleToolBtn()
    {
      control = new DropDownListBox(this);
      control.Size = new Size(10, 180);
      control.Visible = false;
      control.BorderStyle = BorderStyle.None;
      control.DrawMode = DrawMode.OwnerDrawFixed;
      // Item height follows the menu font, at least 4, plus one pixel; DrawItem sizes its square
      // swatch from this height.
      control.ItemHeight = Math.Max(4, SystemInformation.MenuFont.Height) + 1;

      control.Items.Clear();
      // DrawItem and hatchStyle later cast these items to DropDownListBoxItem and read their Value
      // as a HatchStyle.
      control.Items.AddRange(EnumUtil.GetEnumConstants(typeof(HatchStyle)));
      Items.Add(new ToolStripControlHost(control) { AutoSize = false, Size = new Size(130, 170) });
    }

    public Color BackColor
    {
      set
      {
        backColor = value;
      }
    }

    public Color ForeColor
    {
      set
      {
        foreColor = value;
      }
    }

    internal DropDownListBox Control
    {
      get
      {
        return this.control;
      }
    }

    #region IItemPainter Members

    void IItemPainter.Draw(
      Graphics g,
      Rectangle bounds,
      bool enabled,
      bool pressed,
      bool hot)
    {
      // done to make it skinnier horizotally
      int x = bounds.X;
      int y = bounds.Y;
      int width = bounds.Width - 12;
      int height = bounds.Height;
      bounds = new Rectangle(x, y, width, height);

      // This leaves a 3-pixel margin around the swatch; the Inflate by 3 below grows it back so
      // the disabled overlay covers the trimmed bounds.
      bounds.Inflate(-3, -3);

      using (Brush backgroundBrush = new HatchBrush(HatchStyle, foreColor, backColor))
      {
        g.FillRectangle(backgroundBrush, bounds);
        g.DrawRectangle(SystemPens.ControlText, bounds);
      }

      if (!enabled)
      {
        PaintUtil.DrawDisabled(g, Rectangle.Inflate(bounds, 3, 3));
      }
    }

    #endregion

    #region IItemListPainter Members

    void IItemListPainter.DrawItem(Graphics g, Rectangle bounds, int index, bool selected)
    {
      if (control == null)
      {
        return;
      }

      int j = index;

      // An index of -1 means there is no item, and nothing is drawn.
      if (j != -1)
      {
        using (Brush back = new SolidBrush(selected ?
          SystemColors.Highlight : control.BackColor))
        {
          g.FillRectangle(back, bounds.Left, bounds.Top, bounds.Width, bounds.Height);
        }

        DropDownListBoxItem item = (DropDownListBoxItem)control.Items[index];

        using (Brush backgroundBrush = new HatchBrush((HatchStyle)item.Value, foreColor, backColor))
        {
          Rectangle colorSwatchBounds = bounds;
          // The swatch is a square as tall as the row, shrunk by 1 pixel; the text starts 2 pixels
          // to the right of it.
          colorSwatchBounds.Width = colorSwatchBounds.Height;
          colorSwatchBounds.Inflate(-1, -1);
          g.FillRectangle(backgroundBrush, colorSwatchBounds);
        }

        g.DrawString(item.Text, SystemInformation.MenuFont, SystemBrushes.ControlText,
          new Point(bounds.Left + bounds.Height + 2, bounds.Top));
      }
    }

    void IItemListPainter.Picked()
    {
      if (control != null)
      {
        HatchStyle = hatchStyle(control.SelectedIndex);
      }
    }

    private HatchStyle hatchStyle(int index)
    {
      if (control != null &&
        (index >= 0 && index <= control.Items.Count))
      {
        object item = ((DropDownListBoxItem)control.Items[index]).Value;
        return ((HatchStyle)item);
      }
      // Cross is the fallback, for example when SelectedIndex is -1 because nothing is selected.
      return HatchStyle.Cross;
    }

    #endregion
  }
}
