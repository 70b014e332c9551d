/*
 * Answers a text query about the running environment or workbook. The operand is lowercased in the
 * current culture and, for language packages other than English and Japanese, translated by the
 * package before it is matched against fixed keywords. Each keyword writes a piece of text or a
 * number to result; the memory queries give #N/A and any other text gives #VALUE!.
 */
using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
	internal sealed class InfoFunctionExpression : OneArgumentFunctionExpression
	{
		public InfoFunctionExpression(Function function, Expression[] args) : base(function, args)
		{
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
		{
			var option = ((PrimitiveValue)operand).GetText(context, true).ToLower(context.Culture);
			var languagePackage = context.LanguagePackage;
			// English and Japanese packages match the keywords directly; other packages map the
			// localized argument through GetArgument first.
			if (!ReferenceEquals(languagePackage, GrapeCity.Spreadsheet.Localization.LanguagePackage.English) && !ReferenceEquals(languagePackage, GrapeCity.Spreadsheet.Localization.LanguagePackage.Japanese))
			{
				option = languagePackage.GetArgument(_function, option);
			}
			switch (option)
			{
				case "directory":
					result.SetValue(Environment.CurrentDirectory);
					break;

				case "numfile":
					// Counts the sheets in the workbook that holds the formula's sheet.
					result.SetValue(((WorksheetBase)context._contextRefSource)._workbook.Sheets.Count);
					break;

				case "origin":
					// The text chosen depends on whether the calculation engine uses the A1
					// reference style.
					if (((WorksheetBase)context._contextRefSource)._workbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1)
					{
						result.SetValue("$A:$A$1");
					}
					else
					{
						result.SetValue("$A:R1C1");
					}
					break;

				case "osversion":
					result.SetValue(Environment.OSVersion.ToString());
					break;

				case "recalc":
					result.SetValue(((WorksheetBase)context._contextRefSource)._workbookSet.CalculationEngine.Calculation == Calculation.Manual ? "Manual" : "Automatic");
					break;

				case "release":
					result.SetValue("19.2.20266.0");
					break;

				case "system":
					result.SetValue("pcdos");
					break;

				// Memory queries are recognised but give #N/A.
				case "memavail":
				case "memused":
				case "totmem":
					context.Error = CalcError.NA;
					break;

				default:
					context.Error = CalcError.Value;
					break;
			}
		}
	}
}
