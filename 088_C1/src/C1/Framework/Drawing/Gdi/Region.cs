#region using

using System;
using System.Drawing;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using C1.Framework.Mathematics;
using C1.Framework.Drawing.Gdi;
using C1.Framework.Drawing.Gdi.DeviceContexts;
using C1.Framework.Win;

#endregion // using

namespace C1.Framework.Drawing.Gdi
{
	// Represents an interior region of a graphics area.
	internal sealed class Region : GdiObject
	{
		// region combine modes
		private const int RgnAnd = 1;
		private const int RgnOr = 2;
		private const int RgnXor = 3;
		private const int RgnDiff = 4;
		private const int RgnCopy = 5;

		// GetRgnBox result for an empty region
		private const int NullRegion = 1;

		// creates an empty region object.
		public Region() : this(Rectangle.Empty)
		{
		}

		// Creates a rectangular region.
		public Region(Rectangle rectangle)
		{
			// An empty rectangle still yields a valid empty region handle, so a new Region always
			// owns a handle.
			IntPtr gdiObj = CreateRectRgn(rectangle);

			if (IntPtr.Zero == gdiObj)
			{
				throw new SystemErrorException();
			}
			Handle = gdiObj;
		}

		// Creates a region from the given region data.
		public Region(RegionData data)
		{
			if (null == data)
			{
				throw new ArgumentNullException();
			}

			// The buffer is pinned so the native call reads a fixed address; it is freed before
			// the result check so a failure does not leave it pinned.
			GCHandle pinnedArray = GCHandle.Alloc(data.Data, GCHandleType.Pinned);
			IntPtr pointer = pinnedArray.AddrOfPinnedObject();

			IntPtr gdiObj = NativeMethods.ExtCreateRegion(0, data.Data.Length, pointer);

			pinnedArray.Free();

			if (IntPtr.Zero == gdiObj)
			{
				throw new SystemErrorException();
			}
			Handle = gdiObj;
		}

		internal Region(IntPtr hRegion)
		{
			Handle = hRegion;
		}

		// Creates a rectangle region handle for internal use (using System.Drawing.Rectangle as the parameter).
		private IntPtr CreateRectRgn(Rectangle Rect)
		{
			IntPtr gdiObj = NativeMethods.CreateRectRgn(Rect.Left, Rect.Top, Rect.Right, Rect.Bottom);

			if (IntPtr.Zero == gdiObj)
			{
				throw new SystemErrorException();
			}
			return gdiObj;
		}

		//Gets a RegionData object that represents the information that describes this Region.
		public RegionData GetData()
		{
			// The first call with a null buffer only reports the byte count; the second fills the
			// buffer and must return that same count.
			int needed = NativeMethods.GetRegionData(Handle, 0, null);

			byte[] buffer = new byte[needed];

			if (needed != NativeMethods.GetRegionData(Handle, needed, buffer))
			{
				throw new OutOfMemoryException();
			}
			return new RegionData(buffer);
		}

		// return the bounding rectangle for a region, the region is an empty region then the return value is Rectangle.Empty
		public Rectangle GetBounds()
		{
			NativeTypes.NativeRect rect = new NativeTypes.NativeRect();
			int n = NativeMethods.GetRgnBox(Handle, ref rect);

			// GetRgnBox reports an empty region with this code, so its box coordinates are not
			// used.
			if (NullRegion == n)
			{
				return Rectangle.Empty;
			}
			return Rectangle.FromLTRB(rect.left, rect.top, rect.right, rect.bottom);
		}

		private void CombineRegionImpl(Rectangle rect, int combineMode)
		{
			// Copying a region onto itself changes nothing, so no temporary handle is created.
			if (combineMode == RgnCopy)
				return;

			// create a rectangular region
			// then call combine
			IntPtr hRegion = CreateRectRgn(rect);

			// The temporary handle must be deleted even when combining fails; the exception is
			// kept and rethrown after cleanup.
			System.Exception exception = null;
			try
			{
				CombineRegionImpl(hRegion, combineMode);
			}
			catch (System.Exception exp)
			{
				exception = exp;
			}
			finally
			{
				if (IntPtr.Zero != hRegion)
				{
					NativeMethods.DeleteObject(hRegion);
				}
			}

			if (null != exception)
				throw exception;
		}

		private void CombineRegionImpl(IntPtr hRegion, int combineMode)
		{
			if (combineMode == RgnCopy)
				return;

			// CombineRgn writes its result into Handle, which is also its first source, so every
			// combine updates this region in place.
			if (!this.Equals((object)hRegion) && 0 == NativeMethods.CombineRgn(Handle, Handle, hRegion, combineMode))
			{
				throw new SystemErrorException();
			}
		}

