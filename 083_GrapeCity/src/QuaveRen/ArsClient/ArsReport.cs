using System;

namespace GrapeCity.QuaveRen.ArsClient
{
	/// <summary>
	/// Represents an QuaveRen Server report unit.
	/// </summary>
	public sealed class ArsReport : ArsDocument
	{
		/// <summary>
		/// The report type.
		/// </summary>
		[Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
		public ArsReportType Type { get; set; }

		/// <summary>
		/// The tags, containing report.
		/// </summary>
		public string[] Tags { get; set; }

		/// <summary>
		/// The subreport ids.
		/// </summary>
		public string[] SubreportIds { get; set; }

		/// <summary>
		/// The report version. Cannot be specified by user.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("_version", Required = Newtonsoft.Json.Required.Always)]
		public int Version { get; set; }

		/// <summary>
		/// The report metadata.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("$metadata", Required = Newtonsoft.Json.Required.Always)]
		public Metadata Metadata { get; set; }

		/// <summary>
		/// Determines whether this report is a master report.
		/// </summary>
		public bool IsMaster { get; set; }

		/// <summary>
		/// Determines whether this report is parametrized by product. Cannot be specified by user.
		/// </summary>
		public bool IsParametrized { get; set; }

		/// <summary>
		/// Initializes the QuaveRen Server report class, allowing one to create a report unit.
		/// </summary>
        public ArsReport()
        {
            // Tags and SubreportIds start as empty arrays. Reports built in code, or read from
            // JSON that lacks these keys, therefore never hold null here.
            Tags = new string[0];
            // An explicit null in the JSON still replaces this empty array.
            SubreportIds = new string[0];
        }
	}
}
