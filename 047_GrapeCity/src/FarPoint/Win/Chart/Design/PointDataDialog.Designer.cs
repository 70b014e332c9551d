using FarPoint.Win.Chart;

namespace FarPoint.Win.Chart.Design
{
    partial class PointDataDialog
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlTop = new System.Windows.Forms.Panel();
            this.pnlRight = new System.Windows.Forms.Panel();
            this.pnlArrowButton = new System.Windows.Forms.Panel();
            this.buttonUp = new System.Windows.Forms.Button();
            this.btnRight = new System.Windows.Forms.Button();
            this.buttonDown = new System.Windows.Forms.Button();
            this.btnLeft = new System.Windows.Forms.Button();
            this.lblPoint = new System.Windows.Forms.Label();
            this.dtGridPoints = new System.Windows.Forms.DataGridView();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnApply = new System.Windows.Forms.Button();
            this.groupBoxSeperator = new System.Windows.Forms.GroupBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlTop.SuspendLayout();
            this.pnlRight.SuspendLayout();
            this.pnlArrowButton.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtGridPoints)).BeginInit();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.pnlRight);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(425, 282);
            this.pnlTop.TabIndex = 0;
            // 
            // pnlRight
            // 
            this.pnlRight.Controls.Add(this.pnlArrowButton);
            this.pnlRight.Controls.Add(this.lblPoint);
            this.pnlRight.Controls.Add(this.dtGridPoints);
            this.pnlRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRight.Location = new System.Drawing.Point(0, 0);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(425, 282);
            this.pnlRight.TabIndex = 1;
            // 
            // pnlArrowButton
            // 
            this.pnlArrowButton.Controls.Add(this.buttonUp);
            this.pnlArrowButton.Controls.Add(this.btnRight);
            this.pnlArrowButton.Controls.Add(this.buttonDown);
            this.pnlArrowButton.Controls.Add(this.btnLeft);
            this.pnlArrowButton.Location = new System.Drawing.Point(388, 29);
            this.pnlArrowButton.Name = "pnlArrowButton";
            this.pnlArrowButton.Size = new System.Drawing.Size(34, 242);
            this.pnlArrowButton.TabIndex = 6;
            // 
            // buttonUp
            // 
            this.buttonUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonUp.Location = new System.Drawing.Point(3, 3);
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.Size = new System.Drawing.Size(25, 23);
            this.buttonUp.TabIndex = 2;
            this.buttonUp.UseVisualStyleBackColor = true;
            this.buttonUp.Paint += new System.Windows.Forms.PaintEventHandler(this.buttonUp_Paint);
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // btnRight
            // 
            this.btnRight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRight.Location = new System.Drawing.Point(3, 90);
            this.btnRight.Name = "btnRight";
            this.btnRight.Size = new System.Drawing.Size(25, 23);
            this.btnRight.TabIndex = 5;
            this.btnRight.UseVisualStyleBackColor = true;
            this.btnRight.Visible = false;
            this.btnRight.Paint += new System.Windows.Forms.PaintEventHandler(this.buttonUp_Paint);
            this.btnRight.Click += new System.EventHandler(this.btnRight_Click);
            // 
            // buttonDown
            // 
            this.buttonDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDown.Location = new System.Drawing.Point(3, 32);
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.Size = new System.Drawing.Size(25, 23);
            this.buttonDown.TabIndex = 3;
            this.buttonDown.UseVisualStyleBackColor = true;
            this.buttonDown.Paint += new System.Windows.Forms.PaintEventHandler(this.buttonUp_Paint);
            this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // btnLeft
            // 
            this.btnLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLeft.Location = new System.Drawing.Point(3, 61);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new System.Drawing.Size(25, 23);
            this.btnLeft.TabIndex = 4;
            this.btnLeft.UseVisualStyleBackColor = true;
            this.btnLeft.Visible = false;
            this.btnLeft.Paint += new System.Windows.Forms.PaintEventHandler(this.buttonUp_Paint);
            this.btnLeft.Click += new System.EventHandler(this.btnLeft_Click);
            // 
            // lblPoint
            // 
            this.lblPoint.AutoSize = true;
            this.lblPoint.Location = new System.Drawing.Point(9, 9);
            this.lblPoint.Name = "lblPoint";
            this.lblPoint.Size = new System.Drawing.Size(65, 13);
            this.lblPoint.TabIndex = 2;
            this.lblPoint.Text = "Points Data:";
            // 
            // dtGridPoints
            // 
            this.dtGridPoints.AllowUserToResizeColumns = false;
            this.dtGridPoints.AllowUserToResizeRows = false;
            this.dtGridPoints.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dtGridPoints.EnableHeadersVisualStyles = false;
            this.dtGridPoints.Location = new System.Drawing.Point(12, 29);
            this.dtGridPoints.MultiSelect = false;
            this.dtGridPoints.Name = "dtGridPoints";
            this.dtGridPoints.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.dtGridPoints.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dtGridPoints.RowTemplate.Height = 21;
            this.dtGridPoints.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dtGridPoints.Size = new System.Drawing.Size(370, 242);
            this.dtGridPoints.TabIndex = 1;
            this.dtGridPoints.StandardTab = true;
            this.dtGridPoints.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtGridPoints_CellValueChanged);
            this.dtGridPoints.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dtGridPoints_CellBeginEdit);
            this.dtGridPoints.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dtGridPoints_RowsAdded);
            this.dtGridPoints.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtGridPoints_CellEndEdit);
            this.dtGridPoints.SelectionChanged += new System.EventHandler(this.dtGridPoints_SelectionChanged);
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnApply);
            this.pnlBottom.Controls.Add(this.groupBoxSeperator);
            this.pnlBottom.Controls.Add(this.btnOK);
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 282);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(425, 54);
            this.pnlBottom.TabIndex = 1;
            // 
            // btnApply
            // 
            this.btnApply.Enabled = false;
            this.btnApply.Location = new System.Drawing.Point(338, 19);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 3;
            this.btnApply.Text = "&Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // groupBoxSeperator
            // 
            this.groupBoxSeperator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSeperator.Location = new System.Drawing.Point(8, 6);
            this.groupBoxSeperator.Name = "groupBoxSeperator";
            this.groupBoxSeperator.Size = new System.Drawing.Size(405, 10);
            this.groupBoxSeperator.TabIndex = 0;
            this.groupBoxSeperator.TabStop = false;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(176, 19);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(257, 19);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // PointDataDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(425, 336);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.pnlBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PointDataDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Point Data Editor";
            this.Load += new System.EventHandler(this.PointDataDialog_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PointDataDialog_FormClosing);
            this.pnlTop.ResumeLayout(false);
            this.pnlRight.ResumeLayout(false);
            this.pnlRight.PerformLayout();
            this.pnlArrowButton.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dtGridPoints)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel pnlRight;
        private System.Windows.Forms.Label lblPoint;
        private System.Windows.Forms.DataGridView dtGridPoints;
        private System.Windows.Forms.GroupBox groupBoxSeperator;
        private System.Windows.Forms.Button buttonUp;
        private System.Windows.Forms.Button buttonDown;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnRight;
        private System.Windows.Forms.Button btnLeft;
        private System.Windows.Forms.Panel pnlArrowButton;
        private System.ComponentModel.IContainer components;

    }
}
