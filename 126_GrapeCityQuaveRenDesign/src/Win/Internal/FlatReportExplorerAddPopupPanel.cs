/*
 * A popup panel of "add" buttons for a report explorer. Each click raises ClickAction and then
 * either sends a CommandID through the designer's IMenuCommandService or calls an add method on an
 * EditableReportModel. UpdateModel stores the model, looks up the command service from the
 * designer host, and sets which buttons are visible and enabled from the model's type, node flags
 * and selected item. The constructor wires the handlers and texts and then calls UpdateModel, so a
 * null model at construction can be supplied later. OnPaint draws a grey border around the whole
 * window.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal class FlatReportExplorerAddPopupPanel : PopUpPanel
    {
        /// <summary>
        /// Raised exactly once per button click, before the command or model call, even when no
        /// command service or suitable model is present.
        /// </summary>
        public Action ClickAction;
        /// <summary>
        /// Null when the model has no designer or designer host; ExecuteCommand then only raises
        /// ClickAction. When UpdateModel gets null, the early return leaves this field as it was.
        /// </summary>
        private IMenuCommandService _menuCommandService;
        private ExplorerModelBase _model;
        private IContainer components;
        private ToolHoverButton addDataSourceBtn;
        private ToolHoverButton addDataSetBtn;
        private ToolHoverButton addParameterBtn;
        private ToolHoverButton addSlicerBtn;
        private ToolHoverButton addEmbeddedImageBtn;
        private ToolHoverButton addEmbeddedStylesheetBtn;
        private ToolHoverButton addCalculatedParameterBtn;

        /// <summary>
        /// The Window flag passed in OnPaint makes the device context cover the whole window,
        /// non-client area included, rather than only the client area.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "GetDCEx")]
        internal static extern IntPtr GetDCEx(IntPtr hWnd, IntPtr hRgn, int flags);

        [DllImport("User32.dll", EntryPoint = "ReleaseDC")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var borderColor = Color.FromArgb(224, 224, 224);
            var hdc = GetDCEx(Handle, IntPtr.Zero, (int)((uint)DeviceContextValues.Window | (uint)DeviceContextValues.Cache | (uint)DeviceContextValues.LockWindowUpdate));
            var graphics = Graphics.FromHdc(hdc);
            try
            {
                // One is subtracted because DrawRectangle's outline reaches one pixel past the
                // given size. A 100x50 panel gives (0,0,99,49), so the right and bottom edges land
                // on the last pixel column and row.
                var panelBounds = new Rectangle(0, 0, Width - 1, Height - 1);
                using (var pen = new Pen(borderColor))
                {
                    graphics.DrawRectangle(pen, panelBounds);
                }
            }
            finally
            {
                graphics?.Dispose();
                // A device context obtained from GetDCEx must be given back with ReleaseDC; the
                // Graphics wrapping it is disposed first.
                ReleaseDC(Handle, hdc);
            }
        }

        internal FlatReportExplorerAddPopupPanel(ExplorerModelBase model = null)
        {
            InitializeComponent();
            this.addDataSourceBtn.Click += (a, b) =>
            {
                this.ExecuteCommand(ReportCommandIds.DataExplorerAddDataSource);
            };

            this.addDataSetBtn.Click += (a, b) =>
            {
                this.ExecuteCommand(ReportCommandIds.DataExplorerAddDataSet);
            };
            this.addParameterBtn.Click += (a, b) =>
            {
                this.AddParameter();
            };
            this.addSlicerBtn.Click += (a, b) =>
            {
                this.AddSlicer();
            };
            this.addEmbeddedImageBtn.Click += (a, b) =>
            {
                this.ExecuteCommand(ReportCommandIds.DataExplorerAddEmbeddedImage);
            };
            this.addEmbeddedStylesheetBtn.Click += (a, b) =>
            {
                this.ExecuteCommand(ReportCommandIds.DataExplorerAddEmbeddedStyleSheet);
            };
            this.addCalculatedParameterBtn.Click += (a, b) =>
            {
                this.AddCalculatedField();
            };

            this.addDataSourceBtn.Text = CommonResources.DataExplorerAddDataSource;
            this.addDataSetBtn.Text = CommonResources.DataExplorerAddDataSet;
            this.addParameterBtn.Text = CommonResources.DataExplorerAddParameter;
            this.addSlicerBtn.Text = CommonResources.DataExplorerAddSlicer;
            this.addEmbeddedImageBtn.Text = CommonResources.DataExplorerAddEmbeddedImage;
            this.addEmbeddedStylesheetBtn.Text = CommonResources.DataExplorerAddEmbeddedStyleSheet;
            this.addCalculatedParameterBtn.Text = CommonResources.CalculatedField;
            // Called last so that visibility and enabled states are set after the buttons exist
            // and have their handlers.
            this.UpdateModel(model);
        }

        private void AddParameter()
        {
            if (this._model is SlicerModel)
            {
                this.ExecuteCommand(ReportCommandIds.DataExplorerAddParameter);
                return;
            }

            // For non-slicer models, only an EditableReportModel adds a parameter; any other model
            // type just gets ClickAction.
            this.ClickAction?.Invoke();
            (this._model as EditableReportModel)?.AddNewParameter();
        }

        private void AddSlicer()
        {
            if (this._model is SlicerModel)
            {
                this.ExecuteCommand(ReportCommandIds.DataExplorerAddSlicer);
                return;
            }

            // Outside a SlicerModel, nothing is added here; only ClickAction runs.
            this.ClickAction?.Invoke();
        }

        private void AddCalculatedField()
        {
            this.ClickAction?.Invoke();
            (this._model as EditableReportModel)?.AddNewCalculatedField();
        }

        internal void UpdateModel(ExplorerModelBase model)
        {
            this._model = model;
            if (this._model == null)
                return;
            var designer = this._model.ReportDesigner;

            _menuCommandService = designer?.DesignerHost == null ? null : designer.DesignerHost.GetService(typeof(IMenuCommandService)) as IMenuCommandService;
            this.addDataSourceBtn.Visible = this._model is DdrExplorerModel && this._model.VisibleNodes.HasFlag(ReportExplorerNodes.DataSourceAndFields);
            this.addDataSourceBtn.Enabled = this._model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSources);
            // Because && binds tighter than ||, this reads as a DdrExplorerModel with a selection
            // whose tag is either an IDataSet with no SharedDataSet or a valid DataSource.
            this.addDataSetBtn.Visible = this._model is DdrExplorerModel && this._model.SelectedItem != null && (this._model.SelectedItem.Tag is IDataSet
                                         && ((IDataSet)this._model.SelectedItem.Tag).SharedDataSet == null || this._model.SelectedItem.Tag is PageReportModel.DataSource && this._model.SelectedItem.Valid);
            this.addEmbeddedImageBtn.Visible = this._model is DdrExplorerModel && this._model.VisibleNodes != ReportExplorerNodes.None;
            this.addEmbeddedStylesheetBtn.Visible = this._model is DdrExplorerModel && this._model.VisibleNodes != ReportExplorerNodes.None;
            this.addParameterBtn.Visible = this._model.VisibleNodes.HasFlag(ReportExplorerNodes.Parameters);
            this.addParameterBtn.Enabled = this._model.EnabledNodes.HasFlag(ReportExplorerEnabledNodes.Parameters);
            this.addSlicerBtn.Visible = this._model.SlicersNodeVisible;
            this.addSlicerBtn.Enabled = this._model.SlicersNodeEnabled;
            // Only visibility is set here; Enabled keeps whatever it already had.
            this.addCalculatedParameterBtn.Visible = this._model is CalculatedFieldsModel;
        }

        private void ExecuteCommand(CommandID id)
        {
            ClickAction?.Invoke();
            // A null id still raises ClickAction but sends no command.
            if (id != null)
                _menuCommandService?.GlobalInvoke(id);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout comes from the resource file through ApplyResources. The constructor then
        /// overwrites each button's text. The buttons share hover colour, image position and a
        /// 35-pixel text offset.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(FlatReportExplorerAddPopupPanel));
            addDataSourceBtn = new ToolHoverButton();
            addDataSetBtn = new ToolHoverButton();
            addParameterBtn = new ToolHoverButton();
            addSlicerBtn = new ToolHoverButton();
            addEmbeddedImageBtn = new ToolHoverButton();
            addEmbeddedStylesheetBtn = new ToolHoverButton();
            addCalculatedParameterBtn = new ToolHoverButton();
            SuspendLayout();
            // 
            // addDataSourceBtn
            // 
            addDataSourceBtn.Active = false;
            addDataSourceBtn.ActiveColor = Color.Empty;
            addDataSourceBtn.ActiveFontColor = Color.Black;
            componentResourceManager.ApplyResources(addDataSourceBtn, "addDataSourceBtn");
            addDataSourceBtn.FlatAppearance.BorderSize = 0;
            addDataSourceBtn.HorizontalHotkeyTextOffset = 0;
            addDataSourceBtn.HorizontalTextOffset = 35;
            addDataSourceBtn.HotkeyText = null;
            addDataSourceBtn.HoverColor = Color.FromArgb(216, 216, 216);
            addDataSourceBtn.HoverFontColor = Color.Empty;
            addDataSourceBtn.ImagePosition = new Point(10, 3);
            addDataSourceBtn.ImageSize = new Size(24, 24);
            addDataSourceBtn.IsTextShown = true;
            addDataSourceBtn.Name = "addDataSourceBtn";
            addDataSourceBtn.NonActiveColor = Color.Empty;
            addDataSourceBtn.NonActiveFontColor = Color.Black;
            addDataSourceBtn.UseVisualStyleBackColor = true;
            // 
            // addDataSetBtn
            // 
            addDataSetBtn.Active = false;
            addDataSetBtn.ActiveColor = Color.Empty;
            addDataSetBtn.ActiveFontColor = Color.Empty;
            componentResourceManager.ApplyResources(addDataSetBtn, "addDataSetBtn");
            addDataSetBtn.FlatAppearance.BorderSize = 0;
            addDataSetBtn.HorizontalHotkeyTextOffset = 0;
            addDataSetBtn.HorizontalTextOffset = 35;
            addDataSetBtn.HotkeyText = null;
            addDataSetBtn.HoverColor = Color.FromArgb(216, 216, 216);
            addDataSetBtn.HoverFontColor = Color.Empty;
            addDataSetBtn.ImagePosition = new Point(10, 3);
            addDataSetBtn.ImageSize = new Size(24, 24);
            addDataSetBtn.IsTextShown = true;
            addDataSetBtn.Name = "addDataSetBtn";
            addDataSetBtn.NonActiveColor = Color.Empty;
            addDataSetBtn.NonActiveFontColor = Color.Empty;
            addDataSetBtn.UseVisualStyleBackColor = true;
            // 
            // addParameterBtn
            // 
            addParameterBtn.Active = false;
            addParameterBtn.ActiveColor = Color.Empty;
            addParameterBtn.ActiveFontColor = Color.Empty;
            componentResourceManager.ApplyResources(addParameterBtn, "addParameterBtn");
            addParameterBtn.FlatAppearance.BorderSize = 0;
            addParameterBtn.HorizontalHotkeyTextOffset = 0;
            addParameterBtn.HorizontalTextOffset = 35;
            addParameterBtn.HotkeyText = null;
            addParameterBtn.HoverColor = Color.FromArgb(216, 216, 216);
            addParameterBtn.HoverFontColor = Color.Empty;
            addParameterBtn.ImagePosition = new Point(10, 3);
            addParameterBtn.ImageSize = new Size(24, 24);
            addParameterBtn.IsTextShown = true;
            addParameterBtn.Name = "addParameterBtn";
            addParameterBtn.NonActiveColor = Color.Empty;
            addParameterBtn.NonActiveFontColor = Color.Empty;
            addParameterBtn.UseVisualStyleBackColor = true;
            // 
            // addSlicerBtn
            // 
            addSlicerBtn.Active = false;
            addSlicerBtn.ActiveColor = Color.Empty;
            addSlicerBtn.ActiveFontColor = Color.Empty;
            componentResourceManager.ApplyResources(addSlicerBtn, "addSlicerBtn");
            addSlicerBtn.FlatAppearance.BorderSize = 0;
            addSlicerBtn.HorizontalHotkeyTextOffset = 0;
            addSlicerBtn.HorizontalTextOffset = 35;
            addSlicerBtn.HotkeyText = null;
            addSlicerBtn.HoverColor = Color.FromArgb(216, 216, 216);
            addSlicerBtn.HoverFontColor = Color.Empty;
            addSlicerBtn.ImagePosition = new Point(10, 3);
            addSlicerBtn.ImageSize = new Size(24, 24);
            addSlicerBtn.IsTextShown = true;
            addSlicerBtn.Name = "addSlicerBtn";
            addSlicerBtn.NonActiveColor = Color.Empty;
            addSlicerBtn.NonActiveFontColor = Color.Empty;
            addSlicerBtn.UseVisualStyleBackColor = true;
            // 
            // addEmbeddedImageBtn
            // 
            addEmbeddedImageBtn.Active = false;
            addEmbeddedImageBtn.ActiveColor = Color.Empty;
            addEmbeddedImageBtn.ActiveFontColor = Color.Empty;
            componentResourceManager.ApplyResources(addEmbeddedImageBtn, "addEmbeddedImageBtn");
            addEmbeddedImageBtn.FlatAppearance.BorderSize = 0;
            addEmbeddedImageBtn.HorizontalHotkeyTextOffset = 0;
            addEmbeddedImageBtn.HorizontalTextOffset = 35;
            addEmbeddedImageBtn.HotkeyText = null;
            addEmbeddedImageBtn.HoverColor = Color.FromArgb(216, 216, 216);
            addEmbeddedImageBtn.HoverFontColor = Color.Empty;
            addEmbeddedImageBtn.ImagePosition = new Point(10, 3);
            addEmbeddedImageBtn.ImageSize = new Size(24, 24);
            addEmbeddedImageBtn.IsTextShown = true;
            addEmbeddedImageBtn.Name = "addEmbeddedImageBtn";
            addEmbeddedImageBtn.NonActiveColor = Color.Empty;
            addEmbeddedImageBtn.NonActiveFontColor = Color.Empty;
            addEmbeddedImageBtn.UseVisualStyleBackColor = true;
            // 
            // addEmbeddedStylesheetBtn
            // 
            addEmbeddedStylesheetBtn.Active = false;
            addEmbeddedStylesheetBtn.ActiveColor = Color.Empty;
            addEmbeddedStylesheetBtn.ActiveFontColor = Color.Empty;
            componentResourceManager.ApplyResources(addEmbeddedStylesheetBtn, "addEmbeddedStylesheetBtn");
            addEmbeddedStylesheetBtn.FlatAppearance.BorderSize = 0;
            addEmbeddedStylesheetBtn.HorizontalHotkeyTextOffset = 0;
            addEmbeddedStylesheetBtn.HorizontalTextOffset = 35;
            addEmbeddedStylesheetBtn.HotkeyText = null;
            addEmbeddedStylesheetBtn.HoverColor = Color.FromArgb(216, 216, 216);
            addEmbeddedStylesheetBtn.HoverFontColor = Color.Empty;
            addEmbeddedStylesheetBtn.ImagePosition = new Point(10, 3);
            addEmbeddedStylesheetBtn.ImageSize = new Size(24, 24);
            addEmbeddedStylesheetBtn.IsTextShown = true;
            addEmbeddedStylesheetBtn.Name = "addEmbeddedStylesheetBtn";
            addEmbeddedStylesheetBtn.NonActiveColor = Color.Empty;
            addEmbeddedStylesheetBtn.NonActiveFontColor = Color.Empty;
            addEmbeddedStylesheetBtn.UseVisualStyleBackColor = true;
            // 
            // addCalculatedParameterBtn
            // 
            addCalculatedParameterBtn.Active = false;
            addCalculatedParameterBtn.ActiveColor = Color.Empty;
            addCalculatedParameterBtn.ActiveFontColor = Color.Empty;
            componentResourceManager.ApplyResources(addCalculatedParameterBtn, "addCalculatedParameterBtn");
            addCalculatedParameterBtn.FlatAppearance.BorderSize = 0;
            addCalculatedParameterBtn.HorizontalHotkeyTextOffset = 0;
            addCalculatedParameterBtn.HorizontalTextOffset = 35;
            addCalculatedParameterBtn.HotkeyText = null;
            addCalculatedParameterBtn.HoverColor = Color.FromArgb(216, 216, 216);
            addCalculatedParameterBtn.HoverFontColor = Color.Empty;
            addCalculatedParameterBtn.ImagePosition = new Point(10, 3);
            addCalculatedParameterBtn.ImageSize = new Size(24, 24);
            addCalculatedParameterBtn.IsTextShown = true;
            addCalculatedParameterBtn.Name = "addCalculatedParameterBtn";
            addCalculatedParameterBtn.NonActiveColor = Color.Empty;
            addCalculatedParameterBtn.NonActiveFontColor = Color.Empty;
            addCalculatedParameterBtn.UseVisualStyleBackColor = true;
            // 
            // FlatReportExplorerAddPopupPanel
            // 
            componentResourceManager.ApplyResources(this, "$this");
            BackColor = Color.FromArgb(241, 241, 241);
            AutoScaleMode = AutoScaleMode.Font;
            BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(addCalculatedParameterBtn);
            Controls.Add(addEmbeddedStylesheetBtn);
            Controls.Add(addEmbeddedImageBtn);
            Controls.Add(addParameterBtn);
            Controls.Add(addSlicerBtn);
            Controls.Add(addDataSetBtn);
            Controls.Add(addDataSourceBtn);
            Name = "FlatReportExplorerAddPopupPanel";
            ResumeLayout(false);
        }
    }
}
