/*
 * Designer action container for choosing a report item's data set name from a labelled combo box.
 * On construction it reads the item's DataSetName property and fills the combo with the names of
 * the data sets in the designer's root PageReport. It then shows the current name. Selecting an
 * entry and validating typed text both write the combo text back to DataSetName.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using Container = System.ComponentModel.Container;
using DesignerActionService = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionService;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal class DataSetNameEditor : DesignerActionContainer
    {
        private LabelEx lblDataSetName;
        private ComboBoxEx cbDataSetName;
        private AssociatedControlGroup controlGroup;

        private Container components = null;

        private readonly IServiceProvider _serviceProvider;
        private readonly ReportItem _reportItem;

        /// <summary>
        /// Both arguments are required; a null one throws ArgumentNullException before any control
        /// is built.
        /// </summary>
        public DataSetNameEditor(IServiceProvider serviceProvider, ReportItem reportItem) : base(serviceProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            if (reportItem == null)
            {
                throw new ArgumentNullException("reportItem");
            }

            _serviceProvider = serviceProvider;
            _reportItem = reportItem;
            InitializeComponent();
            InitializeDataSetsCombo();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            cbDataSetName = new ComboBoxEx(_serviceProvider, null);
            lblDataSetName = new LabelEx(_serviceProvider, null);

            SuspendLayout();
            // 
            // cbDataSetName
            // 
            cbDataSetName.Name = "cbDataSetName";
            cbDataSetName.TabIndex = 0;
            cbDataSetName.Validated += cbDataSetName_Validated;
            cbDataSetName.SelectedIndexChanged += cbDataSetName_SelectedIndexChanged;
            // 
            // lblDataSetName
            // 
            lblDataSetName.AutoSize = true;
            lblDataSetName.Location = new Point(0, 0);
            lblDataSetName.Name = "lblDataSetName";
            lblDataSetName.Size = new Size(78, 16);
            lblDataSetName.TabIndex = 1;
            lblDataSetName.Text = DataSetSmartPanel.DataSetNameLabelText;
            // 
            // controlGroup
            // 
            controlGroup = new AssociatedControlGroup(lblDataSetName, cbDataSetName, ServiceProvider);

            // 
            // DataSetNameEditor
            // 
            Controls.Add(controlGroup);
            Size = new Size(320, 49);
            ResumeLayout(false);
            
        }

        /// <summary>
        /// The current name is shown even when it is not in the list or no report is found. A
        /// missing name shows as empty text.
        /// </summary>
        private void InitializeDataSetsCombo()
        {
            var dsName = PropertyItemProvider.Create(ReportItem)["DataSetName"] as string;

            var page = GetCurrentReport();

            using (SuspendLayoutTransaction.Create(cbDataSetName))
            {
                if (page != null && page.Report != null && page.Report.DataSets != null)
                {
                    for (var index = 0; index < page.Report.DataSets.Count; index++)
                    {
                        var ds = page.Report.DataSets[index];
                        cbDataSetName.Items.Add(ds.Name);
                    }
                }

                cbDataSetName.Text = dsName ?? string.Empty;
            }

        }

        private void cbDataSetName_Validated(object sender, EventArgs e)
        {
            SetDataSetNameOnChart();
        }

        private void cbDataSetName_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetDataSetNameOnChart();
        }
        
        /// <summary>
        /// The write happens only when a DesignerActionService can be obtained, and the service is
        /// not otherwise used. The raw combo text is stored, so a typed name not in the list is
        /// saved as typed.
        /// </summary>
        private void SetDataSetNameOnChart()
        {
            var designerActionService = ServiceProvider.GetService(typeof(DesignerActionService)) as DesignerActionService;
            if (designerActionService == null)
            {
                return;
            }

            PropertyItemProvider.Create(ReportItem)["DataSetName"] = cbDataSetName.Text;
        }
        

        private ReportItem ReportItem
        {
            get
            {
                return _reportItem;
            }
        }

        private IServiceProvider ServiceProvider
        {
            get
            {
                return _serviceProvider;
            }
        }

        /// <summary>
        /// Returns null when there is no designer host or its root component is not a PageReport;
        /// the combo list then stays empty.
        /// </summary>
        private PageReport GetCurrentReport()
        {
            var designerHost = ServiceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (designerHost == null)
            {
                return null;
            }
            var page = designerHost.RootComponent as PageReport;
            if (page == null)
            {
                return null;
            }

            return page;
        }
        
    }
}
