using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using GrapeCity.QuaveRen.Dashboard.Design.Properties;
using GrapeCity.QuaveRen.Dashboard.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Dashboard.Design
{
  /// <summary>
  ///   Collection of <see cref="BulletRange" /> elements.
  /// </summary>
  internal class BulletRangeCollection : CollectionBase
  {
    private readonly CustomReportItem _reportItem;
    private readonly string _substitution;
    private readonly string _defaultValue;
    private readonly Design.Properties.CustomProperty _countProperty;

    private const string CountPropertyName = "Count";

    /// <summary>
    ///   Construct a new instance of the collection <see cref="BulletRangeCollection" />.
    /// </summary>
    /// <param name="reportItem"><see cref="CustomReportItem" /> containing this collection.</param>
    /// <param name="substitution">Substitution name for this collection.</param>
    /// <param name="defaultValue">Default "value" that is used for range creation by default.</param>
    public BulletRangeCollection(CustomReportItem reportItem, string substitution, string defaultValue)
    {
      if (reportItem == null)
      {
        throw new ArgumentNullException("reportItem");
      }

      _reportItem = reportItem;
      _substitution = substitution;
      _defaultValue = defaultValue;

      _countProperty = Design.Properties.CustomProperty.Create(CountPropertyName, Utils.CombinePropertyName(substitution, CountPropertyName), typeof(int), new DefaultValueAttribute("0"));

      InitializeCollection();
    }

    void InitializeCollection()
    {
      // The stored Count decides how many ranges are rebuilt; the property defaults to "0", so a
      // new item starts empty.
      int count = Convert.ToInt32(_countProperty.GetValue(_reportItem));
      for (int i = 0; i < count; ++i)
      {
        Add(CreateItem(i));
      }
    }

    ///<summary>
    /// Adds a specified object to the BulletRangeCollection.
    ///</summary>
    ///<param name="range">Bullet Range to add.</param>
    public void Add(BulletRange range)
    {
      List.Add(range);
    }

    /// <summary>
    ///   Creates a new instance of the <see cref="BulletRange"/> (used by the collection editor).
    /// </summary>
    /// <param name="index">Index of the item to create.</param>
    /// <returns></returns>
    public BulletRange CreateItem(int index)
    {
      // The index is part of every stored property name, so an item at position i always reads and
      // writes the "[i]" slots.
      string substitution = _substitution + "[" + index + "]";
      return new BulletRange(_reportItem, substitution, _defaultValue);
    }

    protected override void OnInsertComplete(int index, object value)
    {
      // Keeps the stored Count equal to the list length after each insert, so the next load
      // rebuilds the same number of ranges.
      _countProperty.SetValue(_reportItem, InnerList.Count);
      base.OnInsertComplete(index, value);
    }

    protected override void OnRemoveComplete(int index, object value)
    {
      // Removing from the middle leaves later items bound to their old indexes. Their values are
      // captured, the list is rebuilt with items at the new indexes, and the values are written
      // back so every item i uses slot "[i]".
      if (index < Count)
      {
        List<NameValueCollection> values = new List<NameValueCollection>(Count);
        for (int i = 0; i < Count; ++i)
        {
          BulletRange range = this[i];
          NameValueCollection vals = new NameValueCollection();
          range.Serialize(vals);
          values.Add(vals);
        }
        InnerList.Clear();
        for (int i = 0; i < values.Count; ++i)
        {
          BulletRange range = CreateItem(i);
          NameValueCollection vals = values[i];
          range.Deserialize(vals);
          InnerList.Add(range);
        }
      }
      // Runs for every removal, including removal of the last item, where no rebuild is needed.
      CreateItem(InnerList.Count).ResetProperties();
      _countProperty.SetValue(_reportItem, InnerList.Count);
      base.OnRemoveComplete(index, value);
    }

    protected override void OnClear()
    {
      // Resets each range's stored properties before the list is emptied, while the items can
      // still be reached.
      foreach (BulletRange range in InnerList)
      {
        range.ResetProperties();
      }

      base.OnClear();
    }

    protected override void OnClearComplete()
    {
      // Resets Count to its default of "0" once the list is empty.
      _countProperty.ResetValue(_reportItem);
      base.OnClearComplete();
    }

    /// <summary>
    ///   Indexer to the bullet range object.
    /// </summary>
    public BulletRange this[int index]
    {
      get { return (BulletRange)InnerList[index]; }
    }
  }
}
