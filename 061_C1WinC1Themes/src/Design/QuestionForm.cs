/*
 * Asks a yes/no question and can remember the answer in the default value of a per-user registry
 * key, with "1" for yes and "0" for no. Question returns a stored answer without showing anything.
 * Otherwise it raises ShowingDialog, shows the form and stores the answer if the checkbox is
 * ticked. GetQuestionAnswer only reads the stored answer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using C1.Win.Localization;

namespace C1.Win.C1Themes.Design
{
	[EndUserLocalizeOptions]
	internal class QuestionForm : Form
	{
		private IContainer components;
		protected CheckBox m_chkDisableQuestion;
		protected Button m_btnYes;
		protected Label m_lblQuestionText;
		protected Button m_btnNo;
		const string c_YesValue = "1";
		const string c_NoValue = "0";

		public QuestionForm()
		{
			this.InitializeComponent();
			C1.Win.Localization.StringsManager.LocalizeControl(typeof(DesignStrings), this, typeof(QuestionForm));
		}

		/// <summary>
		/// This event is fired when ananother "Confirmation dialog" is showing.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static event EventHandler ShowingDialog;

		/// <summary>
		/// Raised with a null sender just before Question shows each dialog.
		/// </summary>
		static void OnShowingDialog()
		{
			if (ShowingDialog != null)
				ShowingDialog(null, EventArgs.Empty);
		}

		/// <summary>
		/// Helper method
		/// </summary>
		public static bool Question(string questionText, string questionRegistryKey)
		{
			RegistryKey currentKey;
			try
			{
				// The key is opened writable because the answer may be saved after the dialog; a
				// missing key is created. Any registry exception yields false without asking.
				currentKey = Registry.CurrentUser.OpenSubKey(questionRegistryKey, true);
				if (currentKey == null)
					currentKey = Registry.CurrentUser.CreateSubKey(questionRegistryKey);
				else
				{
					// Any stored value other than "1" or "0", or no value at all, falls through to
					// showing the dialog.
					string storedValue = currentKey.GetValue(string.Empty, null) as string;
					if (storedValue == c_YesValue)
						return true;
					if (storedValue == c_NoValue)
						return false;
				}
			}
			catch
			{
				return false;
			}
			using (QuestionForm form = new QuestionForm())
			{
				form.m_lblQuestionText.Text = questionText;
				OnShowingDialog();
				// Only the Yes button counts as yes; No, Escape or closing the window all return
				// false and, if remembered, store "0".
				DialogResult result = form.ShowDialog();
				if (form.m_chkDisableQuestion.Checked)
					currentKey.SetValue(string.Empty, result == DialogResult.Yes ? c_YesValue : c_NoValue);
				return result == DialogResult.Yes;
			}
		}

		/// <summary>
		/// Helper method
		/// </summary>
		public static bool? GetQuestionAnswer(string questionRegistryKey)
		{
			try
			{
				// Opened read-only; returns null when the key or a recognised value is missing, or
				// when reading throws.
				RegistryKey currentKey = Registry.CurrentUser.OpenSubKey(questionRegistryKey);
				if (currentKey != null)
				{
					string storedValue = currentKey.GetValue(string.Empty, null) as string;
					if (storedValue == c_YesValue)
						return true;
					if (storedValue == c_NoValue)
						return false;
				}
			}
			catch
			{
				return null;
			}
			return null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_chkDisableQuestion = new System.Windows.Forms.CheckBox();
			this.m_btnYes = new System.Windows.Forms.Button();
			this.m_lblQuestionText = new System.Windows.Forms.Label();
			this.m_btnNo = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_chkDisableQuestion
			// 
			this.m_chkDisableQuestion.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
			| AnchorStyles.Right)));
			this.m_chkDisableQuestion.AutoSize = true;
			this.m_chkDisableQuestion.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_chkDisableQuestion.Location = new System.Drawing.Point(12, 131);
			this.m_chkDisableQuestion.Name = "m_chkDisableQuestion";
			this.m_chkDisableQuestion.Size = new System.Drawing.Size(185, 18);
			this.m_chkDisableQuestion.TabIndex = 1;
			this.m_chkDisableQuestion.Text = "Do not show this message again";
			// 
			// m_btnYes
			// 
			this.m_btnYes.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.m_btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.m_btnYes.Location = new System.Drawing.Point(222, 128);
			this.m_btnYes.Name = "m_btnYes";
			this.m_btnYes.Size = new System.Drawing.Size(75, 23);
			this.m_btnYes.TabIndex = 2;
			this.m_btnYes.Text = "Yes";
			// 
			// m_lblQuestionText
			// 
			this.m_lblQuestionText.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
			| AnchorStyles.Left)
			| AnchorStyles.Right)));
			this.m_lblQuestionText.Location = new System.Drawing.Point(13, 13);
			this.m_lblQuestionText.Name = "m_lblQuestionText";
			this.m_lblQuestionText.Size = new System.Drawing.Size(365, 100);
			this.m_lblQuestionText.TabIndex = 0;
			this.m_lblQuestionText.Text = "m_lblQuestionText";
			// 
			// m_btnNo
			// 
			this.m_btnNo.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.m_btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
			this.m_btnNo.Location = new System.Drawing.Point(303, 128);
			this.m_btnNo.Name = "m_btnNo";
			this.m_btnNo.Size = new System.Drawing.Size(75, 23);
			this.m_btnNo.TabIndex = 3;
			this.m_btnNo.Text = "No";
			// 
			// QuestionForm
			// 
			this.AcceptButton = this.m_btnYes;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btnNo;
			this.ClientSize = new System.Drawing.Size(390, 163);
			this.Controls.Add(this.m_btnNo);
			this.Controls.Add(this.m_lblQuestionText);
			this.Controls.Add(this.m_btnYes);
			this.Controls.Add(this.m_chkDisableQuestion);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "QuestionForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "C1Themes: Confirmation";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
