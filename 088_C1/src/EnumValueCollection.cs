/*
 * Builds one FlagPropertyDescriptor for each member of an enum-typed property, so that each member
 * can appear as its own row. The rows are later filtered and reordered from the rules table. The
 * constructor gives every row the same copied display attributes and a default value that matches
 * the enum type. RebuildDescriptors reads the dimensions of rules, so rules must be set before it
 * runs. The class is also the rows' value comparer, and skipNextEqual can suppress a single
 * equality result.
 */
using System;
using System.ComponentModel;
using System.Globalization;

#nullable disable

internal class EnumValueCollection : IValueComparer
{
  internal bool isDirty;
  internal PropertyDescriptorCollection valueDescriptors;
  /// <summary>
  /// Each row holds a mask value, a RowVisibility, a grouped flag, a description string, and an
  /// optional RowMode in a fifth column.
  /// </summary>
  internal object[,] rules;
  /// <summary>
  /// Every AreEqual call clears this flag, so one skip affects only the next comparison.
  /// </summary>
  internal bool skipNextEqual;
  internal object skippedValue;
  private PropertyDescriptor property;
  private object component;

  internal EnumValueCollection(object component, PropertyDescriptor property)
  {
    this.property = property;
    this.component = component;
    object defaultValue = (object) null;
    Type propertyType = property.PropertyType;
    System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
    foreach (Attribute attribute in property.Attributes)
    {
      if (attribute is BrowsableAttribute || attribute is CategoryAttribute || attribute is CLSCompliantAttribute || attribute is MergablePropertyAttribute)
        arrayList.Add((object) attribute);
      else if (attribute is DefaultValueAttribute)
      {
        DefaultValueAttribute defaultValueAttribute = (DefaultValueAttribute) attribute;
        // A default is kept only if its runtime type is exactly the enum type, so an int default
        // is dropped.
        if (defaultValueAttribute.Value != null && defaultValueAttribute.Value.GetType() == propertyType)
          defaultValue = defaultValueAttribute.Value;
      }
    }
    // Every row also gets a Repaint refresh attribute, whatever the source property carries.
    arrayList.Add((object) new RefreshPropertiesAttribute(RefreshProperties.Repaint));
    Attribute[] attributes = new Attribute[arrayList.Count];
    arrayList.CopyTo((Array) attributes, 0);
    string[] names = Enum.GetNames(propertyType);
    Array values = Enum.GetValues(propertyType);
    PropertyDescriptor[] descriptors = new PropertyDescriptor[values.Length];
    // Names and values are paired by index, because Enum.GetNames and Enum.GetValues list members
    // in the same order.
    for (int index = 0; index < values.Length; ++index)
      descriptors[index] = (PropertyDescriptor) new FlagPropertyDescriptor(component, property, names[index], values.GetValue(index), defaultValue, attributes, this);
    this.valueDescriptors = new PropertyDescriptorCollection(descriptors);
  }

  internal void RebuildDescriptors()
  {
    int count = this.valueDescriptors.Count;
    System.Collections.ArrayList visible = new System.Collections.ArrayList(count);
    bool[] grouped = new bool[count];
    int[] order = new int[count];
    int ruleCount = this.rules.GetLength(0);
    for (int index = 0; index < this.valueDescriptors.Count; ++index)
    {
      bool include = true;
      int slot = visible.Count;
      // Unmatched rows sort after every ruled row: their order is 1000 plus the enum index, while
      // a matched row uses its rule index.
      order[slot] = 1000 + index;
      grouped[slot] = false;
      FlagPropertyDescriptor descriptor = (FlagPropertyDescriptor) this.valueDescriptors[index];
      for (int rule = 0; rule < ruleCount; ++rule)
      {
        // Only the first rule whose mask matches is applied; the break at the end of the loop
        // stops the scan.
        if (!descriptor.maskValue.Equals(this.rules[rule, 0]))
          continue;
        RowVisibility visibility = (RowVisibility) this.rules[rule, 1];
        // Hidden and Removed rows are dropped, and the next row reuses their slot in the order and
        // grouped arrays.
        if (visibility == RowVisibility.Hidden || visibility == RowVisibility.Removed)
        {
          include = false;
          break;
        }
        order[slot] = rule;
        if ((bool) this.rules[rule, 2])
        {
          grouped[slot] = true;
          descriptor.displayName = string.Format((IFormatProvider) CultureInfo.InvariantCulture, "({0})", (object) descriptor.propertyName);
        }
        descriptor.description = (string) this.rules[rule, 3];
        // A Flag-mode row takes the mask of the first Empty-mode rule as its false value.
        if (this.GetRowMode(rule) == RowMode.Flag)
        {
          for (int other = 0; other < ruleCount; ++other)
          {
            if (this.GetRowMode(other) == RowMode.Empty)
            {
              descriptor.falseValue = this.rules[other, 0];
              break;
            }
          }
        }
        break;
      }
      if (include)
        visible.Add((object) descriptor);
    }
    count = visible.Count;
    PropertyDescriptor[] descriptors = new PropertyDescriptor[count];
    visible.CopyTo((Array) descriptors);
    string[] names = new string[count];
    for (int index = 0; index < count; ++index)
      names[index] = descriptors[index].Name;
    // Grouped rows move ahead of ungrouped ones, and within the same group the lower order moves
    // first. There is one pass per gap, from half the count down to 1. For example, with A at rule
    // 0 grouped, B at rule 1, and C unruled, the result is A, B, C. Only the parallel arrays move;
    // the descriptors follow the final name list.
    for (int gap = count >> 1; gap > 0; --gap)
    {
      for (int second = gap; second < count; ++second)
      {
        int first = second - gap;
        if (!grouped[first] && grouped[second] || grouped[first] == grouped[second] && order[first] > order[second])
        {
          bool groupedValue = grouped[first];
          int orderValue = order[first];
          string name = names[first];
          grouped[first] = grouped[second];
          order[first] = order[second];
          names[first] = names[second];
          grouped[second] = groupedValue;
          order[second] = orderValue;
          names[second] = name;
        }
      }
    }
    // Sort with a name array places the descriptors in that name order.
    this.valueDescriptors = new PropertyDescriptorCollection(descriptors).Sort(names);
  }

  bool IValueComparer.AreEqual(object current, object value)
  {
    bool flag = true;
    // The result is false when both references are the same, or when a skip is armed and value
    // equals skippedValue.
    if (value == current || this.skipNextEqual && value.Equals(this.skippedValue))
      flag = false;
    this.skipNextEqual = false;
    return flag;
  }

  private RowMode GetRowMode(int row)
  {
    // A table with only four columns, or a null fifth cell, counts as Normal.
    return this.rules.GetLength(1) > 4 && this.rules[row, 4] != null ? (RowMode) this.rules[row, 4] : RowMode.Normal;
  }
}
