namespace GrapeCity.QuaveRen.ArsClient
{
	/// <summary>
	/// Represents an QuaveRen Server dataset unit.
	/// </summary>
	public sealed class ArsDataSet : ArsDocument
	{
		/// <summary>
		/// The dataset metadata.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("$metadata", Required = Newtonsoft.Json.Required.Always)]
		public Metadata Metadata { get; set; }
		/// <summary>
		/// Creates new copy of object
		/// </summary>
		public ArsDataSet Clone() => MemberwiseClone() as ArsDataSet;
	}
}
