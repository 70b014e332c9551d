/*
 * Lets a designer action panel set a report item's DataSetName from a combo box. The constructor
 * fills the combo with the names of the data sets in the report that is the designer host's root
 * component. It then shows the item's current value. Selection changes and validation both write
 * the combo text back to the item through PropertyItemProvider.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using Container = System.ComponentModel.Container;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal class DataSetNameEditor : DesignerActionContainer
	{
		private LabelEx lblDataSetName;
		private ComboBoxEx cbDataSetName;
		private AssociatedControlGroup controlGroup;
		private Container components;
		private readonly IServiceProvider _serviceProvider;
		private readonly ReportItem _reportItem;
		public DataSetNameEditor(IServiceProvider serviceProvider, ReportItem reportItem)
			: base(serviceProvider)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException(nameof(serviceProvider));
			}

			if (reportItem == null)
			{
				throw new ArgumentNullException(nameof(reportItem));
			}

			_serviceProvider = serviceProvider;
			_reportItem = reportItem;

			InitializeComponent();
			InitializeDataSetsCombo();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			cbDataSetName = new ComboBoxEx(_serviceProvider);
			lblDataSetName = new LabelEx(_serviceProvider);
			SuspendLayout();
			//
			// cbDataSetName
			//
			cbDataSetName.Name = "cbDataSetName";
			cbDataSetName.TabIndex = 0;
			cbDataSetName.Validated += cbDataSetName_Validated;
			cbDataSetName.SelectedIndexChanged += cbDataSetName_SelectedIndexChanged;
			// 
			// labelEx
			// 
			lblDataSetName.AutoSize = true;
			lblDataSetName.Location = new System.Drawing.Point(0, 0);
			lblDataSetName.Name = "lblDataSetName";
			lblDataSetName.Size = new System.Drawing.Size(78, 16);
			lblDataSetName.TabIndex = 1;
			lblDataSetName.Text = DataSetSmartPanel.DataSetNameLabelText;

			controlGroup = new AssociatedControlGroup(lblDataSetName, cbDataSetName, ServiceProvider);
			Controls.Add(controlGroup);
			Size = new System.Drawing.Size(320, 49);
			ResumeLayout(false);
		}



		#endregion

		private void InitializeDataSetsCombo()
		{
			string oldDataSetName = PropertyItemProvider.Create(ReportItem)["DataSetName"] as string;

			PageReport report = GetCurrentReport();
			using (SuspendLayoutTransaction.Create(cbDataSetName))
			{
				// With no designer host, no PageReport root or no data sets, the list stays empty.
				if (report != null && report.Report != null && report.Report.DataSets != null)
				{
					for (var i = 0; i < report.Report.DataSets.Count; i++)
					{
						var dataSet = report.Report.DataSets[i];
						cbDataSetName.Items.Add(dataSet.Name);
					}
				}

				// Setting Text shows the current value even when it matches none of the listed
				// data sets, and a missing value shows as empty.
				cbDataSetName.Text = oldDataSetName ?? string.Empty;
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

		private void SetDataSetNameOnChart()
		{
			var actionSvc = ServiceProvider.GetService(typeof(DesignerActionService)) as DesignerActionService;
			// Without a DesignerActionService nothing is written, so the combo change is not
			// applied to the item.
			if (actionSvc == null)
			{
				return;
			}
			PropertyItemProvider.Create(ReportItem)["DataSetName"] = cbDataSetName.Text;
		}

		private ReportItem ReportItem => _reportItem;

		private IServiceProvider ServiceProvider => _serviceProvider;

		private PageReport GetCurrentReport()
		{
			// Returns null when the host service is missing or its root component is not a
			// PageReport.
			var designerHost = ServiceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (designerHost == null)
				return null;

			var report = designerHost.RootComponent as PageReport;
			if (report == null)
				return null;

			return report;
		}
	}
}