		//Combines this Region with the complement of the given rectangle.
		public void Complement(Rectangle rectangle)
		{
			// The rectangle becomes a temporary region whose part outside this region is kept.
			using (Region region = new Region(rectangle))
			{
				Complement(region);
			}
		}

		//Combines this Region with the complement of the Region that is passed in as the region parameter.

		// substutite With complement
		public void Complement(Region region)
		{
			IntPtr hThis = Handle;
			if (0 == NativeMethods.CombineRgn(hThis, region.Handle, hThis, RgnDiff))
			{
				throw new SystemErrorException();
			}
		}

		//Creates a new region that is the current region intersected with the given rectangle
		public void Intersect(Rectangle rectangle)
		{
			CombineRegionImpl(rectangle, RgnAnd);
		}

		// Intersect With Intersect
		public void Intersect(Region region)
		{
			CombineRegionImpl(region.Handle, RgnAnd);
		}

		//Updates this Region to the portion of itself that does not intersect with the given rectangle.
		public void Exclude(Rectangle rectangle)
		{
			CombineRegionImpl(rectangle, RgnDiff);
		}

		// Exclude With Diff
		public void Exclude(Region region)
		{
			CombineRegionImpl(region.Handle, RgnDiff);
		}

		//Updates this Region to the union of itself and the given rectangular structure
		public void Union(Rectangle rectangle)
		{
			CombineRegionImpl(rectangle, RgnOr);
		}

		public void Union(Region region)
		{
			CombineRegionImpl(region.Handle, RgnOr);
		}

		// Xor With Xor
		public void Xor(Rectangle rectangle)
		{
			CombineRegionImpl(rectangle, RgnXor);
		}

		public void Xor(Region region)
		{
			CombineRegionImpl(region.Handle, RgnXor);
		}

		//Determines whether the specified point is contained within this Region.
		public bool IsVisible(Point point)
		{
			return NativeMethods.PtInRegion(Handle, point.X, point.Y);
		}

		//Determines whether any part of the specified rectangle is contained within this Region.
		public bool IsVisible(Rectangle rectangle)
		{
			NativeTypes.NativeRect rect = new NativeTypes.NativeRect(rectangle);

			return NativeMethods.RectInRegion(Handle, ref rect);
		}

		//Tests whether this Region has an empty interior.
		public bool IsEmpty()
		{
			// This relies on GetBounds returning Rectangle.Empty for a region with no area.
			return GetBounds() == Rectangle.Empty;
		}

		//Initializes the region to an empty region.
		public void MakeEmpty()
		{
			// Setting Handle through the protected setter also clears the transform matrix.
			Handle = CreateRectRgn(Rectangle.Empty);
		}

		//Offsets the coordinates of this region by the specified amounts.
		public void Translate(int dx, int dy)
		{
			if (0 == NativeMethods.OffsetRgn(Handle, dx, dy))
			{
				throw new SystemErrorException();
			}
		}

		//Tests whether the specified Region is identical to this Region.
		public bool Equals(Region region)
		{
			if (null == region)
			{
				// A null argument throws NullReferenceException here rather than
				// ArgumentNullException.
				throw new NullReferenceException();
			}
			return NativeMethods.EqualRgn(region.Handle, Handle);
		}

		//Clone this instance.
		public override object Clone()
		{
			// A new 0x0 region receives a copy of this one, so the clone owns a separate handle.
			IntPtr dest = NativeMethods.CreateRectRgn(0, 0, 0, 0);
			NativeMethods.CombineRgn(dest, Handle, IntPtr.Zero, RgnCopy);
			return new Region(dest);
		}
		
		// the following transform matrix is applied inversely to the region when its handle is requested.
		private C1.Framework.Drawing.Gdi.TransformMatrix _matrix;

		// gets or sets the transform matrix.
		internal C1.Framework.Drawing.Gdi.TransformMatrix 
			Transform
		{
			get
			{
				return _matrix;
			}
			set
			{
				_matrix = value;
			}
		}

		//Gets the handle to this Region in the Windows Graphics Device Interface (GDI).
		
