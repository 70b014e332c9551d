using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
  /// <summary>
  /// Class for merging reports into one report
  /// </summary>
  public class ReportCombiner
  {
    /// <summary>
    /// Gap between reports.
    /// </summary>
    private readonly Length UnitStep = "1in";

    private Length _topMargin = "1in";
    private Length _bottomMargin = "1in";
    private Length _rightMargin = "1in";
    private Length _leftMargin = "1in";

    private int _count;

    private Length _lastBottom;
    /// <summary>
    /// Default gap to be inserted between reports.
    /// The gap given in the report's location options is added to it.
    /// </summary>
    public Length DefaultStep { get; set; }
    private readonly List<Tuple<PageReport, LocationOptions>> _reports;

    /// <summary>
    /// Initializes a new instance of the ReportCombiner class with default gap between reports to 1 inch.    
    /// </summary>
    public ReportCombiner()
    {
      _reports = new List<Tuple<PageReport, LocationOptions>>();
      _lastBottom = Length.Zero;
      DefaultStep = UnitStep;
    }
    /// <summary>
    /// Sets vertical margins (top and bottom) and horizontal margins (right and left) for the new combined report.
    /// </summary>
    /// <param name="top">Top margin</param>
    /// <param name="right">Right margin</param>
    /// <param name="bottom">Bottom margin</param>
    /// <param name="left">Left margin</param>
    public void SetMargin(Length top, Length right, Length bottom, Length left)
    {
      _topMargin = top;
      _bottomMargin = bottom;
      _rightMargin = right;
      _leftMargin = left;
    }

    /// <summary>
    /// Sets vertical (top and bottom) and horizontal (right and left) margin for the new combined report.
    /// </summary>
    /// <param name="topAndBottom">Vertical margins</param>
    /// <param name="rightAndLeft">Horizontal margins</param>
    public void SetMargin(Length topAndBottom, Length rightAndLeft)
    {
      _topMargin = topAndBottom;
      _bottomMargin = topAndBottom;
      _rightMargin = rightAndLeft;
      _leftMargin = rightAndLeft;
    }
    /// <summary>
    /// Sets the given margin for the new combined report.
    /// </summary>
    /// <param name="all">Given margin</param>
    public void SetMargin(Length all)
    {
      _topMargin = all;
      _bottomMargin = all;
      _rightMargin = all;
      _leftMargin = all;
    }
    /// <summary>
    /// Removes all reports from the combiner.
    /// </summary>
    public void Clear()
    {
      _reports.Clear();
    }
    /// <summary>
    /// Inserts the given PageReport to the specified location inside the new combined report.
    /// </summary>
    /// <param name="index">Indicates position where report should be inserted.</param>
    /// <param name="report">The PageReport to insert into the new combined report.</param>
    /// <param name="options">Determines gap before the report and indicator to start report from newpage.</param>
    public void Insert(int index, PageReport report, LocationOptions options = new LocationOptions())
    {
      _reports.Insert(index, new Tuple<PageReport, LocationOptions>(report, options));
    }
    /// <summary>
    /// Adds the PageReport to the new combined report.
    /// </summary>
    /// <param name="report">The PageReport to add to the new combined report.</param>
    /// <param name="options">Determines gap before the report and indicator to start report from newpage.</param>
    public void AddReport(PageReport report, LocationOptions options = new LocationOptions())
    {
      _reports.Add(new Tuple<PageReport, LocationOptions>(report, options));
    }

    /// <summary>
    /// Adds the PageReports to the new combined report.
    /// </summary>
    /// <param name="reports">The PageReports to add to the combined report.</param>
    /// <param name="options">Determines space before the report and indicator to start report from newpage.</param>
    public void AddRange(IEnumerable<PageReport> reports, LocationOptions options = new LocationOptions())
    {
      _reports.AddRange(reports.Select(report => new Tuple<PageReport, LocationOptions>(report, options)));
    }
    /// <summary>
    /// Removes the PageReport at the specified index of the combined report.
    /// </summary>
    /// <param name="index">The zero-based index of the PageReport to remove.</param>
    public void RemoveAt(int index)
    {
      _reports.RemoveAt(index);
    }

    /// <summary>
    /// Removes all occurrences of the given report from the combiner.
    /// </summary>
    /// <param name="report">Report to remove.</param>
    /// <returns>The number of elements removed from the combiner.</returns>
    public int RemoveAll(PageReport report)
    {
      return _reports.RemoveAll(tuple => tuple.Item1 == report);
    }
    /// <summary>
    /// Returns the combined report for the whole pages.
    /// </summary>
    /// <returns>The combined PageReport</returns>
    public PageReport BuildReport()
    {
      // Counters are reset on every call so the same combiner can build several reports; each
      // build starts its layout at the top of the body.
      _count = 0;
      _lastBottom = Length.Zero;

      var resourceLocator = new CombinerResourceLocator();
      var report = new PageReport
      {
        ResourceLocator = resourceLocator
      };

      // Width and body height start at one inch only as a minimum; subreports placed below extend
      // the body.
      report.Report.Width = UnitStep;
      report.Report.Body.Height = UnitStep;

      report.Report.TopMargin = _topMargin;
      report.Report.BottomMargin = _bottomMargin;
      report.Report.RightMargin = _rightMargin;
      report.Report.LeftMargin = _leftMargin;

      var uniqueNames = new HashSet<string>();
      for (int i = 0; i < _reports.Count; i++)
      {
        // The first report gets no default gap, so with DefaultStep of 1in and gaps of zero, the
        // second report starts 1in below the first subreport's bottom.
        Length topDefaultStep = i == 0 ? Length.Zero : DefaultStep;
        // A report's own gap is added on top of the default one: gap 0.5in after a subreport
        // ending at 1in gives a top of 2.5in.
        _lastBottom = _lastBottom + _reports[i].Item2.Gap + topDefaultStep;

        // The zero-size container sits at the new top, so its page break comes just before the
        // subreport placed at the same position.
        if (_reports[i].Item2.PageBreakBefore)
          report.Report.Body.ReportItems.Add(CreatePageBreak(_lastBottom));

        var childReport = _reports[i].Item1;

        string reportName;
        // File-backed reports are keyed by full path; the same file added twice shares one key and
        // one stored report.
        if (childReport.ReportFile != null)
        {
          reportName = childReport.ReportFile.FullName;
        }
        else
        {
          // The suffix starts at the count of subreports added so far and rises until a name is
          // free, e.g. "Report", then "Report2" on a clash.
          int reportNameSuffix = _count;
          string childReportNameBase = string.IsNullOrEmpty(childReport.ReportName) ? "Report" : childReport.ReportName;
          reportName = GenerateName(childReportNameBase,
            name => !uniqueNames.Add(name),
            () => childReportNameBase + reportNameSuffix++);
        }

        resourceLocator.AddReport(reportName, childReport);
        AddSubReport(report.Report, childReport.Report, reportName);
      }

      return report;
    }

    private Container CreatePageBreak(Length top)
    {
      return new Container
      {
        Top = top,
        Width = Length.Zero,
        Height = Length.Zero,
        PageBreakAtEnd = true
      };
    }

    private void AddSubReport(Report parentReport, Report childReport, string childReportName)
    {
      // Page size and orientation come from the first report only; later reports inherit them.
      if (_count == 0)
      {
        parentReport.PageHeight = childReport.PageHeight;
        parentReport.PageWidth = childReport.PageWidth;
        parentReport.PaperOrientation = childReport.PaperOrientation;
      }

      // Fixed page reports carry their margins inside Width, so these are taken off to get the
      // usable width.
      Length subreportWidth = childReport.IsFixedPageReport
        ? childReport.Width - childReport.LeftMargin - childReport.RightMargin
        : childReport.Width;

      Subreport subreport = new Subreport
      {
        Name = "Subreport" + ++_count,
        ReportName = childReportName,
        Top = _lastBottom,
        Width = subreportWidth.IsZero ? UnitStep : subreportWidth,
        Height = UnitStep
      };

      // Every subreport is laid out one inch high, so the next top is always this top plus 1in,
      // whatever the child's real height.
      _lastBottom = subreport.Top + subreport.Height;

      LinkParameters(parentReport, childReport, subreport);
      parentReport.Body.ReportItems.Add(subreport);
    }

    /// <summary>
    /// Each child parameter is copied to the parent under a unique name and the subreport gets it
    /// back through an expression, so duplicate names across children stay separate.
    /// </summary>
    private void LinkParameters(Report parentReport, Report childReport, Subreport newSubreport)
    {
      foreach (var param in childReport.ReportParameters)
      {
        int count = 1;
        var newParam = new ReportParameter()
        {
          Name = GenerateName(param.Name, name => parentReport.ReportParameters.Any(p => p.Name == name), () => param.Name + count++),
          Prompt = param.Prompt,
          Nullable = param.Nullable,
          Multiline = param.Multiline,
          DataType = param.DataType,
          Hidden = param.Hidden,
          DateOnly = param.DateOnly,
          AllowBlank = param.AllowBlank,
          MultiValue = param.MultiValue,
          ValidValues = param.ValidValues,
          DefaultValue = param.DefaultValue,
          SelectAllValue = param.SelectAllValue
        };

        // Valid values and defaults that read a dataset are dropped, because the parent report has
        // no such dataset.
        if (!string.IsNullOrEmpty(newParam.ValidValues.DataSetReference.DataSetName))
          newParam.ValidValues = new ValidValues();

        if (!string.IsNullOrEmpty(newParam.DefaultValue.DataSetReference.DataSetName))
          newParam.DefaultValue = new DefaultValue();

        parentReport.ReportParameters.Add(newParam);
        newSubreport.Parameters.Add(new Parameter()
        {
          Name = param.Name,
          Value = ExpressionInfo.FromString("=Parameters!" + newParam.Name + ".Value")
        });
      }
    }

    /// <summary>
    /// Keeps calling iteration while condition holds; the condition must become false at some point
    /// or this never returns.
    /// </summary>
    private string GenerateName(string name, Predicate<string> condition, Func<string> iteration)
    {
      while (condition(name))
      {
        name = iteration();
      }
      return name;
    }
  }
}
