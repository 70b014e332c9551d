/*
 * A WinForms editor panel that builds a gradient fill from three colour modes and shows it live.
 * The panel also offers a style list, four direction buttons and a large preview. Every input
 * handler writes into the one shared PreviewEffect object and then forces a repaint. Each button's
 * Paint handler reads that object back to draw its gradient. Changing GradientColorMode first
 * recomputes the colours and only then stores the new mode. The layout pass that follows calls
 * AdjustControlVisible, which shows only the inputs that belong to the active mode.
 * SetDefaultValue loads an existing effect into the inputs and puts the panel back into two-colour
 * mode.
 */
using GrapeCity.Win.Spread.InputMan.CellType;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// Hosts all the controls and keeps PreviewEffect as the single source that every painted
	/// button reads from.
	/// </summary>
	internal class GradientEffectPreviewControl : UserControl
	{
        private GroupBox _styleGroupBox;
        private RadioButton _presetRadioButton;
        private RadioButton _twoColorRadioButton;
        private RadioButton _oneColorRadioButton;
        private GroupBox _directionGroupBox;
        private Button _sideButton;
        private Button _centerButton;
        private Button _backwardButton;
        private Button _forwardButton;
        private GroupBox _previewGroupBox;
        private Button _previewButton;
        private ColorComboBox _endComboBox;
        private ColorComboBox _startComboBox;
        private Label _endLabel;
        private Label _startLabel;
        private Label _lightLabel;
        private Label _darkLabel;
        private TrackBar _colorTrackBar;
        private ComboBox _presetComboBox;
        private GroupBox _colorGroupBox;
        /// <summary>
        /// Created lazily by PreviewEffect, so read it through that property and not through this
        /// field.
        /// </summary>
        private GradientEffect _previewEffect;
        private GradientStyleEditor _gradientStyleEditor;
        /// <summary>
        /// Starts as TowColor to match the initial layout. Because of this, the first assignment of
        /// TowColor through the setter does nothing.
        /// </summary>
        private GradientColorModes _gradientColorMode = GradientColorModes.TowColor;
        private UIEnumerationEditor.EnumerationListBox _listBox;
        private ErrorProvider errorProvider1;
        private System.ComponentModel.IContainer components;
        private PresetMode _earlySunset;
        private PresetMode _daybreak;
        private PresetMode _mahogany;
        private PresetMode _ocean;
        private PresetMode _fog;
        private PresetMode _moss;
        /// <summary>
        /// Holds the start combo's value from when it gained focus. Leave puts this value back if
        /// an error is still showing.
        /// </summary>
        private object StartColorCached;
        private object EndColorCached;
		internal enum GradientColorModes
		{
			OneColor,
			TowColor,
			Preset
		}

        public GradientEffectPreviewControl()
        {
            InitializeComponent();

            // The combo box lists the presets in the order added below, which is not the order of
            // these fields. Index 0 is therefore EarlySunset, the preset used when Preset mode
            // starts with nothing selected.
            _earlySunset = new PresetMode("EarlySunset",
                Color.FromArgb(0, 0, 130),
                Color.FromArgb(255, 90, 0),
                GradientDirection.Forward,
                GradientStyle.Horizontal);
            _daybreak = new PresetMode("DayBreak",
                Color.FromArgb(94, 158, 255),
                Color.FromArgb(255, 255, 255),
                GradientDirection.Forward,
                GradientStyle.Horizontal);
            _ocean = new PresetMode("Ocean",
             Color.FromArgb(3, 212, 168),
             Color.FromArgb(0, 96, 194),
             GradientDirection.Forward,
             GradientStyle.Horizontal);
            _fog = new PresetMode("Fog",
             Color.FromArgb(132, 136, 196),
             Color.FromArgb(212, 222, 255),
             GradientDirection.Forward,
             GradientStyle.Horizontal);
            _moss = new PresetMode("Moss",
             Color.FromArgb(221, 235, 207),
             Color.FromArgb(26, 110, 23),
             GradientDirection.Forward,
             GradientStyle.Horizontal);
            _mahogany = new PresetMode("Mahogany",
             Color.FromArgb(214, 177, 156),
             Color.FromArgb(106, 51, 20),
             GradientDirection.Forward,
             GradientStyle.Horizontal);
            _presetComboBox.Items.Add(_earlySunset);
            _presetComboBox.Items.Add(_daybreak);
            _presetComboBox.Items.Add(_fog);
            _presetComboBox.Items.Add(_ocean);
            _presetComboBox.Items.Add(_moss);
            _presetComboBox.Items.Add(_mahogany);

            // Must run after InitializeComponent, because it adds the list box to _styleGroupBox
            // and sets the texts on controls created there.
            InitializeCustom();
            // DropDownList restricts selection to the six PresetMode items, so SelectedItem is
            // always a PresetMode or null.
            this._presetComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        }

		/// <summary>
		/// A value type: unboxing the combo's SelectedItem yields a separate PresetMode. ToString
		/// supplies the text shown in the combo box.
		/// </summary>
		internal struct PresetMode
		{
			private string _name;
			private Color _startColor;
			private Color _endColor;
			private GradientDirection _direction;
			private GradientStyle _style;

			internal PresetMode(string name, Color start, Color end, GradientDirection dirc, GradientStyle style)
			{
				this._name = name;
				this._startColor = start;
				this._endColor = end;
				this._direction = dirc;
				this._style = style;
			}

			public string Name
			{
				get { return this._name; }
				set { this._name = value; }
			}

			public Color StartColor
			{
				get { return this._startColor; }
				set { this._startColor = value; }
			}

			public Color EndColor
			{
				get { return this._endColor; }
				set { this._endColor = value; }
			}

			/// <summary>
			/// These DefaultValue attributes only inform designers and serializers. The constructor
			/// is what actually sets the fields.
			/// </summary>
			[DefaultValue(typeof(GradientDirection), "Forward")]
			public GradientDirection Direction
			{
				get { return this._direction; }
				set { this._direction = value; }
			}

			[DefaultValue(typeof(GradientStyle), "Horizontal")]
			public GradientStyle Style
			{
				get { return this._style; }
				set { this._style = value; }
			}

			public override string ToString()
			{
				// Name must be non-null here. Every preset in this class passes a literal name.
				return this.Name.ToString();
			}
		}

		/// <summary>
		/// Builds the child controls and wires every event handler. The labels start with empty
		/// text, and InitializeCustom fills them in. The track bar covers 0 to 12.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this._colorGroupBox = new System.Windows.Forms.GroupBox();
            this._presetComboBox = new System.Windows.Forms.ComboBox();
            this._lightLabel = new System.Windows.Forms.Label();
            this._darkLabel = new System.Windows.Forms.Label();
            this._endLabel = new System.Windows.Forms.Label();
            this._startLabel = new System.Windows.Forms.Label();
            this._endComboBox = new GrapeCity.Win.Spread.InputMan.CellType.Design.ColorComboBox();
            this._startComboBox = new GrapeCity.Win.Spread.InputMan.CellType.Design.ColorComboBox();
            this._presetRadioButton = new System.Windows.Forms.RadioButton();
            this._twoColorRadioButton = new System.Windows.Forms.RadioButton();
            this._oneColorRadioButton = new System.Windows.Forms.RadioButton();
            this._colorTrackBar = new System.Windows.Forms.TrackBar();
            this._styleGroupBox = new System.Windows.Forms.GroupBox();
            this._directionGroupBox = new System.Windows.Forms.GroupBox();
            this._sideButton = new System.Windows.Forms.Button();
            this._centerButton = new System.Windows.Forms.Button();
            this._backwardButton = new System.Windows.Forms.Button();
            this._forwardButton = new System.Windows.Forms.Button();
            this._previewGroupBox = new System.Windows.Forms.GroupBox();
            this._previewButton = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._colorGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._endComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._startComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._colorTrackBar)).BeginInit();
            this._directionGroupBox.SuspendLayout();
            this._previewGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // _colorGroupBox
            // 
            this._colorGroupBox.Controls.Add(this._presetComboBox);
            this._colorGroupBox.Controls.Add(this._lightLabel);
            this._colorGroupBox.Controls.Add(this._darkLabel);
            this._colorGroupBox.Controls.Add(this._endLabel);
            this._colorGroupBox.Controls.Add(this._startLabel);
            this._colorGroupBox.Controls.Add(this._endComboBox);
            this._colorGroupBox.Controls.Add(this._startComboBox);
            this._colorGroupBox.Controls.Add(this._presetRadioButton);
            this._colorGroupBox.Controls.Add(this._twoColorRadioButton);
            this._colorGroupBox.Controls.Add(this._oneColorRadioButton);
            this._colorGroupBox.Controls.Add(this._colorTrackBar);
            this._colorGroupBox.Location = new System.Drawing.Point(3, 3);
            this._colorGroupBox.Name = "_colorGroupBox";
            this._colorGroupBox.Size = new System.Drawing.Size(490, 91);
            this._colorGroupBox.TabIndex = 0;
            this._colorGroupBox.TabStop = false;
            // 
            // _presetComboBox
            // 
            this._presetComboBox.FormattingEnabled = true;
            this._presetComboBox.Location = new System.Drawing.Point(240, 38);
            this._presetComboBox.Name = "_presetComboBox";
            this._presetComboBox.Size = new System.Drawing.Size(135, 21);
            this._presetComboBox.TabIndex = 10;
            this._presetComboBox.SelectedIndexChanged += new System.EventHandler(this._presetComboBox_SelectedIndexChanged);
            // 
            // _lightLabel
            // 
            this._lightLabel.AutoSize = true;
            this._lightLabel.Location = new System.Drawing.Point(330, 69);
            this._lightLabel.Name = "_lightLabel";
            this._lightLabel.Size = new System.Drawing.Size(0, 13);
            this._lightLabel.TabIndex = 9;
            // 
            // _darkLabel
            // 
            this._darkLabel.AutoSize = true;
            this._darkLabel.Location = new System.Drawing.Point(448, 69);
            this._darkLabel.Name = "_darkLabel";
            this._darkLabel.Size = new System.Drawing.Size(0, 13);
            this._darkLabel.TabIndex = 8;
            // 
            // _endLabel
            // 
            this._endLabel.AutoSize = true;
            this._endLabel.Location = new System.Drawing.Point(324, 16);
            this._endLabel.Name = "_endLabel";
            this._endLabel.Size = new System.Drawing.Size(0, 13);
            this._endLabel.TabIndex = 6;
            // 
            // _startLabel
            // 
            this._startLabel.AutoSize = true;
            this._startLabel.Location = new System.Drawing.Point(162, 16);
            this._startLabel.Name = "_startLabel";
            this._startLabel.Size = new System.Drawing.Size(0, 13);
            this._startLabel.TabIndex = 5;
            // 
            // _endComboBox
            // 
            this._endComboBox.DropDown.AllowResize = false;
            this._endComboBox.ImageWidth = 32;
            this._endComboBox.Location = new System.Drawing.Point(327, 38);
            this._endComboBox.Name = "_endComboBox";
            this._endComboBox.Size = new System.Drawing.Size(140, 19);
            this._endComboBox.TabIndex = 4;
            this._endComboBox.TextBoxStyle = GrapeCity.Win.Spread.InputMan.CellType.TextBoxStyle.DropDownList;
            this._endComboBox.Value = System.Drawing.Color.Empty;
            this._endComboBox.ErrorDisappered += new System.EventHandler(this._endComboBox_ErrorDisappered);
            this._endComboBox.ModifiedChanged += new System.EventHandler(this._endComboBox_ModifiedChanged);
            this._endComboBox.Enter += new System.EventHandler(this._endComboBox_Enter);
            this._endComboBox.Leave += new System.EventHandler(this._endComboBox_Leave);
            this._endComboBox.ErrorRaised += new System.EventHandler<System.IO.ErrorEventArgs>(this._endComboBox_ErrorRaised);
            // 
            // _startComboBox
            // 
            this._startComboBox.DropDown.AllowResize = false;
            this._startComboBox.ImageWidth = 32;
            this._startComboBox.Location = new System.Drawing.Point(165, 38);
            this._startComboBox.Name = "_startComboBox";
            this._startComboBox.Size = new System.Drawing.Size(140, 19);
            this._startComboBox.TabIndex = 3;
            this._startComboBox.TextBoxStyle = GrapeCity.Win.Spread.InputMan.CellType.TextBoxStyle.DropDownList;
            this._startComboBox.Value = System.Drawing.Color.Empty;
            this._startComboBox.ErrorDisappered += new System.EventHandler(this._startComboBox_ErrorDisappered);
            this._startComboBox.ModifiedChanged += new System.EventHandler(this._startComboBox_ModifiedChanged);
            this._startComboBox.Enter += new System.EventHandler(this._startComboBox_Enter);
            this._startComboBox.Leave += new System.EventHandler(this._startComboBox_Leave);
            this._startComboBox.ErrorRaised += new System.EventHandler<System.IO.ErrorEventArgs>(this._startComboBox_ErrorRaised);
            // 
            // _presetRadioButton
            // 
            this._presetRadioButton.AutoSize = true;
            this._presetRadioButton.Location = new System.Drawing.Point(25, 65);
            this._presetRadioButton.Name = "_presetRadioButton";
            this._presetRadioButton.Size = new System.Drawing.Size(14, 13);
            this._presetRadioButton.TabIndex = 2;
            this._presetRadioButton.TabStop = true;
            this._presetRadioButton.UseVisualStyleBackColor = true;
            this._presetRadioButton.Click += new System.EventHandler(this._presetRadioButton_Click);
            // 
            // _twoColorRadioButton
            // 
            this._twoColorRadioButton.AutoSize = true;
            this._twoColorRadioButton.Location = new System.Drawing.Point(25, 42);
            this._twoColorRadioButton.Name = "_twoColorRadioButton";
            this._twoColorRadioButton.Size = new System.Drawing.Size(14, 13);
            this._twoColorRadioButton.TabIndex = 1;
            this._twoColorRadioButton.TabStop = true;
            this._twoColorRadioButton.UseVisualStyleBackColor = true;
            this._twoColorRadioButton.Click += new System.EventHandler(this._twoColorRadioButton_Click);
            // 
            // _oneColorRadioButton
            // 
            this._oneColorRadioButton.AutoSize = true;
            this._oneColorRadioButton.Location = new System.Drawing.Point(25, 19);
            this._oneColorRadioButton.Name = "_oneColorRadioButton";
            this._oneColorRadioButton.Size = new System.Drawing.Size(14, 13);
            this._oneColorRadioButton.TabIndex = 0;
            this._oneColorRadioButton.TabStop = true;
            this._oneColorRadioButton.UseVisualStyleBackColor = true;
            this._oneColorRadioButton.Click += new System.EventHandler(this._oneColorRadioButton_Click);
            // 
            // _colorTrackBar
            // 
            this._colorTrackBar.LargeChange = 2;
            this._colorTrackBar.Location = new System.Drawing.Point(327, 19);
            this._colorTrackBar.Maximum = 12;
            this._colorTrackBar.Name = "_colorTrackBar";
            this._colorTrackBar.Size = new System.Drawing.Size(150, 45);
            this._colorTrackBar.TabIndex = 7;
            this._colorTrackBar.ValueChanged += new System.EventHandler(this._colorTrackBar_ValueChanged);
            // 
            // _styleGroupBox
            // 
            this._styleGroupBox.Location = new System.Drawing.Point(3, 100);
            this._styleGroupBox.Name = "_styleGroupBox";
            this._styleGroupBox.Size = new System.Drawing.Size(153, 170);
            this._styleGroupBox.TabIndex = 1;
            this._styleGroupBox.TabStop = false;
            // 
            // _directionGroupBox
            // 
            this._directionGroupBox.Controls.Add(this._sideButton);
            this._directionGroupBox.Controls.Add(this._centerButton);
            this._directionGroupBox.Controls.Add(this._backwardButton);
            this._directionGroupBox.Controls.Add(this._forwardButton);
            this._directionGroupBox.Location = new System.Drawing.Point(162, 100);
            this._directionGroupBox.Name = "_directionGroupBox";
            this._directionGroupBox.Size = new System.Drawing.Size(162, 170);
            this._directionGroupBox.TabIndex = 2;
            this._directionGroupBox.TabStop = false;
            // 
            // _sideButton
            // 
            this._sideButton.Location = new System.Drawing.Point(81, 91);
            this._sideButton.Name = "_sideButton";
            this._sideButton.Size = new System.Drawing.Size(75, 73);
            this._sideButton.TabIndex = 3;
            this._sideButton.UseVisualStyleBackColor = false;
            this._sideButton.Click += new System.EventHandler(this._sideButton_Click);
            this._sideButton.Paint += new System.Windows.Forms.PaintEventHandler(this._sideButton_Paint);
            // 
            // _centerButton
            // 
            this._centerButton.Location = new System.Drawing.Point(6, 91);
            this._centerButton.Name = "_centerButton";
            this._centerButton.Size = new System.Drawing.Size(75, 73);
            this._centerButton.TabIndex = 2;
            this._centerButton.UseVisualStyleBackColor = false;
            this._centerButton.Click += new System.EventHandler(this._centerButton_Click);
            this._centerButton.Paint += new System.Windows.Forms.PaintEventHandler(this._centerButton_Paint);
            // 
            // _backwardButton
            // 
            this._backwardButton.Location = new System.Drawing.Point(81, 19);
            this._backwardButton.Name = "_backwardButton";
            this._backwardButton.Size = new System.Drawing.Size(75, 73);
            this._backwardButton.TabIndex = 1;
            this._backwardButton.UseVisualStyleBackColor = false;
            this._backwardButton.Click += new System.EventHandler(this._backwardButton_Click);
            this._backwardButton.Paint += new System.Windows.Forms.PaintEventHandler(this._backwardButton_Paint);
            // 
            // _forwardButton
            // 
            this._forwardButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this._forwardButton.Location = new System.Drawing.Point(6, 19);
            this._forwardButton.Name = "_forwardButton";
            this._forwardButton.Size = new System.Drawing.Size(75, 73);
            this._forwardButton.TabIndex = 0;
            this._forwardButton.UseVisualStyleBackColor = false;
            this._forwardButton.Click += new System.EventHandler(this._forwardButton_Click);
            this._forwardButton.Paint += new System.Windows.Forms.PaintEventHandler(this._forwardButton_Paint);
            // 
            // _previewGroupBox
            // 
            this._previewGroupBox.Controls.Add(this._previewButton);
            this._previewGroupBox.Location = new System.Drawing.Point(330, 100);
            this._previewGroupBox.Name = "_previewGroupBox";
            this._previewGroupBox.Size = new System.Drawing.Size(163, 170);
            this._previewGroupBox.TabIndex = 3;
            this._previewGroupBox.TabStop = false;
            // 
            // _previewButton
            // 
            this._previewButton.Location = new System.Drawing.Point(6, 19);
            this._previewButton.Name = "_previewButton";
            this._previewButton.Size = new System.Drawing.Size(150, 145);
            this._previewButton.TabIndex = 0;
            this._previewButton.TabStop = false;
            this._previewButton.UseVisualStyleBackColor = false;
            this._previewButton.Paint += new System.Windows.Forms.PaintEventHandler(this._previewButton_Paint);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // GradientEffectPreviewControl
            // 
            this.Controls.Add(this._previewGroupBox);
            this.Controls.Add(this._directionGroupBox);
            this.Controls.Add(this._styleGroupBox);
            this.Controls.Add(this._colorGroupBox);
            this.Name = "GradientEffectPreviewControl";
            this.Size = new System.Drawing.Size(498, 276);
            this._colorGroupBox.ResumeLayout(false);
            this._colorGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._endComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._startComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._colorTrackBar)).EndInit();
            this._directionGroupBox.ResumeLayout(false);
            this._previewGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

		}

		/// <summary>
		/// Creates the style list, whose items are GradientStyle values supplied through
		/// GradientStyleEditor.
		/// </summary>
		internal void InitializeCustom()
		{
			this._gradientStyleEditor = new GradientStyleEditor();
			this._listBox = new UIEnumerationEditor.EnumerationListBox(_gradientStyleEditor);

			this._listBox.BorderStyle = BorderStyle.Fixed3D;
			this._listBox.DrawMode = DrawMode.OwnerDrawFixed;
			this._listBox.FormattingEnabled = true;
			this._listBox.IntegralHeight = false;
			this._listBox.Location = new System.Drawing.Point(6, 19);
			this._listBox.Name = "listBox1";
			this._listBox.Size = new System.Drawing.Size(141, 145);
			this._listBox.TabIndex = 3;
			this._listBox.SelectedIndexChanged += new EventHandler(_listBox_SelectedIndexChanged);

			this._styleGroupBox.Controls.Add(this._listBox);
			// This fires _colorTrackBar_ValueChanged. The mode is still TowColor at this point, so
			// the handler only repaints and derives no colour.
			this._colorTrackBar.Value = 3;
			this._colorGroupBox.Text = SR.GetString("Design.Text.ColorGroupBox");
			this._lightLabel.Text = SR.GetString("Design.Text.DarkLabel");
			this._darkLabel.Text = SR.GetString("Design.Text.LightLabel");
			this._oneColorRadioButton.Text = SR.GetString("Design.Text.OneColor");
			this._twoColorRadioButton.Text = SR.GetString("Design.Text.TwoColor");
			this._presetRadioButton.Text = SR.GetString("Design.Text.Preset");
			this._endLabel.Text = SR.GetString("Design.Text.EndLabel");
			this._directionGroupBox.Text = SR.GetString("Design.Text.Direction");
			this._styleGroupBox.Text = SR.GetString("Design.Text.Style");
			this._previewGroupBox.Text = SR.GetString("Design.Text.Preview");
		}

		/// <summary>
		/// The order matters. OnGradientColorModeChanged runs while the field still holds the old
		/// mode. PerformLayout then reaches AdjustControlVisible only after the field holds the new
		/// mode, so visibility matches the new mode.
		/// </summary>
		internal GradientColorModes GradientColorMode
		{
			set
			{
				if (value != this._gradientColorMode)
				{
					OnGradientColorModeChanged(value);
					this._gradientColorMode = value;
					PerformLayout();
				}
			}
			get { return this._gradientColorMode; }
		}

		/// <summary>
		/// The getter never returns null. If null is assigned, the next read creates a fresh
		/// default GradientEffect.
		/// </summary>
		public GradientEffect PreviewEffect
		{
			set
			{
				this._previewEffect = value;
			}
			get
			{
				if (this._previewEffect == null)
				{
					this._previewEffect = new GradientEffect();
				}
				return this._previewEffect;
			}
		}

		private void _oneColorRadioButton_Click(object sender, EventArgs e)
		{
			// Only the one-colour and two-colour modes relabel the start combo. Preset mode hides
			// that label, so its handler leaves the text alone.
			_startLabel.Text = SR.GetString("Design.Text.StartLabelOne");
			this.GradientColorMode = GradientColorModes.OneColor;
		}

		private void _twoColorRadioButton_Click(object sender, EventArgs e)
		{
			_startLabel.Text = SR.GetString("Design.Text.StartLabelTwo");
			this.GradientColorMode = GradientColorModes.TowColor;
		}

		private void _presetRadioButton_Click(object sender, EventArgs e)
		{
			this.GradientColorMode = GradientColorModes.Preset;
		}

		private void _listBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The selection can be cleared, for example by SetDefaultValue, and that raises the
			// event with no item.
			if (_listBox.SelectedItem != null)
			{
				this.PreviewEffect.Style = (GradientStyle)this._listBox.SelectedItem;
				// Refresh repaints the whole control, because the style changes every direction
				// button as well as the preview.
				this.Refresh();
			}
		}

		private void _startComboBox_ModifiedChanged(object sender, EventArgs e)
		{
			// Resetting Modified in the finally block raises this event again. This check makes
			// that second pass a no-op.
			if (_startComboBox.Modified)
			{
                try
                {
                    this.errorProvider1.SetError(this._startComboBox, string.Empty);
                    // If Value is not a Color, the cast throws. The catch then shows the message
                    // on the combo, and PreviewEffect stays unchanged.
                    this.PreviewEffect.StartColor = (Color)_startComboBox.Value;
                    if (this._listBox.SelectedIndex == -1)
                    {
                        // Selecting index 0 runs _listBox_SelectedIndexChanged, which gives the
                        // effect a style before it is painted.
                        this._listBox.SelectedIndex = 0;
                    }
					if(GradientColorMode == GradientColorModes.OneColor)
					{
						// In one-colour mode the end colour depends on the start colour, so it is
						// derived again. For example, a track value of 3 passes 60.
						EndColorCalculator(_colorTrackBar.Value * 20);
					}
					this.Refresh();
                }
                catch (Exception exceptionError)
                {
                    errorProvider1.SetError(_startComboBox, exceptionError.Message);
                }
                finally
                {
                    this._startComboBox.Modified = false;
                }
			}
		}

		private void _endComboBox_ModifiedChanged(object sender, EventArgs e)
		{
			// The same guard applies as for the start combo. Here the end colour is taken
			// directly, with no derivation.
			if (_endComboBox.Modified)
			{
                try
                {
                    this.errorProvider1.SetError(this._endComboBox, string.Empty);
                    this.PreviewEffect.EndColor = (Color)_endComboBox.Value;
                    this.Refresh();
                }
                catch (Exception exceptionError)
                {
                    errorProvider1.SetError(_endComboBox, exceptionError.Message);
                }
                finally
                {
                    this._endComboBox.Modified = false;
                }
			}
		}

		private void _forwardButton_Paint(object sender, PaintEventArgs e)
		{
			// Inflate(-1, -1) leaves a 1-pixel border. The 75x73 client area becomes 73x71,
			// starting at (1,1).
			Rectangle buttonRect = _forwardButton.ClientRectangle;
			buttonRect.Inflate(-1, -1);

			// Each direction button always shows its own fixed direction, combined with the
			// current style and colours. PreviewEffect.Direction is ignored here.
			Drawing.GradientElement ge = Win.Views.Drawing.DrawingHelper.GetGradientElement(PreviewEffect.Style, GradientDirection.Forward);
			Drawing.GradientRenderer gr = new GrapeCity.Win.Spread.InputMan.CellType.Drawing.GradientRenderer(ge);

			gr.FillRectangle(e.Graphics, buttonRect, PreviewEffect.StartColor, PreviewEffect.EndColor, Color.Empty);
			if ((sender as Control).Focused)
				this.DrawFocusRectangle(e.Graphics, buttonRect);
		}

		private void _sideButton_Paint(object sender, PaintEventArgs e)
		{
			Rectangle buttonRect = _sideButton.ClientRectangle;
			buttonRect.Inflate(-1, -1);

			Drawing.GradientElement ge = Win.Views.Drawing.DrawingHelper.GetGradientElement(PreviewEffect.Style, GradientDirection.Side);
			Drawing.GradientRenderer gr = new GrapeCity.Win.Spread.InputMan.CellType.Drawing.GradientRenderer(ge);

			gr.FillRectangle(e.Graphics, buttonRect, PreviewEffect.StartColor, PreviewEffect.EndColor, Color.Empty);
			if ((sender as Control).Focused)
				this.DrawFocusRectangle(e.Graphics, buttonRect);
		}

		private void _centerButton_Paint(object sender, PaintEventArgs e)
		{
			Rectangle buttonRect = _centerButton.ClientRectangle;
			buttonRect.Inflate(-1, -1);

			Drawing.GradientElement ge = Win.Views.Drawing.DrawingHelper.GetGradientElement(PreviewEffect.Style, GradientDirection.Center);
			Drawing.GradientRenderer gr = new GrapeCity.Win.Spread.InputMan.CellType.Drawing.GradientRenderer(ge);

			gr.FillRectangle(e.Graphics, buttonRect, PreviewEffect.StartColor, PreviewEffect.EndColor, Color.Empty);
			if ((sender as Control).Focused)
				this.DrawFocusRectangle(e.Graphics, buttonRect);
		}

		private void _backwardButton_Paint(object sender, PaintEventArgs e)
		{
			Rectangle buttonRect = _backwardButton.ClientRectangle;
			buttonRect.Inflate(-1, -1);

			Drawing.GradientElement ge = Win.Views.Drawing.DrawingHelper.GetGradientElement(PreviewEffect.Style, GradientDirection.Backward);
			Drawing.GradientRenderer gr = new GrapeCity.Win.Spread.InputMan.CellType.Drawing.GradientRenderer(ge);

			gr.FillRectangle(e.Graphics, buttonRect, PreviewEffect.StartColor, PreviewEffect.EndColor, Color.Empty);
			if ((sender as Control).Focused)
				this.DrawFocusRectangle(e.Graphics, buttonRect);
		}

		private void DrawFocusRectangle(Graphics graphics, Rectangle bounds)
		{
			// DrawRectangle outlines one pixel beyond the width and height, hence the extra
			// shrink. Traced from (1,1) 73x71: inflating by -4 gives (5,5) 65x63, and shrinking
			// gives 64x62, so the outline spans x 5 to 69.
			bounds.Inflate(-4, -4);
			bounds.Size = new Size(bounds.Width - 1, bounds.Height - 1);
			using (Pen pen = new Pen(SystemColors.ActiveBorder))
				graphics.DrawRectangle(pen, bounds);
		}

		private void _forwardButton_Click(object sender, EventArgs e)
		{
			this.PreviewEffect.Direction = GradientDirection.Forward;
			// Only the preview depends on Direction, so only its group box is repainted.
			this._previewGroupBox.Refresh();
		}

		private void _backwardButton_Click(object sender, EventArgs e)
		{
			this.PreviewEffect.Direction = GradientDirection.Backward;
			this._previewGroupBox.Refresh();
		}

		private void _centerButton_Click(object sender, EventArgs e)
		{
			this.PreviewEffect.Direction = GradientDirection.Center;
			this._previewGroupBox.Refresh();
		}

		private void _sideButton_Click(object sender, EventArgs e)
		{
			this.PreviewEffect.Direction = GradientDirection.Side;
			this._previewGroupBox.Refresh();
		}

		private void _previewButton_Paint(object sender, PaintEventArgs e)
		{
			// Uses the full client area without any inset, and draws no focus mark, since TabStop
			// is false for this button.
			Rectangle buttonRect = _previewButton.ClientRectangle;

			Drawing.GradientElement ge = Win.Views.Drawing.DrawingHelper.GetGradientElement(PreviewEffect.Style, PreviewEffect.Direction);
			Drawing.GradientRenderer gr = new GrapeCity.Win.Spread.InputMan.CellType.Drawing.GradientRenderer(ge);

			gr.FillRectangle(e.Graphics, buttonRect, PreviewEffect.StartColor, PreviewEffect.EndColor, Color.Empty);
		}

		private void _presetComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// SetDefaultValue sets SelectedIndex to -1, which raises this event with a null item.
			if (_presetComboBox.SelectedItem != null)
			{
				OnPresetChanged();
			}
		}

		private void OnPresetChanged()
		{
			// Callers ensure an item is selected. Unboxing a null item would throw.
			PresetMode mode = (PresetMode)this._presetComboBox.SelectedItem;
			this.PreviewEffect.StartColor = mode.StartColor;
			this.PreviewEffect.EndColor = mode.EndColor;
			this.PreviewEffect.Direction = mode.Direction;
			// A style the user already picked wins over the preset's own style. Only when nothing
			// is selected is the preset's style applied and selected.
			if (_listBox.SelectedIndex != -1)
			{
				PreviewEffect.Style = (GradientStyle)this._listBox.SelectedItem;
			}
			else
			{
				PreviewEffect.Style = mode.Style;
				this._listBox.SelectedItem = mode.Style;//触发~Changed事件
			}
			this._directionGroupBox.Refresh();
			this._previewGroupBox.Refresh();
		}
		private void _colorTrackBar_ValueChanged(object sender, EventArgs e)
		{
			// The track bar only affects the one-colour mode. In the other modes the move just
			// repaints with unchanged colours.
			if (this.GradientColorMode == GradientColorModes.OneColor)
			{
				this.EndColorCalculator(this._colorTrackBar.Value * 20);
			}
			this._previewGroupBox.Refresh();
			this._directionGroupBox.Refresh();
		}

		private void OnGradientColorModeChanged(GradientColorModes value)
		{
			// This runs before the new mode is stored, so this layout pass still shows the old
			// mode's controls. The setter's later PerformLayout corrects them.
			this._colorGroupBox.PerformLayout();
			switch (value)
			{
				case GradientColorModes.OneColor:
					//切换后使用新颜色和轨迹条计算相应颜色
					PreviewEffect.StartColor = (Color)this._startComboBox.Value;
					this.EndColorCalculator(this._colorTrackBar.Value * 20);
					break;
				case GradientColorModes.TowColor:
					//直接使用新的颜色
					PreviewEffect.StartColor = (Color)this._startComboBox.Value;
					PreviewEffect.EndColor = (Color)this._endComboBox.Value;
					break;
				case GradientColorModes.Preset:
					// When the index was -1, setting it to 0 already runs OnPresetChanged through
					// the SelectedIndexChanged handler. The call below covers the case where a
					// preset was already selected.
					if (this._presetComboBox.SelectedIndex == -1)
					{
						_presetComboBox.SelectedIndex = 0;
					}
					OnPresetChanged();
					break;
			}
			this.Refresh();
		}

		/// <summary>
		/// Builds the end colour from the start combo's colour, not from PreviewEffect.StartColor.
		/// It keeps that colour's Hue and Saturation and passes the value as the second argument.
		/// Callers pass the track value times 20, which gives 0 to 240 over the bar's 0 to 12
		/// range.
		/// </summary>
		private void EndColorCalculator(int value)
		{
			Framework.Spread.InputMan.CellType.Drawing.ColorHLS hls = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.ColorHLS((Color)this._startComboBox.Value);
			Color colorNew = hls.ColorFromHLS(hls.Hue, value, hls.Saturation);
			PreviewEffect.EndColor = colorNew;
			this.Refresh();
		}

		/// <summary>
		/// Always returns the panel to two-colour mode. The radio buttons are set directly because
		/// assigning the mode does not check them.
		/// </summary>
		internal void SetDefaultValue(GradientEffect value)
		{
			// If the mode is already TowColor, the setter does nothing, so no colours are
			// recomputed here.
			this.GradientColorMode = GradientColorModes.TowColor;
			this._oneColorRadioButton.Checked = false;
			this._twoColorRadioButton.Checked = true;
			_startLabel.Text = SR.GetString("Design.Text.StartLabelTwo");

			if (value == null)
			{
				// With no effect supplied, the inputs are filled from the current PreviewEffect,
				// and the preset and track bar go back to their starting state.
				this._startComboBox.Value = this.PreviewEffect.StartColor;
				this._endComboBox.Value = this.PreviewEffect.EndColor;
				this._presetComboBox.SelectedIndex = -1;
				this._listBox.SelectedItem = this.PreviewEffect.Style;
				this._colorTrackBar.Value = 3;
			}
			else
			{
				_startComboBox.Value = value.StartColor;
				_endComboBox.Value = value.EndColor;
				// PreviewEffect is replaced with value.Clone() before the style is selected. The
				// list box handler that runs next therefore writes its style onto the cloned
				// object.
				PreviewEffect = (GradientEffect)value.Clone();
				_listBox.SelectedItem = value.Style;
			}

			// Each painted button is refreshed explicitly so that all five show the loaded effect
			// at once.
			this._sideButton.Refresh();
			this._centerButton.Refresh();
			this._forwardButton.Refresh();
			this._backwardButton.Refresh();
			this._previewButton.Refresh();
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			// Visibility is recomputed on every layout pass, so it always follows
			// GradientColorMode and cannot be set separately.
			AdjustControlVisible();
		}

		private void AdjustControlVisible()
		{
			// The radio buttons stay visible in every mode. Only the colour inputs are switched on
			// and off.
			switch (this.GradientColorMode)
			{
				case GradientColorModes.OneColor:
					this._endComboBox.Visible = false;
					this._endLabel.Visible = false;
					this._startComboBox.Visible = true;
					this._startLabel.Visible = true;
					this._colorTrackBar.Visible = true;
					this._lightLabel.Visible = true;
					this._darkLabel.Visible = true;
					this._presetComboBox.Visible = false;
					break;
				case GradientColorModes.TowColor:
					this._startComboBox.Visible = true;
					this._startLabel.Visible = true;
					this._endComboBox.Visible = true;
					this._endLabel.Visible = true;
					this._colorTrackBar.Visible = false;
					this._lightLabel.Visible = false;
					this._darkLabel.Visible = false;
					this._presetComboBox.Visible = false;
					break;
				case GradientColorModes.Preset:
					this._endComboBox.Visible = false;
					this._endLabel.Visible = false;
					this._colorTrackBar.Visible = false;
					this._lightLabel.Visible = false;
					this._darkLabel.Visible = false;
					this._startComboBox.Visible = false;
					this._startLabel.Visible = false;
					this._presetComboBox.Visible = true;
					break;
			}
		}


		private void _startComboBox_Enter(object sender, EventArgs e)
		{
			this.StartColorCached = this._startComboBox.Value;
		}

		private void _startComboBox_Leave(object sender, EventArgs e)
		{
			// GetError returns an empty string when no error is set. So only a combo that still
			// shows an error gets its cached value back on leave.
			if (this.errorProvider1.GetError(this._startComboBox) != string.Empty)
			{
				this._startComboBox.Value = this.StartColorCached;
				this.errorProvider1.SetError(this._startComboBox, string.Empty);
			}
		}

		private void _endComboBox_Leave(object sender, EventArgs e)
		{
			if (this.errorProvider1.GetError(this._endComboBox) != string.Empty)
			{
				this._endComboBox.Value = this.EndColorCached;
				this.errorProvider1.SetError(this._endComboBox, string.Empty);
			}
		}

		private void _endComboBox_Enter(object sender, EventArgs e)
		{
			this.EndColorCached = this._endComboBox.Value;
		}

		private void _startComboBox_ErrorRaised(object sender, System.IO.ErrorEventArgs e)
		{
            // The combo reports failures through System.IO.ErrorEventArgs. The wrapped exception's
            // message becomes the text of the error icon.
            errorProvider1.SetError(_startComboBox, e.GetException().Message); 
		}

		private void _startComboBox_ErrorDisappered(object sender, EventArgs e)
		{
            // Clearing the error here means a later Leave keeps the current value instead of
            // restoring the cached one.
            errorProvider1.SetError(_startComboBox, string.Empty); 
		}

		private void _endComboBox_ErrorDisappered(object sender, EventArgs e)
		{
			errorProvider1.SetError(_endComboBox, string.Empty);
		}

		private void _endComboBox_ErrorRaised(object sender, System.IO.ErrorEventArgs e)
		{
            errorProvider1.SetError(_endComboBox, e.GetException().Message); 
		}

	}
}
