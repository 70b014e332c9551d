using System;
using System.Configuration;
using GrapeCity.QuaveRen.Diagnostics;

namespace GrapeCity.QuaveRen.ReportsCore.Configuration
{
	/// <summary>
	/// Contains configuration information for Map Tile Server section of application configuration file.
	/// </summary>
    [Obsolete("Use TileProviders instead")]
    public class MapTileServerConfiguration
    {
		/// <summary>
		/// Constructor.
		/// </summary>
	    public MapTileServerConfiguration()
	    {
	    }

	    /// <summary>
	    /// Get or Set an AppID for Map Tile server.
	    /// </summary>
	    public string AppID { get; set; }
		/// <summary>
		/// Get or Set maximum connections to the server.
		/// </summary>
	    public int MaxConnections { get; set; }
		/// <summary>
		/// Get or Set timeout for server connections.
		/// </summary>
		public int Timeout { get; set; }
    }
}
