using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// Interface to be implemented by objects that need to be notified
    /// of mouse events.
    /// </summary>
    public interface IMouseEnabled
    {
        /// <summary>
        /// Fired when a mouse moved is detected.
        /// </summary>
        event GraphMouseEventHandler MouseMove;

        /// <summary>
        /// Fired when a mouse down event appeared.
        /// </summary>
        event GraphMouseEventHandler MouseDown;

        /// <summary>
        /// Fired when a mouse enter event appeared.
        /// </summary>
        event GraphMouseEventHandler MouseEnter;

        /// <summary>
        /// Fired when a mouse hover event appeared.
        /// </summary>
        event GraphMouseEventHandler MouseHover;

        /// <summary>
        /// Fired when a mouse leave event appeared.
        /// </summary>
        event GraphMouseEventHandler MouseLeave;

        /// <summary>
        /// Fired when a mouse up event appeared.
        /// </summary>
        event GraphMouseEventHandler MouseUp;

        /// <summary>
        /// Fired when a mouse wheel event appeared.
        /// </summary>
        event GraphMouseEventHandler MouseWheel;

        /// <summary>
        /// Gets or sets a optional context menu.
        /// </summary>
        ContextMenuStrip ContextMenu { get; set; }

        /// <summary>
        /// True if mouse handling should setup to the given object.
        /// </summary>
        bool NeedMouseHandling();
    }
}
