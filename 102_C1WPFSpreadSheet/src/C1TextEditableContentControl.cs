using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Diagnostics;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Represents a <see cref="Control"/> that behaves like a text editor and can host a <see cref="C1TextBoxBase"/>.
    /// </summary>
    [TemplatePart(Name = EditControlElementName, Type = typeof(C1TextBoxBase))]
    [TemplatePart(Name = ContentControlElementName, Type = typeof(ContentPresenter))]
    [TemplateVisualState(Name = "Unwatermarked", GroupName = "WatermarkStates")]
    [TemplateVisualState(Name = "Watermarked", GroupName = "WatermarkStates")]
    [TemplateVisualState(Name = "Valid", GroupName = "ValidationStatesStates")]
    [TemplateVisualState(Name = "InvalidUnfocused", GroupName = "ValidationStatesStates")]
    [TemplateVisualState(Name = "InvalidFocused", GroupName = "ValidationStatesStates")]
    [StyleTypedProperty(Property = "ValidationDecoratorStyle", StyleTargetType = typeof(C1ValidationDecorator))]
    public class C1TextEditableContentControl : C1EditableContentControl
    {
        #region Private fields
        internal const string EditControlElementName = "EditControl";
        internal const string ContentControlElementName = "ContentControl";

        internal bool IsReadOnly;
        private String _oldText;
        private int _oldSelectionStart, _oldSelectionLength;
        internal C1KeyEventArgs _lastKey;
        private string _textBeforeEditing;
        internal bool _isLoaded;
        #endregion

        #region Private methods
        /// <summary>
        /// Called when the edit mode of the control changes.
        /// </summary>
        protected override void OnIsInEditModeChanged(bool oldValue)
        {
            // Before the template is applied there is no edit box, so only the watermark is
            // refreshed and the base notification is skipped.
            if (_isLoaded)
            {
                if (!IsInEditMode)
                {
                    // Leaving edit mode commits the typed text: the converter parses it back into
                    // ActualContent. Without a converter the content is not updated.
                    if (ContentConverter != null)
                    {
                        ActualContent = ContentConverter.ConvertFromString(_elementEditControl.Text);
                    }
                }
                else
                {
                    // Entering edit mode re-evaluates read-only from IsEnabled and IsReadOnly. It
                    // then loads the text for the current content, with all of it selected.
                    UpdateIsReadOnly();
                    // Update text property for better performance
                    // because updating actual content does cause ui update
                    // thus text is updated twice
                    UpdateText(ActualContent);
                }

                base.OnIsInEditModeChanged(oldValue);
            }
            UpdateIsWatermarked();
        }

        /// <summary>
        /// When is overwritten in a derived class, opportunity to refresh
        /// its user interface based on a change of its <see cref="C1EditableContentControl.ActualContent"/> property.
        /// </summary>
        /// <param name="oldContent">The old content.</param>
        /// <param name="newContent">The new content.</param>
        internal override void OnActualContentChanged(object oldContent, object newContent)
        {
            if (_isLoaded)
            {
                // Check to see whether this is actually a valid change
                bool isValidInput = OnIsValidInput(ConvertToString(newContent));

                if (isValidInput)
                {
                    if (_elementEditControl != null)
                        UpdateText(newContent);
                }

                UpdateVisualState();
            }
            UpdateIsWatermarked();
        }

        /// <summary>
        /// When overridden allows to specify whether edit mode should be started on key down.
        /// By default only editing characters start edit mode.
        /// </summary>
        protected override bool ShouldEnterEditModeOnKeyDown(Key key)
        {
            // Only keys that map to a character start editing. Navigation and modifier keys do
            // not.
            return KeyboardUtil.GetKeyString(new C1KeyEventArgs { Key = key }) != null;
        }

        #endregion

        #region Overrided properties

        /// <summary>
        /// Indicates whether the text is different from the text before editing started.
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                return _elementEditControl.Text != _textBeforeEditing;                
            }
            set
            {
                if (!value)
                {
                    if (_elementEditControl != null)
                    {
                        // Clearing the dirty flag makes the current text the new baseline for
                        // IsDirty and for cancel.
                        _textBeforeEditing = _elementEditControl.Text;
                    }
                }
            }
        }
		
        /// <summary>
        /// Called when edit canceled.
        /// </summary>
        protected override void OnEditCanceled()
        {
            // Restores the text captured when editing started or when IsDirty was last cleared.
            _elementEditControl.Text = _textBeforeEditing;
            base.OnEditCanceled();
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="C1TextEditableContentControl"/> class.
        /// </summary>
        public C1TextEditableContentControl()
        {
            _oldText = string.Empty;
            _oldSelectionStart = 0;
            _oldSelectionLength = 0;

            DefaultStyleKey = typeof(C1TextEditableContentControl);

            // When the control's layout changes the text may or may not move inside 
            // it, need to update the state of the watermark.
            Loaded += delegate (object param0, RoutedEventArgs param1)
            {
                ChangeVisualStateWatermark(false);
            };

            SetCustomDefaultValues();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            string elementError = string.Empty;
            // Each GetTemplateChild call appends to elementError, so all missing parts are
            // reported together.
            base.OnApplyTemplate();
            _isLoaded = true;

            _elementEditControl = GetTemplateChild<C1TextBoxBase>(EditControlElementName, true, ref elementError);
            if (_elementEditControl != null)
                InitializeEditControlPart();

            _elementContentControl = GetTemplateChild<ContentPresenter>(ContentControlElementName, true, ref elementError);

            if (!string.IsNullOrEmpty(elementError))
            {
                // The control stays unloaded, so edit-mode and content changes do nothing until a
                // valid template is applied.
                _isLoaded = false;
                // With no template set, missing parts are expected and no exception is thrown. In
                // the designer the error is also ignored.
                if (this.Template == null) return;
                if (!PlatformIndependent.IsInDesignMode(this))
                {
                    throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, "Template cannot be applied to C1TextEditableContentControl.\nDetails: {0}", elementError));
                }
                return;
            }

            ChangeVisualStateWatermark(false);
            OnAfterApplyTemplate();
        }
        #endregion

        #region Events
        /// <summary>
        /// This event is fired before ActualContent property is set
        /// to allow validity checking against temporary value,
        /// e.g. when user is editing value character by character.
        /// </summary>
        public event EventHandler<ValidateInputEventArgs> ValidateInput;

        /// <summary>
        /// This event is used only for input overriding without changing
        /// <c>ActualContent</c> property.
        /// </summary>
        public event EventHandler<KeyEventArgs> TextBoxKeyDown;

        /// <summary>
        /// This event is used only for input overriding without changing
        /// <c>ActualContent</c> property.
        /// </summary>
        public event EventHandler<KeyEventArgs> TextBoxKeyUp;

        /// <summary>
        /// Occurs when text is edited.
        /// </summary>
        public event EventHandler<TextEditedEventArgs> TextEdited;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the edit text box.
        /// </summary>
        /// <value>The edit text box.</value>
        public C1TextBoxBase EditTextBox
        {
            get
            {
                return _elementEditControl;
            }
        }

        #endregion Public Properties

        #region Private methods
        private bool OnIsValidInput(string input)
        {
            ValidateInputEventArgs args = new ValidateInputEventArgs
                {Input = input, IsValidInput = true};

            if (ValidateInput != null)
                ValidateInput(this, args);

            return args.IsValidInput;
        }

        private void UpdateText(object content)
        {
            if (_elementEditControl != null)
            {
                // A null conversion result shows an empty box.
                string newValue = ConvertToString(content) ?? "";
                // Recorded as the revert target for a cancelled TextEdited.
                _oldText = newValue;
                _elementEditControl.Text = newValue;

                // select all text on the first text change
                try
                {
                    // Selecting everything lets the first keystroke replace the whole value.
                    _elementEditControl.Select(0, _elementEditControl.Text.Length);
                }
                catch (NullReferenceException)
                {
                    // it could happen if template was not applied and
                    // is a sign of check if template was not applied
                }
            }
        }
        /// <summary>
        /// Converts content to text
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        private string ConvertToString(object item)
        {
            if (ContentConverter != null)
            {
                // A converter, when present, decides the text for null and for every other value.
                // Without one, null gives an empty string.
                return ContentConverter.ConvertToString(item);
            }
            else
            {
                return item == null ? string.Empty : item.ToString();
            }

        }

        /// <summary>
        /// Moves the control to the visual state matching its watermark state.
        /// </summary>
        /// <param name="useTransitions">Whether to use transitions.</param>
        protected void ChangeVisualStateWatermark(bool useTransitions)
        {
            if (IsWatermarked)
            {
                VisualStateHelper.GoToState(this, "Watermarked", useTransitions);
            }
            if (!IsWatermarked)
            {
                VisualStateHelper.GoToState(this, "Unwatermarked", useTransitions);
            }
        }
        #endregion
        #region Templated parts

        /// <summary>
        /// Gets or sets the alignment of the text.
        /// </summary>
        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the control content when it has no valid value.
        /// </summary>
        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether the control should display its watermark content.
        /// </summary>
        public bool IsWatermarked
        {
            get { return (bool)GetValue(IsWatermarkedProperty); }
            internal set { SetValue(IsWatermarkedProperty, value); }
        }

        /// <summary>
        /// Any change of IsWatermarked moves the visual state with transitions. On load and after
        /// template application the state is set without them.
        /// </summary>
        private static void OnIsWatermarkedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1TextEditableContentControl c = d as C1TextEditableContentControl;
            System.Diagnostics.Debug.Assert(c != null);
            c.ChangeVisualStateWatermark(true);
        }

        /// <summary>
        /// Gets or sets the visibility of the highlighted state's
        /// focus cues to outline the edit control.
        /// </summary>
        public Visibility FocusCuesVisibility
        {
            get { return (Visibility)GetValue(FocusCuesVisibilityProperty); }
            set { SetValue(FocusCuesVisibilityProperty, value); }
        }

        /// <summary>
        /// Gets or sets the visibility of the disabled state's
        /// semi-transparency overlay.
        /// </summary>
        public Visibility DisabledCuesVisibility
        {
            get { return (Visibility)GetValue(DisabledCuesVisibilityProperty); }
            set { SetValue(DisabledCuesVisibilityProperty, value); }
        }
		
        /// <summary>
        /// Gets or sets the validation decorator style.
        /// </summary>
        /// <value>The validation decorator style.</value>
        public Style ValidationDecoratorStyle
        {
            get { return (Style)GetValue(ValidationDecoratorStyleProperty); }
            set { SetValue(ValidationDecoratorStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the brush that is used to display the selection background.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public Brush SelectionBackground
        {
            get { return (Brush)GetValue(SelectionBackgroundProperty); }
            set { SetValue(SelectionBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the brush that is used to display the selection foreground.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public Brush SelectionForeground
        {
            get { return (Brush)GetValue(SelectionForegroundProperty); }
            set { SetValue(SelectionForegroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the brush used to display the caret.
        /// </summary>
        public Brush CaretBrush
        {
            get { return (Brush)GetValue(CaretBrushProperty); }
            set { SetValue(CaretBrushProperty, value); }
        }

        /// <summary>
        /// Identifies the TextAlignment dependency property.
        /// </summary>
        public static readonly DependencyProperty TextAlignmentProperty =
                                DependencyProperty.Register("TextAlignment", typeof(TextAlignment),
                                typeof(C1TextEditableContentControl), null);

        /// <summary>
        /// Identifies the Watermark dependency property.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty =
                                DependencyProperty.Register("Watermark", typeof(object),
                                typeof(C1TextEditableContentControl), null);

        /// <summary>
        /// Identifies the IsWatermarked dependency property.
        /// </summary>
        public static readonly DependencyProperty IsWatermarkedProperty =
                                DependencyProperty.Register("IsWatermarked", typeof(bool),
                                typeof(C1TextEditableContentControl),
                                new PropertyMetadata(OnIsWatermarkedPropertyChanged));

        /// <summary>
        /// Identifies the dependency property <see cref="FocusCuesVisibility"/>.
        /// </summary>
        public static readonly DependencyProperty FocusCuesVisibilityProperty =
                                DependencyProperty.Register("FocusCuesVisibility", typeof(Visibility),
                                typeof(C1TextEditableContentControl), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Identifies the dependency property <see cref="DisabledCuesVisibility"/>.
        /// </summary>
        public static readonly DependencyProperty DisabledCuesVisibilityProperty = DependencyProperty.Register("DisabledCuesVisibility", typeof(Visibility),
                typeof(C1TextEditableContentControl), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Identifies the dependency property <see cref="ValidationDecoratorStyle"/>.
        /// </summary>
        public static readonly DependencyProperty ValidationDecoratorStyleProperty =
            DependencyProperty.Register("ValidationDecoratorStyle", typeof(Style),
            typeof(C1TextEditableContentControl), null);

        /// <summary>
        /// Identifies the dependency property <see cref="SelectionBackground"/>.
        /// </summary>
        public static readonly DependencyProperty SelectionBackgroundProperty =
            DependencyProperty.Register("SelectionBackground", typeof(Brush),
            typeof(C1TextEditableContentControl), null);

        /// <summary>
        /// Identifies the dependency property <see cref="SelectionForeground"/>.
        /// </summary>
        public static readonly DependencyProperty SelectionForegroundProperty =
            DependencyProperty.Register("SelectionForeground", typeof(Brush),
            typeof(C1TextEditableContentControl), null);

        /// <summary>
        /// Identifies the dependency property <see cref="CaretBrush"/>.
        /// </summary>
        public static readonly DependencyProperty CaretBrushProperty =
            DependencyProperty.Register("CaretBrush", typeof(Brush),
            typeof(C1TextEditableContentControl), null);

        internal C1TextBoxBase _elementEditControl;
        internal ContentPresenter _elementContentControl;

        /// <summary>
        /// Called after template was applied.
        /// </summary>
        private void OnAfterApplyTemplate()
        {
            EditControl = _elementEditControl;
            ContentControl = _elementContentControl;

            // Pushes the current content into the new edit box and runs it through validation,
            // just as a real content change would.
            OnActualContentChanged(null, ActualContent);
            UpdateVisualState();

            // The edit box caret follows this control's CaretBrush through a binding, so later
            // changes also apply.
            Binding binding = new Binding("CaretBrush") { Source = this };
            _elementEditControl.SetBinding(TextBoxBase.CaretBrushProperty, binding);
        }

        internal void UpdateIsReadOnly()
        {
            if (_elementEditControl == null) return;
            _elementEditControl.IsReadOnly = !this.IsEnabled || this.IsReadOnly;
        }

        internal void UpdateIsWatermarked()
        {
            // The watermark shows only when the cell is not being edited, the drop-down is closed
            // and there is no content at all. An empty string does not count as no content.
            IsWatermarked = !IsInEditMode
                                 && !IsDropDownOpen
                                 && ActualContent == null;            
        }

        private void textBox_KeyUp(object sender, KeyEventArgs e)
        {
            bool keyHandled = false;
            switch (e.Key)
            {
                case Key.Return:
                case Key.Escape:
                    {
                        // Escape always reverts. Return reverts only when ValidateInput rejects
                        // the text. In both cases an empty text is left as it is.
                        if (!OnIsValidInput(_elementEditControl.Text) || e.Key == Key.Escape)
                        {
                            if (!string.IsNullOrEmpty(_elementEditControl.Text)) OnEditCanceled();
                        }
                        keyHandled = true;
                        break;
                    }
            }

            // The host sees KeyUp after the revert. Marking the event handled keeps the control in
            // edit mode, but the key is still consumed.
            if (TextBoxKeyUp != null) TextBoxKeyUp(this, e);

            if (keyHandled)
            {
                if (!e.Handled)
                {
                    IsInEditMode = false;
                }
                e.Handled = true;
            }
        }
        internal void OnTextChanged()
        {
            // Runs the text-changed logic by hand, with the last recorded key, for changes the
            // TextChanged event does not report.
            textBox_TextChanged(null, null);
        }
        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only edits caused by a typed character, Back, Delete, Ctrl+Z or Return are reported
            // through TextEdited. Changes made in code, or before any key was pressed, only
            // refresh the old-text snapshot at the end.
            if (_lastKey != null)
            {
                if (KeyboardUtil.GetKeyString(_lastKey) != null ||
                    _lastKey.Key == Key.Back ||
                    _lastKey.Key == Key.Delete ||
                    (_lastKey.Key == Key.Z &&
                     (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) ||
                    _lastKey.Key == Key.Return)
                {
                    // update editing state
                    if (TextEdited != null)
                    {
                        TextEditedEventArgs tea = new TextEditedEventArgs
                            {
                                LastKey = _lastKey.Key,
                                CurrentText = _elementEditControl.Text,
                                CurrentSelectionStart = _elementEditControl.SelectionStart,
                                NewText = _elementEditControl.Text,
                                NewSelectionStart = _elementEditControl.SelectionStart
                            };

                        TextEdited(this, tea);
                        // Unhook before writing Text so that the assignment below does not
                        // re-enter this handler and raise TextEdited a second time. The handler is
                        // hooked up again after the selection has been restored.
                        _elementEditControl.TextChanged -= textBox_TextChanged;

                        if (!tea.Cancel)
                        {
                            _elementEditControl.Text = tea.NewText;
                            int selectionStart;
                            int selectionLength;
                            // Select from NewSelectionStart to the end of the text. For example,
                            // with text "hello" and NewSelectionStart 2, the selection is (2, 3).
                            // If the start is at or past the end, only a caret at the end is
                            // placed.
                            if (_elementEditControl.Text.Length > tea.NewSelectionStart)
                            {
                                selectionStart = tea.NewSelectionStart;
                                selectionLength = _elementEditControl.Text.Length - selectionStart;
                            }
                            else
                            {
                                selectionStart = _elementEditControl.Text.Length;
                                selectionLength = 0;
                            }

                            _elementEditControl.Select(selectionStart, selectionLength);
                        }
                        else
                        {
                            // When the host cancels, restore the text and selection captured after
                            // the previous change, or the text written by UpdateText.
                            _elementEditControl.Text = _oldText;
                            _elementEditControl.Select(_oldSelectionStart, _oldSelectionLength);
                        }

                        _elementEditControl.TextChanged += textBox_TextChanged;
                    }
                }
            }

            // Snapshot the state after every change, even unreported ones, so that a cancel always
            // goes back one step.
            _oldText = _elementEditControl.Text;
            _oldSelectionStart = _elementEditControl.SelectionStart;
            _oldSelectionLength = _elementEditControl.SelectionLength;
        }
        void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            _lastKey = new C1KeyEventArgs(e);
            if (TextBoxKeyDown != null)
            {
                TextBoxKeyDown(this, e);
            }
            // TextBoxKeyDown handlers see _lastKey with its Args. Afterwards the key is kept but
            // its Args are dropped, so the record outlives this event without holding the routed
            // event data.
            _lastKey = new C1KeyEventArgs(e) { Args = null };
        }

        void textBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the edit box selects all of its text.
            _elementEditControl.Select(0, _elementEditControl.Text.Length);
        }

        void textBox_EditStarted(object sender, EventArgs e)
        {
            // Captures the baseline when editing starts. IsDirty and cancel compare against it.
            _textBeforeEditing = _elementEditControl.Text;
        }

        private void SetCustomDefaultValues()
        {
            this.EditStarted += textBox_EditStarted;
            // The default converter turns between text and values, so leaving edit mode stores a
            // converted value rather than the raw text.
            this.ContentConverter = new StringToObjectConverter(true);
            this.UpdateVisualState();
        }

        private void InitializeEditControlPart()
        {
            this._elementEditControl.GotFocus += textBox_GotFocus;

            // The preview event is used so the key is recorded before the TextBox handles it and
            // raises TextChanged.
            _elementEditControl.PreviewKeyDown += textBox_KeyDown;
            _elementEditControl.BindInputMethodProperties(this);

            _elementEditControl.TextChanged += textBox_TextChanged;
            _elementEditControl.KeyUp += textBox_KeyUp;
            UpdateIsReadOnly();
        }


        /// <summary>
        /// Gets the template child element.
        /// </summary>
        /// <typeparam name="T">Element type.</typeparam>
        /// <param name="childName">Name of the child.</param>
        /// <param name="required">if set to <c>true</c> [required].</param>
        /// <param name="errors">Aggregated reasons if element cannot be created.</param>
        /// <returns>Element.</returns>
        T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
        {
            // Missing or mistyped parts add a reason to errors. The cast then yields null instead
            // of throwing.
            DependencyObject templateChild = this.GetTemplateChild(childName);
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, templateChild, required, ref errors);
            return templateChild as T;
        }

        /// <summary>
        /// Gets the template child resource.
        /// </summary>
        /// <typeparam name="T">Element type.</typeparam>
        /// <param name="root">The root element.</param>
        /// <param name="resourceName">Name of the resource.</param>
        /// <param name="required">if set to <c>true</c> [required].</param>
        /// <param name="errors">Aggregated reasons if element cannot be created.</param>
        /// <returns>Element.</returns>
        static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
        {
            object o = root.Resources[resourceName];
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, o, required, ref errors);
            return o as T;
        }

        static System.Windows.Media.Animation.Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        {
            return GetTemplateChildResource<System.Windows.Media.Animation.Storyboard>(root, resourceName, required, ref errors);
        }

        #endregion Templated parts
    }

    /// <summary>
    /// Data of the <see cref="C1TextEditableContentControl.ValidateInput"/> event.
    /// </summary>
    public class ValidateInputEventArgs : EventArgs
    {
        #region Public Properties

        /// <summary>
        /// Gets an input string.
        /// </summary>
        /// <value>The input.</value>
        public String Input { get; internal set; }

        /// <summary>
        /// Gets or sets whether the input string is valid or not.
        /// </summary>
        /// <value>Is valid input.</value>
        public bool IsValidInput { get; set; }

        #endregion Public Properties
    }

    internal static class CompositeTextUtils
    {
        /// <summary>
        /// Calculates change between to text arrays and returns its location.
        /// </summary>
        /// <param name="oldTextArr"></param>
        /// <param name="newTextArr"></param>
        /// <param name="cursorPosition"></param>
        /// <returns>Text change info.</returns>
        public static TextChangeInfo GetTextChange(IList<string> oldTextArr, IList<string> newTextArr, int cursorPosition)
        {
            TextChangeInfo res = new TextChangeInfo();

            int oldTextSize = oldTextArr.Count;
            int newTextSize = newTextArr.Count;
            int minTextSize = Math.Min(oldTextSize, newTextSize);
            int len = minTextSize;
            for (int i = 0; i < minTextSize; i++)
            {
                if (oldTextArr[i] != newTextArr[i])
                {
                    len = i;
                    break;
                }
            }

            // Both lists are equal, so an all-zero TextChangeInfo is returned.
            if (len == oldTextSize && oldTextSize == newTextSize) return res;

            int cnt2 = 0;
            // The suffix scan runs only when the old list does not end inside the common prefix.
            // If the new list merely appends to the old one, cnt2 stays 0.
            if (len < oldTextSize)
            {
                int i1 = oldTextSize - 1;
                int i2 = newTextSize - 1;
                while (i1 >= 0 && i2 >= 0)
                {
                    if (oldTextArr[i1] == newTextArr[i2])
                        cnt2++;
                    else
                        break;
                    i1--;
                    i2--;
                }
            }

            bool wasFixed = false;
            if (oldTextSize <= newTextSize)
            {
                // Prefix and suffix can overlap when repeated elements match both ways. In that
                // case the suffix is cut back so that no element is counted twice, and the change
                // position is decided by the cursor instead.
                if (len + cnt2 > oldTextSize)
                {
                    wasFixed = true;
                    cnt2 = oldTextSize - len;
                }

                int cntDel = newTextSize - oldTextSize;
                int cnt = oldTextSize - len - cnt2;
                res.Offset = len;
                res.AddedLength = cntDel + cnt;
                res.RemovedLength = cnt;

            }
            else
            {
                // Example: old [a,a,b] and new [a,b] give prefix 1 and suffix 2, which overlap.
                // The suffix is cut to 1, giving AddedLength 0 and RemovedLength 1. The cursor
                // then picks which 'a' was removed.
                if (len + cnt2 > newTextSize)
                {
                    wasFixed = true;
                    cnt2 = newTextSize - len;
                }

                int cntIns = oldTextSize - newTextSize;
                int cnt = oldTextSize - len - cnt2;
                res.Offset = len;
                res.AddedLength = cnt - cntIns;
                res.RemovedLength = cnt;
            }

            if (wasFixed)
            {
                // After an overlap the change is placed just before the cursor. With the cursor at
                // 0 and AddedLength 0, Offset becomes 0. A negative result leaves the prefix-based
                // Offset unchanged.
                int cursorCorrection = cursorPosition - res.AddedLength;
                if (cursorCorrection >= 0) res.Offset = cursorCorrection;
            }

            return res;
        }

        public static IList<string> ConvertToSymbolList(string str)
        {
            var isNullOrEmpty = string.IsNullOrEmpty(str);
            // Null and empty input both give an empty list.
            List<string> res = new List<string>(isNullOrEmpty ? 0 : str.Length);
            if (isNullOrEmpty) return res;

            // Text is split into text elements rather than chars, so surrogate pairs and combining
            // sequences count as one symbol.
            var tee = StringInfo.GetTextElementEnumerator(str);
            while (tee.MoveNext())
                res.Add(tee.GetTextElement());

            return res;
        }

        public static string ConvertSymbolListToString(IList<string> symbols)
        {
            StringBuilder sb = new StringBuilder(symbols.Count);
            foreach (string symbol in symbols)
                sb.Append(symbol);

            return sb.ToString();
        }
    }

    internal class TextChangeInfo
    {
        /// <summary>
        /// Gets or sets the offset of the text change.
        /// </summary>
        /// <value>The offset.</value>
        public int Offset { get; set; }
        /// <summary>
        /// Gets or sets the added length of the text change.
        /// </summary>
        /// <value>The length.</value>
        public int AddedLength { get; set; }

        /// <summary>
        /// Gets or sets the removed length.
        /// </summary>
        /// <value>The length.</value>
        public int RemovedLength { get; set; }
    }

    /// <summary>
    /// Provides data for the <see cref="C1TextEditableContentControl.TextEdited"/> event.
    /// </summary>
    public class TextEditedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the last key.
        /// </summary>
        /// <value>The last key.</value>
        public Key LastKey { get; set; }
        /// <summary>
        /// Gets or sets the current text.
        /// </summary>
        /// <value>The current text.</value>
        public string CurrentText { get; set; }
        /// <summary>
        /// Gets or sets the start of the current selection.
        /// </summary>
        /// <value>The start of the current selection.</value>
        public int CurrentSelectionStart { get; set; }
        /// <summary>
        /// Gets or sets the new text.
        /// </summary>
        /// <value>The new text.</value>
        public string NewText { get; set; }
        /// <summary>
        /// Gets or sets the index of the start of the new selection.
        /// </summary>
        /// <value>The start of the new selection.</value>
        public int NewSelectionStart { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether text editing should be canceled.
        /// </summary>
        /// <value><c>true</c> if canceled; otherwise, <c>false</c>.</value>
        public bool Cancel { get; set; }
    }
}
