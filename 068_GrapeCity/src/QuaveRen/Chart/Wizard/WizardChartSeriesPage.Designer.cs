namespace GrapeCity.QuaveRen.Chart.Wizard
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using GrapeCity.QuaveRen.Chart.Designer;

	partial class WizardChartSeriesPage
	{
		private GrapeCity.QuaveRen.Chart.Designer.TabControlEx tabControl1;

		#region Designer Component
		private System.ComponentModel.IContainer components;

		private GrapeCity.QuaveRen.Chart.Designer.FlatTextBox textBoxSeriesName;
		private System.Windows.Forms.Label labelSeriesName;
		private System.Windows.Forms.TabPage tabPageCommon;
		private System.Windows.Forms.TabPage tabPagePointData;
		private System.Windows.Forms.DataGridView dataGridPointData;
		private System.Windows.Forms.ToolTip toolTip1;
		#endregion

		private GrapeCity.QuaveRen.Chart.Designer.YaPanel panelDataBinding;
		private System.Windows.Forms.Label labelVerticalGap2;
		private GrapeCity.QuaveRen.Chart.Designer.YaPanel pnlDataSource;
		private WizardDataSourceEdit dsEdit;
		private System.Windows.Forms.Panel pnlFill;
		private System.Windows.Forms.Panel pnlSeries;
		private GrapeCity.QuaveRen.Chart.Designer.YaPanel pnlSeriesCollection;
		private GrapeCity.QuaveRen.Chart.Designer.YaPanel pnlSeriesDetail;
		private System.Windows.Forms.Label lblSeriesChartType;
		private GrapeCity.QuaveRen.Chart.Designer.FlatComboBox cboSeriesChartType;
		private System.Windows.Forms.Label lblVSep;
		private GrapeCity.QuaveRen.Chart.Designer.CollectionEditor seriesColEdit;
		private System.Windows.Forms.Label lblSplit1;
		private System.Windows.Forms.Label lblSplit2;
		private System.Windows.Forms.Panel panelBind1;
		private GrapeCity.QuaveRen.Chart.Designer.FlatComboBox comboBoxBind1;
		private System.Windows.Forms.Label labelBindValue1;
		private System.Windows.Forms.Panel panelBind4;
		private GrapeCity.QuaveRen.Chart.Designer.FlatComboBox comboBoxBind4;
		private System.Windows.Forms.Label labelBindValue4;
		private System.Windows.Forms.Panel panelBind3;
		private GrapeCity.QuaveRen.Chart.Designer.FlatComboBox comboBoxBind3;
		private System.Windows.Forms.Label labelBindValue3;
		private System.Windows.Forms.Panel panelBind2;
		private GrapeCity.QuaveRen.Chart.Designer.FlatComboBox comboBoxBind2;
		private System.Windows.Forms.Label labelBindValue2;
		private System.Windows.Forms.Panel panelBind5;
		private GrapeCity.QuaveRen.Chart.Designer.FlatComboBox comboBoxBind5;
		private System.Windows.Forms.Label labelBindValue5;
		private System.Windows.Forms.Panel panelDataBindContainer;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardChartSeriesPage));
			this.tabControl1 = new GrapeCity.QuaveRen.Chart.Designer.TabControlEx();
			this.tabPageCommon = new System.Windows.Forms.TabPage();
			this.pnlFill = new System.Windows.Forms.Panel();
			this.pnlSeriesCollection = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.seriesColEdit = new GrapeCity.QuaveRen.Chart.Designer.CollectionEditor();
			this.lblVSep = new System.Windows.Forms.Label();
			this.pnlSeries = new System.Windows.Forms.Panel();
			this.panelDataBinding = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.panelDataBindContainer = new System.Windows.Forms.Panel();
			this.panelBind1 = new System.Windows.Forms.Panel();
			this.comboBoxBind1 = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.labelBindValue1 = new System.Windows.Forms.Label();
			this.panelBind4 = new System.Windows.Forms.Panel();
			this.comboBoxBind4 = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.labelBindValue4 = new System.Windows.Forms.Label();
			this.panelBind3 = new System.Windows.Forms.Panel();
			this.comboBoxBind3 = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.labelBindValue3 = new System.Windows.Forms.Label();
			this.panelBind2 = new System.Windows.Forms.Panel();
			this.comboBoxBind2 = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.labelBindValue2 = new System.Windows.Forms.Label();
			this.panelBind5 = new System.Windows.Forms.Panel();
			this.comboBoxBind5 = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.labelBindValue5 = new System.Windows.Forms.Label();
			this.lblSplit1 = new System.Windows.Forms.Label();
			this.pnlSeriesDetail = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.cboSeriesChartType = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.textBoxSeriesName = new GrapeCity.QuaveRen.Chart.Designer.FlatTextBox();
			this.labelSeriesName = new System.Windows.Forms.Label();
			this.lblSeriesChartType = new System.Windows.Forms.Label();
			this.labelVerticalGap2 = new System.Windows.Forms.Label();
			this.lblSplit2 = new System.Windows.Forms.Label();
			this.pnlDataSource = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.dsEdit = new WizardDataSourceEdit();
			this.tabPagePointData = new System.Windows.Forms.TabPage();
			this.dataGridPointData = new System.Windows.Forms.DataGridView();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.tabControl1.SuspendLayout();
			this.tabPageCommon.SuspendLayout();
			this.pnlFill.SuspendLayout();
			this.pnlSeriesCollection.SuspendLayout();
			this.pnlSeries.SuspendLayout();
			this.panelDataBinding.SuspendLayout();
			this.panelDataBindContainer.SuspendLayout();
			this.panelBind1.SuspendLayout();
			this.panelBind4.SuspendLayout();
			this.panelBind3.SuspendLayout();
			this.panelBind2.SuspendLayout();
			this.panelBind5.SuspendLayout();
			this.pnlSeriesDetail.SuspendLayout();
			this.pnlDataSource.SuspendLayout();
			this.tabPagePointData.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridPointData)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.ActiveFrameColor = System.Drawing.Color.AliceBlue;
			this.tabControl1.Controls.Add(this.tabPageCommon);
			this.tabControl1.Controls.Add(this.tabPagePointData);
			resources.ApplyResources(this.tabControl1, "tabControl1");
			this.tabControl1.InactiveColor = System.Drawing.Color.FromArgb(125, 165, 224);
			this.tabControl1.InactiveFrameColor = System.Drawing.Color.FromArgb(202, 225, 252);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.OutlineColor = System.Drawing.Color.FromArgb(0, 45, 150);
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.TextColor = System.Drawing.Color.Black;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			// 
			// tabPageCommon
			// 
			resources.ApplyResources(this.tabPageCommon, "tabPageCommon");
			this.tabPageCommon.BackColor = System.Drawing.Color.AliceBlue;
			this.tabPageCommon.Controls.Add(this.pnlFill);
			this.tabPageCommon.Controls.Add(this.labelVerticalGap2);
			this.tabPageCommon.Controls.Add(this.lblSplit2);
			this.tabPageCommon.Controls.Add(this.pnlDataSource);
			this.tabPageCommon.Name = "tabPageCommon";
			// 
			// pnlFill
			// 
			this.pnlFill.Controls.Add(this.pnlSeriesCollection);
			this.pnlFill.Controls.Add(this.lblVSep);
			this.pnlFill.Controls.Add(this.pnlSeries);
			resources.ApplyResources(this.pnlFill, "pnlFill");
			this.pnlFill.Name = "pnlFill";
			// 
			// pnlSeriesCollection
			// 
			this.pnlSeriesCollection.BorderColor = System.Drawing.Color.FromArgb(89, 135, 214);
			this.pnlSeriesCollection.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlSeriesCollection.BorderWidth = 1;
			this.pnlSeriesCollection.Controls.Add(this.seriesColEdit);
			resources.ApplyResources(this.pnlSeriesCollection, "pnlSeriesCollection");
			this.pnlSeriesCollection.EndColor = System.Drawing.Color.FromArgb(3, 56, 147);
			this.pnlSeriesCollection.Expandable = false;
			this.pnlSeriesCollection.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.pnlSeriesCollection.Name = "pnlSeriesCollection";
			this.pnlSeriesCollection.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.pnlSeriesCollection.StartColor = System.Drawing.Color.FromArgb(89, 135, 214);
			this.pnlSeriesCollection.TabStop = false;
			this.pnlSeriesCollection.TitleColor = System.Drawing.Color.White;
			this.pnlSeriesCollection.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			// 
			// seriesColEdit
			// 
			this.seriesColEdit.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.seriesColEdit, "seriesColEdit");
			this.seriesColEdit.ItemList = null;
			this.seriesColEdit.Name = "seriesColEdit";
			this.seriesColEdit.SelectedItem = null;
			this.seriesColEdit.ItemAdd += new GrapeCity.QuaveRen.Chart.Designer.CollectionEditor.ItemAddEvent(this.collectionEditor_OnItemAddEvent);
			this.seriesColEdit.SelectionChange += new GrapeCity.QuaveRen.Chart.Designer.CollectionEditor.SelectionChangeEvent(this.collectionEditor_SelectionChange);
			// 
			// lblVSep
			// 
			resources.ApplyResources(this.lblVSep, "lblVSep");
			this.lblVSep.Name = "lblVSep";
			// 
			// pnlSeries
			// 
			this.pnlSeries.Controls.Add(this.panelDataBinding);
			this.pnlSeries.Controls.Add(this.lblSplit1);
			this.pnlSeries.Controls.Add(this.pnlSeriesDetail);
			resources.ApplyResources(this.pnlSeries, "pnlSeries");
			this.pnlSeries.Name = "pnlSeries";
			// 
			// panelDataBinding
			// 
			this.panelDataBinding.BorderColor = System.Drawing.Color.FromArgb(89, 135, 214);
			this.panelDataBinding.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelDataBinding.BorderWidth = 1;
			this.panelDataBinding.Controls.Add(this.panelDataBindContainer);
			resources.ApplyResources(this.panelDataBinding, "panelDataBinding");
			this.panelDataBinding.EndColor = System.Drawing.Color.FromArgb(3, 56, 147);
			this.panelDataBinding.Expandable = false;
			this.panelDataBinding.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelDataBinding.Name = "panelDataBinding";
			this.panelDataBinding.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.panelDataBinding.StartColor = System.Drawing.Color.FromArgb(89, 135, 214);
			this.panelDataBinding.TabStop = false;
			this.panelDataBinding.TitleColor = System.Drawing.Color.White;
			this.panelDataBinding.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			// 
			// panelDataBindContainer
			// 
			resources.ApplyResources(this.panelDataBindContainer, "panelDataBindContainer");
			this.panelDataBindContainer.Controls.Add(this.panelBind1);
			this.panelDataBindContainer.Controls.Add(this.panelBind4);
			this.panelDataBindContainer.Controls.Add(this.panelBind3);
			this.panelDataBindContainer.Controls.Add(this.panelBind2);
			this.panelDataBindContainer.Controls.Add(this.panelBind5);
			this.panelDataBindContainer.Name = "panelDataBindContainer";
			// 
			// panelBind1
			// 
			resources.ApplyResources(this.panelBind1, "panelBind1");
			this.panelBind1.Controls.Add(this.comboBoxBind1);
			this.panelBind1.Controls.Add(this.labelBindValue1);
			this.panelBind1.Name = "panelBind1";
			// 
			// comboBoxBind1
			// 
			resources.ApplyResources(this.comboBoxBind1, "comboBoxBind1");
			this.comboBoxBind1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBind1.Name = "comboBoxBind1";
			this.comboBoxBind1.Validated += new System.EventHandler(this.comboBoxBind_Validated);
			// 
			// labelBindValue1
			// 
			resources.ApplyResources(this.labelBindValue1, "labelBindValue1");
			this.labelBindValue1.Name = "labelBindValue1";
			// 
			// panelBind4
			// 
			resources.ApplyResources(this.panelBind4, "panelBind4");
			this.panelBind4.Controls.Add(this.comboBoxBind4);
			this.panelBind4.Controls.Add(this.labelBindValue4);
			this.panelBind4.Name = "panelBind4";
			// 
			// comboBoxBind4
			// 
			resources.ApplyResources(this.comboBoxBind4, "comboBoxBind4");
			this.comboBoxBind4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBind4.Name = "comboBoxBind4";
			this.comboBoxBind4.Validated += new System.EventHandler(this.comboBoxBind_Validated);
			// 
			// labelBindValue4
			// 
			resources.ApplyResources(this.labelBindValue4, "labelBindValue4");
			this.labelBindValue4.Name = "labelBindValue4";
			// 
			// panelBind3
			// 
			resources.ApplyResources(this.panelBind3, "panelBind3");
			this.panelBind3.Controls.Add(this.comboBoxBind3);
			this.panelBind3.Controls.Add(this.labelBindValue3);
			this.panelBind3.Name = "panelBind3";
			// 
			// comboBoxBind3
			// 
			resources.ApplyResources(this.comboBoxBind3, "comboBoxBind3");
			this.comboBoxBind3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBind3.Name = "comboBoxBind3";
			this.comboBoxBind3.Validated += new System.EventHandler(this.comboBoxBind_Validated);
			// 
			// labelBindValue3
			// 
			resources.ApplyResources(this.labelBindValue3, "labelBindValue3");
			this.labelBindValue3.Name = "labelBindValue3";
			// 
			// panelBind2
			// 
			resources.ApplyResources(this.panelBind2, "panelBind2");
			this.panelBind2.Controls.Add(this.comboBoxBind2);
			this.panelBind2.Controls.Add(this.labelBindValue2);
			this.panelBind2.Name = "panelBind2";
			// 
			// comboBoxBind2
			// 
			resources.ApplyResources(this.comboBoxBind2, "comboBoxBind2");
			this.comboBoxBind2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBind2.Name = "comboBoxBind2";
			this.comboBoxBind2.Validated += new System.EventHandler(this.comboBoxBind_Validated);
			// 
			// labelBindValue2
			// 
			resources.ApplyResources(this.labelBindValue2, "labelBindValue2");
			this.labelBindValue2.Name = "labelBindValue2";
			// 
			// panelBind5
			// 
			resources.ApplyResources(this.panelBind5, "panelBind5");
			this.panelBind5.Controls.Add(this.comboBoxBind5);
			this.panelBind5.Controls.Add(this.labelBindValue5);
			this.panelBind5.Name = "panelBind5";
			// 
			// comboBoxBind5
			// 
			resources.ApplyResources(this.comboBoxBind5, "comboBoxBind5");
			this.comboBoxBind5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBind5.Name = "comboBoxBind5";
			this.comboBoxBind5.Validated += new System.EventHandler(this.comboBoxBind_Validated);
			// 
			// labelBindValue5
			// 
			resources.ApplyResources(this.labelBindValue5, "labelBindValue5");
			this.labelBindValue5.Name = "labelBindValue5";
			// 
			// lblSplit1
			// 
			resources.ApplyResources(this.lblSplit1, "lblSplit1");
			this.lblSplit1.Name = "lblSplit1";
			// 
			// pnlSeriesDetail
			// 
			this.pnlSeriesDetail.BorderColor = System.Drawing.Color.FromArgb(89, 135, 214);
			this.pnlSeriesDetail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlSeriesDetail.BorderWidth = 1;
			this.pnlSeriesDetail.Controls.Add(this.cboSeriesChartType);
			this.pnlSeriesDetail.Controls.Add(this.textBoxSeriesName);
			this.pnlSeriesDetail.Controls.Add(this.labelSeriesName);
			this.pnlSeriesDetail.Controls.Add(this.lblSeriesChartType);
			resources.ApplyResources(this.pnlSeriesDetail, "pnlSeriesDetail");
			this.pnlSeriesDetail.EndColor = System.Drawing.Color.FromArgb(3, 56, 147);
			this.pnlSeriesDetail.Expandable = false;
			this.pnlSeriesDetail.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.pnlSeriesDetail.Name = "pnlSeriesDetail";
			this.pnlSeriesDetail.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.pnlSeriesDetail.StartColor = System.Drawing.Color.FromArgb(89, 135, 214);
			this.pnlSeriesDetail.TabStop = false;
			this.pnlSeriesDetail.TitleColor = System.Drawing.Color.White;
			this.pnlSeriesDetail.TitleFont = new System.Drawing.Font("Tahoma", 8F);
			// 
			// cboSeriesChartType
			// 
			resources.ApplyResources(this.cboSeriesChartType, "cboSeriesChartType");
			this.cboSeriesChartType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSeriesChartType.Name = "cboSeriesChartType";
			this.toolTip1.SetToolTip(this.cboSeriesChartType, resources.GetString("cboSeriesChartType.ToolTip"));
			this.cboSeriesChartType.SelectedIndexChanged += new System.EventHandler(this.cboSeriesChartType_SelectedIndexChanged);
			// 
			// textBoxSeriesName
			// 
			resources.ApplyResources(this.textBoxSeriesName, "textBoxSeriesName");
			this.textBoxSeriesName.Name = "textBoxSeriesName";
			this.toolTip1.SetToolTip(this.textBoxSeriesName, resources.GetString("textBoxSeriesName.ToolTip"));
			this.textBoxSeriesName.Validated += new System.EventHandler(this.textBoxSeriesName_Validated);
			// 
			// labelSeriesName
			// 
			resources.ApplyResources(this.labelSeriesName, "labelSeriesName");
			this.labelSeriesName.Name = "labelSeriesName";
			// 
			// lblSeriesChartType
			// 
			resources.ApplyResources(this.lblSeriesChartType, "lblSeriesChartType");
			this.lblSeriesChartType.Name = "lblSeriesChartType";
			// 
			// labelVerticalGap2
			// 
			resources.ApplyResources(this.labelVerticalGap2, "labelVerticalGap2");
			this.labelVerticalGap2.Name = "labelVerticalGap2";
			// 
			// lblSplit2
			// 
			resources.ApplyResources(this.lblSplit2, "lblSplit2");
			this.lblSplit2.Name = "lblSplit2";
			// 
			// pnlDataSource
			// 
			this.pnlDataSource.BorderColor = System.Drawing.Color.FromArgb(89, 135, 214);
			this.pnlDataSource.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlDataSource.BorderWidth = 1;
			this.pnlDataSource.Controls.Add(this.dsEdit);
			resources.ApplyResources(this.pnlDataSource, "pnlDataSource");
			this.pnlDataSource.EndColor = System.Drawing.Color.FromArgb(3, 56, 147);
			this.pnlDataSource.Expandable = false;
			this.pnlDataSource.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.pnlDataSource.Name = "pnlDataSource";
			this.pnlDataSource.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.pnlDataSource.StartColor = System.Drawing.Color.FromArgb(89, 135, 214);
			this.pnlDataSource.TabStop = false;
			this.pnlDataSource.TitleColor = System.Drawing.Color.White;
			this.pnlDataSource.TitleFont = new System.Drawing.Font("Tahoma", 8F);
			// 
			// dsEdit
			// 
			resources.ApplyResources(this.dsEdit, "dsEdit");
			this.dsEdit.Name = "dsEdit";
			this.dsEdit.Load += new System.EventHandler(this.dsEdit_Load);
			// 
			// tabPagePointData
			// 
			this.tabPagePointData.BackColor = System.Drawing.Color.AliceBlue;
			this.tabPagePointData.Controls.Add(this.dataGridPointData);
			resources.ApplyResources(this.tabPagePointData, "tabPagePointData");
			this.tabPagePointData.Name = "tabPagePointData";
			// 
			// dataGridPointData
			// 
			resources.ApplyResources(this.dataGridPointData, "dataGridPointData");
			this.dataGridPointData.BackgroundColor = System.Drawing.Color.AliceBlue;
			this.dataGridPointData.Name = "dataGridPointData";
			this.dataGridPointData.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridPointData_DataError);
			// 
			// WizardChartSeriesPage
			// 
			this.Controls.Add(this.tabControl1);
			resources.ApplyResources(this, "$this");
			this.Name = "WizardChartSeriesPage";
			this.tabControl1.ResumeLayout(false);
			this.tabPageCommon.ResumeLayout(false);
			this.pnlFill.ResumeLayout(false);
			this.pnlSeriesCollection.ResumeLayout(false);
			this.pnlSeries.ResumeLayout(false);
			this.panelDataBinding.ResumeLayout(false);
			this.panelDataBindContainer.ResumeLayout(false);
			this.panelBind1.ResumeLayout(false);
			this.panelBind4.ResumeLayout(false);
			this.panelBind3.ResumeLayout(false);
			this.panelBind2.ResumeLayout(false);
			this.panelBind5.ResumeLayout(false);
			this.pnlSeriesDetail.ResumeLayout(false);
			this.pnlSeriesDetail.PerformLayout();
			this.pnlDataSource.ResumeLayout(false);
			this.tabPagePointData.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridPointData)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
