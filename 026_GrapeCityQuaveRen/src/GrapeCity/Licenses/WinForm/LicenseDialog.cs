/*
 * Shows a modal Windows Forms dialog that reports the license state of a component. The static
 * ShowDialog builds the form. Its constructor creates the controls and fills the component list,
 * then InitializeResource uses the GcLicenseInfo flags (Exist, Valid, IsTrial, IsPRO, Expired,
 * UsageMode) to choose the header colours, the body text, the hyperlinks and which links and
 * buttons are visible. Every link handler ends in GoToLink, which shell-opens a URL and ignores
 * failures. The about button calls back into the delegate the caller supplied, passing the stored
 * component type.
 */
namespace GrapeCity.Licenses.WinForm
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Diagnostics;

    #region LicenseDialog
    internal class LicenseDialog : Form
    {
        /// <summary>
        /// Caller-supplied callback that ShowAboutBox invokes with _componentType. It is not
        /// null-checked, so a null delegate throws only when the about button is clicked, and that
        /// button is shown only at design time.
        /// </summary>
        private readonly Action<Type> _showAboutBoxFn;
        private Type _componentType;
        /// <summary>
        /// Passes the license resource type to LicenseResourceManager.InjectTo. It is called only
        /// from the static constructor.
        /// </summary>
        private static void LicenseResourceInit()
        {
            QuaveRen.Licensing.Tools.LicenseResourceManager.InjectTo(typeof(QuaveRen.Licensing.Resources.LicenseResource));
        }

        /// <summary>
        /// Runs once, before the first instance is created or any static member is used. This puts
        /// the injection ahead of every resource lookup the instance methods make.
        /// </summary>
        static LicenseDialog()
        {
            LicenseResourceInit();
        }

        /// <summary>
        /// Lets OnActivated move focus to OK only on the first activation. Later activations, such
        /// as returning from the about box, leave focus where it is.
        /// </summary>
        private bool _firstTime = true;

        /// <summary>
        /// InitializeComponent must run first because the next two calls use the controls it
        /// creates. licenseLocation and instance are passed on to InitializeResource, which does
        /// not read them.
        /// </summary>
        public LicenseDialog(Action<Type> showAboutBoxFn, Type componentType, GcLicenseInfo licenseInfo, System.Reflection.Assembly licenseLocation, object instance)
        {
            _showAboutBoxFn = showAboutBoxFn;
            _componentType = componentType;

            InitializeComponent();
            InitializeListView();
            // set resources
            InitializeResource(componentType, licenseInfo, licenseLocation, instance);
        }

        /// <summary>
        /// panel1 holds the component list and starts hidden; InitializeResource decides whether to
        /// show it. listView2 and listView3 are made into disabled, borderless strips 5 px wide or
        /// tall, docked left and top.
        /// </summary>
        private void InitializeListView()
        {
            panel1.Visible = false;
            listView1.View = View.List;
            listView1.BorderStyle = BorderStyle.None;
            listView1.SmallImageList = imageList1;
            listView1.Enabled = false;
            listView1.Dock = DockStyle.Top;
            listView1.Height = 120;
            listView1.Dock = DockStyle.Top;
            // Image indices follow the order of the Add calls: PDFExport is 0 and ReportJSViewer
            // is 5. The items added below use those indices, so reorder both groups together.
            // Magenta is the transparency key.
            imageList1.Images.Add(Image.FromStream(QuaveRen.Licensing.Resources.LicenseResource.PDFExport), Color.Magenta);
            imageList1.Images.Add(Image.FromStream(QuaveRen.Licensing.Resources.LicenseResource.ReportDesigner), Color.Magenta);
            imageList1.Images.Add(Image.FromStream(QuaveRen.Licensing.Resources.LicenseResource.ReportWebViewer), Color.Magenta);
            imageList1.Images.Add(Image.FromStream(QuaveRen.Licensing.Resources.LicenseResource.DocxExport), Color.Magenta);
            imageList1.Images.Add(Image.FromStream(QuaveRen.Licensing.Resources.LicenseResource.ReportWebDesigner), Color.Magenta);
            imageList1.Images.Add(Image.FromStream(QuaveRen.Licensing.Resources.LicenseResource.ReportJSViewer), Color.Magenta);
            listView1.Items.Add(QuaveRen.Licensing.Resources.LicenseResource.PDFExportComponent, 0);
            listView1.Items.Add(QuaveRen.Licensing.Resources.LicenseResource.ReportDesignerComponent, 1);
            listView1.Items.Add(QuaveRen.Licensing.Resources.LicenseResource.ReportWebViewerComponent, 2);
            listView1.Items.Add(QuaveRen.Licensing.Resources.LicenseResource.DocxExportComponent, 3);
            listView1.Items.Add(QuaveRen.Licensing.Resources.LicenseResource.ReportWebDesignerComponent, 4);
            listView1.Items.Add(QuaveRen.Licensing.Resources.LicenseResource.ReportJSViewerComponent, 5);
            listView2.BorderStyle = BorderStyle.None;
            listView2.Enabled = false;
            listView2.Dock = DockStyle.Left;
            listView2.Width = 5;
            listView3.BorderStyle = BorderStyle.None;
            listView3.Enabled = false;
            listView3.Dock = DockStyle.Top;
            listView3.Height = 5;
        }

        // Do not activate when starting up with title bar showing.
        protected override void OnActivated(EventArgs e)
        {
            // A SecurityException from Focus is swallowed so activation still completes.
            // _firstTime is cleared whether or not the focus call succeeded.
            if (_firstTime)
            {
                try
                {
                    okButton.Focus();
                }
                catch (System.Security.SecurityException)
                {
                }
                _firstTime = false;
            }
            base.OnActivated(e);
        }

        // Initialize localized dialog resource
        protected virtual void InitializeResource(Type componentType, GcLicenseInfo licenseInfo, System.Reflection.Assembly licenseLocation, object instance)
        {
            // Info uses a green header with white text. Warning and Error both use orange with
            // black text and differ only in the icon. Any other kind leaves the designer defaults
            // and no header icon.
            QuaveRen.Licensing.Resources.LicenseDialogKind dialogKind = QuaveRen.Licensing.Resources.LicenseDialogResource.GetDialogKind(licenseInfo);
            switch (dialogKind)
            {
                case QuaveRen.Licensing.Resources.LicenseDialogKind.Info:
                    this.headerIcon.Image = new Bitmap(QuaveRen.Licensing.Resources.LicenseResource.info);
                    this.headerPanel.BackColor = Color.Green;
                    this.headerText.ForeColor = Color.White;
                    break;
                case QuaveRen.Licensing.Resources.LicenseDialogKind.Warning:
                    this.headerIcon.Image = new Bitmap(QuaveRen.Licensing.Resources.LicenseResource.warning);
                    this.headerPanel.BackColor = Color.Orange;
                    this.headerText.ForeColor = Color.Black;
                    break;
                case QuaveRen.Licensing.Resources.LicenseDialogKind.Error:
                    this.headerIcon.Image = new Bitmap(QuaveRen.Licensing.Resources.LicenseResource.error);
                    this.headerPanel.BackColor = Color.Orange;
                    this.headerText.ForeColor = Color.Black;
                    break;
            }
            label1.Text = QuaveRen.Licensing.Resources.LicenseResource.QuaveRenProfessionalComponnetsMessage;
            // Set dialog resource

            // 1. Window icon
            this.Icon = new Icon(QuaveRen.Licensing.Resources.LicenseResource.GrapeCity);


            // 2. Window caption
            this.Text = QuaveRen.Licensing.Resources.LicenseDialogResource.GetDialogTitle(licenseInfo);

            // 3. Window header text
            this.headerText.Text = QuaveRen.Licensing.Resources.LicenseDialogResource.GetDialogHeaderText(componentType, licenseInfo);
            // The header font is 1.25 times the default size, so a 9 pt default becomes 11.25 pt.
            this.headerText.Font = new Font(Control.DefaultFont.FontFamily, Control.DefaultFont.Size * 1.25f);
            // 4. Body paragraph text
            QuaveRen.Licensing.Resources.LicenseDialogWebLinkTarget webLinkTarget = QuaveRen.Licensing.Resources.LicenseDialogWebLinkTarget.None;
            // Also returns webLinkTarget, which later decides the handler attached to bodyWebLink
            // at design time. The local bodyText hides the field of the same name, so later uses
            // of bodyText without this. refer to this original string.
            string bodyText = QuaveRen.Licensing.Resources.LicenseDialogResource.GetDialogBodyText(componentType, licenseInfo, out webLinkTarget);

            this.bodyText.Text = bodyText;
            // A zero-length LinkArea stops the whole text from acting as a single link, so only
            // the Links added below are clickable.
            this.bodyText.LinkArea = new LinkArea(0, 0);

            // hot link
            string email = QuaveRen.Licensing.Resources.LicenseResource.QuaveRenSalesEmail;
            string line2 = QuaveRen.Licensing.Resources.LicenseResource.OrderOnlineText;
            string supportEmail = QuaveRen.Licensing.Resources.LicenseResource.QuaveRenSupportEmail;
            // Set when the sales text is appended. It keeps the expired design-time branch below
            // from adding a second set of links.
            bool salesLinksAdded = false;
            //show sales and purchase email on trial version, standard version and exception
            if (licenseInfo.Exist && licenseInfo.Valid)
            {
                // True for a valid, existing license that is a trial not yet expired, a trial
                // expired at runtime, or a non-trial, non-PRO license. An expired trial at design
                // time is false here and falls through to the next block.
                if ((licenseInfo.IsTrial && (!licenseInfo.Expired || (licenseInfo.Expired && licenseInfo.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime))) ||
                    (!licenseInfo.IsTrial && !licenseInfo.IsPRO))
                {
                    this.bodyText.Text += email;
                    this.bodyText.Text += " " + QuaveRen.Licensing.Resources.LicenseResource.OrText + " ";
                    this.bodyText.Text += line2;
                    this.bodyText.Text += ".";

                    // Offsets are counted from the original string length. The order link starts
                    // after the email plus " " + OrText + " ". For example, with a body of 40
                    // characters, an email of 20 and an OrText of 2, the order link starts at 40 +
                    // 20 + 2 + 2 = 64.
                    this.bodyText.Links.Add(bodyText.Length, email.Length, "mailto:" + email);
                    this.bodyText.Links.Add(bodyText.Length + email.Length + 2 + QuaveRen.Licensing.Resources.LicenseResource.OrText.Length, line2.Length, QuaveRen.Licensing.Resources.LicenseResource.QuaveRenOrderUrl);
                    this.bodyText.LinkClicked += this.bodyText_LinkClicked;
                    salesLinksAdded = true;
                }
            }
            //show support email on expired trial version
            if (!salesLinksAdded && licenseInfo.Expired && licenseInfo.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
            {
                // Nothing is appended in this branch. Links are added only where the resource body
                // text already contains the sales email, the order text or the support email.
                if (bodyText.ToUpperInvariant().Contains(email.ToUpperInvariant()))
                {
                    this.bodyText.Links.Add(bodyText.IndexOf(email, StringComparison.InvariantCultureIgnoreCase), email.Length, "mailto:" + email);
                }
                if (bodyText.ToUpperInvariant().Contains(line2.ToUpperInvariant()))
                {
                    this.bodyText.Links.Add(bodyText.IndexOf(line2), line2.Length, QuaveRen.Licensing.Resources.LicenseResource.QuaveRenOrderUrl);
                }
                if (bodyText.ToUpperInvariant().Contains(supportEmail.ToUpperInvariant()))
                {
                    this.bodyText.Links.Add(bodyText.IndexOf(supportEmail, StringComparison.InvariantCultureIgnoreCase), supportEmail.Length, "mailto:" + supportEmail);
                }
                this.bodyText.LinkClicked += this.bodyText_LinkClicked;
            }

            // apply a web FAQ link for "HOW TO DEVELOP APPS ..." to all editions of QuaveRen
            this.linkWebsite.Text = QuaveRen.Licensing.Resources.LicenseResource.DesignLinkFAQ;
            // The FAQ link is wired for every license state and usage mode.
            this.linkWebsite.LinkClicked += this.GotoLink_FAQ;

            // For user running at designtime, hyperlink and detail is set. 
            if (licenseInfo.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
            {
                // At design time the detail header and detail box are always hidden, and the
                // activate-tool link is always shown.
                this.bodyDetailHeader.Visible = false;
                this.bodyDetail.Visible = false;
                this.bodyActivateLink.Visible = true;
                this.bodyActivateLink.Text = QuaveRen.Licensing.Resources.LicenseResource.DesignLinkRunActivateTool;
                this.bodyActivateLink.LinkClicked += this.RunActivateTool;

                if (licenseInfo.Exist && licenseInfo.Valid)
                {
                    // The text and click handler follow webLinkTarget, and None attaches no
                    // handler. The label stays hidden in both branches.
                    this.bodyWebLink.Visible = false;
                    this.bodyWebLink.Text = QuaveRen.Licensing.Resources.LicenseDialogResource.GetDialogWebLinkText(webLinkTarget);
                    switch (webLinkTarget)
                    {
                        case QuaveRen.Licensing.Resources.LicenseDialogWebLinkTarget.GotoWebFAQ:
                            this.bodyWebLink.LinkClicked += this.GotoLink_FAQ;
                            break;
                        case QuaveRen.Licensing.Resources.LicenseDialogWebLinkTarget.GotoWebActivation:
                            this.bodyWebLink.LinkClicked += this.GotoLink_Activation;
                            break;
                        case QuaveRen.Licensing.Resources.LicenseDialogWebLinkTarget.GotoWebShop:
                            this.bodyWebLink.LinkClicked += this.GotoLink_Shop;
                            break;
                    }
                    // At design time the component list appears only for an existing, valid,
                    // non-trial, non-PRO license.
                    if(!licenseInfo.IsTrial && !licenseInfo.IsPRO)
                    {
                        panel1.Visible = true;
                    }
                }
                else
                {
                    this.bodyWebLink.Visible = false;
                }

                // The about button is made visible only in the design-time branch.
                this.aboutButton.Visible = true;
                this.aboutButton.Text = QuaveRen.Licensing.Resources.LicenseResource.AboutButtonText;
                this.aboutButton.Click += this.ShowAboutBox;
            }
            else // Hide links
            {
                this.bodyDetailHeader.Visible = false;
                this.bodyDetail.Visible = false;
                this.bodyWebLink.Visible = false;
                this.bodyActivateLink.Visible = false;
                this.aboutButton.Visible = false;
                // At runtime the list is shown for any non-trial, non-PRO info, without checking
                // Exist or Valid.
                if (!licenseInfo.IsTrial && !licenseInfo.IsPRO)
                {
                    panel1.Visible = true;
                }
            }


            // 8. Dialog buttons
            this.okButton.Text = QuaveRen.Licensing.Resources.LicenseResource.OKButtonText;
        }

        /// <summary>
        /// Open the link that was clicked in the body text.
        /// </summary>
        private void bodyText_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // LinkData holds the mailto: address or order URL that was stored when the link was
            // added to bodyText.
            string data = e.Link.LinkData as string;
            this.GoToLink(data);
        }

        /// <summary>
        /// Run designtime activate tool.
        /// </summary>
        protected void RunActivateTool(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A false return means the activate tool could not be started. The error box title
            // formats About_ProductName with the major number of the fixed version string.
            if (!Utils.RunActivateTool())
            {
                MessageBox.Show(
                    QuaveRen.Licensing.Resources.LicenseResource.LicenseManagerNotFound,
                                string.Format(QuaveRen.Licensing.Resources.LicenseResource.About_ProductName, new Version("14.2.20743.0").Major),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
        }

        /// Goto FAQ web site.
        protected void GotoLink_FAQ(object sender, LinkLabelLinkClickedEventArgs e)
        {
            GoToLink(QuaveRen.Licensing.Resources.LicenseResource.QuaveRenFAQUrl);
        }

        protected void GotoLink_Activation(object sender, LinkLabelLinkClickedEventArgs e)
        {
            GoToLink(QuaveRen.Licensing.Resources.LicenseResource.QuaveRenActivationUrl);
        }

        protected void GotoLink_Shop(object sender, LinkLabelLinkClickedEventArgs e)
        {
            GoToLink(QuaveRen.Licensing.Resources.LicenseResource.QuaveRenShopUrl);
        }

        /// <summary>
        /// UseShellExecute lets the system open both web URLs and mailto: targets with their
        /// default handlers. Any exception is ignored, so a failed open shows nothing to the user.
        /// </summary>
        private void GoToLink(string url)
        {
            try
            {
                Process.Start(
                    new ProcessStartInfo()
                    {
                        FileName = url,
                        UseShellExecute = true
                    });
            }
            catch { }
        }

        /// Show about box.
        protected void ShowAboutBox(object sender, EventArgs e)
        {
            _showAboutBoxFn.Invoke(this._componentType);
        }
        #region handler method

        /// 
        /// For supporting text size adjustment due to UI scaling
        /// 
        private void LicenseDialog_Load(object sender, EventArgs e)
        {
            // Scales label1 by the DPI relative to 96. At 144 DPI, a 390 x 31 label becomes 585 x
            // 46, because 46.5 is truncated by the int cast.
            using (Graphics g = Graphics.FromImage(new Bitmap(1, 1)))
            {
                label1.Size = new Size((int)(label1.Size.Width * g.DpiX / 96), (int)(label1.Size.Height * g.DpiY / 96));
            }
        }
        #endregion

        // Show the dialog
        public static
        void ShowDialog(Action<Type> showAboutBox, Type componentType, GcLicenseInfo licenseInfo, System.Reflection.Assembly licenseLocation, object instance)
        {
            // Any exception thrown while showing the dialog is swallowed, so the caller never sees
            // a failure to display it.
            LicenseDialog d = new LicenseDialog(showAboutBox, componentType, licenseInfo, licenseLocation, instance);
            try
            {
                d.ShowDialog();
            }
            catch (Exception)
            {
                // ignore error about showing dialog
            }
        }

        /// <summary>
        /// Disposes the designer container, which owns imageList1, before the base form is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer

        /// <summary>
        /// Owns imageList1, which is constructed with it, so Dispose releases the image list.
        /// </summary>
        private IContainer components;
        private ImageList imageList1;
        private FlowLayoutPanel flowLayoutPanel1;
        private Panel panel1;
        private Label label1;
        private ListView listView1;
        private ListView listView2;
        private ListView listView3;
        private LinkLabel linkWebsite;
        private TextBox bodyDetail;
        private Label bodyDetailHeader;
        private LinkLabel bodyActivateLink;
        private LinkLabel bodyWebLink;
        private LinkLabel bodyText;
        private FlowLayoutPanel bodyLayoutPanel;
        private PictureBox headerIcon;
        private Label headerText;
        private Button okButton;
        private Button aboutButton;
        private Panel footerPanel;
        private Panel headerPanel;

        /// <summary>
        /// The header docks top, the footer bottom, and the body fills the rest, flowing top-down
        /// without wrapping. Controls are added to the form body first and header last, so the
        /// header and footer dock before the body fills the remaining space.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            headerPanel = new System.Windows.Forms.Panel();
            headerText = new System.Windows.Forms.Label();
            headerIcon = new System.Windows.Forms.PictureBox();
            footerPanel = new System.Windows.Forms.Panel();
            aboutButton = new System.Windows.Forms.Button();
            okButton = new System.Windows.Forms.Button();
            bodyLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            bodyText = new System.Windows.Forms.LinkLabel();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            panel1 = new System.Windows.Forms.Panel();
            listView1 = new System.Windows.Forms.ListView();
            listView2 = new System.Windows.Forms.ListView();
            listView3 = new System.Windows.Forms.ListView();
            label1 = new System.Windows.Forms.Label();
            linkWebsite = new System.Windows.Forms.LinkLabel();
            bodyWebLink = new System.Windows.Forms.LinkLabel();
            bodyActivateLink = new System.Windows.Forms.LinkLabel();
            bodyDetailHeader = new System.Windows.Forms.Label();
            bodyDetail = new System.Windows.Forms.TextBox();
            imageList1 = new System.Windows.Forms.ImageList(components);
            headerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(headerIcon)).BeginInit();
            footerPanel.SuspendLayout();
            bodyLayoutPanel.SuspendLayout();
            panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // headerPanel
            // 
            headerPanel.AutoSize = true;
            headerPanel.Controls.Add(headerText);
            headerPanel.Controls.Add(headerIcon);
            headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            headerPanel.Location = new System.Drawing.Point(0, 0);
            headerPanel.Name = "headerPanel";
            headerPanel.Padding = new System.Windows.Forms.Padding(2);
            headerPanel.Size = new System.Drawing.Size(400, 50);
            headerPanel.TabIndex = 0;
            // 
            // headerText
            // 
            headerText.AutoSize = true;
            headerText.Location = new System.Drawing.Point(48, 7);
            headerText.Margin = new System.Windows.Forms.Padding(0, 5, 5, 5);
            headerText.MaximumSize = new System.Drawing.Size(345, 0);
            headerText.MinimumSize = new System.Drawing.Size(345, 0);
            headerText.Name = "headerText";
            headerText.Size = new System.Drawing.Size(345, 15);
            headerText.TabIndex = 0;
            // 
            // headerIcon
            // 
            headerIcon.Location = new System.Drawing.Point(7, 7);
            headerIcon.Margin = new System.Windows.Forms.Padding(5);
            headerIcon.Name = "headerIcon";
            headerIcon.Size = new System.Drawing.Size(36, 36);
            headerIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            headerIcon.TabIndex = 0;
            headerIcon.TabStop = false;
            // 
            // footerPanel
            // 
            footerPanel.AutoSize = true;
            footerPanel.Controls.Add(aboutButton);
            footerPanel.Controls.Add(okButton);
            footerPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            footerPanel.Location = new System.Drawing.Point(0, 286);
            footerPanel.Name = "footerPanel";
            footerPanel.Size = new System.Drawing.Size(400, 38);
            footerPanel.TabIndex = 2;
            // 
            // aboutButton
            // 
            aboutButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            aboutButton.AutoSize = true;
            aboutButton.Location = new System.Drawing.Point(7, 7);
            aboutButton.Margin = new System.Windows.Forms.Padding(5);
            aboutButton.Name = "aboutButton";
            aboutButton.Size = new System.Drawing.Size(80, 24);
            aboutButton.TabIndex = 0;
            aboutButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            okButton.AutoSize = true;
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.Location = new System.Drawing.Point(313, 7);
            okButton.Margin = new System.Windows.Forms.Padding(5);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(80, 24);
            okButton.TabIndex = 1;
            okButton.UseVisualStyleBackColor = true;
            // 
            // bodyLayoutPanel
            // 
            bodyLayoutPanel.AutoSize = true;
            bodyLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            bodyLayoutPanel.Controls.Add(bodyText);
            bodyLayoutPanel.Controls.Add(flowLayoutPanel1);
            bodyLayoutPanel.Controls.Add(panel1);
            bodyLayoutPanel.Controls.Add(linkWebsite);
            bodyLayoutPanel.Controls.Add(bodyWebLink);
            bodyLayoutPanel.Controls.Add(bodyActivateLink);
            bodyLayoutPanel.Controls.Add(bodyDetailHeader);
            bodyLayoutPanel.Controls.Add(bodyDetail);
            bodyLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            bodyLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            bodyLayoutPanel.Location = new System.Drawing.Point(0, 50);
            bodyLayoutPanel.Name = "bodyLayoutPanel";
            bodyLayoutPanel.Padding = new System.Windows.Forms.Padding(2);
            bodyLayoutPanel.Size = new System.Drawing.Size(400, 236);
            bodyLayoutPanel.TabIndex = 1;
            bodyLayoutPanel.WrapContents = false;
            // 
            // bodyText
            // 
            bodyText.AutoSize = true;
            bodyText.Location = new System.Drawing.Point(7, 7);
            bodyText.Margin = new System.Windows.Forms.Padding(5);
            bodyText.MaximumSize = new System.Drawing.Size(386, 0);
            bodyText.MinimumSize = new System.Drawing.Size(386, 55);
            bodyText.Name = "bodyText";
            bodyText.Size = new System.Drawing.Size(386, 55);
            bodyText.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            flowLayoutPanel1.Location = new System.Drawing.Point(5, 70);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(390, 0);
            flowLayoutPanel1.TabIndex = 6;
            // 
            // panel1
            // 
            panel1.AutoSize = true;
            panel1.Controls.Add(listView1);
            panel1.Controls.Add(listView2);
            panel1.Controls.Add(listView3);
            panel1.Controls.Add(label1);
            panel1.Dock = System.Windows.Forms.DockStyle.Top;
            panel1.Location = new System.Drawing.Point(5, 76);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(390, 97);
            panel1.TabIndex = 7;
            // 
            // listView1
            // 
            listView1.Location = new System.Drawing.Point(2, 27);
            listView1.Name = "listView1";
            listView1.Size = new System.Drawing.Size(367, 67);
            listView1.TabIndex = 3;
            listView1.UseCompatibleStateImageBehavior = false;
            // 
            // listView2
            // 
            listView2.Location = new System.Drawing.Point(46, 57);
            listView2.Name = "listView2";
            listView2.Size = new System.Drawing.Size(24, 23);
            listView2.TabIndex = 4;
            listView2.UseCompatibleStateImageBehavior = false;
            // 
            // listView3
            // 
            listView3.Location = new System.Drawing.Point(308, 35);
            listView3.Name = "listView3";
            listView3.Size = new System.Drawing.Size(49, 45);
            listView3.TabIndex = 5;
            listView3.UseCompatibleStateImageBehavior = false;
            // 
            // label1
            // 
            label1.Dock = System.Windows.Forms.DockStyle.Top;
            label1.Location = new System.Drawing.Point(0, 0);
            label1.Name = "label1";
            label1.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            label1.Size = new System.Drawing.Size(390, 31);
            label1.TabIndex = 2;
            // 
            // linkWebsite
            // 
            linkWebsite.AutoSize = true;
            linkWebsite.Location = new System.Drawing.Point(12, 176);
            linkWebsite.Margin = new System.Windows.Forms.Padding(10, 0, 10, 0);
            linkWebsite.Name = "linkWebsite";
            linkWebsite.Size = new System.Drawing.Size(0, 15);
            linkWebsite.TabIndex = 1;
            // 
            // bodyWebLink
            // 
            bodyWebLink.AutoSize = true;
            bodyWebLink.Location = new System.Drawing.Point(12, 191);
            bodyWebLink.Margin = new System.Windows.Forms.Padding(10, 0, 10, 0);
            bodyWebLink.Name = "bodyWebLink";
            bodyWebLink.Size = new System.Drawing.Size(0, 15);
            bodyWebLink.TabIndex = 2;
            // 
            // bodyActivateLink
            // 
            bodyActivateLink.AutoSize = true;
            bodyActivateLink.Location = new System.Drawing.Point(12, 206);
            bodyActivateLink.Margin = new System.Windows.Forms.Padding(10, 0, 10, 0);
            bodyActivateLink.Name = "bodyActivateLink";
            bodyActivateLink.Size = new System.Drawing.Size(0, 15);
            bodyActivateLink.TabIndex = 3;
            // 
            // bodyDetailHeader
            // 
            bodyDetailHeader.AutoSize = true;
            bodyDetailHeader.Location = new System.Drawing.Point(7, 226);
            bodyDetailHeader.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            bodyDetailHeader.Name = "bodyDetailHeader";
            bodyDetailHeader.Size = new System.Drawing.Size(0, 15);
            bodyDetailHeader.TabIndex = 4;
            // 
            // bodyDetail
            // 
            bodyDetail.Location = new System.Drawing.Point(7, 246);
            bodyDetail.Margin = new System.Windows.Forms.Padding(5);
            bodyDetail.Multiline = true;
            bodyDetail.Name = "bodyDetail";
            bodyDetail.ReadOnly = true;
            bodyDetail.Size = new System.Drawing.Size(386, 100);
            bodyDetail.TabIndex = 5;
            bodyDetail.WordWrap = false;
            // 
            // imageList1
            // 
            imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            imageList1.ImageSize = new System.Drawing.Size(16, 16);
            imageList1.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // LicenseDialog
            // 
            AcceptButton = okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Window;
            ClientSize = new System.Drawing.Size(400, 324);
            this.Controls.Add(bodyLayoutPanel);
            this.Controls.Add(footerPanel);
            this.Controls.Add(headerPanel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            this.Name = "LicenseDialog";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Load += LicenseDialog_Load;
            headerPanel.ResumeLayout(false);
            headerPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(headerIcon)).EndInit();
            footerPanel.ResumeLayout(false);
            footerPanel.PerformLayout();
            bodyLayoutPanel.ResumeLayout(false);
            bodyLayoutPanel.PerformLayout();
            panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

    }
    #endregion

}
