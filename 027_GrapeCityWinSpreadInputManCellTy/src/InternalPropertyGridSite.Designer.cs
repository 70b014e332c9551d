using System;
using System.Text;
using System.ComponentModel;
using GrapeCity.Win.Spread.InputMan.CellType;
using System.Windows.Forms;
using System.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	internal class InternalPropertyGridSite : ISite
	{
		public InternalPropertyGridSite(IServiceProvider sp, IComponent comp)
		{
			_serviceProvider = sp;
			_component = comp;
		}
		
		public object GetService(Type t)
        {
            object result;
            if (!this._gettingService && _serviceProvider != null)
            {
                try
                {
                    this._gettingService = true;
                    result = this._serviceProvider.GetService(t);
                }
                finally
                {
                    this._gettingService = false;
                }
            }
            else
            {
                return null;
            }
            return result;
        }

        public IComponent Component
        {
            get { return _component; }
        }

        public IContainer Container
        {
            get { return null; }
        }

        public bool DesignMode
        {
            get { return false; }
        }

        public string Name
        {
            get { return null; }
            set { }
        }

        private IComponent _component;
        private bool _gettingService;
        private IServiceProvider _serviceProvider;
	}

        internal class FieldsChangeEventArgs<T> : EventArgs
        {
			private bool _cancel = false;
            private T[] _fields;
            private T[] _changeFields;

			public T[] ChangeFields
			{
				get
				{
					return _changeFields;
				}
				set
				{
					_changeFields = value;
				}
			}
			public T[] Fields
            {
                get
                {
                    return _fields;
                }
                set
                {
                    _fields = value;
                }
            }
			public bool Cancel
			{
				get
				{
					return _cancel;
				}
				set
				{
					_cancel = value;
				}
			}
		}
		internal class FieldsCollectionChangeEventArgs<T> : EventArgs
		{
			private System.ComponentModel.CollectionChangeAction _changeType;
			private T[] _fieldsCollection;
			private bool _cancel = false;
			private T[] _changeFields;

			public T[] ChangeFields
			{
				get
				{
					return _changeFields;
				}
				set
				{
					_changeFields = value;
				}
			}
			public System.ComponentModel.CollectionChangeAction Action
			{
				get
				{
					return this._changeType;
				}
				set
				{
					this._changeType = value;
				}
			}
            
			public T[] Fields
            {
                get
                {
                    return this._fieldsCollection;
                }
                set
                {
                    this._fieldsCollection = value;
                }
            }
			public bool Cancel
			{
				get
				{
					return _cancel;
				}
				set
				{
					_cancel = value;
				}
			}
		}

        internal class UpdateMenuEventArgs : EventArgs
        {
            public UpdateMenuEventArgs(Type newType, object target, object value)
            {
                _type = newType;
                _target = target;
                _value = value;
            }

            public object Target
            {
                get { return _target; }
                set { _target = value; }
            }

            public Type Type
            {
                get { return _type; }
                set { _type = value; }
            }

            public object Value
            {
                get { return _value; }
                set { _value = value; }
            }

            private object _target;
            private Type _type;
            private object _value;
        }
        internal class CustomFormatSelectUserControl : BaseFormatUserControl
        {
            private const string PREFIX = "CharMaskFormatEditor.";
            private const string FORMAT_SETTING = "CharMaskFormatSetting";
            private const string DEFAULT_PREFIX = "FormatEditor.";
            private const int PictureBoxXoffset = 12;

            System.ComponentModel.IContainer components = null;
            private GroupBox propertiesGroupBox;
            private PictureBox picHelpProperties;
            private ToolTip toolTipHelp;
            private ContextMenuStrip formatContextMenuStrip;

            public GcTextBox FormatEditor;
            private string CachedFormat = String.Empty;
            private bool ShouldCachedFormat = true;
            public Button FormatButton;
            private TableLayoutPanel tableLayoutPanel1;
            private ErrorProvider errorProvider;

            public override String Format
            {
                get
                {
                    return this.FormatEditor.Text;
                }
                set
                {
                    this.FormatEditor.Text = value;
                }
            }
            public CustomFormatSelectUserControl(String formatSetting, String groupBoxText, string patternText)
            {
                this.InitializeFinished = false;
                this.FormatSettingName = formatSetting;

                InitializeComponent();

                this.InitializeFinished = true;
                this.picHelpProperties.Image = FormatEditorHelper.HelperImage;
                this.LoadResources();

                // Load PropertiesGroupBox.Text
                this.propertiesGroupBox.Text = groupBoxText;
            }

            public CustomFormatSelectUserControl()
                : this(FORMAT_SETTING, FormatEditorHelper.GetStringFromResource("PropertiesGroupBox", PREFIX, DEFAULT_PREFIX), SR.GetString(PREFIX + "lblPattern"))
            {
            }

            #region Public Function
            public override void LoadResources()
            {
                if (this.InitializeFinished == false)
                {
                    return;
                }

                FormatSetting FormatSetting = EditFormatSetting;

                if (FormatSetting == null)
                {
                    return;
                }

                this.formatContextMenuStrip.Items.Clear();

                for (int i = 0; i < EditFormatSetting.Definition.PatternDefinitions.Count; i++)
                {
                    if (FormatSetting.Definition.PatternDefinitions[i].Name == this.FormatName)
                    {
                        FormatEditorHelper.Initialize(this.formatContextMenuStrip, FormatSetting.Definition.PatternDefinitions[i], this.FormatEditor);
                    }
                }

                if (FormatEditorHelper.FormatDropDownButtonImage != null)
                {
                    this.FormatButton.Image = (Image)new Bitmap(FormatEditorHelper.FormatDropDownButtonImage);
                    this.FormatButton.Text = String.Empty;
                }
                else
                {
                    this.FormatButton.Text = ">";
                }

                this.toolTipHelp.SetToolTip(this.picHelpProperties,
                                       FormatEditorHelper.GetStringFromResource("PropertiesHeader", Prefix, DefaultPrefix) +
                                       "\r\n" + FormatEditorHelper.GetStringFromResource("PropertiesFooter", Prefix, DefaultPrefix));

                this.propertiesGroupBox.Text = FormatEditorHelper.GetStringFromResource("PropertiesGroupBox", Prefix, DefaultPrefix);

                return;
            }
            #endregion
            #region event procedure
            private void FormatButton_Click(object sender, EventArgs e)
            {
                if (this.ShouldCachedFormat)
                {
                    this.CachedFormat = this.Format;
                }
                this.formatContextMenuStrip.Show(this.FormatButton, new Point(this.FormatButton.Width,0));
            }

            protected override void OnLayout(LayoutEventArgs e)
            {
                base.OnLayout(e);
                SetPictureBoxLocation();
            }

            private void SetPictureBoxLocation()
            {
                if (picHelpProperties != null)
                {
                    picHelpProperties.Location = new Point(Width - picHelpProperties.Width - PictureBoxXoffset, 0);
                }
            }

            protected override void OnFontChanged(EventArgs e)
            {
                base.OnFontChanged(e);
                SetPictureBoxLocation();
            }

            private void toolTipHelp_Popup(object sender, PopupEventArgs e)
            {
                if (e.AssociatedControl == picHelpProperties)
                {
                    toolTipHelp.ToolTipTitle = propertiesGroupBox.Text;
                }
            }

            private void FormatEditor_TextChanged(object sender, EventArgs e)
            {
                try
                {
                    this.errorProvider.SetError(this.FormatButton, String.Empty);
                    this.OnNeedValidFormatChange(EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    this.errorProvider.SetError(this.FormatButton, ex.Message);
                }
                this.OnFormatTextChanged(EventArgs.Empty);
            }

            private void FormatEditor_Enter(object sender, EventArgs e)
            {
                if (this.ShouldCachedFormat)
                {
                    this.CachedFormat = this.Format;
                }
            }

            private void FormatEditor_Leave(object sender, EventArgs e)
            {
                if (this.FormatButton.Focused)
                {
                    this.ShouldCachedFormat = false;
                    return;
                }

                this.ShouldCachedFormat = true;
                if (this.errorProvider.GetError(this.FormatButton) != String.Empty)
                {
                    this.Format = this.CachedFormat;
                    this.errorProvider.SetError(this.FormatButton, String.Empty);
                }
            }

            private void OnNeedValidFormatChange(EventArgs e)
            {
                if (NeedValidFormatChanged != null)
                    NeedValidFormatChanged(this, e);

            }

            private void FormatButton_Leave(object sender, EventArgs e)
            {
                if (!this.FormatEditor.Focused)
                {
                    this.ShouldCachedFormat = true;
                    if (this.errorProvider.GetError(this.FormatButton) != String.Empty)
                    {
                        this.Format = this.CachedFormat;
                        this.errorProvider.SetError(this.FormatButton, String.Empty);
                    }
                }
            }
            #endregion

            public event EventHandler NeedValidFormatChanged;

            #region Component Designer generated code

            protected override void Dispose(bool disposing)
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// Required method for Designer support - do not modify 
            /// the contents of this method with the code editor.
            /// </summary>
            private void InitializeComponent()
            {
                this.components = new System.ComponentModel.Container();
                this.propertiesGroupBox = new System.Windows.Forms.GroupBox();
                this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
                this.FormatEditor = new GrapeCity.Win.Spread.InputMan.CellType.GcTextBox();
                this.FormatButton = new System.Windows.Forms.Button();
                this.picHelpProperties = new System.Windows.Forms.PictureBox();
                this.toolTipHelp = new System.Windows.Forms.ToolTip(this.components);
                this.formatContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
                this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
                this.propertiesGroupBox.SuspendLayout();
                this.tableLayoutPanel1.SuspendLayout();
                ((System.ComponentModel.ISupportInitialize)(this.FormatEditor)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.picHelpProperties)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
                this.SuspendLayout();
                // 
                // propertiesGroupBox
                // 
                this.propertiesGroupBox.Controls.Add(this.tableLayoutPanel1);
                this.propertiesGroupBox.Controls.Add(this.picHelpProperties);
                this.propertiesGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
                this.propertiesGroupBox.Location = new System.Drawing.Point(0, 0);
                this.propertiesGroupBox.Name = "propertiesGroupBox";
                this.propertiesGroupBox.Padding = new System.Windows.Forms.Padding(10);
                this.propertiesGroupBox.Size = new System.Drawing.Size(364, 60);
                this.propertiesGroupBox.TabIndex = 0;
                this.propertiesGroupBox.TabStop = false;
                this.propertiesGroupBox.Text = "The creation way of custom format:";
                // 
                // tableLayoutPanel1
                // 
                this.tableLayoutPanel1.ColumnCount = 2;
                this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
                this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
                this.tableLayoutPanel1.Controls.Add(this.FormatEditor, 0, 0);
                this.tableLayoutPanel1.Controls.Add(this.FormatButton, 1, 0);
                this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
                this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 23);
                this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
                this.tableLayoutPanel1.Name = "tableLayoutPanel1";
                this.tableLayoutPanel1.RowCount = 1;
                this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
                this.tableLayoutPanel1.Size = new System.Drawing.Size(344, 21);
                this.tableLayoutPanel1.TabIndex = 4;
                // 
                // FormatEditor
                // 
                this.FormatEditor.Dock = System.Windows.Forms.DockStyle.Fill;
                this.FormatEditor.DropDown.AllowDrop = false;
                this.FormatEditor.Location = new System.Drawing.Point(0, 0);
                this.FormatEditor.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
                this.FormatEditor.MaxLineCount = 1;
                this.FormatEditor.Multiline = true;
                this.FormatEditor.Name = "FormatEditor";
                this.FormatEditor.Size = new System.Drawing.Size(299, 21);
                this.FormatEditor.TabIndex = 2;
                this.FormatEditor.Enter += new System.EventHandler(this.FormatEditor_Enter);
                this.FormatEditor.TextChanged += new System.EventHandler(this.FormatEditor_TextChanged);
                this.FormatEditor.Leave += new System.EventHandler(this.FormatEditor_Leave);
                // 
                // FormatButton
                // 
                this.FormatButton.Dock = System.Windows.Forms.DockStyle.Fill;
                this.FormatButton.Location = new System.Drawing.Point(304, 0);
                this.FormatButton.Margin = new System.Windows.Forms.Padding(0, 0, 16, 0);
                this.FormatButton.Name = "FormatButton";
                this.FormatButton.Size = new System.Drawing.Size(24, 21);
                this.FormatButton.TabIndex = 3;
                this.FormatButton.Text = ">";
                this.FormatButton.UseVisualStyleBackColor = true;
                this.FormatButton.Click += new System.EventHandler(this.FormatButton_Click);
                this.FormatButton.Leave += new System.EventHandler(this.FormatButton_Leave);
                // 
                // picHelpProperties
                // 
                this.picHelpProperties.Location = new System.Drawing.Point(336, 0);
                this.picHelpProperties.Name = "picHelpProperties";
                this.picHelpProperties.Size = new System.Drawing.Size(16, 17);
                this.picHelpProperties.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
                this.picHelpProperties.TabIndex = 1;
                this.picHelpProperties.TabStop = false;
                // 
                // toolTipHelp
                // 
                this.toolTipHelp.IsBalloon = true;
                this.toolTipHelp.ToolTipTitle = " ";
                this.toolTipHelp.ToolTipIcon = ToolTipIcon.None;
                this.toolTipHelp.Popup += new PopupEventHandler(toolTipHelp_Popup);
                // 
                // formatContextMenuStrip
                // 
                this.formatContextMenuStrip.AllowDrop = true;
                this.formatContextMenuStrip.Name = "formatContextMenuStrip";
                this.formatContextMenuStrip.Size = new System.Drawing.Size(61, 4);
                // 
                // errorProvider
                // 
                this.errorProvider.ContainerControl = this;
                // 
                // CustomFormatSelectUserControl
                // 
                this.Controls.Add(this.propertiesGroupBox);
                this.Name = "CustomFormatSelectUserControl";
                this.Size = new System.Drawing.Size(364, 60);
                this.propertiesGroupBox.ResumeLayout(false);
                this.tableLayoutPanel1.ResumeLayout(false);
                ((System.ComponentModel.ISupportInitialize)(this.FormatEditor)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.picHelpProperties)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
                this.ResumeLayout(false);
            }

            #endregion
        }
}
