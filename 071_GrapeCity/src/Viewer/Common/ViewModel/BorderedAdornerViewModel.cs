/*
 * Computes the interactive handles drawn around one selected annotation: resize handles on corners
 * and edge midpoints, properties and remove buttons, a rotate handle and a move area, each added
 * only when the item's UiEditCaps includes the matching flag. Handles is built lazily and cached.
 * Outside a design tool, listeners on the item's Bounds and UiEditCaps clear the cache and raise
 * change notifications, so the next read rebuilds it from current values. HitTest returns the type
 * of the first handle in list order whose area contains a point, so list order decides overlaps.
 * Dispose removes the listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public struct BorderedAdornerHandle
	{
		public readonly AdornerHandleType HandleType;
		public readonly Rect Area;

		internal BorderedAdornerHandle(AdornerHandleType type, Rect area)
		{
			HandleType = type;
			Area = area;
		}
	}

	public class BorderedAdornerViewModel : ActiveModel, IDisposable
	{
		/// <summary>
		/// Sizes are in the coordinate units of the annotation's Bounds: a handle is 1/12 of a
		/// unit, half the size of a button.
		/// </summary>
		public const double HandleSize = 1.0 / 12;
		public const double ButtonMargin = 1.0 / 18;
		public const double ButtonSize = 1.0 / 6;

		private readonly AnnotationItem _anno;
		private readonly DisposablesCollection _disposables;

		internal BorderedAdornerViewModel(AnnotationItem anno)
		{
			if (anno == null)
				throw new ArgumentNullException(nameof(anno));

			_anno = anno;
			_disposables = new DisposablesCollection();
			// The cache is only cleared here, so the handle list is rebuilt on the next read of
			// Handles rather than on every change.
			Action resetHandles = () =>
			{
				_handles = null;
				RaisePropertyChanged(() => Handles);
			};
			if (DesignModeProperties.NotInDesignTool)
			{
				_disposables.Add(new IDisposable[]
				{
					anno.Listen(a => a.Bounds, () =>
					{
						RaisePropertyChanged(() => InnerBounds);
						resetHandles();
					}),
					anno.Listen(a => a.UiEditCaps, resetHandles)
				});
			}
		}

		public AnnotationItem HostItem
		{
			get { return _anno; }
		}

		private IEnumerable<BorderedAdornerHandle> _handles;

		public IEnumerable<BorderedAdornerHandle> Handles
		{
			get
			{
				if (_handles == null)
				{
					var handles = new List<BorderedAdornerHandle>();
					var bounds = _anno.Bounds;
					// rect is a HandleSize square centred on the top-left corner of Bounds; every
					// resize handle is that square shifted by zero, half or all of the width and
					// height. Example: Bounds at (1,1) sized 2 by 1 gives rect at about
					// (0.958,0.958), and TopRight, shifted by 2, is centred on (3,1).
					var x = bounds.Left - HandleSize / 2;
					var y = bounds.Top - HandleSize / 2;
					var rect = new Rect(x, y, HandleSize, HandleSize);
					if ((_anno.UiEditCaps & AnnotationItem.Caps.HandleArea) != AnnotationItem.Caps.None)
					{
						// The array is reversed, so HitTest tries MiddleRight first and TopLeft
						// last among the resize handles.
						handles.AddRange(new BorderedAdornerHandle[]
						{
							new BorderedAdornerHandle(AdornerHandleType.TopLeft, rect),
							new BorderedAdornerHandle(AdornerHandleType.TopCenter, rect.Offset(bounds.Width / 2, 0)),
							new BorderedAdornerHandle(AdornerHandleType.TopRight, rect.Offset(bounds.Width, 0)),
							new BorderedAdornerHandle(AdornerHandleType.BottomLeft, rect.Offset(0, bounds.Height)),
							new BorderedAdornerHandle(AdornerHandleType.BottomCenter,
								rect.Offset(bounds.Width / 2, bounds.Height)),
							new BorderedAdornerHandle(AdornerHandleType.BottomRight,
								rect.Offset(bounds.Width, bounds.Height)),
							new BorderedAdornerHandle(AdornerHandleType.MiddleLeft, rect.Offset(0, bounds.Height / 2)),
							new BorderedAdornerHandle(AdornerHandleType.MiddleRight,
								rect.Offset(bounds.Width, bounds.Height / 2))
						}.Reverse().ToArray());
					}
					if ((_anno.UiEditCaps & AnnotationItem.Caps.PropertiesAndDelete) != AnnotationItem.Caps.None)
					{
						// Buttons appear only when Bounds is wider than 4/9 and taller than 5/18
						// (8/3 and 5/3 of ButtonSize). They sit a margin below the top edge and
						// are right-aligned: properties ends one margin inside the right edge, and
						// remove sits one margin to its left.
						if (InnerBounds.Width > ButtonSize * 8 / 3 &&
							InnerBounds.Height > ButtonSize * 5 / 3)
						{
							var buttonRect = new Rect(InnerBounds.Right, InnerBounds.Top + ButtonMargin, ButtonSize, ButtonSize);
							handles.AddRange(new[]
							{
								new BorderedAdornerHandle(AdornerHandleType.PropertiesButton, buttonRect.Offset(-ButtonSize - ButtonMargin, 0)),
								new BorderedAdornerHandle(AdornerHandleType.RemoveButton, buttonRect.Offset(-(ButtonSize + ButtonMargin) * 2, 0))
							});
						}
					}
					if ((_anno.UiEditCaps & AnnotationItem.Caps.Rotate) != AnnotationItem.Caps.None)
					{
						// The rotate square sits a quarter unit above the top edge, near the
						// horizontal centre of Bounds.
						handles.Add(new BorderedAdornerHandle(AdornerHandleType.Rotate, rect.Offset(bounds.Width / 2 - HandleSize / 2, -.5 / 2)));
					}
					// Move covers Bounds inflated by half a handle and is added last, so every
					// other handle inside it is matched first by HitTest.
					if ((_anno.UiEditCaps & AnnotationItem.Caps.Move) != AnnotationItem.Caps.None)
					{
						handles.AddRange(new[]
						{
							new BorderedAdornerHandle(AdornerHandleType.Move, InnerBounds.Inflate(HandleSize / 2, HandleSize / 2))
						});
					}
					_handles = handles.AsReadOnly();
				}
				return _handles;
			}
		}

		/// <summary>
		/// Setting this writes the annotation's Bounds directly; the Bounds listener then raises
		/// InnerBounds and clears the handle cache.
		/// </summary>
		public Rect InnerBounds
		{
			get { return _anno.Bounds; }
			set { _anno.Bounds = value; }
		}

		private AdornerHandleType _highlightHandle;

		public AdornerHandleType HighlightHandle
		{
			get => _highlightHandle;
			set => SetProperty(() => HighlightHandle, ref _highlightHandle, value);
		}

		/// <summary>
		/// Reads Handles, so a cleared cache is rebuilt here before testing.
		/// </summary>
		public AdornerHandleType HitTest(double x, double y)
		{
			foreach (var handle in Handles)
			{
				if (handle.Area.Contains(x, y))
					return handle.HandleType;
			}

			return AdornerHandleType.None;
		}

		public void Dispose()
		{
			_disposables.Dispose();
		}
	}
}
