/*
 * Dialog that edits a data set query against a given schema in a QueryDesignerView. Its OK and
 * Cancel buttons close it with the matching DialogResult, and Query reads the edited text back
 * from the model.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;

namespace GrapeCity.QuaveRen.Design.Controls
{
    internal class ExcelQueryDesignerForm : Form
    {
        private readonly DataSetQueryModel _dataSetModel;
        private QueryDesignerView _queryDesignerControl;
        private readonly IServiceProvider _serviceProvider;

        public string Query => _dataSetModel.Query;

        public ExcelQueryDesignerForm(DataSchema schema, IServiceProvider serviceProvider, string initialQuery)
        {
            // Must be set before InitializeComponent, which passes it into the view's
            // AdvancedQueryOptions.
            _serviceProvider = serviceProvider;
            InitializeComponent();

            _dataSetModel = new DataSetQueryModel(schema, null, initialQuery);
            _queryDesignerControl.ViewModel = _dataSetModel;
            this._queryDesignerControl.Enabled = true;
        }

        #region Windows Forms Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            MinimumSize = Win.Internal.AdvancedQueryOptions.DefaultAdvancedSize;

            this.Margin = System.Windows.Forms.Padding.Empty;
            this.Padding = System.Windows.Forms.Padding.Empty;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);

            var bottomPanel = new TableLayoutPanel
            {
                ColumnCount = 3,
                ColumnStyles =
                {
                    new ColumnStyle(SizeType.Percent, 100F),
                    new ColumnStyle(SizeType.AutoSize),
                    new ColumnStyle(SizeType.AutoSize)
                },
                Dock = DockStyle.Bottom,
                AutoSize = true,
                RowCount = 1
            };
            bottomPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            bottomPanel.Margin = Padding.Empty;
            bottomPanel.Padding = Padding.Empty;

            var okButton = new Button();
            var cancelButton = new Button();
            bottomPanel.SuspendLayout();
            okButton.SuspendLayout();
            cancelButton.SuspendLayout();

            this._queryDesignerControl = new QueryDesignerView(new AdvancedQueryOptions { ServiceProvider = _serviceProvider }, false)
            {
                Margin = new Padding(8),
                Dock = DockStyle.Fill,
            };

            var contentLayout = new TableLayoutPanel
            {
                ColumnCount = 1,
                ColumnStyles =
                {
                    new ColumnStyle(SizeType.Percent, 100F),
                },
                Dock = DockStyle.Fill,
                RowCount = 2,
            };
            contentLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            contentLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            contentLayout.Margin = Padding.Empty;
            contentLayout.Padding = Padding.Empty;

            contentLayout.Controls.Add(this._queryDesignerControl, 0, 0);
            contentLayout.Controls.Add(bottomPanel, 0, 1);

            bottomPanel.Controls.Add(okButton, 1, 0);
            bottomPanel.Controls.Add(cancelButton, 2, 0);

            bottomPanel.Name = "bottomPanel";

            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.Name = "okButton";
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            okButton.Size = new System.Drawing.Size(100, 28);
            okButton.MaximumSize = new System.Drawing.Size(100, 28);
            okButton.TabIndex = 0;
            okButton.Margin = new System.Windows.Forms.Padding(8, 4, 8, 4);

            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Name = "cancelButton";
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Size = new System.Drawing.Size(100, 28);
            cancelButton.MaximumSize = new System.Drawing.Size(100, 28);
            cancelButton.TabIndex = 1;
            cancelButton.Margin = new System.Windows.Forms.Padding(8, 4, 8, 4);

            Controls.Add(contentLayout);

            this._queryDesignerControl.Focus();

            okButton.ResumeLayout(false);
            cancelButton.ResumeLayout(false);
            bottomPanel.ResumeLayout(false);
            this.ResumeLayout(true);
        }
        #endregion
    }
}
