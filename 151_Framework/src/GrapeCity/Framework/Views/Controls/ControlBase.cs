using System;
using System.Windows.Forms;
using GrapeCity.Framework.Views.Windows;

namespace GrapeCity.Framework.Views.Controls
{
    /// <summary>
    /// The base of the element controls (labels, editors, scroll bars, buttons, panels): an input
    /// element that behaves like a Windows control. Written from its subclasses and callers.
    /// </summary>
    internal class ControlBase : ContextMenuContainer
    {
        private static readonly object EventCursorChanged = new object();

        private Cursor _cursor;

        /// <summary>
        /// The cursor shown while the mouse is over this element; the hosting control shows it
        /// when this element is its hot element. Unset, the parent control's cursor, else the default.
        /// </summary>
        public virtual Cursor Cursor
        {
            get
            {
                if (_cursor != null)
                {
                    return _cursor;
                }
                ControlBase parent = Parent as ControlBase;
                return parent != null ? parent.Cursor : Cursors.Default;
            }
            set
            {
                if (_cursor != value)
                {
                    _cursor = value;
                    OnCursorChanged(EventArgs.Empty);
                }
            }
        }

        public event EventHandler CursorChanged
        {
            add { Events.AddHandler(EventCursorChanged, value); }
            remove { Events.RemoveHandler(EventCursorChanged, value); }
        }

        protected virtual void OnCursorChanged(EventArgs e)
        {
            ElementContainerControl host = Container as ElementContainerControl;
            if (host != null)
            {
                host.SetCursor();
            }
            EventHandler handler = Events[EventCursorChanged] as EventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
