using System.Collections.Generic;
using System.Linq;
using GrapeCity.BI.Data.DataProviders.Json.Schema;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	/// <summary>
	/// Flattens a list of JSON schema trees into a numbered set of columns, assigning indices 0, 1,
	/// 2… in depth-first order of first appearance and keeping the first field for each repeated
	/// name. Roots and objects contribute no column of their own, but their properties do. Arrays
	/// add a column and then descend into their item schema. If a non-empty schema yields no
	/// columns, a single fallback column at index 0 carries the first root's type.
	/// </summary>
	internal sealed class SchemaColumnIndex : JsonFieldSource
	{
		private readonly IList<JsonSchemaElement> elements;
		private IDictionary<int, JsonField> columnsByIndex;
		private IDictionary<string, int> columnIndexByName;
		public SchemaColumnIndex(IList<JsonSchemaElement> schemaElements)
		{
			elements = schemaElements;
			ColumnsByIndex = new Dictionary<int, JsonField>();
			ColumnIndexByName = new Dictionary<string, int>();
			if (elements != null && elements.Count > 0)
			{
				foreach (JsonSchemaElement current in elements)
				{
					AddColumns(current, true);
				}
				if (ColumnsByIndex.Count == 0)
				{
					// A schema whose roots contribute no columns, for example a root that is a
					// bare primitive, still exposes exactly one column so readers have something
					// to read.
					ColumnsByIndex[0] = new JsonField(ResourceStrings.GetString(1533), JsonTokenExtensions.ToTokenType(elements[0].Type), ResourceStrings.GetString(1410));
					ColumnIndexByName[ResourceStrings.GetString(1533)] = 0;
				}
			}
		}
		public IDictionary<int, JsonField> ColumnsByIndex
		{
			get
			{
				return columnsByIndex;
			}
			private set
			{
				columnsByIndex = value;
			}
		}
		public IDictionary<string, int> ColumnIndexByName
		{
			get
			{
				return columnIndexByName;
			}
			private set
			{
				columnIndexByName = value;
			}
		}
		public JTokenType GetFieldType(string path)
		{
			// With several roots a path cannot be tied to one schema, so String is returned. Paths
			// that match nothing in the single root also fall back to String.
			if (elements.Count > 1)
				return JTokenType.String;
			IList<JsonSchemaElement> list = JsonSchemaElementExtensions.SelectElements(elements[0], path);
			JsonSchemaElement element = list != null ? list.FirstOrDefault() : null;
			if (element == null)
				return JTokenType.String;
			return JsonTokenExtensions.ToTokenType(element.Type);
		}
		private void AddColumns(JsonSchemaElement element, bool isRoot = false)
		{
			if (element.Type != JsonSchemaElementType.Object && !isRoot)
			{
				JsonField field = new JsonField(element.Name, JsonTokenExtensions.ToTokenType(element.Type), element.Name);
				if (!ColumnIndexByName.ContainsKey(element.Name))
				{
					// The index is the name count before insertion, so indices stay contiguous.
					// For example, root {a:integer, b:array of {c}} gives a=0, b=1, c=2, and a
					// second "c" elsewhere is skipped.
					ColumnsByIndex[ColumnIndexByName.Count] = field;
					ColumnIndexByName[element.Name] = ColumnIndexByName.Count;
				}
			}
			if (element.Type == JsonSchemaElementType.Array)
			{
				AddColumns(element.Items, false);
				return;
			}
			if (element.Type == JsonSchemaElementType.Object)
			{
				foreach (KeyValuePair<string, JsonSchemaElement> current in element.Properties)
				{
					AddColumns(current.Value, false);
				}
			}
		}
	}
}
