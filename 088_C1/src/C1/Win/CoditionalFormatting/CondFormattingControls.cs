/*
 * Declares two contracts for conditional formatting: an item style that reports property changes
 * and can be cloned, and a view read by item index and field name that raises data-change and
 * per-item formatting events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

namespace C1.Win.CoditionalFormatting
{
  /// <summary>
  /// ExpandableObjectConverter lets a property grid expand a style value into its members.
  /// </summary>
  [
    TypeConverter(typeof(ExpandableObjectConverter))
  ]
  internal interface IItemStyle : INotifyPropertyChanged, ICloneable
  {
    FontStyle FontStyle { get; set; }
    ContentAlignment TextAlignment { get; set; }
    Image Icon { get; set; }
    Color ForeColor { get; set; }
    Color BackColor { get; set; }
    Color BorderColor { get; set; }
    Image GetHistogramImage(Rectangle rect);
  }

  internal interface IFormattableView
  {
    event ListChangedEventHandler DataChanged;
    event EventHandler<ItemFormattingEventArgs> ItemFormatting;
    void UpdateView();
    IEnumerable<string> GetFieldNames();
    int GetItemCount();
    object GetValue(int item, string field);
  }
}
