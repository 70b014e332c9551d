using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf
{
	/// <summary>
	/// <para lang="ja">ブックマークノードのコレクションクラスです。</para>
	/// <para lang="en">Represents a collection of bookmark nodes.</para>
	/// <para lang="zh">表示书签节点的集合。</para>
	/// </summary>
    public class OutlineNodeCollection : OwnedCollection<OutlineNode>
    {
        internal OutlineNodeCollection(object owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// Returns the number of nodes in the whole subtree, counting every level, not just direct
        /// children. For example, two top-level nodes where the first has three children gives 5.
        /// </summary>
        internal static int CountNodes(OutlineNodeCollection nodes)
        {
            int n = nodes.Count;
            foreach (var nd in nodes)
            {
                if (nd.HasChildren)
                    n += CountNodes(nd.Children);
            }
            return n;
        }

        /// <summary>
        /// <para lang="ja">この <see cref="OutlineNodeCollection"/> が属する EldeRaDocumentを取得します。</para>
        /// <para lang="en">Gets the EldeRaDocument that this <see cref="OutlineNodeCollection"/> belongs to.</para>
        /// <para lang="zh">获取此 <see cref="OutlineNodeCollection"/> 所属的 EldeRaDocument。</para>
        /// </summary>
        public EldeRaDocument Doc
        {
            get
            {
                // A top-level collection is owned by the document itself, while a child collection
                // is owned by its parent node and asks that node for the document. Any other owner
                // yields null.
                if (Owner is EldeRaDocument doc)
                    return doc;
                if (Owner is OutlineNode node)
                    return node.Doc;
                return null;
            }
        }
    }
}
