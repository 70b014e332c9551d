using System;
using GrapeCity.Spreadsheet;

namespace GrapeCity.CalcEngine
{
	/// <summary>
	/// <para xml:lang="en">Represents the number formatted value of a cell.</para>
	/// <para xml:lang="ja">セルの数値書式設定値を表します。</para>
	/// </summary>
	public sealed class FormattedCellValue : IFormattedCellValue2
	{
		//==========================================================
		// Fields
		private PrimitiveValue _value;
		private Formatter _formatter;

		//==========================================================
		// Constructor
		internal FormattedCellValue(object value, Formatter formatter)
		{
			// The value is copied into a fresh PrimitiveValue, so later changes to the caller's
			// value do not reach this instance.
			_value = new PrimitiveValue();

			// CellValue is matched first so it goes through the by-ref overload rather than being
			// boxed into the object overload.
			if (value is CellValue)
			{
				var cellValue = (CellValue)value;
				_value.SetValue(ref cellValue, false);
			}
			else
			{
				_value.SetValue(value, false);
			}

			_formatter = formatter;
		}

		//==========================================================
		// Factory method

		/// <summary>
		/// <para xml:lang="en">Returns the formatted value created from the specified workbook, value, and number format code.</para>
		/// <para xml:lang="ja">指定のブック、値及び数値書式コードから作成した設定値オブジェクトを返します。</para>
		/// </summary>
		/// <param name="workbook">
		/// <para xml:lang="en">The workbook.</para>
		/// <para xml:lang="ja">ブック。</para>
		/// </param>
		/// <param name="value">
		/// <para xml:lang="en">The value.</para>
		/// <para xml:lang="ja">値。</para>
		/// </param>
		/// <param name="numFmt">
		/// <para xml:lang="en">The number format.</para>
		/// <para xml:lang="ja">書式コード。</para>
		/// </param>
		/// <returns>
		/// <para xml:lang="en">The created formatted value.</para>
		/// <para xml:lang="ja">設定値オブジェクト。</para>
		/// </returns>
		public static FormattedCellValue Create(IWorkbook workbook, object value, string numFmt)
		{
			WorkbookSet workbookSet = ((Workbook)workbook)._workbookSet;
			var formatter = new Formatter(workbookSet.Culture, workbookSet.LanguagePackage);

			// Blank or whitespace-only codes are normalised to the empty code, which
			// HasNumericFormat treats like General.
			if (string.IsNullOrWhiteSpace(numFmt))
			{
				numFmt = "";
			}

			// A code the formatter cannot parse yields null rather than an exception, so callers
			// must check the result.
			if (formatter.Parse(numFmt, NumberFormatConvertMode.None))
			{
				return new FormattedCellValue(value, formatter);
			}

			return null;
		}

		//==========================================================
		// Properties
		/// <summary>
		/// <para xml:lang="en">Gets the basic primitive value.</para>
		/// <para xml:lang="ja">基本プリミティブ値。</para>
		/// </summary>
		public IReadonlyPrimitiveValue BasicValue => _value;

		/// <summary>
		/// <para xml:lang="en">Gets or sets the format code (number format), as a string.</para>
		/// <para xml:lang="ja">数値書式コードを文字列で示す値。</para>
		/// </summary>
		public string Format
		{
			get
			{
				return _formatter.FormatCode;
			}
			set
			{
				// The result of Parse is ignored here, so an invalid code does not throw;
				// FormatCode then reflects whatever state the formatter kept.
				_formatter.Parse(value, NumberFormatConvertMode.None);
			}
		}

		/// <summary>
		/// <para xml:lang="en">Gets or sets the format code (number format), as a <see cref="IFormatter"/> object.</para>
		/// <para xml:lang="ja">数値書式コードを<see cref="IFormatter"/>オブジェクトで示す値。</para>
		/// </summary>
		public IFormatter Formatter => _formatter;

