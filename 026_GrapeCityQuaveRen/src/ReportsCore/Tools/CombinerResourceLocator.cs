/*
 * Serves subreport definitions to a combined report by name. A registered report is returned as a
 * UTF-8 stream of its RDL. Otherwise each registered report's own locator is asked in turn, and
 * the first non-null value wins. A name that matches nothing gives a Resource with a null value.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
  internal class CombinerResourceLocator : ResourceLocator
  {
    private readonly Dictionary<string, PageReport> _reports = new Dictionary<string, PageReport>();

    public override Resource GetResource(ResourceInfo resourceInfo)
    {
      if (_reports.TryGetValue(resourceInfo.Name, out var report))
      {
        var resource = new MemoryStream(Encoding.UTF8.GetBytes(report.ToRdlString()));
        return new Resource(resource, null);
      }

      // Give a chance to report stored in the subreport
      foreach (var reportInfo in _reports.Values)
      {
        if (reportInfo.ResourceLocator == null)
          continue;
        var resource = reportInfo.ResourceLocator.GetResource(resourceInfo);
        if (resource.Value != null)
          return resource;
      }

      return new Resource(null, null);
    }

    internal void AddReport(string reportName, PageReport report)
    {
      // A duplicate name is ignored, so the first report registered under it stays.
      if (!_reports.ContainsKey(reportName))
        _reports.Add(reportName, report);
    }

    public override ResourceLocator Fork(string subreportName)
    {
      // A subreport with its own locator resolves its nested resources through that locator;
      // otherwise this locator is reused.
      if (_reports.TryGetValue(subreportName, out var report) && report.ResourceLocator != null)
      {
        return report.ResourceLocator;
      }
      return this;
    }
  }
}
