/*
 * Caches GcMask instances used for painting and field lookup, one for each distinct sequence of
 * field types. GetPaintHelper turns a cell type's field list into a list of types and searches the
 * stored keys for an equal sequence. On a match it returns the helper at the same index; otherwise
 * it builds a new GcMaskEditingControl with fields created from the cell type, then stores the key
 * and the helper together.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using FarPoint.Win;
    using FarPoint.Win.Spread;

    using GrapeCity.Win.Spread.InputMan.CellType.Fields;

    /// <summary>
    /// 描画、フィールドの取得で使用するGcMaskの生成状態を管理する機能を提供します。
    /// </summary>
    internal class GcMaskPaintHelperPool
    {
        #region フィールドの定義

        /// <summary>
        /// Keys and PaintHelpers are parallel lists: the type sequence at index i describes the
        /// helper at index i, so entries must be added to both together.
        /// </summary>
        private List<List<Type>> _keys = new List<List<Type>>();

        /// <summary>
        /// パラメータを格納する配列
        /// </summary>
        private List<List<Type>> Keys
        {
            get
            {
                if (null == this._keys)
                {
                    this._keys = new List<List<Type>>();
                }
                return this._keys;
            }
        }


        private List<GcMask> _paintHelpers = new List<GcMask>();

        /// <summary>
        /// GcMaskの実体を格納する配列
        /// </summary>
        private List<GcMask> PaintHelpers
        {
            get
            {
                if (null == this._paintHelpers)
                {
                    this._paintHelpers = new List<GcMask>();
                }
                return this._paintHelpers;
            }
        }


        #endregion
        #region パブリックメソッド
        /// <summary>
        /// 描画、フィールドの取得で使用するGcMaskの生成状態を管理する機能を提供します。
        /// </summary>
        public GcMaskPaintHelperPool()
        {
        }

        /// <summary>
        /// パラメータから生成が完了しているGcMaskを集めて返します。
        /// </summary>
        /// <param name="gcMaskCellType">GcMaskCellType</param>
        /// <returns>描画等に利用できるGcMask</returns>
        public GcMask GetPaintHelper(GcMaskCellType gcMaskCellType)
        {
            // パラメータを生成
            var param = new List<MaskFieldInfo>(gcMaskCellType.Fields.Count);
            for (int i = 0; i < gcMaskCellType.Fields.Count; i++)
            {
                param.Add(gcMaskCellType.Fields[i]);
            }

            // 必要なパラメータがあるか検証
            for (int i = 0; i < this.Keys.Count; i++)
            {
                // A key matches only with the same count and the same field type at every
                // position; field settings are not compared. Example: two cell types whose fields
                // have the same two types in the same order share one helper, whose fields were
                // built from the first of them.
                if (this.Keys[i].Count == param.Count)
                {
                    bool isFind = true;
                    for (int j = 0; j < this.Keys[i].Count; j++)
                    {
                        if (this.Keys[i][j] != param[j].GetType())
                        {
                            isFind = false;
                            break;
                        }
                    }
                    if (isFind)
                    {
                        return this.PaintHelpers[i];
                    }
                }
            }

            // 不足しているので生成
            var par = new List<Type>();
            for (int j = 0; j < param.Count; j++)
            {
                par.Add(param[j].GetType());
            }
            // The helper is never parented, so it cannot trigger the RalraNo parent check in the
            // editing control.
            GcMask paintHelper = new GcMaskEditingControl();

            // The text area is made transparent, side buttons are removed and inner layout is
            // suspended before the fields are added.
            paintHelper.TextEditor.BackColor = System.Drawing.Color.Transparent;
            paintHelper.SideButtons.Clear();
            paintHelper.SuspendInnerVisualLayout();
            for (int i = 0; i < param.Count; i++)
            {
                // Each field info creates its editing-control object, cast to MaskField, so the
                // helper's fields follow the cell type's fields in order.
                paintHelper.Fields.Add(param[i].CreateEditingControlObject() as MaskField);
            }
            this.Keys.Add(par);
            this.PaintHelpers.Add(paintHelper);
            return paintHelper;
        }
        #endregion

    }
}
