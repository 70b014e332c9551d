namespace GrapeCity.QuaveRen.Rdl
{
	/// <summary>
	/// The XML namespaces a report definition can be written in (see RdlTools.GetRdlNamespaceUri).
	/// </summary>
	public enum NamespaceUriIdentifier
	{
		Default,
		Rdl2003,
		Snippet,
		RdlExtension,
		Rdl2005,
		Rdl2008,
		Rdl2010,
		Rdl2011,
		Rdl2012,
		Rdl2013,
		Rdl2016,
		Ar2022,
		Ar2023_04,
		Ar2023_08
	}
}
