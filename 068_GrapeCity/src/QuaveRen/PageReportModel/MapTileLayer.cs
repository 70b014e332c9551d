/*
 * Describes a map tile layer. MapTile holds one named tile's data text and MIME type. MapTileLayer
 * adds expressions for tile style, the secure-connection flag and the provider, all set from its
 * Defaults strings in the constructor, and keeps a list of tiles.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class MapTile
	{
		public MapTile()
		{
		}

		public string Name { get; set; }

		public string TileData { get; set; }

		public string MIMEType { get; set; }
	}

	public sealed class MapTileLayer : MapLayer
	{
		public enum MapTileStyle
		{
			Road,

			Aerial,

			Hybrid
		}

		public static class Defaults
		{
			public const string TileStyle = "Road";
			public const string UseSecureConnection = "False";
			public const string TileProvider = "Bing";
		}

		/// <summary>
		/// Created once per layer and exposed without a setter, so callers add or remove tiles on
		/// this list rather than replacing it.
		/// </summary>
		private readonly IList<MapTile> _mapTiles = new List<MapTile>();

		public MapTileLayer()
		{
			TileStyle = ExpressionInfo.FromString(Defaults.TileStyle);
			UseSecureConnection = ExpressionInfo.FromString(Defaults.UseSecureConnection);
			Provider = ExpressionInfo.FromString(Defaults.TileProvider);
		}

		[ExpressionBaseType(typeof(MapTileStyle))]
		[DefaultValue(typeof(ExpressionInfo), Defaults.TileStyle)]
		public ExpressionInfo TileStyle { get; set; }

		public IList<MapTile> MapTiles
		{
			get { return _mapTiles; }
		}

		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(typeof(ExpressionInfo), Defaults.UseSecureConnection)]
		public ExpressionInfo UseSecureConnection { get; set; }

		[ExpressionBaseType(typeof(string))]
		[DefaultValue(typeof(ExpressionInfo), Defaults.TileProvider)]
		public ExpressionInfo Provider { get; set; }


		/// <summary>
		/// Appends the layer's three expressions after whatever the base MapLayer yields, so the
		/// base expressions always come first.
		/// </summary>
		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			return base.GetExpressions().Concat(new ExpressionInfo[] {TileStyle, UseSecureConnection, Provider});
		}
	}
}
