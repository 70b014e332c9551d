/*
 * Binds this page's controls to the GcComboBoxCellType held in EditComponent. LoadComponent copies
 * the recommended value and ellipsis string into their editors before the base class loads the
 * rest, and the EditComponent setter fills the focus-position and arrow-key lists with enum names
 * and selects the cell's current values. Each text edit is written straight to the cell, and any
 * exception from that write is shown through ErrorProvider. If an error is still showing when
 * focus leaves an editor, the editor goes back to the text it held on entry.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	internal partial class ComboBoxCellTypeGeneralPage : CellTypePropertyPageBase
	{
        /// <summary>
        /// Set while a TextChanged handler is writing to the cell, so any TextChanged raised during
        /// that write returns at once instead of writing again.
        /// </summary>
        private bool _recommendedValueIsChanging = false;
        private bool _ellipsisStringIsChanging = false;
		/// <summary>
		/// Holds the editor text captured on Enter, which Leave restores if an error is still
		/// showing.
		/// </summary>
		private string _cachedRecommendedValue = string.Empty;
		private string _cachedEllipsisString = string.Empty;
		public ComboBoxCellTypeGeneralPage()
		{
			InitializeComponent();
            this.Dock = DockStyle.Fill;
		}

		#region override_method
		protected override void LoadComponent()
		{
			GcComboBoxCellType cell = this.EditComponent as GcComboBoxCellType;
			if (cell != null)
			{
				this.multilineEditorRecommendedValue.Text = cell.RecommendedValue;
				this.multilineEditorEllipsisString.Text = cell.EllipsisString;
			}
			base.LoadComponent();
		}
		internal override object EditComponent
		{
			get { return base.EditComponent; }
			set
			{
				// The base value is stored first, so handlers fired by the list changes below
				// already see the new cell.
				base.EditComponent = value;
				GcComboBoxCellType cell = value as GcComboBoxCellType;
				//focus position
                focusPositionCombo.Items.Clear();
                focusPositionCombo.Items.AddRange(Enum.GetNames(cell.FocusPosition.GetType()));
                // Setting Text selects the list item with the matching enum name.
                focusPositionCombo.Text = cell.FocusPosition.ToString();
				//accept arrow keys
                acceptArrowKeyCombo.Items.Clear();
                acceptArrowKeyCombo.Items.AddRange(Enum.GetNames(cell.AcceptsArrowKeys.GetType()));
                acceptArrowKeyCombo.Text = cell.AcceptsArrowKeys.ToString();
			}
		}
        private void numberEditorMaxLength_ValueChanged(object sender, EventArgs e)
        {
            (this.EditComponent as GcComboBoxCellType).MaxLength = (int)this.numberEditorMaxLength.Value;
            // Runs the recommended-value handler again after MaxLength changes, so the current
            // text is reassigned and any exception from the cell now shows.
            this.txtBoxRecommendedValue_TextChanged(this.multilineEditorRecommendedValue, EventArgs.Empty);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		#endregion
		private void txtBoxRecommendedValue_Enter(object sender, EventArgs e)
		{
			this._cachedRecommendedValue = this.multilineEditorRecommendedValue.Text;
		}

		private void txtBoxRecommendedValue_Leave(object sender, EventArgs e)
		{
			// A non-empty error means the last write threw. Restoring the cached text raises
			// TextChanged again, which clears the error if that text is accepted.
			if (this.ErrorProvider.GetError(this.multilineEditorRecommendedValue) != string.Empty)
			{
				this.multilineEditorRecommendedValue.Text = _cachedRecommendedValue;
			}
		}

		private void txtBoxRecommendedValue_TextChanged(object sender, EventArgs e)
		{
			if (this._recommendedValueIsChanging == true)
			{
				return;
			}
			try
			{
				this._recommendedValueIsChanging = true;
				// Clears any old error first, so only a failure from this write remains shown.
				this.ErrorProvider.SetError(this.multilineEditorRecommendedValue, string.Empty);
				GcComboBoxCellType cell = this.EditComponent as GcComboBoxCellType;
                if (cell != null)
                {
                    cell.RecommendedValue = this.multilineEditorRecommendedValue.Text;
                }
			}
			catch (Exception ex)
			{
				this.ErrorProvider.SetError(this.multilineEditorRecommendedValue, ex.Message);
			}
			finally
			{
				this._recommendedValueIsChanging = false;
			}
		}

		private void MultilineEditorEllipsisString_Leave(object sender, EventArgs e)
		{
			if (this.ErrorProvider.GetError(this.multilineEditorEllipsisString) != string.Empty)
			{
				this.multilineEditorEllipsisString.Text = _cachedEllipsisString;
			}
		}

		private void MultilineEditorEllipsisString_Enter(object sender, EventArgs e)
		{
			this._cachedEllipsisString = this.multilineEditorEllipsisString.Text;
		}

		private void MultilineEditorEllipsisString_TextChanged(object sender, EventArgs e)
		{
			if (this._ellipsisStringIsChanging == true)
			{
				return;
			}
			try
			{
				this._ellipsisStringIsChanging = true;
				this.ErrorProvider.SetError(this.multilineEditorEllipsisString, string.Empty);
				GcComboBoxCellType cell = this.EditComponent as GcComboBoxCellType;
				if (cell != null)
				{
					cell.EllipsisString = this.multilineEditorEllipsisString.Text;
				}
			}
			catch (Exception ex)
			{
				this.ErrorProvider.SetError(this.multilineEditorEllipsisString, ex.Message);
			}
			finally
			{
				this._ellipsisStringIsChanging = false;
			}

		}

        private void focusPositionCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            (this.EditComponent as GcComboBoxCellType).FocusPosition = (EditorBaseFocusCursorPosition)
			Enum.Parse(typeof(EditorBaseFocusCursorPosition), this.focusPositionCombo.Text);
        }

        private void acceptArrowKeyCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            (this.EditComponent as GcComboBoxCellType).AcceptsArrowKeys = (FarPoint.Win.SuperEdit.AcceptsArrowKeys)
                    Enum.Parse(typeof(FarPoint.Win.SuperEdit.AcceptsArrowKeys), this.acceptArrowKeyCombo.Text);
        }
        
	}
}
