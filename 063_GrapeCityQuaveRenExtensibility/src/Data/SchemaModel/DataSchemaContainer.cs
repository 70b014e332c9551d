using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Data.SchemaModel
{
	/// <summary>
	/// Represents a data source item container.
	/// </summary>
    public abstract class DataSchemaContainer
    {
		/// <summary>
		/// Gets data source item list.
		/// </summary>
		public IList<DataSchemaItem> Items { get; } = new List<DataSchemaItem>();
    }
}
