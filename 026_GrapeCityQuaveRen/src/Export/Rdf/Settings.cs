using System;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Export.Rdf.Tools;

namespace GrapeCity.QuaveRen.Export.Rdf
{
	/// <summary>
	/// The RDF export's settings, read by name from the rendering settings: <c>Pagination</c>
	/// ("true" by default, as the export filters pass it) lays the report out on its pages; "false"
	/// lays it out without a page size (the layout's galley mode). Written from its callers
	/// (RdfTargetDevice, Utils, RdfRenderingExtension).
	/// </summary>
	internal sealed class Settings
	{
		public Settings(NameValueCollection settings)
		{
			var pagination = settings?[Constants.Pagination];
			Pagination = string.IsNullOrEmpty(pagination) || string.Equals(pagination, Constants.True, StringComparison.OrdinalIgnoreCase);
		}

		public bool Pagination { get; }
	}
}