		string IFormattedCellValue2.FormattedText
		{
			get
			{
				IReadonlyPrimitiveValue value = this.BasicValue;

				FormatResult res;

				// Each stored kind goes to its own Format overload; anything else falls back to
				// the boxed object.
				switch (value.ValueType)
				{
					case PrimitiveValueType.Empty:
						// An empty cell always shows as empty text, whatever the format code.
						return "";

					case PrimitiveValueType.Error:
						res = _formatter.Format(value.GetError(), 0);
						break;

					case PrimitiveValueType.Logical:
						res = _formatter.Format(value.GetLogical(), 0);
						break;

					case PrimitiveValueType.Text:
						res = _formatter.Format(value.GetText(), 0);
						break;

					case PrimitiveValueType.Number:
						res = _formatter.Format(value.GetNumber(), 0);
						break;

					case PrimitiveValueType.Date:
						res = _formatter.Format(value.GetDate(), 0);
						break;

					case PrimitiveValueType.Time:
						res = _formatter.Format(value.GetTime(), 0);
						break;

					default:
						res = _formatter.Format(value.GetObject(), 0);
						break;
				}

				// A failed format shows as empty text rather than an error string.
				if (!res._success)
				{
					return "";
				}

				return res.Text;
			}
		}

		/// <summary>
		/// <para xml:lang="en">Gets the value type formatted by the number format code.</para>
		/// <para xml:lang="ja">数値書式コードで整形した結果の値種別。</para>
		/// </summary>
		public PrimitiveValueType ValueType
		{
			get
			{
				// Date is tested before time and number, so a code holding both date and time
				// parts reports Date.
				if (_formatter.ContainsDateFormat())
				{
					return PrimitiveValueType.Date;
				}

				if (_formatter.ContainsTimeFormat())
				{
					return PrimitiveValueType.Time;
				}

				if (_formatter.ContainsNumericFormat())
				{
					return PrimitiveValueType.Number;
				}

				// Under General or an empty code the stored type passes through unchanged; any
				// other code without date, time or number parts reports Text.
				if (HasNumericFormat())
				{
					return BasicValue.ValueType;
				}

				return PrimitiveValueType.Text;
			}
		}

		/// <summary>
		/// True when the code is empty or General, meaning text may still be read as a number, date
		/// or time.
		/// </summary>
		private bool HasNumericFormat()
		{
			return string.IsNullOrEmpty(_formatter.FormatCode) || _formatter.IsGeneral();
		}

		//==========================================================
		// Methods

