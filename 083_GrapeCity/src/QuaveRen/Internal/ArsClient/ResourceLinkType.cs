namespace GrapeCity.QuaveRen.Internal.ArsClient
{
	/// <summary>
	/// The kind of a server resource, the first segment of its link ("server:///report/id"; ResourceLink
	/// parses it case-insensitively and writes it lowercased).
	/// </summary>
	public enum ResourceLinkType
	{
		Report,
		Theme,
		StyleSheet,
		Image,
		DataSource,
		DataSet
	}
}
