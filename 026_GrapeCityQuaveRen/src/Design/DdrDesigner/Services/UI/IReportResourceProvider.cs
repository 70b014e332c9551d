/*
 * Lists report resources, each with a name and a path, filtered by file extensions and optionally
 * given a base Uri.
 */
using System;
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

        ICollection GetResources(Uri baseUri, params string[] fileExtensionFilter);
    }
}
