/*
 * A property page for editing the chart Title that the designer has selected. The host supplies
 * the collection editor through CollMgr and the chart through Control. Setting Control fills the
 * dock-to list with "(none)" followed by the chart's areas. OnSelectionChange loads the selected
 * Title into the controls and enables the page only when a Title is selected. The UI handlers then
 * write each edit straight back to currentTitle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using GrapeCity.QuaveRen.Chart.Win.Globalization;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Pages
{
	internal class TitlesPage : System.Windows.Forms.UserControl, IDesignerPage
	{
		/// <summary>
		/// This is always item 0 of comboBoxDockTo. Selecting it gives null through "as ChartArea",
		/// so the title's DockArea is cleared.
		/// </summary>
		private const string CCHARTAREA_NONE = "(none)";
		private GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont tbarFont;

		private System.Windows.Forms.CheckBox cbVisible;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox textBoxCaption;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelName;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox textBoxName;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxDockAlign;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxDockTo;
	
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel panelPosition;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel panelCaption;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label3;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarBorderStyle toolBarBorder;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFillStyle toolBarBackdrop;
		private System.ComponentModel.Container components = null;
		
		private SharpGraph		graphControl;
		private CollectionEditor		collMgr;
		private Title currentTitle;
		

		public TitlesPage()
		{
			InitializeComponent();
			//set the default form font
			this.Font = DefaultFontFactory.DefaultWinFormsFont;

			LocalizeComponent();
			
			// The page stays disabled until OnSelectionChange receives a Title.
			this.Enabled = false;
			comboBoxDockAlign.Items.Clear();
			DockType[] dockTypeArr =  (DockType[])Enum.GetValues( typeof(DockType) );
			// Each DockType is wrapped in an EnumItem. OnSelectionChange later assigns a new
			// EnumItem, so it matches a list entry only if EnumItem compares equal by value.
			foreach(DockType dt in dockTypeArr )
				comboBoxDockAlign.Items.Add(new ChartUtilities.EnumItem(dt, typeof(DockType)));
		}

		private void LocalizeComponent()
		{
			//---- Visible ---
			cbVisible.Text = strings.CVISIBLE;
			
			//--- Position ----
			panelPosition.Text = strings.CPOSITION;
			labelName.Text = strings.CNAME_COLON;
			label2.Text = strings.CALIGN_COLON;
			label1.Text = strings.CDOCK_COLON;				

			//---- Caption -----
			panelCaption.Text = strings.CCAPTION;
			label10.Text = strings.CBORDER_COLON;
			label3.Text = strings.CBACKGROUND_COLON;			
		}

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
			this.textBoxName = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxCaption = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
			this.tbarFont = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont();
			this.comboBoxDockTo = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.comboBoxDockAlign = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.cbVisible = new System.Windows.Forms.CheckBox();
			this.panelPosition = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.panelCaption = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.toolBarBorder = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarBorderStyle();
			this.label10 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.toolBarBackdrop = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFillStyle();
			this.panelPosition.SuspendLayout();
			this.panelCaption.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxName
			// 
			resources.ApplyResources(this.textBoxName, "textBoxName");
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxName_Validating);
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
			this.panelPosition.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(45)), ((System.Byte)(150)));
			this.panelPosition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelPosition.BorderWidth = 1;
			this.panelPosition.Controls.Add(this.comboBoxDockAlign);
			this.panelPosition.Controls.Add(this.label2);
			this.panelPosition.Controls.Add(this.label1);
			this.panelPosition.Controls.Add(this.comboBoxDockTo);
			this.panelPosition.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(3)), ((System.Byte)(56)), ((System.Byte)(147)));
			this.panelPosition.Expandable = false;
			this.panelPosition.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelPosition.Name = "panelPosition";
			this.panelPosition.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.panelPosition.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(89)), ((System.Byte)(135)), ((System.Byte)(214)));
			this.panelPosition.TabStop = false;
			this.panelPosition.TitleColor = System.Drawing.Color.White;
			this.panelPosition.TitleFont = DefaultFontFactory.GetDefaultWinFormsFont(8, System.Drawing.FontStyle.Regular);
			// 
			// panelCaption
			// 
			resources.ApplyResources(this.panelCaption, "panelCaption");
			this.panelCaption.BackColor = System.Drawing.Color.Transparent;
			this.panelCaption.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(45)), ((System.Byte)(150)));
			this.panelCaption.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelCaption.BorderWidth = 1;
			this.panelCaption.Controls.Add(this.toolBarBorder);
			this.panelCaption.Controls.Add(this.label10);
			this.panelCaption.Controls.Add(this.label3);
			this.panelCaption.Controls.Add(this.toolBarBackdrop);
			this.panelCaption.Controls.Add(this.textBoxCaption);
			this.panelCaption.Controls.Add(this.tbarFont);
			this.panelCaption.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(3)), ((System.Byte)(56)), ((System.Byte)(147)));
			this.panelCaption.Expandable = false;
			this.panelCaption.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelCaption.Name = "panelCaption";
			this.panelCaption.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.panelCaption.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(89)), ((System.Byte)(135)), ((System.Byte)(214)));
			this.panelCaption.TabStop = false;
			this.panelCaption.TitleColor = System.Drawing.Color.White;
			this.panelCaption.TitleFont = DefaultFontFactory.GetDefaultWinFormsFont(8, System.Drawing.FontStyle.Regular);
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
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.panelPosition.ResumeLayout(false);
			this.panelPosition.PerformLayout();
			this.panelCaption.ResumeLayout(false);
			this.panelCaption.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
			
		}
		#endregion

		#region IDesignerPage implementation
		

		public ChartDesignerForm Form
		{
			// The assigned form is ignored.
			set
			{
				
			}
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
				graphControl = value;
				
				// The area list is rebuilt here so the dock-to choices match the newly attached
				// chart.
				ReloadAreaList();
			}
		}

		public void OnCollectionChange(CollectionType type)
		{
			// Only element changes trigger a reload; other collection change types are ignored.
			if (type == CollectionType.CollectionElemChanged)
				ReloadAreaList();
		}

		public void OnSelectionChange(object selectedItem)
		{
			// currentTitle is assigned before the controls are filled. Setting them fires their
			// change handlers, which must write back to this title and not the previous one.
			this.currentTitle = selectedItem as Title;
			
			this.Enabled = (currentTitle != null);

			if( currentTitle != null )
			{
				cbVisible.Checked = currentTitle.Visible;
				
				textBoxName.Text = currentTitle.Name;
				textBoxCaption.Text = currentTitle.Text;
				tbarFont.InitFrom( currentTitle );
				toolBarBackdrop.AttachObject( currentTitle.Backdrop );
				toolBarBorder.AttachObject(currentTitle.Border);

				comboBoxDockAlign.SelectedItem = new ChartUtilities.EnumItem(currentTitle.Docking, typeof(DockType));
				
				// A dock area missing from the list, for example after it was removed, falls back
				// to "(none)".
				if (currentTitle.DockArea != null && comboBoxDockTo.Items.Contains(currentTitle.DockArea))
					comboBoxDockTo.SelectedItem = currentTitle.DockArea;
				else
					comboBoxDockTo.SelectedIndex = 0;
			}
		}

		public void OnItemAddEvent(out object newItem)
		{
			Title newTitle = new Title();
			// The name is made unique against the collection editor, and the caption starts out
			// equal to it.
			newTitle.Name = ChartUtilities.ResolveItemName(strings.CTITLE_PREFIX, this.collMgr);
			newTitle.Text = newTitle.Name;

			newTitle.Visible = true;

			newItem = newTitle;
		}

		public bool ActivateItem(ArrayList parentCollection)
		{
			// Only the last element is checked. GetType rules out subclasses of Title, and an
			// empty collection returns true without selecting anything.
			int i = parentCollection.Count;
			if (i > 0)
			{
				if (parentCollection[i - 1].GetType() != typeof(Title))
					return false;

				if (collMgr != null)
					collMgr.SelectedItem = parentCollection[i - 1];
			}
			return true;
		}

		public void ReloadAreaList()
		{
			// save the current selected area
			ChartArea savedArea = null;

			// The area is captured first so the selection can be restored after the list is
			// rebuilt.
			if (currentTitle != null)
				savedArea = currentTitle.DockArea;

			comboBoxDockTo.Items.Clear();

			// the "none" item always comes first
			comboBoxDockTo.Items.Add(CCHARTAREA_NONE);

			// With no chart attached, the list holds only "(none)" and no selection is set.
			if (graphControl != null)
			{
				// graph control is present
				// get the areas collection from it
				
				foreach (ChartArea area in graphControl.ChartAreas)
					comboBoxDockTo.Items.Add(area);

				// make sure the saved area still exists
				if (savedArea != null && graphControl.ChartAreas.Contains(savedArea))
				{
					// restore selection
					comboBoxDockTo.SelectedItem = savedArea;
				}
				else
				{
					// select the "none" item
					comboBoxDockTo.SelectedIndex = 0;
				}
			}
		}
		#endregion
		
		#region UI Event handlers
		private void textBoxName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				// Any exception from the setter or from UpdateItemName cancels validation, which
				// keeps focus in the name box.
				this.currentTitle.Name = (sender as TextBox).Text;

				if (collMgr != null)
					collMgr.UpdateItemName(currentTitle);
			}
			catch(Exception ex)
			{
				e.Cancel = true;
				System.Windows.Forms.Control ctl = this;

				// The loop walks up the parent chain to find the hosting Form, whose title becomes
				// the message box caption; the caption is empty if none is found.
				while( ctl != null && !(ctl is System.Windows.Forms.Form) )
				{
					ctl = ctl.Parent;
				}

				string caption = ctl !=null ? ctl.Text: string.Empty;
				MessageBox.Show( this, ex.Message, caption  ,MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		private void textBoxCaption_TextChanged(object sender, System.EventArgs e)
		{
			// This runs on every keystroke and refreshes the item's entry in the collection
			// editor.
			this.currentTitle.Text = (sender as TextBox).Text;

			if (collMgr != null)
				collMgr.UpdateItemName(currentTitle);
		}

		private void comboBoxDockAlign_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ChartUtilities.EnumItem c = (ChartUtilities.EnumItem)comboBoxDockAlign.SelectedItem;
			// Value is cast back to DockType, which assumes every entry in the list is an
			// EnumItem.
			currentTitle.Docking = (DockType)c.Value;
		}

		private void comboBoxDockTo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ChartArea a = comboBoxDockTo.SelectedItem as ChartArea;
			
			// The comparison avoids reassigning an unchanged area.
			if (currentTitle != null && currentTitle.DockArea != a)
			{
				currentTitle.DockArea = a;
			}
		}

		private void cbVisible_CheckedChanged(object sender, System.EventArgs e)
		{
			// The null check skips the write while no Title is selected.
			if (currentTitle != null)
				this.currentTitle.Visible = (sender as CheckBox).Checked;
		}
		#endregion UI Event handlers
	}
}
