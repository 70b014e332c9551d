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
        PageReportModel.Length Width { get; }

        /// <summary>
        /// Gets the width of page.
        /// </summary>
        PageReportModel.Length PageWidth { get; }

        /// <summary>
        /// Gets the height of page.
        /// </summary>
        PageReportModel.Length PageHeight { get; }

        /// <summary>
        /// Gets a value indicating the left margin for rendering.
        /// </summary>
        PageReportModel.Length LeftMargin { get; }

        /// <summary>
        /// Gets a value indicating the top margin for rendering.
        /// </summary>
        PageReportModel.Length TopMargin { get; }

        /// <summary>
        /// Gets a value indicating the right margin for rendering.
        /// </summary>
        PageReportModel.Length RightMargin { get; }

        /// <summary>
        /// Gets a value indicating the bottom margin for rendering.
        /// </summary>
        PageReportModel.Length BottomMargin { get; }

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
        /// Gets the first page number.
        /// </summary>
        int StartPageNumber { get; }

        /// <summary>
        /// Gets a value indicating whether the rectangle's parent grouping keeps together the rows of groups or the rectangle keeps together the child items.
        /// </summary>
        bool ConsumeContainerWhitespace { get; }

        bool HasSharedDataSet { get; }

        string GetEvaluationMessage(bool pro);

        GrapeCity.QuaveRen.Extensibility.Layout.EvalPosition EvaluationPosition { get; }
    }
}
