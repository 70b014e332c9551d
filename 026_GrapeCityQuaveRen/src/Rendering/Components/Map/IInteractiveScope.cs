using System;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
  /// <summary>
  /// The interactive area a map device opens for an element (IMapRenderDevice.TrackInteractiveArea);
  /// disposing it closes the area. Its callers only dispose it.
  /// </summary>
  public interface IInteractiveScope : IDisposable
  {
  }
}
