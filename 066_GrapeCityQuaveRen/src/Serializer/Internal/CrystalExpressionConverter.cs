/*
 * Translates parts of a Crystal Reports definition into expression strings wrapped as DataEngine
 * ExpressionInfo. The parts covered are field and parameter references, named formulas, special
 * fields and running-total summaries. Helpers clean identifiers and bracket stored procedure
 * names. When input has an unexpected shape or no mapping, the converters log a warning through
 * the supplied IImportMessageLogger and fall back to the original text. SummaryLookup reuses
 * ConvertToExpression for its field, and ConvertToExpression relies on RemoveInvalidNameCharacters
 * to build the name.
 */
using CrystalDecisions.CrystalReports.Engine;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Text;
using GrapeCity.QuaveRen.Imports.Crystal;
using DataEngineExpressionInfo = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal class CrystalExpressionConverter
	{
		/// <summary>
		/// Every member is static, and the private constructor stops instances from being created.
		/// </summary>
		private CrystalExpressionConverter()
		{
		}

		/// <summary>
		/// Builds a Fields or Parameters reference from the text between the first '{' and the
		/// first '}'; for example {Orders.Customer ID} becomes =Fields!Orders_Customer_ID.Value,
		/// with the table part kept and joined by an underscore.
		/// </summary>
		public static DataEngineExpressionInfo ConvertToExpression(string crystalExpression, IImportMessageLogger messages)
		{
			// If the expression is {table.Field}, return =Fields!Field.Value
			// If the expression is {?Parameter}, return =Parameters!Parameter.Value
			bool isParameter = false;
			int leftBracketLoc = crystalExpression.IndexOf('{');
			int rightBracketLoc = crystalExpression.IndexOf('}');
			string fieldName;
			if (leftBracketLoc > -1 && rightBracketLoc > 1)
			{
				fieldName = crystalExpression.Substring(leftBracketLoc + 1, rightBracketLoc - leftBracketLoc - 1);
			}
			else
			{
				// Input without the expected braces is logged and returned unchanged as the
				// expression.
				messages.LogImportMessage(MessageSeverity.Warning, string.Format(AssemblyResources.CrystalReportsImportResources.unexpectedFieldFormat, crystalExpression));
				return DataEngineExpressionInfo.FromString(crystalExpression);
			}
			// The '?' test must run before cleaning, because RemoveInvalidNameCharacters strips
			// leading non-letters; {?Region} becomes =Parameters!Region.Value.
			if (fieldName[0] == '?')
				isParameter = true;

			fieldName = RemoveInvalidNameCharacters(fieldName);

			if (isParameter)
				return DataEngineExpressionInfo.FromString("=Parameters!" + fieldName + ".Value");
			else
				return DataEngineExpressionInfo.FromString("=Fields!" + fieldName + ".Value");
		}

		public static DataEngineExpressionInfo CrystalExpressionLookup(string formulaName, FormulaFieldDefinitions formulaFields, IImportMessageLogger messages)
		{

			//Convert Crystal format of  {@expression} to just expression
			int leftBrace = formulaName.IndexOf("{@");
			int rightBrace = formulaName.IndexOf('}');
			if (leftBrace > -1 && rightBrace > 2)
			{
				string fieldName = formulaName.Substring(leftBrace + 2, rightBrace - leftBrace - 2);
				foreach (FormulaFieldDefinition objFFD in formulaFields)
				{
					if (objFFD.Name == fieldName)
					{
						string strExpression = objFFD.Text;
						int semiColon = -1;
						// Formula text containing ';' keeps only what follows the first semicolon,
						// with leading newlines and spaces trimmed, so text such as 'src; Sum(a)'
						// yields 'Sum(a)'.
						if ((semiColon = strExpression.IndexOf(';')) > -1)
						{
                            //Remove Crystal Reports' data source section
                            strExpression = strExpression.Substring(semiColon + 1);

                            strExpression = strExpression.TrimStart('\n', ' ');
							return DataEngineExpressionInfo.FromString(strExpression);
						}
						else 
                        { 
                            return DataEngineExpressionInfo.FromString(objFFD.Text); 
                        }
					}
				}


                // if expression not found, return field value as expression
				messages.LogImportMessage(MessageSeverity.Warning, string.Format(AssemblyResources.CrystalReportsImportResources.formulaNotFound, formulaName));
			}
			else
			{
				messages.LogImportMessage(MessageSeverity.Warning, string.Format(AssemblyResources.CrystalReportsImportResources.unexpectedFieldFormat, formulaName));
			}
			// Reached for a missing or malformed formula name after its warning is logged; the
			// original text becomes the expression.
			return DataEngineExpressionInfo.FromString(formulaName);
		}

		/// <summary>
		/// Maps a special field name, matched exactly and case-sensitively, to an equivalent
		/// expression; ReportTitle is mapped but also logs a difference warning.
		/// </summary>
		public static DataEngineExpressionInfo SpecialExpressionLookup(string crystalExpression, IImportMessageLogger messages)
		{

			string resultExpression;

			switch (crystalExpression)
			{
				case "FileName":
					resultExpression = "=Globals!ReportFolder + \"\\\" + Globals!ReportName + \".rdlx\"";
					break;
				case "RecordNumber":
					resultExpression = "=RowNumber()";
					break;
				case "ReportTitle":
					resultExpression = "=Globals.ReportName";
					messages.LogImportMessage(MessageSeverity.Warning, AssemblyResources.CrystalReportsImportResources.reportNameDifference);
					break;
				case "PageNumber":
					resultExpression = "=Globals.PageNumber";
					break;
				case "PrintDate":
					resultExpression = "=Today()";
					break;
				case "PrintTime":
					resultExpression = "=Now()";
					break;
				case "PageNofM":
					resultExpression = "=\"Page \" & Globals.PageNumber & \" of \" & Globals.TotalPages";
					break;
				case "TotalPageCount":
					resultExpression = "=Globals.TotalPages";
					break;
				// These names and any unknown name share the default branch: a not-supported
				// warning is logged and the name itself becomes the expression text.
				case "ModificationDate":
				case "ModificationTime":
				case "FileAuthor":
				case "FileCreationDate":
				case "RecordSelection":
				case "GroupSelection":
				case "GroupNumber":
				case "ReportComments":
				case "DataDate":
				case "DataTime":
				default:
					{
						messages.LogImportMessage(MessageSeverity.Warning, string.Format(AssemblyResources.CrystalReportsImportResources.specialExpressionNotSupported, crystalExpression));
						resultExpression = crystalExpression;
						break;
					}
			}

			return DataEngineExpressionInfo.FromString(resultExpression);
		}

		/// <summary>
		/// Converts a running total into an aggregate call: the summarized field first goes through
		/// ConvertToExpression, then is wrapped as =Operation(field), so Sum over field f gives
		/// =Sum(f).
		/// </summary>
		public static DataEngineExpressionInfo SummaryLookup(RunningTotalFieldDefinition fieldDataSource,
			IImportMessageLogger messages)
		{
			string ConvertedExpression = "";
			string field = ConvertToExpression(fieldDataSource.SummarizedField.FormulaName, messages).Expression.ToString(CultureInfo.InvariantCulture);
			string operation;
			switch (fieldDataSource.Operation)
			{
				case CrystalDecisions.Shared.SummaryOperation.Sum:
					operation = "Sum";
					break;
				case CrystalDecisions.Shared.SummaryOperation.Average:
					operation = "Avg";
					break;
				case CrystalDecisions.Shared.SummaryOperation.Maximum:
					operation = "Max";
					break;
				case CrystalDecisions.Shared.SummaryOperation.Minimum:
					operation = "Min";
					break;
				case CrystalDecisions.Shared.SummaryOperation.Count:
					operation = "Count";
					break;
				case CrystalDecisions.Shared.SummaryOperation.SampleVariance:
					operation = "Var";
					break;
				case CrystalDecisions.Shared.SummaryOperation.SampleStandardDeviation:
					operation = "StDev";
					break;
				case CrystalDecisions.Shared.SummaryOperation.PopVariance:
					operation = "VarP";
					break;
				case CrystalDecisions.Shared.SummaryOperation.PopStandardDeviation:
					operation = "StDevP";
					break;
				case CrystalDecisions.Shared.SummaryOperation.DistinctCount:
					operation = "CountDistinct";
					break;
				// Unmapped operations log a warning and return the operation's enum name as the
				// expression, skipping the running-field warning below.
				default:
					string strOpType = fieldDataSource.Operation.ToString();
					messages.LogImportMessage(MessageSeverity.Warning, string.Format(AssemblyResources.CrystalReportsImportResources.summaryOperationNotSupported, strOpType));
					return DataEngineExpressionInfo.FromString(strOpType);
			}
            // 6 is only the initial capacity; the builder grows to fit the field text.
            var builder = new System.Text.StringBuilder(6);
            builder.Append('=');
            builder.Append(operation);
            builder.Append('(');
            builder.Append(field);
            builder.Append(')');
            ConvertedExpression = builder.ToString();
			// Each successful conversion is still reported as a warning that carries the converted
			// text.
			messages.LogImportMessage(MessageSeverity.Warning, string.Format(AssemblyResources.CrystalReportsImportResources.runningFieldWarning, ConvertedExpression));
			return DataEngineExpressionInfo.FromString(ConvertedExpression);
		}

		/// <summary>
		/// Makes text usable as an identifier: characters before the first letter are dropped, then
		/// each remaining character outside letters, digits, marks and connector punctuation
		/// becomes '_'. So '?Customer Name' gives 'Customer_Name', and text with no letter gives an
		/// empty string.
		/// </summary>
		public static string RemoveInvalidNameCharacters(string sourceString)
		{
			//filter from the beginning of sourceString until first match of valid identifier start char
			Regex reg = new Regex(@"
				[\p{Lu}\p{Ll}\p{Lt}\p{Lo}].*",
				RegexOptions.IgnorePatternWhitespace);
			string result = reg.Match(sourceString).ToString();

			//replace everything that's not a valid identifier char with _
			reg = new Regex(@"
				[^\p{Lu}\p{Ll}\p{Lt}\p{Lm}\p{Lo}\p{Nl}\p{Nd}\p{Mn}\p{Mc}\p{Pc}]",
				RegexOptions.IgnorePatternWhitespace);
			result = reg.Replace(result, "_");
			return (result);
		}

        /// <summary>
        /// Wraps a procedure name in square brackets while keeping a trailing ;number group outside
        /// them, so MaintenanceSP;1 becomes [MaintenanceSP];1.
        /// </summary>
        public static string QuoteProcedureName(string tableName)
        {
          //Let's check to see if the string has just the stored procedure without the group number
          //[MaintenanceSP;1]
          Regex objSPRegEx = new Regex(@"^(?<SPName>[\w\W]+?)(?<SPNumber>;\d+)?$");
          Match matchUnsafeSP = objSPRegEx.Match(tableName);
			

		  string strSPName = matchUnsafeSP.Groups["SPName"].Value;
          string strSPNumber = matchUnsafeSP.Groups["SPNumber"].Value;

			
          //if has brackets already, don't apply brackets

          if(strSPName.StartsWith("[") || strSPName.EndsWith("]"))
          {
              return strSPName + strSPNumber;
          }
          else
          {
              return "[" + strSPName + "]" + strSPNumber;
          }
        }
      
    }
}
