/*
 * Turns a decimal number into text one digit at a time through pluggable per-digit translators.
 * DecimalNumberTranslator drops the sign and splits the value, passing the integer part to
 * DecimalIntegerPartTranslator and the fraction to DecimalFractionPartTranslator. Each of these
 * cuts its part into Digit values (order, value, last flag) and passes every digit to a
 * DigitCompositeTranslator tree. Composites join their children's output, the Ignore and Insert
 * variants ask policy objects whether to drop a digit or prefix text, and the unit and value
 * translators look strings up by order or by value. IntegerUnitDigitTranslator and
 * InsertDigitZeroPolicy keep state between digits and reset it on the digit flagged last, so one
 * instance must see all of one number's digits in sequence before the next number.
 */
using System;
using System.Text;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Text.NumberTranslations
{
    #region [struct Digit]
    /// <summary>
    /// Order counts from 0: in the integer part from the ones place upward, in the fraction part
    /// from the first place after the point. IsLastDigit marks the final digit made for the part:
    /// the most significant integer digit, or the fraction digit after which nothing remains.
    /// </summary>
    internal struct Digit
    {
		private int _order;
		private int _value;
        private bool _isLastDigit;
        /// <summary>
        /// The base used to split digits when the part translators are given no carry.
        /// </summary>
        public const int DefaultCarry = 10;

		public Digit(int order, int value, bool isLastDigit)
		{
			this._order = order;
			this._value = value;
            this._isLastDigit = isLastDigit;
		}

		public int Order
		{
			get { return _order;}
			set { _order = value;}
		}

		public int Value
		{
			get { return _value;}
			set { _value = value;}
		}

        public bool IsLastDigit
        {
            get { return this._isLastDigit; }
            set { this._isLastDigit = value; }
        }
	}
    #endregion

	// works in a single digit
	#region [abstract class DigitTranslatorBase]
	internal abstract class DigitTranslatorBase
	{
        protected DigitTranslatorBase()
        {
        }

		public abstract string Translate(Digit digit);
	}
	#endregion

	// composite the translators, translate element by the order of the element
	// [ abc ] abc is translator element, a or b or c is also DigitTranslatorBase object
	#region [class DigitCompositeTranslator]
	internal class DigitCompositeTranslator : DigitTranslatorBase
	{
		private DigitTranslatorBase[] _translators;

		public DigitCompositeTranslator(DigitTranslatorBase translator)
		{
			_translators = new DigitTranslatorBase[]{translator};
		}

		public DigitCompositeTranslator(DigitTranslatorBase[] translators)
		{
			_translators = translators;
		}

		/// <summary>
		/// Every child gets the same digit and their outputs are joined in array order, so children
		/// [value, unit] give the value text followed by the unit text.
		/// </summary>
		public override string Translate(Digit digit)
		{
            StringBuilder result = new StringBuilder();
			for(int i = 0; i < _translators.Length; i++)
			{
				DigitTranslatorBase translator = _translators[i];
				result.Append(translator.Translate(digit));
			}

			return result.ToString();
		}
	}
	#endregion

	// collect the policy objects and translators to translate the result,
	// all of the ignorePolicies passed together determine whether to ignore the digit
	#region [class IgnoreDigitTranslator]
	internal class IgnoreDigitTranslator : DigitCompositeTranslator
	{
		private IgnoreDigitPolicy[] _ignorePolicies;

		public IgnoreDigitTranslator(IgnoreDigitPolicy[] policy, DigitTranslatorBase translator)
			: base(translator)
		{
			// A null policy array becomes empty, so ShouldIgnoreValue returns false and every
			// digit is translated.
			_ignorePolicies = policy == null? new IgnoreDigitPolicy[]{} : policy;
		}

		public override string Translate(Digit digit)
		{
			// For an ignored digit the inner translators are not called at all, so any state they
			// keep is not updated for that digit.
			if(ShouldIgnoreValue(digit))
			{
				return string.Empty;
			}

			return base.Translate(digit);
		}

		protected virtual bool ShouldIgnoreValue(Digit digit)
		{
			bool result = false;
			for(int i = 0; i < _ignorePolicies.Length; i++)
			{
				// |= is used rather than ||, so every policy is asked about every digit, even
				// after one has already said yes.
				result |= _ignorePolicies[i].ShouldIgnoreDigit(digit);
			}
			return result;
		}
	}
	#endregion

	// collect the policy object and translator to translate the result,
	// this class inserts a special text before the translated digit
	#region [class InsertDigitTranslator]
	internal class InsertDigitTranslator : DigitCompositeTranslator
	{
        // this InsertPolicy could give back special text to the translator from one policy object.
        private InsertDigitPolicy _insertPolicy;
        // the string inserted before the translated digit value
        private string _insertString = string.Empty;
        
        /// <summary>
        /// The insert string stays empty unless given here or set through InsertString.
        /// </summary>
        public InsertDigitTranslator(InsertDigitPolicy policy,
            DigitTranslatorBase translator)
            : base(translator)
        {
			this._insertPolicy = policy;
		}

        public InsertDigitTranslator(string insertString, InsertDigitPolicy policy, 
                                     DigitTranslatorBase translator)
			: base(translator)
		{
			this._insertString = insertString;
			this._insertPolicy = policy;
		}

		public virtual string InsertString
		{
			get
			{
				return this._insertString;
			}
			set
			{
				this._insertString = value;
			}
		}

		public override string Translate(Digit digit)
		{
			string insert = string.Empty;
			// The policy is asked about every digit, even when the insert string is empty, so a
			// stateful policy such as InsertDigitZeroPolicy stays in step. The policy must not be
			// null.
			if(ShouldInsertSpecialText(digit))
			{
                insert = this._insertString;
			}

			// The inserted text comes before this digit's own text.
			return insert + base.Translate(digit);
		}

		protected virtual bool ShouldInsertSpecialText(Digit digit)
		{
			return this._insertPolicy.ShouldInsertSpecialText(digit);
		}
	}
	#endregion

	// to translate a unit, such as "百", "千", etc.
	// use the order to translate a integer number
	#region [class IntegerUnitDigitTranslator]
	internal class IntegerUnitDigitTranslator : DigitTranslatorBase
	{
		/// <summary>
		/// Unit strings, indexed by the group of orders (the step group) that a digit falls in.
		/// </summary>
		private string[] _units;
        /// <summary>
        /// The first order that gets a unit; lower orders give empty text.
        /// </summary>
        private int _startBit;
        private bool _repeatable;
        private int _step = 1;
        /// <summary>
        /// Index of the last unit group written for the current number; -1 means none has been
        /// written yet.
        /// </summary>
        private int _hasTranslateUnitStepIndex = -1;

		public IntegerUnitDigitTranslator(string[] units, bool repeatable)
		{
			this._units = units == null? new string[]{} : units;
            this._repeatable = repeatable;
		}

        public IntegerUnitDigitTranslator(string[] units, int startBit, int step, bool repeatable)
            : this(units, repeatable)
        {
            this._startBit = startBit;
            this._step = step;
        }


        public override string Translate(Digit digit)
        {
            string result = string.Empty;
            if (digit.Order >= _startBit)
            {
                // [234567][891011]
                int index = (digit.Order - _startBit) / _step;
                // the unit of a step is written only once
                bool hasTranslated = _hasTranslateUnitStepIndex == index;
                // Example with startBit 4, step 4 and units [X, Y]: orders 4–7 give index 0 and
                // orders 8–11 give index 1. Order 4 writes X, orders 5–7 match the stored index
                // and write nothing, and order 8 writes Y. With repeatable set, an index past the
                // table wraps by modulo; without it, those orders get no unit.
                if (index >= _units.Length && _repeatable && _units.Length != 0)
                {
                    index %= _units.Length;
                }
                if (index < _units.Length && !hasTranslated)
                {
                    _hasTranslateUnitStepIndex = index;
                    result = _units[index];
                }
            }

            // Resetting after the number's final digit lets the next number start with no group
            // marked as written.
            if (digit.IsLastDigit)
            {
                _hasTranslateUnitStepIndex = -1;
            }

            return result;
        }
	}
	#endregion

	#region [class IntegerValueDigitTranslator]
	internal class IntegerValueDigitTranslator : DigitTranslatorBase
    {
        String[] _values;
        bool _repeatable;
        public IntegerValueDigitTranslator(string[] values)
            : this(values, false)
        {
        }

        public IntegerValueDigitTranslator(String[] values, bool repeatable)
		{
			this._values = values == null? new string[]{} : values;
			this._repeatable = repeatable;
		}

		/// <summary>
		/// Looks the string up by the digit's absolute value: with a table of ten strings, digit 7
		/// gives values[7]. With repeatable set, 12 on a table of ten wraps to 2; otherwise a value
		/// past the table gives empty.
		/// </summary>
		public override string Translate(Digit digit)
		{
			int num = Math.Abs(digit.Value);
			if(num >= _values.Length && _repeatable && _values.Length != 0)
			{
                num %= _values.Length;
			}

			if(num < _values.Length)
			{
				return _values[num];
			}

			return string.Empty;
		}
	}
	#endregion

	// translate a decimal integer part
	#region [class DecimalIntegerPartTranslator]
	internal class DecimalIntegerPartTranslator
	{
        private DigitCompositeTranslator _integerDigitBitTranslator;

        private int _carry = Digit.DefaultCarry;
		public DecimalIntegerPartTranslator(DigitCompositeTranslator integerDigitBitTranslator)
           :this(integerDigitBitTranslator, Digit.DefaultCarry)
        {
        }

        public DecimalIntegerPartTranslator(DigitCompositeTranslator integerDigitBitTranslator, int carry)
            
		{
            this._integerDigitBitTranslator = integerDigitBitTranslator;
            this._carry = carry;
        }

        public string Translate(Decimal integer)
        {
            string result = string.Empty;
            // The fraction is dropped first. A negative input yields negative digit values, which
            // IntegerValueDigitTranslator maps back through Math.Abs.
            integer = Decimal.Truncate(integer);

            // translate digit by digitbit
            int digitOrder = 0;

            bool IsLastDigit;
            // A do-while is used so that zero still produces one digit: order 0, value 0, flagged
            // last.
            do
            {
                // The last flag is set when no higher digit remains. Example for 305 with carry
                // 10: order 0 value 5, order 1 value 0, then order 2 value 3 flagged last. Each
                // text is prepended, so the output reads from high to low, while translators and
                // policies see the digits from low to high.
                IsLastDigit = Decimal.Truncate(integer / _carry) == decimal.Zero;
                result = this._integerDigitBitTranslator.Translate(
                       new Digit(digitOrder, 
                           (int)(integer % _carry),
                           IsLastDigit)) 
                       + result;
               integer /= _carry;
               integer = Decimal.Truncate(integer);
               digitOrder++;
            }
            while (!IsLastDigit);

            return result;
        }
	}
	#endregion

	#region [class DecimalFractionPartTranslator]
	internal class DecimalFractionPartTranslator
    {
        DigitCompositeTranslator _fractionDigitBitTranslator;
        int _carry = Digit.DefaultCarry;

		public DecimalFractionPartTranslator(
			DigitCompositeTranslator fractionDigitBitTranslator)
            :this(fractionDigitBitTranslator, Digit.DefaultCarry)
		{
            
        }

        public DecimalFractionPartTranslator(
            DigitCompositeTranslator fractionDigitBitTranslator, int carry)
        {
            this._fractionDigitBitTranslator = fractionDigitBitTranslator;
            this._carry = carry;
        }

		public string Translate(Decimal fraction)
        {
            string result = string.Empty;

            // translate digit by digitbit
            int digitOrder = 0;
            // Only the part after the point is kept.
            fraction -= Decimal.Truncate(fraction);

            // With carry 10, each pass shifts one decimal place out, so the loop ends once the
            // decimal's finite fraction digits are used up. Example 0.25: 2.5 gives digit 2 at
            // order 0, then 5.0 gives digit 5 at order 1 flagged last, leaving zero. A zero
            // fraction yields an empty string.
            while (fraction != Decimal.Zero)
            {
               fraction *= _carry;

               // Text is appended, so fraction digits read in the order they are produced.
               result += this._fractionDigitBitTranslator.Translate(
               new Digit(digitOrder, 
                   (int)fraction,
               fraction - (int)fraction == Decimal.Zero));

               fraction -= (int)fraction;

               digitOrder++;

            }
            return result;
        }
	}
	#endregion

	#region [class DecimalNumberTranslator]
	internal class DecimalNumberTranslator
    {
        DecimalIntegerPartTranslator _integerTranslator;
        DecimalFractionPartTranslator _fractionTranslator;
		public DecimalNumberTranslator(
			DecimalIntegerPartTranslator integerTranslator,
			DecimalFractionPartTranslator fractionTranslator)
            : this(integerTranslator, fractionTranslator, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator)
		{
		}

		public DecimalNumberTranslator(
			DecimalIntegerPartTranslator integerTranslator,
			DecimalFractionPartTranslator fractionTranslator, string decimalPoint)
		{
            this._integerTranslator = integerTranslator;
            this._fractionTranslator = fractionTranslator;
			_decimalPoint = decimalPoint;
		}

		/// <summary>
		/// The default separator is read from the current culture's currency format when the
		/// instance is built; the three-argument constructor then overwrites it.
		/// </summary>
		private string _decimalPoint = 
			System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
		public string DecimalPoint
		{
			get
			{
				return _decimalPoint;
			}
			set
			{
				_decimalPoint = value;
			}
		}

        public string Translate(Decimal value)
        {
            string Result = string.Empty;
            // The sign is dropped, so -1.5 and 1.5 give the same text.
            value = Math.Abs(value);
            // to translate the integer part
            Decimal integerValue = Decimal.Truncate(value);
            Result = this._integerTranslator.Translate(integerValue);

            // to the faction part
            value -= integerValue;
            string fractionString = this._fractionTranslator.Translate(value);
            // The separator is written only when the fraction translator returned text. So 12
            // gives no point, while 12.5 gives the integer text, then the separator, then the
            // fraction text.
            if (fractionString != string.Empty)
            {
                Result += _decimalPoint;
                Result += fractionString;
            }
            return Result;
        }

	}
	#endregion

	// define whether the Digit delivered from TranslatorBase object should be ignored
	#region [abstract class IgnoreDigitPolicy]
	internal abstract class IgnoreDigitPolicy
	{
		/// <summary>
		/// returns true when the {<see cref="Digit"/> arg} should be ignored
		/// </summary>
		public abstract bool ShouldIgnoreDigit(Digit digit);
	}
	#endregion

	// define whether the Digit delivered from TranslatorBase object should be handled
	#region [abstract class InsertDigitPolicy]
	internal abstract class InsertDigitPolicy
	{
		public abstract bool ShouldInsertSpecialText(Digit digit);
	}
	#endregion

	// define whether the Digit delivered from TranslatorBase object should be handled
	#region [class InsertDigitZeroPolicy]
	internal class InsertDigitZeroPolicy : InsertDigitPolicy
    {
        /// <summary>
        /// True means no zero marker is due. It starts true, is cleared by any non-zero digit, and
        /// is set again after a marker is given or on the last digit.
        /// </summary>
        private bool _hasInsertZero = true;
        public override bool ShouldInsertSpecialText(Digit digit)
        {
            if (digit.Value != 0)
            {
                this._hasInsertZero = false;
            }

            if (digit.IsLastDigit)
            {
                this._hasInsertZero = true;
            }

            // Example for 1005, with digits arriving from low to high: 5 clears the flag, the 0 at
            // order 1 returns true and sets it, the 0 at order 2 returns false, and the leading 1
            // is last and resets. For 3000 the trailing zeros arrive while the flag is still true,
            // so nothing is inserted. The result is one marker for each run of zeros that has a
            // non-zero digit below it.
            if (digit.Value == 0 && !this._hasInsertZero)
            {
                this._hasInsertZero = true;
                return true;
            }

            return false;
        }
	}
	#endregion

	#region [class IgnoreDigitZeroPolicy]
	internal class IgnoreDigitZeroPolicy: IgnoreDigitPolicy
    {
        public override bool ShouldIgnoreDigit(Digit digit)
        {
            // Zeros are dropped unless flagged last; in the integer part this keeps the single 0
            // produced for the value zero.
            if (digit.Value == 0
                && !digit.IsLastDigit)
            {
                return true;
            }

            return false;
        }
	}
	#endregion

	#region [class IgnoreDigitOneChCulturePolicy]
	internal class IgnoreDigitOneChCulturePolicy : IgnoreDigitPolicy
    {
        public override bool ShouldIgnoreDigit(Digit digit)
        {
            // Drops a 1 only when it is the leading digit at order 1, 5, 9 and so on. So 15 loses
            // its 1 at order 1, while 115 keeps its leading 1, which is at order 2.
            if ((digit.Value == 1)
                && digit.IsLastDigit 
                && digit.Order % 4 == 1)
            {
                return true;
            }

            return false;
        }
	}
	#endregion

	#region [class IgnoreDigitOneJPCulturePolicy]
	internal class IgnoreDigitOneJpCulturePolicy: IgnoreDigitPolicy
    {
        public override bool ShouldIgnoreDigit(Digit digit)
        {
            // Drops any 1 whose order is not a multiple of 4, wherever it stands: in 1111 the
            // digits at orders 1, 2 and 3 are dropped and the one at order 0 is kept.
            if ((digit.Value == 1)
                && digit.Order % 4 != 0)
            {
                return true;
            }

            return false;
        }
	}
	#endregion
}
