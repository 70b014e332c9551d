/*
 * A topmost progress dialog for a print job that shows which page is printing and lets the user
 * cancel. The caller passes in the print controller's background thread object, the document name
 * and the last page number. Each CurrentPage call rewrites the status label. The Cancel button
 * sets Canceled on that shared thread object, which is the dialog's only link back to the job.
 * Security exceptions in these steps are shown in a message box instead of propagating.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using GrapeCity.QuaveRen.Printing;

namespace GrapeCity.QuaveRen.Document.Section.Printing
{
	[System.Reflection.Obfuscation(Feature="renaming",Exclude=true)]
	internal class PrintingStatus : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button m_bnCancel;
		private System.Windows.Forms.Label m_lbStatus;
		private ActiveReportPrintControllerWithStatusDialog.BackgroundThread backgroundThread;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PrintingStatus()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private int currentPage=1;
		/// <summary>
		/// Last page shown in the prompt; it stays 1 when the parameterless constructor is used.
		/// </summary>
		private int toPage=1;
		public PrintingStatus(ActiveReportPrintControllerWithStatusDialog.BackgroundThread backgroundThread, string strDocName,int  toPage)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			try
			{
                this.backgroundThread = backgroundThread;
				// An empty name keeps the title from the resources; otherwise " - name" is
				// appended.
				if(strDocName.Length>0)
					this.Text=this.Text+" - "+strDocName;
				this.toPage=toPage;
			}
			catch(System.Security.SecurityException e)
			{
				System.Windows.Forms.MessageBox.Show(this,e.Message,this.Text);
			}
		}

		public void CurrentPage(int page)
		{
			try
			{
				currentPage=page;
				System.Text.StringBuilder sb=new System.Text.StringBuilder();
				string pagesPrompt=Resources.PagesPrompt;

				// Placeholder {0} receives the current page and {1} the last page, so a prompt
				// like "{0} of {1}" with page 3 of 10 reads "3 of 10".
				sb.AppendFormat(pagesPrompt,currentPage,toPage);
				m_lbStatus.Text=sb.ToString();

				Invalidate();
			}
			catch(System.Security.SecurityException e)
			{
				System.Windows.Forms.MessageBox.Show(this,e.Message,this.Text);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PrintingStatus));
            this.m_bnCancel = new System.Windows.Forms.Button();
            this.m_lbStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_bnCancel
            // 
            this.m_bnCancel.AccessibleDescription = resources.GetString("m_bnCancel.AccessibleDescription");
            this.m_bnCancel.AccessibleName = resources.GetString("m_bnCancel.AccessibleName");
            this.m_bnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_bnCancel.Anchor")));
            this.m_bnCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_bnCancel.BackgroundImage")));
            this.m_bnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_bnCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_bnCancel.Dock")));
            this.m_bnCancel.Enabled = ((bool)(resources.GetObject("m_bnCancel.Enabled")));
            this.m_bnCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_bnCancel.FlatStyle")));
            this.m_bnCancel.Font = ((System.Drawing.Font)(resources.GetObject("m_bnCancel.Font")));
            this.m_bnCancel.Image = ((System.Drawing.Image)(resources.GetObject("m_bnCancel.Image")));
            this.m_bnCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_bnCancel.ImageAlign")));
            this.m_bnCancel.ImageIndex = ((int)(resources.GetObject("m_bnCancel.ImageIndex")));
            this.m_bnCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_bnCancel.ImeMode")));
            this.m_bnCancel.Location = ((System.Drawing.Point)(resources.GetObject("m_bnCancel.Location")));
            this.m_bnCancel.Name = "m_bnCancel";
            this.m_bnCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_bnCancel.RightToLeft")));
            this.m_bnCancel.Size = ((System.Drawing.Size)(resources.GetObject("m_bnCancel.Size")));
            this.m_bnCancel.TabIndex = ((int)(resources.GetObject("m_bnCancel.TabIndex")));
            this.m_bnCancel.Text = resources.GetString("m_bnCancel.Text");
            this.m_bnCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_bnCancel.TextAlign")));
            this.m_bnCancel.Visible = ((bool)(resources.GetObject("m_bnCancel.Visible")));
            this.m_bnCancel.Click += new System.EventHandler(this.m_bnCancel_Click);
            // 
            // m_lbStatus
            // 
            this.m_lbStatus.AccessibleDescription = resources.GetString("m_lbStatus.AccessibleDescription");
            this.m_lbStatus.AccessibleName = resources.GetString("m_lbStatus.AccessibleName");
            this.m_lbStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_lbStatus.Anchor")));
            this.m_lbStatus.AutoSize = ((bool)(resources.GetObject("m_lbStatus.AutoSize")));
            this.m_lbStatus.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_lbStatus.Dock")));
            this.m_lbStatus.Enabled = ((bool)(resources.GetObject("m_lbStatus.Enabled")));
            this.m_lbStatus.Font = ((System.Drawing.Font)(resources.GetObject("m_lbStatus.Font")));
            this.m_lbStatus.Image = ((System.Drawing.Image)(resources.GetObject("m_lbStatus.Image")));
            this.m_lbStatus.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_lbStatus.ImageAlign")));
            this.m_lbStatus.ImageIndex = ((int)(resources.GetObject("m_lbStatus.ImageIndex")));
            this.m_lbStatus.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_lbStatus.ImeMode")));
            this.m_lbStatus.Location = ((System.Drawing.Point)(resources.GetObject("m_lbStatus.Location")));
            this.m_lbStatus.Name = "m_lbStatus";
            this.m_lbStatus.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_lbStatus.RightToLeft")));
            this.m_lbStatus.Size = ((System.Drawing.Size)(resources.GetObject("m_lbStatus.Size")));
            this.m_lbStatus.TabIndex = ((int)(resources.GetObject("m_lbStatus.TabIndex")));
            this.m_lbStatus.Text = resources.GetString("m_lbStatus.Text");
            this.m_lbStatus.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_lbStatus.TextAlign")));
            this.m_lbStatus.Visible = ((bool)(resources.GetObject("m_lbStatus.Visible")));
            // 
            // PrintingStatus
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.ControlBox = false;
            this.Controls.Add(this.m_bnCancel);
            this.Controls.Add(this.m_lbStatus);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
            this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
            this.Name = "PrintingStatus";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
            this.Text = resources.GetString("$this.Text");
            this.TopMost = true;
            this.ResumeLayout(false);

		}
		#endregion

		private void m_bnCancel_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Disabling the button keeps later clicks from repeating the cancel.
				m_bnCancel.Enabled=false;
				string strCanceling=Resources.CancelingPrompt;
				m_lbStatus.Text=strCanceling;
                backgroundThread.Canceled=true;
			}
			catch(System.Security.SecurityException e2)
			{
				System.Windows.Forms.MessageBox.Show(this,e2.Message,this.Text);
			}
		}
	}

}
