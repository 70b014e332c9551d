/*
 * Shows one hosted control in a popup form that closes on Escape, Tab or the OK button.
 * AttachControl must be called before DoDropDown, which returns at once if nothing is attached.
 * For a StyleEditorControl, the OK panel is shown and the form runs as a modal dialog. For any
 * other control, the form is shown modeless and also closes when it loses activation. In both
 * cases DoDropDown does not return until the form is hidden.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    internal class DropDownHost : Form, IDropDownNotify
    {
        private System.ComponentModel.Container components;
        private System.Windows.Forms.Panel panelCmds;
        private FlatButton buttonOK;
        /// <summary>
        /// While this is false, Dispose removes the hosted control from Controls first, so
        /// disposing the form does not also dispose that control.
        /// </summary>
        private bool isComponentDisposable=false;
        protected IWin32Window hostOwner = null;
        Control hostedControl = null;

        public DropDownHost()
        {
            InitializeComponent();
            BackColor = OfficeColors.BackColor;
        }

        public IWin32Window HostOwner
        {
            get
            {
                return this.hostOwner;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!isComponentDisposable)
                {
                    if (hostedControl != null)
                    {
                        Controls.Remove(hostedControl);
                    }
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public void AttachControl(Control control)
        {
            SuspendLayout();
            Controls.Add(control);
            // The client size is copied from the control before the control is docked to fill, so
            // the form opens at the control's own size.
            ClientSize = control.Size;
            control.Dock = DockStyle.Fill;
            control.Visible = true;
            control.BackColor = OfficeColors.BackColor;
            
            ResumeLayout(true);
            this.hostedControl = control;
        }

        public void DoDropDown(IWin32Window owner)
        {
            if (hostedControl == null)
                return;

            if (hostedControl is Chart.Styling.StyleEditorControl)
            {
                this.panelCmds.Visible = true;
                this.ShowDialog(owner);
            }
            else
            {
                // hostOwner is non-null only while the modeless popup is open. The loop sleeps 10
                // ms and runs DoEvents until the form hides, so the call blocks like ShowDialog
                // while OnDeactivate can still close the popup.
                this.hostOwner = owner;
                this.Show(owner as Form);
                while (this.Visible)
                {
                    System.Threading.Thread.Sleep(10);
                    System.Windows.Forms.Application.DoEvents();
                }
                this.hostOwner = null;
            }
        }

        #region IDropDownNotify Members

        #region Windows generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DropDownHost));
            this.panelCmds = new System.Windows.Forms.Panel();
            this.buttonOK = new GrapeCity.QuaveRen.Chart.Designer.FlatButton();
            this.panelCmds.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelCmds
            // 
            this.panelCmds.Controls.Add(this.buttonOK);
            resources.ApplyResources(this.panelCmds, "panelCmds");
            this.panelCmds.Name = "panelCmds";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // DropDownHost
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ControlBox = false;
            this.Controls.Add(this.panelCmds);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.Name = "DropDownHost";
            this.ShowInTaskbar = false;
            this.panelCmds.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        void IDropDownNotify.OnClose()
        {
            this.Close();
        }

        #endregion

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown (e);
            switch (e.KeyCode)
            {
                case Keys.Escape:
                case Keys.Tab:
                    Close();
                    break;
            }
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            // Only the modeless popup closes when it loses activation. The modal style editor
            // stays open until OK, Escape or Tab.
            if (!Modal)
                Close();
        }

        #region Events

        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}
