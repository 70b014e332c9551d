/*
 * Stores line strings in the base collection by casting them to GeoShape, and Lines casts them
 * back. Bounds covers every point of every line and is cached on first read.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	using System.Collections.Generic;
	using System.Linq;
	using GrapeCity.QuaveRen.Extensibility.Drawing;

	public sealed class GeoMultiLineString : GeoGeometryCollection
	{
		#region Fields (1) 

		private RectangleFEx? _bounds;
		#endregion Fields 

		#region Constructors (1) 

		public GeoMultiLineString(IEnumerable<GeoLineString> lines)
			: base(GeometryType.MultiLineString, lines.Cast<GeoShape>()) {}

		#endregion Constructors 

		#region Properties (2) 

		public IEnumerable<GeoLineString> Lines
		{
			get { return Shapes.Cast<GeoLineString>(); }
		}

		public override RectangleFEx Bounds
		{
			get
			{
				return _bounds ?? (_bounds = GetPointsBounds(Lines.SelectMany(x => x.Points))).Value;
			}
		}

		#endregion Properties 
	}
}
