using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Graphics.Shapes
{
  /// <summary>
  /// Describes how wide are the spikes direct
  /// </summary>
  internal enum SpikeDirections
  {
      /// <summary>
      /// up.
      /// </summary>
      Up,
      /// <summary>
      /// down
      /// </summary>
      Down
  };
}
