/*
 * Serves a page report file, found by mapping the request path, as PDF, HTML or RDF.
 * ProcessRequest loads the file into a PageReport and PageDocument and copies matching
 * query-string values into document parameters. It then picks a rendering extension from the
 * OutputFormat query value, and each Setup helper also prepares the response. Rendering goes into
 * an in-memory stream provider. RDF2 output, and PDF output when the export filter flag is set, is
 * reloaded as a SectionDocument and sent through the base class; other formats write the primary
 * stream directly and cache the secondary streams as images.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Collections.Generic;
using System.Collections.Specialized;

using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;

//rendering
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.IO;
//export
using GrapeCity.QuaveRen.Export.Pdf.Page;
using GrapeCity.QuaveRen.Export.Html.Page;
using GrapeCity.QuaveRen.Export.Rdf;
using GrapeCity.QuaveRen.ReportsCore.Configuration;

namespace GrapeCity.QuaveRen.Web.Handlers
{
	/// <summary>
	/// Processes requests to RDLX resource.
	/// </summary>
	[Obsolete("Will be dropped in next version. Please write your own handler instead (check samples)")]
	public sealed class RdlxHandler : ArHandlerBase
	{
		internal const string ReportExtension = ".rdlx";
		internal const string LegacyReportExtension = ".rdl";

		/// <summary>
		/// Rendering parameter key, set to "True" only when the request is not an extended context.
		/// </summary>
		private const string ProEditionSetting = "ProfessionalEdition";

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
		public override void ProcessRequest( HttpContext context )
		{
			var report = default( PageReport );
			var document = default( PageDocument );

			try
			{
				var extendedContext = WebViewer.IsExtendedContext( context, this );

				try
				{
					var file = new FileInfo( context.Server.MapPath( context.Request.FilePath ) );

					// A missing file gets a short HTML message instead of an exception; the
					// finally block still runs, with nothing yet to dispose.
					if ( !file.Exists )
					{
						context.Response.ContentType = "text/html";
						context.Response.Write( "<h1>The specified report was not found on the server.</h1>" );
						context.Response.Flush();
						return;
					}

					report = new PageReport( file );

					document = new PageDocument( report );

					// Runs before rendering so the query-string values are in effect when the
					// document renders.
					ApplyParameters( document, context );
				}
				catch ( Exception ex )
				{
					throw ex;
				}

				try
				{
					// The == true comparison treats any flag value other than true as off.
					var usePdfExportFilter = ConfigurationHelper.GetConfigFlag( ConfigurationHelper.UsePdfExportFilterKey ) == true;
					var format = ParseOutputFormatQueryString( context.Request );

					IRenderingExtension extension = null;
					var renderingParameters = new NameValueCollection();

					if ( !extendedContext )
					{
						renderingParameters[ ProEditionSetting ] = bool.TrueString;
					}

					switch ( format )
					{
						case OutputFormat.Pdf:
							// With the filter on, PDF is first rendered as RDF and converted
							// further down; otherwise the PDF extension produces the file
							// directly.
							extension = usePdfExportFilter ? SetupRdfContext( context ) : SetupPdfContext( context );
							break;

						case OutputFormat.Html:
							extension = SetupHtmlContext( context, renderingParameters );
							break;

						case OutputFormat.Rdf2:
						case OutputFormat.Rdf3:
							extension = SetupRdfContext( context );
							break;

						default:
							throw new Exception( "Unknown output format requested: " + format.ToString() );
					}

					var provider = new MemoryStreamProvider();
					document.Render( extension, provider, renderingParameters );

					// Here the RDF output is loaded into a SectionDocument and sent as PDF or as
					// AR20 RDF. Rdf3 does not take this branch and is written as rendered.
					if ( format == OutputFormat.Rdf2 || ( format == OutputFormat.Pdf && usePdfExportFilter ) )
					{
						var stream = provider.GetPrimaryStream().OpenStream();
						if ( stream == null ) { return; }
						using ( var section = new SectionDocument() )
						{
							section.Load( stream );
							if ( format == OutputFormat.Pdf )
							{
								SendPDFResponse( section, context );
							}
							else
							{
								SendRdfResponse( section, context, RdfFormat.AR20 );
							}
						}
					}
					else
					{
						SetupStreamContext( provider, context );
					}
				}
				catch ( Exception ex )
				{
					throw ex;
				}
			}
			finally
			{
				if ( document != null)
				{
					document.Dispose();
				}
				if ( report != null)
				{
					report.Dispose();
				}
			}
		}
		private static IRenderingExtension SetupPdfContext( HttpContext context )
		{
			context.Response.ContentType = "application/pdf";
			context.Response.AddHeader( "content-disposition", "inline; filename=QuaveRen.PDF" );
			return new PdfRenderingExtension();
		}

		private static IRenderingExtension SetupHtmlContext( HttpContext context, NameValueCollection parameters )
		{
			// Adds the HTML extension's default settings to the parameters that Render receives.
			parameters.Add( new HtmlRenderingExtension().GetSupportedSettings( false ).GetSettings() );

			context.Response.ContentType = "text/html";
			return new HtmlRenderingExtension();
		}

		private static IRenderingExtension SetupRdfContext( HttpContext context )
		{
			// Clears any buffered output so that the binary result is the only content sent.
			context.Response.Clear();
			return new RdfRenderingExtension();
		}

		private static void SetupStreamContext( MemoryStreamProvider provider, HttpContext context )
		{
			// The primary stream is written only if it is a MemoryStream; any other type returns
			// before images are cached.
			var document = provider.GetPrimaryStream().OpenStream() as MemoryStream;
			if ( document == null ) { return; }
			using ( document )
			{
				context.Response.BinaryWrite( document.ToArray() );
			}

			var images = LoadImages( provider );
			foreach ( var image in images )
			{
				// Each image is cached under its stream URI with no absolute expiration and the
				// base class's 15-minute sliding expiration.
				context.Cache.Insert( image.Key, image.Value, null, System.Web.Caching.Cache.NoAbsoluteExpiration, ArHandlerBase.SlidingExpiration );
			}
		}

		private static Dictionary<string, byte[]> LoadImages( StreamProvider provider )
		{
			var images = new Dictionary<string, byte[]>();
			var streams = provider.GetSecondaryStreams();
			foreach ( var streamInfo in streams )
			{
				// Requires each secondary stream to be a MemoryStream; any other type throws
				// InvalidCastException.
				var content = ( ( MemoryStream )streamInfo.OpenStream() ).ToArray();
				// A duplicate URI makes Add throw ArgumentException.
				images.Add( streamInfo.Uri.OriginalString, content );
			}
			return images;
		}

		private static void ApplyParameters( PageDocument document, HttpContext context )
		{
			if ( document == null )
			{
				throw new ArgumentNullException( "document" );
			}
			if ( context == null )
			{
				throw new ArgumentNullException( "context" );
			}

			var request = context.Request;

			// Only parameters whose names appear among the query-string keys are set, and this key
			// match is case-sensitive. OutputFormat is not excluded here.
			foreach ( var parameter in document.Parameters.Cast<Parameter>().Where( p => request.QueryString.AllKeys.Contains( p.Name ) ) )
			{
				parameter.CurrentValue = request.QueryString[ parameter.Name ];
			}
		}
	}
}
