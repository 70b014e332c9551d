/*
 * Key and value string pair; ValueTable stores these inside each PropertyGroup.
 */
namespace GrapeCity.Documents.Excel
{
	internal class PropertyEntry
	{
		public string Key;

		public string Value;

		public PropertyEntry()
		{
		}

		public PropertyEntry(string key, string value)
		{
			this.Key = key;
			this.Value = value;
		}
	}
}
