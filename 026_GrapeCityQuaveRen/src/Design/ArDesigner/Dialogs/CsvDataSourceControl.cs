/*
 * A designer control that shows a CSV connection string in a text box and lets the user build it
 * in a separate editor dialog; ConnectionString reads and writes the text box directly, with no
 * copy of its own.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System;
using GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	internal class CsvDataSourceControl : UserControl
	{
		/// <summary>
		/// Handed as is to the editor dialog each time Build is clicked.
		/// </summary>
		public ResourceLocator ResourceLocator;

		private IContainer components;
		private Panel _topPanel;
		private Button _btnBuild;
		private Label _lblConnectionString;
		private TextBox _tbConnectionString;
		private TableLayoutPanel tableLayoutPanel1;

		public CsvDataSourceControl()
		{
			InitializeComponent();
			_lblConnectionString.Text = Resources.CsvDataSourceControl_lblConnectionStringText;
			_btnBuild.Text = Resources.CsvDataSourceControl_btnBuildText;
		}

		private void OnBuildClick(object sender, EventArgs e)
		{
			// The editor opens with the current text. The text box changes only when the dialog
			// returns OK, so Cancel keeps the old value.
			var editor = new CsvConnectionStringEditorForm(_tbConnectionString.Text, ResourceLocator);
			if (editor.ShowDialog() == DialogResult.OK)
				_tbConnectionString.Text = editor.ConnectionString;
		}

		public string ConnectionString
		{
			get { return _tbConnectionString.Text; }
			set { _tbConnectionString.Text = value; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(CsvDataSourceControl));
			_topPanel = new Panel();
			tableLayoutPanel1 = new TableLayoutPanel();
			_btnBuild = new Button();
			_lblConnectionString = new Label();
			_tbConnectionString = new TextBox();
			_topPanel.SuspendLayout();
			tableLayoutPanel1.SuspendLayout();
			SuspendLayout();
			// 
			// _topPanel
			// 
			_topPanel.Controls.Add(tableLayoutPanel1);
			resources.ApplyResources(_topPanel, "_topPanel");
			_topPanel.Name = "_topPanel";
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
			tableLayoutPanel1.Controls.Add(_btnBuild, 1, 0);
			tableLayoutPanel1.Controls.Add(_lblConnectionString, 0, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// _btnBuild
			// 
			resources.ApplyResources(_btnBuild, "_btnBuild");
			_btnBuild.Name = "_btnBuild";
			_btnBuild.UseVisualStyleBackColor = true;
			_btnBuild.Click += OnBuildClick;
			// 
			// _lblConnectionString
			// 
			resources.ApplyResources(_lblConnectionString, "_lblConnectionString");
			_lblConnectionString.Name = "_lblConnectionString";
			// 
			// _tbConnectionString
			// 
			resources.ApplyResources(_tbConnectionString, "_tbConnectionString");
			_tbConnectionString.Name = "_tbConnectionString";
			// 
			// CsvDataSourceControl
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_tbConnectionString);
			Controls.Add(_topPanel);
			Name = "CsvDataSourceControl";
			_topPanel.ResumeLayout(false);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
