using Owin;

namespace QuaveRen.Server.RestApi.Handlers
{
	/// <summary>
	/// The import and export handlers that ApiBuilder mounts under "/api" before the documents
	/// API. No client or caller in the tree names their routes, so none is added: the mounted
	/// application goes on to the documents API unchanged (see the README).
	/// </summary>
	internal static class ImportExportApi
	{
		public static IAppBuilder UseImportExportApi(IAppBuilder app)
		{
			return app;
		}
	}
}
