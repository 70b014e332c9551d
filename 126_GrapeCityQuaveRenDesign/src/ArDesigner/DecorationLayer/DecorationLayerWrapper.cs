/*
 * Gives a caller its own view of a shared decoration layer. Items added or removed here go to the
 * shared layer and are also tracked locally. Clear and Dispose remove only the items this wrapper
 * added, so other items stay on the shared layer. Render draws nothing, because the shared layer
 * does the painting.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
	internal class DecorationLayerWrapper : IDecorationLayer
	{
		readonly DecorationLayer _decorationLayer;
		readonly List<DecorationItem> _decorationItemList = new List<DecorationItem>();

		public DecorationLayerWrapper(DecorationLayer decorationLayer)
		{
			this._decorationLayer = decorationLayer;
		}

		#region IDecorationLayer Members
		public void Add<T>(T item) where T : DecorationItem
		{
			_decorationItemList.Add(item);
			_decorationLayer.Add(item);
		}

		public void Remove<T>(T item) where T : DecorationItem
		{
			_decorationItemList.Remove(item);
			_decorationLayer.Remove(item);
		}

		public void Render(Graphics graphics)
		{
			//this item will never be drawn since the rendering is controlled by _decorationLayer
		}

		public void Clear()
		{
			bool isEmpty = _decorationItemList.Count == 0;
			if (!isEmpty)
			{
				foreach (DecorationItem currentItem in _decorationItemList)
				{
					_decorationLayer.Remove(currentItem);
				}
				_decorationItemList.Clear();
			}
		}
		#endregion

		#region IDisposable Members
		public void Dispose()
		{
			Clear();
		}
		#endregion
	}
}
