/*
 * A form that shows one attached control as a pop-up. AttachControl sizes the form to the control
 * and docks the control in it. DoDropDown shows a style editor modally with the OK panel visible.
 * Any other control is shown modeless, and DoDropDown then keeps pumping messages until the form
 * hides. Tab, Escape, OK and ICloseable.OnClose all close the form, and so does losing focus while
 * modeless.
 */
using GrapeCity.QuaveRen.Chart.Win.Support;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	/// <summary>
	/// Drop down host.
	/// </summary>
	internal class DropDownHost : System.Windows.Forms.Form, ICloseable
	{
		private Container components;
		private Panel panelCmds;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton buttonOK;

		/// <summary>
		/// While this is false, Dispose detaches the hosted control first, so the control is not
		/// disposed along with the form's children.
		/// </summary>
		private bool isComponentDisposable = false;
		protected IWin32Window hostOwner = null;
		private Control hostedControl = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="DropDownHost"/> class.
		/// </summary>
		public DropDownHost()
		{
			InitializeComponent();

			this.BackColor = ChartPalette2.BackgroundColor;
		}

		public IWin32Window HostOwner
		{
			get { return hostOwner; }
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(!isComponentDisposable && hostedControl != null)
					this.Controls.Remove(hostedControl);

				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		public void AttachControl(Control control)
		{
			this.SuspendLayout();

			this.Controls.Add(control);
			// The client area takes the control's size before the control is docked to fill it.
			this.ClientSize = control.Size;
			control.Dock = DockStyle.Fill;
			control.Visible = true;
			control.BackColor = ChartPalette2.BackgroundColor;

			this.ResumeLayout(true);

			hostedControl = control;
		}

		public void DoDropDown(IWin32Window owner)
		{
			if(hostedControl == null)
				return;

			// A style editor gets a modal dialog with the OK panel; the method returns once that
			// dialog closes.
			GrapeCity.QuaveRen.Chart.Win.Styling.StyleEditorControl styleEditor = hostedControl as GrapeCity.QuaveRen.Chart.Win.Styling.StyleEditorControl;
			if(styleEditor != null)
			{
				this.panelCmds.Visible = true;
				ShowDialog(owner);
				return;
			}
			else
			{
				// hostOwner is set only while a modeless drop-down is open, and is cleared after
				// it closes.
				hostOwner = owner;
				Show(owner as Form);
			}

			// Polls every 10 ms and pumps messages, so the call returns only after the form is
			// hidden.
			while(this.Visible)
			{
				Thread.Sleep(10);
				Application.DoEvents();
			}

			hostOwner = null;
		}

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DropDownHost));

            panelCmds = new Panel();
			buttonOK = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
			panelCmds.SuspendLayout();
			this.SuspendLayout();

			// panelCmds
			panelCmds.Controls.Add(buttonOK);
            resources.ApplyResources(panelCmds, "PanelCmds");
			panelCmds.Name = "PanelCmds";

			// buttonOK
            resources.ApplyResources(buttonOK, "buttonOk");
			buttonOK.Name = "buttonOk";
			buttonOK.Click += new System.EventHandler(buttonOK_Click);

            resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ControlBox = false;
			this.Controls.Add(this.panelCmds);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.KeyPreview = true;
			this.Name = "DropDownHost";
			this.ShowInTaskbar = false;

			panelCmds.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#region ICloseable

		void ICloseable.OnClose()
		{
			this.Close();
		}

		#endregion ICloseable

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			switch(e.KeyCode)
			{
				case Keys.Tab:
					this.Close();
					break;
				case Keys.Escape:
					this.Close();
					break;
			}
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			// Clicking away closes only the modeless pop-up; the modal editor stays open until OK,
			// Tab or Escape.
			if(!this.Modal)
				this.Close();
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
