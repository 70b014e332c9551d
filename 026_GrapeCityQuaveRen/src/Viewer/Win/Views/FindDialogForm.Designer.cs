using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	partial class FindDialogForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindDialogForm));
			this.lblError = new System.Windows.Forms.Label();
			this.cbMatchCase = new System.Windows.Forms.CheckBox();
			this.cbMatchWholeWord = new System.Windows.Forms.CheckBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnNext = new System.Windows.Forms.Button();
			this.lblFind = new System.Windows.Forms.Label();
			this.tbSearch = new System.Windows.Forms.ComboBox();
			this.btnPrev = new System.Windows.Forms.Button();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// lblError
			// 
			resources.ApplyResources(this.lblError, "lblError");
			this.lblError.Name = "lblError";
			// 
			// cbMatchCase
			// 
			resources.ApplyResources(this.cbMatchCase, "cbMatchCase");
			this.cbMatchCase.Name = "cbMatchCase";
			// 
			// cbMatchWholeWord
			// 
			resources.ApplyResources(this.cbMatchWholeWord, "cbMatchWholeWord");
			this.cbMatchWholeWord.Name = "cbMatchWholeWord";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			// 
			// btnNext
			// 
			this.btnNext.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.btnNext, "btnNext");
			this.btnNext.Name = "btnNext";
			// 
			// lblFind
			// 
			resources.ApplyResources(this.lblFind, "lblFind");
			this.lblFind.Name = "lblFind";
			// 
			// tbSearch
			// 
			resources.ApplyResources(this.tbSearch, "tbSearch");
			this.tbSearch.Name = "tbSearch";
			// 
			// btnPrev
			// 
			this.btnPrev.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.btnPrev, "btnPrev");
			this.btnPrev.Name = "btnPrev";
			// 
			// errorProvider
			// 
			this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.errorProvider.ContainerControl = this;
			// 
			// FindDialogForm
			// 
			this.AcceptButton = this.btnNext;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.tbSearch);
			this.Controls.Add(this.lblError);
			this.Controls.Add(this.cbMatchCase);
			this.Controls.Add(this.cbMatchWholeWord);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnPrev);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.lblFind);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FindDialogForm";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private Label lblError;
		private CheckBox cbMatchCase;
		private CheckBox cbMatchWholeWord;
		private Button btnCancel;
		private Button btnNext;
		private Label lblFind;
		private ComboBox tbSearch;
		private Button btnPrev;
		private ErrorProvider errorProvider;
	}
}
