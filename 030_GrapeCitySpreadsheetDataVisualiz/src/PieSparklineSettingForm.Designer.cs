using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.DataVisualization
{
    public partial class PieSparklineSettingForm : InputFormulaForm
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnAddColor = new System.Windows.Forms.Button();
            this.tablePanel = new System.Windows.Forms.TableLayoutPanel();
            this.lblPercentage = new System.Windows.Forms.Label();
            this.lblColor1 = new System.Windows.Forms.Label();
            this.txtPoints = new FarPoint.Win.Spread.ModelessTextBox();
            this.quickForegroundColor = new FarPoint.Win.Spread.QuickColor(false, false);
            this.tablePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbFmlSparkline
            // 
            this.cbFmlSparkline.Location = new System.Drawing.Point(21, 3);
            // 
            // tableLayoutPanel1
            // 
            this.tablePanel.ColumnCount = 3;
            this.tablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tablePanel.Controls.Add(this.lblPercentage, 0, 0);
            this.tablePanel.Controls.Add(this.txtPoints, 1, 0);
            this.tablePanel.Controls.Add(this.lblColor1, 0, 1);
            this.tablePanel.Controls.Add(this.quickForegroundColor, 1, 1);
            this.tablePanel.Controls.Add(this.btnAddColor, 2, 1);
            this.tablePanel.Dock = System.Windows.Forms.DockStyle.Top;

            this.tablePanel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 6);
            this.tablePanel.Location = new System.Drawing.Point(0, 0);
            this.tablePanel.Name = "tableLayoutPanel1";
            this.tablePanel.RowCount = 2;
            this.tablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tablePanel.Size = new System.Drawing.Size(360, 60);
            this.tablePanel.TabIndex = 0;
            this.tablePanel.TabStop = false;
            // 
            // lblPercentage
            // 
            this.lblPercentage.AutoSize = true;
            this.lblPercentage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblPercentage.Location = new System.Drawing.Point(10, 0);
            this.lblPercentage.Name = "lblPercentage";
            this.lblPercentage.TabIndex = 0;
            this.lblPercentage.Text = "&Percentage:";
            this.lblPercentage.TextAlign = ContentAlignment.MiddleLeft;
            this.lblPercentage.Margin = new Padding(0);
            this.lblPercentage.Padding = new Padding(0);
            // 
            // txtPoints
            // 
            this.txtPoints.AutoExcludeSheetName = true;
            this.txtPoints.DisableText = "";
            this.txtPoints.FormulaAsRelative = true;
            this.txtPoints.IsCompact = false;
            this.txtPoints.LastText = "";
            this.txtPoints.Location = new System.Drawing.Point(111, 65);
            this.txtPoints.Name = "txtPoints";
            this.txtPoints.Size = new System.Drawing.Size(125, 25);
            this.txtPoints.TabIndex = 1;
            this.txtPoints.Dock = DockStyle.Fill;
            // 
            // lblColor1
            // 
            this.lblColor1.AutoSize = true;
            this.lblColor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblColor1.Location = new System.Drawing.Point(256, 0);
            this.lblColor1.Name = "lblColor1";
            this.lblColor1.Size = new System.Drawing.Size(95, 31);
            this.lblColor1.TabIndex = 2;
            this.lblColor1.Text = "Color &1";
            this.lblColor1.TextAlign = ContentAlignment.MiddleLeft;
            this.lblColor1.Margin = new Padding(0);
            this.lblColor1.Padding = new Padding(0);
            // 
            // clPositiveColor
            // 
            this.quickForegroundColor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.quickForegroundColor.Location = new System.Drawing.Point(111, 96);
            this.quickForegroundColor.Name = "clPositiveColor";
            this.quickForegroundColor.Size = new System.Drawing.Size(125, 21);
            this.quickForegroundColor.TabIndex = 3;
            // 
            // btnAddColor1
            // 
            this.btnAddColor.AutoSize = true;
            this.btnAddColor.Location = new System.Drawing.Point(10, 0);
            this.btnAddColor.Anchor = AnchorStyles.Right;
            this.btnAddColor.Name = "btnAddColor1";
            this.btnAddColor.Size = new System.Drawing.Size(22, 22);
            this.btnAddColor.TabIndex = 4;
            this.btnAddColor.Text = "+";
            this.btnAddColor.TextAlign = ContentAlignment.MiddleCenter;
            this.btnAddColor.Margin = new Padding(3, 1, 3, 3);
            // 
            // PieSparklineSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(360, 106);
            this.Padding = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.Controls.Add(this.tablePanel);
            this.Name = "PieSparklineSettingForm";
            this.Text = "Pie Sparkline Setting";
            this.Load += new System.EventHandler(this.PieSparklineSettingForm_Load);
            this.Controls.SetChildIndex(this.tablePanel, 0);

            this.tablePanel.ResumeLayout(false);
            this.tablePanel.PerformLayout();
            this.ResumeLayout(false);

        }

        System.ComponentModel.IContainer components;
        System.Windows.Forms.TableLayoutPanel tablePanel;
        System.Windows.Forms.Label lblPercentage;
        System.Windows.Forms.Label lblColor1;
        FarPoint.Win.Spread.ModelessTextBox txtPoints;
        FarPoint.Win.Spread.QuickColor quickForegroundColor;
        System.Windows.Forms.Button btnAddColor;
    }
}
