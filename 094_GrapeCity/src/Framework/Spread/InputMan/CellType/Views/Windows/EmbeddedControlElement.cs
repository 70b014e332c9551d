using System;
using System.Drawing;
using System.Windows.Forms;
using Control = System.Windows.Forms.Control;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows
{
    /// <summary>
    /// An element that shows a Windows control inside the element tree. The control is put into
    /// the Windows control that hosts the element's container, at the element's place there, and
    /// follows the element's size and visibility. Its messages pass through the element's
    /// Pre/Post hooks via a ControlWrapper.
    /// </summary>
    internal class EmbeddedControlElement : Controls.Control
    {
        private readonly Control _embededControl;
        private ControlWrapper _wrapper;
        private Control _environmentContainerControl;

        public EmbeddedControlElement(Control embeddedControl)
        {
            _embededControl = embeddedControl ?? throw new ArgumentNullException(nameof(embeddedControl));
        }

        public Control EmbededControl => _embededControl;

        /// <summary>The Windows control the embedded control is placed in.</summary>
        public Control EnvironmentContainerControl => _environmentContainerControl;

        protected virtual ControlWrapper CreateControlWrapper()
        {
            return new ControlWrapper(this);
        }

        /// <summary>Moves the embedded control into the given Windows control, at the element's place.</summary>
        internal void SetEnvironmentContainerControl(Control container)
        {
            if (_environmentContainerControl == container)
                return;
            _environmentContainerControl = container;
            if (_embededControl.Parent != null && _embededControl.Parent != container)
                _embededControl.Parent.Controls.Remove(_embededControl);
            if (container != null && _embededControl.Parent != container)
                container.Controls.Add(_embededControl);
            if (container != null && _wrapper == null)
                _wrapper = CreateControlWrapper();
            SyncControl();
        }

        /// <summary>The element's place in the coordinates of the Windows control that hosts its container.</summary>
        internal Point GetVisualOffset()
        {
            return PointVisualToContainer(Point.Empty);
        }

        private void SyncControl()
        {
            if (_environmentContainerControl == null)
                return;
            _embededControl.Location = GetVisualOffset();
            _embededControl.Size = Size;
            _embededControl.Visible = Visible;
        }

        protected override void OnContainerChanged(EventArgs e)
        {
            base.OnContainerChanged(e);
            SetEnvironmentContainerControl((Container as IControlElementHost)?.Control);
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            SyncControl();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            SyncControl();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            SyncControl();
        }

        internal bool PreProcessControlMessage(ControlWrapper wrapper, ref Message m)
        {
            return PreProcessEmbededControlMessage(ref m);
        }

        internal void PostProcessControlMessage(ControlWrapper wrapper, ref Message m)
        {
            PostProcessEmbededControlMessage(ref m);
        }

        internal bool PreProcessChildrenControlMessage(ControlWrapper wrapper, ref Message m)
        {
            return PreProcessEmbededControlMessage(ref m);
        }

        internal void PostProcessChildrenControlMessage(ControlWrapper wrapper, ref Message m)
        {
            PostProcessEmbededControlMessage(ref m);
        }

        /// <summary>Sees a message of the embedded control first; true stops it.</summary>
        protected virtual bool PreProcessEmbededControlMessage(ref Message m)
        {
            return false;
        }

        protected virtual void PostProcessEmbededControlMessage(ref Message m)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _wrapper?.Dispose();
                _wrapper = null;
            }
            base.Dispose(disposing);
        }
    }
}
