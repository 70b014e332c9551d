using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines a map tile layer in a map.
	/// </summary>
	public sealed class MapTileLayer : MapLayer
	{
		/// <summary>
		/// The tiles are not expressions and are not returned by GetExpressions. The list can only
		/// be changed in place.
		/// </summary>
		private readonly IList<MapTile> _mapTiles = new List<MapTile>();

		/// <summary>
		/// Initializes a new instance of the <see cref="MapTileLayer"/> class.
		/// </summary>
		public MapTileLayer()
		{
			// All three defaults are stored as literal strings through FromString.
			// UseSecureConnection therefore holds the text "False" while being typed as bool, and
			// its value depends on how that text is later evaluated.
			TileStyle = ExpressionInfo.FromString(Defaults.TileStyle);
			UseSecureConnection = ExpressionInfo.FromString(Defaults.UseSecureConnection);
			// These constructor values must match the DefaultValue attributes, which read from the
			// same Defaults constants.
			Provider = ExpressionInfo.FromString(Defaults.TileProvider);
		}

		/// <summary>
		/// Gets or sets an expression that computes the map tile style.
		/// </summary>
		/// <value>
		/// An expression that computes <see cref="GrapeCity.QuaveRen.PageReportModel.MapTileLayer.MapTileStyle"/>. The default value is
		/// "Road".
		/// </value>
		[ExpressionBaseType(typeof(MapTileLayer.MapTileStyle))]
		[DefaultValue(typeof(ExpressionInfo), Defaults.TileStyle)]
		public ExpressionInfo TileStyle { get; set; }

		/// <summary>
		/// Gets list of map tiles.
		/// </summary>
		/// <value>
		/// The list of <see cref="MapTile"/>.
		/// </value>
		/// <remarks>
		/// <b>MapTiles</b> is used only when the map is rendered. The data in the property is gererated by the report 
		/// server based on the predefined static map tiles from a map provider.
		/// </remarks>
		public IList<MapTile> MapTiles
		{
			// MapTiles is excluded from the dependency list, so tile data never counts as an
			// expression dependency of the layer.
			get { return _mapTiles; }
		}

		/// <summary>
		/// Gets or sets an expression that computes a value that indicates whether the map provider uses security
		/// when it connects to the source of map tiles.
		/// </summary>
		/// <value>
		/// An expression that computes a value that indicates whether the map provider uses security
		/// when it connects to the source of map tiles.
		/// </value>
		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(typeof(ExpressionInfo), Defaults.UseSecureConnection)]
		public ExpressionInfo UseSecureConnection { get; set; }

		/// <summary>
		/// Gets or sets an expression that computes the provider name for map tile rendering at run time.
		/// </summary>
		/// <value>
		/// An expression that computes the provider name for map tile rendering at run time. The default value is
		/// "Bing".
		/// </value>
		[ExpressionBaseType(typeof(string))]
		[DefaultValue(typeof(ExpressionInfo), Defaults.TileProvider)]
		public ExpressionInfo Provider { get; set; }

		/// <summary>
		/// Gets all the expressions on which this object depends.
		/// </summary>
		/// <returns>
		/// A sequence of expressions.
		/// </returns>
		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			// The base layer expressions come first, followed by the style, the secure flag and
			// the provider. MapTiles is left out on purpose, because its items are not
			// expressions.
			return base.GetExpressions().Concat(new[]
				{
					TileStyle, 
					UseSecureConnection,
					Provider,
				});
		}

		/// <summary>
		/// Defines the default values for <see cref="MapTileLayer"/>
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Defines the default map tile style.
			/// </summary>
			public const string TileStyle = "Road";

			/// <summary>
			/// Defines the default secure connection setting to the map provider.
			/// </summary>
			public const string UseSecureConnection = "False";

			/// <summary>
			/// Defines the default map tile provider.
			/// </summary>
			public const string TileProvider = "Bing";
		}

		/// <summary>
		/// Defines the map tile style for map tile layer at run time.
		/// </summary>
		public enum MapTileStyle
		{
			/// <summary>
			/// Specifies a roadmap.
			/// </summary>
			Road = 0,

			/// <summary>
			/// Specifices an aerial map.
			/// </summary>
			Aerial = 1,

			/// <summary>
			/// Specifies a map that is a combination of an aerial map with a roadmap as a transparency that is overlaid.
			/// </summary>
			Hybrid = 2,
		}
	}
}
