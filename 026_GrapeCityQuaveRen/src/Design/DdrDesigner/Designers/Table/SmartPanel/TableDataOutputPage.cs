/*
 * Builds the table's data-output smart panel page. It stacks an editor for the table's own element
 * name and output settings above an editor for the detail rows' element name, collection name and
 * output flag. Both editors read and write table properties by name through the designer's service
 * provider. The Yes/No radio pair mirrors the DetailDataElementOutput value in both directions.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
    using QuaveRen.Design.Controls;
    using ReportViewerWinForms.UI.Controls;
    using Lib = QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using Resources;
    using System;

    internal class TableDataOutputPage : TablePageBase
    {
        private Lib::ElementNameAndOutputEditor _elementNameEditor;
        private DetailDataOutputEditor _detailDataOutputEditor;

        public TableDataOutputPage(TableDesigner tableDesigner)
            : base(tableDesigner, "DataOutput_Panel")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            _elementNameEditor = new Lib::ElementNameAndOutputEditor(ServiceProvider, Table, true, true);

            _detailDataOutputEditor = new DetailDataOutputEditor(ServiceProvider, Table);

            using (new SuspendLayoutTransaction(this, true))
            {
                Controls.Add(_elementNameEditor);
                Controls.Add(_detailDataOutputEditor);
            }
        }

        public override Guid UserContext => SmartPanelHelpConstants.TableSPDataOutputContext;

        internal class DetailDataOutputEditor : Lib::DesignerActionContainer
        {
            private Lib::ComponentProperty elementOutput;

            private Lib::TypedValueEditor elementNameEditor;
            private Lib::TypedValueEditor collectionEditor;

            private RadioButtonEx yesOutputButton;
            private RadioButtonEx noOutputButton;

            /// <summary>
            /// Reads and writes DetailDataElementOutput through the component property wrapper. The
            /// stored value is cast to DataElementOutput on read.
            /// </summary>
            private DataElementOutput Output
            {
                get { return (DataElementOutput)elementOutput.GetValue(); }
                set { elementOutput.SetValue(value); }
            }

            public DetailDataOutputEditor(IServiceProvider provider, object component)
                : base(provider)
            {
                if(component == null) throw new ArgumentNullException(nameof(component));

                InitializeComponent(component);
            }

            private void InitializeComponent(object component)
            {
                elementOutput = Lib::ComponentProperty.Create(component,
                    "DetailDataElementOutput");

                using (new SuspendLayoutTransaction(this, true))
                {
                    elementNameEditor = new Lib::TypedValueEditor(ServiceProvider,
                        Lib::LayoutStyle.LabelAbove,
                        Resources.TableSmartPanel.DetailElementName,
                        component,
                        "DetailDataElementName");

                    collectionEditor = new Lib::TypedValueEditor(ServiceProvider,
                        Lib::LayoutStyle.LabelAbove,
                        Resources.TableSmartPanel.DetailCollectionName,
                        component,
                        "DetailDataCollectionName");

                    var outputLabel = new LabelEx(ServiceProvider, null);
                    outputLabel.Text = Resources.TableSmartPanel.DataElementOutput;

                    //yes radio button
                    yesOutputButton = new RadioButtonEx(ServiceProvider);
                    yesOutputButton.Text = Resources.CommonSmartPanel.Yes;
                    yesOutputButton.Checked = Output == DataElementOutput.Output;
                    yesOutputButton.CheckedChanged += OutputChangedHandler;
                    yesOutputButton.Indentions = 1;

                    //no radio button
                    noOutputButton = new RadioButtonEx(ServiceProvider);
                    noOutputButton.Text = Resources.CommonSmartPanel.No;
                    noOutputButton.Checked = Output == DataElementOutput.NoOutput;
                    noOutputButton.CheckedChanged += OutputChangedHandler;
                    noOutputButton.Indentions = 1;

                    Controls.Add(elementNameEditor);
                    Controls.Add(collectionEditor);
                    Controls.Add(outputLabel);
                    Controls.Add(yesOutputButton);
                    Controls.Add(noOutputButton);
                }
            }

            /// <summary>
            /// Both buttons share this handler, so it may run more than once for one click. Yes is
            /// tested first, and when neither button is checked nothing is written.
            /// </summary>
            private void OutputChangedHandler(object sender, EventArgs e)
            {
                if(yesOutputButton.Checked)
                {
                    Output = DataElementOutput.Output;
                }
                else if(noOutputButton.Checked)
                {
                    Output = DataElementOutput.NoOutput;
                }
            }
        }
    }
}
