/*
 * Arranges child elements in a grid of row and column rulers without fields of its own: spacing
 * and ruler lists are stored on the panel, and each element's cell position and span on the
 * element, through the static ElementLayout and RulerLayout accessors. Every setter stores its
 * value and then calls PerformLayout, so LayoutPanel.OnLayout reruns the RulerLayout engine.
 */
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Framework.Views;
using System.Windows.Forms;
using GrapeCity.Framework.Views.Controls;

/// <summary>
/// 表形式レイアウトのコントナを表します。
/// </summary>
internal class GridPanel : LayoutPanel
{
    #region Constructors
    public GridPanel() : base()
    {
    }
    #endregion
    #region Public Properties
    /// <summary>
    /// 要素のレイアウト エンジンを取得する。
    /// </summary>
    protected override ElementLayout LayoutEngine
    {
        get
        {
            // A new RulerLayout is built on every read, so OnLayout and GetPreferredSize in
            // LayoutPanel each get their own instance.
            return new RulerLayout();
        }
    }

    /// <summary>
    /// 要素間の横の隙間を取得または設定する。
    /// </summary>
    public int HorizontalSpace
    {
        get
        {
            return ElementLayout.GetHorizontalSpace(this);
        }
        set
        {
            // The value is stored against the panel and the getter reads it back from there, so no
            // field here can fall out of step with it.
            ElementLayout.SetHorizontalSpace(this, value);
            PerformLayout();
        }
    }

    /// <summary>
    /// 要素間の縦の隙間を取得または設定する。
    /// </summary>
    public int VerticalSpace
    {
        get
        {
            return ElementLayout.GetVerticalSpace(this);
        }
        set
        {
            ElementLayout.SetVerticalSpace(this, value);
            PerformLayout();
        }
    }

    /// <summary>
    /// 行罫線の定義を取得または設定する。
    /// </summary>
    public IList<RulerBase> RowRulers
    {
        get
        {
            return RulerLayout.GetRowRulers(this);
        }
        set
        {
            // Replacing the list relays out at once; editing the returned list in place calls no
            // PerformLayout here.
            RulerLayout.SetRowRulers(this, value);
            PerformLayout();
        }
    }
    /// <summary>
    /// 列罫線の定義を取得または設定する
    /// </summary>
    public IList<RulerBase> ColumnRulers
    {
        get
        {
            return RulerLayout.GetColumnRulers(this);
        }
        set
        {
            RulerLayout.SetColumnRulers(this, value);
            PerformLayout();
        }
    }


    #endregion

    #region Methods
    /// <summary>
    /// [指定した]要素の行の位置を返す。
    /// </summary>
    /// <param name="element">
    /// 要素
    /// </param>
    /// <returns>
    /// 0 から始まる行の位置。
    /// </returns>
    public int GetRow(IElement element)
    {
        return RulerLayout.GetRow(element);
    }
    /// <summary>
    /// 要素の行の位置を設定する。
    /// </summary>
    public void SetRow(IElement element, int row)
    {
        // The row is stored on the element itself and takes effect in the layout pass started
        // next.
        RulerLayout.SetRow(element, row);
        PerformLayout();
    }
    /// <summary>
    /// [指定した]要素の列の位置を取得する。
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    public int GetColumn(IElement element)
    {
        return RulerLayout.GetColumn(element);
    }
    /// <summary>
    /// 要素の列の位置を設定する。
    /// </summary>
    public void SetColumn(IElement element, int column)
    {
        RulerLayout.SetColumn(element, column);
        PerformLayout();
    }

    public int GetRowSpan(IElement element)
    {
        return RulerLayout.GetRowSpan(element);
    }
    public void SetRowSpan(IElement element, int value)
    {
        RulerLayout.SetRowSpan(element, value);
        PerformLayout();
    }

    public int GetColumnSpan(IElement element)
    {
        return RulerLayout.GetColumnSpan(element);
    }
    public void SetColumnSpan(IElement element, int value)
    {
        RulerLayout.SetColumnSpan(element, value);
        PerformLayout();
    }


    public void SetCell(IElement element, int row, int column)
    {
        // Places the element in one cell: both spans are 1.
        this.SetCell(element, row, column, 1, 1);
    }
    public void SetCell(IElement element, int row, int column, int rowSpan, int columnSpan)
    {
        RulerLayout.SetRow(element, row);
        RulerLayout.SetColumn(element, column);
        RulerLayout.SetRowSpan(element, rowSpan);
        RulerLayout.SetColumnSpan(element, columnSpan);
        // All four values are written before a single PerformLayout, so moving and resizing a cell
        // costs one layout pass instead of the four that the separate setters would start.
        PerformLayout();
    }
    #endregion
}
