/*
 * Provides named trace channels for each area of the reporting code, plus a helper that builds,
 * publishes and throws exceptions. Each static context is a SystemTraceDiagContext wrapping a
 * TraceSwitch whose level comes from application configuration, so which messages appear is
 * controlled outside the code. The format-string overloads check the level flag, format the text
 * and pass it to the single-string overloads. Those check the flag again and write through Trace,
 * with the switch name as a prefix. EmptyDiagContext discards everything, and CreateTimer hands
 * out system-clock timers for measuring durations.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Configuration;
using System.Xml;
using GrapeCity.QuaveRen.Diagnostics.ExceptionManagement;

namespace GrapeCity.QuaveRen.Diagnostics
{
    /// <summary>
    /// The base class holds the shared formatting and exception logic. Subclasses supply the four
    /// string trace methods, Assert, Fail and, optionally, the level flags. The flags default to
    /// false here, so the base format overloads write nothing unless a subclass overrides them.
    /// </summary>
    abstract public class DiagContext
    {
        #region Static Context Properties of the DiagContext Class

        /// <summary>
        /// Static readonly fields are initialized in declaration order the first time the class is
        /// used. Each call creates its own TraceSwitch, so the name passed here is the switch name
        /// that configuration must use to turn the area on.
        /// </summary>
        static private readonly DiagContext _dataContext = Create("Reports.Data");
        static private readonly DiagContext _reportObjectModelContext =
            Create("Reports.ROM");

        static private readonly DiagContext _layoutContext =
            Create("Reports.Layout");

        static private readonly DiagContext _summaryContext = Create("Reports.Summaries");
        static private readonly DiagContext _designerContext = Create("Reports.Designer");
        static private readonly DiagContext _validationContext = Create("Reports.Validation");
        static private readonly DiagContext _htmlRenderingExtensionContext =
              Create("Reports.RenderingExtension.Html");
        static private readonly DiagContext _emailRenderingExtensionContext = 
            Create("Reports.RenderingExtension.Html.Email");
        static private readonly DiagContext _pdfRenderingExtensionContext =
            Create("Reports.RenderingExtension.Pdf");
        static private readonly DiagContext _excelTransformationDevice =
              Create("Reports.RenderingExtension.Excel");
        static private readonly DiagContext _excelRenderingExtension = Create("Reports.RenderingExtension.ExcelREPrototype");
        static private readonly DiagContext _xmlRenderingExtensionContext =
              Create("Reports.RenderingExtension.Xml");
        static private readonly DiagContext _formattedTextContext =
            Create("Reports.FormattedText");
        static private readonly DiagContext _graphicsRenderingExtensionContext =
              Create("Reports.RenderingExtension.Graphics");
        static private readonly DiagContext _wordRenderingExtensionContext =
              Create("Reports.RenderingExtension.Word");
        static private readonly DiagContext _render =
            Create("Reports.Rendering");
        static private readonly DiagContext _licensing =
            Create("Reports.Licensing");
        static private readonly DiagContext _pagingRuntime =
            Create("Reports.PagingRuntime");
        static private readonly DiagContext _rdfRenderingExtensionContext =
            Create("Reports.RenderingExtension.Rdf");

        static public DiagContext Data { get { return _dataContext; } }
        static public DiagContext Summaries { get { return _summaryContext; } }
        static public DiagContext ReportObjectModel { get { return _reportObjectModelContext; } }
        static public DiagContext Layout { get { return _layoutContext; } }
        static public DiagContext Designer { get { return _designerContext; } }
        static public DiagContext Validation { get { return _validationContext; } }
        static public DiagContext HtmlRenderingExtension { get { return _htmlRenderingExtensionContext; } }
        static public DiagContext EmailRenderingExtension { get { return _emailRenderingExtensionContext; } }
        static public DiagContext PdfRenderingExtension { get { return _pdfRenderingExtensionContext; } }
        static public DiagContext WordRenderingExtension { get { return _wordRenderingExtensionContext; } }
        static public DiagContext ExcelTransformationDevice { get { return _excelTransformationDevice; } }
        static public DiagContext ExcelRenderingExtension { get { return _excelRenderingExtension; } }
        static public DiagContext XmlRenderingExtension { get { return _xmlRenderingExtensionContext; } }
        static public DiagContext FormattedText { get { return _formattedTextContext; } }
        static public DiagContext GraphicsRenderingExtension { get { return _graphicsRenderingExtensionContext; } }
        static public DiagContext Render { get { return _render; } }
        static public DiagContext Licensing { get { return _licensing; } }
        static public DiagContext PagingRuntime { get { return _pagingRuntime; } }
        static public DiagContext RdfRenderingExtension { get { return _rdfRenderingExtensionContext; } }
        #endregion

        #region Factory Methods

        // Create context
        static public DiagContext Create(string displayName)
        {
            // The empty string is the switch description. The level is looked up in configuration
            // by display name and defaults to off, so an area with no configured entry traces
            // nothing.
            return new SystemTraceDiagContext(new TraceSwitch(displayName,""));
        }
        #endregion

        /// <summary>
        /// Each subclass implements these single-string overloads; the format overloads below
        /// funnel into them after formatting.
        /// </summary>
        abstract public void TraceError(string message);
        abstract public void TraceWarning(string message);
        abstract public void TraceInformation(string message);
        abstract public void TraceVerbose(string message);

        abstract public void Assert(bool condition, string message);
        abstract public void Fail(string message);

        #region static exception management methods

        /// <summary>
        /// This overload always throws a new DdrException carrying the message, and publishes it
        /// first. The Exception return type never yields a value, since the method always throws,
        /// but it lets callers write throw RaiseException(...).
        /// </summary>
        public static Exception RaiseException(string errorMessage)
        {
            return RaiseException(errorMessage, (Exception)null, true /*publish*/, true /*wrap*/);
        }

        public static Exception RaiseException(string errorMessage, Exception inner)
        {
            // Wrap is false, so a non-null inner exception is rethrown itself, with the message
            // appended to its Source. With a null inner, a new DdrException is thrown instead.
            return RaiseException(errorMessage, inner, true /*publish*/, false /*wrap*/);
        }

        public static Exception RaiseException(string errorMessage,  Exception inner, bool publish, bool wrap)
        {
            Exception ex;
            // A new DdrException is built whenever wrapping is requested or there is nothing to
            // rethrow; the inner exception, if any, becomes its InnerException.
            if( wrap || inner == null)
            {
                if ( inner == null )
                    ex = new DdrException( errorMessage); 
                else
                    ex = new DdrException( errorMessage, inner);
            }
            else
            {
                // Without wrapping, the caller's exception keeps its type and message, and the
                // message is added to Source instead. Example: Source "System.Data" and message
                // "Query failed" give "System.Data Query failed"; a null or empty Source gives
                // just "Query failed".
                ex = inner;
                
                if ( ex.Source != null && ex.Source.Length > 0 )
                    ex.Source += " ";
                ex.Source += errorMessage; 
            }

            // Publishing happens before the throw, so the exception is recorded even if a caller
            // later catches and swallows it.
            if ( publish )
                PublishException( ex );
            // The method never returns normally; every path ends here.
            throw ex;
        }

        /// <summary>
        /// Both overloads forward to ExceptionManager; the second also passes along extra
        /// name/value pairs.
        /// </summary>
        public static void PublishException(Exception ex)
        {
            ExceptionManager.Publish( ex );
        }

        public static void PublishException(Exception ex, NameValueCollection additionalInfo)
        {
            ExceptionManager.Publish( ex, additionalInfo );
        }

        #endregion

        #region Trace Flags

        /// <summary>
        /// The level flags default to false, so a subclass that does not override them, such as
        /// EmptyDiagContext, makes every format overload below a no-op.
        /// </summary>
        protected virtual bool TraceVerboses { get { return false; } }
        protected virtual bool TraceInfos { get { return false; } }
        protected virtual bool TraceErrors { get { return false; } }
        protected virtual bool TraceWarnings { get { return false; } }
        #endregion

        #region Trace Methods

        /// <summary>
        /// Formats and forwards only when errors are enabled, so no formatting is done on a
        /// disabled switch. A format string that does not match its arguments, such as "{1}" with
        /// one argument, is traced verbatim instead of throwing. The warning, information and
        /// verbose overloads below have no such catch.
        /// </summary>
        public virtual void TraceError( string format, params object [] args)
        {
            if ( TraceErrors )
            {
                string message;
                try
                {
                    message = string.Format( format, args );
                }
                catch ( FormatException )
                {
                    message = format;
                }
                TraceError( message );
            }
        }

        /// <summary>
        /// Checks only the assertion, not the error flag. The flag check happens inside the
        /// SystemTraceDiagContext override of TraceError, so the format string is built even when
        /// errors are off.
        /// </summary>
        public virtual void TraceErrorIfNot( bool assertion, string format, params object [] args)
        {
            if (!assertion)
                TraceError( string.Format(format , args ) );
        }

        public virtual void TraceErrorIfNot( bool assertion, string message)
        {
            if (!assertion)
                TraceError( message );
        }

        /// <summary>
        /// Same flag-then-format pattern for the other levels; the single-string overload that
        /// receives the text checks the flag a second time.
        /// </summary>
        public virtual void TraceWarning( string format, params object [] args)
        {
            if ( TraceWarnings )
                TraceWarning( string.Format(format, args ));
        }
        public virtual void TraceInformation(string format, params object[] args)
        {
            if (TraceInfos)
                TraceInformation(string.Format(format, args));
        }

        public virtual void TraceVerbose( string format, params object [] args)
        {
            if (TraceVerboses)
                TraceVerbose( string.Format(format,args ));
        }

        /// <summary>
        /// Formats the message only when the condition fails, then passes the still-false condition
        /// to the subclass Assert. DebuggerHidden and DebuggerStepThrough keep the debugger from
        /// stopping inside.
        /// </summary>
        [DebuggerHidden()]
        [DebuggerStepThrough()]
        public virtual void Assert(bool condition, string message, params object [] args)
        {
            if (condition!=true) Assert( condition , string.Format(message, args) );
        }

        /// <summary>
        /// Always formats, then forwards to the subclass Fail.
        /// </summary>
        [DebuggerHidden()]
        [DebuggerStepThrough()]
        public virtual void Fail(string message, params object [] args)
        {
            Fail(string.Format(message,args));
        }
        #endregion

        #region ITimer Factory
        /// <summary>
        /// Returns a TimerImp, which measures with the system clock in seconds. Pass true to start
        /// it immediately, or false to call Start later. A timer that was never started measures
        /// from its construction when stopped.
        /// </summary>
        public virtual ITimer CreateTimer(bool start)
        {
            ITimer t = new TimerImp();
            if (start)
                t.Start();
            return t;
        }
        #endregion
    }
    #region Supporting Classes
    /// <summary>
    /// Writes through System.Diagnostics.Trace, gated by an optional TraceSwitch. With no switch,
    /// every level counts as enabled and messages carry no name prefix.
    /// </summary>
    internal class SystemTraceDiagContext : DiagContext
    {
        TraceSwitch _switch;
        /// <summary>
        /// The parameterless constructor produces the switchless form: all levels on and no prefix.
        /// </summary>
        public SystemTraceDiagContext () : this (null)
        {           
        }
        public SystemTraceDiagContext(TraceSwitch traceSwitch) 
        {
            _switch = traceSwitch;
        }
        #region SetDefaultTraceLevel
        [Conditional("DEBUG")]
        private void SetDefaultTraceLevel()
        {
        }
        #endregion
        #region Trace helper methods

        private void WriteLine(string message,TraceLevel level)
        {
            // Example: switch "Reports.Data" and message "row 3 skipped" give "Reports.Data,row 3
            // skipped". The level name, such as "Error", is passed as the Trace category.
            string displayName = (_switch!=null?_switch.DisplayName+",":"");
            Trace.WriteLine(displayName+message,level.ToString());
        }
        #endregion
        #region Internal Trace Flags
        /// <summary>
        /// Reading a switch level may load application configuration. A bad configuration throws
        /// ConfigurationException or XmlException, which is swallowed here; the level is then
        /// treated as off rather than letting tracing fail the caller.
        /// </summary>
        override protected bool TraceWarnings
        {
            get
            {
                try
                {
                    // TraceSwitch levels nest: a switch set to Warning enables errors and warnings
                    // but not information or verbose output.
                    return _switch == null || _switch.TraceWarning;
                }
                catch ( ConfigurationException config_exception){
                    DebugOnlyReportConfigurationError(config_exception);
                }
                catch ( XmlException xml_exception){
                    DebugOnlyReportConfigurationError(xml_exception);
                }
                return false;
            }
        }

        override protected bool TraceErrors
        {
            get 
            {
                try
                {
                    return _switch == null || _switch.TraceError;
                }
                catch (ConfigurationException config_exception)
                {
                    DebugOnlyReportConfigurationError(config_exception);
                }
                catch (XmlException xml_exception)
                {
                    DebugOnlyReportConfigurationError(xml_exception);
                }
                return false;
            }        
        }

        override protected bool TraceInfos
        {
            get 
            {
                try
                {
                    return _switch == null || _switch.TraceInfo;
                }
                catch (ConfigurationException config_exception)
                {
                    DebugOnlyReportConfigurationError(config_exception);
                }
                catch (XmlException xml_exception)
                {
                    DebugOnlyReportConfigurationError(xml_exception);
                }
                return false;
            }        
        }

        override protected bool TraceVerboses
        {
            get 
            {
                try
                {
                    return _switch == null || _switch.TraceVerbose;
                }
                catch (ConfigurationException config_exception)
                {
                    DebugOnlyReportConfigurationError(config_exception);
                }
                catch (XmlException xml_exception)
                {
                    DebugOnlyReportConfigurationError(xml_exception);
                }
                return false;
            }        
        }
        private static void DebugOnlyReportConfigurationError(Exception configException)
        {
            if (configException != null)
                configException.ToString(); // avoid warning, actualy does nothing
        }
        #endregion
        #region Trace String Methods
        /// <summary>
        /// Each string method checks its level flag before writing, so direct calls are filtered
        /// even when the base format overloads are bypassed.
        /// </summary>
        [DebuggerHidden()]
        [DebuggerStepThrough()]
        override public void TraceError(string message)
        {
            if (this.TraceErrors) WriteLine(message,TraceLevel.Error);
        }
        [DebuggerHidden()]
        [DebuggerStepThrough()]
        override public void TraceWarning(string message)
        {
            if (this.TraceWarnings) WriteLine(message,TraceLevel.Warning);
        }
        [DebuggerHidden()]
        [DebuggerStepThrough()]
        override public void TraceInformation(string message)
        {
            if (this.TraceInfos) WriteLine(message,TraceLevel.Info);
        }
        [DebuggerHidden()]
        [DebuggerStepThrough()]
        override public void TraceVerbose(string message)
        {
            if (this.TraceVerboses) WriteLine(message,TraceLevel.Verbose);
        }
        /// <summary>
        /// Failed assertions and failures are reported as errors. They appear only when the switch
        /// enables errors, and they neither stop execution nor show a dialog.
        /// </summary>
        [DebuggerHidden()]
        [DebuggerStepThrough()]
        override public void Assert(bool condition, string message)
        {
            if (!condition) TraceError(message);            
        }
        [DebuggerHidden()]
        [DebuggerStepThrough()]
        override public void Fail(string message)
        {
            TraceError(message);
        }

        #endregion
    }

    /// <summary>
    /// RaiseException throws this type when it wraps. The protected constructor taking
    /// SerializationInfo is what lets this Serializable exception be deserialized.
    /// </summary>
    [Serializable]
    internal class DdrException : BaseApplicationException
    {
        public DdrException(){}
        public DdrException(string message) : base(message){}
        public DdrException(string message, Exception inner) : base(message,inner){}
        protected DdrException( System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context ) : base (info, context ) {}
    }

    /// <summary>
    /// Discards every message. Because its level flags keep the base default of false, the format
    /// overloads skip formatting too; the static exception helpers and the inherited CreateTimer
    /// still work.
    /// </summary>
    internal class EmptyDiagContext : DiagContext
    {
        public EmptyDiagContext(){}
        override public void TraceError(string message){}
        override public void TraceWarning(string message){}
        override public void TraceInformation(string message){}
        override public void TraceVerbose(string message){}
        override public void Assert(bool condition, string message){}
        override public void Fail(string message){}
    }
    #endregion
}
