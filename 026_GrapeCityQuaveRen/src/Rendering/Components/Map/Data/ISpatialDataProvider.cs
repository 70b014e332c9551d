/*
 * Supplies map spatial data as a sequence; hidden from editor member lists.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public interface ISpatialDataProvider
  {
    IEnumerable<SpatialData> Data { get; }
  }
}
