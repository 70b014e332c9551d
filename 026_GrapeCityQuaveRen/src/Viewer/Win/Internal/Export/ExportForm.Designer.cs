using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
    partial class ExportForm
    {
        private Label lblExport;
        private Label lblDescription;
        private ComboBox cboExportFormat;
        private Label lblExportFormat;
        private Button btnOK;
        private Button btnCancel;
        private System.ComponentModel.Container components = null;
        private Panel pBanner;
        private Label lblExportOptions;
        private FilteredPropertyGrid pgOptions;
        private SaveFileDialog dlgSaveFile;
        private System.Windows.Forms.FolderBrowserDialog dlgSaveFiles;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportForm));
            this.pBanner = new System.Windows.Forms.Panel();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblExport = new System.Windows.Forms.Label();
            this.cboExportFormat = new System.Windows.Forms.ComboBox();
            this.lblExportFormat = new System.Windows.Forms.Label();
            this.lblExportOptions = new System.Windows.Forms.Label();
            this.dlgSaveFile = new System.Windows.Forms.SaveFileDialog();
            this.dlgSaveFiles = new System.Windows.Forms.FolderBrowserDialog();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pgOptions = new GrapeCity.QuaveRen.Viewer.Win.Internal.Export.FilteredPropertyGrid();
            this.pBanner.SuspendLayout();
            this.SuspendLayout();
            // 
            // pBanner
            // 
            resources.ApplyResources(this.pBanner, "pBanner");
            this.pBanner.BackColor = System.Drawing.Color.White;
            this.pBanner.Controls.Add(this.lblDescription);
            this.pBanner.Controls.Add(this.lblExport);
            this.pBanner.Name = "pBanner";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // lblExport
            // 
            resources.ApplyResources(this.lblExport, "lblExport");
            this.lblExport.Name = "lblExport";
            // 
            // cboExportFormat
            // 
            resources.ApplyResources(this.cboExportFormat, "cboExportFormat");
            this.cboExportFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboExportFormat.Name = "cboExportFormat";
            this.cboExportFormat.SelectedIndexChanged += new System.EventHandler(this.cboExportFormat_SelectedIndexChanged);
            // 
            // lblExportFormat
            // 
            resources.ApplyResources(this.lblExportFormat, "lblExportFormat");
            this.lblExportFormat.Name = "lblExportFormat";
            // 
            // lblExportOptions
            // 
            resources.ApplyResources(this.lblExportOptions, "lblExportOptions");
            this.lblExportOptions.Name = "lblExportOptions";
            // 
            // dlgSaveFile
            // 
            this.dlgSaveFile.FileName = "QuaveRen";
            // 
            // dlgSaveFiles
            // 
            this.dlgSaveFiles.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // pgOptions
            // 
            resources.ApplyResources(this.pgOptions, "pgOptions");
            this.pgOptions.FilteredProperties = null;
            this.pgOptions.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.pgOptions.Name = "pgOptions";
            // 
            // ExportForm
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.pgOptions);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblExportOptions);
            this.Controls.Add(this.lblExportFormat);
            this.Controls.Add(this.cboExportFormat);
            this.Controls.Add(this.pBanner);
            this.Name = "ExportForm";
            this.pBanner.ResumeLayout(false);
            this.pBanner.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
