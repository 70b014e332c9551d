/*
 * Extension methods that convert between the viewer's own color, point, size and rect types and
 * the System.Drawing types, and between the two Font classes. It also offsets a RectangleF and
 * gets a report's first section. Conversions to float narrow the double values.
 */
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GcColor = GrapeCity.Viewer.Common.Color;
using GcPoint = GrapeCity.Viewer.Common.Point;
using GcSize = GrapeCity.Viewer.Common.Size;
using Rect = GrapeCity.Viewer.Common.Rect;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	internal static class ConversionExtensions
	{
		public static Color ToSystem(this GcColor c)
		{
			// Goes through the packed ARGB integer, so alpha and all colour channels carry over
			// together.
			return Color.FromArgb(c.ToArgb());
		}

		public static GcColor ToGcColor(this Color c)
		{
			return GcColor.FromArgb(c.ToArgb());
		}

		public static PointF ToSystem(this GcPoint p)
		{
			return new PointF((float)p.X, (float)p.Y);
		}

		public static Point ToSystemI(this GcPoint p)
		{
			// The int casts truncate toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
			return new Point((int)p.X, (int)p.Y);
		}

		public static SizeF ToSystem(this GcSize s)
		{
			return new SizeF((float)s.Width, (float)s.Height);
		}

		public static Size ToSystemRound(this GcSize s)
		{
			// Converts to SizeF first, then Size.Round rounds each dimension to the nearest
			// integer.
			return Size.Round(s.ToSystem());
		}

		public static RectangleF ToSystem(this Rect s)
		{
			return new RectangleF((float)s.X, (float)s.Y, (float)s.Width, (float)s.Height);
		}

		public static Rect ToRect(this RectangleF s)
		{
			return new Rect(s.X, s.Y, s.Width, s.Height);
		}

		public static Rect ToRect(this Rectangle s)
		{
			return new Rect(s.X, s.Y, s.Width, s.Height);
		}

		public static GcPoint ToPoint(this PointF s)
		{
			return new GcPoint(s.X, s.Y);
		}

		public static GcPoint ToPoint(this System.Drawing.Point s)
		{
			return new GcPoint(s.X, s.Y);
		}

		public static RectangleF OffsetBy(this RectangleF rc, PointF p)
		{
			// RectangleF is a struct, so rc is a copy: the caller's rectangle is unchanged and the
			// moved copy is returned.
			rc.Location += new SizeF(p);
			return rc;
		}

		public static ReportSection GetFirstReportSection(this Report report)
		{
			// When sections exist, the first is returned. Otherwise a new section is built from
			// the report's own body, margins, page size, header and footer, and it is not added to
			// ReportSections.
			if (report.ReportSections.Count > 0)
			{
				return report.ReportSections.FirstOrDefault();
			}

			return new ReportSection
			{
				Body = report.Body,
				Page = new ReportSectionPage
				{
					LeftMargin = report.LeftMargin,
					TopMargin = report.TopMargin,
					RightMargin = report.RightMargin,
					BottomMargin = report.BottomMargin,
					PageWidth = report.PageWidth,
					PageHeight = report.PageHeight,
					PageHeader = report.PageHeader,
					PageFooter = report.PageFooter
				}
			};
		}

		public static Font ToGdi(this GrapeCity.QuaveRen.Document.Drawing.Font font)
		{
			// Passes every font property through, so GDI charset and vertical-font settings
			// survive the conversion in both directions.
			return new Font(font.Name, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
		}

		public static GrapeCity.QuaveRen.Document.Drawing.Font ToSection(this Font font)
		{
			return new GrapeCity.QuaveRen.Document.Drawing.Font(font.Name, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
		}
	}
}
