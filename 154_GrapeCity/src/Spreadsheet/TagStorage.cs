/*
 * Keeps user tag objects for a worksheet at three levels: single cells in a sparse cell matrix,
 * and whole rows and whole columns in interval arrays. Row index -1 addresses a column tag and
 * column index -1 a row tag. Structural edits are applied to the cell matrix and to whichever
 * header array the edit covers, so row and column tags change only when an operation spans every
 * row or every column of the sheet. Import and Export round-trip all three levels as a "tags" XML
 * element holding "rows", "columns" and "cells" children.
 */
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.Spreadsheet
{
	internal class TagStorage
	{
		/// <summary>
		/// Supplies RowCount and ColumnCount, which decide when a range covers whole rows or whole
		/// columns.
		/// </summary>
		Worksheet _worksheet;

		SegmentCellMatrix<object> _cellTags;
		SegmentIntervalArray<object> _rowTags;
		SegmentIntervalArray<object> _columnTags;

		#region constructor

		public TagStorage(Worksheet worksheet)
		{
			this._worksheet = worksheet;

			this._cellTags = new SegmentCellMatrix<object>();
			this._rowTags = new SegmentIntervalArray<object>();
			this._columnTags = new SegmentIntervalArray<object>();
		}

		#endregion

		#region function

		/// <summary>
		/// Returns the cell tag when both indexes are non-negative, the column tag for row -1 and
		/// the row tag for column -1. Any other pair, including (-1, -1), returns null.
		/// </summary>
		public object GetTag(int row, int column)
		{
			if (row >= 0 && column >= 0)
			{
				return this._cellTags[row, column];
			}
			else if (row == -1)
			{
				if (column >= 0)
				{
					return this._columnTags[column];
				}
			}
			else if (column == -1 && row >= 0)
			{
				return this._rowTags[row];
			}


			return null;
		}

		/// <summary>
		/// Insert rows
		/// </summary>
		/// <param name="row">Index</param>
		/// <param name="rowCount">Count</param>
		public void InsertRows(int row, int rowCount)
		{
			// Inserting rows shifts row tags and cell rows only; column tags keep their positions.
			this._rowTags.InsertRange(row, rowCount);
			this._cellTags.InsertRows(row, rowCount);
		}

		/// <summary>
		/// Insert columns
		/// </summary>
		/// <param name="column">Index</param>
		/// <param name="columnCount">Count</param>
		public void InsertColumn(int column, int columnCount)
		{
			// Inserting columns shifts column tags and cell columns; row tags are unaffected.
			this._columnTags.InsertRange(column, columnCount);
			this._cellTags.InsertColumns(column, columnCount);
		}

		/// <summary>
		/// Remove rows
		/// </summary>
		/// <param name="row">Index</param>
		/// <param name="rowCount">Count</param>
		public void RemoveRows(int row, int rowCount)
		{
			this._rowTags.RemoveRange(row, rowCount);
			this._cellTags.RemoveRows(row, rowCount);
		}

		/// <summary>
		/// Remove columns
		/// </summary>
		/// <param name="column">Index</param>
		/// <param name="columnCount">Count</param>
		public void RemoveColumns(int column, int columnCount)
		{

			this._columnTags.RemoveRange(column, columnCount);
			this._cellTags.RemoveColumns(column, columnCount);
		}

		/// <summary>
		/// Uses the same addressing as GetTag and clears by setting the slot to null.
		/// </summary>
		public void Clear(int row, int column)
		{
			if (row >= 0 && column >= 0)
			{
				this._cellTags[row, column] = null;
			}
			else if (row == -1)
			{
				if (column >= 0)
				{
					this._columnTags[column] = null;
				}
			}
			else if (column == -1 && row >= 0)
			{
				this._rowTags[row] = null;
			}
		}

		/// <summary>
		/// Clears the cell block when the origin is a cell. A range spanning every row from row 0
		/// clears the tags of its columns, or all row tags when columnCount is not positive. A
		/// range spanning every column from column 0 does the mirror, and a whole-sheet range
		/// triggers both.
		/// </summary>
		public void Clear(int row, int column, int rowCount, int columnCount)
		{
			if (row >= 0 && column >= 0)
			{
				this._cellTags.Clear(row, column, rowCount, columnCount);
			}

			if (row == 0 && rowCount == this._worksheet.RowCount)
			{
				if (columnCount > 0)
				{
					this._columnTags.Clear(column, columnCount);
				}
				else
				{
					this._rowTags.Clear();
				}
			}

			if (column == 0 && columnCount == this._worksheet.ColumnCount)
			{
				if (rowCount > 0)
				{
					this._rowTags.Clear(row, rowCount);
				}
				else
				{
					this._columnTags.Clear();
				}
			}
		}

		public void SetTag(int row, int column, object tag)
		{
			if (row >= 0 && column >= 0)
			{
				this._cellTags[row, column] = tag;
			}
			else if (row == -1)
			{
				if (column >= 0)
				{
					this._columnTags[column] = tag;
				}
			}
			else if (column == -1 && row >= 0)
			{
				this._rowTags[row] = tag;
			}
		}

		/// <summary>
		/// A cell origin sets each cell in the block one by one. A non-negative row with a negative
		/// column fills rowCount row tags, and a negative row with a non-negative column fills
		/// columnCount column tags.
		/// </summary>
		public void SetTag(int row, int column, int rowCount, int columnCount, object tag)
		{
			if (row >= 0)
			{
				if (column >= 0)
				{
					for (int i = row; i < row + rowCount; i++)
						for (int j = column; j < column + columnCount; j++)
							this._cellTags[i, j] = tag;
				}
				else
				{
					this._rowTags.Fill(row, rowCount, tag);
				}
			}
			else
			{
				if (column >= 0)
				{
					this._columnTags.Fill(column, columnCount, tag);
				}
			}
		}

		/// <summary>
		/// Always copies cell tags into target. It also copies column tags when the block spans the
		/// whole sheet height from row 0 on both sides, and row tags when it spans the whole width
		/// from column 0; a whole-sheet block copies both.
		/// </summary>
		public void Copy(TagStorage target, int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
		{
			this._cellTags.Copy(fromRow, fromColumn, target._cellTags, toRow, toColumn, rowCount, columnCount);

			if (fromRow == 0 && toRow == 0 && rowCount == this._worksheet.RowCount)
			{
				SegmentIntervalArray<object>.Copy(this._columnTags, fromColumn, target._columnTags, toColumn, columnCount);
			}

			if (fromColumn == 0 && toColumn == 0 && columnCount == this._worksheet.ColumnCount)
			{
				SegmentIntervalArray<object>.Copy(this._rowTags, fromRow, target._rowTags, toRow, rowCount);
			}
		}

		/// <summary>
		/// Swaps within this storage only. Unlike Copy and Move, only one header array is swapped,
		/// and column tags take precedence for a whole-sheet block.
		/// </summary>
		public void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
		{
			this._cellTags.Swap(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
			if (fromRow == 0 && toRow == 0 && rowCount == this._worksheet.RowCount)
			{
				SegmentIntervalArray<object>.Swap(this._columnTags, fromColumn, this._columnTags, toColumn, columnCount);
			}
			else if (fromColumn == 0 && toColumn == 0 && columnCount == this._worksheet.ColumnCount)
			{
				SegmentIntervalArray<object>.Swap(this._rowTags, fromRow, this._rowTags, toRow, rowCount);
			}
		}

		/// <summary>
		/// Replaces target's three stores with clones of this storage's, dropping whatever target
		/// held.
		/// </summary>
		internal void CopyTo(TagStorage target)
		{
			target._cellTags = this._cellTags.Clone();
			target._rowTags = this._rowTags.Clone();
			target._columnTags = this._columnTags.Clone();
		}

		internal void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, TagStorage target)
		{
			this._cellTags.Move(fromRow, fromColumn, target._cellTags, toRow, toColumn, rowCount, columnCount);

			if (fromRow == 0 && toRow == 0 && rowCount == this._worksheet.RowCount)
			{
				SegmentIntervalArray<object>.Move(this._columnTags, fromColumn, target._columnTags, toColumn, columnCount);
			}

			if (fromColumn == 0 && toColumn == 0 && columnCount == this._worksheet.ColumnCount)
			{
				SegmentIntervalArray<object>.Move(this._rowTags, fromRow, target._rowTags, toRow, rowCount);
			}
		}

		/// <summary>
		/// True when any cell, row or column tag is stored.
		/// </summary>
		internal bool IsAvailable()
		{
			return
				this._cellTags.IsAvailable() ||
				this._rowTags.DataLength != 0 ||
				this._columnTags.DataLength != 0;
		}

		#endregion

		#region import/export

		/// <summary>
		/// Reads the children of the current "tags" element until its end tag, skipping unknown
		/// children.
		/// </summary>
		internal void Import(XmlReader reader, ImportContext context)
		{
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.EndElement:
							return;

						case XmlNodeType.Element:
							switch (reader.Name)
							{
								case "rows":
									this.ReadRowColumn(reader, context, this._rowTags);
									continue;

								case "columns":
									this.ReadRowColumn(reader, context, this._columnTags);
									break;

								case "cells":
									this.ReadCell(reader);
									break;

								default:
									OpenXmlHelper.IgnoreReadingElement(reader);
									break;
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// Each child element carries r and c attributes for the cell and holds "value" elements;
		/// each non-null value read becomes that cell's tag. Reading stops at the first node that
		/// is not an element.
		/// </summary>
		private void ReadCell(XmlReader reader)
		{
			while (reader.Read() && reader.NodeType == XmlNodeType.Element)
			{
				reader.MoveToAttribute("r");
				int row = reader.ReadContentAsInt();
				reader.MoveToAttribute("c");
				int column = reader.ReadContentAsInt();
				while (reader.Read() && reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name == "value")
					{
						object value = OpenXmlHelper.ReadObject(reader);
						if (value != null)
						{
							this._cellTags[row, column] = value;
						}
					}
				}
			}
		}

		/// <summary>
		/// Each item's start and end are inclusive, so start 2 and end 5 fill four entries with the
		/// value.
		/// </summary>
		private void ReadRowColumn(XmlReader reader, ImportContext context, SegmentIntervalArray<object> segment)
		{

			if (!reader.IsEmptyElement)
			{
				while (reader.Read() && reader.NodeType == XmlNodeType.Element)
				{
					reader.MoveToAttribute("start");
					int start = reader.ReadContentAsInt();
					reader.MoveToAttribute("end");
					int end = reader.ReadContentAsInt();
					while (reader.Read() && reader.NodeType == XmlNodeType.Element)
					{
						object value = OpenXmlHelper.ReadObject(reader);
						if (value != null)
						{
							segment.Fill(start, end - start + 1, value);
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes tags only when the export options include Exchangeable. Each non-empty block of
		/// row or column tags becomes one item whose start and end are written in invariant
		/// culture, the form ReadRowColumn reads back. Cells are written one element per non-null
		/// tag.
		/// </summary>
		internal void Export(XmlWriter writer, ExportContext context)
		{
			if ((context.Options & ExportOptions.Exchangeable) != 0)
			{
				writer.WriteStartElement("tags");

				SegmentIntervalArray<object> rowTags = this._rowTags;
				SegmentIntervalArray<object> columnTags = this._columnTags;
				if (rowTags.DataLength != 0)
				{
					writer.WriteStartElement("rows");

					int startIndex, endIndex;
					object value;
					for (int i = rowTags.NextNonEmptyBlockByIndex(-1, out startIndex, out endIndex, out value); i != -1; i = rowTags.NextNonEmptyBlock(i, out startIndex, out endIndex, out value))
					{
						if (value != null)
						{
							writer.WriteStartElement("item");
							writer.WriteAttributeString("start", startIndex.ToString(SpreadsheetHelper.InvariantCultureInfo));
							writer.WriteAttributeString("end", endIndex.ToString(SpreadsheetHelper.InvariantCultureInfo));

							OpenXmlHelper.WriteObject(writer, "value", value);

							writer.WriteEndElement();
						}
					}

					writer.WriteEndElement();
				}

				if (columnTags.DataLength > 0)
				{
					writer.WriteStartElement("columns");

					int startIndex, endIndex;
					object value;
					for (int i = columnTags.NextNonEmptyBlockByIndex(-1, out startIndex, out endIndex, out value); i != -1; i = columnTags.NextNonEmptyBlock(i, out startIndex, out endIndex, out value))
					{
						if (value != null)
						{
							writer.WriteStartElement("item");
							writer.WriteAttributeString("start", startIndex.ToString(SpreadsheetHelper.InvariantCultureInfo));
							writer.WriteAttributeString("end", endIndex.ToString(SpreadsheetHelper.InvariantCultureInfo));

							OpenXmlHelper.WriteObject(writer, "value", value);

							writer.WriteEndElement();
						}
					}

					writer.WriteEndElement();
				}

				var cellTags = this._cellTags;
				if (cellTags.IsAvailable())
				{
					writer.WriteStartElement("cells");

					// The enumeration spans the whole matrix from (0, 0).
					foreach (var item in cellTags.EnumerateNonEmptyItems(0, 0, int.MaxValue, int.MaxValue))
					{
						var cell = item.Key;
						var value = item.Value;

						if (value != null)
						{
							writer.WriteStartElement("cell");
							writer.WriteAttributeString("r", cell.Row.ToString(SpreadsheetHelper.InvariantCultureInfo));
							writer.WriteAttributeString("c", cell.Column.ToString(SpreadsheetHelper.InvariantCultureInfo));

							OpenXmlHelper.WriteObject(writer, "value", value);

							writer.WriteEndElement();
						}
					}

					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}
		}

		#endregion
	}
}
