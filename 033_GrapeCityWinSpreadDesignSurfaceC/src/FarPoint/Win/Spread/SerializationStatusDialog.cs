/*
 * Provides a fixed, parent-centered dialog with a status label, a progress bar and a cancel
 * button, exposed as public fields so calling code can update them. Its title and button text come
 * from a resource manager.
 */
using System.Drawing;
using System.Resources;
using System.Runtime;
using System.Windows.Forms;
namespace FarPoint.Win.Spread{
	/// <summary>
	/// Dialog showing the progress of a serialization operation.
	/// </summary>
	internal class SerializationStatusDialog : System.Windows.Forms.Form
	{
		public System.Windows.Forms.ProgressBar progressBar;
		public System.Windows.Forms.Label lblCurrent;
		public System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.Container components;

		public SerializationStatusDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// This runs after InitializeComponent so the localized title and button text replace
			// the designer's placeholder values.
			LocalizeGUIStrings();
		}

        private void LocalizeGUIStrings()
        {
            System.Resources.ResourceManager rm = null;

            rm = DesignTime.RalraNoResource.SerializationStatusDialogString;

            // The label is not localized here and keeps its designer text until a caller sets it.
            Text = rm.GetString("SerializationStatusDialog.Title");
            btnCancel.Text = rm.GetString("Button.Cancel");
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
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
        #region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.lblCurrent = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(8, 32);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(352, 23);
			this.progressBar.TabIndex = 0;
			// 
			// lblCurrent
			// 
			this.lblCurrent.Location = new System.Drawing.Point(8, 8);
			this.lblCurrent.Name = "lblCurrent";
			this.lblCurrent.Size = new System.Drawing.Size(352, 16);
			this.lblCurrent.TabIndex = 1;
			this.lblCurrent.Text = "lblCurrent";
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(288, 64);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// SerializationStatusDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(368, 94);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnCancel,
																		  this.lblCurrent,
																		  this.progressBar});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "SerializationStatusDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Form1";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
