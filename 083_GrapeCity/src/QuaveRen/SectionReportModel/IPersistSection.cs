using System.Xml;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Allows an object to persist its property data to an XML document.
	/// </summary>
	public interface IPersistSection
	{
		/// <summary>
		/// Port objects properties to Xml.
		/// </summary>
		/// <param name="controlNode"><see cref="XmlElement"/> to save report properties to.</param>
		/// <returns><b>true</b> if data was successfully saved.</returns>
		bool WriteXml(XmlElement controlNode);

		/// <summary>
		/// Port objects properties from Xml.
		/// </summary>
		/// <param name="controlNode"><see cref="XmlNode"/> to load report properties from.</param>
		/// <returns><b>true</b> if data was successfully read.</returns>
		bool ReadXml(XmlNode controlNode);
	}
}
