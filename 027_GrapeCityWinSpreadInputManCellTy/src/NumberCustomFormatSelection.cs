/*
 * A user control that edits a number format as five text parts: a digit pattern, a positive prefix
 * and suffix, and a negative prefix and suffix. Each part has a text box and a button that opens a
 * pattern menu built from the matching pattern definition of EditFormatSetting. The Format
 * property splits a combined string on a one-character separator into the editors and joins them
 * back, and Result returns the same five parts as a list. Every edit runs formatTextChanged, which
 * asks NeedValidFromatTextChanged subscribers to validate by throwing, shows any message beside
 * the field's button, and then raises the format-changed notification. Enter and Click handlers
 * save each field's text, and Leave handlers put it back when focus leaves the editor-button pair
 * while an error is shown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Globalization;
using System.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// Provides a <see cref="GrapeCity.Win.Spread.InputMan.CellType.Design.NumberCustomFormatSelector"/> control selection UI for a <see cref="GrapeCity.Win.Spread.InputMan.CellType.NumberCellType"/>.
    /// </summary>
    internal partial class NumberCustomFormatSelection : BaseFormatUserControl
    {

        /// <summary>数値の書式のカスタマイズのリソースの接頭辞。</summary>
        private const string PREFIX = "NumberFormatEditor.";

        /// <summary>書式の共通リソースの接頭辞。</summary>
        private const string DEFAULT_PREFIX = "FormatEditor.";

        /// <summary>書式の設定メニュー項目の名前。</summary>
        private const string FORMAT_SETTING = "NumberFormatSetting";

        /// <summary>
        /// コンテキストメニューのリソース
        /// </summary>
        private ContextMenuStrip digitContextMenuStrip;
        /// <summary>
        /// One menu per field, each shown by that field's button and filled in LoadResources from
        /// the pattern definition of the same name.
        /// </summary>
        private ContextMenuStrip positivePrefixContextMenuStrip;
        private ContextMenuStrip negativeSuffixContextMenuStrip;
        private ContextMenuStrip negativePrefixContextMenuStrip;
        private ContextMenuStrip positiveSuffixContextMenuStrip;
        /// <summary>
        /// Text each field held before the current edit, restored by the Leave handlers when the
        /// edit ended with a validation error.
        /// </summary>
        private string CachedDigit = string.Empty;
        private string CachedPositivePrefix = string.Empty;
        private string CahcedNegativePrefix = string.Empty;
        private string CahcedPositiveSuffix = string.Empty;
        private string CahcedNegativeSuffix = string.Empty;
        /// <summary>
        /// Cleared when focus moves from an editor to its own button, so the button's Click keeps
        /// the text saved on Enter instead of saving the text that failed validation; set again
        /// when focus leaves the pair.
        /// </summary>
        private bool ShouldCachValue = true;

        /// <summary>
        /// Set while the Format setter fills the editors, so that a nested call to the setter
        /// returns at once.
        /// </summary>
        private bool _eidtingFormat = false;

        #region 构造函数
        /// <summary>
        /// Creates a new instance of the <see cref="GrapeCity.Win.Spread.InputMan.CellType.Design.NumberCustomFormatSelection"/> editor.
        /// </summary>
        public NumberCustomFormatSelection()
        {
            // Raised only after InitializeComponent has built the child controls, so a
            // LoadResources call made before that returns without touching null fields.
            InitializeFinished = false;
            InitializeComponent();
            InitializeFinished = true;

            // The menus are added to the designer's components container, so Dispose releases them
            // along with the tooltip and error provider.
            digitContextMenuStrip = new ContextMenuStrip(components);
            positivePrefixContextMenuStrip = new ContextMenuStrip(components);
            positiveSuffixContextMenuStrip = new ContextMenuStrip(components);
            negativeSuffixContextMenuStrip = new ContextMenuStrip(components);
            negativePrefixContextMenuStrip = new ContextMenuStrip(components);
            picHelpProperties.Image = FormatEditorHelper.HelperImage;
            LoadResources();
            // Sets the third row of the affix table, which holds the negative prefix and suffix
            // labels, to the label's height as measured after LoadResources has set its text.
            tableLayoutPanel3.RowStyles[2].Height = Math.Max(lblNegativePrefix.Height, lblNegativePrefix.Height);
        }
        #endregion

        /// <summary>
        /// コントロールのリソースを読み込みます。
        /// </summary>
        public override void LoadResources()
        {
            // Returns early both before construction finishes and when no format setting is
            // attached; in the second case the menus, images and labels stay unset.
            if (!InitializeFinished)
            {
                return;
            }
            FormatSetting format = EditFormatSetting;
            if (format == null)
            {
                return;
            }
            #region Context menus
            // Each pattern definition is matched by name to its menu and editor; names other than
            // the five listed are skipped, and a name that appears twice initializes the same menu
            // again, the later definition taking effect last.
            for (int i = 0; i < format.Definition.PatternDefinitions.Count; i++)
            {
                if (format.Definition.PatternDefinitions[i].Name == "Digit")
                {
                    FormatEditorHelper.Initialize(digitContextMenuStrip, format.Definition.PatternDefinitions[i], DigitEditor);
                }
                else if (format.Definition.PatternDefinitions[i].Name == "PositivePrefix")
                {
                    FormatEditorHelper.Initialize(positivePrefixContextMenuStrip, format.Definition.PatternDefinitions[i], PositivePrefixEditor);
                }
                else if (format.Definition.PatternDefinitions[i].Name == "PositiveSuffix")
                {
                    FormatEditorHelper.Initialize(positiveSuffixContextMenuStrip, format.Definition.PatternDefinitions[i], PositiveSuffixEditor);
                }
                else if (format.Definition.PatternDefinitions[i].Name == "NegativePrefix")
                {
                    FormatEditorHelper.Initialize(negativePrefixContextMenuStrip, format.Definition.PatternDefinitions[i], NegativePrefixEditor);
                }
                else if (format.Definition.PatternDefinitions[i].Name == "NegativeSuffix")
                {
                    FormatEditorHelper.Initialize(negativeSuffixContextMenuStrip, format.Definition.PatternDefinitions[i], NegativeSuffixEditor);
                }
            }
            #endregion
            // Passes the control's own prefix and the shared default prefix to the resource lookup
            // helper.
            propertiesGroupBox.Text = FormatEditorHelper.GetStringFromResource("SampleGroupBox", new string[] { Prefix, DefaultPrefix });

            // The help tooltip text is a header and a footer joined by a line break; its title is
            // filled in only when it pops up.
            string displayString = FormatEditorHelper.GetStringFromResource("PropertiesHeader", new string[] { Prefix, DefaultPrefix });
            displayString += "\r\n";
            displayString += FormatEditorHelper.GetStringFromResource("PropertiesFooter", new string[] { Prefix, DefaultPrefix });

            toolTipHelp.SetToolTip(picHelpProperties, displayString);

            // Each button gets its own Bitmap copy of the shared image, and its ">" text is
            // cleared so only the image shows.
            DigitButton.Image = new Bitmap(FormatEditorHelper.FormatDropDownButtonImage); DigitButton.Text = string.Empty;
            NegativePrefixButton.Image = new Bitmap(FormatEditorHelper.FormatDropDownButtonImage); NegativePrefixButton.Text = string.Empty;
            PositivePrefixButton.Image = new Bitmap(FormatEditorHelper.FormatDropDownButtonImage); PositivePrefixButton.Text = string.Empty;
            NegativeSuffixButton.Image = new Bitmap(FormatEditorHelper.FormatDropDownButtonImage); NegativeSuffixButton.Text = string.Empty;
            PositiveSuffixButton.Image = new Bitmap(FormatEditorHelper.FormatDropDownButtonImage); PositiveSuffixButton.Text = string.Empty;

            // Label captions come from SR string resources, not from the prefixed lookup used for
            // the group box and tooltip.
            lblDigit.Text = SR.GetString("NumberFormat.lblDigit");
            lblPositivePrefix.Text = SR.GetString("NumberFormat.lblPositivePrefix");
            lblPositiveSuffix.Text = SR.GetString("NumberFormat.lblPositiveSuffix");
            lblNegativeSuffix.Text = SR.GetString("NumberFormat.lblNegativeSuffix");
            lblNegativePrefix.Text = SR.GetString("NumberFormat.lblNegativePrefix");
        }

        #region Events
        /// <summary>
        /// Saves the text unless focus came straight from the editor (ShouldCachValue false), then
        /// opens the menu with its top-left at the button's top-right corner.
        /// </summary>
        private void DigitButton_Click(object sender, EventArgs e)
        {
            if (ShouldCachValue)
            {
                CachedDigit = DigitEditor.Text;
            }
            digitContextMenuStrip.Show(DigitButton, new Point(DigitButton.Width, 0));
        }

        /// <summary>
        /// Same as DigitButton_Click for the positive prefix field.
        /// </summary>
        private void PositivePrefixButton_Click(object sender, EventArgs e)
        {
            if (ShouldCachValue)
            {
                CachedPositivePrefix = PositivePrefixEditor.Text;
            }
            positivePrefixContextMenuStrip.Show(PositivePrefixButton, new Point(PositivePrefixButton.Width, 0));
        }

        private void PositiveSuffixButton_Click(object sender, EventArgs e)
        {
            if (ShouldCachValue)
            {
                CahcedPositiveSuffix = PositiveSuffixEditor.Text;
            }
            positiveSuffixContextMenuStrip.Show(PositiveSuffixButton, new Point(PositiveSuffixButton.Width, 0));
        }

        private void NegativePrefixButton_Click(object sender, EventArgs e)
        {
            if (ShouldCachValue)
            {
                CahcedNegativePrefix = NegativePrefixEditor.Text;
            }
            negativePrefixContextMenuStrip.Show(NegativePrefixButton, new Point(NegativePrefixButton.Width, 0));
        }

        private void NegativeSuffixButton_Click(object sender, EventArgs e)
        {
            if (ShouldCachValue)
            {
                CahcedNegativeSuffix = NegativeSuffixEditor.Text;
            }
            negativeSuffixContextMenuStrip.Show(NegativeSuffixButton, new Point(NegativeSuffixButton.Width, 0));
        }

        /// <summary>
        /// Validation is done by NeedValidFromatTextChanged subscribers throwing. The exception
        /// message becomes the error shown next to the field's button, for the digit and the affix
        /// fields alike. That error is what the Leave handlers check before restoring the
        /// cached text.
        /// </summary>
        private void formatTextChanged(object sender, EventArgs e)
        {
            // Errors are shown on the button next to an editor, not on the editor itself, and the
            // Leave handlers read them back from that button.
            if (sender == DigitEditor)
            {
                // The old message is cleared first, so a field that now passes has no error left
                // over.
                errorProvider.SetError(DigitButton, string.Empty);

                try
                {
                    // No subscriber means no check, so every text passes.
                    OnNeedValidFromatTextChanged(EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    // The thrown message becomes the error text, for example an invalid pattern
                    // leaves the message beside DigitButton until the text passes or is restored.
                    errorProvider.SetError(DigitButton, ex.Message);
                }
            }
            else
            {
                // Maps each affix editor to its button; any other sender gets the error on itself.
                Control errorTarget = sender == PositivePrefixEditor ? (Control)PositivePrefixButton
                    : sender == PositiveSuffixEditor ? PositiveSuffixButton
                    : sender == NegativePrefixEditor ? NegativePrefixButton
                    : sender == NegativeSuffixEditor ? NegativeSuffixButton
                    : sender as Control;
                errorProvider.SetError(errorTarget, string.Empty);
                try
                {
                    OnNeedValidFromatTextChanged(EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    errorProvider.SetError(errorTarget, ex.Message);
                }
            }

            // Raised after validation whether it passed or not, so listeners also see text that
            // has an error.
            OnFormatTextChanged(e);
        }
        #endregion

        private void toolTipHelp_Popup(object sender, PopupEventArgs e)
        {
            // Only the help icon's tooltip gets a title, taken from the group box caption loaded
            // in LoadResources.
            if (e.AssociatedControl == picHelpProperties)
            {
                toolTipHelp.ToolTipTitle = propertiesGroupBox.Text;
            }
        }

        #region Cache Values
        /// <summary>
        /// Entering a field saves its text unless focus came from its own button, where the saved
        /// text belongs to the edit still in progress.
        /// </summary>
        private void DigitEditor_Enter(object sender, EventArgs e)
        {
            if (ShouldCachValue)
            {
                CachedDigit = DigitEditor.Text;
            }
        }

        private void NegativePrefixEditor_Enter(object sender, EventArgs e)
        {
            if (ShouldCachValue)
            {
                CahcedNegativePrefix = NegativePrefixEditor.Text;
            }
        }

        private void NegativeSuffixEditor_Enter(object sender, EventArgs e)
        {
            if (ShouldCachValue)
            {
                CahcedNegativeSuffix = NegativeSuffixEditor.Text;
            }
        }

        private void PositiveSuffixEditor_Enter(object sender, EventArgs e)
        {
            if (ShouldCachValue)
            {
                CahcedPositiveSuffix = PositiveSuffixEditor.Text;
            }
        }

        private void PositivePrefixEditor_Enter(object sender, EventArgs e)
        {
            if (ShouldCachValue)
            {
                CachedPositivePrefix = PositivePrefixEditor.Text;
            }
        }

        /// <summary>
        /// Example: Digit holds "0.00", which was saved on Enter; the user types bad text and an
        /// error appears, then clicks DigitButton. Here ShouldCachValue becomes false, the click
        /// keeps "0.00" saved, and when focus later leaves the button for another control,
        /// DigitButton_Leave puts "0.00" back.
        /// </summary>
        private void DigitEditor_Leave(object sender, EventArgs e)
        {
            // Focus moving to the paired button keeps the edit open, so nothing is restored yet.
            if (DigitButton.Focused)
            {
                ShouldCachValue = false;
            }
            else
            {
                // Focus left the pair, so the next Enter may save again.
                ShouldCachValue = true;
                // Text is put back only when an error is shown; valid edits stay as typed.
                if (errorProvider.GetError(DigitButton) != string.Empty)
                {
                    DigitEditor.Text = CachedDigit;
                    // Clears the error after the restore, whatever the TextChanged handler left
                    // behind.
                    errorProvider.SetError(DigitButton, string.Empty);
                }
            }
        }

        /// <summary>
        /// Mirrors DigitEditor_Leave from the button side: returning to the editor keeps the edit
        /// open, any other target ends it.
        /// </summary>
        private void DigitButton_Leave(object sender, EventArgs e)
        {
            if (!DigitEditor.Focused)
            {
                ShouldCachValue = true;
                if (errorProvider.GetError(DigitButton) != string.Empty)
                {
                    DigitEditor.Text = CachedDigit;
                    errorProvider.SetError(DigitButton, string.Empty);
                }
            }
        }

        /// <summary>
        /// Same pattern as DigitEditor_Leave for the positive prefix pair; the other affix pairs
        /// below follow it too.
        /// </summary>
        private void PositivePrefixEditor_Leave(object sender, EventArgs e)
        {
            if (PositivePrefixButton.Focused)
            {
                ShouldCachValue = false;
            }
            else
            {
                ShouldCachValue = true;
                if (errorProvider.GetError(PositivePrefixButton) != string.Empty)
                {
                    PositivePrefixEditor.Text = CachedPositivePrefix;
                    errorProvider.SetError(PositivePrefixButton, string.Empty);
                }
            }
        }

        private void PositivePrefixButton_Leave(object sender, EventArgs e)
        {
            if (!PositivePrefixEditor.Focused)
            {
                ShouldCachValue = true;
                if (errorProvider.GetError(PositivePrefixButton) != string.Empty)
                {
                    PositivePrefixEditor.Text = CachedPositivePrefix;
                    errorProvider.SetError(PositivePrefixButton, string.Empty);
                }
            }
        }

        private void PositiveSuffixEditor_Leave(object sender, EventArgs e)
        {
            if (PositiveSuffixButton.Focused)
            {
                ShouldCachValue = false;
            }
            else
            {
                ShouldCachValue = true;
                if (errorProvider.GetError(PositiveSuffixButton) != string.Empty)
                {
                    PositiveSuffixEditor.Text = CahcedPositiveSuffix;
                    errorProvider.SetError(PositiveSuffixButton, string.Empty);
                }
            }
        }

        private void PositiveSuffixButton_Leave(object sender, EventArgs e)
        {
            if (!PositiveSuffixEditor.Focused)
            {
                ShouldCachValue = true;
                if (errorProvider.GetError(PositiveSuffixButton) != string.Empty)
                {
                    PositiveSuffixEditor.Text = CahcedPositiveSuffix;
                    errorProvider.SetError(PositiveSuffixButton, string.Empty);
                }
            }
        }

        private void NegativePrefixEditor_Leave(object sender, EventArgs e)
        {
            if (NegativePrefixButton.Focused)
            {
                ShouldCachValue = false;
            }
            else
            {
                ShouldCachValue = true;
                if (errorProvider.GetError(NegativePrefixButton) != string.Empty)
                {
                    NegativePrefixEditor.Text = CahcedNegativePrefix;
                    errorProvider.SetError(NegativePrefixButton, string.Empty);
                }
            }
        }

        private void NegativePrefixButton_Leave(object sender, EventArgs e)
        {
            if (!NegativePrefixEditor.Focused)
            {
                ShouldCachValue = true;
                if (errorProvider.GetError(NegativePrefixButton) != string.Empty)
                {
                    NegativePrefixEditor.Text = CahcedNegativePrefix;
                    errorProvider.SetError(NegativePrefixButton, string.Empty);
                }
            }
        }

        private void NegativeSuffixEditor_Leave(object sender, EventArgs e)
        {
            if (NegativeSuffixButton.Focused)
            {
                ShouldCachValue = false;
            }
            else
            {
                ShouldCachValue = true;
                if (errorProvider.GetError(NegativeSuffixButton) != string.Empty)
                {
                    NegativeSuffixEditor.Text = CahcedNegativeSuffix;
                    errorProvider.SetError(NegativeSuffixButton, string.Empty);
                }
            }
        }

        private void NegativeSuffixButton_Leave(object sender, EventArgs e)
        {
            if (!NegativeSuffixEditor.Focused)
            {
                ShouldCachValue = true;
                if (errorProvider.GetError(NegativeSuffixButton) != string.Empty)
                {
                    NegativeSuffixEditor.Text = CahcedNegativeSuffix;
                    errorProvider.SetError(NegativeSuffixButton, string.Empty);
                }
            }
        }

        #endregion

        #region Functions
        /// <summary>
        /// Get format string.
        /// </summary>
        /// <returns>format string.</returns>
        private string GetFormat()
        {
            // The five parts are joined in a fixed order that the Format setter and Result also
            // use.
            string cap = TimeSpanFormatSampleUserControl.FormatCap;

            // Example: Digit "#,##0", empty positive affixes, negative prefix "-" and empty
            // negative suffix give "#,##0" cap cap cap "-" cap, that is four separators and five
            // parts.
            return DigitEditor.Text + cap + PositivePrefixEditor.Text + cap
                             + PositiveSuffixEditor.Text + cap + NegativePrefixEditor.Text + cap + NegativeSuffixEditor.Text;
        }
        #endregion
        #region Events
        private void OnNeedValidFromatTextChanged(EventArgs e)
        {
            // An exception thrown by a subscriber is not caught here; it reaches
            // formatTextChanged, which turns it into the field's error.
            if (NeedValidFromatTextChanged != null)
            {
                NeedValidFromatTextChanged(this, e);
            }
        }
        /// <summary>
        /// Raises when NeedValidFromatTextChanged occour
        /// </summary>
        public event EventHandler NeedValidFromatTextChanged;
        #endregion

        #region Properties
        
        /// <summary>
        /// Provides a value to represent the formatting for editing.
        /// </summary>
        public override string Format
        {
            get
            {
                return GetFormat();
            }
            set
            {
                // A null value, a value equal to base.Format, or a nested call while the editors
                // are being filled leaves the editors unchanged.
                if (_eidtingFormat || value == base.Format || value == null)
                {
                    return;
                }
                // Each Text assignment below raises TextChanged and so formatTextChanged, and this
                // flag keeps that chain from re-entering the setter.
                _eidtingFormat = true;
                // Convert.ToChar needs the separator string to be exactly one character long.
                string[] subs = value.Split(Convert.ToChar(TimeSpanFormatSampleUserControl.FormatCap, CultureInfo.CurrentCulture));

                // The four affixes are read from the end, so separators inside the digit pattern
                // stay part of it; the value must split into at least five pieces.
                NegativeSuffixEditor.Text = subs[subs.Length - 1];
                NegativePrefixEditor.Text = subs[subs.Length - 2];
                PositiveSuffixEditor.Text = subs[subs.Length - 3];
                PositivePrefixEditor.Text = subs[subs.Length - 4];

                // The argument is only the initial capacity; the builder starts empty.
                StringBuilder preValue = new StringBuilder(subs.Length - 4);
                // Rejoins every piece before the last four, adding a separator after each one.
                for (int i = 0; i < subs.Length - 4; i++)
                {
                    preValue.Append(subs[i] + TimeSpanFormatSampleUserControl.FormatCap);
                }
                // Drops the one trailing separator. Example: pieces a, b, c, d, e, f give "a" cap
                // "b" cap, trimmed to "a" cap "b" for the digit field, with c to f going to the
                // four affixes.
                DigitEditor.Text = preValue.ToString().Substring(0, preValue.ToString().Length - 1);
                // Cleared only after all five editors are set.
                _eidtingFormat = false;
            }
        }
        /// <summary>
        /// Gets the formatting results split into parts.
        /// </summary>
        public List<string> Result
        {
            get
            {
                // Same order as GetFormat: digit, positive prefix, positive suffix, negative
                // prefix, negative suffix.
                List<string> results = new List<string>(5);

                results.Add(DigitEditor.Text);
                results.Add(PositivePrefixEditor.Text);
                results.Add(PositiveSuffixEditor.Text);
                results.Add(NegativePrefixEditor.Text);
                results.Add(NegativeSuffixEditor.Text);

                return results;
            }
        }
        #endregion
    }
}
