/*
 * Represents one sub-item of a list item: a Value and a Tag plus optional layout settings
 * (ContentAlignment, WordWrap, Ellipsis, Padding). The layout settings live in a dictionary keyed
 * by SubItemMember, where a missing key or a null value means unset. Reading a setting falls back
 * first to the owning column's DefaultSubItem and then to a fixed default. The ShouldSerialize and
 * Reset pairs test and clear only this object's own entries, and InitializeEditingControl uses the
 * same test to decide what to push onto an editing-control SubItem. Parent and OwnerListItem are
 * set by the owning SubItemCollectionInfo when the sub-item is added or removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    [Serializable]
    [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    [DefaultPropertyAttribute("Value")]
    public class SubItemInfo : ISerializable, FarPoint.Win.ISerializeSupport
    {
        #region Member Field
        //親であるコレクション
        private SubItemCollectionInfo _parent;

        /// <summary>表示する値。</summary>
        private Object _value;

        /// <summary>値をキーに関連付けます。</summary>
        private object _tag;

        /// <summary>このサブ項目が属する列。</summary>
        private ListColumnInfo _ownerColumn = null;

        /// <summary>
        /// Property bag for the layout settings, keyed by the SubItemMember value cast to int;
        /// GetDependencyPropertyValue, the indexer and both serialization forms work on it.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, object> _properties = new System.Collections.Generic.Dictionary<int, object>();
        // このサブ項目が属している項目
        internal ListItemInfo OwnerListItem = null;

        /// <summary>クラスライブラリバージョン</summary>
        private const int _saveVersion = 1;
        #endregion

        #region 初期化処理
        ///<summary>SubItemInfoのコピーを作成するコンストラクタ</summary>
        /// <param name="tmpSubItemInfo">コピー元のオブジェクト</param>
        /// <param name="newOwner">新しい親オブジェクト</param>
        internal SubItemInfo(SubItemInfo tmpSubItemInfo, ListItemInfo newOwner)
        {
            this.ContentAlignment = tmpSubItemInfo.ContentAlignment;
            this._ownerColumn = tmpSubItemInfo._ownerColumn;
            // The dictionary itself is copied, so a later set or Reset on either object does not
            // affect the other; the stored values, and Tag and Value on the next lines, are shared
            // references. Parent and OwnerListItem are not copied and are set when the copy is
            // added to a collection.
            this._properties = tmpSubItemInfo._properties == null ? null : new System.Collections.Generic.Dictionary<int, object>(tmpSubItemInfo._properties);
            this._tag = tmpSubItemInfo._tag;
            this._value = tmpSubItemInfo._value;
        }

        /// <summary>SubItemInfo クラスの新しいインスタンスを初期化します。</summary>
        /// <param name="value">SubItemInfoの値、画面に表示する文字列</param>
        /// <param name="tag">値をキーに関連付けるオブジェクト</param>
        /// <param name="contentAlignment">テキストの配置</param>
        /// <param name="wordWrap">ワードラップします</param>
        /// <param name="ellipsis">省略符号を設定する</param>
        public SubItemInfo(object value, object tag, System.Drawing.ContentAlignment contentAlignment, bool wordWrap,
            bool ellipsis)
        {
            // The style arguments go through their setters, so each becomes an explicitly set
            // entry that ShouldSerialize reports and that hides the column defaults.
            this._value = value;
            this.Tag = tag;
            this.ContentAlignment = contentAlignment;
            this.WordWrap = wordWrap;
            this.Ellipsis = ellipsis;
        }

        /// <summary>SubItemInfoクラスの新しいインスタンスを初期化し、値を指定します。
        ///  </summary>
        /// <param name="value">SubItemInfoの値、画面に表示する文字列</param>
        public SubItemInfo(object value)
        {
            // Only Value is set; every layout setting stays unset and is resolved through the
            // owning column's defaults.
            this._value = value;
        }

        /// <summary>
        /// SubItemInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        public SubItemInfo()
        {

        }
        #endregion

        #region プロパティ
        /// <summary>サブ項目の画面表示スペースのセルを取得または設定します。 テキスト境界線テキスト行の間の余白を表します。</summary>
        [SRDescription("DefaultSubItem.Padding")]
        public System.Windows.Forms.Padding Padding
        {
            get
            {
                return this.GetDependencyPropertyValue<Padding>(SubItemMember.Padding,
                    DefaultSubItem.DEFAULT_PADDING);
            }
            set
            {
                // The stored entry is the result of ListHelper.ClampNegativePaddingToZero, not the
                // raw value assigned.
                value = ListHelper.ClampNegativePaddingToZero(value);
                this[SubItemMember.Padding] = value;
            }
        }

        /// <summary>サブ項目の値を取得または設定</summary>
        [DefaultValue(null)]
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.ValueEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
		[TypeConverter(typeof(SubItemValueConverter))]
        [SRDescription("ListItem.SubItems")]
        public object Value
        {
            get
            {
                return this._value;
            }
            set
            {
                // Changing the value is refused while the owning item's collection is locked; a
                // sub-item with no owner or no collection can always be changed.
                if (this.OwnerListItem != null &&
                    this.OwnerListItem.ItemCollection != null &&
                    this.OwnerListItem.ItemCollection.IsLocked)
                {
                    throw new InvalidOperationException(
                        SR.GetString("SubItem.Value")
                        );
                }

                if (this._value == value)
                {
                    return;
                }

                this._value = value;
            }
        }

        /// <summary>値をキーに関連付けるオブジェクトを取得または設定します。</summary>
        [DefaultValue(null)]
        [TypeConverter(typeof(StringConverter))]
        [SRDescription("SubItem.Tag")]
        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                // Unlike Value, Tag has no lock check.
                _tag = value;
            }
        }

        /// <summary>テキストの配置を取得または設定します。列の既定値がない場合は ContentAlignment.MiddleLeft です。</summary>
        [SRDescription("DefaultSubItem.ContentAlignment")]
        public System.Drawing.ContentAlignment ContentAlignment
        {
            get
            {
                // Unset alignment comes from the column's DefaultSubItem, otherwise MiddleLeft.
                return this.GetDependencyPropertyValue<System.Drawing.ContentAlignment>
                    (SubItemMember.ContentAlignment, System.Drawing.ContentAlignment.MiddleLeft);
            }
            set
            {
                this[SubItemMember.ContentAlignment] = value;
            }
        }

        /// <summary>テキストを折り返すかどうかを示す値を取得または設定します。</summary>
        [SRDescription("DefaultSubItem.WordWrap")]
        public bool WordWrap
        {
            get
            {
                return this.GetDependencyPropertyValue<bool>(SubItemMember.WordWrap, false);
            }
            set
            {
                this[SubItemMember.WordWrap] = value;
            }
        }

        /// <summary>テキストが収まらない場合に省略記号を表示するかどうかを示す値を取得または設定します。</summary>
        [SRDescription("DefaultSubItem.Ellipsis")]
        public bool Ellipsis
        {
            get
            {
                return this.GetDependencyPropertyValue<bool>(SubItemMember.Ellipsis, false);
            }
            set
            {
                this[SubItemMember.Ellipsis] = value;
            }
        }

        ///<summary>クラスオブジェクトを格納するSubItemCollectionInfoクラスのインスタンスです(フレームワークのみ)</summary>
        internal virtual SubItemCollectionInfo Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                // Setting Parent also rewrites OwnerListItem, so an owner assigned directly
                // earlier is replaced by the collection's OwnerItem, or by null when detaching.
                _parent = value;
                if (value != null)
                {
                    this.OwnerListItem = value.OwnerItem;
                }
                else
                {
                    this.OwnerListItem = null;
                }
            }
        }

        /// <summary>親コレクション内でのこのサブ項目のインデックス
        /// </summary>
        /// <returns>この格納Index</returns>
        internal virtual int Index
        {
            get
            {
                // Gives -1 when detached; for a sub-item present twice in its collection it gives
                // the first position.
                SubItemCollectionInfo owner = this.Parent;
                if (owner != null)
                {
                    return (owner.IndexOf(this));
                }
                return -1;
            }
        }

        /// <summary>このサブ項目が属する列を取得または設定します。列がない場合はnull(nothing)を返します。</summary>
        internal virtual ListColumnInfo OwnerColumn
        {
            get
            {
                if (this._ownerColumn != null)
                {
                    return this._ownerColumn;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                this._ownerColumn = value;
            }
        }

        /// <summary>
        /// Resolution order: an explicit entry here, then the same lookup on the owning column's
        /// DefaultSubItem (which can itself fall back further), then defaultValue. Example:
        /// WordWrap unset here and true on the column default gives true; with no owning column it
        /// gives false. The cast to T expects the stored entry to be of that type.
        /// </summary>
        private T GetDependencyPropertyValue<T>(SubItemMember member, T defaultValue)
        {
            if (this[member] != null)
            {
                return (T)this[member];
            }

            if (this.OwnerColumn != null &&
                this.OwnerColumn.DefaultSubItem != null)
            {
                return this.OwnerColumn.DefaultSubItem.GetDependencyPropertyValue(member, defaultValue);
            }
            return defaultValue;
        }

        /// <summary>編集コントロールのサブ項目にこのインスタンスの設定を反映します。</summary>
        internal void InitializeEditingControl(SubItem item, bool needToClear)
        {
            // ContentAlignmentプロパティ設定
            if (this.ShouldSerializeContentAlignment())
            {
                // Only explicitly set values are copied; a value that would merely be inherited
                // from the column default is not pushed, and the editing SubItem's own setting is
                // reset instead. The other three layout settings follow the same rule.
                item.ContentAlignment = this.ContentAlignment;
            }
            else
            {
                item.ResetContentAlignment();
            }

            // Ellipsisプロパティ設定
            if (this.ShouldSerializeEllipsis())
            {
                item.Ellipsis = this.Ellipsis;
            }
            else
            {
                item.ResetEllipsis();
            }

            // Paddingプロパティ設定
            if (this.ShouldSerializePadding())
            {
                item.Padding = this.Padding;
            }
            else
            {
                item.ResetPadding();
            }

            // WordWrapプロパティ設定
            if (this.ShouldSerializeWordWrap())
            {
                item.WordWrap = this.WordWrap;
            }
            else
            {
                item.ResetWordWrap();
            }

            // Tagプロパティ設定
            item.Tag = this.Tag;

            // Valueプロパティ設定
            if (needToClear)
            {
                // Value is copied only when needToClear is true; otherwise the editing SubItem
                // keeps the value it already holds, while Tag is copied on every call.
                item.Value = this.Value;
            }
        }

        internal bool ShouldSerializeContentAlignment()
        {
            // True only for an entry stored on this object; inherited column defaults do not
            // count, so they are neither serialized nor copied to the editing control.
            return this[SubItemMember.ContentAlignment] != null;
        }

        /// <summary>テキストの配置をリセットします。</summary>
        public void ResetContentAlignment()
        {
            // Stores null instead of removing the key; the indexer and
            // ShouldSerializeContentAlignment treat both as unset.
            this[SubItemMember.ContentAlignment] = null;
        }

        internal bool ShouldSerializeEllipsis()
        {
            return this[SubItemMember.Ellipsis] != null;
        }

        /// <summary>省略記号の設定をリセットします。</summary>
        public void ResetEllipsis()
        {
            this[SubItemMember.Ellipsis] = null;
        }

        internal bool ShouldSerializeWordWrap()
        {
            return this[SubItemMember.WordWrap] != null;
        }

        /// <summary>折り返しの設定をリセットします。</summary>
        public void ResetWordWrap()
        {
            this[SubItemMember.WordWrap] = null;
        }

        internal bool ShouldSerializePadding()
        {
            return this[SubItemMember.Padding] != null;
        }

        /// <summary>余白の設定をリセットします。</summary>
        public void ResetPadding()
        {
            if (this[SubItemMember.Padding] != null)
                this[SubItemMember.Padding] = null;
        }

        ///<summary>指定したメンバーの値を取得または設定します。</summary>
        internal object this[SubItemMember member]
        {
            get
            {
                // The copy constructor can leave the dictionary null, and a null dictionary reads
                // as every member unset.
                if (this._properties == null)
                    return null;

                object obj2 = null;

                if (this._properties.TryGetValue((int)member, out obj2))
                {
                    return obj2;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // The comparison is by reference, so assigning the same boxed value again still
                // writes; assigning null to an unset member is skipped, so resetting an unset
                // member adds no key.
                if (value != this[member])
                {
                    if (this._properties == null)
                    {
                        // Recreated on demand because the copy constructor can leave the
                        // dictionary null.
                        this._properties = new System.Collections.Generic.Dictionary<int, object>();
                    }
                    if (!this._properties.ContainsKey((int)member))
                    {
                        this._properties.Add((int)member, value);
                    }
                    else
                    {
                        this._properties[(int)member] = value;
                    }
                }
            }
        }

        #endregion

        #region ISerializable メンバ

        /// <summary>デシリアライズ コンストラクタ</summary>
        protected SubItemInfo(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            int saveVersion = info.GetInt32("SubItemInfo_saveVersion");

            // Keys must match GetObjectData. _parent is assigned directly instead of through the
            // Parent setter, so OwnerListItem stays null after deserialization.
            this._ownerColumn = (ListColumnInfo)info.GetValue("_ownerColumn", typeof(ListColumnInfo));
            this._parent = (SubItemCollectionInfo)info.GetValue("_parent", typeof(SubItemCollectionInfo));
            this._tag = (object)info.GetValue("_tag", typeof(object));
            this._value = info.GetValue("_value", typeof(object));

            this._properties = new System.Collections.Generic.Dictionary<int, object>();
            // Each element of objs is a two-element object array holding the member key as int and
            // its value, as written by GetObjectData; null entries left by a Reset come back as
            // null entries.
            object[] objs = (object[])info.GetValue("objs", typeof(object[]));
            for (int i = 0; i < objs.Length; i++)
            {
                int key = (int)((object[])objs[i])[0];
                object value = (object)((object[])objs[i])[1];
                _properties.Add(key, value);
            }
        }

        /// <summary>シリアル化に必要なセルデータの収集</summary>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            const int saveVersion = 1;
            info.AddValue("SubItemInfo_saveVersion", saveVersion);

            info.AddValue("_ownerColumn", this._ownerColumn);
            info.AddValue("_parent", this._parent);
            info.AddValue("_tag", this._tag);
            info.AddValue("_value", _value);

            // Dictionary pairs are flattened into key-value arrays, including entries that a Reset
            // set to null.
            object[] objs = new object[this._properties.Count];
            int i = 0;
            foreach (KeyValuePair<int, object> p in _properties)
            {
                object key = p.Key;
                object value = p.Value;
                objs[i] = new object[] { key, value };
                i++;
            }
            info.AddValue("objs", objs);
        }
        #endregion

        #region ISerializeSupportメンバ

        /// <summary>セルのシリアル化を行います。</summary>
        /// <param name="w">カスタムシリアル化で使用される XmlTextWriter オブジェクト。</param>
        /// <returns>カスタムシリアル化の成否。</returns>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            // Layout settings appear in the XML only when set on this object, while Tag and Value
            // are always written.
            if (this.ShouldSerializeContentAlignment())
            {
                SerializeHelper.Serialize(w, this.ContentAlignment, "ContentAlignment");
            }
            if (this.ShouldSerializeEllipsis())
            {
                SerializeHelper.Serialize(w, this.Ellipsis, "Ellipsis");
            }
            if (this.ShouldSerializePadding())
            {
                SerializeHelper.Serialize(w, this.Padding, "Padding");
            }
            SerializeHelper.Serialize(w, this.Tag, "Tag");
            SerializeHelper.Serialize(w, this.Value, "Value");
            if (this.ShouldSerializeWordWrap())
            {
                SerializeHelper.Serialize(w, this.WordWrap, "WordWrap");
            }
            return true;
        }

        /// <summary>セルのシリアル化解除を行います。</summary>
        /// <param name="r">カスタムシリアル化で使用される XmlNodeReader オブジェクト。</param>
        /// <returns>カスタムシリアル化の成否。</returns>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            return true;
        }
        #endregion
    }
}//end of InputMan Namespace
