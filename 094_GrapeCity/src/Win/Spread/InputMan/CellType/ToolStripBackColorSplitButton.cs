/*
 * Adds a color picker to a tool strip split button and shows the chosen color as a strip painted
 * onto the button's image. The constructor makes a ToolStripColorDropDown whose top item uses
 * Color.Empty and sets it as the button's drop-down. When the drop-down's picker host reports a
 * selection, the handler closes the drop-down and copies the selected color into ButtonColor,
 * which repaints the strip. It then re-raises the notification as this button's
 * SelectedIndexChanged. Setting Image also repaints the strip with the current ButtonColor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
  [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.None)]
  [Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.ToolStripItemDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
  internal class ToolStripBackColorSplitButton : ToolStripSplitButton
  {
    /// <summary>
    /// Owned drop-down; its picker host's event is subscribed in the constructor and unsubscribed
    /// in Dispose.
    /// </summary>
    private ToolStripColorDropDown _backColorDropDown;
    /// <summary>
    /// Color last painted onto the image; Color.Empty means no color and gets the neutral strip.
    /// </summary>
    private Color _buttonColor = Color.Empty;

    internal event ClickedEventHandler SelectedIndexChanged;

    public ToolStripBackColorSplitButton()
    {
      _backColorDropDown = new ToolStripColorDropDown(SR.GetString("ToolStripBackColorSplitButton.TopItemText"), Color.Empty);
      base.DropDown = (ToolStripDropDown) _backColorDropDown;
      // Image is normally null at this point, so this returns early unless an image already
      // exists.
      RefreshToolBarIconColor(Color.Empty);
      _backColorDropDown.PickerHost.SelectedIndexChanged += new ClickedEventHandler(PickerHost_SelectedIndexChanged);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && _backColorDropDown.PickerHost != null)
        _backColorDropDown.PickerHost.SelectedIndexChanged -= new ClickedEventHandler(PickerHost_SelectedIndexChanged);
      base.Dispose(disposing);
    }

    [SRCategory("Behavior")]
    [SRDescription("EditBase.TouchDropDownScale")]
    [DefaultValue(2.5f)]
    [TypeConverter(typeof(PercentageFloatConverter))]
    public float TouchDropDownScale
    {
      get
      {
        // Before the drop-down exists, the getter reports the same 2.5 as DefaultValue.
        if (_backColorDropDown == null)
          return 2.5f;
        return _backColorDropDown.TouchDropDownScale;
      }
      set
      {
        // Bounds are inclusive: 1.0 and 4.0 are accepted, while 0.5 or 4.5 throws before anything
        // changes.
        if ((double) value < 1.0 || (double) value > 4.0)
          throw new ArgumentOutOfRangeException(nameof (TouchDropDownScale), SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", (object) nameof (TouchDropDownScale), (object) value.ToString(), (object) 1f, (object) 4f));
        // An unchanged value is not passed on, so the drop-down is not touched needlessly.
        if (_backColorDropDown == null || (double) value == (double) _backColorDropDown.TouchDropDownScale)
          return;
        _backColorDropDown.TouchDropDownScale = value;
      }
    }

    internal Color ButtonColor
    {
      get
      {
        return _buttonColor;
      }
      set
      {
        _buttonColor = value;
        // Each set repaints the strip, even when the color is the same as before.
        RefreshToolBarIconColor(value);
      }
    }

    internal Color DropDownColor
    {
      get
      {
        return _backColorDropDown.SelectedColor;
      }
      set
      {
        _backColorDropDown.SelectedColor = value;
      }
    }

    internal int DropDownSelectedIndex
    {
      get
      {
        return _backColorDropDown.SelectedIndex;
      }
      set
      {
        _backColorDropDown.SelectedIndex = value;
      }
    }

    [Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof (UITypeEditor))]
    public override Image Image
    {
      get
      {
        return base.Image;
      }
      set
      {
        base.Image = value;
        // A newly assigned image has no color strip yet, so the current ButtonColor is drawn onto
        // it straight away.
        RefreshToolBarIconColor(ButtonColor);
      }
    }

    [Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof (UITypeEditor))]
    public override Image BackgroundImage
    {
      get
      {
        return base.BackgroundImage;
      }
      set
      {
        base.BackgroundImage = value;
      }
    }

    private void PickerHost_SelectedIndexChanged(object sender, ClickedEventArgs e)
    {
      // The drop-down closes before the color is copied and before subscribers are told.
      base.DropDown.Close();
      ButtonColor = DropDownColor;
      if (SelectedIndexChanged == null)
        return;
      // Subscribers get this button as sender but the picker's original event arguments.
      SelectedIndexChanged((object) this, e);
    }

    private void RefreshToolBarIconColor(Color color)
    {
      // Drawing goes into the Image object itself, so the strip stays in that bitmap until it is
      // painted over again.
      Image image = Image;
      if (image == null)
        return;
      using (Graphics graphics = Graphics.FromImage(image))
      {
        // The empty case fills the same 16x4 area at y=12 with the control color. It then outlines
        // it with a 15x3 rectangle, because DrawRectangle covers width+1 by height+1 pixels,
        // giving x 0 to 15 and y 12 to 15.
        if (color.IsEmpty)
        {
          graphics.FillRectangle(SystemBrushes.Control, new Rectangle(0, 12, 16, 4));
          graphics.DrawRectangle(SystemPens.ControlDark, new Rectangle(0, 12, 15, 3));
        }
        else
        {
          using (SolidBrush solidBrush = new SolidBrush(color))
            graphics.FillRectangle((Brush) solidBrush, new Rectangle(0, 12, 16, 4));
        }
      }
    }
  }
}
