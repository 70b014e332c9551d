/*
 * Arranges a parent element's children into top, bottom, left, right and center regions, with four
 * corner settings that decide which border strip takes each corner. Each child's region and each
 * corner's setting are stored as dynamic properties on the elements. The static getters and
 * setters read and write them, and Layout reads them back. Layout makes two passes over the
 * filtered children. The first pass finds the thickest child on each side. The second pass places
 * every child into a rectangle built from those thicknesses, the parent's spacing and the corner
 * styles.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Dynamic;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout
{
    internal sealed class BorderLayoutEngine : LayoutEngine
    {
        public override DynamicType GetDynamicType()
        {
            return DynamicType;
        }

        public static BorderLayoutLocality GetLocality(IElement element)
        {
            return (BorderLayoutLocality)Element.GetDynamicProperty(element, LocalityProperty);
        }

        public static void SetLocality(IElement element, BorderLayoutLocality value)
        {
            Element.SetDynamicProperty(element, LocalityProperty, value);
        }

        public static BorderLayoutCornerStyle GetTopLeftCorner(IElement element)
        {
            return (BorderLayoutCornerStyle)Element.GetDynamicProperty(element, TopLeftCornerProperty);
        }

        public static void SetTopLeftCorner(IElement element, BorderLayoutCornerStyle value)
        {
            Element.SetDynamicProperty(element, TopLeftCornerProperty, value);
        }

        public static BorderLayoutCornerStyle GetTopRightCorner(IElement element)
        {
            return (BorderLayoutCornerStyle)Element.GetDynamicProperty(element, TopRightCornerProperty);
        }

        public static void SetTopRightCorner(IElement element, BorderLayoutCornerStyle value)
        {
            Element.SetDynamicProperty(element, TopRightCornerProperty, value);
        }

        public static BorderLayoutCornerStyle GetBottomLeftCorner(IElement element)
        {
            return (BorderLayoutCornerStyle)Element.GetDynamicProperty(element, BottomLeftCornerProperty);
        }

        public static void SetBottomLeftCorner(IElement element, BorderLayoutCornerStyle value)
        {
            Element.SetDynamicProperty(element, BottomLeftCornerProperty, value);
        }

        public static BorderLayoutCornerStyle GetBottomRightCorner(IElement element)
        {
            return (BorderLayoutCornerStyle)Element.GetDynamicProperty(element, BottomRightCornerProperty);
        }

        public static void SetBottomRightCorner(IElement element, BorderLayoutCornerStyle value)
        {
            Element.SetDynamicProperty(element, BottomRightCornerProperty, value);
        }

        /// <summary>
        /// Static fields initialize in textual order, so this descriptor has to stay above the
        /// property declarations below, which pass it to DynamicProperty.Declare; moved below them,
        /// they would receive null.
        /// </summary>
        public static readonly DynamicType DynamicType
            = DynamicType.Declare(typeof(BorderLayoutEngine));

        /// <summary>
        /// Locality is set on child elements and picked up in both passes of Layout; the four
        /// corner properties are read from the parent being laid out.
        /// </summary>
        public static readonly DynamicProperty LocalityProperty =
            DynamicProperty.Declare("Locality", DynamicType, typeof(BorderLayoutLocality));
        public static readonly DynamicProperty TopLeftCornerProperty =
            DynamicProperty.Declare("TopLeftCorner", DynamicType, typeof(BorderLayoutCornerStyle));
        public static readonly DynamicProperty TopRightCornerProperty =
            DynamicProperty.Declare("TopRightCorner", DynamicType, typeof(BorderLayoutCornerStyle));
        public static readonly DynamicProperty BottomLeftCornerProperty =
            DynamicProperty.Declare("BottomLeftCorner", DynamicType, typeof(BorderLayoutCornerStyle));
        public static readonly DynamicProperty BottomRightCornerProperty =
            DynamicProperty.Declare("BottomRightCorner", DynamicType, typeof(BorderLayoutCornerStyle));

        /// <summary>
        /// The second pass writes Bounds onto the same arranged children that the first pass
        /// measured, so a child's pre-existing Bounds size decides how thick its border strip is.
        /// </summary>
        public override void Layout(IElement parent, System.Drawing.Rectangle layoutBounds, IElementFilter childFilter)
        {
            // A null parent returns without touching any child.
            if (parent == null)
            {
                return;
            }

            // Spacing is added between the border strips and the client area, and it also trims
            // the client area on sides that have no border child.
            int verticalSpace = GetVerticalSpace(parent);
            int horizontalSpace = GetHorizontalSpace(parent);
            BorderLayoutCornerStyle topLeftCornerStyle = GetTopLeftCorner(parent);
            BorderLayoutCornerStyle topRightCornerStyle = GetTopRightCorner(parent);
            BorderLayoutCornerStyle bottomLeftCornerStyle = GetBottomLeftCorner(parent);
            BorderLayoutCornerStyle bottomRightCornerStyle = GetBottomRightCorner(parent);
            // Every side starts at zero, so a side with no child of that locality gets a
            // zero-thickness strip.
            var borderSize = new Padding();

            // The anonymous delegate captures borderSize as a variable, so the maxima written
            // inside it are still visible after LayoutChildElements returns. Top and bottom track
            // the tallest child; left and right track the widest.
            LayoutChildElements(parent, childFilter,
                delegate (IElement child, IArrangedElement arrangedChild)
                {
                    // Center children, and any locality not listed, do not affect the border
                    // thickness.
                    switch (BorderLayoutEngine.GetLocality(child))
                    {
                        case BorderLayoutLocality.Top:
                            if (borderSize.Top < arrangedChild.Bounds.Height)
                            {
                                borderSize.Top = arrangedChild.Bounds.Height;
                            }
                            break;
                        case BorderLayoutLocality.Bottom:
                            if (borderSize.Bottom < arrangedChild.Bounds.Height)
                            {
                                borderSize.Bottom = arrangedChild.Bounds.Height;
                            }
                            break;
                        case BorderLayoutLocality.Left:
                            if (borderSize.Left < arrangedChild.Bounds.Width)
                            {
                                borderSize.Left = arrangedChild.Bounds.Width;
                            }
                            break;
                        case BorderLayoutLocality.Right:
                            if (borderSize.Right < arrangedChild.Bounds.Width)
                            {
                                borderSize.Right = arrangedChild.Bounds.Width;
                            }
                            break;
                    }
                });

            // Each strip first spans the full length of its edge, so all four corners are covered
            // twice until the corner switches below trim them.
            Rectangle topBorderBounds = new Rectangle(layoutBounds.Left, layoutBounds.Top, layoutBounds.Width, borderSize.Top);
            Rectangle bottomBorderBounds = new Rectangle(layoutBounds.Left, layoutBounds.Bottom - borderSize.Bottom, layoutBounds.Width, borderSize.Bottom);
            Rectangle leftBorderBounds = new Rectangle(layoutBounds.Left, layoutBounds.Top, borderSize.Left, layoutBounds.Height);
            Rectangle rightBorderBounds = new Rectangle(layoutBounds.Right - borderSize.Right, layoutBounds.Top, borderSize.Right, layoutBounds.Height);
            // The client area is the rectangle DeflateRectangle returns for layoutBounds and
            // borderSize. Inflate with negative amounts then removes the spacing from both sides
            // of each axis, e.g. horizontalSpace 4 and verticalSpace 2 turn a 130x70 area into
            // 122x66, moved 4 right and 2 down.
            Rectangle clientBounds = Rectangle.Inflate(Alignmentor.DeflateRectangle(layoutBounds, borderSize), -horizontalSpace, -verticalSpace);

            // HorizontalExtended gives the corner to the top strip and shortens the left strip,
            // VerticalExtended gives it to the left strip and shortens the top one, and Empty
            // shortens both. With layoutBounds (0,0,200,100), Top 20, Left 30, verticalSpace 2 and
            // horizontalSpace 4, Empty moves the left strip to Y 22 with height 78 and the top
            // strip to X 34 with width 166. Any other style leaves both strips over the corner.
            switch (topLeftCornerStyle)
            {
                case BorderLayoutCornerStyle.HorizontalExtended:
                    leftBorderBounds.Y += borderSize.Top + verticalSpace;
                    leftBorderBounds.Height -= borderSize.Top + verticalSpace;
                    break;
                case BorderLayoutCornerStyle.VerticalExtended:
                    topBorderBounds.X += borderSize.Left + horizontalSpace;
                    topBorderBounds.Width -= borderSize.Left + horizontalSpace;
                    break;
                case BorderLayoutCornerStyle.Empty:
                    leftBorderBounds.Y += borderSize.Top + verticalSpace;
                    leftBorderBounds.Height -= borderSize.Top + verticalSpace;
                    topBorderBounds.X += borderSize.Left + horizontalSpace;
                    topBorderBounds.Width -= borderSize.Left + horizontalSpace;
                    break;
            }

            // On the right-hand side the top strip's X stays anchored at its left end, so only its
            // Width shrinks; the right strip is shifted down just as the left one is at the
            // top-left corner.
            switch (topRightCornerStyle)
            {
                case BorderLayoutCornerStyle.HorizontalExtended:
                    rightBorderBounds.Y += borderSize.Top + verticalSpace;
                    rightBorderBounds.Height -= borderSize.Top + verticalSpace;
                    break;
                case BorderLayoutCornerStyle.VerticalExtended:
                    topBorderBounds.Width -= borderSize.Right + horizontalSpace;
                    break;
                case BorderLayoutCornerStyle.Empty:
                    rightBorderBounds.Y += borderSize.Top + verticalSpace;
                    rightBorderBounds.Height -= borderSize.Top + verticalSpace;
                    topBorderBounds.Width -= borderSize.Right + horizontalSpace;
                    break;
            }

            // At the bottom corners the left strip keeps its Y and only loses height, while the
            // bottom strip is shifted right as the top strip is at the top-left corner.
            switch (bottomLeftCornerStyle)
            {
                case BorderLayoutCornerStyle.HorizontalExtended:
                    leftBorderBounds.Height -= borderSize.Bottom + verticalSpace;
                    break;
                case BorderLayoutCornerStyle.VerticalExtended:
                    bottomBorderBounds.X += borderSize.Left + horizontalSpace;
                    bottomBorderBounds.Width -= borderSize.Left + horizontalSpace;
                    break;
                case BorderLayoutCornerStyle.Empty:
                    leftBorderBounds.Height -= borderSize.Bottom + verticalSpace;
                    bottomBorderBounds.X += borderSize.Left + horizontalSpace;
                    bottomBorderBounds.Width -= borderSize.Left + horizontalSpace;
                    break;
            }

            // Both strips end at this corner, so only their Height or Width is reduced and no X or
            // Y moves.
            switch (bottomRightCornerStyle)
            {
                case BorderLayoutCornerStyle.HorizontalExtended:
                    rightBorderBounds.Height -= borderSize.Bottom + verticalSpace;
                    break;
                case BorderLayoutCornerStyle.VerticalExtended:
                    bottomBorderBounds.Width -= borderSize.Right + horizontalSpace;
                    break;
                case BorderLayoutCornerStyle.Empty:
                    rightBorderBounds.Height -= borderSize.Bottom + verticalSpace;
                    bottomBorderBounds.Width -= borderSize.Right + horizontalSpace;
                    break;
            }

            // This pass runs with the same filter as the measuring pass, so the children placed
            // are the ones that were measured.
            LayoutChildElements(parent, childFilter,
                delegate (IElement child, IArrangedElement arrangedChild)
                {
                    switch (BorderLayoutEngine.GetLocality(child))
                    {
                        case BorderLayoutLocality.Top:
                            // Top and bottom children keep their own height and take the strip's
                            // position and width, so a child shorter than the tallest one sits at
                            // the strip's top edge.
                            arrangedChild.Bounds = new Rectangle(topBorderBounds.Left, topBorderBounds.Top, topBorderBounds.Width, arrangedChild.Bounds.Height);
                            break;
                        case BorderLayoutLocality.Bottom:
                            arrangedChild.Bounds = new Rectangle(bottomBorderBounds.Left, bottomBorderBounds.Top, bottomBorderBounds.Width, arrangedChild.Bounds.Height);
                            break;
                        case BorderLayoutLocality.Left:
                            // Left and right children keep their own width and stretch to the
                            // strip's height after the corner adjustments.
                            arrangedChild.Bounds = new Rectangle(leftBorderBounds.Left, leftBorderBounds.Top, arrangedChild.Bounds.Width, leftBorderBounds.Height);
                            break;
                        case BorderLayoutLocality.Right:
                            arrangedChild.Bounds = new Rectangle(rightBorderBounds.Left, rightBorderBounds.Top, arrangedChild.Bounds.Width, rightBorderBounds.Height);
                            break;
                        case BorderLayoutLocality.Center:
                            // Every Center child gets the same client rectangle, so several center
                            // children overlap.
                            arrangedChild.Bounds = clientBounds;
                            break;
                    }
                });
        }

        /// <summary>
        /// The available size is returned unchanged; children are not consulted.
        /// </summary>
        public override System.Drawing.Size Measure(IElement parent, System.Drawing.Size layoutSize, IElementFilter childFilter)
        {
            return layoutSize;
        }

        public static void Layout(System.Drawing.Rectangle bounds, IVisual top, IVisual bottom, IVisual left, IVisual right, IVisual center, int verticalSpace, int horizontalSpace)
        {
        }
    }
}
