/*
 * Edits a GcTextBoxCellType from a property page. Assigning EditComponent fills the focus-position
 * and arrow-key combos with enum names and selects the current values, and LoadComponent copies
 * RecommendedValue into its editor. Changes flow back as they happen: those two combos parse their
 * text into the enum and assign it, the max-length editor writes MaxLength, and the
 * recommended-value editor writes RecommendedValue, showing any exception through ErrorProvider.
 * Enter caches the recommended text and Leave restores it while an error is showing.
 */
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.CellType;
using System;
using System.Collections.Generic;
using System.Data;
using static FarPoint.Win.SuperEdit;
using System.Text;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal partial class TextBoxCellTypeGeneralPage : CellTypePropertyPageBase
    {
        #region コンストラクタ
        public TextBoxCellTypeGeneralPage()
        {            
            InitializeComponent();
            //フォームをDockFill
            this.Dock = DockStyle.Fill;
            //ラベルを設定する
            lblAcceptArrowKeys.Text = CellTypeSR.GetString("TextBoxGeneralPage.lblAcceptArrowKeys");
            lblFocusPosition.Text = CellTypeSR.GetString("TextBoxGeneralPage.lblFocusPosition");
        }
        #endregion

        #region プロパティ
        internal override object EditComponent
        {
            get
            {
                return base.EditComponent;
            }
            set
            {
                base.EditComponent = value;
                GcTextBoxCellType type = value as GcTextBoxCellType;
                //EditorBaseFocusCursorPosition
                focusPositionCombo.Items.Clear();
                // Names come from the runtime enum type of the current value, so the combo text
                // set next always matches one item, and the selection handler can parse it back.
                focusPositionCombo.Items.AddRange(Enum.GetNames(type.FocusPosition.GetType()));
                //正しい選択状況にする
                focusPositionCombo.Text = type.FocusPosition.ToString();

                //AcceptsArrowKeys
                acceptArrowKeyCombo.Items.Clear();
                acceptArrowKeyCombo.Items.AddRange(Enum.GetNames(type.AcceptsArrowKeys.GetType()));
                //正しい選択状況にする
                acceptArrowKeyCombo.Text = type.AcceptsArrowKeys.ToString();                
                
            }
        }
        /// <summary>
        /// Last accepted recommended text, taken on Enter and put back on Leave when the editor
        /// carries an error.
        /// </summary>
        private string CachedRecommendedValue = string.Empty;
        #endregion

        #region イベント
        /// <summary>
        /// ロード時にコンポーネントの値をロードします。
        /// </summary>
        protected override void LoadComponent()
        {
            //テキスト入力フィールドを設定
            this.SetEditorText();

            // If the edit component is not a GcTextBoxCellType, the recommended-value editor keeps
            // whatever text it had.
            var component = this.EditComponent as GcTextBoxCellType;
            
            if (component != null)
            {                
                this.multilineEditorRecommendedValue.Text = component.RecommendedValue;
            }

            base.LoadComponent();
        }

        private void Form_TextBoxTextChanged(object sender, EventArgs e)
        {
            this.SetEditorText();
        }

        private void SetEditorText()
        {                        
        }
        #endregion

        #region プライベートメソッド

        private void multilineEditorText_TextChanged(object sender, EventArgs e)
        {            
        }

        private void multilineEditorText_Leave(object sender, EventArgs e)
        {           
        }

        private void txtBoxRecommendedValue_Enter(object sender, EventArgs e)
        {
            // Snapshot taken before editing so a rejected value can be undone on Leave.
            CachedRecommendedValue = this.multilineEditorRecommendedValue.Text;
        }

        private void txtBoxRecommendedValue_Leave(object sender, EventArgs e)
        {
            // A non-empty error means the last assignment to RecommendedValue threw; restoring the
            // cached text raises TextChanged again, which reassigns it and clears the error.
            if (this.ErrorProvider.GetError(this.multilineEditorRecommendedValue) != string.Empty)
            {
                this.multilineEditorRecommendedValue.Text = this.CachedRecommendedValue;                
            }
        }

        /// <summary>
        /// True while TextChanged is pushing text into the cell type, so nested TextChanged events
        /// are ignored.
        /// </summary>
        private bool RecommendedValueIsChanging;
        private void txtBoxRecommendedValue_TextChanged(object sender, EventArgs e)
        {
            if (this.RecommendedValueIsChanging)
            {
                //InvalidOperationExceptionや無限ループを防止
                return;
            }

            try
            {
                this.RecommendedValueIsChanging = true;
                // Cleared first so a successful assignment leaves no stale message; the catch
                // block sets a new one on failure.
                this.ErrorProvider.SetError(this.multilineEditorRecommendedValue, string.Empty);
                
                var component = this.EditComponent as GcTextBoxCellType;
                if (component != null)
                {
                    component.RecommendedValue = this.multilineEditorRecommendedValue.Text;
                }
                
            }
            catch (Exception ex)
            {
                this.ErrorProvider.SetError(this.multilineEditorRecommendedValue, ex.Message);
            }
            finally
            {
                // Reset even after an exception, otherwise every later edit would be skipped.
                this.RecommendedValueIsChanging = false;
            }
        }

        private void Form_TextBoxRecommendedValueChanged(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// The designer limits the integer part to 9 digits with no decimals and a positive sign,
        /// so the value is at most 999,999,999 and fits in int; RecommendedValue is reassigned from
        /// the editor on each MaxLength change.
        /// </summary>
        private void numberEditorMaxLength_ValueChanged(object sender, EventArgs e)
        {
            (this.EditComponent as GcTextBoxCellType).MaxLength = (int)this.numberEditorMaxLength.Value;
            (this.EditComponent as GcTextBoxCellType).RecommendedValue = this.multilineEditorRecommendedValue.Value.ToString();
        }

        /// <summary>
        /// The combo text is one of the names from Enum.GetNames, so Enum.Parse maps it straight
        /// back to the matching member.
        /// </summary>
        private void focusPositionCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            (this.EditComponent as GcTextBoxCellType).FocusPosition = (EditorBaseFocusCursorPosition)Enum.Parse(typeof(EditorBaseFocusCursorPosition), this.focusPositionCombo.Text);
        }

        /// <summary>
        /// Same parse-and-assign as the focus position, using the AcceptsArrowKeys enum.
        /// </summary>
        private void acceptArrowKeyCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            (this.EditComponent as GcTextBoxCellType).AcceptsArrowKeys = (FarPoint.Win.SuperEdit.AcceptsArrowKeys)Enum.Parse(typeof(FarPoint.Win.SuperEdit.AcceptsArrowKeys), this.acceptArrowKeyCombo.Text);
        }

    }
}
