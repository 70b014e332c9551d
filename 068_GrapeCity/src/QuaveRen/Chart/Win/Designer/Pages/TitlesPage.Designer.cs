using GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Pages
{
	partial class TitlesPage
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TitlesPage));
            this.textBoxName=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
            this.labelName=new System.Windows.Forms.Label();
            this.textBoxCaption=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
            this.tbarFont=new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont();
            this.comboBoxDockTo=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
            this.comboBoxDockAlign=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
            this.label2=new System.Windows.Forms.Label();
            this.label1=new System.Windows.Forms.Label();
            this.cbVisible=new System.Windows.Forms.CheckBox();
            this.panelPosition=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
            this.panelCaption=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
            this.toolBarBorder=new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarBorderStyle();
            this.label10=new System.Windows.Forms.Label();
            this.label3=new System.Windows.Forms.Label();
            this.toolBarBackdrop=new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFillStyle();
            this.panelPosition.SuspendLayout();
            this.panelCaption.SuspendLayout();
            this.SuspendLayout();
			// 
			// textBoxName
			// 
            resources.ApplyResources(this.textBoxName,ResourceLookup.LookupValue(117886));
            this.textBoxName.Name=ResourceLookup.LookupValue(117886);
            this.textBoxName.Validated+= new System.EventHandler(this.textBoxName_Validated);
			// 
			// labelName
			// 
            resources.ApplyResources(this.labelName,ResourceLookup.LookupValue(117866));
            this.labelName.Name=ResourceLookup.LookupValue(117866);
			// 
			// textBoxCaption
			// 
            resources.ApplyResources(this.textBoxCaption,ResourceLookup.LookupValue(117780));
            this.textBoxCaption.Name=ResourceLookup.LookupValue(117780);
            this.textBoxCaption.TextChanged+= new System.EventHandler(this.textBoxCaption_TextChanged);
			// 
			// tbarFont
			// 
            resources.ApplyResources(this.tbarFont,ResourceLookup.LookupValue(117763));
            this.tbarFont.IsStyleAvailable=false;
            this.tbarFont.Name=ResourceLookup.LookupValue(117763);
			// 
			// comboBoxDockTo
			// 
            this.comboBoxDockTo.DropDownStyle=System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxDockTo,ResourceLookup.LookupValue(117772));
            this.comboBoxDockTo.Name=ResourceLookup.LookupValue(117772);
            this.comboBoxDockTo.SelectedIndexChanged+= new System.EventHandler(this.comboBoxDockTo_SelectedIndexChanged);
			// 
			// comboBoxDockAlign
			// 
            this.comboBoxDockAlign.DropDownStyle=System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxDockAlign,ResourceLookup.LookupValue(117819));
            this.comboBoxDockAlign.Name=ResourceLookup.LookupValue(117819);
            this.comboBoxDockAlign.SelectedIndexChanged+= new System.EventHandler(this.comboBoxDockAlign_SelectedIndexChanged);
			// 
			// label2
			// 
            resources.ApplyResources(this.label2,ResourceLookup.LookupValue(117805));
            this.label2.Name=ResourceLookup.LookupValue(117805);
			// 
			// label1
			// 
            resources.ApplyResources(this.label1,ResourceLookup.LookupValue(117716));
            this.label1.Name=ResourceLookup.LookupValue(117716);
			// 
			// cbVisible
			// 
            resources.ApplyResources(this.cbVisible,ResourceLookup.LookupValue(117723));
            this.cbVisible.Name=ResourceLookup.LookupValue(117723);
            this.cbVisible.CheckedChanged+= new System.EventHandler(this.cbVisible_CheckedChanged);
			// 
			// panelPosition
			// 
            resources.ApplyResources(this.panelPosition,ResourceLookup.LookupValue(117701));
            this.panelPosition.BackColor=System.Drawing.Color.Transparent;
            this.panelPosition.BorderColor=System.Drawing.Color.FromArgb(0, 45, 150);
            this.panelPosition.BorderStyle=System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelPosition.BorderWidth=1;
            this.panelPosition.Controls.Add(this.comboBoxDockAlign);
            this.panelPosition.Controls.Add(this.label2);
            this.panelPosition.Controls.Add(this.label1);
            this.panelPosition.Controls.Add(this.comboBoxDockTo);
            this.panelPosition.EndColor=System.Drawing.Color.FromArgb(3, 56, 147);
            this.panelPosition.Expandable=false;
            this.panelPosition.GradientMode=System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelPosition.Name=ResourceLookup.LookupValue(117701);
            this.panelPosition.PanelState=GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Pinned;
            this.panelPosition.StartColor=System.Drawing.Color.FromArgb(89, 135, 214);
			this.panelPosition.TabStop = false;
            this.panelPosition.TitleColor=System.Drawing.Color.White;
            this.panelPosition.TitleFont=new System.Drawing.Font(ResourceLookup.LookupValue(117747), 8F);
			// 
			// panelCaption
			// 
            resources.ApplyResources(this.panelCaption,ResourceLookup.LookupValue(117736));
            this.panelCaption.BackColor=System.Drawing.Color.Transparent;
            this.panelCaption.BorderColor=System.Drawing.Color.FromArgb(0, 45, 150);
            this.panelCaption.BorderStyle=System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCaption.BorderWidth=1;
            this.panelCaption.Controls.Add(this.toolBarBorder);
            this.panelCaption.Controls.Add(this.label10);
            this.panelCaption.Controls.Add(this.label3);
            this.panelCaption.Controls.Add(this.toolBarBackdrop);
            this.panelCaption.Controls.Add(this.textBoxCaption);
            this.panelCaption.Controls.Add(this.tbarFont);
            this.panelCaption.EndColor=System.Drawing.Color.FromArgb(3, 56, 147);
            this.panelCaption.Expandable=false;
            this.panelCaption.GradientMode=System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelCaption.Name=ResourceLookup.LookupValue(117736);
            this.panelCaption.PanelState=GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Pinned;
            this.panelCaption.StartColor=System.Drawing.Color.FromArgb(89, 135, 214);
			this.panelCaption.TabStop = false;
            this.panelCaption.TitleColor=System.Drawing.Color.White;
            this.panelCaption.TitleFont=new System.Drawing.Font(ResourceLookup.LookupValue(117747), 8F);
			// 
			// toolBarBorder
			// 
            resources.ApplyResources(this.toolBarBorder,ResourceLookup.LookupValue(117653));
            this.toolBarBorder.IsStyleAvailable=false;
            this.toolBarBorder.Name=ResourceLookup.LookupValue(117653);
			// 
			// label10
			// 
            resources.ApplyResources(this.label10,ResourceLookup.LookupValue(117635));
            this.label10.Name=ResourceLookup.LookupValue(117635);
			// 
			// label3
			// 
            resources.ApplyResources(this.label3,ResourceLookup.LookupValue(117643));
            this.label3.Name=ResourceLookup.LookupValue(117643);
			// 
			// toolBarBackdrop
			// 
            resources.ApplyResources(this.toolBarBackdrop,ResourceLookup.LookupValue(117682));
            this.toolBarBackdrop.IsStyleAvailable=false;
            this.toolBarBackdrop.Name=ResourceLookup.LookupValue(117682);
			// 
			// TitlesPage
			// 
            this.Controls.Add(this.panelCaption);
            this.Controls.Add(this.panelPosition);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.cbVisible);
            this.Controls.Add(this.textBoxName);
            this.Name=ResourceLookup.LookupValue(117666);
            resources.ApplyResources(this,ResourceLookup.LookupValue(117677));
            this.panelPosition.ResumeLayout(false);
            this.panelPosition.PerformLayout();
            this.panelCaption.ResumeLayout(false);
            this.panelCaption.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #region Component Designer generated code
		private void LocalizeComponent()
		{
			this.labelName.Text = Globalization.strings.bblx;
			this.label2.Text = Globalization.strings.bblv;
			this.label1.Text = Globalization.strings.bblu;
			this.cbVisible.Text = Globalization.strings.bbls;
			this.panelPosition.Text = Globalization.strings.bblz;
			this.panelCaption.Text = Globalization.strings.bbly;
			this.label10.Text = Globalization.strings.bblt;
			this.label3.Text = Globalization.strings.bblw;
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
		#endregion

		// Position panel
		private System.Windows.Forms.Label label1;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxDockTo;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxDockAlign;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.CheckBox cbVisible;
		private System.Windows.Forms.Label labelName;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox textBoxCaption;
		private System.Windows.Forms.Label label3;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox textBoxName;
		private ToolBarFont tbarFont;
		private ToolBarBorderStyle toolBarBorder;
		private ToolBarFillStyle toolBarBackdrop;
		private YaPanel panelPosition;
		private YaPanel panelCaption;
	}
}
