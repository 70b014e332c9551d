using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;

using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;

using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.IO;

//export
using GrapeCity.QuaveRen.Export.Pdf.Section;
using GrapeCity.QuaveRen.Export.Html.Section;

namespace GrapeCity.QuaveRen.Web.Handlers
{
	/// <summary>
	/// Provides base implementation for the
	/// <see cref="System.Web.IHttpHandler">IHttpHandlers</see>
	/// that generate QuaveRen files.
	/// </summary>
	[Obsolete("Will be dropped in next version. Please write your own handler instead (check samples)")]
	public abstract class ArHandlerBase : IHttpHandler, IRequiresSessionState
	{
		/// <summary>
		/// A value indicating how long to store a document in the cache.
		/// </summary>
		protected static readonly TimeSpan SlidingExpiration = TimeSpan.FromMinutes(15);

		/// <summary>
		/// Enables processing of HTTP Web requests by a
		/// custom HttpHandler that implements the
		/// interface.
		/// </summary>
		/// <param name="context">
		/// An <see cref="T:System.Web.HttpContext"></see> object that provides
		/// references to the intrinsic server objects (for example, Request, Response, Session,
		/// and Server) used to service HTTP requests.
		/// </param>
		public abstract void ProcessRequest(System.Web.HttpContext context);

		/// <summary>
		/// Gets a value indicating whether another request can use the
		/// <see cref="T:System.Web.IHttpHandler"></see> instance.
		/// </summary>
		public bool IsReusable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Sends the <see cref="GrapeCity.QuaveRen.Document.SectionDocument" />
		/// with the specified <paramref name="document" /> to the client
		/// as a PDF file.
		/// </summary>
		/// <param name="document">The <see cref="GrapeCity.QuaveRen.Document.SectionDocument" /> to convert.</param>
		/// <param name="context">The context of the current HTTP request.</param>
		protected static void SendPDFResponse( SectionDocument document, HttpContext context )
		{
			// The whole PDF is built in memory before anything is written, so an export failure
			// leaves the response untouched.
			PdfExport pdfEx = new PdfExport();
			MemoryStream stream = new MemoryStream();
			pdfEx.Export( document, stream );

			context.Response.ContentType = "application/pdf";
			context.Response.AddHeader( "content-disposition", "inline; filename=QuaveRen.PDF" );
			context.Response.BinaryWrite( stream.ToArray() );
		}

		/// <summary>
		/// Sends the <see cref="GrapeCity.QuaveRen.Document.SectionDocument" />
		/// with the specified <paramref name="document" /> to the client
		/// as an HTML file.
		/// </summary>
		/// <param name="document">The <see cref="GrapeCity.QuaveRen.Document.SectionDocument" /> to convert.</param>
		/// <param name="context">The context of the current HTTP request.</param>
		protected static void SendHTMLResponse( SectionDocument document, HttpContext context )
		{
			HtmlExport htmlEx = new HtmlExport();
			htmlEx.IncludeHtmlHeader = true;
			// Secondary HTML output such as images goes into the application cache with the shared
			// sliding expiration, so later requests can fetch it by key.
			HtmlCacheOutput output = new HtmlCacheOutput( context.Cache, SlidingExpiration );
			// Only the main HTML file is sent in this response; other HTML output lives in the
			// cache.
			htmlEx.Export( document, output, "" );

			MemoryStream stream = output.MainFileStream;
			context.Response.ContentType = "text/html";
			context.Response.BinaryWrite( stream.ToArray() );
		}

		/// <summary>
		/// Sends the <see cref="GrapeCity.QuaveRen.Document.SectionDocument" />
		/// with the specified <paramref name="document" /> to the client
		/// as an RDF file using the specified format.
		/// </summary>
		/// <param name="document">
		/// The <see cref="GrapeCity.QuaveRen.Document.SectionDocument" /> to convert.
		/// </param>
		/// <param name="context">The context of the current HTTP request.</param>
		/// <param name="rdfFormat">The <see cref="GrapeCity.QuaveRen.Document.Section.RdfFormat" /> to use.</param>
		protected static void SendRdfResponse( SectionDocument document, HttpContext context, RdfFormat rdfFormat )
		{
			MemoryStream stream = new MemoryStream();
			document.Save( stream, rdfFormat );

			// Clearing discards anything already buffered, so only the saved document bytes reach
			// the client.
			context.Response.Clear();
			context.Response.BinaryWrite( stream.ToArray() );
		}

		/// <summary>
		/// Gets an <see cref="GrapeCity.QuaveRen.Web.OutputFormat" /> enumeration
		/// from the query string of a
		/// <see cref="System.Web.HttpRequest">request</see>.
		/// </summary>
		/// <param name="argRequest">The request to examine.</param>
		/// <returns>
		/// An <see cref="GrapeCity.QuaveRen.Web.OutputFormat" /> enumeration.
		/// <br />
		/// <see cref="GrapeCity.QuaveRen.Web.OutputFormat.Html" /> if
		/// the query string does not contain a known value for "OutputFormat".
		/// </returns>
		protected static OutputFormat ParseOutputFormatQueryString( HttpRequest argRequest )
		{
			// A missing key yields null, which matches none of the names and falls through to
			// Html.
			var query = argRequest.QueryString[ "OutputFormat" ];

			// Comparisons ignore case, so "pdf" and "PDF" both select Pdf.
			if ( String.Compare( query, "Pdf", true ) == 0 )
			{
				return OutputFormat.Pdf;
			}
			else if ( String.Compare( query, "Html", true ) == 0 )
			{
				return OutputFormat.Html;
			}
			else if ( String.Compare( query, "Rdf2", true ) == 0 )
			{
				return OutputFormat.Rdf2;
			}
			else if ( String.Compare( query, "Rdf3", true ) == 0 )
			{
				return OutputFormat.Rdf3;
			}
			else
			{
				return OutputFormat.Html;
			}
		}

		/// <summary>
		/// Copies parameters from query string to the report.
		/// </summary>
		/// <param name="report">The report which parameters to handle.</param>
		/// <param name="context">The context of the current HTTP request.</param>
		protected static void HandleReportParameters( SectionReport report, HttpContext context )
		{
			if ( report == null )
			{
				throw new ArgumentNullException( "report" );
			}
			if ( context == null )
			{
				throw new ArgumentNullException( "context" );
			}

			HttpRequest request = context.Request;

			// Values come only from the query string, so the parameter prompt is turned off for
			// the server-side run.
			report.ShowParameterUI = false;

			// OutputFormat picks the export, so it is never treated as a report parameter even if
			// the report has one of that name.
			var keys = request.QueryString.AllKeys.Where( k => k != "OutputFormat" );
			foreach ( var key in keys )
			{
				GrapeCity.QuaveRen.SectionReportModel.Parameter param;
				// A query key with no matching report parameter is skipped.
				try
				{
					param = report.Parameters[ key ];
				}
				catch ( IndexOutOfRangeException )
				{
					param = null;
				}
				if ( param != null )
				{
					// The query string's own decoding already yields the value as it was sent.
					param.Value = request.QueryString[ key ];
				}
			}
		}
	}
}
