using System;
using System.IO;
using System.Web;
using System.Web.SessionState;

using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Web.Handlers
{
	/// <summary>
	/// An RPX file handler.
	/// </summary>
	[Obsolete("Will be dropped in next version. Please write your own handler instead (check samples)")]
	public sealed class RpxHandler : ArHandlerBase
	{
		internal const string RpxExtension = ".rpx";

		/// <summary>
		/// Initializes a new instance of the <see cref="RpxHandler" /> class.
		/// </summary>
		public RpxHandler()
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
				bool extendedContext = WebViewer.IsExtendedContext( context, this );

				try
				{
					var fileName = context.Server.MapPath(context.Request.FilePath);
					if (!File.Exists(fileName))
					{
						context.Response.ContentType = "text/html";
						context.Response.Write("<h1>The specified report was not found on the server.</h1>");
						context.Response.Flush();
						return;
					}
					rpt = new SectionReport();
					// The layout is loaded only after the file is known to exist.
					rpt.LoadLayout(fileName);

					// Parameters must be set before Run builds the document.
					HandleReportParameters(rpt, context);

					rpt.Run( false );

					// The mark is added only outside the extended context and only when there are
					// pages.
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
					OutputFormat format = OutputFormat.Html;
					format = ParseOutputFormatQueryString( context.Request );
					switch( format )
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
				if( rpt != null )
				{
					rpt.Dispose();
				}
			}
		}
	}
}
