/*
 * Holds ten independent boolean switches for a shape: hidden, locked, selected, enabled,
 * printable, movable, resizable, rotatable, editable and focusable.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ShapeFlags
  {
    /// <summary>
    /// No constructor or initializer sets these fields, so a new instance reports every switch as
    /// false, even Enabled and Printable, until a caller sets them.
    /// </summary>
    private bool hidden;
    private bool locked;
    private bool selected;
    private bool enabled;
    private bool printable;
    private bool movable;
    private bool resizable;
    private bool rotatable;
    private bool editable;
    private bool focusable;

    /// <summary>
    /// All fields are bools, so MemberwiseClone yields a fully independent copy; changing a flag on
    /// it never affects the source.
    /// </summary>
    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeFlags Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeFlags) this.MemberwiseClone();

    public bool Hidden
    {
      get => hidden;
      set => hidden = value;
    }

    public bool Locked
    {
      get => locked;
      set => locked = value;
    }

    public bool Selected
    {
      get => selected;
      set => selected = value;
    }

    public bool Enabled
    {
      get => enabled;
      set => enabled = value;
    }

    public bool Printable
    {
      get => printable;
      set => printable = value;
    }

    public bool Movable
    {
      get => movable;
      set => movable = value;
    }

    public bool Resizable
    {
      get => resizable;
      set => resizable = value;
    }

    public bool Rotatable
    {
      get => rotatable;
      set => rotatable = value;
    }

    public bool Editable
    {
      get => editable;
      set => editable = value;
    }

    public bool Focusable
    {
      get => focusable;
      set => focusable = value;
    }
  }
}
