/*
 * Hosts a spin editor and, when the page loads, hands it the Spin settings of the mask cell type
 * held in EditComponent. The host must set EditComponent before the control loads; otherwise the
 * editor receives nothing.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// GrapeCity.Win.Spread.InputMan.CellType.GcMaskCellTypeのSpinプロパティを設定するTypeEditor向けエディットページです。
    /// </summary>
    internal partial class MaskCellTypeSpinPage : UserControl
    {
        /// <summary>
        /// オプションパネルのコンストラクタです。
        /// </summary>
        public MaskCellTypeSpinPage()
        {
            InitializeComponent();
            this.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Read only in OnLoad, so setting it after the page has loaded does not reach the spin
        /// editor.
        /// </summary>
        internal GcMaskCellType EditComponent { get; set; }

        /// <summary>
        /// ロード時に編集対象のSpinをエディタに設定します。
        /// </summary>
        /// <param name="e">イベント データを格納している EventArgs。</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            GcMaskCellType maskCell = this.EditComponent;
            if (maskCell != null)
            {
                this.normalSpinEditor1.EditSpin = maskCell.Spin;
            }
        }
    }
}