		public override IntPtr Handle
		{
			get
			{
				if (_matrix != null)
				{
					// The comparison with Unit is by reference, and Unit returns a new instance
					// each time, so it is never equal and the identity branch below is not
					// reached.
					if (_matrix != C1.Framework.Drawing.Gdi.TransformMatrix.Unit)
					{
						// The matrix is cleared before the scan, so Scan reads the raw handle.
						C1.Framework.Drawing.Gdi.TransformMatrix matrix = _matrix;
						_matrix = null;
						Rectangle[] rects = Region.Scan(this);

						// MakeEmpty releases the current handle through the Handle setter, and
						// the loop below uses the local copy of the matrix.
						this.MakeEmpty();

						foreach (Rectangle rect in rects)
						{
							// Each scan rectangle becomes a four-corner polygon so that a rotation
							// or shear can move it off the axes.
							Point[] points = new Point[4];
							points[0] = rect.Location;
							points[1] = new Point(rect.Left, rect.Bottom);
							points[2] = new Point(rect.Right, rect.Bottom);
							points[3] = new Point(rect.Right, rect.Top);
							for (int i = 0; i < 4; i++)
							{
								Coordinate coor = points[i];	
								// Inverse-transformed coordinates are truncated toward zero when
								// converted back to Point.
								points[i] = (Point)matrix.InverseTransform(coor);
							}
							using (Region region = CreatePolygonRegion(points))
							{
								this.Union(region);
							}
						}
					}
					else
						_matrix = null;
				}
				return base.Handle;
			}
			protected set
			{
				_matrix = null;
				base.Handle = value;
			}
		}

		/// <summary>
		/// This returns the handle as stored, without applying the pending matrix.
		/// </summary>
		internal IntPtr RawHandle
		{
			get
			{
				return base.Handle;
			}
		}

		//Obtains a rectangle array that represents the entire region.
		public static Rectangle[] Scan(Region region)
		{
			if (null == region)
			{
				throw new ArgumentNullException();
			}

			RegionData data = region.GetData();
			GCHandle pinnedArray = GCHandle.Alloc(data.Data, GCHandleType.Pinned);
			NativeTypes.RGNDATAHEADER regionHeader = new NativeTypes.RGNDATAHEADER();

			IntPtr pointer = pinnedArray.AddrOfPinnedObject();
			regionHeader = (NativeTypes.RGNDATAHEADER)Marshal.PtrToStructure(pointer, regionHeader.GetType());

			Rectangle[] rects = new Rectangle[regionHeader.nCount];

			// Rectangle entries follow the header directly in the region data buffer.
			IntPtr sum = new IntPtr((long)pointer + Marshal.SizeOf(regionHeader));
			for (int i = 0; i < regionHeader.nCount; i++)
			{
				NativeTypes.NativeRect rect = new NativeTypes.NativeRect();
				rect = (NativeTypes.NativeRect)Marshal.PtrToStructure(sum, rect.GetType());
				// GDI rectangles are stored as left, top, right, bottom; this converts them to
				// width and height.
				rects[i] = new Rectangle(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);
				sum = new IntPtr((long)sum + (long)Marshal.SizeOf(typeof(NativeTypes.NativeRect)));
			}

			pinnedArray.Free();

			return rects;
		}

		// Converts a GDI+ Region to a Region C1.Framework.Drawing.Gdi.
		public static Region FromGdiplusRegion(System.Drawing.Region gdiplusRegion)
		{
			if (null == gdiplusRegion)
			{
				throw new ArgumentNullException();
			}

			using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
			{
				using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
				{
					// A 1x1 bitmap supplies the Graphics object that GetHrgn needs; the returned
					// handle is owned by the new Region.
					return new Region(gdiplusRegion.GetHrgn(graphics));
				}
			}
		}

		// Converts a C1.Framework.Drawing.Gdi.Region to a GDI+ Region.
		public static System.Drawing.Region ToGdiplusRegion(Region region)
		{
			if (null == region)
			{
				throw new ArgumentNullException();
			}

			// FromHrgn receives the handle after the Handle getter has applied any pending
			// transform.
			return System.Drawing.Region.FromHrgn(region.Handle);
		}

		// Creates a region bounded by a rounded rectangle (Rounded Rectangle Region Without AntiAlias)
		public static Region CreateRoundedRectangleRegion(Rectangle rectangle, int ellipseWidth, int ellipseHeight)
		{
			IntPtr hRegion = NativeMethods.CreateRoundRectRgn(rectangle.X, rectangle.Y
				, rectangle.Right, rectangle.Bottom, ellipseWidth, ellipseHeight);

			if (IntPtr.Zero == hRegion)
			{
				throw new SystemErrorException();
			}

			return new Region(hRegion);
		}

		// Creates a region bounded by a oval.
		public static Region CreateEllipseRegion(Rectangle rectangle)
		{
			NativeTypes.NativeRect rct = new NativeTypes.NativeRect(rectangle);

			IntPtr hRegion = NativeMethods.CreateEllipticRgnIndirect(ref rct);

			if (IntPtr.Zero == hRegion)
			{
				throw new SystemErrorException();
			}

			return new Region(hRegion);
		}

