/*
 * Adapts an IFormControl to 1-based indexing. The control's Index is reported one higher, and the
 * cells and shape it returns are wrapped in new RangeBase1 and ShapeBase1 objects. Position, size,
 * flags, name, text and the Click event pass straight through. The interface members are
 * implemented explicitly, so they are reached through the interfaces; the derived wrapper for each
 * control kind adds its own members on top.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;

namespace GrapeCity.Spreadsheet.API.Base1Index;

internal class FormControlBase1 : IFormControl
{
    /// <summary>
    /// The wrapped control, which every member reads or writes.
    /// </summary>
    private IFormControl _formControl;
    public FormControlBase1(IFormControl formControl)
    {
        _formControl = formControl;
    }

    /// <summary>
    /// Null stays null; otherwise a new RangeBase1 wrapper is created on each read.
    /// </summary>
    IRange? IDrawingObject.BottomRightCell
    {
        get
        {
            IRange? cell = _formControl.BottomRightCell;
            if (cell != null)
                return new RangeBase1(cell);
            return null;
        }
    }

    IRange? IDrawingObject.TopLeftCell
    {
        get
        {
            IRange? cell = _formControl.TopLeftCell;
            if (cell != null)
                return new RangeBase1(cell);
            return null;
        }
    }

    double IDrawingObject.Top { 
        get => _formControl.Top;
        set => _formControl.Top = value;
    }

    double IDrawingObject.Left
    {
        get => _formControl.Left;
        set => _formControl.Left = value;
    }

    double IDrawingObject.Width
    {
        get => _formControl.Width;
        set => _formControl.Width = value;
    }

    double IDrawingObject.Height
    {
        get => _formControl.Height;
        set => _formControl.Height = value;
    }

    bool IDrawingObject.Visible
    {
        get => _formControl.Visible;
        set => _formControl.Visible = value;
    }
    bool IDrawingObject.Locked
    {
        get => _formControl.Locked;
        set => _formControl.Locked = value;
    }

    bool IDrawingObject.PrintObject
    {
        get => _formControl.PrintObject;
        set => _formControl.PrintObject = value;
    }

    Placement IDrawingObject.Placement
    {
        get => _formControl.Placement;
        set => _formControl.Placement = value;
    }

    /// <summary>
    /// Z-order passes through unshifted; only Index gets the +1.
    /// </summary>
    int IDrawingObject.ZOrderPosition => _formControl.ZOrderPosition;

    string IDrawingObject.Name
    {
        get => _formControl.Name;
        set => _formControl.Name = value;
    }

    bool IFormControl.Display3DShading
    {
        get => _formControl.Display3DShading;
        set => _formControl.Display3DShading = value;
    }

    bool IFormControl.Enabled
    {
        get => _formControl.Enabled;
        set => _formControl.Enabled = value;
    }

    /// <summary>
    /// For example, the control at 0 in the wrapped model reports 1 here. There is no setter, so no
    /// reverse shift is needed.
    /// </summary>
    int IFormControl.Index => _formControl.Index + 1; // this is the main difference now it is 1 based

    /// <summary>
    /// A new ShapeBase1 is created on each read, so two reads return different wrapper objects.
    /// </summary>
    IShape? IFormControl.Shape
    {
        get
        {
            IShape? shape = _formControl.Shape;
            if (shape != null)
                return new ShapeBase1(shape);
            return null;
        }
    }

    string IFormControl.Text
    {
        get => _formControl.Text;
        set => _formControl.Text = value;
    }

    bool IFormControl.LockedText
    {
        get => _formControl.LockedText;
        set => _formControl.LockedText = value;
    }

    string? IFormControl.OnClick
    {
        get => _formControl.OnClick;
        set => _formControl.OnClick = value;
    }

    /// <summary>
    /// Handlers are added to and removed from the wrapped control's event directly; this wrapper
    /// keeps no handler list of its own.
    /// </summary>
    public event EventHandler Click
    {
        add
        {
            _formControl.Click += value;
        }

        remove
        {
            _formControl.Click -= value;
        }
    }
}
