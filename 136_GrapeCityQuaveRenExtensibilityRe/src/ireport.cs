/*
 * Describes a report as it is rendered: page header and footer sections, body, naming and
 * data-output settings, culture, page size and margins as Length values, orientation, and license
 * information with an evaluation message and its bounds. GetSectionRenderer looks a renderer up by
 * type and returns it untyped.
 */
using System.Globalization;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    using System;
    using System.Drawing;

    public interface IReport : IServiceProvider
    {
        object GetSectionRenderer(Type rendererType);

        IPageSection PageHeader { get; }

        IPageSection PageFooter { get; }

        IBody Body { get; }

        string Name { get; }

        string DataTransform { get; }

        string DataSchema { get; }

        string DataElementName { get; }

        string Version { get; }

        CultureInfo Culture { get; }

        DataElementStyle DataElementStyle { get; }

        Length Width { get; }

        Length PageWidth { get; }

        Length PageHeight { get; }

        Length LeftMargin { get; }

        Length TopMargin { get; }

        Length RightMargin { get; }

        Length BottomMargin { get; }

        PaperOrientation PaperOrientation { get; }

        LicenseLevel LicenseLevel { get; }

        string EvaluationMessage { get; }

        /// <summary>
        /// Given in float RectangleF units, not the Length values used for the page dimensions
        /// above.
        /// </summary>
        RectangleF EvaluationBounds { get; }
    }
}
