/*
 * A tool-strip drop-down button that acts as its own Windows Forms editor service, so a UI type
 * editor can be run when the drop-down opens. On DropDownOpening the subclass's SelectValue calls
 * an editor and passes this button as the service provider. GetService then hands the editor this
 * button, whose DropDownControl shows the editor's control in a small tool window and blocks until
 * CloseDropDown hides it. The new value is stored and SelectedValueChanged is raised. The hosting
 * form is created once and reused, and a flag stops nested close calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Design.Controls
{
    internal abstract class ToolStripDropDownButtonEx : ToolStripDropDownButton, IServiceProvider, IWindowsFormsEditorService
    {
        /// <summary>
        /// Created on the first DropDownControl call and reused by every later one.
        /// </summary>
        private DropDownForm _dropDownForm;
        /// <summary>
        /// Guard so that close calls made while the form is being hidden return at once instead of
        /// re-entering.
        /// </summary>
        private bool _closingDropDown;

        public event EventHandler SelectedValueChanged;

        /// <summary>
        /// Runs synchronously inside DropDownOpening, so SelectedValueChanged fires only after the
        /// editor has finished.
        /// </summary>
        protected abstract object SelectValue();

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

        private void OnDropDownOpening(object sender, EventArgs e)
        {
            // SelectValue blocks while the editor's drop-down is open, so Value holds the edited
            // result; the event is raised whether or not the value actually changed.
            Value = SelectValue();
            SelectedValueChanged?.Invoke(this, EventArgs.Empty);
        }

        internal abstract object Value { get; set; }

        /// <summary>
        /// Reporting items makes the base class treat a click as opening a drop-down and raise
        /// DropDownOpening, though no items are ever added.
        /// </summary>
        public override bool HasDropDownItems => true;

        public void CloseDropDown()
        {
            if (_closingDropDown) return;
            try
            {
                _closingDropDown = true;
                if (_dropDownForm != null && _dropDownForm.Visible)
                {
                    // Detaching the hosted control before hiding leaves the reused form empty for
                    // the next DropDownControl call.
                    _dropDownForm.Component = null;
                    _dropDownForm.Visible = false;
                }
                HideDropDown();
            }
            finally
            {
                _closingDropDown = false;
            }
        }

        /// <summary>
        /// Returns only once the form is no longer visible, whether through CloseDropDown or the
        /// form's own mouse, close or deactivate handlers.
        /// </summary>
        public void DropDownControl(Control ctl)
        {
            if (_dropDownForm == null)
                _dropDownForm = new DropDownForm(this);

            // Hiding first resets a form that may still be showing before the new control and
            // location are applied.
            _dropDownForm.Visible = false;
            _dropDownForm.Component = ctl;
            _dropDownForm.Location = DropDownLocation;
            _dropDownForm.Visible = true;
            ctl.Focus();
            // DoEvents keeps messages flowing while the caller waits, and the native call sleeps
            // up to 250 milliseconds per pass so the loop does not spin.
            while (_dropDownForm.Visible)
            {
                Application.DoEvents();
                UnsafeNativeMethods.MsgWaitForMultipleObjects(0, 0, true, 250, 255);
            }
        }

        public DialogResult ShowDialog(Form dialog)
        {
            throw new NotSupportedException();
        }

        public object GetService(Type serviceType)
        {
            // Editors asking for the editor service get this button; every other service type goes
            // to the base lookup.
            if (serviceType == typeof(IWindowsFormsEditorService))
            {
                return this;
            }
            return base.GetService(serviceType);
        }

        internal static class UnsafeNativeMethods
        {
            [System.Runtime.InteropServices.DllImport("user32.dll")]
            public static extern int MsgWaitForMultipleObjects(int nCount, int pHandles, bool bWaitAll, int dwMilliseconds, int dwWakeMask);
        }
        /// <summary>
        /// Tool window that hosts one editor control at a time and sizes itself to that control
        /// plus two pixels.
        /// </summary>
        internal sealed class DropDownForm : Form
        {
            private Control currentControl;
            private readonly IWindowsFormsEditorService service;
            public DropDownForm(IWindowsFormsEditorService service)
            {
                AutoScaleMode = AutoScaleMode.Dpi;
                AutoScaleDimensions = new SizeF(96F, 96F);
                this.service = service;
                InitializeComponent();
            }
            private void InitializeComponent()
            {
                StartPosition = FormStartPosition.Manual;
                currentControl = null;
                ControlBox = false;
                MinimizeBox = false;
                MaximizeBox = false;
                ShowInTaskbar = false;
                Text = "";
                FormBorderStyle = FormBorderStyle.FixedToolWindow;
                BackColor = Color.White;
                Visible = false;
            }
            /// <summary>
            /// The form opens without taking activation, so DropDownControl focuses the hosted
            /// control itself.
            /// </summary>
            protected override bool ShowWithoutActivation => true;
            protected override void OnMouseDown(MouseEventArgs args)
            {
                if (args.Button == MouseButtons.Left)
                {
                    service.CloseDropDown();
                }
                base.OnMouseDown(args);
            }
            protected override void OnClosed(EventArgs args)
            {
                if (Visible)
                {
                    service.CloseDropDown();
                }
                base.OnClosed(args);
            }
            /// <summary>
            /// The Visible check skips the close call when the form has already been hidden.
            /// </summary>
            protected override void OnDeactivate(EventArgs args)
            {
                if (Visible)
                {
                    service.CloseDropDown();
                }
                base.OnDeactivate(args);
            }
            /// <summary>
            /// Removes and unhooks the previous control, then docks the new one at the top-left;
            /// with no control the form is disabled.
            /// </summary>
            public Control Component
            {
                set
                {
                    if (currentControl != null)
                    {
                        currentControl.Resize -= OnCurrentControlResize;
                        Controls.Remove(currentControl);
                        currentControl = null;
                    }

                    if (value != null)
                    {
                        currentControl = value;
                        Controls.Add(currentControl);
                        // For example, a 150 by 100 control gives a 152 by 102 form.
                        Size = new Size(2 + currentControl.Width, 2 + currentControl.Height);
                        currentControl.Location = new Point(0, 0);
                        currentControl.Visible = true;
                        currentControl.Resize += OnCurrentControlResize;
                    }
                    Enabled = (currentControl != null);
                }
            }
            private void OnCurrentControlResize(object o, System.EventArgs e)
            {
                if (currentControl != null)
                {
                    int prevWidth = Width;
                    Size = new Size(2 + currentControl.Width, 2 + currentControl.Height);
                    // Keeps the right edge fixed: if the width grows from 152 to 202, Left moves
                    // 50 pixels to the left.
                    Left -= Width - prevWidth;
                }
            }
            /// <summary>
            /// The requested size minus two is offered to the control, but the control's actual
            /// size plus two is what gets applied, so a control that refuses a size decides the
            /// form's size.
            /// </summary>
            protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
            {
                if (currentControl != null)
                {
                    currentControl.SetBounds(0, 0, width - 2, height - 2);
                    width = currentControl.Width + 2;
                    height = currentControl.Height;
                    // A list box that reports zero height gets one item's height, so the form does
                    // not collapse to its two-pixel border.
                    if (height == 0)
                    {
                        if (currentControl is ListBox list)
                        {
                            height = list.ItemHeight;
                            currentControl.Height = height;
                        }
                    }
                    height += 2;
                }
                base.SetBoundsCore(x, y, width, height, specified);
            }
        }
    }
}
