/*
 * Offers small 3D helpers and builds the matrix that maps world points of a Viewport3D to its 2D
 * pixel coordinates. GetViewportTransform composes, in order, the inverse of the camera's own
 * transform, a look-at view matrix, a projection matrix chosen by camera type, and a mapping from
 * normalized device coordinates to the viewport's pixel rectangle. Matrix3D uses row vectors, so
 * each Append applies after the previous step and the order matters.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Controls;

namespace C1.WPF.SpreadSheet.DorviRo
{
    internal class Utils3D
    {
        public static Vector3D Up = new Vector3D(0, 1, 0);
        public static Vector3D Down = new Vector3D(0, -1, 0);

        public static Material MaterialFromBrush(Brush brush)
        {
            return new DiffuseMaterial(brush);
        }

        public static Point3D FindCenter(Rect3D r)
        {
            return new Point3D(r.X + r.SizeX * 0.5, r.Y + r.SizeY * 0.5, r.Z + r.SizeZ * 0.5);
        }

        public static Point3D FindCenter(Point3D location, Size3D size)
        {
            return new Point3D(location.X + size.X * 0.5, location.Y + size.Y * 0.5, location.Z + size.Z * 0.5);
        }

        /// <summary>
        /// This is double division, so a zero height yields infinity, or NaN when the width is also
        /// zero, rather than an exception.
        /// </summary>
        public static double GetAspectRatio(Size size)
        {
            return size.Width / size.Height;
        }

        /// <summary>
        /// Builds a right-handed look-at matrix: the camera's Z axis points opposite LookDirection,
        /// X is UpDirection crossed with Z, and Y completes the basis. The last row moves the
        /// camera position to the origin.
        /// </summary>
        private static Matrix3D GetViewMatrix(ProjectionCamera camera)
        {
            // Derived from http://msdn.microsoft.com/en-us/library/microsoft.directx_sdk.matrix.matrixlookatrh.aspx

            Vector3D zAxis = -camera.LookDirection;
            zAxis.Normalize();
            Vector3D xAxis = Vector3D.CrossProduct(camera.UpDirection, zAxis);
            xAxis.Normalize();
            Vector3D yAxis = Vector3D.CrossProduct(zAxis, xAxis);

            Vector3D position = (Vector3D)camera.Position;
            double offsetX = -Vector3D.DotProduct(xAxis, position);
            double offsetY = -Vector3D.DotProduct(yAxis, position);
            double offsetZ = -Vector3D.DotProduct(zAxis, position);

            return new Matrix3D(
                xAxis.X, yAxis.X, zAxis.X, 0,
                xAxis.Y, yAxis.Y, zAxis.Y, 0,
                xAxis.Z, yAxis.Z, zAxis.Z, 0,
                offsetX, offsetY, offsetZ, 1);
        }

        /// <summary>
        /// Maps view depth -n to 0 and -f to 1. With n=1 and f=11, idv and a are both -0.1, so z=-1
        /// gives 0 and z=-11 gives 1. The height comes from Width divided by the aspect ratio.
        /// </summary>
        private static Matrix3D GetProjectionMatrix(OrthographicCamera camera, double aspectRatio)
        {
            double w = camera.Width;
            double h = w / aspectRatio;
            double n = camera.NearPlaneDistance;
            double f = camera.FarPlaneDistance;

            double idv = 1 / (n - f);
            double a = n * idv;

            // Right-handed orthographic projection
            return new Matrix3D(
                2 / w, 0, 0, 0,
                0, 2 / h, 0, 0,
                0, 0, idv, 0,
                0, 0, a, 1);
        }

        /// <summary>
        /// yScale holds FieldOfView converted to radians. WPF's FieldOfView is horizontal, so cot
        /// scales X and aspectRatio*cot scales Y; for example, 90 degrees and an aspect of 2 give
        /// an X scale of 1 and a Y scale of 2. The -1 in the fourth column puts -z into W for the
        /// perspective divide, and an infinite far plane uses the limit a = -1.
        /// </summary>
        private static Matrix3D GetProjectionMatrix(PerspectiveCamera camera, double aspectRatio)
        {
            // Look at http://msdn.microsoft.com/en-us/library/microsoft.directx_sdk.matrix.matrix.perspectivefovrh.aspx for more information
            double yScale = camera.FieldOfView * (Math.PI / 180.0);
            double n = camera.NearPlaneDistance;
            double f = camera.FarPlaneDistance;

            double cot = 1.0 / Math.Tan(yScale / 2.0);
            double xScale = aspectRatio * cot;
            double a = f == double.PositiveInfinity ? -1 : f / (n - f);
            double b = n * a;

            // Right-handed projection
            return new Matrix3D(
                cot, 0, 0, 0,
                0, xScale, 0, 0,
                0, 0, a, -1,
                0, 0, b, 0);
        }

        /// <summary>
        /// Picks the projection by camera type; a MatrixCamera's own projection is returned as is,
        /// ignoring aspectRatio. Null throws ArgumentNullException and any other camera type throws
        /// ArgumentException.
        /// </summary>
        public static Matrix3D GetProjectionMatrix(Camera camera, double aspectRatio)
        {
            if (camera == null)
                throw new ArgumentNullException("camera");

            PerspectiveCamera perspective = camera as PerspectiveCamera;
            if (perspective != null)
                return GetProjectionMatrix(perspective, aspectRatio);

            OrthographicCamera orthographic = camera as OrthographicCamera;
            if (orthographic != null)
                return GetProjectionMatrix(orthographic, aspectRatio);

            MatrixCamera matrix = camera as MatrixCamera;
            if (matrix != null)
                return matrix.ProjectionMatrix;

            throw new ArgumentException(
                string.Format("Unsupported camera type '{0}'.", camera.GetType().FullName),
                "camera");
        }

        /// <summary>
        /// Maps normalized X and Y in -1..1 onto the viewport rectangle. For a 200x100 viewport at
        /// the origin, hw is 100, hh is 50 and the center is (100,50), so (1,1) lands at (200,0)
        /// and (-1,-1) at (0,100).
        /// </summary>
        private static Matrix3D GetViewport2DTransform(Rect viewport)
        {
            double hw = viewport.Width * 0.5;
            double hh = viewport.Height * 0.5;
            double cx = viewport.X + hw;
            double cy = viewport.Y + hh;

            // The Direct3D device transforms normalized device coordinates
            // to viewport coordinates using the following matrix. (Note that
            // we need to negate the Y coordinate scale to get the same 2D
            // coordinate space as WPF.)
            return new Matrix3D(
                hw, 0, 0, 0,
                0, -hh, 0, 0,
                0, 0, 1, 0,
                cx, cy, 0, 1);
        }

        /// <summary>
        /// Returns Identity when the camera is not a ProjectionCamera, when the size rectangle is
        /// empty, or when the camera transform cannot be inverted, so an identity result may also
        /// mean that no transform was built.
        /// </summary>
        public static Matrix3D GetViewportTransform(Viewport3D vp)
        {
            Matrix3D result = Matrix3D.Identity;

            // NOTE: This only supports ProjectionCamera right now
            // (see MatrixCamera.ProjectionMatrix for more details)
            ProjectionCamera pc = vp.Camera as ProjectionCamera;
            if (pc == null)
                return result;

            Rect rc = new Rect(0, 0, vp.ActualWidth, vp.ActualHeight);

            // The viewport is not visible
            if (rc.IsEmpty)
                return result;

            // The camera's Transform places the camera in the scene, so its inverse is applied
            // first to bring world points into the untransformed camera frame that GetViewMatrix
            // expects.
            Transform3D camTransform = pc.Transform;
            if (camTransform != null)
            {
                Matrix3D camMatrix = camTransform.Value;
                if (!camMatrix.HasInverse)
                    return result;
                camMatrix.Invert();
                result.Append(camMatrix);
            }

            result.Append(GetViewMatrix(pc));
            // The aspect ratio comes from the same ActualWidth and ActualHeight rectangle that the
            // final 2D step maps onto.
            result.Append(GetProjectionMatrix(pc, GetAspectRatio(rc.Size)));
            result.Append(GetViewport2DTransform(rc));
            return result;
        }
    }
}
