/*
 * Wraps a cell type kept as raw JSON. The constructor moves "typeName" into the spec's Identifier
 * and keeps the rest of the object as Extras, and JsonString puts the two back together. A
 * "typeName" that is not a string is removed and leaves Identifier unset.
 */
using System;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel
{

	internal class SerializedCellType : BaseCellType
	{
		private ColumnSpec styleData;

		internal ColumnSpec StyleData
		{
			get
			{
				if (styleData == null)
				{
					styleData = new ColumnSpec
					{
						Identifier = "0"
					};
				}
				return styleData;
			}
		}

		internal SerializedCellType(ColumnSpec source)
		{
			styleData = source;
		}

		public string JsonString
		{
			get
			{
				// Works on a deep copy, so adding typeName leaves the stored extras unchanged. For
				// example, extras {"a":1} with Identifier "x" give {"a":1,"typeName":"x"}.
				JToken token = StyleData.Extras != null ? ((JToken)StyleData.Extras).DeepClone() : new JObject();
				// Reads the field directly; the StyleData read above has set it. Null extras give
				// an object holding only typeName.
				token["typeName"] = (JToken)styleData.Identifier;
				return token.ToString();
			}
		}

		public SerializedCellType(string json)
		{
			styleData = new ColumnSpec();
			JObject jObject = JObject.Parse(json);
			JToken jToken = jObject.GetValue("typeName");
			if (jToken != null)
			{
				if (jToken.Type == JTokenType.String)
				{
					StyleData.Identifier = (string)jToken;
				}
				jObject.Remove("typeName");
			}
			styleData.Extras = jObject;
		}
	}
}
