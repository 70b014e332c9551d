namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Specifies the Reporting Data Model style.
	/// </summary>
	public enum DataElementStyle
	{
		/// <summary>
		/// Attribute-Normal style. When a group or detail rectangle has a name, values for individual expressions
		/// are stored within XML attributes on the DataRow element. When a group or detail rectangle does not have
		/// a name, the values are stored in DataField elements.
		/// </summary>
		AttributeNormal,

		/// <summary>
		/// Element-Normal style. Uses DataField elements for all data values.
		/// </summary>
		ElementNormal
	}
}
