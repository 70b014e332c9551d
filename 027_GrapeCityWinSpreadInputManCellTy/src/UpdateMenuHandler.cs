using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// <see cref="UpdateMenuHandler"/> デリゲートを使用して、<see cref="ToolStrip"/> のメニュー項目を更新するメソッドを表します。
    /// </summary>
    /// <param name="menu"><see cref="ToolStrip"/> のメニュー項目。</param>
    /// <param name="e"><see cref="UpdateMenuEventArgs"/> イベント パラメータ。</param>
    internal delegate void UpdateMenuHandler(ToolStripMenuItem menu, UpdateMenuEventArgs e);
}
