/*
 * Describes a drillthrough: the target report name, its parameters as an array with a separate
 * count, and CreatePageDocument, which returns an IDisposable.
 */
using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IDrillthrough
    {
        DrillthroughParameter[] Parameters { get; }

        int NumberOfParameters { get; }

        string ReportName { get; }
        IDisposable CreatePageDocument();
    }
}
