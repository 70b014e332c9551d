/*
 * Display devices mark areas dirty or clean, update, scroll, and paint their owner's elements.
 * Static helpers convert points and rectangles between an element's own coordinates and those of
 * its container by adding up visual locations along the parent chain. ElementDisplayDevice sends
 * invalidation, validation and update to the display of its owner's enclosing container, passing
 * rectangles through the conversion first.
 */
using System.Drawing;

using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views {
    internal abstract class DisplayDevice : Device {
        public DisplayDevice(IElementContainer owner) : base(owner) { }

        public abstract void Invalidate(Rectangle rectangle);

        public abstract void Validate(Rectangle rectangle);

        public abstract void Update();

        public abstract void Scroll(int xOffset, int yOffset, Rectangle scrollRectangle, Rectangle clipRectangle);

        /// <summary>
        /// Paints starting from the owning container, limited to the given clip rectangle.
        /// </summary>
        protected internal virtual void OnPaint(PaintContext context, Rectangle clipRectangle) {
            Visual.PaintElement(this.Owner, context, clipRectangle);
        }

        /// <summary>
        /// Uses the same rectangle as both the scroll area and the clip.
        /// </summary>
        public void Scroll(int xOffset, int yOffset, Rectangle rectangle) {
            this.Scroll(xOffset, yOffset, rectangle, rectangle);
        }

        /// <summary>
        /// Walks up Parent from the element and stops at null or at the first IElementContainer,
        /// adding the Location of each IVisual found; a visual equal to the one just counted is not
        /// added twice. For example, an element at (5,3) inside a parent at (10,20) gives (15,23).
        /// Every element passed through is cast to IChaos, so each must implement it.
        /// </summary>
        private static Point GetElementOffset(IElement element) {
            Point point = Point.Empty;
            IVisual visual = null;
            for (; element != null && !(element is IElementContainer); element = element.Parent) {
                IVisual target = ((IChaos)element).Query<IVisual>();
                if (target != null) {
                    if (visual != target) {
                        point.Offset(target.Location.X, target.Location.Y);
                    }
                    visual = target;
                }
            }
            return point;
        }

        /// <summary>
        /// Point is a struct, so Offset changes only the local copy and the caller's value stays as
        /// it was. With an offset of (15,23), the point (2,2) becomes (17,25).
        /// </summary>
        public static Point PointElementToContainer(IElement element, Point point) {
            Point elementOffset = DisplayDevice.GetElementOffset(element);
            point.Offset(elementOffset.X, elementOffset.Y);
            return point;
        }

        /// <summary>
        /// The reverse of PointElementToContainer: (17,25) with an offset of (15,23) gives back
        /// (2,2).
        /// </summary>
        public static Point PointContainerToElement(IElement element, Point point) {
            Point elementOffset = DisplayDevice.GetElementOffset(element);
            point.Offset(-elementOffset.X, -elementOffset.Y);
            return point;
        }

        public static Rectangle RectangleElementToContainer(IElement element, Rectangle rectangle) {
            Point elementOffset = DisplayDevice.GetElementOffset(element);
            rectangle.Offset(elementOffset.X, elementOffset.Y);
            return rectangle;
        }

        public static Rectangle RectangleContainerToElement(IElement element, Rectangle rectangle) {
            Point elementOffset = DisplayDevice.GetElementOffset(element);
            rectangle.Offset(-elementOffset.X, -elementOffset.Y);
            return rectangle;
        }
    }

    internal class ElementDisplayDevice : DisplayDevice {
        public ElementDisplayDevice(IElementContainer owner) : base(owner) { }

        /// <summary>
        /// The request is dropped when the owner has no container or that container has no display;
        /// otherwise the rectangle goes through RectangleElementToContainer before being handed up.
        /// </summary>
        public override void Invalidate(Rectangle rectangle) {
            if (Owner.Container == null
                || Owner.Container.Display == null) {
                return;
            }
            Owner.Container.Display.Invalidate(DisplayDevice.RectangleElementToContainer(base.Owner, rectangle));
        }

        /// <summary>
        /// Same guard and forwarding as Invalidate.
        /// </summary>
        public override void Validate(Rectangle rectangle) {
            if (Owner.Container == null
                || Owner.Container.Display == null) {
                return;
            }
            Owner.Container.Display.Validate(DisplayDevice.RectangleElementToContainer(base.Owner, rectangle));
        }

        /// <summary>
        /// Same guard as Invalidate; no rectangle is involved, so the call is passed up as it is.
        /// </summary>
        public override void Update() {
            if (Owner.Container == null
                || Owner.Container.Display == null) {
                return;
            }
            Owner.Container.Display.Update();
        }

        public override void Scroll(int xOffset, int yOffset, Rectangle scrollRectangle, Rectangle clipRectangle) {
        }
    }
}
