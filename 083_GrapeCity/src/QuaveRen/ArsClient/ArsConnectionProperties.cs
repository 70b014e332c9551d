namespace GrapeCity.QuaveRen.ArsClient
{
	/// <summary>
	/// Represents data source connection properties.
	/// </summary>
	public sealed class ArsConnectionProperties
	{
		/// <summary>
		/// The data provider type.
		/// </summary>
		public string DataProvider { get; set; }

		/// <summary>
		/// The data source connection string.
		/// </summary>
		public string ConnectString { get; set; }

		/// <summary>
		/// Determines whether this data source is using an integrated security.
		/// </summary>
		public bool IntegratedSecurity { get; set; }

		/// <summary>
		/// Connection prompt.
		/// </summary>
		public string Prompt { get; set; }

		/// <summary>
		/// A memberwise copy is complete here because every member is a string or a bool.
		/// </summary>
		public ArsConnectionProperties Clone() => MemberwiseClone() as ArsConnectionProperties;
	}
}
