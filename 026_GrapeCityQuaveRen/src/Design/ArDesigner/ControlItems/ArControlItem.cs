/*
 * Lets the designer move and resize a report control by dragging one of its hit-test handles,
 * keeping the control together with the section item it belongs to. AdjustNewBounds works out the
 * rectangle a drag would produce from the current Bounds and a delta. UpdateBounds writes that
 * rectangle to the control's "Bounds" property through UpdateProperty, which reads the current
 * value by property descriptor and stores the result with BehaviorsImpl.SetProperty.
 * GetMovingPoint gives the point the drag follows. Subclasses override these members for lines,
 * page breaks and cross-section controls.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;

#nullable disable

namespace GrapeCity.QuaveRen.Design.ArDesigner.ControlItems
{
	internal class ArControlItem : IControlItem, IReportItem<ARControl>, IReportItem, IResizableControl
	{
		private readonly ARControl _arControl;

		private readonly ISectionItem _sectionItem;

		/// <summary>
		/// Throws ArgumentNullException for a null argument, checking arControl before sectionItem.
		/// </summary>
		public ArControlItem(ISectionItem sectionItem, ARControl arControl)
		{
			if (arControl == null)
			{
				throw new ArgumentNullException(nameof(arControl));
			}

			if (sectionItem == null)
			{
				throw new ArgumentNullException(nameof(sectionItem));
			}

			this._sectionItem = sectionItem;

			this._arControl = arControl;
		}

		public virtual RectangleF Bounds => this._arControl.Bounds;

		public virtual RectangleF EffectiveBoundsWithinSection => this.Bounds;

		public ISectionItem Section => this._sectionItem;

		/// <summary>
		/// Reads the named property through TypeDescriptor, passes its value to update and stores
		/// the result through BehaviorsImpl.SetProperty; when the object has no such property it
		/// returns without calling update, and the cast throws if the property is not of type T.
		/// </summary>
		protected void UpdateProperty<T>(object obj, string propertyName, Converter<T, T> update)
		{
			var propDescriptor = TypeDescriptor.GetProperties(obj)[propertyName];
			if (propDescriptor == null)
			{
				return;
			}

			var value = (T)propDescriptor.GetValue(obj);
			T result = update(value);
			((IComponent)this._arControl).Site.GetService(typeof(IDesignerHost));

			BehaviorsImpl.SetProperty<T>(obj, propertyName, result);
		}

		/// <summary>
		/// Yields default(T) when the property is missing, for example false for bool or null for
		/// string.
		/// </summary>
		protected static T GetPropertyValue<T>(object obj, string propertyName)
		{
			var propDescriptor = TypeDescriptor.GetProperties(obj)[propertyName];
			if (propDescriptor != null)
			{
				return (T)propDescriptor.GetValue(obj);
			}

			return default(T);
		}

		/// <summary>
		/// Move, bottom and right change location or size in place and return early; the other
		/// handles rebuild from edges so the opposite edge stays put, e.g. bounds L10 T20 R40 B60
		/// with HitUpperLeft and delta (5,-3) give L15 T17 R40 B60; unlisted values return the
		/// bounds unchanged.
		/// </summary>
		public virtual RectangleF AdjustNewBounds(HitTestPoints hitTestPoints, SizeF delta)
		{
			var newBounds = this.Bounds;

			var left = newBounds.Left;
			var top = newBounds.Top;
			var right = newBounds.Right;
			var bottom = newBounds.Bottom;

			switch (hitTestPoints)
			{
				case HitTestPoints.HitMove:
					newBounds.Offset(delta.ToPointF());
					return newBounds;

				case HitTestPoints.HitBottom:
					newBounds.Height = newBounds.Height + delta.Height;
					return newBounds;
				case HitTestPoints.HitLeft:
					left = left + delta.Width;
					break;
				case HitTestPoints.HitLowerLeft:
					bottom = bottom + delta.Height;
					left = left + delta.Width;
					break;
				case HitTestPoints.HitLowerRight:
					bottom = bottom + delta.Height;
					right = right + delta.Width;
					break;
				case HitTestPoints.HitRight:
					newBounds.Width = newBounds.Width + delta.Width;
					return newBounds;
				case HitTestPoints.HitTop:
					top = top + delta.Height;
					break;
				case HitTestPoints.HitUpperLeft:
					left = left + delta.Width;
					top = top + delta.Height;
					break;
				case HitTestPoints.HitUpperRight:
					right = right + delta.Width;
					top = top + delta.Height;
					break;
			}

			return RectangleF.FromLTRB(left, top, right, bottom);
		}

		public virtual void UpdateBounds(HitTestPoints hitTestPoints, SizeF delta)
		{
			// The lambda ignores the current value and recomputes from Bounds, so the stored
			// property and Bounds must agree.
			this.UpdateProperty<RectangleF>(this._arControl, "Bounds",
				b => this.AdjustNewBounds(hitTestPoints, delta));
		}

		/// <summary>
		/// Right-side handles add the width and bottom handles add the height to the location
		/// before jumping to the shared return, e.g. bounds (10,20,30,40) with HitLowerRight give
		/// (40,60); unlisted values throw InvalidEnumArgumentException.
		/// </summary>
		public virtual PointF GetMovingPoint(HitTestPoints hitTestPoints)
		{
			var bounds = this.Bounds;
			var point = bounds.Location;
			switch (hitTestPoints)
			{
				case HitTestPoints.HitRight:
				case HitTestPoints.HitUpperRight:
					point.X = point.X + bounds.Width;
					goto case HitTestPoints.HitLeft;
				case HitTestPoints.HitBottom:
				case HitTestPoints.HitLowerLeft:
					point.Y = point.Y + bounds.Height;
					goto case HitTestPoints.HitLeft;
				case HitTestPoints.HitLowerRight:
					point.Y = point.Y + bounds.Height;
					point.X = point.X + bounds.Width;
					goto case HitTestPoints.HitLeft;
				default:
					throw new InvalidEnumArgumentException(nameof(hitTestPoints));
				case HitTestPoints.HitLeft:
				case HitTestPoints.HitTop:
				case HitTestPoints.HitUpperLeft:
				case HitTestPoints.HitMove:
					return point;
			}
		}

		public ARControl ReportItem => this._arControl;

		IComponent IReportItem.ReportItem => this._arControl;

		/// <summary>
		/// Equal when obj is any IReportItem wrapping the same component instance, compared by
		/// reference.
		/// </summary>
		public override bool Equals(object obj)
		{
			var item = obj as IReportItem;
			return item != null && (object)this.ReportItem == (object)item.ReportItem;
		}
	}
}
