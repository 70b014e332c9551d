/*
 * Writes the sheetDataSet of an external book. Each worksheet gets one sheetData, numbered from 0
 * in sheet order, and holds rows and cells only for positions found in the sheet's formula id
 * ranges. WriteSheetData builds and rebuilds that interval list, WriteRows walks each span's rows,
 * and WriteCells walks the column spans for each row. WriteCellValue writes the value of each
 * non-null cell inside a v child.
 */
using System;

namespace GrapeCity.Documents.Excel
{
	internal class SheetDataSetPart : XmlPart
	{
		public SheetDataSetPart(WorkbookDocument source) : base("sheetDataSet")
		{
			workbook = source;
		}

		public override void WriteChildren(XmlWriterBase writer)
		{
			writer.WriteStartPart(XmlNames.ColorPrefix);
			writer.WriteStartChildren();
			// The loop counter, not a value on the sheet, supplies sheetId, so ids follow
			// enumeration order starting at 0.
			int i = 0;
			foreach (Worksheet3 sheet in workbook.Sheets)
			{
				this.WriteSheetData(writer, sheet, i++);
			}
			writer.WriteEndChildren();
		}

		private void WriteSheetData(XmlWriterBase writer, Worksheet3 sheet, int sheetIndex)
        {
			writer.WriteStartElement();
			writer.WriteAttribute(XmlNames.NumberPrefix, "sheetData");
			writer.WriteProperty("sheetId", sheetIndex);
			var usedRanges = sheet.CellData.GetFormulaIds().ToRanges();
			// The intervals are rebuilt once per sheet, before WriteRows and IntervalAt read any
			// row from them.
			usedRanges.Rebuild();
			writer.WriteStartPart(XmlNames.ColorPrefix);
			writer.WriteStartChildren();
			this.WriteRows(writer, sheet, usedRanges);
			writer.WriteEndChildren();
			writer.WriteEndElement();
		}

		private void WriteRows(XmlWriterBase writer, Worksheet3 sheet, IntervalList ranges)
        {
			foreach (TextSpan span in ranges)
            {
				// Spans are half-open, with Start included and End excluded, and r is one-based; a
				// span from 2 to 5 writes rows r=3, 4 and 5.
				for (int i = span.Start; i < span.End; i++)
                {
					writer.WriteStartElement();
					writer.WriteAttribute(XmlNames.NumberPrefix, "row");
					writer.WriteProperty("r", i + 1);
					writer.WriteStartPart(XmlNames.ColorPrefix);
					writer.WriteStartChildren();
					this.WriteCells(writer, sheet, ranges, i);
					writer.WriteEndChildren();
					writer.WriteEndElement();
				}
            }
        }

		private void WriteCells(XmlWriterBase writer, Worksheet3 sheet, IntervalList ranges, int row)
        {
			// Only the column spans recorded for this row are visited, so columns outside them are
			// never read.
			foreach (IndexSpan span in ranges.IntervalAt(row).Formats)
            {
				for (int i = span.Start; i < span.End; i++)
                {
					// Null values are skipped, so an empty position inside a column span produces
					// no cell element.
					object value = sheet.GetValue(row, i, false, true);
					if (value != null)
                    {
						writer.WriteStartElement();
						writer.WriteAttribute(XmlNames.NumberPrefix, "cell");
						// The reference joins the column name and the one-based row; row index 4
						// gives the number 5 after the column name.
						writer.WriteAttribute("r", String.Format("{0}{1}", CellAddressing.ToColumnName(i), row + 1));

						// Numbers get no t attribute; strings are tagged str, errors e and
						// booleans b.
						if (value is string) {
							writer.WriteAttribute("t", "str");
						} else if (value is CalcError) {
							writer.WriteAttribute("t", "e");
						} else if (value is bool) {
							writer.WriteAttribute("t", "b");
						}

						this.WriteCellValue(writer, value);
						writer.WriteEndElement();
                    }
                }
            }
        }

		private void WriteCellValue(XmlWriterBase writer, object value)
        {
			writer.WriteStartPart(XmlNames.ColorPrefix);
			writer.WriteStartChildren();
			writer.WriteStartElement();
			writer.WriteAttribute(XmlNames.NumberPrefix, "v");
			writer.WriteStartPart(XmlNames.ColorPrefix);
			writer.WriteStartChildren();
			// Doubles, strings and booleans are written as text values, with booleans as 1 or 0.
			// An error writes a nested element holding its display text and code. Any other type
			// leaves v empty.
			if (value is double) {
				double number = (double)value;
				writer.WriteValue3(number);
			}
			else {
				var text = value as string;
				if (text != null) {
					writer.WriteValue6(text);
				}
				else if (value is bool) {
					bool flag = (bool)value;
					var flagText = flag ? "1" : "0";
					writer.WriteValue6(flagText);
				}
				else if (value is CalcError) {
					CalcError calcError = (CalcError)value;
					writer.WriteStartElement();
					writer.WriteAttribute(SheetElementNames.ErrorElement, CalcErrorHelpers.ToDisplayText(calcError));
					writer.WriteProperty(SheetElementNames.CodeAttribute, StyleWriter.ToErrorCode(calcError));
					writer.WriteEndElement();
				}
			}
			writer.WriteEndChildren();
			writer.WriteEndElement();
			writer.WriteEndChildren();
		}

		private readonly WorkbookDocument workbook;
	}
}
