namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// An interface that extend object with inability to process mouse events. Mouse supported by all door and window
  /// system. It was related to showing hints and tips as now the "Tool tip" term are more general and in our case
  /// hint are for  UI compoenent. "Popup" hint are should be able now to show little form with any content.
  /// Mouse tracker allow hook on Move/Pressed events and Enter-Leave-Hover of target window/UIComponent.
  /// </summary>
  public interface IMouseEnabled
  {
    /// <summary>
    /// Mouse move event.
    /// </summary>
    event GraphMouseEventHandler MouseMove;

    /// <summary>
    /// Mouse down event.
    /// </summary>
    event GraphMouseEventHandler MouseDown;

    /// <summary>
    /// Mouse enter event.
    /// </summary>
    event GraphMouseEventHandler MouseEnter;

    /// <summary>
    /// Mouse hower event.
    /// </summary>
    event GraphMouseEventHandler MouseHover;

    /// <summary>
    /// Mouse leave event.
    /// </summary>
    event GraphMouseEventHandler MouseLeave;

    /// <summary>
    /// Mouse up event.
    /// </summary>
    event GraphMouseEventHandler MouseUp;

    /// <summary>
    /// Mouse wheel event.
    /// </summary>
    event GraphMouseEventHandler MouseWheel;

    /// <summary>
    /// Getting context menu object.
    /// </summary>
    object ContextMenu { get; set; }

    /// <summary>
    /// Need mouse handling or not.
    /// </summary>
    /// <returns>True need for mouse handling.</returns>
    bool NeedMouseHandling();
  }
}
