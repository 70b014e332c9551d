using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel.Charts
{
	/// <summary>
	///	An object that is used to specify the protection settings for the <see cref="Chartsheet"/>.
	/// </summary>
    /// <remarks>
    /// <p class="body">You must call the <see cref="ChartsheetProtection.Protect()"/> method if you want to protect the workbook with the settings that you've specified.</p>
    /// </remarks> 
    public class ChartsheetProtection : SheetProtection
	{
        #region Ctor

        internal ChartsheetProtection(Chartsheet sheet) : 
            base(sheet)
        {
        }

        #endregion //Ctor

        #region Properties

        #region Public

        #region AllowEditObjects
        /// <summary>
        /// Gets or sets a value indicating whether editing of the objects within the chartsheet is permitted.
        /// </summary>
        /// <value>A value indicating whether editing of the objects within the chartsheet is permitted. The default value is false.</value>        
        /// <remarks>
        /// <p class="body">
        /// True indicates that the user is able to edit all the objects in the chartsheet. Passing value as False to the property will not allow the user to edit any of the objects in the chartsheet. Please refer to <see cref="ChartsheetProtection"/> for information on using protection settings.
        /// </p>
        /// </remarks>
        public bool AllowEditObjects 
		{
            get { return this.GetFlag(ChartsheetProtectionType.Objects); }
            // The setter is internal, so code outside the library can change these flags only
            // through Protect.
            internal set { this.SetFlag(ChartsheetProtectionType.Objects, value); }
        }
        #endregion //AllowEditObjects

        #region AllowEditContents
        /// <summary>
		/// Gets or sets a value indicating whether editing of the chartsheet contents is permitted.
		/// </summary>
		/// <value>A value indicating whether editing of the chartsheet contents is permitted. The default value is false.</value>        
		/// <remarks>
		/// <p class="body">
		/// True indicates that the user is able to edit the contents of the chartsheet. Please refer to <see cref="ChartsheetProtection"/> for information on using protection settings.
		/// </p>
		/// </remarks>
		public bool AllowEditContents 
		{
            get { return this.GetFlag(ChartsheetProtectionType.Contents); }
            internal set { this.SetFlag(ChartsheetProtectionType.Contents, value); }
		}
        #endregion //AllowEditContents

        #endregion //Public

        #region Internal

        #region AllowedFeatures

        /// <summary>
        /// Returns the raw flag set, with each bit meaning the feature is allowed.
        /// </summary>
        internal ChartsheetProtectionType AllowedFeatures 
        {
            get { return _flags; }
        }

        #endregion //AllowedFeatures

        #endregion //Internal

        #endregion //Properties

        #region Methods

        #region Public

        #region Protect

        /// <summary>
        /// Protects the chartsheet using the specified values for the properties.
        /// </summary>
        /// <param name="password">The password that will be required to unprotect the worksheet ('object' can be <b>string</b> that will be hashed and saved as the password or <b>ushort</b> that will be saved as is). This method will set the <see cref="HasPassword"/> property to <b>true</b>.</param>
        internal void Protect(object password, bool? allowEditObjects = null, bool? allowEditContents = null)
        {
            // Does nothing if the sheet is already protected, so neither the flags nor the
            // password change in that case.
            if( false == this.PasswordInfo.IsProtected )
            {
                // A null argument keeps the current value of that flag; only supplied values are
                // applied.
                SetProperty(ChartsheetProtectionType.Objects, allowEditObjects);
                SetProperty(ChartsheetProtectionType.Contents, allowEditContents);

                // The flags are set before the password, so protection takes effect with the
                // requested permissions already in place.
                this.PasswordInfo.Protect(password);
            }
        }

        #endregion //Protect

        #endregion //Public

        #region Internal

        private void SetProperty(ChartsheetProtectionType flag, bool? newValue)
        {
            if (newValue != null)
            {
                this.SetFlag(flag, newValue.Value);
            }
        }

        private bool GetFlag(ChartsheetProtectionType flag)
        {
            // True only when every bit in flag is set, which matters if flag combines several
            // bits.
            return (_flags & flag) == flag;
        }

        private void SetFlag(ChartsheetProtectionType flag, bool value)
        {
            if (value)
                _flags |= flag;
            else
                _flags = _flags & ~flag;
        }

        #endregion //Internal

        #endregion //Methods

        #region Private Variables

        private ChartsheetProtectionType _flags;

        #endregion //Private Variables
    }
}
