/*
 * Provides a designer panel for building a time-span custom format out of seven parts: a pattern,
 * decimal places, a decimal point, and positive and negative prefixes and suffixes. The Format
 * getter joins these parts with TimeSpanFormatSampleUserControl.FormatCap, and the setter splits
 * such a string back into the editors. Each text change clears the control's error, then raises
 * NeedValidFormatTextChanged so that a handler can throw to mark the text invalid, and then raises
 * the base format-changed notification. Each editor remembers its text on Enter and puts it back
 * on Leave if an error is still shown. The pattern editor and its button share one remembered
 * value across focus moves between them.
 */
#region using using

using GrapeCity.Win.Spread.InputMan.CellType.Design;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

#endregion using

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class TimeSpanCustomFormatSelection : BaseFormatUserControl
    {
        #region fields

        /// <summary>
        /// Filled from the "Pattern" definition in LoadResources and shown to the right of
        /// PatternButton; it is created in this.components, so Dispose releases it.
        /// </summary>
        private ContextMenuStrip _patternContextMenuStrip;

        private const string PREFIX = "TimeSpanFormatEditor.";
        private const string DEFAULT_PREFIX = "FormatEditor.";
        private const string FORMAT_SETTING = "TimeSpanFormatSetting";

        /// <summary>
        /// Set while the Format setter writes the editors, whose TextChanged events can lead back
        /// into the setter; a nested set returns at once instead of splitting again.
        /// </summary>
        private bool _eidtingFormat = false;

        /// <summary>
        /// Values each editor held when focus entered it, restored on Leave when errorProvider
        /// still shows an error for that editor.
        /// </summary>
        private string _cachedDigit;
        private string _cachedPositivePrefix;
        private string _cachedNegativePrefix;
        private string _cachedPositiveSuffix;
        private string _cachedNegativeSuffix;
        private string _cachedDecimalPoint;
        private decimal? _cachedDecimalPlaces = 0;
        /// <summary>
        /// Becomes false only when focus goes from PatternEditor to PatternButton, so the Enter and
        /// Click handlers keep the pattern value remembered before editing began.
        /// </summary>
        private bool _shouldCachValue = true;

        #endregion fields

        #region constructor

        public TimeSpanCustomFormatSelection()
        {
            this._cachedDigit = string.Empty;
            this._cachedPositivePrefix = string.Empty;
            this._cachedNegativePrefix = string.Empty;
            this._cachedPositiveSuffix = string.Empty;
            this._cachedNegativeSuffix = string.Empty;
            this._cachedDecimalPoint = string.Empty;
            this._cachedDecimalPlaces = 0;

            this._shouldCachValue = true;

            // InitializeFinished stays false during InitializeComponent, so any LoadResources call
            // made then returns before touching controls.
            InitializeFinished = false;
            InitializeComponent();
            InitializeFinished = true;

            // Must come before the explicit LoadResources call below, which fills this menu strip.
            this._patternContextMenuStrip = new ContextMenuStrip(this.components);

            //Add help image
            this.picHelpProperties.Image = FormatEditorHelper.HelperImage;

            LoadResources();

            //It's odd, don't know why: the textbox height is bigger than the label height so the lock carret sign goes upper
            //then other controls without explicit setting.
            this.tableLayoutPanel3.RowStyles[2].Height = 
                Math.Max(this.lblNegativePrefix.Height, this.lblNegativePrefix.Height);
        }

        #endregion constructor

        #region overrides

        public override void LoadResources()
        {
            // Returns before the designer controls exist, and also when there is no
            // EditFormatSetting, leaving labels with their designer text.
            if (!this.InitializeFinished)
                return;

            FormatSetting fmt = this.EditFormatSetting;
            if (fmt == null)
                return;

            // Every definition named "Pattern" is passed to Initialize with the same menu strip,
            // so the strip is initialized once for each match.
            for (int i = 0; i < fmt.Definition.PatternDefinitions.Count; i++)
            {
                if (fmt.Definition.PatternDefinitions[i].Name == "Pattern")
                {
                    FormatEditorHelper.Initialize(this._patternContextMenuStrip, fmt.Definition.PatternDefinitions[i], PatternEditor);
                }
            }

            //Init GroupBox body
            this.propertiesGroupBox.Text = FormatEditorHelper.GetStringFromResource(
                "SampleFormatGroupBox", new string[] { this.Prefix, this.DefaultPrefix });

            //Init Tooltip
            string tooltipText = FormatEditorHelper.GetStringFromResource(
                "PropertiesHeader", new string[] { this.Prefix, this.DefaultPrefix });
            // Header and footer come from separate resources joined by CRLF, giving the balloon
            // tooltip two lines.
            tooltipText += "\r\n"; //Must handle this specially or the Image might cover part of the string
            tooltipText += FormatEditorHelper.GetStringFromResource(
                "PropertiesFooter", new string[] { this.Prefix, this.DefaultPrefix });
            this.toolTipHelp.SetToolTip(this.picHelpProperties, tooltipText);

            // Gives the button its own Bitmap copy of the shared image; clearing the text removes
            // the designer's ">" so only the image shows.
            this.PatternButton.Image = new Bitmap(FormatEditorHelper.FormatDropDownButtonImage);
            this.PatternButton.Text = string.Empty;

            //Init Content Labels
            this.lblDigit.Text = SR.GetString("TimeSpanFormatEditor.lblDigit");
            this.lblPositivePrefix.Text = SR.GetString("TimeSpanFormatEditor.lblPositivePrefix");
            this.lblPositiveSuffix.Text = SR.GetString("TimeSpanFormatEditor.lblPositiveSuffix");
            this.lblNegativeSuffix.Text = SR.GetString("TimeSpanFormatEditor.lblNegativeSuffix");
            this.lblNegativePrefix.Text = SR.GetString("TimeSpanFormatEditor.lblNegativePrefix");
            this.lblDecimalPlaces.Text = SR.GetString("TimeSpanFormatEditor.lblDecimalPlaces");
            this.lblDecimalPoint.Text = SR.GetString("TimeSpanFormatEditor.lblDecimalPoint");
        }

        #endregion overrides

        #region event handling

        /// <summary>
        /// Remembers the pattern before the menu opens; the copy is skipped when focus came
        /// straight from PatternEditor, since that value is already held.
        /// </summary>
        private void DigitButton_Click(object sender, System.EventArgs e)
        {
            if (this._shouldCachValue)
            {
                this._cachedDigit = this.PatternEditor.Text;
            }

            this._patternContextMenuStrip.Show(this.PatternButton, new Point(this.PatternButton.Width, 0));
        }

        private void PositivePrefixButton_Click(object sender, System.EventArgs e)
        {
            if (this._shouldCachValue)
            {
                this._cachedPositivePrefix = this.PositivePrefixEditor.Text;
            }
        }

        private void PositiveSuffixButton_Click(object sender, System.EventArgs e)
        {
            if (this._shouldCachValue)
            {
                this._cachedPositiveSuffix = this.PositiveSuffixEditor.Text;
            }
        }

        private void NegativePrefixButton_Click(object sender, System.EventArgs e)
        {
            if (this._shouldCachValue)
            {
                this._cachedNegativePrefix = this.NegativePrefixEditor.Text;
            }
        }

        private void NegativeSuffixButton_Click(object sender, System.EventArgs e)
        {
            if (this._shouldCachValue)
            {
                this._cachedNegativeSuffix = this.NegativeSuffixEditor.Text;
            }
        }

        /// <summary>
        /// Shared TextChanged handler for all seven editors. A handler of
        /// NeedValidFormatTextChanged reports invalid text by throwing, and the exception message
        /// becomes the error. For PatternEditor the error is placed on PatternButton, and the Leave
        /// handlers check there. The base notification is raised even when validation threw.
        /// </summary>
        private void formatTextChanged(object sender, EventArgs e)
        {
            if (sender == this.PatternEditor)
            {
                this.errorProvider.SetError(this.PatternButton, string.Empty);
                try
                {
                    this.OnNeedValidFromatTextChanged(EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    this.errorProvider.SetError(this.PatternButton, ex.Message);
                }
            }
            else
            {
                this.errorProvider.SetError(sender as Control, string.Empty);

                try
                {
                    this.OnNeedValidFromatTextChanged(EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    this.errorProvider.SetError(sender as Control, ex.Message);
                }
            }

            this.OnFormatTextChanged(e);
        }

        private void toolTipHelp_Popup(object sender, PopupEventArgs e)
        {
            if (e.AssociatedControl == this.picHelpProperties)
            {
                // Reads the group box text at popup time, so the title follows whatever
                // LoadResources loaded.
                this.toolTipHelp.ToolTipTitle = this.propertiesGroupBox.Text;
            }
        }

        private void DigitEditor_Enter(object sender, EventArgs e)
        {
            if (this._shouldCachValue)
            {
                this._cachedDigit = this.PatternEditor.Text;
            }
        }

        private void NegativePrefixEditor_Enter(object sender, EventArgs e)
        {
            if (this._shouldCachValue)
            {
                this._cachedNegativePrefix = this.NegativePrefixEditor.Text;
            }
        }

        private void NegativeSuffixEditor_Enter(object sender, EventArgs e)
        {
            if (this._shouldCachValue)
            {
                this._cachedNegativeSuffix = this.NegativeSuffixEditor.Text;
            }
        }

        private void PositiveSuffixEditor_Enter(object sender, EventArgs e)
        {
            if (this._shouldCachValue)
            {
                this._cachedPositiveSuffix = this.PositiveSuffixEditor.Text;
            }
        }

        private void PositivePrefixEditor_Enter(object sender, EventArgs e)
        {
            if (this._shouldCachValue)
            {
                this._cachedPositivePrefix = this.PositivePrefixEditor.Text;
            }
        }

        private void DigitEditor_Leave(object sender, EventArgs e)
        {
            // Moving to the button keeps the error and stops recaching, so DigitButton_Leave can
            // still restore the value from before editing.
            if (this.PatternButton.Focused)
            {
                this._shouldCachValue = false;
                return;
            }

            this._shouldCachValue = true;
            if (this.errorProvider.GetError(this.PatternButton) != string.Empty)
            {
                this.PatternEditor.Text = this._cachedDigit;
                this.errorProvider.SetError(this.PatternButton, string.Empty);
            }
        }

        private void DigitButton_Leave(object sender, EventArgs e)
        {
            // Leaving the button back to PatternEditor keeps the error and the flag unchanged; the
            // pattern is restored only when focus goes elsewhere.
            if (!this.PatternEditor.Focused)
            {
                this._shouldCachValue = true;
                if (this.errorProvider.GetError(this.PatternButton) != string.Empty)
                {
                    this.PatternEditor.Text = this._cachedDigit;
                    this.errorProvider.SetError(this.PatternButton, string.Empty);
                }
            }
        }

        private void PositivePrefixEditor_Leave(object sender, EventArgs e)
        {
            this._shouldCachValue = true;
            if (this.errorProvider.GetError(this.PositivePrefixEditor) != string.Empty)
            {
                this.PositivePrefixEditor.Text = this._cachedPositivePrefix;
            }
        }

        private void PositiveSuffixEditor_Leave(object sender, EventArgs e)
        {
            this._shouldCachValue = true;
            if (this.errorProvider.GetError(this.PositiveSuffixEditor) != string.Empty)
            {
                this.PositiveSuffixEditor.Text = this._cachedPositiveSuffix;
            }
        }

        private void NegativePrefixEditor_Leave(object sender, EventArgs e)
        {
            this._shouldCachValue = true;
            if (this.errorProvider.GetError(this.NegativePrefixEditor) != string.Empty)
            {
                this.NegativePrefixEditor.Text = this._cachedNegativePrefix;
            }
        }

        private void NegativeSuffixEditor_Leave(object sender, EventArgs e)
        {
            this._shouldCachValue = true;
            if (this.errorProvider.GetError(this.NegativeSuffixEditor) != string.Empty)
            {
                this.NegativeSuffixEditor.Text = this._cachedNegativeSuffix;
            }
        }

        private void DecimalPointEditor_Leave(object sender, EventArgs e)
        {
            this._shouldCachValue = true;
            if (this.errorProvider.GetError(this.DecimalPointEditor) != string.Empty)
            {
                this.DecimalPointEditor.Text = this._cachedDecimalPoint;
            }
        }

        private void DecimalPointEditor_Enter(object sender, EventArgs e)
        {
            if (this._shouldCachValue)
            {
                this._cachedDecimalPoint = this.DecimalPointEditor.Text;
            }
        }

        private void DecimalPlacesEditor_Leave(object sender, EventArgs e)
        {
            this._shouldCachValue = true;
            if (this.errorProvider.GetError(this.DecimalPlacesEditor) != string.Empty)
            {
                this.DecimalPlacesEditor.Text = this._cachedDecimalPlaces.ToString();
            }
        }

        private void DecimalPlacesEditor_Enter(object sender, EventArgs e)
        {
            if (this._shouldCachValue)
            {
                // Stores the spin value as an integer; on Leave it is written back through
                // ToString, so 3 is restored as "3".
                this._cachedDecimalPlaces = (int)this.DecimalPlacesEditor.Value;
            }
        }

        #endregion event handling

        #region public properties and methods
       
        /// <summary>
        /// Joins the seven editor values in a fixed order: pattern, places, point, positive prefix,
        /// positive suffix, negative prefix, negative suffix. An empty places value becomes "0" and
        /// an empty point becomes ".". For example, with separator S, pattern "hh:mm" and
        /// everything else empty, the result is "hh:mm S 0 S . S S S S" without spaces.
        /// </summary>
        private string GetFormat()
        {
            string linker = TimeSpanFormatSampleUserControl.FormatCap;
            return this.PatternEditor.Text + linker +
                   (string.IsNullOrEmpty(this.DecimalPlacesEditor.Text) ? "0" : this.DecimalPlacesEditor.Text) + linker +
                   (string.IsNullOrEmpty(this.DecimalPointEditor.Text) ? "." : this.DecimalPointEditor.Text) + linker +
                   this.PositivePrefixEditor.Text + linker +
                   this.PositiveSuffixEditor.Text + linker +
                   this.NegativePrefixEditor.Text + linker +
                   this.NegativeSuffixEditor.Text;
        }

        /// <summary>
        /// Exceptions thrown by handlers are not caught here; they reach formatTextChanged, which
        /// shows them through errorProvider.
        /// </summary>
        private void OnNeedValidFromatTextChanged(EventArgs e)
        {
            if (this.NeedValidFormatTextChanged != null)
            {
                this.NeedValidFormatTextChanged(this, e);
            }
        }

        public override string Format
        {
            get
            {
                return this.GetFormat();
            }
            set
            {
                if (this._eidtingFormat)
                    return;

                // Compares with the base class's Format, not with the text joined from the
                // editors.
                if (value == base.Format)
                    return;

                if (value == null)
                    return;

                this._eidtingFormat = true;
                // Convert.ToChar needs FormatCap to be exactly one character, and the
                // trailing-character trim below relies on the same length.
                string[] strArray = value.Split(
                    new char[] { Convert.ToChar(TimeSpanFormatSampleUserControl.FormatCap, CultureInfo.CurrentCulture) },
                    StringSplitOptions.None);

                // The last six pieces are the fixed fields, counted from the end so that
                // separators inside the pattern survive. For example, 8 pieces put pieces 2 to 7
                // in the editors and rejoin pieces 0 and 1 as the pattern.
                this.DecimalPlacesEditor.Text = strArray[strArray.Length - 6];
                this.DecimalPointEditor.Text = strArray[strArray.Length - 5];
                this.PositivePrefixEditor.Text = strArray[strArray.Length - 4];
                this.PositiveSuffixEditor.Text = strArray[strArray.Length - 3];
                this.NegativePrefixEditor.Text = strArray[strArray.Length - 2];
                this.NegativeSuffixEditor.Text = strArray[strArray.Length - 1];

                System.Text.StringBuilder patternSB = new System.Text.StringBuilder(strArray.Length - 6);
                for (int i = 0; i < strArray.Length - 6; i++)
                {
                    patternSB.Append(strArray[i] + TimeSpanFormatSampleUserControl.FormatCap);
                }
                // Each piece was appended with a trailing separator, so the final character is
                // removed.
                this.PatternEditor.Text = patternSB.ToString().Substring(0, patternSB.ToString().Length - 1);
                this._eidtingFormat = false;
            }
        }

        /// <summary>
        /// Returns the raw editor texts in the same order as GetFormat, without the "0" and "."
        /// defaults applied there.
        /// </summary>
        public List<string> Result
        {
            get
            {
                List<string> result = new List<string>(7);
                result.Add(this.PatternEditor.Text);
                result.Add(this.DecimalPlacesEditor.Text);
                result.Add(this.DecimalPointEditor.Text);
                result.Add(this.PositivePrefixEditor.Text);
                result.Add(this.PositiveSuffixEditor.Text);
                result.Add(this.NegativePrefixEditor.Text);
                result.Add(this.NegativeSuffixEditor.Text);
                return result;
            }
        }

        /// <summary>
        /// Raised on every editor text change; a handler throws to mark the current text invalid.
        /// </summary>
        public event EventHandler NeedValidFormatTextChanged;

        #endregion public properties and methods

        #region protected methods

        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip, the error provider and the pattern menu strip.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion protected methods

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox propertiesGroupBox;
        private System.Windows.Forms.PictureBox picHelpProperties;
        private System.Windows.Forms.ToolTip toolTipHelp;
        private System.Windows.Forms.Label lblDigit;
        private System.Windows.Forms.Label lblPositivePrefix;
        private System.Windows.Forms.Label lblPositiveSuffix;
        private System.Windows.Forms.Label lblNegativeSuffix;
        private System.Windows.Forms.Label lblNegativePrefix;
        private System.Windows.Forms.Label lblDecimalPlaces;
        private System.Windows.Forms.Label lblDecimalPoint;
        /// <summary>
        /// Named "DigitEditor" in the designer, which is why its handlers carry Digit names.
        /// </summary>
        internal GcTextBox PatternEditor;
        internal GcTextBox PositivePrefixEditor;
        internal GcTextBox PositiveSuffixEditor;
        /// <summary>
        /// Limited to 0 through 7 in InitializeComponent; out-of-range input is adjusted to the
        /// nearest bound.
        /// </summary>
        internal GcNumber DecimalPlacesEditor;
        internal GcTextBox NegativePrefixEditor;
        internal GcTextBox NegativeSuffixEditor;

        /// <summary>
        /// Accepts at most one character.
        /// </summary>
        internal GcTextBox DecimalPointEditor;

        internal System.Windows.Forms.Button PatternButton;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        /// <summary>
        /// Its error state decides whether each Leave handler restores the remembered value;
        /// pattern errors sit on PatternButton.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.PatternEditor = new GrapeCity.Win.Spread.InputMan.CellType.GcTextBox(null, null);
            this.PositivePrefixEditor = new GrapeCity.Win.Spread.InputMan.CellType.GcTextBox(null, null);
            this.PositiveSuffixEditor = new GrapeCity.Win.Spread.InputMan.CellType.GcTextBox(null, null);
            this.NegativePrefixEditor = new GrapeCity.Win.Spread.InputMan.CellType.GcTextBox(null, null);
            this.NegativeSuffixEditor = new GrapeCity.Win.Spread.InputMan.CellType.GcTextBox(null, null);
            this.DecimalPointEditor = new GrapeCity.Win.Spread.InputMan.CellType.GcTextBox(null, null);
            this.DecimalPlacesEditor = new GrapeCity.Win.Spread.InputMan.CellType.GcNumber(null, null);
            this.PatternButton = new System.Windows.Forms.Button();
            this.propertiesGroupBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblDigit = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.lblPositiveSuffix = new System.Windows.Forms.Label();
            this.lblNegativePrefix = new System.Windows.Forms.Label();
            this.lblNegativeSuffix = new System.Windows.Forms.Label();
            this.lblPositivePrefix = new System.Windows.Forms.Label();
            this.lblDecimalPlaces = new System.Windows.Forms.Label();
            this.lblDecimalPoint = new System.Windows.Forms.Label();
            this.picHelpProperties = new System.Windows.Forms.PictureBox();
            this.toolTipHelp = new System.Windows.Forms.ToolTip(this.components);
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.PatternEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PositivePrefixEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PositiveSuffixEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NegativePrefixEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NegativeSuffixEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DecimalPlacesEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DecimalPointEditor)).BeginInit();
            this.propertiesGroupBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // DigitEditor
            // 
            this.PatternEditor.Dock = System.Windows.Forms.DockStyle.Top;
            this.PatternEditor.DropDown.AllowDrop = false;
            this.PatternEditor.Location = new System.Drawing.Point(0, 0);
            this.PatternEditor.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.PatternEditor.Name = "DigitEditor";
            this.PatternEditor.Size = new System.Drawing.Size(305, 21);
            this.PatternEditor.TabIndex = 1;
            this.PatternEditor.Enter += new System.EventHandler(this.DigitEditor_Enter);
            this.PatternEditor.TextChanged += new System.EventHandler(this.formatTextChanged);
            this.PatternEditor.Leave += new System.EventHandler(this.DigitEditor_Leave);
            // 
            // DigitButton
            // 
            this.PatternButton.Dock = System.Windows.Forms.DockStyle.Top;
            this.PatternButton.Location = new System.Drawing.Point(310, 0);
            this.PatternButton.Margin = new System.Windows.Forms.Padding(0, 0, 16, 0);
            this.PatternButton.Name = "DigitButton";
            this.PatternButton.Size = new System.Drawing.Size(24, 21);
            this.PatternButton.TabIndex = 2;
            this.PatternButton.Text = ">";
            this.PatternButton.UseVisualStyleBackColor = true;
            this.PatternButton.Click += new System.EventHandler(this.DigitButton_Click);
            this.PatternButton.Leave += new System.EventHandler(this.DigitButton_Leave);
            // 
            // PositivePrefixEditor
            // 
            this.PositivePrefixEditor.Dock = System.Windows.Forms.DockStyle.Top;
            this.PositivePrefixEditor.DropDown.AllowDrop = false;
            this.PositivePrefixEditor.Location = new System.Drawing.Point(0, 16);
            this.PositivePrefixEditor.Margin = new System.Windows.Forms.Padding(0, 1, 5, 1);
            this.PositivePrefixEditor.Name = "PositivePrefixEditor";
            this.PositivePrefixEditor.Size = new System.Drawing.Size(130, 20);
            this.PositivePrefixEditor.TabIndex = 5;
            this.PositivePrefixEditor.Enter += new System.EventHandler(this.PositivePrefixEditor_Enter);
            this.PositivePrefixEditor.TextChanged += new System.EventHandler(this.formatTextChanged);
            this.PositivePrefixEditor.Leave += new System.EventHandler(this.PositivePrefixEditor_Leave);
            // 
            // PositiveSuffixEditor
            // 
            this.PositiveSuffixEditor.Dock = System.Windows.Forms.DockStyle.Top;
            this.PositiveSuffixEditor.DropDown.AllowDrop = false;
            this.PositiveSuffixEditor.Location = new System.Drawing.Point(175, 16);
            this.PositiveSuffixEditor.Margin = new System.Windows.Forms.Padding(0, 1, 5, 1);
            this.PositiveSuffixEditor.Name = "PositiveSuffixEditor";
            this.PositiveSuffixEditor.Size = new System.Drawing.Size(130, 20);
            this.PositiveSuffixEditor.TabIndex = 7;
            this.PositiveSuffixEditor.Enter += new System.EventHandler(this.PositiveSuffixEditor_Enter);
            this.PositiveSuffixEditor.TextChanged += new System.EventHandler(this.formatTextChanged);
            this.PositiveSuffixEditor.Leave += new System.EventHandler(this.PositiveSuffixEditor_Leave);
            // 
            // NegativePrefixEditor
            // 
            this.NegativePrefixEditor.Dock = System.Windows.Forms.DockStyle.Top;
            this.NegativePrefixEditor.DropDown.AllowDrop = false;
            this.NegativePrefixEditor.Location = new System.Drawing.Point(0, 59);
            this.NegativePrefixEditor.Margin = new System.Windows.Forms.Padding(0, 1, 5, 1);
            this.NegativePrefixEditor.Name = "NegativePrefixEditor";
            this.NegativePrefixEditor.Size = new System.Drawing.Size(130, 20);
            this.NegativePrefixEditor.TabIndex = 11;
            this.NegativePrefixEditor.Enter += new System.EventHandler(this.NegativePrefixEditor_Enter);
            this.NegativePrefixEditor.TextChanged += new System.EventHandler(this.formatTextChanged);
            this.NegativePrefixEditor.Leave += new System.EventHandler(this.NegativePrefixEditor_Leave);
            // 
            // NegativeSuffixEditor
            // 
            this.NegativeSuffixEditor.Dock = System.Windows.Forms.DockStyle.Top;
            this.NegativeSuffixEditor.DropDown.AllowDrop = false;
            this.NegativeSuffixEditor.Location = new System.Drawing.Point(175, 59);
            this.NegativeSuffixEditor.Margin = new System.Windows.Forms.Padding(0, 1, 5, 1);
            this.NegativeSuffixEditor.Name = "NegativeSuffixEditor";
            this.NegativeSuffixEditor.Size = new System.Drawing.Size(130, 20);
            this.NegativeSuffixEditor.TabIndex = 13;
            this.NegativeSuffixEditor.Enter += new System.EventHandler(this.NegativeSuffixEditor_Enter);
            this.NegativeSuffixEditor.TextChanged += new System.EventHandler(this.formatTextChanged);
            this.NegativeSuffixEditor.Leave += new System.EventHandler(this.NegativeSuffixEditor_Leave);
            // 
            // DecimalPointEditor
            // 
            this.DecimalPointEditor.Dock = System.Windows.Forms.DockStyle.Top;
            this.DecimalPointEditor.DropDown.AllowDrop = false;
            this.DecimalPointEditor.Location = new System.Drawing.Point(175, 59);
            this.DecimalPointEditor.Margin = new System.Windows.Forms.Padding(0, 1, 5, 1);
            this.DecimalPointEditor.Name = "DecimalPointEditor";
            this.DecimalPointEditor.Size = new System.Drawing.Size(130, 20);
            this.DecimalPointEditor.TabIndex = 13;
            this.DecimalPointEditor.Enter += new System.EventHandler(this.DecimalPointEditor_Enter);
            this.DecimalPointEditor.TextChanged += new System.EventHandler(this.formatTextChanged);
            this.DecimalPointEditor.Leave += new System.EventHandler(this.DecimalPointEditor_Leave);
            this.DecimalPointEditor.Format = "Aa@";
            this.DecimalPointEditor.MaxLength = 1;
            // 
            // DecimalPlacesEditor
            // 
            this.DecimalPlacesEditor.Dock = System.Windows.Forms.DockStyle.Top;
            this.DecimalPlacesEditor.DropDown.AllowDrop = false;
            this.DecimalPlacesEditor.Location = new System.Drawing.Point(175, 59);
            this.DecimalPlacesEditor.Margin = new System.Windows.Forms.Padding(0, 1, 5, 1);
            this.DecimalPlacesEditor.Name = "DecimalPlacesEditor";
            this.DecimalPlacesEditor.Size = new System.Drawing.Size(130, 20);
            this.DecimalPlacesEditor.TabIndex = 13;
            this.DecimalPlacesEditor.Enter += new System.EventHandler(this.DecimalPlacesEditor_Enter);
            this.DecimalPlacesEditor.TextChanged += new System.EventHandler(this.formatTextChanged);
            this.DecimalPlacesEditor.Leave += new System.EventHandler(this.DecimalPlacesEditor_Leave);
            this.DecimalPlacesEditor.MinValue = 0;
            this.DecimalPlacesEditor.MaxValue = (decimal)7;
            this.DecimalPlacesEditor.MaxMinBehavior = GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior.AdjustToMaxMin;
            this.DecimalPlacesEditor.SideButtons.Add(new GrapeCity.Win.Spread.InputMan.CellType.SpinButton());
            this.DecimalPlacesEditor.Value = (decimal)0;
            // 
            // propertiesGroupBox
            // 
            this.propertiesGroupBox.Controls.Add(this.tableLayoutPanel1);
            this.propertiesGroupBox.Controls.Add(this.picHelpProperties);
            this.propertiesGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertiesGroupBox.Location = new System.Drawing.Point(0, 0);
            this.propertiesGroupBox.Name = "propertiesGroupBox";
            this.propertiesGroupBox.Padding = new System.Windows.Forms.Padding(3);
            this.propertiesGroupBox.Size = new System.Drawing.Size(371, 174);
            this.propertiesGroupBox.TabIndex = 4;
            this.propertiesGroupBox.TabStop = false;
            this.propertiesGroupBox.Text = "SampleGroupBox";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lblDigit, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 23);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 14F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.TabIndex = 15;
            // 
            // lblDigit
            // 
            this.lblDigit.AutoSize = true;
            this.lblDigit.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblDigit.Location = new System.Drawing.Point(0, 4);
            this.lblDigit.Margin = new System.Windows.Forms.Padding(0);
            this.lblDigit.Name = "lblDigit";
            this.lblDigit.Size = new System.Drawing.Size(351, 13);
            this.lblDigit.TabIndex = 0;
            this.lblDigit.Text = "Digit";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 41F));
            this.tableLayoutPanel2.Controls.Add(this.PatternEditor, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.PatternButton, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 17);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(351, 28);
            this.tableLayoutPanel2.TabIndex = 1;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 5;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 32F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 1F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 32F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 1F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 32F));
            this.tableLayoutPanel3.Controls.Add(this.lblPositivePrefix, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.PositivePrefixEditor, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.lblPositiveSuffix, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.PositiveSuffixEditor, 2, 1);
            this.tableLayoutPanel3.Controls.Add(this.lblDecimalPlaces, 4, 0);
            this.tableLayoutPanel3.Controls.Add(this.DecimalPlacesEditor, 4, 1);
            this.tableLayoutPanel3.Controls.Add(this.lblNegativePrefix, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.NegativePrefixEditor, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.lblNegativeSuffix, 2, 2);
            this.tableLayoutPanel3.Controls.Add(this.NegativeSuffixEditor, 2, 3);
            this.tableLayoutPanel3.Controls.Add(this.lblDecimalPoint, 4, 2);
            this.tableLayoutPanel3.Controls.Add(this.DecimalPointEditor, 4, 3);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 45);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 5;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.TabIndex = 2;
            // 
            // lblPositiveSuffix
            // 
            this.lblPositiveSuffix.AutoSize = true;
            this.lblPositiveSuffix.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblPositiveSuffix.Location = new System.Drawing.Point(175, 2);
            this.lblPositiveSuffix.Margin = new System.Windows.Forms.Padding(0);
            this.lblPositiveSuffix.Name = "lblPositiveSuffix";
            this.lblPositiveSuffix.Size = new System.Drawing.Size(135, 13);
            this.lblPositiveSuffix.TabIndex = 4;
            this.lblPositiveSuffix.Text = "PositiveSuffix";
            // 
            // lblNegativePrefix
            // 
            this.lblNegativePrefix.AutoSize = true;
            this.lblNegativePrefix.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblNegativePrefix.Location = new System.Drawing.Point(0, 45);
            this.lblNegativePrefix.Margin = new System.Windows.Forms.Padding(0);
            this.lblNegativePrefix.Name = "lblNegativePrefix";
            this.lblNegativePrefix.Size = new System.Drawing.Size(135, 13);
            this.lblNegativePrefix.TabIndex = 9;
            this.lblNegativePrefix.Text = "NegativePrefix";
            // 
            // lblNegativeSuffix
            // 
            this.lblNegativeSuffix.AutoSize = true;
            this.lblNegativeSuffix.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblNegativeSuffix.Location = new System.Drawing.Point(175, 45);
            this.lblNegativeSuffix.Margin = new System.Windows.Forms.Padding(0);
            this.lblNegativeSuffix.Name = "lblNegativeSuffix";
            this.lblNegativeSuffix.Size = new System.Drawing.Size(135, 13);
            this.lblNegativeSuffix.TabIndex = 10;
            this.lblNegativeSuffix.Text = "NegativeSuffix";
            // 
            // lblPositivePrefix
            // 
            this.lblPositivePrefix.AutoSize = true;
            this.lblPositivePrefix.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblPositivePrefix.Location = new System.Drawing.Point(0, 2);
            this.lblPositivePrefix.Margin = new System.Windows.Forms.Padding(0);
            this.lblPositivePrefix.Name = "lblPositivePrefix";
            this.lblPositivePrefix.Size = new System.Drawing.Size(135, 13);
            this.lblPositivePrefix.TabIndex = 3;
            this.lblPositivePrefix.Text = "PositivePrefix";
            // 
            // lblDecimalPlaces
            // 
            this.lblDecimalPlaces.AutoSize = true;
            this.lblDecimalPlaces.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblDecimalPlaces.Location = new System.Drawing.Point(0, 2);
            this.lblDecimalPlaces.Margin = new System.Windows.Forms.Padding(0);
            this.lblDecimalPlaces.Name = "lblDecimalPlaces";
            this.lblDecimalPlaces.Size = new System.Drawing.Size(135, 13);
            this.lblDecimalPlaces.TabIndex = 3;
            this.lblDecimalPlaces.Text = "DecimalPlaces";
            // 
            // lblDecimalPoint
            // 
            this.lblDecimalPoint.AutoSize = true;
            this.lblDecimalPoint.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblDecimalPoint.Location = new System.Drawing.Point(0, 2);
            this.lblDecimalPoint.Margin = new System.Windows.Forms.Padding(0);
            this.lblDecimalPoint.Name = "lblDecimalPoint";
            this.lblDecimalPoint.Size = new System.Drawing.Size(135, 13);
            this.lblDecimalPoint.TabIndex = 3;
            this.lblDecimalPoint.Text = "DecimalPoint";
            // 
            // picHelpProperties
            // 
            this.picHelpProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picHelpProperties.Location = new System.Drawing.Point(338, 0);
            this.picHelpProperties.Name = "picHelpProperties";
            this.picHelpProperties.Size = new System.Drawing.Size(16, 17);
            this.picHelpProperties.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picHelpProperties.TabIndex = 4;
            this.picHelpProperties.TabStop = false;
            // 
            // toolTipHelp
            // 
            this.toolTipHelp.IsBalloon = true;
            this.toolTipHelp.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTipHelp.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTipHelp_Popup);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // TimeSpanCustomFormatSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.propertiesGroupBox);
            this.Name = "TimeSpanCustomFormatSelection";
            this.Size = new System.Drawing.Size(371, 163);
            ((System.ComponentModel.ISupportInitialize)(this.PatternEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PositivePrefixEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PositiveSuffixEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NegativePrefixEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NegativeSuffixEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DecimalPlacesEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DecimalPointEditor)).EndInit();
            this.propertiesGroupBox.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
