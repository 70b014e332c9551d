/*
 * Base panel that sizes and arranges its child elements with an ElementLayout engine that derived
 * classes supply through LayoutEngine. Adding or removing an element, or any layout request, runs
 * the engine over the client area minus Padding, and the preferred size is the engine's
 * measurement plus Padding. With no engine the panel reports its current size and arranges
 * nothing.
 */
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Views.Controls;
using System;
using System.Windows.Forms;

using Size = System.Drawing.Size;

/// <summary>
/// Windows Forms コントロールのための基本クラス。
/// </summary>
internal class LayoutPanel : ControlBase
{

    #region Constructors
    public LayoutPanel() : base()
    {
        SetStyle(GrapeCity.Framework.Views.Controls.ControlStyles.Selectable, false);
    }
    #endregion
    #region Methods
    /// <summary>
    /// 要素が追加されたときに呼び出され、レイアウトを実行する。
    /// </summary>
    /// <param name="e">追加された要素の情報を格納する <see cref="ElementEventArgs" />。</param>
    protected override void OnElementAdded(ElementEventArgs e)
    {
        base.OnElementAdded(e);
        PerformLayout();
    }

    /// <summary>
    /// 要素が削除されたときに呼び出され、レイアウトを実行する。
    /// </summary>
    /// <param name="e">削除された要素の情報を格納する <see cref="ElementEventArgs" />。</param>
    protected override void OnElementRemoved(ElementEventArgs e)
    {
        base.OnElementRemoved(e);
        PerformLayout();
    }


    /// <summary>
    /// <see cref="E:System.Windows.Forms.Control.Layout"/> イベントを発生させる。
    /// <para>標準ではレイアウトを実行します。</para>
    /// </summary>
    /// <param name="levent">イベント データ</param>
    protected override void OnLayout(EventArgs levent)
    {
        ElementLayout layoutEngine = LayoutEngine;
        if (layoutEngine != null)
        {
            if (AutoSize)
            {
                // With AutoSize the panel is resized to its measured size first, so the arrange
                // pass below uses the new ClientRectangle.
                SetSize(PreferredSize);
            }
            layoutEngine.Layout((IElement)this, AlignmentHelper.DeflateRectangle(ClientRectangle, Padding));
        }
        base.OnLayout(levent);
    }

    /// <summary>
    /// 指定した提案サイズを外部的に公開する。
    /// </summary>
    /// <param name="proposedSize">サイズについての提案。</param>
    /// <returns>指定された制約内で計算される、高さおよび幅の値により定められるサイズ (<see cref="T:System.Drawing.Size" />)。</returns>
    protected override Size GetPreferredSize(Size proposedSize)
    {
        ElementLayout layoutEngine = LayoutEngine;

        if (layoutEngine != null)
        {
            // Measures with unbounded space, so the result is the content's natural size; padding
            // is added afterwards, e.g. content of 100 x 40 with Padding 5 on each side gives 110
            // x 50.
            Size size = layoutEngine.Measure((IElement)this, new Size(System.Int32.MaxValue, System.Int32.MaxValue));
            return new Size(size.Width + Padding.Horizontal, size.Height + Padding.Vertical);
        }
        return Size;
    }

    /// <summary>
    /// レイアウト エンジンを取得する。
    /// </summary>
    protected virtual ElementLayout LayoutEngine
    {
        get
        {
            return null;
        }
    }
    #endregion
}
