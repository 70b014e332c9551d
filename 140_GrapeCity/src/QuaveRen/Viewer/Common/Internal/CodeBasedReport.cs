/*
 * Runs a code-based section report type inside a separate AppDomain built from a bin directory, so
 * report code never loads into the viewer's own domain. Init must come first: it stores the type
 * and path, runs the report once to export its parameters as XML, and turns them into viewer
 * parameters. CreateDocument later creates a new instance, copies the current parameter values
 * into it, runs it into a memory stream and loads the result as a SectionDocument. Every report
 * access goes through UsingReport, which creates the domain, captures non-terminating unhandled
 * exceptions and unloads the domain afterwards.
 */
using System;
using System.Reflection;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Internal;
using System.Threading;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
  [Obfuscation(Feature = "renaming", Exclude = true)]
  internal class CodeBasedReport : RpxReport
  {
    private Type _reportType;
    private string _binPath;

    private ParameterCollection _reportParameters;
    /// <summary>
    /// Null means the value has not been read yet; once set, UsingReport pushes it into every new
    /// report instance.
    /// </summary>
    private bool? showParamUI;

    public CodeBasedReport(SynchronizationContext context, IDocumentConsumer model) : base(context, model)
    {
    }

    protected override bool ShowParametersUI
    {
      get
      {
        if (showParamUI != null)
          return showParamUI.Value;
        try
        {
          // Reading the flag costs a whole domain setup and teardown, so the result is cached.
          showParamUI = UsingReport(report => report.ShowParametersUi);
        }
        catch (Exception e)
        {
          HandleError(e);
          // Nothing is cached on failure, so the next read tries again.
          return false;
        }
        return showParamUI.Value;
      }
      set { showParamUI = value; }
    }

    /// <summary>
    /// A fresh domain is created and unloaded on every call, so the returned value must stay usable
    /// after the unload.
    /// </summary>
    private T UsingReport<T>(Func<SectionReportWrapper, T> action)
    {
      var domain = SectionReportDomainHelper.SetupDomain(_binPath);
      var errorHandler = new ErrorHandler();
      try
      {
        domain.UnhandledException += errorHandler.DomainOnUnhandledException;
        // The assembly is loaded by file name from the bin path, not from its original location,
        // so a copy must exist there.
        var assemblyPath = Path.Combine(_binPath, Path.GetFileName(_reportType.Assembly.Location));
        using (var report = SectionReportWrapper.FromObject(domain.CreateInstanceFromAndUnwrap(assemblyPath, _reportType.FullName)))
        {
          report.BinPath = _binPath;
          if (showParamUI != null)
            report.ShowParametersUi = showParamUI.Value;
          return action(report);
        }
      }
      finally
      {
        try
        {
          // Exceptions from HandleError are swallowed so that the domain unload below still runs.
          if (errorHandler.Error != null)
            HandleError(errorHandler.Error);
        }
        catch { }
        try { AppDomain.Unload(domain); } catch { }
      }
    }

    /// <summary>
    /// Initialize report from a code-based report type
    /// </summary>
    public void Init(Type reportType, string binPath, int numberOfPages)
    {
      NumberOfPages = numberOfPages;
      Init(reportType, binPath);
    }

    /// <summary>
    /// Initialize report from a code-based report type
    /// </summary>
    public void Init(Type reportType, string binPath)
    {
      _reportType = reportType;
      // A null bin path falls back to the directory of the report type's own assembly.
      _binPath = binPath ?? Path.GetDirectoryName(reportType.Assembly.Location);

      string xml;
      try
      {
        xml = UsingReport(report => report.SaveParametersAsXml());
      }
      catch (Exception e)
      {
        HandleError(e);
        // On failure _reportParameters stays null, and CreateDocumentImpl then sets no parameters.
        return;
      }

      // A throwaway SectionReport in this domain parses the exported XML as a layout, only to
      // obtain its parameter collection.
      var report2 = new SectionReport();
      report2.LoadLayout(new XmlTextReader(new StringReader(xml)));
      _reportParameters = report2.Parameters;
      SetupParameters(_reportParameters);
    }

    protected override SectionDocument CreateDocument()
    {
      try
      {
        return CreateDocumentImpl();
      }
      catch (Exception e)
      {
        HandleError(e);
      }

      // On error, an empty document is returned instead of an exception.
      return new SectionDocument();
    }

    /// <summary>
    /// Creates new document
    /// </summary>
    private SectionDocument CreateDocumentImpl()
    {
      return UsingReport(report =>
      {
        var document = new SectionDocument();
        
        if (_reportParameters != null)
        {
          for (int i = 0; i < _reportParameters.Count; i++)
          {
            var parameter = _reportParameters[i];
            report.SetParameter(parameter.Key, parameter.Value);
          }
        }

        var documentStream = new MemoryStream();
        report.RunAndSaveDocument(documentStream);
        // The stream must be rewound before loading, because writing leaves its position at the
        // end.
        documentStream.Position = 0;

        document.Load(documentStream);
        document.PrinterSettings = report.PrinterSettings;
        return document;
      });
    }

    protected override void GracefullyStopReportLoading()
    {
    }

    protected override void LoadDocument(SectionDocument document)
    {
      // nothing to do, document ready
    }

    [Serializable]
    private class ErrorHandler : MarshalByRefObject
    {
      public Exception Error { get; private set; }
      public void DomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
      {
        // Terminating exceptions are not recorded.
        if (e.IsTerminating)
          return;

        var exception = e.ExceptionObject as Exception;
        if (exception != null)
          Error = exception;
      }
    }
  }
}
