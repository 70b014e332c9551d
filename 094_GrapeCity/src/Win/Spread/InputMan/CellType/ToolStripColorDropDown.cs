/*
 * Hosts a ColorPickerControl inside a tool strip drop-down through a PickerHost item and passes
 * selection, touch scale and focus through to it. InitializeControl builds the picker, points its
 * DropDown back at this drop-down, wires its focus events and adds the host as the only item.
 * Focus is handled so that moving focus into the picker does not count as the drop-down losing
 * focus. Opening focuses the picker, and closing notifies the picker before the base close
 * handling runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
  internal class ToolStripColorDropDown : ToolStripDropDown
  {
    private ColorPickerControl _colorPicker;
    private PickerHost _pickerHost;

    public ToolStripColorDropDown(string topText, Color topColor)
    {
      InitializeControl(topText, topColor);
    }

    public ToolStripColorDropDown()
      : this(SR.GetString("ColorPickerControl.DefaultTopText"), ColorPickerControl.DefaultTopColor)
    {
    }

    private void InitializeControl(string topText, Color topColor)
    {
      // A Color.Empty top color picks the constructor overload that takes a tooltip string; any
      // other top color uses the plain constructor.
      if (topColor == Color.Empty)
        this._colorPicker = new ColorPickerControl(SR.GetString("ToolStripBackColorSplitButton.TopItemToolTip"));
      else
        this._colorPicker = new ColorPickerControl();
      this._colorPicker.TopText = topText;
      this._colorPicker.TopColor = topColor;
      this._colorPicker.BackColor = SystemColors.Window;
      this._colorPicker.AutoSize = false;
      // Gives the picker a reference to the drop-down that contains it.
      this._colorPicker.DropDown = (ToolStripDropDown) this;
      this._colorPicker.GotFocus += new EventHandler(this._colorPicker_GotFocus);
      this._colorPicker.LostFocus += new EventHandler(this._colorPicker_LostFocus);
      this._pickerHost = new PickerHost((Control) this._colorPicker);
      this._pickerHost.AutoSize = false;
      this.Items.Add((ToolStripItem) this._pickerHost);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this._colorPicker != null)
      {
        this._colorPicker.GotFocus -= new EventHandler(this._colorPicker_GotFocus);
        this._colorPicker.LostFocus -= new EventHandler(this._colorPicker_LostFocus);
      }
      base.Dispose(disposing);
    }

    protected override void OnLostFocus(EventArgs e)
    {
      // While the picker has focus, the drop-down's own LostFocus is suppressed; the picker's
      // LostFocus handler raises it instead.
      if (this._colorPicker.Focused)
        return;
      base.OnLostFocus(e);
    }

    private void _colorPicker_LostFocus(object sender, EventArgs e)
    {
      // Re-raises the picker's focus changes as this drop-down's own focus events.
      base.OnLostFocus(e);
    }

    private void _colorPicker_GotFocus(object sender, EventArgs e)
    {
      base.OnGotFocus(e);
    }

    protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
    {
      // The picker is told first, with null arguments, before the base close handling runs.
      this._colorPicker.OnClosed((EventArgs) null);
      base.OnClosed(e);
    }

    protected override void OnOpened(EventArgs e)
    {
      base.OnOpened(e);
      // Focus moves only after the base open handling has run.
      this._colorPicker.Focus();
    }

    [SRCategory("Behavior")]
    [SRDescription("EditBase.TouchDropDownScale")]
    [DefaultValue(2.5f)]
    [TypeConverter(typeof(PercentageFloatConverter))]
    public float TouchDropDownScale
    {
      get
      {
        if (_colorPicker == null)
          return 2.5f;
        return _colorPicker.TouchScale;
      }
      set
      {
        // Same inclusive 1.0 to 4.0 range as the split button's property, checked again here for
        // direct callers.
        if ((double) value < 1.0 || (double) value > 4.0)
          throw new ArgumentOutOfRangeException(nameof (TouchDropDownScale), SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", (object) nameof (TouchDropDownScale), (object) value.ToString(), (object) 1f, (object) 4f));
        if (_colorPicker == null || (double) value == (double) _colorPicker.TouchScale)
          return;
        _colorPicker.TouchScale = value;
      }
    }

    internal PickerHost PickerHost
    {
      get
      {
        return this._pickerHost;
      }
    }

    public Color SelectedColor
    {
      get
      {
        // The cast holds because InitializeControl always builds the host around a
        // ColorPickerControl.
        return ((ColorPickerControl) this.PickerHost.PickerControl).SelectedColor;
      }
      set
      {
        ((ColorPickerControl) this.PickerHost.PickerControl).SelectedColor = value;
      }
    }

    public int SelectedIndex
    {
      get
      {
        return ((ColorPickerControl) this.PickerHost.PickerControl).SelectedIndex;
      }
      set
      {
        ((ColorPickerControl) this.PickerHost.PickerControl).SelectedIndex = value;
      }
    }
  }
}
