/*
 * Describes a report resource by name and path. A provider lists such resources filtered by file
 * extensions, optionally starting from a base URI.
 */
using System.Collections;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
	internal interface IReportResource
	{
		string Name { get; }
		string Path { get; }
	}

	internal interface IReportResourceProvider
	{
		ICollection GetResources(params string[] fileExtensionFilter);
		ICollection GetResources(System.Uri baseUri, params string[] fileExtensionFilter);
	}
}
