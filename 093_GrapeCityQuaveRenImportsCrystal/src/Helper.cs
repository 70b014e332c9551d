using System;
using System.Text.RegularExpressions;
using System.Text;
using System.Globalization;
using GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
	/// <summary>
	/// Helper class for ReportImport.
	/// </summary>
	internal class Helper
	{
		/// <summary>
		/// Only static members are exposed, so the private constructor keeps the class from being
		/// instantiated.
		/// </summary>
		private Helper()
		{
			// No instances of this class
		}

		/// <summary>
		/// Convert Crystal Reports expression to an QuaveRen 2.0 expression.
		/// </summary>
		/// <param name="crystalExpression">A Crystal Reports expression.</param>
		/// <param name="messages">An IMessageLogger instance for logging import messages.</param>
		/// <returns>An QuaveRen 2.0 <see cref="ExpressionInfo"/> instance.</returns>
		public static ExpressionInfo ConvertToExpression(string crystalExpression, IMessageLogger messages)
		{
			string expression;
			bool isParameter = false;

			// Only the text between the first '{' and the first '}' is used; anything outside the
			// braces is dropped.
			int prefixIndex = crystalExpression.IndexOf('{');
			int suffixIndex = crystalExpression.IndexOf('}');
			if (prefixIndex > -1 && suffixIndex > 1)
			{
				expression = crystalExpression.Substring(prefixIndex + 1, suffixIndex - prefixIndex - 1);
			}
			else
			{
				// Input without braces is logged and passed through unchanged as the expression.
				messages.LogImportMessage(
					MessageSeverity.Warning,
					Resources.UnexpectedFieldFormat(crystalExpression));

				return ExpressionInfo.FromString(crystalExpression);
			}

			// The '?' parameter marker must be read before RemoveInvalidNameCharacters, because
			// that call strips every leading non-letter, including the '?'.
			if (expression[0] == '?')
			{
				isParameter = true;
			}

			// For example, "{Orders.Amount}" becomes "Orders_Amount", which gives
			// "=Fields!Orders_Amount.Value", and "{?Start Date}" gives
			// "=Parameters!Start_Date.Value".
			expression = RemoveInvalidNameCharacters(expression);

			if (isParameter)
			{
				return ExpressionInfo.FromString("=Parameters!" + expression + ".Value");
			}
			else
			{
				return ExpressionInfo.FromString("=Fields!" + expression + ".Value");
			}
		}

		/// <summary>
		/// Find a formula and return the result of replacing special characters.
		/// </summary>
		/// <param name="formulaName">A Crystal Reports formula name enclosed in curly brackets prefixed with an '@'
		/// sign indicating that it is a formula.</param>
		/// <param name="formulaFields">A Crystal Reports <see cref="FormulaFieldDefinitions"/> instance containing
		/// a collection of formula definitions.</param>
		/// <param name="messages">An IMessageLogger instance for logging import messages.</param>
		/// <returns>An QuaveRen 2.0 <see cref="ExpressionInfo"/> instance.</returns>
		public static ExpressionInfo CrystalExpressionLookup(
			string formulaName, CrystalDecisions.CrystalReports.Engine.FormulaFieldDefinitions formulaFields, IMessageLogger messages)
		{
			string crystalFormula;
			// For example, "{@Total}" yields the formula name "Total"; the two-character "{@"
			// prefix is skipped.
			int prefixIndex = formulaName.IndexOf("{@");
			int suffixIndex = formulaName.IndexOf('}');
			if (prefixIndex > -1 && suffixIndex > 2)
			{
				crystalFormula = formulaName.Substring(prefixIndex + 2, suffixIndex - prefixIndex - 2);
			}
			else
			{
				messages.LogImportMessage(
					MessageSeverity.Warning,
					Resources.UnexpectedFieldFormat(formulaName));
				return ExpressionInfo.FromString(formulaName);
			}

			// Names are compared with exact, case-sensitive equality, and the first matching
			// definition wins.
			foreach (CrystalDecisions.CrystalReports.Engine.FormulaFieldDefinition crystalDef in formulaFields)
			{
				if (crystalDef.Name == crystalFormula)
				{
					string expression = crystalDef.Text;
					// Is this a custom formula with a declaration.
					// If so, remove it.
					int index = expression.IndexOf(';');
					if (index > -1)
					{
						expression = expression.Substring(index + 1);
						expression = expression.TrimStart('\n', ' ');
						return ExpressionInfo.FromString(expression);
					}
					else
					{
						// A formula with no ';' is returned as its raw text, without any trimming.
						return ExpressionInfo.FromString(crystalDef.Text);
					}
				}
			}

			// An unknown formula name is logged and returned unchanged, braces included.
			messages.LogImportMessage(
				MessageSeverity.Warning,
				Resources.FormulaNotFound(formulaName));

			return ExpressionInfo.FromString(formulaName);
		}

		/// <summary>
		/// Convert Crystal special fields.
		/// </summary>
		/// <param name="crystalExpression">A Crystal Reports special field.</param>
		/// <param name="messages">An IMessageLogger instance for logging import messages.</param>
		/// <returns>An QuaveRen 2.0 <see cref="ExpressionInfo"/> instance.</returns>
		public static ExpressionInfo SpecialExpressionLookup(string crystalExpression, IMessageLogger messages)
		{
			var specialExpression = string.Empty;

			switch(crystalExpression)
			{
				case "FileName":
					specialExpression = @"=Globals!ReportFolder + ""\"" + Globals!ReportName + "".rdlx""";
					break;
				case "PageNofM":
					specialExpression = @"=""Page "" & Globals.PageNumber & "" of "" & Globals.TotalPages";
					break;
				case "PageNumber":
					specialExpression = "=Globals.PageNumber";
					break;
				case "PrintDate":
					specialExpression = "=Today()";
					break;
				case "PrintTime":
					specialExpression = "=Now()";
					break;
				case "RecordNumber":
					specialExpression = "=RowNumber()";
					break;
				case "ReportTitle":
					specialExpression = "=Globals.ReportName";
					messages.LogImportMessage(
						MessageSeverity.Warning,
						Resources.ReportNameDifference());
					break;
				case "TotalPageCount":
					specialExpression = "=Globals.TotalPages";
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
				// Listed names and any unknown name are passed through verbatim as the expression,
				// with a warning.
				default:
					specialExpression = crystalExpression;
					messages.LogImportMessage(MessageSeverity.Warning,
			                          Resources.SpecialExpressionNotSupported(crystalExpression));
					break;
			}

			return ExpressionInfo.FromString(specialExpression);
		}

		/// <summary>
		/// Find a summary field and return the result of replacing special characters.
		/// </summary>
		/// <param name="fieldDataSource">A <see cref="CrystalDecisions.CrystalReports.Engine.RunningTotalFieldDefinition"/>
		/// instance that contains summary field data.</param>
		/// <param name="messages">An IMessageLogger instance for logging import messages.</param>
		/// <returns>An QuaveRen 2.0 <see cref="ExpressionInfo"/> instance.</returns>
		public static ExpressionInfo SummaryLookup(
			CrystalDecisions.CrystalReports.Engine.RunningTotalFieldDefinition fieldDataSource, IMessageLogger messages)
		{
			string function = "";
			// The source field is converted before the operation is checked, so its format
			// warnings are logged even when the operation turns out to be unsupported.
			string sourceField = ConvertToExpression(fieldDataSource.SummarizedField.FormulaName, messages).Expression.ToString(CultureInfo.InvariantCulture);

			switch(fieldDataSource.Operation)
			{
				case CrystalDecisions.Shared.SummaryOperation.Sum:
					function = "Sum";
					break;

				case CrystalDecisions.Shared.SummaryOperation.Average:
					function = "Avg";
					break;

				case CrystalDecisions.Shared.SummaryOperation.Maximum:
					function = "Max";
					break;

				case CrystalDecisions.Shared.SummaryOperation.Minimum:
					function = "Min";
					break;

				case CrystalDecisions.Shared.SummaryOperation.Count:
					function = "Count";
					break;

				case CrystalDecisions.Shared.SummaryOperation.SampleVariance:
					function = "Var";
					break;

				case CrystalDecisions.Shared.SummaryOperation.SampleStandardDeviation:
					function = "StDev";
					break;

				case CrystalDecisions.Shared.SummaryOperation.PopulationVariance:
					function = "VarP";
					break;

				case CrystalDecisions.Shared.SummaryOperation.PopulationStandardDeviation:
					function = "StDevP";
					break;

				case CrystalDecisions.Shared.SummaryOperation.DistinctCount:
					function = "CountDistinct";
					break;

				// An unsupported operation returns its enum name as the expression text instead of
				// a function call.
				default:
					string operation = fieldDataSource.Operation.ToString(CultureInfo.InvariantCulture);
					messages.LogImportMessage(
						MessageSeverity.Warning,
						Resources.SummaryOperationNotSupported(operation));
					return ExpressionInfo.FromString(operation);
			}

			// For example, Sum over {Orders.Amount} builds "=Sum(Fields!Orders_Amount.Value)".
			var sb = new StringBuilder(6);
			sb.Append('=');
			sb.Append(function);
			sb.Append('(');
			sb.Append(sourceField);
			sb.Append(')');
			function = sb.ToString();
			// The warning is logged for every supported operation, because the result is an
			// aggregate rather than a running total.
			messages.LogImportMessage(
				MessageSeverity.Warning,
				Resources.RunningFieldWarning(function));

			return ExpressionInfo.FromString(function);
		}

		/// <summary>
		/// Replaces invalid field name characters with '_'.
		/// </summary>
		/// <param name="sourceString">The source string.</param>
		/// <returns></returns>
		public static string RemoveInvalidNameCharacters(string sourceString)
		{
			// This drops everything before the first letter, such as digits, '?', '@' or spaces.
			// If the string has no letter, the result is empty.
			var regex = new Regex(@"
				[\p{Lu}\p{Ll}\p{Lt}\p{Lo}].*",
				RegexOptions.IgnorePatternWhitespace);
			string tempString = regex.Match(sourceString).ToString();

			// Any remaining character outside letters, digits, marks and connector punctuation
			// becomes '_'. For example, "Start Date" becomes "Start_Date".
			var regex2 = new Regex(@"
				[^\p{Lu}\p{Ll}\p{Lt}\p{Lm}\p{Lo}\p{Nl}\p{Nd}\p{Mn}\p{Mc}\p{Pc}]",
				RegexOptions.IgnorePatternWhitespace);
			return regex2.Replace(tempString, "_");
		}

		/// <summary>
		/// Quotes the name if it does not contain .NET TSQL quote character ([]) as the first and the last character.
		/// The quote character at the first and the last character position is considered by the [QuotedIdentifier]
		/// attribute value.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		/// <returns>
		/// A .NET TSQL quoted store procedure name if it is not already quoted otherwise the argument
		/// value is returned as is.
		/// </returns>
		public static string QuoteProcedureName(string tableName)
		{
			// The lazy name group lets an optional trailing ";<digits>" procedure number be
			// captured separately, so "GetOrders;1" is split into "GetOrders" and ";1".
			var quotedPattern = new Regex(@"^(?<SPName>[\w\W]+?)(?<SPNumber>;\d+)?$");
			Match quotedPatternMatch = quotedPattern.Match(tableName);
			string spName = quotedPatternMatch.Groups["SPName"].Value;
			string spNumber = quotedPatternMatch.Groups["SPNumber"].Value;
			// A name that starts with '[' or ends with ']' is left as is; otherwise it is wrapped,
			// so "GetOrders;1" becomes "[GetOrders];1".
			bool hasQuotedName = spName.StartsWith("[") || spName.EndsWith("]");
			string quotedProcedureName = hasQuotedName ? spName : "[" + spName + "]";
			return quotedProcedureName + spNumber;
		}
	}
}
