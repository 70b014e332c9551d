namespace GrapeCity.QuaveRen.Export.Xml.Page
{
	using System;

	/// <summary>
	/// Reserved. Specifies the results of rendering an extended XML element.
	/// </summary>
	[Flags]
	internal enum DataElementOutputResults
	{
		/// <summary>
		/// Default is 12, which is XmlElement (4) combined with DynamicContent (8).
		/// </summary>
		Default = 12,
		/// <summary>
		/// Zero has no bits set, so test for it by equality, not with HasFlag.
		/// </summary>
		NoContent = 0,
		StaticContent = 1,
		XmlAttribute = 2,
		XmlElement = 4,
		DynamicContent = 8,
	}
}
