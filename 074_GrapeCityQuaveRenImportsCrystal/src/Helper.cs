/*
 * Turns Crystal Reports field references, formula names, special fields and running-total
 * definitions into expression strings wrapped in ExpressionInfo, and cleans names for expressions
 * and stored-procedure queries. ConvertToExpression extracts and cleans a field name through
 * RemoveInvalidNameCharacters, and SummaryLookup reuses it for the summarized field. A lookup that
 * cannot map its input logs a warning through the supplied IMessageLogger and returns that input
 * text as the expression.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
	internal class Helper
	{

		/// <summary>
		/// Private so this static-only class is never instantiated.
		/// </summary>
		private Helper()
		{
		}

		public static ExpressionInfo ConvertToExpression(string crystalExpression, IMessageLogger messages)
		{
			string fieldName;
			var isParameterField = false;

			// Only the first '{' and first '}' are used, so "{Orders.Amount}" yields
			// "Orders.Amount", which cleanup turns into "Orders_Amount".
			var start = crystalExpression.IndexOf('{');
			var end = crystalExpression.IndexOf('}');

			if (start > -1 && end > 1)
			{
				fieldName = crystalExpression.Substring(start + 1, end - start - 1);
			}
			else
			{
				messages.LogImportMessage(MessageSeverity.Warning, Resources.UnexpectedFieldFormat(crystalExpression));
				return ExpressionInfo.FromString(crystalExpression);
			}

			// A leading '?' marks a parameter, as in "{?Region}"; it must be noted before cleanup,
			// which drops everything before the first letter, so "?Region" becomes "Region" and
			// gives "=Parameters!Region.Value".
			if (fieldName[0] == '?')
			{
				isParameterField = true;
			}

			fieldName = RemoveInvalidNameCharacters(fieldName);

			if (isParameterField)
			{
				return ExpressionInfo.FromString("=Parameters!" + fieldName + ".Value");
			}

			return ExpressionInfo.FromString("=Fields!" + fieldName + ".Value");
		}

		public static ExpressionInfo CrystalExpressionLookup(string formulaName, FormulaFieldDefinitions formulaFields, IMessageLogger messages)
		{
			string formulaNameSimplified;
			// The name lies between "{@" and the first '}', so "{@Total}" yields "Total"; no match
			// on the definitions later logs a warning and returns the original text.
			var start = formulaName.IndexOf("{@");
			var end = formulaName.IndexOf('}');

			if (start > -1 && end > 2)
			{
				formulaNameSimplified = formulaName.Substring(start + 2, end - start - 2);
			}
			else
			{
				messages.LogImportMessage(MessageSeverity.Warning, Resources.UnexpectedFieldFormat(formulaName));
				return ExpressionInfo.FromString(formulaName);
			}

			// Exact, case-sensitive name comparison; the first matching definition wins.
			foreach (FormulaFieldDefinition formula in formulaFields)
			{
				if (formula.Name == formulaNameSimplified)
				{
					var expression = formula.Text;
					// Text through the first ';' is dropped along with leading newlines and
					// spaces; text without ';' is used whole.
					var pos = expression.IndexOf(';');

					if (pos > -1)
					{
						expression = expression.Substring(pos + 1);
						expression = expression.TrimStart(new[] { '\n', ' ' });
						return ExpressionInfo.FromString(expression);
					}

					return ExpressionInfo.FromString(formula.Text);
				}
			}

			messages.LogImportMessage(MessageSeverity.Warning, Resources.FormulaNotFound(formulaName));
			return ExpressionInfo.FromString(formulaName);
		}

		public static ExpressionInfo SpecialExpressionLookup(string crystalExpression, IMessageLogger messages)
		{
			string aRVariable;

			// Known special names map to fixed expressions; ReportTitle also warns, and the listed
			// unsupported names fall into default, returning the name itself with a warning.
			switch (crystalExpression)
			{
				case "FileName": // shows the report filename
					aRVariable = "=Globals!ReportFolder + \"\\\" + Globals!ReportName + \".rdlx\"";
					break;

				case "PageNofM": // shows current Page number of total pages
					aRVariable = "=\"Page \" & Globals.PageNumber & \" of \" & Globals.TotalPages";
					break;

				case "PageNumber": // shows current Page number
					aRVariable = "=Globals.PageNumber";
					break;

				case "PrintDate":
					aRVariable = "=Today()";
					break;

				case "PrintTime":
					aRVariable = "=Now()";
					break;

				case "RecordNumber":
					aRVariable = "=RowNumber()";
					break;

				case "ReportTitle":
					aRVariable = "=Globals.ReportName";
					messages.LogImportMessage(MessageSeverity.Warning, Resources.ReportNameDifference());
					break;

				case "TotalPageCount":
					aRVariable = "=Globals.TotalPages";
					break;

				case "DataDate":
				case "DataTime":
				case "ModificationDate":
				case "ModificationTime":
				case "FileAuthor":
				case "FileCreationDate":
				case "GroupNumber":
				case "GroupSelection":
				case "RecordSelection":
				case "ReportComments":
				default:
					aRVariable = crystalExpression;
					messages.LogImportMessage(MessageSeverity.Warning, Resources.SpecialExpressionNotSupported(crystalExpression));
					break;
			}

			return ExpressionInfo.FromString(aRVariable);
		}

		// running total fields are not supported in AR, so just extract the "source" field as a field. 
		public static ExpressionInfo SummaryLookup(RunningTotalFieldDefinition fieldDataSource, IMessageLogger messages)
		{
			var ret = "";
			// The summarized field goes through ConvertToExpression, so a parameter reference
			// becomes a Parameters expression and a malformed one is logged and passed through.
			var summarisedField = ConvertToExpression(fieldDataSource.SummarizedField.FormulaName, messages).Expression.ToString(CultureInfo.InvariantCulture);

			// Each supported operation maps to an aggregate function name; any other operation
			// returns its own name after a warning and skips the wrapping below.
			switch (fieldDataSource.Operation)
			{
				case SummaryOperation.Sum:
					ret = "Sum";
					break;
				case SummaryOperation.Average:
					ret = "Avg";
					break;
				case SummaryOperation.Maximum:
					ret = "Max";
					break;
				case SummaryOperation.Minimum:
					ret = "Min";
					break;
				case SummaryOperation.Count:
					ret = "Count";
					break;
				case SummaryOperation.SampleVariance:
					ret = "Var";
					break;
				case SummaryOperation.SampleStandardDeviation:
					ret = "StDev";
					break;
				case SummaryOperation.PopulationVariance:
					ret = "VarP";
					break;
				case SummaryOperation.PopulationStandardDeviation:
					ret = "StDevP";
					break;
				case SummaryOperation.DistinctCount:
					ret = "CountDistinct";
					break;
				default:
					var operation = fieldDataSource.Operation.ToString(CultureInfo.InvariantCulture);
					messages.LogImportMessage(MessageSeverity.Warning, Resources.SummaryOperationNotSupported(operation));
					return ExpressionInfo.FromString(operation);
			}

			// Builds '=' + function + '(' + field expression text + ')'; a warning is logged even
			// here because only the source field is kept, not the running-total behaviour.
			var strBld = new StringBuilder(6);
			strBld.Append('=');
			strBld.Append(ret);
			strBld.Append('(');
			strBld.Append(summarisedField);
			strBld.Append(')');
			ret = strBld.ToString();
			messages.LogImportMessage(MessageSeverity.Warning, Resources.RunningFieldWarning(ret));

			return ExpressionInfo.FromString(ret);
		}


		/// <summary>
		/// Takes the first valid character string out of the supplied input
		/// </summary>
		/// <param name="sourceString">string to cleanup</param>
		/// <returns> A valid name-string</returns>
		/// <remarks>Valid is:
		/// First letter is an alphabetical character or an ideographic character
		/// The remaining characters in the sequence can be alphanumeric, decimal, combining, or an extender
		///  </remarks>
		public static string RemoveInvalidNameCharacters(string sourceString)
		{
			// Matches from the first upper, lower, title-case or other letter to the end of that
			// line; input with no such letter yields an empty string.
			const string startChar = @"
				[\p{Lu}\p{Ll}\p{Lt}\p{Lo}].*";
			// Characters other than letters, letter numbers, decimal digits, combining marks and
			// connector punctuation become '_', so "Order Date" gives "Order_Date".
			const string otherChar = @"
				[^\p{Lu}\p{Ll}\p{Lt}\p{Lm}\p{Lo}\p{Nl}\p{Nd}\p{Mn}\p{Mc}\p{Pc}]";
			var result = new Regex(startChar, RegexOptions.IgnorePatternWhitespace);
			var substring = result.Match(sourceString).ToString();
			result = new Regex(otherChar, RegexOptions.IgnorePatternWhitespace);
			return result.Replace(substring, "_");
		}

		/// <summary>
		/// Produces properly quoted procedure name (to use in queries)
		/// Special handling for procedure groups (procedures with same name but different number after ';') - quoting only name without number.
		/// </summary>
		/// <param name="tableName">Procedure name to quote.</param>
		/// <returns>Properly quoted procedure name with optional number.</returns>
		public static string QuoteProcedureName(string tableName)
		{
			// The lazy name group and end anchor let an optional ';' plus digits land in SPNumber,
			// so "GetOrders;2" gives "[GetOrders];2" and "GetOrders" gives "[GetOrders]".
			var groupPattern = new Regex(@"^(?<SPName>[\w\W]+?)(?<SPNumber>;\d+)?$");
			var matches = groupPattern.Match(tableName);

			var spName = matches.Groups["SPName"].Value;
			var spNumber = matches.Groups["SPNumber"].Value;
			// A name starting with '[' or ending with ']' is treated as quoted and left unchanged.
			var alreadyQuoted = spName.StartsWith("[") || spName.EndsWith("]");
			var quotedName = alreadyQuoted ? spName : "[" + spName + "]";
			return quotedName + spNumber;
		}
	}
}