		/// <summary>
		/// <para xml:lang="en">When implemented in a derived class, returns the value, as a DateTime structure.</para>
		/// <para xml:lang="ja">派生クラスでオーバーライドされた場合、この値を<see cref="DateTime"/>構造体として取得します。</para>
		/// </summary>
		/// <param name="context">
		/// <para xml:lang="en">An evaluator context.</para>
		/// <para xml:lang="ja">評価コンテキスト。</para>
		/// </param>
		/// <param name="catchError">
		/// <para xml:lang="en">Whether to catch an error when converting to a DateTime fails or not.</para>
		/// <para xml:lang="ja">型変換に失敗した際のエラーを捕捉するかどうか。</para>
		/// </param>
		/// <returns>
		/// <para xml:lang="en">The value, as a DateTime structure.</para>
		/// <para xml:lang="ja">内包する値、または<see cref="DateTime.MinValue"/>。</para>
		/// </returns>
		public DateTime GetDate(IEvaluationContext context = null, bool catchError = true)
		{
			double num = 0;
			bool hasNumber = false;

			switch (BasicValue.ValueType)
			{
				case PrimitiveValueType.Date:
					return _value._date;

				case PrimitiveValueType.Number:
					num = _value._number;
					hasNumber = true;
					break;

				case PrimitiveValueType.Time:
					num = CalcHelper.ToNumber(_value._timeSpan);
					hasNumber = true;
					break;

				case PrimitiveValueType.Text:
					// Text is only converted under General or a date code; under any other code it
					// falls through to the error path.
					if (HasNumericFormat() || this._formatter.ContainsDateFormat())
					{
						if (context != null)
						{
							var ctx = (EvaluationContext)context;
							// Date parsing is tried before numeric parsing, so text that reads as
							// either becomes a date.
							hasNumber = ctx.TryConvertToDateTime(_value._text, ref num)
								|| ctx.TryConvertToDouble(_value._text, ref num);
						}
						else
						{
							// Without a context the current culture parse is used and a parsed
							// date is returned directly, skipping the serial number path.
							if (DateTime.TryParse(_value._text, out DateTime dt))
							{
								return dt;
							}

							hasNumber = double.TryParse(_value._text, out num);
						}
					}

					break;

				case PrimitiveValueType.Any:
					var obj = _value._obj as IReadonlyPrimitiveValue;
					// A wrapped value is delegated to unless it is text under a code that forbids
					// conversion.
					if (obj != null
						&& (obj.ValueType != PrimitiveValueType.Text || HasNumericFormat() || this._formatter.ContainsDateFormat()))
					{
						return obj.GetDate(context, catchError);
					}

					break;
			}

			if (hasNumber)
			{
				// Without a context the serial is converted with the 1900 system and no Excel
				// compatibility; an out-of-range serial falls to the error path.
				if (context == null)
				{
					if (CalcHelper.TryToDate(num, false, false, out var resDateTime))
					{
						return resDateTime;
					}
				}
				else
				{
					// With a context the serial is converted using the workbook's date system and
					// compatibility flag.
					return CalcHelper.ToDate(num, context.Date1904, context.ExcelDateTimeCompatible);
				}
			}

			// With a context failure is reported through context.Error and MinValue is returned;
			// without one it throws.
			if (catchError)
			{
				if (context != null)
				{
					context.Error = CalcError.InvalidCast;
				}
				else
				{
					throw new InvalidOperationException();
				}
			}

			return DateTime.MinValue;
		}

		/// <summary>
		/// <para xml:lang="en">When implemented in a derived class, returns the value, as a Error data type.</para>
		/// <para xml:lang="ja">派生クラスでオーバーライドされた場合、この値をエラー型として取得します。</para>
		/// </summary>
		/// <param name="context">
		/// <para xml:lang="en">An evaluator context. Use <see langword="null"/> for generic operations.</para>
		/// <para xml:lang="ja">評価コンテキスト。汎用コンテキストを使う場合は<see langword="null"/>。</para>
		/// </param>
		/// <returns>
		/// <para xml:lang="en">The value, as a Error data type, or <see langword="null"/>.</para>
		/// <para xml:lang="ja">エラー型の値、または<see langword="null"/>。</para>
		/// </returns>
		public CalcError GetError(IEvaluationContext context = null)
		{
			switch (BasicValue.ValueType)
			{
				case PrimitiveValueType.Error:
					return _value._error;

				case PrimitiveValueType.Any:
					var obj = _value._obj as IReadonlyPrimitiveValue;
					if (obj != null)
					{
						return obj.GetError(context);
					}

					break;
			}

			return CalcError.None;
		}

