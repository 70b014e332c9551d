using System;
using System.Text;
using System.Globalization;
using System.Text.RegularExpressions;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources;
using GrapeCity.QuaveRen.Imports.Crystal.CustomControls;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
    /// <summary>
    /// Static class that contains miscellaneous utility routines used through out the conversion.
    /// </summary>
    internal class Helper
    {
        private Helper() { }

        /// <summary>
        /// Translates a crystal-syntax expression into an QuaveRen expression.  This only
        /// works for the simple expression format used in data binding (i.e. {tablename.FieldName}).
        /// </summary>
        /// <param name="crystalExpression">Crystal reports expression to be converted.</param>
        /// <param name="messages">IMessageLogger-derived class used to log conversion errors and warnings.</param>
        /// <returns>An ActiveReport-compatible expression.</returns>
        public static ExpressionInfo ConvertToExpression(string crystalExpression, IMessageLogger messages)
        {
            string expr;
            bool intIsParameterField = false;

            int firstBrace = crystalExpression.IndexOf('{');
            int secondBrace = crystalExpression.IndexOf('}');

            // Ensure Crystal equation is properly formed
            if (firstBrace > -1 && secondBrace > 1)
            {
                expr = crystalExpression.Substring(firstBrace + 1, secondBrace - firstBrace - 1);
            }
            else
            {
                messages.LogImportMessage(MessageSeverity.Warning,
                    string.Format(CrystalReportsImportResources.unexpectedFieldFormat, crystalExpression));
                return ExpressionInfo.FromString(crystalExpression);
            }

            // ? indicates parameter field
            if (expr[0] == '?')
            {
                intIsParameterField = true;
            }

            // Eliminate invalid characters due to undocumented fields prefix
            expr = Helper.RemoveInvalidNameCharacters(expr);

            if (intIsParameterField)
            {
                // "{?My Param}" becomes "=Parameters!My_Param.Value"; "{t.F}" becomes
                // "=Fields!t_F.Value" on the other branch.
                return ExpressionInfo.FromString("=Parameters!" + expr + ".Value");
            }
            else
            {
                return ExpressionInfo.FromString("=Fields!" + expr + ".Value");
            }
        }

        /// <summary>
        /// Translates a crystal formula into an ActiveReport. 
        /// Crystal formulas are found in the ReportDocument.DataDefinition, and are not located where the
        /// value is used.  This function fetches the formual value and returns the QuaveRen equivalent.
        /// </summary>
        /// <param name="formulaName">Name of the formula found in the CrystalExpression</param>
        /// <param name="formulaFields">ReportDocument.DataDefinition.FormulaFields</param>
        /// <param name="messages">IMessageLogger-derived class used to log conversion errors and warnings.</param>
        /// <returns>An QuaveRen-compatible expression</returns>
        public static ExpressionInfo CrystalExpressionLookup(string formulaName, FormulaFieldDefinitions formulaFields, IMessageLogger messages)
        {
            string expression;
            int firstBracket = formulaName.IndexOf("{@");
            int secondBracket = formulaName.IndexOf('}');

            // Ensure Field name references a formula
            if (firstBracket > -1 && secondBracket > 2)
            {
                expression = formulaName.Substring(firstBracket + 2, secondBracket - firstBracket - 2);
            }
            else
            {
                messages.LogImportMessage(MessageSeverity.Warning,
                    string.Format(CrystalReportsImportResources.unexpectedFieldFormat, formulaName));
                return ExpressionInfo.FromString(formulaName);
            }

            // Search for the formula, and translate its contents if found
            foreach (FormulaFieldDefinition field in formulaFields)
            {
                if (field.Name == expression)
                {
                    string text = field.Text;

                    // Trim formula variable declarations.  To fully implement variable support will require support
                    // for all of the variable declaration types, and recognition of variable references.
                    int declarationEnd = text.IndexOf(';');
                    if (declarationEnd > -1)
                    {
                        text = text.Substring(declarationEnd + 1);
                        text = text.TrimStart(new char[] { '\n', ' ' });

                        return ExpressionInfo.FromString(text);
                    }
                    else
                    {
                        return ExpressionInfo.FromString(field.Text);
                    }
                }
            }

            // If we get to this point, the formula was not found, therefore, return the original text
            messages.LogImportMessage(MessageSeverity.Warning,
            	string.Format(CrystalReportsImportResources.formulaNotFound, formulaName));
            return ExpressionInfo.FromString(formulaName);
        }

        /// <summary>
        /// Translate special Crystal expressions into an QuaveRen-equivalent expression.
        /// </summary>
        /// <param name="crystalExpression">Crystal expression name.</param>
        /// <param name="messages">IMessageLogger-derived class used to log conversion errors and warnings.</param>
        public static ExpressionInfo SpecialExpressionLookup(string crystalExpression, IMessageLogger messages)
        {
            string expression;

            switch (crystalExpression)
            {
                case "FileName":
                    expression = "=Globals!ReportFolder + \"\\\" + Globals!ReportName + \".rdlx\"";
                    break;
                case "PageNofM":
                    expression = "=\"Page \" & Globals.PageNumber & \" of \" & Globals.TotalPages";
                    break;
                case "PageNumber":
                    expression = "=Globals.PageNumber";
                    break;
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
                    expression = "=Globals.ReportName"; // There may be a better way to do this, in QuaveRen objects inherit the report name from the file name
                    messages.LogImportMessage(MessageSeverity.Warning, CrystalReportsImportResources.reportNameDifference);
                    break;
                case "TotalPageCount":
                    expression = "=Globals.TotalPages";
                    break;
                case "DataDate": // Analogous to Runtime DataDate property
                case "DataTime": // Analogous to Runtime DataTime property
                case "ModificationDate": // Analogous to Runtime ModificationDate property
                case "ModificationTime": // Analogous to Runtime ModificationTime property
                case "FileAuthor": // Analogous to Runtime FileAuthor property
                case "FileCreationDate": // Analogous to Runtime FileCreationDate property
                // These cases fall through to default, so each returns the original name unchanged
                // with a warning.
                case "GroupNumber": // Analogous to Group numbering, but not one to one since actveReports is granular group by group
                case "GroupSelection": // Equivelant to group selection 
                case "RecordSelection": // Equivelant to record selection
                case "ReportComments": // Analogous to Runtime ReportComments property
                    // None of these special fields are supproted yet in QuaveRen.
                default:
                    expression = crystalExpression;
                    messages.LogImportMessage(MessageSeverity.Warning,
                    	string.Format(CrystalReportsImportResources.specialExpressionNotSupported, crystalExpression));
                    break;
            }
            
            return ExpressionInfo.FromString(expression);
        }

        /// <summary>
        /// Translate crystals running totals into QuaveRen report expressions.
        /// </summary>
        /// <param name="fieldDataSource">Field data source.</param>
        /// <param name="messages">IMessageLogger-derived class used to log conversion errors and warnings.</param>
        /// <returns>The QuaveRen expression.</returns>
        public static ExpressionInfo SummaryLookup(RunningTotalFieldDefinition fieldDataSource, IMessageLogger messages)
        {
            string totalType = "";
            // The summarized field goes through ConvertToExpression, so a field like "{t.Amount}"
            // becomes "=Fields!t_Amount.Value" inside the aggregate.
            string expression = ConvertToExpression(fieldDataSource.SummarizedField.FormulaName, messages).Expression.ToString(CultureInfo.InvariantCulture);
            string unsupportedExp;

            switch (fieldDataSource.Operation)
            {
                case SummaryOperation.Sum:
                    totalType = "Sum";
                    break;
                case SummaryOperation.Average:
                    totalType = "Avg";
                    break;
                case SummaryOperation.Maximum:
                    totalType = "Max";
                    break;
                case SummaryOperation.Minimum:
                    totalType = "Min";
                    break;
                case SummaryOperation.Count:
                    totalType = "Count";
                    break;
                case SummaryOperation.SampleVariance:
                    totalType = "Var";
                    break;
                case SummaryOperation.SampleStandardDeviation:
                    totalType = "StDev";
                    break;
                case SummaryOperation.PopulationVariance:
                    totalType = "VarP";
                    break;
                case SummaryOperation.PopulationStandardDeviation:
                    totalType = "StDevP";
                    break;
                case SummaryOperation.DistinctCount:
                    totalType = "CountDistinct";
                    break;
                default:
                    unsupportedExp = fieldDataSource.Operation.ToString();
                    messages.LogImportMessage(MessageSeverity.Warning, string.Format(CrystalReportsImportResources.summaryOperationNotSupported,unsupportedExp));
                    // Unsupported operations return the operation name itself as the expression
                    // text.
                    return ExpressionInfo.FromString(unsupportedExp);
                    
            }

            // Builds "=" + aggregate + "(" + field + ")". The capacity of 6 is only an initial
            // size; the builder grows as needed.
            StringBuilder sb = new StringBuilder(6);
            sb.Append('=');
            sb.Append(totalType);
            sb.Append('(');
            sb.Append(expression);
            sb.Append(')');
            totalType = sb.ToString();

            // The running-total result is always logged as a warning, even when translated.
            messages.LogImportMessage(MessageSeverity.Warning,
            	string.Format(CrystalReportsImportResources.runningFieldWarning, totalType));
            return ExpressionInfo.FromString(totalType);
        }

        /// <summary>
        /// Changes a string to conform to QuaveRen naming conventions by removing/replacing disallowed characters.
        /// </summary>
        /// <param name="sourceString">String to sanitize.</param>
        /// <returns>Sanitized sourceString.</returns>
        public static string RemoveInvalidNameCharacters(string sourceString)
        {
            // Regex to match valid letter characters at the leading positions in the given string
            Regex leadingNameCharValidation =
            	new Regex(@"
				[\p{Lu}\p{Ll}\p{Lt}\p{Lo}].*",RegexOptions.IgnorePatternWhitespace);
            string intermediateString = leadingNameCharValidation.Match(sourceString).ToString();

            // Regex to match valid non-leading characters in the given string
            Regex nameCharValidation =
            	new Regex(@"
				[^\p{Lu}\p{Ll}\p{Lt}\p{Lm}\p{Lo}\p{Nl}\p{Nd}\p{Mn}\p{Mc}\p{Pc}]",RegexOptions.IgnorePatternWhitespace);
            return nameCharValidation.Replace(intermediateString, "_");
        }

        /// <summary>
        /// This function sanitizes table and procedure names by adding square-brackets where necessary.
        /// This is required for fully-qualified expressions to be parsed successfully by both QuaveRen and 
        /// Crystal Reports.
        /// </summary>
        /// <param name="tableName">Name to be quoted.</param>
        /// <returns>A sanitized, quoted table name</returns>
        public static string QuoteProcedureName(string tableName)
        {
            
            // This regular expression splits the name into the groups SPName and an optional ;number suffix SPNumber
            Regex tableNameRegex = new Regex(@"^(?<SPName>[\w\W]+?)(?<SPNumber>;\d+)?$");
            Match tableNameMatch = tableNameRegex.Match(tableName);
            
            // tableNameMatch.Groups["SPName"].Value, is used as a reference into the matched parts of the name
            string resultTableName = tableNameMatch.Groups["SPName"].Value;
            string procedureNumber = tableNameMatch.Groups["SPNumber"].Value;
            
            // Add the opening square brackets if they are not already there
            return (resultTableName.StartsWith("[") || resultTableName.EndsWith("]") ? resultTableName : "[" + resultTableName + "]") + procedureNumber;
        }
    }
}
