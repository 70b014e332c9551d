using System;
using System.IO;
using System.Web;
using System.Reflection;
using System.Reflection.Emit;
using System.Web.SessionState;

using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;

//rendering
using GrapeCity.QuaveRen.Extensibility.Rendering;
//exports
using GrapeCity.QuaveRen.Export.Pdf.Page;
using GrapeCity.QuaveRen.Export.Html.Page;
using GrapeCity.QuaveRen.Export.Rdf;
//rendering IO
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.IO;

using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;

namespace GrapeCity.QuaveRen.Web.Handlers
{
	/// <summary>
	/// A compiled RPX file handler.
	/// </summary>
	[Obsolete("Will be dropped in next version. Please write your own handler instead (check samples)")]
	public sealed class CompiledReportHandler : ArHandlerBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CompiledReportHandler" /> class.
		/// </summary>
		public CompiledReportHandler()
		{
		}

		/// <summary>
		/// Enables processing of HTTP Web requests by a
		/// custom HttpHandler that implements the <see cref="System.Web.IHttpHandler" />
		/// interface.
		/// </summary>
		/// <param name="context">
		/// An <see cref="T:System.Web.HttpContext"></see> object that provides
		/// references to the intrinsic server objects (for example, Request, Response, Session,
		/// and Server) used to service HTTP requests.
		/// </param>
		public override void ProcessRequest(System.Web.HttpContext context)
		{
			SectionReport rpt = null;

			try
			{
				bool extendedContext = WebViewer.IsExtendedContext(context, this);
				try
				{
					// get the report file
					FileInfo path = new FileInfo( context.Server.MapPath( context.Request.FilePath ) );

					// get the report name without extension and path
					string directory = path.Directory.Name;
					// The file name minus its last extension is the type name to create;
					// "Sales.Monthly.rpx" becomes "Sales.Monthly". A name without a dot makes
					// LastIndexOf return -1 and Substring throw.
					string name = path.Name.Substring( 0, path.Name.LastIndexOf( '.' ) );
					// create the report instance

					// find the report in currently loaded assemblies
					foreach ( Assembly curAsm in AppDomain.CurrentDomain.GetAssemblies() )
					{
						// Assemblies that fail to create the type are skipped; the first one
						// returning a SectionReport wins.
						try
						{
							// no exception, so OK
							rpt = curAsm.CreateInstance( name ) as SectionReport;

							if ( rpt == null)
							{
								continue;
							}

							break;
						}
						catch ( System.Exception )
						{ }
					}

					// try load directly from directory
					if ( rpt == null )
					{
						try
						{
							// The fallback treats the containing folder name as an assembly name.
							Assembly curAsm = Assembly.Load( directory );
							if ( curAsm != null )
							{
								rpt = curAsm.CreateInstance( name ) as SectionReport;
							}
						}
						catch (Exception ex)
						{
							throw new ApplicationException( string.Format( "Failed to create the report of type {0}", name ), ex );
						}
					}

					// check the instance created
					if ( rpt == null )
					{
						throw new ApplicationException( string.Format( "Failed to create the report of type {0}", name ) );
					}

					// Parameters must be applied before Run, which builds the document from them.
					HandleReportParameters( rpt, context );

					// run the report
					rpt.Run( false );

					// Put copyrights on the report
					if ( rpt.Document.Pages.Count > 0 && !extendedContext )
					{
						foreach ( GrapeCity.QuaveRen.Document.Section.Page p in rpt.Document.Pages )
						{
							p.PutCopyright( true );
						}
					}
				}
				catch ( Exception ex )
				{
					throw ex;
				}

				try
				{
					// prepare the output format
					OutputFormat format = OutputFormat.Html;
					// Unknown or missing values already map to Html, so the default branch is
					// reached only by a new enum member.
					format = ParseOutputFormatQueryString( context.Request );
					switch ( format )
					{
						case OutputFormat.Html:
							SendHTMLResponse( rpt.Document, context );
							break;
						case OutputFormat.Pdf:
							SendPDFResponse( rpt.Document, context );
							break;
						case OutputFormat.Rdf2:
							SendRdfResponse( rpt.Document, context, RdfFormat.AR20 );
							break;
						case OutputFormat.Rdf3:
							SendRdfResponse( rpt.Document, context, RdfFormat.ARNet );
							break;
						default:
							throw new Exception( "Unknown output format requested: " + format.ToString() );
					}
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			finally
			{
				// The report owns its document, so it is disposed only after the response has been
				// written.
				if ( rpt != null )
				{
					rpt.Dispose();
				}
			}
		}
	}
}
