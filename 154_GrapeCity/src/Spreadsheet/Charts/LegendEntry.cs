using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using System;
using GrapeCity.CalcEngine;
using System.Xml;

namespace GrapeCity.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a legend entry in a chart legend.
	/// Legend entries that are modified or deleted are included in the chart.
	/// </summary>
	/// <seealso href="https://docs.microsoft.com/en-us/dotnet/api/documentformat.openxml.drawing.charts.legendentry?view=openxml-2.8.1"/>
	internal class LegendEntry : IComparable<int>, ICloneable<LegendEntry>
	{
		private int _idx;
		private bool _delete;
		private TextDocument _txPr;

		public LegendEntry()
		{
		}

		public LegendEntry(int index)
		{
			_idx = index;
		}

		/// <summary>
		/// Gets the text properties of the legend entry.
		/// </summary>
		public TextDocument Text => _txPr;

		/// <summary>
		/// Gets or sets the index of the item in the chart legend that is being referenced.
		/// </summary>
		internal int Index
		{
			get { return _idx; }
			set { _idx = value; }
		}

		/// <summary>
		/// Specifies if a legend entry is to be deleted from the rendered chart.
		/// True specifies to delete the entry, false specifies to not to delete the entry.
		/// </summary>
		internal bool Delete
		{
			get { return _delete; }
			set { _delete = value; }
		}

		/// <summary>
		/// Writes idx and delete every time, including default values, because the entry exists
		/// only to record a change.
		/// </summary>
		internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent,
			string prefix = "c")
		{
			writer.WriteStartElement(prefix, "legendEntry", null);

			OpenXmlHelper.WritePropertyWithVal(writer, "idx", _idx, prefix);
			OpenXmlHelper.WritePropertyWithVal(writer, "delete", _delete, prefix);

			var rImageId = 0;
			// Text properties are written only when imported or set, after idx and delete, as the
			// element order requires.
			_txPr?.WriteBody(writer, packagePart, context, false, ref rImageId, "txPr", prefix, false);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads child elements until the closing legendEntry tag. Unknown children are skipped. A
		/// missing delete value reads as true.
		/// </summary>
		internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
		{
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "idx":
								_idx = reader.GetValAttributeAsInt();
								break;
							case "delete":
								_delete = reader.GetValAttributeAsBoolean(true);
								break;
							case "txPr":
								_txPr = new TextDocument(true);
								_txPr.ReadBody(reader, packagePart, context, context.Worksheet, false);
								break;
							default:
								reader.IgnoreReadingElement();
								break;
						}
						break;

					case XmlNodeType.EndElement:
						return;
				}
			}
		}


		int IComparable<int>.CompareTo(int other)
		{
			// The comparison subtracts the index, so ordering is by index. Very distant values can
			// overflow.
			return _idx - other;
		}

		public LegendEntry Clone()
		{
			// The text properties are deep-copied, so the clone can be styled independently.
			var result = new LegendEntry(_idx) { _delete = _delete, _txPr = _txPr?.Clone() };
			return result;
		}
	}
}
