using System;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents the report instance produced through layout processing with layer of data applied.
    /// </summary>
    public interface IReport : IServiceProvider
    {
        /// <summary>
        /// Returns a renderer type which is required for rendering section item.
        /// </summary>
        /// <param name="rendererType">The renderer type required.</param>
        /// <returns>
        /// A renderer object for rendering section item if any or null if not found.
        /// </returns>
        object GetSectionRenderer(Type rendererType);

        /// <summary>
        /// Gets the page header.
        /// </summary>
        IPageSection PageHeader { get; }

        /// <summary>
        /// Gets the page footer.
        /// </summary>
        IPageSection PageFooter { get; }

        /// <summary>
        /// Gets the report body.
        /// </summary>
        IBody Body { get; }

        /// <summary>
        /// Gets the report file name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the report transform.
        /// </summary>
        string DataTransform { get; }

        /// <summary>
        /// Gets the report schema.
        /// </summary>
        string DataSchema { get; }

        /// <summary>
        /// Gets the data element name.
        /// </summary>
        string DataElementName { get; }

        /// <summary>
        /// Gets the report schema version.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Gets the culture of the report, used wherever values are formatted for display.
        /// </summary>
        CultureInfo Culture { get; }

        /// <summary>
        /// Gets the data element style of all elements in the Data Model.
        /// </summary>
        DataElementStyle DataElementStyle { get; }

        /// <summary>
        /// Gets the width of report.
        /// </summary>
        Length Width { get; }

        /// <summary>
        /// Gets the width of page.
        /// </summary>
        Length PageWidth { get; }

        /// <summary>
        /// Gets the height of page.
        /// </summary>
        Length PageHeight { get; }

        /// <summary>
        /// Gets a value indicating the left margin for rendering.
        /// </summary>
        Length LeftMargin { get; }

        /// <summary>
        /// Gets a value indicating the top margin for rendering.
        /// </summary>
        Length TopMargin { get; }

        /// <summary>
        /// Gets a value indicating the right margin for rendering.
        /// </summary>
        Length RightMargin { get; }

        /// <summary>
        /// Gets a value indicating the bottom margin for rendering.
        /// </summary>
        Length BottomMargin { get; }

        /// <summary>
        /// Gets the PaperOrientation Enumeration value that specifies the orientation page to be used for rendering.
        /// </summary>
        PaperOrientation PaperOrientation { get; }
        /// <summary>
        /// Gets the license level of the report; it sits next to &lt;see
        /// cref="EvaluationMessage"/&gt; and &lt;see cref="EvaluationBounds"/&gt;, which describe
        /// the evaluation message and where it is placed.
        /// </summary>
        LicenseLevel LicenseLevel { get; }

        /// <summary>
        /// Gets the evaluation message.
        /// </summary>
        string EvaluationMessage { get; }

        /// <summary>
        /// Gets the evaluation bounds.
        /// </summary>
        RectangleF EvaluationBounds { get; }

        /// <summary>
        /// Gets the first page number.
        /// </summary>
        int StartPageNumber { get; }

        /// <summary>
        /// Gets a flag that it contains 'FoundIn' or 'Previous'
        /// </summary>
        bool ContainsCumulativeExpressions { get; }

        /// <summary>
        /// Gets a value indicating whether the rectangle's parent grouping keeps together the rows of groups or the rectangle keeps together the child items.
        /// </summary>
        bool ConsumeContainerWhitespace { get; }

        bool HasSharedDataSet { get; }

        string GetEvaluationMessage(bool pro);

        GrapeCity.QuaveRen.Extensibility.Layout.EvalPosition EvaluationPosition { get; }
    }
}
