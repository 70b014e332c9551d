using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.DataVisualization
{
	partial class BulletSparklineSettingForm
	{
		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.TextBox measureTextBox;
		private System.Windows.Forms.TextBox targetTextBox;
		private System.Windows.Forms.TextBox forecastTextBox;
		private System.Windows.Forms.TextBox badTextBox;
		private System.Windows.Forms.TextBox maxiTextBox;
		private System.Windows.Forms.TextBox goodTextBox;
		private System.Windows.Forms.TextBox tickUnitTextBox;
		private FarPoint.Win.Spread.QuickColor cboColor1;
		private System.Windows.Forms.Label lblMeasure;
		private System.Windows.Forms.Label lblTarget;
		private System.Windows.Forms.Label lblMaxi;
		private System.Windows.Forms.Label lblForecast;
		private System.Windows.Forms.Label lblGood;
		private System.Windows.Forms.Label lblBad;
		private System.Windows.Forms.Label lblTickUnit;
		private System.Windows.Forms.Label lblColorScheme;
		private System.Windows.Forms.CheckBox cbVertical;

		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.measureTextBox = new System.Windows.Forms.TextBox();
			this.targetTextBox = new System.Windows.Forms.TextBox();
			this.forecastTextBox = new System.Windows.Forms.TextBox();
			this.badTextBox = new System.Windows.Forms.TextBox();
			this.maxiTextBox = new System.Windows.Forms.TextBox();
			this.goodTextBox = new System.Windows.Forms.TextBox();
			this.tickUnitTextBox = new System.Windows.Forms.TextBox();
			this.cboColor1 = new FarPoint.Win.Spread.QuickColor( false, false );
			this.lblMeasure = new System.Windows.Forms.Label();
			this.lblTarget = new System.Windows.Forms.Label();
			this.lblMaxi = new System.Windows.Forms.Label();
			this.lblForecast = new System.Windows.Forms.Label();
			this.lblGood = new System.Windows.Forms.Label();
			this.lblBad = new System.Windows.Forms.Label();
			this.lblTickUnit = new System.Windows.Forms.Label();
			this.lblColorScheme = new System.Windows.Forms.Label();
			this.cbVertical = new System.Windows.Forms.CheckBox();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 4;
			this.tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
			this.tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
			this.tableLayoutPanel1.Controls.Add( this.measureTextBox, 1, 0 );
			this.tableLayoutPanel1.Controls.Add( this.targetTextBox, 3, 0 );
			this.tableLayoutPanel1.Controls.Add( this.forecastTextBox, 3, 1 );
			this.tableLayoutPanel1.Controls.Add( this.badTextBox, 3, 2 );
			this.tableLayoutPanel1.Controls.Add( this.maxiTextBox, 1, 1 );
			this.tableLayoutPanel1.Controls.Add( this.goodTextBox, 1, 2 );
			this.tableLayoutPanel1.Controls.Add( this.tickUnitTextBox, 1, 3 );
			this.tableLayoutPanel1.Controls.Add( this.cboColor1, 3, 3 );
			this.tableLayoutPanel1.Controls.Add( this.lblMeasure, 0, 0 );
			this.tableLayoutPanel1.Controls.Add( this.lblTarget, 2, 0 );
			this.tableLayoutPanel1.Controls.Add( this.lblMaxi, 0, 1 );
			this.tableLayoutPanel1.Controls.Add( this.lblForecast, 2, 1 );
			this.tableLayoutPanel1.Controls.Add( this.lblGood, 0, 2 );
			this.tableLayoutPanel1.Controls.Add( this.lblBad, 2, 2 );
			this.tableLayoutPanel1.Controls.Add( this.lblTickUnit, 0, 3 );
			this.tableLayoutPanel1.Controls.Add( this.lblColorScheme, 2, 3 );
			this.tableLayoutPanel1.Controls.Add( this.cbVertical, 0, 4 );
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding( 0 );
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 5;
			this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 25F ) );
			this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 25F ) );
			this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 25F ) );
			this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 25F ) );
			this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 25F ) );
			this.tableLayoutPanel1.Size = new System.Drawing.Size( 413, 164 );
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding( 0 );
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// measureTextBox
			// 
			this.measureTextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.measureTextBox.Location = new System.Drawing.Point( 82, 7 );
			this.measureTextBox.Margin = new System.Windows.Forms.Padding( 0, 3, 3, 3 );
			this.measureTextBox.Name = "measureTextBox";
			this.measureTextBox.Size = new System.Drawing.Size( 134, 20 );
			this.measureTextBox.TabIndex = 1;
			// 
			// targetTextBox
			// 
			this.targetTextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.targetTextBox.Location = new System.Drawing.Point( 287, 7 );
			this.targetTextBox.Margin = new System.Windows.Forms.Padding( 0, 3, 3, 3 );
			this.targetTextBox.Name = "targetTextBox";
			this.targetTextBox.Size = new System.Drawing.Size( 120, 20 );
			this.targetTextBox.TabIndex = 3;
			// 
			// forecastTextBox
			// 
			this.forecastTextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.forecastTextBox.Location = new System.Drawing.Point( 287, 41 );
			this.forecastTextBox.Margin = new System.Windows.Forms.Padding( 0, 3, 3, 3 );
			this.forecastTextBox.Name = "forecastTextBox";
			this.forecastTextBox.Size = new System.Drawing.Size( 120, 20 );
			this.forecastTextBox.TabIndex = 7;
			// 
			// badTextBox
			// 
			this.badTextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.badTextBox.Location = new System.Drawing.Point( 287, 75 );
			this.badTextBox.Margin = new System.Windows.Forms.Padding( 0, 3, 3, 3 );
			this.badTextBox.Name = "badTextBox";
			this.badTextBox.Size = new System.Drawing.Size( 120, 20 );
			this.badTextBox.TabIndex = 11;
			// 
			// maxiTextBox
			// 
			this.maxiTextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.maxiTextBox.Location = new System.Drawing.Point( 82, 41 );
			this.maxiTextBox.Margin = new System.Windows.Forms.Padding( 0, 3, 3, 3 );
			this.maxiTextBox.Name = "maxiTextBox";
			this.maxiTextBox.Size = new System.Drawing.Size( 134, 20 );
			this.maxiTextBox.TabIndex = 5;
			// 
			// goodTextBox
			// 
			this.goodTextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.goodTextBox.Location = new System.Drawing.Point( 82, 75 );
			this.goodTextBox.Margin = new System.Windows.Forms.Padding( 0, 3, 3, 3 );
			this.goodTextBox.Name = "goodTextBox";
			this.goodTextBox.Size = new System.Drawing.Size( 134, 20 );
			this.goodTextBox.TabIndex = 9;
			// 
			// tickUnitTextBox
			// 
			this.tickUnitTextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.tickUnitTextBox.Location = new System.Drawing.Point( 82, 109 );
			this.tickUnitTextBox.Margin = new System.Windows.Forms.Padding( 0, 3, 3, 3 );
			this.tickUnitTextBox.Name = "tickUnitTextBox";
			this.tickUnitTextBox.Size = new System.Drawing.Size( 134, 20 );
			this.tickUnitTextBox.TabIndex = 13;
			// 
			// cboColor1
			// 
			this.cboColor1.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.cboColor1.AnchorSize = new System.Drawing.Size( 120, 21 );
			this.cboColor1.BackColor = System.Drawing.Color.White;
			this.cboColor1.DockSide = FarPoint.Win.Spread.DropDownControl.eDockSide.Left;
			this.cboColor1.Location = new System.Drawing.Point( 287, 108 );
			this.cboColor1.Margin = new System.Windows.Forms.Padding( 0, 3, 3, 3 );
			this.cboColor1.Name = "cboColor1";
			this.cboColor1.Size = new System.Drawing.Size( 120, 21 );
			this.cboColor1.TabIndex = 15;
			// 
			// lblMeasure
			// 
			this.lblMeasure.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.lblMeasure.AutoSize = true;
			this.lblMeasure.Location = new System.Drawing.Point( 10, 0 );
			this.lblMeasure.Margin = new System.Windows.Forms.Padding( 10, 0, 3, 0 );
			this.lblMeasure.Name = "lblMeasure";
			this.lblMeasure.Size = new System.Drawing.Size( 51, 34 );
			this.lblMeasure.TabIndex = 0;
			this.lblMeasure.Text = "Measure:";
			this.lblMeasure.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTarget
			// 
			this.lblTarget.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.lblTarget.AutoSize = true;
			this.lblTarget.Location = new System.Drawing.Point( 208, 0 );
			this.lblTarget.Name = "lblTarget";
			this.lblTarget.Size = new System.Drawing.Size( 41, 34 );
			this.lblTarget.TabIndex = 2;
			this.lblTarget.Text = "Target:";
			this.lblTarget.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblMaxi
			// 
			this.lblMaxi.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.lblMaxi.AutoSize = true;
			this.lblMaxi.Location = new System.Drawing.Point( 10, 34 );
			this.lblMaxi.Margin = new System.Windows.Forms.Padding( 10, 0, 3, 0 );
			this.lblMaxi.Name = "lblMaxi";
			this.lblMaxi.Size = new System.Drawing.Size( 32, 34 );
			this.lblMaxi.TabIndex = 4;
			this.lblMaxi.Text = "Maxi:";
			this.lblMaxi.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblForecast
			// 
			this.lblForecast.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.lblForecast.AutoSize = true;
			this.lblForecast.Location = new System.Drawing.Point( 208, 34 );
			this.lblForecast.Name = "lblForecast";
			this.lblForecast.Size = new System.Drawing.Size( 51, 34 );
			this.lblForecast.TabIndex = 6;
			this.lblForecast.Text = "Forecast:";
			this.lblForecast.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblGood
			// 
			this.lblGood.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.lblGood.AutoSize = true;
			this.lblGood.Location = new System.Drawing.Point( 10, 68 );
			this.lblGood.Margin = new System.Windows.Forms.Padding( 10, 0, 3, 0 );
			this.lblGood.Name = "lblGood";
			this.lblGood.Size = new System.Drawing.Size( 36, 34 );
			this.lblGood.TabIndex = 8;
			this.lblGood.Text = "Good:";
			this.lblGood.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblBad
			// 
			this.lblBad.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.lblBad.AutoSize = true;
			this.lblBad.Location = new System.Drawing.Point( 208, 68 );
			this.lblBad.Name = "lblBad";
			this.lblBad.Size = new System.Drawing.Size( 29, 34 );
			this.lblBad.TabIndex = 10;
			this.lblBad.Text = "Bad:";
			this.lblBad.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTickUnit
			// 
			this.lblTickUnit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.lblTickUnit.AutoSize = true;
			this.lblTickUnit.Location = new System.Drawing.Point( 10, 102 );
			this.lblTickUnit.Margin = new System.Windows.Forms.Padding( 10, 0, 3, 0 );
			this.lblTickUnit.Name = "lblTickUnit";
			this.lblTickUnit.Size = new System.Drawing.Size( 50, 34 );
			this.lblTickUnit.TabIndex = 12;
			this.lblTickUnit.Text = "TickUnit:";
			this.lblTickUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblColorScheme
			// 
			this.lblColorScheme.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.lblColorScheme.AutoSize = true;
			this.lblColorScheme.Location = new System.Drawing.Point( 208, 102 );
			this.lblColorScheme.Name = "lblColorScheme";
			this.lblColorScheme.Size = new System.Drawing.Size( 76, 34 );
			this.lblColorScheme.TabIndex = 14;
			this.lblColorScheme.Text = "Color Scheme:";
			this.lblColorScheme.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbVertical
			// 
			this.cbVertical.AutoSize = true;
			this.cbVertical.Location = new System.Drawing.Point( 10, 139 );
			this.cbVertical.Margin = new System.Windows.Forms.Padding( 11, 3, 0, 3 );
			this.cbVertical.Name = "cbVertical";
			this.cbVertical.Size = new System.Drawing.Size( 61, 17 );
			this.cbVertical.TabIndex = 16;
			this.cbVertical.Text = "Vertical";
			this.cbVertical.UseVisualStyleBackColor = true;
			// 
			// BulletSparklineSettingForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Padding = new System.Windows.Forms.Padding( 6, 3, 6, 6 );
			this.ClientSize = new System.Drawing.Size( 413, 207 );
			this.Controls.Add( this.tableLayoutPanel1 );
			this.Name = "BulletSparklineSettingForm";
			this.Text = "BulletSparklineSetting";
			this.Load += new System.EventHandler( this.BulletSparklineSettingForm_Load );
			this.Controls.SetChildIndex( this.tableLayoutPanel1, 0 );
			this.tableLayoutPanel1.ResumeLayout( false );
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout( false );

		}
		#endregion

	}
}
