/*
 * Edits one chart Title at a time in a Windows Forms page. OnSelectionChange copies the selected
 * Title's visibility, name, caption, font, backdrop, border and docking into the controls, and
 * enables the page only when a Title is selected. The control event handlers then write each edit
 * back to that same currentTitle. The dock-to list holds a "(none)" entry followed by the chart
 * areas of the SharpGraph set through Control, and is rebuilt when that property is set or when an
 * Add collection change arrives. New titles come from OnItemAddEvent, named against the collection
 * editor, and ActivateItem selects the last item of a parent collection when it is a Title.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Globalization;
using fpe = GrapeCity.QuaveRen.VisualStudio.Internal.fpe;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	internal class TitlesPage : System.Windows.Forms.UserControl, fnx
	{
		/// <summary>
		/// Index-0 entry of comboBoxDockTo; because it is a string, the as-ChartArea cast in
		/// comboBoxDockTo_SelectedIndexChanged turns it into a null DockArea.
		/// </summary>
		private const string CCHARTAREA_NONE = "(none)";

		#region Controls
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
		#endregion
		private System.ComponentModel.Container components = null;

		private SharpGraph graphControl;
		private CollectionEditor collMgr;
		private Title currentTitle;

		public TitlesPage()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			LocalizeComponent();
			// The page stays disabled until OnSelectionChange receives a Title.
			this.Enabled = false;

			comboBoxDockAlign.Items.Clear();
			// Adds one fpe.fpf entry per DockType value, in enum order;
			// comboBoxDockAlign_SelectedIndexChanged later casts Item back to DockType.
			foreach (DockType t in Enum.GetValues(typeof(DockType)))
			{
				comboBoxDockAlign.Items.Add(new fpe.fpf(t, typeof(DockType)));
			}
		}

		#region  Localize component
		private void LocalizeComponent()
		{
			this.labelName.Text = strings.TitlesPage_labelNameText;
			this.label2.Text = strings.TitlesPage_label2Text;
			this.label1.Text = strings.TitlesPage_label1Text;
			this.cbVisible.Text = strings.TitlesPage_cbVisibleText;
			this.panelPosition.Text = strings.TitlesPage_panelPositionText;
			this.panelCaption.Text = strings.TitlesPage_panelCaptionText;
			this.label10.Text = strings.TitlesPage_label10Text;
			this.label3.Text = strings.TitlesPage_label3Text;
		}
		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TitlesPage));
            this.textBoxName = new GrapeCity.QuaveRen.VisualStudio.Internal.FlatTextBox();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxCaption = new GrapeCity.QuaveRen.VisualStudio.Internal.FlatTextBox();
            this.tbarFont = new GrapeCity.QuaveRen.Chart.Designer.ToolBarFont();
            this.comboBoxDockTo = new GrapeCity.QuaveRen.VisualStudio.Internal.FlatComboBox();
            this.comboBoxDockAlign = new GrapeCity.QuaveRen.VisualStudio.Internal.FlatComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbVisible = new System.Windows.Forms.CheckBox();
            this.panelPosition = new GrapeCity.QuaveRen.VisualStudio.Internal.YaPanel();
            this.panelCaption = new GrapeCity.QuaveRen.VisualStudio.Internal.YaPanel();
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
            this.panelPosition.PanelState = GrapeCity.QuaveRen.VisualStudio.Internal.PanelState.Expanded;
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
            this.panelCaption.PanelState = GrapeCity.QuaveRen.VisualStudio.Internal.PanelState.Expanded;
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

		#region  auxiliary properties, methods and events
		public ChartDesignerForm Form
		{
			// The assigned form is accepted and discarded.
			set{}
		}

		public CollectionEditor CollMgr
		{
			set
			{
				collMgr = value;
			}
		}

		public SharpGraph Control
		{
			set
			{
				this.graphControl = value;
				// Rebuilds the area list so it lists the newly attached chart's areas.
				ReloadAreaList();
			}
		}

		  public void OnCollectionChange(CollectionType type)
		  {
			  // Only additions reload the list; other change types leave it as it is.
			  if (type == CollectionType.Add)
				  ReloadAreaList();
		  }

		  public void OnSelectionChange(object selectedItem)
		  {
			  // Any non-Title selection, including null, yields null and disables the page.
			  currentTitle = selectedItem as Title;
			  this.Enabled = currentTitle != null;
			  if (currentTitle != null)
			  {
				  this.cbVisible.Checked = currentTitle.Visible;
				  this.textBoxName.Text = currentTitle.Name;
				  this.textBoxCaption.Text = currentTitle.Text;
				  this.tbarFont.InitFrom(currentTitle);
				  this.toolBarBackdrop.AttachObject(currentTitle.Backdrop);
				  this.toolBarBorder.AttachObject(currentTitle.Border);
				  this.comboBoxDockAlign.SelectedItem = new GrapeCity.QuaveRen.VisualStudio.Internal.fpe.fpf(currentTitle.Docking, typeof(DockType));
				  // Falls back to "(none)" when the title has no area or its area is not among the
				  // listed entries.
				  if ((currentTitle.DockArea != null) && (comboBoxDockTo.Items.Contains(currentTitle.DockArea)))
					  comboBoxDockTo.SelectedItem = currentTitle.DockArea;
				  else
					  comboBoxDockTo.SelectedIndex = 0;
			  }
		  }

		  public void OnItemAddEvent(out object newItem)
		  {
			  Title title = new Title();
			  // The name is generated against collMgr from the "Title" base, and the caption
			  // starts out equal to it.
			  title.Name = fpe.GenerateUniqCollectionItemName("Title", collMgr);
			  title.Text = title.Name;
			  title.Visible = true;
			  newItem = title;
		  }

        /// <summary>
        /// Returns false only when the last item's exact type is not Title, so a subclass also
        /// fails; an empty collection returns true with nothing selected. Example: with 3 items,
        /// index 2 is checked and, if a Title, becomes collMgr's selected item.
        /// </summary>
        public bool ActivateItem(ArrayList parentCollection)
		  {
			  int i = parentCollection.Count;
			  if (i == 0)
				  return true;
			  if (parentCollection[i-1].GetType() != typeof(Title))
				  return false;
			  if (collMgr != null) 
				  collMgr.SelectedItem = parentCollection[i-1];

			  return true;
		  }

		  public void ReloadAreaList()
		  {
			  // create list of available areas
			  ChartArea oldChartArea = null;
			  // The area is captured before Clear so the selection can be restored once the list
			  // is rebuilt.
			  if (currentTitle != null)
				  oldChartArea = currentTitle.DockArea;
			  comboBoxDockTo.Items.Clear();
			  comboBoxDockTo.Items.Add(CCHARTAREA_NONE);
			  if (this.graphControl != null)
			  {
				  foreach (ChartArea ca in this.graphControl.ChartAreas)
				  {
					  comboBoxDockTo.Items.Add(ca);
				  }
				  // Restores the previous area only if the chart still contains it; otherwise
				  // index 0 is selected, and the change handler then sets the title's DockArea to
				  // null.
				  if ((oldChartArea != null)
					  && (graphControl.ChartAreas.Contains(oldChartArea)))
					  comboBoxDockTo.SelectedItem = oldChartArea;
				  else
					  comboBoxDockTo.SelectedIndex = 0;
			  }
		  }
		#endregion

		  #region controls handling

		  private void textBoxName_Validated(object sender, EventArgs e)
		  {
			  currentTitle.Name = (sender as TextBox).Text;
			  // Lets collMgr refresh the item's displayed name; the caption handler does the same.
			  if (collMgr != null)
				  collMgr.UpdateItemName(currentTitle);
		  }

		  private void textBoxCaption_TextChanged(object sender, EventArgs e)
		  {
			  // Runs on every text change, so the title's Text follows the box keystroke by
			  // keystroke.
			  currentTitle.Text = (sender as TextBox).Text;
			  if (collMgr != null)
				  collMgr.UpdateItemName(currentTitle);
		  }

		  private void comboBoxDockAlign_SelectedIndexChanged(object sender, EventArgs e)
		  {
			  fpe.fpf it = (fpe.fpf)comboBoxDockAlign.SelectedItem;
			  currentTitle.Docking = (DockType)it.Item;
		  }

		  private void comboBoxDockTo_SelectedIndexChanged(object sender, EventArgs e)
		  {
			  ChartArea ca = comboBoxDockTo.SelectedItem as ChartArea;
			  if (currentTitle != null)
				  if (currentTitle.DockArea != ca)
					  currentTitle.DockArea = ca;
		  }

		  private void cbVisible_CheckedChanged(object sender, EventArgs e)
		  {
			  if (currentTitle != null)
				  currentTitle.Visible = (sender as CheckBox).Checked;
		  }

		  #endregion
	}
}
