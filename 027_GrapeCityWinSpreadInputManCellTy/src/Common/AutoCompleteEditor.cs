using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design.Common.Editors
{
    /// <summary>
    /// The auto-complete panel of the combo and text box pages: edits one AutoCompleteInfo in place (MatchingMode,
    /// HighlightMatchedText, CandidateListItemFont and the highlight style's ForeColor, BackColor and Font), each
    /// control writing straight into EditAutoComplete and raising the matching ...Changed event. Written from the
    /// two pages that host it.
    /// </summary>
    internal class AutoCompleteEditor : UserControl
    {
        private readonly TableLayoutPanel _layout = new TableLayoutPanel();
        private readonly ComboBox cmbMatchingMode = new ComboBox();
        private readonly CheckBox ckbHighlightMatchedText = new CheckBox();
        private readonly SimpleFontEditor fontCandidateListItem = new SimpleFontEditor();
        private readonly ColorEditor colorHighlightForeColor = new ColorEditor();
        private readonly ColorEditor colorHighlightBackColor = new ColorEditor();
        private readonly SimpleFontEditor fontHighlight = new SimpleFontEditor();
        private AutoCompleteInfo _editAutoComplete;
        private bool _loading;

        public event EventHandler MatchingModeChanged;
        public event EventHandler HighlightMatchedTextChanged;
        public event EventHandler CandidateListItemFontChanged;
        public event EventHandler HighlightStyleForeColorChanged;
        public event EventHandler HighlightStyleBackColorChanged;
        public event EventHandler HighlightStyleFontChanged;

        public AutoCompleteEditor()
        {
            _layout.Dock = DockStyle.Fill;
            _layout.ColumnCount = 1;
            _layout.AutoScroll = true;
            Controls.Add(_layout);

            cmbMatchingMode.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbMatchingMode.Items.AddRange(Enum.GetNames(typeof(AutoCompleteMatchingMode)));
            cmbMatchingMode.SelectedIndexChanged += (s, e) => Edit(() => _editAutoComplete.MatchingMode =
                (AutoCompleteMatchingMode)Enum.Parse(typeof(AutoCompleteMatchingMode), cmbMatchingMode.SelectedItem.ToString()), MatchingModeChanged);
            AddRow("MatchingMode:", cmbMatchingMode);
            ckbHighlightMatchedText.Text = "HighlightMatchedText";
            ckbHighlightMatchedText.AutoSize = true;
            ckbHighlightMatchedText.CheckedChanged += (s, e) => Edit(() => _editAutoComplete.HighlightMatchedText = ckbHighlightMatchedText.Checked, HighlightMatchedTextChanged);
            _layout.Controls.Add(ckbHighlightMatchedText);
            fontCandidateListItem.ValueChanged += (s, e) => Edit(() => _editAutoComplete.CandidateListItemFont = fontCandidateListItem.Value as Font, CandidateListItemFontChanged);
            AddRow("CandidateListItemFont:", fontCandidateListItem);
            colorHighlightForeColor.ValueChanged += (s, e) => Edit(() => _editAutoComplete.HighlightStyle.ForeColor = (Color)colorHighlightForeColor.Value, HighlightStyleForeColorChanged);
            AddRow("HighlightStyle.ForeColor:", colorHighlightForeColor);
            colorHighlightBackColor.ValueChanged += (s, e) => Edit(() => _editAutoComplete.HighlightStyle.BackColor = (Color)colorHighlightBackColor.Value, HighlightStyleBackColorChanged);
            AddRow("HighlightStyle.BackColor:", colorHighlightBackColor);
            fontHighlight.ValueChanged += (s, e) => Edit(() => _editAutoComplete.HighlightStyle.Font = fontHighlight.Value as Font, HighlightStyleFontChanged);
            AddRow("HighlightStyle.Font:", fontHighlight);
        }

        /// <summary>The auto-complete settings edited: the cell type's own object, so edits apply to it directly; null edits nothing.</summary>
        internal AutoCompleteInfo EditAutoComplete
        {
            get { return _editAutoComplete; }
            set
            {
                _editAutoComplete = value;
                if (value == null)
                    return;
                _loading = true;
                cmbMatchingMode.SelectedItem = value.MatchingMode.ToString();
                ckbHighlightMatchedText.Checked = value.HighlightMatchedText;
                fontCandidateListItem.Value = value.CandidateListItemFont;
                colorHighlightForeColor.Value = value.HighlightStyle.ForeColor;
                colorHighlightBackColor.Value = value.HighlightStyle.BackColor;
                fontHighlight.Value = value.HighlightStyle.Font;
                _loading = false;
            }
        }

        private void Edit(Action write, EventHandler changed)
        {
            if (_loading || _editAutoComplete == null)
                return;
            write();
            changed?.Invoke(this, EventArgs.Empty);
        }

        private void AddRow(string label, Control control)
        {
            Label lbl = new Label();
            lbl.Text = label;
            lbl.AutoSize = true;
            lbl.Margin = new Padding(0, 3, 0, 0);
            _layout.Controls.Add(lbl);
            control.Dock = DockStyle.Top;
            _layout.Controls.Add(control);
        }
    }
}