		/// <summary>
		/// <para xml:lang="en">When implemented in a derived class, returns the value, as a bool data type.</para>
		/// <para xml:lang="ja">派生クラスでオーバーライドされた場合、この値をbool型として取得します。</para>
		/// </summary>
		/// <param name="context">
		/// <para xml:lang="en">An evaluator context. Use <see langword="null"/> for generic operations.</para>
		/// <para xml:lang="ja">評価コンテキスト。汎用コンテキストを使う場合は<see langword="null"/>。</para>
		/// </param>
		/// <param name="catchError">
		/// <para xml:lang="en">Whether to catch an error when converting to a bool data type fails or not.</para>
		/// <para xml:lang="ja">型変換に失敗した際のエラーを捕捉するかどうか。</para>
		/// </param>
		/// <returns>
		/// <para xml:lang="en">The value, as a bool data type.</para>
		/// <para xml:lang="ja">bool型の値。 </para>
		/// </returns>
		public bool GetLogical(IEvaluationContext context = null, bool catchError = true)
		{
			// Error and Any values are not converted and reach the failure handling at the end.
			PrimitiveValueType valueType = BasicValue.ValueType;

			switch (valueType)
			{
				case PrimitiveValueType.Empty:
					return false;

				case PrimitiveValueType.Logical:
					return _value._boolean;

				case PrimitiveValueType.Text:
					if (context != null)
					{
						var ctx = (EvaluationContext)context;
						// With a context the conversion result is returned directly, so text never
						// reaches the failure handling here.
						return ctx.ConvertToBoolean(_value._text);
					}
					else
					{
						if (bool.TryParse(_value._text, out bool r))
						{
							return r;
						}
					}

					break;

				case PrimitiveValueType.Number:
					// Any nonzero number is true, as in spreadsheet logic; 0 is false.
					return _value._number != 0;

				case PrimitiveValueType.Date:
					// A date is true when its serial number is nonzero, so the context's date
					// system can change the answer.
					return (context != null 
						? CalcHelper.ToNumber(_value._date, context.Date1904, context.ExcelDateTimeCompatible)
						: CalcHelper.ToNumber(_value._date))
						!= 0;

				case PrimitiveValueType.Time:
					return _value._timeSpan.Ticks != 0;
			}

			if (catchError)
			{
				if (context != null)
				{
					context.Error = CalcError.InvalidCast;
				}
				else
				{
					throw new InvalidOperationException();
				}
			}

			return false;
		}

		/// <summary>
		/// <para xml:lang="en">When implemented in a derived class, returns the value, as a double data type.</para>
		/// <para xml:lang="ja">派生クラスでオーバーライドされた場合、この値をdouble型として取得します。</para>
		/// </summary>
		/// <param name="context">
		/// <para xml:lang="en">An evaluator context. Use <see langword="null"/> for generic operations.</para>
		/// <para xml:lang="ja">評価コンテキスト。汎用コンテキストを使う場合は<see langword="null"/>。</para>
		/// </param>
		/// <param name="catchError">
		/// <para xml:lang="en">Whether to catch an error when converting to a double data type fails or not.</para>
		/// <para xml:lang="ja">型変換に失敗した際のエラーを捕捉するかどうか。</para>
		/// </param>
		/// <returns>
		/// <para xml:lang="en">The value, as a double data type.</para>
		/// <para xml:lang="ja">double型の値。</para>
		/// </returns>
		public double GetNumber(IEvaluationContext context = null, bool catchError = true)
		{
			PrimitiveValueType valueType = BasicValue.ValueType;

			switch (valueType)
			{
				case PrimitiveValueType.Empty:
					return 0;

				case PrimitiveValueType.Logical:
					return _value._boolean ? 1 : 0;

				case PrimitiveValueType.Text:
					// Text is only converted under General or a number code; otherwise it is
					// treated as a failed cast.
					if (HasNumericFormat() || this._formatter.ContainsNumberFormat())
					{
						if (context != null)
						{
							var ctx = (EvaluationContext)context;
							var res = 0d;
							// Numeric parsing is tried before date parsing, the reverse of
							// GetDate, so text that reads as both stays a plain number.
							if (ctx.TryConvertToDouble(_value._text, ref res))
							{
								return res;
							}

							if (ctx.TryConvertToDateTime(_value._text, ref res))
							{
								return res;
							}
						}
						else
						{
							if (double.TryParse(_value._text, out var res))
							{
								return res;
							}
						}
					}

					break;

				case PrimitiveValueType.Number:
					return _value._number;

				case PrimitiveValueType.Date:
					if (context == null)
					{
						return CalcHelper.ToNumber(_value._date);
					}
					return CalcHelper.ToNumber(_value._date, context.Date1904, context.ExcelDateTimeCompatible);

				case PrimitiveValueType.Time:
					return CalcHelper.ToNumber(_value._timeSpan);

				case PrimitiveValueType.Any:
					var obj = _value._obj as IReadonlyPrimitiveValue;
					if (obj != null
						&& (obj.ValueType != PrimitiveValueType.Text || HasNumericFormat() || this._formatter.ContainsNumberFormat()))
					{
						return obj.GetNumber(context, catchError);
					}

					break;
			}


			if (catchError)
			{
				if (context != null)
				{
					context.Error = CalcError.InvalidCast;
				}
				else
				{
					throw new InvalidOperationException();
				}
			}

			return 0;
		}

