/*
 * Builds an editor panel for one report parameter and links it to a ReportParameterViewModel. The
 * panel has a name box, a data type list, a testing value box and an input source list, each set
 * beside its label. Setting a view model binds each control; setting null blanks them.
 */
using GrapeCity.QuaveRen.Design.DataBindingWizard;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DataBindingWizard.ViewModels;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using TextBox = System.Windows.Forms.TextBox;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal class ParameterView : DesignView<ReportParameterViewModel>
    {
        public ParameterView(IQuaveRenDesignUI ui) : base(ui)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Data type choices are the ReportParameterDataType member names as plain strings. Input
        /// source choices are caption and value pairs, shown by their Caption.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            AutoScaleMode = AutoScaleMode.Dpi;
            AutoScaleDimensions = new SizeF(96F, 96F);

            _dataTypeComboBox = Ui.ComboBox(false);
            _dataTypeComboBox.DisplayMember = "DataType";
            _dataTypeComboBox.Items.AddRange(Enum.GetNames(typeof(ReportParameterDataType)));

            _inputSourceComboBox = Ui.ComboBox(false);
            _inputSourceComboBox.DisplayMember = "Caption";
            _inputSourceComboBox.ValueMember = "InputSource";
            _inputSourceComboBox.Items.AddRange(new[] {
                new CaptionValuePair<string, InputSource>(DataBindingWizardResources.InputSourceProgrammatic, InputSource.Programmatic),
                new CaptionValuePair<string, InputSource>(DataBindingWizardResources.InputSourceInteractive, InputSource.Interactive)
            });

            var layout = Ui.TableLayoutEditors(
                new[] { Ui.ColumnAuto(), Ui.ColumnPercent(100) },
                new[] {
                    new Control[] { Ui.Label(DataBindingWizardResources.NameCaption), _nameTextBox = Ui.FocusedTextBox(null, false) },
                    new Control[] { },
                    new Control[] { Ui.Label(DataBindingWizardResources.TypeCaption), _dataTypeComboBox },
                    new Control[] { },
                    new Control[] { Ui.Label(DataBindingWizardResources.TestingValueCaption), _testValueTextBox = Ui.TextBox(false) },
                    new Control[] { },
                    new Control[] { Ui.Label(DataBindingWizardResources.InputSourceCaption), _inputSourceComboBox },
                    new Control[] { null, Ui.RowGap() }
                });
            layout.Dock = DockStyle.Fill;
            Controls.Add(layout);
            this.ResumeLayout(true);
        }

        protected override void OnSetViewModel(ReportParameterViewModel viewModel)
        {
            if (viewModel != null)
            {
                // IsNameValid is bound one way and switches the name box to the invalid background
                // while the name fails validation.
                AddBindings(new IDisposable[]
                {
                        viewModel.TwoWayBind(_nameTextBox, v => v.Name, (v, c) => v.Name = c),
                        viewModel.Bind(v => v.IsNameValid, _nameTextBox, (c, v) => c.BackColor = v ? Ui.ValidBackgroundColor : Ui.InvalidBackgroundColor),
                        viewModel.TwoWayBind(_dataTypeComboBox, m => m.DataType, (t,v) => t.DataType = v,                    
                            new ComboBoxAdapter<ReportParameterDataType>(_dataTypeComboBox)),
                        viewModel.TwoWayBind(_testValueTextBox, v => v.TestingValue, (v, c) => v.TestingValue = c),
                        viewModel.TwoWayBind(_inputSourceComboBox, m => m.InputSource, (t, v) => t.InputSource = v,
                            new ComboBoxAdapter<InputSource>(_inputSourceComboBox))
                });
            } else
            {
                // With no view model, every editor is emptied and the name box gets the valid
                // colour back, so values from the previous parameter don't stay on screen.
                _nameTextBox.Text = String.Empty;
                _nameTextBox.BackColor = Ui.ValidBackgroundColor;
                _dataTypeComboBox.SelectedItem = null;
                _testValueTextBox.Text = String.Empty;
                _inputSourceComboBox.SelectedItem = null;
            }
        }

        private TextBox _nameTextBox;

        private ComboBox _dataTypeComboBox;

        private TextBox _testValueTextBox;

        private ComboBox _inputSourceComboBox;
    }
}
