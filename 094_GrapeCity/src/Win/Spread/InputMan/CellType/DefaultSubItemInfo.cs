/*
 * Stores optional display settings for a list sub item (ellipsis, word wrap, padding, content
 * alignment) in a dictionary keyed by the integer value of SubItemMember, where a missing or null
 * entry means "not set". Each public getter reads through GetDependencyPropertyValue and falls
 * back to a default, while setters write through the indexer. The ShouldSerialize methods test
 * only whether an entry is set. Clone, InitializeEditingControl and the XML Serialize use them so
 * that they copy or write explicitly set members alone. Binary serialization flattens the
 * dictionary to key/value pairs, and the protected constructor rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Views;
using FxPadding = System.Windows.Forms.Padding;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	[Serializable()]
	[TypeConverter(typeof(DefaultSubItemInfoConverter))]
	public class DefaultSubItemInfo : ISerializable, ISerializeSupport
	{
		internal static readonly FxPadding DEFAULT_PADDING = DpiHelper.Scale(new FxPadding(
		3, // left
		2, // top
		2, // right
		1)); // bottom
		internal const string DEFAULT_PADDING_STRING = "3, 2, 2, 1";
		internal const ContentAlignment DEFAULT_CONTENT_ALINGMENT = ContentAlignment.MiddleLeft;
		internal const bool DEFAULT_WORD_WRAP = false;
		internal const bool DEFAULT_ELLIPSIS = false;
		/// <summary>
		/// Sparse store of explicitly set values; a key whose value is null counts the same as an
		/// absent key, because every reader tests for null.
		/// </summary>
		private Dictionary<int, object> _properties = new Dictionary<int, object>();
		internal ListColumnInfo OwnerColumn;
		internal bool Attached;
		const int _saveVersion = 1;

		public DefaultSubItemInfo()
		{
		}

		/// <summary>
		/// The getter returns null both when the key is absent and when the stored value is null.
		/// The setter writes only when the new value differs from the current one by reference (!=
		/// on object), adding the key if it is missing; assigning null keeps the key with a null
		/// value rather than removing it.
		/// </summary>
		internal object this[SubItemMember member]
		{
			get
			{
				if (_properties == null)
					return null;

				var v = null as object;
				if (_properties.TryGetValue((int)member, out v))
				{
					return v;
				}
				return null;
			}
			set
			{
				if (value != this[member])
				{
					if (_properties == null)
						_properties = new Dictionary<int, object>();

					if (_properties.ContainsKey((int)member))
					{
						_properties[(int)member] = value;
					}
					else
					{
						_properties.Add((int)member, value);
					}
				}
			}
		}

        /// <summary>
        /// 文字を省略する場合はtrue,そうでなければfalseを取得または設定します。
        /// </summary>
		[
		SRDescription("DefaultSubItem.Ellipsis")
		]
		public bool Ellipsis
		{
			get
			{
				return (bool)GetDependencyPropertyValue(SubItemMember.Ellipsis, DEFAULT_ELLIPSIS);
			}
			set
			{
				this[SubItemMember.Ellipsis] = value;
			}
		}

        /// <summary>
        /// 文字列を折り返す場合はtrue,そうでなければfalseを取得または設定します。
        /// </summary>
		[
		SRDescription("DefaultSubItem.WordWrap")
		]
		public bool WordWrap
		{
			get
			{
				return (bool)GetDependencyPropertyValue(SubItemMember.WordWrap, DEFAULT_WORD_WRAP);
			}
			set
			{
				this[SubItemMember.WordWrap] = value;
			}
		}

        /// <summary>
        /// コントロール内側の余白のサイズを取得または設定します。
        /// </summary>
		[
		SRDescription("DefaultSubItem.Padding")
		]
		public FxPadding Padding
		{
			get
			{
				return (FxPadding)GetDependencyPropertyValue(SubItemMember.Padding, DefaultSubItem.DEFAULT_PADDING);
			}
			set
			{
                // The value passes through ListHelper.ClampNegativePaddingToZero before it is
                // stored, so the stored padding, which Clone and InitializeEditingControl copy, is
                // the adjusted value.
                value = ListHelper.ClampNegativePaddingToZero(value);
				this[SubItemMember.Padding] = value;
			}
		}

        /// <summary>
        /// 文字列の表示位置を取得または設定します。
        /// </summary>
		[
		SRDescription("DefaultSubItem.ContentAlignment")
		]
		public ContentAlignment ContentAlignment
		{
			get
			{
				return (ContentAlignment)GetDependencyPropertyValue(SubItemMember.ContentAlignment, DEFAULT_CONTENT_ALINGMENT);
			}
			set
			{
				this[SubItemMember.ContentAlignment] = value;
			}
		}

		#region ShouldSerialize Reset

		/// <summary>
		/// Each ShouldSerialize/Reset pair works on one dictionary entry: ShouldSerialize is true
		/// once the property has been assigned, even to a value equal to its default, and Reset
		/// stores null so the getter falls back to the default again.
		/// </summary>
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
		/// True if any of the four members is set; false for a new instance or after ResetSelf.
		/// </summary>
		internal bool ShouldSerializeSelf()
		{
			return ShouldSerializeContentAlignment() ||
				   ShouldSerializeEllipsis() ||
				   ShouldSerializePadding() ||
				   ShouldSerializeWordWrap();
		}

		internal void ResetSelf()
		{
			ResetContentAlignment();
			ResetEllipsis();
			ResetPadding();
			ResetWordWrap();
		}

		#endregion

		#region Utils

		/// <summary>
		/// Example: with nothing stored for Ellipsis, this[member] is null and the default false
		/// comes back; after Ellipsis = true the boxed true is stored and unboxed to true. The cast
		/// unboxes, so the stored object must be exactly of type T.
		/// </summary>
		internal T GetDependencyPropertyValue<T>(SubItemMember member, T defaultValue)
		{
			if (this[member] != null)
			{
				return (T)this[member];
			}
			return defaultValue;
		}

		/// <summary>
		/// Returns the same defaults the getters fall back to, and null for any member outside
		/// these four.
		/// </summary>
		internal object GetDefaultValue(SubItemMember member)
		{
            switch (member)
            {
                case SubItemMember.Ellipsis:
                    return false;
                case SubItemMember.Padding:
                    return DefaultSubItem.DEFAULT_PADDING;
                case SubItemMember.WordWrap:
                    return false;
                case SubItemMember.ContentAlignment:
                    return ContentAlignment.MiddleLeft;
                default:
                    return null;
            }
		}

        #endregion Utils

        /// <summary>
        /// Copies only explicitly set members, so an unset member stays unset in the copy and still
        /// follows the default.
        /// </summary>
        internal DefaultSubItemInfo Clone()
        {
            var ret = new DefaultSubItemInfo();

            if (ShouldSerializeContentAlignment())
            {
                ret.ContentAlignment = this.ContentAlignment;
            }

            if (ShouldSerializeEllipsis())
            {
                ret.Ellipsis = this.Ellipsis;
            }

            if (ShouldSerializePadding())
            {
                ret.Padding = this.Padding;
            }

            if (ShouldSerializeWordWrap())
            {
                ret.WordWrap = this.WordWrap;
            }

            return ret;
        }

        #region Editing Control/Renderer

        /// <summary>
        /// For each member, copies the value onto the DefaultSubItem if it is set here and
        /// otherwise calls the matching Reset on it, so values left on a reused sub item from an
        /// earlier call do not survive.
        /// </summary>
        internal void InitializeEditingControl(DefaultSubItem sub)
        {
            if (ShouldSerializeContentAlignment())
            {
                sub.ContentAlignment = this.ContentAlignment;
            }
            else
            {
                sub.ResetContentAlignment();
            }

            if (ShouldSerializeEllipsis())
            {
                sub.Ellipsis = Ellipsis;
            }
            else
            {
                sub.ResetEllipsis();
            }

            if (ShouldSerializePadding())
            {
                sub.Padding = this.Padding;
            }
            else
            {
                sub.ResetPadding();
            }

            if (ShouldSerializeWordWrap())
            {
                sub.WordWrap = WordWrap;
            }
            else
            {
                sub.ResetWordWrap();
            }
        }

        #endregion Editing Control/Renderer

        #region Serialization

        /// <summary>
        /// Rebuilds the dictionary from the "objs" array written by GetObjectData, where each
        /// element is a two-element object[] of key and value; GetInt32 throws
        /// SerializationException if the version entry is missing.
        /// </summary>
        protected DefaultSubItemInfo(SerializationInfo info, StreamingContext context)
        {
            int num = info.GetInt32("DefaultSubItemInfo_saveVersion");
            _properties = new Dictionary<int, object>();
            object[] objs = (object[])info.GetValue("objs", typeof(object[]));
            foreach (object obj in objs)
            {
                object[] pair = obj as object[];
                _properties.Add((int)pair[0], pair[1]);
            }
        }

        /// <summary>
        /// Flattens each dictionary entry into { key, value }, including entries reset to null, so
        /// the constructor above restores the same set of keys.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("DefaultSubItemInfo_saveVersion", _saveVersion);
            object[] objs = new object[_properties.Count];
            int index = 0;
            foreach (KeyValuePair<int, object> entry in _properties)
            {
                objs[index] = new object[] { entry.Key, entry.Value };
                index++;
            }
            info.AddValue("objs", objs);
        }

        /// <summary>
        /// Writes only the set members, in the order ContentAlignment, Ellipsis, Padding, WordWrap,
        /// and always reports success.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            if (ShouldSerializeContentAlignment())
            {
                SerializeHelper.Serialize(w, ContentAlignment, "ContentAlignment");
            }
            if (ShouldSerializeEllipsis())
            {
                SerializeHelper.Serialize(w, Ellipsis, "Ellipsis");
            }
            if (ShouldSerializePadding())
            {
                SerializeHelper.Serialize(w, Padding, "Padding");
            }
            if (ShouldSerializeWordWrap())
            {
                SerializeHelper.Serialize(w, WordWrap, "WordWrap");
            }
            return true;
        }

        public bool Deserialize(XmlNodeReader r)
        {
            return true;
        }

        #endregion Serialization
    }
}
