using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Styling;
using System.ComponentModel;
using System.Threading;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	#region my base class
	/// <summary>
	/// The base class implementing common features for DropDown editors.
	/// When you implement your own drop down, you can just derive it
	/// from this class instead of deriving it from UserControl.
	/// </summary>
	internal class DropDownHost : Form, IDropDownHost
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Panel panelCmds;
		private FlatButton buttonOK;
		/// <summary>
		/// Never set to true, so Dispose always removes the hosted control, which is then not
		/// disposed along with this form.
		/// </summary>
		private bool isComponentDisposable = false;

		protected IWin32Window hostOwner = null;

		private Control hostedControl = null;

		#region Designer generated code
		/// <summary>
		/// Constructor
		/// </summary>
		public DropDownHost()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Use standar splitter/sizing control background color :
			this.BackColor = FlatCommandOverflowLabel.BackColor;
		}

		// Have a public way to get to the owner if we need it.
		public IWin32Window HostOwner
		{
			get { return this.hostOwner; }
		}

		/// <summary>
		/// Dispose the object
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unhook the hosted control from us
				if (!isComponentDisposable)
				{
					if (hostedControl != null) Controls.Remove(hostedControl);
				}
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		public void AttachControl(Control control)
		{
			this.SuspendLayout();
			// Crank us up
			this.Controls.Add(control);
			// Resize the control appropriately
			ClientSize = control.Size;
			// Setting ClientSize before docking sizes the form to the control; docking first would
			// shrink the control to the old client area.
			control.Dock = DockStyle.Fill;	// Cover with drop down gizmo
			control.Visible = true;			// Tell the world we have a gizmo defined
			control.BackColor = FlatCommandOverflowLabel.BackColor;
			this.ResumeLayout(true);
			// Record the active control
			hostedControl = control;
		}

		public void DoDropDown(IWin32Window owner)
		{
			if (hostedControl == null) return;

			// StyleEditorControl gets a modal dialog with the OK panel; any other control gets a
			// modeless window.
			StyleEditorControl hcx = hostedControl as StyleEditorControl;
			// Drop the list
			if (hcx != null)
			{
				panelCmds.Visible = true;
				ShowDialog(owner);
			}
			else
			{
				this.hostOwner = owner;
				Show(owner as Form);

				// The window is modeless, so this pumps messages until it hides, which makes
				// DoDropDown block like ShowDialog. Re-entrant events can run during the loop.
				while (this.Visible) 
				{ 
					// this simulates DialogResult=ShowDialog()
					Thread.Sleep(10);
					Application.DoEvents();
				}
				// HostOwner is set only while the modeless window is open.
				this.hostOwner = null;
				return;
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DropDownHost));
      this.panelCmds = new System.Windows.Forms.Panel();
      this.buttonOK = new FlatButton();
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
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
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
		void IDropDownHost.OnClose()
		{
			this.Close();
		}
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			switch(e.KeyCode) 
			{ 
				case Keys.Escape: 
					this.Close(); 
					return; 
				case Keys.Tab: 
					this.Close(); return; 
				default: 
					break; 
			} 
		}
	
		/// <summary>
		/// Clicking outside closes only the modeless window; a modal dialog stays open until it is
		/// dismissed.
		/// </summary>
		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate (e);
			if ( !this.Modal )
				this.Close();
		}

    private void buttonOK_Click(object sender, EventArgs e)
    {
      Close();
    }
	}
	#endregion
}
