using System;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Diagnostics.ExceptionManagement;
using System.Diagnostics;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Diagnostics
{
	/// <summary>
	///  Aggregates kind of trace information with underlying diagnostics tools
	/// </summary>
	public abstract class DiagContext
	{
		/// <summary>
		/// Send error message to associated diagnostics mechanism.
		/// </summary>
		/// <param name="message">Message to trace.</param>
		public abstract void TraceError(string message);

		/// <summary>
		/// Send warning message to associated diagnostics mechanism.
		/// </summary>
		/// <param name="message">Message to trace.</param>
		public abstract void TraceWarning(string message);

		/// <summary>
		/// Send information message to associated diagnostics mechanism.
		/// </summary>
		/// <param name="message">Message to trace.</param>
		public abstract void TraceInformation(string message);

		/// <summary>
		/// Send verbose messages to associated diagnostics mechanism.
		/// </summary>
		/// <param name="message">Message to sent.</param>
		public abstract void TraceVerbose(string message);

		/// <summary>
		/// Trace assertion.
		/// </summary>
		/// <param name="condition">Asserted condition</param>
		/// <param name="message">Message to trace if the assersion failed</param>
		public abstract void Assert(bool condition, string message);

		/// <summary>
		/// Trace the failure of expected state.
		/// </summary>
		/// <param name="message">Message to trace</param>
		public abstract void Fail(string message);

		#region Static Methods

        /// <summary>
        /// Create new diag context.
        /// </summary>
        /// <param name="displayName">Name of diag context</param>
        /// <returns>Created instance for specified name and switch level.</returns>
        public static DiagContext Create(string displayName)
        {
            // The empty description is passed because TraceSwitch reads its level from the switch
            // entry of the same name in the application configuration; with no entry the level is
            // Off and every Trace method filters out its message.
            TraceSwitch traceSwitch = new TraceSwitch(displayName, "");
            // Every channel made here is a SystemTraceDiagContext, so the level checks and the
            // "name," message prefix come from that class.
            return new SystemTraceDiagContext(traceSwitch);
        }
		#endregion Static Methods

		#region Traces

        /// <summary>
        /// Each channel is built once when the class is first used, so its TraceSwitch is bound to
        /// its name for the life of the AppDomain; renaming a string here changes which
        /// configuration entry controls that channel.
        /// </summary>
        private static readonly DiagContext _dataContext = DiagContext.Create("Reports.Data");
        private static readonly DiagContext _reportObjectModelContext = DiagContext.Create("Reports.ROM");
        private static readonly DiagContext _layoutContext = DiagContext.Create("Reports.Layout");
        private static readonly DiagContext _summaryContext = DiagContext.Create("Reports.Summaries");
        private static readonly DiagContext _designerContext = DiagContext.Create("Reports.Designer");
        private static readonly DiagContext _validationContext = DiagContext.Create("Reports.Validation");
        private static readonly DiagContext _htmlRenderingExtensionContext = DiagContext.Create("Reports.RenderingExtension.Html");
        /// <summary>
        /// This name extends the Html one with ".Email", but TraceSwitch matches configuration
        /// entries by exact name, so the two levels are still set separately.
        /// </summary>
        private static readonly DiagContext _emailRenderingExtensionContext = DiagContext.Create("Reports.RenderingExtension.Html.Email");
        private static readonly DiagContext _pdfRenderingExtensionContext = DiagContext.Create("Reports.RenderingExtension.Pdf");
        private static readonly DiagContext _excelTransformationDevice = DiagContext.Create("Reports.RenderingExtension.Excel");
        private static readonly DiagContext _xmlRenderingExtensionContext = DiagContext.Create("Reports.RenderingExtension.Xml");
        private static readonly DiagContext _formattedTextContext = DiagContext.Create("Reports.FormattedText");
        private static readonly DiagContext _graphicsRenderingExtensionContext = DiagContext.Create("Reports.RenderingExtension.Graphics");
        private static readonly DiagContext _wordRenderingExtensionContext = DiagContext.Create("Reports.RenderingExtension.Word");
        private static readonly DiagContext _render = DiagContext.Create("Reports.Rendering");
        private static readonly DiagContext _licensing = DiagContext.Create("Reports.Licensing");
        private static readonly DiagContext _pagingRuntime = DiagContext.Create("Reports.PagingRuntime");
        private static readonly DiagContext _rdfRenderingExtensionContext = Create("Reports.RenderingExtension.Rdf");

		/// <summary>
		/// Information for tracing diag of data layer.
		/// </summary>
		public static DiagContext Data
		{
			get { return _dataContext; }
		}

		/// <summary>
		/// Information for tracing diag of summaries.
		/// </summary>
		public static DiagContext Summaries
		{
			get { return _summaryContext; }
		}

		/// <summary>
		/// Information for tracing diag events of report object model.
		/// </summary>
		public static DiagContext ReportObjectModel
		{
			get {	return	_reportObjectModelContext;	}
		}

		/// <summary>
		/// Information for tracing diag events of layout.
		/// </summary>
		public static DiagContext Layout
		{
			get { return _layoutContext; }
		}

		/// <summary>
		/// Information for tracing events of designer's.
		/// </summary>
		public static DiagContext Designer
		{
			get { return _designerContext; }
		}

		/// <summary>
		/// Information for tracing events of validation.
		/// </summary>
		public static DiagContext Validation
		{
			get { return	_validationContext;	}
		}

		/// <summary>
		/// Information for tracing events of rendering extension for HTML.
		/// </summary>
		public static DiagContext HtmlRenderingExtension
		{
			get { return _htmlRenderingExtensionContext;}
		}

		/// <summary>
		/// Information for tracing events of rendering extension for HTML email.
		/// </summary>
		public static DiagContext EmailRenderingExtension
		{
			get { return		_emailRenderingExtensionContext;		}
		}

		/// <summary>
		/// Information for tracing events of rendering extension for pdf
		/// </summary>
		public static DiagContext PdfRenderingExtension
		{
			get { return _pdfRenderingExtensionContext; }
		}

		/// <summary>
		/// Information for tracing events of rendering extension for word.
		/// </summary>
		public static DiagContext WordRenderingExtension
		{
			get { return _wordRenderingExtensionContext; }
		}
		/// <summary>
		/// Information for tracing events of rendering extension for xls
		/// </summary>
		public static DiagContext ExcelTransformationDevice
		{
			get	{	return	_excelTransformationDevice;	}
		}

		/// <summary>
		/// Information for tracing events of rendering extension for xml.
		/// </summary>
		public static DiagContext XmlRenderingExtension
		{
			get { return	_xmlRenderingExtensionContext;	}
		}

		/// <summary>
		/// Information for tracing events of formatted text.
		/// </summary>
		public static DiagContext FormattedText
		{
			get { return _formattedTextContext; }
		}

		/// <summary>
		/// Information for tracing events of worker for graphics rendering extension.
		/// </summary>
		public static DiagContext GraphicsRenderingExtension
		{
			get { return _graphicsRenderingExtensionContext; }
		}


		/// <summary>
		/// Usual rendering information (infos, warning, errors, verbose...)
		/// </summary>
		public static DiagContext Render
		{
			get { return _render; }
		}

		/// <summary>
		/// Usual licensing information (infos, warning, errors, verbose...)
		/// </summary>
		public static DiagContext Licensing
		{
			get { return _licensing; }
		}

		/// <summary>
		/// Paging Runtime (ReportCodeCompilation and Execution) information.
		/// </summary>
		public static DiagContext PagingRuntime
		{
			get { return _pagingRuntime; }
		}

		/// <summary>
		/// Information for tracing events of rendering extension for rdf.
		/// </summary>
		public static DiagContext RdfRenderingExtension
		{
			get { return _rdfRenderingExtensionContext; }
		}
		#endregion Traces

		#region Errors Handling

		/// <summary>
		/// Raises exception with specified message. Caller general exception.
		/// Also publishes exception through managed exception publishing mechanism.
		/// </summary>
		/// <param name="errorMessage">Message of exception to raise</param>
		/// <returns>Raised exception</returns>
		public static Exception RaiseException(string errorMessage)
		{
			return RaiseException(errorMessage, null, true, true);
		}

		/// <summary>
		/// Raises exception with specified message and inner exception. 
		/// If inner is not null, raised exception is general exception with specified
		/// message that has inner exception spedified one.
		/// If inner is null, source exception just decorate by message.
		/// Also publishes exception through managed exception publishing mechanism.
		/// </summary>
		/// <param name="errorMessage">Message of exception to raise</param>
		/// <param name="inner">Inner exception to use in general exception or source exception that will be raised if inner is null.</param>
		/// <returns>Raised exception. Published too.</returns>
		public static Exception RaiseException(string errorMessage, Exception inner)
		{
			return RaiseException(errorMessage, inner, true, false);
		}

		/// <summary>
		/// Raises exception with specified message and inner exception. 
		/// If inner is not null, raised exception is general or inner specified outside.
		/// If inner is null, source exception just message is decorated by specified one.
		/// Also publishes exception through managed exception publishing mechanism.
		/// </summary>
		/// <param name="errorMessage">Error message of raising exception.</param>
		/// <param name="inner">Inner exception.</param>
		/// <param name="publish">Determinates is message and exception will be published.</param>
		/// <param name="wrap">Determinates should error be wrapped with general or source exception should be raised.</param>
		/// <returns>Raised exception</returns>
		public static Exception RaiseException(string errorMessage, Exception inner, bool publish, bool wrap)
		{
			Exception exceptionToRaise;
			// A new DdrException is made when wrapping is asked for or when there is nothing to
			// rethrow; for example RaiseException("x") builds DdrException("x") with no inner
			// exception.
			if (wrap || (inner == null))
			{
				// The message of the new exception is errorMessage; the inner one, when given,
				// keeps its own message and stack trace.
				exceptionToRaise = (inner == null)? new DdrException(errorMessage) : new DdrException(errorMessage, inner);
			}
			else
			{
				// Without wrapping, the caller's exception object itself is thrown, so its type
				// and message stay as they were and only Source is extended.
				exceptionToRaise = inner;
				// A space separates the old Source from the new text only when there was one; for
				// example Source "Data" and message "load" give "Data load".
				if (!String.IsNullOrEmpty(exceptionToRaise.Source))
					exceptionToRaise.Source += " ";
				exceptionToRaise.Source += errorMessage;
			}

			//Publish after creation, because source of exception should be changed
			if (publish)
				DiagContext.PublishException(exceptionToRaise);

			// The method always throws; the Exception return type lets callers write "throw
			// DiagContext.RaiseException(...)" so the compiler sees the path end.
			throw exceptionToRaise;
		}

		/// <summary>
		/// Publish exception. Should be used when you handle exception and able to handle it and continue execution.
		/// </summary>
		/// <param name="ex">Exception to publish.</param>
		public static void PublishException(Exception ex)
		{
			ExceptionManager.Publish(ex);
		}

		/// <summary>
		/// Publish exception. Should be used when you handle exception and able to handle it and continue execution.
		/// </summary>
		/// <param name="ex">Exception to publish.</param>
		/// <param name="additionalInfo">Additional information to update exception.</param>
		public static void PublishException(Exception ex, NameValueCollection additionalInfo)
		{
			ExceptionManager.Publish(ex, additionalInfo);
		}
		#endregion Errors Handling

		#region Additional tracings

		/// <summary>
		/// Send error information to associated diagnostics mechanism.
		/// </summary>
		/// <param name="format">Format of message</param>
		/// <param name="args">Args to format message</param>
		public virtual void TraceError(string format, params object[] args)
		{
			// Only this overload guards formatting: a format string with unmatched braces is
			// traced as it stands instead of throwing from inside error reporting.
			String message;

			try
			{
				message = String.Format(format, args);
			}
			catch (FormatException)
			{
				message = format;
			}

			TraceError(message);
		}

		/// <summary>
		/// Assersion. Send error information to the associated diagnostics when assertion check is failed.
		/// </summary>
		/// <param name="assertion">Assersion result</param>
		/// <param name="format">Message format</param>
		/// <param name="args">Args to format message</param>
		public virtual void TraceErrorIfNot(bool assertion, string format, params object[] args)
		{
			// Formatting runs only on failure, so when the assertion holds a bad format string
			// raises no FormatException.
			if (!assertion)
				TraceError(String.Format(format, args));
		}

		/// <summary>
		/// Assersion. Send error information to the associated diagnostics when assertion check is failed.
		/// </summary>
		/// <param name="assertion">Assersion result</param>
		/// <param name="message">Message to tsrace if assersion check is failed.</param>
		public virtual void TraceErrorIfNot(bool assertion, string message)
		{
			if (!assertion)
				TraceError(message);
		}

		/// <summary>
		/// Send warning information to associated diagnostics mechanism.
		/// </summary>
		/// <param name="format">Format of warining message to trace</param>
		/// <param name="args">Args to format message</param>
		public virtual void TraceWarning(string format, params object[] args)
		{
			// Unlike TraceError, a FormatException from String.Format reaches the caller here, and
			// the string is formatted even when the switch later drops the message.
			TraceWarning(String.Format(format, args));
		}

		/// <summary>
		/// Send information message to associated diagnostics mechanism.
		/// </summary>
		/// <param name="format">Information message to trace.</param>
		/// <param name="args">Args to format message</param>
		public virtual void TraceInformation(string format, params object[] args)
		{
			TraceInformation(String.Format(format, args));
		}

		/// <summary>
		/// Send verbose information to associated diagnostics mechanism.
		/// </summary>
		/// <param name="format">Message format</param>
		/// <param name="args">Args to format message</param>
		public virtual void TraceVerbose(string format, params object[] args)
		{
			TraceVerbose(String.Format(format, args));
		}

		/// <summary>
		/// Trace assertion.
		/// </summary>
		/// <param name="condition">Condition that should be satisfied.</param>
		/// <param name="message">Message to trace.</param>
		/// <param name="args">Args to format message</param>
		[DebuggerStepThrough]
		[DebuggerHidden]
		public virtual void Assert(bool condition, string message, params object[] args)
		{
			// Condition is known false here; it is passed on so the two-argument Assert of the
			// concrete context decides what to trace.
			if (!condition)
				Assert(condition, String.Format(message, args));
		}

		/// <summary>
		/// Trace the failure of assersion.
		/// </summary>
		/// <param name="message">Message format</param>
		/// <param name="args">Args to format message</param>
		[DebuggerHidden]
		[DebuggerStepThrough]
		public virtual void Fail(string message, params object[] args)
		{
			Fail(String.Format(message, args));
		}
		#endregion Additional tracings

		#region Additional functionality

		/// <summary>
		/// Creates new timer to meausre the perfomance.
		/// </summary>
		/// <param name="start">Flower to set the initial state of timer - started or nonstarted.</param>
		/// <returns>Created timer.</returns>
		public virtual ITimer CreateTimer(bool start)
		{
			// The timer is a DateTime based TimerImp, not HiPerfTimer, so its resolution is that
			// of the system clock.
			ITimer result = new TimerImp();
			
			if (start)
				result.Start();

			return result;
		}

		#endregion Additional functionality
	}
}
