/*
 * Base for shapes with abstract Bounds and IsClosed and an optional transform; cloning copies the
 * matrix so the clone and its source can be changed apart.
 */
#nullable enable

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using TransformMatrix = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.TransformMatrix;

[TypeConverter(typeof (GeometryConverter))]
internal abstract class Geometry : ICloneable
{
  public Geometry()
  {
  }

  public Geometry(TransformMatrix? t) => this._transform = t;

  private TransformMatrix? _transform;

  [AllowNull]
  public TransformMatrix Transform
  {
    // An unset or null transform reads as TransformMatrix.Identity, so callers need no null check.
    get => this._transform ?? TransformMatrix.Identity;
    set => this._transform = value;
  }

  [Browsable(false)]
  public abstract RectD Bounds { get; }

  [Browsable(false)]
  public abstract bool IsClosed { get; }

  object ICloneable.Clone()
  {
    Geometry geometry = (Geometry) this.MemberwiseClone();
    if (this._transform != null)
      geometry._transform = this._transform.Clone();
    return geometry;
  }

  /// <summary>
  /// Typed wrapper over the explicit ICloneable.Clone, which subclasses reuse for their own typed
  /// Clone.
  /// </summary>
  public Geometry Clone() => (Geometry) ((ICloneable) this).Clone();

  public override string ToString() => this.GetType().Name;
}
