/*
 * Wizard page that stacks a data-source title header above a connection settings control, both
 * built with the UI helper passed to the base class.
 */
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DataBindingWizard;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal class ConnectionSettingWizardControl : WizardPageControl
    {
        private readonly ReportWizardModel _viewModel;

        public ConnectionSettingWizardControl(ReportWizardModel model, UiDom ui) : base(ui)
        {
            // Assigned before InitializeComponent, which hands this model to the settings control.
            _viewModel = model;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            Padding = Padding.Empty;
            Margin = new Padding(0, 3, 0, 3);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoScaleDimensions = new SizeF(96F, 96F);

            var header = Ui.Header(DataBindingWizardResources.SelectDataSourceTitle);
            var settings = new ConnectionSettingsControl(_viewModel, Ui)
            {
                Dock = DockStyle.Fill,
                Margin = new Padding(0, 3, 0, 3)
            };
            var panel = Ui.VStack(new Control[] {header, settings});

            Controls.Add(panel);
            ResumeLayout(true);
        }
    }
}
