/*
 * Pairs a geographic shape with an expression evaluator scope and a flag telling whether the item
 * is data-bound. All three values are set only in the constructors.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SpatialData
	{
		/// <summary>
		/// Items built through this overload are never data-bound.
		/// </summary>
		public SpatialData(GeoShape shape, IExpressionEvaluatorService scope) : this(shape, scope, false)
		{
		}

		public SpatialData(GeoShape shape, IExpressionEvaluatorService scope, bool isDataBound)
		{
			Shape = shape;
			Scope = scope;
			IsDataBound = isDataBound;
		}

		public GeoShape Shape { get; private set; }

		public IExpressionEvaluatorService Scope { get; private set; }

		public bool IsDataBound { get; private set; }
	}
}
