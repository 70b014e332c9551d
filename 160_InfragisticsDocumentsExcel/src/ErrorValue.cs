using System;
using Infragistics.Documents.Excel.CalcEngine;

namespace Infragistics.Documents.Excel
{
	/// <summary>An error a cell holds, such as #DIV/0! from a formula.</summary>
	public sealed class ErrorValue
	{
		public static readonly ErrorValue ArgumentOrFunctionNotAvailable = new ErrorValue(ExcelCalcErrorCode.NA, "#N/A");
		public static readonly ErrorValue DivisionByZero = new ErrorValue(ExcelCalcErrorCode.Div, "#DIV/0!");
		public static readonly ErrorValue EmptyCellRangeIntersection = new ErrorValue(ExcelCalcErrorCode.Null, "#NULL!");
		public static readonly ErrorValue InvalidCellReference = new ErrorValue(ExcelCalcErrorCode.Reference, "#REF!");
		public static readonly ErrorValue ValueRangeOverflow = new ErrorValue(ExcelCalcErrorCode.Num, "#NUM!");
		public static readonly ErrorValue WrongFunctionName = new ErrorValue(ExcelCalcErrorCode.Name, "#NAME?");
		public static readonly ErrorValue WrongOperandType = new ErrorValue(ExcelCalcErrorCode.Value, "#VALUE!");

		private static readonly ErrorValue[] AllErrors =
		{
			ArgumentOrFunctionNotAvailable, DivisionByZero, EmptyCellRangeIntersection, InvalidCellReference,
			ValueRangeOverflow, WrongFunctionName, WrongOperandType,
		};

		private readonly ExcelCalcErrorCode _code;
		private readonly string _text;

		private ErrorValue(ExcelCalcErrorCode code, string text)
		{
			_code = code;
			_text = text;
		}

		internal ExcelCalcErrorCode Code { get { return _code; } }

		internal static ErrorValue FromCalcErrorCode(ExcelCalcErrorCode code)
		{
			foreach (ErrorValue error in AllErrors)
			{
				if (error._code == code)
					return error;
			}
			return WrongOperandType;
		}

		/// <summary>The error of the text, such as "#N/A"; null for text that is no error.</summary>
		internal static ErrorValue FromText(string text)
		{
			foreach (ErrorValue error in AllErrors)
			{
				if (string.Equals(error._text, text, StringComparison.OrdinalIgnoreCase))
					return error;
			}
			return null;
		}

		internal ExcelCalcErrorValue ToCalcErrorValue()
		{
			return new ExcelCalcErrorValue(_code);
		}

		public override string ToString()
		{
			return _text;
		}
	}

	/// <summary>
	/// The things of a workbook that a file format can't keep, gathered before the format is
	/// changed or the workbook saved.
	/// </summary>
	internal sealed class FormatLimitErrors
	{
		private readonly System.Collections.Generic.List<string> _errors = new System.Collections.Generic.List<string>();

		internal bool HasErrors { get { return _errors.Count > 0; } }

		internal void AddError(string error)
		{
			if (_errors.Contains(error) == false)
				_errors.Add(error);
		}

		internal string GetErrorMessage()
		{
			return string.Join(Environment.NewLine, _errors.ToArray());
		}
	}
}
