/*
 * Draws an annotation layer for one page: the wrapped GraphicsPageView paints the annotations,
 * then, only on the active page, the handles of the model's adorners are drawn on top. Handle
 * areas are scaled by the screen resolution and drawn by handle type. Grips get a white-smoke box
 * with a black border. The properties and remove buttons get a dark gray outline with an icon.
 * Caching does not keep a picture of the layer; it returns a light wrapper that only carries the
 * device and size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.ViewModel;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class AnnotationsLayerView : PageView, IGraphicsRenderer
	{
		#region Constants and Fields

		/// <summary>
		/// Inner page view that paints the annotations; Size and Equals both defer to it.
		/// </summary>
		private readonly GraphicsPageView _annoPageView;
		private readonly AnnotationLayerViewModel _model;
		/// <summary>
		/// Handles are drawn only when this is true; the annotations themselves are drawn either
		/// way.
		/// </summary>
		private readonly bool _isActivePage;

		#endregion
		#region Ctors

		public AnnotationsLayerView(AnnotationLayerViewModel model, GraphicsPageView annoPageView, bool isActivePage)
			:base(annoPageView.Device)
		{
			if (annoPageView == null)
				throw new ArgumentNullException(nameof(annoPageView));
			_model = model;
			_annoPageView = annoPageView;
			_isActivePage = isActivePage;
		}

		#endregion

		#region Public Properties

		public override Size Size
		{
			get { return _annoPageView.Size; }
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// The format is ignored; the cached view keeps no pixels, only this view's device and
		/// size.
		/// </summary>
		public override CachedPageView AsCachable(CacheFormat format)
		{
			return new CachedLayerView(this);
		}

		/// <summary>
		/// The inner view is drawn first so the handles land on top of it; with no model, no
		/// adorners or an inactive page nothing more is drawn.
		/// </summary>
		public void Render(Graphics graphics)
		{
			_annoPageView.Render(graphics);
			if (_model == null || _model.Adorners.Count == 0 || !_isActivePage)
				return;
			using (var borderPen = new Pen(Color.Black))
			using (var shadedPen = new Pen(Brushes.DarkGray))
			
			foreach (var adorner in _model.Adorners
				.SelectMany(adorner => adorner.Handles, (adorner, handle) => new {adorner, handle})
				.Where(a => a.handle.HandleType != AdornerHandleType.Frame && a.handle.HandleType != AdornerHandleType.Move)
				.Select(a => new { Handle = a.handle, a.adorner }))
			{
				// Handle areas are scaled by the X and Y screen resolution factors before use;
				// handle types not named in the switch are scaled and then skipped.
				var scalingFactor = GraphicsPageView.ScreenResolution;
				var scaledArea = adorner.Handle.Area.Scale(scalingFactor.X, scalingFactor.Y);
				switch (adorner.Handle.HandleType)
				{
					case AdornerHandleType.Size:
					case AdornerHandleType.Point:
					case AdornerHandleType.Trim:
					case AdornerHandleType.PointTop:
					case AdornerHandleType.PointRight:
					case AdornerHandleType.PointBottom:
					case AdornerHandleType.PointLeft:
					case AdornerHandleType.TrimVt:
					case AdornerHandleType.TrimHz:
						// Grips are rounded to the nearest whole pixels, filled first and then
						// outlined so the border stays visible.
						var handleRect = Rectangle.Round(GeometryConverter.ToSystem(scaledArea));
						graphics.FillRectangle(Brushes.WhiteSmoke, handleRect);
						graphics.DrawRectangle(borderPen, handleRect);
						continue;
					case AdornerHandleType.PropertiesButton:
					case AdornerHandleType.RemoveButton:
						// Ceiling is used for button rectangles; the icon is drawn into the area
						// shrunk by 1 on each side so it sits inside the outline.
						graphics.DrawRectangle(shadedPen, Rectangle.Ceiling(GeometryConverter.ToSystem(scaledArea)));
						graphics.DrawImage(adorner.Handle.HandleType == AdornerHandleType.PropertiesButton
							? Properties.Resources.Options
							: Properties.Resources.Remove,
							Rectangle.Ceiling(GeometryConverter.ToSystem(scaledArea.Inflate(-1, -1))));
						continue;
				}
			}
		}

		public override bool Equals(object obj)
		{
			AnnotationsLayerView other = obj as AnnotationsLayerView;
			// Equal only for the same device, size and active flag, the very same model instance,
			// and an equal inner view.
			return (other != null) && (other.Device == Device) && (other.Size == Size) && other._isActivePage == _isActivePage && ReferenceEquals(other._model,_model) && other._annoPageView.Equals(_annoPageView);
		}
		
		#endregion

		#region Private Class

		/// <summary>
		/// Placeholder returned by AsCachable; it reports the wrapped page's size and returns
		/// itself when asked to cache again.
		/// </summary>
		private class CachedLayerView : CachedPageView
		{
			#region Constants and Fields

			private readonly PageView _page;

			#endregion
			#region Ctors

			public CachedLayerView(PageView page)
				: base(page.Device)
			{
				_page = page;
			}

			#endregion
			#region Public Properties

			public override Size Size
			{
				get { return _page.Size; }
			}
			#endregion

			#region Public Methods

			public override CachedPageView AsCachable(CacheFormat format)
			{
				return this;
			}

			/// <summary>
			/// Nothing to release, since the wrapped page is not owned here.
			/// </summary>
			public override void Dispose()
			{
			}
			#endregion
		}

		#endregion
	}
}
