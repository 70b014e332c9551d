/*
 * Lets code register message processors against whichever real window is assigned as FactWindow at
 * the time. The instance installs itself as an application-wide message filter when constructed
 * and removes it on Dispose. Each pre-filtered message addressed to the current window's handle is
 * offered to the registered processors in the order they were added, until one consumes it.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Input
{
	using System;
	using System.Windows.Forms;
    using System.Collections.Generic;

    internal class VirtualWindow : IMessageWindow, IWin32Window, IMessageFilter, IDisposable
    {
        IWin32Window _factWindow;

        List<IMessageProcessor> _processors = new List<IMessageProcessor>();

        public VirtualWindow()
        {
            Application.AddMessageFilter(this);
        }

        public IWin32Window FactWindow
        {
            get { return _factWindow; }
            // The change event fires only when a different window reference is assigned.
            set
            {
                if (_factWindow != value)
                {
                    _factWindow = value;
                    OnFactWindowChanged(EventArgs.Empty);
                }
            }
        }

        protected virtual void OnFactWindowChanged(EventArgs e)
        {
                if (FactWindowChanged != null)
                    FactWindowChanged(this, e);
            }

        public event EventHandler FactWindowChanged;

        void IMessageWindow.AddMessageProcessor(IMessageProcessor processor)
        {
            _processors.Add(processor);
        }

        void IMessageWindow.RemoveMessageProcessor(IMessageProcessor processor)
        {
            _processors.Remove(processor);
        }

        /// <summary>
        /// Reports the real window's handle, or zero when no window is assigned.
        /// </summary>
        IntPtr IWin32Window.Handle
        {
            get
            {
                if (_factWindow != null)
                {
                    return _factWindow.Handle;
                }
                return IntPtr.Zero;
            }
        }

        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            if (m.HWnd == ((IWin32Window)this).Handle)
            {
            // Iterates over a copy so processors can add or remove themselves during dispatch. The
            // first processor returning true stops the loop, and returning true from the filter
            // stops the message from being dispatched.
            foreach (IMessageProcessor processor in _processors.ToArray())
            {
                if (processor.PreProcess(ref m))
                {
                    return true;
                }
            }
            }
            return false;
        }

        public void Dispose()
        {
            Application.RemoveMessageFilter(this);
        }
    }

}
