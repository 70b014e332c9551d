/*
 * Lets the user choose and edit one report data source from six kinds: OLE DB, ODBC, SQL Server,
 * XML, CSV or unbound. Each kind is one tab, and the tab's index equals its DataSourceType value.
 * The caller assigns DataSource, which copies the given object and fills the matching tab. OK then
 * calls bnOk_Click, which writes the selected tab's fields back into the private dataSource, and
 * the caller reads the result through the DataSource getter. The OLE DB and SQL Server tabs also
 * get a query-designer button. It turns the typed connection and query into a page-report
 * DataSource and DataSet, validates the schema, opens the designer and writes the chosen query
 * back into the tab's query box.
 */
using System;
using System.ComponentModel.Design;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Viewer.Common.Model;
using AppResources = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using PageDataSource = GrapeCity.QuaveRen.PageReportModel.DataSource;
using TextBox = System.Windows.Forms.TextBox;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	/// <summary>
	/// Summary description for DataSourceDialog.
	/// </summary>
	internal class DatasourceDialog : Form
	{
		/// <summary>
		/// Working result of the dialog; null means no data source, either because the unbound tab
		/// is chosen or because both inputs of the chosen tab were blank on OK.
		/// </summary>
		private object dataSource;
		private System.Windows.Forms.Panel okCancelPanel;
		private System.Windows.Forms.Button bnOk;
		private System.Windows.Forms.Button bnCancel;
		private System.Windows.Forms.TabPage oleDBPage;
		private System.Windows.Forms.Label oleTimeoutLabel;
		private System.Windows.Forms.Label oleConnectionLabel;
		private System.Windows.Forms.Label oleQueryLabel;
		private System.Windows.Forms.Button btnOleBuildConnection;
		private System.Windows.Forms.NumericUpDown oleTimeout;
		private System.Windows.Forms.TextBox oleConnection;
		private System.Windows.Forms.TextBox oleQuery;
		private System.Windows.Forms.TabPage odbcPage;
		private System.Windows.Forms.Label odbcTimeoutLabel;
		private System.Windows.Forms.Label odbcConnectionLabel;
		private System.Windows.Forms.Label odbcQueryLabel;
		private System.Windows.Forms.Button btnOdbcBuildConnection;
		private System.Windows.Forms.NumericUpDown odbcTimeout;
		private System.Windows.Forms.TextBox odbcConnection;
		private System.Windows.Forms.TextBox odbcQuery;
		private System.Windows.Forms.TabPage sqlPage;
		private System.Windows.Forms.Label sqlTimeoutLabel;
		private System.Windows.Forms.Label sqlConnectionLabel;
		private System.Windows.Forms.Label sqlQueryLabel;
		private System.Windows.Forms.Button btnSqlBuildConnection;
		private System.Windows.Forms.NumericUpDown sqlTimeout;
		private System.Windows.Forms.TextBox sqlConnection;
		private System.Windows.Forms.TextBox sqlQuery;
		private System.Windows.Forms.TabPage xmlPage;
		private System.Windows.Forms.OpenFileDialog openXmlFileDialog;
		private System.Windows.Forms.Button btnSelectXMLFile;
		private System.Windows.Forms.Label xmlFileLabel;
		private System.Windows.Forms.TextBox xmlFileURL;
		private System.Windows.Forms.Label xmlRecordsetLabel;
		private System.Windows.Forms.TextBox xmlRecordsetPattern;
		private System.Windows.Forms.TabPage unboundPage;
		private System.Windows.Forms.TextBox unboundDescription;
		private System.Windows.Forms.RichTextBox rtbUnbound;
		private System.Windows.Forms.TabPage csvPage;
		private CsvDataSourceControl _csvEditor;
		private GrapeCity.QuaveRen.Design.Controls.CustomTabControl _tabControl;
		/// <summary>
		/// May be null; error dialogs in OpenQueryDesigner then fall back to showing themselves
		/// over the owner form.
		/// </summary>
		private IUIService _uiService;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		/// <summary>
		/// When true, schema validation runs synchronously on the UI thread, and the query
		/// designer's ShowDialog receives false as its second argument.
		/// </summary>
		private readonly bool _codeBased;
		/// <summary>
		/// Only one of _sectionReport and _chartControl is set, depending on the constructor used;
		/// OpenQueryDesigner does nothing when both are null.
		/// </summary>
		private SectionReport _sectionReport;
		private ChartControl _chartControl;
		private ICredentialsCacheService _credentialsCacheService;

		/// <summary>
		/// Runs once per type, before any instance, so the Resources strings read in
		/// LocalizeComponent and CreateVqdButton resolve from embedded resources.
		/// </summary>
		static DatasourceDialog()
		{
			global::GrapeCity.QuaveRen.Tools.EmbeddedResourceManager.InjectTo(typeof(Resources));
		}

		/// <summary>
		/// The chart control must be non-null; later it supplies the designer host for credentials
		/// and the converter for query parameters.
		/// </summary>
		public DatasourceDialog(ChartControl chartControl, IUIService uiService, bool codeBased)
			: this()
		{
			if (chartControl == null)
				throw new ArgumentNullException(nameof(chartControl));
			_chartControl = chartControl;
			_uiService = uiService;
			_codeBased = codeBased;
		}

		public DatasourceDialog(SectionReport sectionReport, IUIService uiService, bool codeBased)
			: this()
		{
			if (sectionReport == null)
				throw new ArgumentNullException(nameof(sectionReport));
			_sectionReport = sectionReport;
			// The CSV editor takes the report's ResourceLocator; the chart constructor sets no
			// locator.
			_csvEditor.ResourceLocator = _sectionReport.ResourceLocator;
			_uiService = uiService;
			_codeBased = codeBased;
		}

		/// <summary>
		/// The order matters: InitializeComponent creates the pages that IntegrateQueryDesigner
		/// adds buttons to, and LocalizeComponent then overwrites the designer-resource texts.
		/// </summary>
		private DatasourceDialog()
		{
			InitializeComponent();

			IntegrateQueryDesigner();

			LocalizeComponent();
			Icon = CommonResources.DataSource;

			rtbUnbound.Rtf = CommonResources.UnboundDataSource;

			ImageList images = new ImageList();
			images.Images.Add(Images.CmdOleDbTab);
			images.Images.Add(Images.CmdOdbcTab);
			images.Images.Add(Images.CmdSqlTab);
			images.Images.Add(Images.CmdXmlTab);
			images.Images.Add(Images.CmdCsvTab);
			images.Images.Add(Images.CmdUnboundTab);

			_tabControl.ImageList = images;

			// The images are added in DataSourceType order and the pages are added in the same
			// order. SelectedIndex therefore equals (int)DataSourceType, which bnOk_Click,
			// OpenQueryDesigner and the DataSource setter all rely on.
			oleDBPage.ImageIndex = (int)DataSourceType.OleDB;
			_tabControl.TabPages.Add(oleDBPage);

			odbcPage.ImageIndex = (int)DataSourceType.Odbc;
			_tabControl.TabPages.Add(odbcPage);

			sqlPage.ImageIndex = (int)DataSourceType.SQLServer;
			_tabControl.TabPages.Add(sqlPage);

			xmlPage.ImageIndex = (int)DataSourceType.XMLDatasource;
			_tabControl.TabPages.Add(xmlPage);

			csvPage.ImageIndex = (int)DataSourceType.Csv;
			_tabControl.TabPages.Add(csvPage);

			unboundPage.ImageIndex = (int)DataSourceType.Unbound;
			_tabControl.TabPages.Add(unboundPage);

			// With no DataSource assigned, the dialog opens on the OLE DB tab.
			_tabControl.SelectedTab = oleDBPage;
		}

		private void LocalizeComponent()
		{
			Text = Resources.DatasourceDialog_Text;
			bnCancel.Text = Resources.DatasourceDialog_bnCancelText;
			bnOk.Text = Resources.DatasourceDialog_bnOkText;
			odbcConnectionLabel.Text = Resources.DatasourceDialog_odbcConnectionLabelText;
			odbcTimeoutLabel.Text = Resources.DatasourceDialog_odbcTimeoutLabelText;
			odbcQueryLabel.Text = Resources.DatasourceDialog_odbcQueryLabelText;
			btnOleBuildConnection.Text = Resources.DatasourceDialog_btnOleBuildConnectionText;
			oleConnectionLabel.Text = Resources.DatasourceDialog_oleConnectionLabelText;
			oleTimeoutLabel.Text = Resources.DatasourceDialog_oleTimeoutLabelText;
			oleQueryLabel.Text = Resources.DatasourceDialog_oleQueryLabelText;
			btnOdbcBuildConnection.Text = Resources.DatasourceDialog_btnOdbcBuildConnectionText;
			sqlTimeoutLabel.Text = Resources.DatasourceDialog_sqlTimeoutLabelText;
			sqlConnectionLabel.Text = Resources.DatasourceDialog_sqlConnectionLabelText;
			sqlQueryLabel.Text = Resources.DatasourceDialog_sqlQueryLabelText;
			btnSqlBuildConnection.Text = Resources.DatasourceDialog_btnSqlBuildConnectionText;
			xmlRecordsetLabel.Text = Resources.DatasourceDialog_xmlRecordsetLabelText;
			xmlFileLabel.Text = Resources.DatasourceDialog_xmlFileLabelText;
			unboundPage.Text = Resources.DatasourceDialog_unboundPageText;
			unboundDescription.Text = Resources.DatasourceDialog_unboundDescriptionText;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DatasourceDialog));
			this.bnOk = new System.Windows.Forms.Button();
			this.bnCancel = new System.Windows.Forms.Button();
			this._tabControl = new GrapeCity.QuaveRen.Design.Controls.CustomTabControl();
			this.oleDBPage = new System.Windows.Forms.TabPage();
			this.oleTimeout = new System.Windows.Forms.NumericUpDown();
			this.oleTimeoutLabel = new System.Windows.Forms.Label();
			this.oleConnectionLabel = new System.Windows.Forms.Label();
			this.oleConnection = new System.Windows.Forms.TextBox();
			this.oleQueryLabel = new System.Windows.Forms.Label();
			this.oleQuery = new System.Windows.Forms.TextBox();
			this.btnOleBuildConnection = new System.Windows.Forms.Button();
			this.odbcPage = new System.Windows.Forms.TabPage();
			this.odbcTimeout = new System.Windows.Forms.NumericUpDown();
			this.odbcTimeoutLabel = new System.Windows.Forms.Label();
			this.odbcConnectionLabel = new System.Windows.Forms.Label();
			this.odbcConnection = new System.Windows.Forms.TextBox();
			this.odbcQueryLabel = new System.Windows.Forms.Label();
			this.odbcQuery = new System.Windows.Forms.TextBox();
			this.btnOdbcBuildConnection = new System.Windows.Forms.Button();
			this.sqlPage = new System.Windows.Forms.TabPage();
			this.sqlTimeout = new System.Windows.Forms.NumericUpDown();
			this.sqlTimeoutLabel = new System.Windows.Forms.Label();
			this.sqlConnectionLabel = new System.Windows.Forms.Label();
			this.sqlConnection = new System.Windows.Forms.TextBox();
			this.sqlQueryLabel = new System.Windows.Forms.Label();
			this.sqlQuery = new System.Windows.Forms.TextBox();
			this.btnSqlBuildConnection = new System.Windows.Forms.Button();
			this.xmlPage = new System.Windows.Forms.TabPage();
			this.xmlRecordsetLabel = new System.Windows.Forms.Label();
			this.xmlRecordsetPattern = new System.Windows.Forms.TextBox();
			this.xmlFileLabel = new System.Windows.Forms.Label();
			this.xmlFileURL = new System.Windows.Forms.TextBox();
			this.btnSelectXMLFile = new System.Windows.Forms.Button();
			this.unboundPage = new System.Windows.Forms.TabPage();
			this.unboundDescription = new System.Windows.Forms.TextBox();
			this.openXmlFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.okCancelPanel = new System.Windows.Forms.Panel();
			this.rtbUnbound = new System.Windows.Forms.RichTextBox();
			this.csvPage = new System.Windows.Forms.TabPage();
			this._csvEditor = new GrapeCity.QuaveRen.Design.ArDesigner.Dialogs.CsvDataSourceControl();
			this.odbcPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.odbcTimeout)).BeginInit();
			this.oleDBPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.oleTimeout)).BeginInit();
			this.sqlPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.sqlTimeout)).BeginInit();
			this.xmlPage.SuspendLayout();
			this.csvPage.SuspendLayout();
			this.unboundPage.SuspendLayout();
			this.okCancelPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// bnOk
			// 
			this.bnOk.AccessibleDescription = ((string)(resources.GetObject("bnOk.AccessibleDescription")));
			this.bnOk.AccessibleName = ((string)(resources.GetObject("bnOk.AccessibleName")));
			this.bnOk.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("bnOk.Anchor")));
			this.bnOk.BackColor = System.Drawing.SystemColors.Control;
			this.bnOk.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("bnOk.BackgroundImage")));
			this.bnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bnOk.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("bnOk.Dock")));
			this.bnOk.Enabled = ((bool)(resources.GetObject("bnOk.Enabled")));
			this.bnOk.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("bnOk.FlatStyle")));
			this.bnOk.Font = ((System.Drawing.Font)(resources.GetObject("bnOk.Font")));
			this.bnOk.Image = ((System.Drawing.Image)(resources.GetObject("bnOk.Image")));
			this.bnOk.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("bnOk.ImageAlign")));
			this.bnOk.ImageIndex = ((int)(resources.GetObject("bnOk.ImageIndex")));
			this.bnOk.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("bnOk.ImeMode")));
			this.bnOk.Location = ((System.Drawing.Point)(resources.GetObject("bnOk.Location")));
			this.bnOk.Name = "bnOk";
			this.bnOk.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("bnOk.RightToLeft")));
			this.bnOk.Size = ((System.Drawing.Size)(resources.GetObject("bnOk.Size")));
			this.bnOk.TabIndex = ((int)(resources.GetObject("bnOk.TabIndex")));
			this.bnOk.Text = resources.GetString("bnOk.Text");
			this.bnOk.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("bnOk.TextAlign")));
			this.bnOk.Visible = ((bool)(resources.GetObject("bnOk.Visible")));
			this.bnOk.Click += new System.EventHandler(this.bnOk_Click);
			// 
			// bnCancel
			// 
			this.bnCancel.AccessibleDescription = ((string)(resources.GetObject("bnCancel.AccessibleDescription")));
			this.bnCancel.AccessibleName = ((string)(resources.GetObject("bnCancel.AccessibleName")));
			this.bnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("bnCancel.Anchor")));
			this.bnCancel.BackColor = System.Drawing.SystemColors.Control;
			this.bnCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("bnCancel.BackgroundImage")));
			this.bnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bnCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("bnCancel.Dock")));
			this.bnCancel.Enabled = ((bool)(resources.GetObject("bnCancel.Enabled")));
			this.bnCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("bnCancel.FlatStyle")));
			this.bnCancel.Font = ((System.Drawing.Font)(resources.GetObject("bnCancel.Font")));
			this.bnCancel.Image = ((System.Drawing.Image)(resources.GetObject("bnCancel.Image")));
			this.bnCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("bnCancel.ImageAlign")));
			this.bnCancel.ImageIndex = ((int)(resources.GetObject("bnCancel.ImageIndex")));
			this.bnCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("bnCancel.ImeMode")));
			this.bnCancel.Location = ((System.Drawing.Point)(resources.GetObject("bnCancel.Location")));
			this.bnCancel.Name = "bnCancel";
			this.bnCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("bnCancel.RightToLeft")));
			this.bnCancel.Size = ((System.Drawing.Size)(resources.GetObject("bnCancel.Size")));
			this.bnCancel.TabIndex = ((int)(resources.GetObject("bnCancel.TabIndex")));
			this.bnCancel.Text = resources.GetString("bnCancel.Text");
			this.bnCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("bnCancel.TextAlign")));
			this.bnCancel.Visible = ((bool)(resources.GetObject("bnCancel.Visible")));
			// 
			// tabControl
			// 
			this._tabControl.AccessibleDescription = ((string)(resources.GetObject("tabControl.AccessibleDescription")));
			this._tabControl.AccessibleName = ((string)(resources.GetObject("tabControl.AccessibleName")));
			this._tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabControl.Anchor")));
			this._tabControl.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabControl.BackgroundImage")));
			this._tabControl.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabControl.Dock")));
			this._tabControl.Enabled = ((bool)(resources.GetObject("tabControl.Enabled")));
			this._tabControl.Font = ((System.Drawing.Font)(resources.GetObject("tabControl.Font")));
			this._tabControl.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabControl.ImeMode")));
			this._tabControl.Location = ((System.Drawing.Point)(resources.GetObject("tabControl.Location")));
			this._tabControl.Name = "tabControl";
			this._tabControl.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabControl.RightToLeft")));
			this._tabControl.Size = ((System.Drawing.Size)(resources.GetObject("tabControl.Size")));
			this._tabControl.TabIndex = ((int)(resources.GetObject("tabControl.TabIndex")));
			this._tabControl.Visible = ((bool)(resources.GetObject("tabControl.Visible")));
			// 
			// oleDBPage
			// 
			this.oleDBPage.AccessibleDescription = ((string)(resources.GetObject("oleDBPage.AccessibleDescription")));
			this.oleDBPage.AccessibleName = ((string)(resources.GetObject("oleDBPage.AccessibleName")));
			this.oleDBPage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("oleDBPage.Anchor")));
			this.oleDBPage.AutoScroll = ((bool)(resources.GetObject("oleDBPage.AutoScroll")));
			this.oleDBPage.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("oleDBPage.AutoScrollMargin")));
			this.oleDBPage.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("oleDBPage.AutoScrollMinSize")));
			this.oleDBPage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("oleDBPage.BackgroundImage")));
			this.oleDBPage.Controls.Add(this.oleTimeout);
			this.oleDBPage.Controls.Add(this.oleTimeoutLabel);
			this.oleDBPage.Controls.Add(this.oleConnectionLabel);
			this.oleDBPage.Controls.Add(this.oleConnection);
			this.oleDBPage.Controls.Add(this.oleQueryLabel);
			this.oleDBPage.Controls.Add(this.oleQuery);
			this.oleDBPage.Controls.Add(this.btnOleBuildConnection);
			this.oleDBPage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("oleDBPage.Dock")));
			this.oleDBPage.Enabled = ((bool)(resources.GetObject("oleDBPage.Enabled")));
			this.oleDBPage.Font = ((System.Drawing.Font)(resources.GetObject("oleDBPage.Font")));
			this.oleDBPage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("oleDBPage.ImeMode")));
			this.oleDBPage.Location = ((System.Drawing.Point)(resources.GetObject("oleDBPage.Location")));
			this.oleDBPage.Name = "oleDBPage";
			this.oleDBPage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oleDBPage.RightToLeft")));
			this.oleDBPage.Size = ((System.Drawing.Size)(resources.GetObject("oleDBPage.Size")));
			this.oleDBPage.TabIndex = ((int)(resources.GetObject("oleDBPage.TabIndex")));
			this.oleDBPage.Text = resources.GetString("oleDBPage.Text");
			this.oleDBPage.Visible = ((bool)(resources.GetObject("oleDBPage.Visible")));
			// 
			// odbcPage
			// 
			this.odbcPage.AccessibleDescription = ((string)(resources.GetObject("odbcPage.AccessibleDescription")));
			this.odbcPage.AccessibleName = ((string)(resources.GetObject("odbcPage.AccessibleName")));
			this.odbcPage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("odbcPage.Anchor")));
			this.odbcPage.AutoScroll = ((bool)(resources.GetObject("odbcPage.AutoScroll")));
			this.odbcPage.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("odbcPage.AutoScrollMargin")));
			this.odbcPage.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("odbcPage.AutoScrollMinSize")));
			this.odbcPage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("odbcPage.BackgroundImage")));
			this.odbcPage.Controls.Add(this.odbcTimeout);
			this.odbcPage.Controls.Add(this.odbcTimeoutLabel);
			this.odbcPage.Controls.Add(this.odbcConnectionLabel);
			this.odbcPage.Controls.Add(this.odbcConnection);
			this.odbcPage.Controls.Add(this.odbcQueryLabel);
			this.odbcPage.Controls.Add(this.odbcQuery);
			this.odbcPage.Controls.Add(this.btnOdbcBuildConnection);
			this.odbcPage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("odbcPage.Dock")));
			this.odbcPage.Enabled = ((bool)(resources.GetObject("odbcPage.Enabled")));
			this.odbcPage.Font = ((System.Drawing.Font)(resources.GetObject("odbcPage.Font")));
			this.odbcPage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("odbcPage.ImeMode")));
			this.odbcPage.Location = ((System.Drawing.Point)(resources.GetObject("odbcPage.Location")));
			this.odbcPage.Name = "odbcPage";
			this.odbcPage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("odbcPage.RightToLeft")));
			this.odbcPage.Size = ((System.Drawing.Size)(resources.GetObject("odbcPage.Size")));
			this.odbcPage.TabIndex = ((int)(resources.GetObject("odbcPage.TabIndex")));
			this.odbcPage.Text = resources.GetString("odbcPage.Text");
			this.odbcPage.Visible = ((bool)(resources.GetObject("odbcPage.Visible")));
			// 
			// oleTimeout
			// 
			this.oleTimeout.AccessibleDescription = ((string)(resources.GetObject("oleTimeout.AccessibleDescription")));
			this.oleTimeout.AccessibleName = ((string)(resources.GetObject("oleTimeout.AccessibleName")));
			this.oleTimeout.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("oleTimeout.Anchor")));
			this.oleTimeout.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("oleTimeout.Dock")));
			this.oleTimeout.Enabled = ((bool)(resources.GetObject("oleTimeout.Enabled")));
			this.oleTimeout.Font = ((System.Drawing.Font)(resources.GetObject("oleTimeout.Font")));
			this.oleTimeout.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("oleTimeout.ImeMode")));
			this.oleTimeout.Location = ((System.Drawing.Point)(resources.GetObject("oleTimeout.Location")));
			this.oleTimeout.Name = "oleTimeout";
			this.oleTimeout.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oleTimeout.RightToLeft")));
			this.oleTimeout.Size = ((System.Drawing.Size)(resources.GetObject("oleTimeout.Size")));
			this.oleTimeout.TabIndex = ((int)(resources.GetObject("oleTimeout.TabIndex")));
			this.oleTimeout.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("oleTimeout.TextAlign")));
			this.oleTimeout.ThousandsSeparator = ((bool)(resources.GetObject("oleTimeout.ThousandsSeparator")));
			this.oleTimeout.UpDownAlign = ((System.Windows.Forms.LeftRightAlignment)(resources.GetObject("oleTimeout.UpDownAlign")));
			this.oleTimeout.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
			this.oleTimeout.Visible = ((bool)(resources.GetObject("oleTimeout.Visible")));
			// 
			// odbcTimeout
			// 
			this.odbcTimeout.AccessibleDescription = ((string)(resources.GetObject("odbcTimeout.AccessibleDescription")));
			this.odbcTimeout.AccessibleName = ((string)(resources.GetObject("odbcTimeout.AccessibleName")));
			this.odbcTimeout.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("odbcTimeout.Anchor")));
			this.odbcTimeout.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("odbcTimeout.Dock")));
			this.odbcTimeout.Enabled = ((bool)(resources.GetObject("odbcTimeout.Enabled")));
			this.odbcTimeout.Font = ((System.Drawing.Font)(resources.GetObject("odbcTimeout.Font")));
			this.odbcTimeout.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("odbcTimeout.ImeMode")));
			this.odbcTimeout.Location = ((System.Drawing.Point)(resources.GetObject("odbcTimeout.Location")));
			this.odbcTimeout.Name = "odbcTimeout";
			this.odbcTimeout.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("odbcTimeout.RightToLeft")));
			this.odbcTimeout.Size = ((System.Drawing.Size)(resources.GetObject("odbcTimeout.Size")));
			this.odbcTimeout.TabIndex = ((int)(resources.GetObject("odbcTimeout.TabIndex")));
			this.odbcTimeout.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("odbcTimeout.TextAlign")));
			this.odbcTimeout.ThousandsSeparator = ((bool)(resources.GetObject("odbcTimeout.ThousandsSeparator")));
			this.odbcTimeout.UpDownAlign = ((System.Windows.Forms.LeftRightAlignment)(resources.GetObject("odbcTimeout.UpDownAlign")));
			this.odbcTimeout.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
			this.odbcTimeout.Visible = ((bool)(resources.GetObject("odbcTimeout.Visible")));
			// 
			// oleTimeoutLabel
			// 
			this.oleTimeoutLabel.AccessibleDescription = ((string)(resources.GetObject("oleTimeoutLabel.AccessibleDescription")));
			this.oleTimeoutLabel.AccessibleName = ((string)(resources.GetObject("oleTimeoutLabel.AccessibleName")));
			this.oleTimeoutLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("oleTimeoutLabel.Anchor")));
			this.oleTimeoutLabel.AutoSize = ((bool)(resources.GetObject("oleTimeoutLabel.AutoSize")));
			this.oleTimeoutLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("oleTimeoutLabel.Dock")));
			this.oleTimeoutLabel.Enabled = ((bool)(resources.GetObject("oleTimeoutLabel.Enabled")));
			this.oleTimeoutLabel.Font = ((System.Drawing.Font)(resources.GetObject("oleTimeoutLabel.Font")));
			this.oleTimeoutLabel.Image = ((System.Drawing.Image)(resources.GetObject("oleTimeoutLabel.Image")));
			this.oleTimeoutLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("oleTimeoutLabel.ImageAlign")));
			this.oleTimeoutLabel.ImageIndex = ((int)(resources.GetObject("oleTimeoutLabel.ImageIndex")));
			this.oleTimeoutLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("oleTimeoutLabel.ImeMode")));
			this.oleTimeoutLabel.Location = ((System.Drawing.Point)(resources.GetObject("oleTimeoutLabel.Location")));
			this.oleTimeoutLabel.Name = "oleTimeoutLabel";
			this.oleTimeoutLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oleTimeoutLabel.RightToLeft")));
			this.oleTimeoutLabel.Size = ((System.Drawing.Size)(resources.GetObject("oleTimeoutLabel.Size")));
			this.oleTimeoutLabel.TabIndex = ((int)(resources.GetObject("oleTimeoutLabel.TabIndex")));
			this.oleTimeoutLabel.Text = resources.GetString("oleTimeoutLabel.Text");
			this.oleTimeoutLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("oleTimeoutLabel.TextAlign")));
			this.oleTimeoutLabel.Visible = ((bool)(resources.GetObject("oleTimeoutLabel.Visible")));
			// 
			// odbcTimeoutLabel
			// 
			this.odbcTimeoutLabel.AccessibleDescription = ((string)(resources.GetObject("odbcTimeoutLabel.AccessibleDescription")));
			this.odbcTimeoutLabel.AccessibleName = ((string)(resources.GetObject("odbcTimeoutLabel.AccessibleName")));
			this.odbcTimeoutLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("odbcTimeoutLabel.Anchor")));
			this.odbcTimeoutLabel.AutoSize = ((bool)(resources.GetObject("odbcTimeoutLabel.AutoSize")));
			this.odbcTimeoutLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("odbcTimeoutLabel.Dock")));
			this.odbcTimeoutLabel.Enabled = ((bool)(resources.GetObject("odbcTimeoutLabel.Enabled")));
			this.odbcTimeoutLabel.Font = ((System.Drawing.Font)(resources.GetObject("odbcTimeoutLabel.Font")));
			this.odbcTimeoutLabel.Image = ((System.Drawing.Image)(resources.GetObject("odbcTimeoutLabel.Image")));
			this.odbcTimeoutLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("odbcTimeoutLabel.ImageAlign")));
			this.odbcTimeoutLabel.ImageIndex = ((int)(resources.GetObject("odbcTimeoutLabel.ImageIndex")));
			this.odbcTimeoutLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("odbcTimeoutLabel.ImeMode")));
			this.odbcTimeoutLabel.Location = ((System.Drawing.Point)(resources.GetObject("odbcTimeoutLabel.Location")));
			this.odbcTimeoutLabel.Name = "odbcTimeoutLabel";
			this.odbcTimeoutLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("odbcTimeoutLabel.RightToLeft")));
			this.odbcTimeoutLabel.Size = ((System.Drawing.Size)(resources.GetObject("odbcTimeoutLabel.Size")));
			this.odbcTimeoutLabel.TabIndex = ((int)(resources.GetObject("odbcTimeoutLabel.TabIndex")));
			this.odbcTimeoutLabel.Text = resources.GetString("odbcTimeoutLabel.Text");
			this.odbcTimeoutLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("odbcTimeoutLabel.TextAlign")));
			this.odbcTimeoutLabel.Visible = ((bool)(resources.GetObject("odbcTimeoutLabel.Visible")));
			// 
			// oleConnectionLabel
			// 
			this.oleConnectionLabel.AccessibleDescription = ((string)(resources.GetObject("oleConnectionLabel.AccessibleDescription")));
			this.oleConnectionLabel.AccessibleName = ((string)(resources.GetObject("oleConnectionLabel.AccessibleName")));
			this.oleConnectionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("oleConnectionLabel.Anchor")));
			this.oleConnectionLabel.AutoSize = ((bool)(resources.GetObject("oleConnectionLabel.AutoSize")));
			this.oleConnectionLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("oleConnectionLabel.Dock")));
			this.oleConnectionLabel.Enabled = ((bool)(resources.GetObject("oleConnectionLabel.Enabled")));
			this.oleConnectionLabel.Font = ((System.Drawing.Font)(resources.GetObject("oleConnectionLabel.Font")));
			this.oleConnectionLabel.Image = ((System.Drawing.Image)(resources.GetObject("oleConnectionLabel.Image")));
			this.oleConnectionLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("oleConnectionLabel.ImageAlign")));
			this.oleConnectionLabel.ImageIndex = ((int)(resources.GetObject("oleConnectionLabel.ImageIndex")));
			this.oleConnectionLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("oleConnectionLabel.ImeMode")));
			this.oleConnectionLabel.Location = ((System.Drawing.Point)(resources.GetObject("oleConnectionLabel.Location")));
			this.oleConnectionLabel.Name = "oleConnectionLabel";
			this.oleConnectionLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oleConnectionLabel.RightToLeft")));
			this.oleConnectionLabel.Size = ((System.Drawing.Size)(resources.GetObject("oleConnectionLabel.Size")));
			this.oleConnectionLabel.TabIndex = ((int)(resources.GetObject("oleConnectionLabel.TabIndex")));
			this.oleConnectionLabel.Text = resources.GetString("oleConnectionLabel.Text");
			this.oleConnectionLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("oleConnectionLabel.TextAlign")));
			this.oleConnectionLabel.Visible = ((bool)(resources.GetObject("oleConnectionLabel.Visible")));
			// 
			// odbcConnectionLabel
			// 
			this.odbcConnectionLabel.AccessibleDescription = ((string)(resources.GetObject("odbcConnectionLabel.AccessibleDescription")));
			this.odbcConnectionLabel.AccessibleName = ((string)(resources.GetObject("odbcConnectionLabel.AccessibleName")));
			this.odbcConnectionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("odbcConnectionLabel.Anchor")));
			this.odbcConnectionLabel.AutoSize = ((bool)(resources.GetObject("odbcConnectionLabel.AutoSize")));
			this.odbcConnectionLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("odbcConnectionLabel.Dock")));
			this.odbcConnectionLabel.Enabled = ((bool)(resources.GetObject("odbcConnectionLabel.Enabled")));
			this.odbcConnectionLabel.Font = ((System.Drawing.Font)(resources.GetObject("odbcConnectionLabel.Font")));
			this.odbcConnectionLabel.Image = ((System.Drawing.Image)(resources.GetObject("odbcConnectionLabel.Image")));
			this.odbcConnectionLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("odbcConnectionLabel.ImageAlign")));
			this.odbcConnectionLabel.ImageIndex = ((int)(resources.GetObject("odbcConnectionLabel.ImageIndex")));
			this.odbcConnectionLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("odbcConnectionLabel.ImeMode")));
			this.odbcConnectionLabel.Location = ((System.Drawing.Point)(resources.GetObject("odbcConnectionLabel.Location")));
			this.odbcConnectionLabel.Name = "odbcConnectionLabel";
			this.odbcConnectionLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("odbcConnectionLabel.RightToLeft")));
			this.odbcConnectionLabel.Size = ((System.Drawing.Size)(resources.GetObject("odbcConnectionLabel.Size")));
			this.odbcConnectionLabel.TabIndex = ((int)(resources.GetObject("odbcConnectionLabel.TabIndex")));
			this.odbcConnectionLabel.Text = resources.GetString("odbcConnectionLabel.Text");
			this.odbcConnectionLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("odbcConnectionLabel.TextAlign")));
			this.odbcConnectionLabel.Visible = ((bool)(resources.GetObject("odbcConnectionLabel.Visible")));
			// 
			// oleConnection
			// 
			this.oleConnection.AccessibleDescription = ((string)(resources.GetObject("oleConnection.AccessibleDescription")));
			this.oleConnection.AccessibleName = ((string)(resources.GetObject("oleConnection.AccessibleName")));
			this.oleConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("oleConnection.Anchor")));
			this.oleConnection.AutoSize = ((bool)(resources.GetObject("oleConnection.AutoSize")));
			this.oleConnection.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("oleConnection.BackgroundImage")));
			this.oleConnection.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("oleConnection.Dock")));
			this.oleConnection.Enabled = ((bool)(resources.GetObject("oleConnection.Enabled")));
			this.oleConnection.Font = ((System.Drawing.Font)(resources.GetObject("oleConnection.Font")));
			this.oleConnection.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("oleConnection.ImeMode")));
			this.oleConnection.Location = ((System.Drawing.Point)(resources.GetObject("oleConnection.Location")));
			this.oleConnection.MaxLength = ((int)(resources.GetObject("oleConnection.MaxLength")));
			this.oleConnection.Multiline = ((bool)(resources.GetObject("oleConnection.Multiline")));
			this.oleConnection.Name = "oleConnection";
			this.oleConnection.PasswordChar = ((char)(resources.GetObject("oleConnection.PasswordChar")));
			this.oleConnection.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oleConnection.RightToLeft")));
			this.oleConnection.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("oleConnection.ScrollBars")));
			this.oleConnection.Size = ((System.Drawing.Size)(resources.GetObject("oleConnection.Size")));
			this.oleConnection.TabIndex = ((int)(resources.GetObject("oleConnection.TabIndex")));
			this.oleConnection.Text = resources.GetString("oleConnection.Text");
			this.oleConnection.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("oleConnection.TextAlign")));
			this.oleConnection.Visible = ((bool)(resources.GetObject("oleConnection.Visible")));
			this.oleConnection.WordWrap = ((bool)(resources.GetObject("oleConnection.WordWrap")));
			this.oleConnection.GotFocus += new System.EventHandler(this.OnGotFocus);
			this.oleConnection.LostFocus += new System.EventHandler(this.OnLostFocus);
			// 
			// odbcConnection
			// 
			this.odbcConnection.AccessibleDescription = ((string)(resources.GetObject("odbcConnection.AccessibleDescription")));
			this.odbcConnection.AccessibleName = ((string)(resources.GetObject("odbcConnection.AccessibleName")));
			this.odbcConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("odbcConnection.Anchor")));
			this.odbcConnection.AutoSize = ((bool)(resources.GetObject("odbcConnection.AutoSize")));
			this.odbcConnection.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("odbcConnection.BackgroundImage")));
			this.odbcConnection.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("odbcConnection.Dock")));
			this.odbcConnection.Enabled = ((bool)(resources.GetObject("odbcConnection.Enabled")));
			this.odbcConnection.Font = ((System.Drawing.Font)(resources.GetObject("odbcConnection.Font")));
			this.odbcConnection.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("odbcConnection.ImeMode")));
			this.odbcConnection.Location = ((System.Drawing.Point)(resources.GetObject("odbcConnection.Location")));
			this.odbcConnection.MaxLength = ((int)(resources.GetObject("odbcConnection.MaxLength")));
			this.odbcConnection.Multiline = ((bool)(resources.GetObject("odbcConnection.Multiline")));
			this.odbcConnection.Name = "odbcConnection";
			this.odbcConnection.PasswordChar = ((char)(resources.GetObject("odbcConnection.PasswordChar")));
			this.odbcConnection.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("odbcConnection.RightToLeft")));
			this.odbcConnection.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("odbcConnection.ScrollBars")));
			this.odbcConnection.Size = ((System.Drawing.Size)(resources.GetObject("odbcConnection.Size")));
			this.odbcConnection.TabIndex = ((int)(resources.GetObject("odbcConnection.TabIndex")));
			this.odbcConnection.Text = resources.GetString("odbcConnection.Text");
			this.odbcConnection.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("odbcConnection.TextAlign")));
			this.odbcConnection.Visible = ((bool)(resources.GetObject("odbcConnection.Visible")));
			this.odbcConnection.WordWrap = ((bool)(resources.GetObject("odbcConnection.WordWrap")));
			this.odbcConnection.GotFocus += new System.EventHandler(this.OnGotFocus);
			this.odbcConnection.LostFocus += new System.EventHandler(this.OnLostFocus);
			// 
			// oleQueryLabel
			// 
			this.oleQueryLabel.AccessibleDescription = ((string)(resources.GetObject("oleQueryLabel.AccessibleDescription")));
			this.oleQueryLabel.AccessibleName = ((string)(resources.GetObject("oleQueryLabel.AccessibleName")));
			this.oleQueryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("oleQueryLabel.Anchor")));
			this.oleQueryLabel.AutoSize = ((bool)(resources.GetObject("oleQueryLabel.AutoSize")));
			this.oleQueryLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("oleQueryLabel.Dock")));
			this.oleQueryLabel.Enabled = ((bool)(resources.GetObject("oleQueryLabel.Enabled")));
			this.oleQueryLabel.Font = ((System.Drawing.Font)(resources.GetObject("oleQueryLabel.Font")));
			this.oleQueryLabel.Image = ((System.Drawing.Image)(resources.GetObject("oleQueryLabel.Image")));
			this.oleQueryLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("oleQueryLabel.ImageAlign")));
			this.oleQueryLabel.ImageIndex = ((int)(resources.GetObject("oleQueryLabel.ImageIndex")));
			this.oleQueryLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("oleQueryLabel.ImeMode")));
			this.oleQueryLabel.Location = ((System.Drawing.Point)(resources.GetObject("oleQueryLabel.Location")));
			this.oleQueryLabel.Name = "oleQueryLabel";
			this.oleQueryLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oleQueryLabel.RightToLeft")));
			this.oleQueryLabel.Size = ((System.Drawing.Size)(resources.GetObject("oleQueryLabel.Size")));
			this.oleQueryLabel.TabIndex = ((int)(resources.GetObject("oleQueryLabel.TabIndex")));
			this.oleQueryLabel.Text = resources.GetString("oleQueryLabel.Text");
			this.oleQueryLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("oleQueryLabel.TextAlign")));
			this.oleQueryLabel.Visible = ((bool)(resources.GetObject("oleQueryLabel.Visible")));
			// 
			// odbcQueryLabel
			// 
			this.odbcQueryLabel.AccessibleDescription = ((string)(resources.GetObject("odbcQueryLabel.AccessibleDescription")));
			this.odbcQueryLabel.AccessibleName = ((string)(resources.GetObject("odbcQueryLabel.AccessibleName")));
			this.odbcQueryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("odbcQueryLabel.Anchor")));
			this.odbcQueryLabel.AutoSize = ((bool)(resources.GetObject("odbcQueryLabel.AutoSize")));
			this.odbcQueryLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("odbcQueryLabel.Dock")));
			this.odbcQueryLabel.Enabled = ((bool)(resources.GetObject("odbcQueryLabel.Enabled")));
			this.odbcQueryLabel.Font = ((System.Drawing.Font)(resources.GetObject("odbcQueryLabel.Font")));
			this.odbcQueryLabel.Image = ((System.Drawing.Image)(resources.GetObject("odbcQueryLabel.Image")));
			this.odbcQueryLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("odbcQueryLabel.ImageAlign")));
			this.odbcQueryLabel.ImageIndex = ((int)(resources.GetObject("odbcQueryLabel.ImageIndex")));
			this.odbcQueryLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("odbcQueryLabel.ImeMode")));
			this.odbcQueryLabel.Location = ((System.Drawing.Point)(resources.GetObject("odbcQueryLabel.Location")));
			this.odbcQueryLabel.Name = "odbcQueryLabel";
			this.odbcQueryLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("odbcQueryLabel.RightToLeft")));
			this.odbcQueryLabel.Size = ((System.Drawing.Size)(resources.GetObject("odbcQueryLabel.Size")));
			this.odbcQueryLabel.TabIndex = ((int)(resources.GetObject("odbcQueryLabel.TabIndex")));
			this.odbcQueryLabel.Text = resources.GetString("odbcQueryLabel.Text");
			this.odbcQueryLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("odbcQueryLabel.TextAlign")));
			this.odbcQueryLabel.Visible = ((bool)(resources.GetObject("odbcQueryLabel.Visible")));
			// 
			// oleQuery
			// 
			this.oleQuery.AccessibleDescription = ((string)(resources.GetObject("oleQuery.AccessibleDescription")));
			this.oleQuery.AccessibleName = ((string)(resources.GetObject("oleQuery.AccessibleName")));
			this.oleQuery.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("oleQuery.Anchor")));
			this.oleQuery.AutoSize = ((bool)(resources.GetObject("oleQuery.AutoSize")));
			this.oleQuery.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("oleQuery.BackgroundImage")));
			this.oleQuery.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("oleQuery.Dock")));
			this.oleQuery.Enabled = ((bool)(resources.GetObject("oleQuery.Enabled")));
			this.oleQuery.Font = ((System.Drawing.Font)(resources.GetObject("oleQuery.Font")));
			this.oleQuery.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("oleQuery.ImeMode")));
			this.oleQuery.Location = ((System.Drawing.Point)(resources.GetObject("oleQuery.Location")));
			this.oleQuery.MaxLength = ((int)(resources.GetObject("oleQuery.MaxLength")));
			this.oleQuery.Multiline = ((bool)(resources.GetObject("oleQuery.Multiline")));
			this.oleQuery.Name = "oleQuery";
			this.oleQuery.PasswordChar = ((char)(resources.GetObject("oleQuery.PasswordChar")));
			this.oleQuery.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oleQuery.RightToLeft")));
			this.oleQuery.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("oleQuery.ScrollBars")));
			this.oleQuery.Size = ((System.Drawing.Size)(resources.GetObject("oleQuery.Size")));
			this.oleQuery.TabIndex = ((int)(resources.GetObject("oleQuery.TabIndex")));
			this.oleQuery.Text = resources.GetString("oleQuery.Text");
			this.oleQuery.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("oleQuery.TextAlign")));
			this.oleQuery.Visible = ((bool)(resources.GetObject("oleQuery.Visible")));
			this.oleQuery.WordWrap = ((bool)(resources.GetObject("oleQuery.WordWrap")));
			this.oleQuery.GotFocus += new System.EventHandler(this.OnGotFocus);
			this.oleQuery.LostFocus += new System.EventHandler(this.OnLostFocus);
			// 
			// odbcQuery
			// 
			this.odbcQuery.AccessibleDescription = ((string)(resources.GetObject("odbcQuery.AccessibleDescription")));
			this.odbcQuery.AccessibleName = ((string)(resources.GetObject("odbcQuery.AccessibleName")));
			this.odbcQuery.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("odbcQuery.Anchor")));
			this.odbcQuery.AutoSize = ((bool)(resources.GetObject("odbcQuery.AutoSize")));
			this.odbcQuery.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("odbcQuery.BackgroundImage")));
			this.odbcQuery.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("odbcQuery.Dock")));
			this.odbcQuery.Enabled = ((bool)(resources.GetObject("odbcQuery.Enabled")));
			this.odbcQuery.Font = ((System.Drawing.Font)(resources.GetObject("odbcQuery.Font")));
			this.odbcQuery.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("odbcQuery.ImeMode")));
			this.odbcQuery.Location = ((System.Drawing.Point)(resources.GetObject("odbcQuery.Location")));
			this.odbcQuery.MaxLength = ((int)(resources.GetObject("odbcQuery.MaxLength")));
			this.odbcQuery.Multiline = ((bool)(resources.GetObject("odbcQuery.Multiline")));
			this.odbcQuery.Name = "odbcQuery";
			this.odbcQuery.PasswordChar = ((char)(resources.GetObject("odbcQuery.PasswordChar")));
			this.odbcQuery.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("odbcQuery.RightToLeft")));
			this.odbcQuery.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("odbcQuery.ScrollBars")));
			this.odbcQuery.Size = ((System.Drawing.Size)(resources.GetObject("odbcQuery.Size")));
			this.odbcQuery.TabIndex = ((int)(resources.GetObject("odbcQuery.TabIndex")));
			this.odbcQuery.Text = resources.GetString("odbcQuery.Text");
			this.odbcQuery.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("odbcQuery.TextAlign")));
			this.odbcQuery.Visible = ((bool)(resources.GetObject("odbcQuery.Visible")));
			this.odbcQuery.WordWrap = ((bool)(resources.GetObject("odbcQuery.WordWrap")));
			this.odbcQuery.GotFocus += new System.EventHandler(this.OnGotFocus);
			this.odbcQuery.LostFocus += new System.EventHandler(this.OnLostFocus);
			// 
			// btnOleBuildConnection
			// 
			this.btnOleBuildConnection.AccessibleDescription = ((string)(resources.GetObject("btnOleBuildConnection.AccessibleDescription")));
			this.btnOleBuildConnection.AccessibleName = ((string)(resources.GetObject("btnOleBuildConnection.AccessibleName")));
			this.btnOleBuildConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnOleBuildConnection.Anchor")));
			this.btnOleBuildConnection.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOleBuildConnection.BackgroundImage")));
			this.btnOleBuildConnection.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnOleBuildConnection.Dock")));
			this.btnOleBuildConnection.Enabled = ((bool)(resources.GetObject("btnOleBuildConnection.Enabled")));
			this.btnOleBuildConnection.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnOleBuildConnection.FlatStyle")));
			this.btnOleBuildConnection.Font = ((System.Drawing.Font)(resources.GetObject("btnOleBuildConnection.Font")));
			this.btnOleBuildConnection.Image = ((System.Drawing.Image)(resources.GetObject("btnOleBuildConnection.Image")));
			this.btnOleBuildConnection.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnOleBuildConnection.ImageAlign")));
			this.btnOleBuildConnection.ImageIndex = ((int)(resources.GetObject("btnOleBuildConnection.ImageIndex")));
			this.btnOleBuildConnection.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnOleBuildConnection.ImeMode")));
			this.btnOleBuildConnection.Location = ((System.Drawing.Point)(resources.GetObject("btnOleBuildConnection.Location")));
			this.btnOleBuildConnection.Name = "btnOleBuildConnection";
			this.btnOleBuildConnection.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnOleBuildConnection.RightToLeft")));
			this.btnOleBuildConnection.Size = ((System.Drawing.Size)(resources.GetObject("btnOleBuildConnection.Size")));
			this.btnOleBuildConnection.TabIndex = ((int)(resources.GetObject("btnOleBuildConnection.TabIndex")));
			this.btnOleBuildConnection.Text = resources.GetString("btnOleBuildConnection.Text");
			this.btnOleBuildConnection.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnOleBuildConnection.TextAlign")));
			this.btnOleBuildConnection.Visible = ((bool)(resources.GetObject("btnOleBuildConnection.Visible")));
			this.btnOleBuildConnection.Click += new System.EventHandler(this.btnOleBuildConnection_Click);
			// 
			// btnOdbcBuildConnection
			// 
			this.btnOdbcBuildConnection.AccessibleDescription = ((string)(resources.GetObject("btnOdbcBuildConnection.AccessibleDescription")));
			this.btnOdbcBuildConnection.AccessibleName = ((string)(resources.GetObject("btnOdbcBuildConnection.AccessibleName")));
			this.btnOdbcBuildConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnOdbcBuildConnection.Anchor")));
			this.btnOdbcBuildConnection.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOdbcBuildConnection.BackgroundImage")));
			this.btnOdbcBuildConnection.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnOdbcBuildConnection.Dock")));
			this.btnOdbcBuildConnection.Enabled = ((bool)(resources.GetObject("btnOdbcBuildConnection.Enabled")));
			this.btnOdbcBuildConnection.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnOdbcBuildConnection.FlatStyle")));
			this.btnOdbcBuildConnection.Font = ((System.Drawing.Font)(resources.GetObject("btnOdbcBuildConnection.Font")));
			this.btnOdbcBuildConnection.Image = ((System.Drawing.Image)(resources.GetObject("btnOdbcBuildConnection.Image")));
			this.btnOdbcBuildConnection.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnOdbcBuildConnection.ImageAlign")));
			this.btnOdbcBuildConnection.ImageIndex = ((int)(resources.GetObject("btnOdbcBuildConnection.ImageIndex")));
			this.btnOdbcBuildConnection.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnOdbcBuildConnection.ImeMode")));
			this.btnOdbcBuildConnection.Location = ((System.Drawing.Point)(resources.GetObject("btnOdbcBuildConnection.Location")));
			this.btnOdbcBuildConnection.Name = "btnOdbcBuildConnection";
			this.btnOdbcBuildConnection.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnOdbcBuildConnection.RightToLeft")));
			this.btnOdbcBuildConnection.Size = ((System.Drawing.Size)(resources.GetObject("btnOdbcBuildConnection.Size")));
			this.btnOdbcBuildConnection.TabIndex = ((int)(resources.GetObject("btnOdbcBuildConnection.TabIndex")));
			this.btnOdbcBuildConnection.Text = resources.GetString("btnOdbcBuildConnection.Text");
			this.btnOdbcBuildConnection.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnOdbcBuildConnection.TextAlign")));
			this.btnOdbcBuildConnection.Visible = ((bool)(resources.GetObject("btnOdbcBuildConnection.Visible")));
			this.btnOdbcBuildConnection.Click += new System.EventHandler(this.btnOdbcBuildConnection_Click);
			// 
			// sqlPage
			// 
			this.sqlPage.AccessibleDescription = ((string)(resources.GetObject("sqlPage.AccessibleDescription")));
			this.sqlPage.AccessibleName = ((string)(resources.GetObject("sqlPage.AccessibleName")));
			this.sqlPage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("sqlPage.Anchor")));
			this.sqlPage.AutoScroll = ((bool)(resources.GetObject("sqlPage.AutoScroll")));
			this.sqlPage.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("sqlPage.AutoScrollMargin")));
			this.sqlPage.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("sqlPage.AutoScrollMinSize")));
			this.sqlPage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("sqlPage.BackgroundImage")));
			this.sqlPage.Controls.Add(this.sqlTimeout);
			this.sqlPage.Controls.Add(this.sqlTimeoutLabel);
			this.sqlPage.Controls.Add(this.sqlConnectionLabel);
			this.sqlPage.Controls.Add(this.sqlConnection);
			this.sqlPage.Controls.Add(this.sqlQueryLabel);
			this.sqlPage.Controls.Add(this.sqlQuery);
			this.sqlPage.Controls.Add(this.btnSqlBuildConnection);
			this.sqlPage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("sqlPage.Dock")));
			this.sqlPage.Enabled = ((bool)(resources.GetObject("sqlPage.Enabled")));
			this.sqlPage.Font = ((System.Drawing.Font)(resources.GetObject("sqlPage.Font")));
			this.sqlPage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("sqlPage.ImeMode")));
			this.sqlPage.Location = ((System.Drawing.Point)(resources.GetObject("sqlPage.Location")));
			this.sqlPage.Name = "sqlPage";
			this.sqlPage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("sqlPage.RightToLeft")));
			this.sqlPage.Size = ((System.Drawing.Size)(resources.GetObject("sqlPage.Size")));
			this.sqlPage.TabIndex = ((int)(resources.GetObject("sqlPage.TabIndex")));
			this.sqlPage.Text = resources.GetString("sqlPage.Text");
			this.sqlPage.Visible = ((bool)(resources.GetObject("sqlPage.Visible")));
			// 
			// sqlTimeout
			// 
			this.sqlTimeout.AccessibleDescription = ((string)(resources.GetObject("sqlTimeout.AccessibleDescription")));
			this.sqlTimeout.AccessibleName = ((string)(resources.GetObject("sqlTimeout.AccessibleName")));
			this.sqlTimeout.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("sqlTimeout.Anchor")));
			this.sqlTimeout.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("sqlTimeout.Dock")));
			this.sqlTimeout.Enabled = ((bool)(resources.GetObject("sqlTimeout.Enabled")));
			this.sqlTimeout.Font = ((System.Drawing.Font)(resources.GetObject("sqlTimeout.Font")));
			this.sqlTimeout.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("sqlTimeout.ImeMode")));
			this.sqlTimeout.Location = ((System.Drawing.Point)(resources.GetObject("sqlTimeout.Location")));
			this.sqlTimeout.Name = "sqlTimeout";
			this.sqlTimeout.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("sqlTimeout.RightToLeft")));
			this.sqlTimeout.Size = ((System.Drawing.Size)(resources.GetObject("sqlTimeout.Size")));
			this.sqlTimeout.TabIndex = ((int)(resources.GetObject("sqlTimeout.TabIndex")));
			this.sqlTimeout.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("sqlTimeout.TextAlign")));
			this.sqlTimeout.ThousandsSeparator = ((bool)(resources.GetObject("sqlTimeout.ThousandsSeparator")));
			this.sqlTimeout.UpDownAlign = ((System.Windows.Forms.LeftRightAlignment)(resources.GetObject("sqlTimeout.UpDownAlign")));
			this.sqlTimeout.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
			this.sqlTimeout.Visible = ((bool)(resources.GetObject("sqlTimeout.Visible")));
			// 
			// sqlTimeoutLabel
			// 
			this.sqlTimeoutLabel.AccessibleDescription = ((string)(resources.GetObject("sqlTimeoutLabel.AccessibleDescription")));
			this.sqlTimeoutLabel.AccessibleName = ((string)(resources.GetObject("sqlTimeoutLabel.AccessibleName")));
			this.sqlTimeoutLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("sqlTimeoutLabel.Anchor")));
			this.sqlTimeoutLabel.AutoSize = ((bool)(resources.GetObject("sqlTimeoutLabel.AutoSize")));
			this.sqlTimeoutLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("sqlTimeoutLabel.Dock")));
			this.sqlTimeoutLabel.Enabled = ((bool)(resources.GetObject("sqlTimeoutLabel.Enabled")));
			this.sqlTimeoutLabel.Font = ((System.Drawing.Font)(resources.GetObject("sqlTimeoutLabel.Font")));
			this.sqlTimeoutLabel.Image = ((System.Drawing.Image)(resources.GetObject("sqlTimeoutLabel.Image")));
			this.sqlTimeoutLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("sqlTimeoutLabel.ImageAlign")));
			this.sqlTimeoutLabel.ImageIndex = ((int)(resources.GetObject("sqlTimeoutLabel.ImageIndex")));
			this.sqlTimeoutLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("sqlTimeoutLabel.ImeMode")));
			this.sqlTimeoutLabel.Location = ((System.Drawing.Point)(resources.GetObject("sqlTimeoutLabel.Location")));
			this.sqlTimeoutLabel.Name = "sqlTimeoutLabel";
			this.sqlTimeoutLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("sqlTimeoutLabel.RightToLeft")));
			this.sqlTimeoutLabel.Size = ((System.Drawing.Size)(resources.GetObject("sqlTimeoutLabel.Size")));
			this.sqlTimeoutLabel.TabIndex = ((int)(resources.GetObject("sqlTimeoutLabel.TabIndex")));
			this.sqlTimeoutLabel.Text = resources.GetString("sqlTimeoutLabel.Text");
			this.sqlTimeoutLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("sqlTimeoutLabel.TextAlign")));
			this.sqlTimeoutLabel.Visible = ((bool)(resources.GetObject("sqlTimeoutLabel.Visible")));
			// 
			// sqlConnectionLabel
			// 
			this.sqlConnectionLabel.AccessibleDescription = ((string)(resources.GetObject("sqlConnectionLabel.AccessibleDescription")));
			this.sqlConnectionLabel.AccessibleName = ((string)(resources.GetObject("sqlConnectionLabel.AccessibleName")));
			this.sqlConnectionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("sqlConnectionLabel.Anchor")));
			this.sqlConnectionLabel.AutoSize = ((bool)(resources.GetObject("sqlConnectionLabel.AutoSize")));
			this.sqlConnectionLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("sqlConnectionLabel.Dock")));
			this.sqlConnectionLabel.Enabled = ((bool)(resources.GetObject("sqlConnectionLabel.Enabled")));
			this.sqlConnectionLabel.Font = ((System.Drawing.Font)(resources.GetObject("sqlConnectionLabel.Font")));
			this.sqlConnectionLabel.Image = ((System.Drawing.Image)(resources.GetObject("sqlConnectionLabel.Image")));
			this.sqlConnectionLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("sqlConnectionLabel.ImageAlign")));
			this.sqlConnectionLabel.ImageIndex = ((int)(resources.GetObject("sqlConnectionLabel.ImageIndex")));
			this.sqlConnectionLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("sqlConnectionLabel.ImeMode")));
			this.sqlConnectionLabel.Location = ((System.Drawing.Point)(resources.GetObject("sqlConnectionLabel.Location")));
			this.sqlConnectionLabel.Name = "sqlConnectionLabel";
			this.sqlConnectionLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("sqlConnectionLabel.RightToLeft")));
			this.sqlConnectionLabel.Size = ((System.Drawing.Size)(resources.GetObject("sqlConnectionLabel.Size")));
			this.sqlConnectionLabel.TabIndex = ((int)(resources.GetObject("sqlConnectionLabel.TabIndex")));
			this.sqlConnectionLabel.Text = resources.GetString("sqlConnectionLabel.Text");
			this.sqlConnectionLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("sqlConnectionLabel.TextAlign")));
			this.sqlConnectionLabel.Visible = ((bool)(resources.GetObject("sqlConnectionLabel.Visible")));
			// 
			// sqlConnection
			// 
			this.sqlConnection.AccessibleDescription = ((string)(resources.GetObject("sqlConnection.AccessibleDescription")));
			this.sqlConnection.AccessibleName = ((string)(resources.GetObject("sqlConnection.AccessibleName")));
			this.sqlConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("sqlConnection.Anchor")));
			this.sqlConnection.AutoSize = ((bool)(resources.GetObject("sqlConnection.AutoSize")));
			this.sqlConnection.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("sqlConnection.BackgroundImage")));
			this.sqlConnection.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("sqlConnection.Dock")));
			this.sqlConnection.Enabled = ((bool)(resources.GetObject("sqlConnection.Enabled")));
			this.sqlConnection.Font = ((System.Drawing.Font)(resources.GetObject("sqlConnection.Font")));
			this.sqlConnection.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("sqlConnection.ImeMode")));
			this.sqlConnection.Location = ((System.Drawing.Point)(resources.GetObject("sqlConnection.Location")));
			this.sqlConnection.MaxLength = ((int)(resources.GetObject("sqlConnection.MaxLength")));
			this.sqlConnection.Multiline = ((bool)(resources.GetObject("sqlConnection.Multiline")));
			this.sqlConnection.Name = "sqlConnection";
			this.sqlConnection.PasswordChar = ((char)(resources.GetObject("sqlConnection.PasswordChar")));
			this.sqlConnection.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("sqlConnection.RightToLeft")));
			this.sqlConnection.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("sqlConnection.ScrollBars")));
			this.sqlConnection.Size = ((System.Drawing.Size)(resources.GetObject("sqlConnection.Size")));
			this.sqlConnection.TabIndex = ((int)(resources.GetObject("sqlConnection.TabIndex")));
			this.sqlConnection.Text = resources.GetString("sqlConnection.Text");
			this.sqlConnection.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("sqlConnection.TextAlign")));
			this.sqlConnection.Visible = ((bool)(resources.GetObject("sqlConnection.Visible")));
			this.sqlConnection.WordWrap = ((bool)(resources.GetObject("sqlConnection.WordWrap")));
			this.sqlConnection.GotFocus += new System.EventHandler(this.OnGotFocus);
			this.sqlConnection.LostFocus += new System.EventHandler(this.OnLostFocus);
			// 
			// sqlQueryLabel
			// 
			this.sqlQueryLabel.AccessibleDescription = ((string)(resources.GetObject("sqlQueryLabel.AccessibleDescription")));
			this.sqlQueryLabel.AccessibleName = ((string)(resources.GetObject("sqlQueryLabel.AccessibleName")));
			this.sqlQueryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("sqlQueryLabel.Anchor")));
			this.sqlQueryLabel.AutoSize = ((bool)(resources.GetObject("sqlQueryLabel.AutoSize")));
			this.sqlQueryLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("sqlQueryLabel.Dock")));
			this.sqlQueryLabel.Enabled = ((bool)(resources.GetObject("sqlQueryLabel.Enabled")));
			this.sqlQueryLabel.Font = ((System.Drawing.Font)(resources.GetObject("sqlQueryLabel.Font")));
			this.sqlQueryLabel.Image = ((System.Drawing.Image)(resources.GetObject("sqlQueryLabel.Image")));
			this.sqlQueryLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("sqlQueryLabel.ImageAlign")));
			this.sqlQueryLabel.ImageIndex = ((int)(resources.GetObject("sqlQueryLabel.ImageIndex")));
			this.sqlQueryLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("sqlQueryLabel.ImeMode")));
			this.sqlQueryLabel.Location = ((System.Drawing.Point)(resources.GetObject("sqlQueryLabel.Location")));
			this.sqlQueryLabel.Name = "sqlQueryLabel";
			this.sqlQueryLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("sqlQueryLabel.RightToLeft")));
			this.sqlQueryLabel.Size = ((System.Drawing.Size)(resources.GetObject("sqlQueryLabel.Size")));
			this.sqlQueryLabel.TabIndex = ((int)(resources.GetObject("sqlQueryLabel.TabIndex")));
			this.sqlQueryLabel.Text = resources.GetString("sqlQueryLabel.Text");
			this.sqlQueryLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("sqlQueryLabel.TextAlign")));
			this.sqlQueryLabel.Visible = ((bool)(resources.GetObject("sqlQueryLabel.Visible")));
			// 
			// sqlQuery
			// 
			this.sqlQuery.AccessibleDescription = ((string)(resources.GetObject("sqlQuery.AccessibleDescription")));
			this.sqlQuery.AccessibleName = ((string)(resources.GetObject("sqlQuery.AccessibleName")));
			this.sqlQuery.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("sqlQuery.Anchor")));
			this.sqlQuery.AutoSize = ((bool)(resources.GetObject("sqlQuery.AutoSize")));
			this.sqlQuery.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("sqlQuery.BackgroundImage")));
			this.sqlQuery.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("sqlQuery.Dock")));
			this.sqlQuery.Enabled = ((bool)(resources.GetObject("sqlQuery.Enabled")));
			this.sqlQuery.Font = ((System.Drawing.Font)(resources.GetObject("sqlQuery.Font")));
			this.sqlQuery.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("sqlQuery.ImeMode")));
			this.sqlQuery.Location = ((System.Drawing.Point)(resources.GetObject("sqlQuery.Location")));
			this.sqlQuery.MaxLength = ((int)(resources.GetObject("sqlQuery.MaxLength")));
			this.sqlQuery.Multiline = ((bool)(resources.GetObject("sqlQuery.Multiline")));
			this.sqlQuery.Name = "sqlQuery";
			this.sqlQuery.PasswordChar = ((char)(resources.GetObject("sqlQuery.PasswordChar")));
			this.sqlQuery.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("sqlQuery.RightToLeft")));
			this.sqlQuery.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("sqlQuery.ScrollBars")));
			this.sqlQuery.Size = ((System.Drawing.Size)(resources.GetObject("sqlQuery.Size")));
			this.sqlQuery.TabIndex = ((int)(resources.GetObject("sqlQuery.TabIndex")));
			this.sqlQuery.Text = resources.GetString("sqlQuery.Text");
			this.sqlQuery.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("sqlQuery.TextAlign")));
			this.sqlQuery.Visible = ((bool)(resources.GetObject("sqlQuery.Visible")));
			this.sqlQuery.WordWrap = ((bool)(resources.GetObject("sqlQuery.WordWrap")));
			this.sqlQuery.GotFocus += new System.EventHandler(this.OnGotFocus);
			this.sqlQuery.LostFocus += new System.EventHandler(this.OnLostFocus);
			// 
			// btnSqlBuildConnection
			// 
			this.btnSqlBuildConnection.AccessibleDescription = ((string)(resources.GetObject("btnSqlBuildConnection.AccessibleDescription")));
			this.btnSqlBuildConnection.AccessibleName = ((string)(resources.GetObject("btnSqlBuildConnection.AccessibleName")));
			this.btnSqlBuildConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnSqlBuildConnection.Anchor")));
			this.btnSqlBuildConnection.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSqlBuildConnection.BackgroundImage")));
			this.btnSqlBuildConnection.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnSqlBuildConnection.Dock")));
			this.btnSqlBuildConnection.Enabled = ((bool)(resources.GetObject("btnSqlBuildConnection.Enabled")));
			this.btnSqlBuildConnection.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnSqlBuildConnection.FlatStyle")));
			this.btnSqlBuildConnection.Font = ((System.Drawing.Font)(resources.GetObject("btnSqlBuildConnection.Font")));
			this.btnSqlBuildConnection.Image = ((System.Drawing.Image)(resources.GetObject("btnSqlBuildConnection.Image")));
			this.btnSqlBuildConnection.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnSqlBuildConnection.ImageAlign")));
			this.btnSqlBuildConnection.ImageIndex = ((int)(resources.GetObject("btnSqlBuildConnection.ImageIndex")));
			this.btnSqlBuildConnection.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnSqlBuildConnection.ImeMode")));
			this.btnSqlBuildConnection.Location = ((System.Drawing.Point)(resources.GetObject("btnSqlBuildConnection.Location")));
			this.btnSqlBuildConnection.Name = "btnSqlBuildConnection";
			this.btnSqlBuildConnection.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnSqlBuildConnection.RightToLeft")));
			this.btnSqlBuildConnection.Size = ((System.Drawing.Size)(resources.GetObject("btnSqlBuildConnection.Size")));
			this.btnSqlBuildConnection.TabIndex = ((int)(resources.GetObject("btnSqlBuildConnection.TabIndex")));
			this.btnSqlBuildConnection.Text = resources.GetString("btnSqlBuildConnection.Text");
			this.btnSqlBuildConnection.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnSqlBuildConnection.TextAlign")));
			this.btnSqlBuildConnection.Visible = ((bool)(resources.GetObject("btnSqlBuildConnection.Visible")));
			this.btnSqlBuildConnection.Click += new System.EventHandler(this.btnSqlBuildConnection_Click);
			// 
			// xmlPage
			// 
			this.xmlPage.AccessibleDescription = ((string)(resources.GetObject("xmlPage.AccessibleDescription")));
			this.xmlPage.AccessibleName = ((string)(resources.GetObject("xmlPage.AccessibleName")));
			this.xmlPage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("xmlPage.Anchor")));
			this.xmlPage.AutoScroll = ((bool)(resources.GetObject("xmlPage.AutoScroll")));
			this.xmlPage.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("xmlPage.AutoScrollMargin")));
			this.xmlPage.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("xmlPage.AutoScrollMinSize")));
			this.xmlPage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("xmlPage.BackgroundImage")));
			this.xmlPage.Controls.Add(this.xmlRecordsetLabel);
			this.xmlPage.Controls.Add(this.xmlRecordsetPattern);
			this.xmlPage.Controls.Add(this.xmlFileLabel);
			this.xmlPage.Controls.Add(this.xmlFileURL);
			this.xmlPage.Controls.Add(this.btnSelectXMLFile);
			this.xmlPage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("xmlPage.Dock")));
			this.xmlPage.Enabled = ((bool)(resources.GetObject("xmlPage.Enabled")));
			this.xmlPage.Font = ((System.Drawing.Font)(resources.GetObject("xmlPage.Font")));
			this.xmlPage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("xmlPage.ImeMode")));
			this.xmlPage.Location = ((System.Drawing.Point)(resources.GetObject("xmlPage.Location")));
			this.xmlPage.Name = "xmlPage";
			this.xmlPage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("xmlPage.RightToLeft")));
			this.xmlPage.Size = ((System.Drawing.Size)(resources.GetObject("xmlPage.Size")));
			this.xmlPage.TabIndex = ((int)(resources.GetObject("xmlPage.TabIndex")));
			this.xmlPage.Text = resources.GetString("xmlPage.Text");
			this.xmlPage.Visible = ((bool)(resources.GetObject("xmlPage.Visible")));
			// 
			// xmlRecordsetLabel
			// 
			this.xmlRecordsetLabel.AccessibleDescription = ((string)(resources.GetObject("xmlRecordsetLabel.AccessibleDescription")));
			this.xmlRecordsetLabel.AccessibleName = ((string)(resources.GetObject("xmlRecordsetLabel.AccessibleName")));
			this.xmlRecordsetLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("xmlRecordsetLabel.Anchor")));
			this.xmlRecordsetLabel.AutoSize = ((bool)(resources.GetObject("xmlRecordsetLabel.AutoSize")));
			this.xmlRecordsetLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("xmlRecordsetLabel.Dock")));
			this.xmlRecordsetLabel.Enabled = ((bool)(resources.GetObject("xmlRecordsetLabel.Enabled")));
			this.xmlRecordsetLabel.Font = ((System.Drawing.Font)(resources.GetObject("xmlRecordsetLabel.Font")));
			this.xmlRecordsetLabel.Image = ((System.Drawing.Image)(resources.GetObject("xmlRecordsetLabel.Image")));
			this.xmlRecordsetLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("xmlRecordsetLabel.ImageAlign")));
			this.xmlRecordsetLabel.ImageIndex = ((int)(resources.GetObject("xmlRecordsetLabel.ImageIndex")));
			this.xmlRecordsetLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("xmlRecordsetLabel.ImeMode")));
			this.xmlRecordsetLabel.Location = ((System.Drawing.Point)(resources.GetObject("xmlRecordsetLabel.Location")));
			this.xmlRecordsetLabel.Name = "xmlRecordsetLabel";
			this.xmlRecordsetLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("xmlRecordsetLabel.RightToLeft")));
			this.xmlRecordsetLabel.Size = ((System.Drawing.Size)(resources.GetObject("xmlRecordsetLabel.Size")));
			this.xmlRecordsetLabel.TabIndex = ((int)(resources.GetObject("xmlRecordsetLabel.TabIndex")));
			this.xmlRecordsetLabel.Text = resources.GetString("xmlRecordsetLabel.Text");
			this.xmlRecordsetLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("xmlRecordsetLabel.TextAlign")));
			this.xmlRecordsetLabel.Visible = ((bool)(resources.GetObject("xmlRecordsetLabel.Visible")));
			// 
			// xmlRecordsetPattern
			// 
			this.xmlRecordsetPattern.AccessibleDescription = ((string)(resources.GetObject("xmlRecordsetPattern.AccessibleDescription")));
			this.xmlRecordsetPattern.AccessibleName = ((string)(resources.GetObject("xmlRecordsetPattern.AccessibleName")));
			this.xmlRecordsetPattern.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("xmlRecordsetPattern.Anchor")));
			this.xmlRecordsetPattern.AutoSize = ((bool)(resources.GetObject("xmlRecordsetPattern.AutoSize")));
			this.xmlRecordsetPattern.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("xmlRecordsetPattern.BackgroundImage")));
			this.xmlRecordsetPattern.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("xmlRecordsetPattern.Dock")));
			this.xmlRecordsetPattern.Enabled = ((bool)(resources.GetObject("xmlRecordsetPattern.Enabled")));
			this.xmlRecordsetPattern.Font = ((System.Drawing.Font)(resources.GetObject("xmlRecordsetPattern.Font")));
			this.xmlRecordsetPattern.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("xmlRecordsetPattern.ImeMode")));
			this.xmlRecordsetPattern.Location = ((System.Drawing.Point)(resources.GetObject("xmlRecordsetPattern.Location")));
			this.xmlRecordsetPattern.MaxLength = ((int)(resources.GetObject("xmlRecordsetPattern.MaxLength")));
			this.xmlRecordsetPattern.Multiline = ((bool)(resources.GetObject("xmlRecordsetPattern.Multiline")));
			this.xmlRecordsetPattern.Name = "xmlRecordsetPattern";
			this.xmlRecordsetPattern.PasswordChar = ((char)(resources.GetObject("xmlRecordsetPattern.PasswordChar")));
			this.xmlRecordsetPattern.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("xmlRecordsetPattern.RightToLeft")));
			this.xmlRecordsetPattern.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("xmlRecordsetPattern.ScrollBars")));
			this.xmlRecordsetPattern.Size = ((System.Drawing.Size)(resources.GetObject("xmlRecordsetPattern.Size")));
			this.xmlRecordsetPattern.TabIndex = ((int)(resources.GetObject("xmlRecordsetPattern.TabIndex")));
			this.xmlRecordsetPattern.Text = resources.GetString("xmlRecordsetPattern.Text");
			this.xmlRecordsetPattern.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("xmlRecordsetPattern.TextAlign")));
			this.xmlRecordsetPattern.Visible = ((bool)(resources.GetObject("xmlRecordsetPattern.Visible")));
			this.xmlRecordsetPattern.WordWrap = ((bool)(resources.GetObject("xmlRecordsetPattern.WordWrap")));
			// 
			// xmlFileLabel
			// 
			this.xmlFileLabel.AccessibleDescription = ((string)(resources.GetObject("xmlFileLabel.AccessibleDescription")));
			this.xmlFileLabel.AccessibleName = ((string)(resources.GetObject("xmlFileLabel.AccessibleName")));
			this.xmlFileLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("xmlFileLabel.Anchor")));
			this.xmlFileLabel.AutoSize = ((bool)(resources.GetObject("xmlFileLabel.AutoSize")));
			this.xmlFileLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("xmlFileLabel.Dock")));
			this.xmlFileLabel.Enabled = ((bool)(resources.GetObject("xmlFileLabel.Enabled")));
			this.xmlFileLabel.Font = ((System.Drawing.Font)(resources.GetObject("xmlFileLabel.Font")));
			this.xmlFileLabel.Image = ((System.Drawing.Image)(resources.GetObject("xmlFileLabel.Image")));
			this.xmlFileLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("xmlFileLabel.ImageAlign")));
			this.xmlFileLabel.ImageIndex = ((int)(resources.GetObject("xmlFileLabel.ImageIndex")));
			this.xmlFileLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("xmlFileLabel.ImeMode")));
			this.xmlFileLabel.Location = ((System.Drawing.Point)(resources.GetObject("xmlFileLabel.Location")));
			this.xmlFileLabel.Name = "xmlFileLabel";
			this.xmlFileLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("xmlFileLabel.RightToLeft")));
			this.xmlFileLabel.Size = ((System.Drawing.Size)(resources.GetObject("xmlFileLabel.Size")));
			this.xmlFileLabel.TabIndex = ((int)(resources.GetObject("xmlFileLabel.TabIndex")));
			this.xmlFileLabel.Text = resources.GetString("xmlFileLabel.Text");
			this.xmlFileLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("xmlFileLabel.TextAlign")));
			this.xmlFileLabel.Visible = ((bool)(resources.GetObject("xmlFileLabel.Visible")));
			// 
			// xmlFileURL
			// 
			this.xmlFileURL.AccessibleDescription = ((string)(resources.GetObject("xmlFileURL.AccessibleDescription")));
			this.xmlFileURL.AccessibleName = ((string)(resources.GetObject("xmlFileURL.AccessibleName")));
			this.xmlFileURL.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("xmlFileURL.Anchor")));
			this.xmlFileURL.AutoSize = ((bool)(resources.GetObject("xmlFileURL.AutoSize")));
			this.xmlFileURL.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("xmlFileURL.BackgroundImage")));
			this.xmlFileURL.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("xmlFileURL.Dock")));
			this.xmlFileURL.Enabled = ((bool)(resources.GetObject("xmlFileURL.Enabled")));
			this.xmlFileURL.Font = ((System.Drawing.Font)(resources.GetObject("xmlFileURL.Font")));
			this.xmlFileURL.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("xmlFileURL.ImeMode")));
			this.xmlFileURL.Location = ((System.Drawing.Point)(resources.GetObject("xmlFileURL.Location")));
			this.xmlFileURL.MaxLength = ((int)(resources.GetObject("xmlFileURL.MaxLength")));
			this.xmlFileURL.Multiline = ((bool)(resources.GetObject("xmlFileURL.Multiline")));
			this.xmlFileURL.Name = "xmlFileURL";
			this.xmlFileURL.PasswordChar = ((char)(resources.GetObject("xmlFileURL.PasswordChar")));
			this.xmlFileURL.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("xmlFileURL.RightToLeft")));
			this.xmlFileURL.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("xmlFileURL.ScrollBars")));
			this.xmlFileURL.Size = ((System.Drawing.Size)(resources.GetObject("xmlFileURL.Size")));
			this.xmlFileURL.TabIndex = ((int)(resources.GetObject("xmlFileURL.TabIndex")));
			this.xmlFileURL.Text = resources.GetString("xmlFileURL.Text");
			this.xmlFileURL.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("xmlFileURL.TextAlign")));
			this.xmlFileURL.Visible = ((bool)(resources.GetObject("xmlFileURL.Visible")));
			this.xmlFileURL.WordWrap = ((bool)(resources.GetObject("xmlFileURL.WordWrap")));
			// 
			// btnSelectXMLFile
			// 
			this.btnSelectXMLFile.AccessibleDescription = ((string)(resources.GetObject("btnSelectXMLFile.AccessibleDescription")));
			this.btnSelectXMLFile.AccessibleName = ((string)(resources.GetObject("btnSelectXMLFile.AccessibleName")));
			this.btnSelectXMLFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnSelectXMLFile.Anchor")));
			this.btnSelectXMLFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSelectXMLFile.BackgroundImage")));
			this.btnSelectXMLFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnSelectXMLFile.Dock")));
			this.btnSelectXMLFile.Enabled = ((bool)(resources.GetObject("btnSelectXMLFile.Enabled")));
			this.btnSelectXMLFile.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnSelectXMLFile.FlatStyle")));
			this.btnSelectXMLFile.Font = ((System.Drawing.Font)(resources.GetObject("btnSelectXMLFile.Font")));
			this.btnSelectXMLFile.Image = ((System.Drawing.Image)(resources.GetObject("btnSelectXMLFile.Image")));
			this.btnSelectXMLFile.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnSelectXMLFile.ImageAlign")));
			this.btnSelectXMLFile.ImageIndex = ((int)(resources.GetObject("btnSelectXMLFile.ImageIndex")));
			this.btnSelectXMLFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnSelectXMLFile.ImeMode")));
			this.btnSelectXMLFile.Location = ((System.Drawing.Point)(resources.GetObject("btnSelectXMLFile.Location")));
			this.btnSelectXMLFile.Name = "btnSelectXMLFile";
			this.btnSelectXMLFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnSelectXMLFile.RightToLeft")));
			this.btnSelectXMLFile.Size = ((System.Drawing.Size)(resources.GetObject("btnSelectXMLFile.Size")));
			this.btnSelectXMLFile.TabIndex = ((int)(resources.GetObject("btnSelectXMLFile.TabIndex")));
			this.btnSelectXMLFile.Text = resources.GetString("btnSelectXMLFile.Text");
			this.btnSelectXMLFile.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnSelectXMLFile.TextAlign")));
			this.btnSelectXMLFile.Visible = ((bool)(resources.GetObject("btnSelectXMLFile.Visible")));
			this.btnSelectXMLFile.Click += new System.EventHandler(this.btnSelectXMLFile_Click);
			// 
			// unboundPage
			// 
			this.unboundPage.AccessibleDescription = ((string)(resources.GetObject("unboundPage.AccessibleDescription")));
			this.unboundPage.AccessibleName = ((string)(resources.GetObject("unboundPage.AccessibleName")));
			this.unboundPage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("unboundPage.Anchor")));
			this.unboundPage.AutoScroll = ((bool)(resources.GetObject("unboundPage.AutoScroll")));
			this.unboundPage.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("unboundPage.AutoScrollMargin")));
			this.unboundPage.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("unboundPage.AutoScrollMinSize")));
			this.unboundPage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("unboundPage.BackgroundImage")));
			this.unboundPage.Controls.Add(this.rtbUnbound);
			this.unboundPage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("unboundPage.Dock")));
			this.unboundPage.Enabled = ((bool)(resources.GetObject("unboundPage.Enabled")));
			this.unboundPage.Font = ((System.Drawing.Font)(resources.GetObject("unboundPage.Font")));
			this.unboundPage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("unboundPage.ImeMode")));
			this.unboundPage.Location = ((System.Drawing.Point)(resources.GetObject("unboundPage.Location")));
			this.unboundPage.Name = "unboundPage";
			this.unboundPage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("unboundPage.RightToLeft")));
			this.unboundPage.Size = ((System.Drawing.Size)(resources.GetObject("unboundPage.Size")));
			this.unboundPage.TabIndex = ((int)(resources.GetObject("unboundPage.TabIndex")));
			this.unboundPage.Text = resources.GetString("unboundPage.Text");
			this.unboundPage.Visible = ((bool)(resources.GetObject("unboundPage.Visible")));
			// 
			// unboundDescription
			// 
			this.unboundDescription.AccessibleDescription = ((string)(resources.GetObject("unboundDescription.AccessibleDescription")));
			this.unboundDescription.AccessibleName = ((string)(resources.GetObject("unboundDescription.AccessibleName")));
			this.unboundDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("unboundDescription.Anchor")));
			this.unboundDescription.AutoSize = ((bool)(resources.GetObject("unboundDescription.AutoSize")));
			this.unboundDescription.BackColor = System.Drawing.SystemColors.ControlLight;
			this.unboundDescription.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("unboundDescription.BackgroundImage")));
			this.unboundDescription.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("unboundDescription.Dock")));
			this.unboundDescription.Enabled = ((bool)(resources.GetObject("unboundDescription.Enabled")));
			this.unboundDescription.Font = ((System.Drawing.Font)(resources.GetObject("unboundDescription.Font")));
			this.unboundDescription.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("unboundDescription.ImeMode")));
			this.unboundDescription.Location = ((System.Drawing.Point)(resources.GetObject("unboundDescription.Location")));
			this.unboundDescription.MaxLength = ((int)(resources.GetObject("unboundDescription.MaxLength")));
			this.unboundDescription.Multiline = ((bool)(resources.GetObject("unboundDescription.Multiline")));
			this.unboundDescription.Name = "unboundDescription";
			this.unboundDescription.PasswordChar = ((char)(resources.GetObject("unboundDescription.PasswordChar")));
			this.unboundDescription.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("unboundDescription.RightToLeft")));
			this.unboundDescription.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("unboundDescription.ScrollBars")));
			this.unboundDescription.Size = ((System.Drawing.Size)(resources.GetObject("unboundDescription.Size")));
			this.unboundDescription.TabIndex = ((int)(resources.GetObject("unboundDescription.TabIndex")));
			this.unboundDescription.Text = resources.GetString("unboundDescription.Text");
			this.unboundDescription.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("unboundDescription.TextAlign")));
			this.unboundDescription.Visible = ((bool)(resources.GetObject("unboundDescription.Visible")));
			this.unboundDescription.WordWrap = ((bool)(resources.GetObject("unboundDescription.WordWrap")));
			// 
			// openXmlFileDialog
			// 
			this.openXmlFileDialog.DefaultExt = "xml";
			this.openXmlFileDialog.Filter = resources.GetString("openXmlFileDialog.Filter");
			this.openXmlFileDialog.Title = resources.GetString("openXmlFileDialog.Title");
			// 
			// okCancelPanel
			// 
			this.okCancelPanel.AccessibleDescription = ((string)(resources.GetObject("okCancelPanel.AccessibleDescription")));
			this.okCancelPanel.AccessibleName = ((string)(resources.GetObject("okCancelPanel.AccessibleName")));
			this.okCancelPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("okCancelPanel.Anchor")));
			this.okCancelPanel.AutoScroll = ((bool)(resources.GetObject("okCancelPanel.AutoScroll")));
			this.okCancelPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("okCancelPanel.AutoScrollMargin")));
			this.okCancelPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("okCancelPanel.AutoScrollMinSize")));
			this.okCancelPanel.BackColor = System.Drawing.SystemColors.Control;
			this.okCancelPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("okCancelPanel.BackgroundImage")));
			this.okCancelPanel.Controls.Add(this.bnOk);
			this.okCancelPanel.Controls.Add(this.bnCancel);
			this.okCancelPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("okCancelPanel.Dock")));
			this.okCancelPanel.Enabled = ((bool)(resources.GetObject("okCancelPanel.Enabled")));
			this.okCancelPanel.Font = ((System.Drawing.Font)(resources.GetObject("okCancelPanel.Font")));
			this.okCancelPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("okCancelPanel.ImeMode")));
			this.okCancelPanel.Location = ((System.Drawing.Point)(resources.GetObject("okCancelPanel.Location")));
			this.okCancelPanel.Name = "okCancelPanel";
			this.okCancelPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("okCancelPanel.RightToLeft")));
			this.okCancelPanel.Size = ((System.Drawing.Size)(resources.GetObject("okCancelPanel.Size")));
			this.okCancelPanel.TabIndex = ((int)(resources.GetObject("okCancelPanel.TabIndex")));
			this.okCancelPanel.Text = resources.GetString("okCancelPanel.Text");
			this.okCancelPanel.Visible = ((bool)(resources.GetObject("okCancelPanel.Visible")));
			// 
			// rtbUnbound
			// 
			this.rtbUnbound.AccessibleDescription = ((string)(resources.GetObject("rtbUnbound.AccessibleDescription")));
			this.rtbUnbound.AccessibleName = ((string)(resources.GetObject("rtbUnbound.AccessibleName")));
			this.rtbUnbound.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("rtbUnbound.Anchor")));
			this.rtbUnbound.AutoSize = ((bool)(resources.GetObject("rtbUnbound.AutoSize")));
			this.rtbUnbound.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("rtbUnbound.Dock")));
			this.rtbUnbound.Enabled = ((bool)(resources.GetObject("rtbUnbound.Enabled")));
			this.rtbUnbound.Font = ((System.Drawing.Font)(resources.GetObject("rtbUnbound.Font")));
			this.rtbUnbound.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("rtbUnbound.ImeMode")));
			this.rtbUnbound.Location = ((System.Drawing.Point)(resources.GetObject("rtbUnbound.Location")));
			this.rtbUnbound.MaxLength = ((int)(resources.GetObject("rtbUnbound.MaxLength")));
			this.rtbUnbound.Multiline = ((bool)(resources.GetObject("rtbUnbound.Multiline")));
			this.rtbUnbound.Name = "rtbUnbound";
			this.rtbUnbound.ReadOnly = true;
			this.rtbUnbound.RightMargin = ((int)(resources.GetObject("rtbUnbound.RightMargin")));
			this.rtbUnbound.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("rtbUnbound.RightToLeft")));
			this.rtbUnbound.ScrollBars = ((System.Windows.Forms.RichTextBoxScrollBars)(resources.GetObject("rtbUnbound.ScrollBars")));
			this.rtbUnbound.Size = ((System.Drawing.Size)(resources.GetObject("rtbUnbound.Size")));
			this.rtbUnbound.TabIndex = ((int)(resources.GetObject("rtbUnbound.TabIndex")));
			this.rtbUnbound.Visible = ((bool)(resources.GetObject("rtbUnbound.Visible")));
			this.rtbUnbound.WordWrap = ((bool)(resources.GetObject("rtbUnbound.WordWrap")));
			this.rtbUnbound.ZoomFactor = ((float)(resources.GetObject("rtbUnbound.ZoomFactor")));
			// 
			// csvPage
			// 
			this.csvPage.AccessibleDescription = ((string)(resources.GetObject("csvPage.AccessibleDescription")));
			this.csvPage.AccessibleName = ((string)(resources.GetObject("csvPage.AccessibleName")));
			this.csvPage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("csvPage.Anchor")));
			this.csvPage.AutoScroll = ((bool)(resources.GetObject("csvPage.AutoScroll")));
			this.csvPage.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("csvPage.AutoScrollMargin")));
			this.csvPage.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("csvPage.AutoScrollMinSize")));
			this.csvPage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("csvPage.BackgroundImage")));
			this.csvPage.Controls.Add(this._csvEditor);
			this.csvPage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("csvPage.Dock")));
			this.csvPage.Enabled = ((bool)(resources.GetObject("csvPage.Enabled")));
			this.csvPage.Font = ((System.Drawing.Font)(resources.GetObject("csvPage.Font")));
			this.csvPage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("csvPage.ImeMode")));
			this.csvPage.Location = ((System.Drawing.Point)(resources.GetObject("csvPage.Location")));
			this.csvPage.Name = "csvPage";
			this.csvPage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("csvPage.RightToLeft")));
			this.csvPage.Size = ((System.Drawing.Size)(resources.GetObject("csvPage.Size")));
			this.csvPage.TabIndex = ((int)(resources.GetObject("csvPage.TabIndex")));
			this.csvPage.Text = resources.GetString("csvPage.Text");
			this.csvPage.Visible = ((bool)(resources.GetObject("csvPage.Visible")));
			// 
			// _csvEditor
			// 
			this._csvEditor.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("csvEditor.Dock")));
			this._csvEditor.Enabled = ((bool)(resources.GetObject("csvEditor.Enabled")));
			this._csvEditor.Name = "_csvEditor";
			this._csvEditor.Visible = ((bool)(resources.GetObject("csvEditor.Visible")));
			// 
			// DatasourceDialog
			// 
			this.AcceptButton = this.bnOk;
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.bnCancel;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this._tabControl);
			this.Controls.Add(this.okCancelPanel);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "DatasourceDialog";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.odbcPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.odbcTimeout)).EndInit();
			this.oleDBPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.oleTimeout)).EndInit();
			this.sqlPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.sqlTimeout)).EndInit();
			this.xmlPage.ResumeLayout(false);
			this.csvPage.ResumeLayout(false);
			this.unboundPage.ResumeLayout(false);
			this.okCancelPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Resets the SQL Server, OLE DB and XML inputs, setting each query box to "Select * from
		/// ", and drops the working data source.
		/// </summary>
		internal void Clear()
		{
			sqlConnection.Text = string.Empty;
			sqlQuery.Text = "Select * from ";
			oleConnection.Text = string.Empty;
			oleQuery.Text = "Select * from ";
			xmlFileURL.Text = string.Empty;
			xmlRecordsetPattern.Text = string.Empty;
			dataSource = null;
		}

		private void btnOleBuildConnection_Click(object sender, System.EventArgs e)
		{
			string str = string.Empty;
			// The native connection builder is owned by this window. The box is replaced only when
			// it returns true, so cancelling keeps the existing text.
			if (UnsafeNativeMethods.BuildConnectionString(Handle, ref str))
				oleConnection.Text = str;
		}

		private void btnSqlBuildConnection_Click(object sender, System.EventArgs e)
		{
			string str = string.Empty;
			if (UnsafeNativeMethods.BuildConnectionString(Handle, ref str))
			{
				ConnectionString connectionString = new ConnectionString(str);
				// The builder's output is re-serialised with the SQL keyword set of
				// ConnectionString before it is shown.
				sqlConnection.Text = connectionString.ToStringUsing(connectionString.SqlDbKeywords);
			}
		}

		private void btnOdbcBuildConnection_Click(object sender, System.EventArgs e)
		{
			string str = string.Empty;
			if (UnsafeNativeMethods.BuildConnectionString(Handle, ref str))
				// Windows API constructs data source instead of DSN for ODBC connection strings 
				// in case of 64 bit platform, here we check this and make fix.
				odbcConnection.Text = OdbcConnectionStringFix(str);
		}

		/// <summary>
		/// First, if the string wraps the real ODBC string in Extended Properties, returns the
		/// inner part. For example, Provider=MSDASQL;Persist Security Info=False;Extended
		/// Properties="DSN=Sales" becomes DSN=Sales. Otherwise, rewrites Data Source= to DSN= after
		/// either MSDASQL prefix. Any other string is returned unchanged.
		/// </summary>
		internal static string OdbcConnectionStringFix(string connString)
		{
			foreach (var prefix in new[]{
				"Provider=MSDASQL;Persist Security Info=False;Extended Properties=\"",
				"Provider=MSDASQL.1;Persist Security Info=False;Extended Properties=\""})
			{
				// The length test requires text after the prefix, so a string equal to the prefix
				// alone is skipped. The prefix and the closing quote are matched
				// case-insensitively.
				if (connString.Length > prefix.Length
					&& connString.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase)
					&& connString.EndsWith("\"", StringComparison.InvariantCultureIgnoreCase))
				{
					// The prefix is cut off first, then the closing quote that EndsWith confirmed.
					connString = connString.Substring(prefix.Length, connString.Length - prefix.Length);
					connString = connString.Substring(0, connString.Length - 1);
					return connString;
				}
			}

			// String.Replace is ordinal and case-sensitive, so only this exact spelling and key
			// order is rewritten.
			connString = connString.Replace("Provider=MSDASQL;Persist Security Info=False;Data Source=", "Provider=MSDASQL;Persist Security Info=False;DSN=");
			connString = connString.Replace("Provider=MSDASQL.1;Persist Security Info=False;Data Source=", "Provider=MSDASQL.1;Persist Security Info=False;DSN=");
			return connString;
		}

		/// <summary>
		/// Runs on OK before the form closes, because bnOk carries DialogResult.OK. It updates the
		/// working data source from the selected tab only; the other tabs' fields are ignored.
		/// </summary>
		private void bnOk_Click(object sender, System.EventArgs e)
		{
			int index = _tabControl.SelectedIndex;
			switch (index)
			{
				case (int)DataSourceType.OleDB:
					// Both inputs blank after trimming means no data source; a connection string
					// alone or a query alone still produces one.
					if (oleConnection.Text.Trim().Length == 0 && oleQuery.Text.Trim().Length == 0)
					{
						dataSource = null;
						return;
					}

					OleDBDataSource oleDbDataSource;
					// An object of the same type is reused, so properties this dialog does not
					// edit are kept. Any other type is replaced with a new instance.
					if (dataSource is OleDBDataSource)
						oleDbDataSource = dataSource as OleDBDataSource;
					else
					{
						oleDbDataSource = new OleDBDataSource();
						dataSource = oleDbDataSource;
					}
					oleDbDataSource.ConnectionString = oleConnection.Text.Trim();
					oleDbDataSource.SQL = oleQuery.Text.Trim();
					// The decimal timeout is truncated to int; the same applies to the ODBC and
					// SQL Server branches.
					oleDbDataSource.CommandTimeout = (int)oleTimeout.Value;
					break;
				case (int)DataSourceType.Odbc:
					if (odbcConnection.Text.Trim().Length == 0 && odbcQuery.Text.Trim().Length == 0)
					{
						dataSource = null;
						return;
					}

					OdbcDataSource odbcDataSource;
					if (dataSource is OdbcDataSource)
						odbcDataSource = dataSource as OdbcDataSource;
					else
					{
						odbcDataSource = new OdbcDataSource();
						dataSource = odbcDataSource;
					}
					odbcDataSource.ConnectionString = odbcConnection.Text.Trim();
					odbcDataSource.SQL = odbcQuery.Text.Trim();
					odbcDataSource.CommandTimeout = (int)odbcTimeout.Value;
					break;
				case (int)DataSourceType.SQLServer:
					if (sqlConnection.Text.Trim().Length == 0 && sqlQuery.Text.Trim().Length == 0)
					{
						dataSource = null;
						return;
					}

					SqlDBDataSource sqlSqlDbDataSource;
					if (dataSource is SqlDBDataSource)
						sqlSqlDbDataSource = dataSource as SqlDBDataSource;
					else
					{
						sqlSqlDbDataSource = new SqlDBDataSource();
						dataSource = sqlSqlDbDataSource;
					}

					sqlSqlDbDataSource.ConnectionString = sqlConnection.Text.Trim();
					sqlSqlDbDataSource.SQL = sqlQuery.Text.Trim();
					sqlSqlDbDataSource.CommandTimeout = (int)sqlTimeout.Value;
					break;
				case (int)DataSourceType.XMLDatasource:
					if (xmlFileURL.Text.Trim().Length == 0 && xmlRecordsetPattern.Text.Trim().Length == 0)
					{
						dataSource = null;
						return;
					}

					XMLDataSource xmlDataSource;
					if (dataSource is XMLDataSource)
						xmlDataSource = dataSource as XMLDataSource;
					else
					{
						xmlDataSource = new XMLDataSource();
						dataSource = xmlDataSource;
					}

					xmlDataSource.FileURL = xmlFileURL.Text.Trim();
					xmlDataSource.RecordsetPattern = xmlRecordsetPattern.Text.Trim();
					break;
				case (int)DataSourceType.Csv:
					// Unlike the other tabs, CSV has no blank check; it always yields a
					// CsvDataSource holding whatever the editor's connection string is.
					CsvDataSource csvDataSource = dataSource as CsvDataSource;
					if (csvDataSource == null)
					{
						csvDataSource = new CsvDataSource();
						dataSource = csvDataSource;
					}
					csvDataSource.ConnectionString = _csvEditor.ConnectionString;
					break;
				case (int)DataSourceType.Unbound:
					dataSource = null;
					break;
			}
		}


		/// <summary>
		/// The getter returns the working object. The setter copies the given value into a new
		/// instance, so OK edits never change the caller's object. null leaves the dialog
		/// untouched.
		/// </summary>
		public object DataSource
		{
			get
			{
				return this.dataSource;
			}
			set
			{
				if (value != null)
				{
					if (value is OleDBDataSource)
					{
						OleDBDataSource oledbDS = value as OleDBDataSource;
						dataSource = new OleDBDataSource(oledbDS.ConnectionString, oledbDS.SQL, oledbDS.CommandTimeout);
						oleConnection.Text = oledbDS.ConnectionString;
						oleQuery.Text = oledbDS.SQL;
						// The literal indexes 0 to 5 follow DataSourceType order.
						_tabControl.SelectedIndex = 0;
						// NumericUpDown.Value throws ArgumentOutOfRangeException for a value
						// outside its Minimum..Maximum, and neither bound is set in this form.
						oleTimeout.Value = oledbDS.CommandTimeout;
					}
					else if (value is OdbcDataSource)
					{
						OdbcDataSource odbcDS = value as OdbcDataSource;
						dataSource = new OdbcDataSource(odbcDS.ConnectionString, odbcDS.SQL, odbcDS.CommandTimeout);
						odbcConnection.Text = odbcDS.ConnectionString;
						odbcQuery.Text = odbcDS.SQL;
						_tabControl.SelectedIndex = 1;
						odbcTimeout.Value = odbcDS.CommandTimeout;
					}
					else if (value is SqlDBDataSource)
					{
						SqlDBDataSource sqldbDS = value as SqlDBDataSource;
						dataSource = new SqlDBDataSource(sqldbDS.ConnectionString, sqldbDS.SQL, sqldbDS.CommandTimeout);
						sqlConnection.Text = sqldbDS.ConnectionString;
						sqlQuery.Text = sqldbDS.SQL;
						sqlTimeout.Value = sqldbDS.CommandTimeout;
						_tabControl.SelectedIndex = 2;
					}
					else if (value is XMLDataSource)
					{
						XMLDataSource xmlDS = value as XMLDataSource;
						dataSource = new XMLDataSource(xmlDS.FileURL, xmlDS.RecordsetPattern);
						xmlFileURL.Text = xmlDS.FileURL;
						xmlRecordsetPattern.Text = xmlDS.RecordsetPattern;
						_tabControl.SelectedIndex = 3;
					}
					else if (value is CsvDataSource)
					{
						var csvDS = value as CsvDataSource;
						dataSource = new CsvDataSource { ConnectionString = csvDS.ConnectionString };
						_csvEditor.ConnectionString = csvDS.ConnectionString;
						_tabControl.SelectedIndex = 4;
					}
					else
						_tabControl.SelectedIndex = 5;
				}
			}
		}

		private void btnSelectXMLFile_Click(object sender, System.EventArgs e)
		{
			// Only a confirmed selection overwrites the path box.
			if (openXmlFileDialog.ShowDialog(this) == DialogResult.OK)
				xmlFileURL.Text = openXmlFileDialog.FileName;
		}

		private void OnGotFocus(object sender, System.EventArgs e)
		{
			// While a connection or query box has focus, Enter is not taken as OK. The default
			// button comes back when the box loses focus.
			AcceptButton = null;
		}
		private void OnLostFocus(object sender, System.EventArgs e)
		{
			AcceptButton = bnOk;
		}

		/// <summary>
		/// Adds a query-designer button to the SQL Server and OLE DB pages, with layout suspended
		/// so both additions lay out once.
		/// </summary>
		private void IntegrateQueryDesigner()
		{
			this.sqlPage.SuspendLayout();
			this.oleDBPage.SuspendLayout();
			this.SuspendLayout();

			// Returns a flag that follows whether the box has any text. The handler is run once at
			// once so the flag starts correct. Whitespace counts as text: " " gives true, "" gives
			// false.
			Func<TextBox, Observable<bool>> createEnabled = connectionString =>
			{
				var enabled = new Observable<bool>(false);
				EventHandler handler = (_, __) => enabled.Value = !string.IsNullOrEmpty(connectionString.Text);
				connectionString.TextChanged += handler;
				handler(this, EventArgs.Empty);
				return enabled;
			};
			var sqlEnabled = createEnabled(sqlConnection);
			var oleEnabled = createEnabled(oleConnection);

			sqlPage.Controls.Add(CreateVqdButton("btnVqdSql", sqlEnabled));
			oleDBPage.Controls.Add(CreateVqdButton("btnVqdOle", oleEnabled));

			this.sqlPage.ResumeLayout(false);
			this.oleDBPage.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Both buttons read the same btnVQD resource keys, so they share position, size and look
		/// and differ only in name.
		/// </summary>
		private Button CreateVqdButton(string name, Observable<bool> enabled)
		{
			var resources = new System.Resources.ResourceManager(typeof(DatasourceDialog));
			Button btn = new Button
			{
				AccessibleDescription = ((string)(resources.GetObject("btnVQD.AccessibleDescription"))),
				AccessibleName = ((string)(resources.GetObject("btnVQD.AccessibleName"))),
				Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnVQD.Anchor"))),
				BackColor = System.Drawing.SystemColors.Control,
				FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnVQD.FlatStyle"))),
				Font = ((System.Drawing.Font)(resources.GetObject("btnVQD.Font"))),
				Image = ((System.Drawing.Image)(resources.GetObject("btnVQD.Image"))),
				ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnVQD.ImageAlign"))),
				ImageIndex = ((int)(resources.GetObject("btnVQD.ImageIndex"))),
				ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnVQD.ImeMode"))),
				Location = ((System.Drawing.Point)(resources.GetObject("btnVQD.Location"))),
				Name = name,
				RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnVQD.RightToLeft"))),
				Size = ((System.Drawing.Size)(resources.GetObject("btnVQD.Size"))),
				TabIndex = ((int)(resources.GetObject("btnVQD.TabIndex"))),
				Text = Resources.DatasourceDialog_btnVQDText,
				TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnVQD.TextAlign"))),
				Enabled = enabled.Value
			};
			// Keeps the button's Enabled in step with the connection box through the observable
			// flag.
			enabled.PropertyChanged += (_, __) => btn.Enabled = enabled.Value;
			btn.Click += (_, __) => OpenQueryDesigner();
			return btn;
		}

		/// <summary>
		/// async void, so every failure must be caught inside; that is why the whole body sits in
		/// one try block.
		/// </summary>
		private async void OpenQueryDesigner()
		{
			if (_sectionReport == null && _chartControl == null)
				return;

			var index = _tabControl.SelectedIndex;
			switch (index)
			{
				case (int)DataSourceType.OleDB:
				case (int)DataSourceType.SQLServer:
				{
					// The owner is captured before any await, while this dialog can still be the
					// active form.
					var owner = Form.ActiveForm ?? this;
					try
					{
						// Throws NotSupportedException for tabs other than OLE DB and SQL Server,
						// but the switch above already limits the path to those two.
						var data = CreateVqdSettings();
						var credentials = GetCredentials(data.DataSource);

						// Assigns only when the parsed expression differs, so an unchanged query
						// leaves the command untouched.
						Action<string> setCommand = (text) =>
						{
							var commandText = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(text);
							if (data.DataSet.Query.CommandText != commandText)
								data.DataSet.Query.CommandText = commandText;
						};
						PrepareQuery(data);

						GrapeCity.QuaveRen.Design.ParameterAdapters.IParametersAdapter parameters = null;
						GrapeCity.QuaveRen.Design.ParameterAdapters.ArParametersConverterBase converter = null;
						// The early return guarantees one branch runs, so parameters and converter
						// are non-null below.
						if (_sectionReport != null)
						{
							parameters = new GrapeCity.QuaveRen.Design.ParameterAdapters.SectionParametersAdapter(_sectionReport);
							converter = new GrapeCity.QuaveRen.Design.ParameterAdapters.SectionParametersConverter(_sectionReport);
						}
						else if (_chartControl != null)
						{
							parameters = new GrapeCity.QuaveRen.Design.ParameterAdapters.ArParametersAdapter();
							converter = new GrapeCity.QuaveRen.Design.ParameterAdapters.ChartParametersConverter(_chartControl);
						}
						var host1 = new GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel.QueryDesignerHostBuilder(data.DataSource, credentials, new GrapeCity.QuaveRen.Rendering.RenderingServiceProvider(null), converter);
						this.Cursor = Cursors.WaitCursor;
						string validationResult;
						// Without code-based mode, validation runs on a worker task and is
						// awaited, which keeps the UI responsive.
						if (!_codeBased)
							validationResult = await Task.Run(() => GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel.GetSchemaValidator.Validate(host1.ObtainSchema));
						else
							validationResult = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel.GetSchemaValidator.Validate(host1.ObtainSchema);
						this.Cursor = Cursors.Default;
						// The dialog may have been closed while awaiting, so the results are shown
						// only if it is still on screen.
						if (Visible && !IsDisposed)
						{
							// A non-null validation result is the error text to show; null means
							// the schema could be obtained.
							if (validationResult != null)
							{
								MessageBox.Show(owner, validationResult,
									AppResources.GetString(AppResources.ResourceKey.InternalError),
									MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
							else
							{
								var host = (GrapeCity.QuaveRen.Design.QueryDesignerImpl.IQueryDesignerHostInternal)host1.Build();
								var designer = typeof(GrapeCity.QuaveRen.Design.QueryDesignerHttpHandler).Assembly;
								var qd = new GrapeCity.QuaveRen.Design.QueryDesignerImpl.QueryDesignerDialog(host, designer)
								{
									Query = (string)data.DataSet.Query.CommandText,
									Parameters = converter.InitParams((string)data.DataSet.Query.CommandText, host.Dialect)
								};
								if (qd.ShowDialog(owner, !_codeBased) == DialogResult.OK)
								{
									var query = qd.Query;
									// Parameters are reconciled with the new query before the
									// command text is set.
									parameters.EnsureParameters(converter.InitParams(query, host.Dialect), data.DataSet, host.Dialect);
									setCommand.Invoke(query);
									// The designer result ="" is shown as an empty query box.
									if (query == "=\"\"")
										query = String.Empty;

									// The tab is read again, because the user may have switched
									// tabs during validation.
									index = _tabControl.SelectedIndex;
									switch (index)
									{
										case (int)DataSourceType.OleDB:
											oleQuery.Text = query;
											break;
										case (int)DataSourceType.SQLServer:
											sqlQuery.Text = query;
											break;
									}
								}
							}
						}
					}
					catch (Exception ex)
					{
						// The error dialog goes through the designer's UI service when one was
						// passed in.
						var dialog = new ArMessageBox(ex.Message, CommonResources.ErrorValidateQuery,
							CommonResources.ValidateQueryErrorTitle, MessageBoxIcon.Error);
						if (_uiService != null)
							_uiService.ShowDialog(dialog);
						else
							dialog.ShowDialog(owner);
					}
					break;
				}
			}
		}

		/// <summary>
		/// When the current query still equals the resource default for its tab, ignoring case and
		/// outer whitespace, it is cleared so the designer starts empty. For example, "select *
		/// from" matches a default of "Select * from ".
		/// </summary>
		private void PrepareQuery(VqdSettings data)
		{
			var resources = new System.Resources.ResourceManager(typeof(DatasourceDialog));
			string query = String.Empty;
			switch (_tabControl.SelectedIndex)
			{
				case (int)DataSourceType.OleDB:
					query = resources.GetString("oleQuery.Text");
					break;
				case (int)DataSourceType.SQLServer:
					query = resources.GetString("sqlQuery.Text");
					break;
			}
			if (string.Equals(data.DataSet.Query.CommandText.ToString().Trim(), query.Trim(), StringComparison.CurrentCultureIgnoreCase))
				data.DataSet.Query.CommandText = String.Empty;
		}

		/// <summary>
		/// Finds the designer host through the site of the chart or report, then its
		/// IServiceContainer, and lets CredentialsResolver supply credentials for the data source
		/// with this dialog as owner.
		/// </summary>
		private GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData.Credentials GetCredentials(GrapeCity.QuaveRen.PageReportModel.DataSource dataSource)
		{
			IDesignerHost designerHost = null;
			if (_chartControl != null)
				designerHost =
					((System.ComponentModel.IComponent)_chartControl).Site.GetService(typeof(IDesignerHost)) as
						IDesignerHost;
			else if (_sectionReport != null)
				designerHost =
					((System.ComponentModel.IComponent)_sectionReport).Site.GetService(typeof (IDesignerHost)) as
						IDesignerHost;

			var sr = designerHost == null ? null : designerHost.GetService(typeof(IServiceContainer)) as IServiceContainer;
			var credentials = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel.CredentialsResolver.GetCredentials(sr, dataSource, this, false);
			return credentials;
		}

		/// <summary>
		/// Builds settings only for the OLE DB and SQL Server tabs, tagged "OLEDB" or "SQL" as the
		/// provider.
		/// </summary>
		private VqdSettings CreateVqdSettings()
		{
			switch (_tabControl.SelectedIndex)
			{
				case (int)DataSourceType.OleDB:
					return CreateVqdSettings("OLEDB", oleConnection.Text, oleQuery.Text);
				case (int)DataSourceType.SQLServer:
					return CreateVqdSettings("SQL", sqlConnection.Text, sqlQuery.Text);
				default:
					throw new NotSupportedException();
			}
		}

		private VqdSettings CreateVqdSettings(string provider, string connectionString, string sql)
		{
			var connStr = new ConnectionString(connectionString);
			// A default credentials prompt is attached only when the connection string definitely
			// has no login information, that is, HasLoginInformation returns False.
			var prompt = connStr.HasLoginInformation(provider) != HasLoginResult.False ? null : CommonSmartPanel.DefaultCredentialsPrompt;
			// The name comes from the provider, for example "SQL DataSource".
			var ds = new GrapeCity.QuaveRen.PageReportModel.DataSource()
			{
				Name = provider + " DataSource",
				ConnectionProperties = new ConnectionProperties()
				{
					DataProvider = provider,
					ConnectString = connectionString,
					Prompt = prompt,
				}
			};
			var query = new GrapeCity.QuaveRen.PageReportModel.Query
			{
				CommandText = sql,
			};
			return new VqdSettings()
			{
				DataSource = ds,
				DataSet =
					 new GrapeCity.QuaveRen.PageReportModel.DataSet { Query = query },
			};
		}

		/// <summary>
		/// The order must match the order of the image list and the tab pages; the values run from
		/// 0 to 5.
		/// </summary>
		private enum DataSourceType
		{
			OleDB,
			Odbc,
			SQLServer,
			XMLDatasource,
			Csv,
			Unbound
		}

		/// <summary>
		/// Pairs the page-report data source and data set that CreateVqdSettings builds for the
		/// query designer.
		/// </summary>
		private struct VqdSettings
		{
			public GrapeCity.QuaveRen.PageReportModel.DataSource DataSource;
			public GrapeCity.QuaveRen.PageReportModel.IDataSet DataSet;
		}
	}
}
