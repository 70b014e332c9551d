/*
 * Provides the chart designer's editing page for a single chart Title, binding its controls to the
 * Title held in currentTitle. The host supplies the graph through Control, which fills the
 * dock-area list, and the collection editor through CollMgr, which is used for naming and
 * selection. OnSelectionChange binds a Title and copies its values into the controls. The control
 * event handlers then write user edits straight back to that Title. OnCollectionChange refreshes
 * the area list for chart-level changes, and OnItemAddEvent builds new titles.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[System.Reflection.Obfuscation(Feature="renaming", Exclude=true)]
	internal class TitlesPage : UserControl, IDesignerPage
	{
		#region Fields (20)

		/// <summary>
		/// Text of the 'none' entry in the dock area list of a title.
		/// </summary>
		private const string CCHARTAREA_NONE = "(none)";

		private ToolBarFont tbarFont;
		private System.Windows.Forms.CheckBox cbVisible;
		private FlatTextBox textBoxCaption;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelName;
		private FlatTextBox textBoxName;
		private FlatComboBox comboBoxDockAlign;
		private FlatComboBox comboBoxDockTo;
		private YaPanel panelPosition;
		private YaPanel panelCaption;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label3;
		private ToolBarBorderStyle toolBarBorder;
		private ToolBarFillStyle toolBarBackdrop;

		private System.ComponentModel.Container components;

		private SharpGraph graphControl;
		private CollectionEditor collMgr;

		/// <summary>
		/// The Title being edited. It is null whenever the selection is not a Title, and in that
		/// case the page stays disabled.
		/// </summary>
		private Title currentTitle;

		#endregion Fields

		#region Init Code =======================================================

		public TitlesPage() : base()
		{
			this.InitializeComponent();
			this.LocalizeComponent();
			// The page stays disabled until OnSelectionChange receives a Title.
			this.Enabled = false;

			// Fills combobox DockAlign
			this.comboBoxDockAlign.Items.Clear();
			// Adds one entry per DockType value, each wrapping the enum value so
			// comboBoxDockAlign_SelectedIndexChanged can cast item.Item back to DockType.
			foreach (DockType dt in Enum.GetValues(typeof(DockType)))
			{
				this.comboBoxDockAlign.Items.Add(new UiUtil.LocalizableListItem(dt, typeof(DockType)));
			}
		}

		private void LocalizeComponent()
		{
			this.labelName.Text = Globalization.strings.TitlesPage_labelNameText;
			this.label2.Text = Globalization.strings.TitlesPage_label2Text;
			this.label1.Text = Globalization.strings.TitlesPage_label1Text;
			this.cbVisible.Text = Globalization.strings.TitlesPage_cbVisibleText;
			this.panelPosition.Text = Globalization.strings.TitlesPage_panelPositionText;
			this.panelCaption.Text = Globalization.strings.TitlesPage_panelCaptionText;
			this.label10.Text = Globalization.strings.TitlesPage_label10Text;
			this.label3.Text = Globalization.strings.TitlesPage_label3Text;
		}

		protected override void Dispose(bool disposing)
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

		#region Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TitlesPage));
			this.textBoxName = new GrapeCity.QuaveRen.Chart.Designer.FlatTextBox();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxCaption = new GrapeCity.QuaveRen.Chart.Designer.FlatTextBox();
			this.tbarFont = new GrapeCity.QuaveRen.Chart.Designer.ToolBarFont();
			this.comboBoxDockTo = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.comboBoxDockAlign = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.cbVisible = new System.Windows.Forms.CheckBox();
			this.panelPosition = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.panelCaption = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.toolBarBorder = new GrapeCity.QuaveRen.Chart.Designer.ToolBarBorderStyle();
			this.label10 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.toolBarBackdrop = new GrapeCity.QuaveRen.Chart.Designer.ToolBarFillStyle();
			this.panelPosition.SuspendLayout();
			this.panelCaption.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxName
			// 
			resources.ApplyResources(this.textBoxName, "textBoxName");
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Validated += new System.EventHandler(this.textBoxName_Validated);
			// 
			// labelName
			// 
			resources.ApplyResources(this.labelName, "labelName");
			this.labelName.Name = "labelName";
			// 
			// textBoxCaption
			// 
			resources.ApplyResources(this.textBoxCaption, "textBoxCaption");
			this.textBoxCaption.Name = "textBoxCaption";
			this.textBoxCaption.TextChanged += new System.EventHandler(this.textBoxCaption_TextChanged);
			// 
			// tbarFont
			// 
			resources.ApplyResources(this.tbarFont, "tbarFont");
			this.tbarFont.IsStyleAvailable = false;
			this.tbarFont.Name = "tbarFont";
			// 
			// comboBoxDockTo
			// 
			this.comboBoxDockTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxDockTo, "comboBoxDockTo");
			this.comboBoxDockTo.Name = "comboBoxDockTo";
			this.comboBoxDockTo.SelectedIndexChanged += new System.EventHandler(this.comboBoxDockTo_SelectedIndexChanged);
			// 
			// comboBoxDockAlign
			// 
			this.comboBoxDockAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxDockAlign, "comboBoxDockAlign");
			this.comboBoxDockAlign.Name = "comboBoxDockAlign";
			this.comboBoxDockAlign.SelectedIndexChanged += new System.EventHandler(this.comboBoxDockAlign_SelectedIndexChanged);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// cbVisible
			// 
			resources.ApplyResources(this.cbVisible, "cbVisible");
			this.cbVisible.Name = "cbVisible";
			this.cbVisible.CheckedChanged += new System.EventHandler(this.cbVisible_CheckedChanged);
			// 
			// panelPosition
			// 
			resources.ApplyResources(this.panelPosition, "panelPosition");
			this.panelPosition.BackColor = System.Drawing.Color.Transparent;
			this.panelPosition.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.panelPosition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelPosition.BorderWidth = 1;
			this.panelPosition.Controls.Add(this.comboBoxDockAlign);
			this.panelPosition.Controls.Add(this.label2);
			this.panelPosition.Controls.Add(this.label1);
			this.panelPosition.Controls.Add(this.comboBoxDockTo);
			this.panelPosition.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.panelPosition.Expandable = false;
			this.panelPosition.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelPosition.Name = "panelPosition";
			this.panelPosition.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.panelPosition.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelPosition.TabStop = false;
			this.panelPosition.TitleColor = System.Drawing.Color.White;
			this.panelPosition.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			// 
			// panelCaption
			// 
			resources.ApplyResources(this.panelCaption, "panelCaption");
			this.panelCaption.BackColor = System.Drawing.Color.Transparent;
			this.panelCaption.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.panelCaption.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelCaption.BorderWidth = 1;
			this.panelCaption.Controls.Add(this.toolBarBorder);
			this.panelCaption.Controls.Add(this.label10);
			this.panelCaption.Controls.Add(this.label3);
			this.panelCaption.Controls.Add(this.toolBarBackdrop);
			this.panelCaption.Controls.Add(this.textBoxCaption);
			this.panelCaption.Controls.Add(this.tbarFont);
			this.panelCaption.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.panelCaption.Expandable = false;
			this.panelCaption.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelCaption.Name = "panelCaption";
			this.panelCaption.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.panelCaption.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelCaption.TabStop = false;
			this.panelCaption.TitleColor = System.Drawing.Color.White;
			this.panelCaption.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			// 
			// toolBarBorder
			// 
			resources.ApplyResources(this.toolBarBorder, "toolBarBorder");
			this.toolBarBorder.IsStyleAvailable = false;
			this.toolBarBorder.Name = "toolBarBorder";
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// toolBarBackdrop
			// 
			resources.ApplyResources(this.toolBarBackdrop, "toolBarBackdrop");
			this.toolBarBackdrop.IsStyleAvailable = false;
			this.toolBarBackdrop.Name = "toolBarBackdrop";
			// 
			// TitlesPage
			// 
			this.Controls.Add(this.panelCaption);
			this.Controls.Add(this.panelPosition);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.cbVisible);
			this.Controls.Add(this.textBoxName);
			this.Name = "TitlesPage";
			resources.ApplyResources(this, "$this");
			this.panelPosition.ResumeLayout(false);
			this.panelPosition.PerformLayout();
			this.panelCaption.ResumeLayout(false);
			this.panelCaption.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#endregion Init Code

		#region Interface implementation ========================================

		public ChartDesignerForm Form
		{
			// The form is accepted but not stored.
			set {}
		}

		public CollectionEditor CollMgr
		{
			set { collMgr = value; }
		}

		public SharpGraph Control
		{
			set 
			{ 
				graphControl = value;
				// Rebuilds the Dock-to list from the new graph's ChartAreas.
				ReloadAreaList();
			}
		}

		public void OnCollectionChange(CollectionType type)
		{
			if (type == CollectionType.CHART)
			{
				// Only chart-level changes can add or remove areas; other collection types leave
				// the list as it is.
				ReloadAreaList();
			}
		}
	
		public void OnSelectionChange(object selectedItem)
		{
			// Any non-Title selection, including null, clears the bound title and disables the
			// page.
			currentTitle = selectedItem as Title;
			this.Enabled = (currentTitle != null);
			// Fills the data
			if (currentTitle != null)
			{
				// currentTitle is assigned before these setters run, so change handlers fired by
				// them write the same values back to it.
				cbVisible.Checked       = currentTitle.Visible;
				textBoxName.Text        = currentTitle.Name;
				textBoxCaption.Text     = currentTitle.Text;
				tbarFont.InitFrom(currentTitle);
				toolBarBackdrop.AttachObject(currentTitle.Backdrop);
				toolBarBorder.AttachObject(currentTitle.Border);
				comboBoxDockAlign.SelectedItem = new UiUtil.LocalizableListItem(currentTitle.Docking, typeof(DockType));
				// 'None' always exists but it may not be in the list yet
				if ( (currentTitle.DockArea == null) || !comboBoxDockTo.Items.Contains(currentTitle.DockArea) )
					comboBoxDockTo.SelectedIndex = 0;
				else
					comboBoxDockTo.SelectedItem = currentTitle.DockArea;
			}
		}

		public void OnItemAddEvent(out object newItem)
		{
			Title newtitle = new Title();
			// The name is made unique among the items known to collMgr; the caption starts as that
			// name and the title starts visible.
			newtitle.Name = UiUtil.GenerateUniqCollectionItemName("Title", collMgr);
			newtitle.Text = newtitle.Name;
			newtitle.Visible = true;
			newItem = newtitle;
		}

		public bool ActivateItem(ArrayList parentCollection)
		{
			// parentCollection is a batch of collections, e.g. Mychart, Series[0], GraphicObject[0]: 
			//	we use it to figure out which collection to show after an item deletion
			int collCount = parentCollection.Count;
			// An empty batch reports success without selecting anything.
			if (collCount == 0)
			{
				return true;
			}
			else if (parentCollection[collCount-1].GetType() == typeof(Title))
			{
				// The GetType check is an exact match, so subclasses of Title fall through to
				// false. A Title still returns true even when collMgr is null.
				if (collMgr != null)
				{
					collMgr.SelectedItem = parentCollection[collCount-1];
				}
				return true;
			}
			return false;
		}

		#endregion Interface implementation

		#region Methods (6) 

		// Public Methods (1) 

		/// <summary>
        /// Reloads the areas (Dock to).
        /// </summary>
		public void ReloadAreaList()
		{
			// Save the selection
            ChartArea prevSelection = (currentTitle != null) ? currentTitle.DockArea : null;

			// Fills comboBox
			comboBoxDockTo.Items.Clear();
			// "(none)" is always index 0, and comboBoxDockTo_SelectedIndexChanged turns it into a
			// null DockArea because it is not a ChartArea.
			comboBoxDockTo.Items.Add(CCHARTAREA_NONE);
			// Without a graph the list holds only "(none)", and no selection is set.
			if (graphControl != null)
			{
				foreach (ChartArea ca in graphControl.ChartAreas )
				{
					comboBoxDockTo.Items.Add(ca);
				}
				// Restore selection
				if ( (prevSelection != null) && graphControl.ChartAreas.Contains(prevSelection) )
				{
					// Selecting here fires comboBoxDockTo_SelectedIndexChanged. If the title's
					// area was removed from ChartAreas, index 0 is chosen instead and the handler
					// sets DockArea to null.
					comboBoxDockTo.SelectedItem = prevSelection;
				}
				else
				{
					comboBoxDockTo.SelectedIndex = 0;
				}
			}
		}

		// Private Methods (5) 

		private void textBoxName_Validated(object sender, EventArgs e)
		{
			// The name is committed only when the box validates, such as on leaving it, while the
			// caption updates on every keystroke.
			this.currentTitle.Name = (sender as TextBox).Text;
            if (collMgr != null)
			{
				// Tells the collection editor that the item's name changed.
				collMgr.UpdateItemName(currentTitle);
			}
		}

		private void textBoxCaption_TextChanged(object sender, EventArgs e)
		{
            // Each text change is written straight to the title and reported to collMgr.
            this.currentTitle.Text = (sender as TextBox).Text;
			
			if (collMgr != null)
			{
				collMgr.UpdateItemName(currentTitle);
			}
		}

		private void comboBoxDockAlign_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UiUtil.LocalizableListItem item = (UiUtil.LocalizableListItem)comboBoxDockAlign.SelectedItem;
			// item.Item holds the DockType boxed when the list was filled.
			this.currentTitle.Docking = (DockType)item.Item;
		}

		private void comboBoxDockTo_SelectedIndexChanged(object sender, EventArgs e)
		{
			ChartArea ca = (comboBoxDockTo.SelectedItem as ChartArea);
			// The comparison skips reassigning an unchanged area.
			if( currentTitle != null && this.currentTitle.DockArea != ca )
			{
				this.currentTitle.DockArea = ca;
			}
		}

		private void cbVisible_CheckedChanged(object sender, EventArgs e)
		{
			// Edits are ignored while no title is bound.
			if (currentTitle != null)
			{
				this.currentTitle.Visible = (sender as CheckBox).Checked;
			}
		}

		#endregion Methods
	}
}
