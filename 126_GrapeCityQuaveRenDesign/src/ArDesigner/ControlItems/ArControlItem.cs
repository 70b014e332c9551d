/*
 * Wraps a report-model ARControl so the designer surface can treat it as a control item tied to a
 * section. It exposes the control's bounds, computes resized or moved bounds from a dragged handle
 * and a delta, and writes the result back to the control. UpdateBounds passes AdjustNewBounds to
 * UpdateProperty as the update function. UpdateProperty reads the current property value through
 * TypeDescriptor and stores the new value with BehaviorsImpl.SetProperty. GetMovingPoint gives the
 * corner or edge point that a drag of a given handle is anchored to. Derived cross-section items
 * override these members but keep the same wrapped control and section.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;

#endregion

namespace GrapeCity.QuaveRen.Design.ArDesigner.ControlItems
{
    /// <summary>
    /// WrapperArControl
    /// </summary>
    internal class ArControlItem : IControlItem, IReportItem<ARControl>
    {
        /// <summary>
        /// The wrapped report control; both fields are set once in the constructor and are never
        /// null after it.
        /// </summary>
        private readonly ARControl _arControl;
        private readonly ISectionItem _sectionItem;

        /// <summary>
        /// Constructor
        /// </summary>
        public ArControlItem(ISectionItem sectionItem, ARControl arControl)
        {
            // Both arguments are checked before either field is assigned, so a failed construction
            // throws before anything is stored.
            if (arControl == null)
            {
                throw new ArgumentNullException("arControl");
            }
            if (sectionItem == null)
            {
                throw new ArgumentNullException("sectionItem");
            }

            _sectionItem = sectionItem;
            _arControl = arControl;
        }

        #region IReportItem members

        /// Инкапcулированный объект - элемент отчета
        public ARControl ReportItem
        {
            get { return _arControl; }
        }
        /// Инкапcулированный объект - элемент отчета
        IComponent IReportItem.ReportItem
        {
            // Returns the same object as the typed ReportItem, which lets Equals compare items
            // through the non-generic interface.
            get { return _arControl; }
        }

        #endregion

        #region IControlItem members

        /// <summary>
        /// Bounds
        /// </summary>
        public virtual RectangleF Bounds
        {
            // Reads the wrapped control's Bounds on every call, so a value written by UpdateBounds
            // shows up on the next read.
            get { return _arControl.Bounds; }
        }

        /// <summary>
        /// Используется для рисования и захвата (как показано выше)
        /// </summary>
        public virtual RectangleF EffectiveBoundsWithinSection
        {
            // By default the section-relative bounds equal Bounds; cross-section items override
            // this to give only the part that lies in the current section.
            get { return Bounds; }
        }

        /// <summary>
        /// Section
        /// </summary>
        public ISectionItem Section
        {
            get
            {
                return _sectionItem;
            }
        }
        #endregion

        /// <summary>
        /// Looks up the named property through TypeDescriptor, passes its current value to update,
        /// and stores the result with BehaviorsImpl.SetProperty. If obj has no property of that
        /// name, nothing happens. The cast to T fails if the stored value is not a T.
        /// </summary>
        protected void UpdateProperty<T>(object obj, string propertyName, Converter<T, T> update)
        {
            var descriptor = TypeDescriptor.GetProperties(obj)[propertyName];
            if (descriptor == null) { return; }
            var oldValue = (T)descriptor.GetValue(obj);
            var newValue = update(oldValue);
            var s = ((IComponent)_arControl).Site.GetService(typeof(IDesignerHost));
            BehaviorsImpl.SetProperty(obj, propertyName, newValue);
        }
        /// <summary>
        /// Returns default(T) instead of throwing when obj has no property of that name.
        /// </summary>
        protected static T GetPropertyValue<T>(object obj, string propertyName)
        {
            var descriptor = TypeDescriptor.GetProperties(obj)[propertyName];
            if (descriptor == null)
            {
                return default(T);
            }
            else
            {
                return (T)descriptor.GetValue(obj);
            }
        }

        #region implementation of IControlItem interface

        /// <summary>
        /// Computes the bounds the control would have after dragging the given handle by delta,
        /// without changing the control. Each handle moves only its own edges, so the opposite
        /// edges stay fixed. Example: bounds at (10,10) with size 50×20 and HitUpperLeft with delta
        /// (5,3) give left 15, top 13, right 60 and bottom 30, which is a 45×17 rectangle.
        /// </summary>
        public virtual RectangleF AdjustNewBounds(HitTestPoints hitTestPoints, SizeF delta)
        {
            var value = Bounds;
            var left = value.Left;
            var top = value.Top;
            var right = value.Right;
            var bottom = value.Bottom;

            switch (hitTestPoints)
            {
                case HitTestPoints.HitUpperLeft:
                    left += delta.Width;
                    top += delta.Height;
                    break;
                case HitTestPoints.HitTop:
                    top += delta.Height;
                    break;
                case HitTestPoints.HitUpperRight:
                    right += delta.Width;
                    top += delta.Height;
                    break;
                // Right and bottom handles change only the size, so the location is kept and the
                // rectangle is returned directly.
                case HitTestPoints.HitRight:
                    value.Width += delta.Width;
                    return value;
                case HitTestPoints.HitLowerRight:
                    bottom += delta.Height;
                    right += delta.Width;
                    break;
                case HitTestPoints.HitBottom:
                    value.Height += delta.Height;
                    return value;
                case HitTestPoints.HitLowerLeft:
                    bottom += delta.Height;
                    left += delta.Width;
                    break;
                case HitTestPoints.HitLeft:
                    left += delta.Width;
                    break;
                // A move shifts the whole rectangle by delta and keeps its size.
                case HitTestPoints.HitMove:
                    value.Offset(delta.ToPointF());
                    return value;
            }

            // A handle value not listed above leaves all edges unchanged, so the original bounds
            // are returned.
            return RectangleF.FromLTRB(left, top, right, bottom);
        }

        /// Изменяет границы элемента
        public virtual void UpdateBounds(HitTestPoints hitTestPoints, SizeF delta)
        {
            // The lambda ignores the value it is given, because AdjustNewBounds reads Bounds
            // itself.
            UpdateProperty<RectangleF>(_arControl, "Bounds", (bounds) => AdjustNewBounds(hitTestPoints, delta));
        }

        /// <summary>
        /// Возвращает точку, используемую при перемещении
        /// </summary>
        public virtual PointF GetMovingPoint(HitTestPoints hitTestPoints)
        {
            // Maps each handle to the corner it sits on. Top, left and move use the top-left
            // location, right-side handles add Width, and bottom handles add Height. Any other
            // value throws InvalidEnumArgumentException.
            var value = Bounds;
            var location = value.Location;

            switch (hitTestPoints)
            {
                case HitTestPoints.HitTop:
                case HitTestPoints.HitUpperLeft:
                case HitTestPoints.HitLeft:
                case HitTestPoints.HitMove:
                    break;
                case HitTestPoints.HitUpperRight:
                case HitTestPoints.HitRight:
                    location.X += value.Width;
                    break;
                case HitTestPoints.HitLowerRight:
                    location.Y += value.Height;
                    location.X += value.Width;
                    break;
                case HitTestPoints.HitLowerLeft:
                case HitTestPoints.HitBottom:
                    location.Y += value.Height;
                    break;
                default:
                    throw new InvalidEnumArgumentException("hitTestPoints");
            }

            return location;
        }
        #endregion

        /// <summary>
        /// Two items are equal when they wrap the same report object, compared by reference through
        /// IReportItem, whatever their concrete item types are.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as IReportItem;
            return other != null && ReportItem == other.ReportItem;
        }
    }
}
