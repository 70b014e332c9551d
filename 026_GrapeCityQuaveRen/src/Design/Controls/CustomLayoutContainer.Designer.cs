namespace GrapeCity.QuaveRen.Design.Controls
{
    partial class CustomLayoutContainer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();

                if (Designer != null) Designer.ToolPanelChanged -= DesignerOnToolPanelChanged;

                if (_designerTabController != null)
                {
                    _designerTabController.SelectedIndex = -1;
                }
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomLayoutContainer));
            this._reportTabButtonsGroup = new System.Windows.Forms.Panel();
            this._scriptPreviewSeparationPanel = new System.Windows.Forms.Panel();
            this._designerScriptSeparationPanel = new System.Windows.Forms.Panel();
            this._previewButton = new GrapeCity.QuaveRen.Design.Controls.FlatButton();
            this._codeButton = new GrapeCity.QuaveRen.Design.Controls.FlatButton();
            this._designerButton = new GrapeCity.QuaveRen.Design.Controls.FlatButton();
            this._showDimensionLinesButton = new GrapeCity.QuaveRen.Design.Controls.FlatButton();
            this._gridModeButtonsGroup = new System.Windows.Forms.Panel();
            this._emptyButton = new GrapeCity.QuaveRen.Design.Controls.FlatButton();
            this._linesButton = new GrapeCity.QuaveRen.Design.Controls.FlatButton();
            this._dotsButton = new GrapeCity.QuaveRen.Design.Controls.FlatButton();
            this._snapModeButtonsGroup = new System.Windows.Forms.Panel();
            this._snapToGridButton = new GrapeCity.QuaveRen.Design.Controls.FlatButton();
            this._snapToLinesButton = new GrapeCity.QuaveRen.Design.Controls.FlatButton();
            this._zoomSlider = new GrapeCity.QuaveRen.Design.Controls.ZoomSlider();
            this._mouseModeButtonGroup = new System.Windows.Forms.Panel();
            this._panModeButton = new GrapeCity.QuaveRen.Design.Controls.FlatButton();
            this._selectModeButton = new GrapeCity.QuaveRen.Design.Controls.FlatButton();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._reportTabButtonsGroup.SuspendLayout();
            this._gridModeButtonsGroup.SuspendLayout();
            this._snapModeButtonsGroup.SuspendLayout();
            this._mouseModeButtonGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // _reportTabButtonsGroup
            // 
            this._reportTabButtonsGroup.Controls.Add(this._scriptPreviewSeparationPanel);
            this._reportTabButtonsGroup.Controls.Add(this._designerScriptSeparationPanel);
            this._reportTabButtonsGroup.Controls.Add(this._previewButton);
            this._reportTabButtonsGroup.Controls.Add(this._codeButton);
            this._reportTabButtonsGroup.Controls.Add(this._designerButton);
            resources.ApplyResources(this._reportTabButtonsGroup, "_reportTabButtonsGroup");
            this._reportTabButtonsGroup.MaximumSize = new System.Drawing.Size(236, 22);
            this._reportTabButtonsGroup.MinimumSize = new System.Drawing.Size(236, 22);
            this._reportTabButtonsGroup.Name = "_reportTabButtonsGroup";
            // 
            // _scriptPreviewSeparationPanel
            // 
            this._scriptPreviewSeparationPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this._scriptPreviewSeparationPanel, "_scriptPreviewSeparationPanel");
            this._scriptPreviewSeparationPanel.Name = "_scriptPreviewSeparationPanel";
            // 
            // _designerScriptSeparationPanel
            // 
            this._designerScriptSeparationPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this._designerScriptSeparationPanel, "_designerScriptSeparationPanel");
            this._designerScriptSeparationPanel.Name = "_designerScriptSeparationPanel";
            // 
            // _previewButton
            // 
            this._previewButton.BackColor = System.Drawing.SystemColors.Control;
            this._previewButton.BorderColor = System.Drawing.Color.Empty;
            this._previewButton.CheckBoxBehavior = true;
            this._previewButton.Checked = false;
            this._previewButton.CheckedBorderColor = System.Drawing.SystemColors.Highlight;
            this._previewButton.CheckedEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._previewButton.CheckedStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._previewButton.Image = global::GrapeCity.QuaveRen.Design.Resources.Images.CmdPreviewTab;
            resources.ApplyResources(this._previewButton, "_previewButton");
            this._previewButton.LongClickInterval = 0;
            this._previewButton.Name = "_previewButton";
            this._previewButton.NormalEndColor = System.Drawing.Color.Empty;
            this._previewButton.NormalStartColor = System.Drawing.Color.Empty;
            this._previewButton.Text = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.PreviewTabPage;
            this._previewButton.ToolTipText = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.PreviewTabPage;
            this._previewButton.UseVisualStyleBackColor = true;
            this._previewButton.Click += new System.EventHandler(this.PreviewButtonClick);
            // 
            // _codeButton
            // 
            this._codeButton.BackColor = System.Drawing.SystemColors.Control;
            this._codeButton.BorderColor = System.Drawing.Color.Empty;
            this._codeButton.CheckBoxBehavior = true;
            this._codeButton.Checked = false;
            this._codeButton.CheckedBorderColor = System.Drawing.SystemColors.Highlight;
            this._codeButton.CheckedEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._codeButton.CheckedStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._codeButton.Image = global::GrapeCity.QuaveRen.Design.Resources.Images.CmdCodeTab;
            resources.ApplyResources(this._codeButton, "_codeButton");
            this._codeButton.LongClickInterval = 0;
            this._codeButton.Name = "_codeButton";
            this._codeButton.NormalEndColor = System.Drawing.Color.Empty;
            this._codeButton.NormalStartColor = System.Drawing.Color.Empty;
            this._codeButton.Text = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.ScriptTabPage;
            this._codeButton.ToolTipText = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.ScriptTabPage;
            this._codeButton.UseVisualStyleBackColor = true;
            this._codeButton.Click += new System.EventHandler(this.CodeButtonClick);
            // 
            // _designerButton
            // 
            this._designerButton.BackColor = System.Drawing.SystemColors.Control;
            this._designerButton.BorderColor = System.Drawing.Color.Empty;
            this._designerButton.CheckBoxBehavior = true;
            this._designerButton.Checked = false;
            this._designerButton.CheckedBorderColor = System.Drawing.SystemColors.Highlight;
            this._designerButton.CheckedEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._designerButton.CheckedStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._designerButton.Image = global::GrapeCity.QuaveRen.Design.Resources.Images.CmdDesignerTab;
            resources.ApplyResources(this._designerButton, "_designerButton");
            this._designerButton.LongClickInterval = 0;
            this._designerButton.Name = "_designerButton";
            this._designerButton.NormalEndColor = System.Drawing.Color.Empty;
            this._designerButton.NormalStartColor = System.Drawing.Color.Empty;
            this._designerButton.Text = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.DesignerTabPage;
            this._designerButton.ToolTipText = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.DesignerTabPage;
            this._designerButton.UseVisualStyleBackColor = true;
            this._designerButton.Click += new System.EventHandler(this.DesignerButtonClick);
            // 
            // _showDimensionLinesButton
            // 
            this._showDimensionLinesButton.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._showDimensionLinesButton.CheckBoxBehavior = true;
            this._showDimensionLinesButton.Checked = false;
            this._showDimensionLinesButton.CheckedBorderColor = System.Drawing.SystemColors.Highlight;
            this._showDimensionLinesButton.CheckedEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._showDimensionLinesButton.CheckedStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            resources.ApplyResources(this._showDimensionLinesButton, "_showDimensionLinesButton");
            this._showDimensionLinesButton.LongClickInterval = 0;
            this._showDimensionLinesButton.Name = "_showDimensionLinesButton";
            this._showDimensionLinesButton.NormalEndColor = System.Drawing.Color.Silver;
            this._showDimensionLinesButton.NormalStartColor = System.Drawing.SystemColors.Control;
            this._showDimensionLinesButton.ToolTipText = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.ToolTipDimensionLines;
            this._showDimensionLinesButton.Click += new System.EventHandler(this.ShowDimensionLinesButtonOnClick);
            // 
            // _gridModeButtonsGroup
            // 
            this._gridModeButtonsGroup.Controls.Add(this._emptyButton);
            this._gridModeButtonsGroup.Controls.Add(this._linesButton);
            this._gridModeButtonsGroup.Controls.Add(this._dotsButton);
            resources.ApplyResources(this._gridModeButtonsGroup, "_gridModeButtonsGroup");
            this._gridModeButtonsGroup.MaximumSize = new System.Drawing.Size(72, 22);
            this._gridModeButtonsGroup.MinimumSize = new System.Drawing.Size(72, 22);
            this._gridModeButtonsGroup.Name = "_gridModeButtonsGroup";
            // 
            // _emptyButton
            // 
            this._emptyButton.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._emptyButton.CheckBoxBehavior = true;
            this._emptyButton.Checked = false;
            this._emptyButton.CheckedBorderColor = System.Drawing.SystemColors.Highlight;
            this._emptyButton.CheckedEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._emptyButton.CheckedStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._emptyButton.Image = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.GridEmptyIcon;
            resources.ApplyResources(this._emptyButton, "_emptyButton");
            this._emptyButton.LongClickInterval = 0;
            this._emptyButton.Name = "_emptyButton";
            this._emptyButton.NormalEndColor = System.Drawing.Color.Silver;
            this._emptyButton.NormalStartColor = System.Drawing.SystemColors.Control;
            this._emptyButton.ToolTipText = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.ToolTipHideGridMode;
            this._emptyButton.UseVisualStyleBackColor = true;
            this._emptyButton.Click += new System.EventHandler(this.EmptyButtonClicked);
            // 
            // _linesButton
            // 
            this._linesButton.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._linesButton.CheckBoxBehavior = true;
            this._linesButton.Checked = false;
            this._linesButton.CheckedBorderColor = System.Drawing.SystemColors.Highlight;
            this._linesButton.CheckedEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._linesButton.CheckedStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._linesButton.Image = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.GridLinesIcon;
            resources.ApplyResources(this._linesButton, "_linesButton");
            this._linesButton.LongClickInterval = 0;
            this._linesButton.Name = "_linesButton";
            this._linesButton.NormalEndColor = System.Drawing.Color.Silver;
            this._linesButton.NormalStartColor = System.Drawing.SystemColors.Control;
            this._linesButton.ToolTipText = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.ToolTipGridLinesMode;
            this._linesButton.UseVisualStyleBackColor = true;
            this._linesButton.Click += new System.EventHandler(this.LinesButtonClicked);
            // 
            // _dotsButton
            // 
            this._dotsButton.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._dotsButton.CheckBoxBehavior = true;
            this._dotsButton.Checked = false;
            this._dotsButton.CheckedBorderColor = System.Drawing.SystemColors.Highlight;
            this._dotsButton.CheckedEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._dotsButton.CheckedStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._dotsButton.Image = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.GridDotIcon;
            resources.ApplyResources(this._dotsButton, "_dotsButton");
            this._dotsButton.LongClickInterval = 0;
            this._dotsButton.Name = "_dotsButton";
            this._dotsButton.NormalEndColor = System.Drawing.Color.Silver;
            this._dotsButton.NormalStartColor = System.Drawing.SystemColors.Control;
            this._dotsButton.ToolTipText = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.ToolTipGridDotsMode;
            this._dotsButton.UseVisualStyleBackColor = true;
            this._dotsButton.Click += new System.EventHandler(this.DotsButtonClicked);
            // 
            // _snapModeButtonsGroup
            // 
            this._snapModeButtonsGroup.Controls.Add(this._snapToGridButton);
            this._snapModeButtonsGroup.Controls.Add(this._snapToLinesButton);
            resources.ApplyResources(this._snapModeButtonsGroup, "_snapModeButtonsGroup");
            this._snapModeButtonsGroup.Name = "_snapModeButtonsGroup";
            // 
            // _snapToGridButton
            // 
            this._snapToGridButton.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._snapToGridButton.CheckBoxBehavior = true;
            this._snapToGridButton.Checked = false;
            this._snapToGridButton.CheckedBorderColor = System.Drawing.SystemColors.Highlight;
            this._snapToGridButton.CheckedEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._snapToGridButton.CheckedStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._snapToGridButton.Image = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.SnapToGrid;
            resources.ApplyResources(this._snapToGridButton, "_snapToGridButton");
            this._snapToGridButton.LongClickInterval = 0;
            this._snapToGridButton.Name = "_snapToGridButton";
            this._snapToGridButton.NormalEndColor = System.Drawing.Color.Silver;
            this._snapToGridButton.NormalStartColor = System.Drawing.SystemColors.Control;
            this._snapToGridButton.ToolTipText = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.ToolTipSnapToGrid;
            this._snapToGridButton.UseVisualStyleBackColor = true;
            this._snapToGridButton.Click += new System.EventHandler(this.SnapToGridButtonClick);
            // 
            // _snapToLinesButton
            // 
            this._snapToLinesButton.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._snapToLinesButton.CheckBoxBehavior = true;
            this._snapToLinesButton.Checked = false;
            this._snapToLinesButton.CheckedBorderColor = System.Drawing.SystemColors.Highlight;
            this._snapToLinesButton.CheckedEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._snapToLinesButton.CheckedStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._snapToLinesButton.Image = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.SnapToLines;
            resources.ApplyResources(this._snapToLinesButton, "_snapToLinesButton");
            this._snapToLinesButton.LongClickInterval = 0;
            this._snapToLinesButton.Name = "_snapToLinesButton";
            this._snapToLinesButton.NormalEndColor = System.Drawing.Color.Silver;
            this._snapToLinesButton.NormalStartColor = System.Drawing.SystemColors.Control;
            this._snapToLinesButton.ToolTipText = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.ToolTipSnapToLines;
            this._snapToLinesButton.UseVisualStyleBackColor = true;
            this._snapToLinesButton.Click += new System.EventHandler(this.SnapToLinesButtonClick);
            // 
            // _zoomSlider
            // 
            resources.ApplyResources(this._zoomSlider, "_zoomSlider");
            this._zoomSlider.DefaultValue = 100F;
            this._zoomSlider.MaxValue = 400F;
            this._zoomSlider.MinValue = 50F;
            this._zoomSlider.Name = "_zoomSlider";
            this._zoomSlider.Value = 100F;
            this._zoomSlider.ValueChanged += new System.EventHandler(this.ZoomSliderOnValueChanged);
            // 
            // _mouseModeButtonGroup
            // 
            this._mouseModeButtonGroup.Controls.Add(this._panModeButton);
            this._mouseModeButtonGroup.Controls.Add(this._selectModeButton);
            resources.ApplyResources(this._mouseModeButtonGroup, "_mouseModeButtonGroup");
            this._mouseModeButtonGroup.Name = "_mouseModeButtonGroup";
            // 
            // _panModeButton
            // 
            this._panModeButton.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._panModeButton.CheckBoxBehavior = true;
            this._panModeButton.Checked = false;
            this._panModeButton.CheckedBorderColor = System.Drawing.SystemColors.Highlight;
            this._panModeButton.CheckedEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._panModeButton.CheckedStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._panModeButton.Image = global::GrapeCity.QuaveRen.Design.Resources.Images.CmdMouseModePan;
            resources.ApplyResources(this._panModeButton, "_panModeButton");
            this._panModeButton.LongClickInterval = 0;
            this._panModeButton.Name = "_panModeButton";
            this._panModeButton.NormalEndColor = System.Drawing.Color.Silver;
            this._panModeButton.NormalStartColor = System.Drawing.SystemColors.Control;
            this._panModeButton.ToolTipText = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.ToolTipPanMode;
            this._panModeButton.UseVisualStyleBackColor = true;
            this._panModeButton.Click += new System.EventHandler(this.PanModeButtonClick);
            // 
            // _selectModeButton
            // 
            this._selectModeButton.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._selectModeButton.CheckBoxBehavior = true;
            this._selectModeButton.Checked = false;
            this._selectModeButton.CheckedBorderColor = System.Drawing.SystemColors.Highlight;
            this._selectModeButton.CheckedEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._selectModeButton.CheckedStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this._selectModeButton.Image = global::GrapeCity.QuaveRen.Design.Resources.Images.CmdMouseModeSelect;
            resources.ApplyResources(this._selectModeButton, "_selectModeButton");
            this._selectModeButton.LongClickInterval = 0;
            this._selectModeButton.Name = "_selectModeButton";
            this._selectModeButton.NormalEndColor = System.Drawing.Color.Silver;
            this._selectModeButton.NormalStartColor = System.Drawing.SystemColors.Control;
            this._selectModeButton.ToolTipText = global::GrapeCity.QuaveRen.Design.Resources.CommonResources.ToolTipSelectionMode;
            this._selectModeButton.UseVisualStyleBackColor = true;
            this._selectModeButton.Click += new System.EventHandler(this.SelectModeButtonClick);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._mouseModeButtonGroup);
            this.Controls.Add(this._zoomSlider);
            this.Controls.Add(this._snapModeButtonsGroup);
            this.Controls.Add(this._gridModeButtonsGroup);
            this.Controls.Add(this._showDimensionLinesButton);
            this.Controls.Add(this._reportTabButtonsGroup);
            this.Name = "CustomLayoutContainer";
            this._reportTabButtonsGroup.ResumeLayout(false);
            this._gridModeButtonsGroup.ResumeLayout(false);
            this._snapModeButtonsGroup.ResumeLayout(false);
            this._mouseModeButtonGroup.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel _reportTabButtonsGroup;
        private System.Windows.Forms.Panel _scriptPreviewSeparationPanel;
        private System.Windows.Forms.Panel _designerScriptSeparationPanel;
        private GrapeCity.QuaveRen.Design.Controls.FlatButton _previewButton;
        private GrapeCity.QuaveRen.Design.Controls.FlatButton _codeButton;
        private GrapeCity.QuaveRen.Design.Controls.FlatButton _designerButton;
        private GrapeCity.QuaveRen.Design.Controls.FlatButton _showDimensionLinesButton;
        private System.Windows.Forms.Panel _gridModeButtonsGroup;
        private GrapeCity.QuaveRen.Design.Controls.FlatButton _emptyButton;
        private GrapeCity.QuaveRen.Design.Controls.FlatButton _linesButton;
        private GrapeCity.QuaveRen.Design.Controls.FlatButton _dotsButton;
        private System.Windows.Forms.Panel _snapModeButtonsGroup;
        private GrapeCity.QuaveRen.Design.Controls.FlatButton _snapToGridButton;
        private GrapeCity.QuaveRen.Design.Controls.FlatButton _snapToLinesButton;
        private GrapeCity.QuaveRen.Design.Controls.ZoomSlider _zoomSlider;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.Panel _mouseModeButtonGroup;
        private GrapeCity.QuaveRen.Design.Controls.FlatButton _panModeButton;
        private GrapeCity.QuaveRen.Design.Controls.FlatButton _selectModeButton;
    }
}
