using System;
namespace GrapeCity.QuaveRen.Web
{
	/// <summary>
	/// A report output format.
	/// </summary>
	[Obsolete("Will be dropped in next version. Please write your own handler instead (check samples)")]
	public enum OutputFormat
	{
		/// <summary>
		/// The Adobe Acrobat PDF format.
		/// </summary>
		Pdf = 0,
		/// <summary>
		/// The HTML format.
		/// </summary>
		Html,
		/// <summary>
		/// The RDF2 (.RDF) format.
		/// </summary>
		Rdf2,
		/// <summary>
		/// The RDF3 (.RDFX) format.
		/// </summary>
		Rdf3
	}
}
