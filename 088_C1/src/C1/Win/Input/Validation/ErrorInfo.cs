using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing.Design;
using C1.Win.Input.Localization;
using C1.Win.SuperTooltip;
using C1DescriptionAttribute = C1.Win.Input.Localization.C1DescriptionAttribute;
using C1CategoryAttribute = C1.Win.Input.Localization.C1CategoryAttribute;

namespace C1.Win.Input.Validation
{
    /// <summary>
    /// Use this class to configure error handling behavior.
    /// </summary>
    [TypeConverter(typeof(GenericExpandableConverter))]
    internal class ErrorInfo
    {
        /// <summary>
        /// Gets or sets a value indicating whether the standard error message will be shown.
        /// </summary>
        [DefaultValue(true)]
        [C1Description("ErrorInfo.ShowErrorMessage", "Indicates whether the standard error message will be shown.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public bool ShowErrorMessage { get; set; } = true;

        /// <summary>
        /// For internal use only.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Type DataType { get; private set; } = typeof(string);

        /// <summary>
        /// The holder resolves providers against the owner on every read, so this instance is tied
        /// to the owner passed to the constructor.
        /// </summary>
        private ErrorProviderHolder m_ErrorProviderHelper = new ErrorProviderHolder();
        private readonly Control _owner;
        private readonly ICultureProvider _ownerEIS;


        internal ErrorInfo(Control owner)
        {
            _owner = owner;
            // The cast throws InvalidCastException at construction if the owner control does not
            // implement ICultureProvider; every conversion below relies on its culture.
            _ownerEIS = (ICultureProvider)owner;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control beeps signaling an error.
        /// </summary>
        [DefaultValue(false)]
        [C1Description("ErrorInfo.BeepOnError", "Indicates whether the control beeps signaling an error.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public bool BeepOnError { get; set; } = false;

        private string _errorMessage = "";
        /// <summary>
        /// Gets or sets the error message shown in the standard message box and/or in the exception.
        /// </summary>
        [DefaultValue("")]
        [C1Description("ErrorInfo.ErrorMessage", "Error message shown in the standard message box and/or in the exception.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public string ErrorMessage
        {
            get { return _errorMessage; }
            // A null assignment is stored as an empty string, so ErrorMessage never returns null
            // and always matches the empty DefaultValue when cleared.
            set { _errorMessage = value ?? ""; }
        }

        private string _errorCaption = "";
        /// <summary>
        /// Gets or sets the text to display in the title bar of the error message box.
        /// </summary>
        [DefaultValue("")]
        [C1Description("ErrorInfo.ErrorMessageCaption", "The text to display in the title bar of the error message box.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public string ErrorMessageCaption
        {
            get { return _errorCaption; }
            // Same null-to-empty rule as ErrorMessage.
            set { _errorCaption = value ?? ""; }
        }

        /// <summary>
        /// Gets or sets the enumerated value that determines what action is performed on the control value when an error occurs.
        /// </summary>
        [DefaultValue(ErrorAction.None)]
        [C1Description("ErrorInfo.ErrorAction", "Enumerated value that determines what action is performed on the control value when an error occurs.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public ErrorAction ErrorAction
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets a value determining whether or not the control is allowed to lose focus after the error. Works only if the ErrorAction is set to SetValueOnError or ResetValue.
        /// </summary>
        [DefaultValue(false)]
        [C1Description("ErrorInfo.CanLoseFocus", "Determines whether or not the control is allowed to lose focus after the error. Works only if the ErrorAction is set to SetValueOnError or ResetValue.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public bool CanLoseFocus
        {
            get;
            set;
        }


        /// <summary>
        /// DBNull.Value stands for "no value on error"; null is never stored, because every null
        /// input is turned into DBNull.Value.
        /// </summary>
        private object _errValue = DBNull.Value;
        /// <summary>
        /// Gets or sets the value used to reset the control if ErrorAction = SetValueOnError.
        /// </summary>
        [C1Description("ErrorInfo.ValueOnError", "The value used to reset the control if ErrorAction = SetValueOnError.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [TypeConverter(typeof(MultitypeValueConverter))]
        [Editor("C1.Win.Input.Design.MultitypeValueEditor", typeof(UITypeEditor))]
        public object ValueOnError
        {
            get
            {
                return _errValue;
            }
            set
            {
                // This is a reference comparison, so an equal boxed value such as a second boxed 5
                // still goes through the conversion path below.
                if (value != _errValue)
                {
                    if (!ValueHelper.IsNullOrDBNull(value))
                    {
                        // A value of a different type is converted with the owner's culture unless
                        // DataType is object; a failed conversion propagates to the caller, unlike
                        // in SetDataType.
                        if (!value.GetType().Equals(DataType) && !DataType.Equals(typeof(object)))
                            _errValue = ObjectExtensions.ConvertValue(value, DataType, _ownerEIS.CultureInfo);
                        else
                            _errValue = value;
                    }
                    else
                        _errValue = DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Indicates whether the ValueOnError property holds a value to serialize.
        /// </summary>
        protected bool ShouldSerializeValueOnError()
        {
            // Only a real value is written by the designer; DBNull.Value counts as the default and
            // is left out.
            return !ValueHelper.IsNullOrDBNull(_errValue);
        }

        /// <summary>
        /// Gets or sets the boolean property used to set ValueOnError to DbNull (only necessary at design time).
        /// </summary>
        [DefaultValue(false)]
        [C1Description("ErrorInfo.ValueOnErrorIsDbNull", "The boolean property used to set ValueOnError to DbNull (only necessary at design time).")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public bool ValueOnErrorIsDbNull
        {
            get
            {
                return ValueHelper.IsNullOrDBNull(_errValue);
            }
            set
            {
                // Assigning false does nothing; the designer can only use this property to clear
                // ValueOnError, not to restore an earlier value.
                if (value)
                {
                    _errValue = DBNull.Value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the ErrorProvider object used to indicate error state of the control.
        /// </summary>
        [DefaultValue(null)]
        [C1Description("ErrorInfo.ErrorProvider", "ErrorProvider object used to indicate error state of the control.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public ErrorProvider ErrorProvider
        {
            get { return m_ErrorProviderHelper.GetErrorProvider(_owner); }
            set { m_ErrorProviderHelper.SetErrorProvider(value); }
        }


        /// <summary>
        /// Gets or sets the C1SuperErrorProvider object used to indicate error state of the control.
        /// </summary>
        [DefaultValue(null)]
        [C1Description("ErrorInfo.SuperErrorProvider", "C1SuperErrorProvider object used to indicate error state of the control.")]
        public ISuperErrorProvider C1SuperErrorProvider
        {
            get { return m_ErrorProviderHelper.GetSuperErrorProvider(_owner); }
            set { m_ErrorProviderHelper.SetSuperErrorProvider(value); }
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Exception InnerException
        {
            get;
            internal set;
        }

        #region Public Methods

        internal ErrorProviderHolder ProviderHelper
        {
            get { return m_ErrorProviderHelper; }
        }

        /// <summary>
        /// Resets this <see cref="C1.Win.Input.Validation.ErrorInfo"/>.
        /// </summary>
        public void Reset()
        {
            BeepOnError = false;
            ShowErrorMessage = true;
            ErrorMessage = "";
            ErrorMessageCaption = "";
            ErrorAction = ErrorAction.None;
            CanLoseFocus = false;
            // Passes through the ValueOnError setter, which stores DBNull.Value. DataType and the
            // super error provider are left unchanged.
            ValueOnError = DBNull.Value;
            ErrorProvider = null;
        }

        /// <summary>
        /// Method to set the DataType type of the ErrorInfoClass
        /// </summary>
        /// <param name="dataType">Specify a new data type.</param>
        internal void SetDataType(Type dataType)
        {
            if (dataType != DataType)
            {
                // With a target of object, no conversion is needed, so the existing value is kept
                // as it is.
                if (!ValueHelper.IsNullOrDBNull(_errValue) && !dataType.Equals(typeof(object)))
                {
                    try
                    {
                        // For example, a string such as "12" turns into an int under the owner's
                        // culture when DataType changes to int.
                        _errValue = ObjectExtensions.ConvertValue(_errValue, dataType, _ownerEIS.CultureInfo);
                    }
                    catch (Exception)
                    {
                        // If the value cannot be converted, it is dropped to DBNull instead of
                        // keeping a value that does not match the new type. The user is told
                        // through a message box, so this method has a UI side effect.
                        _errValue = DBNull.Value;
                        MessageBox.Show(C1.Win.Input.Localization.Strings.ExceptionMessages.ValueOnErrorSetToDbNull, C1.Win.Input.Localization.Strings.ExceptionMessages.ValueOnErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                // DataType is assigned after the conversion; setting it earlier would not change
                // this path, but the ValueOnError setter reads it.
                DataType = dataType;
            }
        }

        internal ErrorInfo Duplicate()
        {
            ErrorInfo c = new ErrorInfo(_owner);
            c.BeepOnError = BeepOnError;
            c.ShowErrorMessage = ShowErrorMessage;
            c.ErrorMessage = _errorMessage;
            c.ErrorMessageCaption = _errorCaption;
            c.ErrorAction = ErrorAction;
            c.CanLoseFocus = CanLoseFocus;
            // The DataType is copied later in this method, so at this point the copy still has the
            // default string DataType. A non-string value is therefore converted to string here.
            c.ValueOnError = _errValue;
            // The provider read through the getter for this owner is copied by reference into the
            // duplicate, which has the same owner. The super error provider is not copied.
            c.ErrorProvider = ErrorProvider;
            c.DataType = DataType;
            return c;
        }

        #endregion
    }
}