		// Creates a region bounded by an arc and two radii.
		public static Region CreatePieRegion(Rectangle rectangle, float startAngle, float sweepAngle)
		{
			return CreatePieImpl(rectangle, startAngle, sweepAngle, true);
		}

		/// <summary>
		/// Calculate and draw the pie or arc
		/// </summary>
		/// <param name="rectangle">the bounding rectangle of the ellipse</param>
		/// <param name="startAngle">the start angle of arc</param>
		/// <param name="sweepAngle">the sweep angle of arc</param>
		/// <param name="drawPie">bool variable in [draw pie] or [draw arc] </param>
		private static Region CreatePieImpl(Rectangle rectangle, float startAngle, float sweepAngle, bool drawPie)
		{
			C1.Framework.Drawing.Gdi.Region region = CreateEllipseRegion(rectangle);

			// Angles are given in degrees and used in radians from here on.
			startAngle = (float)(startAngle * Math.PI / 180.0);
			sweepAngle = (float)(sweepAngle * Math.PI / 180.0);

			float PI2 = (float)(Math.PI * 2);

			// A full turn or more is the whole ellipse, so no clipping polygon is needed.
			if (Math.Abs(sweepAngle) >= PI2)
			{
				return region;
			}

			startAngle %= PI2;

			if (startAngle < 0)
			{
				startAngle += PI2;
			}

			// Example: start 350 degrees and sweep 30 gives an end of 20 degrees after the wrap.
			float endAngle = (startAngle + sweepAngle) % PI2;

			if (endAngle < 0)
			{
				endAngle += PI2;
			}

			// Move First Point
			List<PointF> pointList = new List<PointF>();

			// a and b are the ellipse half-width and half-height, so the box corners lie at center
			// plus or minus a and b.
			float a = rectangle.Width / 2f;
			float b = rectangle.Height / 2f;
			PointF center = new PointF(rectangle.X + a, rectangle.Y + b);

			if (drawPie)
			{
				pointList.Add(center);
			}

			// Start, Base, End
			PointF[] baseP = new PointF[]
			{
				PointF.Empty,
				new PointF(center.X + a, center.Y + b),
				PointF.Empty,		// Empty Value
				new PointF(center.X - a, center.Y + b),
				PointF.Empty,		// Empty Value
				new PointF(center.X - a, center.Y - b),
				PointF.Empty,		// Empty Value
				new PointF(center.X + a, center.Y - b)
			};

			// Even area indexes are the four box edges and odd indexes are the exact corner
			// angles, in the order right, bottom, left, top.
			int startArea = GetAreaIndex(rectangle, startAngle);
			int endArea = GetAreaIndex(rectangle, endAngle);

			// Move Start, Sweep
			if (sweepAngle < 0)
			{
				int swap = startArea;
				startArea = endArea;
				endArea = swap;

				float tmp = startAngle;
				startAngle = endAngle;
				endAngle = tmp;
			}

			switch (startArea)
			{
				case 0:
					// On the right edge y = a * tan(angle); the other edges use the matching
					// tangent or cotangent, which puts the point where the ray meets the box.
					pointList.Add(new PointF(
						center.X + a, center.Y + (float)Math.Tan(startAngle) * a));
					break;
				case 2:
					pointList.Add(new PointF(
						center.X + (float)(Math.Cos(startAngle) / Math.Sin(startAngle)) * b, center.Y + b));
					break;
				case 4:
					pointList.Add(new PointF(
						center.X - a, center.Y - (float)Math.Tan(startAngle) * a));
					break;
				case 6:
					pointList.Add(new PointF(
						center.X - (float)(Math.Cos(startAngle) / Math.Sin(startAngle)) * b, center.Y - b));
					break;
			}

			// Base
			if (startArea == endArea)
			{
				// With both ends on the same edge, a short sweep adds only that slot's corner,
				// while a long one walks all the way round.
				if (Math.Abs(sweepAngle) < (float)Math.PI)
				{
					if (startArea % 2 != 0)
					{
						pointList.Add(baseP[startArea]);
					}
				}
				else
				{
					for (int i = startArea; i < baseP.Length; i++)
					{
						if (i % 2 != 0)
						{
							pointList.Add(baseP[i]);
						}
					}
					for (int i = 0; i < endArea; i++)
					{
						if (i % 2 != 0)
						{
							pointList.Add(baseP[i]);
						}
					}
				}
			}
			else if (startArea < endArea)
			{
				for (int i = startArea; i <= endArea; i++)
				{
					if (i % 2 != 0)
					{
						pointList.Add(baseP[i]);
					}
				}
			}
			else
			{
				for (int i = startArea; i < baseP.Length; i++)
				{
					if (i % 2 != 0)
					{
						pointList.Add(baseP[i]);
					}
				}
				for (int i = 0; i <= endArea; i++)
				{
					if (i % 2 != 0)
					{
						pointList.Add(baseP[i]);
					}
				}
			}

			// End
			switch (endArea)
			{
				case 0:
					pointList.Add(new PointF(
						center.X + a, center.Y + (float)Math.Tan(endAngle) * a));
					break;
				case 2:
					pointList.Add(new PointF(
						center.X + (float)(Math.Cos(endAngle) / Math.Sin(endAngle)) * b, center.Y + b));
					break;
				case 4:
					pointList.Add(new PointF(
						center.X - a, center.Y - (float)Math.Tan(endAngle) * a));
					break;
				case 6:
					pointList.Add(new PointF(
						center.X - (float)(Math.Cos(endAngle) / Math.Sin(endAngle)) * b, center.Y - b));
					break;
			}

			Point[] allPoint = new Point[pointList.Count];
			for (int i = 0; i < pointList.Count; i++)
			{
				// Points are truncated to whole pixels, so the clip can be up to one pixel off the
				// exact arc.
				allPoint[i] = new Point((int)pointList[i].X, (int)pointList[i].Y);
			}

			// Follow as GDI Pie.
			using (Region slanRegion = CreatePolygonRegion(allPoint, Framework.Drawing.Gdi.DeviceContexts.PolyFillMode.Alternate))
			{
				region.Intersect(slanRegion);
			}

			return region;
		}

