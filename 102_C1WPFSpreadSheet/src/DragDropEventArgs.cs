using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Represents event data for drag and drop event.
    /// </summary>
    public class DragDropEventArgs : System.EventArgs
    {
        /// <summary>
        /// Kept private so callers can only read a pointer position through GetPosition.
        /// </summary>
        private RoutedEventArgs _mouseArgs;
        /// <summary>
        /// Gets the drag source object.
        /// </summary>
        public UIElement DragSource { get; internal set; }

        /// <summary>
        /// Gets the possible drop target object.
        /// </summary>
        public UIElement DropTarget { get; internal set; }
        /// <summary>
        /// Gets or sets drag and drop effect.
        /// </summary>
        public DragDropEffect Effect { get; set; }

        /// <summary>
        /// Gets or sets scroll viewer control.
        /// </summary>
        public ScrollViewer ScrollViewer { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DragDropEventArgs"/> class.
        /// </summary>
        /// <param name="e">Mouse event args.</param>
        /// <param name="source">Drag source object.</param>
        /// <param name="target">Drop target object.</param>
        /// <param name="effect">Drag and drop effect.</param>
        /// <param name="scrollViewer">Scroll viewer control.</param>
        public DragDropEventArgs(RoutedEventArgs e, UIElement source, UIElement target, DragDropEffect effect, System.Windows.Controls.ScrollViewer scrollViewer)
        {
            // Effect and ScrollViewer stay settable after construction, so a handler can change
            // the drop effect or the scrolling area.
            this.DragSource = source; this.DropTarget = target; this.Effect = effect; this.ScrollViewer = scrollViewer;
            _mouseArgs = e;
        }
        /// <summary>
        /// Gets the position of drag drop relative the reference object.
        /// </summary>
        /// <param name="relativeTo">Reference object.</param>
        public Point GetPosition(UIElement relativeTo)
        {
            // The position comes from the routed args stored at construction, so it reflects the
            // pointer when these args were created, not the current pointer location. What happens
            // when those args are null is decided by C1InputEventArgs.GetPosition.
            return C1InputEventArgs.GetPosition(_mouseArgs, relativeTo);
        }
    }
}
