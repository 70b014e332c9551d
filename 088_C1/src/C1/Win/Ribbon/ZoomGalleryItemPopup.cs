using C1.Framework;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal class ZoomGalleryItemPopup : ToolStripDropDown
	{
		private XRibbonGallery _parent;
		private ZoomItemPreviewView _popupControl;
		/// <summary>
		/// Zoom items are cached by ribbon item, so hovering one again reuses its element.
		/// </summary>
		private readonly List<XRibbonGalleryZoomItem> _cachedItems = new List<XRibbonGalleryZoomItem>();

		public ZoomGalleryItemPopup(XRibbonGallery owner)
		{
			this._parent = owner;

			this._popupControl = new ZoomItemPreviewView(this)
			{
				AutoSizeElement = AutoSizeElement.Both,
				BorderStyle = BorderStyle.FixedSingle
			};
			// To force WF to honor the size, we use control host for the popup control.
			ToolStripControlHost controlHost = new ToolStripControlHost(this._popupControl)
			{
				Margin = Padding.Empty,
				Padding = Padding.Empty,
				AutoSize = false,
				AutoToolTip = false
			};
			// To prevent context menus from overlapping the item screen, 
			// we auto-close popups only.
			this.AutoClose = true;
			this.AutoSize = true;
			this.Margin = Padding.Empty;
			this.Padding = Padding.Empty;
			this.DropShadowEnabled = false;
			this.Items.Add(controlHost);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				_cachedItems.Clear();
			}
		}

		/// <summary>
		/// Gets the current item of this gallery which is used when the gallery dropdown item is rendered.
		/// </summary>
		public XRibbonGalleryItem CurrentItem { get; private set; }

		/// <summary>
		/// Gets the inner item which is the actual rendering target item.
		/// </summary>
		public XRibbonGalleryZoomItem InnerItem { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this item needs zooming. Default value is false.
		/// </summary>
		public bool IsNeedZooming { get; private set; }

		/// <summary>
		/// Set current item to this dropdown item
		/// </summary>
		public Point SetCurrentItem(XRibbonGalleryItem item)
		{
			// Reset on every call; true only when the zoomed size exceeds the gallery item size in
			// either direction.
			IsNeedZooming = false;
			// Is current item updated?
			if (item != this.CurrentItem)
			{
				this.CurrentItem = item;
				var cachedItem = this._cachedItems.FirstOrDefault(x => x.RibbonItem == item.RibbonItem);
				if (cachedItem != null)
				{
					this.InnerItem = cachedItem;
				}
				else
				{
					this.InnerItem = new XRibbonGalleryZoomItem(item.RibbonItem);
					this._cachedItems.Add(this.InnerItem);
				}
			}
			// Currentスタイルのスタイルセット参照をセット
			var control = item.RibbonItem.RibbonControl;
			this.InnerItem.ApplyStyleRecursive(control.XStyleSet);

			this._popupControl.Element = this.InnerItem;

			var container = this.CurrentItem.HostControl as XView;
			// Base Elementの表示サイズ、表示位置を取得
			var rect = container.GetBounds(item);
			this._popupControl.ItemBounds = rect;
			// スクリーン上でのBase Elementの表示位置
			var scrRect = container.RectangleToScreen(rect);
			// Current Elementの表示サイズを取得
			var currentSize = container.LogicalToDeviceUnits(this.InnerItem.ImageSize);
			// Ribbonの枠線分を加算
			currentSize.Width += container.LogicalToDeviceUnits(2);
			currentSize.Height += container.LogicalToDeviceUnits(2);
			//拡大時に現状Galleryのアイテムのサイズが大きくなりすぎて固まるので回避
			var si = _parent.ItemSize;
			if (currentSize.Width > si.Width || currentSize.Height > si.Height)
				IsNeedZooming = true;
			this._popupControl.Size = currentSize;

			// Centres the larger popup on the item: a 40x40 item zoomed to 60x60 gives an offset
			// of 10, so the popup starts 10 left and 10 above it. A smaller popup gets no offset.
			int sizeDiffWidth = currentSize.Width - rect.Width;
			int halfWidthDiff = sizeDiffWidth > 0 ? sizeDiffWidth / 2 : 0;
			int sizeDiffHeight = currentSize.Height - rect.Height;
			int halfHeightDiff = sizeDiffHeight > 0 ? sizeDiffHeight / 2 : 0;
			return new Point(scrRect.X - halfWidthDiff, scrRect.Y - halfHeightDiff);
		}


		private class ZoomItemPreviewView : XView
		{
			private ZoomGalleryItemPopup _ownerPopup;
			private Rectangle _boundRect;

			public ZoomItemPreviewView(ZoomGalleryItemPopup ownerPopup) : base()
			{
				this._ownerPopup = ownerPopup;
			}

			public Rectangle ItemBounds
			{
				get { return _boundRect; }
				set { _boundRect = value; }
			}

			protected override void OnMouseMove(MouseEventArgs mea)
			{
				base.OnMouseMove(mea);
				// Close to the left or right edge of the centred item area the popup hides, so the
				// gallery below can pick up the mouse.
				if (mea.X <= base.Width / 2 - this.ItemBounds.Width / 2 + base.LogicalToDeviceUnits(1) ||
					mea.X >= base.Width - (base.Width / 2 - this.ItemBounds.Width / 2 + base.LogicalToDeviceUnits(1)))
				{
					// pass the mouse to parent's popup to select item
					_ownerPopup.Hide();
				}
				// Close to the top or bottom edge the popup is closed.
				if (mea.Y <= base.Height / 2 - this.ItemBounds.Height / 2 + base.LogicalToDeviceUnits(1) ||
					mea.Y >= base.Height - (base.Height / 2 - this.ItemBounds.Height / 2 + base.LogicalToDeviceUnits(1)))
				{
					// pass the mouse to parent's popup to select item
					_ownerPopup.Close();
				}
			}

			protected override void OnMouseLeave(System.EventArgs e)
			{
				base.OnMouseLeave(e);
				_ownerPopup.Close();
			}
		}
	}
}
