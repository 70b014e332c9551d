/*
 * Fixed ARGB colors shared by every Office2013TouchToolBarRenderer: pressed and hovered button
 * fills, the default strip background, the border, separator lines and drop-down arrows, all read
 * as static fields.
 */
using System.Drawing;


namespace GrapeCity.Win.Views.Drawing
{
    internal class Office2013TouchToolBarRendererColorTable
    {
        //プレスされている時のボタンの色
        public static readonly Color ButtonPressedHighlight = Color.FromArgb(255, 134, 191, 160);

        //マウスオーバー時のボタンの色
        public static readonly Color ButtonSelectedHighlight = Color.FromArgb(255, 211, 240, 224);

        //背景色
        public static readonly Color ToolStripDropDownBackground = Color.White;

        //外枠の色
        public static readonly Color ToolStripBorder = Color.FromArgb(255, 198, 198, 198);

        //区切り線
        public static readonly Color SeparatorColor = Color.FromArgb(255, 226, 228, 231);

        //矢印ボタンの色
        public static readonly Color ArrowColor = Color.FromArgb(255, 121, 121, 121);

    }
}
