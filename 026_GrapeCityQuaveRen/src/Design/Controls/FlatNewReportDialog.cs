/*
 * Shows a borderless modal dialog that asks which kind of report to create and offers one
 * clickable tile (Plate) per DesignerReportType. A click or Enter on a tile stores its type, sets
 * DialogResult to OK and closes. Escape, the close button or the Cancel button close with the
 * default Cancel result. Each tile carries its enum name as a string in Tag, which
 * GetDesignerReportType parses back. The title panel and label pass mouse hit tests through to the
 * form, and the title colours dim while the form is inactive.
 */
namespace GrapeCity.QuaveRen.Design.Controls
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    internal sealed class FlatNewReportDialog : ShadowedForm
    {
        /// <summary>
        /// WM_NCHITTEST, and HTTRANSPARENT as its reply: Windows then sends the hit test to the
        /// window underneath, here the dialog.
        /// </summary>
        private const int WmNcHitTest = 0x84;
        private const int HtTransparent = -1;

        private Point _offset;
        /// <summary>
        /// Holds the last chosen type, which ReportType exposes after the dialog closes. Choose and
        /// PlateGotFocus write it.
        /// </summary>
        private DesignerReportType _reportType;

        private IContainer components;
        private Label questionLbl;
        private NoFocusCueButton btnCancel;
        private PassThroughPanel topPanel;
        private PassThroughLabel titleLbl;
        private Panel panel2;
        private LinkLabel linkLabel1;
        private NotSelectableButton closeBtn;
        private Plate rdlPlate;
        private Plate pagePlate;
        private Plate sectionPlate;
        private TableLayoutPanel plateContainer;

        internal readonly Color TitleNotActiveColor = Color.FromArgb(177, 177, 177);
        internal Color TitleActiveColor = Color.WhiteSmoke;

        public FlatNewReportDialog()
        {
            InitializeComponent();
            LoadUiResources();
            // This is the default outcome, so every way of closing other than Choose reports
            // Cancel.
            DialogResult = DialogResult.Cancel;
            SetForeColor(TitleActiveColor);
            // The system menu area and caption height follow the title panel's height, so the
            // caption area covers the whole coloured bar.
            SysMenuSize = new Size(15, topPanel.Height);
            CaptionHeight = topPanel.Height;
            Activated += () => SetForeColor(TitleActiveColor);
            Deactivated += () => SetForeColor(TitleNotActiveColor);
        }

        private void ChoosePlate(object sender, EventArgs e)
        {
            Choose(sender as Plate);
        }

        public DesignerReportType ReportType { get => _reportType; }

        private void LoadUiResources()
        {
            this.titleLbl.Text = Resources.FlatDesignerResources.NewReportTitle;
            this.questionLbl.Text = Resources.FlatDesignerResources.NewReportQuestion;
            this.linkLabel1.Text = Resources.FlatDesignerResources.ReportTypesLinkText;

            this.btnCancel.Text = Resources.CommonResources.Cancel;

            this.rdlPlate.Title = Resources.FlatDesignerResources.NewReportDialogRdlButtonCaption;
            this.pagePlate.Title = Resources.FlatDesignerResources.NewReportDialogPageButtonCaption;
            this.sectionPlate.Title = Resources.FlatDesignerResources.NewReportDialogSectionButtonCaption;

            this.rdlPlate.Description = Resources.FlatDesignerResources.NewReportDialogRdlButtonDescription;
            this.pagePlate.Description = Resources.FlatDesignerResources.NewReportDialogPageButtonDescription;
            this.sectionPlate.Description = Resources.FlatDesignerResources.NewReportDialogSectionButtonDescription;

            this.rdlPlate.Tag = DesignerReportType.Rdl.ToString();
            this.pagePlate.Tag = DesignerReportType.Page.ToString();
            this.sectionPlate.Tag = DesignerReportType.Section.ToString();

            // The default report type's tile goes in row 0 and Section is always row 2.
            // ProcessDialogKey relies on this order through First and Last.
            if (Designer.DefaultReportType == DesignerReportType.Rdl)
            {
                this.plateContainer.Controls.Add(this.rdlPlate, 0, 0);
                this.plateContainer.Controls.Add(this.pagePlate, 0, 1);
                this.plateContainer.Controls.Add(this.sectionPlate, 0, 2);
            }
            else
            {
                this.plateContainer.Controls.Add(this.pagePlate, 0, 0);
                this.plateContainer.Controls.Add(this.rdlPlate, 0, 1);
                this.plateContainer.Controls.Add(this.sectionPlate, 0, 2);
            }
        }

        private void PlateGotFocus(object sender, EventArgs e)
        {
            _reportType = GetDesignerReportType(sender as Plate);
        }

        /// <summary>
        /// Tag holds the string from ToString, so "Page" parses to Page. A null or unknown Tag
        /// fails TryParse and yields Rdl.
        /// </summary>
        private DesignerReportType GetDesignerReportType(Plate plate)
        {
            return Enum.TryParse((string)plate.Tag, out DesignerReportType result)
                   ? result
                   : DesignerReportType.Rdl;
        }

        /// <summary>
        /// Any exception from opening the address is turned into a message box instead of escaping
        /// the event handler.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                VisitLink();
            }
            catch (Exception)
            {
                MessageBox.Show("Unable to open link.");
            }
        }

        private void VisitLink()
        {
            // The link is marked visited before the process starts, so it stays marked even if the
            // start fails.
            linkLabel1.LinkVisited = true;
            Process.Start(Resources.FlatDesignerResources.ReportTypesUrl);
        }

        private void closeBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void SetForeColor(Color color)
        {
            titleLbl.ForeColor = color;
            closeBtn.ForeColor = color;
        }

        /// <summary>
        /// Escape closes without touching DialogResult, so the dialog still reports Cancel.
        /// Returning true stops further processing of the key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Only Enter chooses a tile. Every other key is ignored here.
        /// </summary>
        private void OnPlateKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return)
                return;

            Choose(sender as Plate);
        }

        /// <summary>
        /// The type and the OK result are set before Close, so the caller of ShowDialog sees both.
        /// </summary>
        private void Choose(Plate plate)
        {
            _reportType = GetDesignerReportType(plate);
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// When no tile has focus, Left or Up focuses the last tile and Right or Down the first.
        /// With a tile focused, or for any other key, base handling runs. The cast needs every
        /// control in plateContainer to be a Plate, and LoadUiResources adds only the three tiles.
        /// </summary>
        protected override bool ProcessDialogKey(Keys key)
        {
            var left = key == Keys.Left || key == Keys.Up;
            var right = key == Keys.Right || key == Keys.Down;
            var plates = plateContainer.Controls.Cast<Plate>();
            var active = ActiveControl as Plate;

            var focusControl = left ? plates.Last() : right ? plates.First() : null;

            if (active == null && focusControl != null)
            {
                focusControl.Focus();
                return true;
            }
            return base.ProcessDialogKey(key);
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
        /// Creates the controls and applies the resource layout. Each tile's PlateClick goes to
        /// ChoosePlate and its KeyDown to OnPlateKeyDown. The tiles are placed in plateContainer
        /// only later, by LoadUiResources.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FlatNewReportDialog));
            this.questionLbl = new Label();
            this.btnCancel = new NoFocusCueButton();
            this.topPanel = new PassThroughPanel();
            this.closeBtn = new NotSelectableButton();
            this.titleLbl = new PassThroughLabel();
            this.rdlPlate = new Plate();
            this.pagePlate = new Plate();
            this.sectionPlate = new Plate();
            this.panel2 = new Panel();
            this.linkLabel1 = new LinkLabel();
            this.plateContainer = new TableLayoutPanel();
            this.topPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // questionLbl
            // 
            resources.ApplyResources(this.questionLbl, "questionLbl");
            this.questionLbl.Name = "questionLbl";
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = Color.FromArgb(224, 224, 224);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.FlatAppearance.BorderColor = Color.Gray;
            this.btnCancel.FlatAppearance.MouseOverBackColor = Color.FromArgb(201, 201, 201);
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.ForeColor = Color.Black;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            // 
            // topPanel
            // 
            this.topPanel.BackColor = Color.FromArgb(51, 102, 153);
            this.topPanel.Controls.Add(this.closeBtn);
            this.topPanel.Controls.Add(this.titleLbl);
            resources.ApplyResources(this.topPanel, "topPanel");
            this.topPanel.Name = "topPanel";
            // 
            // closeBtn
            // 
            resources.ApplyResources(this.closeBtn, "closeBtn");
            this.closeBtn.FlatAppearance.BorderSize = 0;
            this.closeBtn.FlatAppearance.MouseDownBackColor = Color.FromArgb(242, 89, 101);
            this.closeBtn.FlatAppearance.MouseOverBackColor = Color.FromArgb(202, 17, 35);
            this.closeBtn.ForeColor = Color.WhiteSmoke;
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.TabStop = false;
            this.closeBtn.UseVisualStyleBackColor = true;
            this.closeBtn.Click += new EventHandler(this.closeBtn_Click);
            // 
            // titleLbl
            // 
            resources.ApplyResources(this.titleLbl, "titleLbl");
            this.titleLbl.BackColor = Color.Transparent;
            this.titleLbl.ForeColor = Color.White;
            this.titleLbl.Name = "titleLbl";
            // 
            // rdlPlate
            // 
            resources.ApplyResources(this.rdlPlate, "rdlPlate");
            this.rdlPlate.BackColor = Color.FromArgb(241, 241, 241);
            this.rdlPlate.HoverColor = Color.FromArgb(201, 201, 201);
            this.rdlPlate.FocusBorderColor = Color.FromArgb(128, 128, 128);
            this.rdlPlate.Icon = (Image)resources.GetObject("rdlPlate.Icon");
            this.rdlPlate.Name = "rdlPlate";
            this.rdlPlate.KeyDown += new KeyEventHandler(this.OnPlateKeyDown);
            this.rdlPlate.PlateClick += new EventHandler(this.ChoosePlate);
            // 
            // pagePlate
            // 
            resources.ApplyResources(this.pagePlate, "pagePlate");
            this.pagePlate.BackColor = Color.FromArgb(241, 241, 241);
            this.pagePlate.HoverColor = Color.FromArgb(201, 201, 201);
            this.pagePlate.FocusBorderColor = Color.FromArgb(128, 128, 128);
            this.pagePlate.Icon = (Image)resources.GetObject("pagePlate.Icon");
            this.pagePlate.Name = "pagePlate";
            this.pagePlate.KeyDown += new KeyEventHandler(this.OnPlateKeyDown);
            this.pagePlate.PlateClick += new EventHandler(this.ChoosePlate);
            // 
            // sectionPlate
            // 
            resources.ApplyResources(this.sectionPlate, "sectionPlate");
            this.sectionPlate.BackColor = Color.FromArgb(241, 241, 241);
            this.sectionPlate.HoverColor = Color.FromArgb(201, 201, 201);
            this.sectionPlate.FocusBorderColor = Color.FromArgb(128, 128, 128);
            this.sectionPlate.Icon = (Image)resources.GetObject("sectionPlate.Icon");
            this.sectionPlate.Name = "sectionPlate";
            this.sectionPlate.KeyDown += new KeyEventHandler(this.OnPlateKeyDown);
            this.sectionPlate.PlateClick += new EventHandler(this.ChoosePlate);
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = Color.FromArgb(241, 241, 241);
            this.panel2.Controls.Add(this.linkLabel1);
            this.panel2.Controls.Add(this.questionLbl);
            this.panel2.Controls.Add(this.plateContainer);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Name = "panel2";
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // plateContainer
            // 
            this.plateContainer.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(this.plateContainer, "plateContainer");
            this.plateContainer.Name = "plateContainer";
            // 
            // FlatNewReportDialog
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = Color.FromArgb(216, 216, 216);
            this.CancelButton = this.btnCancel;
            this.ControlBox = false;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.topPanel);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FlatNewReportDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Cannot take focus, so clicking close leaves focus on the tiles. Its TabStop is also off.
        /// </summary>
        private sealed class NotSelectableButton : Button
        {
            public NotSelectableButton()
            {
                SetStyle(ControlStyles.Selectable, false);
            }
        }

        /// <summary>
        /// Never draws the dotted focus rectangle, even when focused by keyboard.
        /// </summary>
        private sealed class NoFocusCueButton : Button
        {
            protected override bool ShowFocusCues => false;
        }

        /// <summary>
        /// Answers every hit test with HTTRANSPARENT, so the form, not the panel, handles the mouse
        /// over the title bar.
        /// </summary>
        private sealed class PassThroughPanel : Panel
        {
            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WmNcHitTest)
                {
                    m.Result = new IntPtr(HtTransparent);
                    return;
                }

                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Same pass-through as PassThroughPanel, so the title text does not block the form's
        /// caption handling.
        /// </summary>
        private sealed class PassThroughLabel : Label
        {
            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WmNcHitTest)
                {
                    m.Result = new IntPtr(HtTransparent);
                    return;
                }

                base.WndProc(ref m);
            }
        }
    }
}
