using System;

namespace GrapeCity.Viewer.Common.Model.Annotations
{
	/// <summary>
	/// Represents annotation item model for storing of annotation information in document.
	/// </summary>
	public abstract class AnnotationItem: ActiveModel
	{
		readonly Caps _caps;
		readonly object _nativeItem;
		public static readonly Size MinSize = new Size(0.5, 0.5);

		protected AnnotationItem(Caps caps, object nativeItem)
		{
			this._caps = caps;
			this._nativeItem = nativeItem;
		}
	
		/// <summary>
		/// Gets native item wrapped to AnnotationItem. 
		/// </summary>
		public object NativeItem => _nativeItem;

		public abstract Rect Bounds { get; set; }

		/// <summary>
		/// Gets the rectangular bounds in which the item content will be painted.
		/// </summary>
		public virtual Rect PaintBounds => Bounds;

		/// <summary>
		/// Gets available UI edit capabilities for UI editor control.
		/// </summary>
		public Caps UiEditCaps => _caps;

		[Flags]
		public enum Caps
		{
			None = 0,
			Move = 1,
			Resize = 2,
			MoveResize = 3,
			Rotate = 4,
			PropertiesAndDelete = 1 << 3,
		}

		protected bool Equals(AnnotationItem other)
		{
			return object.Equals(_nativeItem, other._nativeItem);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((AnnotationItem) obj);
		}

		public override int GetHashCode()
		{
			return _nativeItem != null ? _nativeItem.GetHashCode() : 0;
		}
	}
}
