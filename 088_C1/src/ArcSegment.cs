/*
 * Represents an elliptical arc path segment in SVG endpoint form (radii, a rotation in degrees,
 * large-arc and sweep flags, start and end points) and adds it to a GDI+ GraphicsPath. AddToPath
 * converts the endpoints to a center and angles, enlarges radii too small to reach both endpoints,
 * and picks the start angle and the signed sweep. It then approximates the arc with cubic Bezier
 * spans of at most 90 degrees each, starting each span where the previous one ended. ToString
 * writes the segment back as an SVG "A" command.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Framework;

// http://www.w3.org/TR/SVG/implnote.html#ArcImplementationNotes
internal sealed class ArcSegment : PathSegment
{
    /// <summary>
    /// Converts the degrees held in RotationAngle to the radians that Math.Sin and Math.Cos expect.
    /// </summary>
    private const double deg2rad = Math.PI / 180.0;
    private const double twoPI = Math.PI * 2.0;

    private double _rx, _ry, _phi;
    /// <summary>
    /// ToString writes 1 for an Embedded sweep or a Formatted large-arc flag and 0 otherwise;
    /// AddToPath treats None and Embedded as the two sweep directions.
    /// </summary>
    private ExportOptions _sweep;
    private ClipboardOptions _largeArc;

    // constructor
    public ArcSegment(PointF start, double rx, double ry, double phi, ClipboardOptions largeArc, ExportOptions sweep, PointF end)
      : base(start, end)
    {

        // Radii are stored as absolute values, so a negative radius draws the same arc as its
        // positive counterpart.
        this.RadiusX = Math.Abs(rx);
        this.RadiusY = Math.Abs(ry);
        this.RotationAngle = phi;
        this.SweepDirection = sweep;
        this.IsLargeArc = largeArc;
    }

    /// <summary>
    /// Returns the counterclockwise angle from vector u to vector v, in the range [0, 2π); e.g.
    /// u=(1,0) and v=(0,-1) give -π/2 + 2π = 3π/2.
    /// </summary>
    private static double Angle(double ux, double uy, double vx, double vy)
    {
        double angle = Math.Atan2(uy, ux);
        double angle2 = Math.Atan2(vy, vx);
        if (angle2 < angle)
        {
            return angle2 - angle + ArcSegment.twoPI;
        }
        return angle2 - angle;
    }
    public double RadiusX
    {
        get { return _rx; }
        set { _rx = value; }
    }

    public double RadiusY
    {
        get { return _ry; }
        set { _ry = value; }
    }

    public double RotationAngle
    {
        get { return _phi; }
        set { _phi = value; }
    }
    public ExportOptions SweepDirection
    {
        get { return _sweep; }
        set { _sweep = value; }
    }
    public ClipboardOptions IsLargeArc
    {
        get { return _largeArc; }
        set { _largeArc = value; }
    }

    public override void AddToPath(GraphicsPath path)
    {

        // Coincident endpoints add nothing to the path.
        if (this.Start == this.End)
        {
            return; // skip do not add any segment
        }
        // A zero radius reduces the arc to a straight line, which also keeps the later divisions
        // by rx and ry from dividing by zero.
        if (this.RadiusX == 0 || this.RadiusY == 0)
        {
            path.AddLine(this.Start, this.End);
            return; // nothing to add
        }

        // Convert to center parameterization as shown in
        // http://www.w3.org/TR/SVG/implnote.html#ArcConversionEndpointToCenter
        double sin_phi = Math.Sin(this.RotationAngle * deg2rad);
        double cos_phi = Math.Cos(this.RotationAngle * deg2rad);
        // x1dash and y1dash are half the start-to-end vector, rotated by -phi into the ellipse's
        // own axes.
        double x1dash = cos_phi * (this.Start.X - this.End.X) / 2.0 + sin_phi * (this.Start.Y - this.End.Y) / 2.0;
        double y1dash = -sin_phi * (this.Start.X - this.End.X) / 2.0 + cos_phi * (this.Start.Y - this.End.Y) / 2.0;
        double root;
        double numerator = this.RadiusX * this.RadiusX * this.RadiusY * this.RadiusY - this.RadiusX * this.RadiusX * y1dash * y1dash - this.RadiusY * this.RadiusY * x1dash * x1dash;
        double rx = this.RadiusX;
        double ry = this.RadiusY;
        // A negative numerator means the radii cannot reach both endpoints, so they are scaled by
        // s, the square root of x1dash²/rx² + y1dash²/ry², until the ellipse just fits, with the
        // center at the midpoint (root 0). E.g. rx=ry=1, start (0,0), end (4,0), phi 0: x1dash=2,
        // numerator=-3, s=2, so both radii become 2.
        if (numerator < 0.0)
        {
            float s = (float)Math.Sqrt(1.0 - numerator / (this.RadiusX * this.RadiusX * this.RadiusY * this.RadiusY));

            rx *= s;
            ry *= s;
            root = 0.0f;
        }
        else
        {
            // The center goes on the negative side when the two flags match (both None, or
            // Formatted with Embedded); this chooses between the two ellipses that pass through
            // both endpoints.
            root = ((this.IsLargeArc == ClipboardOptions.Formatted && this.SweepDirection == ExportOptions.Embedded || this.IsLargeArc == ClipboardOptions.None && this.SweepDirection == ExportOptions.None) ? -1.0 : 1.0) *
                    Math.Sqrt(numerator / (this.RadiusX * this.RadiusX * y1dash * y1dash + this.RadiusY * this.RadiusY * x1dash * x1dash));
        }

        double cxdash = root * rx * y1dash / ry;
        double cydash = -root * ry * x1dash / rx;
        // Rotates the center back by phi and moves it from midpoint-relative coordinates into path
        // coordinates.
        double cx = cos_phi * cxdash - sin_phi * cydash + ((this.Start.X + this.End.X) / 2.0);
        double cy = sin_phi * cxdash + cos_phi * cydash + ((this.Start.Y + this.End.Y) / 2.0);

        // theta1 is the start angle measured after dividing by the radii, and deltaTheta is the
        // angle swept from start to end, first given in [0, 2π).
        double theta1 = Angle(1, 0, (x1dash - cxdash) / rx, (y1dash - cydash) / ry);
        double deltaTheta = Angle((x1dash - cxdash) / rx, (y1dash - cydash) / ry, (-x1dash - cxdash) / rx, (-y1dash - cydash) / ry);

        // Gives the sweep the sign set by the direction flag: negative for None, positive for
        // Embedded.
        if (this.SweepDirection == ExportOptions.None && deltaTheta > 0.0)
        {
            deltaTheta -= twoPI;

        }
        else if (this.SweepDirection == ExportOptions.Embedded && deltaTheta < 0.0)
        {
            deltaTheta += twoPI;
        }

        // Draw the arc into the graphics path as a set of Bezier spans.
        int segs = (int)Math.Ceiling(Math.Abs(deltaTheta / (ArcSegment.twoPI * 0.25)));
        // segs is ceil(|deltaTheta| / (π/2)), so each Bezier spans at most 90 degrees; e.g.
        // deltaTheta = π gives 2 spans of π/2 each.
        double delta = deltaTheta / segs;
        // t is the length factor for the tangent-based control points; for a 90-degree span, 8/3 ·
        // sin²(π/8) / sin(π/4) ≈ 0.5523.
        double t = 8.0 / 3.0 * Math.Sin(delta / 4.0) * Math.Sin(delta / 4.0) / Math.Sin(delta / 2.0);
        // The first span starts exactly at Start, and each later span starts at the previous
        // computed endpoint, so the curves stay joined.
        float startX = this.Start.X;
        float startY = this.Start.Y;

        for (int i = 0; i < segs; ++i)
        {

            double cosTheta1 = Math.Cos(theta1);
            double sinTheta1 = Math.Sin(theta1);
            double theta2 = theta1 + delta;
            double cosTheta2 = Math.Cos(theta2);
            double sinTheta2 = Math.Sin(theta2);
            // end point (i.e. start point of next curve)

            double endpointX = cos_phi * rx * cosTheta2 - sin_phi * ry * sinTheta2 + cx;
            double endpointY = sin_phi * rx * cosTheta2 + cos_phi * ry * sinTheta2 + cy;

            // first control point
            double dx1 = t * (-cos_phi * rx * sinTheta1 - sin_phi * ry * cosTheta1);
            // The first control point is the span start moved along the ellipse tangent at theta1,
            // scaled by t; the second is the span end moved back along the tangent at theta2.
            double dy1 = t * (-sin_phi * rx * sinTheta1 + cos_phi * ry * cosTheta1);

            // second control point
            double dxe = t * (cos_phi * rx * sinTheta2 + sin_phi * ry * cosTheta2);
            double dye = t * (sin_phi * rx * sinTheta2 - cos_phi * ry * cosTheta2);

            path.AddBezier((float)startX, (float)startY, (float)(startX + dx1), (float)(startY + dy1), (float)(endpointX + dxe), (float)(endpointY + dye), (float)endpointX, (float)endpointY);

            theta1 = theta2;
            startX = (float)endpointX;
            startY = (float)endpointY;
        }
    }
    public override string ToString()
    {
        string largeArc = this.IsLargeArc == ClipboardOptions.Formatted ? "1" : "0";
        string sweep = this.SweepDirection == ExportOptions.Embedded ? "1" : "0";
        // Writes SVG arc syntax with only the end point; the start point is not written.
        return "A" + this.RadiusX.ToString() + " " + this.RadiusY.ToString() + " " +
          this.RotationAngle.ToString() + " " + largeArc + " " + sweep + " " + GradientConverter.PointFToString(this.End);
    }
}
