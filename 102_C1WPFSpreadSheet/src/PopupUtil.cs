using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Provides methods for positioning popups relative to elements.
    /// </summary>
    public static class PopupUtil
    {
        /// <summary>
        /// Positions a popup relative to an element using the given anchor points.
        /// </summary>
        /// <param name="popup">The popup.</param>
        /// <param name="popupAnchor">The anchor point for the popup.</param>
        /// <param name="element">The element.</param>
        /// <param name="elementAnchor">The anchor point for the element.</param>
        public static void Position(Popup popup, Anchor popupAnchor, FrameworkElement element, Anchor elementAnchor) {
            // The point is computed relative to the root visual and then written straight into the
            // popup offsets.
            Point p = TestPosition(popup, popupAnchor, element, elementAnchor);
            Position(popup, p);
        }

        /// <summary>
        /// Positions a popup using the specified offset.
        /// </summary>
        /// <param name="popup">The popup.</param>
        /// <param name="point">The offset to use as a reference position.</param>
        public static void Position(Popup popup, Point point)
        {
            // A NaN coordinate leaves the current offset on that axis unchanged, so a caller can
            // move the popup along one axis only.
            popup.HorizontalOffset = !double.IsNaN(point.X) ? point.X : popup.HorizontalOffset;
            popup.VerticalOffset = !double.IsNaN(point.Y) ? point.Y : popup.VerticalOffset;
        }

        /// <summary>
        /// Calculates an offset used to position a popup.
        /// </summary>
        /// <param name="positionElement">The FrameworkElement where the popup is located.</param>
        /// <param name="positionAnchor">The anchor point of the popup.</param>
        /// <param name="element">The element.</param>
        /// <param name="elementAnchor">The anchor point of the element.</param>
        /// <param name="elementOffset">The offset to apply to the final result.</param>
        /// <param name="overlapHorizontal">The amount the popup should overlap with the element horizontally.</param>
        /// <param name="overlapVertical">The amount the popup should overlap with the element vertically.</param>
        /// <param name="flowDir">The text direction.</param>
        /// <returns>
        /// A point value representing the number of pixels a
        /// popup window should be offset based on information provided.
        /// </returns>
        public static Point TestPosition(FrameworkElement positionElement, Anchor positionAnchor, FrameworkElement element, Anchor elementAnchor, Point elementOffset,
                                         double overlapHorizontal, double overlapVertical, System.Windows.FlowDirection flowDir)
        {
            // Any failure during layout or transform lookup, such as an element not yet in a
            // visual tree, yields (0,0) rather than an exception.
            try {
                // Calculate offset relative to anchors of parent and popup.
                AnchorOffset(element.ActualSize(), ref elementOffset, elementAnchor, overlapHorizontal, overlapVertical, flowDir);

                // With no position element the popup anchor adds nothing, so the popup's top-left
                // corner lands on the element anchor.
                Point pOffset = new Point();
                if (positionElement != null) {
                    AnchorOffset(positionElement.ActualSize(), ref pOffset, positionAnchor, overlapHorizontal, overlapVertical, flowDir);
                }

                // The popup anchor offset is subtracted so that the chosen popup corner, not its
                // top-left, meets the element anchor. For example, an element anchor at (100,20)
                // and a popup anchor offset of (30,0) give (70,20).
                Point requestedPt = new Point(elementOffset.X - pOffset.X, elementOffset.Y - pOffset.Y);
                // The element's own root position is removed here and added back by the transform
                // below, so the element's transform is applied to the requested point only once.
                Point pPt = GetPosition(element, new Point());
                Point clickPtFix = new Point(requestedPt.X - pPt.X, requestedPt.Y - pPt.Y);
                Point offset = GetPosition(element, clickPtFix);

                return offset;
            }
            catch (Exception) {
                return new Point();
            }
        }

        /// <summary>
        /// Returns the position of an element relative to the root visual.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="point">The point used to calculate the position.</param>
        /// <returns>
        /// A <see cref="Point"/> value representing the position of an element relative to the root visual.
        /// </returns>
        public static Point GetPosition(UIElement element, Point point)
        {
            // The transform targets the root visual, so the result is in root coordinates and not
            // in the coordinates of the element's direct parent.
            UIElement root = PlatformIndependent.C1GetRootVisual(element);
            Point pos = element.C1TransformToVisual(root).Transform(point);
            return pos;
        }

        /// <summary>
        /// Calculates an offset used to position a popup.
        /// </summary>
        /// <param name="positionElement">The FrameworkElement where the popup is located.</param>
        /// <param name="positionAnchor">The anchor point of the popup.</param>
        /// <param name="element">The element.</param>
        /// <param name="elementAnchor">The anchor point of the element.</param>
        /// <param name="elementOffset">The offset to apply to the final result.</param>
        /// <param name="overlapHorizontal">The amount the popup should overlap with the element horizontally.</param>
        /// <param name="overlapVertical">The amount the popup should overlap with the element vertically.</param>
        /// <returns>
        /// A point value representing the number of pixels a
        /// popup window should be offset based on information provided.
        /// </returns>
        public static Point TestPosition(FrameworkElement positionElement, Anchor positionAnchor, FrameworkElement element, Anchor elementAnchor, Point elementOffset, double overlapHorizontal, double overlapVertical) {
            // This overload always uses left-to-right flow, which only changes the result for a
            // Center anchor.
            return TestPosition(positionElement, positionAnchor, element, elementAnchor, elementOffset, overlapHorizontal, overlapVertical, FlowDirection.LeftToRight);
        }

        /// <summary>
        /// Calculates an offset used to position a popup.
        /// </summary>
        /// <param name="popup">The popup.</param>
        /// <param name="popupAnchor">The anchor point of the popup.</param>
        /// <param name="element">The element.</param>
        /// <param name="elementAnchor">The anchor point of the parent.</param>
        /// <param name="overlapHorizontal">The amount the popup should overlap with the element horizontally.</param>
        /// <param name="overlapVertical">The amount the popup should overlap with the element vertically.</param>
        /// <returns>
        /// a point representing the number of pixels a
        /// popup window should be offset based on information provided.
        /// </returns>
        public static Point TestPosition(Popup popup, Anchor popupAnchor, FrameworkElement element, Anchor elementAnchor, double overlapHorizontal, double overlapVertical) {
            // A popup child that is not a FrameworkElement becomes null, so the popup anchor is
            // ignored.
            return TestPosition(popup.Child as FrameworkElement, popupAnchor, element, elementAnchor, overlapHorizontal, overlapVertical);
        }

        /// <summary>
        /// Calculates an offset used to position a popup.
        /// </summary>
        /// <param name="popup">The popup.</param>
        /// <param name="popupAnchor">The anchor point of the popup.</param>
        /// <param name="element">The element.</param>
        /// <param name="elementAnchor">The anchor point of the parent.</param>
        /// <returns>
        /// a point representing the number of pixels a
        /// popup window should be offset based on information provided.
        /// </returns>
        public static Point TestPosition(Popup popup, Anchor popupAnchor, FrameworkElement element, Anchor elementAnchor) {
            // No overlap is applied, so right and bottom anchors fall exactly on the element's
            // edges.
            return TestPosition(popup, popupAnchor, element, elementAnchor, 0, 0);
        }

        /// <summary>
        /// Calculates an offset used to position a popup.
        /// </summary>
        /// <param name="positionElement">The FrameworkElement where the popup is located.</param>
        /// <param name="positionAnchor">The anchor point of the popup.</param>
        /// <param name="element">The element.</param>
        /// <param name="elementAnchor">The anchor point of the parent.</param>
        /// <param name="overlapHorizontal">The amount the popup should overlap with the element horizontally.</param>
        /// <param name="overlapVertical">The amount the popup should overlap with the element vertically.</param>
        /// <returns>
        /// a point representing the number of pixels a
        /// popup window should be offset based on information provided.
        /// </returns>
        public static Point TestPosition(FrameworkElement positionElement, Anchor positionAnchor, FrameworkElement element, Anchor elementAnchor, double overlapHorizontal, double overlapVertical) {
            // The element's root position is the starting offset that the anchor offsets are added
            // to.
            try {
                UIElement root = PlatformIndependent.C1GetRootVisual(element);
                GeneralTransform trans = element.C1TransformToVisual(root);
                Point rootPosition = trans.Transform(new Point());
                return TestPosition(positionElement, positionAnchor, element, elementAnchor, rootPosition, overlapHorizontal, overlapVertical);
            }
            catch (Exception) {
                return new Point();
            }
        }

        /// <summary>
        /// Only the offset for the given anchor is added to p; TopLeft adds nothing. Overlap pulls
        /// a right or bottom anchor back inside the element, so a width of 200 with an overlap of
        /// 10 adds 190.
        /// </summary>
        static private void AnchorOffset(Size elementSize, ref Point p, Anchor anchor, double overlapHorizontal, double overlapVertical, FlowDirection flowDir) {
            double size;
            if (anchor == Anchor.TopRight || anchor == Anchor.BottomRight) {
                size = elementSize.Width - overlapHorizontal;
                p.X += size;
            }
            if (anchor == Anchor.BottomLeft || anchor == Anchor.BottomRight) {
                size = elementSize.Height - overlapVertical;
                p.Y += size;
            }
            // Center ignores overlap, and under right-to-left flow it subtracts half the width, so
            // X moves left.
            if (anchor == Anchor.Center) {
                size = elementSize.Width / 2;
                p.X = flowDir == FlowDirection.LeftToRight ? p.X + size : p.X - size;
                size = elementSize.Height / 2;
                p.Y += size;
            }
        }
    }
}
