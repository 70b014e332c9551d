/*
 * Builds WPF 3D meshes for chart solids: a pie wedge, a pie wedge with a hole, a torus segment and
 * a block whose top follows a spline. Each type derives from FrameworkElement3D, keeps its
 * constructor arguments in fields and turns them into a GeometryModel3D with its Material in
 * CreateModel. The three round types also build a rotation about Z by the wedge's mid angle and
 * its inverse, and add them to the base TransformCenter result in TransformCenter and
 * TransformCenterBack. Their static CreateMesh methods append vertices that are never shared and
 * then index them in order, so every three positions make one triangle. Angles are in degrees and
 * are multiplied by Consts.AnglesToRadians before Math.Cos and Math.Sin.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo {
	/// <summary>
	/// A wedge cut from a cylinder around _piecenter, spanning _height evenly below and above the
	/// centre's Z.
	/// </summary>
	internal class Pie3DElement : FrameworkElement3D {
		public Pie3DElement(Point3D center, double radius, double height, double start, double sweep, Material mat) {
			_piecenter = center;
			_radius = radius;
			_height = height;
			_start = start;
			_sweep = sweep;
			Material = mat;

			// add element's rotation due to start
			var a = _start + 0.5 * _sweep;
			// a is the wedge's mid angle: start 30 and sweep 60 give a = 60, so _transform turns
			// by -60 degrees about Z and _transformBack by +60, and the two cancel.
			_transform = new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(0, 0, 1), -a));
			_transformBack = new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(0, 0, 1), a));
		}

		/// <summary>
		/// Transform3DGroup applies its children in order, so the base result comes first and the
		/// turn by minus the mid angle second.
		/// </summary>
		protected override Transform3D TransformCenter(double sx, double sy, double sz) {
			return new Transform3DGroup {
				Children = {
					base.TransformCenter(sx, sy, sz),
					_transform
				}
			};
		}

		/// <summary>
		/// The order is reversed from TransformCenter: _transformBack comes first, then the base
		/// transform.
		/// </summary>
		protected override Transform3D TransformCenterBack(double sx, double sy, double sz) {
			return new Transform3DGroup {
				Children = {
					_transformBack,
					base.TransformCenter(sx, sy, sz)
				}
			};
		}

		// creates htree-dimentional pie. start and sweep is in degrees
		protected override GeometryModel3D CreateModel() {
			var mesh = CreateMesh(_piecenter, _radius, _height, _start, _sweep);
			return new GeometryModel3D(mesh, Material);
		}

		public static MeshGeometry3D CreateMesh(Point3D piecenter, double radius, double height, double start,
			double sweep) {
			var mesh = new MeshGeometry3D();

			// number of facets in circle
			var n = (int)Math.Round(Math.Abs(sweep) / 360 * _nparts);
			// n counts boundary angles, about _nparts per full turn: sweep 90 gives round(45.0) =
			// 45 angles and 44 facets. Sweep 2 gives round(1.0) = 1, which is raised to 2 so that
			// n - 1 is never 0 and there is at least one facet.
			if (n < 2)
				n = 2;
			// n angles bound n - 1 steps, so the last angle falls exactly on start + sweep. A
			// negative sweep keeps its sign here and steps clockwise; a zero sweep gives da 0 and
			// a wedge with no area.
			var da = sweep / (n - 1);

			var h = 0.5 * height;
			var a = start;
			for (var i = 0; i < n - 1; i++) {
				// rectangular in XY plane
				var a1 = (a + da * i) * Consts.AnglesToRadians;
				// c1 and c2 are the rim points at the two edges of this facet; both are offset
				// from the centre only in X and Y.
				var xc1 = piecenter.X + radius * Math.Cos(a1);
				var yc1 = piecenter.Y + radius * Math.Sin(a1);

				var a2 = (a + da * (i + 1)) * Consts.AnglesToRadians;
				var xc2 = piecenter.X + radius * Math.Cos(a2);
				var yc2 = piecenter.Y + radius * Math.Sin(a2);

				// convex
				mesh.Positions.Add(new Point3D(piecenter.X, piecenter.Y, piecenter.Z - h));
				// Together with the line above, the bottom triangle runs centre, c2, c1, the
				// opposite winding to the top triangle. For a positive sweep the bottom then faces
				// -Z and the top faces +Z.
				mesh.Positions.Add(new Point3D(xc2, yc2, piecenter.Z - h));
				mesh.Positions.Add(new Point3D(xc1, yc1, piecenter.Z - h));

				mesh.Positions.Add(new Point3D(piecenter.X, piecenter.Y, piecenter.Z + h));
				mesh.Positions.Add(new Point3D(xc1, yc1, piecenter.Z + h));
				mesh.Positions.Add(new Point3D(xc2, yc2, piecenter.Z + h));

				// side facets - two triangles
				mesh.Positions.Add(new Point3D(xc1, yc1, piecenter.Z - h));
				// Outer wall quad for this facet, split into the triangles (c1 low, c2 low, c2
				// high) and (c1 low, c2 high, c1 high).
				mesh.Positions.Add(new Point3D(xc2, yc2, piecenter.Z - h));
				mesh.Positions.Add(new Point3D(xc2, yc2, piecenter.Z + h));

				mesh.Positions.Add(new Point3D(xc1, yc1, piecenter.Z - h));
				mesh.Positions.Add(new Point3D(xc2, yc2, piecenter.Z + h));
				mesh.Positions.Add(new Point3D(xc1, yc1, piecenter.Z + h));

				// The flat radial ends are added only once: the start side on the first facet, the
				// end side on the last. When n is 2 the loop runs once and that single facet gets
				// both sides.
				if (i == 0) {
					// add first side
					mesh.Positions.Add(new Point3D(xc1, yc1, piecenter.Z - h));
					// The start face is a rectangle from the rim point c1 to the axis, between
					// both heights.
					mesh.Positions.Add(new Point3D(xc1, yc1, piecenter.Z + h));
					mesh.Positions.Add(new Point3D(piecenter.X, piecenter.Y, piecenter.Z - h));

					mesh.Positions.Add(new Point3D(xc1, yc1, piecenter.Z + h));
					mesh.Positions.Add(new Point3D(piecenter.X, piecenter.Y, piecenter.Z + h));
					mesh.Positions.Add(new Point3D(piecenter.X, piecenter.Y, piecenter.Z - h));
				}
				if (i == n - 2) {
					// add last side
					mesh.Positions.Add(new Point3D(xc2, yc2, piecenter.Z - h));
					// The end face at c2 uses the opposite winding to the start face, so the two
					// flat ends face away from each other.
					mesh.Positions.Add(new Point3D(piecenter.X, piecenter.Y, piecenter.Z - h));
					mesh.Positions.Add(new Point3D(xc2, yc2, piecenter.Z + h));

					mesh.Positions.Add(new Point3D(xc2, yc2, piecenter.Z + h));
					mesh.Positions.Add(new Point3D(piecenter.X, piecenter.Y, piecenter.Z - h));
					mesh.Positions.Add(new Point3D(piecenter.X, piecenter.Y, piecenter.Z + h));
				}
			} // loop(i)

			// No Normals are added, so WPF works out normals itself. Each facet adds 12 positions
			// and each end adds 6, so sweep 90 gives 44*12 + 12 = 540 positions, which is 180
			// triangles.
			var nn = mesh.Positions.Count;
			for (var i = 0; i < nn; i++)
				mesh.TriangleIndices.Add(i);

			return mesh;
		} // end CreateMesh

		RotateTransform3D _transform;
		RotateTransform3D _transformBack;
		/// <summary>
		/// Facets per full 360 degrees, static and so the same for every pie.
		/// </summary>
		static int _nparts = 180;
		double _radius = 1;
		double _height = 1;
		double _start = 0;
		double _sweep = 0;
		Point3D _piecenter = new Point3D();
	} // end class Pie3DElement.

	/// <summary>
	/// An annular wedge: like Pie3DElement, but its flat faces stop at innerRadius instead of at
	/// the axis.
	/// </summary>
	internal class PieWithHole3D : FrameworkElement3D {
		public PieWithHole3D(Point3D center, double radius, double innerRadius, double height, double start, double sweep, Material mat) {
			_piecenter = center;
			_radius = radius;
			_innerRadius = innerRadius;
			_height = height;
			_start = start;
			_sweep = sweep;
			Material = mat;

			// add element's rotation due to start
			var a = _start + 0.5 * _sweep;
			_transform = new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(0, 0, 1), -a));
			_transformBack = new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(0, 0, 1), a));
		}

		protected override Transform3D TransformCenter(double sx, double sy, double sz) {
			return new Transform3DGroup {
				Children = {
					base.TransformCenter(sx, sy, sz),
					_transform
				}
			};
		}

		protected override Transform3D TransformCenterBack(double sx, double sy, double sz) {
			return new Transform3DGroup {
				Children = {
					_transformBack,
					base.TransformCenter(sx, sy, sz)
				}
			};
		}

		protected override GeometryModel3D CreateModel() {
			var mesh = CreateMesh(_piecenter, _radius, _innerRadius, _height, _start, _sweep);
			return new GeometryModel3D(mesh, Material);
		}

		public static MeshGeometry3D CreateMesh(Point3D piecenter, double radius, double innerRadius, double height,
			double start, double sweep) {
			var mesh = new MeshGeometry3D();

			// Same angle count as the pie: n boundary angles, at least 2, _nparts per full turn.
			var n = (int)Math.Round(Math.Abs(sweep) / 360 * _nparts);
			if (n < 2)
				n = 2;
			var da = sweep / (n - 1);

			var h = 0.5 * height;
			var a = start;
			for (var i = 0; i < n - 1; i++) {
				// rectangular in XY plane
				var a1 = (a + da * i) * Consts.AnglesToRadians;
				var xc1 = piecenter.X + radius * Math.Cos(a1);
				var yc1 = piecenter.Y + radius * Math.Sin(a1);

				// The inner rim point at the same angle as c1. An innerRadius of 0 puts the inner
				// points on the axis, which gives a pie shape with zero-area inner wall triangles.
				var xin1 = piecenter.X + innerRadius * Math.Cos(a1);
				var yin1 = piecenter.Y + innerRadius * Math.Sin(a1);

				var a2 = (a + da * (i + 1)) * Consts.AnglesToRadians;
				var xc2 = piecenter.X + radius * Math.Cos(a2);
				var yc2 = piecenter.Y + radius * Math.Sin(a2);

				var xin2 = piecenter.X + innerRadius * Math.Cos(a2);
				var yin2 = piecenter.Y + innerRadius * Math.Sin(a2);

				// bottom
				mesh.Positions.Add(new Point3D(xin1, yin1, piecenter.Z - h));
				// Together with the line above, the bottom ring segment is the quad in1, in2, c2,
				// c1, cut along the diagonal in1 to c2.
				mesh.Positions.Add(new Point3D(xc2, yc2, piecenter.Z - h));
				mesh.Positions.Add(new Point3D(xc1, yc1, piecenter.Z - h));

				mesh.Positions.Add(new Point3D(xin1, yin1, piecenter.Z - h));
				mesh.Positions.Add(new Point3D(xin2, yin2, piecenter.Z - h));
				mesh.Positions.Add(new Point3D(xc2, yc2, piecenter.Z - h));

				// top
				mesh.Positions.Add(new Point3D(xin1, yin1, piecenter.Z + h));
				mesh.Positions.Add(new Point3D(xc1, yc1, piecenter.Z + h));
				mesh.Positions.Add(new Point3D(xc2, yc2, piecenter.Z + h));

				mesh.Positions.Add(new Point3D(xin1, yin1, piecenter.Z + h));
				mesh.Positions.Add(new Point3D(xc2, yc2, piecenter.Z + h));
				mesh.Positions.Add(new Point3D(xin2, yin2, piecenter.Z + h));

				// radius1
				mesh.Positions.Add(new Point3D(xc1, yc1, piecenter.Z - h));
				// Outer wall, wound the same way as the pie's side facets.
				mesh.Positions.Add(new Point3D(xc2, yc2, piecenter.Z - h));
				mesh.Positions.Add(new Point3D(xc2, yc2, piecenter.Z + h));

				mesh.Positions.Add(new Point3D(xc1, yc1, piecenter.Z - h));
				mesh.Positions.Add(new Point3D(xc2, yc2, piecenter.Z + h));
				mesh.Positions.Add(new Point3D(xc1, yc1, piecenter.Z + h));

				// inner radius
				mesh.Positions.Add(new Point3D(xin1, yin1, piecenter.Z - h));
				// The inner wall is wound the opposite way to the outer wall, so it faces toward
				// the hole.
				mesh.Positions.Add(new Point3D(xin2, yin2, piecenter.Z + h));
				mesh.Positions.Add(new Point3D(xin2, yin2, piecenter.Z - h));

				mesh.Positions.Add(new Point3D(xin1, yin1, piecenter.Z - h));
				mesh.Positions.Add(new Point3D(xin1, yin1, piecenter.Z + h));
				mesh.Positions.Add(new Point3D(xin2, yin2, piecenter.Z + h));

				// As in the pie, when n is 2 the single facet gets both the start and the end
				// side.
				if (i == 0) {
					// add first side
					mesh.Positions.Add(new Point3D(xc1, yc1, piecenter.Z - h));
					// The start face spans only from the outer rim to the inner rim.
					mesh.Positions.Add(new Point3D(xc1, yc1, piecenter.Z + h));
					mesh.Positions.Add(new Point3D(xin1, yin1, piecenter.Z - h));

					mesh.Positions.Add(new Point3D(xc1, yc1, piecenter.Z + h));
					mesh.Positions.Add(new Point3D(xin1, yin1, piecenter.Z + h));
					mesh.Positions.Add(new Point3D(xin1, yin1, piecenter.Z - h));
				}
				if (i == n - 2) {
					// add last side
					mesh.Positions.Add(new Point3D(xc2, yc2, piecenter.Z - h));
					mesh.Positions.Add(new Point3D(xin2, yin2, piecenter.Z - h));
					mesh.Positions.Add(new Point3D(xc2, yc2, piecenter.Z + h));

					mesh.Positions.Add(new Point3D(xc2, yc2, piecenter.Z + h));
					mesh.Positions.Add(new Point3D(xin2, yin2, piecenter.Z - h));
					mesh.Positions.Add(new Point3D(xin2, yin2, piecenter.Z + h));
				}
			} // loop(i)

			// Each facet adds 24 positions and each end adds 6; all are indexed in order, with no
			// shared vertices.
			var nn = mesh.Positions.Count;
			for (var i = 0; i < nn; i++)
				mesh.TriangleIndices.Add(i);

			return mesh;
		} // end CreateMesh

		RotateTransform3D _transform;
		RotateTransform3D _transformBack;
		static int _nparts = 180;

		double _radius = 1;
		double _innerRadius = 1;
		double _height = 1;
		double _start = 0;
		double _sweep = 0;

		Point3D _piecenter = new Point3D();
	} // end class PieWithHole3D.

	/// <summary>
	/// Element that can be used for torus or its part creation with given radius and torus radius.
	/// </summary>
	internal class TorusSegment : FrameworkElement3D {
		/// <summary>
		/// torRadius is the tube radius, and radius is the distance from the centre to the tube's
		/// middle line.
		/// </summary>
		public TorusSegment(Point3D center, double radius, double torRadius, double start, double sweep, Material mat) {
			_piecenter = center;
			_radius = radius;
			_torRadius = torRadius;
			_start = start;
			_sweep = sweep;
			Material = mat;

			// add element's rotation due to start
			var a = _start + 0.5 * _sweep;
			// The same mid-angle rotation pair as the pie, so these segments turn the same way.
			_transform = new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(0, 0, 1), -a));
			_transformBack = new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(0, 0, 1), a));
		}

		protected override Transform3D TransformCenter(double sx, double sy, double sz) {
			return new Transform3DGroup {
				Children = {
					base.TransformCenter(sx, sy, sz),
					_transform
				}
			};
		}

		protected override Transform3D TransformCenterBack(double sx, double sy, double sz) {
			return new Transform3DGroup {
				Children = {
					_transformBack,
					base.TransformCenter(sx, sy, sz)
				}
			};
		}

		protected override GeometryModel3D CreateModel() {
			var mesh = CreateMesh(_piecenter, _radius, _torRadius, _start, _sweep);
			// Setting BackMaterial paints triangles seen from behind with the same material
			// instead of leaving them unrendered.
			return new GeometryModel3D(mesh, Material) {BackMaterial = Material};
		}

		/// <summary>
		/// Create the mesh for torus defined be center point, radius, tours radius and start and sweep
		/// angles witch define the part of the torus along its radius.
		/// </summary>
		/// <param name="center"></param>
		/// <param name="radius"></param>
		/// <param name="torRadius"></param>
		/// <param name="start"></param>
		/// <param name="sweep"></param>
		/// <returns></returns>
		public static MeshGeometry3D CreateMesh(Point3D center, double radius, double torRadius, double start,
			double sweep) {
			var mesh = new MeshGeometry3D();

			// With _nparts 60, sweep 360 gives n = 60 and 59 steps of about 6.1 degrees. The first
			// and last cross sections then coincide, and both still get caps.
			var n = (int)Math.Round(Math.Abs(sweep) / 360 * _nparts);
			if (n < 2)
				n = 2;
			var da = sweep / (n - 1);

			var a = start;
			for (var i = 0; i < n - 1; i++) {
				// for every two steps of big circle we define
				var a1 = (a + da * i) * Consts.AnglesToRadians;
				var a2 = (a + da * (i + 1)) * Consts.AnglesToRadians;

				// angle step for every small circle in the torus
				var d = 15.0;
				// The tube circle is walked in 24 steps of 15 degrees, ang = 0, 15, ... 345; the
				// last step ends at 360, which is the same point as 0.
				var ang = 0.0;
				while (ang < 360.0) {
					// two sides of the quadrant involved
					var a1Small = ang * Consts.AnglesToRadians;
					var a2Small = (ang + d) * Consts.AnglesToRadians;

					// In the names, the first digit picks the ring angle (a1 or a2) and the second
					// picks the tube angle. The distance from the axis is radius +
					// torRadius*cos(tube angle), and the height is torRadius*sin(tube angle).
					var xc11 = center.X + (radius + torRadius * Math.Cos(a1Small)) * Math.Cos(a1);
					var yc11 = center.Y + (radius + torRadius * Math.Cos(a1Small)) * Math.Sin(a1);
					var zc11 = center.Z + torRadius * Math.Sin(a1Small);

					var xc12 = center.X + (radius + torRadius * Math.Cos(a2Small)) * Math.Cos(a1);
					var yc12 = center.Y + (radius + torRadius * Math.Cos(a2Small)) * Math.Sin(a1);
					var zc12 = center.Z + torRadius * Math.Sin(a2Small);

					var xc21 = center.X + (radius + torRadius * Math.Cos(a1Small)) * Math.Cos(a2);
					var yc21 = center.Y + (radius + torRadius * Math.Cos(a1Small)) * Math.Sin(a2);
					// Z depends only on the tube angle, so points at the same tube angle on both
					// ring angles share it.
					var zc21 = zc11;

					var xc22 = center.X + (radius + torRadius * Math.Cos(a2Small)) * Math.Cos(a2);
					var yc22 = center.Y + (radius + torRadius * Math.Cos(a2Small)) * Math.Sin(a2);
					var zc22 = zc12;

					// Two triangles cover the patch between the two ring angles and the two tube
					// angles.
					mesh.Positions.Add(new Point3D(xc11, yc11, zc11));
					mesh.Positions.Add(new Point3D(xc12, yc12, zc12));
					mesh.Positions.Add(new Point3D(xc21, yc21, zc21));

					mesh.Positions.Add(new Point3D(xc12, yc12, zc12));
					mesh.Positions.Add(new Point3D(xc22, yc22, zc22));
					mesh.Positions.Add(new Point3D(xc21, yc21, zc21));

					// normals
					var p1 = new Point3D(center.X + radius * Math.Cos(a1), center.Y + radius * Math.Sin(a1), center.Z);
					// p1 and p2 are the tube's centre points at ring angles a1 and a2, on the
					// circle of radius around center.
					var p2 = new Point3D(center.X + radius * Math.Cos(a2), center.Y + radius * Math.Sin(a2), center.Z);

					// Each normal is the negated vector from the tube centre to its vertex. They
					// are added in the same order as the six positions above, which keeps Normals
					// and Positions the same length and aligned.
					mesh.Normals.Add(-Point3D.Subtract(new Point3D(xc11, yc11, zc11), p1));
					mesh.Normals.Add(-Point3D.Subtract(new Point3D(xc12, yc12, zc12), p1));
					mesh.Normals.Add(-Point3D.Subtract(new Point3D(xc21, yc21, zc21), p2));

					mesh.Normals.Add(-Point3D.Subtract(new Point3D(xc12, yc12, zc12), p1));
					mesh.Normals.Add(-Point3D.Subtract(new Point3D(xc22, yc22, zc22), p2));
					mesh.Normals.Add(-Point3D.Subtract(new Point3D(xc21, yc21, zc21), p2));

					// End caps are fans to the tube centre, one triangle per 15-degree step,
					// sharing the cross-product flat normal; with n == 2 the single step makes
					// both caps.
					if (i == 0) {
						// add first side
						var p11 = new Point3D(xc11, yc11, zc11);
						// The cap is a fan: one triangle from two neighbouring tube points to the
						// tube centre p1 for each 15-degree step, so 24 triangles close the start.
						var p21 = new Point3D(xc12, yc12, zc12);

						mesh.Positions.Add(p11);
						mesh.Positions.Add(p21);
						mesh.Positions.Add(p1);

						// normal
						var n1 = Vector3D.CrossProduct(Point3D.Subtract(p11, p1), Point3D.Subtract(p21, p1));

						mesh.Normals.Add(n1);
						mesh.Normals.Add(n1);
						mesh.Normals.Add(n1);
					}
					if (i == n - 2) {
						// add last side
						var p12 = new Point3D(xc21, yc21, zc21);
						// The end cap uses the a2 cross section and its centre p2.
						var p22 = new Point3D(xc22, yc22, zc22);

						mesh.Positions.Add(p12);
						mesh.Positions.Add(p22);
						mesh.Positions.Add(p2);

						// normal
						var n2 = Vector3D.CrossProduct(Point3D.Subtract(p12, p2), Point3D.Subtract(p22, p2));

						mesh.Normals.Add(n2);
						mesh.Normals.Add(n2);
						mesh.Normals.Add(n2);
					}

					ang += d;
				} // loop(ang)
			} // loop(i)

			// Each ring step adds 24*6 = 144 positions, and each cap adds 72; a full turn with n =
			// 60 gives 59*144 + 144 = 8640 positions.
			var nn = mesh.Positions.Count;
			for (var i = 0; i < nn; i++)
				mesh.TriangleIndices.Add(i);

			return mesh;
		}

		RotateTransform3D _transform;
		RotateTransform3D _transformBack;
		/// <summary>
		/// Ring steps per full turn; this count is separate from the pie classes' 180.
		/// </summary>
		static int _nparts = 60;
		double _radius = 1;
		double _torRadius = 1;
		double _start = 0;
		double _sweep = 0;
		Point3D _piecenter = new Point3D();
	} // end class TorusSegment.

	/// <summary>
	/// A block spanning _width in Z, from the baseline Y = _origin up to a top that follows the
	/// spline between _p1 and _p2.
	/// </summary>
	internal class AreaSplineBlock3D : FrameworkElement3D {
		public AreaSplineBlock3D(Point3D p1, Point3D p2, double width, double origin, Spline spline, int index, Material material) {
			// The endpoints are swapped when needed so that _p1 always has the smaller X, which
			// keeps dx in CreateModel from going negative.
			if (p1.X > p2.X) {
				_p1 = p2;
				_p2 = p1;
			} else {
				_p1 = p1;
				_p2 = p2;
			}
			_origin = origin;
			_width = width;
			Material = material;
			_spline = spline;
			_index = index;
		}

		protected override GeometryModel3D CreateModel() {
			var mesh = new MeshGeometry3D();
			// X is the midpoint and Y is the mean of the two heights and the baseline: heights 2
			// and 4 over origin 0 give Y = 2. Z comes from _p1.
			_center = new Point3D(0.5 * (_p1.X + _p2.X), (_p1.Y + _p2.Y + _origin) / 3, _p1.Z);

			// one side of block
			var a = 0.5 * _width;
			// Points 0 to 3 are the floor corners at the baseline, and 4 to 7 the corners at the
			// endpoint heights; these are used only for the floor and the two end walls.
			var points = new Point3D[] {
				new Point3D(_p1.X, _origin, _p1.Z - a),
				new Point3D(_p1.X, _origin, _p1.Z + a),
				new Point3D(_p2.X, _origin, _p2.Z + a),
				new Point3D(_p2.X, _origin, _p2.Z - a),

				new Point3D(_p1.X, _p1.Y, _p1.Z - a),
				new Point3D(_p1.X, _p1.Y, _p1.Z + a),
				new Point3D(_p2.X, _p2.Y, _p2.Z + a),
				new Point3D(_p2.X, _p2.Y, _p2.Z - a)
			};

			// i0 is the index of the first of the four new positions, so TriangleIndices address
			// them relative to it.
			var i0 = mesh.Positions.Count;
			mesh.Positions.Add(points[0]);
			mesh.Positions.Add(points[1]);
			mesh.Positions.Add(points[2]);
			mesh.Positions.Add(points[3]);

			mesh.TriangleIndices.Add(i0 + 0);
			mesh.TriangleIndices.Add(i0 + 2);
			mesh.TriangleIndices.Add(i0 + 1);

			mesh.TriangleIndices.Add(i0 + 0);
			mesh.TriangleIndices.Add(i0 + 3);
			mesh.TriangleIndices.Add(i0 + 2);

			i0 = mesh.Positions.Count;
			// The left end wall at _p1.X, from the baseline up to _p1.Y.
			mesh.Positions.Add(points[0]);
			mesh.Positions.Add(points[1]);
			mesh.Positions.Add(points[5]);
			mesh.Positions.Add(points[4]);

			mesh.TriangleIndices.Add(i0 + 0);
			mesh.TriangleIndices.Add(i0 + 1);
			mesh.TriangleIndices.Add(i0 + 2);

			mesh.TriangleIndices.Add(i0 + 0);
			mesh.TriangleIndices.Add(i0 + 2);
			mesh.TriangleIndices.Add(i0 + 3);

			i0 = mesh.Positions.Count;
			// The right end wall at _p2.X, wound as a mirror of the left one so that they face
			// opposite ways.
			mesh.Positions.Add(points[3]);
			mesh.Positions.Add(points[2]);
			mesh.Positions.Add(points[6]);
			mesh.Positions.Add(points[7]);

			mesh.TriangleIndices.Add(i0 + 0);
			mesh.TriangleIndices.Add(i0 + 2);
			mesh.TriangleIndices.Add(i0 + 1);

			mesh.TriangleIndices.Add(i0 + 0);
			mesh.TriangleIndices.Add(i0 + 3);
			mesh.TriangleIndices.Add(i0 + 2);

			// other sides
			var xn = _p1.X;
			var yn = _p1.Y;
			// For example, _p1.X 0 and _p2.X 5 give dx 0.5 over 10 strips. Equal X values give dx
			// 0, and the strips have no width.
			var dx = (_p2.X - _p1.X) / _nplanes;
			for (var i = 0; i < _nplanes; i++) {
				var xn1 = xn + dx;
				var yn1 = _spline.Interpolate(xn1, _index);
				points = new Point3D[] {
					new Point3D(xn, yn, _p1.Z - a),
					new Point3D(xn, yn, _p1.Z + a),
					new Point3D(xn1, yn1, _p2.Z + a),
					new Point3D(xn1, yn1, _p2.Z - a),

					new Point3D(xn, _origin, _p1.Z - a),
					new Point3D(xn, _origin, _p1.Z + a),
					new Point3D(xn1, _origin, _p2.Z + a),
					new Point3D(xn1, _origin, _p2.Z - a)
				};

				i0 = mesh.Positions.Count;
				// The top strip from (xn, yn) to (xn1, yn1), across the full depth.
				mesh.Positions.Add(points[0]);
				mesh.Positions.Add(points[1]);
				mesh.Positions.Add(points[2]);
				mesh.Positions.Add(points[3]);

				mesh.TriangleIndices.Add(i0 + 0);
				mesh.TriangleIndices.Add(i0 + 1);
				mesh.TriangleIndices.Add(i0 + 2);

				mesh.TriangleIndices.Add(i0 + 0);
				mesh.TriangleIndices.Add(i0 + 2);
				mesh.TriangleIndices.Add(i0 + 3);

				i0 = mesh.Positions.Count;
				// The front wall at Z + a, dropping from the top curve to the baseline for this
				// strip.
				mesh.Positions.Add(points[1]);
				mesh.Positions.Add(points[2]);
				mesh.Positions.Add(points[5]);
				mesh.Positions.Add(points[6]);

				mesh.TriangleIndices.Add(i0 + 0);
				mesh.TriangleIndices.Add(i0 + 2);
				mesh.TriangleIndices.Add(i0 + 3);

				mesh.TriangleIndices.Add(i0 + 0);
				mesh.TriangleIndices.Add(i0 + 3);
				mesh.TriangleIndices.Add(i0 + 1);

				// back face
				i0 = mesh.Positions.Count;
				// The back wall at Z - a. Its points come in the order 0, 3, 4, 7, so its indices
				// differ from the front wall's to give the opposite facing.
				mesh.Positions.Add(points[0]);
				mesh.Positions.Add(points[3]);
				mesh.Positions.Add(points[4]);
				mesh.Positions.Add(points[7]);

				mesh.TriangleIndices.Add(i0 + 0);
				mesh.TriangleIndices.Add(i0 + 3);
				mesh.TriangleIndices.Add(i0 + 2);

				mesh.TriangleIndices.Add(i0 + 0);
				mesh.TriangleIndices.Add(i0 + 1);
				mesh.TriangleIndices.Add(i0 + 3);

				xn = xn1;
				yn = yn1;
			}

			var element = new GeometryModel3D(mesh, Material);
			return element;
		}

		Spline _spline;
		int _index;
		/// <summary>
		/// The number of straight strips that approximate the spline across the block.
		/// </summary>
		int _nplanes = 10;

		Point3D _p1 = new Point3D();
		Point3D _p2 = new Point3D();
		double _origin = 0;
		double _width = 0;
	} // end class AreaSplineBlock3D.
}
