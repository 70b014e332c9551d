/*
 * Wraps one annotation item for binding, exposing its bounds, paint bounds and native object, and
 * turns the item's change notifications into property-change events. A change to Bounds or
 * PaintBounds raises that property. Any other change raises InternalsUpdate, whose value is always
 * true, so listeners learn only that something else changed.
 */
using System;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public class AnnotationItemViewModel : ActiveModel, IDisposable
	{
		private readonly AnnotationItem _item;
		private readonly DisposablesCollection _dispose = new DisposablesCollection();


		public AnnotationItemViewModel(AnnotationItem item)
		{
			// Names are resolved once so each notification is a plain string comparison.
			var boundsPropertyName = item.GetPropertyName(i => i.Bounds);
			var paintBoundsPropertyName = item.GetPropertyName(i => i.PaintBounds);
			// Inside a design tool no listener is attached, so no events are raised.
			if (DesignHelper.NotInDesignTool)
			{
				_dispose.Add(item.Listen(s =>
				{
					if (s == boundsPropertyName)
					{
						RaisePropertyChanged(() => Bounds);
					}
					else if (s == paintBoundsPropertyName)
					{
						RaisePropertyChanged(() => PaintBounds);
					}
					else
					{
						RaisePropertyChanged(() => InternalsUpdate);
					}
				}));
			}

			_item = item;
		}

		public Rect Bounds => _item.Bounds;

		public Rect PaintBounds => _item.PaintBounds;

		public bool InternalsUpdate => true;

		public void Dispose()
		{
			_dispose.Dispose();
		}

		public object? Annotation => _item.NativeItem;
	}
}