		/// <summary>
		/// <para xml:lang="en">Gets the object data type value that is directly used.</para>
		/// <para xml:lang="ja">直接利用されるobject型の値を取得します。</para>
		/// </summary>
		/// <param name="context">
		/// <para xml:lang="en">An evaluator context.</para>
		/// <para xml:lang="ja">評価コンテキスト。</para>
		/// </param>
		/// <param name="catchError">
		/// <para xml:lang="en">Whether to catch an error or not.</para>
		/// <para xml:lang="ja">処理エラーを捕捉するかどうか。</para>
		/// </param>
		/// <returns>
		/// <para xml:lang="en">Returns the value.</para>
		/// <para xml:lang="ja">値。</para>
		/// </returns>
		public object GetObject(IEvaluationContext context = null, bool catchError = true)
		{
			// Empty yields null; every other kind returns its stored field boxed, with no
			// conversion.
			switch (BasicValue.ValueType)
			{
				case PrimitiveValueType.Error:
					return _value._error;

				case PrimitiveValueType.Text:
					return _value._text;

				case PrimitiveValueType.Logical:
					return _value._boolean;

				case PrimitiveValueType.Number:
					return _value._number;

				case PrimitiveValueType.Date:
					return _value._date;

				case PrimitiveValueType.Time:
					return _value._timeSpan;

				case PrimitiveValueType.Any:
					return _value._obj;
			}

			return null;
		}

		/// <summary>
		/// <para xml:lang="en">When implemented in a derived class, returns the value, as a string.</para>
		/// <para xml:lang="ja">派生クラスでオーバーライドされた場合、この値を文字列として取得します。</para>
		/// </summary>
		/// <param name="context">
		/// <para xml:lang="en">An evaluator context.</para>
		/// <para xml:lang="ja">評価コンテキスト。</para>
		/// </param>
		/// <param name="catchError">
		/// <para xml:lang="en">Whether to catch an error when converting to a string fails or not.</para>
		/// <para xml:lang="ja">型変換に失敗した際のエラーを捕捉するかどうか。</para>
		/// </param>
		/// <returns>
		/// <para xml:lang="en">The value, as a string, or <see langword="null"/>.</para>
		/// <para xml:lang="ja">文字列、または<see langword="null"/>。</para>
		/// </returns>
		public string GetText(IEvaluationContext context = null, bool catchError = true)
		{
			switch (BasicValue.ValueType)
			{
				case PrimitiveValueType.Empty:
					return string.Empty;

				case PrimitiveValueType.Logical:
					// Logical values use the built-in TRUE and FALSE texts, not bool.ToString.
					return _value._boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE;

				case PrimitiveValueType.Text:
					return _value._text;

				case PrimitiveValueType.Number:
					var ec = context as EvaluationContext;
					if (ec != null)
					{
						return ec.ConvertToString(_value._number);
					}
					// Without a context the number uses the current culture's default formatting.
					return _value._number.ToString();

				case PrimitiveValueType.Date:
					var ed = context as EvaluationContext;
					if (ed != null)
					{
						return _value._date.ToString(ed.Culture);
					}
					return _value._date.ToString();

				case PrimitiveValueType.Time:
					// Error and Any values reach the failure handling below; Empty gives the empty
					// string.
					return _value._timeSpan.ToString();
			}

			if (catchError)
			{
				if (context != null)
				{
					context.Error = CalcError.InvalidCast;
				}
				else
				{
					throw new InvalidOperationException();
				}
			}

			return null;
		}

