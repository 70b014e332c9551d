/*
 * Borderless form that shows one hosted control as a popup. AttachControl adds the control and
 * sizes the form to it, and DoDropDown then displays it. A StyleEditorControl gets the OK panel
 * and a modal dialog. Any other control gets a modeless window, and DoDropDown blocks while
 * pumping messages until that window hides. Escape, OK, Tab in OK-panel mode, or losing focus
 * while modeless all close the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using GrapeCity.QuaveRen.Chart.Win.Styling;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	internal class DropDownHost : System.Windows.Forms.Form, IPopupHost
	{

		public DropDownHost()
		{
			InitializeComponent();
			BackColor=ColorScheme.BackColor;
		}
		public IWin32Window HostOwner
		{
			get
			{
				return hostOwner;
			}
		}

			
		#region Windows 窗体设计器生成的代码
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// When the flag is false, the hosted control is taken out of Controls first, so
				// disposing the form's children leaves it undisposed.
				if(!isComponentDisposable)
				{
					if(hostedControl!=null)
						Controls.Remove(hostedControl);
				}
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Host Control

		/// <summary>
		/// Call this before DoDropDown. The form takes the control's current size as its client
		/// size, then docks the control to fill it.
		/// </summary>
		public void AttachControl(Control control)
		{
			SuspendLayout();
			Controls.Add(control);
			ClientSize=control.Size;
			control.Dock = System.Windows.Forms.DockStyle.Fill;
			control.Visible=true;
			control.BackColor=ColorScheme.BackColor;
			ResumeLayout(false);
			hostedControl=control;
		}
		protected IWin32Window hostOwner;
		private bool isComponentDisposable;
		private Control hostedControl;

		public void DoDropDown(IWin32Window owner)
		{
			// With no attached control, nothing is shown.
			if(hostedControl==null)
				return;
			StyleEditorControl styleEditor=hostedControl as StyleEditorControl;
			if(styleEditor!=null)
			{
				panelCmds.Visible=true;
				ShowDialog(owner);
			}
			else
			{
				// HostOwner returns the owner only while the modeless popup is open.
				hostOwner=owner;
				Show(owner as Form);
				// Polls every 10 ms and pumps messages, so the call waits like a dialog while the
				// form stays modeless. The loop ends once the form is closed and hidden.
				while(Visible)
				{
					Thread.Sleep(10);
					Application.DoEvents();
				}
				hostOwner=null;
			}
		}
		#endregion

		#region WinForm 设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DropDownHost));
			this.panelCmds = new System.Windows.Forms.Panel();
			this.buttonOK = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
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
			this.Controls.Add(this.panelCmds);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.Name = "DropDownHost";
			this.ControlBox = false;
			this.ShowInTaskbar = false;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.panelCmds.ResumeLayout(false);
			this.ResumeLayout(false);

		}

        void IPopupHost.OnClose()
        {
            Close();
        }

        private Panel panelCmds;
		private System.ComponentModel.Container components;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton buttonOK;
		#endregion
		#region Window Manager Assest
		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			base.OnKeyDown(e);
			switch(e.KeyCode)
			{
				case Keys.Escape:
					Close();
					break;
				case Keys.Tab:
				{
					// Tab closes the form only in the modal OK-panel mode.
					bool ok=panelCmds.Visible;
					if(ok)
						Close();
					break;
				}
			}
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate (e);
			// A modal dialog stays open when it loses focus, but a modeless popup closes.
			if(Modal)
				return;
			Close();
		}
		#endregion
		private void buttonOK_Click(object sender, EventArgs e)
		{
			Close();
		}
	}

}
