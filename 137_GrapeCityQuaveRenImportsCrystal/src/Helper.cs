using System;
using System.Text;
using System.Globalization;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using GrapeCity.QuaveRen.Expressions;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
	/// <summary>
	/// Provides lookup methods for Crystal Report specific
	/// expressions and operations.
	/// </summary>
	/// <remarks>
	/// Most of the methods are simple conversion methods.
	/// </remarks>
	internal class Helper
	{
		/// <summary>
		/// The private constructor stops instances from being created, since every member is
		/// static.
		/// </summary>
		private Helper()
		{
		}

		/// <summary>
		/// Converts fields with the <tt>{Table.Field}</tt> format to valid QuaveRen expression.
		/// </summary>
		/// <param name="crystalExpression">Expression to convert.</param>
		/// <param name="messages">The messages logging service.</param>
		/// <returns>An <see cref="ExpressionInfo"/> instance.</returns>
		public static ExpressionInfo ConvertToExpression(string crystalExpression, IMessageLogger messages)
		{
			string fieldName;
			bool isParameterField = false;

			int beginIndex = crystalExpression.IndexOf('{');
			int endIndex = crystalExpression.IndexOf('}');

			// The check tests the closing brace against 1 rather than against beginIndex, so a '}'
			// before the '{' still passes it.
			if (beginIndex > -1 && endIndex > 1)
			{
				// Strip out the outer curly braces
				fieldName = crystalExpression.Substring(beginIndex + 1, endIndex - beginIndex - 1);
			}
			else
			{
				// It should not happen because crystal fields always has this format. 
				messages.LogImportMessage(MessageSeverity.Warning,
					AssemblyResources.Resources.UnexpectedFieldFormat(crystalExpression));
				
				// An unexpected format is returned unchanged, so the caller still gets an
				// expression, and a warning is logged.
				return ExpressionInfo.FromString(crystalExpression);
			}

			// A leading '?' marks a Crystal parameter, as in {?Region}; it must be read here
			// because RemoveInvalidNameCharacters drops it.
			switch (fieldName[0])
			{
				case '?':
					isParameterField = true;
					break;
			}
			// For example, "Orders.Order Date" becomes "Orders_Order_Date", with one underscore
			// per invalid character.
			fieldName = RemoveInvalidNameCharacters(fieldName);

			if (isParameterField)
			{
				return ExpressionInfo.FromString("=Parameters!" + fieldName + ".Value");
			}
			else
			{
				return ExpressionInfo.FromString("=Fields!" + fieldName + ".Value");
			}
		}

		/// <summary>
		/// Performs the lookup of the user-defined formula from the
		/// <tt>FormulaFieldDefinitions</tt> collection and converts it to
		/// QuaveRen expression.
		/// </summary>
		/// <param name="formulaName">The Crystal-style name of the user-named formula to search for.</param>
		/// <param name="formulaFields">Collection of formula fields.</param>
		/// <param name="messages">The messages logging service.</param>
		public static ExpressionInfo CrystalExpressionLookup(string formulaName,
			CrystalDecisions.CrystalReports.Engine.FormulaFieldDefinitions formulaFields,
			IMessageLogger messages)
		{
			// Extract the formula name.
			string formulaFieldName;
			int beginIndex = formulaName.IndexOf("{@");
			int endIndex = formulaName.IndexOf('}');

			if (beginIndex > -1 && endIndex > 2)
			{
				// The two characters "{@" are skipped, so "{@Total}" gives "Total".
				formulaFieldName = formulaName.Substring(beginIndex + 2, endIndex - beginIndex - 2);
			}
			else
			{
				// It should not happen because crystal formulas' names always has this format. 
				messages.LogImportMessage(MessageSeverity.Warning,
					AssemblyResources.Resources.UnexpectedFieldFormat(formulaName));

				return ExpressionInfo.FromString(formulaName);
			}

			// Names are compared with ==, which is ordinal and case-sensitive, and the first match
			// wins.
			foreach (FormulaFieldDefinition item in formulaFields)
			{
				if (item.Name == formulaFieldName)
				{
					string expression = item.Text;

					// The second part could contain newline
					endIndex = expression.IndexOf(';');
					// Only the text after the first ';' is kept, with leading newlines and spaces
					// trimmed; text with no ';' is returned whole.
					if (endIndex > -1)
					{
						expression = expression.Substring(endIndex + 1);
						expression = expression.TrimStart(new char[] { '\n', ' ' });

						return ExpressionInfo.FromString(expression);
					}
					else
					{
						return ExpressionInfo.FromString(item.Text);
					}
				}
			}

			// When no formula matches, the original reference is returned so the import can go on.
			messages.LogImportMessage(MessageSeverity.Warning,
				AssemblyResources.Resources.FormulaNotFound(formulaName));

			return ExpressionInfo.FromString(formulaName);
		}

		/// <summary>
		/// Performs the lookup of the special Crystal functions and variables
		/// and converts them to corresponding QuaveRen expressions.
		/// </summary>
		/// <param name="crystalExpression">The crystal expression string, for example, <tt>PageNofM</tt>.</param>
		/// <param name="messages">The messages logging service.</param>
		/// <returns>If search succeeds, <tt>ExpressionInfo</tt> for the corresponding
		/// QuaveRen expression is returned. Otherwise, the unchanged <paramref name="crystalExpression"/>
		///	is returned.</returns>
		public static ExpressionInfo SpecialExpressionLookup(string crystalExpression, IMessageLogger messages)
		{
			string expression;

			switch (crystalExpression)
			{
				case "FileName":
					// The result is the folder, a backslash and the report name with ".rdlx", as
					// in "C:\Reports\Sales.rdlx".
					expression = @"=Globals!ReportFolder + ""\"" + Globals!ReportName + "".rdlx""";
					break;

				case "PageNofM":
					expression = "=\"Page \" & Globals.PageNumber & \" of \" & Globals.TotalPages";
					break;

				case "PageNumber":
					expression = "=Globals.PageNumber";
					break;

				// Today() returns the date at run time, so the value is the render date, not a
				// date stored in the source report.
				case "PrintDate":
					expression = "=Today()";
					break;

				case "PrintTime":
					expression = "=Now()";
					break;

				case "RecordNumber":
					expression = "=RowNumber()";
					break;

				case "ReportTitle":
					expression = "=Globals.ReportName";
					// The report name may differ from the Crystal title, so this conversion is
					// only partial and is flagged.
					messages.LogImportMessage(MessageSeverity.Warning,
						AssemblyResources.Resources.ReportNameDifference());
					break;

				case "TotalPageCount":
					expression = "=Globals.TotalPages";
					break;

				// These listed names fall through to default: the raw name is kept and a warning
				// is logged.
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
					expression = crystalExpression;
					messages.LogImportMessage(MessageSeverity.Warning,
						AssemblyResources.Resources.SpecialExpressionNotSupported(crystalExpression));
					break;
			}

			return ExpressionInfo.FromString(expression);
		}

		/// <summary>
		/// Converts <tt>SummaryFieldDefinition.Operation</tt> to AR aggregate function.
		/// </summary>
		/// <param name="fieldDataSource">CR summary field.</param>
		/// <param name="messages">An object providing logging services.</param>
		/// <returns>If successful, returns valid QuaveRen aggregate function expression.</returns>
		public static ExpressionInfo SummaryLookup(RunningTotalFieldDefinition fieldDataSource, IMessageLogger messages)
		{
			string aggrFunc = string.Empty;
			// The summarized field goes through ConvertToExpression, so it becomes a
			// "=Fields!X.Value" expression.
			string dataFieldExpr = ConvertToExpression(fieldDataSource.SummarizedField.FormulaName, messages).Expression.ToString(CultureInfo.InvariantCulture);

			switch (fieldDataSource.Operation)
			{
				case SummaryOperation.Sum:
					aggrFunc = "Sum";
					break;
				case SummaryOperation.Average:
					aggrFunc = "Avg";
					break;
				case SummaryOperation.Maximum:
					aggrFunc = "Max";
					break;
				case SummaryOperation.Minimum:
					aggrFunc = "Min";
					break;
				case SummaryOperation.Count:
					aggrFunc = "Count";
					break;
				case SummaryOperation.SampleVariance:
					aggrFunc = "Var";
					break;
				case SummaryOperation.SampleStandardDeviation:
					aggrFunc = "StDev";
					break;
				case SummaryOperation.PopulationVariance:
					aggrFunc = "VarP";
					break;
				case SummaryOperation.PopulationStandardDeviation:
					aggrFunc = "StDevP";
					break;
				case SummaryOperation.DistinctCount:
					aggrFunc = "CountDistinct";
					break;
				// An unmapped operation returns its own name as the expression, after a warning is
				// logged.
				default:
					string opName = fieldDataSource.Operation.ToString(CultureInfo.InvariantCulture);

					messages.LogImportMessage(MessageSeverity.Warning,
						AssemblyResources.Resources.SummaryOperationNotSupported(opName));
					return ExpressionInfo.FromString(opName);
			}

			// The 6 is only a starting capacity; the builder grows as needed.
			StringBuilder exprBuilder = new StringBuilder(6);
			exprBuilder.Append('=');
			exprBuilder.Append(aggrFunc);
			exprBuilder.Append('(');
			// dataFieldExpr still has its own leading '=', giving "=Sum(=Fields!Amount.Value)".
			exprBuilder.Append(dataFieldExpr);
			exprBuilder.Append(')');

			aggrFunc = exprBuilder.ToString();
			// Every converted running total is flagged, because the aggregate's scope is not
			// carried over.
			messages.LogImportMessage(MessageSeverity.Warning,
				AssemblyResources.Resources.RunningFieldWarning(aggrFunc));

			return ExpressionInfo.FromString(aggrFunc);
		}

		public static string RemoveInvalidNameCharacters(string sourceString)
		{
			// The match starts at the first letter, so leading digits, '?' and other symbols are
			// dropped; a name with no letter gives an empty string.
			string pattern = @"[\p{Lu}\p{Ll}\p{Lt}\p{Lo}].*";

			Regex letter = new Regex(pattern, RegexOptions.IgnorePatternWhitespace);
			string match = letter.Match(sourceString).ToString();

			// Letters, digits, connectors and combining marks are kept; every other character
			// becomes '_'.
			pattern = @"[^\p{Lu}\p{Ll}\p{Lt}\p{Lm}\p{Lo}\p{Nl}\p{Nd}\p{Mn}\p{Mc}\p{Pc}]";
			Regex rest = new Regex(pattern, RegexOptions.IgnorePatternWhitespace);

			string restString = rest.Replace(match, "_");

			return restString;
		}
	}
}
