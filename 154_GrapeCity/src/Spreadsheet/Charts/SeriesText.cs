/*
 * Holds a chart series name as either a literal string or a formula-backed string source. When a
 * source is present, it takes priority for reading the name and for the formula text; the literal
 * is used only when there is no source. Setting Text or passing a null expression to SetName
 * removes the source. A non-null expression creates a source and registers it with the workbook's
 * names so the calc engine can keep it current. Import, Export, Clone and the calc-engine members
 * all pass through to the source when it exists.
 */
using System.Text;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
	internal class SeriesText
	{
		internal int FilterLevel
		{
			get
			{
				if (this._strRef != null)
				{
					int rowCount = this._strRef.Reference._range.RowCount;
					CombinedStringDataSource strRef = this._strRef;
					// A reference one row high is treated as running along a row, and any other
					// shape as running along a column; the filter level is read and written in
					// that direction.
					return strRef.GetFilterLevel((rowCount == 1) ? FormulaDirection.Row : FormulaDirection.Column);
				}
				return -1;
			}
			set
			{
				if (this._strRef != null)
				{
					int rowCount = this._strRef.Reference._range.RowCount;
					CombinedStringDataSource strRef = this._strRef;
					strRef.SetFilterLevel(value, (rowCount == 1) ? FormulaDirection.Row : FormulaDirection.Column);
				}
			}
		}

		internal SeriesText()
		{
		}

		internal SeriesText(string formula)
		{
			this._strRef = new CombinedStringDataSource
			{
				_refersTo = formula
			};
		}

		internal WorksheetReference Reference
		{
			get
			{
				if (this._strRef != null)
				{
					return this._strRef.Reference;
				}
				return WorksheetReference.Empty;
			}
		}

		internal string Text
		{
			get
			{
				// With a source, the first cached value is the name. A reference error gives null,
				// while a missing value or missing text gives an empty string. Without a source,
				// the literal is returned.
				if (this._strRef != null)
				{
					StringValue[] values = this._strRef.Values;
					if (values != null && values.Length != 0)
					{
						StringValue stringValue = values[0];
						if (stringValue.IsReferenceError())
						{
							return null;
						}
						string text = stringValue.Text;
						if (text != null)
						{
							return text;
						}
					}
					return "";
				}
				return this._v;
			}
			set
			{
				// The source is deleted first so the literal becomes the name.
				this.CleanData();
				this._v = value;
			}
		}

		internal void SetName(Workbook workbook, ChartObject chartObj, Expression expr)
		{
			if (expr == null)
			{
				if (this._strRef != null)
				{
					this._strRef.DeleteInternal(false);
					this._strRef = null;
					return;
				}
			}
			else
			{
				if (this._strRef == null)
				{
					this._strRef = new CombinedStringDataSource();
					// The source belongs to the chart's own sheet, or to the active sheet when the
					// chart has no worksheet drawing.
					Worksheet sheet = (chartObj.WorksheetDrawing != null) ? chartObj.Worksheet : workbook.ActiveSheet;
					// The source is given an owner and attached to the calc engine only when it is
					// registered as an external variable. The expression is set in either case.
					if (workbook._names.AddExternalVariable(sheet, 0, 0, null, this._strRef, null, true, null, false))
					{
						this._strRef.SetOwner(chartObj);
						this._strRef.AttachToCalcEngine();
					}
				}
				this._strRef.SetRefersTo(expr);
			}
		}

		internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context, bool isFilterred = false)
		{
			while (reader.Read())
			{
				XmlNodeType nodeType = reader.NodeType;
				if (nodeType != XmlNodeType.Element)
				{
					if (nodeType == XmlNodeType.EndElement)
					{
						break;
					}
				}
				else
				{
					switch (reader.LocalName)
					{
					case "strRef":
						(this._strRef = new CombinedStringDataSource()).Import(reader, packagePart, context, isFilterred);
						break;
					case "v":
						this._v = OpenXmlHelper.ReadContentText(reader);
						break;
					default:
						OpenXmlHelper.IgnoreReadingElement(reader);
						break;
					}
				}
			}
		}

		internal void ExportExt(XmlWriter writer, string prefix)
		{
			if (this._strRef != null)
			{
				writer.WriteStartElement(prefix, "tx", null);
				StringDataSource.ExportSourceExt(writer, this._strRef.GetRefersTo(0, 0), "strRef", "c");
				writer.WriteEndElement();
			}
		}

		internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, string prefix = "c")
		{
			// Both the source and a non-empty literal are written inside the same tx element when
			// both are set.
			writer.WriteStartElement(prefix, "tx", null);
			CombinedStringDataSource strRef = this._strRef;
			if (strRef != null)
			{
				strRef.Export(writer, packagePart, context, parent, "c", "strRef", "strCache");
			}
			if (!string.IsNullOrEmpty(this._v))
			{
				writer.WriteStartElement(prefix, "v", null);
				writer.WriteString(this._v);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		internal void LoadFormulaBindings(Workbook workbook, ChartObject chartObj)
		{
			CombinedStringDataSource strRef = this._strRef;
			if (strRef == null)
			{
				return;
			}
			strRef.LoadFormulaBindings(workbook, chartObj, true, null);
		}

		internal string GetFormula(bool isA1)
		{
			if (this._strRef != null)
			{
				if (isA1)
				{
					return this._strRef.GetRefersTo(0, 0);
				}
				return this._strRef.RefersToR1C1;
			}
			else
			{
				// With no source, the literal is turned into formula text through the
				// string-expression unparser.
				StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
				StringExpression.UnparseText(stringBuilder, this._v);
				return StringBuilderCache.GetStringAndRelease(stringBuilder);
			}
		}

		/// <summary>
		/// Deletes the source and clears the field, unlike Delete, which keeps the field pointing
		/// at the deleted source.
		/// </summary>
		internal void CleanData()
		{
			if (this._strRef != null)
			{
				this._strRef.DeleteInternal(false);
				this._strRef = null;
			}
		}

		internal void Delete()
		{
			CombinedStringDataSource strRef = this._strRef;
			if (strRef == null)
			{
				return;
			}
			strRef.DeleteInternal(false);
		}

		/// <summary>
		/// cloneFormula is passed on to the source's Clone; the literal is copied as is.
		/// </summary>
		internal SeriesText Clone(bool cloneFormula)
		{
			CombinedStringDataSource combinedStringDataSource = this._strRef;
			return new SeriesText
			{
				_v = this._v,
				_strRef = ((combinedStringDataSource != null) ? (CombinedStringDataSource)(object)combinedStringDataSource.Clone(cloneFormula) : null)
			};
		}

		internal void DetachFromCalcEngine()
		{
			CombinedStringDataSource strRef = this._strRef;
			if (strRef == null)
			{
				return;
			}
			strRef.DetachFromCalcEngine();
		}

		/// <summary>
		/// Passes this source's data to the other text's source; nothing happens when this text has
		/// no source.
		/// </summary>
		internal void DumpData(SeriesText text)
		{
			CombinedStringDataSource strRef = this._strRef;
			if (strRef == null)
			{
				return;
			}
			strRef.DumpData(text._strRef);
		}

		private CombinedStringDataSource _strRef;

		private string _v;
	}
}
