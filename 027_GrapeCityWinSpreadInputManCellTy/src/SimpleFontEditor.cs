/*
 * Edits a Font value through a hidden sample label that holds the current font. Setting Value
 * copies the font into that label, and UpdateEditorStatus then pushes its name, size, charset and
 * style flags into the combo boxes and check boxes. When the user changes any of those controls,
 * UpdateEditorValues builds a new font from them, stores it back in the label and raises
 * ValueChanged. The _isChangedByUser flag is cleared while controls are filled from the font, so
 * the change events that raises are not treated as user edits. OnEnter snapshots the current value
 * into RestoredValue, and invalid size text is flagged by the ErrorProvider and reverted on
 * Validated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    #region SimpleFontEditor

    internal class SimpleFontEditor : UserControl, IPropertyBindable
    {
        #region Members

        private GroupBox grpFontStyle;
        private Label lblSize;
        public static string[] FontSizeList = new string[] {
		"8",
		"9",
		"10",
		"11",
		"12",
		"14",
		"16",
		"18",
		"20",
		"22",
		"24",
		"26",
		"28",
		"36",
		"48",
		"72"};
        private Label lblScript;
        private ComboBox cmbScript;
        private ComboBox cmbFontSize;
        private GroupBox grpFontEffects;
        private CheckBox ckbBold;
        private CheckBox ckbItalic;
        private CheckBox ckbStrikeout;
        private CheckBox ckbUnderline;
        private Label lblSample;
        private ErrorProvider errorProvider;

        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// True after Value was set to null; the getter then returns null until a user edit
        /// rebuilds the font and clears it.
        /// </summary>
        private bool _fontIsNull = false;
        private bool _readOnly;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel3;
        private FontNameComboBox fontNameComboBox;
        /// <summary>
        /// Font last passed to Value, or the system default font when null was passed;
        /// cmbFontSize_Validated reverts invalid size text to this font's size.
        /// </summary>
        private Font _originalValue = null;
        /// <summary>
        /// Scripts returned by NativeMethods.GetScripts for the selected font name and bound as the
        /// data source of cmbScript.
        /// </summary>
        private Script[] _scripts = null;

        #endregion

        #region Constructor

        /// <summary>
        /// The localized captions are assigned after InitializeComponent so they replace the
        /// designer's literal texts, and the size list replaces any designer items.
        /// </summary>
        public SimpleFontEditor()
        {
            InitializeComponent();

            this.ckbBold.Text = SR.GetString("FontEditor.ckbBold");
            this.ckbItalic.Text = SR.GetString("FontEditor.ckbItalic");
            this.ckbStrikeout.Text = SR.GetString("FontEditor.ckbStrikeout");
            this.ckbUnderline.Text = SR.GetString("FontEditor.ckbUnderline");
            this.grpFontEffects.Text = SR.GetString("FontEditor.grpFontEffects");
            this.grpFontStyle.Text = SR.GetString("FontEditor.grpFontStyle");
            this.lblScript.Text = SR.GetString("FontEditor.lblScript");
            this.lblSize.Text = SR.GetString("FontEditor.lblSize");
            cmbFontSize.Items.Clear();
            cmbFontSize.Items.AddRange(FontEditor.FontSizeList);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds the sample label's font from the current control state and notifies listeners;
        /// only user-driven changes get past the first check.
        /// </summary>
        private void UpdateEditorValues()
        {
            if (!this._isChangedByUser)
                return;

            // Empty inputs are filled with the system default font's name and size and the first
            // script, so the Font constructor below has a value for each argument.
            if (this.fontNameComboBox.Text.Trim() == string.Empty) this.fontNameComboBox.Text = SystemFonts.DefaultFont.Name;
            if (this.cmbFontSize.Text.Trim() == string.Empty) this.cmbFontSize.Text = SystemFonts.DefaultFont.Size.ToString();
            if (this.cmbScript.SelectedIndex == -1) this.cmbScript.SelectedIndex = 0;

            // Each checked box ORs in its flag; for example, Bold and Underline checked give
            // FontStyle.Bold | FontStyle.Underline.
            FontStyle fontStyle = FontStyle.Regular;
            if (this.ckbBold.Checked) fontStyle |= FontStyle.Bold;
            if (this.ckbItalic.Checked) fontStyle |= FontStyle.Italic;
            if (this.ckbStrikeout.Checked) fontStyle |= FontStyle.Strikeout;
            if (this.ckbUnderline.Checked) fontStyle |= FontStyle.Underline;

            // The unit and vertical flag are kept from the current sample font, and the charset
            // byte comes from the selected Script's ID. A parse failure or an unknown family name
            // throws here and is swallowed, so the previous font stays in the label and Value
            // keeps returning it.
            try
            {
                this.lblSample.Font = new Font(new FontFamily(this.fontNameComboBox.Text.Trim()), float.Parse(this.cmbFontSize.Text.Trim()), fontStyle, this.lblSample.Font.Unit,
                (byte)((Script)this.cmbScript.SelectedItem).ID, this.lblSample.Font.GdiVerticalFont);
            }
            catch
            {
            }

            this.lblSample.Text = this.fontNameComboBox.Text;

            if (this._isChangedByUser)
            {
                // A user edit means there is now a real font, so the getter stops returning null.
                this._fontIsNull = false;
                if (this.ValueChanged != null)
                    this.ValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Copies the sample label's font into the controls with _isChangedByUser cleared, so the
        /// CheckedChanged, TextChanged and SelectedIndexChanged events this raises do not rebuild
        /// the font or fire ValueChanged.
        /// </summary>
        private void UpdateEditorStatus()
        {
            this._isChangedByUser = false;
            this.ckbBold.Checked = this.lblSample.Font.Bold;
            this.ckbItalic.Checked = this.lblSample.Font.Italic;
            this.ckbStrikeout.Checked = this.lblSample.Font.Strikeout;
            this.ckbUnderline.Checked = this.lblSample.Font.Underline;
            // The name is selected before the script loop because selecting it runs
            // fontNameComboBox_SelectedIndexChanged, which reloads cmbScript with that font's
            // scripts. The loop then matches the charset against the new list.
            this.fontNameComboBox.SelectedItem = this.lblSample.Font.Name;
            this.cmbFontSize.Text = this.lblSample.Font.Size.ToString();
            // Picks the script whose ID equals the font's GdiCharSet; if none matches, the current
            // selection is left unchanged.
            foreach (var item in this.cmbScript.Items)
            {
                if (((Script)item).ID == this.lblSample.Font.GdiCharSet)
                {
                    this.cmbScript.SelectedItem = item;
                    break;
                }
            }
            this._isChangedByUser = true;
        }

        /// <summary>
        /// Follows the ShouldSerialize&lt;Property&gt; designer convention; returning false keeps
        /// Value out of designer-generated code.
        /// </summary>
        protected bool ShouldSerializeValue()
        {
            return false;
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Each time focus enters, a clone of the current font, or null, is stored so the value
            // from before this editing session stays available through RestoredValue.
            this.RestoredValue = this.Value;
        }

        /// <summary>
        /// Starts true so user edits are handled; UpdateEditorStatus turns it off only while it
        /// fills the controls.
        /// </summary>
        private bool _isChangedByUser = true;

        #endregion

        #region Event Handler

        private void fontNameComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The script list is reloaded on every name change, including programmatic ones from
            // UpdateEditorStatus, but the font is rebuilt only for user changes.
            if (fontNameComboBox.Text.Trim() != string.Empty)
            {
                if (fontNameComboBox.Text == "Monotype Corsiva")
                {
                    // Checking the box raises OnCheckedChanged, so for a user change the italic
                    // flag is part of the font built below.
                    this.ckbItalic.Checked = true;
                }
                _scripts = NativeMethods.GetScripts(this.fontNameComboBox.Text);
                // Binding a new data source replaces cmbScript's items, including the designer's
                // placeholder item, with Script objects shown by Name and valued by ID.
                cmbScript.DataSource = _scripts;
                cmbScript.DisplayMember = "Name";
                cmbScript.ValueMember = "ID";
                if (this._isChangedByUser)
                {
                    this.UpdateEditorValues();
                }
            }
        }

        /// <summary>
        /// Shared CheckedChanged handler for all four style boxes.
        /// </summary>
        private void OnCheckedChanged(object sender, EventArgs e)
        {
            if (this._isChangedByUser)
                this.UpdateEditorValues();
        }

        private void cmbFontSize_TextChanged(object sender, EventArgs e)
        {
            if (this._isChangedByUser)
            {
                // The previous error is cleared first, so the icon stays only while the current
                // text is invalid.
                this.errorProvider.SetError(this.cmbFontSize, String.Empty);

                try
                {
                    float size = float.Parse(this.cmbFontSize.Text.Trim());
                    // Zero and negative sizes, for example "0" or "-3", are rejected by the thrown
                    // exception. Non-numeric text such as "abc" fails in float.Parse, and either
                    // message ends up on the ErrorProvider.
                    if (size <= 0 || size > float.MaxValue)
                    {
                        throw new ArgumentOutOfRangeException();
                    }
                    // Skips the rebuild when the parsed size already equals the sample's size; for
                    // example, typing "9" over a 9-point font changes nothing.
                    if (size != this.lblSample.Font.Size)
                    {
                        this.UpdateEditorValues();
                    }
                }
                catch (Exception ex)
                {
                    this.errorProvider.SetError(this.cmbFontSize, ex.InnerException != null ? ex.InnerException.Message : ex.Message);
                }
            }
        }

        private void cmbFontSize_Validated(object sender, EventArgs e)
        {
            // A non-empty error means the text was invalid when focus left. Restoring
            // _originalValue's size raises TextChanged again, which clears the error.
            string errorMsg = this.errorProvider.GetError(cmbFontSize);
            if (errorMsg != null && errorMsg.Length > 0)
            {
                this.cmbFontSize.Text = this._originalValue.Size.ToString();
            }
        }

        /// <summary>
        /// Runs on user selection and when the data source is rebound; the flag check limits
        /// rebuilding to user-driven changes.
        /// </summary>
        private void cmbScript_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._isChangedByUser)
                this.UpdateEditorValues();
        }
        #endregion

        #region IPropertyBindable 成员
        
        /// <summary>
        /// Raised only from UpdateEditorValues, after a user edit has rebuilt the sample font.
        /// </summary>
        public event EventHandler ValueChanged;
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool ReadOnly
        {
            get { return _readOnly; }
            // Read-only is shown by disabling the whole control, so all child inputs stop
            // accepting edits.
            set
            {
                if (value)
                    this.Enabled = false;
                else
                    this.Enabled = true;
                this._readOnly = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public object Value
        {
            // Returns a clone, so callers cannot change the font held by the sample label, or null
            // while _fontIsNull is set.
            get
            {
                if (this._fontIsNull)
                {
                    return null;
                }
                return this.lblSample.Font.Clone() as Font;
            }
            set
            {
                // A null or non-Font value shows the system default font but is remembered as
                // null. A Font is cloned into the label, and either way the controls are refreshed
                // without raising ValueChanged.
                this._originalValue = value as Font;
                if (this._originalValue == null)
                {
                    this._fontIsNull = true;
                    this._originalValue = SystemFonts.DefaultFont;
                    this.lblSample.Font = SystemFonts.DefaultFont;
                }
                else
                {
                    this._fontIsNull = false;
                    this.lblSample.Font = this._originalValue.Clone() as Font;
                }
                this.UpdateEditorStatus();
            }
        }

        [Browsable(false)]
        public Type[] CanBindTypes
        {
            // Only Font values can be bound to this editor.
            get { return new Type[] { typeof(Font) }; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public object RestoredValue
        {
            get
            {
                return this._storedFont;
            }
            // Null clears the stored font; any other value is cloned as a Font so later changes to
            // the source object do not affect it.
            set
            {
                if (value == null)
                {
                    this._storedFont = null;
                    return;
                }
                this._storedFont = (value as Font).Clone() as Font;
            }
        }

        /// <summary>
        /// Backing store for RestoredValue, set from OnEnter.
        /// </summary>
        Font _storedFont = null;

        #endregion

        #region Methods

        #region Designergenerated Code

        /// <summary>
        /// Builds the 371×185 layout: style inputs in the upper group and effect check boxes in the
        /// lower one, with a hidden 6-pixel spacer row between them. The sample label is created
        /// invisible and serves only to hold the current font. Size text is limited to five
        /// characters, for example "72.25".
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblSample = new System.Windows.Forms.Label();
            this.grpFontStyle = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.lblSize = new System.Windows.Forms.Label();
            this.fontNameComboBox = new FontNameComboBox();
            this.lblScript = new System.Windows.Forms.Label();
            this.cmbScript = new System.Windows.Forms.ComboBox();
            this.cmbFontSize = new System.Windows.Forms.ComboBox();
            this.grpFontEffects = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.ckbStrikeout = new System.Windows.Forms.CheckBox();
            this.ckbItalic = new System.Windows.Forms.CheckBox();
            this.ckbUnderline = new System.Windows.Forms.CheckBox();
            this.ckbBold = new System.Windows.Forms.CheckBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.grpFontStyle.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.grpFontEffects.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSample
            // 
            this.lblSample.BackColor = System.Drawing.SystemColors.Window;
            this.lblSample.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblSample.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblSample.Location = new System.Drawing.Point(20, 8);
            this.lblSample.Name = "lblSample";
            this.lblSample.Size = new System.Drawing.Size(463, 54);
            this.lblSample.TabIndex = 0;
            this.lblSample.Text = "AaBbCcXxYyZz";
            this.lblSample.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblSample.Visible = false;
            // 
            // grpFontStyle
            // 
            this.grpFontStyle.Controls.Add(this.tableLayoutPanel2);
            this.grpFontStyle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpFontStyle.Location = new System.Drawing.Point(0, 0);
            this.grpFontStyle.Margin = new System.Windows.Forms.Padding(0);
            this.grpFontStyle.Name = "grpFontStyle";
            this.grpFontStyle.Padding = new System.Windows.Forms.Padding(10, 10, 3, 10);
            this.grpFontStyle.Size = new System.Drawing.Size(371, 98);
            this.grpFontStyle.TabIndex = 1;
            this.grpFontStyle.TabStop = false;
            this.grpFontStyle.Text = "FontStyle";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Controls.Add(this.lblSize, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.fontNameComboBox, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblScript, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.cmbScript, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.cmbFontSize, 0, 2);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(10, 23);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(358, 76);
            this.tableLayoutPanel2.TabIndex = 5;
            // 
            // lblSize
            // 
            this.lblSize.AutoSize = true;
            this.lblSize.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblSize.Location = new System.Drawing.Point(0, 29);
            this.lblSize.Margin = new System.Windows.Forms.Padding(0);
            this.lblSize.Name = "lblSize";
            this.lblSize.Size = new System.Drawing.Size(179, 17);
            this.lblSize.TabIndex = 1;
            this.lblSize.Text = "Size:";
            this.lblSize.UseCompatibleTextRendering = true;
            // 
            // fontNameComboBox
            // 
            this.fontNameComboBox.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.tableLayoutPanel2.SetColumnSpan(this.fontNameComboBox, 2);
            this.fontNameComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.fontNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fontNameComboBox.FormattingEnabled = true;
            this.fontNameComboBox.Location = new System.Drawing.Point(3, 3);
            this.fontNameComboBox.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
            this.fontNameComboBox.Name = "fontNameComboBox";
            this.fontNameComboBox.Size = new System.Drawing.Size(339, 21);
            this.fontNameComboBox.TabIndex = 0;
            this.fontNameComboBox.SelectedIndexChanged += new System.EventHandler(this.fontNameComboBox_SelectedIndexChanged);
            // 
            // lblScript
            // 
            this.lblScript.AutoSize = true;
            this.lblScript.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblScript.Location = new System.Drawing.Point(179, 29);
            this.lblScript.Margin = new System.Windows.Forms.Padding(0);
            this.lblScript.Name = "lblScript";
            this.lblScript.Size = new System.Drawing.Size(179, 17);
            this.lblScript.TabIndex = 3;
            this.lblScript.Text = "Script:";
            this.lblScript.UseCompatibleTextRendering = true;
            // 
            // cmbScript
            // 
            this.cmbScript.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbScript.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbScript.FormattingEnabled = true;
            this.cmbScript.Items.AddRange(new object[] {
            "Western"});
            this.cmbScript.Location = new System.Drawing.Point(182, 46);
            this.cmbScript.Margin = new System.Windows.Forms.Padding(3, 0, 16, 0);
            this.cmbScript.Name = "cmbScript";
            this.cmbScript.Size = new System.Drawing.Size(160, 21);
            this.cmbScript.TabIndex = 4;
            this.cmbScript.SelectedIndexChanged += new System.EventHandler(this.cmbScript_SelectedIndexChanged);
            // 
            // cmbFontSize
            // 
            this.cmbFontSize.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbFontSize.FormattingEnabled = true;
            this.cmbFontSize.Location = new System.Drawing.Point(3, 46);
            this.cmbFontSize.Margin = new System.Windows.Forms.Padding(3, 0, 16, 0);
            this.cmbFontSize.MaxLength = 5;
            this.cmbFontSize.Name = "cmbFontSize";
            this.cmbFontSize.Size = new System.Drawing.Size(160, 21);
            this.cmbFontSize.TabIndex = 2;
            this.cmbFontSize.Text = "9";
            this.cmbFontSize.Validated += new System.EventHandler(this.cmbFontSize_Validated);
            this.cmbFontSize.TextChanged += new System.EventHandler(this.cmbFontSize_TextChanged);
            // 
            // grpFontEffects
            // 
            this.grpFontEffects.Controls.Add(this.tableLayoutPanel3);
            this.grpFontEffects.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpFontEffects.Location = new System.Drawing.Point(0, 104);
            this.grpFontEffects.Margin = new System.Windows.Forms.Padding(0);
            this.grpFontEffects.Name = "grpFontEffects";
            this.grpFontEffects.Padding = new System.Windows.Forms.Padding(10);
            this.grpFontEffects.Size = new System.Drawing.Size(371, 81);
            this.grpFontEffects.TabIndex = 2;
            this.grpFontEffects.TabStop = false;
            this.grpFontEffects.Text = "FontEffects";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.Controls.Add(this.ckbStrikeout, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.ckbItalic, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.ckbUnderline, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.ckbBold, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(10, 23);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(351, 48);
            this.tableLayoutPanel3.TabIndex = 4;
            // 
            // ckbStrikeout
            // 
            this.ckbStrikeout.AutoSize = true;
            this.ckbStrikeout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckbStrikeout.Location = new System.Drawing.Point(181, 24);
            this.ckbStrikeout.Margin = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.ckbStrikeout.Name = "ckbStrikeout";
            this.ckbStrikeout.Size = new System.Drawing.Size(170, 24);
            this.ckbStrikeout.TabIndex = 3;
            this.ckbStrikeout.Text = "Strikeout";
            this.ckbStrikeout.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // ckbItalic
            // 
            this.ckbItalic.AutoSize = true;
            this.ckbItalic.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckbItalic.Location = new System.Drawing.Point(3, 24);
            this.ckbItalic.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.ckbItalic.Name = "ckbItalic";
            this.ckbItalic.Size = new System.Drawing.Size(172, 24);
            this.ckbItalic.TabIndex = 1;
            this.ckbItalic.Text = "Italic";
            this.ckbItalic.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // ckbUnderline
            // 
            this.ckbUnderline.AutoSize = true;
            this.ckbUnderline.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckbUnderline.Location = new System.Drawing.Point(181, 0);
            this.ckbUnderline.Margin = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.ckbUnderline.Name = "ckbUnderline";
            this.ckbUnderline.Size = new System.Drawing.Size(170, 24);
            this.ckbUnderline.TabIndex = 2;
            this.ckbUnderline.Text = "Underline";
            this.ckbUnderline.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // ckbBold
            // 
            this.ckbBold.AutoSize = true;
            this.ckbBold.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckbBold.Location = new System.Drawing.Point(3, 0);
            this.ckbBold.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.ckbBold.Name = "ckbBold";
            this.ckbBold.Size = new System.Drawing.Size(172, 24);
            this.ckbBold.TabIndex = 0;
            this.ckbBold.Text = "Bold";
            this.ckbBold.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.grpFontStyle, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.grpFontEffects, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 55F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 6F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 45F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(371, 185);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // SimpleFontEditor
            // 
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.lblSample);
            this.Name = "SimpleFontEditor";
            this.Size = new System.Drawing.Size(371, 185);
            this.grpFontStyle.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.grpFontEffects.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Builds a compact 189×135 layout with all inputs placed at fixed positions in one group
        /// box and wires the same handlers, so the editing logic above applies to it unchanged.
        /// </summary>
        void InitializeSpecialLayout()
        {
            this.components = new System.ComponentModel.Container();
            this.grpFontStyle = new System.Windows.Forms.GroupBox();
            this.lblSample = new System.Windows.Forms.Label();
            this.ckbBold = new System.Windows.Forms.CheckBox();
            this.ckbItalic = new System.Windows.Forms.CheckBox();
            this.ckbStrikeout = new System.Windows.Forms.CheckBox();
            this.ckbUnderline = new System.Windows.Forms.CheckBox();
            this.fontNameComboBox = new FontNameComboBox();
            this.lblSize = new System.Windows.Forms.Label();
            this.lblScript = new System.Windows.Forms.Label();
            this.cmbScript = new System.Windows.Forms.ComboBox();
            this.cmbFontSize = new System.Windows.Forms.ComboBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.grpFontStyle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // grpFontStyle
            // 
            this.grpFontStyle.Controls.Add(this.lblSample);
            this.grpFontStyle.Controls.Add(this.ckbBold);
            this.grpFontStyle.Controls.Add(this.ckbItalic);
            this.grpFontStyle.Controls.Add(this.ckbStrikeout);
            this.grpFontStyle.Controls.Add(this.ckbUnderline);
            this.grpFontStyle.Controls.Add(this.fontNameComboBox);
            this.grpFontStyle.Controls.Add(this.lblSize);
            this.grpFontStyle.Controls.Add(this.lblScript);
            this.grpFontStyle.Controls.Add(this.cmbScript);
            this.grpFontStyle.Controls.Add(this.cmbFontSize);
            this.grpFontStyle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpFontStyle.Location = new System.Drawing.Point(0, 0);
            this.grpFontStyle.Name = "grpFontStyle";
            this.grpFontStyle.Size = new System.Drawing.Size(189, 135);
            this.grpFontStyle.TabIndex = 146;
            this.grpFontStyle.TabStop = false;
            this.grpFontStyle.Text = "FontStyle";
            // 
            // lblSample
            // 
            this.lblSample.AutoSize = true;
            this.lblSample.Location = new System.Drawing.Point(0, 0);
            this.lblSample.Name = "lblSample";
            this.lblSample.Size = new System.Drawing.Size(0, 0);
            this.lblSample.TabIndex = 0;
            this.lblSample.Visible = false;
            // 
            // ckbBold
            // 
            this.ckbBold.AutoSize = true;
            this.ckbBold.Location = new System.Drawing.Point(7, 86);
            this.ckbBold.Name = "ckbBold";
            this.ckbBold.Size = new System.Drawing.Size(43, 17);
            this.ckbBold.TabIndex = 6;
            this.ckbBold.Text = "Bold";
            this.ckbBold.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // ckbItalic
            // 
            this.ckbItalic.AutoSize = true;
            this.ckbItalic.Location = new System.Drawing.Point(7, 109);
            this.ckbItalic.Name = "ckbItalic";
            this.ckbItalic.Size = new System.Drawing.Size(44, 17);
            this.ckbItalic.TabIndex = 8;
            this.ckbItalic.Text = "Italic";
            this.ckbItalic.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // ckbStrikeout
            // 
            this.ckbStrikeout.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.ckbStrikeout.AutoSize = true;
            this.ckbStrikeout.Location = new System.Drawing.Point(103, 109);
            this.ckbStrikeout.Name = "ckbStrikeout";
            this.ckbStrikeout.Size = new System.Drawing.Size(64, 17);
            this.ckbStrikeout.TabIndex = 9;
            this.ckbStrikeout.Text = "Strikeout";
            this.ckbStrikeout.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // ckbUnderline
            // 
            this.ckbUnderline.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.ckbUnderline.AutoSize = true;
            this.ckbUnderline.Location = new System.Drawing.Point(103, 86);
            this.ckbUnderline.Name = "ckbUnderline";
            this.ckbUnderline.Size = new System.Drawing.Size(67, 17);
            this.ckbUnderline.TabIndex = 7;
            this.ckbUnderline.Text = "Underline";
            this.ckbUnderline.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // fontNameComboBox
            // 
            this.fontNameComboBox.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.fontNameComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.fontNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fontNameComboBox.FormattingEnabled = true;
            this.fontNameComboBox.Location = new System.Drawing.Point(8, 19);
            this.fontNameComboBox.Name = "fontNameComboBox";
            this.fontNameComboBox.Size = new System.Drawing.Size(175, 21);
            this.fontNameComboBox.TabIndex = 1;
            this.fontNameComboBox.SelectedIndexChanged += new System.EventHandler(this.fontNameComboBox_SelectedIndexChanged);
            // 
            // lblSize
            // 
            this.lblSize.AutoSize = true;
            this.lblSize.Location = new System.Drawing.Point(6, 44);
            this.lblSize.Name = "lblSize";
            this.lblSize.Size = new System.Drawing.Size(26, 13);
            this.lblSize.TabIndex = 2;
            this.lblSize.Text = "Size:";
            // 
            // lblScript
            // 
            this.lblScript.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblScript.AutoSize = true;
            this.lblScript.Location = new System.Drawing.Point(97, 44);
            this.lblScript.Name = "lblScript";
            this.lblScript.Size = new System.Drawing.Size(33, 13);
            this.lblScript.TabIndex = 4;
            this.lblScript.Text = "Script:";
            // 
            // cmbScript
            // 
            this.cmbScript.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbScript.FormattingEnabled = true;
            this.cmbScript.Location = new System.Drawing.Point(98, 59);
            this.cmbScript.Name = "cmbScript";
            this.cmbScript.Size = new System.Drawing.Size(85, 21);
            this.cmbScript.TabIndex = 5;
            this.cmbScript.Text = "Western";
            this.cmbScript.SelectedIndexChanged += new System.EventHandler(this.cmbScript_SelectedIndexChanged);
            // 
            // cmbFontSize
            // 
            this.cmbFontSize.FormattingEnabled = true;
            this.cmbFontSize.Location = new System.Drawing.Point(7, 59);
            this.cmbFontSize.Name = "cmbFontSize";
            this.cmbFontSize.Size = new System.Drawing.Size(80, 21);
            this.cmbFontSize.TabIndex = 3;
            this.cmbFontSize.Text = "9";
            this.cmbFontSize.TextChanged += new System.EventHandler(this.cmbFontSize_TextChanged);
            this.cmbFontSize.Validated += new System.EventHandler(this.cmbFontSize_Validated);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // FontEditor
            // 
            this.Controls.Add(this.grpFontStyle);
            this.Name = "FontEditor";
            this.Size = new System.Drawing.Size(189, 135);
            this.grpFontStyle.ResumeLayout(false);
            this.grpFontStyle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The components container owns the ErrorProvider, so disposing it releases that provider
        /// along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #endregion
    }

    #endregion    
}
