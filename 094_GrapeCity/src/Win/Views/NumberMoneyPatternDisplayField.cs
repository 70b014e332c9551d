/*
 * Display-only fields that turn the owning NumberEditor's Value into text and give an empty string
 * when there is no value. One formats the absolute value through a MoneyPatternTranslator with its
 * own decimal and group separators. The other uses a double format string, falling back to default
 * formatting. Every setting change calls PerformLayout.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Text;
using GrapeCity.Win.Views.Drawing;
namespace GrapeCity.Win.Views{ 
	// GrapeCity.Win.Views.NumberMoneyPatternDisplayField

	internal class NumberMoneyPatternDisplayField : NumberDisplayField {

	// Fields

		private MoneyPatternTranslator _innerTranslator;
		/// <summary>
		/// Replaced only together with _innerTranslator, after the new pattern has been accepted.
		/// </summary>
		private string _pattern;

	// Methods

		public NumberMoneyPatternDisplayField() : this("###[####:万]") {
		} // NumberMoneyPatternDisplayField()

	// Fields

		private char _decimalSeparator = NumberDisplayField.CurrentSystemNumberFormat.NumberDecimalSeparator[0];
		/// <summary>
		/// Both separators start as the first character of the current system number format's
		/// separators.
		/// </summary>
		private char _groupSeparator = NumberDisplayField.CurrentSystemNumberFormat.NumberGroupSeparator[0];

	// Methods

		public NumberMoneyPatternDisplayField(string pattern) {
			this._innerTranslator = new MoneyPatternTranslator(pattern);
			// An invalid pattern fails construction instead of leaving an inactive translator
			// behind.
			if (!this._innerTranslator.IsActive) {
				throw new ArgumentException("pattern is invalid.");
			}
			this._pattern = pattern;
		} // NumberMoneyPatternDisplayField(string)

		private MoneyPatternTranslator Translator {
			get {
				return this._innerTranslator;
			}
		} // Translator

	// Properties
		public string Pattern {
			get {
				return this._pattern;
			}
			set {
				if (this._pattern != value) {
					// The new pattern is checked before anything is replaced, so a rejected value
					// keeps the old pattern and translator.
					MoneyPatternTranslator translator = new MoneyPatternTranslator(value);
					if (!translator.IsActive) {
						throw new ArgumentException("Not a valid pattern.", "value");
					}
					this._innerTranslator = translator;
					this._pattern = value;
					this.PerformLayout();
				}
			}
		} // Pattern

		public char DecimalSeparator {
			get {
				return this._decimalSeparator;
			}
			set {
				if (this._decimalSeparator != value) {
					// The decimal separator may not be '\0', a digit, '+' or '-'. The group
					// separator may be '\0', which Text turns into no separator.
					if (value == '\0' || !NumberSegments.VerifyExcludeText("0123456789+-", value.ToString())) {
						throw new ArgumentException("Invalid value for DecimalSeparator.");
					}
					this._decimalSeparator = value;
					this.PerformLayout();
				}
			}
		} // DecimalSeparator
		public char GroupSeparator {
			get {
				return this._groupSeparator;
			}
			set {
				if (this._groupSeparator != value) {
					if (!NumberSegments.VerifyExcludeText("0123456789+-", value.ToString())) {
						throw new ArgumentException("Invalid value for GroupSeparator.");
					}
					this._groupSeparator = value;
					this.PerformLayout();
				}
			}
		} // GroupSeparator

		public override string Text {
			get {
				decimal? value = null;
				value = this.NumberEditor == null ? null : this.NumberEditor.Value;
				decimal? tempValue = value;
				if (tempValue.HasValue) {
					// The separators are pushed into the translator on every read. The absolute
					// value is translated, so this text carries no sign.
					this.Translator.DecimalPoint = this.DecimalSeparator.ToString();
					this.Translator.Separator = (this.GroupSeparator == '\0') ? string.Empty : this.GroupSeparator.ToString();
					return this.Translator.Translate(Math.Abs(tempValue.Value));
				}
				return string.Empty;
			}
		} // Text

	// Properties
		internal override bool IsInputable {
			get {
				return false;
			}
		} // IsInputable

	} // NumberMoneyPatternDisplayField


	// GrapeCity.Win.Views.NumberSystemFormatDisplayField

	internal class NumberSystemFormatDisplayField : NumberDisplayField {

	// Fields

		private string _pattern = "G";

	// Methods

		public NumberSystemFormatDisplayField() { } // NumberSystemFormatDisplayField()

	// Properties
		public string Pattern {
			get {
				return this._pattern;
			}
			set {
				if (this._pattern != value) {
					this._pattern = value;
					this.PerformLayout();
				}
			}
		} // Pattern

		public override string Text {
			get {
				string formattedText = string.Empty;
				decimal? value = null;
				value = this.NumberEditor == null ? null : this.NumberEditor.Value;
				decimal? tempValue = value;
				if (tempValue.HasValue) {
					try {
						// The value is converted to double for formatting. If the pattern throws,
						// the default double ToString is used; a null value gives an empty string.
						formattedText = ((double)tempValue.Value).ToString(this.Pattern);
					}
					catch (Exception) {
						formattedText = ((double)tempValue.Value).ToString();
					}
				}
				return formattedText;
			}
		} // Text

	// Properties
		internal override bool IsInputable {
			get {
				return false;
			}
		} // IsInputable

	} // NumberSystemFormatDisplayField

}