		/// <summary>
		/// <para xml:lang="en">When implemented in a derived class, returns the value, as a TimeSpan.</para>
		/// <para xml:lang="ja">派生クラスでオーバーライドされた場合、この値を<see cref="TimeSpan"/>構造体として取得します。</para>
		/// </summary>
		/// <param name="context">
		/// <para xml:lang="en">An evaluator context. Use <see langword="null"/> for generic operations.
		/// </para>
		/// <para xml:lang="ja">評価コンテキスト。汎用コンテキストを使う場合は<see langword="null"/>。</para>
		/// </param>
		/// <param name="catchError">
		/// <para xml:lang="en">Whether to catch an error when converting to a TimeSpan fails or not.</para>
		/// <para xml:lang="ja">型変換に失敗した際のエラーを捕捉するかどうか。</para>
		/// </param>
		/// <returns>
		/// <para xml:lang="en">The value, as a TimeSpan.</para>
		/// <para xml:lang="ja">内包する値。または<see cref="TimeSpan.MinValue"/>。</para>
		/// </returns>
		public TimeSpan GetTime(IEvaluationContext context = null, bool catchError = true)
		{
			double num = 0;
			bool hasNumber = false;
			PrimitiveValueType valueType = BasicValue.ValueType;

			switch (valueType)
			{
				// Empty and logical values map to zero duration, unlike GetNumber, where true
				// gives 1.
				case PrimitiveValueType.Empty:
				case PrimitiveValueType.Logical:
					return TimeSpan.Zero;

				case PrimitiveValueType.Number:
					num = _value._number;
					hasNumber = true;
					break;

				case PrimitiveValueType.Date:
					num = context != null
						? CalcHelper.ToNumber(_value._date, context.Date1904, context.ExcelDateTimeCompatible)
						: CalcHelper.ToNumber(_value._date);
					hasNumber = true;
					break;

				case PrimitiveValueType.Time:
					return _value._timeSpan;

				case PrimitiveValueType.Text:
					// TimeSpan parsing is tried first so text like a duration keeps its exact
					// value before serial conversion.
					if (HasNumericFormat() || this._formatter.ContainsTimeFormat())
					{
						if (TimeSpan.TryParse(_value._text, out var ts))
						{
							return ts;
						}

						if (context != null)
						{
							var ctx = (EvaluationContext)context;
							hasNumber = ctx.TryConvertToDateTime(_value._text, ref num)
								|| ctx.TryConvertToDouble(_value._text, ref num);
						}
						else
						{
							hasNumber = double.TryParse(_value._text, out num);
						}
					}

					break;

				case PrimitiveValueType.Any:
					var obj = _value._obj as IReadonlyPrimitiveValue;
					if (obj != null
						&& (obj.ValueType != PrimitiveValueType.Text || HasNumericFormat() || this._formatter.ContainsTimeFormat()))
					{
						return obj.GetTime(context, catchError);
					}

					break;
			}

			if (hasNumber)
			{
				// The number is read as a serial in days, so 0.5 becomes 12 hours.
				return CalcHelper.ToTimeSpan(num);
			}

			if (catchError)
			{
				if (context != null)
				{
					context.Error = CalcError.InvalidCast;
				}
				else
				{
					throw new InvalidOperationException();
				}
			}

			// Failure with catchError false, or with a context, returns MinValue as the sentinel.
			return TimeSpan.MinValue;
		}
	}
}
