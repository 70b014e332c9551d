/*
 * Wraps a formula that lives either as a parsed token list or as raw BIFF record bytes, and swaps
 * the inner implementation between the two forms on demand. Text enters through the static Parse
 * and raw bytes through the FormulaData constructor. ToString and Parse turn raw bytes into
 * tokens, and Unparse turns tokens back into bytes. Row, column and sheet edits are forwarded to
 * the current implementation; the 3D variants first map a worksheet to its external-sheet entry in
 * the workbook.
 */
using System;
using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.SharpCells.Implementation.Biff.Formulas;
using System.IO;
using GrapeCity.SharpCells.Implementation.Formulas;
using System.Collections;
using System.Globalization;
using GrapeCity.SharpCells.Implementation.Formulas.Parsing;
using GrapeCity.SharpCells.Implementation.ExternalData;

namespace GrapeCity.SharpCells.Implementation
{
	internal class Formula
	{
		private FormulaImplementation impl;

		private WorkbookData workbook;

		public Formula(IList tokens, WorkbookData workbook)
		{
			this.impl = FormulaFactory.GetParsed(tokens, workbook.ExternalData);
			this.workbook = workbook;
		}

		public Formula(FormulaData data, WorkbookData workbook)
		{
			this.impl = FormulaFactory.GetUnparsed(data, workbook.ExternalData);
			this.workbook = workbook;
		}

		public bool IsParsed
		{
			get { return impl.IsParsed; }
		}

		public IList Tokens
		{
			get { return impl.Tokens; }
		}

		public FormulaData Data
		{
			get { return impl.Data; }
		}

		public static Formula Parse(string s, WorkbookData wb, WorksheetData ws, ReferenceStyle rs, int row, int col)
		{
			// An empty string yields a formula with no tokens instead of an error.
			if (s.Length == 0)
			{
				return new Formula(new Token[] {}, wb);
			}

			StringReader sr = new StringReader(s);
			int peek = sr.Read();
			if (peek == -1)
			{
				throw new FormatException(String.Format(CultureInfo.InvariantCulture, Resources.GetString("IsNot"), "string", "formula"));
			}
			char c = (char) peek;

			// The text must start with '=' or '-'. That first character has already been consumed,
			// so the parser reads from the next one: "=A1+1" hands it "A1+1".
			if (c != '=' && c != '-')
			{
				throw new FormatException(String.Format(CultureInfo.InvariantCulture, Resources.GetString("IsNot"), "string", "formula"));
			}

			Parser p = new Parser(new Formulas.Parsing.Context(wb, ws, rs, row, col));
			return new Formula(p.Parse(sr), wb);
		}

		public override string ToString()
		{
			return ToString(ReferenceStyle.A1, workbook.CultureInfo);
		}

		/// <summary>
		/// Parses raw data first if needed, so the formula stays in token form after any ToString
		/// call.
		/// </summary>
		public string ToString(ReferenceStyle rs, CultureInfo culture)
		{
			if (!impl.IsParsed)
			{
				this.Parse();
			}
			return impl.ToString(rs, culture);
		}

		public void Insert(CellReference inserted, ShiftDirection shift)
		{
			impl.Insert(inserted, shift, false);
		}

		public void Delete(CellReference deleted, ShiftDirection shift)
		{
			impl.Delete(deleted, shift);
		}

		public void ShiftReferences(int count, ShiftDirection shift)
		{
			impl.ShiftReferences(count, shift);
		}
		//3d

		public void Insert3d(CellReference inserted, ShiftDirection shift, WorksheetData updated)
		{
			// With no external-sheet entry for the worksheet's name, the formula is left
			// unchanged. The same holds for Delete3d and ShiftReferences3d, and ContainsSheet3d
			// then returns false.
			ExternalSheet sheet = workbook.ExternalData.GetExternalSheet(updated.Name);
			if (sheet != null)
			{
				impl.Insert3d(inserted, shift, false, sheet);
			}
		}

		public void Delete3d(CellReference deleted, ShiftDirection shift, WorksheetData updated)
		{
			ExternalSheet sheet = workbook.ExternalData.GetExternalSheet(updated.Name);
			if (sheet != null)
			{
				impl.Delete3d(deleted, shift, sheet);
			}
		}

		public void ShiftReferences3d(int count, ShiftDirection shift, WorksheetData updated)
		{
			ExternalSheet sheet = workbook.ExternalData.GetExternalSheet(updated.Name);
			if (sheet != null)
			{
				impl.ShiftReferences3d(count, shift, sheet);
			}
		}

		public void ChangeSheet3d(WorksheetData oldSheet, WorksheetData newSheet)
		{
			// Passing the same sheet twice, or an old sheet with no entry, does nothing. A missing
			// entry for the new sheet is created in the workbook's external data before references
			// are redirected.
			if (oldSheet != newSheet)
			{
				ExternalSheet sheetOld = workbook.ExternalData.GetExternalSheet(oldSheet.Name);
				if (sheetOld != null)
				{
					ExternalSheet sheetNew = workbook.ExternalData.GetExternalSheet(newSheet.Name);
					if (sheetNew == null)
					{
						sheetNew = workbook.ExternalData.CreateExternalSheet(newSheet.Name);
					}
					impl.ChangeSheet3d(sheetOld, sheetNew);
				}
			}
		}

		public bool ContainsSheet3d(WorksheetData sheet)
		{
			ExternalSheet extSheet = workbook.ExternalData.GetExternalSheet(sheet.Name);
			return extSheet != null
				? impl.ContainsSheet3d(extSheet)
				: false;
		}

		private static FormulaImplementation Parse(FormulaData data, WorkbookData workbook)
		{
			// Decodes with the serializer for the stored BIFF version, passing both the token
			// length and the full data length, and keeps only the implementation of the temporary
			// Formula it reads.
			MemoryStream ms = new MemoryStream(data.Data);
			SerializationManager m = SerializationManager.GetManager(data.BiffVersion, ms);
			Formula f = m.FormulaFormatter.Read(m, workbook, data.FormulaLength, data.Data.Length, true);
			ms.Close();
			return f.impl;
		}

		public void Parse()
		{
			if (!impl.IsParsed)
			{
				impl = Parse(impl.Data, workbook);
			}
		}

		private int ToStream(Stream stream, int biffVersion)
		{
			SerializationManager m = SerializationManager.GetManager(biffVersion, stream);
			// Returns the length of the tokens; the data after them is not part of it.
			return m.FormulaFormatter.Write(m, this);
		}

		private static FormulaImplementation Unparse(Formula formula, int biffVersion)
		{
			Stream s = new MemoryStream();
			// flen covers only the tokens, while the whole stream, including anything written
			// after them, becomes Data.
			int flen = formula.ToStream(s, biffVersion);
			return FormulaFactory.GetUnparsed(new FormulaData(biffVersion, flen, ((MemoryStream) s).ToArray()),
											  formula.workbook.ExternalData);
		}

		public void Unparse(int biffVersion)
		{
			// An already-unparsed formula keeps its existing bytes and BIFF version even when
			// another version is passed. FormulaFactory.GetUnparsed accepts only version 8.
			if (impl.IsParsed)
			{
				impl = Unparse(this, biffVersion);
			}
		}
	}
}
