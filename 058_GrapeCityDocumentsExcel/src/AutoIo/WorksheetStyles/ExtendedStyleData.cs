/*
 * A plain holder for a style's name, type, version and an extra JSON object, implementing
 * IWorksheetStyleData with value-style equality. StyleRecord wraps one of these and forwards its
 * Type, Version, Name and Extra properties to it.
 */
using System;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetStyles
{
    internal class ExtendedStyleData : IWorksheetStyleData
    {
        private string nameField;
        private string typeField;
        private string versionField;
        /// <summary>
        /// Held as a JObject; this class never reads into it and only stores it and feeds it to
        /// Equals and GetHashCode.
        /// </summary>
        private JObject extraField;
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
        public string Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }
        public string Version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }
        public JObject Extra
        {
            get
            {
                return this.extraField;
            }
            set
            {
                this.extraField = value;
            }
        }
        /// <summary>
        /// Strings compare by ordinal value, with null equal only to null, and Extra goes through
        /// the default JObject comparer. An argument of any other type, a StyleRecord included,
        /// fails the as cast and returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            ExtendedStyleData other = obj as ExtendedStyleData;
            return other != null &&
                Name == other.Name &&
                Type == other.Type &&
                Version == other.Version &&
                EqualityComparer<JObject>.Default.Equals(Extra, other.Extra);
        }
        /// <summary>
        /// Null strings and a null Extra each contribute 0 through the default comparer; unchecked
        /// lets the multiply-add wrap instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = -1020766204;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Type);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Version);
                hashCode = hashCode * -1521134295 + EqualityComparer<JObject>.Default.GetHashCode(Extra);
                return hashCode;
            }
        }
    }
}
