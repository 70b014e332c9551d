/*
 * Gradient base holding colour stops and a mapping mode.
 */
#nullable enable

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

internal abstract class GradientFill : Fill
{
  private IList<GradientStop> _interp;
  private MappingMode _gcm;

  public IList<GradientStop> Interpolations
  {
    get
    {
      // Created lazily, so the getter never returns null, even after null has been set.
      if (this._interp == null)
        this._interp = new List<GradientStop>();
      return this._interp;
    }
    [param: AllowNull] set => this._interp = value;
  }

  public MappingMode MappingMode
  {
    get => this._gcm;
    set => this._gcm = value;
  }
}
