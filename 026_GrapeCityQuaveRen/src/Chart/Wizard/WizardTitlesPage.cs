/*
 * Wizard page that lists the preview chart's titles in a collection editor and edits the selected
 * one. Setting WizardForm binds the editor to PreviewControl.Titles. Each selection change stores
 * the title in _currentTitle and loads its text, font, backdrop, border, docking, visibility and
 * name into the controls; the position and title panels are enabled only while a title is
 * selected. The control handlers write edits straight back to _currentTitle and return early when
 * nothing is selected. Name changes are pushed back to the editor so its list shows the new name.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Designer;
using static GrapeCity.QuaveRen.Chart.Designer.UiUtil;

namespace GrapeCity.QuaveRen.Chart.Wizard
{
	[Obfuscation( Feature = "renaming", Exclude = true )]
	internal class WizardTitlesPage : UserControl, IWizardPage
	{
		#region members variables
		private System.ComponentModel.Container components;
		private ToolBarFillStyle toolBarHeaderBackdrop;
		private Label label2;
		private Label label10;
		private CollectionEditor	collectionEditor;
		private YaPanel yaPanelTitles;
		private Label labelGapH;
		private FlatComboBox comboBoxDockAlign;
		private YaPanel panelPosition;
		private CheckBox cbVisible;
		private YaPanel yaPanel1;
		private Label labelName;
		private FlatTextBox textBoxName;
		private Label labelDock;
		private ToolBarBorderStyle toolBarHeaderBorder;
		private FlatTextBox textBoxTitle;
		private ToolBarFont toolBarFontTitle;
		private YaPanel panelTitle;
		
		private WizardForm _wizardForm;
		/// <summary>
		/// The title being edited, or null when the editor has no Title selected; the write-back
		/// handlers check it before changing anything.
		/// </summary>
		private Title     _currentTitle       = null;
		#endregion

		#region construction & destruction

		public WizardTitlesPage()
		{
			InitializeComponent();

			LocalizeComponent();

			// Both panels stay disabled until the first selection supplies a title.
			panelPosition.Enabled = panelTitle.Enabled = false;

			// fill DockAlign combobox
			comboBoxDockAlign.Items.Clear();
			// Adds one list item per DockType value, so the selected item can be cast straight
			// back to DockType.
			foreach ( DockType v in Enum.GetValues( typeof( DockType ) ) )
				comboBoxDockAlign.Items.Add( new LocalizableListItem( v, typeof( DockType ) ) );
		}

		/// <summary>
		/// Runs after InitializeComponent, so these localized strings replace any text assigned
		/// there.
		/// </summary>
		private void LocalizeComponent()
		{
			labelName.Text = Globalization.strings.WizardTitlesPage_labelNameText;
			textBoxName.Text = Globalization.strings.WizardTitlesPage_textBoxNameText;
			cbVisible.Text = Globalization.strings.WizardTitlesPage_cbVisibleText;
			labelDock.Text = Globalization.strings.WizardTitlesPage_labelDockText;
			yaPanelTitles.Text = Globalization.strings.WizardTitlesPage_yaPanelTitlesText;
			label10.Text = Globalization.strings.WizardTitlesPage_label10Text;
			label2.Text = Globalization.strings.WizardTitlesPage_label2Text;
			panelTitle.Text = Globalization.strings.WizardTitlesPage_panelTitleText;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

        #region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardTitlesPage));
            this.labelGapH = new System.Windows.Forms.Label();
            this.yaPanelTitles = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
            this.yaPanel1 = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
            this.collectionEditor = new GrapeCity.QuaveRen.Chart.Designer.CollectionEditor();
            this.panelPosition = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new GrapeCity.QuaveRen.Chart.Designer.FlatTextBox();
            this.cbVisible = new System.Windows.Forms.CheckBox();
            this.labelDock = new System.Windows.Forms.Label();
            this.comboBoxDockAlign = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
            this.panelTitle = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
            this.toolBarHeaderBorder = new GrapeCity.QuaveRen.Chart.Designer.ToolBarBorderStyle();
            this.label10 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.toolBarHeaderBackdrop = new GrapeCity.QuaveRen.Chart.Designer.ToolBarFillStyle();
            this.toolBarFontTitle = new GrapeCity.QuaveRen.Chart.Designer.ToolBarFont();
            this.textBoxTitle = new GrapeCity.QuaveRen.Chart.Designer.FlatTextBox();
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
            this.yaPanelTitles.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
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
            this.yaPanel1.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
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
            this.collectionEditor.SelectionChange += new GrapeCity.QuaveRen.Chart.Designer.CollectionEditor.SelectionChangeEvent(this.collectionEditor_SelectionChange);
            this.collectionEditor.ItemAdd += new GrapeCity.QuaveRen.Chart.Designer.CollectionEditor.ItemAddEvent(this.collectionEditor_ItemAdd);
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
            this.panelPosition.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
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
            this.panelTitle.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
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
		#endregion

        #region IWizardPage

        public WizardForm WizardForm
        {
            set 
            { 
                _wizardForm = value;
                // The editor works on the preview control's own Titles collection rather than on a
                // separate list.
                collectionEditor.ItemList = _wizardForm.PreviewControl.Titles;
            }
        }

        public void OnDatasourceChanged()
        {
            //no additional code
        }

        #endregion

        #region Collection editor event handlers

        /// <summary>
        /// Each new title gets a name that GenerateUniqCollectionItemName makes unique within the
        /// editor, starts with that name as its text, and is visible.
        /// </summary>
        private void collectionEditor_ItemAdd( out object newItem )
        {
            Title newTitle = new Title();
            newTitle.Name = UiUtil.GenerateUniqCollectionItemName( "Title", collectionEditor );
            newTitle.Text = newTitle.Name;
            newTitle.Visible = true;
            newItem = newTitle;
        }

        private void collectionEditor_SelectionChange( object selectedItem )
        {
            // The field is set before the controls are filled, so change events raised while
            // filling only write back the values just read. In the cleared branch those handlers
            // return early because the field is null.
            _currentTitle = selectedItem as Title;

            if ( _currentTitle != null )
            {
                textBoxTitle.Text = _currentTitle.Text;
                toolBarFontTitle.InitFrom( _currentTitle );
                toolBarHeaderBackdrop.AttachObject( _currentTitle.Backdrop );
                toolBarHeaderBorder.AttachObject( _currentTitle.Border );
                comboBoxDockAlign.SelectedItem = new LocalizableListItem( _currentTitle.Docking, typeof( DockType ) );
                cbVisible.Checked = _currentTitle.Visible;
                textBoxName.Text = _currentTitle.Name;
            }
            else
            {
                textBoxTitle.Text = string.Empty;
                toolBarFontTitle.InitFrom( (Title)null );
                toolBarHeaderBackdrop.AttachObject( null );
                toolBarHeaderBorder.AttachObject( null );
                comboBoxDockAlign.SelectedItem = null;
                cbVisible.Checked = false;
                textBoxName.Text = string.Empty;
            }

            // Both panels follow the selection state; the comparison skips the reassignment when
            // that state has not changed.
            if ( panelTitle.Enabled != ( _currentTitle != null ) )
                panelPosition.Enabled = panelTitle.Enabled = ( _currentTitle != null );
        }

        #endregion

        #region control event handlers

        private void textBoxTitle_TextChanged( object sender, EventArgs e )
        {
            if ( _currentTitle == null )
                return ;
            // Every keystroke updates the title text, while the editor's item label is refreshed
            // only on validation.
            _currentTitle.Text = (sender as TextBox).Text;
        }

        private void textBoxTitle_Validated( object sender, EventArgs e )
        {
            collectionEditor.UpdateItemName(_currentTitle);
        }

        private void comboBoxDockAlign_SelectedIndexChanged( object sender, EventArgs e )
        {
            if ( _currentTitle == null )
                return ; 
            // Items come only from the constructor's DockType list, so the selected entry carries
            // a DockType value.
            LocalizableListItem item = (LocalizableListItem)comboBoxDockAlign.SelectedItem;
            _currentTitle.Docking = (DockType)item.Item;
        }

        private void cbVisible_CheckedChanged( object sender, EventArgs e )
        {
            if ( _currentTitle == null )
                return;

            _currentTitle.Visible = cbVisible.Checked;
        }

        private void textBoxName_Validated( object sender, EventArgs e )
        {
            if ( _currentTitle == null )
                return;

            // The name is committed only on validation, not per keystroke, and the editor's list
            // entry is then refreshed to show it.
            _currentTitle.Name = ( sender as TextBox ).Text;
            collectionEditor.UpdateItemName(_currentTitle);
        }
        #endregion

    }
}
