using System.Drawing;

using GrapeCity.QuaveRen.Chart.Core;

namespace GrapeCity.QuaveRen.Chart.Graphics
{
  /// <summary>
  /// Provides functions to map device coordinates to user-space.
  /// </summary>
  internal interface IDrawCoordReverser
  {
    /// <summary>
    /// Transforms device coordinates to user coordinates.
    /// </summary>
    /// <param name="devicePoints">Device points to transform.</param>    
    PointF TransformDeviceToUser(PointF devicePoints);
  }
}
