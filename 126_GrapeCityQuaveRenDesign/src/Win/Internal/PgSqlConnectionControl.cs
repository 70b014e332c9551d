/*
 * Builds a PostgreSQL connection form from the view model passed in. Host, database and port sit
 * in one group, user and password in another, and an advanced-options button sits below them. Each
 * field has its own parameter-selection link. The constructor lays out the controls before
 * binding, because the binding code uses the fields that layout creates.
 */
using GrapeCity.QuaveRen.Design.DataBindingWizard;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common;
using System;
using System.Linq.Expressions;
using System.Windows.Forms;
using static GrapeCity.QuaveRen.Viewer.Common.Internal.BindingExtensions;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal class PgSqlConnectionControl : UiControlBase
    {
        private TextBox _serverTextBox;
        private TextBox _portTextBox;
        private TextBox _databaseTextBox;
        private TextBox _userTextBox;
        private TextBox _passwordTextBox;
        private LinkLabel _serverParamLink;
        private LinkLabel _portParamLink;
        private LinkLabel _dataBaseParamLink;
        private LinkLabel _userParamLink;
        private LinkLabel _passwordParamLink;
        private Button _advancedButton;
        private readonly PgSqlConnectionViewModel _viewModel;

        #region constructors

        public PgSqlConnectionControl(PgSqlConnectionViewModel viewModel, UiBuilder ui) : base(ui)
        {
            _viewModel = viewModel;
            // Must run before BindToModel, which dereferences every control field.
            InitializeComponent();
            BindToModel();
        }

        #endregion
        #region methods
        /// <summary>
        /// Each table gets a fresh ColumnStyle array from the local factory rather than sharing
        /// style instances.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            Func<ColumnStyle[]> _ncolumnStayle = () => new ColumnStyle[] { Ui.Column(ColumnWidth.MediumWidthInGroup), Ui.ColumnFill(), Ui.ColumnAuto() };
            Controls.Add(Ui.VStack(new Control[] {
                Ui.Group(DataBindingWizardResources.GeneralGroupTitle,
                Ui.TableLayoutEditors(
                    _ncolumnStayle(),
                    new Control[]{Ui.Label(DataBindingWizardResources.HostCaption), _serverTextBox = Ui.FocusedTextBox(), _serverParamLink = Ui.Link(DataBindingWizardResources.SelectParameterCaption)},
                    new Control[]{Ui.Label(DataBindingWizardResources.DataBaseCaption), _databaseTextBox= Ui.TextBox(), _dataBaseParamLink = Ui.Link(DataBindingWizardResources.SelectParameterCaption)},
                    new Control[]{Ui.Label(DataBindingWizardResources.PortCaption), _portTextBox = Ui.TextBox(), _portParamLink = Ui.Link(DataBindingWizardResources.SelectParameterCaption)} )),
                Ui.Group(DataBindingWizardResources.AuthCaption,
               Ui.TableLayoutEditors(
                    _ncolumnStayle(),
                    new Control[]{Ui.Label(DataBindingWizardResources.UserIDCaption), _userTextBox = Ui.TextBox(), _userParamLink = Ui.Link(DataBindingWizardResources.SelectParameterCaption)},
                    new Control[]{Ui.Label(DataBindingWizardResources.PasswordCaption), _passwordTextBox = Ui.TextBox(t => t.Dock = DockStyle.Top), _passwordParamLink = Ui.Link(DataBindingWizardResources.SelectParameterCaption)}) ),
                Ui.TableLayoutEditors( new ColumnStyle[] { Ui.ColumnAuto(), Ui.ColumnFill() },
                new Control[] { _advancedButton = Ui.WideButton(DataBindingWizardResources.AdvancedCaption)} ) } ));

            _passwordTextBox.PasswordChar = '*';
            ResumeLayout(false);
        }

        public void BindToModel()
        {
            ClearBindings();

            // All five links share one SelectParameterCommand, and each passes a PgSqlProperties
            // value naming its field. The HidePassword binding writes '*' when true and the
            // default char (no masking) when false.
            AddBindings(
                _serverParamLink.Bind(_viewModel.SelectParameterCommand, () => PgSqlConnectionViewModel.PgSqlProperties.Server),
                _dataBaseParamLink.Bind(_viewModel.SelectParameterCommand, () =>  PgSqlConnectionViewModel.PgSqlProperties.DataBase ),
                _userParamLink.Bind(_viewModel.SelectParameterCommand, () =>  PgSqlConnectionViewModel.PgSqlProperties.User ),
                _passwordParamLink.Bind(_viewModel.SelectParameterCommand, () =>  PgSqlConnectionViewModel.PgSqlProperties.Password ),
                _portParamLink.Bind(_viewModel.SelectParameterCommand, () => PgSqlConnectionViewModel.PgSqlProperties.Port ),

                this.Bind(_viewModel, m => m.HidePassword, (m, passwManualMode) => _passwordTextBox.PasswordChar = passwManualMode ? '*' : default),

                _viewModel.TwoWayBind(_serverTextBox, m => m.Server, (t, v) => t.Server = v),
                _viewModel.TwoWayBind(_portTextBox,   m => m.Port,   (t, v) => t.Port = v),
                _viewModel.TwoWayBind(_databaseTextBox, m => m.Database, (t, v) => t.Database = v),
                _viewModel.TwoWayBind(_userTextBox, m => m.User, (t, v) => t.User = v),
                _viewModel.TwoWayBind(_passwordTextBox, m => m.Password, (t, v) => t.Password = v),

                _advancedButton.Bind(_viewModel.AdvancedOptionsCommand)
             );
        }

        #endregion methods

    }
}
