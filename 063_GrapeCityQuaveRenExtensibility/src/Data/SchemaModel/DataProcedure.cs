using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Data.SchemaModel
{
	/// <summary>
	/// Represents a data source procedure.
	/// </summary>
	public sealed class DataProcedure : DataSchemaItem
    {
		/// <summary>
		/// Gets or sets a value indicating that procedure has parameters.
		/// </summary>
		public bool ParameterInfoAvailable { get; set; }

		/// <summary>
		/// Gets parameter list.
		/// </summary>
		public IList<DataParameter> Parameters { get; } = new List<DataParameter>();
    }
}
