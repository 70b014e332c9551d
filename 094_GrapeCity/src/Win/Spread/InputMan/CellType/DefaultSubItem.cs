/*
 * Holds one item's display settings (ellipsis, word wrap, padding, content alignment) in a sparse
 * dictionary that keeps only explicitly assigned values. Each getter returns the stored value if
 * there is one. Otherwise it asks the owning column's list for its default sub item, and only then
 * uses the built-in default. Writes through the indexer that replace the stored object raise
 * ObjectChanged. Reset methods store null so the property inherits again, and the ShouldSerialize
 * checks and Clone rely on that same null test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.ComponentModel;

using System.Drawing.Design;
using System.Windows.Forms;
using FarPoint.Win;
using GrapeCity.Win.Spread.InputMan.CellType;

//CellType
using FarPoint.Win.Spread.CellType;

using System.Security.Cryptography;

using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Win.Views;
using GrapeCity.Win.Views.MVC;
using FarPoint.Win.Spread;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DefaultSubItem : INotifyObject
    {
        /// <summary>
        /// Scaled once, when the type initializes, for the current DPI.
        /// </summary>
        internal static readonly Padding DEFAULT_PADDING = DpiHelper.Scale(new Padding(3, 2, 2, 1));
        /// <summary>
        /// Text form of the unscaled padding values above.
        /// </summary>
        internal const string DEFAULT_PADDING_STRING = "3, 2, 2, 1";
        internal const ContentAlignment DEFAULT_CONTENT_ALINGMENT = ContentAlignment.MiddleLeft;
        internal const bool DEFAULT_WORD_WRAP = false;
        internal const bool DEFAULT_ELLIPSIS = false;
		/// <summary>
		/// When set and its ListData is non-null, unset properties are read from that list's
		/// DefaultColumn.DefaultSubItem.
		/// </summary>
		internal ListColumn OwnerColumn = null;
        internal bool Attached = false;

		public DefaultSubItem()
		{
		}

        /// <summary>
        /// Stays null until the first write; keys are SubItemMember values cast to int.
        /// </summary>
        Dictionary<int, object> _properties = null;
        /// <summary>
        /// Returns null both for a missing key and for a key reset to null, so callers treat null
        /// as "not set here".
        /// </summary>
        internal object this[SubItemMember member]
        {
            get
            {
                if (_properties == null)
                    return null;

                object value;
                if (_properties.TryGetValue((int)member, out value))
                    return value;

                return null;
            }
            set
            {
                // Objects are compared by reference; assigning null to a member that is already
                // unset stores nothing and raises no event.
                if (value != this[member])
                {
                    if (_properties == null)
                    {
                        _properties = new Dictionary<int, object>();
                    }
                    if (!_properties.ContainsKey((int)member))
                    {
                        _properties.Add((int)member, value);
                    }
                    else
                        _properties[(int)member] = value;

                    // IsNeedRedraw returns true for every member, so every change notification
                    // asks for a redraw.
                    bool isNeedRedraw = IsNeedRedraw(member);
                    OnObjectChanged(new ObjectChangedEventArgs(member, isNeedRedraw));
                }
            }
        }

        private bool IsNeedRedraw(SubItemMember propertyName)
        {
            return true;
        }

        #region child subItem propertis

        [SRDescription("DefaultSubItem.Ellipsis")]
        public bool Ellipsis
        {
            get { return GetDependencyPropertyValue(SubItemMember.Ellipsis, DEFAULT_ELLIPSIS); }
            set { this[SubItemMember.Ellipsis] = value; }
        }

        [SRDescription("DefaultSubItem.WordWrap")]
        public bool WordWrap
        {
            get { return GetDependencyPropertyValue(SubItemMember.WordWrap, DEFAULT_WORD_WRAP); }
            set { this[SubItemMember.WordWrap] = value; }
        }

        [SRDescription("DefaultSubItem.Padding")]
        public Padding Padding
        {
            get { return GetDependencyPropertyValue(SubItemMember.Padding, DEFAULT_PADDING); }
            set
            {
                // The value passes through ListHelper.ClampNegativePaddingToZero before it is
                // stored.
                value = ListHelper.ClampNegativePaddingToZero(value);
                this[SubItemMember.Padding] = value;
            }
        }

        [SRDescription("DefaultSubItem.ContentAlignment")]
        public ContentAlignment ContentAlignment
        {
            get { return GetDependencyPropertyValue(SubItemMember.ContentAlignment, DEFAULT_CONTENT_ALINGMENT); }
            set
            {
                this[SubItemMember.ContentAlignment] = value;
            }
        }
        #endregion child subItem properties

		#region PropertyReset
		protected bool ShouldSerializePadding()
        {
            return this[SubItemMember.Padding] != null;
        }

        public void ResetPadding()
        {
            this[SubItemMember.Padding] = null;
        }

        protected bool ShouldSerializeWordWrap()
        {
            return this[SubItemMember.WordWrap] != null;
        }

        public void ResetWordWrap()
        {
            this[SubItemMember.WordWrap] = null;
        }

        protected bool ShouldSerializeEllipsis()
        {
            return this[SubItemMember.Ellipsis] != null;
        }

        public void ResetEllipsis()
        {
            this[SubItemMember.Ellipsis] = null;
        }

		protected bool ShouldSerializeContentAlignment()
		{
			return this[SubItemMember.ContentAlignment] != null;
		}

		public void ResetContentAlignment()
		{
			this[SubItemMember.ContentAlignment] = null;
		}

		/// <summary>
		/// True when any of the four properties holds its own value, so the whole sub item can be
		/// skipped when nothing was set.
		/// </summary>
		internal bool ShouldSerializeSelf()
		{
            return ShouldSerializeContentAlignment() ||
                ShouldSerializeEllipsis() ||
                ShouldSerializePadding() ||
                ShouldSerializeWordWrap();
		}

		/// <summary>
		/// Each reset raises its own change event, but only for a member that was actually set.
		/// </summary>
		internal void ResetSelf()
		{
            ResetContentAlignment();
            ResetEllipsis();

            ResetPadding();
            ResetWordWrap();
		}
		#endregion

        #region GetProperty from column

        /// <summary>
        /// Example: WordWrap is unset here, and the list's default sub item has WordWrap true, so
        /// the result is true. If that one is unset too and has no list, the result is defaultValue
        /// (false). The cast unboxes, so the stored object must be exactly T.
        /// </summary>
        internal T GetDependencyPropertyValue<T>(SubItemMember member, T defaultValue)
        {
            if (this[member] != null)
                return (T)this[member];
            else if (OwnerColumn != null && OwnerColumn.ListData != null)
            {
                return OwnerColumn.ListData.DefaultColumn.DefaultSubItem.GetDependencyPropertyValue<T>(member, defaultValue);
            }
            else
                return defaultValue;
        }

        /// <summary>
        /// Returns only the built-in constant and never consults the owning column; members not
        /// listed give null.
        /// </summary>
        internal object GetDefaultValue(SubItemMember member)
        {
            switch(member)
            {
                case SubItemMember.Ellipsis:
                    return DEFAULT_ELLIPSIS;

                case SubItemMember.Padding:
                    return DEFAULT_PADDING;

                case SubItemMember.WordWrap:
                    return DEFAULT_WORD_WRAP;

                case SubItemMember.ContentAlignment:
                    return DEFAULT_CONTENT_ALINGMENT;

                default:       
                    return null;
            }
        }
        #endregion GetProperty from column

        /// <summary>
        /// Copies only explicitly set values, so the copy still inherits the rest. OwnerColumn,
        /// Attached and event subscribers are not copied, and padding is clamped again by the
        /// setter.
        /// </summary>
        internal DefaultSubItem Clone()
        {
            DefaultSubItem cell = new DefaultSubItem();

            if (this.ShouldSerializeContentAlignment())
                cell.ContentAlignment = this.ContentAlignment;
            
            if (this.ShouldSerializeEllipsis())
                cell.Ellipsis = this.Ellipsis;
            
            if (this.ShouldSerializePadding())
                cell.Padding = this.Padding;
            
            if (this.ShouldSerializeWordWrap())
                cell.WordWrap = this.WordWrap;

            return cell;
        }

		#region INotifyObject Members

        /// <summary>
        /// Explicit implementation, so subscribers must go through INotifyObject; null handlers are
        /// ignored.
        /// </summary>
        event ObjectChangedEventHandler INotifyObject.ObjectChanged
        {
            add
            {
                if (value != null)
                    _objectChanged += value;
            }
            remove
            {
                if (value != null)
                    _objectChanged -= value;
            }
        }

        private ObjectChangedEventHandler _objectChanged = null;

        /// <summary>
        /// Raised with this sub item as sender, after the new value is already stored.
        /// </summary>
        private void OnObjectChanged(ObjectChangedEventArgs e)
        {
            if (_objectChanged != null)
                _objectChanged(this, e);
        }
		#endregion
	}
}
