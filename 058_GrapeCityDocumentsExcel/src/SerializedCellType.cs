using System;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel
{

	/// <summary>
	/// Cell type held as raw JSON, with the type name kept apart from the other fields.
	/// </summary>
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
				// Works on a clone so adding typeName does not change the stored extras.
				JToken token = ((JToken)StyleData.Extras).DeepClone();
				// Reads the field directly; after the string constructor it is set, but Extras may
				// be null after the ColumnSpec constructor.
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
					// A non-string typeName is dropped and the identifier stays unset.
					StyleData.Identifier = (string)jToken;
				}
				jObject.Remove("typeName");
			}
			styleData.Extras = jObject;
		}
	}
}
