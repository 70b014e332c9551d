/*
 * Binds a date-time cell type's value limits, recommended value, default active field, focus
 * position and arrow-key setting to controls on a property page, and writes each control change
 * straight back to the cell type held in EditComponent. The three date editors each follow an
 * Enter, ValueChanged, Leave cycle. Enter caches the current value, ValueChanged assigns it and
 * shows any exception through ErrorProvider, and Leave puts the cached value back if an error is
 * still shown. The default-active-field list is rebuilt on load and again whenever the cell type's
 * Fields collection changes.
 */
using System;
using System.ComponentModel;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// 全般編集ページ
    /// </summary>
    internal partial class DateCellTypeGeneralPage : CellTypePropertyPageBase
    {
        /// <summary>
        /// These values are captured on Enter so that Leave can roll back a rejected edit. The
        /// recommended value is nullable because its editor may be empty. The min and max caches
        /// hold the current time until the first Enter.
        /// </summary>
        private DateTime? CachedRecommandValue;
        private DateTime CachedMinDate = DateTime.Now;
        private DateTime CachedMaxDate = DateTime.Now;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DateCellTypeGeneralPage()
        {
            InitializeComponent();
            this.Dock = System.Windows.Forms.DockStyle.Fill;

            this.lblAcceptArrowKeys.Text = CellTypeSR.GetString("DateGeneralPage.lblAcceptArrowKeys");
            this.lblFocusPosition.Text = CellTypeSR.GetString("DateGeneralPage.lblFocusPosition");
        }

        /// <summary>
        /// Load;
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            GcDateTimeCellType cellObj = this.EditComponent as GcDateTimeCellType;
            if (cellObj != null)
            {
                // Removing the handler before adding it keeps it registered once, even if the page
                // loads more than once for the same cell type.
                cellObj.Fields.CollectionChanged -= Fields_CollectionChanged;
                cellObj.Fields.CollectionChanged += Fields_CollectionChanged;

                this.dateTimeEditorRecommandValue.Value = cellObj.RecommendedValue;
                this.dateTimeEditorMinDate.Value = cellObj.MinDate;
                this.dateTimeEditorMaxDate.Value = cellObj.MaxDate;
            }
            // This runs even when EditComponent is not a date-time cell type, and in that case it
            // only empties the list.
            SycDefaultActiveField();
            base.OnLoad(e);
        }

        private void Fields_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            SycDefaultActiveField();
        }

        /// <summary>
        /// Rebuilds the list from scratch. The first entry means none, followed by one
        /// "index:TypeName" entry per DateInputFieldInfo. Index is the position in the whole Fields
        /// collection, so if only fields 0 and 2 qualify, their entries read "0:…" and "2:…" but
        /// sit at combo positions 1 and 2.
        /// </summary>
        private void SycDefaultActiveField()
        {
            var cellObj = this.EditComponent as GcDateTimeCellType;
            this.cmbDefaultActiveField.Items.Clear();
            this.cmbDefaultActiveField.Text = string.Empty;
            if (null != cellObj)
            {
                this.cmbDefaultActiveField.Items.Add(SR.GetString("DefaultActiveField.None"));

                for (int i = 0; i < cellObj.Fields.Count; i++)
                {
                    var field = cellObj.Fields[i] as DateInputFieldInfo;
                    if (null != field)
                    {
                        this.cmbDefaultActiveField.Items.Add(string.Format(
                            "{0}:{1}", i, field.GetType().Name));
                    }
                }

                // The current field is shown by composing the same "index:TypeName" text. With no
                // default field, the none entry at position 0 is chosen instead.
                if (null != cellObj.DefaultActiveField)
                {
                    var index = cellObj.Fields.IndexOf(cellObj.DefaultActiveField);
                    this.cmbDefaultActiveField.Text = string.Format("{0}:{1}",
                                                                    index, cellObj.DefaultActiveField.GetType().Name);

                }
                else
                {
                    this.cmbDefaultActiveField.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Maps the chosen entry back to a field. Position 0 clears DefaultActiveField, and other
        /// entries are resolved through their text.
        /// </summary>
        private void cmbDefaultActiveField_SelectedIndexChanged(object sender, EventArgs e)
        {
            var cellObj = this.EditComponent as GcDateTimeCellType;
            if (cellObj != null)
            {
                if (this.cmbDefaultActiveField.SelectedIndex == 0)
                {
                    cellObj.DefaultActiveField = null;
                }

                // The combo position can't be used as the field index because skipped fields shift
                // the positions, so the number before the colon is parsed instead: "2:X" selects
                // Fields[2]. Text without a leading number fails TryParse and assigns nothing
                // more.
                string[] array = this.cmbDefaultActiveField.SelectedItem.ToString().Split(':');
                if (array != null && array.Length > 0)
                {
                    int index;
                    if (int.TryParse(array[0], out index))
                    {
                        cellObj.DefaultActiveField = cellObj.Fields[index];
                    }
                }
            }
        }

        private void dateTimeEditorMinDate_Enter(object sender, EventArgs e)
        {
            this.CachedMinDate = (DateTime)this.dateTimeEditorMinDate.Value;
        }

        /// <summary>
        /// If ValueChanged left an error on the editor, the value cached on Enter is restored and
        /// the message cleared, so leaving the control rolls back to the value it had on entry.
        /// </summary>
        private void dateTimeEditorMinDate_Leave(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ErrorProvider.GetError(this.dateTimeEditorMinDate)))
            {
                this.dateTimeEditorMinDate.Value = CachedMinDate;
                ErrorProvider.SetError(this.dateTimeEditorMinDate, string.Empty);
            }
        }

        private void dateTimeEditorMinDate_ValueChanged(object sender, EventArgs e)
        {
            var cellObj = this.EditComponent as GcDateTimeCellType;
            if (cellObj != null)
            {
                // Clearing first means an accepted value removes any message left by an earlier
                // rejected one. Exceptions from the MinDate setter become the new message instead
                // of escaping the handler.
                ErrorProvider.SetError(this.dateTimeEditorMinDate, string.Empty);
                try
                {
                    if (this.dateTimeEditorMinDate.Value == null)
                    {
                        cellObj.MinDate = DateTime.Parse(string.Empty);
                    }
                    else
                    {
                        cellObj.MinDate = (DateTime)this.dateTimeEditorMinDate.Value;
                    }
                }
                catch (Exception ex)
                {
                    ErrorProvider.SetError(this.dateTimeEditorMinDate, ex.Message);
                }
            }
        }

        private void dateTimeEditorMaxDate_Enter(object sender, EventArgs e)
        {
            this.CachedMaxDate = (DateTime)this.dateTimeEditorMaxDate.Value;
        }

        private void dateTimeEditorMaxDate_Leave(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ErrorProvider.GetError(this.dateTimeEditorMaxDate)))
            {
                this.dateTimeEditorMaxDate.Value = CachedMaxDate;
                ErrorProvider.SetError(this.dateTimeEditorMaxDate, string.Empty);
            }
        }

        private void dateTimeEditorMaxDate_ValueChanged(object sender, EventArgs e)
        {
            var cellObj = this.EditComponent as GcDateTimeCellType;
            if (cellObj != null)
            {
                // This is the same clear-then-assign cycle as the minimum-date handler, with
                // failures kept for the Leave rollback.
                ErrorProvider.SetError(this.dateTimeEditorMaxDate, string.Empty);
                try
                {
                    if (this.dateTimeEditorMaxDate.Value == null)
                    {
                        cellObj.MaxDate = DateTime.Parse(string.Empty);
                    }
                    else
                    {
                        cellObj.MaxDate = (DateTime)this.dateTimeEditorMaxDate.Value;
                    }
                }
                catch (Exception ex)
                {
                    ErrorProvider.SetError(this.dateTimeEditorMaxDate, ex.Message);
                }
            }
        }

        /// <summary>
        /// An empty editor is cached as null, so Leave can restore the empty state exactly as it
        /// found it.
        /// </summary>
        private void dateTimeEditorRecommandValue_Enter(object sender, EventArgs e)
        {
            if (this.dateTimeEditorRecommandValue.Value == null)
            {
                this.CachedRecommandValue = (DateTime?)null;
            }
            else
            {
                this.CachedRecommandValue = (DateTime)this.dateTimeEditorRecommandValue.Value;
            }
        }

        private void dateTimeEditorRecommandValue_Leave(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ErrorProvider.GetError(this.dateTimeEditorRecommandValue)))
            {
                this.dateTimeEditorRecommandValue.Value = CachedRecommandValue;
                ErrorProvider.SetError(this.dateTimeEditorRecommandValue, string.Empty);
            }
        }

        private void dateTimeEditorRecommandValue_ValueChanged(object sender, EventArgs e)
        {
            var cellObj = this.EditComponent as GcDateTimeCellType;
            if (cellObj != null)
            {
                ErrorProvider.SetError(this.dateTimeEditorRecommandValue, string.Empty);
                try
                {
                    // The as-cast turns an empty editor into null, so clearing the editor clears
                    // RecommendedValue rather than raising an error.
                    cellObj.RecommendedValue = this.dateTimeEditorRecommandValue.Value as DateTime?;
                }
                catch (Exception ex)
                {
                    ErrorProvider.SetError(this.dateTimeEditorRecommandValue, ex.Message);
                }
            }
        }

        /// <summary>
        /// The combo holds only the enum names loaded by the EditComponent setter, so Enum.Parse on
        /// its text gives back the matching FocusPosition value.
        /// </summary>
        private void focusPositionCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            (this.EditComponent as GcDateTimeCellType).FocusPosition =
                (FieldsEditorFocusCursorPosition)Enum.Parse(typeof(FieldsEditorFocusCursorPosition),
                                                            this.focusPositionCombo.Text);

        }

        /// <summary>
        /// This is the same name-to-enum round trip as the focus position, applied to
        /// AcceptsArrowKeys.
        /// </summary>
        private void acceptArrowKeyCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            (this.EditComponent as GcDateTimeCellType).AcceptsArrowKeys = (FarPoint.Win.SuperEdit.AcceptsArrowKeys)
                                                                          Enum.Parse(typeof(FarPoint.Win.SuperEdit.AcceptsArrowKeys),
                                                                                     this.acceptArrowKeyCombo.Text);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }
    }
}
