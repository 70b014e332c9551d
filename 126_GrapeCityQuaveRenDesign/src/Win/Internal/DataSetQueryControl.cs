/*
 * Lays out an editor for one data set, with a name field, a text or stored-procedure choice, a
 * multi-line query box, a parameter link and a validate button, stacked vertically. When a
 * DataSetViewModel is supplied, each control is bound to it; a null model resets the fields
 * instead.
 */
using GrapeCity.QuaveRen.Design.DataBindingWizard;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using System;
using System.Drawing;
using System.Windows.Forms;
using static GrapeCity.QuaveRen.Viewer.Common.Internal.BindingExtensions;


namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal class DataSetQueryControl : ViewModelControl<DataSetViewModel>
    {
        #region fields
        private TableLayoutPanel _tableLayoutPanel;
        private TextBox _nameTextBox;
        private TextBox _queryTextBox;
        private RadioButton _commandTypeTextButton;
        private RadioButton _commandTypeStoredButton;
        private Button _validate;
        private LinkLabel _linkParameter;
        #endregion fields

        #region constructors
        public DataSetQueryControl(UiBuilder ui) : base(ui)
        {
            InitializeComponent();
        }
        #endregion constructors

        #region methods
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoScaleDimensions = new SizeF(96F, 96F);
            Padding = Padding.Empty;

            Margin = Padding.Empty;
            _nameTextBox = Ui.TextBox();
            var _nameLabel = Ui.Label(DataBindingWizardResources.DataSetNameHeader);
            var _namePanel = Ui.TableLayoutEditors(new ColumnStyle[] { Ui.ColumnAuto(), Ui.ColumnPercent(100) },
                new Control[][] { new Control[]{_nameLabel, _nameTextBox} });

            _commandTypeTextButton = Ui.RadioButton(DataBindingWizardResources.CommandTypeTextCaption, button => button.TextAlign = ContentAlignment.MiddleLeft);
            _commandTypeStoredButton = Ui.RadioButton(DataBindingWizardResources.CommandTypeStoredCaption, button => button.TextAlign = ContentAlignment.MiddleLeft);
            var _commandTypePanel = Ui.TableLayoutEditors(new ColumnStyle[] { Ui.ColumnAuto(), Ui.Column(12), Ui.ColumnAuto() },
                new Control[][] { new Control[]{ _commandTypeTextButton, null, _commandTypeStoredButton } });

            _queryTextBox = Ui.FocusedTextBox(t=> { t.AcceptsReturn = true; t.Dock = DockStyle.Fill; t.Multiline = true; t.WordWrap = true; t.Margin = new Padding(0, 0, 1, 0); }, true);
            _validate = Ui.Button(DataBindingWizardResources.ValidateCaption);
            _linkParameter = Ui.Link(DataBindingWizardResources.InsertParameter);

            var _queryPanel = Ui.TableLayoutEditors(new ColumnStyle[] { Ui.ColumnAuto(), Ui.ColumnFill(), Ui.ColumnAuto() },
                new Control[][] { new Control[]{ _linkParameter, null, _validate } });
            _queryPanel.Margin = new Padding(0, 5, 0, 25);
            Controls.Add(Ui.VStack(new Control[]
            {
                _namePanel,
                Ui.RowGap(),
                _commandTypePanel,
                Ui.RowGap(),
                _queryTextBox,

                _queryPanel
            }));
            _queryTextBox.Focus();
            ResumeLayout(true);
        }

        /// <summary>
        /// Bindings are only created for a non-null model; the null branch writes default values
        /// straight to the controls.
        /// </summary>
        protected override void OnSetViewModel(DataSetViewModel viewModel)
        {
            if (viewModel == null)
            {
                // Without a model, the form shows an empty name with the valid background, an
                // empty query and the text command type.
                _nameTextBox.Text = string.Empty;
                _nameTextBox.BackColor = Ui.ValidBackgroundColor;
                _queryTextBox.Text = string.Empty;
                _commandTypeTextButton.Checked = true;
                _commandTypeStoredButton.Checked = false;
                return;
            }

            // The link binding passes a lambda rather than a value, so the caret position in the
            // query box is read when the link is used, not when binding happens.
            AddBindings(
                viewModel.TwoWayBind(_nameTextBox, m => m.DataSetName, (t, v) => t.DataSetName = v),
                viewModel.Bind(m => m.IsDataSetNameValid, _nameTextBox, (c, v) => c.BackColor = v ? Ui.ValidBackgroundColor : Ui.InvalidBackgroundColor),
                viewModel.TwoWayBind(_queryTextBox, m => m.Query, (t, v) => t.Query = v), 
                this.Bind(viewModel, m => m.IsTextType, (m, p) => {
                    // The stored button is set to the opposite of the text button, so exactly one
                    // of the pair is checked whatever grouping the radio buttons have.
                    _commandTypeTextButton.Checked = viewModel.IsTextType;

                    _commandTypeStoredButton.Checked = !_commandTypeTextButton.Checked;
                }),
                _commandTypeTextButton.Bind(viewModel.SetTextTypeCommand),
                _commandTypeStoredButton.Bind(viewModel.SetStoredProcTypeCommand),
                _validate.Bind(viewModel.ValidateCommand),
                _linkParameter.Bind(viewModel.LinkParameterCommand, () => _queryTextBox.SelectionStart));
        }

        /// <summary>
        /// Focus given to the control as a whole is passed on to the query box, so typing starts in
        /// the query.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            _queryTextBox.Focus();
        }


        #endregion methods
    }
}
