/*
 * Base for the fields of a MaskEditor. It exposes the owner as that editor type and gives a hook
 * for the field's user input text.
 */
using System.Security;

namespace GrapeCity.Win.Views
{
    using GrapeCity.Win.Text;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;

    /// <summary>
    /// マスクフィールドがもっているメソッドをオーバライド可能な抽象クラスです。
    /// </summary>
    internal abstract class MaskField : Field
    {
        /// <summary>
        /// フィールドが所属するエディタを指定または取得します。
        /// </summary>
        internal new MaskEditor Owner
        {
            get
            {
                // Yields null when the field is unattached or its owner is not a MaskEditor.
                return base.Owner as MaskEditor;
            }
            set
            {
                base.Owner = value;
            }
        }

        /// <summary>
        /// このフィールドに含まれるすべてのセグメントのテキストがマスクされていないスペース文字で結合された文字列を取得します。
        /// </summary>
        /// <returns>このフィールドに含まれるすべてのセグメントのテキストがマスクされていないスペース文字で結合された文字列</returns>
        public virtual string GetUserInputString()
        {
            // A field that does not override this contributes an empty string.
            return string.Empty;
        }
    }
}
