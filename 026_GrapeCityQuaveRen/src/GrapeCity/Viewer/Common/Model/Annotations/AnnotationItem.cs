/*
 * Base model for one annotation on a page. It wraps an underlying native item, reports its bounds
 * and carries a fixed set of editing capabilities chosen at construction. Equality and hashing
 * depend only on the native item and the runtime type.
 */
using System;
using System.Linq.Expressions;

// ReSharper disable CheckNamespace
namespace GrapeCity.Viewer.Common.Model.Annotations
{
    public abstract class AnnotationItem : ActiveModel
    {
        public static readonly Size MinSize = new Size(0.5, 0.5);
        private readonly Caps _caps;
        private readonly object _nativeItem;

        /// <summary>
        /// Flags combine, so MoveResize is Move | Resize (0x03), and a check for one capability
        /// should test its bit.
        /// </summary>
        [Flags]
        public enum Caps
        {
            None = 0,
            Move = 0x01,
            Resize = 0x02,
            MoveResize = Move | Resize,
            Rotate = 0x04,
            PropertiesAndDelete = 0x08
        }

        protected AnnotationItem(Caps caps, object nativeItem)
        {
            _caps = caps;
            _nativeItem = nativeItem;
        }

        public object NativeItem
        {
            get { return _nativeItem; }
        }

        public abstract Rect Bounds { get; set; }

        /// <summary>
        /// Defaults to Bounds, and subclasses can override it to report a different painted area.
        /// </summary>
        public virtual Rect PaintBounds
        {
            get { return Bounds; }
        }

        public Caps UiEditCaps
        {
            get { return _caps; }
        }

        protected bool Equals(AnnotationItem other)
        {
            return Equals(_nativeItem, other._nativeItem);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Wrappers of different subclasses are never equal, even when they wrap the same
            // native item.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((AnnotationItem)obj);
        }

        public override int GetHashCode()
        {
            return _nativeItem == null ? 0 : _nativeItem.GetHashCode();
        }
    }
}
