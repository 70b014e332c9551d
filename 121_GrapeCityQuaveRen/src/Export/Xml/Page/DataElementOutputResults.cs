using System;

namespace GrapeCity.QuaveRen.Export.Xml.Page
{
	/// <summary>
	/// Specifies various of DataElementOutputResult
	/// </summary>
	[Flags]
	internal enum DataElementOutputResults
	{
		/// <summary>
		/// Default of DataElementOutput, element and dynamic content.
		/// </summary>
		Default = XmlElement | DynamicContent,

		/// <summary>
		/// Specifies NoContent of DataElementOutputResults
		/// </summary>
		NoContent = 0,

		/// <summary>
		/// Specifies StaticContent of DataElementOutputResults
		/// </summary>
		StaticContent = 1,

		/// <summary>
		/// Specifies XmlAttribute of DataElementOutputResults
		/// </summary>
		XmlAttribute = 2,
		/// <summary>
		/// Specifies XmlElement of DataElementOutputResults
		/// </summary>
		XmlElement = 4,
		/// <summary>
		/// Specifies DynamicContent of DataElementOutputResults
		/// </summary>
		DynamicContent = 8
	}
}
