using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs
{
	internal partial class NewStyleDialog
	{
		private IContainer components;
		private Label lName;
		private Label lParent;
		private Label lType;
		private TextBox tbName;
		private ComboBox cbParent;
		private ComboBox cbType;
		private Button bCancel;
		private Button bOk;
		private ErrorProvider errorProvider;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			var resources = new ComponentResourceManager(typeof(NewStyleDialog));
			lName = new Label();
			lParent = new Label();
			lType = new Label();
			tbName = new TextBox();
			cbParent = new ComboBox();
			cbType = new ComboBox();
			bCancel = new Button();
			bOk = new Button();
			errorProvider = new ErrorProvider(components);
			((ISupportInitialize)errorProvider).BeginInit();
			SuspendLayout();
			// 
			// lName
			// 
			resources.ApplyResources(lName, "lName");
			lName.Name = "lName";
			// 
			// lParent
			// 
			resources.ApplyResources(lParent, "lParent");
			lParent.Name = "lParent";
			// 
			// lType
			// 
			resources.ApplyResources(lType, "lType");
			lType.Name = "lType";
			// 
			// tbName
			// 
			resources.ApplyResources(tbName, "tbName");
			tbName.Name = "tbName";
			tbName.TextChanged += tbName_TextChanged;
			// 
			// cbParent
			// 
			resources.ApplyResources(cbParent, "cbParent");
			cbParent.DropDownStyle = ComboBoxStyle.DropDownList;
			cbParent.FormattingEnabled = true;
			cbParent.Name = "cbParent";
			// 
			// cbType
			// 
			resources.ApplyResources(cbType, "cbType");
			cbType.DropDownStyle = ComboBoxStyle.DropDownList;
			cbType.FormattingEnabled = true;
			cbType.Name = "cbType";
			cbType.SelectedIndexChanged += cbType_SelectedIndexChanged;
			// 
			// bCancel
			// 
			resources.ApplyResources(bCancel, "bCancel");
			bCancel.DialogResult = DialogResult.Cancel;
			bCancel.Name = "bCancel";
			// 
			// bOk
			// 
			resources.ApplyResources(bOk, "bOk");
			bOk.Name = "bOk";
			bOk.Click += bOk_Click;
			// 
			// errorProvider
			// 
			errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			errorProvider.ContainerControl = this;
			// 
			// NewStyleDialog
			// 
			AcceptButton = bOk;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = bCancel;
			Controls.Add(bCancel);
			Controls.Add(bOk);
			Controls.Add(cbType);
			Controls.Add(cbParent);
			Controls.Add(tbName);
			Controls.Add(lType);
			Controls.Add(lParent);
			Controls.Add(lName);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "NewStyleDialog";
			ShowInTaskbar = false;
			Load += NewStyleDialog_Load;
			((ISupportInitialize)errorProvider).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
