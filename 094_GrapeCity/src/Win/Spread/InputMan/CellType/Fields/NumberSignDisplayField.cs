using System.ComponentModel;
using System.Drawing.Design;
using System.Threading;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
#pragma warning disable 1587
    /// <summary>
    ///  Displays the negative and positive sign of a numeric value, according to the 
    ///  specified pattern. For example, displays a minus sign for a negative number. 
    ///  Supports multiple character lengths for each character group.
    ///  </summary>
	#pragma warning restore 1587
    public class NumberSignDisplayField : NumberDisplayField
    {

        #region コンストラクタ


#pragma warning disable 1587
        /// <summary>
        /// Constructs a new instance of the <see cref="NumberSignDisplayField"/> class.
        /// </summary>
 		#pragma warning restore 1587
        public NumberSignDisplayField()
        {
            // A display field only renders the value. All sign logic lives in the view-layer
            // display field.
            this.DisplayFieldImp = new GrapeCity.Win.Views.NumberSignDisplayField();
        }


#pragma warning disable 1587
        /// <summary>
        /// Constructs a new instance of the <see cref="NumberSignDisplayField"/> class.
        /// </summary>
        /// <param name="positivePattern">
        /// Positive sign and value format string.
        /// </param>
        /// <param name="negativePattern">
        /// Negative sign and value format string.
        /// </param>
		#pragma warning restore 1587
        public NumberSignDisplayField(string positivePattern, string negativePattern)
        {
            // Both patterns are handed to the view field unchanged. Validation, if any, happens
            // there.
            this.DisplayFieldImp = new GrapeCity.Win.Views.NumberSignDisplayField(positivePattern, negativePattern);
        }

        #endregion

        /// <summary>
        /// Gets the sign state of the value.
        /// </summary>
        [
        Browsable(false),
        ]
        public SignState SignState
        {
            // This is read-only and computed by the view field from the displayed value.
            get => this.DisplayFieldImp.SignState;
        }

        /// <summary>
        /// Gets or sets the negative pattern.
        /// </summary>
        [
        SRDescription("NumberSignDisplayField.NegativePattern"),
        TypeConverter(typeof(NumberFormatNegativePatternConverter)),
        ]
        public string NegativePattern
        {
            // The converter lets the designer offer pattern choices. The default is
            // culture-dependent, so there is no DefaultValue attribute, and ShouldSerialize/Reset
            // below handle it instead.
            get => this.DisplayFieldImp.NegativePattern;
            set => this.DisplayFieldImp.NegativePattern = value;
        }

        /// <summary>
        /// Gets or sets the positive pattern.
        /// </summary>
        [
        SRDescription("NumberSignDisplayField.PositivePattern"),
        DefaultValue(""),
        TypeConverter(typeof(NumberFormatPositivePatternConverter)),
        ]
        public string PositivePattern
        {
            // An empty string is the designer default, so a blank positive pattern is not saved.
            get => this.DisplayFieldImp.PositivePattern;
            set => this.DisplayFieldImp.PositivePattern = value;
        }

        /// <summary>
        /// This hides the base display field with the concrete type. The 'as' cast gives null for
        /// any other type.
        /// </summary>
        internal new GrapeCity.Win.Views.NumberSignDisplayField DisplayFieldImp
        {
            get => base.DisplayFieldImp as GrapeCity.Win.Views.NumberSignDisplayField;
            set => base.DisplayFieldImp = value;
        }

        /// <summary>
        /// The default negative pattern is the current thread culture's NegativeSign, read each
        /// time the method is called. A layout saved under one culture may therefore be saved again
        /// when the culture changes.
        /// </summary>
        internal bool ShouldSerializeNegativePattern()
        {
            return this.NegativePattern != Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign;
        }

        internal void ResetNegativePattern()
        {
            // The reset reads the culture at the moment it is called, not the culture that was
            // active when the field was created.
            this.NegativePattern = Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign;
        }
    }
}
