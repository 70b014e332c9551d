using System;
using System.Globalization;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

namespace GrapeCity.Spreadsheet.Charts.Data
{
	/// <summary>
	/// 負責快取一個維度的數值序列
	/// </summary>
	internal class NumericLevel : INumericValues
	{
		/// <summary>
		/// 點
		/// </summary>
		private DynamicArray<NumberValue> _pt;
		
		/// <summary>
		/// 數值格式
		/// </summary>
		private string _formatCode;
		
		/// <summary>
		/// 匯入時讀到的點數
		/// </summary>
		private int _ptCount;
		
		/// <summary>
		/// 維度名稱
		/// </summary>
		private string _name;
		
		/// <summary>
		/// 取得或設定維度名稱
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}
		
		/// <summary>
		/// 取得序列中的數值個數
		/// </summary>
		public int Count
		{
			get
			{
				return _pt._size;
			}
		}
		
		/// <summary>
		/// 取得指定索引的值
		/// </summary>
		/// <param name="index">索引</param>
		/// <returns>指定索引的值</returns>
		public double GetDoubleValue(int index)
		{
			// The index is a point's idx, not a position; points are looked up by binary search,
			// so points missing from a sparse cache give NaN.
			index = _pt.BinarySearch(index);
			if (index < 0)
			{
				return double.NaN;
			}
			return _pt._innerArray[index]._value;
		}
		
		/// <summary>
		/// 取得指定索引的值
		/// </summary>
		/// <param name="index">索引</param>
		/// <returns>依指定索引所取得的值</returns>
		public NumberValue GetValue(int index)
		{
			index = _pt.BinarySearch(index);
			if (index >= 0)
			{
				NumberValue numberValue = _pt._innerArray[index];
				// A point without its own number format takes the level's formatCode, so callers
				// always see a format when the level has one.
				if (numberValue._numFmt.IsEmpty())
				{
					return new NumberValue(numberValue._value, new NumberFormat(_formatCode), numberValue._idx);
				}
				return numberValue;
			}
			return NumberValue.Null;
		}
		
		/// <summary>
		/// 匯入數值序列
		/// </summary>
		/// <param name="reader">XmlReader</param>
		internal void Import(XmlReader reader)
		{
			// Read before moving to the attributes, because IsEmptyElement describes the element
			// node and a self-closing lvl has no children or end tag to wait for.
			bool isEmptyElement = reader.IsEmptyElement;
			_ptCount = 0;
			if (reader.MoveToFirstAttribute())
			{
				do
				{
					switch (reader.LocalName)
					{
						case "formatCode":
							_formatCode = reader.Value;
							break;
						case "ptCount":
							int.TryParse(reader.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _ptCount);
							break;
						case "name":
							_name = reader.Value;
							break;
					}
				}
				while (reader.MoveToNextAttribute());
			}
			// Always replaced, so a re-import never mixes old points with new ones and an empty
			// lvl yields Count 0.
			_pt = new DynamicArray<NumberValue>(0);
			if (!isEmptyElement)
			{
				while (reader.Read())
				{
					XmlNodeType nodeType = reader.NodeType;
					switch (nodeType)
					{
						case XmlNodeType.Element:
							string localName = reader.LocalName;
							if (localName == "pt")
							{
								_pt.Add(reader.ReadNumericValue());
							}
							else
							{
								OpenXmlHelper.IgnoreReadingElement(reader);
							}
							break;
						// Nested elements are consumed by ReadNumericValue or skipped whole, so
						// the first end tag seen here closes this level.
						case XmlNodeType.EndElement:
							return;
					}
				}
			}
		}
		
		/// <summary>
		/// 匯出數值序列
		/// </summary>
		/// <param name="writer">XmlWriter</param>
		/// <param name="packagePart">PackagePart</param>
		/// <param name="context">ExportContext</param>
		/// <param name="prefix">可有可無</param>
		internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, string prefix = "c")
		{
			writer.WriteStartElement(prefix, "lvl", null);
			// ptCount is the series length: the imported ptCount, but never less than the points
			// written or the largest idx plus one; a sparse level such as idx 0 and 5 gives at least 6.
			int ptCount = Math.Max(_ptCount, _pt.Length);
			if (_pt.Length > 0)
			{
				ptCount = Math.Max(ptCount, (int)_pt._innerArray[_pt.Length - 1]._idx + 1);
			}
			writer.WriteAttributeString("ptCount", ptCount.ToString(SpreadsheetHelper.InvariantCultureInfo));
			writer.WriteAttributeString("formatCode", _formatCode);
			writer.WriteAttributeString("name", _name);
			for (int i = 0, num = _pt.Length; i < num; i++)
			{
				writer.WriteStartElement(prefix, "pt", null);
				writer.WriteAttributeString("idx", _pt._innerArray[i]._idx.ToString(SpreadsheetHelper.InvariantCultureInfo));
				// Invariant culture keeps the decimal point a period whatever the current culture.
				writer.WriteString(_pt._innerArray[i]._value.ToString(SpreadsheetHelper.InvariantCultureInfo));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
