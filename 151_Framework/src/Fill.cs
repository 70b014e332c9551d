/*
 * Base for fills that carry an optional transform matrix; both clone paths use DeepwiseClone,
 * which copies the matrix so a clone does not share it with its source, and ToString yields the
 * runtime type name.
 */
#nullable enable

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using TransformMatrix = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.TransformMatrix;

[TypeConverter(typeof (FillConverter))]
internal abstract class Fill : ICloneable
{
  private TransformMatrix _transform;

  public TransformMatrix Transform
  {
    get => this._transform;
    [param: AllowNull] set => this._transform = value;
  }

  protected virtual object DeepwiseClone()
  {
    Fill fill = (Fill) this.MemberwiseClone();
    // A null transform stays null in the clone.
    if (this._transform != null)
      fill._transform = this._transform.Clone();
    return fill;
  }

  object ICloneable.Clone() => this.DeepwiseClone();

  public Fill Clone() => (Fill) this.DeepwiseClone();

  public override string ToString()
  {
    base.ToString();
    return this.GetType().Name;
  }
}
