/*
 * Two design-time editor controls. FormatPropertyEditor keeps a sample list and a custom format
 * text editor in step, writes the custom format into a preview control through reflection, and
 * exposes an AllowSpace value chosen from a combo box. GradientEffectPropertyEditor shows a
 * read-only text summary of a GradientEffect. Its side button opens a dialog that replaces the
 * value, and clearing the text resets the value to null. Both controls report changes to their
 * host only through their own events.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
    using FarPoint.Win.Spread;
	using System.ComponentModel;
    using System.Reflection;
    using System.Text;

	internal class FormatPropertyEditor : System.Windows.Forms.UserControl
	{
		private CustomFormatSelectUserControl customFormatGroupBox;
		private TextBoxGroupBoxUserControl sampleGroupBox;
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Set while one view is updating the other, so that the resulting change event from the
		/// updated view is ignored instead of echoing back.
		/// </summary>
		private bool _eventLock = false;
		/// <summary>
		/// Marks that the current format edit came from the sample list, so
		/// FormatEditor_TextChanged does not push the same text back into the samples.
		/// </summary>
		private bool _formatChangedBySample = false;

		public FormatPropertyEditor()
		{
			InitializeComponent();
			// Both group boxes work on the same format editor instance, so text typed in either
			// place is one shared value.
			sampleGroupBox.FormatEditor = customFormatGroupBox.FormatEditor;
			this.customFormatGroupBox.FormatEditor.TextChanged += new EventHandler(this.FormatEditor_TextChanged);
			this.sampleGroupBox.FormatChanged += new EventHandler(this.sampleGroupBox_FormatChanged);
			this.customFormatGroupBox.NeedValidFormatChanged += (e, g) =>  { ValidateFormat(); };
			// Column 1 is sized to fill the width left after column 0, for example a client width
			// of 600 and a column 0 width of 200 give 400. The guard avoids indexing a column that
			// is not there.
			if (this.sampleGroupBox.SampleList.Columns.Count >= 2)
			{
				this.sampleGroupBox.SampleList.Columns[1].AutoWidth = false;
				this.sampleGroupBox.SampleList.Columns[1].Width = sampleGroupBox.SampleList.ClientSize.Width - sampleGroupBox.SampleList.Columns[0].Width;
				this.sampleGroupBox.SampleList.ScrollBars = ScrollBars.Vertical;
			}
            // Replaces the designer's placeholder item with every enum name, so each combo entry
            // can be parsed back by Enum.Parse in AllowSpace.
            if (typeof( AllowSpace).IsEnum)
            {
                cmbAllowSpace.Items.Clear();
                cmbAllowSpace.Items.AddRange(Enum.GetNames(typeof(GrapeCity.Win.Spread.InputMan.CellType.AllowSpace)));
            }
            
            // Overwrites the designer caption "groupBox1" with the localized resource text.
            grpAllowSpace.Text = SR.GetString("FormatPropertyEditor.grpAllowSpace");
		}

        private void ValidateFormat()
        {
            // GetProperty returns null when the preview type has no FormatString, so
            // PreviewControl must be assigned an object exposing that property before
            // NeedValidFormatChanged fires.
            PropertyInfo propInfo = this.PreviewControl.GetType().GetProperty("FormatString");
            propInfo.SetValue(PreviewControl, this.customFormatGroupBox.Format, null);
        }

		protected override void Dispose(bool disposing )
		{
		 	if( disposing && components != null )
			{
				components.Dispose();
                // Unhooks the handlers attached in the constructor from the child controls.
                this.customFormatGroupBox.FormatEditor.TextChanged -= new EventHandler(this.FormatEditor_TextChanged);
				this.sampleGroupBox.FormatChanged -= new EventHandler(this.sampleGroupBox_FormatChanged);
			}
			base.Dispose( disposing );
		}

		
#region Component Designer generated code
        /// <summary>
        /// 設計工具のサポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.customFormatGroupBox = new CustomFormatSelectUserControl();
            this.sampleGroupBox = new TextBoxGroupBoxUserControl();
            this.grpAllowSpace = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.cmbAllowSpace = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.grpAllowSpace.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.customFormatGroupBox, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.sampleGroupBox, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.grpAllowSpace, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(614, 307);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // customFormatGroupBox
            // 
            this.customFormatGroupBox.DefaultPrefix = null;
            this.customFormatGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.customFormatGroupBox.Format = "";
            this.customFormatGroupBox.FormatName = null;
            this.customFormatGroupBox.FormatSettingName = "CharMaskFormatSetting";
            this.customFormatGroupBox.Location = new System.Drawing.Point(0, 247);
            this.customFormatGroupBox.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.customFormatGroupBox.Name = "customFormatGroupBox";
            this.customFormatGroupBox.Prefix = null;
            this.customFormatGroupBox.Size = new System.Drawing.Size(304, 60);
            this.customFormatGroupBox.TabIndex = 1;
            // 
            // sampleGroupBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.sampleGroupBox, 2);
            this.sampleGroupBox.DefaultPrefix = null;
            this.sampleGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sampleGroupBox.Format = null;
            this.sampleGroupBox.FormatName = null;
            this.sampleGroupBox.FormatSettingName = "CharMaskFormatSetting";
            this.sampleGroupBox.Location = new System.Drawing.Point(0, 0);
            this.sampleGroupBox.Margin = new System.Windows.Forms.Padding(0, 0, 0, 6);
            this.sampleGroupBox.Name = "sampleGroupBox";
            this.sampleGroupBox.Prefix = null;
            this.sampleGroupBox.Size = new System.Drawing.Size(614, 241);
            this.sampleGroupBox.TabIndex = 0;
            this.sampleGroupBox.FormatChanged += new System.EventHandler(this.sampleGroupBox_FormatChanged);
            // 
            // grpAllowSpace
            // 
            this.grpAllowSpace.Controls.Add(this.tableLayoutPanel2);
            this.grpAllowSpace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpAllowSpace.Location = new System.Drawing.Point(307, 247);
            this.grpAllowSpace.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.grpAllowSpace.Name = "grpAllowSpace";
            this.grpAllowSpace.Padding = new System.Windows.Forms.Padding(10);
            this.grpAllowSpace.Size = new System.Drawing.Size(304, 60);
            this.grpAllowSpace.TabIndex = 2;
            this.grpAllowSpace.TabStop = false;
            this.grpAllowSpace.Text = "groupBox1";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this.cmbAllowSpace, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(10, 23);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(284, 27);
            this.tableLayoutPanel2.TabIndex = 4;
            // 
            // cmbAllowSpace
            // 
            this.cmbAllowSpace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbAllowSpace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAllowSpace.FormattingEnabled = true;
            this.cmbAllowSpace.Items.AddRange(new object[] {
            "NoControl"});
            this.cmbAllowSpace.Location = new System.Drawing.Point(5, 0);
            this.cmbAllowSpace.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.cmbAllowSpace.Name = "cmbAllowSpace";
            this.cmbAllowSpace.Size = new System.Drawing.Size(274, 21);
            this.cmbAllowSpace.TabIndex = 4;
            this.cmbAllowSpace.SelectedIndexChanged += new System.EventHandler(this.cmbAllowSpace_SelectedIndexChanged);
            // 
            // FormatPropertyEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "FormatPropertyEditor";
            this.Size = new System.Drawing.Size(614, 307);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.grpAllowSpace.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

		}
#endregion
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.GroupBox grpAllowSpace;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.ComboBox cmbAllowSpace;

        /// <summary>
        /// Raised after a sample selection has been copied into the custom format editor.
        /// </summary>
        public event EventHandler FormatChanged;

        /// <summary>
        /// Raised by the AllowSpace setter once the combo selection matches the assigned value.
        /// </summary>
        public event EventHandler AllowSpaceChanged;

        /// <summary>
        /// Raised for every text change of the shared format editor, including changes made during
        /// synchronisation.
        /// </summary>
        public event EventHandler FormatEditorTextChanged;

        #region fields
        /// <summary>
        /// Held as object because ValidateFormat reaches FormatString by reflection, not through a
        /// known type.
        /// </summary>
        internal object PreviewControl;
        #endregion fields

		#region events
		#region sampleGroupBox_FormatChanged
		/// <summary>
		/// Writing the editor text fires FormatEditor_TextChanged synchronously. That handler
		/// forwards FormatEditorTextChanged and then returns because of the lock. FormatChanged is
		/// raised afterwards, and finally clears both flags even if a subscriber throws.
		/// </summary>
		private void sampleGroupBox_FormatChanged(object sender, EventArgs e)
		{
			if (this._eventLock)
			{
				return;
			}

			try
			{
				this._eventLock = true;
				this._formatChangedBySample = true;

				customFormatGroupBox.FormatEditor.Text = sampleGroupBox.Format;
				this.OnFormatChanged(EventArgs.Empty);
			}
			finally 
			{
				this._eventLock = false;
				this._formatChangedBySample = false;
			}
		}
		#endregion sampleGroupBox_FormatChanged

		#region FormatEditor_TextChanged
		/// <summary>
		/// The forward happens before the lock test, so hosts see every text change. For a user
		/// edit, the text is copied into the sample group and the matching sample is selected. The
		/// lock stops the sample's FormatChanged from writing the text back.
		/// </summary>
		private void FormatEditor_TextChanged(object sender, EventArgs e)
		{
			this.OnFormatEditorTextChanged(e);
			if (this._eventLock)
			{
				return;
			}

			try
			{
				this._eventLock = true;

				if(!this._formatChangedBySample)
				{
					sampleGroupBox.Format =customFormatGroupBox.FormatEditor.Text;
					sampleGroupBox.SelectCustomFormat(customFormatGroupBox.FormatEditor.Text);
				}
			}
			finally 
			{
				this._eventLock = false;
			}
		}
		#endregion FormatEditor_TextChanged
		#endregion events
		/// <summary>
		/// フォーマットが変更された時に発生するイベント
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnFormatChanged( EventArgs e )
		{	
			if( FormatChanged != null )
				FormatChanged( this , e );
		}

		/// <summary>
		/// フォーマットが変更された時に発生するイベント
		/// </summary>
		/// <param name="e"></param>
		protected void OnFormatEditorTextChanged( EventArgs e )
		{	
			if( FormatEditorTextChanged != null )
                FormatEditorTextChanged( this , e );
		}

        protected virtual void OnAllowSpaceChanged( EventArgs e )
        {
            if (AllowSpaceChanged != null)
                AllowSpaceChanged(this, e);
        }


        /// <summary>
        /// Assigning the parsed name goes through the setter, which finds the selection already
        /// matching and so raises AllowSpaceChanged.
        /// </summary>
        private void cmbAllowSpace_SelectedIndexChanged(object sender, EventArgs e)
        {
            AllowSpace = (GrapeCity.Win.Spread.InputMan.CellType.AllowSpace)Enum.Parse(typeof(GrapeCity.Win.Spread.InputMan.CellType.AllowSpace), cmbAllowSpace.SelectedItem.ToString());
        }
		
		#region properties
		#region CancelAllValidating
		/// <summary>
		/// True only while the sample group box holds focus.
		/// </summary>
		protected virtual bool CancelAllValidating
		{
			get
			{
				return this.ActiveControl == this.sampleGroupBox;
			}
		}
		#endregion CancelAllValidating

        #region FormatSettingName
		/// <summary>
		/// The setter writes both group boxes, but the getter reads only the sample one.
		/// </summary>
		public virtual string FormatSettingName
		{
			get
			{
				return this.sampleGroupBox.FormatSettingName;
			}
			set
			{
				this.sampleGroupBox.FormatSettingName = value;
				this.customFormatGroupBox.FormatSettingName = value;
			}
		}
        #endregion FormatSettingName
		
		#region FormatName
        /// <summary>
        /// Same pairing as FormatSettingName: both children are set, and the sample group is read.
        /// </summary>
        public virtual string FormatName
		{
			get
			{
				return this.sampleGroupBox.FormatName;
			}
			set
			{
				this.sampleGroupBox.FormatName = value;
				this.customFormatGroupBox.FormatName = value;
			}
		}
		#endregion FormatName
		
		#region SamplePrefix
		public virtual string SamplePrefix
		{
			get
			{
				return this.sampleGroupBox.Prefix;
			}
			set
			{
				this.sampleGroupBox.Prefix = value;
			}
		}
		#endregion SamplePrefix

		#region CustomPrefix
		public virtual string CustomPrefix
		{
			get
			{
				return this.customFormatGroupBox.Prefix;
			}
			set
			{
				this.customFormatGroupBox.Prefix = value;
			}
		}
		#endregion CustomPrefix

		#region SampleDefaultPrefix
		public virtual string SampleDefaultPrefix
		{
			get
			{
				return this.sampleGroupBox.DefaultPrefix;
			}
			set
			{
				this.sampleGroupBox.DefaultPrefix = value;
			}
		}
		#endregion SampleDefaultPrefix

		#region CustomDefaultPrefix
		public virtual string CustomDefaultPrefix
		{
			get
			{
				return this.customFormatGroupBox.DefaultPrefix;
			}
			set
			{
				this.customFormatGroupBox.DefaultPrefix = value;
			}
		}
		#endregion CustomDefaultPrefix

		#region Format
		/// <summary>
		/// Reads and writes only the custom format group. The sample list follows through the
		/// shared editor's text change.
		/// </summary>
		internal string Format
		{
			get
			{
				return this.customFormatGroupBox.Format;
			}
			set
			{
                      this.customFormatGroupBox.Format = value;
			}
		}
        #endregion Format

        #region AllowSpace
        internal GrapeCity.Win.Spread.InputMan.CellType.AllowSpace AllowSpace
        {
            get
            {
                // Converts the selected combo name back to the enum. This works because the
                // constructor filled the items from Enum.GetNames.
                return (GrapeCity.Win.Spread.InputMan.CellType.AllowSpace)Enum.Parse(typeof(GrapeCity.Win.Spread.InputMan.CellType.AllowSpace), cmbAllowSpace.SelectedItem.ToString());
            }

            set
            {
                // Selecting by enum name raises SelectedIndexChanged, whose handler reenters this
                // setter with the matching selection present and so raises AllowSpaceChanged.
                if (this.cmbAllowSpace.SelectedItem == null || !this.cmbAllowSpace.SelectedItem.Equals(Enum.GetName(typeof(GrapeCity.Win.Spread.InputMan.CellType.AllowSpace), value)))
                {
                    this.cmbAllowSpace.SelectedItem = Enum.GetName(typeof(GrapeCity.Win.Spread.InputMan.CellType.AllowSpace), value);
                }
                else
                {
                    this.OnAllowSpaceChanged(EventArgs.Empty);
                }
            }
        }
        #endregion AllowSpace
		#endregion properties
	}
    internal class GradientEffectPropertyEditor : UserControl,IPropertyBindable
    {

#region Component Designer generated code
        /// <summary>
        /// 設計工具のサポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.sideButton1 = new GrapeCity.Win.Spread.InputMan.CellType.SideButton();
            this.gcTextBox = new GrapeCity.Win.Spread.InputMan.CellType.GcTextBox(null, null);
            this.gcShortcut1 = new GrapeCity.Win.Spread.InputMan.CellType.GcShortcut(null, null);
            ((System.ComponentModel.ISupportInitialize)(this.gcTextBox)).BeginInit();
            this.SuspendLayout();
            // 
            // sideButton1
            // 
            this.sideButton1.ButtonWidth = 20;
            this.sideButton1.Text = "...";
            this.sideButton1.Click += new System.EventHandler(this.sideButton1_Click);
            // 
            // gcTextBox
            // 
            this.gcTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gcTextBox.DropDown.AllowDrop = false;
            this.gcTextBox.Location = new System.Drawing.Point(0, 0);
            this.gcTextBox.Name = "gcTextBox";
            this.gcTextBox.ReadOnly = true;
            this.gcShortcut1.SetShortcuts(this.gcTextBox, new GrapeCity.Win.Spread.InputMan.CellType.ShortcutCollection(new System.Windows.Forms.Keys[] {
            System.Windows.Forms.Keys.Delete}, new object[] {
            this.gcTextBox}, new string[] {
            "Clear"}));
            this.gcTextBox.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.sideButton1});
            this.gcTextBox.Size = new System.Drawing.Size(150, 22);
            this.gcTextBox.TabIndex = 0;
            this.gcTextBox.TextChanged += new System.EventHandler(this.gcTextBox_TextChanged);
            // 
            // GradientEffectPropertyEditor
            // 
            this.Controls.Add(this.gcTextBox);
            this.Name = "GradientEffectPropertyEditor";
            this.Size = new System.Drawing.Size(150, 22);
            ((System.ComponentModel.ISupportInitialize)(this.gcTextBox)).EndInit();
            this.ResumeLayout(false);

        }
#endregion
        /// <summary>
        /// Backing store for Value. Null means no effect is set, and the text box is then normally
        /// empty.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private GrapeCity.Win.Spread.InputMan.CellType.GcTextBox gcTextBox;

        private GrapeCity.Win.Spread.InputMan.CellType.GradientEffect _gradientEffect;
        private GrapeCity.Win.Spread.InputMan.CellType.SideButton sideButton1;
        private GrapeCity.Win.Spread.InputMan.CellType.GcShortcut gcShortcut1;

        
        public GradientEffectPropertyEditor()
        {
            InitializeComponent();
            
        }

         
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Events

        /// <summary>
        /// Raised after a dialog OK and when the text is cleared, for example by the Delete
        /// shortcut's Clear action.
        /// </summary>
        public event EventHandler ValueChanged;

        #region EventHandlers

        /// <summary>
        /// The dialog starts from the current value. On OK the new effect is stored and summarised
        /// as "Style,StartColor,EndColor,Direction", then ValueChanged is raised. Cancel leaves
        /// both value and text unchanged.
        /// </summary>
        void sideButton1_Click(object sender, EventArgs e)
        {
            GradientEffectUI gradientEffectUI = new GradientEffectUI();
            
            gradientEffectUI.ShowInTaskbar = false;
            gradientEffectUI.StartPosition = FormStartPosition.CenterParent;
            gradientEffectUI.SetDefaultValue((GradientEffect)this.Value);
            if (gradientEffectUI.ShowDialog() == DialogResult.OK)
            {
                _gradientEffect = (GradientEffect)gradientEffectUI.Value;
                gcTextBox.Text = _gradientEffect.Style.ToString() + "," + _gradientEffect.StartColor.ToString() + "," + _gradientEffect.EndColor.ToString() + "," + _gradientEffect.Direction.ToString();
                this.OnValueChanged(EventArgs.Empty);
            }
          
        }
        #endregion EventHandlers

        #region EventDispatchers

        protected void OnValueChanged( EventArgs e )
        {
            if( this.ValueChanged != null )
                this.ValueChanged( this , e );
        }
        #endregion EventDispatchers
        #endregion Events

        /// <summary>
        /// Only an empty text resets the value. The non-empty text written by the dialog or the
        /// Value setter raises nothing here, since the dialog path raises ValueChanged itself.
        /// </summary>
        private void gcTextBox_TextChanged(object sender, EventArgs e)
        {
            if (gcTextBox.Text == String.Empty)
            {
                _gradientEffect = null;
                this.OnValueChanged(EventArgs.Empty);
            }
        }
        #region Properties

        #region ReadOnly
        /// <summary>
        /// ReadOnly is the inverse of Enabled, so a read-only editor also disables its side button
        /// and shortcut.
        /// </summary>
        [ 
        Browsable (false),
        DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)
        ]
        public bool ReadOnly
        {
            get
            {
                return !this.Enabled;
            }
            set
            {
                this.Enabled = !value;
            }
        }
        #endregion ReadOnly
    
        #region Value
        [ 
        Browsable (false),
        DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)
        ]
        public Object Value
        {
            get
            {
                return _gradientEffect;
            }
            // The cast throws for any non-GradientEffect object. For null, the field becomes null,
            // but the text box keeps its previous text because it is only rewritten for a non-null
            // effect.
            set
            {
                _gradientEffect = (GradientEffect)value;
                if (_gradientEffect != null)
                    gcTextBox.Text = _gradientEffect.Style.ToString() + "," + _gradientEffect.StartColor.ToString() + "," + _gradientEffect.EndColor.ToString() + "," + _gradientEffect.Direction.ToString();
            }
        }
        #endregion Value
        #region CanBindTypes
        /// <summary>
        /// GradientEffect is the only type this editor declares it can bind.
        /// </summary>
        public Type[] CanBindTypes
        {
            get
            { return new Type[] { typeof(GradientEffect) }; }
        }
        #endregion CanBindTypes
        #region RestoredValue
        /// <summary>
        /// Always returns null, and assignments are discarded.
        /// </summary>
        [ 
        Browsable (false),
        DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)
        ]
        public object RestoredValue
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
        #endregion RestoredValue
        #endregion Properties
    }
}
