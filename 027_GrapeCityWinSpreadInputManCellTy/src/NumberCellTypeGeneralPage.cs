/*
 * Binds a property page for a number cell type to the GcNumberCellType held in EditComponent,
 * passing edits from three numeric editors and two enum combo boxes straight into that cell. Each
 * numeric editor follows the same cycle: Enter caches the current value, ValueChanged clears the
 * error and writes to the cell, and any exception message is shown through ErrorProvider. Leave
 * then restores the cached value and clears the error, so a rejected entry never stays on screen.
 * The EditComponent setter fills the combo boxes, and their change handlers parse the chosen name
 * back into the enum.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.CellType;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    using System;
    using System.Windows.Forms;

    internal partial class NumberCellTypeGeneralPage : CellTypePropertyPageBase
    {
        /// <summary>
        /// Fallback values for Leave to restore; each Enter overwrites them with the editor's
        /// current value.
        /// </summary>
        private decimal CachedMinValue = -9999999999999999999999999999m;
        private decimal CachedMaxValue = 9999999999999999999999999999m;
        /// <summary>
        /// Nullable, unlike the min and max caches, so an empty recommended value can be cached and
        /// restored.
        /// </summary>
        private decimal? CachedRecommendedValue = null;

        /// <summary>
        /// The resource strings replace the designer text of the two labels and are looked up under
        /// TextBoxGeneralPage keys.
        /// </summary>
        public NumberCellTypeGeneralPage()
        {
            InitializeComponent();
            this.Dock = DockStyle.Fill;
            this.lblAcceptArrowKeys.Text = CellTypeSR.GetString("TextBoxGeneralPage.lblAcceptArrowKeys");
            this.lblFocusPosition.Text = CellTypeSR.GetString("TextBoxGeneralPage.lblFocusPosition");
        }

        /// <summary>
        /// Sets the digit limits on the min and max editors before loading the cell's values into
        /// them, and only loads values when the edit component is a GcNumberCellType. For example,
        /// the 28-digit cached bounds fit IntegerPart.MaxDigits of 28.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            this.numMinValue.Fields.DecimalPart.MaxDigits = 27;
            this.numMinValue.Fields.IntegerPart.MaxDigits = 28;
            this.numMinValue.Fields.IntegerPart.MinDigits = 1;
            this.numMaxValue.Fields.DecimalPart.MaxDigits = 27;
            this.numMaxValue.Fields.IntegerPart.MaxDigits = 28;
            this.numMaxValue.Fields.IntegerPart.MinDigits = 1;
            var editCell = this.EditComponent as GcNumberCellType;
            if (editCell != null)
            {
                this.numRecommendedValue.Value = editCell.RecommendedValue;
                this.numMinValue.Value = editCell.MinValue;
                this.numMaxValue.Value = editCell.MaxValue;
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// Caches the value so Leave can restore it if the edit below is rejected.
        /// </summary>
        private void numMinValue_Enter(object sender, EventArgs e)
        {
            CachedMinValue = (decimal)this.numMinValue.Value;
        }

        /// <summary>
        /// An error text here means the last ValueChanged failed, so the editor reverts to the
        /// value cached on Enter.
        /// </summary>
        private void numMinValue_Leave(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.ErrorProvider.GetError(this.numMinValue)))
            {
                this.numMinValue.Value = CachedMinValue;
                this.ErrorProvider.SetError(this.numMinValue, string.Empty);
            }
        }

        /// <summary>
        /// Clears any old error before the assignment, so a later valid value removes the error
        /// icon.
        /// </summary>
        private void numMinValue_ValueChanged(object sender, EventArgs e)
        {
            var editCell = this.EditComponent as GcNumberCellType;
            if (editCell != null)
            {
                this.ErrorProvider.SetError(this.numMinValue, string.Empty);

                try
                {
                    // decimal.Parse of an empty string throws a FormatException, so clearing the
                    // editor shows that message as the error, and Leave reverts the field.
                    if (this.numMinValue.Value == null)
                    {
                        editCell.MinValue = decimal.Parse(string.Empty);
                    }
                    else
                    {
                        editCell.MinValue = (decimal)this.numMinValue.Value;
                    }
                }
                catch (Exception exception)
                {
                    // Exceptions thrown by the cell's MinValue setter also land here and are shown
                    // as the error instead of being raised.
                    this.ErrorProvider.SetError(this.numMinValue, exception.Message);
                }
            }
        }

        /// <summary>
        /// Mirrors the min editor: cache on Enter, restore on Leave if an error is set, write on
        /// ValueChanged.
        /// </summary>
        private void numMaxValue_Enter(object sender, EventArgs e)
        {
            CachedMaxValue = (decimal)this.numMaxValue.Value;
        }

        private void numMaxValue_Leave(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.ErrorProvider.GetError(this.numMaxValue)))
            {
                this.numMaxValue.Value = CachedMaxValue;
                this.ErrorProvider.SetError(this.numMaxValue, string.Empty);
            }
        }

        private void numMaxValue_ValueChanged(object sender, EventArgs e)
        {
            var editCell = this.EditComponent as GcNumberCellType;
            if (editCell != null)
            {
                this.ErrorProvider.SetError(this.numMaxValue, string.Empty);
                try
                {
                    if (this.numMaxValue.Value == null)
                    {
                        editCell.MaxValue = decimal.Parse(string.Empty);
                    }
                    else
                    {
                        editCell.MaxValue = (decimal)this.numMaxValue.Value;
                    }
                }
                catch (Exception exception)
                {
                    this.ErrorProvider.SetError(this.numMaxValue, exception.Message);
                }
            }
        }

        private void numRecommendedValue_Enter(object sender, EventArgs e)
        {
            CachedRecommendedValue = (decimal?)this.numRecommendedValue.Value;
        }

        private void numRecommendedValue_Leave(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.ErrorProvider.GetError(this.numRecommendedValue)))
            {
                this.numRecommendedValue.Value = CachedRecommendedValue;
                this.ErrorProvider.SetError(this.numRecommendedValue, string.Empty);
            }
        }

        private void numRecommendedValue_ValueChanged(object sender, EventArgs e)
        {
            var editCell = this.EditComponent as GcNumberCellType;
            if (editCell != null)
            {
                this.ErrorProvider.SetError(this.numRecommendedValue, string.Empty);
                try
                {
                    if (this.numRecommendedValue.Value == null)
                    {
                        editCell.RecommendedValue = decimal.Parse(string.Empty);
                    }
                    else
                    {
                        editCell.RecommendedValue = (decimal)this.numRecommendedValue.Value;
                    }
                }
                catch (Exception exception)
                {
                    this.ErrorProvider.SetError(this.numRecommendedValue, exception.Message);
                }
            }
        }

        /// <summary>
        /// The combo items are built from Enum.GetNames, so the selected text parses back to a
        /// member of the same enum.
        /// </summary>
        private void focusPositionCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            (this.EditComponent as GcNumberCellType).FocusPosition = (EditorBaseFocusCursorPosition)Enum.Parse(typeof(EditorBaseFocusCursorPosition), focusPositionCombo.Text);
        }

        /// <summary>
        /// Same round trip as the focus position combo, using the AcceptsArrowKeys enum.
        /// </summary>
        private void acceptArrowKeyCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            (this.EditComponent as GcNumberCellType).AcceptsArrowKeys = (FarPoint.Win.SuperEdit.AcceptsArrowKeys)Enum.Parse(typeof(FarPoint.Win.SuperEdit.AcceptsArrowKeys), acceptArrowKeyCombo.Text);
        }

        #region プロパティ

        /// <summary>
        /// タイプ対象のコンポーネント
        /// </summary>
        internal override object EditComponent
        {
            get
            {
                return base.EditComponent;
            }
            set
            {
                // Set before the combos are filled, because setting their Text can raise
                // SelectedIndexChanged, whose handlers cast EditComponent.
                base.EditComponent = value;
                GcNumberCellType cellBase = value as GcNumberCellType;
                this.focusPositionCombo.Items.Clear();
                this.focusPositionCombo.Items.AddRange(Enum.GetNames(cellBase.FocusPosition.GetType()));
                // Selects the item that matches the cell's current value, so the handler writes
                // that same value back.
                this.focusPositionCombo.Text = cellBase.FocusPosition.ToString();
                this.acceptArrowKeyCombo.Items.Clear();
                this.acceptArrowKeyCombo.Items.AddRange(Enum.GetNames(cellBase.AcceptsArrowKeys.GetType()));
                this.acceptArrowKeyCombo.Text = cellBase.AcceptsArrowKeys.ToString();
            }
        }

        #endregion
    }
}
