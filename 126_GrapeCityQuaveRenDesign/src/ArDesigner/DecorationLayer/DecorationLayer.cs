/*
 * Keeps an ordered list of decoration items for one site. Add, Remove and Clear hand each affected
 * item a container that invalidates every rectangle it reports on the site, so the screen is
 * repainted there. Render paints items in insertion order, so later items draw on top. Dispose
 * asks the site to drop the layer and does not clear the items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
	internal sealed class DecorationLayer : IDecorationLayer
	{
		#region private fields
		readonly IDecorationLayerSite _site;
		readonly IList<DecorationItem> _items;
		#endregion

		/// <summary>
		/// internal constructor
		/// </summary>
		internal DecorationLayer(IDecorationLayerSite site)
		{
			if (site == null)
			{
				throw new ArgumentNullException("site");
			}

			_site = site;
			_items = new List<DecorationItem>();
		}

		#region IDecorationLayer Members

		public void Add<T>(T item) where T : DecorationItem
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			// Adding the same item twice throws, so each item is listed at most once.
			if (_items.Contains(item))
			{
				throw new ArgumentException("Item is already in the list");
			}

			InvalidAreaContainer path = new InvalidAreaContainer(_site);
			_items.Add(item);
			item.UpdateScreenArea(path);
		}

		public void Remove<T>(T item) where T : DecorationItem
		{
			// An item not in the list, including null, is ignored.
			if (_items.Contains(item))
			{
				InvalidAreaContainer path = new InvalidAreaContainer(_site);
				_items.Remove(item);
				item.UpdateScreenArea(path);
			}
		}

		public void Render(Graphics graphics)
		{
			foreach (DecorationItem item in _items)
			{
				item.PaintImpl(graphics);
			}
		}

		public void Clear()
		{
			InvalidAreaContainer path = new InvalidAreaContainer(_site);
			foreach (DecorationItem item in _items)
			{
				item.UpdateScreenArea(path);
			}
			_items.Clear();
		}
		#endregion

		#region IDisposable Members
		public void Dispose()
		{
			_site.RemoveDecorationLayer(this);
		}

		#endregion
	}
}
