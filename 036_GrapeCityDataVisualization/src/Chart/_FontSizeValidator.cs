/*
 * Checks a font-size string. Null stays null, and a fixed set of sample sizes is returned as
 * given. Any other string is accepted when the first character of a copy is a digit, $, *, /, ( or
 * ); before that test, a trailing bracket or a trailing three-letter math name such as max or log
 * is cut from the copy. Rejected strings are reported as Validation_OptionInvalid and become null.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// class _FontSizeValidator {
	/// </summary>
	public class _FontSizeValidator : _BaseValidator<string>
	{
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="strictMode">strictMode</param>
		public _FontSizeValidator(bool strictMode = true) : base(strictMode)
		{
			return;
		}

		/// <summary>
		/// validate
		/// </summary>
		/// <param name="value">value</param>
		/// <param name="propName">propName</param>
		/// <param name="instance">instance</param>
		/// <returns></returns>
		public override string validate(string value, string propName, object instance)
		{
			if (value == null)
			{
				return null;
			}
			else if (value == ("12pt") || value == ("16px") || value == ("1em") || value == ("4rem") || value == ("4cm") || value == ("4mm") || value == ("1in"))
			{
				return value;
			}

			// src is only the copy the pattern is tested against; the untrimmed value is what gets
			// returned.
			string src = value;

			if (value.Length > 14 && value.Substring(value.Length - 14) == ("calc(100vw - "))
			{
				src = value.Substring(0, value.Length - 14);
			}
			else if (value.Length > 3 && (value.Substring(value.Length - 3) == ("max") || value.Substring(value.Length - 3) == ("min") || value.Substring(value.Length - 3) == ("pow") || value.Substring(value.Length - 3) == ("sin") || value.Substring(value.Length - 3) == ("cos") || value.Substring(value.Length - 3) == ("tan") || value.Substring(value.Length - 3) == ("abs") || value.Substring(value.Length - 3) == ("exp") || value.Substring(value.Length - 3) == ("log")))
			{
				src = value.Substring(0, value.Length - 3);
			}
			else if (value.Length > 1 && (value.Substring(value.Length - 1) == ("(") || value.Substring(value.Length - 1) == (")")))
			{
				src = value.Substring(0, value.Length - 1);
			}

			// The pattern is anchored only at the start, so it tests the first character alone:
			// "12px" and "(1em)" pass, while "px12" fails.
			if (new RegExp(("^[$*/()0-9]"), "").test(src))
			{
				return value;
			}

			this._processError(value, propName, instance, ErrorCode.Validation_OptionInvalid);
			return null;
		}
	}
}
