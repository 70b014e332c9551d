using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;

namespace GrapeCity.QuaveRen.Rendering
{
	/// <summary>
	/// Represents a non-rectangular shape. Wraps <see cref="Region"/>.
	/// </summary>
	internal sealed class RegionEx
	{
		#region Fields

		private readonly Region region;
		#endregion

		#region Constructors and finalization

		/// <summary>
		/// Creates an instance of <see cref="RegionEx"/> and initializes it to an empty interior.
		/// </summary>
		/// <returns>The instance of <see cref="RegionEx"/>.</returns>
		public static RegionEx CreateRegion()
		{
			return new RegionEx();
		}

		/// <summary>
		/// Creates an instance of <see cref="RegionEx"/> from the specified path.
		/// </summary>
		/// <param name="fromPath">The path from which to create the new region.</param>
		/// <returns>The instance of <see cref="RegionEx"/> created from the specified path.</returns>
		public static RegionEx CreateRegion(IPathEx fromPath)
		{
			// After RaiseException returns, construction still continues, and the constructor
			// asserts again on the same null path.
			if (fromPath == null)
				Diagnostics.DiagContext.RaiseException("Invalid path", new System.ArgumentNullException(nameof(fromPath)));
			return new RegionEx(fromPath);
		}

		/// <summary>
		/// Creates an instance of <see cref="RegionEx"/> from the specified <see cref="RectangleF"/>.
		/// </summary>
		/// <param name="rect">The <see cref="RectangleF"/> struct from which to create the new region.</param>
		/// <returns>The instance of <see cref="RegionEx"/> created from the specified <see cref="RectangleF"/>.</returns>
		public static RegionEx CreateRegion(RectangleF rect)
		{
			return new RegionEx(new Region(rect));
		}

		/// <summary>
		/// Creates an instance of <see cref="RegionEx"/> from the specified <see cref="System.Drawing.Region"/>.
		/// </summary>
		/// <param name="region">The <see cref="System.Drawing.Region"/> which specifies the interior of the new region.</param>
		/// <returns>The instance of <see cref="RegionEx"/> created from the specified <see cref="System.Drawing.Region"/>.</returns>
		/// <remarks>The new instance of <see cref="RegionEx"/> will share the interior with the specified region.</remarks>
		public static RegionEx CreateRegion(Region region)
		{
			// No copy is made, so a change made through either object, or disposing the Region,
			// affects both of them.
			return new RegionEx(region);
		}

		private RegionEx()
		{
			region = new Region();
		}

		private RegionEx(IPathEx path)
		{
			Diagnostics.DiagContext.Data.Assert(path != null, "Invalid path");
			// The region is built from the path's current outline, so later changes to that path
			// do not reach this region.
			region = new Region(path.Path);
		}

		private RegionEx(Region region)
		{
			this.region = region;
		}
		#endregion

		#region Properties
		internal Region Region
		{
			get { return region; }
		}
		#endregion

		#region Conversion

		/// <summary>
		/// Converts a <see cref="RegionEx"/> to a <see cref="System.Drawing.Region"/>.
		/// </summary>
		/// <param name="region">The <see cref="RegionEx"/> to convert.</param>
		/// <returns>The value of <paramref name="region"/>.</returns>
		/// <seealso cref="Region"/>
		public static implicit operator System.Drawing.Region(RegionEx region)
		{
			// The returned Region is this object's own instance and not a copy, so changes made
			// through it also change this region.
			Diagnostics.DiagContext.Data.Assert(region != null, "Invalid region");
			return region.Region;
		}
		#endregion

		#region Methods

		/// <summary>
		/// Transforms this region by the specified <see cref="Matrix"/> object.
		/// </summary>
		/// <param name="m">A <see cref="Matrix"/> object.</param>
		public void Transform(Matrix m)
		{
			region.Transform(m);
		}

		/// <summary>
		/// Offsets the coordinates of this region by the specified amounts.
		/// </summary>
		/// <param name="dx">The distance to translate the region horizontally.</param>
		/// <param name="dy">The distance to translate the region vertically.</param>
		public void Translate(float dx, float dy)
		{
			region.Translate(dx, dy);

		}

		/// <summary>
		/// Updates this region to the union of itself and the specified <see cref="PathEx"/> object.
		/// The method does not close the path.
		/// </summary>
		/// <param name="path">The <see cref="PathEx"/> object to be unioned.</param>
		public void Union(PathEx path)
		{
			// The path is converted to its GraphicsPath before it is unioned, while the internal
			// overload for IPathEx uses the Path property.
			region.Union((GraphicsPath)path);
		}

		internal void Union(IPathEx path)
		{
			region.Union(path.Path);
		}

		/// <summary>
		/// Gets a rectangle that bounds this region on the drawing surface of a <see cref="Graphics"/> object.
		/// </summary>
		/// <remarks>The return value is the smallest rectangle that completely bounds this region. Some regions that appear to have an
		/// intricate shape have simple, oval bounding rectangles.</remarks>
		public RectangleF GetBounds()
		{
			// Bounds are measured against the shared reference Graphics, so the result does not
			// depend on any particular output surface.
			return region.GetBounds(DataDynamics.QuaveRen.SafeGraphics.ReferenceGraphics);
		}

		/// <summary>
		/// Indicates whether the specified point is contained within this region.
		/// </summary>
		/// <param name="point">The <see cref="PointFEx"/> to test.</param>
		/// <returns>True if the specified point is contained within this region; otherwise, false.</returns>
		public bool IsVisible(PointFEx point)
		{
			return region.IsVisible(new PointF(point.X, point.Y));
		}

		/// <summary>
		/// Initializes this region to an empty interior.
		/// </summary>
		public void MakeEmpty()
		{
			region.MakeEmpty();
		}

		/// <summary>
		/// Creates an exact copy of this region.
		/// </summary>
		/// <returns>The <see cref="RegionEx"/> this method creates.</returns>
		public RegionEx Clone()
		{
			// Clone gives the new object its own independent Region, unlike the factory method
			// that wraps an existing Region and shares it.
			return new RegionEx(region.Clone());
		}

		#endregion
	}
}
