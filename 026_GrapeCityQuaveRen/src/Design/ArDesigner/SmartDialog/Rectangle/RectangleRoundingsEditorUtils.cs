/*
 * Static helpers for editing the corner radii of Shape and CrossSectionBox controls with grab
 * handles drawn inside the adorner window. They convert between stored radii and pixel distances
 * in the glyph area, locate and outline diamond-shaped handles, and write edited radii back
 * through ComponentProperty. Shape radii are scaled on a 0–200 range against the glyph's shorter
 * side. CrossSectionBox radii are scaled against the box's size on the design surface times dpiX,
 * capped at 1000. An unset corner falls back to the Default radius, and GetEqualCorners groups
 * corners that have the same effective radius.
 */
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.SectionReportModel;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq.Expressions;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
    internal sealed class RectangleRoundingsEditorUtils
    {
        /// <summary>
        /// HandleSize also sets the inset used by GetRectangleGlyphBounds.
        /// </summary>
        public const int HandleSize = 8;
        public const int HandleOffset = 4;

        /// <summary>
        /// Returns the member name from a lambda such as () =&gt; shape.RoundingRadius, so the
        /// property name stays tied to the real member. Any lambda body that is not a member access
        /// throws.
        /// </summary>
        private static string GetPropertyName<T>(Expression<Func<T>> propertyLambda)
        {
            var member = propertyLambda.Body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("Valid lambda-expression required (e.g. '() => object.Property')");
            }

            return member.Member.Name;
        }

        /// <summary>
        /// Converts a corner's stored radius to pixels in the glyph area. For a Shape with a 120×80
        /// glyph and radius 50: 50 × 80/200 = 20 pixels. For a CrossSectionBox, the radius is first
        /// capped at half of GetCrossBoxMaxRadius and then scaled by minBounds divided by that
        /// maximum.
        /// </summary>
        public static int GetCornerRadius(IServiceProvider serviceProvider, SmartPanelBehaviorService behaviorService, ReportControlDesigner designer, CornerType cornerType)
        {
            System.Drawing.Rectangle glyphBounds = GetRectangleGlyphBounds(behaviorService);
            float minBounds = Math.Min(glyphBounds.Width, glyphBounds.Height);
            var cornersRadius = GetCornersRadius(designer);

            // CornerType.All uses the Default radius, treated as 0 when unset. Individual corners
            // go through GetRadius, which applies its own fallback.
            float radiusValue = cornersRadius.Default ?? 0f;

            if (cornerType != CornerType.All)
            {
                radiusValue = GetRadius(cornersRadius, cornerType);
            }

            // Only Shape and CrossSectionBox controls are accepted; any other type throws here.
            if (!(designer.Control is CrossSectionBox || designer.Control is Shape))
                throw new ArgumentException(nameof(designer));

            var deviderW = minBounds / 200f;
            if (designer.Control is CrossSectionBox)
            {
                var scaleRatio = GetCrossBoxMaxRadius(serviceProvider, designer);
                radiusValue = Math.Min(scaleRatio / 2, radiusValue);
                deviderW = minBounds / scaleRatio;
            }

            return (int)(radiusValue * deviderW);
        }

        /// <summary>
        /// Returns the box's shorter side on the section surface times Globals.dpiX, clamped to the
        /// range 0.1 to 1000. For example, a shorter side of 1 with a dpiX of 96 gives 96. When the
        /// root designer is not a ReportDesigner, the result falls back to 0.1.
        /// </summary>
        internal static float GetCrossBoxMaxRadius(IServiceProvider serviceProvider, ReportControlDesigner designer)
        {
            float minBounds = .1f;
            var designerHost = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
            // The cast requires the control's Parent to be a Section.
            if (designerHost.GetDesigner(designerHost.RootComponent) is ReportDesigner.ReportDesigner reportDesigner)
            {
                var bounds = reportDesigner.DesignerSurfaceView
                    .GetSectionSurface((Section)designer.Control.Parent)
                    .GetControlItem(designer.Control).Bounds;
                minBounds = Math.Min(bounds.Width, bounds.Height);
            }
            return Math.Min(1000, Math.Max(.1f, minBounds * Globals.dpiX));
        }

        /// <summary>
        /// Handles sit at fixed 4-pixel insets: the top and left edges use 4, and the bottom and
        /// right edges are computed from the glyph rectangle's far side (bottom adds 4, right
        /// subtracts 4). All shares the TopLeft position, and an unknown corner type gives
        /// Point.Empty.
        /// </summary>
        public static Point GetGrabHandleOrigin(SmartPanelBehaviorService behaviorService, CornerType typeType)
        {
            System.Drawing.Rectangle glyphBounds = GetRectangleGlyphBounds(behaviorService);

            if (typeType == CornerType.All || typeType == CornerType.TopLeft)
                return new Point(4, 4);
            if (typeType == CornerType.BottomLeft)
                return new Point(4, glyphBounds.Y + glyphBounds.Height + 4);
            if (typeType == CornerType.TopRight)
                return new Point(glyphBounds.X + glyphBounds.Width - 4, 4);
            if (typeType == CornerType.BottomRight)
                return new Point(glyphBounds.X + glyphBounds.Width - 4, glyphBounds.Y + glyphBounds.Height + 4);
            return Point.Empty;
        }

        /// <summary>
        /// Shrinks the adorner bounds by one pixel in each dimension, then insets them by
        /// HandleSize horizontally and twice that vertically. A 201×151 window at (0,0) becomes
        /// (8,16) with size 184×118. The result is Empty when there is no behavior service or
        /// adorner window.
        /// </summary>
        public static System.Drawing.Rectangle GetRectangleGlyphBounds(SmartPanelBehaviorService behaviorService)
        {
            if (behaviorService == null || behaviorService.AdornerWindowControl == null)
            {
                return System.Drawing.Rectangle.Empty;
            }

            System.Drawing.Rectangle adornerBounds = behaviorService.AdornerWindowControl.Bounds;
            adornerBounds.Width -= 1;
            adornerBounds.Height -= 1;

            int glyphHandleBorder = HandleSize;
            int offset = glyphHandleBorder * 2;
            adornerBounds.Inflate(-glyphHandleBorder, -offset);

            return adornerBounds;
        }

        /// <summary>
        /// Orders two corners by effective radius, after the Default fallback, reading the
        /// designer's radii afresh for each side.
        /// </summary>
        public static int CompareCorners(ReportControlDesigner designer, CornerType x, CornerType y)
        {
            float xRadius = GetRadius(GetCornersRadius(designer), x);
            float yRadius = GetRadius(GetCornersRadius(designer), y);

            return xRadius.CompareTo(yRadius);
        }

        /// <summary>
        /// Returns the corner's own value when it is set, otherwise Default, otherwise 0. For All
        /// or any other type, only Default (or 0) is returned.
        /// </summary>
        public static float GetRadius(CornersRadius cornersRadius, CornerType cornerType)
        {
            float radiusValue = cornersRadius.Default ?? default;

            if (cornerType == CornerType.TopLeft)
            {
                var cornerRadius = cornersRadius.TopLeft ?? radiusValue;
                radiusValue = cornerRadius;
            }

            if (cornerType == CornerType.TopRight)
            {
                var cornerRadius = cornersRadius.TopRight ?? radiusValue;
                radiusValue = cornerRadius;
            }

            if (cornerType == CornerType.BottomLeft)
            {
                var cornerRadius = cornersRadius.BottomLeft ?? radiusValue;
                radiusValue = cornerRadius;
            }

            if (cornerType == CornerType.BottomRight)
            {
                var cornerRadius = cornersRadius.BottomRight ?? radiusValue;
                radiusValue = cornerRadius;
            }

            return radiusValue;

        }

        /// <summary>
        /// Sorts the caller's array in place by radius, then returns each run of equal radii as its
        /// own array. Radii of TL 5, TR 10, BL 5 and BR 10 give two groups of two corners each. The
        /// array must not be empty, because the first pass reads type[0] and type[1] unless the
        /// length is 1.
        /// </summary>
        public static List<CornerType[]> GetEqualCorners(CornerType[] type, ReportControlDesigner designer)
        {
            List<CornerType[]> result = new List<CornerType[]>();
            Array.Sort(type, (x, y) => CompareCorners(designer, x, y));
            int start = 0, current = 0;
            do
            {
                current++;
                // A run ends at the end of the array or where the next corner's radius differs
                // from the run's first corner.
                if (current == type.Length || CompareCorners(designer, type[start], type[current]) != 0)
                {
                    CornerType[] copyCorner = new CornerType[current - start];
                    Array.Copy(type, start, copyCorner, 0, current - start);
                    result.Add(copyCorner);
                    start = current;
                }

            } while (current < type.Length);

            return result;
        }

        /// <summary>
        /// Builds a closed diamond through the midpoints of the four sides of bounds, starting at
        /// the top and running clockwise.
        /// </summary>
        public static GraphicsPath CreateHandleGlyphBorder(System.Drawing.Rectangle bounds)
        {
            GraphicsPath border = new GraphicsPath();
            border.StartFigure();
            border.AddLine(bounds.X + bounds.Width / 2, bounds.Y, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2);
            border.AddLine(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2, bounds.X + bounds.Width / 2, bounds.Y + bounds.Height);
            border.AddLine(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height, bounds.X, bounds.Y + bounds.Height / 2);
            border.AddLine(bounds.X, bounds.Y + bounds.Height / 2, bounds.X + bounds.Width / 2, bounds.Y);
            border.CloseFigure();
            return border;
        }

        /// <summary>
        /// Writes one corner's radius and keeps the other corners and Default unchanged. With
        /// transform set, the radius arrives in glyph pixels and is converted back to the stored
        /// scale, the inverse of GetCornerRadius. For a Shape with an 80-pixel shorter side, 20
        /// pixels becomes 20 × 200/80 = 50, capped at 100. Other control types are ignored, and
        /// CornerType.All throws.
        /// </summary>
        internal static void SetCornersRadius(IServiceProvider serviceProvider, SmartPanelBehaviorService behaviorService, ReportControlDesigner designer, CornerType corner, float radius, bool transform)
        {
            var shape = designer.Control as Shape;
            var crossBox = designer.Control as CrossSectionBox;
            if (shape == null && crossBox == null)
                return;

            var cornersRadius = shape != null ? shape.RoundingRadius : crossBox.Radius;
            CornersRadius editedRadius;

            if (transform)
            {
                var glyphBounds = GetRectangleGlyphBounds(behaviorService);
                float minBounds = Math.Min(glyphBounds.Width, glyphBounds.Height);

                if (crossBox != null)
                {
                    var maxRadius = GetCrossBoxMaxRadius(serviceProvider, designer);
                    radius = Math.Min(1000, radius * maxRadius / minBounds);
                }
                else
                {
                    radius = Math.Min(100, radius * 200 / minBounds); //the maximum is 100, while the radius is scaled from 0 to 200
                }
            }

            switch (corner)
            {
                case CornerType.TopLeft:
                    editedRadius = new CornersRadius(cornersRadius.Default)
                    {
                        TopLeft = radius,
                        TopRight = cornersRadius.TopRight,
                        BottomLeft = cornersRadius.BottomLeft,
                        BottomRight = cornersRadius.BottomRight
                    };
                    break;
                case CornerType.TopRight:
                    editedRadius = new CornersRadius(cornersRadius.Default)
                    {
                        TopLeft = cornersRadius.TopLeft,
                        TopRight = radius,
                        BottomLeft = cornersRadius.BottomLeft,
                        BottomRight = cornersRadius.BottomRight
                    };
                    break;
                case CornerType.BottomLeft:
                    editedRadius = new CornersRadius(cornersRadius.Default)
                    {
                        TopLeft = cornersRadius.TopLeft,
                        TopRight = cornersRadius.TopRight,
                        BottomLeft = radius,
                        BottomRight = cornersRadius.BottomRight
                    };
                    break;
                case CornerType.BottomRight:
                    editedRadius = new CornersRadius(cornersRadius.Default)
                    {
                        TopLeft = cornersRadius.TopLeft,
                        TopRight = cornersRadius.TopRight,
                        BottomLeft = cornersRadius.BottomLeft,
                        BottomRight = radius
                    };
                    break;
                default:
                    throw new ArgumentException(nameof(corner));
            }

            ComponentProperty itemProperty = null;
            string propertyName = null;
            if (shape != null)
            {
                propertyName = GetPropertyName(() => shape.RoundingRadius);
                itemProperty = ComponentProperty.Create(shape, propertyName);
            }

            if (crossBox != null)
            {
                propertyName = GetPropertyName(() => crossBox.Radius);
                itemProperty = ComponentProperty.Create(crossBox, propertyName);
            }

            if (propertyName != null)
            {
                itemProperty.SetValue(editedRadius);
                return;
            }

            throw new ArgumentException("Property hasn't been set. Please check that designer.Control is either Shape or CrossSectionBox.");
        }

        /// <summary>
        /// Any control that is neither a Shape nor a CrossSectionBox yields default(CornersRadius).
        /// </summary>
        internal static CornersRadius GetCornersRadius(ReportControlDesigner designer)
        {
            var shape = designer.Control as Shape;
            var crossBox = designer.Control as CrossSectionBox;
            if (shape == null)
                return crossBox == null ? default : crossBox.Radius;
            return shape.RoundingRadius;
        }

        /// <summary>
        /// Returns the first set corner in the order TopLeft, TopRight, BottomLeft, BottomRight,
        /// otherwise Default, otherwise 0. For example, if only BottomLeft is set to 12, the result
        /// is 12 even when Default is 5.
        /// </summary>
        public static float GetDefaultRadius(ReportControlDesigner designer)
        {
            var cornersRadius = GetCornersRadius(designer);

            float? topLeftRadius = cornersRadius.TopLeft;
            float? topRightRadius = cornersRadius.TopRight;
            float? bottomLeftRadius = cornersRadius.BottomLeft;
            float? bottomRightRadius = cornersRadius.BottomRight;

            if (topLeftRadius.HasValue)
                return (float)topLeftRadius.Value;
            if (topRightRadius.HasValue)
                return (float)topRightRadius.Value;
            if (bottomLeftRadius.HasValue)
                return (float)bottomLeftRadius.Value;
            if (bottomRightRadius.HasValue)
                return (float)bottomRightRadius.Value;

            return cornersRadius.Default ?? 0;
        }
    }
}
