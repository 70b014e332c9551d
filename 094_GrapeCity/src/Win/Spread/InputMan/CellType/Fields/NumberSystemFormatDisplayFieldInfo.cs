/*
 * Holds a format pattern for a number display field, copies it onto a
 * NumberSystemFormatDisplayField for editing or painting, and creates that field on request.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Permissions;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    [Serializable]
    public class NumberSystemFormatDisplayFieldInfo : NumberDisplayFieldInfo
    {
        /// <summary>
        /// Defaults to "G", matching the DefaultValue attribute, so designers leave it out when it
        /// is unchanged.
        /// </summary>
        private string _pattern = "G";

        public NumberSystemFormatDisplayFieldInfo()
            : base()
        {
        }

        [DefaultValue("G")]
        [SRDescription("NumberSystemFormatDisplayField.Pattern")]
        [TypeConverter(typeof(SystemFormatTypeConverter))]
        public string Pattern
        {
            get { return _pattern; }
            // Stores any string, null included, without checking it.
            set { _pattern = value; }
        }

        internal override void InitializeEditingControl(object numberSystemFormatDisplayFieldValue)
        {
            base.InitializeEditingControl(numberSystemFormatDisplayFieldValue);

            NumberSystemFormatDisplayField numberSystemFormatDisplayField = numberSystemFormatDisplayFieldValue as NumberSystemFormatDisplayField;
            // Pattern is the only setting copied here beyond what the base copies.
            numberSystemFormatDisplayField.Pattern = Pattern;
        }

        internal override void InitializePaintHelper(object numberSystemFormatDisplayFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(numberSystemFormatDisplayFieldValue, forText, isGrayScale);

            NumberSystemFormatDisplayField numberSystemFormatDisplayField = numberSystemFormatDisplayFieldValue as NumberSystemFormatDisplayField;
            // Makes the same copy as InitializeEditingControl, onto the field used for painting.
            numberSystemFormatDisplayField.Pattern = Pattern;
        }
        internal override DisplayField CreateEditingControlObject()
        {
            // Returns a fresh field for the Initialize methods to fill.
            return new NumberSystemFormatDisplayField();
        }
    }
}
