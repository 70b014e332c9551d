/*
 * Maps chart geometry given in plot-area pixels to 2D screen points by building a throwaway WPF
 * Viewport3D for each request and letting WPF do the projection. Each path takes the same steps in
 * order: CorrectTheRotation folds the view rotation, GetFieldOfView maps the perspective setting
 * to an angle, a viewport and camera are built, and the geometry is normalized into a space
 * centred on the plot area. The mesh vertices are then rotated in place, CorrectingCameraPosition
 * fits the camera to the rotated bounds, and the viewport is measured and arranged before
 * projecting. Loose points projected later must pass through NormalizePoint and RotateMeshPosition
 * with the same angles and flags, so they land in the same space as the mesh the camera was fitted
 * to. When right-angle axes are on and applied, an orthographic camera is used and rotation keeps
 * each vertex's Z, so the X and Y axes stay perpendicular on screen. Otherwise a perspective
 * camera and a full quaternion rotation are used.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Matrix3D = System.Windows.Media.Media3D.Matrix3D;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Rect3D = System.Windows.Media.Media3D.Rect3D;
using Point = GrapeCity.Drawing.Point;
using Size = GrapeCity.Drawing.Size;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// This class provides helper methods for 3D rendering
    /// procedures of charts.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class Chart3DHelper
    {
        internal const double PREVENT_BLENDING_ADJUST = 0.01;

        #region Render 3D element using WPF
        /// <summary>
        /// Projects one point. The result is always relative to the plot area's top-left corner,
        /// because the shared overload is called with getRelative set to true. The private overload
        /// takes the point before the depth value, which is the reverse of this signature.
        /// </summary>
        internal static Point ConvertFrom3DTo2D(ThreeDGeometryShape threeDGeometryShape, View3D view3D, Rectangle plotAreaRect, double depthValue, GrapeCity.Spreadsheet.Drawing.Point3D gsPoint3D, bool applyRightAngleAxes = true)
        {
            var point3D = new System.Windows.Media.Media3D.Point3D(gsPoint3D.X, gsPoint3D.Y, gsPoint3D.Z);
            return convertFrom3DTo2D(threeDGeometryShape, view3D, plotAreaRect, point3D, depthValue, applyRightAngleAxes);
        }

        /// <summary>
        /// Projects many points against a single viewport that is built once. With getRelative
        /// false, each result is shifted by plotAreaRect.Location into the space that contains the
        /// plot area.
        /// </summary>
        internal static Point[] ConvertFrom3DTo2D(ThreeDGeometryShape threeDGeometryShape, View3D view3D, Rectangle plotAreaRect, double depthValue, GrapeCity.Spreadsheet.Drawing.Point3D[] gsPoint3D, bool getRelative, bool applyRightAngleAxes = true)
        {
            var point3D = new System.Windows.Media.Media3D.Point3D[gsPoint3D.Length];
            for (int i = 0; i < gsPoint3D.Length; i++)
            {
                point3D[i] = new System.Windows.Media.Media3D.Point3D(gsPoint3D[i].X, gsPoint3D[i].Y, gsPoint3D[i].Z);
            }

            return convertFrom3DTo2D(threeDGeometryShape, view3D, plotAreaRect, point3D, depthValue, getRelative, applyRightAngleAxes);
        }

        private static Point convertFrom3DTo2D(ThreeDGeometryShape threeDGeometryShape, View3D view3D, Rectangle plotAreaRect, Point3D point3D, double depthValue, bool applyRightAngleAxes = true)
        {
            var points = convertFrom3DTo2D(threeDGeometryShape, view3D, plotAreaRect, new Point3D[] { point3D }, depthValue, true, applyRightAngleAxes);

            return points[0];
        }

        /// <summary>
        /// The viewport holds the shape's rotated model and a camera fitted to it. Each input point
        /// then goes through the same normalize-and-rotate steps the model went through, so its 2D
        /// position matches where the model is drawn.
        /// </summary>
        private static Point[] convertFrom3DTo2D(ThreeDGeometryShape threeDGeometryShape, View3D view3D, Rectangle plotAreaRect, Point3D[] point3D, double depthValue, bool getRelative, bool applyRightAngleAxes = true)
        {
            var rotation = CorrectTheRotation(view3D, applyRightAngleAxes);
            var rotationX = rotation.X;
            var rotationY = rotation.Y;

            var viewport = BuildViewport3D(threeDGeometryShape, view3D, plotAreaRect, depthValue, applyRightAngleAxes);

            var points = new Point[point3D.Length];

            // Z stays unrotated (the right-angle view) only when right-angle axes are both enabled
            // on the view and requested by the caller. This flag must agree with the one used
            // inside BuildViewport3D.
            var shouldTranslateZ = !applyRightAngleAxes || !view3D._rAngAx;
            for (int i = 0; i < point3D.Length; i++)
            {
                var point = point3D[i];

                NormalizePoint(ref point, plotAreaRect);
                // The mapped perspective and the correctRotateY flag must equal those that
                // BuildViewport3D passes to RotateModel3D. Otherwise the point and the fitted
                // model are rotated differently.
                RotateMeshPosition(ref point, rotationX, rotationY, shouldTranslateZ, GetFieldOfView(view3D._perspective), !applyRightAngleAxes);

                var point2D = From3DTo2DPoint(viewport, point);

                var rPoint = new Point(point2D.X, point2D.Y);
                if (!getRelative)
                {
                    rPoint.Offset(plotAreaRect.Location);
                }

                points[i] = rPoint;
            }

            return points;
        }

        /// <summary>
        /// With right-angle axes, a raw Y rotation of exactly 0 never shows the right wall;
        /// otherwise the wall shows when the folded, compressed Y from CorrectTheRotation is zero
        /// or negative. For example, a normalized Y of 300 folds to -60 and compresses to -37.5,
        /// giving true, while 20 stays 20 and gives false. Without right-angle axes, a raw Y of 180
        /// or more paints the right wall.
        /// </summary>
        internal static bool ShouldPaintRightSideWall(View3D view3D, bool applyRightAngleAxes = true)
        {
            var leftRightRAngAx = view3D._rAngAx;
            if (leftRightRAngAx)
            {
                var rotY = view3D._rotY;
                if (rotY == 0)
                {
                    return false;
                }

                return CorrectTheRotation(view3D, applyRightAngleAxes).Y <= 0;
            }

            var rotation = view3D._rotY;

            return rotation >= 180;
        }

        /// <summary>
        /// With right-angle axes the front wall is never painted. Otherwise it is painted for raw Y
        /// rotations in [90, 270): 90 and 200 give true, while 45 and 270 give false.
        /// </summary>
        internal static bool ShouldPaintFrontWall(View3D view3D)
        {
            var leftRightRAngAx = view3D._rAngAx;
            if (leftRightRAngAx)
            {
                return false;
            }

            var rotation = view3D._rotY;

            return rotation >= 90 && rotation < 270;
        }

        /// <summary>
        /// Returns (X, Y, 0) in degrees. Y is first normalized by GeometryHelper.ToPositiveDegree,
        /// and X is taken as given. The angles are folded and compressed only when right-angle axes
        /// are enabled on the view and applyRightAngleAxes is true; otherwise they come back
        /// unchanged apart from that normalization.
        /// </summary>
        internal static System.Windows.Media.Media3D.Vector3D CorrectTheRotation(View3D view3D, bool applyRightAngleAxes = true)
        {
            var rotX = view3D._rotX;
            var rotY = GeometryHelper.ToPositiveDegree(view3D._rotY);

            if (view3D._rAngAx & applyRightAngleAxes)
            {
                // Folds a Y above 90 into [-90, 90]. Values up to 270 are mirrored about 180, so
                // 120 becomes 60 and 200 becomes -20. Values above 270 move down by 360, so 300
                // becomes -60.
                if (rotY > 90)
                {
                    if (rotY > 270)
                    {
                        rotY = (rotY % 180) - 180;
                    }
                    else
                    {
                        rotY = 180 - rotY;
                    }
                }

                // Limit the maximum rotation to 90 degrees
                rotX = Math.Min(90, Math.Max(-90, rotX));

                // Reduce the sensitivity of rotations that are greater than 45 degrees
                if (Math.Abs(rotX) > 45)
                {
                    // Magnitudes above 45 are pulled toward 30 by keeping a quarter of the
                    // distance: 60 becomes 37.5, and the clamp limit 90 becomes 45. The adjusted X
                    // therefore never exceeds 45 in magnitude.
                    if (rotX > 0)
                    {
                        rotX = 30 + ((rotX - 30) / 4);
                    }
                    else
                    {
                        rotX = -30 + ((rotX + 30) / 4);
                    }
                }

                // Y gets the same compression as X, so -60 becomes -37.5 and 90 becomes 45.
                if (Math.Abs(rotY) > 45)
                {
                    if (rotY > 0)
                    {
                        rotY = 30 + ((rotY - 30) / 4);
                    }
                    else
                    {
                        rotY = -30 + ((rotY + 30) / 4);
                    }
                }
            }

            return new System.Windows.Media.Media3D.Vector3D(rotX, rotY, 0);
        }

        /// <summary>
        /// Clamps the perspective setting to [0.1, 240] and maps it linearly onto [0.2, 120]
        /// degrees. For example, 30 gives 0.2 + 29.9 × 119.8 / 239.9 ≈ 15.13. Values of 0.1 or
        /// below give 0.2, and anything above 240 gives 120. In this class the result serves both
        /// as the camera's field of view and as perspectiveValue for the rotation helpers.
        /// </summary>
        public static double GetFieldOfView(double perspective)
        {
            var minPersp1 = 0.1; // Excel min
            var maxPersp1 = 240;    // Excel max

            var minPersp2 = 0.2;
            var maxPersp2 = 120;

            var clippedPerspective = Math.Max(minPersp1, Math.Min(perspective, maxPersp1));

            var mappedPerspective = minPersp2 + (clippedPerspective - minPersp1) * (maxPersp2 - minPersp2) / (maxPersp1 - minPersp1);

            return mappedPerspective;
        }

        /// <summary>
        /// Builds the viewport used to project a shape's points. The model is the shape tree, or
        /// the three-wall box when the shape is null.
        /// </summary>
        private static System.Windows.Controls.Viewport3D BuildViewport3D(ThreeDGeometryShape threeDGeometryShape, View3D view3D, Rectangle plotAreaRect, double depthValue, bool applyRightAngleAxes = true)
        {
            double x = 0;
            double y = 0;
            double width = plotAreaRect.Width;
            double height = plotAreaRect.Height;

            var rotation = CorrectTheRotation(view3D, applyRightAngleAxes);
            var rotationX = rotation.X;
            var rotationY = rotation.Y;

            var leftRightRAngAx = view3D._rAngAx;

            var shouldTranslateZ = !applyRightAngleAxes || !leftRightRAngAx;

            var fieldOfView = GetFieldOfView(view3D._perspective);

            // The camera is orthographic only when right-angle axes are enabled and applied, which
            // is also the case where the rotation keeps Z unchanged.
            var cameraType = (leftRightRAngAx & applyRightAngleAxes) ? GrapeCity.Drawing.PresetCamera.OrthographicFront : GrapeCity.Drawing.PresetCamera.PerspectiveFront;
            var viewport = Chart3DHelper.BuildViewport3D(plotAreaRect.Width, plotAreaRect.Height, fieldOfView, cameraType);

            // For the null-shape box, the back wall moves to z = 0 when right-angle axes are on
            // and the folded Y is negative. The group built here replaces the empty one the
            // factory created, and later code reads the model back from Children[0].
            var model3DGroup = BuildModelGroup(threeDGeometryShape, plotAreaRect, depthValue, (leftRightRAngAx && rotationY < 0));

            ((ModelVisual3D)viewport.Children[0]).Content = model3DGroup;

            // Rotation must come before the camera fit. CorrectingCameraPosition sizes the camera
            // from the current vertex bounds, so fitting first would frame the unrotated box.
            RotateModel3D(model3DGroup, rotationX, rotationY, shouldTranslateZ, fieldOfView, !applyRightAngleAxes);
            Chart3DHelper.CorrectingCameraPosition(new List<Viewport3D> { viewport }, !applyRightAngleAxes);

            // Measure and Arrange give the viewport an actual size. The 3D-to-2D transform used by
            // From3DTo2DPoint maps into that size.
            viewport.Measure(new System.Windows.Size(width, height));
            viewport.Arrange(new System.Windows.Rect(x, y, width, height));
            return viewport;
        }

        /// <summary>
        /// Returns vertices 4 to 7 of the box from BuildMeshGeometry, in that method's floor order.
        /// </summary>
        internal static Point[] GetFloorPoints(View3D view3D, Rectangle plotAreaRect, double depthValue)
        {
            return getWallPoints(view3D, plotAreaRect, depthValue, 4, 5, 6, 7);
        }

        /// <summary>
        /// Returns vertices 0 to 3 of the box, which form the back quad.
        /// </summary>
        internal static Point[] GetBackWallPoints(View3D view3D, Rectangle plotAreaRect, double depthValue)
        {
            return getWallPoints(view3D, plotAreaRect, depthValue, 0, 1, 2, 3);
        }

        /// <summary>
        /// Returns vertices 8 to 11 of the box, which form the left side quad.
        /// </summary>
        internal static Point[] GetSideWallPoints(View3D view3D, Rectangle plotAreaRect, double depthValue)
        {
            return getWallPoints(view3D, plotAreaRect, depthValue, 8, 9, 10, 11);
        }

        /// <summary>
        /// Uses the overload that always builds the three-wall box, then projects four of its
        /// vertices. No NormalizePoint or rotation is needed here, because RotateMeshGeometry
        /// already rewrote the mesh positions in place. The points stay relative to the plot area.
        /// </summary>
        private static Point[] getWallPoints(View3D view3D, Rectangle plotAreaRect, double depthValue, int pI1, int pI2, int pI3, int pI4)
        {
            var viewport = BuildViewport3D(view3D, plotAreaRect, depthValue);

            var model3DGroup = (((System.Windows.Media.Media3D.ModelVisual3D)viewport.Children[0]).Content) as System.Windows.Media.Media3D.Model3DGroup;

            var geometryModel = (model3DGroup.Children[0]) as System.Windows.Media.Media3D.GeometryModel3D;

            var meshGeometry = (geometryModel.Geometry) as System.Windows.Media.Media3D.MeshGeometry3D;

            var positions = meshGeometry.Positions;

            var point0 = From3DTo2DPoint(viewport, positions[pI1]);
            var point1 = From3DTo2DPoint(viewport, positions[pI2]);
            var point2 = From3DTo2DPoint(viewport, positions[pI3]);
            var point3 = From3DTo2DPoint(viewport, positions[pI4]);

            return new Point[]
            {
                new Point(point0.X, point0.Y),
                new Point(point1.X, point1.Y),
                new Point(point2.X, point2.Y),
                new Point(point3.X, point3.Y),
            };
        }

        /// <summary>
        /// Returns the two end points of an axis line in the rotated space, or null for any
        /// position other than Left, Right, Top or Bottom. crossPosition is a fraction of the plot
        /// size; for example, 0.5 on a 400-pixel-wide plot puts a vertical axis at x = 200.
        /// </summary>
        internal static Point[] GetAxisAnchorPoints(ThreeDGeometryShape threeDGeometryShape, View3D view3D, Rectangle plotAreaRect, Position axisPosition, double depthValue, bool getRelativePoints, double crossPosition, bool applyRightAngleAxes = true)
        {
            var viewport = BuildViewport3D(threeDGeometryShape, view3D, plotAreaRect, depthValue, applyRightAngleAxes);

            var model3DGroup = (((System.Windows.Media.Media3D.ModelVisual3D)viewport.Children[0]).Content) as System.Windows.Media.Media3D.Model3DGroup;

            var geometryModel = (model3DGroup.Children[0]) as System.Windows.Media.Media3D.GeometryModel3D;

            var meshGeometry = (geometryModel.Geometry) as System.Windows.Media.Media3D.MeshGeometry3D;

            var positions = meshGeometry.Positions;

            var correctedRotation = CorrectTheRotation(view3D, applyRightAngleAxes);
            var rotationX = correctedRotation.X;
            var rotationY = correctedRotation.Y;
            var shouldTranslateZ = !applyRightAngleAxes || !view3D._rAngAx;
            var fieldOfView = GetFieldOfView(view3D._perspective);

            System.Windows.Point pt1, pt2;
            Point3D pt;
            switch (axisPosition)
            {
                case Position.Right:
                case Position.Left:
                    {
                        // When the right wall shows, the vertical axis runs along x = 0 at the
                        // back depth, and crossPosition is ignored. ShouldPaintRightSideWall is
                        // called with its default here, so right-angle axes count even when
                        // applyRightAngleAxes is false.
                        if (ShouldPaintRightSideWall(view3D))
                        {
                            pt = new Point3D(0, 0, depthValue);
                            NormalizePoint(ref pt, plotAreaRect);
                            RotateMeshPosition(ref pt, rotationX, rotationY, shouldTranslateZ, fieldOfView, !applyRightAngleAxes);
                            pt1 = From3DTo2DPoint(viewport, pt);
                            pt = new Point3D(0, plotAreaRect.Height, depthValue);
                            NormalizePoint(ref pt, plotAreaRect);
                            RotateMeshPosition(ref pt, rotationX, rotationY, shouldTranslateZ, fieldOfView, !applyRightAngleAxes);
                            pt2 = From3DTo2DPoint(viewport, pt);
                        }
                        else
                        {
                            // Otherwise the vertical axis sits at the crossing fraction of the
                            // width on the front plane z = 0, running from y = 0 down to y =
                            // height.
                            pt = new Point3D(plotAreaRect.Width * crossPosition, 0, 0);
                            NormalizePoint(ref pt, plotAreaRect);
                            RotateMeshPosition(ref pt, rotationX, rotationY, shouldTranslateZ, fieldOfView, !applyRightAngleAxes);

                            pt1 = From3DTo2DPoint(viewport, pt);
                            pt = new Point3D(plotAreaRect.Width * crossPosition, plotAreaRect.Height, 0);
                            NormalizePoint(ref pt, plotAreaRect);
                            RotateMeshPosition(ref pt, rotationX, rotationY, shouldTranslateZ, fieldOfView, !applyRightAngleAxes);
                            pt2 = From3DTo2DPoint(viewport, pt);
                        }
                    }
                    break;
                case Position.Top:
                case Position.Bottom:
                    {
                        // A horizontal axis spans the full width at the crossing fraction of the
                        // height, on z = 0. For example, crossPosition 1 on a 300-pixel-high plot
                        // puts it on the bottom edge, y = 300.
                        pt = new Point3D(0, plotAreaRect.Height * crossPosition, 0);
                        NormalizePoint(ref pt, plotAreaRect);
                        RotateMeshPosition(ref pt, rotationX, rotationY, shouldTranslateZ, fieldOfView, !applyRightAngleAxes);
                        pt1 = From3DTo2DPoint(viewport, pt);
                        pt = new Point3D(plotAreaRect.Width, plotAreaRect.Height * crossPosition, 0);
                        NormalizePoint(ref pt, plotAreaRect);
                        RotateMeshPosition(ref pt, rotationX, rotationY, shouldTranslateZ, fieldOfView, !applyRightAngleAxes);
                        pt2 = From3DTo2DPoint(viewport, pt);
                    }
                    break;
                default:
                    return null;
            }

            if (!getRelativePoints)
            {
                pt1.Offset(plotAreaRect.X, plotAreaRect.Y);
                pt2.Offset(plotAreaRect.X, plotAreaRect.Y);
            }

            return new Point[] { new Point(pt1.X, pt1.Y), new Point(pt2.X, pt2.Y) };
        }

        /// <summary>
        /// Creates a viewport whose only child is a ModelVisual3D holding an empty Model3DGroup.
        /// The other helpers read that child at index 0.
        /// </summary>
        public static System.Windows.Controls.Viewport3D BuildViewport3D(double viewportWidth, double viewportHeight, double fov, GrapeCity.Drawing.PresetCamera presetCamera)
        {
            System.Windows.Controls.Viewport3D viewport3D = new System.Windows.Controls.Viewport3D();
            viewport3D.Width = viewportWidth;
            viewport3D.Height = viewportHeight;
            viewport3D.ClipToBounds = false;

            SetupCamera(viewport3D, presetCamera, fov);

            ModelVisual3D modelVisual = new ModelVisual3D();
            Model3DGroup modelGroup = new Model3DGroup();
            modelVisual.Content = modelGroup;

            viewport3D.Children.Add(modelVisual);
            return viewport3D;
        }

        /// <summary>
        /// The point must already be normalized and rotated the same way as the model, and the
        /// viewport must have been arranged. When the first child is not a ModelVisual3D or WPF
        /// cannot produce the transform, (0, 0) is returned, which looks the same as a real point
        /// at the origin.
        /// </summary>
        public static System.Windows.Point From3DTo2DPoint(System.Windows.Controls.Viewport3D viewport3D, Point3D point3D)
        {
            if (viewport3D.Children[0] is System.Windows.Media.Media3D.ModelVisual3D modelVisual
                && modelVisual.TransformToAncestor(viewport3D) is var transform
                && transform != null
                && transform.Transform(point3D) is var point2D
                && point2D != null)
            {
                return point2D;
            }
            else
            {
                return default(System.Windows.Point);
            }
        }

        /// <summary>
        /// Appends the indices in the given order; each run of three forms one triangle.
        /// </summary>
        private static void AddIntValues(System.Windows.Media.Int32Collection triangles, params int[] vs)
        {
            for (int i = 0; i < vs.Length; i++)
            {
                triangles.Add(vs[i]);
            }
        }

        /// <summary>
        /// Any preset other than OrthographicFront gets a perspective camera. Both camera types sit
        /// on the negative Z axis looking toward +Z with up set to -Y. Model Y values, which grow
        /// downward like plot coordinates, therefore appear downward on screen.
        /// </summary>
        public static void SetupCamera(System.Windows.Controls.Viewport3D viewport3D, GrapeCity.Drawing.PresetCamera presetCamera, double fov)
        {
            if (presetCamera != GrapeCity.Drawing.PresetCamera.OrthographicFront)
            {
                var camera = SetupPerspectiveCamera(viewport3D, fov);
                viewport3D.Camera = camera;
            }
            else
            {
                // OrthographicCamera takes its fourth constructor argument as Width. The builders
                // in this class that add a model then call CorrectingCameraPosition, which
                // replaces both Width and Position from the model bounds.
                double aspectRatio = viewport3D.Width / viewport3D.Height;
                OrthographicCamera camera = new OrthographicCamera
                (
                   new Point3D(0, 0, -1),                 // the location of the camera
                   new System.Windows.Media.Media3D.Vector3D(0, 0, 1),      // the direction the camera is pointing
                   new System.Windows.Media.Media3D.Vector3D(0, -1, 0),     // the camera's up direction
                   aspectRatio                      // ratio of width to height of the viewing volume
                );

                viewport3D.Camera = camera;
            }
        }

        /// <summary>
        /// Places the camera so an object of half-size 0.5 × aspect fills the field of view, with
        /// the aspect ratio flipped to be at least 1. For a 400 × 300 viewport at 15.13°: aspect is
        /// 1.333, half-size is 0.667 and tan 7.565° ≈ 0.133, so the camera sits at z ≈ -5.02.
        /// </summary>
        private static PerspectiveCamera SetupPerspectiveCamera(System.Windows.Controls.Viewport3D viewport3D, double fov)
        {
            var camera = new PerspectiveCamera(
                     new Point3D(0, 0, -1),                 // the location of the camera
                     new System.Windows.Media.Media3D.Vector3D(0, 0, 1),      // the direction the camera is pointing
                     new System.Windows.Media.Media3D.Vector3D(0, -1, 0),     // the camera's up direction
                     fov                     // the camera's field of view
                );

            camera.FieldOfView = fov;

            // Calculate the aspect ratio of the viewport
            var aspectRatio = viewport3D.Width / viewport3D.Height;
            if (viewport3D.Width < viewport3D.Height)
            {
                aspectRatio = 1 / aspectRatio;
            }

            // Calculate the distance from the camera to the object based on the FOV and aspect ratio
            var fovRadians = fov * (Math.PI / 180);
            var objHalfSize = 0.5 * aspectRatio;
            var distance = (objHalfSize) / Math.Tan(fovRadians / 2);

            // Set the camera position to the calculated distance
            camera.Position = new Point3D(0, 0, -distance);

            return camera;
        }

        /// <summary>
        /// Rotates every child mesh in place. Each child must be a GeometryModel3D holding a
        /// MeshGeometry3D, since the cast results are used without checks; BuildModelGroup builds
        /// only such children.
        /// </summary>
        private static void RotateModel3D(Model3DGroup model3DGroup, double angleX, double angleY, bool translateZ, double perspectiveValue, bool correctRotateY)
        {
            var children = model3DGroup.Children;
            var count = children.Count;

            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    var geoModel = (children[i]) as GeometryModel3D;
                    var mesh = geoModel.Geometry as System.Windows.Media.Media3D.MeshGeometry3D;

                    RotateMeshGeometry(mesh, angleX, angleY, translateZ, perspectiveValue, correctRotateY);
                }
            }
        }

        /// <summary>
        /// Lowers an X angle by a shift that grows linearly with the mapped perspective p: shift =
        /// 30 − (100 − p) / 99.9 × 30. So p = 0.1 gives 0, p = 100 gives 30, and p ≈ 15.13 gives
        /// about 4.51, turning 20° into about 15.49°. The result is never negative, so any angle at
        /// or below the shift becomes 0.
        /// </summary>
        private static double ApplyZCorrection(double value, double perspectiveValue)
        {
            var maxValue = 30;
            var maxZPos = 0.1;
            var minZPos = 100;
            var valueShift = maxValue - ((minZPos - perspectiveValue) / (minZPos - maxZPos) * maxValue);

            value -= valueShift;

            value = Math.Max(value, 0);
            return value;
        }

        /// <summary>
        /// Returns 1 + 0.1 × √p; for example, p = 16 gives 1.4.
        /// </summary>
        private static double CalculateTranslationRatio(double perspectiveValue)
        {
            var ratio = 1 + (Math.Sqrt(perspectiveValue)) * 0.1;

            return ratio;
        }

        /// <summary>
        /// Rotates a direction vector, with angles in degrees as WPF quaternions take them. Without
        /// Z translation it applies the X rotation and then the Y rotation, keeping the resulting
        /// Z, unlike the mesh helpers. With Z translation the X angle is always Z-corrected,
        /// whereas the mesh helpers apply that correction only when correctRotateY is set.
        /// </summary>
        public static Vector3D RotateVector3D(Vector3D vector3D, double angleX, double angleY, bool translateZ, double perspectiveValue)
        {
            if (translateZ == false)
            {
                var matX = new Matrix3D();
                matX.Rotate(new Quaternion(new Vector3D(1, 0, 0), angleX));
                var matY = new Matrix3D();
                matY.Rotate(new Quaternion(new Vector3D(0, 1, 0), angleY));

                vector3D = matX.Transform(vector3D);
                vector3D = matY.Transform(vector3D);

                return vector3D;
            }

            angleX = ApplyZCorrection(angleX, perspectiveValue);

            var ratio = CalculateTranslationRatio(perspectiveValue);

            var rotXQtr = new Quaternion(new Vector3D(1, 0, 0), angleX);
            var rotYQtr = new Quaternion(new Vector3D(0, 1, 0), angleY);
            var rotationQuaternion = rotXQtr * rotYQtr;

            Matrix3D rotationMatirx = new Matrix3D();
            rotationMatirx.Rotate(rotationQuaternion);

            return rotationMatirx.Transform(vector3D);
        }

        /// <summary>
        /// Rewrites mesh.Positions in place, reading each vertex from a snapshot taken first. The
        /// parameters must match those later given to RotateMeshPosition for loose points, since
        /// both must give identical results for the same input.
        /// </summary>
        public static void RotateMeshGeometry(System.Windows.Media.Media3D.MeshGeometry3D mesh, double angleX, double angleY, bool translateZ, double perspectiveValue, bool correctRotateY)
        {
            Point3DCollection originalPositions = new Point3DCollection(mesh.Positions);

            if (translateZ == false)
            {
                var matX = new Matrix3D();
                matX.Rotate(new Quaternion(new Vector3D(1, 0, 0), angleX)); // Rotate around Y to move along X axis
                var matY = new Matrix3D();
                matY.Rotate(new Quaternion(new Vector3D(0, 1, 0), angleY));

                // In right-angle mode the original Z is put back after each axis rotation, so only
                // X and Y move. The X axis stays horizontal and the Y axis vertical on screen,
                // while depth is sheared instead. With an X angle of 0, rotating (0, 0, 1) by 20°
                // about Y moves its X by sin 20° ≈ 0.34 in magnitude but keeps Z = 1.
                for (int i = 0; i < mesh.Positions.Count; i++)
                {
                    var pt = originalPositions[i];
                    var xPt = matX.Transform(pt);
                    xPt.Z = pt.Z;
                    var yPt = matY.Transform(xPt);
                    yPt.Z = xPt.Z;
                    mesh.Positions[i] = yPt;
                }

                return;
            }

            // The X angle is Z-corrected only when correctRotateY is set; callers in this class
            // pass !applyRightAngleAxes.
            if (correctRotateY)
            {
                angleX = ApplyZCorrection(angleX, perspectiveValue);
            }

            var ratio = CalculateTranslationRatio(perspectiveValue);

            var rotXQtr = new Quaternion(new Vector3D(1, 0, 0), angleX); // Rotate around Y to move along X axis
            var rotYQtr = new Quaternion(new Vector3D(0, 1, 0), angleY);
            // Both axis rotations combine into one quaternion, so this is a true 3D rotation in
            // which X, Y and Z all change.
            var rotationQuaternion = rotXQtr * rotYQtr;

            Matrix3D rotationMatirx = new Matrix3D();
            rotationMatirx.Rotate(rotationQuaternion);

            for (int i = 0; i < mesh.Positions.Count; i++)
            {
                Point3D pt = originalPositions[i];
                Point3D vPoint = rotationMatirx.Transform(pt);

                mesh.Positions[i] = vPoint;
            }
        }

        /// <summary>
        /// Single-point version of RotateMeshGeometry. Both branches must stay in step with it, or
        /// projected points drift off the mesh the camera was fitted to.
        /// </summary>
        public static void RotateMeshPosition(ref Point3D point, double angleX, double angleY, bool translateZ, double perspectiveValue, bool correctRotateY)
        {
            var rotXQtr = new Quaternion(new Vector3D(1, 0, 0), angleX);
            var rotYQtr = new Quaternion(new Vector3D(0, 1, 0), angleY);

            if (translateZ == false)
            {
                var matrixX = new Matrix3D();
                matrixX.Rotate(rotXQtr); // Rotate around Y to move along X axis

                var matrixY = new Matrix3D();
                matrixY.Rotate(rotYQtr);

                var tPoint = matrixX.Transform(point);
                tPoint.Z = point.Z;
                var tPoint2 = matrixY.Transform(tPoint);
                tPoint2.Z = tPoint.Z;

                point = tPoint2;

                return;
            }


            if (correctRotateY)
            {
                angleX = ApplyZCorrection(angleX, perspectiveValue);
            }

            // The X quaternion is rebuilt because the Z correction may have changed angleX after
            // the first one was made.
            rotXQtr = new Quaternion(new Vector3D(1, 0, 0), angleX);

            var ratio = CalculateTranslationRatio(perspectiveValue);

            var rotationQuaternion = rotXQtr * rotYQtr;

            Matrix3D rotationMatrix = new Matrix3D();
            rotationMatrix.Rotate(rotationQuaternion);

            var originalPt = point;
            var newPoint = rotationMatrix.Transform(originalPt);

            point = newPoint;
        }
        #endregion

        /// <summary>
        /// This method calculates the camera position and the model positions and outputs the camera position.
        /// </summary>
        internal static void Calculate3DFitCamera(ThreeDGeometryShape threeDGeometryShape, View3D view3D, double depth, Rectangle plotAreaRect, bool applyRightAngleAxes, GrapeCity.Drawing.PresetCamera presetCamera, out GrapeCity.Spreadsheet.Drawing.Point3D position, out double width, out double fov)
        {
            // Repeats the build, rotate and fit steps of BuildViewport3D, but with the caller's
            // camera preset, and then reports the fitted camera. An orthographic camera yields its
            // position and width with fov 0; otherwise the perspective camera yields its position
            // and field of view with width 0.
            double x = 0;
            double y = 0;
            double viewWidth = plotAreaRect.Width;
            double viewHeight = plotAreaRect.Height;

            var rotation = CorrectTheRotation(view3D, applyRightAngleAxes);
            var rotationX = rotation.X;
            var rotationY = rotation.Y;

            bool leftRightRAngAx = view3D._rAngAx;
            bool translateZ = !applyRightAngleAxes || !leftRightRAngAx;

            var fieldOfView = GetFieldOfView(view3D._perspective);

            var viewport = Chart3DHelper.BuildViewport3D(plotAreaRect.Width, plotAreaRect.Height, fieldOfView, presetCamera);
            // Uses the same choice between box and shape, and the same back-wall flag, as the
            // private BuildViewport3D.
            var model3DGroup = BuildModelGroup(threeDGeometryShape, plotAreaRect, depth, (leftRightRAngAx && rotationY < 0));
            ((ModelVisual3D)viewport.Children[0]).Content = model3DGroup;

            RotateModel3D(model3DGroup, rotationX, rotationY, translateZ, fieldOfView, !applyRightAngleAxes);
            Chart3DHelper.CorrectingCameraPosition(new List<Viewport3D> { viewport }, !applyRightAngleAxes);

            viewport.Measure(new System.Windows.Size(viewWidth, viewHeight));
            viewport.Arrange(new System.Windows.Rect(x, y, viewWidth, viewHeight));
            Point3D cameraPosition;
            System.Windows.Media.Media3D.OrthographicCamera orthoCamera;
            System.Windows.Media.Media3D.PerspectiveCamera perspCamera;
            var camera = viewport.Camera;
            orthoCamera = camera as System.Windows.Media.Media3D.OrthographicCamera;
            if (orthoCamera != null)
            {
                cameraPosition = orthoCamera.Position;
                position = new GrapeCity.Spreadsheet.Drawing.Point3D(cameraPosition.X, cameraPosition.Y, cameraPosition.Z);
                width = orthoCamera.Width;
                fov = 0;
            }
            else
            {
                // This cast relies on SetupCamera having created either an orthographic or a
                // perspective camera.
                perspCamera = viewport.Camera as System.Windows.Media.Media3D.PerspectiveCamera;
                cameraPosition = perspCamera.Position;
                position = new GrapeCity.Spreadsheet.Drawing.Point3D(cameraPosition.X, cameraPosition.Y, cameraPosition.Z);
                width = 0;
                fov = perspCamera.FieldOfView;
            }
        }

        /// <summary>
        /// Fits each viewport's camera to the combined bounds of all model groups found across all
        /// the given viewports, so viewports passed together share one framing. Bounds come from
        /// raw mesh positions and ignore model transforms, which is why the rotation is baked into
        /// the positions first.
        /// </summary>
        public static void CorrectingCameraPosition(List<System.Windows.Controls.Viewport3D> viewport3Ds, bool shouldCorrectFov)
        {
            List<Model3D> modelGroups = new List<Model3D>(viewport3Ds.Count);
            foreach (var viewport in viewport3Ds)
            {
                for (int j = 0; j < viewport.Children.Count; j++)
                {
                    // Each child is cast straight to ModelVisual3D; only content that is a
                    // Model3DGroup is collected.
                    var modelVisual = (viewport.Children[j]) as System.Windows.Media.Media3D.ModelVisual3D;
                    var group = (modelVisual.Content) as System.Windows.Media.Media3D.Model3DGroup;
                    if (group != null)
                    {
                        Model3D model = group as Model3D;
                        modelGroups.Add(model);
                    }
                }
            }

            foreach (var viewport in viewport3Ds)
            {
                double viewWidth = viewport.Width;
                double viewHeight = viewport.Height;

                // The same combined box is recomputed for every viewport; only the viewport's size
                // and camera differ.
                var boundingBox = GetBoundingBox(modelGroups);

                var center = new Point3D(
                    boundingBox.X + boundingBox.SizeX / 2,
                    boundingBox.Y + boundingBox.SizeY / 2,
                    boundingBox.Z + boundingBox.SizeZ / 2);

                var aspectRatio = viewWidth / viewHeight;

                var camera = viewport.Camera;
                if (camera is System.Windows.Media.Media3D.OrthographicCamera orthoCamera)
                {
                    // The camera width is the larger of the box width and the box height times the
                    // aspect ratio, so both extents fit. For a 1 × 0.75 box in a 400 × 200
                    // viewport (aspect 2), 1 / 2 = 0.5 is less than 0.75, so the width becomes
                    // 1.5.
                    double boundingWidth = boundingBox.SizeX;
                    double boundingHeight = boundingBox.SizeY;

                    var widthOrHeight = boundingWidth;
                    var heightOrWidth = boundingHeight;

                    if ((widthOrHeight) / aspectRatio < heightOrWidth)
                    {
                        widthOrHeight = heightOrWidth * aspectRatio;
                    }

                    var cameraPosition = new Point3D(center.X, center.Y, -1);
                    orthoCamera.Position = cameraPosition;
                    orthoCamera.Width = widthOrHeight;
                }
                else if (camera is System.Windows.Media.Media3D.PerspectiveCamera perspectiveCamera)
                {
                    double boundingWidth = boundingBox.SizeX;
                    double boundingHeight = boundingBox.SizeY;

                    // When shouldCorrectFov is set, the angle from the perspective setting is
                    // replaced by the angle the box subtends at distance 1.
                    if (shouldCorrectFov)
                    {
                        var minCameraDst = 1;
                        var newFov = CalculateFieldOfView(new Size(viewWidth, viewHeight), minCameraDst, boundingBox.SizeX, boundingBox.SizeY);

                        perspectiveCamera.FieldOfView = newFov;
                    }

                    // halfFovRad holds the whole horizontal field of view in radians, since WPF
                    // measures FieldOfView horizontally. The vertical angle follows from it
                    // through the aspect ratio.
                    var halfFovRad = perspectiveCamera.FieldOfView * Math.PI / 180.0;
                    var verticalFOV = 2 * Math.Atan(Math.Tan(halfFovRad / 2.0) / aspectRatio);

                    // Computes the distance to the plane z = 0 that fits each extent, and the
                    // larger one wins. A box reaching toward the camera (negative Z) adds its
                    // depth. Example: a 1 × 0.75 box at aspect 4/3 and 15.13° needs about 3.77 for
                    // both extents; with the box starting at z = -0.2, the camera sits at z ≈
                    // -3.97.
                    var cameraDistanceToFitHeight = (boundingHeight / 2.0) / Math.Tan(verticalFOV / 2.0);
                    var cameraDistanceToFitWidth = (boundingWidth / 2.0) / Math.Tan(halfFovRad / 2.0);
                    var chosenCameraDst = Math.Max(cameraDistanceToFitHeight, cameraDistanceToFitWidth) - Math.Min(0, boundingBox.Z);

                    // LookDirection points from the camera to (center.X, center.Y, 0).
                    perspectiveCamera.Position = new Point3D(center.X, center.Y, -chosenCameraDst);
                    perspectiveCamera.LookDirection = new System.Windows.Media.Media3D.Vector3D(0, 0, chosenCameraDst);
                }
            }
        }

        /// <summary>
        /// Returns, in degrees, the horizontal field of view that shows the whole box at
        /// cameraDistance. It takes the larger of the angle the width subtends and the horizontal
        /// angle needed for the height to fit. Example: distance 1, a 1 × 0.75 box and a 400 × 400
        /// viewport give 53.13° for the width and 41.11° for the height, so 53.13° is returned.
        /// </summary>
        public static double CalculateFieldOfView(Size viewportSize, double cameraDistance, double boundingBoxWidth, double boundingBoxHeight)
        {
            double aspectRatio = viewportSize.Width / viewportSize.Height;
            double verticalFOV = 2 * Math.Atan(boundingBoxHeight / (2 * cameraDistance));
            double horizontalFOV = 2 * Math.Atan(boundingBoxWidth / (2 * cameraDistance));
            double neededHorizontalFOV = 2 * Math.Atan(Math.Tan(verticalFOV / 2) * aspectRatio);

            double fov;

            if (horizontalFOV > neededHorizontalFOV)
            {
                fov = horizontalFOV;
            }
            else
            {
                fov = neededHorizontalFOV;
            }

            return fov * (180 / Math.PI); // Convert to degrees
        }

        /// <summary>
        /// Returns the union of the given models' boxes; an empty list gives Rect3D.Empty.
        /// </summary>
        private static Rect3D GetBoundingBox(List<Model3D> modelGroup)
        {
            var bBox = Rect3D.Empty;
            foreach (var modelGroupItem in modelGroup)
            {
                bBox.Union(GetBoundingBox(modelGroupItem));
            }

            return bBox;
        }

        /// <summary>
        /// Works recursively. Groups merge their children's boxes, and meshes span their positions,
        /// starting from a zero-size box at the first vertex. Other model types, and meshes without
        /// positions, add nothing.
        /// </summary>
        private static Rect3D GetBoundingBox(Model3D model)
        {
            var bBox = Rect3D.Empty;

            if (model is Model3DGroup modelGroup)
            {
                foreach (var child in modelGroup.Children)
                {
                    if (bBox.IsEmpty)
                    {
                        bBox = GetBoundingBox(child);
                    }
                    else
                    {
                        bBox.Union(GetBoundingBox(child));
                    }
                }
            }
            else if (model is System.Windows.Media.Media3D.GeometryModel3D geometryModel)
            {
                if (geometryModel.Geometry is System.Windows.Media.Media3D.MeshGeometry3D mesh)
                {
                    var positions = mesh.Positions;

                    foreach (var position in positions)
                    {
                        if (bBox.IsEmpty)
                        {
                            bBox = new System.Windows.Media.Media3D.Rect3D(position, new System.Windows.Media.Media3D.Size3D());
                        }
                        else
                        {
                            bBox.Union(position);
                        }
                    }
                }
            }

            return bBox;
        }

        /// <summary>
        /// Steps from 1 to 1.2 once fov exceeds 50. With a fov from GetFieldOfView, that happens
        /// for perspective settings above about 99.8.
        /// </summary>
        internal static double GetTopRadiusScale(double fov)
        {
            if (fov > 50)
            {
                return 1.2;
            }

            return 1;
        }

        /// <summary>
        /// Uses the same threshold and factor as GetTopRadiusScale.
        /// </summary>
        internal static double GetHeightScale(double fov)
        {
            if (fov > 50)
            {
                return 1.2;
            }

            return 1;
        }

        /// <summary>
        /// Builds the projection viewport for the wall box rather than a shape. Unlike the
        /// shape-based path, the back-wall flag comes from ShouldPaintRightSideWall with
        /// right-angle axes applied. The mesh is added to the factory's existing group, so it
        /// becomes child 0 as getWallPoints expects.
        /// </summary>
        internal static System.Windows.Controls.Viewport3D BuildViewport3D(View3D view3D, Rectangle plotAreaRect, double depthValue, bool applyRightAngleAxes = true)
        {
            var rotation = CorrectTheRotation(view3D, applyRightAngleAxes);
            var rotationX = rotation.X;
            var rotationY = rotation.Y;

            var leftRightRAngAx = view3D._rAngAx;

            var shouldTranslateZ = !applyRightAngleAxes || !leftRightRAngAx;

            var x = 0;
            var y = 0;

            double width = plotAreaRect.Width;
            double height = plotAreaRect.Height;

            var meshGeometry = BuildMeshGeometry(plotAreaRect, depthValue, true, true, true, Chart3DHelper.ShouldPaintRightSideWall(view3D));

            var fieldOfView = GetFieldOfView(view3D._perspective);

            var cameraType = (leftRightRAngAx && applyRightAngleAxes) ? GrapeCity.Drawing.PresetCamera.OrthographicFront : GrapeCity.Drawing.PresetCamera.PerspectiveFront;
            var viewport = Chart3DHelper.BuildViewport3D(plotAreaRect.Width, plotAreaRect.Height, fieldOfView, cameraType);

            var model3DGroup = ((((System.Windows.Media.Media3D.ModelVisual3D)viewport.Children[0]).Content) as System.Windows.Media.Media3D.Model3DGroup);
            model3DGroup.Children.Add(new System.Windows.Media.Media3D.GeometryModel3D(meshGeometry, new System.Windows.Media.Media3D.DiffuseMaterial(System.Windows.Media.Brushes.Transparent)));

            RotateMeshGeometry(meshGeometry, rotationX, rotationY, shouldTranslateZ, fieldOfView, !applyRightAngleAxes);
            CorrectingCameraPosition(new List<Viewport3D> { viewport }, !applyRightAngleAxes);

            viewport.Measure(new System.Windows.Size(width, height));
            viewport.Arrange(new System.Windows.Rect(x, y, width, height));
            return viewport;
        }

        /// <summary>
        /// A null shape gives one transparent mesh of floor, back and side walls. Otherwise each
        /// node in the shape tree that has positions becomes its own mesh in the same flat group.
        /// </summary>
        private static Model3DGroup BuildModelGroup(ThreeDGeometryShape threeDGeometryShape, Rectangle plotAreaRect, double depth, bool shouldPaintRightSide)
        {
            var model3DGroup = new Model3DGroup();

            if (threeDGeometryShape == null)
            {
                var meshGeometry = BuildMeshGeometry(plotAreaRect, depth, true, true, true, shouldPaintRightSide);

                var geometryModel = new System.Windows.Media.Media3D.GeometryModel3D(meshGeometry, new System.Windows.Media.Media3D.DiffuseMaterial(System.Windows.Media.Brushes.Transparent));

                model3DGroup.Children.Add(geometryModel);
            }
            else
            {
                buildModelGroup(model3DGroup, threeDGeometryShape, plotAreaRect);
            }

            return model3DGroup;
        }

        /// <summary>
        /// Walks the shape tree depth-first, adding one model per node that has positions. Nodes
        /// without positions are skipped, but their children are still visited. Each child must be
        /// a ThreeDGeometryShape, because the cast result is used without a null check.
        /// </summary>
        private static void buildModelGroup(Model3DGroup model3DGroup, ThreeDGeometryShape threeDGeometryShape, Rectangle plotAreaRect)
        {
            if (threeDGeometryShape.Geometry3DPositions != null && threeDGeometryShape.Geometry3DPositions.Count > 0)
            {
                var meshGeometry = new System.Windows.Media.Media3D.MeshGeometry3D();

                var point3Ds = new Point3DCollection();
                var triangles = new System.Windows.Media.Int32Collection();

                int count = threeDGeometryShape.Geometry3DPositions.Count;
                for (int j = 0; j < count; j++)
                {
                    var point3D = threeDGeometryShape.Geometry3DPositions[j];
                    var xPoint = new System.Windows.Media.Media3D.Point3D(point3D.X, point3D.Y, point3D.Z);

                    // Uses the same normalization as the wall box, so shapes and walls share one
                    // space.
                    NormalizePoint(ref xPoint, plotAreaRect);

                    point3Ds.Add(xPoint);
                }

                // Consecutive triples of positions form triangles, and a count that is not a
                // multiple of 3 wraps around. For example, 4 positions give the triangles (0, 1,
                // 2) and (3, 0, 1).
                for (int j = 0; j < count; j += 3)
                {
                    triangles.Add(j);
                    triangles.Add((j + 1) % count);
                    triangles.Add((j + 2) % count);
                }

                meshGeometry.Positions = point3Ds;
                meshGeometry.TriangleIndices = triangles;

                var geometryModel = new System.Windows.Media.Media3D.GeometryModel3D(meshGeometry, new System.Windows.Media.Media3D.DiffuseMaterial(System.Windows.Media.Brushes.Transparent));

                model3DGroup.Children.Add(geometryModel);
            }

            var childCount = threeDGeometryShape.ChildCount;

            if (childCount > 0)
            {
                for (int i = 0; i < childCount; i++)
                {
                    var childShape = threeDGeometryShape.GetChildShape(i) as ThreeDGeometryShape;

                    buildModelGroup(model3DGroup, childShape, plotAreaRect);
                }
            }
        }

        /// <summary>
        /// Builds three quads in normalized space, centred on the plot area and divided by its
        /// longer side, so that side spans -0.5 to 0.5. For 400 × 300 with depth 100, x runs from
        /// -0.5 to 0.5, y from -0.375 to 0.375 and z from 0 to 0.25.
        /// </summary>
        private static System.Windows.Media.Media3D.MeshGeometry3D BuildMeshGeometry(Rectangle plotAreaRect, double depth, bool addFloor, bool addBackWall, bool addSideWall, bool shouldPaintSideWall)
        {
            double max = Math.Max(plotAreaRect.Width, plotAreaRect.Height);
            double x = 0;
            double y = 0;
            double width = (double)plotAreaRect.Width;
            double height = (double)plotAreaRect.Height;

            var center = new Point(plotAreaRect.Width / 2, plotAreaRect.Height / 2);

            depth /= max;

            var meshGeometry = new System.Windows.Media.Media3D.MeshGeometry3D();

            var point3Ds = new Point3DCollection();
            var triangles = new System.Windows.Media.Int32Collection();

            // back
            point3Ds.Add(new Point3D((x - center.X) / max, (y - center.Y) / max, shouldPaintSideWall ? 0 : depth));
            // The back quad lies at full depth, or on the front plane z = 0 when
            // shouldPaintSideWall is set.
            point3Ds.Add(new Point3D((width - center.X) / max, (y - center.Y) / max, shouldPaintSideWall ? 0 : depth));
            point3Ds.Add(new Point3D((width - center.X) / max, (height - center.Y) / max, shouldPaintSideWall ? 0 : depth));
            point3Ds.Add(new Point3D((x - center.X) / max, (height - center.Y) / max, shouldPaintSideWall ? 0 : depth));
            // Each quad is two triangles, (0, 3, 2) and (0, 2, 1); the floor and side quads use
            // the same pattern offset by 4 and 8.
            AddIntValues(triangles, 0, 3, 2, 0, 2, 1);

            // floor
            point3Ds.Add(new Point3D((x - center.X) / max, (height - center.Y) / max, 0));
            // The floor is the bottom edge y = height, since Y grows downward, and spans z from 0
            // to depth.
            point3Ds.Add(new Point3D((x - center.X) / max, (height - center.Y) / max, depth));
            point3Ds.Add(new Point3D((width - center.X) / max, (height - center.Y) / max, depth));
            point3Ds.Add(new Point3D((width - center.X) / max, (height - center.Y) / max, 0));
            AddIntValues(triangles, 4, 7, 6, 4, 6, 5);

            // side
            point3Ds.Add(new Point3D((x - center.X) / max, (y - center.Y) / max, 0));
            // The side wall is the left edge x = 0, spanning the full height and depth.
            point3Ds.Add(new Point3D((x - center.X) / max, (y - center.Y) / max, depth));
            point3Ds.Add(new Point3D((x - center.X) / max, (height - center.Y) / max, depth));
            point3Ds.Add(new Point3D((x - center.X) / max, (height - center.Y) / max, 0));
            AddIntValues(triangles, 8, 11, 10, 8, 10, 9);

            meshGeometry.Positions = point3Ds;
            meshGeometry.TriangleIndices = triangles;

            return meshGeometry;
        }

        /// <summary>
        /// Maps plot-area pixels into the normalized space of BuildMeshGeometry: X and Y are taken
        /// relative to the plot centre, and all three coordinates are divided by the longer side.
        /// For a 400 × 300 plot, (400, 300, 100) becomes (0.5, 0.375, 0.25).
        /// </summary>
        private static void NormalizePoint(ref Point3D point, Rectangle plotAreaRect)
        {
            var max = Math.Max(plotAreaRect.Width, plotAreaRect.Height);
            var origin = new Point(plotAreaRect.Width / 2, plotAreaRect.Height / 2);

            point = new Point3D((point.X - origin.X) / max, (point.Y - origin.Y) / max, point.Z / max);
        }
    }
}
