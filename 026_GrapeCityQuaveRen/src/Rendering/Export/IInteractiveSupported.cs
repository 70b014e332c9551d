using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Export
{
  /// <summary>
  /// A generator that takes the viewer's interactive areas (the keys of a page area). Written from
  /// its implementers (the SVG export).
  /// </summary>
  public interface IInteractiveSupported
  {
    void AddInteractiveGoTo(int pageNumber, RectangleF area, string[] keys);
  }

  /// <summary>
  /// A generator that draws actions as links; false when the action is left to be drawn.
  /// </summary>
  public interface IActionRenderingSupported
  {
    bool AddAction(int pageNumber, RectangleF area, ActionBase actionBase);
  }

  /// <summary>
  /// A canvas or page that takes the layout's interactive areas.
  /// </summary>
  public interface IInteractiveAreaRenderer
  {
    void RenderInteractiveArea(InteractiveArea area);
  }
}
