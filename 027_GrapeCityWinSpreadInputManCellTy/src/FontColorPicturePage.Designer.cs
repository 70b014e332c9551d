using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using SubControlEditorResource = GrapeCity.Win.Spread.InputMan.CellType.Design.SR;
using System;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    partial class FontColorPicturePage
    {
        private FontEditor fontEditor1;
        private ImageEditor imageEditor1;
        private GroupBox grpColor;
        private ColorEditor colorComboBox;
        private ComboBox cmbBackgroundIamgeLayout;
        private Label lblBackgroundImageLayout;
        private ColorList colorList;
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.fontEditor1 = new FontEditor();
            this.imageEditor1 = new ImageEditor();
            this.grpColor = new GroupBox();
            this.colorComboBox = new ColorEditor();
            this.colorList = new ColorList();
            this.lblBackgroundImageLayout = new Label();
            this.cmbBackgroundIamgeLayout = new ComboBox();
            this.grpColor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // fontEditor1
            // 
            this.fontEditor1.Location = new System.Drawing.Point(0, 0);
            this.fontEditor1.Name = "fontEditor1";
            this.SetSelectedPropertyName(this.fontEditor1, "Font");
            this.fontEditor1.Size = new System.Drawing.Size(530, 101);
            this.fontEditor1.TabIndex = 0;
            // 
            // imageEditor1
            // 
            this.imageEditor1.Location = new System.Drawing.Point(269, 107);
            this.imageEditor1.Name = "imageEditor1";
            this.SetSelectedPropertyName(this.imageEditor1, "BackgroundImage");
            this.imageEditor1.Size = new System.Drawing.Size(261, 240);
            this.imageEditor1.TabIndex = 2;
            // 
            // grpColor
            // 
            this.grpColor.Controls.Add(this.colorComboBox);
            this.grpColor.Controls.Add(this.colorList);
            this.SetLocalizable(this.grpColor, true);
            this.grpColor.Location = new System.Drawing.Point(0, 107);
            this.grpColor.Name = "grpColor";
            this.grpColor.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpColor.Size = new System.Drawing.Size(263, 240);
            this.grpColor.TabIndex = 1;
            this.grpColor.TabStop = false;
            this.grpColor.Text = "Color";
            // 
            // colorComboBox
            // 
            this.colorComboBox.DropDown.AllowResize = false;
            this.colorComboBox.ImageWidth = 32;
            this.colorComboBox.Location = new System.Drawing.Point(12, 207);
            this.colorComboBox.Name = "colorComboBox";
            this.colorComboBox.Size = new System.Drawing.Size(233, 20);
            this.colorComboBox.TabIndex = 1;
            this.colorComboBox.TextBoxStyle = TextBoxStyle.NoBorder;
            this.colorComboBox.Value = System.Drawing.Color.Empty;
            this.colorComboBox.ErrorDisappered += new EventHandler(colorComboBox_ErrorDisappered);
            this.colorComboBox.ValueChanged += new EventHandler(colorComboBox_ValueChanged);
            this.colorComboBox.Leave += new EventHandler(colorComboBox_Leave);
            this.colorComboBox.ErrorRaised += new EventHandler<System.IO.ErrorEventArgs>(colorComboBox_ErrorRaised);
            // 
            // colorList
            // 
            this.colorList.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.colorList.DrawMode = DrawMode.OwnerDrawFixed;
            this.colorList.FormattingEnabled = true;
            this.colorList.Location = new System.Drawing.Point(13, 26);
            this.colorList.Name = "colorList";
            this.colorList.Size = new System.Drawing.Size(231, 173);
            this.colorList.TabIndex = 0;
            // 
            // lblBackgroundImageLayout
            // 
            this.lblBackgroundImageLayout.AutoSize = true;
            this.lblBackgroundImageLayout.Location = new System.Drawing.Point(280, 298);
            this.lblBackgroundImageLayout.Name = "lblBackgroundImageLayout";
            this.lblBackgroundImageLayout.Size = new System.Drawing.Size(126, 13);
            this.lblBackgroundImageLayout.TabIndex = 3;
            this.lblBackgroundImageLayout.Text = "BackgroundImageLayout";
            // 
            // cmbBackgroundIamgeLayout
            // 
            this.cmbBackgroundIamgeLayout.FormattingEnabled = true;
            this.cmbBackgroundIamgeLayout.Location = new System.Drawing.Point(283, 314);
            this.cmbBackgroundIamgeLayout.Name = "cmbBackgroundIamgeLayout";
            this.SetSelectedPropertyName(this.cmbBackgroundIamgeLayout, "BackgroundImageLayout");
            this.cmbBackgroundIamgeLayout.Size = new System.Drawing.Size(182, 21);
            this.cmbBackgroundIamgeLayout.TabIndex = 4;
            // 
            // FontColorPicturePage
            // 
            this.Controls.Add(this.cmbBackgroundIamgeLayout);
            this.Controls.Add(this.grpColor);
            this.Controls.Add(this.fontEditor1);
            this.Controls.Add(this.lblBackgroundImageLayout);
            this.Controls.Add(this.imageEditor1);
            this.Name = "FontColorPicturePage";
            this.grpColor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.colorComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