		/// <summary>
		/// Find Current Index
		/// </summary>
		private static int GetAreaIndex(Rectangle rectangle, float angle)
		{
			float PI2 = (float)(Math.PI * 2);
			float PI = (float)Math.PI;
			angle %= PI2;
			if (angle < 0)
			{
				angle += PI2;
			}

			float a = rectangle.Width / 2f;
			float b = rectangle.Height / 2f;

			// alpha is the angle of the box corner from the center; a zero width gives 0, so every
			// angle falls in the later areas.
			float alpha = a == 0 ? 0 : (float)Math.Atan(b / a);

			if (angle < alpha)
			{
				return 0;
			}
			else if (angle == alpha)
			{
				return 1;
			}
			else if (angle > alpha && angle < PI - alpha)
			{
				return 2;
			}
			else if (angle == PI - alpha)
			{
				return 3;
			}
			else if (angle > PI - alpha && angle < PI + alpha)
			{
				return 4;
			}
			else if (angle == PI + alpha)
			{
				return 5;
			}
			else if (angle > PI + alpha && angle < PI2 - alpha)
			{
				return 6;
			}
			else if (angle == PI2 - alpha)
			{
				return 7;
			}
			// Angles at or past 2*pi - alpha wrap back to the right edge.
			return 0;
		}

		// Draw Chord
		public static Region CreateChordRegion(Rectangle rectangle, float startAngle, float sweepAngle)
		{
			return CreatePieImpl(rectangle, startAngle, sweepAngle, false);
		}

		//Creates a region bounded by a closed curve connected by line segments defined by an array of points.
		public static Region CreatePolygonRegion(Point[] polygonPoints)
		{
			// Winding fills self-intersecting outlines fully; the pie code passes Alternate
			// instead.
			return CreatePolygonRegion(polygonPoints, PolyFillMode.Winding);
		}

		// Creates a region bound by an array of points and points count.
		public static Region CreatePolygonRegion(Point[] polygonPoints, 
			C1.Framework.Drawing.Gdi.DeviceContexts.PolyFillMode polyFillMode)
		{
			return new Region(CreatePolygonHandle(polygonPoints, polyFillMode));
		}

		// Creates a polygon region handle from the given points.
		internal static IntPtr CreatePolygonHandle(Point[] polygonPoints,
			PolyFillMode polyFillMode)
		{
			// Points are copied into the native point layout before calling CreatePolygonRgn.
			NativeTypes.NativePoint[] pts = new NativeTypes.NativePoint[polygonPoints.Length];
			for (int i = 0; i < polygonPoints.Length; i++)
			{
				pts[i] = new NativeTypes.NativePoint(polygonPoints[i].X, polygonPoints[i].Y);
			}

			IntPtr gdiObj = NativeMethods.CreatePolygonRgn(pts, pts.Length,
										   (int)polyFillMode);
			if (IntPtr.Zero == gdiObj)
			{
				throw new SystemErrorException();
			}
			return gdiObj;

		}
	}
}
