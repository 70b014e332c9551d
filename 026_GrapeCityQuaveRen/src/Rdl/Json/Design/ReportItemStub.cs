/*
 * A report item whose Type is whatever string it was built with, alongside an Xml string.
 */
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.Rdl.Json.Design
{
	class ReportItemStub : ReportItem
	{
		readonly string _type;

		/// <summary>
		/// Newtonsoft.Json uses this constructor when reading, passing the incoming type value, so
		/// one stub class can stand for any item type string.
		/// </summary>
		[JsonConstructor]
		public ReportItemStub(string type) => _type = type;

		public override string Type => _type;
		public string Xml { get; set; }
	}
}
