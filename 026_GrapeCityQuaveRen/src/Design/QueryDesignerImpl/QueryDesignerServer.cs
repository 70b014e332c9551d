/*
 * Starts a SocketServer on the given port that serves QueryDesignerHttpHandlerImpl routes for one
 * service; the caller disposes it when done, as QueryDesignerDialog does with using.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
	using System;
	using System.Reflection;
	using SharpExpress;

	/// <summary>
	/// Starts vqd server.
	/// </summary>
	internal static class QueryDesignerServer
	{
        public static IDisposable Start(IQueryDesignerService provider, int port, Assembly queryDesignerAssembly)
        {
            return new SocketServer(
                new QueryDesignerHttpHandlerImpl(provider, queryDesignerAssembly),
                new HttpServerSettings
                {
                    Port = port,
                });
        }
	}
}
