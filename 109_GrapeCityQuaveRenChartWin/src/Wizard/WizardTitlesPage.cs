/*
 * Wizard page for a chart's titles. A collection editor bound to the preview chart's title
 * collection adds titles and reports which one is selected. The selection becomes _currentTitle
 * and is copied into the detail controls. Edits in those controls (text, name, visibility,
 * docking, font, fill and border) are written straight back to that title. The detail panels are
 * enabled only while a title is selected.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Wizard
{
	internal class WizardTitlesPage : UserControl, IWizardPage
	{
		private readonly Container components = null;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFillStyle toolBarHeaderBackdrop;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label10;
		private GrapeCity.QuaveRen.Chart.Win.Designer.CollectionEditor collectionEditor;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel yaPanelTitles;
		private System.Windows.Forms.Label labelGapH;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxDockAlign;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel panelPosition;
		private System.Windows.Forms.CheckBox cbVisible;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel yaPanel1;
		private System.Windows.Forms.Label labelName;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox textBoxName;
		private System.Windows.Forms.Label labelDock;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarBorderStyle toolBarHeaderBorder;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox textBoxTitle;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont toolBarFontTitle;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel panelTitle;
		/// <summary>
		/// Only assigned through the WizardForm setter, which also binds the collection editor.
		/// </summary>
		private WizardForm _wizardForm;
		/// <summary>
		/// The title being edited, or null when nothing is selected. Every change handler returns
		/// early on null.
		/// </summary>
		private Title _currentTitle;

		public WizardTitlesPage()
		{
			InitializeComponent();
			Font = DefaultFontFactory.DefaultWinFormsFont;
			collectionEditor.Font = Font;
			panelPosition.Font = Font;
			panelTitle.Font = Font;
			LocalizeComponent();
			// Stays disabled until the editor reports a selection.
			panelPosition.Enabled = panelTitle.Enabled = false;
			comboBoxDockAlign.Items.Clear();
			// Each DockType value is wrapped so the drop-down shows a display item and keeps the
			// enum value for the change handler.
			foreach (DockType item in Enum.GetValues(typeof(DockType)))
				comboBoxDockAlign.Items.Add(new ChartUtilities.EnumItem(item, typeof(DockType)));
		}

		private void LocalizeComponent()
		{
			labelName.Text = Globalization.strings.cbz;
			textBoxName.Text = Globalization.strings.ccc;
			cbVisible.Text = Globalization.strings.cbv;
			labelDock.Text = Globalization.strings.cby;
			yaPanelTitles.Text = Globalization.strings.ccd;
			label10.Text = Globalization.strings.cbw;
			label2.Text = Globalization.strings.cbx;
			panelTitle.Text = Globalization.strings.ccb;
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardTitlesPage));
			this.labelGapH = new System.Windows.Forms.Label();
			this.yaPanelTitles = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.yaPanel1 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.collectionEditor = new GrapeCity.QuaveRen.Chart.Win.Designer.CollectionEditor();
			this.panelPosition = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxName = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
			this.cbVisible = new System.Windows.Forms.CheckBox();
			this.labelDock = new System.Windows.Forms.Label();
			this.comboBoxDockAlign = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.panelTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.toolBarHeaderBorder = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarBorderStyle();
			this.label10 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.toolBarHeaderBackdrop = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFillStyle();
			this.toolBarFontTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont();
			this.textBoxTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
			this.yaPanelTitles.SuspendLayout();
			this.yaPanel1.SuspendLayout();
			this.panelPosition.SuspendLayout();
			this.panelTitle.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelGapH
			// 
			this.labelGapH.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.labelGapH, "labelGapH");
			this.labelGapH.Name = "labelGapH";
			// 
			// yaPanelTitles
			// 
			this.yaPanelTitles.BackColor = System.Drawing.Color.AliceBlue;
			this.yaPanelTitles.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanelTitles.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanelTitles.BorderWidth = 1;
			this.yaPanelTitles.Controls.Add(this.yaPanel1);
			this.yaPanelTitles.Controls.Add(this.panelPosition);
			resources.ApplyResources(this.yaPanelTitles, "yaPanelTitles");
			this.yaPanelTitles.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.yaPanelTitles.Expandable = false;
			this.yaPanelTitles.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanelTitles.Name = "yaPanelTitles";
			this.yaPanelTitles.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.yaPanelTitles.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanelTitles.TabStop = false;
			this.yaPanelTitles.TitleColor = System.Drawing.Color.White;
			this.yaPanelTitles.TitleFont = DefaultFontFactory.GetDefaultWinFormsFont(8F, System.Drawing.FontStyle.Regular);
			// 
			// yaPanel1
			// 
			resources.ApplyResources(this.yaPanel1, "yaPanel1");
			this.yaPanel1.BackColor = System.Drawing.Color.AliceBlue;
			this.yaPanel1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanel1.BorderWidth = 1;
			this.yaPanel1.Controls.Add(this.collectionEditor);
			this.yaPanel1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.yaPanel1.Expandable = false;
			this.yaPanel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanel1.Name = "yaPanel1";
			this.yaPanel1.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.yaPanel1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanel1.TabStop = false;
			this.yaPanel1.TitleColor = System.Drawing.Color.White;
			this.yaPanel1.TitleFont = DefaultFontFactory.GetDefaultWinFormsFont(8F, System.Drawing.FontStyle.Regular);
			// 
			// collectionEditor
			// 
			this.collectionEditor.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.collectionEditor, "collectionEditor");
			this.collectionEditor.ItemList = null;
			this.collectionEditor.Name = "collectionEditor";
			this.collectionEditor.SelectedItem = null;
			this.collectionEditor.SelectionChange += new GrapeCity.QuaveRen.Chart.Win.Designer.CollectionEditor.SelectionChangeEvent(this.collectionEditor_SelectionChange);
			this.collectionEditor.ItemAdd += new GrapeCity.QuaveRen.Chart.Win.Designer.CollectionEditor.ItemAddEvent(this.collectionEditor_ItemAdd);
			// 
			// panelPosition
			// 
			resources.ApplyResources(this.panelPosition, "panelPosition");
			this.panelPosition.BackColor = System.Drawing.Color.AliceBlue;
			this.panelPosition.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelPosition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelPosition.BorderWidth = 1;
			this.panelPosition.Controls.Add(this.labelName);
			this.panelPosition.Controls.Add(this.textBoxName);
			this.panelPosition.Controls.Add(this.cbVisible);
			this.panelPosition.Controls.Add(this.labelDock);
			this.panelPosition.Controls.Add(this.comboBoxDockAlign);
			this.panelPosition.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.panelPosition.Expandable = false;
			this.panelPosition.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelPosition.Name = "panelPosition";
			this.panelPosition.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.panelPosition.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelPosition.TabStop = false;
			this.panelPosition.TitleColor = System.Drawing.Color.White;
			this.panelPosition.TitleFont = DefaultFontFactory.GetDefaultWinFormsFont(8F, System.Drawing.FontStyle.Regular);
			// 
			// labelName
			// 
			resources.ApplyResources(this.labelName, "labelName");
			this.labelName.Name = "labelName";
			// 
			// textBoxName
			// 
			resources.ApplyResources(this.textBoxName, "textBoxName");
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxName_Validating);
			// 
			// cbVisible
			// 
			resources.ApplyResources(this.cbVisible, "cbVisible");
			this.cbVisible.Name = "cbVisible";
			this.cbVisible.CheckedChanged += new System.EventHandler(this.cbVisible_CheckedChanged);
			// 
			// labelDock
			// 
			resources.ApplyResources(this.labelDock, "labelDock");
			this.labelDock.Name = "labelDock";
			// 
			// comboBoxDockAlign
			// 
			this.comboBoxDockAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxDockAlign, "comboBoxDockAlign");
			this.comboBoxDockAlign.Name = "comboBoxDockAlign";
			this.comboBoxDockAlign.SelectedIndexChanged += new System.EventHandler(this.comboBoxDockAlign_SelectedIndexChanged);
			// 
			// panelTitle
			// 
			this.panelTitle.BackColor = System.Drawing.Color.AliceBlue;
			this.panelTitle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelTitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelTitle.BorderWidth = 1;
			this.panelTitle.Controls.Add(this.toolBarHeaderBorder);
			this.panelTitle.Controls.Add(this.label10);
			this.panelTitle.Controls.Add(this.label2);
			this.panelTitle.Controls.Add(this.toolBarHeaderBackdrop);
			this.panelTitle.Controls.Add(this.toolBarFontTitle);
			this.panelTitle.Controls.Add(this.textBoxTitle);
			resources.ApplyResources(this.panelTitle, "panelTitle");
			this.panelTitle.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.panelTitle.Expandable = false;
			this.panelTitle.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelTitle.Name = "panelTitle";
			this.panelTitle.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.panelTitle.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelTitle.TabStop = false;
			this.panelTitle.TitleColor = System.Drawing.Color.White;
			this.panelTitle.TitleFont = DefaultFontFactory.GetDefaultWinFormsFont(8F, System.Drawing.FontStyle.Regular);
			// 
			// toolBarHeaderBorder
			// 
			resources.ApplyResources(this.toolBarHeaderBorder, "toolBarHeaderBorder");
			this.toolBarHeaderBorder.IsStyleAvailable = false;
			this.toolBarHeaderBorder.Name = "toolBarHeaderBorder";
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// toolBarHeaderBackdrop
			// 
			resources.ApplyResources(this.toolBarHeaderBackdrop, "toolBarHeaderBackdrop");
			this.toolBarHeaderBackdrop.IsStyleAvailable = false;
			this.toolBarHeaderBackdrop.Name = "toolBarHeaderBackdrop";
			// 
			// toolBarFontTitle
			// 
			resources.ApplyResources(this.toolBarFontTitle, "toolBarFontTitle");
			this.toolBarFontTitle.IsStyleAvailable = false;
			this.toolBarFontTitle.Name = "toolBarFontTitle";
			// 
			// textBoxTitle
			// 
			resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
			this.textBoxTitle.Name = "textBoxTitle";
			this.textBoxTitle.TextChanged += new System.EventHandler(this.textBoxTitle_TextChanged);
			this.textBoxTitle.Validated += new System.EventHandler(this.textBoxTitle_Validated);
			// 
			// WizardTitlesPage
			// 
			this.BackColor = System.Drawing.Color.AliceBlue;
			this.Controls.Add(this.yaPanelTitles);
			this.Controls.Add(this.labelGapH);
			this.Controls.Add(this.panelTitle);
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "WizardTitlesPage";
			this.yaPanelTitles.ResumeLayout(false);
			this.yaPanel1.ResumeLayout(false);
			this.panelPosition.ResumeLayout(false);
			this.panelPosition.PerformLayout();
			this.panelTitle.ResumeLayout(false);
			this.panelTitle.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion Component Designer generated code

		/// <summary>
		/// Must be set before titles can be listed or added, because the preview control's Titles
		/// collection becomes the editor's item list.
		/// </summary>
		public WizardForm WizardForm
		{
			set
			{
				_wizardForm = value;
				collectionEditor.ItemList = _wizardForm.PreviewControl.Titles;
			}
		}

		public void OnDatasourceChanged()
		{
		}

		/// <summary>
		/// The new title starts visible, with its text equal to a name that ResolveItemName picks
		/// from a base string and the editor's current items.
		/// </summary>
		private void collectionEditor_ItemAdd(out object newItem)
		{
			var title = new Title() { Name = ChartUtilities.ResolveItemName(IdeSR.cbs, collectionEditor) };
			title.Text = title.Name;
			title.Visible = true;
			newItem = title;
		}

		/// <summary>
		/// _currentTitle is assigned before the controls are filled. Setting the controls fires
		/// their change handlers, which then write the same values back to the new title, not the
		/// old one. With no selection the handlers return early, so clearing the controls changes
		/// no title.
		/// </summary>
		private void collectionEditor_SelectionChange(object selectedItem)
		{
			_currentTitle = selectedItem as Title;
			if (_currentTitle != null)
			{
				textBoxTitle.Text = _currentTitle.Text;
				toolBarFontTitle.InitFrom(_currentTitle);
				toolBarHeaderBackdrop.AttachObject(_currentTitle.Backdrop);
				toolBarHeaderBorder.AttachObject(_currentTitle.Border);
				comboBoxDockAlign.SelectedItem = new ChartUtilities.EnumItem(_currentTitle.Docking, typeof(DockType));
				cbVisible.Checked = _currentTitle.Visible;
				textBoxName.Text = _currentTitle.Name;
			}
			else
			{
				textBoxTitle.Text = string.Empty;
				toolBarFontTitle.InitFrom(null);
				toolBarHeaderBackdrop.AttachObject(null);
				toolBarHeaderBorder.AttachObject(null);
				comboBoxDockAlign.SelectedItem = null;
				cbVisible.Checked = false;
				textBoxName.Text = string.Empty;
			}
			// Enabled is changed only when the selection switches between none and some.
			if (panelTitle.Enabled != (_currentTitle != null))
			{
				panelPosition.Enabled = panelTitle.Enabled = _currentTitle != null;
			}
		}

		/// <summary>
		/// Copies each keystroke into the title. The editor's displayed name is refreshed only on
		/// validation.
		/// </summary>
		private void textBoxTitle_TextChanged(object sender, EventArgs e)
		{
			if (_currentTitle == null) return;
			_currentTitle.Text = (sender as TextBox).Text;
		}

		private void textBoxTitle_Validated(object sender, EventArgs e)
		{
			collectionEditor.UpdateItemName(_currentTitle);
		}

		private void comboBoxDockAlign_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_currentTitle == null) return;
			var selectedItem = (ChartUtilities.EnumItem)comboBoxDockAlign.SelectedItem;
			_currentTitle.Docking = (DockType)selectedItem.Value;
		}

		private void cbVisible_CheckedChanged(object sender, EventArgs e)
		{
			if (_currentTitle == null) return;
			_currentTitle.Visible = cbVisible.Checked;
		}

		/// <summary>
		/// If setting the name throws, the exception message is shown, and e.Cancel keeps focus in
		/// the box until a valid name is entered.
		/// </summary>
		private void textBoxName_Validating(object sender, CancelEventArgs e)
		{
			if (_currentTitle == null) return;
			try
			{
				_currentTitle.Name = (sender as TextBox).Text;
				collectionEditor.UpdateItemName(_currentTitle);
			}
			catch (Exception ex)
			{
				e.Cancel = true;
				Control owner = this;
				while (!(owner is Form) && owner != null) owner = owner.Parent;
				MessageBox.Show(this, ex.Message, owner != null ? owner.Text : string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
