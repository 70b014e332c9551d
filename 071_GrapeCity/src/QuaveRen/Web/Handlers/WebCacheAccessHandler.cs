using System;
using System.IO;
using System.Web;
using System.Net;
using System.Configuration;
using GrapeCity.QuaveRen.Web.Internal;

namespace GrapeCity.QuaveRen.Web.Handlers
{
	/// <summary>
	/// Handles access for cached resources.
	/// </summary>
	[Obsolete("Will be dropped in next version. Please write your own handler instead (check samples)")]
	public sealed class WebCacheAccessHandler : IHttpHandler
	{
		internal const string TraceCategory = "QuaveRen WebViewer";
		/// <summary>
		/// The suffix embeds the assembly version, so keys made by one version are not recognized
		/// by another.
		/// </summary>
		internal static string CacheKeySuffix = ".ar" + AssemblyVersionInfo.MajorVersion + "Web";

		/// <summary>
		/// Initializes a new instance of the <see cref="WebCacheAccessHandler" /> class
		/// </summary>
		public WebCacheAccessHandler()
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
      public void ProcessRequest( HttpContext context )
      {
         string filename = Path.GetFileName( context.Request.FilePath );
         if ( String.IsNullOrEmpty( filename ) )
         {
            return;
         }

         bool isWebFarmRequest = false;
         // A request from another farm server carries this flag, so it is answered from the local
         // cache only and never forwarded again, which prevents request loops.
         if ( context.Request.Params[ "WebFarmRequest" ] != null )
            isWebFarmRequest = true;

         object item = GetCachedItem( context, filename, isWebFarmRequest );

         if ( item == null )
         {
            // A second lookup tries "folder/file" as the key for items cached under a
            // path-qualified name.
            FileInfo fi = new FileInfo( context.Server.MapPath( context.Request.FilePath ) );
            DirectoryInfo directory = fi.Directory;
            string directoryName = ( directory != null ) ? directory.Name : string.Empty;
            filename = string.Format( "{0}/{1}", directoryName, filename );
            item = GetCachedItem( context, filename, isWebFarmRequest );
         }
         
         // An item found nowhere ends the request with an empty response.
         if ( item == null )
         {
            return;
         }

         if ( filename.EndsWith( ".svg" + CacheKeySuffix, StringComparison.InvariantCultureIgnoreCase ))
         {
            context.Response.ContentType = "image/svg+xml";
         }

         // Only byte arrays are written; other cached types produce an empty body.
         var itemBinary = item as byte[];
         if ( itemBinary != null )
         {
            context.Response.BinaryWrite( itemBinary );
         }
      }

      private static object GetCachedItem(HttpContext context, string key, bool isWebFarmRequest)
      {
         var item = context.Cache[ key ];
         if (item == null && !isWebFarmRequest)
         {
            string[] serverList = null;
            if ( ConfigurationManager.AppSettings["QuaveRenWebFarmServerList"] != null )
            {
               // Servers are separated by semicolons and tried in order. Each one is contacted
               // over plain http with the key appended as the path.
               serverList = ConfigurationManager.AppSettings["QuaveRenWebFarmServerList"].Split(new[]{';'});
            }

            if (serverList != null)
            {
               foreach (var serverUri in serverList)
               {
                  string uri = "http://" + serverUri + "/" + key + "?WebFarmRequest=1";

                  using ( var client = new WebClient() )
                  {
                     try
                     {
                        byte[] data = client.DownloadData( uri );
                        // An empty download counts as a miss, and the next server is tried.
                        if ( data != null && data.Length > 0 )
                        {
                           item = data;
                           break;
                        }
                     }
                     catch ( WebException e )
                     {
                        context.Trace.Write( WebCacheAccessHandler.TraceCategory, "EXCEPTION: " + e.Message );
                     }
                  }
               }
            }
         }

         return item;
      }

		/// <summary>
		/// Gets a value indicating whether another request can use the <see cref="T:System.Web.IHttpHandler"></see> instance.
		/// </summary>
		public bool IsReusable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Generates a cache entry key. Key format is GUID+".ar"+version+"Web".
		/// </summary>
		/// <returns>A key to use.</returns>
		public static string GenCacheKey()
		{
			try
			{
				// A new GUID per call keeps keys unique, and the suffix lets the cache handler
				// recognise them, for example by the ".svg" check.
				return GenerateGuid() + CacheKeySuffix;
			}
			catch ( Exception exception )
			{
				throw new WebCacheException( Resources.Errors_WebCacheKeyGenerating, exception );
			}
		}

		private static string GenerateGuid()
		{
			return Guid.NewGuid().ToString();
		}
	}
}
