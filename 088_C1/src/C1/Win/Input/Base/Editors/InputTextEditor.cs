using CharHelper = global::GrapeCity.Framework.Spread.InputMan.CellType.CharHelper; // 094's built character tests (one copy)
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Automation.Provider;
using System.Windows.Forms;

using C1.Framework;
using C1.Win.Input.Validation;
using C1.Util.Win;
using C1.Win.Input;
using C1.Win.Input.Base.Views;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Base.Editors
{
    /// <summary>
    /// InputTextEditor control.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never), ToolboxItem(false)]
    internal class InputTextEditor : TextEditorBase, IEditorCore
    {
        #region Fields

        private const int WmSetFocus = 0x0007;
        private const int WmGetObject = 0x003D;
        private const int EmGetLineCount = 0x00BA;
        private const int EmReplaceSel = 0x00C2;
        private const int EmLineFromChar = 0x00C9;
        private const int WmKeyDown = 0x0100;
        private const int WmChar = 0x0102;
        private const int WmImeStartComposition = 0x010D;
        private const int WmImeEndComposition = 0x010E;
        private const int WmImeChar = 0x0286;
        private const int WmPaste = 0x0302;
        private const int UiaRootObjectId = -25;

        private Type _dataType = typeof(String);
        private Object _innerValue = DBNull.Value;
        private Object _errorValue = DBNull.Value;
        private Object _lastValue;
        private ITextBoxBaseView _view;
        private bool _tabPressed;
        private int _tabDirection;
        private object _dataSource;
        private String _dataMember = String.Empty;
        private PropertyDescriptor _propertyDescriptor;
        private bool _isFormatAssigned;
        private string _text;
        private CultureInfo _cultureInfo;
        private int _compositionState;
        private bool _trimStart;
        private bool _trimEnd = true;
        private LengthUnit _maxLengthUnit;
        private int _maxLength = 32767;
        private FormatType _formatType;
        private string _customFormat = string.Empty;
        private string _nullText = string.Empty;
        private bool turboMode;
        private bool outMouseSelect;
        private bool selectingText;
        private bool _disableOnNoData;
        private bool _textModified;
        private bool isParsingError;
        private bool _internalModified;
        private bool parsingInProgress;
        private bool _ignoreTextChanged;
        private bool _lastFocusLost = true;
        private readonly KeyboardHandler _keyAssistant;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InputTextEditor"/>
        /// </summary>
        public InputTextEditor()
        {
            _disableOnNoData = true;
            this.AcceptsReturn = false;
            this.Multiline = false;
            _keyAssistant = new KeyboardHandler(this);
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the value indicating whether the key Escape
        /// can cause abandon editing changes.
        /// </summary>
        public bool AcceptsEscape { get; set; } = true;

        void IEditorCore.AttachHost(IEditorHost host)
        {
            AttachHost(host);
        }

        /// <summary>
        /// Attaches the host which owns this editor.
        /// </summary>
        /// <param name="host">The host.</param>
        internal virtual void AttachHost(IEditorHost host)
        {
            Host = host;
        }

        /// <summary>
        /// Gets or sets the value indicating the initial editor state
        /// when editing starts.
        /// </summary>
        public InitialSelection InitialSelection { get; set; }

        /// <summary>
        /// Gets the value indicating the default editor state
        /// when editing starts.
        /// </summary>
        public InitialSelection DefaultInitialSelection
        {
            get { return InitialSelection.SelectAll; }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the empty text can be treated as DBNull.
        /// </summary>
        public bool EmptyAsNull
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the culture which information about culture-specific parsing and formatting to use.
        /// </summary>
        public CultureInfo CultureInfo
        {
            get
            {
                return this._cultureInfo == null ? CultureInfo.CurrentCulture : this._cultureInfo;
            }
            set
            {
                if (this._cultureInfo != value)
                {
                    // Assigning null throws; to go back to the current thread culture a caller has
                    // to pass CultureInfo.CurrentCulture explicitly.
                    this._cultureInfo = value ?? throw new ArgumentNullException("CultureInfo");
                    this.OnCultureInfoChanged(EventArgs.Empty);
                    this.UpdateText();
                }
            }
        }

        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        /// <value></value>
        public object DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                // The old binding is replaced using the current DataMember; clearing the source
                // also clears the member so a stale field name is not reapplied later.
                if (value != _dataSource)
                {
                    setDataBinding(value, _dataMember);
                    if (value == null)
                    {
                        _dataMember = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the actual data member property name.
        /// </summary>
        /// <value></value>
		public string DataMember
        {
            get { return _dataMember; }
            set
            {
                // With no source yet, the member is only stored and is applied when DataSource is
                // set.
                if (_dataSource == null)
                {
                    _dataMember = value;
                    return;
                }
                // If binding to the new member throws, the previous member is rebound, so the
                // control is never left unbound after a bad name.
                string schemaName = _dataMember;
                try
                {
                    this.setDataBinding(_dataSource, value);
                }
                catch (Exception)
                {
                    this.setDataBinding(_dataSource, schemaName);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of data being entered in a <see cref="TextEditorBase"/>.
        /// </summary>
        public virtual Type DataType
        {
            get { return _dataType; }
            set
            {
                if (value == _dataType)
                    return;

                // A switch to typeof(object) keeps the current value as it is; any other type
                // converts both the live value and the value before editing, and that conversion
                // can throw.
                if (!value.Equals(typeof(object)))
                {
                    if (!ValueHelper.IsNullOrDBNull(_innerValue))
                    {
                        // _text is cleared so the next Value read re-parses instead of trusting
                        // text formatted for the old type.
                        _text = null;
                        _innerValue = ObjectExtensions.ConvertValue(_innerValue, value, this.CultureInfo);
                        _errorValue = _innerValue;
                    }

                    if (this.EditMode && !ValueHelper.IsNullOrDBNull(ValueBeforeEdit))
                        ValueBeforeEdit = ObjectExtensions.ConvertValue(ValueBeforeEdit, value, this.CultureInfo);

                    _lastValue = null;
                }

                Host.ErrorInfo.SetDataType(value);
                _dataType = value;

                // Narrower integer types share the Int64 post-validation parser and Single shares
                // the double one; string, Object and Uri are all validated as strings.
                if (value.Equals(typeof(Int32)))
                {
                    Host.PostValidation.SetParser(typeof(Int32), Initialization);
                }
                else if (
                    value.Equals(typeof(Int64)) ||
                    value.Equals(typeof(Byte)) ||
                    value.Equals(typeof(Int16)) ||
                    value.Equals(typeof(SByte)) ||
                    value.Equals(typeof(UInt16)) ||
                    value.Equals(typeof(UInt32)))
                {
                    Host.PostValidation.SetParser(typeof(Int64), Initialization);
                }
                else if (value.Equals(typeof(double)) || value.Equals(typeof(Single)))
                {
                    Host.PostValidation.SetParser(typeof(double), Initialization);
                }
                else if (value.Equals(typeof(string)) || value.Equals(typeof(Object)) || value.Equals(typeof(Uri)))
                {
                    Host.PostValidation.SetParser(typeof(string), Initialization);
                }
                else
                {
                    Host.PostValidation.SetParser(value, Initialization);
                }
                // The host is notified as if editing had been entered, and only then is the text
                // reformatted for the new type.
                Host.HandleEnter(EventArgs.Empty);

                this.UpdateText();
            }
        }

        /// <summary>
        /// Gets or sets the value to be created or retrieved.
        /// </summary>
        /// <remarks>
        /// The value is assigned into the internal variable -
        /// it creates a copy of the new value.
        /// </remarks>
        public virtual object Value
        {
            // While the user is editing, reading Value parses the current text first, so a caller
            // always gets the typed result of what is on screen and not a stale one.
            get
            {
                //when value is modified by user - parse text
                if (EditMode && InternalModified && !parsingInProgress)
                {
                    if (IsDisposed)
                        throw new ObjectDisposedException(GetType().Name);

                    // The guard flag stops re-entry: parsing can raise events whose handlers read
                    // Value again, and without it the getter would recurse.
                    parsingInProgress = true;

                    try
                    {
                        var textBoxText = base.Text;
                        // Parsing runs only when the visible text differs from the last text that
                        // parsed cleanly, so repeated reads of an unchanged box cost nothing.
                        if (_text == null || textBoxText == null || _text != textBoxText)
                        {
                            object parsedValue;
                            var errorInfo = Host.ErrorInfo.Duplicate();
                            var errorReason = ParseContent(out parsedValue, errorInfo);
                            if (errorReason == ErrorReason.None)
                            {
                                // _text is updated only on success, so a failed parse is tried
                                // again on the next read instead of being cached.
                                _text = textBoxText;
                                // When the text parses to null but there was a value before
                                // editing, that value is kept in _lastValue so it can still be
                                // restored later.
                                if (ValueHelper.IsNullOrDBNull(parsedValue) && !ValueHelper.IsNullOrDBNull(ValueBeforeEdit))
                                    _lastValue = ValueBeforeEdit;
                            }
                            else if (errorInfo.ErrorAction == ErrorAction.ThrowException)
                            {
                                // Only the ThrowException action makes the getter throw; for every
                                // other action a parse error is silent here and _innerValue is
                                // returned unchanged.
                                throw new ValidationException(this, errorReason, textBoxText, parsedValue, errorInfo.ErrorMessage, null);
                            }
                        }
                    }
                    finally
                    {
                        parsingInProgress = false;
                    }
                }
                return _innerValue;
            }
            set
            {
                // A null, DBNull or, with EmptyAsNull, an empty-string value all count as a
                // request for DBNull.
                bool wantDBNull =
                    ValueHelper.IsNullOrDBNull(value) ||
                    (EmptyAsNull && value.ToString().Length == 0);

                // While a binding format is assigned, only DBNull may be pushed through this
                // setter; every other value is ignored so it cannot override the formatted
                // binding.
                if (_isFormatAssigned && !wantDBNull)
                    return;


                object newVal = value;
                // The value is converted to DataType before it is compared, so "5" and 5 for an
                // Int32 editor compare as the same value.
                if (!wantDBNull)
                    newVal = this.ChangeType(value);

                bool isValChanged = ValueHelper.AreValuesDifferent(_innerValue, newVal);
                bool wasDBNull = ValueHelper.IsNullOrDBNull(_errorValue);

                // A change is taken when nullness flips, when the reference differs, or when the
                // string forms differ, so a boxed 5 replaced by another boxed 5 still counts as a
                // change.
                if (wantDBNull != wasDBNull ||
                    (!wantDBNull && (newVal != _errorValue || !newVal.ToString().Equals(_errorValue.ToString()))))
                {
                    if (!wantDBNull)
                    {
                        _innerValue = newVal;
                    }
                    else
                    {
                        // Before clearing to DBNull, the old non-null value is saved in _lastValue
                        // so that error handling can fall back to it.
                        if (this.EditMode)
                        {
                            if (!ValueHelper.IsNullOrDBNull(ValueBeforeEdit))
                                _lastValue = ValueBeforeEdit;
                        }
                        else if (!ValueHelper.IsNullOrDBNull(_innerValue))
                        {
                            _lastValue = _innerValue;
                        }

                        _innerValue = DBNull.Value;

                    }

                    _errorValue = _innerValue;

                    // In edit mode the edit is restarted so the text is reformatted with the edit
                    // format and ValueBeforeEdit is reset to the new value.
                    if (EditMode)
                    {
                        StopEditing();
                        StartEditing(true, true);

                        if (isValChanged)
                            OnValueChanged(EventArgs.Empty);
                    }
                    else
                    {
                        // Outside edit mode, assigning an equal value clears the modified flag
                        // before the text is refreshed.
                        if (!isValChanged)
                            InternalModified = false;

                        this.UpdateText();

                        if (isValChanged)
                            OnValueChanged(EventArgs.Empty);
                    }
                    // _text is set last, after the text has been refreshed, so the next Value read
                    // does not parse the text that was just produced.
                    _text = Text;
                    return;
                }
                // we need to update text when formatting how value is shown changes
                if (InternalModified)
                {
                    _innerValue = value;
                    if (EditMode)
                    {
                        StopEditing();
                        StartEditing(true, true);
                    }
                    else
                    {
                        this.UpdateText();
                    }

                    if (isValChanged)
                        OnValueChanged(EventArgs.Empty);
                    _text = Text;

                    if (!isValChanged)
                        InternalModified = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets the value that determines whether the control
        /// has to be disabled in case that bound data source is empty.
        /// </summary>
        public bool DisableOnNoData
        {
            get { return _disableOnNoData; }
            set
            {
                if (_disableOnNoData != value)
                {
                    _disableOnNoData = value;
                    if (Host.Visible && !Host.IsActive)
                    {
                        UpdateDataBindingManager();
                    }
                }
            }
        }
#region EXIT FIELD WITH ARROW PROPERTIES (Yield focus to next control when exit left or right)
        /// <summary>
        /// Gets or sets a value that determine where the control should release focus on other control. 
        /// </summary>
        public ExitOnLeftRightKey ExitOnLeftRightKey { get; set; }
        #endregion EXIT FIELD WITH ARROW PROPERTIES

        /// <summary>
        /// Gets a value determining if an data validation error occured.
        /// </summary>
        public bool ErrorState { get; protected set; }

        /// <summary>
        /// Gets or sets the value indicating whether leading white spaces are trimmed.
        /// </summary>
        public bool TrimStart
        {
            get { return _trimStart; }
            set
            {
                _trimStart = value;
                UpdateText();
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether trailing white spaces are trimmed.
        /// </summary>
        public bool TrimEnd
        {
            get { return _trimEnd; }
            set
            {
                _trimEnd = value;
                UpdateText();
            }
        }

        /// <summary>
        /// Gets or sets the maximum length of text in the control.
        /// </summary>
        public override int MaxLength
        {
            get { return _maxLength; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("MaxLength", Strings.ExceptionMessages.MaxLengthCantBeLess0);

                _maxLength = value;
                maxLengthInternal();
            }
        }

        /// <summary>
        /// Gets or sets the value indicating the maximum length unit.
        /// </summary>
        public LengthUnit MaxLengthUnit
        {
            get { return _maxLengthUnit; }
            set
            {
                _maxLengthUnit = value;
                maxLengthInternal();
            }
        }

        /// <summary>
        /// Gets or sets the value indicating the maximum number of lines in a multiline control.
        /// </summary>
        public int MaxLineCount { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether strings are parsed as case sensitive.
        /// </summary>
        public bool CaseSensitive { get; set; }

        /// <summary>
        /// Gets or sets the value indicating the format used.
        /// </summary>
        public FormatType FormatType
        {
            get { return _formatType; }
            set
            {
                _formatType = value;
                UpdateText();
            }
        }

        /// <summary>
        /// Gets or sets a custom format used when FormatType==CustomFormat.
        /// </summary>
        public string CustomFormat
        {
            get { return _customFormat; }
            set
            {
                _customFormat = value ?? string.Empty;
                UpdateText();
            }
        }

        /// <summary>
        /// Gets or sets the value displayed as the text is empty.
        /// </summary>
        public string NullText
        {
            get { return _nullText; }
            set
            {
                _nullText = value ?? string.Empty;
                UpdateText();
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether control was changed.
        /// </summary>
        /// <remarks><para>Similar to the <c>Modified</c> property in the TextBoxBase,
        /// but the internal logic is slightly different during the data binding.</para>
        /// </remarks>
        public bool InternalModified
        {
            get { return _internalModified; }
            set
            {
                // Both flags are frozen while the text is being changed internally, so
                // programmatic updates never mark the control as user-modified.
                if (!this.InternalTextChanging && _textModified != value)
                    _textModified = value;
                if (!this.InternalTextChanging && _internalModified != value)
                {
                    _internalModified = value;
                    // Clearing the flag also clears the base Modified, which keeps the two flags
                    // in step in that direction.
                    if (!value)
                        Modified = false;
                }
            }
        }

        public bool IsImeCharComposition
        {
            // A non-zero count means WM_IME_CHAR messages have arrived whose matching WM_CHAR has
            // not yet been seen.
            get { return _compositionState != 0; }
        }

        /// <summary>
        /// Get/set the unicode range for editing mask
        /// </summary>
        public CharCategories CharCategories
        {
            get;
            set;
        }

        #endregion Public Properties

        #region Methods

        // Public Methods

        /// <summary>
        /// Signals the object that initialization is starting.
        /// </summary>
        public virtual void BeginInit()
        {
            Initialization = true;

        }

        /// <summary>
        /// Signals the object that initialization is complete.
        /// </summary>
        public virtual void EndInit()
        {
            // A bound editor turns on CausesValidation here, after initialization, so that
            // OnValidating pushes edits into the source.
            Initialization = false;
            if (!ValueHelper.IsNullOrDBNull(_dataSource))
                CausesValidation = true;
            // UpdateText returns early during initialization, so the text is formatted only now,
            // once all properties are set.
            UpdateText();
        }

        /// <summary>
        /// Parses the specified content.
        /// </summary>
        /// <param name="parsedValue">The parsed value.</param>
        /// <param name="errorInfo">The error info.</param>
        /// <returns>
        ///   <see cref="ErrorReason"/>.
        /// </returns>
        public ErrorReason ParseContent(out object parsedValue, ErrorInfo errorInfo)
        {
            return ParseContent(Text, out parsedValue, errorInfo, true);
        }

        /// <summary>
        /// Validates the current text.
        /// </summary>
        public virtual void ValidateText()
        {
            var e = new CancelEventArgs();
            var beforeEdit = ValueBeforeEdit;
            // The cancel state is captured before base validation runs, so the handler can tell a
            // cancel raised by user handlers from one caused by a parse failure.
            var oldcancel = ValidatingText(e);
            ValidatedText(oldcancel, e, beforeEdit);
        }

        /// <summary>
        /// Validates the current text on editing.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected bool ValidatingText(CancelEventArgs e)
        {
            if (!UpdateValueWithCurrentText())
                e.Cancel = true;

            var oldcancel = e.Cancel;
            base.OnValidating(e);
            return oldcancel;
        }

        /// <summary>
        /// Checks if editor should be validated
        /// </summary>
        /// <param name="oldcancel"></param>
        /// <param name="e"></param>
        /// <param name="beforeEdit">The value before edit.</param>
        /// <returns></returns>
        protected void ValidatedText(bool oldcancel, CancelEventArgs e, object beforeEdit)
        {
            // Only a cancel added by Validating handlers is reported here; parse failures were
            // already reported inside UpdateValueWithCurrentText.
            if (e.Cancel && !oldcancel)
            {
                object parsedValue = Value;
                var errorInfo = this.Host.ErrorInfo.Duplicate();
                this.CheckValidationResult(ErrorReason.PrenvoZoationError, ref parsedValue, errorInfo);
            }

            if (e.Cancel)
            {
                // On cancel, the value before editing is restored because the reporting step
                // reassigns Value, which can reset it.
                ValueBeforeEdit = beforeEdit;
            }
            else
            {
                base.OnValidated(System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Performs validation on the text
        /// </summary>
        /// <returns></returns>
        public virtual bool UpdateValueWithCurrentText()
        {
            // A copy of the host error settings is taken so that message changes made during this
            // parse do not leak into the host.
            object parsedValue;
            var errorInfo = this.Host.ErrorInfo.Duplicate();
            ErrorReason errorReason = ParseContent(Text, out parsedValue, errorInfo, true);

            object tmpBeforeEdit;
            bool wasEdited;

            // The loop runs at most twice in practice: once for the parse result, and once more if
            // the data source rejects the value, so that error gets reported through the same
            // path.
            while (true)
            {
                // A false result means the error action reset the text, or focus has to stay; the
                // caller should then cancel validation.
                if (!CheckValidationResult(errorReason, ref parsedValue, errorInfo))
                    return false;

                tmpBeforeEdit = null;
                wasEdited = EditMode;

                if (wasEdited)
                {
                    // The value to restore after editing restarts is picked here: the value before
                    // editing when the text parsed to null, otherwise the last saved value.
                    if (ValueHelper.IsNullOrDBNull(parsedValue) && !ValueHelper.IsNullOrDBNull(ValueBeforeEdit))
                        tmpBeforeEdit = ValueBeforeEdit;
                    else
                        tmpBeforeEdit = _lastValue;

                    // Editing is stopped before the assignment so that the Value setter takes its
                    // non-edit path and does not restart editing itself.
                    StopEditing();
                }

                try
                {
                    //set value (with InternalModified false)
                    if (!Object.Equals(Value, parsedValue))
                    {
                        Value = parsedValue;
                    }
                    break;
                }
                catch (DataSourceException dsex)
                {
                    if (wasEdited)
                    {
                        _lastValue = tmpBeforeEdit;
                        StartEditing(true, true);
                        InternalModified = true;
                    }

                    errorReason = ErrorReason.DataSourceError;
                    parsedValue = dsex.Value;
                    errorInfo = this.Host.ErrorInfo.Duplicate();
                    // The host message takes priority; the exception text is used only when no
                    // message was configured.
                    if (string.IsNullOrEmpty(errorInfo.ErrorMessage))
                    {
                        errorInfo.ErrorMessage = dsex.Message;
                    }
                    errorInfo.InnerException = dsex.InnerException;
                }
            }

            if (wasEdited)
            {
                _lastValue = tmpBeforeEdit;
                // Editing resumes without touching ValueBeforeEdit; Modified is cleared only if
                // the assignment left the control unmodified.
                StartEditing(!InternalModified, false);
            }

            return true;
        }

        /// <summary>
        /// Checks if the given reason is an error.
        /// </summary>
        /// <param name="reason">The reason for the error.</param>
        /// <param name="parsedValue">The result of the failed Parse.</param>
        /// <param name="errorInfo">The error info.</param>
        /// <returns><c>true</c>, if no reset when error.</returns>
        public bool CheckValidationResult(ErrorReason reason, ref object parsedValue, ErrorInfo errorInfo)
        {
            // The error flag is reset on every call and set again only when an error provider is
            // showing a marker.
            ErrorState = false;
            // A null errorInfo falls back to a copy of the host settings; that copy is local to
            // this call.
            if (errorInfo == null)
            {
                errorInfo = Host.ErrorInfo.Duplicate();
            }
            var errorIndicator = errorInfo.ProviderHelper;
            if (reason == ErrorReason.None)
            {
                if (errorIndicator.HasProvider)
                    errorIndicator.SetError(this, string.Empty);

                return true;
            }

            if (string.IsNullOrEmpty(errorInfo.ErrorMessage))
            {
                errorInfo.ErrorMessage = string.Format(CultureInfo.CurrentCulture,
                    Strings.ExceptionMessages.ValidationError, reason);
            }

            var e = new ValidationErrorEventArgs(reason, Text, parsedValue, errorInfo);
            Host.HandleValidationError(e);

            // The short sleep keeps the beep audible before a message box or a focus change can
            // cut it off.
            if (errorInfo.BeepOnError)
            {
                Win32.MessageBeep(-1);
                Thread.Sleep(200);
            }

            if (errorIndicator.HasProvider)
            {
                errorIndicator.SetError(this, errorInfo.ErrorMessage);
                ErrorState = true;
            }

            if (errorInfo.ShowErrorMessage)
            {
                string caption = errorInfo.ErrorMessageCaption;
                if (caption.Length == 0)
                    caption = Strings.ExceptionMessages.ValidatonErrorCaption;

                MessageBox.Show(errorInfo.ErrorMessage, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // ResetValue returns false without touching Value; the caller treats that as a failure.
            if (errorInfo.ErrorAction == ErrorAction.ResetValue)
                return false;

            if (errorInfo.ErrorAction == ErrorAction.ThrowException)
            {
                throw new ValidationException(this, e.Reason, e.Text, e.Value,
                    errorInfo.ErrorMessage, errorInfo.InnerException);
            }

            // Outside edit mode, or when focus may be lost, only the out parameter is replaced,
            // with ValueOnError or the value before editing, and the result counts as success.
            if (!EditMode || errorInfo.CanLoseFocus)
            {
                if (errorInfo.ErrorAction == ErrorAction.SetValueOnError)
                {
                    parsedValue = errorInfo.ValueOnError;
                }
                else
                {
                    parsedValue = ValueBeforeEdit;
                }

                return true;
            }

            // Assigning Value can restart editing and overwrite ValueBeforeEdit, so the old one is
            // saved and put back afterwards.
            var oldValueBeforeEdit = ValueBeforeEdit;

            // using Value does not set the ValueBeforeEdit
            // this helps when user sets ValueBeforeEdit
            if (errorInfo.ErrorAction == ErrorAction.SetValueOnError)
            {
                Value = errorInfo.ValueOnError;
            }
            else
            {
                Value = ValueBeforeEdit;
            }

            ValueBeforeEdit = oldValueBeforeEdit;
            // The whole text is selected so the user can retype after the value has been reverted.
            Select(0, Text.Length);
            return false;
        }

        public void UpdateDataBinding(CollectionChangeEventArgs e)
        {
            // When a binding is removed, the handlers are detached from its manager; handlers were
            // only attached while the host was inactive, which is the same condition checked here.
            if (e.Action == CollectionChangeAction.Remove)
            {
                if (e.Element is Binding actualBinding)
                {
                    var oldManager = actualBinding.BindingManagerBase;

                    if (!Host.IsActive && oldManager != null)
                    {
                        if (oldManager is CurrencyManager currencyManager)
                        {
                            currencyManager.ItemChanged -= new ItemChangedEventHandler(OnDataSourceChanged);
                        }
                        else
                        {
                            oldManager.PositionChanged -= new EventHandler(OnListPositionChanged);
                        }
                    }
                }
            }

            // The cached descriptor is dropped because the bound property may have changed.
            _propertyDescriptor = null;


            Binding valueDataBinding = Host.DataBindings["Value"];

            if (valueDataBinding != null)
            {
                // The collection event is shared by all bindings of the host; only changes to the
                // Value binding are acted on here.
                if (e.Element != null && !e.Element.Equals(valueDataBinding))
                {
                    // event has been generated due to a change in some other control's binding so
                    // do nothing
                    return;
                }

                // An active host marks the format as assigned, which makes the Value setter reject
                // non-null values, and the data type is taken from the bound property.
                _isFormatAssigned = Host.IsActive;
                _dataSource = valueDataBinding.DataSource;
                _dataMember = valueDataBinding.BindingMemberInfo.BindingMember;

                BindingManagerBase dataBindingManager = this.UpdateDataBindingManager();
                if (dataBindingManager != null)
                {
                    if (!Host.IsActive)
                    {
                        //link manager to item events so we can handle further changes
                        RegisterBindingManager(dataBindingManager);
                    }
                    else
                    {
                        if (PropertyDescriptor != null)
                        {
                            UpdateDataType(PropertyDescriptor.PropertyType);
                        }
                    }
                }
            }
            else
            {
                _isFormatAssigned = false;
                _dataMember = "";
            }
        }

        /// <summary>
        /// Updates the text of this control.
        /// </summary>
        public virtual void UpdateText()
        {
            // UpdateText does nothing during initialization; EndInit calls it once initialization
            // is done.
            if (Initialization)
                return;

            var oldState = this.InternalTextChanging;
            this.InternalTextChanging = true;

            try
            {
                var formattedString = EditMode
                    ? this.Host.EditFormat.Format(_innerValue)
                    : this.Host.DisplayFormat.Format(_innerValue);

                // A lone "-" typed at the start of a negative number is kept, because formatting
                // its value would replace it with "0" and break the typing.
                if (formattedString != Text)
                {
                    // don't replace a lone minus sign with zero
                    if (!(Text == "-" && formattedString == "0"))
                    {
                        base.Text = formattedString;
                    }
                }
            }
            finally
            {
                InternalTextChanging = oldState;
            }
        }

        /// <summary>
        /// Mark control so focus is moved to the next or previous control
        /// on next protexted change of Focus.
        /// </summary>
        /// <param name="forward">The value is true if control should move focus forward, false otherwise.</param>
        /// <param name="postpone">The value is true if focus move should be postponed by control, false otherwise.</param>
        public void TabToNextControl(bool forward, bool postpone)
        {
            // A postponed move only records the direction, as +1 or -1; no focus change happens
            // here.
            if (postpone)
            {
                _tabDirection = forward ? +1 : -1;
            }
            else
            {
                ProcessDialogKey(Keys.Tab | (forward ? Keys.None : Keys.Shift));
            }
        }

        /// <summary>
        /// Updates the binding when the visible state has changed.
        /// </summary>
        public void VisibleStateUpdated()
        {
            if (Visible && !DesignMode)
            {
                BindingManagerBase manager = this.UpdateDataBindingManager();
                if (manager != null)
                    RegisterBindingManager(manager);
            }
        }

        /// <summary>
        /// Updates the text selection.
        /// </summary>
        public virtual void UpdateSelection()
        {
            if (!string.IsNullOrEmpty(Text))
            {
                switch (this.InitialSelection)
                {
                    case InitialSelection.SelectAll:
                        SelectAll();
                        break;
                    case InitialSelection.CaretAtStart:
                        // In right-to-left layout the visual start is the end of the string, so
                        // the caret indexes are swapped.
                        if (RightToLeft != RightToLeft.Yes)
                            Select(0, 0);
                        else
                            Select(Text.Length, 0);
                        break;
                    case InitialSelection.CaretAtEnd:
                        if (RightToLeft != RightToLeft.Yes)
                            Select(Text.Length, 0);
                        else
                            Select(0, 0);
                        break;
                    case InitialSelection.Default:
                        // no selection processing.
                        break;
                }


                if (Multiline && this.InitialSelection != InitialSelection.Default)
                    ScrollToCaret();
            }
        }

        /// <summary>
        /// Initializes the editor.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="attrs">The attributes.</param>
        public void Initialize(object value, IDictionary attrs)
        {
            AutoSize = false;
            TabStop = false;

            if (attrs.Contains("AcceptEscape"))
                AcceptsEscape = (bool)attrs["AcceptEscape"];

            if (attrs.Contains("AcceptReturn"))
                AcceptsReturn = (bool)attrs["AcceptReturn"];

            if (attrs.Contains("AcceptTab"))
                AcceptsTab = (bool)attrs["AcceptTab"];

            // DataType is applied before the format and the value, so the value assigned at the
            // end is converted to the right type.
            if (attrs.Contains("DataType"))
                this.DataType = (Type)attrs["DataType"];

            if (attrs.Contains("Format"))
            {
                CustomFormat = (string)attrs["Format"];
                // An empty format falls back to the default format unless the format is supplied
                // by event.
                if (CustomFormat != null && CustomFormat.Length > 0)
                    FormatType = FormatType.CustomFormat;
                else if (FormatType != FormatType.UseEvent)
                    FormatType = FormatType.DefaultFormat;
            }

            if (attrs.Contains("MaxLength"))
                MaxLength = (int)attrs["MaxLength"];

            if (attrs.Contains("ReadOnly"))
                ReadOnly = (bool)attrs["ReadOnly"];

            if (attrs.Contains("WordWrap"))
                WordWrap = (bool)attrs["WordWrap"];

            if (attrs.Contains("EmptyAsNull"))
            {
                EmptyAsNull = (bool)attrs["EmptyAsNull"];
            }

            InitialSelection = InitialSelection.CaretAtEnd;

            // This flag makes KeyPress swallow the Enter, Tab and Esc characters that end an edit,
            // so they do not beep.
            _tabPressed = true;
            this.Value = value;
        }

        /// <summary>
        /// Handles the finish edit.
        /// </summary>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        /// <returns><c>true</c> if edit shoud be ended.</returns>
        public bool HandleFinishEdit(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Tab:
                    if (!AcceptsTab)
                    {
                        return true;
                    }
                    else if (e.Modifiers == Keys.None)
                    {
                        // Tab stays inside the text only while the caret can still move; a fully
                        // selected text always ends the edit.
                        return !CanGoRight(true, true);
                    }
                    else
                    {
                        return e.Modifiers != Keys.Shift || !CanGoLeft(true, true);
                    }
                case Keys.PageDown:
                case Keys.PageUp:
                    return true;
                case Keys.Enter:
                    // In a multiline box, Ctrl+Enter and Shift+Enter are kept as line breaks;
                    // every other Enter ends the edit.
                    return !Multiline || ((e.Modifiers != Keys.Control) && e.Modifiers != Keys.Shift);
                case Keys.Escape:
                    return true;
                case Keys.Left:
                    return !e.Shift && !CanGoLeft(false, false);
                case Keys.Right:
                    return !e.Shift && !CanGoRight(false, false);
                case Keys.Up:
                    if (!Multiline)
                    {
                        // When an up/down button is visible, the arrow keys spin the value instead
                        // of ending the edit.
                        if (this.View.ButtonsSettings.UpDownButton.Visible)
                            return false;
                        return true;
                    }
                    // Up ends the edit only from the first line; EM_LINEFROMCHAR returns the
                    // zero-based line holding the caret.
                    return (Win32.SendMessage(this.Handle,
                        EmLineFromChar, (IntPtr)this.SelectionStart, IntPtr.Zero).ToInt32() == 0);
                case Keys.Down:
                    if (!Multiline)
                    {
                        if (this.View.ButtonsSettings.UpDownButton.Visible)
                            return false;
                        return true;
                    }
                    // Down ends the edit only from the last line; for example, with 3 lines the
                    // caret must be on line 2.
                    return (Win32.SendMessage(this.Handle, EmLineFromChar,
                        (IntPtr)this.SelectionStart, IntPtr.Zero).ToInt32() >= this.GetLineCount() - 1);
                default:
                    return false;
            }
        }

        // Private Methods

        private void OnDataSourceChanged(object sender, ItemChangedEventArgs e)
        {
            UpdateDataBindingManager();
        }

        private void OnListPositionChanged(Object sender, EventArgs e)
        {
            UpdateDataBindingManager();
        }

        // Protected Methods

        /// <summary>
        /// Gets or sets the direction of a postponed focus move.
        /// </summary>
        protected int TabDirection
        {
            get { return _tabDirection; }
            set { _tabDirection = value; }
        }

        /// <summary>
        /// Protected member that signal custom editor if it is initializing.
        /// </summary>
        protected bool Initialization
        {
            private set;
            get;
        }

        /// <summary>
        /// Form object of editor.
        /// </summary>
        private ITextBoxBaseView View
        {
            //after control creation this object will not change
            get
            {
                // The view is read from Tag once and cached, so a later change to Tag does not
                // switch views.
                if (_view == null)
                    _view = Tag as ITextBoxBaseView;

                return _view;
            }
        }

        /// <summary>
        /// Gets the host which owns this editor.
        /// </summary>
        internal IEditorHost Host
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the value that determines whether the control
        /// was disabled because the bound data source is empty.
        /// </summary>
        protected bool DisabledAfterBinding { get; set; }

        /// <summary>
        /// Protected member that signal custom editor if it is edited.
        /// </summary>
        protected virtual bool EditMode { get; private set; }

        /// <summary>
        /// Protected member that contains last edited value of the editor.
        /// </summary>
        protected object ValueBeforeEdit { get; set; }

        /// <summary>
        /// Gets the PropertyDescriptor of the bound property.
        /// </summary>
        private PropertyDescriptor PropertyDescriptor
        {
            get
            {
                // The descriptor is looked up lazily, and only when the Value binding uses a
                // CurrencyManager; it stays null otherwise.
                if (_propertyDescriptor == null)
                {
                    Binding valueBinding = this.Host.DataBindings["Value"];
                    if (valueBinding != null
                        && valueBinding.BindingManagerBase is CurrencyManager bindingManagerBase)
                    {
                        PropertyDescriptorCollection propertyCollection = bindingManagerBase.GetItemProperties();
                        _propertyDescriptor = propertyCollection[valueBinding.BindingMemberInfo.BindingField];
                    }
                }
                return _propertyDescriptor;
            }
        }

        /// <summary>
        /// Indicator that TextBox text is changing.
        /// Means that event generated by base class is
        /// not for user generated events.
        /// </summary>
        protected internal bool InternalTextChanging
        {
            get;
            set;
        }

        /// <summary>
        /// Allows the control to derived control
        /// to show data in it's own way while
        /// the editor is edited.
        /// </summary>
        /// <param name="value">New proposed value.</param>
        public virtual void SetProposedValue(object value)
        {
            // Outside edit mode a proposed value is ignored.
            if (EditMode)
            {
                var lastEditValue = ValueBeforeEdit;
                var lastChangeState = InternalTextChanging;
                // The value is set with internal text changes flagged, so the assignment does not
                // mark the control as modified by the user.
                InternalTextChanging = true;

                try
                {
                    Value = value;
                }
                finally
                {
                    // The value before editing is restored so that Esc still reverts to what was
                    // there before editing began.
                    ValueBeforeEdit = lastEditValue; //restore value before BeginEdit
                    InternalTextChanging = lastChangeState;
                }

                // avoid Modified unless something has actually changed
                if (!Object.Equals(lastEditValue, _innerValue))
                    Modified = true;
            }
        }

        /// <summary>
        /// makes it able to pass it to decived class
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can go left]; otherwise, <c>false</c>.
        /// </returns>
        protected virtual bool CanGoLeft(bool tab, bool endWhenAllSelected)
        {
            // When the whole text is selected, the result depends only on endWhenAllSelected; for
            // Tab (endWhenAllSelected true) this ends the edit.
            if (SelectionLength > 0 && SelectionLength == TextLength)
            {
                return !endWhenAllSelected;
            }
            // Tab never moves within the text; an arrow key can move while the caret is past the
            // start or a selection can collapse.
            return !tab && (SelectionStart > 0 || SelectionLength > 0);
        }

        /// <summary>
        /// Describes how control should move control based on current state of TextEditor.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can go right]; otherwise, <c>false</c>.
        /// </returns>
        protected virtual bool CanGoRight(bool tab, bool endWhenAllSelected)
        {
            if (SelectionLength > 0 && SelectionLength == TextLength)
            {
                return !endWhenAllSelected;
            }
            return !tab && (SelectionStart < TextLength || SelectionLength > 0);
        }

        /// <summary>
        /// Starts the editing.
        /// </summary>
        protected virtual void StartEditing(bool clearModified = true, bool updateValueBeforeEdit = true)
        {
            // This call is idempotent: it does nothing if already editing or if the control is
            // read-only.
            if (!EditMode && !ReadOnly)
            {
                if (updateValueBeforeEdit)
                    ValueBeforeEdit = _innerValue;
                EditMode = true;

                var oldState = this.InternalTextChanging;
                this.InternalTextChanging = true;

                try
                {
                    // A derived UpdateValue may refresh the text itself; otherwise the value is
                    // reformatted with the edit format.
                    if (!UpdateValue())
                    {
                        UpdateText();
                    }
                }
                finally
                {
                    this.InternalTextChanging = oldState;
                }

                if (clearModified)
                    Modified = false;
            }
        }

        /// <summary>
        /// Gets the inner value.
        /// </summary>
        protected object GetInnerValue()
        {
            return _innerValue;
        }

        /// <summary>
        /// Changes the type of the value according to the internal data type.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected object ChangeType(object value)
        {
            if (value == null)
                return null;
            // Values already of DataType, or any value when DataType is object, pass through
            // unchanged.
            if (value.GetType() == DataType || DataType == typeof(object))
                return value;

            // For a string editor with a non-standard format, the value is stored as its formatted
            // text rather than as a converted value.
            if (DataType == typeof(String) && this.FormatType != FormatType.DefaultFormat)
            {
                if (this.EditMode)
                    return this.Host.EditFormat.Format(value);

                return this.Host.DisplayFormat.Format(value);
            }

            return ObjectExtensions.ConvertValue(value, DataType, this.CultureInfo);
        }

        private void DoGotFocus()
        {
            _lastFocusLost = false;
            StartEditing(false, true);
            // After a parse error the modified flag is kept, so Esc still sees the pending edit
            // when focus comes back.
            if (isParsingError == false)
            {
                _textModified = false;
            }
            isParsingError = false;
            UpdateSelection();
        }

        private void DoLostFocus()
        {
            StopEditing();
            UpdateText();
            ErrorState = false;
        }

        private void setDataBinding(object dataSource, string dataMember)
        {
            _propertyDescriptor = null;

            Binding valueBinding = Host.DataBindings["Value"];

            if (valueBinding != null)
            {
                Host.DataBindings.Remove(valueBinding);
            }

            // A binding is created only when both the source and the member are set; otherwise the
            // source is just stored, unbound.
            if (!ValueHelper.IsNullOrDBNull(dataSource) && !string.IsNullOrEmpty(dataMember))
            {
                Host.DataBindings.Add(new Binding("Value", dataSource, dataMember));
                UpdateDataBindingManager();
                return;
            }

            _dataSource = dataSource;
        }

        /// <summary>
        /// Internally determines the value of MaxLength property.
        /// </summary>
        private void maxLengthInternal()
        {
            int internalMaxLength = MaxLength;
            // In byte units each full-width character uses one extra unit of the limit. For
            // example, with a limit of 10 and 3 full-width characters, the box limit becomes 7.
            // The count stops at 2 so the limit never drops below that.
            if (MaxLengthUnit == LengthUnit.Byte)
            {
                var text = Text;
                for (int i = 0; i < text.Length; i++)
                {
                    if (CharHelper.IsFullWidth(text[i]))
                        internalMaxLength--;
                    if (internalMaxLength < 2)
                        break;
                }
            }

            base.MaxLength = internalMaxLength;
        }

        /// <summary>
        /// Registers the binding manager.
        /// </summary>
        /// <param name="bindingManagerBase">The binding manager base.</param>
        private void RegisterBindingManager(BindingManagerBase bindingManagerBase)
        {
            var manager = bindingManagerBase as System.Windows.Forms.CurrencyManager;
            if (manager != null)
            {
                // The handler is removed and then added again so that repeated registration never
                // subscribes twice.
                manager.ItemChanged -= new ItemChangedEventHandler(OnDataSourceChanged);
                manager.ItemChanged += new ItemChangedEventHandler(OnDataSourceChanged);
            }
            else
            {
                bindingManagerBase.PositionChanged -= new EventHandler(OnListPositionChanged);
                bindingManagerBase.PositionChanged += new EventHandler(OnListPositionChanged);
            }
        }

        /// <summary>
        /// Updates the data binding manager. Disables/enables the control
        /// according to the given data base manager.
        /// </summary>
        /// <returns>Binding manager or null if there is no binding.</returns>
        private BindingManagerBase UpdateDataBindingManager()
        {
            Binding valueBinding = Host.DataBindings["Value"];
            if (valueBinding != null)
            {
                BindingManagerBase manager = valueBinding.BindingManagerBase;
                if (manager != null)
                {
                    bool enabled = Host.Enabled;
                    // An empty list or no current row disables the host, but only when the control
                    // did the disabling; re-enabling applies only if it did, so a host disabled by
                    // the user stays disabled.
                    if (DisableOnNoData && (manager.Count == 0 || manager.Position == -1) && !Host.IsActive)
                    {
                        if (enabled)
                        {
                            DisabledAfterBinding = true;
                            Host.Enabled = false;
                        }
                    }
                    else if (!enabled && DisabledAfterBinding)
                    {
                        DisabledAfterBinding = false;
                        Host.Enabled = true;
                    }
                    return manager;
                }
            }

            return null;
        }

        private void BeginInternalSelect()
        {
            turboMode = true;
            outMouseSelect = false;
        }

        private void EndInternalSelect()
        {
            turboMode = false;
            // Value changes raised while a key press was being processed are collected and
            // reported once here, when that processing ends.
            if (outMouseSelect)
                OnValueChanged(EventArgs.Empty);
        }

        private bool CheckMaxLineCount()
        {
            // A MaxLineCount of zero means there is no line limit.
            if (MaxLineCount == 0)
                return false;
            return (Lines.Length >= MaxLineCount);
        }

        /// <summary>
        /// Occurs when the <c>CultureInfo</c> property value is changed.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCultureInfoChanged(EventArgs e)
        {
        }

        /// <summary>
        /// Occurs when the value that is saved by control has been changed.
        /// </summary>
        protected virtual void OnValueChanged(EventArgs e)
        {
            outMouseSelect = true;
            // The guard prevents re-entry through the host's leave handler; in turbo mode only the
            // flag is set, and the change is reported later.
            if (!selectingText && turboMode == false)
            {
                selectingText = true;
                Host.HandleLeave(e);
                selectingText = false;
            }
        }

        /// <summary>
        /// Updates the data type of the binding.
        /// </summary>
        /// <param name="propertyType">Type of the property.</param>
        protected virtual void UpdateDataType(Type propertyType)
        {
            try
            {
                // If changing the type fails because the current value will not convert, the value
                // is cleared and the type is applied again.
                DataType = propertyType;
            }
            catch (Exception)
            {
                Value = DBNull.Value;
                DataType = propertyType;
            }
        }

        /// <summary>
        /// Inits the empty and reset param flags.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="empty">if set to <c>true</c> [empty].</param>
        /// <returns></returns>
        protected virtual (bool empty, bool resetText, ErrorReason error) InitEmptyAndReset(
            string text, bool empty, bool setDbNull)
        {
            // we want empty to be true also if after trimming text became empty.
            // only if setDbNull is true, since setting to empty string does not have effect.
            empty |= setDbNull && (TrimStart || TrimEnd) && text.TrimEnd().Length == 0;
            return (empty, false, ErrorReason.None);
        }

        /// <summary>
        /// Determines whether is using InputMask default parsing.
        /// </summary>
        protected virtual bool IsDefaultPasing()
        {
            return true;
        }

        /// <summary>
        /// Handles the data parsing when derived classes overrides it.
        /// </summary>
        /// <param name="parsedValue">The parsed value.</param>
        /// <param name="errorInfo">The error info.</param>
        /// <param name="raiseEvents">if set to <c>true</c> events are raised.</param>
        /// <returns>
        ///   <see cref="ErrorReason"/>.
        /// </returns>
        protected virtual (bool handled, ErrorReason errorReason) TypedParsing(ref object parsedValue, ErrorInfo errorInfo, bool raiseEvents)
        {
            return (false, ErrorReason.None);
        }

        /// <summary>
        /// parse the specified text.
        /// </summary>
        /// <param name="text">text to parse.</param>
        /// <param name="parsedValue">The result.</param>
        /// <param name="errorInfo">The error info.</param>
        /// <param name="raiseEvents">if set to <c>true</c> [raise events].</param>
        /// <returns>
        /// Return false when there is parse error.
        /// </returns>
        protected virtual ErrorReason ParseContent(string text, out object parsedValue, ErrorInfo errorInfo, bool raiseEvents = true)
        {
            if (Host.IsLoaded)
                throw new ObjectDisposedException(Host.GetType().Name);

            parsedValue = null;
            // A text that becomes empty after trimming counts as empty only when empty-as-null is
            // on.
            bool emptyAsNull = Host.ParseInfo.EmptyAsNull;
            bool isEmpty = string.IsNullOrEmpty(text);

            var (empty, resetText, error) = InitEmptyAndReset(text, isEmpty, emptyAsNull);
            if (error != ErrorReason.None)
                return error;

            // Empty text gives DBNull when empty-as-null is on, or the value before editing when
            // the derived class asks for a reset.
            if (empty && (emptyAsNull || resetText))
            {
                if (emptyAsNull)
                {
                    parsedValue = DBNull.Value;
                }
                else
                {
                    parsedValue = ValueBeforeEdit;
                }
            }
            else if (IsDefaultPasing())
            {
                // A text matching the configured null text parses to DBNull without running
                // pre-validation.
                if (Host.ParseInfo.IsTextDbNull(text, CultureInfo))
                {
                    parsedValue = DBNull.Value;
                }
                else
                {
                    // The error message is switched at each stage so that a failure reports the
                    // message of the validator that failed.
                    errorInfo.ErrorMessage = Host.PrenvoZoation.ErrorMessage;
                    if (raiseEvents && !Host.PrenvoZoation.Validate(text, errorInfo))
                        return ErrorReason.PrenvoZoationError;

                    errorInfo.ErrorMessage = Host.ParseInfo.ErrorMessage;
                    try
                    {
                        Type dataType = this.DataType;
                        text = ParseTypedContent(dataType, text);

                        if (!Host.ParseInfo.Parse(text, dataType, out parsedValue, errorInfo))
                            return ErrorReason.ParsingError;
                    }
                    catch (FormatException fef)
                    {
                        errorInfo.ErrorMessage = fef.Message;
                        return ErrorReason.ParsingError;
                    }
                    catch (InvalidCastException ice)
                    {
                        // A cast failure appends its reason to the parse message, for example
                        // "Invalid value (Specified cast is not valid)".
                        errorInfo.ErrorMessage = errorInfo.ErrorMessage + " (" + ice.Message + ")";
                        return ErrorReason.ParsingError;
                    }
                }
            }
            else
            {
                // When a derived class does not handle the parse, parsedValue is still null, and
                // that null goes on to post-validation.
                var (handled, errorReason) = TypedParsing(ref parsedValue, errorInfo, raiseEvents);
                if (handled)
                    return errorReason;
            }

            errorInfo.ErrorMessage = Host.PostValidation.ErrorMessage;
            if (raiseEvents && !Host.PostValidation.Validate(parsedValue, errorInfo))
                return ErrorReason.PostValidationError;

            return ErrorReason.None;
        }

        /// <summary>
        /// Parses content according to data type.
        /// </summary>
        /// <param name="dataType">The data type.</param>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        protected virtual string ParseTypedContent(Type dataType, string text)
        {
            if (dataType.Equals(typeof(DateTime)) && this.Host.ParseInfo.FormatType == FormatType.CustomFormat)
            {
                // positional parsing uses the raw text
                return base.Text;
            }

            return text;
        }

        /// <summary>
        /// Stops the editing.
        /// </summary>
        protected virtual void StopEditing()
        {
            EditMode = false;
        }

        /// <summary>
        /// Updates the internal value using text when it is possible.
        /// Used before the editing has been stopped.
        /// </summary>
        /// <returns></returns>
        protected virtual bool UpdateValue()
        {
            return false;
        }

        /// <summary>
        /// Determines whether should hadnle escape is shown.
        /// </summary>
        protected virtual bool ShouldHandleEscape()
        {
            return true;
        }

        /// <summary>
        /// Processes key selectors before key down event occures.
        /// </summary>
        /// <param name="e">The keyDown event args.</param>
        protected virtual void ProcessKeyDown(KeyEventArgs e)
        {
            if (e.Handled)
                return;

            // Spin and button shortcuts are ignored on read-only controls.
            if (!e.Handled && !ReadOnly)
            {
                var buttons = View.ButtonsSettings;
                bool upDownVisible = buttons.UpDownButton.Visible;
                bool modalVisible = buttons.ModalButton.Visible;
                bool customVisible = buttons.CustomButton.Visible;

                bool upDownButton = buttons.UpDownButton.InterceptKeys;

                if (upDownButton && upDownVisible)
                {
                    if (e.KeyData == Keys.Up)
                    {
                        Host.HandleUpDownClick(new UpDownButtonClickEventArgs(1, false));

                        e.Handled = true;
                    }
                    else if (e.KeyData == Keys.Down)
                    {
                        Host.HandleUpDownClick(new UpDownButtonClickEventArgs(-1, false));

                        e.Handled = true;
                    }
                }
                // When spin keys are not intercepted, Up and Down are left to the box and skip the
                // exit-on-arrow handling and the keyboard handler.
                if ((!upDownButton) && upDownVisible)
                {
                    if (e.KeyData == Keys.Up || e.KeyData == Keys.Down)
                    {
                        return;
                    }
                }

                if (modalVisible && e.KeyData == (Keys.Control | Keys.Enter))
                {
                    Host.HandleValueChanged(EventArgs.Empty);

                    e.Handled = true;
                }

                if (customVisible && e.KeyData == (Keys.Control | Keys.Alt | Keys.Enter))
                {
                    Host.HandleTextChanged(EventArgs.Empty);

                    e.Handled = true;
                }
            }


            if (!e.Handled && !IsDisposed)
            {
                // Left exits only when the caret is at position 0 with nothing selected; Right
                // exits at the end of the text even when text is selected.
                if (e.KeyCode == Keys.Left && SelectionStart == 0 && SelectionLength == 0)
                {
                    // return focus to another control when Left selection start is 0 
                    if (ExitOnLeftRightKey == ExitOnLeftRightKey.Both || ExitOnLeftRightKey == ExitOnLeftRightKey.Left)
                    {
                        TabToNextControl(false, false);
                        e.Handled = true;
                        return;
                    }
                }
                if (e.KeyCode == Keys.Right && SelectionStart == Text.Length)
                {
                    // return focus to another control when Right selection start is last character position
                    if (ExitOnLeftRightKey == ExitOnLeftRightKey.Both || ExitOnLeftRightKey == ExitOnLeftRightKey.Right)
                    {
                        TabToNextControl(true, false);
                        e.Handled = true;
                    }
                }
                if (e.Handled)
                    return;

                _keyAssistant.ProcessKeyDown(e);
            }
        }

        /// <summary>
        /// Processes key selectors before key press event occures.
        /// </summary>
        /// <param name="e">The keyPress event args.</param>
        protected virtual void ProcessKeyPress(KeyPressEventArgs e)
        {
            // positive value or 0 indicates there are some input size left
            // negative value means the input size has been exceeded
            int freeInputSize = MaxLength - SelectionLength;

            if (MaxLengthUnit == LengthUnit.Byte && (freeInputSize
                - TextWidthHelper.GetStringWidth(Text) == 1) && TextWidthHelper.IsFullWidthChar(e.KeyChar))
            {
                e.Handled = true;
                return;
            }

            if (!e.Handled)
            {
                switch (e.KeyChar)
                {
                    case (char)1: // Ctrl + A
                        SelectAll();
                        e.Handled = true;
                        break;
                    case (char)22: // Ctrl + V
                    case (char)24: // Ctrl + X
                        break;
                    // Esc is swallowed here to stop the system beep, since PreviewKeyDown does not
                    // receive Esc.
                    case (char)27: // Ctrl + [ / ESC : PreviewKeyDown does not get Esc so we suppressing sound in KeyPress
                        e.Handled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Processes key selectors when key up event occures.
        /// </summary>
        /// <param name="e">The keyUp event args.</param>
        protected virtual void ProcessKeyUp(KeyEventArgs e)
        {
            _keyAssistant.ProcessKeyUp(e);
        }

        /// <summary>
        /// Occurs when control is going to start an IME composition.
        /// </summary>
        protected virtual void StartImeComposition()
        {
            _compositionState = 0;
        }

        /// <summary>
        /// Occurs when control is going to end current IME composition.
        /// </summary>
        protected virtual void EndImeComposition()
        {
        }

        /// <summary>
        /// Sets the text of control which fires OnTextChanged only when forced.
        /// </summary>
        /// <param name="text">The value to be set as <c>Text</c> property.</param>
        /// <param name="raiseTextChanged">The value is true if control must fire OnTextChanged event associated with text changed.</param>
        protected void SetBaseText(string text, bool raiseTextChanged)
        {
            if (base.Text == text)
                return;
            bool old = _ignoreTextChanged;
            // The suppression is cleared afterwards only if this call set it, so nested calls keep
            // the outer state.
            if (!raiseTextChanged)
                _ignoreTextChanged = true;
            base.Text = text;
            if (!raiseTextChanged && !old)
                _ignoreTextChanged = false;
        }

        /// <summary>
        /// Text of the control.
        /// </summary>
        public override string Text
        {
            // Text and Value are kept apart: Text is what the box shows, _innerValue is the typed
            // value, and _text caches the last text that parsed cleanly so the Value getter can
            // skip re-parsing it.
            get
            {
                return base.Text;
            }
            set
            {
                // Internal, initializing or host-less assignments write the text directly. The
                // second check then finds no difference, so validation is skipped for them.
                if (Host == null || this.InternalTextChanging || Initialization)
                {
                    base.Text = value;
                }

                if (base.Text != value)
                {
                    base.Text = value;
                    // A text set from outside is validated and then reformatted, so it passes
                    // through the same parse path as typed input.
                    ValidateText();
                    UpdateText();
                }
            }
        }

        /// <summary>
        /// Text of the selected portion of the control only.
        /// </summary>
        public override string SelectedText
        {
            get { return base.SelectedText; }
            set
            {
                base.SelectedText = value;
                ValidateText();
            }
        }

        /// <summary>
        /// Occurs when contents of Textbox have been changed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(EventArgs e)
        {
            if (!InternalTextChanging && EditMode)
            {
                Modified = true;

                // A typed edit sets both flags; the byte-unit limit is recalculated after every
                // change, because full-width characters change it.
                _textModified = true;
            }
            if (!_ignoreTextChanged)
                base.OnTextChanged(e);

            maxLengthInternal();
        }

        /// <summary>
        /// Processes a keyboard messages (Like DialogKey catcher) and
        /// handles <c>Esc</c> key.
        /// </summary>
        /// <param name="m">The keyboard message.</param>
        public override bool PreProcessMessage(ref System.Windows.Forms.Message m)
        {
            if (!IsDisposed && ShouldHandleEscape()
                && m.Msg == WmKeyDown && (int)m.WParam == 27 && Control.ModifierKeys == Keys.None)
            {
                // Esc reverts only when there is something to revert: a changed value, typed text,
                // or text shown over a null value.
                if (ValueHelper.AreValuesDifferent(Value, ValueBeforeEdit)
                    || _textModified
                    || (ValueHelper.IsNullOrDBNull(Value) && !string.IsNullOrEmpty(Text)))
                {
                    ErrorState = false;
                    if (EditMode)
                    {
                        StopEditing();
                        Value = ValueBeforeEdit;
                        StartEditing();
                    }
                    SelectAll();
                }
                // With AcceptsEscape, Esc is consumed here and never reaches the form's cancel
                // button.
                if (AcceptsEscape)
                    return true;
            }

            return base.PreProcessMessage(ref m);
        }

        /// <summary>
        /// Raises the <c>EnabledChanged</c> event.
        /// </summary>
        protected override void OnEnabledChanged(System.EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Any enable change, whether made by the user or by binding, clears the flag, so a
            // later binding update does not re-enable the control wrongly.
            DisabledAfterBinding = false;
            if (!Enabled && EditMode)
            {
                DoLostFocus();
            }
            // The control resumes editing when it is re-enabled while it still holds focus.
            if (Enabled && !EditMode && !_lastFocusLost)
            {
                StartEditing();
            }
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Control.Enter"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected override void OnEnter(System.EventArgs e)
        {
            base.OnEnter(e);
            DoGotFocus();
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Control.Leave"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected override void OnLeave(System.EventArgs e)
        {
            base.OnLeave(e);
            _lastFocusLost = true;
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Control.GotFocus"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected override void OnGotFocus(System.EventArgs e)
        {
            // Enter already starts editing; focus that returns without Enter, which leaves
            // _lastFocusLost true, has to start it here.
            if (_lastFocusLost)
                DoGotFocus();
            base.OnGotFocus(e);
            View.OnGotFocus(e);
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Control.Validating"/> event.
        /// </summary>
        /// <param name="e">A <see cref="System.ComponentModel.CancelEventArgs"/> that contains the event data.</param>
        protected override void OnValidating(CancelEventArgs e)
        {
            if (!DisabledAfterBinding)
            {
                object valueBeforeEdit = ValueBeforeEdit;

                // A lone "-" over a previous value of 0 is not parsed, so a partly typed negative
                // number is not rejected.
                if (!e.Cancel && EditMode && InternalModified && !(0.Equals(ValueBeforeEdit) && Text == "-"))
                {
                    if (!UpdateValueWithCurrentText())
                    {
                        isParsingError = true;
                        e.Cancel = true;
                    }
                }
                bool oldCancel = e.Cancel;

                base.OnValidating(e);
                bool result = false;
                object parsedValue = Value;
                ErrorInfo newParseInfo = Host.ErrorInfo.Duplicate();
                if (e.Cancel && !oldCancel)
                    result = CheckValidationResult(ErrorReason.PrenvoZoationError,
                        ref parsedValue, newParseInfo);
                if (e.Cancel)
                {
                    // If focus may be lost, the fallback value from error handling is applied and
                    // the cancel is lifted unless the text was reset.
                    if (newParseInfo.CanLoseFocus)
                    {
                        e.Cancel = !result;
                        Value = parsedValue;
                    }
                    ValueBeforeEdit = valueBeforeEdit;
                    _lastFocusLost = false;
                    // Another editor that had already started editing is stopped, because focus
                    // stays here after the cancel.
                    var form = FindForm();
                    if (form != null && form.ActiveControl is C1TextBoxBase textBox
                        && textBox.Controls[0] is InputTextEditor editor
                        && editor.EditMode && editor != this)
                    {
                        editor.DoLostFocus();
                    }
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Control.Validated"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected override void OnValidated(EventArgs e)
        {
            if (!DisabledAfterBinding)
            {
                base.OnValidated(e);

                // Validation that follows Leave ends editing and applies the display format.
                if (_lastFocusLost && EditMode)
                {
                    DoLostFocus();
                    if (HideSelection)
                        UpdateSelection();
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.TextBoxBase.ReadOnlyChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected override void OnReadOnlyChanged(EventArgs e)
        {
            base.OnReadOnlyChanged(e);
            if (ReadOnly)
            {
                if (EditMode)
                {
                    DoLostFocus();
                }
                else
                {
                    StopEditing();
                }
            }
            else
            {
                if (this.Focused)
                {
                    StartEditing();
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.TextBoxBase.ModifiedChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected override void OnModifiedChanged(EventArgs e)
        {
            // The base Modified flag is mirrored into InternalModified, which ignores the change
            // while the text is being changed internally.
            InternalModified = Modified;
            base.OnModifiedChanged(e);
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Control.MouseEnter"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            View.OnMouseEnter(e);
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Control.MouseLeave"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            View.OnMouseLeave(e);
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Control.LostFocus"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected override void OnLostFocus(System.EventArgs e)
        {
            base.OnLostFocus(e);
            View.OnLostFocus(e);
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Control.MouseWheel"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (!View.ButtonsSettings.UpDownButton.Visible || ReadOnly)
            {
                base.OnMouseWheel(e);
                return;
            }

            // One wheel notch gives one spin step; the size of Delta does not matter, only its
            // sign.
            if (e.Delta < 0)
            {
                Host.HandleUpDownClick(new UpDownButtonClickEventArgs(-1, false));
            }
            else
            {
                Host.HandleUpDownClick(new UpDownButtonClickEventArgs(1, false));
            }
        }

        public void RaiseWndProc(ref Message m)
        {
            WndProc(ref m);
        }

        /// <summary>
        /// Overrides the base <c>WndProc</c> procedure and handles
        /// paste, IME and automation messages.
        /// </summary>
        /// <param name="m">The window message.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Portability", "CA1900:ValueTypeFieldsShouldBePortable", MessageId = "System.IntPtr.#ToInt32()")]
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // The host sees every message first; after that the switch handles only the messages
            // this editor needs.
            Host.InternalWndProc(ref m);
            switch (m.Msg)
            {
                case WmSetFocus:
                    FixDDE(ref m);
                    base.WndProc(ref m);
                    break;
                case WmImeStartComposition:
                    {
                        StartImeComposition();
                        base.WndProc(ref m);
                        break;
                    }
                case WmImeEndComposition:
                    {
                        EndImeComposition();
                        base.WndProc(ref m);
                        break;
                    }
                // Each IME character is counted so that its matching WM_CHAR can be told apart
                // from typed input.
                case WmImeChar:
                    {
                        ++_compositionState;
                        base.WndProc(ref m);
                        break;
                    }
                case WmChar:
                    {
                        if (_compositionState > 0)
                        {
                            --_compositionState;
                        }
                        base.WndProc(ref m);
                        break;
                    }
                case WmPaste:
                    {
                        // Paste is handled in full here and never reaches the base control, so
                        // pasted text goes through clipboard filtering.
                        Paste();
                        break;
                    }
                case EmReplaceSel:
                    {
                        // A WParam of -1 marks an EM_REPLACESEL that is filtered before the base
                        // control applies it.
                        WmTextBoxDescendant(ref m);
                        base.WndProc(ref m);
                        break;
                    }
                case WmGetObject:
                    {
                        // A UI Automation root query is answered with the parent text box's
                        // provider, so assistive tools see one element.
                        if (m.LParam == (IntPtr)UiaRootObjectId && !DesignMode
                            && this.Parent is C1TextBoxBase textBox)
                        {
                            // Delegate to the text box for implementation of IRawElementProviderSimple.
                            m.Result = AutomationInteropProvider.ReturnRawElementProvider(
                                this.Handle, m.WParam, m.LParam, textBox.UiaElement);
                            break;
                        }
                        base.WndProc(ref m);
                        break;
                    }
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// This function determines whether a key is a regular input key that the control
        /// should process or a special key that allows the control's parent to process it.
        /// </summary>
        /// <param name="keyData">One of the System.Windows.Forms.Keys.Values that represents the key to process.</param>
        /// <returns><c>true</c> if the specified key is a regular input key; otherwise, <c>false</c>.</returns>
        protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
        {
            C1.Framework.IView parent = this.Parent as C1.Framework.IView;
            if (parent != null)
            {
                switch (keyData)
                {
                    case Keys.Tab:
                    case Keys.Tab | Keys.Shift:
                        if (!this.AcceptsTab)
                            return parent.IsInputKey(this, keyData) ? true :
                                   base.IsInputKey(keyData);
                        break;
                    case Keys.Enter:
                        if (!this.AcceptsReturn)
                            return parent.IsInputKey(this, keyData) ? true :
                                   base.IsInputKey(keyData);
                        break;
                    case Keys.Control | Keys.Enter:
                        if (this.Multiline)
                            return true;
                        break;
                    case Keys.Escape:
                        if (this.AcceptsEscape)
                            return parent.IsInputKey(this, keyData) ? true :
                                   base.IsInputKey(keyData);
                        break;
                    default:
                        break;
                }
            }

            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Raises the <c>KeyDown</c> event.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            if (IsDisposed)
                return;

            if (e.KeyData == (System.Windows.Forms.Keys.Tab) || e.KeyData == (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Tab))
            {
                if (!AcceptsTab)
                {
                    // Blocking the Tab character stops it from being inserted or making a beep
                    // when the editor does not accept Tab.
                    e.SuppressKeyPress = true;
                }
            }

            base.OnKeyDown(e);
            ProcessKeyDown(e);
        }

        /// <summary>
        /// Raises the <see cref="Control.KeyPress"/> event.
        /// </summary>
        /// <param name="e">A <see cref="KeyPressEventArgs"/> that contains the event data.</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (IsDisposed)
                return;

            // Enter is refused once the line limit is reached.
            if (e.KeyChar == '\r' && CheckMaxLineCount())
            {
                e.Handled = true;
                return;
            }

            _keyAssistant.ProcessOnKeyPressS(e);
            if (e.Handled)
                return;

            if (e.KeyChar == (Char)Keys.Tab)
                e.Handled = HandleKeyPressTab();

            if (e.Handled == false)
            {
                // Value changes raised during key handling are held back until EndInternalSelect.
                BeginInternalSelect();
                try
                {
                    //sends event to preview user
                    if (IsDisposed == false)
                        base.OnKeyPress(e);

                    if (IsDisposed == false)
                        ProcessKeyPress(e);

                    if (!e.Handled && _tabPressed)
                    {
                        //suppress sound when ENTER, TAB or ESC is pressed
                        if (((
                                !this.Multiline ||
                                ModifierKeys != Keys.Shift) &&
                             e.KeyChar == '\r') ||
                            (e.KeyChar == '\u001B' || e.KeyChar == '\t'
                            ))
                        {
                            e.Handled = true;
                        }
                    }
                }
                finally
                {
                    EndInternalSelect();
                }
            }
        }

        /// <summary>
        /// Assists in tab managing. Can cause that control swallow one Tab key press.
        /// </summary>
        /// <returns><c>true</c> if Tab key should be swallowed.</returns>
        protected virtual bool HandleKeyPressTab()
        {
            return false;
        }

        /// <summary>
        /// Raises the <c>KeyUp</c> event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (!IsDisposed)
            {
                base.OnKeyUp(e);
                ProcessKeyUp(e);
            }
        }

        /// <summary>
        /// Gets the count of number of lines in the text box.
        /// </summary>
        /// <returns>The number of lines.</returns>
        private int GetLineCount()
        {
            return Win32.SendMessage(Handle, EmGetLineCount, IntPtr.Zero, IntPtr.Zero).ToInt32();
        }

        /// <summary>
        /// Fixes DDE issues.
        /// </summary>
        /// <param name="a">The window message.</param>
        private static void FixDDE(ref System.Windows.Forms.Message a)
        {
            if (a.WParam != IntPtr.Zero)
            {
                Control newctrl = Control.FromHandle(a.WParam);
                if (newctrl != null)
                {
                    if (newctrl is Form)
                    {
                        return;
                    }
                    else
                    {
                        if (newctrl is System.Windows.Forms.TextBox)
                        {
                            var TextBox_open = (System.Windows.Forms.TextBox)newctrl;
                            _ = TextBox_open.Tag as Element;
                            return;
                        }
                    }
                }
            }
        }

        private void WmTextBoxDescendant(ref System.Windows.Forms.Message a)
        {
            // -1 is the WParam marker from the check in WndProc; the filtered text replaces LParam
            // with a new unmanaged buffer.
            if ((int)a.WParam == -1)
            {
                if (!this.Focused)
                    this.Focus();

                string clipboardString = Marshal.PtrToStringUni(a.LParam);
                clipboardString = _keyAssistant.ProcessClipboardString(clipboardString);

                a.LParam = Marshal.StringToHGlobalUni(
                    ProcessClipboardString(clipboardString));
            }
        }


        private void Paste()
        {
            IDataObject iData = Clipboard.GetDataObject();

            if (!this.ReadOnly && iData != null)
            {
                if (!this.Focused)
                    this.Focus();

                string clipboardText = string.Empty;
                if (iData.GetDataPresent(DataFormats.UnicodeText))
                {
                    clipboardText = (string)iData.GetData(DataFormats.UnicodeText);
                }
                else if (iData.GetDataPresent(DataFormats.Text))
                {
                    clipboardText = (string)iData.GetData(DataFormats.Text);
                }
                clipboardText = _keyAssistant.ProcessClipboardString(clipboardText);

                SetClipboardText(clipboardText);
            }
        }

        /// <summary>
        /// Sets text from the clipboard.
        /// </summary>
        /// <param name="clipboardText">The text that will be pasted into the control.</param>
        protected virtual void SetClipboardText(string clipboardText)
        {
            if (IsSetTextPaste())
            {
                SetTextByEnterChar(clipboardText);
                return;

            }
            base.SelectedText = this.ProcessClipboardString(clipboardText);
        }

        /// <summary>
        /// Determines whether set text or paste text is used.
        /// </summary>
        /// <returns></returns>
        protected virtual bool IsSetTextPaste()
        {
            // Non-string editors receive pasted text one character at a time, so the per-character
            // input filtering applies to each character.
            return this.DataType != typeof(string);
        }

        /// <summary>
        /// Sets the text by sending each character (except carriage returns) as a separate character message.
        /// </summary>
        /// <param name="text">The text.</param>
        protected virtual void SetTextByEnterChar(string text)
        {
            bool changed = text != Text;

            if (text != null)
            {
                if (!this.Focused)
                    this.DoGotFocus();

                // Text change events are suppressed during the replay, and a single one is raised
                // at the end if the text changed.
                _ignoreTextChanged = true;
                HandleSettingText();
                try
                {
                    {
                        var mc = Message.Create(Handle, WmChar, new IntPtr(0), (IntPtr)0);
                        for (int i = 0; i < text.Length; i++)
                        {
                            int c = text[i];
                            // Carriage returns are dropped, while line feeds are still sent.
                            if (c != '\r')
                            {
                                mc.WParam = new IntPtr(c);
                                base.WndProc(ref mc);
                            }
                        }
                    }
                }
                finally
                {
                    HandleSetText();
                    _ignoreTextChanged = false;
                }

                if (changed)
                {
                    base.OnTextChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Derived control behaviour before the text is set.
        /// </summary>
        protected virtual void HandleSettingText()
        {
        }

        /// <summary>
        /// Derived control behaviour after the text is set.
        /// </summary>
        protected virtual void HandleSetText()
        {
        }

        /// <summary>
        /// Strips single line string from CRLF and truncates it to
        /// maximal length.
        /// </summary>
        /// <param name="str">The base string.</param>
        /// <returns>Stripped string.</returns>
        private string ProcessClipboardString(string str)
        {
            int index;

            index = str.IndexOf(Environment.NewLine);

            // Single-line editors keep only the text before the first newline.
            if (Multiline == false)
            {
                if (index != -1)
                {
                    str = str.Substring(0, index);
                }
            }

            if (MaxLength > 0)
            {
                int textLength = Text.Length;
                int selectedTextLength = SelectedText.Length;
                // The room left is the limit minus the current length plus the selection, since
                // the selection will be replaced. For example, with a limit of 10, text of 8 and 3
                // selected, 5 characters fit.
                int l = TextWidthHelper.GetWidthInRange(str, 0, MaxLength - textLength + selectedTextLength);

                if (MaxLengthUnit == LengthUnit.Byte)
                {
                    textLength = TextWidthHelper.GetStringWidth(Text);
                    selectedTextLength = TextWidthHelper.GetStringWidth(SelectedText);
                    l = MaxLength - textLength + selectedTextLength;
                }

                str = TextWidthHelper.TruncateToWidth(str, l);
            }

            return str;
        }

        /// <summary>
        /// The bound value is stored in Tag, which is also the slot the View property reads its
        /// view from.
        /// </summary>
        object IEditorCore.BoundValue
        {
            get { return Tag; }
            set { Tag = value; }
        }

        bool IEditorCore.IsUpdating
        {
            // The updating state is stored in TabStop.
            get { return TabStop; }
            set { TabStop = value; }
        }

        #endregion Methods
    }
}
