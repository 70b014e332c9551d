/*
 * Runs a calculator over decimal values, driven by key names. ProcessOperation dispatches each
 * name. Digits, the point and the sign edit the typed text in _inputingString. A binary operator
 * or "=" reads that text through InputItem and folds it into the running total in _valueItem using
 * the pending operator. Each step appends ExpressionItem records, error items included, to
 * Expression for display. _inputStringIsCalResult marks text that shows a result, so the next
 * digit starts a new number.
 */
using System;
using System.Globalization;

namespace GrapeCity.Win.Views
{
	internal class ArithmeticProcessor
	{
		public string InputingString
		{
			get
			{
				return this._inputingString;
			}
		}
		public decimal MemoryValue
		{
			get
			{
				return this._memoryValue;
			}
			set
			{
				this._memoryValue = value;
			}
		}
		public ExpressionItem ValueItem
		{
			get
			{
				return this._valueItem;
			}
		}
		/// <summary>
		/// Each read rebuilds the operand from the current text and stores it in the one shared
		/// _inputItem, so callers clone it before keeping it. The text "" or "-" gives status Empty
		/// with value 0, and text that fails to parse gives Error with value 0.
		/// </summary>
		public ExpressionItem InputItem
		{
			get
			{
				OperandStatus status;
				decimal value;
				value = default(decimal);
				string errorMessage = string.Empty;
				if (this._inputingString == string.Empty || this._inputingString == "-")
				{
					status = OperandStatus.Empty;
					value = default(decimal);
				}
				else
				{
					status = OperandStatus.Normal;
					try
					{
						value = Convert.ToDecimal(this._inputingString, CultureInfo.InvariantCulture);
					}
					catch
					{
						value = default(decimal);
						status = OperandStatus.Error;
						errorMessage = ErrorMessage.InvalidInput;
					}
				}
				this._inputItem.Operand = new Operand(value, status);
				return this._inputItem;
			}
		}
		public ExpressionCollection Expression
		{
			get
			{
				return this._expression;
			}
		}
		protected bool HasDecimalPoint
		{
			get
			{
				return this._inputingString.IndexOf(".") != -1;
			}
		}
		/// <summary>
		/// Values outside 0..15 throw and leave the old setting in place.
		/// </summary>
		public int DecimalDigit
		{
			get
			{
				return this._decimalDigit;
			}
			set
			{
				if (value > 15 || value < 0)
				{
					throw new ArgumentOutOfRangeException("DecimalDigit", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[]
					{
						"DecimalDigit",
						value.ToString(CultureInfo.CurrentCulture),
						0,
						15
					}));
				}
				if (this._decimalDigit != value)
				{
					this._decimalDigit = value;
				}
			}
		}
		/// <summary>
		/// When true, ResetInputingString shows values with DecimalDigit fixed decimals, so 3.14159
		/// with 2 shows "3.14".
		/// </summary>
		public bool UseDecimalDigit
		{
			get
			{
				return this._useDecimalDigit;
			}
			set
			{
				if (this._useDecimalDigit != value)
				{
					this._useDecimalDigit = value;
				}
			}
		}
		private const int MAX_VALIDCOUNT = 15;
		private const int MAX_DECIMALDIGIT = 28;
		private string _inputingString = string.Empty;
		/// <summary>
		/// True while the text holds a computed or recalled value. The next digit or point then
		/// replaces the text, and backspace is ignored.
		/// </summary>
		private bool _inputStringIsCalResult;
		private ExpressionItem _valueItem = new ExpressionItem(OperatorType.None, new Operand());
		private ExpressionItem _inputItem = new ExpressionItem(OperatorType.None, new Operand());
		private ExpressionCollection _expression = new ExpressionCollection();
		private decimal _memoryValue;
		private int _decimalDigit = 2;
		private bool _useDecimalDigit;
		public ArithmeticProcessor()
		{
		}
		public virtual void ResetExpression()
		{
			this.ResetExpression(default(decimal));
		}
		/// <summary>
		/// Clears the recorded expression and restarts the running total at value; the pending
		/// operator and the typed text are kept.
		/// </summary>
		public virtual void ResetExpression(decimal value)
		{
			this.Expression.Clear();
			this._valueItem = new ExpressionItem(OperatorType.None, new Operand());
			this._valueItem.Operand.Value = value;
		}
		/// <summary>
		/// Sets the operator waiting for the next operand, then replaces the text with value, or
		/// clears it when value is null.
		/// </summary>
		public virtual void ResetInputingItem(OperatorType operatorType, object value, bool shouldFireException)
		{
			this._inputItem.OperatorType = operatorType;
			this.ResetInputingString(value, shouldFireException, false);
		}
		/// <summary>
		/// Converts value using the current culture and rounds it to 15 significant digits. With
		/// shouldCheckLength it also rejects text longer than 15 digits plus the sign, the point
		/// and a leading "0", so 12345678901234567890 (20 characters, no point) fails. A null,
		/// unconvertible or rejected value empties the text and, if shouldFireException is set,
		/// adds an invalid-input item. Both paths clear the result flag, so callers showing a
		/// result must set it again afterwards.
		/// </summary>
		public virtual void ResetInputingString(object value, bool shouldFireException, bool shouldCheckLength)
		{
			decimal result;
			result = default(decimal);
			bool flag = true;
			try
			{
				if (value == null)
				{
					flag = false;
				}
				else
				{
					result = Convert.ToDecimal(value, CultureInfo.CurrentCulture);
				}
			}
			catch
			{
				flag = false;
			}
			if (flag)
			{
				result = this.RoundValueToValidLength(result, 15);
				if (shouldCheckLength)
				{
					string text = result.ToString(CultureInfo.InvariantCulture);
					int num = (text.IndexOf(".") != -1) ? (15 + ".".Length) : 15;
					if (result < 0m)
					{
						num += "-".Length;
					}
					if (text.StartsWith("0.") || text.StartsWith("-0."))
					{
						num++;
					}
					if (text.Length > num)
					{
						flag = false;
					}
				}
			}
			if (flag)
			{
				if (this.UseDecimalDigit)
				{
					this._inputingString = result.ToString("f" + this.DecimalDigit.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
				}
				else
				{
					this._inputingString = result.ToString(CultureInfo.InvariantCulture);
				}
			}
			else
			{
				if (shouldFireException)
				{
					this.Expression.Add(new ExpressionItem(OperatorType.None, new Operand(ErrorMessage.InvalidInput)));
				}
				this._inputingString = string.Empty;
			}
			this._inputStringIsCalResult = false;
		}
		/// <summary>
		/// Unlike ProcessClear, this also clears the result flag; memory is kept in both.
		/// </summary>
		public virtual void ResetCachedData()
		{
			this._inputingString = string.Empty;
			this._inputItem = new ExpressionItem(OperatorType.None, new Operand());
			this._valueItem = new ExpressionItem(OperatorType.None, new Operand());
			this._expression.Clear();
			this._inputStringIsCalResult = false;
		}
		/// <summary>
		/// Empty or unknown names do nothing.
		/// </summary>
		public virtual void ProcessOperation(string name)
		{
			if (name == string.Empty)
			{
				return;
			}
			switch (name)
			{
			case "BS":
				this.ProcessBS();
				return;
			case "CE":
				this.ProcessClearError();
				return;
			case "C":
				this.ProcessClear();
				return;
			case ".":
				this.ProcessDecimalPoint();
				return;
			case "=":
				this.ProcessEqual();
				return;
			case "MS":
				this.ProcessMemorySave();
				return;
			case "MR":
				this.ProcessMemoryLoad();
				return;
			case "MC":
				this.ProcessMemoryClear();
				return;
			case "M+":
				this.ProcessMemoryPlus();
				return;
			case "+/-":
				this.ProcessSign("+/-");
				return;
			case "*":
			case "+":
			case "-":
			case "/":
				this.ProcessFormulaOperator(name);
				return;
			case "1/x":
			case "SQRT":
			case "%":
				this.ProcessSingleOperator(name);
				return;
			case "0":
			case "1":
			case "2":
			case "3":
			case "4":
			case "5":
			case "6":
			case "7":
			case "8":
			case "9":
				this.ProcessNumber(name);
				break;
			default:
				return;
			}
		}
		/// <summary>
		/// Returns 0 when the text is empty or doesn't parse, as with a lone "-".
		/// </summary>
		public decimal GetInputingValue()
		{
			decimal result;
			result = default(decimal);
			if (!string.IsNullOrEmpty(this._inputingString))
			{
				try
				{
					result = Convert.ToDecimal(this._inputingString, CultureInfo.InvariantCulture);
				}
				catch
				{
				}
			}
			return result;
		}
		/// <summary>
		/// Rounds away decimals so the value keeps at most maxCount significant digits; text with
		/// no point is returned unchanged. The allowed length counts the point, a "-" and the
		/// leading zero of values below 1. With 15: 12345.6789012345678 has 19 characters against
		/// 16, so it is rounded to 16-1-5 = 10 decimals, giving 12345.6789012346.
		/// </summary>
		public decimal RoundValueToValidLength(decimal value, int maxCount)
		{
			string text = value.ToString(CultureInfo.InvariantCulture);
			int num = text.IndexOf(".");
			if (num != -1)
			{
				int num2 = (value >= 0m) ? (maxCount + ".".Length) : (maxCount + ".".Length + "-".Length);
				if (Math.Abs(value) < 1m)
				{
					num2++;
				}
				if (text.Length > num2)
				{
					int num3 = num2 - ".".Length - num;
					// decimal.Round takes at most 28 decimals, so at 28 or more the value is
					// returned as it is.
					if (num3 >= 28)
					{
						return value;
					}
					// A negative count means the integer part alone is over the limit, so only the
					// fraction is dropped.
					value = ((num3 >= 0) ? decimal.Round(value, num3) : decimal.Round(value, 0));
				}
			}
			return value;
		}
		/// <summary>
		/// Appends one digit and drops a lone leading zero, so "0" then "5" gives "5" and "-0"
		/// becomes "-5". The length limit is 15 digits plus one for a point, one for a leading "-"
		/// and one for the "0" of "0.".
		/// </summary>
		protected virtual void ProcessNumber(string value)
		{
			if (this._inputStringIsCalResult)
			{
				this._inputingString = string.Empty;
				this._inputStringIsCalResult = false;
			}
			if (this._inputingString == "0")
			{
				this._inputingString = string.Empty;
			}
			else
			{
				if (this._inputingString == "-0")
				{
					this._inputingString = "-";
				}
			}
			int num = this.HasDecimalPoint ? (15 + ".".Length) : 15;
			if (this._inputingString.StartsWith("-"))
			{
				num += "-".Length;
			}
			if (this._inputingString.StartsWith("0.") || this._inputingString.StartsWith("-0."))
			{
				num++;
			}
			if (this._inputingString.Length < num)
			{
				this._inputingString += value;
			}
		}
		protected virtual void ProcessDecimalPoint()
		{
			if (this._inputStringIsCalResult)
			{
				this._inputingString = string.Empty;
				this._inputStringIsCalResult = false;
			}
			if (!this.HasDecimalPoint)
			{
				if (this._inputingString == string.Empty)
				{
					this._inputingString += "0.";
					return;
				}
				this._inputingString += ".";
			}
		}
		/// <summary>
		/// Toggles a leading "-". An empty text becomes "-", which InputItem still treats as empty.
		/// </summary>
		protected virtual void ProcessSign(string name)
		{
			if (this._inputStringIsCalResult)
			{
				this._inputStringIsCalResult = false;
			}
			if (this._inputingString.StartsWith("-"))
			{
				this._inputingString = this._inputingString.Remove(0, "-".Length);
				return;
			}
			this._inputingString = "-" + this._inputingString;
		}
		/// <summary>
		/// A "-" pressed with empty text while an operator is pending starts a negative number: "5
		/// * -" keeps "*" and sets the text to "-". With no operand typed, the new operator just
		/// replaces the pending one. Otherwise the operand is recorded and folded into the total,
		/// and the new operator waits with empty text. For the first operator the pending operator
		/// is None, so the fold just copies the operand: "5 +" sets the total to 5.
		/// </summary>
		protected virtual void ProcessFormulaOperator(string name)
		{
			if (this.IsSign(name) && this._inputItem.OperatorType != OperatorType.None)
			{
				this.ProcessSign(name);
				return;
			}
			OperatorType operatorTypeFromName = this.GetOperatorTypeFromName(name);
			if (this._inputingString == string.Empty || this._inputingString == "-")
			{
				this._inputItem.OperatorType = operatorTypeFromName;
				this._inputingString = string.Empty;
				return;
			}
			this.Expression.Add((ExpressionItem)this.InputItem.Clone());
			this.PerformCalculate();
			this.ResetInputingItem(operatorTypeFromName, null, false);
			this._inputStringIsCalResult = false;
		}
		/// <summary>
		/// Replaces the text with a result worked out from the current input. For %, the result is
		/// the total times the input over 100, so "200 + 10 %" shows 20. A zero input for 1/x or a
		/// negative input for SQRT records an error item and clears the text.
		/// </summary>
		protected virtual void ProcessSingleOperator(string name)
		{
			decimal inputingValue = this.GetInputingValue();
			if (!(name == "SQRT"))
			{
				if (!(name == "1/x"))
				{
					if (!(name == "%"))
					{
						return;
					}
					try
					{
						decimal value = this.ValueItem.Operand.Value * inputingValue / 100m;
						this.ResetInputingString(value, false, false);
					}
					catch (OverflowException)
					{
						this.Expression.Add(new ExpressionItem(OperatorType.None, new Operand(ErrorMessage.Overflow)));
						this.ResetInputingString(null, false, false);
					}
				}
				else
				{
					if (inputingValue == 0m)
					{
						this.Expression.Add(new ExpressionItem(OperatorType.None, new Operand(ErrorMessage.DivideByZero)));
						this.ResetInputingString(null, false, false);
					}
					else
					{
						decimal value = 1m / inputingValue;
						this.ResetInputingString(value, false, false);
					}
				}
			}
			else
			{
				if (inputingValue < 0m)
				{
					this.Expression.Add(new ExpressionItem(OperatorType.None, new Operand(ErrorMessage.SQRTByNegtive)));
					this.ResetInputingString(null, false, false);
				}
				else
				{
					double value = Math.Sqrt(Convert.ToDouble(inputingValue));
					this.ResetInputingString(value, false, false);
				}
			}
			this._inputStringIsCalResult = true;
		}
		/// <summary>
		/// Does nothing when no operator is pending. With empty text the total is used again as the
		/// operand, so "5 + =" gives 10; a lone "-" counts as 0. The rounded result is recorded as
		/// an Equal item and becomes the new text, marked as a result, with no operator pending.
		/// </summary>
		protected virtual void ProcessEqual()
		{
			if (this._inputItem.OperatorType == OperatorType.None)
			{
				return;
			}
			ExpressionItem expressionItem = (ExpressionItem)this.InputItem.Clone();
			if (this._inputingString == string.Empty)
			{
				expressionItem = new ExpressionItem(this.InputItem.OperatorType, (Operand)this.ValueItem.Operand.Clone());
			}
			else
			{
				if (this._inputingString == "-")
				{
					expressionItem = new ExpressionItem(this.InputItem.OperatorType, new Operand(0m, OperandStatus.Normal));
				}
			}
			this.Expression.Add(expressionItem);
			try
			{
				this._valueItem = this.ValueItem + expressionItem;
			}
			catch (Exception ex)
			{
				string errorMessage = string.Empty;
				if (ex is DivideByZeroException)
				{
					errorMessage = ErrorMessage.DivideByZero;
				}
				else
				{
					if (ex is OverflowException)
					{
						errorMessage = ErrorMessage.Overflow;
					}
					else
					{
						errorMessage = ex.Message;
					}
				}
				this.Expression.Add(new ExpressionItem(OperatorType.None, new Operand(errorMessage)));
				this._valueItem = new ExpressionItem(OperatorType.None, new Operand());
			}
			decimal d = this.RoundValueToValidLength(this._valueItem.Operand.Value, 15);
			this._valueItem.Operand = new Operand(d);
			this.Expression.Add(new ExpressionItem(OperatorType.Equal, (Operand)this.ValueItem.Operand.Clone()));
			this.ResetInputingItem(OperatorType.None, this.ValueItem.Operand.Value, false);
			this._inputStringIsCalResult = true;
		}
		/// <summary>
		/// Only typed text loses its last character; a shown result is left as it is.
		/// </summary>
		protected virtual void ProcessBS()
		{
			if (!this._inputStringIsCalResult && this._inputingString.Length > 0)
			{
				this._inputingString = this._inputingString.Remove(this._inputingString.Length - 1, 1);
			}
		}
		/// <summary>
		/// Memory and the result flag are kept.
		/// </summary>
		protected virtual void ProcessClear()
		{
			this.Expression.Clear();
			this._inputItem = new ExpressionItem(OperatorType.None, new Operand());
			this._inputingString = string.Empty;
			this._valueItem = new ExpressionItem(OperatorType.None, new Operand());
		}
		/// <summary>
		/// Only the typed text is cleared; the pending operator and the total stay.
		/// </summary>
		protected virtual void ProcessClearError()
		{
			this._inputingString = string.Empty;
		}
		protected virtual void ProcessMemorySave()
		{
			this._memoryValue = this.GetInputingValue();
		}
		protected virtual void ProcessMemoryClear()
		{
			this._memoryValue = 0m;
		}
		protected virtual void ProcessMemoryLoad()
		{
			this.ResetInputingString(this.MemoryValue, false, false);
			this._inputStringIsCalResult = true;
		}
		protected virtual void ProcessMemoryPlus()
		{
			this._memoryValue += this.GetInputingValue();
		}
		/// <summary>
		/// "+/-" always counts as a sign, and "-" only when no operand has been typed.
		/// </summary>
		protected virtual bool IsSign(string name)
		{
			return name == "+/-" || (name == "-" && this._inputingString == string.Empty);
		}
		/// <summary>
		/// Anything else, null included, gives None.
		/// </summary>
		protected OperatorType GetOperatorTypeFromName(string name)
		{
			if (name != null)
			{
				if (!(name == "+"))
				{
					if (!(name == "-"))
					{
						if (!(name == "*"))
						{
							if (!(name == "/"))
							{
								if (name == "=")
								{
									return OperatorType.Equal;
								}
							}
							else
							{
								return OperatorType.Divide;
							}
						}
						else
						{
							return OperatorType.Multiply;
						}
					}
					else
					{
						return OperatorType.Minus;
					}
				}
				else
				{
					return OperatorType.Plus;
				}
			}
			return OperatorType.None;
		}
		/// <summary>
		/// On failure it records an error item and restarts the total at 0, just as ProcessEqual
		/// does.
		/// </summary>
		internal void PerformCalculate()
		{
			try
			{
				this._valueItem = this.ValueItem + this.InputItem;
			}
			catch (Exception ex)
			{
				string errorMessage = string.Empty;
				if (ex is DivideByZeroException)
				{
					errorMessage = ErrorMessage.DivideByZero;
				}
				else
				{
					if (ex is OverflowException)
					{
						errorMessage = ErrorMessage.Overflow;
					}
					else
					{
						errorMessage = ex.Message;
					}
				}
				this.Expression.Add(new ExpressionItem(OperatorType.None, new Operand(errorMessage)));
				this._valueItem = new ExpressionItem(OperatorType.None, new Operand());
			}
		}
	}
}
