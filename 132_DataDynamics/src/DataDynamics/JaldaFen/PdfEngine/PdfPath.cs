using System;
using System.Text;
using System.Drawing;
using System.Globalization;

namespace DataDynamics.JaldaFen.PdfEngine
{
    //
    //1. Part frm GDI+ GraphicsPath class to work with Pdf path.
    //2. Also contains all necessary transformations from GDI+ GraphicsPath to pdf path
    //
    /// <summary>
    /// Represents a pdf path.
    /// </summary>
    internal class PdfPath : ICloneable, IDisposable
    {
        /// <summary>
        /// Holds PDF path operators as text, already in points with the y axis flipped.
        /// </summary>
        private StringBuilder pathBuffer;

        /// <summary>
        /// Represents the destination page.
        /// </summary>
        private PsPage destPage = null;
        /// <summary>
        /// Represents the height of the page.
        /// </summary>
        private float destPageHeight = 0;

        /// <summary>
        /// Initializes a new instance of the PdfPath class with a Point and a destination page.
        /// </summary>
        /// <param name="startingPoint">Starting point for the path.</param>
        /// <param name="destinationPage">Destination page.</param>
        public PdfPath(PointF startingPoint, PsPage destinationPage)
        {
            pathBuffer = new StringBuilder();

            this.destPage = destinationPage;
            // Page height is taken as inches; TransformY multiplies it by 72 to get points.
            this.destPageHeight = destPage.Size.Height;

            this.BeginNewSubPath(startingPoint);
        }
        /// <summary>
        /// Initializes a new instance of the PdfPath class with a destination page.
        /// </summary>
        /// <param name="destinationPage">Destination page.</param>
        public PdfPath(PsPage destinationPage)
        {
            pathBuffer = new StringBuilder();

            this.destPage = destinationPage;
            this.destPageHeight = destPage.Size.Height;
        }
        /// <summary>
        /// Initializes a new instance of the PdfPath class.
        /// </summary>
        internal PdfPath()
        {
            pathBuffer = new StringBuilder();
        }

        /// <summary>
        /// Starts a new figure without closing the current figure. All subsequent points added to the path are added to this new figure.
        /// </summary>
        /// <param name="point">Starting point for the path.</param>
        public void BeginNewSubPath(PointF point)
        {
            // Coordinates in inches are divided by UserUnit and converted to points. For example x
            // = 1 inch with UserUnit 1 gives 72. Coordinates are written to at most two decimals.
            pathBuffer.AppendFormat(CultureInfo.InvariantCulture, "\r\n {0:0.##} {1:0.##} m\r\n", point.X * 72 / destPage.UserUnit, TransformY(point.Y * 72 / destPage.UserUnit));
        }

        /// <summary>
        /// Transforms the GDI+ y coordinate to pdf y coordinate.
        /// </summary>
        /// <param name="y">The y coordinate to be transformed.</param>
        /// <returns>The transformed y coordinate.</returns>
        private float TransformY(float y)
        {
            // PDF's origin is bottom-left and GDI+'s is top-left. For example on an 11 inch page,
            // y = 72 gives 792 - 72 = 720.
            return this.destPageHeight * 72 - y;
        }

        /// <summary>
        /// Internal constructor to be used when cloning a PdfPath.
        /// </summary>
        /// <param name="destinationPage">Destintion page</param>
        /// <param name="pathBuffer">String builder</param>
        private PdfPath(PsPage destinationPage, StringBuilder pathBuffer)
        {
            this.destPage = destinationPage;
            this.destPageHeight = destPage.Size.Height;
            this.pathBuffer = pathBuffer;
        }

        /// <summary>
        /// Adds a line from the last point in the figure to a specified point.
        /// </summary>
        /// <param name="point">The point to whitch to draw a line.</param>
        public void LineTo(PointF point)
        {
            pathBuffer.AppendFormat(CultureInfo.InvariantCulture, "\r\n {0:0.##} {1:0.##} l\r\n", point.X * 72 / destPage.UserUnit, TransformY(point.Y * 72 / destPage.UserUnit));
        }
        /// <summary>
        /// Adds a bezier curve from the last point in the figure to a specified point, using two control points.
        /// </summary>
        /// <param name="controlPoint1">First control point.</param>
        /// <param name="controlPoint2">Second control point.</param>
        /// <param name="endPoint">End point.</param>
        public void BezierTo(PointF controlPoint1, PointF controlPoint2, PointF endPoint)
        {
            pathBuffer.AppendFormat(CultureInfo.InvariantCulture, "\r\n {0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c\r\n", controlPoint1.X * 72 / destPage.UserUnit, TransformY(controlPoint1.Y * 72 / destPage.UserUnit), controlPoint2.X * 72 / destPage.UserUnit, TransformY(controlPoint2.Y * 72 / destPage.UserUnit), endPoint.X * 72 / destPage.UserUnit, TransformY(endPoint.Y * 72 / destPage.UserUnit));
        }

        /// <summary>
        /// Adds a rrectangle to the current path.
        /// </summary>
        /// <param name="x">The x-coordinate of the upper-left corner of the path.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the path.</param>
        /// <param name="width">The width of the path.</param>
        /// <param name="height">The height of the path.</param>
        public void AddRectangleSubpath(float x, float y, float width, float height)
        {
            // PDF 're' takes the lower-left corner, so the flipped y uses the bottom edge y +
            // height.
            pathBuffer.AppendFormat(CultureInfo.InvariantCulture, "\r\n {0:0.##} {1:0.##} {2:0.##} {3:0.##} re\r\n", x * 72 / destPage.UserUnit, TransformY((y + height) * 72 / destPage.UserUnit), width * 72 / destPage.UserUnit, height * 72 / destPage.UserUnit);
        }

        /// <summary>
        /// Closes the current figure and starts a new figure. If the current figure contains a sequence of connected lines and curves, the method closes the loop by connecting a line from the last point to the first point. This method has no effect if the figure is already closed or contains no lines or curves.
        /// </summary>
        public void ClosePath()
        {
            pathBuffer.Append("\r\n h\r\n");
        }

        /// <summary>
        /// Overrides the ToString method.
        /// </summary>
        /// <returns>String value.</returns>
        public override string ToString()
        {
            return pathBuffer.ToString();
        }

        /// <summary>
        /// Creates a new PdfPath that is a copy of the current PdfPath.
        /// </summary>
        /// <returns>Cloned PdfPath object.</returns>
        public object Clone()
        {
            // The clone shares the same StringBuilder and page, so appending to either path
            // changes both.
            return new PdfPath(destPage, pathBuffer);
        }
        /// <summary>
        /// Deallocates memory.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (pathBuffer != null)
                pathBuffer = null;

            if (destPage != null)
            {
                // Disposing a path also disposes its page, which the page setter and Clone may
                // share with other objects.
                destPage.Dispose();
                destPage = null;
            }

        }

        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }
        #region Serialization
        internal void Write(System.IO.BinaryWriter writer)
        {
            writer.Write(this.pathBuffer.ToString());
            writer.Write(destPageHeight);
        }

        /// <summary>
        /// Restores only the path text and page height; the page must be set through Page before
        /// any operators are appended.
        /// </summary>
        internal void Read(System.IO.BinaryReader reader)
        {
            pathBuffer = new StringBuilder(string.Intern(reader.ReadString()));
            destPageHeight = reader.ReadSingle();
        }
        #endregion

        internal PsPage Page
        {
            set 
            { 
                destPage = value;
            }
        }
    }
}
