/*
 * A popup panel of buttons for adding report content: data sources, data sets, parameters,
 * embedded images, stylesheets and calculated fields. The constructor wires each button and its
 * localized text, then calls UpdateModel, which keeps the explorer model, fetches the designer's
 * menu command service, and shows or hides buttons by the model's type and visible node flags.
 * Each click first runs ClickAction, then either invokes a designer menu command or calls the
 * model directly. OnPaint draws a light gray border through a window device context.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
    internal class FlatReportExplorerAddPopupPanel : PopUpPanel
    {
        [DllImport("User32.dll")]
        internal static extern IntPtr GetDCEx(IntPtr hWnd, IntPtr hRgn, int flags);

        [DllImport("User32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// Runs before the work of every button, including when no command service or matching
        /// model is present.
        /// </summary>
        public Action ClickAction;
        private IMenuCommandService _menuCommandService;
        private ExplorerModelBase _model;

        /// <summary>
        /// Draws over the whole window rather than only the client area, so the border sits at the
        /// panel's outer edge.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var borderColor = Color.FromArgb(224, 224, 224);
            var handle = Handle;
            IntPtr hrgnClip = IntPtr.Zero;
            const DeviceContextValues flags = DeviceContextValues.Window | DeviceContextValues.Cache | DeviceContextValues.LockWindowUpdate;

            // The device context is released by hand after the Graphics object is disposed, so the
            // pair must stay in this order.
            var hdc = GetDCEx(handle, hrgnClip, (int)flags);
            using (var graph = Graphics.FromHdc(hdc))
            {
                // One less than the size because a 1-pixel pen covers width plus one pixels, so a
                // 200-pixel-wide panel uses columns 0 to 199.
                var rectangle = new Rectangle(0, 0, Width - 1, Height - 1);
                using (var pen = new Pen(borderColor, 1))
                    graph.DrawRectangle(pen, rectangle);
            }
            ReleaseDC(handle, hdc);
        }

        internal FlatReportExplorerAddPopupPanel(ExplorerModelBase model = null)
        {
            InitializeComponent();

            addDataSourceBtn.Click += (b, j) => ExecuteCommand(DdrCommands.DataExplorerAddDataSource);
            addDataSetBtn.Click += (b, j) => ExecuteCommand(DdrCommands.DataExplorerAddDataSet);
            addParameterBtn.Click += (b, j) => AddParameter();
            addEmbeddedImageBtn.Click += (b, j) => ExecuteCommand(DdrCommands.DataExplorerAddEmbeddedImage);
            addEmbeddedStylesheetBtn.Click += (b, j) => ExecuteCommand(DdrCommands.DataExplorerAddEmbeddedStyleSheet);
            addCalculatedParameterBtn.Click += (b, j) => AddCalculatedField();

            addDataSourceBtn.Text = CommonResources.DataExplorerAddDataSource;
            addDataSetBtn.Text = CommonResources.DataExplorerAddDataSet;
            addParameterBtn.Text = CommonResources.DataExplorerAddParameter;
            addEmbeddedImageBtn.Text = CommonResources.DataExplorerAddEmbeddedImage;
            addEmbeddedStylesheetBtn.Text = CommonResources.DataExplorerAddEmbeddedStyleSheet;
            addCalculatedParameterBtn.Text = CommonResources.CalculatedField;
            UpdateModel(model);
        }

        private void AddParameter()
        {
            // Designer models go through the menu command service, which runs ClickAction itself.
            if (_model is DdrFlatExplorerModel)
                ExecuteCommand(DdrCommands.DataExplorerAddParameter);
            else
            {
                // For other models ClickAction always runs, but a parameter is added only when the
                // model is an ArFlatExplorerModel.
                ClickAction?.Invoke();
                (_model as ArFlatExplorerModel)?.AddNewParameter();
            }
        }

        private void AddCalculatedField()
        {
            ClickAction?.Invoke();
            (_model as ArFlatExplorerModel)?.AddNewCalculatedField();
        }

        internal void UpdateModel(ExplorerModelBase model)
        {
            _model = model;
            // A null model returns before any button visibility changes and before the command
            // service is replaced.
            if (_model == null)
                return;
            // Stays null when the model has no designer or host, and ExecuteCommand then does
            // nothing beyond ClickAction.
            _menuCommandService = _model.ReportDesigner?.DesignerHost?.GetService(typeof(IMenuCommandService)) as IMenuCommandService;
            addDataSourceBtn.Visible = _model is DdrExplorerModel && (_model.VisibleNodes & ReportExplorerNodes.DataSourceAndFields) != 0;
            // Because && binds tighter than ||, this reads as a data set without a shared data
            // set, or a valid data source, and it always needs a selected item on a designer
            // model.
            addDataSetBtn.Visible = _model is DdrExplorerModel && _model.SelectedItem != null && (_model.SelectedItem.Tag is GrapeCity.QuaveRen.PageReportModel.IDataSet &&
(_model.SelectedItem.Tag as GrapeCity.QuaveRen.PageReportModel.IDataSet).SharedDataSet == null || _model.SelectedItem.Tag is GrapeCity.QuaveRen.PageReportModel.DataSource && _model.SelectedItem.Valid);
            addEmbeddedImageBtn.Visible = _model is DdrExplorerModel && (_model.VisibleNodes & ReportExplorerNodes.All) != 0;
            addEmbeddedStylesheetBtn.Visible = _model is DdrExplorerModel && (_model.VisibleNodes & ReportExplorerNodes.All) != 0;
            // Shown for any model type whose visible nodes include parameters, but usable only
            // when parameters are modifiable.
            addParameterBtn.Visible = (_model.VisibleNodes & ReportExplorerNodes.Parameters) != 0;
            addParameterBtn.Enabled = _model.ParametersModifiable;
            addCalculatedParameterBtn.Visible = _model is ArExplorerModel;
        }

        private void ExecuteCommand(CommandID id)
        {
            ClickAction?.Invoke();
            // GlobalInvoke runs the command through the designer's menu command service without a
            // specific target.
            if(id != null && _menuCommandService != null)
                _menuCommandService.GlobalInvoke(id);
        }

        // windows designer code:
        #region Windows Form Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlatReportExplorerAddPopupPanel));
            this.addDataSourceBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.ToolHoverButton();
            this.addDataSetBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.ToolHoverButton();
            this.addParameterBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.ToolHoverButton();
            this.addEmbeddedImageBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.ToolHoverButton();
            this.addEmbeddedStylesheetBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.ToolHoverButton();
            this.addCalculatedParameterBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.ToolHoverButton();
            this.SuspendLayout();
            // 
            // addDataSourceBtn
            // 
            this.addDataSourceBtn.Active = false;
            this.addDataSourceBtn.ActiveColor = System.Drawing.Color.Empty;
            this.addDataSourceBtn.ActiveFontColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.addDataSourceBtn, "addDataSourceBtn");
            this.addDataSourceBtn.FlatAppearance.BorderSize = 0;
            this.addDataSourceBtn.HorizontalHotkeyTextOffset = 0;
            this.addDataSourceBtn.HorizontalTextOffset = 35;
            this.addDataSourceBtn.HotkeyText = null;
            this.addDataSourceBtn.HoverColor = System.Drawing.Color.FromArgb(216, 216, 216);
            this.addDataSourceBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.addDataSourceBtn.ImagePosition = new System.Drawing.Point(10, 3);
            this.addDataSourceBtn.ImageSize = new System.Drawing.Size(24, 24);
            this.addDataSourceBtn.IsTextShown = true;
            this.addDataSourceBtn.Name = "addDataSourceBtn";
            this.addDataSourceBtn.NonActiveColor = System.Drawing.Color.Empty;
            this.addDataSourceBtn.NonActiveFontColor = System.Drawing.Color.Black;
            this.addDataSourceBtn.UseVisualStyleBackColor = true;
            // 
            // addDataSetBtn
            // 
            this.addDataSetBtn.Active = false;
            this.addDataSetBtn.ActiveColor = System.Drawing.Color.Empty;
            this.addDataSetBtn.ActiveFontColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.addDataSetBtn, "addDataSetBtn");
            this.addDataSetBtn.FlatAppearance.BorderSize = 0;
            this.addDataSetBtn.HorizontalHotkeyTextOffset = 0;
            this.addDataSetBtn.HorizontalTextOffset = 35;
            this.addDataSetBtn.HotkeyText = null;
            this.addDataSetBtn.HoverColor = System.Drawing.Color.FromArgb(216, 216, 216);
            this.addDataSetBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.addDataSetBtn.ImagePosition = new System.Drawing.Point(10, 3);
            this.addDataSetBtn.ImageSize = new System.Drawing.Size(24, 24);
            this.addDataSetBtn.IsTextShown = true;
            this.addDataSetBtn.Name = "addDataSetBtn";
            this.addDataSetBtn.NonActiveColor = System.Drawing.Color.Empty;
            this.addDataSetBtn.NonActiveFontColor = System.Drawing.Color.Empty;
            this.addDataSetBtn.UseVisualStyleBackColor = true;
            // 
            // addParameterBtn
            // 
            this.addParameterBtn.Active = false;
            this.addParameterBtn.ActiveColor = System.Drawing.Color.Empty;
            this.addParameterBtn.ActiveFontColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.addParameterBtn, "addParameterBtn");
            this.addParameterBtn.FlatAppearance.BorderSize = 0;
            this.addParameterBtn.HorizontalHotkeyTextOffset = 0;
            this.addParameterBtn.HorizontalTextOffset = 35;
            this.addParameterBtn.HotkeyText = null;
            this.addParameterBtn.HoverColor = System.Drawing.Color.FromArgb(216, 216, 216);
            this.addParameterBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.addParameterBtn.ImagePosition = new System.Drawing.Point(10, 3);
            this.addParameterBtn.ImageSize = new System.Drawing.Size(24, 24);
            this.addParameterBtn.IsTextShown = true;
            this.addParameterBtn.Name = "addParameterBtn";
            this.addParameterBtn.NonActiveColor = System.Drawing.Color.Empty;
            this.addParameterBtn.NonActiveFontColor = System.Drawing.Color.Empty;
            this.addParameterBtn.UseVisualStyleBackColor = true;
            // 
            // addEmbeddedImageBtn
            // 
            this.addEmbeddedImageBtn.Active = false;
            this.addEmbeddedImageBtn.ActiveColor = System.Drawing.Color.Empty;
            this.addEmbeddedImageBtn.ActiveFontColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.addEmbeddedImageBtn, "addEmbeddedImageBtn");
            this.addEmbeddedImageBtn.FlatAppearance.BorderSize = 0;
            this.addEmbeddedImageBtn.HorizontalHotkeyTextOffset = 0;
            this.addEmbeddedImageBtn.HorizontalTextOffset = 35;
            this.addEmbeddedImageBtn.HotkeyText = null;
            this.addEmbeddedImageBtn.HoverColor = System.Drawing.Color.FromArgb(216, 216, 216);
            this.addEmbeddedImageBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.addEmbeddedImageBtn.ImagePosition = new System.Drawing.Point(10, 3);
            this.addEmbeddedImageBtn.ImageSize = new System.Drawing.Size(24, 24);
            this.addEmbeddedImageBtn.IsTextShown = true;
            this.addEmbeddedImageBtn.Name = "addEmbeddedImageBtn";
            this.addEmbeddedImageBtn.NonActiveColor = System.Drawing.Color.Empty;
            this.addEmbeddedImageBtn.NonActiveFontColor = System.Drawing.Color.Empty;
            this.addEmbeddedImageBtn.UseVisualStyleBackColor = true;
            // 
            // addEmbeddedStylesheetBtn
            // 
            this.addEmbeddedStylesheetBtn.Active = false;
            this.addEmbeddedStylesheetBtn.ActiveColor = System.Drawing.Color.Empty;
            this.addEmbeddedStylesheetBtn.ActiveFontColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.addEmbeddedStylesheetBtn, "addEmbeddedStylesheetBtn");
            this.addEmbeddedStylesheetBtn.FlatAppearance.BorderSize = 0;
            this.addEmbeddedStylesheetBtn.HorizontalHotkeyTextOffset = 0;
            this.addEmbeddedStylesheetBtn.HorizontalTextOffset = 35;
            this.addEmbeddedStylesheetBtn.HotkeyText = null;
            this.addEmbeddedStylesheetBtn.HoverColor = System.Drawing.Color.FromArgb(216, 216, 216);
            this.addEmbeddedStylesheetBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.addEmbeddedStylesheetBtn.ImagePosition = new System.Drawing.Point(10, 3);
            this.addEmbeddedStylesheetBtn.ImageSize = new System.Drawing.Size(24, 24);
            this.addEmbeddedStylesheetBtn.IsTextShown = true;
            this.addEmbeddedStylesheetBtn.Name = "addEmbeddedStylesheetBtn";
            this.addEmbeddedStylesheetBtn.NonActiveColor = System.Drawing.Color.Empty;
            this.addEmbeddedStylesheetBtn.NonActiveFontColor = System.Drawing.Color.Empty;
            this.addEmbeddedStylesheetBtn.UseVisualStyleBackColor = true;
            // 
            // addCalculatedParameterBtn
            // 
            this.addCalculatedParameterBtn.Active = false;
            this.addCalculatedParameterBtn.ActiveColor = System.Drawing.Color.Empty;
            this.addCalculatedParameterBtn.ActiveFontColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.addCalculatedParameterBtn, "addCalculatedParameterBtn");
            this.addCalculatedParameterBtn.FlatAppearance.BorderSize = 0;
            this.addCalculatedParameterBtn.HorizontalHotkeyTextOffset = 0;
            this.addCalculatedParameterBtn.HorizontalTextOffset = 35;
            this.addCalculatedParameterBtn.HotkeyText = null;
            this.addCalculatedParameterBtn.HoverColor = System.Drawing.Color.FromArgb(216, 216, 216);
            this.addCalculatedParameterBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.addCalculatedParameterBtn.ImagePosition = new System.Drawing.Point(10, 3);
            this.addCalculatedParameterBtn.ImageSize = new System.Drawing.Size(24, 24);
            this.addCalculatedParameterBtn.IsTextShown = true;
            this.addCalculatedParameterBtn.Name = "addCalculatedParameterBtn";
            this.addCalculatedParameterBtn.NonActiveColor = System.Drawing.Color.Empty;
            this.addCalculatedParameterBtn.NonActiveFontColor = System.Drawing.Color.Empty;
            this.addCalculatedParameterBtn.UseVisualStyleBackColor = true;
            // 
            // FlatReportExplorerAddPopupPanel
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.addCalculatedParameterBtn);
            this.Controls.Add(this.addEmbeddedStylesheetBtn);
            this.Controls.Add(this.addEmbeddedImageBtn);
            this.Controls.Add(this.addParameterBtn);
            this.Controls.Add(this.addDataSetBtn);
            this.Controls.Add(this.addDataSourceBtn);
            this.Name = "FlatReportExplorerAddPopupPanel";
            this.ResumeLayout(false);

        }
        #endregion

        private IContainer components;
        private ToolHoverButton addDataSourceBtn;
        private ToolHoverButton addDataSetBtn;
        private ToolHoverButton addParameterBtn;
        private ToolHoverButton addEmbeddedImageBtn;
        private ToolHoverButton addEmbeddedStylesheetBtn;
        private ToolHoverButton addCalculatedParameterBtn;
    }
}
