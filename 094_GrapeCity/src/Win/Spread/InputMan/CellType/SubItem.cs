using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Views;
using GrapeCity.Win.Views.MVC;
using DataDisplayType = GrapeCity.Win.Editors.DataDisplayType;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// One cell of a list item: its value and tag, and the text layout settings (padding, content
    /// alignment, word wrap, ellipsis). A layout setting it does not hold comes from its column's
    /// DefaultSubItem, else from the built-in default (SubItemInfo is its serializable mirror).
    /// Every change is raised as an object change of the sub-item.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DefaultProperty("Value")]
    public class SubItem : INotifyObject
    {
        private object _value;
        private object _tag;
        private Dictionary<int, object> _properties;
        private ObjectChangedEventHandler _objectChanged;

        private ListColumn _ownerColumn;

        /// <summary>The item the sub-item belongs to.</summary>
        internal ListItem OwnerListItem;

        public SubItem()
        {
        }

        public SubItem(object value)
        {
            _value = value;
        }

        /// <summary>
        /// The column the sub-item stands in: the one set (data binding sets it), else the list's
        /// column at the sub-item's position in its item; null when the list has no such column.
        /// </summary>
        internal ListColumn OwnerColumn
        {
            get
            {
                if (_ownerColumn != null || OwnerListItem == null || OwnerListItem.ListData == null)
                {
                    return _ownerColumn;
                }
                int index = OwnerListItem.SubItems.IndexOf(this);
                ListColumnCollection columns = OwnerListItem.ListData.Columns;
                return index >= 0 && index < columns.Count ? columns[index] : null;
            }
            set { _ownerColumn = value; }
        }

        [DefaultValue(null)]
        [TypeConverter(typeof(SubItemValueConverter))]
        [SRDescription("ListItem.SubItems")]
        public object Value
        {
            get { return _value; }
            set
            {
                // A locked owning item collection forbids value changes.
                if (OwnerListItem != null &&
                    OwnerListItem.ItemCollection != null &&
                    OwnerListItem.ItemCollection.Locked)
                {
                    throw new InvalidOperationException(SR.GetString("SubItem.Value"));
                }
                if (_value != value)
                {
                    _value = value;
                    OnObjectChanged(new ObjectChangedEventArgs("Value", true));
                }
            }
        }

        [DefaultValue(null)]
        [TypeConverter(typeof(StringConverter))]
        [SRDescription("SubItem.Tag")]
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        [SRDescription("DefaultSubItem.Padding")]
        public Padding Padding
        {
            get { return GetDependencyPropertyValue(SubItemMember.Padding, DefaultSubItem.DEFAULT_PADDING); }
            set { this[SubItemMember.Padding] = ListHelper.ClampNegativePaddingToZero(value); }
        }

        [SRDescription("DefaultSubItem.ContentAlignment")]
        public ContentAlignment ContentAlignment
        {
            get { return GetDependencyPropertyValue(SubItemMember.ContentAlignment, DefaultSubItem.DEFAULT_CONTENT_ALINGMENT); }
            set { this[SubItemMember.ContentAlignment] = value; }
        }

        [SRDescription("DefaultSubItem.WordWrap")]
        public bool WordWrap
        {
            get { return GetDependencyPropertyValue(SubItemMember.WordWrap, DefaultSubItem.DEFAULT_WORD_WRAP); }
            set { this[SubItemMember.WordWrap] = value; }
        }

        [SRDescription("DefaultSubItem.Ellipsis")]
        public bool Ellipsis
        {
            get { return GetDependencyPropertyValue(SubItemMember.Ellipsis, DefaultSubItem.DEFAULT_ELLIPSIS); }
            set { this[SubItemMember.Ellipsis] = value; }
        }

        public void ResetPadding()
        {
            this[SubItemMember.Padding] = null;
        }

        public void ResetContentAlignment()
        {
            this[SubItemMember.ContentAlignment] = null;
        }

        public void ResetWordWrap()
        {
            this[SubItemMember.WordWrap] = null;
        }

        public void ResetEllipsis()
        {
            this[SubItemMember.Ellipsis] = null;
        }

        internal bool ShouldSerializePadding()
        {
            return this[SubItemMember.Padding] != null;
        }

        internal bool ShouldSerializeContentAlignment()
        {
            return this[SubItemMember.ContentAlignment] != null;
        }

        internal bool ShouldSerializeWordWrap()
        {
            return this[SubItemMember.WordWrap] != null;
        }

        internal bool ShouldSerializeEllipsis()
        {
            return this[SubItemMember.Ellipsis] != null;
        }

        /// <summary>Whether the value shows as text or as an image: the owning column's data display type.</summary>
        internal DataDisplayType DisplayType
        {
            get { return OwnerColumn == null ? DataDisplayType.Text : OwnerColumn.DataDisplayType; }
        }

        /// <summary>
        /// The cell in logical view coordinates: the owning column's header span across the owning
        /// item's row. Empty while the sub-item has no column or item.
        /// </summary>
        internal Rectangle Bounds
        {
            get
            {
                if (OwnerColumn == null || OwnerListItem == null)
                {
                    return Rectangle.Empty;
                }
                Rectangle header = OwnerColumn.Header.Bounds;
                Rectangle item = OwnerListItem.Bounds;
                return new Rectangle(header.X, item.Y, header.Width, item.Height);
            }
        }

        /// <summary>
        /// The rectangle the value's text takes in logical view coordinates: measured with the
        /// item's font (wrapped to the cell width when WordWrap is on without Ellipsis) and placed
        /// by ContentAlignment inside the padded cell. The first displayed column also leaves room
        /// for the item's indent, check box and image.
        /// </summary>
        internal Rectangle GetTextRect()
        {
            if (OwnerListItem == null)
            {
                return Rectangle.Empty;
            }
            Rectangle cell = Bounds;
            ListData listData = OwnerListItem.ListData;
            if (listData != null && OwnerColumn != null && OwnerColumn == listData.FirstDisplayColumn)
            {
                int prefix = listData.GetItemPrefixWidth(OwnerListItem.Indent);
                cell.X += prefix;
                cell.Width -= prefix;
            }
            cell = Alignmentor.DeflateRectangle(cell, Padding);

            string text = _value == null ? string.Empty : _value.ToString().Replace("\t", "").Replace("\r\n", "");
            TextFormat format = new TextFormat();
            format.AutoEllipsis = false;
            format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            format.CompatibleRendering = false;
            format.Multiline = WordWrap && !Ellipsis;
            format.WordWrap = format.Multiline;
            Size size = format.WordWrap
                ? TextRender.Measure(text, OwnerListItem.Font, new Size(Math.Max(cell.Width, 1), int.MaxValue), format)
                : TextRender.Measure(text, OwnerListItem.Font, format);
            return Alignmentor.Align(cell, new Rectangle(Point.Empty, size), ContentAlignment);
        }

        /// <summary>The values of the given layout members, each resolved as its property resolves it.</summary>
        internal object[] GetDependencyPropertyValues(SubItemMember[] members)
        {
            object[] values = new object[members.Length];
            for (int i = 0; i < members.Length; i++)
            {
                switch (members[i])
                {
                    case SubItemMember.Padding:
                        values[i] = Padding;
                        break;
                    case SubItemMember.ContentAlignment:
                        values[i] = ContentAlignment;
                        break;
                    case SubItemMember.WordWrap:
                        values[i] = WordWrap;
                        break;
                    case SubItemMember.Ellipsis:
                        values[i] = Ellipsis;
                        break;
                }
            }
            return values;
        }

        /// <summary>The local value, then the owning column's DefaultSubItem (which goes on to the list's default column), then defaultValue.</summary>
        private T GetDependencyPropertyValue<T>(SubItemMember member, T defaultValue)
        {
            object value = this[member];
            if (value != null)
            {
                return (T)value;
            }
            if (OwnerColumn != null && OwnerColumn.DefaultSubItem != null)
            {
                return OwnerColumn.DefaultSubItem.GetDependencyPropertyValue(member, defaultValue);
            }
            return defaultValue;
        }

        private object this[SubItemMember member]
        {
            get
            {
                object value;
                if (_properties != null && _properties.TryGetValue((int)member, out value))
                {
                    return value;
                }
                return null;
            }
            set
            {
                if (!Equals(value, this[member]))
                {
                    if (_properties == null)
                    {
                        _properties = new Dictionary<int, object>();
                    }
                    _properties[(int)member] = value;
                    OnObjectChanged(new ObjectChangedEventArgs(member, true));
                }
            }
        }

        event ObjectChangedEventHandler INotifyObject.ObjectChanged
        {
            add { _objectChanged += value; }
            remove { _objectChanged -= value; }
        }

        private void OnObjectChanged(ObjectChangedEventArgs e)
        {
            _objectChanged?.Invoke(this, e);
        }
    }
}
