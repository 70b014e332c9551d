/*
 * Holds the display pattern of a number display field and copies it onto a
 * NumberDecimalGeneralFormatDisplayField when one is set up for editing or painting. Both setup
 * methods run the base setup first, cast the passed object with as, and then assign Pattern to it.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Represents the editing control for a cell.
    /// </summary>
    [Serializable()]
    public class NumberDecimalGeneralFormatDisplayFieldInfo : NumberDisplayFieldInfo
    {
        #region Fields
        /// <summary>
        /// Holds the enum's zero value until the constructor or the setter assigns one. The
        /// designer default declared on Pattern is DBNum1_G.
        /// </summary>
        private DecimalGeneralFormat _pattern;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes using the default values.
        /// </summary>
        /// <remarks>pattern is DBNum1_G</remarks>
        public NumberDecimalGeneralFormatDisplayFieldInfo()
        {
        }
        /// <summary>
        /// Initializes using the specified pattern.
        /// </summary>
        /// <param name="pattern">Input pattern</param>
        public NumberDecimalGeneralFormatDisplayFieldInfo(DecimalGeneralFormat pattern)
        {
            _pattern = pattern;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the pattern used to specify the display format.
        /// </summary>
        [
        SRDescription("NumberDecimalGeneralFormatDisplayField.Pattern"),
        DefaultValue(typeof(DecimalGeneralFormat), "DBNum1_G")
        ]
        public DecimalGeneralFormat Pattern
        {
            get { return _pattern; }
            // Stored without any range check, so any value of the enum type is accepted, including
            // numbers that match no named member.
            set { _pattern = value; }
        }
        #endregion

        /// <summary>
        /// The base class applies the shared settings first; only Pattern is added here. The same
        /// assignment is repeated in InitializePaintHelper, so the two must be kept in step.
        /// </summary>
        internal override void InitializeEditingControl(object numberDecimalGeneralFormatDisplayFieldValue)
        {
            base.InitializeEditingControl(numberDecimalGeneralFormatDisplayFieldValue);

            NumberDecimalGeneralFormatDisplayField numberDecimalGeneralFormatDisplayField =
                numberDecimalGeneralFormatDisplayFieldValue as NumberDecimalGeneralFormatDisplayField;

            numberDecimalGeneralFormatDisplayField.Pattern = this.Pattern;
        }

        internal override void InitializePaintHelper(object numberDecimalGeneralFormatDisplayFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(numberDecimalGeneralFormatDisplayFieldValue, forText, isGrayScale);
            NumberDecimalGeneralFormatDisplayField numberDecimalGeneralFormatDisplayField =
                numberDecimalGeneralFormatDisplayFieldValue as NumberDecimalGeneralFormatDisplayField;

            numberDecimalGeneralFormatDisplayField.Pattern = this.Pattern;
        }

        /// <summary>
        /// Supplies the display field type that both setup methods cast the passed object to.
        /// </summary>
        internal override DisplayField CreateEditingControlObject()
        {
            return new NumberDecimalGeneralFormatDisplayField();
        }
    }
}
