/*
 * Presents one flat set of style properties backed by two lazily created objects: Value lives in a
 * NameValuePair, while Type, Version, Name and Extra live in an ExtendedStyleData. Getters return
 * null until the matching backing object exists, and any setter creates that object first.
 * Equality and hashing use the two backing objects, whose own Equals overrides compare by value.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetStyles
{
    internal class StyleRecord : IWorksheetStyleData
    {
        /// <summary>
        /// Only its Value is reachable through this class. Its Name stays null, since
        /// StyleRecord.Name writes to extendedDataField instead.
        /// </summary>
        private NameValuePair valuePairField;
        private ExtendedStyleData extendedDataField;
        public string Value
        {
            get
            {
                return this.valuePairField?.Value;
            }
            // Setting Value, even to null, creates the NameValuePair. Such a record no longer
            // equals one that never set Value, because an empty pair is not equal to a null field.
            set
            {
                if (this.valuePairField == null)
                {
                    this.valuePairField = new NameValuePair();
                }
                this.valuePairField.Value = value;
            }
        }
        public string Type
        {
            get
            {
                return this.extendedDataField?.Type;
            }
            set
            {
                if (this.extendedDataField == null)
                {
                    this.extendedDataField = new ExtendedStyleData();
                }
                this.extendedDataField.Type = value;
            }
        }
        public string Version
        {
            get
            {
                return this.extendedDataField?.Version;
            }
            set
            {
                if (this.extendedDataField == null)
                {
                    this.extendedDataField = new ExtendedStyleData();
                }
                this.extendedDataField.Version = value;
            }
        }
        /// <summary>
        /// Name is stored in the ExtendedStyleData, not in the NameValuePair.
        /// </summary>
        public string Name
        {
            get
            {
                return this.extendedDataField?.Name;
            }
            set
            {
                if (this.extendedDataField == null)
                {
                    this.extendedDataField = new ExtendedStyleData();
                }
                this.extendedDataField.Name = value;
            }
        }
        public JObject Extra
        {
            get
            {
                return this.extendedDataField?.Extra;
            }
            set
            {
                if (this.extendedDataField == null)
                {
                    this.extendedDataField = new ExtendedStyleData();
                }
                this.extendedDataField.Extra = value;
            }
        }
        /// <summary>
        /// A null backing field equals only a null field on the other side. Two non-null fields
        /// compare through the value equality of NameValuePair and ExtendedStyleData.
        /// </summary>
        public override bool Equals(object obj)
        {
            StyleRecord other = obj as StyleRecord;
            return other != null &&
                EqualityComparer<NameValuePair>.Default.Equals(valuePairField, other.valuePairField) &&
                EqualityComparer<ExtendedStyleData>.Default.Equals(extendedDataField, other.extendedDataField);
        }
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = 1041003867;
                hashCode = hashCode * -1521134295 + EqualityComparer<NameValuePair>.Default.GetHashCode(valuePairField);
                hashCode = hashCode * -1521134295 + EqualityComparer<ExtendedStyleData>.Default.GetHashCode(extendedDataField);
                return hashCode;
            }
        }
    }
}
