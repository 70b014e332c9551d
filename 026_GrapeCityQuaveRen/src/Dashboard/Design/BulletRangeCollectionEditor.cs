/*
 * Adapts the designer's collection editor to bullet ranges, whose settings are stored on the
 * report item by index. SetItems saves each edited range's properties, clears the target list,
 * then builds fresh ranges through CreateInstance and restores the saved values in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Dashboard.Design.Properties;
using GrapeCity.QuaveRen.Dashboard.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Dashboard.Design
{
  internal class BulletRangeCollectionEditor : CollectionEditor
  {
    public BulletRangeCollectionEditor(Type type) : base(type)
    {
    }

    private CustomReportItem CustomReportItem
    {
      get { return (CustomReportItem)Context.Instance; }
    }

    private BulletRangeCollection Collection
    {
      get { return (BulletRangeCollection)Context.PropertyDescriptor.GetValue(CustomReportItem); }
    }

    protected override object SetItems(object editValue, object[] value)
    {
      var list = editValue as IList;
      if (list == null)
      {
        return base.SetItems(editValue, value);
      }
      var properties = new List<NameValueCollection>(value.Length);
      for (int i = 0; i < value.Length; ++i)
      {
        var cr = (BulletRange)value[i];
        var values = new NameValueCollection();
        cr.Serialize(values);
        properties.Add(values);
      }
      // Properties are captured before Clear because clearing a BulletRangeCollection resets the
      // stored properties of its ranges. When editValue is that collection, Count grows by one per
      // Add, so three edited items are recreated at indices 0, 1 and 2.
      list.Clear();
      for (int i = 0; i < value.Length; ++i)
      {
        var cr = (BulletRange)CreateInstance(typeof(BulletRange));
        var values = properties[i];
        cr.Deserialize(values);
        list.Add(cr);
      }
      return editValue;
    }

    protected override object CreateInstance(Type itemType)
    {
      if (itemType == typeof(BulletRange))
      {
        return Collection.CreateItem(Collection.Count);
      }
      return base.CreateInstance(itemType);
    }
  }
}
