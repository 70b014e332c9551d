/*
 * Creates the projection for a map from its config and collects the GeoJSON features. The
 * constructor gets a projection from the plugin named by option.projection and applies center,
 * zoom, translate and rotate only where the option supplies them. It parses the features last,
 * after those settings are in place. Each feature receives the shared projection instance.
 */
using DataVisualization.Map.options;
using DataVisualization.Map.plugins;
using System.Collections.Generic;

namespace DataVisualization.Map.models
{
	class _GeographicalSource
	{
		IProjection ___projection;
		List<_Feature> ___features = new List<_Feature>();
		IMapConfigOption ___option;

		public _GeographicalSource(IMapConfigOption option)
		{
			___features = new List<_Feature>();
			___projection = Map.plugins.Utils.projectionPlugin(option.projection.ToString()).create();
			___option = option;

			if ( option.center.HasValue )
				___projection.center(option.center.Value.X, option.center.Value.Y);

			if ( !double.IsNaN( option.zoom ))
				___projection.zoom= option.zoom;

			if (option.translate.HasValue)
				___projection.translate(option.translate.Value.X, option.translate.Value.Y);

			if ( option.rotate.HasValue) 
                ___projection.rotate(option.rotate.Value.X, option.rotate.Value.Y, 0);

			___analyseGeoData(option.geojson);
		}

		/// <summary>
		/// Null when the plugin's projection does not derive from BaseProjection.
		/// </summary>
		public BaseProjection projection
		{
			get
			{
				return ___projection as BaseProjection;
			}
		}

		public IMapConfigOption option
		{
			get
			{
				return ___option;
			}
		}

		public List<_Feature> _features()
		{
			return ___features;
		}


		void ___analyseGeoData(_GeoModelOption geodata)
		{
			// Resets the bounding box so that the bounds start empty for this geo data.
			___projection.begin();

			var geoType = geodata.type;

			___features = new List<_Feature>();

			// Only FeatureCollection produces features. Any other type leaves the list empty.
			switch (geoType)
			{
				case GeoType.FeatureCollection:
					foreach (var val in geodata.features)
					{
						var feature = new _Feature();
						feature.___projection = ___projection;
						feature._parseFeature(val);

						___features .Add(feature);
					}
					break;
			}
		}
	}
}
