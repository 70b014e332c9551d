using System;
using System.Drawing;
using System.Windows.Forms;
using ComponentResourceManager = System.ComponentModel.ComponentResourceManager;
using GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Pages
{
	partial class ChartAreasPage
	{
		private FlatTextBox textBoxName;
		private Label labelName;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				collMgr = null;
			}
			_currentArea = null;
			base.Dispose(disposing);
		}

		internal void SetCanvasFactory(Func<System.Drawing.Graphics, Canvas> canvasFactory)
		{
			this.toolBarViewProperties.SetCanvasFactory(canvasFactory);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartAreasPage));
			this.labelName = new System.Windows.Forms.Label();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.panel2 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.toolBarViewProperties = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarChartView();
			this.textBoxName = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
			this.panelWallsProperties = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.checkBoxWallXZ = new System.Windows.Forms.CheckBox();
			this.nudWallWidthXZ = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.checkBoxWallXY = new System.Windows.Forms.CheckBox();
			this.nudWallWidthXY = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.nudWallWidthYZ = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();
			this.checkBoxWallYZ = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.panel2.SuspendLayout();
			this.panelWallsProperties.SuspendLayout();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudWallWidthXZ)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudWallWidthXY)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudWallWidthYZ)).BeginInit();
			this.SuspendLayout();
			// 
			// labelName
			// 
			resources.ApplyResources(this.labelName, "labelName");
			this.labelName.Name = "labelName";
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			resources.ApplyResources(this.errorProvider1, "errorProvider1");
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.BackColor = Color.AliceBlue;
			this.panel2.BorderColor = System.Drawing.Color.FromArgb(0, 45, 150);
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel2.BorderWidth = 1;
			this.panel2.Controls.Add(this.toolBarViewProperties);
			this.panel2.EndColor = System.Drawing.Color.FromArgb(3, 56, 147);
			this.panel2.Expandable = false;
			this.panel2.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panel2.Name = "panel2";
			this.panel2.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.panel2.StartColor = System.Drawing.Color.FromArgb(89, 135, 214);
			this.panel2.TabStop = false;
			this.panel2.TitleColor = System.Drawing.Color.White;
			this.panel2.TitleFont = new Font(resources.GetString("panel2.TitleFont"), 9F);
			// 
			// toolBarViewProperties
			// 
			resources.ApplyResources(this.toolBarViewProperties, "toolBarViewProperties");
			this.toolBarViewProperties.Name = "toolBarViewProperties";
			// 
			// textBoxName
			// 
			resources.ApplyResources(this.textBoxName, "textBoxName");
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Validated += new System.EventHandler(this.textBoxName_Validated);
			// 
			// panelWallsProperties
			// 
			resources.ApplyResources(this.panelWallsProperties, "panelWallsProperties");
			this.panelWallsProperties.BorderColor = System.Drawing.Color.FromArgb(0, 45, 150);
			this.panelWallsProperties.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelWallsProperties.BorderWidth = 1;
			this.panelWallsProperties.Controls.Add(this.groupBox3);
			this.panelWallsProperties.Controls.Add(this.groupBox2);
			this.panelWallsProperties.Controls.Add(this.groupBox1);
			this.panelWallsProperties.EndColor = System.Drawing.Color.FromArgb(3, 56, 147);
			this.panelWallsProperties.Expandable = false;
			this.panelWallsProperties.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelWallsProperties.Name = "panelWallsProperties";
			this.panelWallsProperties.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.panelWallsProperties.StartColor = System.Drawing.Color.FromArgb(89, 135, 214);
			this.panelWallsProperties.TabStop = false;
			this.panelWallsProperties.TitleColor = System.Drawing.Color.White;
			this.panelWallsProperties.TitleFont = new Font(resources.GetString("panelWallsProperties.TitleFont"), 9F);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.label3);
			this.groupBox3.Controls.Add(this.checkBoxWallXZ);
			this.groupBox3.Controls.Add(this.nudWallWidthXZ);
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// checkBoxWallXZ
			// 
			resources.ApplyResources(this.checkBoxWallXZ, "checkBoxWallXZ");
			this.checkBoxWallXZ.Name = "checkBoxWallXZ";
			this.checkBoxWallXZ.CheckedChanged += new System.EventHandler(this.checkBoxWallXZ_CheckedChanged);
			// 
			// nudWallWidthXZ
			// 
			resources.ApplyResources(this.nudWallWidthXZ, "nudWallWidthXZ");
			this.nudWallWidthXZ.Name = "nudWallWidthXZ";
			this.nudWallWidthXZ.ValueChanged += new System.EventHandler(this.nudWallWidthXZ_ValueChanged);
			this.nudWallWidthXZ.Validated += new System.EventHandler(this.nudWallWidthXZ_ValueChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.checkBoxWallXY);
			this.groupBox2.Controls.Add(this.nudWallWidthXY);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// checkBoxWallXY
			// 
			resources.ApplyResources(this.checkBoxWallXY, "checkBoxWallXY");
			this.checkBoxWallXY.Name = "checkBoxWallXY";
			this.checkBoxWallXY.CheckedChanged += new System.EventHandler(this.checkBoxWallXY_CheckedChanged);
			// 
			// nudWallWidthXY
			// 
			resources.ApplyResources(this.nudWallWidthXY, "nudWallWidthXY");
			this.nudWallWidthXY.Name = "nudWallWidthXY";
			this.nudWallWidthXY.ValueChanged += new System.EventHandler(this.nudWallWidthXY_ValueChanged);
			this.nudWallWidthXY.Validated += new System.EventHandler(this.nudWallWidthXY_ValueChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.nudWallWidthYZ);
			this.groupBox1.Controls.Add(this.checkBoxWallYZ);
			this.groupBox1.Controls.Add(this.label1);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// nudWallWidthYZ
			// 
			resources.ApplyResources(this.nudWallWidthYZ, "nudWallWidthYZ");
			this.nudWallWidthYZ.Name = "nudWallWidthYZ";
			this.nudWallWidthYZ.ValueChanged += new System.EventHandler(this.nudWallWidthYZ_ValueChanged);
			this.nudWallWidthYZ.Validated += new System.EventHandler(this.nudWallWidthYZ_ValueChanged);
			// 
			// checkBoxWallYZ
			// 
			resources.ApplyResources(this.checkBoxWallYZ, "checkBoxWallYZ");
			this.checkBoxWallYZ.Name = "checkBoxWallYZ";
			this.checkBoxWallYZ.CheckedChanged += new System.EventHandler(this.checkBoxWallYZ_CheckedChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// ChartAreasPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = Color.AliceBlue;
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.panelWallsProperties);
			this.Name = "ChartAreasPage";
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.panel2.ResumeLayout(false);
			this.panelWallsProperties.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudWallWidthXZ)).EndInit();
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudWallWidthXY)).EndInit();
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudWallWidthYZ)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		
		private YaPanel panel2;
		private ToolBarChartView toolBarViewProperties;
		private CheckBox checkBoxWallXY;
		private CheckBox checkBoxWallXZ;
		private CheckBox checkBoxWallYZ;
		private YaPanel panelWallsProperties;
		private FlatNumericUpDown nudWallWidthXY;
		private FlatNumericUpDown nudWallWidthXZ;
		private FlatNumericUpDown nudWallWidthYZ;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private GroupBox groupBox1;
		private Label label1;
		private GroupBox groupBox2;
		private Label label2;
		private GroupBox groupBox3;
		private Label label3;
		private System.ComponentModel.IContainer components;
	}
}
