/*
 * Builds a row-by-column grid of integer settings from text and then answers maximum and minimum
 * queries over it. The constructor asks the source to turn the text into tokens. Tokens starting
 * with 'c' or 't' pick columns or rows through GridBase.m, and the next numeric token passes its
 * value to lr, lq or ls for the picked cells, after which the pick is cleared. If any cell is left
 * with a zero code in kbq, the grid instead takes one value from the source through lp. The query
 * methods read cells through h.
 */
namespace GrapeCity.Documents.OpenType
{
	using System;
	using System.Globalization;

	internal class CellRangeParser : GridBase
	{
		/// <summary>
		/// Start value for the column and row minimum scans, so any cell value replaces it; with
		/// nothing to scan it is returned unchanged.
		/// </summary>
		protected static int InitialMinimum = Int32.MaxValue;

		public CellRangeParser(int rows, int columns, byte kind) : base(rows, columns, kind)
		{
		}

		public CellRangeParser(int rows, int columns, byte kind, ParseSource source, string text) : base(rows, columns, kind)
		{
			Int32 value;

			// A null result skips tokenizing, and the source's own value for the text goes to lp.
			var parsed = source.c(text);
			if (parsed == null)
			{
				this.lp(source.a().e(text));

				return;
			}

			string[] tokens = parsed.Split(' ');
			String token;

			// 0 means nothing is picked, 1 means columns only, 2 means rows only and 3 means both;
			// a 'c' token after a 't' token, or a 't' after a 'c', raises it to 3.
			byte mode = 0;
			Boolean[] rowFlags = null;
			Boolean[] columnFlags = null;

			for (int index = 0; index < tokens.Length; index++)
			{
				token = tokens[index];
				// A selector token is kept until a number follows it; any other token must be an
				// invariant-culture integer, or a FormatException naming the text and the token is
				// thrown.
				switch (token[0])
				{
					case 'c':
					{
						columnFlags = GridBase.m(token, this.kbp);
						if (mode == 2)
						{
							mode = 3;
						}
						else
						{
							mode = 1;
						}

						continue;
					}

					case 't':
					{
						rowFlags = GridBase.m(token, this.kbo);
						if (mode == 1)
						{
							mode = 3;
						}
						else
						{
							mode = 2;
						}

						continue;
					}
				}

				if (!Int32.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
				{
					throw new FormatException(string.Format(ErrorMessages.ab, text, token));
				}

				// Example: the tokens "t.. c.. 7" reach mode 3, so 7 goes to ls for every row and
				// column flagged in both arrays, while a bare "7" goes to lp.
				if (mode == 0)
				{
					this.lp(value);
				}
				else if (mode == 2)
				{
					for (int row = rowFlags.Length - 1; row >= 0; row--)
					{
						if (rowFlags[row])
						{
							this.lr(row, value);
						}
					}
				}
				else if (mode == 1)
				{
					for (int column = columnFlags.Length - 1; column >= 0; column--)
					{
						if (columnFlags[column])
						{
							this.lq(column, value);
						}
					}
				}
				else
				{
					for (int row = rowFlags.Length - 1; row >= 0; row--)
					{
						for (int column = columnFlags.Length - 1; column >= 0; column--)
						{
							if (rowFlags[row] && columnFlags[column])
							{
								this.ls(row, column, value);
							}
						}
					}
				}

				// The reset ties each selector only to the number right after it.
				mode = 0;
				rowFlags = null;
				columnFlags = null;
			}

			// A zero code in kbq marks a cell that no pick reached.
			if (this.d() == null)
			{
				int emptyCount = 0;
				for (int row = rows - 1; row >= 0; row--)
				{
					for (int column = columns - 1; column >= 0; column--)
					{
						if (this.kbq[row][column] == 0)
						{
							emptyCount += 1;
						}
					}
				}

				// If even one cell was never reached, the parsed picks give way to the source's
				// value for the text.
				if (emptyCount != 0)
				{
					this.lp(source.a().e(text));
					return;
				}

				// The code of the top-left cell, which is 1, 2 or 3 like the modes, decides which
				// row-0 or column-0 codes are cleared and which entry in o, n or p is nulled; any
				// other code leaves them as they are.
				this.lp(this.g(0, 0));
				switch (this.kbq[0][0])
				{
					case 2:
					{
						for (int column = columns - 1; column >= 0; column--)
						{
							if (this.kbq[0][column] == 2)
							{
								this.kbq[0][column] = 0;
							}
						}

						this.o[0] = null;
						return;
					}

					case 1:
					{
						for (int row = rows - 1; row >= 0; row--)
						{
							if (this.kbq[row][0] == 1)
							{
								this.kbq[row][0] = 0;
							}
						}

						this.n[0] = null;

						return;
					}

					case 3:
					{
						break;
					}

					default:
					{
						return;
					}
				}

				this.kbq[0][0] = 0;
				this.p["t0c0"] = null;
			}
		}

		/// <summary>
		/// The scan starts from kbr, so the result is never below kbr; when there are no rows or
		/// columns, kbr itself is returned.
		/// </summary>
		public int GetMaximum()
		{
			Int32 result = kbr;
			for (Int32 row = 0; row < this.kbo; row++)
			{
				for (Int32 column = 0; column < this.kbp; column++)
				{
					Int32 value = this.h(row, column);
					if (result < value)
					{
						result = value;
					}
				}
			}
			return result;
		}

		public int GetMinimum()
		{
			Int32 result = kbr;
			for (Int32 row = 0; row < this.kbo; row++)
			{
				for (Int32 column = 0; column < this.kbp; column++)
				{
					Int32 value = this.h(row, column);
					if (result > value)
					{
						result = value;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The scan starts from 0, so a column whose values are all negative yields 0;
		/// GetRowMaximum works the same way.
		/// </summary>
		public int GetColumnMaximum(int column)
		{
			Int32 result = 0;
			for (Int32 row = 0; row < this.kbo; row++)
			{
				Int32 value = this.h(row, column);
				if (result < value)
				{
					result = value;
				}
			}
			return result;
		}

		public int GetColumnMinimum(int column)
		{
			Int32 result = CellRangeParser.InitialMinimum;
			for (Int32 row = 0; row < this.kbo; row++)
			{
				Int32 value = this.h(row, column);
				if (result > value)
				{
					result = value;
				}
			}
			return result;
		}

		public int GetRowMaximum(int row)
		{
			Int32 result = 0;
			for (Int32 column = 0; column < this.kbp; column++)
			{
				Int32 value = this.h(row, column);
				if (result < value)
				{
					result = value;
				}
			}
			return result;
		}

		public int GetRowMinimum(int row)
		{
			Int32 result = CellRangeParser.InitialMinimum;
			for (Int32 column = 0; column < this.kbp; column++)
			{
				Int32 value = this.h(row, column);
				if (result > value)
				{
					result = value;
				}
			}
			return result;
		}
	}
}
