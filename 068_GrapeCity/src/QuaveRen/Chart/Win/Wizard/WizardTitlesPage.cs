/*
 * A wizard page for adding, selecting and editing the chart's titles. Setting WizardForm binds the
 * collection editor to the preview control's Titles list. Selecting an item fills the text, font,
 * backdrop, border, dock, visibility and name controls from that Title and enables both property
 * panels. The change handlers then write edits back to the Title held in _currentTitle, and name
 * or text validation asks the editor to refresh the item's label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Wizard
{
	internal class WizardTitlesPage : UserControl, IWizardAware
	{
        private System.ComponentModel.Container components = null;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFillStyle toolBarHeaderBackdrop;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label10;
        private GrapeCity.QuaveRen.Chart.Win.Designer.CollectionEditor collectionEditor;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel yaPanelTitles;
        private Label labelGapH;
        private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxDockAlign;
        private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel panelPosition;
        private CheckBox cbVisible;
        private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel yaPanel1;
        private Label labelName;
        private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox textBoxName;
        private Label labelDock;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarBorderStyle toolBarHeaderBorder;
        private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox textBoxTitle;
        private GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont toolBarFontTitle;
        private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel panelTitle;

		private WizardForm _wizardForm;
		/// <summary>
		/// The title selected in the collection editor, or null when nothing is selected; the
		/// change handlers return early on null.
		/// </summary>
		private Title _currentTitle;

		public WizardTitlesPage()
		{
			InitializeComponent();
			this.LocalizeComponent();
            // Both property panels stay disabled until collectionEditor_SelectionChange receives a
            // non-null Title.
            panelPosition.Enabled = panelTitle.Enabled = false;
            comboBoxDockAlign.Items.Clear();
            // One entry per DockType value, each wrapped with its type;
            // comboBoxDockAlign_SelectedIndexChanged unwraps Value back into a DockType.
            foreach (DockType dt in Enum.GetValues(typeof(DockType)))
                comboBoxDockAlign.Items.Add(new UiHelpers.TypedValueWrapper(dt, typeof(DockType)));
		}

		private void LocalizeComponent()
		{
            labelName.Text = Globalization.strings.nameLabel;
            textBoxName.Text = Globalization.strings.nameTextBox;
            cbVisible.Text = Globalization.strings.enabledCheckBox;
            labelDock.Text = Globalization.strings.dockAlignLabel;
            yaPanelTitles.Text = Globalization.strings.titlesListPanel;
            label10.Text = Globalization.strings.fontPanel;
            label2.Text = Globalization.strings.textPanel;
            panelTitle.Text = Globalization.strings.propertiesPanel;
		}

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
            this.yaPanelTitles.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Normal;
            this.yaPanelTitles.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
            this.yaPanelTitles.TabStop = false;
            this.yaPanelTitles.TitleColor = System.Drawing.Color.White;
            this.yaPanelTitles.TitleFont = new System.Drawing.Font("Tahoma", 8F);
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
            this.yaPanel1.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Normal;
            this.yaPanel1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
            this.yaPanel1.TabStop = false;
            this.yaPanel1.TitleColor = System.Drawing.Color.White;
            this.yaPanel1.TitleFont = new System.Drawing.Font("Tahoma", 8F);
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
            this.panelPosition.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Normal;
            this.panelPosition.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
            this.panelPosition.TabStop = false;
            this.panelPosition.TitleColor = System.Drawing.Color.White;
            this.panelPosition.TitleFont = new System.Drawing.Font("Tahoma", 8F);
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
            this.textBoxName.Validated += new System.EventHandler(this.textBoxName_Validated);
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
            this.panelTitle.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Normal;
            this.panelTitle.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
            this.panelTitle.TabStop = false;
            this.panelTitle.TitleColor = System.Drawing.Color.White;
            this.panelTitle.TitleFont = new System.Drawing.Font("Tahoma", 8F);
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
            this.Name = "WizardTitlesPage";
            this.yaPanelTitles.ResumeLayout(false);
            this.yaPanel1.ResumeLayout(false);
            this.panelPosition.ResumeLayout(false);
            this.panelPosition.PerformLayout();
            this.panelTitle.ResumeLayout(false);
            this.panelTitle.PerformLayout();
            this.ResumeLayout(false);

		}

        /// <summary>
        /// Assigning the form points the collection editor at the preview control's Titles, so it
        /// must run before titles can be listed; a null form throws NullReferenceException here.
        /// </summary>
        public WizardForm WizardForm
        {
            set
            {
                _wizardForm = value;
                this.collectionEditor.ItemList = _wizardForm.PreviewControl.Titles;
            }
        }

        public void OnDatasourceChanged()
        {
        }

        /// <summary>
        /// Builds a default title, for example "Title" plus whatever UiHelpers adds to make it
        /// unique among the editor's items, with Text copied from Name and visible set on.
        /// </summary>
        private void collectionEditor_ItemAdd(out Object newItem)
        {
            Title NewTitle = new Title();
            NewTitle.Name = UiHelpers.GetUniqueItemName("Title", collectionEditor);
            NewTitle.Text = NewTitle.Name;
            NewTitle.Visible = true;
            newItem = NewTitle;
        }

		private void collectionEditor_SelectionChange(Object selectedItem)
		{
			// _currentTitle is assigned before the controls are filled, so the TextChanged,
			// SelectedIndexChanged and CheckedChanged events raised by the assignments below write
			// the new title's own values back to it rather than to the previous title.
			_currentTitle = selectedItem as Title;
			if (null != (Object)_currentTitle)
			{
				textBoxTitle.Text = _currentTitle.Text;
				toolBarFontTitle.InitFrom(_currentTitle);
				toolBarHeaderBackdrop.AttachObject(_currentTitle.Backdrop);
				toolBarHeaderBorder.AttachObject(_currentTitle.Border);
                comboBoxDockAlign.SelectedItem = new UiHelpers.TypedValueWrapper(_currentTitle.Docking, typeof(DockType));
                cbVisible.Checked = _currentTitle.Visible;
                textBoxName.Text = _currentTitle.Name;
			}
			else
			{
				// With _currentTitle null, the events raised by clearing these controls hit the
				// early returns in the handlers.
				textBoxTitle.Text = string.Empty;
				toolBarFontTitle.InitFrom((Title)null);
				toolBarHeaderBackdrop.AttachObject(null);
				toolBarHeaderBorder.AttachObject(null);
                comboBoxDockAlign.SelectedItem = null;
                cbVisible.Checked = false;
                textBoxName.Text = string.Empty;
            }
            // Enabled is touched only when the selection state flips, and both panels always
            // toggle together.
            if (panelTitle.Enabled != (null != (Object)_currentTitle))
                panelPosition.Enabled = panelTitle.Enabled = null != (Object)_currentTitle;
        }

        /// <summary>
        /// The title text is applied on every keystroke, while the editor's item label is refreshed
        /// only in textBoxTitle_Validated.
        /// </summary>
        private void textBoxTitle_TextChanged(object sender, EventArgs e)
        {
            if (null == (Object)_currentTitle)
                return;
            _currentTitle.Text = (sender as TextBox).Text;
        }

        private void textBoxTitle_Validated(object sender, EventArgs e)
        {
            collectionEditor.UpdateItemName(_currentTitle);
		}

        private void comboBoxDockAlign_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (null == (Object)_currentTitle)
                return;
            UiHelpers.TypedValueWrapper item = (UiHelpers.TypedValueWrapper)comboBoxDockAlign.SelectedItem;
            _currentTitle.Docking = (DockType)item.Value;
        }

        private void cbVisible_CheckedChanged(object sender, EventArgs e)
        {
            if (null == (Object)_currentTitle)
                return;
            _currentTitle.Visible = cbVisible.Checked;
        }

        /// <summary>
        /// The name is committed only when the box is validated on losing focus, and the editor
        /// then refreshes the item's displayed name.
        /// </summary>
        private void textBoxName_Validated(object sender, EventArgs e)
        {
            if (null == (Object)_currentTitle)
                return;
            _currentTitle.Name = (sender as TextBox).Text;
            collectionEditor.UpdateItemName(_currentTitle);
        }
    }
}
