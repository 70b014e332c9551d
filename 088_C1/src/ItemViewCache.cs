using System;
using System.Collections.Generic;
using System.Drawing;
using C1.Framework;
using C1.Win.Input;

/// <summary>
/// Reuses item views across drop-down openings. A view is kept by position while the item at that
/// position is the same one, and is replaced otherwise.
/// </summary>
internal class ItemViewCache : IDisposable
{
    // cached views
    private readonly List<IPopupContent> _viewList = new List<IPopupContent>();
    // maps model to view
    private readonly Dictionary<ComboBoxItem, IPopupContent> _maps = new Dictionary<ComboBoxItem, IPopupContent>();
    // old state
    private readonly IComboBoxSource _owner;
    private ComboBoxItemMode _oldItemMode;
    private bool _oldRTL;
    private int _oldItemHeight;
    private bool _isDisposed;

    public ItemViewCache(IComboBoxSource owner)
    {
        _owner = owner;
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (_isDisposed)
            return;
        if (disposing)
        {
            this.ClearViews();
        }
        _isDisposed = true;
    }

    // Returns created views, use yield return and save memories.
    public IEnumerable<IPopupContent> EnumerateViews()
    {
        var oldItems = _owner.GetAllItems();

        Dictionary<string, Image> imageTable = null;

        // When the html content changed, remove and recreate all items.
        if (!this.IsSameItemViewContent(oldItems))
        {
            // clean all items.
            this.ClearViews();
        }
        // The owner state is recorded after the comparison, so the next call compares against this
        // one.
        _oldRTL = _owner.IsDropDownEnabled;
        _oldItemMode = _owner.ItemMode;
        _oldItemHeight = _owner.ItemHeight;
        
        for (int i = 0; i < oldItems.Count; i++)
        {
            ComboBoxItem item = oldItems[i];
            IPopupContent view;
            // A view is created when the position is new or holds a different item; otherwise the
            // existing view is refreshed with Close.
            if (_viewList.Count <= i || _viewList[i].GetComboBoxItem() != item)
            {
                switch (_oldItemMode)
                {
                    case ComboBoxItemMode.HtmlPattern:
                    case ComboBoxItemMode.Html:
                        // The image table is built once per enumeration, from the first item that
                        // needs one.
                        if (imageTable == null)
                        {
                            imageTable = GetAvailableImages(oldItems[i].ImageList);
                        }
                        view = new HtmlItemElement(item, this._owner, imageTable, this._owner.IsDropDownEnabled);
                        break;
                    default:
                        view = new TextItemElement(item, this._owner, this._owner.Styles.Item);
                        break;
                }

                // add new view or replace it
                if (_viewList.Count <= i)
                {
                    _viewList.Add(view);
                }
                else
                {
                    // clear the old view's data
                    _viewList[i].Dispose();
                    _viewList[i] = view;
                }
                // create new map
                _maps[item] = view;
            }
            else
            {
                // Update the View by changed values
                view = _viewList[i];
                view.Close();
            }
            yield return view;
        }
    }

    public IEnumerable<ComboBoxItem> GetItems()
    {
        return _maps.Keys;
    }

    public Element FindElement(ComboBoxItem item)
    {
        return FindView(item)?.GetContentElement();
    }

    public IPopupContent FindView(ComboBoxItem item)
    {
        // Returns null for items that have no view in the cache.
        if (!_maps.ContainsKey(item))
            return null;

        return _maps[item];
    }

    // safety check for html string cache.
    // returns whether the items refs / content are unchanged.
    private bool IsSameItemViewContent(List<ComboBoxItem> items)
    {
        // In markup modes, any available image forces a full rebuild, and so does a changed
        // IsDropDownEnabled value.
        bool isHtmlMode = _owner.ItemMode == ComboBoxItemMode.HtmlPattern || _owner.ItemMode == ComboBoxItemMode.Html;
        if (isHtmlMode)
        {
            // image sources contain voliatile states which can not be compaired with Equals method. Clear it each time.
            var available = GetAvailableImages(_owner.ItemsImageList);
            if (isHtmlMode && available != null && available.Count > 0)
            {
                return false;
            }
            if (_oldRTL != _owner.IsDropDownEnabled)
            {
                return false;
            }
        }
        // Otherwise views are kept only if the item count, item height and item mode all match the
        // recorded state.
        return items.Count == _maps.Count
            && _oldItemHeight == _owner.ItemHeight
            && _oldItemMode == _owner.ItemMode;
    }

    // Clears all internal views to release all resources.
    public void ClearViews()
    {
        _viewList.ForEach(delegate (IPopupContent view) { view.Dispose(); });
        _viewList.Clear();
        _maps.Clear();
    }

    /// <summary>
    /// Returns null when there is no image list or it is empty, not an empty table.
    /// </summary>
    private Dictionary<string, Image> GetAvailableImages(System.Windows.Forms.ImageList imageList)
    {
        Dictionary<string, Image> imageTable = null;
        if (imageList != null && imageList.Images.Count > 0)
        {
            imageTable = new Dictionary<string, Image>();
            foreach (string key in imageList.Images.Keys)
            {
                imageTable.Add(key, imageList.Images[key]);
            }
        }
        return imageTable;
    }


}
