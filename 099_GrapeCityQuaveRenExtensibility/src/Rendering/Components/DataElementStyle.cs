namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Specifies the DataElement output style of a report item in an XML document.
	/// </summary>
	public enum DataElementStyle
	{
		/// <summary>
		/// Specifies that the value of this item be output as in an XML attribute that belongs to
		/// the parent data region element. 
		/// </summary>
		AttributeNormal,
		/// <summary>
		/// Specifies that the value of this item be output as in an XML element.
		/// </summary>
		ElementNormal
	}
}
