/*
 * Keeps a tokenized mask model and the base text box's Text in step with each other. A user edit
 * reaches OnTextTranslation, which compares the new text with the last rendered symbols and passes
 * the change to the mask model. UpdateText then writes the model's rendering back into Text, moves
 * the caret, refreshes Value and raises MaskedTextChanged when the rendered text differs from the
 * stored previous text. Changes to Mask, Culture, PromptChar and TextMaskFormat go through static
 * dependency-property callbacks into instance handlers that re-render the text. The shared Flags
 * bits stop writes made by the control itself from feeding back through its own change handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Represents a Windows masked text box control.
    /// </summary>
    [LicenseProvider]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public class C1MaskedTextBox : C1TextBoxBase
    {
        #region ** fields

        /// <summary>
        /// Holds the mask, culture, prompt presenter and entered symbols. Whenever it is not empty,
        /// the displayed text and Value are produced from it.
        /// </summary>
        private readonly TokenizedMask _tokenizedMask = new TokenizedMask();
        /// <summary>
        /// Symbols of the text as last rendered, starting empty. ProcessTextChange compares the
        /// current Text against it to find the edit, and UpdateText compares against it to decide
        /// whether MaskedTextChanged is raised.
        /// </summary>
        private IList<string> _prevTextSymbols = new List<string>();
        /// <summary>
        /// Caret position that UpdateText restores when the mask model rejects an edit. It is
        /// refreshed on every SelectionChanged and after each accepted edit.
        /// </summary>
        private int _lastCorrectCursorPosition;
        /// <summary>
        /// Bit set of re-entrancy guards read and written through GetFlag and SetFlag.
        /// </summary>
        private Flags _flags;

        #endregion

        #region **ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="C1MaskedTextBox"/> class.
        /// </summary>
        public C1MaskedTextBox()
        {
            // Reuses the base class's style key, so the control takes the C1TextBoxBase template.
            DefaultStyleKey = typeof(C1TextBoxBase);
            SetCustomDefaultValues();
        }

        private void SetCustomDefaultValues()
        {
            Culture = CultureInfo.CurrentCulture;
            // The char property's default is '\0', so this assignment triggers
            // OnPromptCharChanged, which copies "_" into the mask model's prompt presenter and
            // re-renders.
            PromptChar = '_';
            // Every caret move records a position that a rejected edit can fall back to.
            SelectionChanged += C1MaskedTextBox_SelectionChanged;
            TextMaskFormat = MaskFormat.IncludePrompt;

        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether the input text is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Validity is decided entirely by the mask model.
                return _tokenizedMask.GetIsValid();
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when the text property value changes.
        /// </summary>
        public event MaskedTextChangedEventHandler MaskedTextChanged;

        #endregion

        #region Public Methods

        /// <summary>
        /// Update the text and value properties according to the current culture, mask, prompt and TextMaskFormat properties.
        /// </summary>
        public void UpdateValue()
        {
        }

        #endregion

        #region ** Internal Methods

        private void OnCultureChanged(CultureInfo oldValue)
        {
            // A null culture is refused by putting the old value back. That assignment re-enters
            // this handler with a non-null value.
            if (Culture == null)
            {
                Culture = oldValue;
                return;
            }

            // Re-renders only when the model's culture actually differs, using cursor 0 and
            // treating the update as successful.
            if (_tokenizedMask.Culture != Culture)
            {
                _tokenizedMask.Culture = Culture;
                UpdateText(0, true);
            }
        }

        private void OnMaskChanged(string old)
        {
            // Whether a mask existed before the change decides below which way the text is
            // converted.
            bool wasEmpty = _tokenizedMask.IsEmpty;

            // Captures the current rendering with prompts, trailing spaces trimmed, before the
            // mask is replaced. It becomes the plain text if the new mask is empty.
            string value = CompositeTextUtils.ConvertSymbolListToString(
                _tokenizedMask.GetTextSymbols(MaskFormat.IncludePrompt, true)).TrimEnd(' ');

            _tokenizedMask.UpdateMask(CompositeTextUtils.ConvertToSymbolList(Mask), true);
            // The new mask may carry its own prompt, so PromptChar is synchronized from the model.
            UpdatePromptFromMask();

            // Mask removed: the old masked rendering becomes the plain Text.
            if (!wasEmpty && _tokenizedMask.IsEmpty)
            {
                Text = value;
                return;
            }

            // Mask newly applied to plain text: the existing Text is fed to the model as an
            // insertion at offset 0, so its characters are fitted into the mask's slots.
            if (wasEmpty && !_tokenizedMask.IsEmpty)
            {
                int changed;
                _tokenizedMask.ProcessTextChange(0, null, CompositeTextUtils.ConvertToSymbolList(Text),
                                                 0, false, out changed);
            }
            UpdateText(0, true);
        }
        
        private void OnPromptCharChanged(char old)
        {
            // Set while UpdatePromptFromMask copies the mask's prompt into this property, because
            // the model already holds that prompt.
            if (GetFlag(Flags.IgnorePromptChange))
                return;

            // The model stores the prompt as a string, so the char is converted before the text is
            // rendered again.
            _tokenizedMask.PromptPresenter = PromptChar.ToString();
            UpdateText(0, true);
        }        

        private void OnTextMaskFormatChanged(MaskFormat old)
        {
            // The format affects only Value, not the displayed Text.
            UpdateValueProperty();
        }

        private void OnValueChanged(string old)
        {
            // Skips changes made by UpdateValueProperty. Only outside assignments reach Text, with
            // null turned into an empty string.
            if (GetFlag(Flags.IgnoreValueChange))
                return;

            Text = Value ?? "";
        }

        internal override void OnWatermarkChanged(object oldValue)
        {
            base.OnWatermarkChanged(oldValue);
            // A watermark change can alter whether the watermark is shown.
            UpdateIsWatermarked();
        }



        public override bool IsWatermarked
        {
            get
            {
                // Counts as having no input when there is no mask and Text is empty, or when there
                // is a mask and no editable characters are entered (prompts and literals ignored).
                // The watermark must also be non-null with a non-empty string form.
                bool bWatermark =
                    (_tokenizedMask.IsEmpty ? string.IsNullOrEmpty(Text) : _tokenizedMask.GetTextSymbols(MaskFormat.ExcludePromptAndLiterals).Count == 0) &&
                    Watermark != null &&
                    Watermark.ToString().Length > 0;

                // A read-only box shows the watermark regardless of focus, while an editable box
                // hides it while focused.
                if (IsReadOnly)
                {
                    return bWatermark;
                }

                return IsFocused ? false : bWatermark;
            }
        }

        internal override void OnTextTranslation()
        {
            base.OnTextTranslation();
            // Skips Text writes made by UpdateText itself, which would otherwise be processed as
            // user edits again.
            if (GetFlag(Flags.IgnoreTextChange))
                return;

            ProcessTextChangeAndUpdate();
        }

        /// <summary>
        /// Raises the <see cref="MaskedTextChanged"/> event.
        /// </summary>
        /// <param name="e">
        /// A <see cref="MaskedTextChangedEventArgs"/> that contains the event data.
        /// </param>
        protected virtual void OnMaskedTextChanged(MaskedTextChangedEventArgs e)
        {
            if (MaskedTextChanged != null)
                MaskedTextChanged(this, e);
        }

        private TextProcessingInfo ProcessTextChange()
        {
            bool replaceMode = ReplaceMode;

            // Without a mask the text is accepted as typed, with the caret left where it is.
            if (_tokenizedMask.IsEmpty)
            {
                return new TextProcessingInfo(Text, SelectionStart, true);
            }

            IList<string> textSymbols = CompositeTextUtils.ConvertToSymbolList(Text);
            // The change is located relative to SelectionStart between the last rendered symbols
            // and the current ones.
            var textChange = CompositeTextUtils.GetTextChange(_prevTextSymbols, textSymbols, SelectionStart);

            var REMOVED = new List<string>();
            var ADDED = new List<string>();
            int deletedLength = 0;

            int i, minChangedLength;
            // The overlapping part of an edit is a replacement. Its symbols are read from the new
            // text at the change offset. For example, a change at offset 0 with 2 removed and 1
            // added gives a minimum of 1, so the first new symbol is collected and 1 symbol counts
            // as deleted.
            minChangedLength = Math.Min(textChange.AddedLength, textChange.RemovedLength);

            // save symbols infomation
            for (i = textChange.Offset; i < textChange.Offset+minChangedLength; i++)
                REMOVED.Add(textSymbols[i]);

            int offset, addition;
            // Extra added symbols are collected after the replaced span. For example, offset 3
            // with 2 added and 0 removed collects textSymbols[3] and textSymbols[4]. Otherwise the
            // surplus of removed over added becomes deletedLength.
            if (textChange.AddedLength > textChange.RemovedLength)
            {
                offset = textChange.Offset + minChangedLength;
                addition = textChange.AddedLength - textChange.RemovedLength;
                for (i = offset; i < offset+addition; i++)
                    ADDED.Add(textSymbols[i]);
            }
            else
            {
                deletedLength = textChange.RemovedLength - textChange.AddedLength;
            }

            int newSelectionStart;

            // The model applies the edit, honours ReplaceMode, and reports whether it accepted the
            // edit and where the caret should go.
            bool success =
            _tokenizedMask.ProcessTextChange(textChange.Offset, REMOVED, ADDED, deletedLength, replaceMode, out newSelectionStart);

            // The returned text is the model's rendering, not what was typed.
            return new TextProcessingInfo(
                CompositeTextUtils.ConvertSymbolListToString(_tokenizedMask.GetTextSymbols()),
                newSelectionStart,
                success);
        }

        private void ProcessTextChangeAndUpdate()
        {
            TextProcessingInfo textProcessingInfo = ProcessTextChange();
            UpdateText(textProcessingInfo.CursorPosition, textProcessingInfo.IsSuccess);
        }

        private void UpdateText(int cursorPosition, bool success)
        {
            MaskedTextChangedEventArgs eventArgs = null;
            // Comparing with the stored previous symbols means the event reports changes against
            // the last rendered text, not the raw typed text.
            string prevValue = CompositeTextUtils.ConvertSymbolListToString(_prevTextSymbols);

            if (_tokenizedMask.IsEmpty)
            {
                // Without a mask the plain Text is stored as the previous value for the next
                // comparison.
                _prevTextSymbols = CompositeTextUtils.ConvertToSymbolList(Text);

                if (prevValue != Text)
                    eventArgs = new MaskedTextChangedEventArgs(Text, prevValue);

                UpdateValueProperty();
            }
            else
            {
                // Captured before Text is assigned, because the assignment can move the caret.
                int selectionStart = SelectionStart;

                // Keeps the Text assignment below from being treated as a new user edit by
                // OnTextTranslation.
                SetFlag(Flags.IgnoreTextChange, true);
                try
                {
                    IList<string> symbols = _tokenizedMask.GetTextSymbols();
                    string newText = CompositeTextUtils.ConvertSymbolListToString(symbols);

                    if (Text != newText)
                    {
                        Text = newText;

                        if (!success)
                        {
                            // A rejected edit sends the caret back to the last accepted position.
                            SelectionStart = _lastCorrectCursorPosition;
                        }
                        else
                        {
                            // A negative cursorPosition means no position was given, and a caret
                            // that was at 0 is left where the assignment put it.
                            if (selectionStart != 0 && cursorPosition >= 0)
                            {
                                SelectionStart = cursorPosition;
                            }
                            _lastCorrectCursorPosition = SelectionStart;
                        }
                    }

                    // Stored even when Text did not change, so the next comparison starts from the
                    // model's rendering.
                    _prevTextSymbols = symbols;

                    if (prevValue != newText)
                        eventArgs = new MaskedTextChangedEventArgs(newText, prevValue);

                    UpdateValueProperty();
                }
                finally
                {
                    SetFlag(Flags.IgnoreTextChange, false);
                }
            }

            // Raised after the flag is cleared and Value is updated, so handlers see a consistent
            // control.
            if (eventArgs != null)
                OnMaskedTextChanged(eventArgs);
        }

        private void UpdateValueProperty()
        {
            // Stops OnValueChanged from writing this Value back into Text.
            SetFlag(Flags.IgnoreValueChange, true);
            try
            {
                // Without a mask Value mirrors Text. Otherwise it is the model's rendering in the
                // chosen TextMaskFormat, which can omit prompts or literals.
                string value = _tokenizedMask.IsEmpty
                                   ? Text
                                   : CompositeTextUtils.ConvertSymbolListToString(
                                       _tokenizedMask.GetTextSymbols(TextMaskFormat));
                if (Value != value)
                    Value = value;
            }
            finally
            {
                SetFlag(Flags.IgnoreValueChange, false);
            }
        }

        private void UpdatePromptFromMask()
        {
            // Only the first character of the model's prompt string is compared and copied.
            if (_tokenizedMask.PromptPresenter[0] == PromptChar)
                return;

            // Stops OnPromptCharChanged from pushing the prompt back into the model it came from.
            SetFlag(Flags.IgnorePromptChange, true);
            try
            {
                PromptChar = _tokenizedMask.PromptPresenter[0];
            }
            finally
            {
                SetFlag(Flags.IgnorePromptChange, false);
            }

        }

        private void C1MaskedTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            _lastCorrectCursorPosition = SelectionStart;
        }
        #endregion

        #region **

        private bool GetFlag(Flags flag)
        {
            // True only when every bit of the given flag is set.
            return (_flags & flag) == (flag);
        }

        private void SetFlag(Flags flag, bool on)
        {
            // Sets or clears the given bits, leaving the others unchanged.
            if (on)
                _flags |= flag;
            else
                _flags &= ~flag;
        }
        #endregion

        #region **
        /// <summary>
        /// Result of one edit: the rendered text, the caret position suggested by the mask model,
        /// and whether the model accepted the edit.
        /// </summary>
        private class TextProcessingInfo
        {
            public TextProcessingInfo(string text, int cursorPosition, bool isSuccess)
            {
                Text = text;
                CursorPosition = cursorPosition;
                IsSuccess = isSuccess;
            }

            public string Text
            {
                get;
                private set;
            }

            public int CursorPosition
            {
                get;
                private set;
            }

            public bool IsSuccess
            {
                get;
                private set;
            }
        }

        #endregion

        #region ** Dependency Properties

        /// <summary>
        /// Gets or sets the control’s <see cref="Value"/> property.
        /// </summary>
        public string Value
        {
            get { return (string) GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="Value"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(string), typeof(C1MaskedTextBox), new PropertyMetadata(OnValuePropertyChanged));

        /// <summary>
        /// Forwards the change to the instance with the old value. The assert checks the owner type
        /// only in debug builds.
        /// </summary>
        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as C1MaskedTextBox;
            Debug.Assert(ctrl != null);

            var oldValue = (string)e.OldValue;
            ctrl.OnValueChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets the string pattern that indicates valid ranges of input.
        /// </summary>
        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="Mask"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.Register("Mask", typeof(string), typeof(C1MaskedTextBox), new PropertyMetadata(OnMaskPropertyChanged));

        /// <summary>
        /// Forwards to OnMaskChanged, which re-tokenizes the mask and converts the current text.
        /// </summary>
        private static void OnMaskPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as C1MaskedTextBox;
            Debug.Assert(ctrl != null);

            var oldValue = (string)e.OldValue;
            ctrl.OnMaskChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets the character that temporarily represents an editable character.
        /// </summary>
        [TypeConverter(typeof(CharConverter))]
        public char PromptChar
        {
            get { return (char)GetValue(PromptCharProperty); }
            set { SetValue(PromptCharProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="PromptChar"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PromptCharProperty = 
            DependencyProperty.Register("PromptChar", typeof(char), typeof(C1MaskedTextBox), new PropertyMetadata(OnPromptCharPropertyChanged));

        /// <summary>
        /// Forwards to OnPromptCharChanged, which may be suppressed by the IgnorePromptChange flag.
        /// </summary>
        private static void OnPromptCharPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as C1MaskedTextBox;
            Debug.Assert(ctrl != null);

            var oldValue = (char)e.OldValue;
            ctrl.OnPromptCharChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets the <see cref="MaskFormat"/> value for masked text output.
        /// </summary>
        public MaskFormat TextMaskFormat
        {
            get { return (MaskFormat)GetValue(TextMaskFormatProperty); }
            set { SetValue(TextMaskFormatProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="TextMaskFormat"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TextMaskFormatProperty = 
                DependencyProperty.Register("TextMaskFormat", typeof(MaskFormat), typeof(C1MaskedTextBox), new PropertyMetadata(MaskFormat.IncludePrompt, OnTextMaskFormatPropertyChanged));

        /// <summary>
        /// Forwards to OnTextMaskFormatChanged, which only recomputes Value.
        /// </summary>
        private static void OnTextMaskFormatPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as C1MaskedTextBox;
            Debug.Assert(ctrl != null);

            var oldValue = (MaskFormat)e.OldValue;
            ctrl.OnTextMaskFormatChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control should override characters as they are typed into the control  when the IsMaskComplete property has the value of true.
        /// </summary>
        public bool ReplaceMode
        {
            // Read on each edit in ProcessTextChange and passed to the mask model.
            get { return (bool)GetValue(ReplaceModeProperty); }
            set { SetValue(ReplaceModeProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="ReplaceMode"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ReplaceModeProperty =
            DependencyProperty.Register("ReplaceMode", typeof(bool), typeof(C1MaskedTextBox), new PropertyMetadata(false));

        /// <summary>
        /// Gets or sets a cultureInfo value for masked text output.
        /// </summary>
        public CultureInfo Culture
        {
            get { return (CultureInfo)GetValue(CultureProperty); }
            set { SetValue(CultureProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="Culture"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CultureProperty =
            DependencyProperty.Register("Culture", typeof(CultureInfo), typeof(C1MaskedTextBox), new PropertyMetadata(CultureInfo.CurrentCulture, OnCulturePropertyChanged));

        /// <summary>
        /// Forwards to OnCultureChanged, which also handles rejecting a null culture.
        /// </summary>
        private static void OnCulturePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as C1MaskedTextBox;
            Debug.Assert(ctrl != null);

            var oldValue = (CultureInfo)e.OldValue;
            ctrl.OnCultureChanged(oldValue);
        }

#endregion

        /// <summary>
        /// Guard bits kept in _flags. Each bit marks a property write made by the control itself,
        /// whose change handler must ignore it.
        /// </summary>
        private enum Flags
        {
            IgnoreTextChange = 0x0001,
            IgnoreValueChange = 0x0002,
            IgnorePromptChange = 0x0020,
            LASTCOMMON = IgnoreValueChange
        }
    }

    /// <summary>
    /// Provides data for the various mask events.
    /// </summary>
    public class MaskedTextChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Both texts are fixed at construction and exposed read-only.
        /// </summary>
        private readonly string _oldText;
        private readonly string _newText;

        /// <summary>
        /// Initializes a new instance of the <see cref="MaskedTextChangedEventArgs"/> class.
        /// </summary>
        /// <param name="newText">
        /// The new textproperty value
        /// </param>
        /// <param name="oldText">
        /// The old text property value.
        /// </param>
        public MaskedTextChangedEventArgs(string newText, string oldText)
        {
            _newText = newText;
            _oldText = oldText;
        }

        /// <summary>
        /// Gets the old text before the Text property was changed.
        /// </summary>
        public string OldText
        {
            get { return _oldText; }
        }

        /// <summary>
        /// Gets the new text property value.
        /// </summary>
        public string NewText
        {
            get { return _newText; }
        }
    }
}
