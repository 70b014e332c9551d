/*
 * Named list of PropertyEntry items; ValueTable builds a fixed set of these once records exist.
 */
namespace GrapeCity.Documents.Excel
{
	internal class PropertyGroup
	{
		public string Name;

		public System.Collections.Generic.List<PropertyEntry> Items = new System.Collections.Generic.List<PropertyEntry>();

		public PropertyGroup()
		{
		}

		public PropertyGroup(string name)
		{
			this.Name = name;
		}
	}
}
