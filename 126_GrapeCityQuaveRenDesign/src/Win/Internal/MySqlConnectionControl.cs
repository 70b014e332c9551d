/*
 * Builds a WinForms panel for editing MySQL connection settings and keeps it in sync with a
 * MySqlConnectionViewModel. InitializeComponent lays out host, database and port fields in one
 * group and user and password in a second group. Each field sits beside a link that runs the view
 * model's parameter-selection command for that property, and an Advanced button follows below.
 * BindToModel then wires the text boxes two-way to the view model and attaches the commands, so it
 * must run after the controls exist.
 */
using GrapeCity.QuaveRen.Design.DataBindingWizard;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal class MySqlConnectionControl : ConnectionControl
    {
        /// <summary>
        /// These controls are created inside InitializeComponent's row arrays and stay null until
        /// it runs.
        /// </summary>
        private TextBox _serverTextBox;
        private TextBox _portTextBox;
        private TextBox _databaseTextBox;
        private TextBox _userTextBox;
        private TextBox _passwordTextBox;
        private LinkLabel _serverParamLinkLabel;
        private LinkLabel _dataBaseParamLinkLabel;
        private LinkLabel _portParamLinkLabel;
        private LinkLabel _userParamLinkLabel;
        private LinkLabel _passwordParamLinkLabel;
        private Button _advancedButton;
        private readonly MySqlConnectionViewModel _viewModel;

        /// <summary>
        /// The call order matters because BindToModel dereferences the fields that
        /// InitializeComponent assigns.
        /// </summary>
        public MySqlConnectionControl(MySqlConnectionViewModel viewModel, IUIBuilder ui) : base(ui)
        {
            _viewModel = viewModel;
            InitializeComponent();
            BindToModel();
        }

        /// <summary>
        /// Both field groups get the same three columns (fixed-width label, filling editor,
        /// auto-sized link), so their rows line up.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);

            var grCol = new Func<ColumnStyle[]>(() => new[] { Ui.Column(Measures.MediumWidthInGroup), Ui.ColumnFill(), Ui.ColumnAuto() });
            var generalGroupStack = Ui.TableLayoutEditors(grCol(),
                new[] { Ui.Label(DataBindingWizardResources.HostCaption), _serverTextBox = Ui.FocusedTextBox(), _serverParamLinkLabel = Ui.Link(DataBindingWizardResources.SelectParameterCaption) },
                new[] { Ui.Label(DataBindingWizardResources.DataBaseCaption),_databaseTextBox = Ui.TextBox(), _dataBaseParamLinkLabel = Ui.Link(DataBindingWizardResources.SelectParameterCaption) },
                new[] { Ui.Label(DataBindingWizardResources.PortCaption), _portTextBox = Ui.TextBox(), _portParamLinkLabel = Ui.Link(DataBindingWizardResources.SelectParameterCaption) });

            var authGroupStack = Ui.TableLayoutEditors(grCol(),
                new[] { Ui.Label(DataBindingWizardResources.UserIDCaption), _userTextBox = Ui.TextBox(), _userParamLinkLabel = Ui.Link(DataBindingWizardResources.SelectParameterCaption) },
                new[] { Ui.Label(DataBindingWizardResources.PasswordCaption), _passwordTextBox = Ui.TextBox(), _passwordParamLinkLabel = Ui.Link(DataBindingWizardResources.SelectParameterCaption) });
            _passwordTextBox.PasswordChar = '*';

            var advancedGroupStack = Ui.TableLayoutEditors(new[] { Ui.ColumnAuto(), Ui.ColumnFill() }, new[] { _advancedButton = Ui.WideButton(DataBindingWizardResources.AdvancedCaption) });

            Controls.Add(Ui.VStack(
                Ui.Group(DataBindingWizardResources.GeneralGroupTitle, generalGroupStack),
                Ui.Group(DataBindingWizardResources.AuthCaption,authGroupStack),
                advancedGroupStack));
            ResumeLayout(false);
        }

        public void BindToModel()
        {
            ClearBindings();
            // When HidePassword is true the password is masked with '*'. When it is false the
            // character is set to '\0', which in WinForms shows the password as plain text.
            AddBindings(
                _serverParamLinkLabel.Bind(_viewModel.SelectParameterCommand, () => MySqlConnectionViewModel.MySqlProperties.Server),
                _dataBaseParamLinkLabel.Bind(_viewModel.SelectParameterCommand, () => MySqlConnectionViewModel.MySqlProperties.DataBase),
                _userParamLinkLabel.Bind(_viewModel.SelectParameterCommand, () => MySqlConnectionViewModel.MySqlProperties.User),
                _passwordParamLinkLabel.Bind(_viewModel.SelectParameterCommand, () => MySqlConnectionViewModel.MySqlProperties.Password),
                _portParamLinkLabel.Bind(_viewModel.SelectParameterCommand, () => MySqlConnectionViewModel.MySqlProperties.Port),
                this.Bind(_viewModel, m => m.HidePassword, (m, passwManualMode) => _passwordTextBox.PasswordChar = passwManualMode ? '*' : '\0'),
                _viewModel.TwoWayBind(_serverTextBox, m => m.Server, (t, v) => t.Server = v),
                _viewModel.TwoWayBind(_portTextBox, m => m.Port, (t, v) => t.Port = v),
                _viewModel.TwoWayBind(_databaseTextBox, m => m.Database, (t, v) => t.Database = v),
                _viewModel.TwoWayBind(_userTextBox, m => m.User, (t, v) => t.User = v),
                _viewModel.TwoWayBind(_passwordTextBox, m => m.Password, (t, v) => t.Password = v),
                _advancedButton.Bind(_viewModel.AdvancedOptionsCommand));
        }
    }
}
