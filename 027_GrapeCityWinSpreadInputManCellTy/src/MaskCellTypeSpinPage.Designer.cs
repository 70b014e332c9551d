using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal partial class MaskCellTypeSpinPage
    {
       private NormalSpinEditor normalSpinEditor1;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.normalSpinEditor1 = new GrapeCity.Win.Spread.InputMan.CellType.Design.NormalSpinEditor();
            this.SuspendLayout();
            // 
            // normalSpinEditor1
            // 
            this.normalSpinEditor1.Location = new System.Drawing.Point(4, 4);
            this.normalSpinEditor1.Name = "normalSpinEditor1";
            this.normalSpinEditor1.Size = new System.Drawing.Size(179, 173);
            this.normalSpinEditor1.TabIndex = 0;
            // 
            // MaskCellTypeSpinPage
            // 
            this.Controls.Add(this.normalSpinEditor1);
            this.Name = "MaskCellTypeSpinPage";
            this.ResumeLayout(false);

        }

        #endregion Component Designer generated code

    }
}
