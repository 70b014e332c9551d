/*
 * Builds the matrix smart-panel page for data output: a shared element name and output editor, and
 * a nested editor for the matrix cell's data element settings. The nested editor binds a typed
 * value editor to CellDataElementName, and Yes/No radio buttons to CellDataElementOutput. It reads
 * the current output value once when it is built and writes it back each time either button's
 * check state changes.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
    internal sealed class MatrixDataOutputPage : MatrixPageBase
    {
        private ElementNameAndOutputEditor _elementNameEditor;
        private DetailDataOutputEditor _detailDataOutputEditor;

        public MatrixDataOutputPage(MatrixDesigner matrixDesigner)
            : base(matrixDesigner, "DataOutput_Panel")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            _elementNameEditor = new ElementNameAndOutputEditor(ServiceProvider, Matrix);
            _detailDataOutputEditor = new DetailDataOutputEditor(ServiceProvider, Matrix);

            using (new SuspendLayoutTransaction(this, true))
            {
                this.Controls.Add(_elementNameEditor);
                this.Controls.Add(_detailDataOutputEditor);
            }
        }

        public override Guid UserContext
        {
            get { return SmartPanelHelpConstants.MatrixSPDataOutputContext; }
        }

        internal class DetailDataOutputEditor : DesignerActionContainer
        {
            private GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.ComponentProperty elementOutput;
            private TypedValueEditor elementNameEditor;
            private GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.RadioButtonEx yesOutputButton;
            private GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.RadioButtonEx noOutputButton;

            public DetailDataOutputEditor(IServiceProvider provider, object component)
                : base(provider)
            {
                // A null component is rejected before any property bindings are made.
                if (component == null)
                    throw new ArgumentNullException("component");

                InitializeComponent(component);
            }

            /// <summary>
            /// When the current output is neither Output nor NoOutput, both radio buttons start
            /// unchecked.
            /// </summary>
            private void InitializeComponent(object component)
            {
                this.elementOutput = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.ComponentProperty.Create(component, "CellDataElementOutput");

                using (new SuspendLayoutTransaction(this, true))
                {
                    this.elementNameEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, GrapeCity.QuaveRen.Design.Resources.MatrixSmartPanel.CellElementName, component, "CellDataElementName");

                    LabelEx elementOutputLabel = new LabelEx(ServiceProvider, null);
                    elementOutputLabel.Text = GrapeCity.QuaveRen.Design.Resources.MatrixSmartPanel.CellElementOutput;
                    
                    this.yesOutputButton = new RadioButtonEx(ServiceProvider);
                    this.yesOutputButton.Text = GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Yes;
                    this.yesOutputButton.Checked = (this.Output == DataElementOutput.Output);
                    this.yesOutputButton.CheckedChanged += new EventHandler(OutputChangedHandler);
                    this.yesOutputButton.Indentions = 1;
                    
                    this.noOutputButton = new RadioButtonEx(ServiceProvider);
                    this.noOutputButton.Text = GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.No;
                    this.noOutputButton.Checked = (this.Output == DataElementOutput.NoOutput);
                    this.noOutputButton.CheckedChanged += new EventHandler(OutputChangedHandler);
                    this.noOutputButton.Indentions = 1;

                    this.Controls.Add(this.elementNameEditor);
                    this.Controls.Add(elementOutputLabel);
                    this.Controls.Add(this.yesOutputButton);
                    this.Controls.Add(this.noOutputButton);

                    this.ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
                }
            }

            /// <summary>
            /// Both buttons share this handler; it writes the value that matches the checked
            /// button, and writes nothing when neither is checked.
            /// </summary>
            private void OutputChangedHandler(object sender, EventArgs e)
            {
                if (yesOutputButton.Checked)
                    Output = DataElementOutput.Output;
                else if (noOutputButton.Checked)
                    Output = DataElementOutput.NoOutput;
            }

            /// <summary>
            /// Reads and writes go through the ComponentProperty for CellDataElementOutput, and the
            /// read casts the stored value to DataElementOutput.
            /// </summary>
            private DataElementOutput Output
            {
                get { return (DataElementOutput)elementOutput.GetValue(); }
                set { elementOutput.SetValue(value); }
            }
        }
    }
}
