namespace GrapeCity.QuaveRen.ArsClient
{
	/// <summary>
	/// Represents an QuaveRen Server data source unit.
	/// </summary>
	public sealed class ArsDataSource : ArsDocument
	{
		/// <summary>
		/// The datasource metadata.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("$metadata", Required = Newtonsoft.Json.Required.Always)]
		public Metadata Metadata { get; set; }

		/// <summary>
		/// The datasource connection properties.
		/// </summary>
		public ArsConnectionProperties ConnectionProperties { get; set; }

		/// <summary>
		/// Declares whether this data source is transactional.
		/// </summary>
		public bool Transaction { get; set; }

		/// <summary>
		/// Initializes the QuaveRen Server data source class, allowing one to create a data source unit.
		/// </summary>
        public ArsDataSource()
            : base() 
		{
            // Every new instance has connection properties, which Clone relies on when copying
            // them.
            ConnectionProperties = new ArsConnectionProperties();
        }

		/// <summary>
		/// Returns a deep (!) clone of data source.
		/// </summary>
		public ArsDataSource Clone()
		{
            // MemberwiseClone copies the ConnectionProperties reference, so it is replaced next.
            // Without that, edits on the clone would change the original. Metadata stays shared.
            var source = MemberwiseClone() as ArsDataSource;
            source.ConnectionProperties = source.ConnectionProperties.Clone();
            return source;
        }
    }
}
