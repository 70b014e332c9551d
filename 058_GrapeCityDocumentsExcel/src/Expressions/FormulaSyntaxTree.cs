using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Expressions
{
    /// <summary>
    /// Excel数式の構文木を表します。
    /// </summary>
    public class FormulaSyntaxTree : ICloneable
    {
        private SyntaxNode _root;

        /// <summary>
        /// <see cref="FormulaSyntaxTree"/> クラスの新しいインスタンスを初期化します。 
        /// </summary>
        public FormulaSyntaxTree()
        {
        }

        /// <summary>
        /// 構文木のルートノードを取得または設定します。
        /// </summary>
        public SyntaxNode Root
        {
            get { return _root; }
            set { _root = value; }
        }

        /// <summary>
        /// 数式の文字列を構文木に変換します。
        /// </summary>
        /// <param name="text"> 数式の文字列 </param>
        /// <returns> 変換された構文木 (<see cref="FormulaSyntaxTree"/>) </returns>
        public static FormulaSyntaxTree Parse(string text)
        {
            return FormulaSyntaxTree.Parse(text, ParseContext.Default);
        }

        /// <summary>
        /// 数式の文字列を構文木に変換します。
        /// </summary>
        /// <param name="text"> 数式の文字列 </param>
        /// <param name="context">構文解析方法に影響する情報</param>
        /// <returns> 変換された構文木 (<see cref="FormulaSyntaxTree"/>) </returns>
        public static FormulaSyntaxTree Parse(string text, ParseContext context)
        {
            // Null or empty text gives a tree whose Root is null, which ToString renders as an
            // empty string.
            if (string.IsNullOrEmpty(text))
                return new FormulaSyntaxTree();
            SyntaxNode root = SyntaxNode.Parse(text, context);
            return new FormulaSyntaxTree() { Root = root };
        }

        /// <summary>
        /// 構文木の文字列表現を取得します。
        /// </summary>
        /// <returns> 構文木の文字列表現 </returns>
        public override string ToString()
        {
            return this.ToString(UnParseContext.Default);
        }

        /// <summary>
        /// 構文木の文字列表現を取得します。
        /// </summary>
        /// <returns> 構文木の文字列表現 </returns>
        public string ToString(UnParseContext context)
        {
            if (Root == null)
                return string.Empty;
            return Root.ToString(context);
        }

        /// <summary>
        /// このインスタンスと等価の <see cref="FormulaSyntaxTree"/> を複製します。
        /// </summary>
        /// <returns> 複製されたインスタンス </returns>
        public FormulaSyntaxTree Clone()
        {
            FormulaSyntaxTree obj = new FormulaSyntaxTree();
            // Root is cloned with SyntaxNode.Clone, so the copy shares the source's root only if
            // that method does.
            SyntaxNode root = Root;
            if (root != null)
                obj.Root = root.Clone();
            return obj;
        }

        /// <summary>
        /// このインスタンスと等価の <see cref="FormulaSyntaxTree"/> を複製します。
        /// </summary>
        object ICloneable.Clone()
        {
            return (object)this.Clone();
        }

        /// <summary>
        /// このインスタンスと指定されたオブジェクトの値が等価かどうかを判断します。
        /// </summary>
        /// <returns> 値が等価なら true、等価でなければ false </returns>
        public override bool Equals(object obj)
        {
            // Two trees are equal when their roots are equal under SyntaxNode's own Equals; two
            // null roots are equal.
            return obj is FormulaSyntaxTree && EqualityComparer<SyntaxNode>.Default.Equals(this.Root, ((FormulaSyntaxTree)obj).Root);
        }

        /// <summary>
        /// このインスタンスのハッシュコードを取得します。
        /// </summary>
        /// <returns> ハッシュコード </returns>
        public override int GetHashCode()
        {
            // Every tree has the same hash code, which keeps it consistent with the root-based
            // Equals at the cost of putting all trees in one hash bucket.
            return ((object)this).GetType().GetHashCode();
        }
    }
}
