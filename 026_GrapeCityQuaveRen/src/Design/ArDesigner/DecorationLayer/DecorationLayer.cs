/*
 * Keeps an ordered list of decoration items for a site and paints them in insertion order.
 * Whenever an item is added, removed or cleared, the layer asks the site to invalidate that item's
 * area so the screen catches up. DecorationLayerWrapper records the items added through it, so
 * clearing or disposing the wrapper removes only those and leaves other items on the shared layer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
  internal sealed class DecorationLayer : IDecorationLayer, IDisposable
  {
    private readonly IDecorationLayerSite _site;
    private readonly IList<DecorationItem> _items;
    
    internal DecorationLayer(IDecorationLayerSite site)
    {
      if(site == null)
      {
        throw new ArgumentNullException("site");
      }

      _site = site;
      _items = new List<DecorationItem>();
    }

    public void Add<T>(T item)
      where T : DecorationItem
    {
      if(item == null)
      {
        throw new ArgumentNullException("item");
      }

      // Duplicates are rejected, so each item appears once and Remove takes it out completely.
      if(_items.Contains(item))
      {
        throw new ArgumentException("Item is already in the list");
      }

      // The area is invalidated after the item joins the list, so the repaint that follows
      // includes it.
      var path = new InvalidAreaContainer(_site);

      _items.Add(item);

      item.UpdateScreenArea(path);
    }

    public void Remove<T>(T item)
      where T : DecorationItem
    {
      if(_items.Contains(item))
      {
        var path = new InvalidAreaContainer(_site);
        // The item is removed before its area is invalidated, so the repaint no longer draws it
        // over its old area.
        _items.Remove(item);
        item.UpdateScreenArea(path);
      }
    }

    public void Render(Graphics graphics)
    {
      foreach(var item in _items)
      {
        item.PaintImpl(graphics);
      }
    }

    public void Clear()
    {
      // Every item's area is invalidated while the items are still listed, and only then is the
      // list emptied.
      var path = new InvalidAreaContainer(_site);
      foreach (var item in _items)
      {
        item.UpdateScreenArea(path);
      }

      _items.Clear();
    }

    public void Dispose()
    {
      // Disposing only detaches the layer from its site; the items are not cleared here.
      _site.RemoveDecorationLayer(this);
    }
  }
  
  internal class DecorationLayerWrapper : IDecorationLayer, IDisposable{
    private readonly DecorationLayer _decorationLayer;
    private readonly List<DecorationItem> _decorationItemList = new List<DecorationItem>();

    public DecorationLayerWrapper(DecorationLayer decorationLayer){
      _decorationLayer = decorationLayer;
    }

    public void Add<T>(T item) where T : DecorationItem{
      _decorationItemList.Add(item);
      _decorationLayer.Add(item);
    }

    public void Remove<T>(T item) where T : DecorationItem{
      _decorationItemList.Remove(item);
      _decorationLayer.Remove(item);
    }

    /// <summary>
    /// Items added through the wrapper live in the underlying layer and are painted by that layer's
    /// Render.
    /// </summary>
    public void Render(Graphics graphics){}

    public void Clear(){
      foreach (var decorationItem in _decorationItemList){
        _decorationLayer.Remove(decorationItem);
      }

      _decorationItemList.Clear();
    }

    public void Dispose(){
      Clear();
    }
  }
}
