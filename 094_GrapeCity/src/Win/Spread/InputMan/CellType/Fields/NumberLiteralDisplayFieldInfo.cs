/*
 * Holds the literal text of a number display field, copies it onto a NumberLiteralDisplayField for
 * editing or painting, and creates a fresh field on request. Text defaults to a single space and
 * can never be null or empty.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Permissions;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    [Serializable]
    public class NumberLiteralDisplayFieldInfo : NumberDisplayFieldInfo
    {
        private string _text = " ";

        public NumberLiteralDisplayFieldInfo()
            : base()
        {
        }

        /// <summary>
        /// Goes through the Text setter, so null or empty text throws here as well.
        /// </summary>
        public NumberLiteralDisplayFieldInfo(string literalText)
        {
            Text = literalText;
        }

        [DefaultValue(" ")]
        [SRDescription("DisplayField.Text")]
        public string Text
        {
            get { return _text; }
            set
            {
                // Empty text is also rejected, and it too raises ArgumentNullException.
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("value");
                }
                _text = value;
            }
        }

        internal override void InitializeEditingControl(object numberLiteralDisplayFieldValue)
        {
            base.InitializeEditingControl(numberLiteralDisplayFieldValue);

            NumberLiteralDisplayField numberLiteralDisplayField = numberLiteralDisplayFieldValue as NumberLiteralDisplayField;
            // The argument must be a NumberLiteralDisplayField; any other type gives null from the
            // as-cast, and this line then throws.
            numberLiteralDisplayField.Text = _text;
        }

        internal override void InitializePaintHelper(object numberLiteralDisplayFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(numberLiteralDisplayFieldValue, forText, isGrayScale);
            NumberLiteralDisplayField numberLiteralDisplayField = numberLiteralDisplayFieldValue as NumberLiteralDisplayField;
            numberLiteralDisplayField.Text = _text;
        }
        internal override DisplayField CreateEditingControlObject()
        {
            // Returns a fresh field for the Initialize methods to fill.
            return new NumberLiteralDisplayField();
        }
    }
}
