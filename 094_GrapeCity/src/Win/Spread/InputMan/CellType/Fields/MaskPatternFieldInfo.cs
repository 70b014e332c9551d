/*
 * Holds the settings of a masked-pattern field in an input cell and copies them onto a
 * MaskPatternField whenever one is set up for editing or for painting. A pattern is accepted only
 * if CharacterFilterBuilder can build a non-null character filter from it. The length limits stay
 * within 0..65535, and the minimum is never above the maximum. Nullable backing fields and the
 * _hasCustomAutoConvert flag let the length limits and AutoConvert tell "never set" apart from an
 * explicit value, so the target control can be reset to its own defaults instead of being
 * overwritten. State is saved in two ways: through ISerializable, with each value under its own
 * key, and as XML through Serialize.
 */
using System;
using System.ComponentModel;
using FarPoint.Win;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Text;
using GrapeCity.Win.Text.Filters;
using System.Runtime.Serialization;
using System.Xml;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Represents the editing control for a cell.
    /// </summary>
    [Serializable()]
    public class MaskPatternFieldInfo : MaskFieldInfo, ISerializable, ISerializeSupport
    {
        #region fields
        /// <summary>
        /// _autoConvert starts true. _hasCustomAutoConvert records whether a caller has used the
        /// public AutoConvert setter. That flag decides whether SetAutoConvertInternal may still
        /// change the value and whether the setup methods copy the value to the control or reset it
        /// there.
        /// </summary>
        bool _autoConvert = true;
        /// <summary>
        /// Starts empty. The pattern constructor and the Pattern setter replace it only after the
        /// new pattern builds a character filter.
        /// </summary>
        string _pattern = string.Empty;

        /// <summary>
        /// Null means no explicit limit is stored, so MinLength reads as 1 and MaxLength as 65535.
        /// Serialization keeps null distinct from an explicit value through the _hasMinLength and
        /// _hasMaxLength flags.
        /// </summary>
        private int? _minLength;
        private int? _maxLength;
        /// <summary>
        /// Zero means no prompt character was chosen. ShouldSerializePromptChar and ResetPromptChar
        /// both rely on that meaning.
        /// </summary>
        private char _promptChar;
        private bool _useSystemPasswordChar;
        private char _passwordChar;
        private bool _hasCustomAutoConvert;
        #endregion

        #region Constructors
        /// <summary>
        /// Initialize to default values
        /// </summary>
        public MaskPatternFieldInfo()
        {
        }
        /// <summary>
        /// Initialize using the specified pattern, minimum length and maximum length values.
        /// </summary>
        /// <param name="pattern">
        /// The following characters are supported.
        /// 9：Digit
        /// A：Alphabet
        /// K：Numeric Symbols
        /// B：BackSpace
        /// H：BackSpace
        /// ＿：Space
        /// - etc: Other Characters
        /// </param>
        /// <param name="minLength">Minimum Length of Input Data</param>
        /// <param name="maxLength">Maximum Length of Input Data</param>
        public MaskPatternFieldInfo(string pattern, int minLength, int maxLength)
        {
            // The checks run in this order: null pattern, negative minLength, negative maxLength,
            // minLength above maxLength, then maxLength above 65535. For example, ("999", 5, 3)
            // fails on the fourth check, and ("999", 0, 70000) passes the first four and fails the
            // fifth.
            if (pattern == null)
            {
                throw new ArgumentNullException("pattern");
            }
            if (minLength < 0)
            {
                throw new ArgumentOutOfRangeException("minLength",
                                                      SR.GetString(
                                                          "ArgumentOutOfRangeException.InvalidLowBoundArgument",
                                                          "minLength", minLength.ToString(), 0));
            }
            if (maxLength < 0)
            {
                throw new ArgumentOutOfRangeException("maxLength",
                                                      SR.GetString(
                                                          "ArgumentOutOfRangeException.InvalidLowBoundArgument",
                                                          "maxLength", maxLength.ToString(), 0));
            }
            if (minLength > maxLength)
            {
                throw new System.ArgumentException(SR.GetString("MaskPatternField.MaskPatternField"));
            }
            if (maxLength > ushort.MaxValue)
            {
                throw new ArgumentOutOfRangeException("maxLength",
                                                      SR.GetString(
                                                          "ArgumentOutOfRangeException.InvalidHighBoundArgument",
                                                          "maxLength", maxLength.ToString(),
                                                          ushort.MaxValue));
            }

            // The pattern is validated by building a filter from it and discarding the result; a
            // null filter is treated as an invalid pattern.
            CharacterFilter filter = CreateCharacterFilter(pattern);
            if (filter == null)
            {
                throw new System.ArgumentException("filter");
            }
            // Fields are assigned only after every check has passed. Storing both lengths here
            // marks them as explicitly set, so they serialize with their has-flags true.
            _pattern = pattern;
            _minLength = minLength;
            _maxLength = maxLength;
        }
        #endregion

        #region Properites

        /// <summary>
        /// Sets the minimum number of characters in the input data.
        /// </summary>
        [
        SRDescription("MaskPatternField.MinLength"),
        DefaultValue(1)
        ]
        public int MinLength
        {
            // Falls back to 1 while _minLength is null.
            get { return _minLength ?? 1; }
            set
            {
                // The upper bound is the current MaxLength, which is 65535 while _maxLength is
                // null. So MinLength = 10 is accepted on a fresh instance, but it throws once
                // MaxLength has been set to 8.
                if (value < 0 || value > MaxLength)
                {
                    throw new ArgumentOutOfRangeException("MinLength",
                                                          SR.GetString(
                                                              "ArgumentOutOfRangeException.InvalidBoundArgument",
                                                              "MinLength", value.ToString(), 0, MaxLength));
                }
                _minLength = value;
                NotifyPropertyChanged("MinLength");
            }
        }


        /// <summary>
        /// Sets the maximum number of characters in the input data.
        /// </summary>
        [
        SRDescription("MaskPatternField.MaxLength"),
        DefaultValue(ushort.MaxValue)
        ]
        public int MaxLength
        {
            // Falls back to 65535 while _maxLength is null.
            get { return _maxLength ?? ushort.MaxValue; }
            set
            {
                // The value must lie between the current MinLength and 65535. On a fresh instance
                // MinLength reads as 1, so MaxLength = 0 throws, even though the constructor
                // accepts (pattern, 0, 0) because it stores both limits at once.
                if (value < MinLength || value > ushort.MaxValue)
                {
                    throw new System.ArgumentOutOfRangeException("MaxLength",
                                                                 SR.GetString(
                                                                     "ArgumentOutOfRangeException.InvalidBoundArgument",
                                                                     "MaxLength", value.ToString(), MinLength,
                                                                     ushort.MaxValue));
                }
                _maxLength = value;
                NotifyPropertyChanged("MaxLength");
            }
        }
        /// <summary>
        /// Setting this property marks the value as custom for the lifetime of the object. Nothing
        /// here clears that mark, so SetAutoConvertInternal has no effect afterwards.
        /// </summary>
        [
        SRDescription("MaskPatternField.AutoConvert")
        ]
        public bool AutoConvert
        {
            get
            {
                return _autoConvert;
            }
            set
            {
                _hasCustomAutoConvert = true;
                _autoConvert = value;
            }
        }

        /// <summary>
        /// Changes the value only while the user has not set AutoConvert, and it does not mark the
        /// value as custom. As a result, InitializeEditingControl and InitializePaintHelper still
        /// call ResetAutoConvert on the control, and Serialize still omits AutoConvert.
        /// </summary>
        internal void SetAutoConvertInternal(bool value)
        {
            if (_hasCustomAutoConvert == false)
            {
                _autoConvert = value;
            }
        }

        /// <summary>
        /// Null throws. A value equal to the current pattern returns without rebuilding the filter
        /// or raising a notification; any other value must build a non-null filter before it is
        /// stored.
        /// </summary>
        [
        SRDescription("MaskPatternField.Pattern"),
        DefaultValue(""),
        TypeConverter(typeof(MaskFormatPatternTypeConverter))
        ]
        public string Pattern
        {
            get { return _pattern; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (_pattern != value)
                {

                    CharacterFilter filter = CreateCharacterFilter(value);
                    if (filter == null)
                    {
                        throw new System.ArgumentException("filter");
                    }
                    _pattern = value;
                    NotifyPropertyChanged("Pattern");
                }
            }
        }

        /// <summary>
        /// Sets the prompt for text indicating input data.
        /// </summary>
        [
        SRDescription("MaskPatternField.PromptChar")
        ]
        public char PromptChar
        {
            // Stored as given. '\0' counts as unset, both for XML output and for control setup.
            get { return _promptChar; }
            set
            {
                _promptChar = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether passwords are displayed as the default password character.
        /// </summary>
        [
        SRDescription("MaskPatternField.UseSystemPasswordChar"),
        DefaultValue(false)
        ]
        public bool UseSystemPasswordChar
        {
            get { return _useSystemPasswordChar; }
            set
            {
                _useSystemPasswordChar = value;
            }
        }

        /// <summary>
        /// Specifies the character to display when the password is not valid.
        /// </summary>
        [
        SRDescription("MaskPatternField.PasswordChar"),
        DefaultValue((char)(0))
        ]
        public char PasswordChar
        {
            // Copied to the control on every setup and always written to XML, including the
            // default '\0'.
            get { return _passwordChar; }
            set
            {
                _passwordChar = value;
            }
        }


        /// <summary>
        /// Sets the text used for the cell data.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        ]
        new public string Text
        {
            get
            {
                return base.Text;
            }
            // Null is rejected before base.Text is reached. An ArgumentException from the base
            // setter is replaced by one whose localized message names Text and the rejected value,
            // with "value" as the parameter name.
            set
            {
                if (value == null) { throw new ArgumentNullException("value"); }
                try
                {
                    base.Text = value;
                }
                catch (ArgumentException)
                {
                    throw new ArgumentException(SR.GetString("InvalidArgument", "Text", value.ToString()), "value");
                }
            }
        }

        #endregion

        #region Method
        /// <summary>
        /// Creates the character filter.
        /// </summary>
        /// <param name="pattern">The sample data that is used for masked edit.</param>
        /// <returns>Returns the character filter.</returns>
        CharacterFilter CreateCharacterFilter(string pattern)
        {
            // Returns whatever the builder produces. Both callers treat a null result as an
            // invalid pattern and throw.
            return CharacterFilterBuilder.BuildCharacterFilter(pattern);
        }

        /// <summary>
        /// A nonzero prompt character counts as set. The setup methods and Serialize use this test
        /// to choose between copying the value and resetting or omitting it.
        /// </summary>
        internal bool ShouldSerializePromptChar()
        {
            return _promptChar != 0;
        }

        /// <summary>
        /// Returns the prompt character to '\0', the value ShouldSerializePromptChar treats as
        /// unset.
        /// </summary>
        internal void ResetPromptChar()
        {
            this._promptChar = (char)(0);
        }

        /// <summary>
        /// Called to see whether the current editing control can move to the next or previous field.
        /// </summary>
        /// <returns>Returns always if True.</returns>
        public bool Focus()
        {
            // The result always equals CanFocus; the method changes no state.
            if (!this.CanFocus)
            {
                return false;
            }
            return true;
        }
       
        /// <summary>
        /// Creates the control that InitializeEditingControl and InitializePaintHelper then
        /// configure from this object's settings.
        /// </summary>
        internal override Field CreateEditingControlObject()
        {
            return new MaskPatternField();
        }
        /// <summary>
        /// Runs the base setup first, then copies every setting onto the control. AutoConvert and
        /// PromptChar are copied only when they hold an explicit value; otherwise the control's own
        /// reset methods are called, so a value never set here does not override the control's
        /// defaults.
        /// </summary>
        internal override void InitializeEditingControl(object maskPatternFieldObj)
        {
            // Always Call
            base.InitializeEditingControl(maskPatternFieldObj);

            // Validation
            MaskPatternField maskPatternField = maskPatternFieldObj as MaskPatternField;
            if (maskPatternField == null)
            {
                maskPatternField = new MaskPatternField();
            }

            if (this._hasCustomAutoConvert)
            {
                maskPatternField.AutoConvert = this.AutoConvert;
            }
            else
            {
                maskPatternField.ResetAutoConvert();
            }
            if (this.ShouldSerializePromptChar())
            {
                maskPatternField.PromptChar = this.PromptChar;
            }
            else
            {
                maskPatternField.ResetPromptChar();
            }
            maskPatternField.MinLength = this.MinLength;
            maskPatternField.MaxLength = this.MaxLength;
            maskPatternField.PasswordChar = this.PasswordChar;
            maskPatternField.Pattern = this.Pattern;
            maskPatternField.UseSystemPasswordChar = this.UseSystemPasswordChar;
        }

        /// <summary>
        /// Applies the same settings, in the same order, as InitializeEditingControl, this time to
        /// the field used for painting. A change to either method needs the same change in the
        /// other, or the painted cell and the editor will disagree.
        /// </summary>
        internal override void InitializePaintHelper(object fieldValue, bool forText, bool isGrayScale)
        {
            // Always Call
            base.InitializePaintHelper(fieldValue, forText, isGrayScale);

            // Validation
            MaskPatternField maskPatternField = fieldValue as MaskPatternField;
            if (maskPatternField == null)
            {
                maskPatternField = new MaskPatternField();
            }

            if (this._hasCustomAutoConvert)
            {
                maskPatternField.AutoConvert = this.AutoConvert;
            }
            else
            {
                maskPatternField.ResetAutoConvert();
            }

            if (this.ShouldSerializePromptChar())
            {
                maskPatternField.PromptChar = this.PromptChar;
            }
            else
            {
                maskPatternField.ResetPromptChar();
            }

            maskPatternField.MinLength = this.MinLength;
            maskPatternField.MaxLength = this.MaxLength;
            maskPatternField.PasswordChar = this.PasswordChar;
            maskPatternField.Pattern = this.Pattern;
            maskPatternField.UseSystemPasswordChar = this.UseSystemPasswordChar;
        }
        /// <summary>
        /// MemberwiseClone copies every field of this object, including base-class fields,
        /// shallowly, so reference-typed fields are shared between the original and the copy.
        /// </summary>
        internal object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion

        #region Serialization
        //Serialization ctr、Implemented ISerializable.GetObjectData
        const int _saveVersion = 1;
        /// <summary>
        /// Constructor for Serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected MaskPatternFieldInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the keys written by GetObjectData. Each _has flag is read before its value, so
            // a length that was null when saved stays null and reads back as its default, 1 or
            // 65535.
            int iOldVersion = info.GetInt32("MaskPatternFieldInfo_saveVersion");

            _hasCustomAutoConvert = (bool)info.GetValue("_hasCustomAutoConvert", typeof(bool));
            _autoConvert = (bool)info.GetValue("_autoConvert", typeof(bool));

            bool hasMinLength = (bool)info.GetValue("_hasMinLength", typeof(bool));
            if (hasMinLength)
            {
                _minLength = (int)info.GetValue("_minLength", typeof(int));
            }

            bool hasMaxLength = (bool)info.GetValue("_hasMaxLength", typeof(bool));
            if (hasMaxLength)
            {
                _maxLength = (int)info.GetValue("_maxLength", typeof(int));
            }

            _passwordChar = (char)info.GetValue("_passwordChar", typeof(char));
            _pattern = (string)info.GetValue("_pattern", typeof(string));
            _promptChar = (char)info.GetValue("_promptChar", typeof(char));
            _useSystemPasswordChar = (bool)info.GetValue("_useSystemPasswordChar", typeof(bool));
        }

        /// <summary>
        /// Writes the save version and each field under its own key. For each nullable length, a
        /// _has flag is written first and the value only when present, matching the reads in the
        /// serialization constructor. Values are looked up by name, so write order need not match
        /// read order.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("MaskPatternFieldInfo_saveVersion", _saveVersion);
            info.AddValue("_hasCustomAutoConvert", this._hasCustomAutoConvert);
            info.AddValue("_autoConvert", this._autoConvert);

            if (this._maxLength != null)
            {
                info.AddValue("_hasMaxLength", true);
                info.AddValue("_maxLength", this._maxLength);
            }
            else
            {
                info.AddValue("_hasMaxLength", false);
            }

            if (this._minLength != null)
            {
                info.AddValue("_hasMinLength", true);
                info.AddValue("_minLength", this._minLength);
            }
            else
            {
                info.AddValue("_hasMinLength", false);
            }

            info.AddValue("_passwordChar", this._passwordChar);
            info.AddValue("_pattern", this._pattern);
            info.AddValue("_promptChar", this._promptChar);
            info.AddValue("_useSystemPasswordChar", this._useSystemPasswordChar);
        }
        #endregion Serialization
        #region Serialization/XML

        /// <summary>
        /// Writes the base settings first. AutoConvert is written only when the user set it, and
        /// PromptChar only when it is nonzero. MinLength and MaxLength are read through their
        /// getters, so unset limits are written as 1 and 65535. Pattern is skipped when null or
        /// empty, and the method returns true.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            if (this._hasCustomAutoConvert)
            {
                SerializeHelper.Serialize(w, (object)this.AutoConvert, "AutoConvert");
            }
            SerializeHelper.Serialize(w, (object)this.MinLength, "MinLength");
            SerializeHelper.Serialize(w, (object)this.MaxLength, "MaxLength");
            SerializeHelper.Serialize(w, (object)this.PasswordChar, "PasswordChar");

            if (!string.IsNullOrEmpty(this.Pattern))
            {
                SerializeHelper.Serialize(w, this.Pattern, "Pattern");
            }

            if (this.ShouldSerializePromptChar())
            {
                SerializeHelper.Serialize(w, (object)this.PromptChar, "PromptChar");
            }

            SerializeHelper.Serialize(w, (object)this.UseSystemPasswordChar, "UseSystemPasswordChar");

            return true;
        }
        #endregion //Serialization/XML

    }
}
