/*
 * Renders formula tokens as text by appending to a FragmentBuilder. Operators become fixed
 * symbols, errors use CalcErrorHelpers display text, and strings are quoted. Numbers are formatted
 * with the cc member of the supplied InvariantFormats. Array constants are written row by row,
 * with ';' between rows and ',' between the elements of a row. GetWriter exposes the same builder,
 * so callers can mix their own output with these writes.
 */
using System;

namespace GrapeCity.Documents.Excel.Expressions
{
	internal class FormulaTokenWriter
	{
		private readonly FragmentBuilder builder;
		private readonly InvariantFormats formatProvider;

		public FormulaTokenWriter(FragmentBuilder builder, InvariantFormats formatProvider)
		{
			this.builder = builder;
			this.formatProvider = formatProvider;
		}

		public void WriteText(string s)
		{
			this.builder.AppendString(s);
		}

		public void WriteOperator(OperatorKind operatorKind)
		{
			this.builder.AppendString(this.GetOperatorText(operatorKind));
		}

		/// <summary>
		/// Unknown or unlisted operator kinds map to an empty string, so WriteOperator appends
		/// nothing for them. Union and Intersection are written as ',' and a single space.
		/// </summary>
		private string GetOperatorText(OperatorKind operatorKind)
		{
			switch (operatorKind)
			{
				case OperatorKind.Addition:
					return "+";
				case OperatorKind.Subtraction:
					return "-";
				case OperatorKind.Multiply:
					return "*";
				case OperatorKind.Division:
					return "/";
				case OperatorKind.Exponent:
					return "^";
				case OperatorKind.Percentage:
					return "%";
				case OperatorKind.Concatenate:
					return "&";
				case OperatorKind.Range:
					return ":";
				case OperatorKind.Union:
					return ",";
				case OperatorKind.Intersection:
					return " ";
				case OperatorKind.Spill:
					return "#";
				case OperatorKind.Single:
					return "@";
				case OperatorKind.Equality:
					return "=";
				case OperatorKind.Inequality:
					return "<>";
				case OperatorKind.LessThan:
					return "<";
				case OperatorKind.LessThanOrEqual:
					return "<=";
				case OperatorKind.GreaterThan:
					return ">";
				case OperatorKind.GreaterThanOrEqual:
					return ">=";
				default:
					return string.Empty;
			}
		}

		public void WriteError(CalcError calcError)
		{
			this.builder.AppendString(CalcErrorHelpers.ToDisplayText(calcError));
		}

		/// <summary>
		/// For example, {{"a", true}, {null, false}} is written as "a",TRUE;,FALSE. A null element
		/// leaves its slot empty between the separators.
		/// </summary>
		public void WriteArray(object[,] array)
		{
			for (int i = 0; i < array.GetLength(0); i++)
			{
				if (i > 0)
					this.builder.AppendString(";");
				for (int j = 0; j < array.GetLength(1); j++)
				{
					if (j > 0)
						this.builder.AppendString(",");
					this.WriteArrayElement(array[i, j]);
				}
			}
		}

		/// <summary>
		/// Elements are tested in this order: null, CalcError, string, bool, double, then other
		/// numeric types.
		/// </summary>
		private void WriteArrayElement(object obj)
		{
			if (obj == null)
				return;
			if (obj is CalcError)
			{
				this.WriteError((CalcError)obj);
			}
			else
			{
				if (obj is string)
				{
					this.WriteString((string)obj);
				}
				else
				{
					if (obj is bool)
					{
						var value = (bool)obj;
						this.WriteBoolean(value);
					}
					else
					{
						if (obj is double)
						{
							var d = (double)obj;
							this.WriteNumber(d);
						}
						else
						{
							TypeCode typeCode = Convert.GetTypeCode(obj);
							// The SByte..Decimal range of TypeCode covers the integer types,
							// Single and Decimal, but not Char. Those values go through
							// Convert.ToString with the same format provider. Any other type
							// throws FormatException.
							if (typeCode >= TypeCode.SByte && typeCode <= TypeCode.Decimal)
							{
								this.builder.AppendString(Convert.ToString(obj, this.formatProvider.cc));
							}
							else
							{
								throw new FormatException("The value of array element can't be converted to formula literals. Type: '" + obj.GetType().FullName + "' is not supported.");
							}
						}
					}
				}
			}
		}

		public void WriteNumber(double d)
		{
			this.builder.AppendString(d.ToString(this.formatProvider.cc));
		}

		public void WriteBoolean(bool b)
		{
			this.builder.AppendString(b ? "TRUE" : "FALSE");
		}

		public void WriteString(string s)
		{
			// Embedded quotes are doubled, so a"b is written as "a""b".
			this.builder.AppendString("\"" + s.Replace("\"", "\"\"") + "\"");
		}

		public FragmentBuilder GetWriter()
		{
			return this.builder;
		}
	}
}
