/*
 * Modal dialog that edits a two-color gradient with a live preview. The caller assigns
 * GradientFill, which copies the incoming fill into the preview button and pushes its colors and
 * style into two solid color buttons and a radio group. Each color pick or style change calls
 * UpdateGradientPreview, which rebuilds the preview fill from those controls and repaints it.
 * After OK, the caller reads GradientFill back and receives the preview button's own DesignFill
 * object.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
    internal class FillGradient : Form
    {
        private System.ComponentModel.IContainer components;
        private Label label1;
        private Label label2;
        private GroupBox groupBox1;
        private RadioButton radioBackwardDiagonal;
        private RadioButton radioForwardDiagonal;
        private RadioButton radioVertical;
        private RadioButton radioHorizontal;
        private DesignFillButton btnColor1;
        private DesignFillButton btnColor2;
        private GroupBox groupBox2;
        private DesignFillButton btnGradientPreview;
        private Button btnOK;
        private Button btnCancel;
        private Label label3;

        /// <summary>
        /// Initializes a new instance of the <see cref="FillGradient"/> class.
        /// </summary>
        public FillGradient()
        {
            this.InitializeComponent();
            this.LocalizeGUIStrings();
        }

        /// <summary>
        /// The getter returns the preview's live fill; the setter copies field by field, so the
        /// caller's object is not changed while the dialog edits.
        /// </summary>
        public DesignFill GradientFill
        {
            get
            {
                return this.btnGradientPreview.Fill;
            }
            set
            {
                this.btnGradientPreview.Fill.GradientType = value.GradientType;
                this.btnGradientPreview.Fill.Color1 = value.Color1;
                this.btnGradientPreview.Fill.Color2 = value.Color2;
                this.btnGradientPreview.Fill.Type = value.Type;
                this.btnGradientPreview.Refresh();

                // The colors are set before a radio button is checked because checking raises
                // CheckedChanged, whose handler rebuilds the preview from these color buttons. A
                // GradientType other than the four styles checks no radio button.
                this.btnColor1.Fill.Color = value.Color1;
                this.btnColor2.Fill.Color = value.Color2;
                if (value.GradientType == GradientStyle.Horizontal)
                {
                    this.radioHorizontal.Checked = true;
                }
                else if (value.GradientType == GradientStyle.Vertical)
                {
                    this.radioVertical.Checked = true;
                }
                else if (value.GradientType == GradientStyle.ForwardDiagonal)
                {
                    this.radioForwardDiagonal.Checked = true;
                }
                else if (value.GradientType == GradientStyle.BackwardDiagonal)
                {
                    this.radioBackwardDiagonal.Checked = true;
                }
            }
        }

        /// <summary>
        /// Overwrites the designer's default texts with strings looked up under each control's name
        /// in the named resource; the form title uses the key GradientTitle.
        /// </summary>
        private void LocalizeGUIStrings()
        {
           System.Resources.ResourceManager rm = null;
            string resName = "FarPoint.Win.Chart.Design.FillEffectGradient";
            rm = new System.Resources.ResourceManager(resName, this.GetType().Assembly);
            
            //For applying language related labels.
            if (rm != null)
            {
                this.btnCancel.Text = rm.GetString("btnCancel");
                this.btnOK.Text = rm.GetString("btnOK");
                this.groupBox1.Text = rm.GetString("groupBox1");
                this.groupBox2.Text = rm.GetString("groupBox2");
                this.label1.Text = rm.GetString("label1");
                this.label2.Text = rm.GetString("label2");
                this.label3.Text = rm.GetString("label3");
                this.radioBackwardDiagonal.Text = rm.GetString("radioBackwardDiagonal");
                this.radioForwardDiagonal.Text = rm.GetString("radioForwardDiagonal");
                this.radioHorizontal.Text = rm.GetString("radioHorizontal");
                this.radioVertical.Text = rm.GetString("radioVertical");
                this.Text = rm.GetString("GradientTitle");
            }
        }

        #region event Handlers
        /// <summary>
        /// btnOK's DialogResult is OK, so ShowDialog returns OK. Cancel needs no handler because
        /// its DialogResult, together with CancelButton, closes the form with Cancel, including on
        /// Esc.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs after the color button's own OnClick has stored the picked color, so the preview
        /// gets the new color.
        /// </summary>
        private void btnColor1_Click(object sender, EventArgs e)
        {
            this.UpdateGradientPreview();
        }

        private void btnColor2_Click(object sender, EventArgs e)
        {
            this.UpdateGradientPreview();
        }

        /// <summary>
        /// CheckedChanged fires for the radio button losing its check as well as the one gaining
        /// it, so one style change rebuilds the preview twice with the same result.
        /// </summary>
        private void radioHorizontal_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateGradientPreview();
        }

        private void radioVertical_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateGradientPreview();
        }

        private void radioForwardDiagonal_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateGradientPreview();
        }

        private void radioBackwardDiagonal_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateGradientPreview();
        }
        #endregion

        /// <summary>
        /// Forces Type to Gradient, reads Color from the two solid buttons, and maps the checked
        /// radio button to a style. With none checked, it falls through to BackwardDiagonal.
        /// </summary>
        private void UpdateGradientPreview()
        {
            this.btnGradientPreview.Fill.Type = DesignFill.FillType.Gradient;
            this.btnGradientPreview.Fill.Color1 = this.btnColor1.Fill.Color;
            this.btnGradientPreview.Fill.Color2 = this.btnColor2.Fill.Color;

            GradientStyle gradientType;
            if (this.radioHorizontal.Checked)
            {
                gradientType = GradientStyle.Horizontal;
            }
            else if (this.radioVertical.Checked)
            {
                gradientType = GradientStyle.Vertical;
            }
            else if (this.radioForwardDiagonal.Checked)
            {
                gradientType = GradientStyle.ForwardDiagonal;
            }
            else
            {
                gradientType = GradientStyle.BackwardDiagonal;
            }

            this.btnGradientPreview.Fill.GradientType = gradientType;
            this.btnGradientPreview.Refresh();
        }

        #region dispose
        /// <summary>
        /// Releases the designer container, if there is one, before the base form disposes its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region windows designer code
        /// <summary>
        /// Lays out the controls and gives each DesignFillButton its starting fill. The two color
        /// buttons get solid white fills. The preview gets a white-to-white Horizontal gradient and
        /// is disabled with Clickable false, so clicking it opens no editor.
        /// </summary>
        private void InitializeComponent()
        {
            FarPoint.Win.Chart.Design.DesignFill designFill1 = new FarPoint.Win.Chart.Design.DesignFill();
            FarPoint.Win.Chart.Design.DesignFill designFill2 = new FarPoint.Win.Chart.Design.DesignFill();
            FarPoint.Win.Chart.Design.DesignFill designFill3 = new FarPoint.Win.Chart.Design.DesignFill();
            this.label1 = new Label();
            this.label2 = new Label();
            this.groupBox1 = new GroupBox();
            this.radioBackwardDiagonal = new RadioButton();
            this.radioForwardDiagonal = new RadioButton();
            this.radioVertical = new RadioButton();
            this.radioHorizontal = new RadioButton();
            this.groupBox2 = new GroupBox();
            this.btnColor2 = new FarPoint.Win.Chart.Design.DesignFillButton();
            this.btnColor1 = new FarPoint.Win.Chart.Design.DesignFillButton();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.label3 = new Label();
            this.btnGradientPreview = new FarPoint.Win.Chart.Design.DesignFillButton();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "&Color 1:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 64);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(43, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "C&olor 2:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioBackwardDiagonal);
            this.groupBox1.Controls.Add(this.radioForwardDiagonal);
            this.groupBox1.Controls.Add(this.radioVertical);
            this.groupBox1.Controls.Add(this.radioHorizontal);
            this.groupBox1.Location = new System.Drawing.Point(11, 113);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(165, 122);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Gradient Style";
            // 
            // radioBackwardDiagonal
            // 
            this.radioBackwardDiagonal.AutoSize = true;
            this.radioBackwardDiagonal.Location = new System.Drawing.Point(7, 95);
            this.radioBackwardDiagonal.Name = "radioBackwardDiagonal";
            this.radioBackwardDiagonal.Size = new System.Drawing.Size(118, 17);
            this.radioBackwardDiagonal.TabIndex = 10;
            this.radioBackwardDiagonal.TabStop = true;
            this.radioBackwardDiagonal.Text = "&Backward Diagonal";
            this.radioBackwardDiagonal.UseVisualStyleBackColor = true;
            this.radioBackwardDiagonal.CheckedChanged += new EventHandler(this.radioBackwardDiagonal_CheckedChanged);
            // 
            // radioForwardDiagonal
            // 
            this.radioForwardDiagonal.AutoSize = true;
            this.radioForwardDiagonal.Location = new System.Drawing.Point(7, 70);
            this.radioForwardDiagonal.Name = "radioForwardDiagonal";
            this.radioForwardDiagonal.Size = new System.Drawing.Size(108, 17);
            this.radioForwardDiagonal.TabIndex = 9;
            this.radioForwardDiagonal.TabStop = true;
            this.radioForwardDiagonal.Text = "&Forward Diagonal";
            this.radioForwardDiagonal.UseVisualStyleBackColor = true;
            this.radioForwardDiagonal.CheckedChanged += new EventHandler(this.radioForwardDiagonal_CheckedChanged);
            // 
            // radioVertical
            // 
            this.radioVertical.AutoSize = true;
            this.radioVertical.Location = new System.Drawing.Point(7, 46);
            this.radioVertical.Name = "radioVertical";
            this.radioVertical.Size = new System.Drawing.Size(60, 17);
            this.radioVertical.TabIndex = 8;
            this.radioVertical.TabStop = true;
            this.radioVertical.Text = "&Vertical";
            this.radioVertical.UseVisualStyleBackColor = true;
            this.radioVertical.CheckedChanged += new EventHandler(this.radioVertical_CheckedChanged);
            // 
            // radioHorizontal
            // 
            this.radioHorizontal.AutoSize = true;
            this.radioHorizontal.Location = new System.Drawing.Point(7, 21);
            this.radioHorizontal.Name = "radioHorizontal";
            this.radioHorizontal.Size = new System.Drawing.Size(72, 17);
            this.radioHorizontal.TabIndex = 7;
            this.radioHorizontal.TabStop = true;
            this.radioHorizontal.Text = "&Horizontal";
            this.radioHorizontal.UseVisualStyleBackColor = true;
            this.radioHorizontal.CheckedChanged += new EventHandler(this.radioHorizontal_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnColor2);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.btnColor1);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Location = new System.Drawing.Point(11, 10);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(165, 92);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Color";
            // 
            // btnColor2
            // 
            this.btnColor2.Clickable = true;
            this.btnColor2.Cursor = Cursors.Hand;
            designFill1.Color = System.Drawing.Color.White;
            designFill1.Color1 = System.Drawing.Color.Empty;
            designFill1.Color2 = System.Drawing.Color.Empty;
            designFill1.GradientType = FarPoint.Win.Chart.GradientStyle.Horizontal;
            designFill1.Type = FarPoint.Win.Chart.Design.DesignFill.FillType.Solid;
            this.btnColor2.Fill = designFill1;
            this.btnColor2.FlatStyle = FlatStyle.Flat;
            this.btnColor2.Location = new System.Drawing.Point(52, 60);
            this.btnColor2.Name = "btnColor2";
            this.btnColor2.Size = new System.Drawing.Size(75, 17);
            this.btnColor2.TabIndex = 5;
            this.btnColor2.UseVisualStyleBackColor = true;
            this.btnColor2.Click += new System.EventHandler(this.btnColor2_Click);
            // 
            // btnColor1
            // 
            this.btnColor1.Clickable = true;
            this.btnColor1.Cursor = Cursors.Hand;
            designFill2.Color = System.Drawing.Color.White;
            designFill2.Color1 = System.Drawing.Color.Empty;
            designFill2.Color2 = System.Drawing.Color.Empty;
            designFill2.GradientType = FarPoint.Win.Chart.GradientStyle.Horizontal;
            designFill2.Type = FarPoint.Win.Chart.Design.DesignFill.FillType.Solid;
            this.btnColor1.Fill = designFill2;
            this.btnColor1.FlatStyle = FlatStyle.Flat;
            this.btnColor1.Location = new System.Drawing.Point(52, 23);
            this.btnColor1.Name = "btnColor1";
            this.btnColor1.Size = new System.Drawing.Size(75, 17);
            this.btnColor1.TabIndex = 3;
            this.btnColor1.UseVisualStyleBackColor = true;
            this.btnColor1.Click += new System.EventHandler(this.btnColor1_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(153, 250);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 12;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(234, 250);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(180, 7);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(48, 13);
            this.label3.TabIndex = 19;
            this.label3.Text = "Preview:";
            // 
            // btnGradientPreview
            // 
            this.btnGradientPreview.Clickable = false;
            this.btnGradientPreview.Cursor = Cursors.Hand;
            this.btnGradientPreview.Enabled = false;
            designFill3.Color = System.Drawing.Color.White;
            designFill3.Color1 = System.Drawing.Color.White;
            designFill3.Color2 = System.Drawing.Color.White;
            designFill3.GradientType = FarPoint.Win.Chart.GradientStyle.Horizontal;
            designFill3.Type = FarPoint.Win.Chart.Design.DesignFill.FillType.Gradient;
            this.btnGradientPreview.Fill = designFill3;
            this.btnGradientPreview.FlatStyle = FlatStyle.Flat;
            this.btnGradientPreview.Location = new System.Drawing.Point(180, 20);
            this.btnGradientPreview.Name = "btnGradientPreview";
            this.btnGradientPreview.Size = new System.Drawing.Size(129, 122);
            this.btnGradientPreview.TabIndex = 11;
            this.btnGradientPreview.TabStop = false;
            this.btnGradientPreview.UseVisualStyleBackColor = true;
            // 
            // FillGradient
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(321, 284);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnGradientPreview);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FillGradient";
            this.Text = "Gradient";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
