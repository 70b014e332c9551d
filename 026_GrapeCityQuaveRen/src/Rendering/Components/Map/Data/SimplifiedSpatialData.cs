/*
 * Builds a simplified copy of another provider's shapes, controlled by a non-negative ratio. Lazy
 * defers the work until Data is first read and then caches the result, so later reads reuse the
 * same collection. Items whose simplified shape is empty are dropped. Point items keep their
 * templates through a private subclass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class SimplifiedSpatialData : ISpatialDataProvider
	{
		private readonly Lazy<IItemCollection<SpatialData>> _data;

		public SimplifiedSpatialData(ISpatialDataProvider source, double ratio)
		{
			if (source == null)
				throw new ArgumentNullException(nameof(source));

			if (ratio < 0)
				throw new ArgumentOutOfRangeException(nameof(ratio), "It should be greater than or equal to 0.");

			// The arguments are checked at once, but the source's Data is only enumerated when the
			// lazy value is first requested.
			_data = new Lazy<IItemCollection<SpatialData>>(() => Process(source, ratio).ToLazyItemCollection());
		}

		public IEnumerable<SpatialData> Data => _data.Value;

		private static IEnumerable<SpatialData> Process(ISpatialDataProvider source, double ratio)
		{
			var simplifier = new LineSimplifier(ratio);
			return source.Data
				.Select(spatialData => new { spatialData, newShape = simplifier.Process(spatialData.Shape) })
				.Where(pair => !pair.newShape.IsEmpty)
				.Select(pair => pair.spatialData is IMapPointData
					? new TemplatedSpatialData(pair.spatialData, pair.newShape)
					: new SpatialData(pair.newShape, pair.spatialData.Scope, pair.spatialData.IsDataBound));
		}

		private class TemplatedSpatialData : SpatialData, IMapPointData
		{
			public TemplatedSpatialData(SpatialData data, GeoShape shape) : base(shape, data.Scope, data.IsDataBound)
			{
				// This check repeats the caller's IMapPointData test; if it failed, both templates
				// would stay null.
				if (data is IMapPointData templated)
				{
					Template = templated.Template;
					MarkerTemplate = templated.MarkerTemplate;
				}
			}

			public MapSpatialElementTemplate Template { get; private set; }

			public MapSpatialElementTemplate MarkerTemplate { get; private set; }
		}
	}
}
