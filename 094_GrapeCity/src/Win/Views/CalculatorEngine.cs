using System;
using System.Globalization;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// The arithmetic of the button calculator, the way a desk calculator works: digits build the
    /// entry, a binary operator takes the shown value and waits for the next one, "=" completes
    /// (and repeats the last operation when pressed again), and the memory keys work on the shown
    /// value. An impossible operation (division by zero, the root of a negative number, an
    /// overflow) puts the calculator in its error state until C or CE.
    /// </summary>
    internal class CalculatorEngine
    {
        private const int MaxDigits = 15;

        private string _entry;            // the digits being typed, or null when the display shows a result
        private decimal _display;         // the shown value
        private decimal _accumulator;
        private string _pendingOperator;  // "+", "-", "*", "/" or null
        private string _lastOperator;     // for repeated "="
        private decimal _lastOperand;
        private decimal _memory;
        private bool _hasMemory;
        private bool _error;

        /// <summary>Raised when the shown text changes.</summary>
        public event EventHandler TextChanged;

        public CalculatorEngine()
        {
            this.Clear();
        }

        /// <summary>Whether the calculator is in its error state.</summary>
        public bool IsExceptionStatus
        {
            get { return this._error; }
        }

        /// <summary>Whether the memory holds a value (the memory indicator is lit).</summary>
        public bool HasMemory
        {
            get { return this._hasMemory; }
        }

        /// <summary>The shown value; null in the error state.</summary>
        public decimal? Value
        {
            get { return this._error ? (decimal?)null : this.CurrentValue; }
        }

        /// <summary>
        /// The shown text: the number with its decimal point always shown ("0.", "12.5"), or the
        /// error text. Setting a number text starts a new calculation from it.
        /// </summary>
        public string Text
        {
            get
            {
                if (this._error)
                {
                    return ArithmeticView.ERROR_TEXT;
                }
                string separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                if (this._entry != null)
                {
                    return this._entry.Contains(separator) ? this._entry : this._entry + separator;
                }
                return FormatValue(this._display);
            }
            set
            {
                string old = this.Text;
                this.ClearCore();
                decimal parsed;
                string text = (value ?? string.Empty).Trim();
                if (text.Length > 0)
                {
                    if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out parsed))
                    {
                        this._display = Round(parsed);
                    }
                    else
                    {
                        throw new ArgumentException(SR.GetString("InvalidArgument", "Text", value), nameof(value));
                    }
                }
                this.RaiseIfChanged(old);
            }
        }

        /// <summary>Clears the calculation (C); the memory is kept.</summary>
        public void Clear()
        {
            string old = this.Text;
            this.ClearCore();
            this.RaiseIfChanged(old);
        }

        private void ClearCore()
        {
            this._entry = null;
            this._display = 0m;
            this._accumulator = 0m;
            this._pendingOperator = null;
            this._lastOperator = null;
            this._lastOperand = 0m;
            this._error = false;
        }

        /// <summary>Presses the key of the name (CalculatorKeyNames); unknown names do nothing.</summary>
        public void Process(string keyName)
        {
            if (string.IsNullOrEmpty(keyName))
            {
                return;
            }
            string old = this.Text;
            if (this._error && keyName != CalculatorKeyNames.DeleteAll && keyName != CalculatorKeyNames.Delete)
            {
                return;
            }
            try
            {
                this.ProcessCore(keyName);
            }
            catch (OverflowException)
            {
                this._error = true;
            }
            catch (DivideByZeroException)
            {
                this._error = true;
            }
            this.RaiseIfChanged(old);
        }

        private void ProcessCore(string keyName)
        {
            switch (keyName)
            {
                case CalculatorKeyNames.Zero:
                case CalculatorKeyNames.One:
                case CalculatorKeyNames.Two:
                case CalculatorKeyNames.Three:
                case CalculatorKeyNames.Four:
                case CalculatorKeyNames.Five:
                case CalculatorKeyNames.Six:
                case CalculatorKeyNames.Seven:
                case CalculatorKeyNames.Eight:
                case CalculatorKeyNames.Nine:
                    this.AppendDigit(keyName[0]);
                    break;
                case CalculatorKeyNames.Point:
                    this.AppendPoint();
                    break;
                case CalculatorKeyNames.Sign:
                    this.ChangeSign();
                    break;
                case CalculatorKeyNames.BackSpace:
                    this.BackSpace();
                    break;
                case CalculatorKeyNames.Delete:
                    this._entry = null;
                    this._display = 0m;
                    this._error = false;
                    break;
                case CalculatorKeyNames.DeleteAll:
                    this.ClearCore();
                    break;
                case CalculatorKeyNames.Add:
                case CalculatorKeyNames.Minus:
                case CalculatorKeyNames.Multiply:
                case CalculatorKeyNames.Divide:
                    this.BinaryOperator(keyName);
                    break;
                case CalculatorKeyNames.Equal:
                    this.Equal();
                    break;
                case CalculatorKeyNames.SQRT:
                    {
                        decimal value = this.CurrentValue;
                        if (value < 0m)
                        {
                            this._error = true;
                            return;
                        }
                        this.ShowResult((decimal)Math.Sqrt((double)value));
                    }
                    break;
                case CalculatorKeyNames.Reciprocal:
                    {
                        decimal value = this.CurrentValue;
                        if (value == 0m)
                        {
                            this._error = true;
                            return;
                        }
                        this.ShowResult(1m / value);
                    }
                    break;
                case CalculatorKeyNames.Percent:
                    // x% of the pending left operand: 200 + 10% shows 20.
                    this.ShowResult(this._pendingOperator != null ? this._accumulator * this.CurrentValue / 100m : 0m);
                    break;
                case CalculatorKeyNames.MemoryClear:
                    this._memory = 0m;
                    this._hasMemory = false;
                    break;
                case CalculatorKeyNames.MemoryLoad:
                    this.ShowResult(this._memory);
                    break;
                case CalculatorKeyNames.MemorySave:
                    this._memory = this.CurrentValue;
                    this._hasMemory = this._memory != 0m;
                    this._entry = null;
                    this._display = this.CurrentValue;
                    break;
                case CalculatorKeyNames.MemoryPlus:
                    this._memory += this.CurrentValue;
                    this._hasMemory = this._memory != 0m;
                    this._entry = null;
                    this._display = this.CurrentValue;
                    break;
            }
        }

        private decimal CurrentValue
        {
            get
            {
                if (this._entry != null)
                {
                    decimal value;
                    if (decimal.TryParse(this._entry, NumberStyles.Number, CultureInfo.CurrentCulture, out value))
                    {
                        return value;
                    }
                    return 0m;
                }
                return this._display;
            }
        }

        private void AppendDigit(char digit)
        {
            if (this._entry == null || this._entry == "0")
            {
                this._entry = digit.ToString();
            }
            else if (this._entry == "-0")
            {
                this._entry = "-" + digit;
            }
            else if (CountDigits(this._entry) < MaxDigits)
            {
                this._entry += digit;
            }
        }

        private void AppendPoint()
        {
            string separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            if (this._entry == null)
            {
                this._entry = "0" + separator;
            }
            else if (!this._entry.Contains(separator))
            {
                this._entry += separator;
            }
        }

        private void ChangeSign()
        {
            if (this._entry != null)
            {
                this._entry = this._entry.StartsWith("-", StringComparison.Ordinal) ? this._entry.Substring(1) : "-" + this._entry;
            }
            else
            {
                this._display = -this._display;
            }
        }

        private void BackSpace()
        {
            if (this._entry == null)
            {
                return;
            }
            this._entry = this._entry.Substring(0, this._entry.Length - 1);
            if (this._entry.Length == 0 || this._entry == "-")
            {
                this._entry = "0";
            }
        }

        private void BinaryOperator(string op)
        {
            if (this._pendingOperator != null && this._entry != null)
            {
                // 1 + 2 * completes 1 + 2 first
                this._accumulator = Calculate(this._accumulator, this._pendingOperator, this.CurrentValue);
                this._display = this._accumulator;
            }
            else
            {
                this._accumulator = this.CurrentValue;
                this._display = this._accumulator;
            }
            this._entry = null;
            this._pendingOperator = op;
            this._lastOperator = null;
        }

        private void Equal()
        {
            if (this._pendingOperator != null)
            {
                decimal right = this.CurrentValue;
                decimal result = Calculate(this._accumulator, this._pendingOperator, right);
                this._lastOperator = this._pendingOperator;
                this._lastOperand = right;
                this._pendingOperator = null;
                this.ShowResult(result);
                this._accumulator = result;
            }
            else if (this._lastOperator != null)
            {
                // pressing = again repeats the last operation on the result
                decimal result = Calculate(this.CurrentValue, this._lastOperator, this._lastOperand);
                this.ShowResult(result);
                this._accumulator = result;
            }
            else
            {
                this.ShowResult(this.CurrentValue);
            }
        }

        private void ShowResult(decimal value)
        {
            this._display = Round(value);
            this._entry = null;
        }

        private static decimal Calculate(decimal left, string op, decimal right)
        {
            switch (op)
            {
                case CalculatorKeyNames.Add:
                    return left + right;
                case CalculatorKeyNames.Minus:
                    return left - right;
                case CalculatorKeyNames.Multiply:
                    return left * right;
                case CalculatorKeyNames.Divide:
                    if (right == 0m)
                    {
                        throw new DivideByZeroException();
                    }
                    return left / right;
                default:
                    return right;
            }
        }

        /// <summary>Keeps 15 significant digits; a result beyond them in the integer part is an overflow.</summary>
        private static decimal Round(decimal value)
        {
            decimal abs = Math.Abs(value);
            if (abs >= 1000000000000000m)
            {
                throw new OverflowException();
            }
            int integerDigits = abs < 1m ? 1 : (int)Math.Floor(Math.Log10((double)abs)) + 1;
            int decimals = Math.Max(0, MaxDigits - integerDigits);
            return Math.Round(value, Math.Min(decimals, 28), MidpointRounding.AwayFromZero);
        }

        private static int CountDigits(string entry)
        {
            int count = 0;
            foreach (char c in entry)
            {
                if (char.IsDigit(c))
                {
                    count++;
                }
            }
            return count;
        }

        private static string FormatValue(decimal value)
        {
            string separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            string text = (value / 1.000000000000000000000000000000000m).ToString(CultureInfo.CurrentCulture);
            if (text.Contains(separator))
            {
                text = text.TrimEnd('0');
                return text;
            }
            return text + separator;
        }

        private void RaiseIfChanged(string oldText)
        {
            if (this.Text != oldText)
            {
                this.TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
