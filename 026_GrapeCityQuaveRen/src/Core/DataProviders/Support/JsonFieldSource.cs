using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	/// <summary>
	/// The fields of a JSON data set by index and by name, and the token type at a path
	/// (written from its callers: SchemaColumnIndex implements it, JsonFieldSchema reads it).
	/// </summary>
	internal interface JsonFieldSource
	{
		IDictionary<int, JsonField> ColumnsByIndex { get; }

		IDictionary<string, int> ColumnIndexByName { get; }

		JTokenType GetFieldType(string path);
	}
}
