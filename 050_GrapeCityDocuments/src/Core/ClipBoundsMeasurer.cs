/*
 * Measures how far a page's drawn content reaches, and can rebuild that content shifted into the
 * measured box. The overridden hooks keep a stack of clip regions, and each region is stored
 * already intersected with the one beneath it. Every image, text run and painted path is clipped
 * by the top entry before its extents widen MinX, MinY, MaxX and MaxY. The gl override remembers
 * the first matrix it receives and the stream offset just before it. MeasureBounds returns nothing
 * unless that offset was found, and CropPageContent writes a new prefix and then copies the source
 * stream from that offset onward.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.OpenType;
using Region = GrapeCity.Documents.Imaging.Region;
using FillMode = GrapeCity.Documents.Drawing.FillMode;

// ReSharper disable once CheckNamespace
namespace GrapeCity.Documents.Core
{
	/// <summary>
	/// Analyses an existing PDF document by parsing its content streams.</summary>
	internal class ClipBoundsMeasurer : ContentInterpreterBase
	{
		/// <summary>
		/// Clip stack; because each entry is stored already intersected with the previous top, the
		/// last entry alone stands for all clips in force.
		/// </summary>
		List<Region> clipRegions = new List<Region>();
		bool trim;
		/// <summary>
		/// Offset of the first gl call in the content stream, or -1 until one is seen; a -1 after
		/// parsing makes both static methods give up.
		/// </summary>
		long contentStart;
		/// <summary>
		/// Matrix from that first gl call, reused as the base of the prefix that CropPageContent
		/// writes.
		/// </summary>
		Matrix3x2 contentMatrix;
		long fillPosition;
		/// <summary>
		/// The box starts inverted (Min at float.MaxValue, Max at float.MinValue) so the first
		/// AddPoint sets all four, and it stays inverted if nothing is ever added.
		/// </summary>
		public float MinX;
		public float MaxX, MinY, MaxY;

		public ClipBoundsMeasurer(ContentReaderBase resources, Matrix3x2 userToPixelMatrix,
			PageResources parentResources, bool trim)
			: base(resources, userToPixelMatrix, parentResources, ContentDefaults.c,null)
		{
			this.trim = trim;
			contentStart = -1;
			fillPosition = -1;
			MinX = float.MaxValue;
			MinY = float.MaxValue;
			MaxX = float.MinValue;
			MaxY = float.MinValue;
		}

		#region

		Region CreateRegion(PathData path, FillRule fillRule, Matrix3x2 transform)
		{
			// One figure per entry of path.bew, each marked Closed and given the same transform;
			// items that are neither LinePointItem nor CurvePointItem are skipped.
			IFigure[] ah = new global::GrapeCity.Documents.Core.PathFigure[path.bew.Count];
			for (int i = 0; i < ah.Length; i++)
			{
				var ch = path.bew[i];
				List<PathSegment> ia = new List<PathSegment>(ch.d.Count);
				for (int j = 0; j < ch.d.Count; j++)
				{
					var k = ch.d[j];
					{
						var l = k as LinePointItem;
						if (l != null)
						{
							ia.Add(new LineSegment(new PointF(l.a, l.b)));
							continue;
						}
					}
					{
						var m = k as CurvePointItem;
						if (m != null)
						{
							ia.Add(new CurveSegment(new PointF(m.c, m.d),
								new PointF(m.e, m.f), new PointF(m.g, m.h)));
							continue;
						}
					}
				}
				ah[i] = new global::GrapeCity.Documents.Core.PathFigure(new PointF(ch.bex, ch.b)) {w = ia, Closed = true, Transform = transform};
			}
			// FillRule.a maps to Alternate; every other rule maps to Winding.
			return new Region((fillRule == FillRule.a) ? FillMode.Alternate : FillMode.Winding, ah);
		}

		void AddPoint(PointF point)
		{
			MinX = Math.Min(MinX, point.X);
			MinY = Math.Min(MinY, point.Y);
			MaxX = Math.Max(MaxX, point.X);
			MaxY = Math.Max(MaxY, point.Y);
		}

		void AddRegion(Region region)
		{
			// Clipping by the top entry alone is enough, because that entry already holds the
			// intersection of all the lower ones.
			if (clipRegions.Count > 0)
				region.CombineWithRegion(clipRegions[clipRegions.Count - 1], RegionCombineMode.Intersect, true);
			region.a(Matrix3x2.Identity);
			AddPoint(new PointF(region.r, region.t));
			AddPoint(new PointF(region.s, region.u));
		}

		void AddQuadrilateral(Quadrilateral quad)
		{
			// With no clip in force, the four corners go straight into the box without building a
			// region.
			if (clipRegions.Count <= 0)
			{
				AddPoint(quad.A);
				AddPoint(quad.B);
				AddPoint(quad.C);
				AddPoint(quad.D);
				return;
			}
			// Otherwise the quad becomes a closed figure A, B, C, D, so that AddRegion can
			// intersect it with the top clip.
			List<PathSegment> ah = new List<PathSegment>(3);
			ah.Add(new LineSegment(quad.B));
			ah.Add(new LineSegment(quad.C));
			ah.Add(new LineSegment(quad.D));
			IFigure ai = new global::GrapeCity.Documents.Core.PathFigure(quad.A) {w = ah, Closed = true, Transform = Matrix3x2.Identity};
			AddRegion(new Region(new IFigure[] { ai }));
		}

		void AddCurrentPath()
		{
			PathData g = u;
			if (g == null ||
				g.bew.Count <= 0)
				return;
			Region ai = this.CreateRegion(this.u, FillRule.a, this.s.an);
			AddRegion(ai);
		}

		protected override void en(PathData path, FillRule mode)
		{
			// The new region is intersected with the current top before it is pushed, which keeps
			// the invariant described on clipRegions.
			Region r = this.CreateRegion(path, mode, s.an);
			if (clipRegions.Count > 0)
				r.CombineWithRegion(clipRegions[clipRegions.Count - 1],
					RegionCombineMode.Intersect, Matrix3x2.Identity);
			clipRegions.Add(r);
		}

		protected override void eo()
		{
			// Each call must follow a push from en; on an empty list RemoveAt(-1) throws
			// ArgumentOutOfRangeException.
			clipRegions.RemoveAt(clipRegions.Count - 1);
		}

		protected override void gl(Matrix3x2 matrix)
		{
			base.gl(matrix);
			// Only the first call is recorded; later matrices leave contentStart and contentMatrix
			// as they are.
			if (contentStart < 0)
			{
				contentMatrix = matrix;
				// The cast needs the reader to be a PositionTrackingReader, otherwise it throws
				// InvalidCastException; the stored offset is one less than the reader's current
				// Position.
				contentStart = ((PositionTrackingReader) z).bfi.Position - 1;
			}
		}

		protected override void eq(PdfName key, PdfImageBase image)
		{
			if (image != null)
			{
				// X1 maps (x, y) to (x, 1 - y), which flips the unit square onto itself;
				// Multiply(X1, d.an) applies X1 first, so corner (0, 0) goes to (0, 1) and then
				// through d.an.
				Matrix3x2 X1 = new Matrix3x2(1, 0, 0, -1, 0, 1);
				Matrix3x2 m = Matrix3x2.Multiply(X1, d.an);
				AddQuadrilateral(Drawing.Extensions.Transform(m, new RectangleF(0, 0, 1, 1)));
			}
		}

		protected override void em(bool isShading, FillRule? mode)
		{
			if (!isShading && !mode.HasValue)
				return;
			// Because && short-circuits, mode.Value is read only when isShading is false, and
			// there mode must have a value. Only the first such fill is recorded; with trim set,
			// that first fill is left out of the box, while later ones are added.
			if (fillPosition < 0 && !isShading && mode.Value == FillRule.b)
			{
				fillPosition = ((PositionTrackingReader) z).bfi.Position - 1;
				if (trim)
					return;
			}
			AddCurrentPath();
		}

		#endregion

		#region

		protected override void bf(PdfArray array)
		{
			if (s.bl == null)
				return; // not in a text object
			Pdf.Text.Font.GlyphRunSequence cq = s.bl.k(this, array, true, Pdf.Operators.PdfOperatorPosition.Empty);
			if (cq != null && cq.Count > 0)
				AddQuadrilateral(cq.cb());
		}

		#endregion

		#region
		public static RectangleF MeasureBounds(Page page, bool trim)
		{
			using (Stream stream = page.GetStream())
			{
				// A page with no content stream measures as RectangleF.Empty.
				if (stream == null)
					return RectangleF.Empty;
				PageResources resources = page.ResourceDictionary;
				ContentParser r0 = new ContentParser(page.Doc, stream, true, resources);
				Matrix3x2 userToPixelMatrix =
					page.GetUserToDeviceMatrix(72, 72, false);
				ClipBoundsMeasurer measurer = new ClipBoundsMeasurer(r0, userToPixelMatrix, resources, trim);
				measurer.ev();
				// parse
				if (measurer.contentStart < 0)
					return RectangleF.Empty; // not supported use
				// If nothing was added, the inverted extremes give a negative width and height
				// here.
				return RectangleF.FromLTRB(
					measurer.MinX, measurer.MinY, measurer.MaxX, measurer.MaxY);
			}
		}

		/// <summary>
		/// Both outputs stay empty when there is no stream, no recorded content start, or a box
		/// without positive width and height; otherwise clipStream is a new MemoryStream, rewound
		/// to 0, that the caller owns.
		/// </summary>
		public static void CropPageContent(Page page, bool trim, out RectangleF bounds, out Stream clipStream)
		{
			bounds = RectangleF.Empty;
			clipStream = null;
			using (Stream stream = page.GetStream())
			{
				if (stream == null)
					return;
				PageResources resources = page.ResourceDictionary;
				ContentParser r0 = new ContentParser(page.Doc, stream, true, resources);
				Matrix3x2 userToPixelMatrix =
					page.GetUserToDeviceMatrix(72, 72, false);
				ClipBoundsMeasurer x = new ClipBoundsMeasurer(r0, userToPixelMatrix, resources, trim);
				x.ev();
				// parse
				if (x.contentStart < 0)
					return;
				// not supported use
				bounds = RectangleF.FromLTRB(
					x.MinX, x.MinY, x.MaxX, x.MaxY);
				if (bounds.Width <= 0 || bounds.Height <= 0)
					return;
				clipStream = new MemoryStream();
				ContentWriter r1 = new ContentWriter(page.Doc, clipStream, null, false);
				// The recorded matrix keeps its other entries but gets the translation (-MinX,
				// MaxY); for example, MinX 10 and MaxY 700 give M31 = -10 and M32 = 700.
				userToPixelMatrix = x.contentMatrix;
				userToPixelMatrix.M31 = -x.MinX;
				userToPixelMatrix.M32 = x.MaxY;
				// Three groups are written before the copied content: the matrix with
				// PdfTokens.bo, then black with PdfTokens.cg, then black with PdfTokens.ch.
				r1.ab();
				r1.Write(userToPixelMatrix);
				r1.ac(PdfTokens.bo);
				r1.ab();
				r1.WriteColor(Color.Black);
				r1.ac(PdfTokens.cg);
				r1.ab();
				r1.WriteColor(Color.Black);
				r1.ac(PdfTokens.ch);
				// The source is repositioned to the offset recorded in gl, so bytes before the
				// first matrix are not passed to r1.aa.
				stream.Seek(x.contentStart, SeekOrigin.Begin);
				r1.aa(stream, false);
				r1.Flush();
				clipStream.Seek(0, SeekOrigin.Begin);
			}
		}
		#endregion
	}
}
