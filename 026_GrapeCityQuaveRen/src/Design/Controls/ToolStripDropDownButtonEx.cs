/*
 * A tool-strip drop-down button that serves as its own IWindowsFormsEditorService and service
 * provider. An editor that gets the service from this button can therefore show a control in a
 * small tool-window form placed at the button's drop-down location. Each time the drop-down opens,
 * the derived class's SelectValue result is stored in Value and SelectedValueChanged is raised.
 * DropDownControl shows the hosted control and pumps messages until the form is hidden. The form's
 * click, close and deactivate handlers all call back into CloseDropDown, which hides the form and
 * so ends that loop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Design.Controls
{
    internal abstract class ToolStripDropDownButtonEx : System.Windows.Forms.ToolStripDropDownButton, System.IServiceProvider, System.Windows.Forms.Design.IWindowsFormsEditorService
    {
        #region DropDownForm Class

        /// <summary>
        /// Hosts one control at a time and keeps itself 2 px larger than that control in each
        /// direction. It asks the owning editor service to close when it is clicked, closed or
        /// deactivated.
        /// </summary>
        internal sealed class DropDownForm : Form
        {
            private Control currentControl;
            private readonly IWindowsFormsEditorService service;

            public DropDownForm(IWindowsFormsEditorService service)
            {
                this.service = service;

                InitializeComponent();
            }

            private void InitializeComponent()
            {
                this.StartPosition = FormStartPosition.Manual;
                this.currentControl = null;
                this.ShowInTaskbar = false;
                this.ControlBox = false;
                this.MinimizeBox = false;
                this.MaximizeBox = false;
                this.Text = "";
                this.BackColor = Color.White;
                this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                this.Visible = false;
            }

            /// <summary>
            /// Showing the form does not activate it; DropDownControl moves focus to the hosted
            /// control instead.
            /// </summary>
            protected override bool ShowWithoutActivation
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// A left click on the form's own surface ends the drop-down.
            /// </summary>
            protected override void OnMouseDown(MouseEventArgs args)
            {
                if (args.Button == MouseButtons.Left)
                    service.CloseDropDown();
                base.OnMouseDown(args);
            }

            protected override void OnClosed(EventArgs args)
            {
                // The callback fires only while the form is still visible, so a form that
                // CloseDropDown has already hidden does not call back again.
                if (this.Visible)
                {
                    service.CloseDropDown();
                }
                base.OnClosed(args);
            }

            protected override void OnDeactivate(EventArgs args)
            {
                if (this.Visible)
                {
                    service.CloseDropDown();
                }
                base.OnDeactivate(args);
            }

            /// <summary>
            /// Swaps the hosted control. The old control is removed, and the new one is placed at
            /// the origin, shown, and has its Resize event watched. The form is sized to the new
            /// control plus 2 px, and it is disabled while it hosts nothing.
            /// </summary>
            public Control Component
            {
                set
                {
                    if (this.currentControl != null)
                    {
                        this.Controls.Remove(this.currentControl);
                        currentControl = null;
                    }

                    if (value != null)
                    {
                        this.currentControl = value;
                        this.Controls.Add(this.currentControl);
                        this.Size = new Size(2 + this.currentControl.Width, 2 + this.currentControl.Height);
                        this.currentControl.Location = new Point(0, 0);
                        this.currentControl.Visible = true;
                        this.currentControl.Resize += new EventHandler(OnCurrentControlResize);
                    }

                    this.Enabled = (this.currentControl != null);
                }
            }

            /// <summary>
            /// Keeps the 2 px border and moves Left by the width change, so the right edge stays
            /// fixed. For example, a width change from 102 to 152 moves the form 50 px left.
            /// </summary>
            private void OnCurrentControlResize(Object o, EventArgs e)
            {
                if (this.currentControl != null)
                {
                    int previousWidth = this.Width;
                    this.Size = new Size(2 + this.currentControl.Width, 2 + this.currentControl.Height);
                    this.Left -= (this.Width - previousWidth);
                }
            }

            /// <summary>
            /// Any bounds request is applied first to the hosted control, with 2 px taken off. The
            /// form then takes the control's actual size plus 2, so the control's own size limits
            /// win. A ListBox that ends up 0 px high is given one ItemHeight instead.
            /// </summary>
            protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
            {
                if (this.currentControl != null)
                {
                    this.currentControl.SetBounds(0, 0, width - 2, height - 2);
                    width = this.currentControl.Width;
                    height = this.currentControl.Height;
                    if (height == 0)
                    {
                        if (this.currentControl is System.Windows.Forms.ListBox)
                        {
                            height = ((System.Windows.Forms.ListBox)this.currentControl).ItemHeight;
                            currentControl.Height = height;
                        }
                    }
                    width += 2;
                    height += 2;
                }
                base.SetBoundsCore(x, y, width, height, specified);
            }
        }
        #endregion DropDownForm Class

        #region UnsafeNativeMethods Class
        internal static class UnsafeNativeMethods
        {
            /// <summary>
            /// Imported from user32; used with no handles and a 250 ms timeout between DoEvents
            /// calls in the wait loop.
            /// </summary>
            [DllImport("user32.dll", EntryPoint = "MsgWaitForMultipleObjects")]
            public static extern int MsgWaitForMultipleObjects(int nCount, int pHandles, bool bWaitAll, int dwMilliseconds, int dwWakeMask);
        }
        #endregion UnsafeNativeMethods Class

        /// <summary>
        /// Created on the first DropDownControl call and reused afterwards.
        /// </summary>
        private DropDownForm _dropDownForm;
        /// <summary>
        /// Set while CloseDropDown runs, so nested calls made from the form's handlers return
        /// immediately.
        /// </summary>
        private bool _closingDropDown;

        // abstract members
        protected abstract object SelectValue();
        internal abstract object Value { get; set; }
        public event EventHandler SelectedValueChanged;

        internal ToolStripDropDownButtonEx()
        {
            AutoSize = false;
            DropDownOpening += OnDropDownOpening;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Parent?.Focus();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Runs each time the drop-down opens, and raises the event even when the selected value
        /// did not change.
        /// </summary>
        private void OnDropDownOpening(object sender, EventArgs e)
        {
            Value = SelectValue();
            SelectedValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Always reports drop-down items even though none are added, so the button behaves as one
        /// that has a drop-down.
        /// </summary>
        public override bool HasDropDownItems
        {
            get { return true; }
        }

        // IWindowsFormsEditorService Implementation
        public void CloseDropDown()
        {
            if (_closingDropDown) return;
            try
            {
                _closingDropDown = true;

                if (_dropDownForm != null && _dropDownForm.Visible)
                {
                    // Clearing the component detaches the control and disables the form. Hiding
                    // the form ends the loop in DropDownControl.
                    _dropDownForm.Component = null;
                    _dropDownForm.Visible = false;
                }
                // Also closes the button's own tool-strip drop-down.
                HideDropDown();
            }
            finally
            {
                // Reset in finally, so a failure while hiding does not leave later closes ignored.
                _closingDropDown = false;
            }
        }

        /// <summary>
        /// Blocks until the form is hidden. It hides the form, swaps in ctl, places the form at
        /// DropDownLocation, shows it and focuses ctl, then loops: it processes pending messages
        /// and waits up to 250 ms on each pass. ctl must not be null, because Focus is called on
        /// it.
        /// </summary>
        public void DropDownControl(System.Windows.Forms.Control ctl)
        {
            if (_dropDownForm == null)
            {
                _dropDownForm = new DropDownForm(this);
            }
            _dropDownForm.Visible = false;
            _dropDownForm.Component = ctl;
            _dropDownForm.Location = DropDownLocation;
            _dropDownForm.Visible = true;
            ctl.Focus();
            while (_dropDownForm.Visible)
            {
                Application.DoEvents();
                UnsafeNativeMethods.MsgWaitForMultipleObjects(0, 0, true, 250, 255);
            }
        }

        /// <summary>
        /// Modal dialogs are not offered through this service; any call throws.
        /// </summary>
        public DialogResult ShowDialog(Form dialog)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Answers requests for the editor service with this button, so editors get this class's
        /// DropDownControl and CloseDropDown. Every other service type is passed to the base item.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return serviceType == typeof(IWindowsFormsEditorService) ? this : base.GetService(serviceType);
        }
    }
}
