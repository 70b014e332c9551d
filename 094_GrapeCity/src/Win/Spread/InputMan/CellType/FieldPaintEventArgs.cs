using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// <see cref="Field"/> の描画イベントのデータを表します。
    /// </summary>
    public class FieldPaintEventArgs : PaintEventArgs
    {
        /// <summary>
        /// Unlike FieldEventArgs, this may be null because the constructor does not check it.
        /// </summary>
        private readonly Field _field;

        /// <summary>
        /// <see cref="FieldPaintEventArgs"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="field">イベントが発生した <see cref="Field"/>。</param>
        /// <param name="graphics">描画に使用する <see cref="Graphics"/>。</param>
        /// <param name="clipRectangle">描画領域を表す <see cref="Rectangle"/>。</param>
        public FieldPaintEventArgs(Graphics graphics, Rectangle clipRectangle, Field field)
            : base(graphics, clipRectangle)
        {
            _field = field;
        }

        /// <summary>
        /// Copies only the graphics and clip rectangle, so the new args share the original
        /// Graphics, which the caller still owns and disposes.
        /// </summary>
        internal static FieldPaintEventArgs FromPaintEventArgs(PaintEventArgs e, Field field)
        {
            return new FieldPaintEventArgs(e.Graphics, e.ClipRectangle, field);
        }

        /// <summary>
        /// 取得します。イベントが発生した <see cref="Field"/> を取得します。
        /// </summary>
        /// <value>イベントが発生した <see cref="Field"/>。</value>
        public Field Field
        {
            get { return _field; }
        }
    }
}
