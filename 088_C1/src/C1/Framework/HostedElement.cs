using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// Hosts an <see cref="Element"/> within a Windows Forms control.
    /// </summary>
    public class HostedElement : BasePanel, ISite
    {
        /// <summary>
        /// Kept only to answer ISite queries; this element never disposes or changes the host.
        /// </summary>
        private readonly Control _Host;

        /// <summary>
        /// Initializes new instance of the HostedElement class hosted in specified environment.
        /// </summary>
        public HostedElement(Control host)
        {
            this._Host = host;
        }

        /// <summary>
        /// Gets or sets element hosted by <see cref="HostedElement"/>.
        /// </summary>
        public Element Element
        {
            get
            {
                // Only the first child counts as the hosted element; the setter keeps at most one.
                return HasChildren ? Children[0] : null;
            }
            set
            {
                // Assigning the current element again is a no-op, so it is not removed and
                // re-added.
                if (value != Element)
                {
                    // Clearing first keeps the single-child rule; assigning null leaves no
                    // children.
                    Children.Clear();
                    if (value != null)
                    {
                        Children.Add(value);
                    }
                }
            }
        }

        // Handle dynamic DPI setting.
        public void RescaleForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            this.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
        }

        // implement ISite members forwarding them to Control (if possible).
        #region ISite Members

        IComponent ISite.Component
        {
            // The site reports the host control as its component, not this element.
            get { return _Host; }
        }

        IContainer ISite.Container
        {
            // May be null when the host control has not been added to a container.
            get { return _Host.Container; }
        }

        bool ISite.DesignMode
        {
            // Always reports runtime mode, whatever the host's own design mode is.
            get { return false; }
        }

        string ISite.Name
        {
            get
            {
                // No name is exposed and assignments are ignored.
                return null;
            }
            set { }
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            // No services are offered; callers must handle a null result for every type.
            return null;
        }
        #endregion
    }
}
