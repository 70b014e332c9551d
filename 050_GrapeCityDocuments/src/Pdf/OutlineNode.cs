using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.Graphics.Text;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf
{
	/// <summary>
	/// <para lang="ja">ブックマークノードを表すクラスです。</para>
	/// <para lang="en">Represents a bookmark.</para>
    /// <para lang="zh">表示书签节点的类。</para>
	/// </summary>
    [EditorBrowsable]
	public class OutlineNode : PdfDictWrapper, IOwnedObject
    {
        /// <summary>
        /// Bit value of the Expanded flag in m_PdfFlags.
        /// </summary>
        private protected const int c_flgExpanded = 2;
        private protected const int c_flgMax = 2;
        internal const string DefaultTitle = "Outline";
        internal static readonly Color DefaultTextColor = Color.Black;
        internal const FontStyle DefaultStyle = FontStyle.Regular;

        private int _DocID;
        OutlineNodeCollection _Owner;
        OutlineNodeCollection _Children;

        private OutlineNode(IPdfDict dict) : base(dict)
        {
        }

		/// <summary>
		/// <para lang="ja"><see cref="OutlineNode"/> クラスの新しいインスタンスを初期化します。</para>
		/// <para lang="en">Initializes a new instance of the <see cref="OutlineNode"/> class.</para>
        /// <para lang="zh">使用默认值初始化 <see cref="OutlineNode"/> 类的新实例。</para>
		/// </summary>
        public OutlineNode()
            : base(new PdfDictObject())
        {            
        }

        /// <summary>
        /// <para lang="ja"><see cref="OutlineNode"/> クラスの新しいインスタンスを初期化します。</para>
        /// <para lang="en">Initializes a new instance of the <see cref="OutlineNode"/> class.</para>
        /// <para lang="zh">使用默认值初始化 <see cref="OutlineNode"/> 类的新实例。</para>
        /// </summary>
        /// <param name="title">
        /// <para lang="ja">ブックマークのタイトルを表す文字列を指定します。</para>
        /// <para lang="en">Specifies a string that represents the name of the bookmark.</para>
        /// <para lang="zh">指定表示书签名称的字符串。</para>
        /// </param>
        public OutlineNode(String title)
            : this()
        {
            // A null or empty title is replaced with "Outline", so a node made this way always has
            // a non-empty Title.
            m_PdfObject.SetString(PdfName.Std.Title, string.IsNullOrEmpty(title) ? DefaultTitle : title);
        }

        /// <summary>
        /// <para lang="ja"><see cref="OutlineNode"/> クラスの新しいインスタンスを初期化します。</para>
        /// <para lang="en">Initializes a new instance of the <see cref="OutlineNode"/> class.</para>
        /// <para lang="zh">使用默认值初始化 <see cref="OutlineNode"/> 类的新实例。</para>
        /// </summary>
        /// <param name="title">
        /// <para lang="ja">ブックマークのタイトルを表す文字列を指定します。</para>
        /// <para lang="en">Specifies a string that represents the title of the bookmark.</para>
        /// <para lang="zh">指定表示书签标题的字符串。</para>
        /// </param>
        /// <param name="dest">
        /// <para lang="ja">遷移先を指定します。</para>
        /// <para lang="en">Specifies a destination.</para>
        /// <para lang="zh">指定目标。</para>
        /// </param>
        /// <param name="expanded">
        /// <para lang="ja">ノードを親階層とともに展開した状態で表示するかどうかを表すブール値。trueの場合は展開した状態、falseの場合は折りたたんだ状態になります。</para>
        /// <para lang="en">Specifies a bool value indicating whether the node is visually expanded with a parent hierarchy. If true, it has an expanded state; otherwise, it has a collapsed state.</para>
        /// <para lang="zh">表示节点是否在视觉上随着父级层级一起展开的布尔值。如果为 true，则处于展开状态；否则为折叠状态。</para>
        /// </param>
        public OutlineNode(string title, DestinationBase dest, bool expanded = false) : this(title)
        {
            Expanded = expanded;
            m_PdfObject.Set(PdfName.Std.Dest, dest);
        }

        /// <summary>
        /// <para lang="ja"><see cref="OutlineNode"/> クラスの新しいインスタンスを初期化します。</para>
        /// <para lang="en">Initializes a new instance of the <see cref="OutlineNode"/> class.</para>
        /// <para lang="zh">使用默认值初始化 <see cref="OutlineNode"/> 类的新实例。</para>
        /// </summary>
        /// <param name="title">
        /// <para lang="ja">ブックマークのタイトルを表す文字列を指定します。</para>
        /// <para lang="en">Specifies a string that represents the title of the bookmark.</para>
        /// <para lang="zh">指定表示书签标题的字符串。</para>
        /// </param>
        /// <param name="action">
        /// <para lang="ja">アクションを指定します。</para>
        /// <para lang="en">Specifies an action.</para>
        /// <para lang="zh">指定一个操作。</para>
        /// </param>
        /// <param name="expanded">
        /// <para lang="ja">ノードを親階層とともに展開した状態で表示するかどうかを表すブール値。trueの場合は展開した状態、falseの場合は折りたたんだ状態になります。</para>
        /// <para lang="en">Specifies a bool value indicating whether the node is visually expanded with a parent hierarchy. If true, it has an expanded state; otherwise, it has a collapsed state.</para>
        /// <para lang="zh">表示节点是否在视觉上随着父级层级一起展开的布尔值。如果为 true，则处于展开状态；否则为折叠状态。</para>
        /// </param>
        public OutlineNode(string title, ActionBase action, bool expanded = false) : this(title)
        {
            Expanded = expanded;
            m_PdfObject.Set(PdfName.Std.A, action);
        }


        internal static OutlineNode Load(EldeRaDocument doc, IPdfDict dict)
        {
            OutlineNode ret = new OutlineNode(dict);
            // A missing Count counts as 0 and so reads as expanded. Only a negative Count reads as
            // collapsed.
            ret.Expanded = dict.GetInt(PdfName.Std.Count, 0) >= 0;
            if (dict.TryGet<IPdfDict>(PdfName.Std.First, out var first, true))
            {
                var node = first;
                var visited = new HashSet<IPdfDict> { first };
                do
                {
                    var outlineNode = GrapeCity.Documents.OpenType.PdfResolveHelpers.ResolveObject<OutlineNode, IPdfDict>(doc, node, null, OutlineNode.Load);
                    if (outlineNode != null && outlineNode.Owner == null)
                        ret.Children.Add(outlineNode);
                    node = node.Get<IPdfDict>(PdfName.Std.Next, true);
                } while (node != null && visited.Add(node));
            }
            return ret;
        }

        private protected override PdfWrapperBase CreateMergeTarget(MergeDocumentsData data)
        {
            // In LinkedWithMergedObjects mode a node is dropped when neither it nor any descendant
            // points to a merged page; returning null leaves it out of the result.
            if (data.Options.OutlineMergeMode == OutlineMergeMode.LinkedWithMergedObjects &&
                    !CheckDestination(data))
                return null;
            return new OutlineNode((IPdfDict)null);
        }

        private protected override void MergeFrom(PdfWrapperBase wrapper, MergeDocumentsData data)
        {
            var src = (OutlineNode)wrapper;
            // Copies every entry except the tree links. The links are rebuilt later from the
            // merged Children, so links pointing back into the source document are not carried
            // over.
            m_PdfObject = src.m_PdfObject.f(data, static (k, v) =>
                k != Spec.PdfName.Std.Parent &&
                k != Spec.PdfName.Std.First &&
                k != Spec.PdfName.Std.Last &&
                k != Spec.PdfName.Std.Prev &&
                k != Spec.PdfName.Std.Next);
            Expanded = src.Expanded;
            if (src.HasChildren)
            {
                foreach (OutlineNode chd in src.Children)
                {
                    // A child whose merge target is null was filtered out and is left out here,
                    // while its siblings are kept.
                    var clonedItem = data.i<OutlineNode>(chd);
                    if (clonedItem != null)
                        Children.Add(clonedItem);
                }
            }
        }

        internal override int DocID => _DocID;

        internal override bool Empty => false;

        internal void SetDocId(int docID)
        {
            _DocID = docID;
            if (HasChildren)
            {
                foreach (OutlineNode nd in _Children)
                {
                    nd.SetDocId(docID);
                }
            }
        }

        /// <summary>
        /// Returns true when Dest or Action targets no particular page, a merged page, or is not a
        /// page destination at all. Otherwise any child that passes keeps this node.
        /// </summary>
        private bool CheckDestination(MergeDocumentsData data)
        {
            var dest = Dest;
            if (dest != null)
            {
                if (dest is IDestination idest)
                {
                    var page = idest.Page;
                    // A destination without a page is kept, since there is no page whose inclusion
                    // can be tested.
                    if (page == null || data.f(page))
                        return true;
                }
                else return true;
            }

            var action = Action;
            if (action != null)
            {
                if (action is IDestination idest)
                {
                    var page = idest.Page;
                    if (page == null || data.f(page))
                        return true;
                }
                else return true;
            }

            if (HasChildren)
            {
                foreach (OutlineNode nd in _Children)
                {
                    if (nd.CheckDestination(data))
                        return true;
                }
            }

            return false;
        }

		/// <summary>
		/// <para lang="ja">この <see cref="OutlineNode"/> が属する <see cref="GrapeCity.Documents.Pdf.OutlineNodeCollection"/>を取得します。</para>
		/// <para lang="en">Gets the <see cref="GrapeCity.Documents.Pdf.OutlineNodeCollection"/> that this <see cref="OutlineNode"/> belongs to.</para>
        /// <para lang="zh">获取与当前 <see cref="OutlineNode"/> 关联的 <see cref="GrapeCity.Documents.Pdf.OutlineNodeCollection"/>。</para>
		/// </summary>
		public OutlineNodeCollection Owner => _Owner;

        /// <summary>
		/// <para lang="ja">この OutlineNode が属する EldeRaDocumentを取得します。</para>
		/// <para lang="en">Gets the EldeRaDocument that this <see cref="OutlineNode"/> belongs to.</para>
        /// <para lang="zh">获取与当前 <see cref="OutlineNode"/> 关联的 EldeRaDocument。</para>
		/// </summary>
        public EldeRaDocument Doc => _Owner?.Doc;

		/// <summary>
		/// <para lang="ja">この OutlineNode の親 OutlineNode を取得します。Parentがnullの場合、OutlineNode はブックマークのトップレベルになります。</para>
		/// <para lang="en">Gets the <see cref="Parent"/> OutlineNode of this OutlineNode.In the case of <see cref="Parent"/> is null, the OutlineNode is at the top level of bookmarks.</para>
        /// <para lang="zh">获取此 OutlineNode 的父级 OutlineNode。Parent 为 null 时，OutlineNode 位于书签的顶层。</para>
		/// </summary>
        public OutlineNode Parent => _Owner?.Owner as OutlineNode;

		/// <summary>
		/// <para lang="ja">ブックマークのタイトルを表す文字列を取得または設定します。</para>
		/// <para lang="en">Gets or sets a string that represents the title of the bookmark.</para>
        /// <para lang="zh">获取或设置表示书签标题的字符串。</para>
		/// </summary>
        public string Title
        {
            // Returns null when the entry is missing, because the default title is applied only
            // when a title is set.
            get => m_PdfObject.GetString(PdfName.Std.Title, null) as string;
            set
            {
                // Skipped when the value is unchanged, so the dictionary is not written again.
                if (Title == value)
                    return;
                // Null or empty input stores "Outline" rather than removing the entry. Reading
                // Title back afterwards therefore gives "Outline", not the value assigned.
                m_PdfObject.SetString(PdfName.Std.Title, string.IsNullOrEmpty(value) ? DefaultTitle : value);
            }
        }

		/// <summary>
		/// <para lang="ja">ブックマークのテキストカラーを表す <see cref="System.Drawing.Color"/> を取得または設定します。</para>
		/// <para lang="en">Gets or sets a <see cref="System.Drawing.Color"/> that represents the color of the text.</para>
        /// <para lang="zh">获取或设置表示书签文字颜色的 <see cref="System.Drawing.Color"/>。</para>
		/// </summary>
		public Color TextColor
        {
            get => m_PdfObject.GetDeviceRGBColor(PdfName.Std.C, DefaultTextColor);
            set
            {
                if (TextColor == value)
                    return;
                // The third argument is the default color, passed along with the value.
                m_PdfObject.SetDeviceRGBColor(PdfName.Std.C, value, DefaultTextColor);
			}
        }

		/// <summary>
		/// <para lang="ja">ブックマークのフォントスタイルを表す <see cref="GrapeCity.Documents.Pdf.OutlineNode+FontStyle"/> を取得または設定します。</para>
		/// <para lang="en">Gets or sets a <see cref="GrapeCity.Documents.Pdf.OutlineNode+FontStyle"/> that represents the font style of the bookmark.</para>
        /// <para lang="zh">获取或设置表示书签字体样式的 <see cref="GrapeCity.Documents.Pdf.OutlineNode+FontStyle"/>。</para>
		/// </summary>
        public FontStyle TextStyle
        {
            // A missing F entry reads as Regular. Its bits combine as Italic 1 and Bold 2, so 3 is
            // bold italic.
            get => (FontStyle)m_PdfObject.GetInt(PdfName.Std.F, (int)DefaultStyle);
            set
            {
                if (TextStyle == value)
                    return;
                m_PdfObject.SetInt(PdfName.Std.F, (int)value, (int)DefaultStyle);
            }
        }

		/// <summary>
		/// <para lang="ja">ナビゲーション先を表す <see cref="GrapeCity.Documents.Pdf.DestinationBase"/> を取得または設定します。</para>
		/// <para lang="en">Gets or sets a <see cref="GrapeCity.Documents.Pdf.DestinationBase"/> that represents a destination of navigation.</para>
        /// <para lang="zh">获取或设置表示目标的导航的 <see cref="GrapeCity.Documents.Pdf.DestinationBase"/>。</para>
		/// </summary>
        public DestinationBase Dest
        {
            get => GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictObjectInline<DestinationBase, IPdfObject>(m_PdfObject, PdfName.Std.Dest, null, DestinationBase.a);
            set
            {
                if (Dest == value)
                    return;
                m_PdfObject.Set(PdfName.Std.Dest, value);
            }
        }

		/// <summary>
		/// <para lang="ja">ブックマークのアクションを表す <see cref="GrapeCity.Documents.Pdf.Actions.ActionBase"/> を取得または設定します。</para>
		/// <para lang="en">Gets or sets a <see cref="GrapeCity.Documents.Pdf.Actions.ActionBase"/> that represents the action of the Bookmark.</para>
        /// <para lang="zh">获取或设置表示书签操作的 <see cref="GrapeCity.Documents.Pdf.Actions.ActionBase"/>。</para>
		/// </summary>
        public GrapeCity.Documents.Pdf.Actions.ActionBase Action
        {
            get => GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictObjectInline<ActionBase, IPdfDict>(m_PdfObject, PdfName.Std.A, null, ActionBase.a);
            set
            {
                if (Action == value)
                    return;
                m_PdfObject.Set(PdfName.Std.A, value);
            }
        }

		/// <summary>
		/// <para lang="ja">ノードを親階層とともに展開した状態で表示するかどうかを表すブール値を取得または設定します。</para>
		/// <para lang="en">Gets or sets a bool value indicating whether the node is visually expanded with a parent hierarchy.</para>
        /// <para lang="zh">获取或设置表示节点是否在视觉上随父级层次结构一起展开的布尔值。</para>
		/// </summary>
        public bool Expanded
        {
            // Expanded lives in the wrapper's flags, not in the dictionary. It reaches the file
            // only as the sign of Count written by WriteNodeLinks.
            get => m_PdfFlags.HasFlags(c_flgExpanded);
            set
            {
                if (Expanded == value)
                    return;
                m_PdfFlags.SetFlags(c_flgExpanded, value);
            }
        }

		/// <summary>
		/// <para lang="ja">このResourceを親とする子ResourceのReadOnlyCollectionを取得します。</para>
		/// <para lang="en">Gets the ReadOnlyCollection of children whose parent is this Resource.</para>
        /// <para lang="zh">获取以此 Resource 作为父级的子级 ReadOnlyCollection。</para>
		/// </summary>
		public OutlineNodeCollection Children
        {
            get
            {
                // Created on first access, so HasChildren can test it without allocating a
                // collection.
                if (_Children == null)
                    _Children = new OutlineNodeCollection(this);
                return _Children;
            }
        }

		/// <summary>
		/// <para lang="ja">子Resourceが存在するかどうかを表すブール値を取得します。子ノードが存在する場合はTrue。存在しない場合はFalseです。</para>
		/// <para lang="en">Gets a bool value indicating whether child resources exist. True if there is a child node. False if not.</para>
        /// <para lang="zh">获取表示子资源是否存在的布尔值。如果存在子节点，则为True。如果不存在，则为False。</para>
		/// </summary>
        public bool HasChildren
        {
            // Checks the field, not Children, so the empty collection is not created just to test
            // for children.
            get => _Children != null && _Children.Count > 0;
        }

        object IOwnedObject.Owner
        {
            get => _Owner;
            // Set by the owning collection when the node is added to or removed from it.
            set => _Owner = (OutlineNodeCollection)value;
        }

        /// <summary>
        /// <para lang="en">Specifies the font style of a bookmark.</para>
        /// </summary>
        [Flags]
        public enum FontStyle : int
        {
            Regular = 0,
            Italic = 1,
            Bold = 2,
        }
    }
}
