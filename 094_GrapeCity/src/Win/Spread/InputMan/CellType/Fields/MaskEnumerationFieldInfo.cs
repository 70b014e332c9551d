/*
 * Describes an enumeration segment of a mask: a fixed list of text items, plus a prompt character,
 * a spin step, drop-down flags and an auto-convert setting. Settings reach a MaskEnumerationField
 * through the two Initialize overrides. For most settings these either copy the value or, when it
 * is at its default, call the field's Reset method so the field's own default applies. The same
 * default tests decide what Serialize writes to XML, while GetObjectData and the protected
 * constructor carry every field through binary serialization after the MaskFieldInfo part. Items
 * are validated on every assignment through the overridable ValidateItems and ValidateItem.
 */
#region Using directives

using System;
using System.ComponentModel;

using GrapeCity.Win.Views;
using System.Runtime.Serialization;
using System.Xml;

#endregion

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskEnumerationFieldInfo"]/*' />
    [Serializable]
    public class MaskEnumerationFieldInfo : MaskFieldInfo, ISerializable, FarPoint.Win.ISerializeSupport
    {
        private bool _autoDropDown;
        /// <summary>
        /// Defaults to true. Whether the user set it is tracked separately in
        /// _hasCustomAutoConvert, because an explicit true must still be told apart from the
        /// default.
        /// </summary>
        private bool _autoConvert = true;
        private char _promptChar;
        /// <summary>
        /// The default list is one single-space item; ShouldSerializeItems and ResetItems use
        /// exactly this shape to recognise and restore the default.
        /// </summary>
        private string[] _items = { " " };
        private bool _dropdownEnabled;
        private int _spinIncrement = 1;
        private bool _hasCustomAutoConvert;

        /// <summary>
        /// Initializes a new instance of the MaskEnumerationFieldInfo class using the default values.
        /// </summary>
        public MaskEnumerationFieldInfo() { }

        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskEnumerationFieldInfo"]/Constructor[@name="String?]/*' />
        public MaskEnumerationFieldInfo(string[] items)
        {
            // Validated before assignment, so a rejected array throws and leaves the single-space
            // default in place.
            ValidateItems(items);
            _items = items;
        }

        [SRDescription("MaskEnumerationField.AutoConvert")]
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskEnumerationFieldInfo"]/Property[@name="AutoConvert"]/*' />
        public bool AutoConvert
        {
            get { return _autoConvert; }
            set
            {
                // Marks the value as user-set even when it equals the default, so later
                // SetAutoConvertInternal calls can no longer change it.
                _hasCustomAutoConvert = true;
                _autoConvert = value;
            }
        }
        internal void SetAutoConvertInternal(bool value)
        {
            // Lets other code supply an auto-convert value without overriding an explicit user
            // choice; for example, after AutoConvert = false, a call to
            // SetAutoConvertInternal(true) is ignored.
            if (!_hasCustomAutoConvert)
                _autoConvert = value;
        }

        [TypeConverter(typeof(CustomStringArrayConverter))]
        [MergableProperty(false)]
        [SRDescription("MaskEnumerationField.Items")]
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskEnumerationFieldInfo"]/Property[@name="Items"]/*' />
        public string[] Items
        {
            get { return _items; }
            set
            {
                ValidateItems(value);
                _items = value;
                // Raised only after validation passes and the new array is stored; a rejected
                // array throws before any state changes.
                NotifyPropertyChanged("Items");
            }
        }

        [SRDescription("MaskEnumerationField.PromptChar")]
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskEnumerationFieldInfo"]/Property[@name="PromptChar"]/*' />
        public char PromptChar
        {
            get { return _promptChar; }
            set { _promptChar = value; }
        }

        internal bool ShouldSerializeItems()
        {
            // Default means exactly one item equal to a single space; null, a list of two items,
            // or a single other string all return true.
            if (Items == null || Items.Length != 1 || Items[0] != " ")
                return true;
            else
                return false;
        }
        internal void ResetItems()
        {
            // Goes through the Items setter, so the reset also validates and raises
            // PropertyChanged for "Items".
            Items = new string[] { " " };
        }
        internal bool ShouldSerializePromptChar()
        {
            // The null character stands for "no prompt character", and it is what ResetPromptChar
            // restores.
            return _promptChar != 0;
        }
        internal void ResetPromptChar()
        {
            _promptChar = '\0';
        }


        internal bool ShouldSerializeSpinIncrement()
        {
            return (_spinIncrement != 1);
        }

        internal void ResetSpinIncrement()
        {
            _spinIncrement = 1;
        }

        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskEnumerationFieldInfo"]/Method[@name="Focus"]/*' />
        public bool Focus()
        {
            // Reports CanFocus from MaskFieldInfo, which is true unless a subclass overrides it;
            // this call moves no focus.
            return CanFocus;
        }

        /// <exclude/>
        protected virtual void ValidateItems(string[] items)
        {
            // Null throws ArgumentNullException and an empty array throws
            // ArgumentOutOfRangeException. Each item is then checked in order, so the first null
            // or empty item stops the loop with ArgumentException.
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            if (items.Length == 0)
            {
                throw new ArgumentOutOfRangeException("items", SR.GetString("Exception.MaskEnumerationField.Items"));
            }
            foreach (string item in items)
            {
                ValidateItem(item);
            }
        }

        /// <exclude/>
        protected virtual void ValidateItem(string item)
        {
            // Whitespace-only items such as the default " " pass, since only null and empty
            // strings are rejected.
            if (string.IsNullOrEmpty(item))
            {
                throw new ArgumentException(SR.GetString("ArgumentException.CanNotAddNullOrEmptyItem"));
            }
        }

        internal override Field CreateEditingControlObject()
        {
            return new MaskEnumerationField();
        }

        internal override void InitializeEditingControl(object obj)
        {
            base.InitializeEditingControl(obj);
            MaskEnumerationField enumerationField = obj as MaskEnumerationField;
            // AutoConvert is copied only when the user set it. Otherwise the field's own default
            // is restored, even if SetAutoConvertInternal changed the local value.
            if (_hasCustomAutoConvert)
                enumerationField.AutoConvert = AutoConvert;
            else
                enumerationField.ResetAutoConvert();

            // PromptChar, Items and SpinIncrement follow a copy-or-reset rule based on their
            // ShouldSerialize tests, so a non-default value left on the field by an earlier setup
            // is reset.
            if (ShouldSerializePromptChar())
                enumerationField.PromptChar = PromptChar;
            else
                enumerationField.ResetPromptChar();

            if (ShouldSerializeItems())
                enumerationField.Items = Items;
            else
                enumerationField.ResetItems();

            if (ShouldSerializeSpinIncrement())
                enumerationField.SpinIncrement = SpinIncrement;
            else
                enumerationField.ResetSpinIncrement();

            // The two drop-down flags have no default test and are copied unconditionally.
            enumerationField.DropDownEnabled = DropDownEnabled;
            enumerationField.AutoDropDown = AutoDropDown;
        }

        internal override void InitializePaintHelper(object obj, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(obj, forText, isGrayScale);
            MaskEnumerationField mf = obj as MaskEnumerationField;
            // Mirrors InitializeEditingControl setting by setting, so painting reflects the same
            // values as editing.
            if (_hasCustomAutoConvert)
                mf.AutoConvert = AutoConvert;
            else
                mf.ResetAutoConvert();

            if (ShouldSerializePromptChar())
                mf.PromptChar = PromptChar;
            else
                mf.ResetPromptChar();

            if (ShouldSerializeItems())
                mf.Items = Items;
            else
                mf.ResetItems();

            if (ShouldSerializeSpinIncrement())
                mf.SpinIncrement = SpinIncrement;
            else
                mf.ResetSpinIncrement();

            mf.DropDownEnabled = DropDownEnabled;
            mf.AutoDropDown = AutoDropDown;
        }

        internal object Clone()
        {
            // MemberwiseClone makes a shallow copy, so the clone shares the same Items array and
            // the same PropertyChanged subscribers as the original.
            return MemberwiseClone();
        }

        [SRDescription("ISpinable.SpinIncrement")]
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskEnumerationFieldInfo"]/Property[@name="SpinIncrement"]/*' />
        public int SpinIncrement
        {
            get { return _spinIncrement; }
            set
            {
                // Limited to the Int16 range, -32768 through 32767; for example 40000 throws
                // ArgumentOutOfRangeException and the previous increment is kept.
                if (value < Int16.MinValue || value > Int16.MaxValue)
                {
                    throw new ArgumentOutOfRangeException("SpinIncrement",
                        SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument",
                            "SpinIncrement",
                            value.ToString(),
                            Int16.MinValue,
                            Int16.MaxValue));
                }
                _spinIncrement = value;
            }
        }

        [SRDescription("IDropDown.AutoDropDown")]
        [DefaultValue(false)]
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskEnumerationFieldInfo"]/Property[@name="AutoDropDown"]/*' />
        public bool AutoDropDown
        {
            get { return _autoDropDown; }
            set { _autoDropDown = value; }
        }

        [SRDescription("IDropDown.DropDownEnabled")]
        [DefaultValue(false)]
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskEnumerationFieldInfo"]/Property[@name="DropDownEnabled"]/*' />
        public bool DropDownEnabled
        {
            get { return _dropdownEnabled; }
            set { _dropdownEnabled = value; }
        }

        #region Backup

        private const Int32 _saveVersion = 1;

        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskEnumerationFieldInfo"]/Constructor[@name="SerializationInfo_StreamingContext"]/*' />
        protected MaskEnumerationFieldInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int saveVersion = info.GetInt32("MaskEnumerationFieldInfo_saveVersion");

            // Each value is read back under the same key GetObjectData writes, after the base
            // constructor has restored the MaskFieldInfo part; these keys must stay in step with
            // GetObjectData.
            _hasCustomAutoConvert = (bool) info.GetValue("_hasCustomAutoConvert", typeof (bool));
            _autoConvert = (bool) info.GetValue("_autoConvert", typeof (bool));
            _autoDropDown = (bool) info.GetValue("_autoDropDown", typeof (bool));
            _dropdownEnabled = (bool) info.GetValue("_dropdownEnabled", typeof (bool));
            // Restored directly into the field, bypassing ValidateItems and PropertyChanged, so a
            // stored array is taken as it is.
            _items = (string[]) info.GetValue("_items", typeof (string[]));
            _promptChar = (char) info.GetValue("_promptChar", typeof (char));
            _spinIncrement = (int) info.GetValue("_spinIncrement", typeof (int));
        }

        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskEnumerationFieldInfo"]/Method[@name="GetObjectData_SerializationInfo_StreamingContext"]/*' />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The version key carries the class name, so it does not clash with
            // MaskFieldInfo_saveVersion written by the base.
            info.AddValue("MaskEnumerationFieldInfo_saveVersion", _saveVersion);
            info.AddValue("_hasCustomAutoConvert", _hasCustomAutoConvert);
            info.AddValue("_autoConvert", _autoConvert);
            info.AddValue("_autoDropDown", _autoDropDown);
            info.AddValue("_dropdownEnabled", _dropdownEnabled);
            info.AddValue("_items", _items);
            info.AddValue("_promptChar", _promptChar);
            info.AddValue("_spinIncrement", _spinIncrement);
        }

        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskEnumerationFieldInfo"]/Method[@name="Serialize_XmlTextWriter"]/*' />
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            // XML output keeps only non-default values, except AutoDropDown and DropDownEnabled,
            // which are always written. AutoConvert is written only when user-set, so a value
            // supplied through SetAutoConvertInternal is left out.
            if (_hasCustomAutoConvert)
                SerializeHelper.Serialize(w, AutoConvert, "AutoConvert");
            SerializeHelper.Serialize(w, AutoDropDown, "AutoDropDown");
            SerializeHelper.Serialize(w, DropDownEnabled, "DropDownEnabled");
            if (ShouldSerializeItems())
                SerializeHelper.Serialize(w, Items, "Items");
            if (ShouldSerializePromptChar())
                SerializeHelper.Serialize(w, PromptChar, "PromptChar");
            if (ShouldSerializeSpinIncrement())
                SerializeHelper.Serialize(w, SpinIncrement, "SpinIncrement");
            return true;
        }

        #endregion
    }
}
