/*
 * Writes a single spreadsheet cell through a shared OpenXmlWriter and records, in the shared
 * SheetWriteState, the style ids, shared-string indexes, hyperlinks and images that are emitted
 * elsewhere. Each writer reuses the state's CellElement and CellValue objects, so every cell
 * resets or overwrites their fields before writing. A caller sets the style first, then calls
 * exactly one of SetValue, SetImage or SetEmpty, and each of these writes the cell element.
 */
using System;
using System.Collections;
using System.Globalization;
using Drawing = System.Drawing;
using xl = DocumentFormat.OpenXml.Spreadsheet;
using Packaging = DocumentFormat.OpenXml.Packaging;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal struct CellWriter : ICellWriter
	{
		private readonly DocumentFormat.OpenXml.OpenXmlWriter writer;
		private readonly SheetWriteState rctx;
		private CellRange Range { get; }

		public CellWriter(DocumentFormat.OpenXml.OpenXmlWriter writer, SheetWriteState context, CellRange range)
		{
			this.writer = writer;
			rctx = context;
			Range = range;
			// CellElement is shared with earlier cells, so without this reset a cell with no
			// SetStyle call would inherit the previous cell's style.
			rctx.CellElement.StyleIndex = null;
		}

		/// <inheritdoc />
		public void SetStyle(StyledCellFormat style)
		{
			if (rctx.CellStyles.TryGetValue(style, out var id))
			{
				rctx.CellElement.StyleIndex = (uint)id;
			}
			else
			{
				// Ids run from 1 upward in insertion order: with two styles stored, a new style
				// gets 3.
				id = rctx.CellStyles.Count + 1; // first style has id=1, id=0 is default
				rctx.CellStyles.Add(style, id);
				rctx.CellElement.StyleIndex = (uint)id;
			}
		}

		/// <inheritdoc />
		public void SetValue(object value, string contentValue, string hyperlink = null)
		{
			// get value and it's type...
			if (value == null || value == DBNull.Value || value.ToString() == string.Empty)
			{ // empty cell
				// Empty input is not a bool or number, so it falls through to the shared-string
				// branch.
				value = string.Empty;
			}
			if (value is bool b)
			{ // xl boolean...
				rctx.CellElement.DataType = xl.CellValues.Boolean;
				rctx.CellValue.Text = b ? "1" : "0";
			}
			else if (value is int || value is uint || value is float || value is double ||
				value is sbyte || value is byte || value is short || value is ushort ||
				value is long || value is ulong || value is decimal)
			{ // some kind of number
				rctx.CellElement.DataType = xl.CellValues.Number;
				// Invariant culture keeps the decimal point fixed: 1.5 is written as "1.5" under
				// any thread culture.
				rctx.CellValue.Text = Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			else
			{ // shared string value
				// The shared string comes from contentValue, not from value.
				SetSharedString(contentValue.EncodeXmlUnsafeChars());
			}

			if (!string.IsNullOrEmpty(hyperlink))
			{// add hyperlink...
				// The link is stored against the cell's range.
				rctx.Hyperlinks.Add(Range, hyperlink);
			}

			// write the cell...
			writer.WriteStartElement(rctx.CellElement);
			writer.WriteElement(rctx.CellValue);
			writer.WriteEndElement();
		}

		private void SetSharedString(string contentValue)
		{
			rctx.CellElement.DataType = xl.CellValues.SharedString;
			// A hit reuses the stored index text. Any other result assigns the next index.
			if (((IDictionary)rctx.SharedStrings)[contentValue] is string index)
			{
				rctx.CellValue.Text = index;
			}
			else
			{
				// Shared-string indexes start at 0, unlike style ids: with three strings stored, a
				// new one gets "3".
				index = rctx.SharedStrings.Count.ToString(CultureInfo.InvariantCulture);
				rctx.CellValue.Text = index;
				((IDictionary)rctx.SharedStrings)[contentValue] = index;
			}
		}

		/// <inheritdoc />
		public void SetImage(byte[] data, string mimeType, string hash, Drawing.SizeF size, string hyperlink = null)
		{
			// The cell element is written first, so it exists even when the image is skipped
			// below.
			SetEmpty();
			// Image bytes are stored once per hash, and the MIME type is checked only on a hash's
			// first occurrence.
			if (!rctx.UniqueImages.ContainsKey(hash))
			{ // save this unique image...
				if (GetMimeType(mimeType) is not { } pType)
				{ // skip unknown mimetypes...
					// Returning here means neither a range nor a hyperlink is recorded for an
					// unsupported image.
					return;
				}
				rctx.UniqueImages.Add(hash, Tuple.Create(data, (Packaging.PartTypeInfo?)pType, size));
			}
			if (!string.IsNullOrEmpty(hyperlink))
			{
				rctx.ImageHyperlinks.Add(Range, hyperlink);
			}
			// Several ranges can point to one stored image hash.
			rctx.ImageRanges.Add(Range, hash);
		}

		/// <inheritdoc />
		public void SetEmpty()
		{
			// No value is written. The style and reference set earlier on the shared element still
			// apply.
			writer.WriteElement(rctx.CellElement);
		}

		private static Packaging.PartTypeInfo? GetMimeType(string mimeType)
		{
			if (mimeType == "image/png") return Packaging.ImagePartType.Png;
			if (mimeType == "image/jpeg") return Packaging.ImagePartType.Jpeg;
			if (mimeType == "image/gif") return Packaging.ImagePartType.Gif;
			if (mimeType == "image/bmp") return Packaging.ImagePartType.Bmp;
			// EMF and WMF accept both the plain and the "x-" MIME spellings.
			if (mimeType == "image/emf" || mimeType == "image/x-emf") return Packaging.ImagePartType.Emf;
			if (mimeType == "image/wmf" || mimeType == "image/x-wmf") return Packaging.ImagePartType.Wmf;
			if (mimeType == "image/tiff") return Packaging.ImagePartType.Tiff;
			return null; // not supported...
		}
	}
}
