/*
 * Asks the user for a user name and password for a named data source, and exposes what was typed
 * through read-only properties. The constructor builds the controls, replaces their texts with
 * localized strings, then formats the data source name into the caption. Enter or Escape in either
 * text box, or on the form, closes it with OK or Cancel. Leaving the user box empty shows an error
 * mark and keeps focus there.
 */
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
	internal sealed class CredentialsDialog : System.Windows.Forms.Form
    {
		private System.Windows.Forms.Label lblUser;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox txtUser;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblPrompt;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Both values are read straight from the text boxes, so they reflect whatever the boxes
		/// hold at the moment of the call.
		/// </summary>
		public string UserName
		{
			get
            {
				return txtUser.Text;
			}
		}

		public string Password
		{
			get
            {
				return txtPassword.Text;
			}
		}
			
		public CredentialsDialog(string dataSourceName, string prompt)
		{
			InitializeComponent();
            LocalizeComponent();
            // Runs after LocalizeComponent, because that call replaces Text with the resource
            // caption, and this line puts the data source name into that caption's format
            // placeholder; in the other order the name would be lost.
            this.Text = string.Format(Text, dataSourceName);
			lblPrompt.Text = prompt;
			txtUser.KeyDown += new KeyEventHandler(CredentialsDialog_KeyDown);
            txtPassword.KeyDown += new KeyEventHandler(CredentialsDialog_KeyDown);
            this.KeyDown += new KeyEventHandler(CredentialsDialog_KeyDown);
		}

        private void LocalizeComponent()
        {
            this.lblUser.Text = CommonResources.CredentialsDialog_lblUserText;
            this.lblPassword.Text = CommonResources.CredentialsDialog_lblPasswordText;
            this.Text = CommonResources.CredentialsDialog_Text;
            this.btnOK.Text = CommonResources.CredentialsDialog_btnOKText;
            this.btnCancel.Text = CommonResources.CredentialsDialog_btnCancelText;
        }

		#region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        
                private void InitializeComponent() {
                    this.components = new System.ComponentModel.Container();
                    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CredentialsDialog));
                    this.lblUser = new System.Windows.Forms.Label();
                    this.lblPassword = new System.Windows.Forms.Label();
                    this.txtUser = new System.Windows.Forms.TextBox();
                    this.txtPassword = new System.Windows.Forms.TextBox();
                    this.btnOK = new System.Windows.Forms.Button();
                    this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
                    this.btnCancel = new System.Windows.Forms.Button();
                    this.lblPrompt = new System.Windows.Forms.Label();
                    ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
                    this.SuspendLayout();
                    resources.ApplyResources(this.lblUser, "lblUser");
                    this.lblUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
                    this.lblUser.Name = "lblUser";
                    resources.ApplyResources(this.lblPassword, "lblPassword");
                    this.lblPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
                    this.lblPassword.Name = "lblPassword";
                    resources.ApplyResources(this.txtUser, "txtUser");
                    this.txtUser.Name = "txtUser";
                    this.txtUser.Validating += new System.ComponentModel.CancelEventHandler(this.txtUser_Validating);
                    resources.ApplyResources(this.txtPassword, "txtPassword");
                    this.txtPassword.Name = "txtPassword";
                    resources.ApplyResources(this.btnOK, "btnOK");
                    this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
                    this.btnOK.Name = "btnOK";
                    this.errorProvider1.ContainerControl = this;
                    resources.ApplyResources(this.errorProvider1, "errorProvider1");
                    resources.ApplyResources(this.btnCancel, "btnCancel");
                    this.btnCancel.CausesValidation = false;
                    this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    this.btnCancel.Name = "btnCancel";
                    resources.ApplyResources(this.lblPrompt, "lblPrompt");
                    this.lblPrompt.AutoEllipsis = true;
                    this.lblPrompt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    this.lblPrompt.Name = "lblPrompt";
                    resources.ApplyResources(this, "$this");
                    this.Controls.Add(this.lblPrompt);
                    this.Controls.Add(this.btnCancel);
                    this.Controls.Add(this.btnOK);
                    this.Controls.Add(this.txtPassword);
                    this.Controls.Add(this.txtUser);
                    this.Controls.Add(this.lblPassword);
                    this.Controls.Add(this.lblUser);
                    this.MaximizeBox = false;
                    this.MinimizeBox = false;
                    this.Name = "CredentialsDialog";
                    this.ShowInTaskbar = false;
                    this.TopMost = false;
                    ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
                    this.ResumeLayout(false);
                    this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Setting DialogResult on a form shown modally closes it, so Enter and Escape act like the
        /// OK and Cancel buttons.
        /// </summary>
        private void CredentialsDialog_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    DialogResult = DialogResult.OK;
                    break;
                case Keys.Escape:
                    DialogResult = DialogResult.Cancel;
                    break;
            }
        }

        /// <summary>
        /// An empty user name cancels validation, which keeps focus in the box and shows the error;
        /// the Cancel button has CausesValidation turned off, so it can still close the dialog.
        /// </summary>
        private void txtUser_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (txtUser.Text == null || txtUser.Text.Length == 0)
            {
                errorProvider1.SetError(txtUser, CommonResources.DataSourcePromptUserIsNullMessage);
                e.Cancel = true;
            }
            else
            {
                errorProvider1.SetError(txtUser, string.Empty);
            }
        }
    }
}
