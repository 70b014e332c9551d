using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Properties;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    partial class ErrorPanel
    {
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
            var resources = new ComponentResourceManager(typeof(ErrorPanel));
            _topPanel = new Panel();
            tableLayoutPanel1 = new TableLayoutPanel();
            _warningPictureBox = new PictureBox();
            _detailsButton = new Button();
            _closeButton = new Button();
            _errorLabel = new Label();
            _bottomPanel = new Panel();
            _detailsPanel = new Panel();
            _copyButton = new Button();
            _clearAllButton = new Button();
            _detailsTextBox = new TextBox();
            _topPanel.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)_warningPictureBox).BeginInit();
            _bottomPanel.SuspendLayout();
            _detailsPanel.SuspendLayout();
            SuspendLayout();

            //
            // _topPanel
            //
            resources.ApplyResources(_topPanel, "_topPanel");
            _topPanel.Controls.Add(tableLayoutPanel1);
            _topPanel.Name = "_topPanel";
            //
            // tableLayoutPanel1
            //
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(_warningPictureBox, 0, 0);
            tableLayoutPanel1.Controls.Add(_detailsButton, 2, 0);
            tableLayoutPanel1.Controls.Add(_closeButton, 3, 0);
            tableLayoutPanel1.Controls.Add(_errorLabel, 1, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            //
            // _warningPictureBox
            //
            resources.ApplyResources(_warningPictureBox, "_warningPictureBox");
            _warningPictureBox.Name = "_warningPictureBox";
            _warningPictureBox.TabStop = false;
            //
            // _detailsButton
            //
            resources.ApplyResources(_detailsButton, "_detailsButton");
            _detailsButton.Name = "_detailsButton";
            _detailsButton.UseVisualStyleBackColor = true;
            _detailsButton.Click += new System.EventHandler(this.DetailsButtonClick);
            //
            // _closeButton
            //
            resources.ApplyResources(_closeButton, "_closeButton");
            _closeButton.Name = "_closeButton";
            _closeButton.UseVisualStyleBackColor = true;
            _closeButton.Click += new System.EventHandler(this.CloseButtonClick);
            //
            // _errorLabel
            //
            resources.ApplyResources(_errorLabel, "_errorLabel");
            _errorLabel.Name = "_errorLabel";
            //
            // _bottomPanel
            //
            _bottomPanel.Controls.Add(_detailsPanel);
            resources.ApplyResources(_bottomPanel, "_bottomPanel");
            _bottomPanel.Name = "_bottomPanel";
            //
            // _detailsPanel
            //
            resources.ApplyResources(_detailsPanel, "_detailsPanel");
            _detailsPanel.Controls.Add(_copyButton);
            _detailsPanel.Controls.Add(_clearAllButton);
            _detailsPanel.Controls.Add(_detailsTextBox);
            _detailsPanel.Name = "_detailsPanel";
            //
            // _copyButton
            //
            resources.ApplyResources(_copyButton, "_copyButton");
            _copyButton.Name = "_copyButton";
            _copyButton.UseVisualStyleBackColor = true;
            _copyButton.Click += new System.EventHandler(this.CopyButtonClick);
            //
            // _clearAllButton
            //
            resources.ApplyResources(_clearAllButton, "_clearAllButton");
            _clearAllButton.Name = "_clearAllButton";
            _clearAllButton.UseVisualStyleBackColor = true;
            _clearAllButton.Click += new System.EventHandler(this.ClearAllButtonClick);
            //
            // _detailsTextBox
            //
            resources.ApplyResources(_detailsTextBox, "_detailsTextBox");
            _detailsTextBox.Name = "_detailsTextBox";
            //
            // ErrorPanel
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(_bottomPanel);
            this.Controls.Add(_topPanel);
            this.Name = "ErrorPanel";
            _topPanel.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)_warningPictureBox).EndInit();
            _bottomPanel.ResumeLayout(false);
            _detailsPanel.ResumeLayout(false);
            _detailsPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Panel _topPanel;
        private Panel _bottomPanel;
        private Button _closeButton;
        private Button _detailsButton;
        private Label _errorLabel;
        private PictureBox _warningPictureBox;
        private Panel _detailsPanel;
        private TextBox _detailsTextBox;
        private Button _copyButton;
        private Button _clearAllButton;
        private TableLayoutPanel tableLayoutPanel1;
    }
}
