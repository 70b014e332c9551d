/*
 * A fixed-size, top-most WinForms dialog that reports a beta period's remaining days or its
 * expiry. The constructor stores the product, license info and day count, then builds the
 * controls, then fills them from that state; the fill step needs the controls to exist. The
 * header's color and icon depend on how many days remain. The detail text can have the package's
 * assembly name replaced by a caller-supplied name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Common;
using GrapeCity.Common.Resources;

#nullable enable

internal class LicenseDialog5<T> : System.Windows.Forms.Form where T : LicensedProduct2, new()
{
    private readonly T licensedProduct;
    private readonly ILicenseInfo<T> context;
    private readonly int betaDaysRemaining;
    private readonly string? productName;
    private System.ComponentModel.IContainer? components;

    protected System.Windows.Forms.Panel HeaderPanel;
    protected System.Windows.Forms.Panel FooterPanel;
    protected System.Windows.Forms.Button OkButton;
    protected System.Windows.Forms.Label HeaderText;
    protected System.Windows.Forms.PictureBox HeaderIcon;
    protected FlowLayoutPanel BodyPanel;
    protected System.Windows.Forms.Label BodyText;
    protected System.Windows.Forms.Label BodyDetailHeader;
    protected System.Windows.Forms.TextBox BodyDetail;

    public LicenseDialog5( T productInfo, ILicenseInfo<T> builder, int remainingDays, string? assemblyName = null )
    {
        licensedProduct = productInfo;
        context = builder;
        betaDaysRemaining = remainingDays;
        productName = assemblyName;

        InitializeComponents();
        ApplyLicenseState();

        // Set after the controls are filled, so the dialog stays above other windows once shown.
        TopMost = true;
    }

    protected override void OnActivated( EventArgs e )
    {
        // Focus goes to OK each time the window is activated, so Enter or Space dismisses it right
        // away.
        OkButton.Focus();
        base.OnActivated( e );
    }

    protected override void Dispose( bool disposing )
    {
        // Only the components container is disposed here; the controls are in Controls and are
        // released by the base Form.
        if( disposing && components != null )
        {
            components.Dispose();
        }
        base.Dispose( disposing );
    }

    private void InitializeComponents()
    {
        this.HeaderPanel = new Panel();
        this.HeaderText = new Label();
        this.HeaderIcon = new PictureBox();
        this.FooterPanel = new Panel();
        this.OkButton = new Button();
        this.BodyPanel = new System.Windows.Forms.FlowLayoutPanel();
        this.BodyText = new Label();
        this.BodyDetailHeader = new Label();
        this.BodyDetail = new TextBox();
        // Layout is suspended while properties are set and resumed in the reverse order at the
        // end, so each panel lays out once with its final sizes.
        this.HeaderPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)( this.HeaderIcon ) ).BeginInit();
        this.FooterPanel.SuspendLayout();
        this.BodyPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // headerPanel
        // 
        this.HeaderPanel.AutoSize = true;
        this.HeaderPanel.Controls.Add( this.HeaderText );
        this.HeaderPanel.Controls.Add( this.HeaderIcon );
        this.HeaderPanel.Dock = DockStyle.Top;
        this.HeaderPanel.Location = new System.Drawing.Point( 0, 0 );
        this.HeaderPanel.Name = "headerPanel";
        this.HeaderPanel.Padding = new Padding( 2 );
        this.HeaderPanel.Size = new System.Drawing.Size( 400, 50 );
        this.HeaderPanel.TabIndex = 0;
        // 
        // headerText
        // 
        this.HeaderText.AutoSize = true;
        this.HeaderText.Location = new System.Drawing.Point( 48, 7 );
        this.HeaderText.Margin = new Padding( 0, 5, 5, 5 );
        this.HeaderText.MaximumSize = new System.Drawing.Size( 345, 0 );
        this.HeaderText.MinimumSize = new System.Drawing.Size( 345, 0 );
        this.HeaderText.Name = "headerText";
        this.HeaderText.Size = new System.Drawing.Size( 345, 13 );
        this.HeaderText.TabIndex = 0;
        // 
        // headerIcon
        // 
        this.HeaderIcon.Location = new System.Drawing.Point( 7, 7 );
        this.HeaderIcon.Margin = new Padding( 5 );
        this.HeaderIcon.Name = "headerIcon";
        this.HeaderIcon.Size = new System.Drawing.Size( 36, 36 );
        this.HeaderIcon.SizeMode = PictureBoxSizeMode.StretchImage;
        this.HeaderIcon.TabIndex = 0;
        this.HeaderIcon.TabStop = false;
        // 
        // footerPanel
        // 
        this.FooterPanel.AutoSize = true;
        this.FooterPanel.Controls.Add( this.OkButton );
        this.FooterPanel.Dock = DockStyle.Bottom;
        this.FooterPanel.Location = new System.Drawing.Point( 0, 286 );
        this.FooterPanel.Name = "footerPanel";
        this.FooterPanel.Size = new System.Drawing.Size( 400, 38 );
        this.FooterPanel.TabIndex = 2;
        // 
        // okButton
        // 
        this.OkButton.Anchor = ( AnchorStyles.Bottom | AnchorStyles.Right );
        this.OkButton.AutoSize = true;
        this.OkButton.DialogResult = DialogResult.OK;
        this.OkButton.Location = new System.Drawing.Point( 313, 7 );
        this.OkButton.Margin = new Padding( 5 );
        this.OkButton.Name = "okButton";
        this.OkButton.Size = new System.Drawing.Size( 80, 24 );
        this.OkButton.TabIndex = 1;
        this.OkButton.UseVisualStyleBackColor = true;
        // 
        // flowLayoutPanel1
        // 
        this.BodyPanel.AutoSize = true;
        this.BodyPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.BodyPanel.Controls.Add( this.BodyText );
        this.BodyPanel.Controls.Add( this.BodyDetailHeader );
        this.BodyPanel.Controls.Add( this.BodyDetail );
        this.BodyPanel.Dock = DockStyle.Fill;
        this.BodyPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
        this.BodyPanel.Location = new System.Drawing.Point( 0, 50 );
        this.BodyPanel.Name = "flowLayoutPanel1";
        this.BodyPanel.Padding = new Padding( 2 );
        this.BodyPanel.Size = new System.Drawing.Size( 400, 236 );
        this.BodyPanel.TabIndex = 1;
        this.BodyPanel.WrapContents = false;
        // 
        // bodyText
        // 
        this.BodyText.AutoSize = true;
        this.BodyText.Location = new System.Drawing.Point( 7, 7 );
        this.BodyText.Margin = new Padding( 5 );
        this.BodyText.MaximumSize = new System.Drawing.Size( 386, 0 );
        this.BodyText.MinimumSize = new System.Drawing.Size( 386, 70 );
        this.BodyText.Name = "bodyText";
        this.BodyText.Size = new System.Drawing.Size( 386, 70 );
        this.BodyText.TabIndex = 0;
        // 
        // bodyDetailHeader
        // 
        this.BodyDetailHeader.AutoSize = true;
        this.BodyDetailHeader.Location = new System.Drawing.Point( 7, 113 );
        this.BodyDetailHeader.Margin = new Padding( 5, 5, 5, 0 );
        this.BodyDetailHeader.Name = "bodyDetailHeader";
        this.BodyDetailHeader.Size = new System.Drawing.Size( 0, 13 );
        this.BodyDetailHeader.TabIndex = 3;
        // 
        // bodyDetail
        // 
        this.BodyDetail.Location = new System.Drawing.Point( 7, 131 );
        this.BodyDetail.Margin = new Padding( 5 );
        this.BodyDetail.Multiline = true;
        this.BodyDetail.Name = "bodyDetail";
        this.BodyDetail.ReadOnly = true;
        this.BodyDetail.Size = new System.Drawing.Size( 386, 100 );
        this.BodyDetail.TabIndex = 4;
        this.BodyDetail.WordWrap = false;
        // 
        // LicenseDialog
        // 
        this.AcceptButton = this.OkButton;
        this.CancelButton = this.OkButton;
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.BackColor = System.Drawing.SystemColors.Window;
        this.ClientSize = new System.Drawing.Size( 400, 324 );
        // Docking runs from the last-added control to the first: the header takes the top, the
        // footer takes the bottom, and the body fills what is left.
        this.Controls.Add( this.BodyPanel );
        this.Controls.Add( this.FooterPanel );
        this.Controls.Add( this.HeaderPanel );
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "LicenseDialog";
        this.StartPosition = FormStartPosition.CenterScreen;
        this.HeaderPanel.ResumeLayout( false );
        this.HeaderPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)( this.HeaderIcon )).EndInit();
        this.FooterPanel.ResumeLayout( false );
        this.FooterPanel.PerformLayout();
        this.BodyPanel.ResumeLayout( false );
        this.BodyPanel.PerformLayout();
        this.ResumeLayout( false );
        this.PerformLayout();
    }

    protected virtual void ApplyLicenseState()
    {
        var productInfo = licensedProduct;
        var isSerial = context.IsEvaluation;

        System.Drawing.Bitmap headerIconImage;

        // Any positive day count is shown as beta, and zero or negative as expired.
        ActivationState4 headerState = betaDaysRemaining > 0
            ? ActivationState4.Beta
            : ActivationState4.TrialExpired;

        // Index 0 is for more than five days, 1 for one to five days, and 2 for zero or fewer. For
        // example, 3 days gives 1 and 10 days gives 0.
        int beta = betaDaysRemaining <= 0
            ? 2
            : betaDaysRemaining > 5
                ? 0
                : 1;

        // The index is cast to SpinDirection to choose a case. The first case is green with white
        // text; the other two branches both use orange with black text and differ only in their
        // icon.
        switch((SpinDirection)beta)
        {
            case SpinDirection.Unspecified:
                // A new Bitmap copies the resource image, so the PictureBox holds its own
                // instance.
                headerIconImage = new System.Drawing.Bitmap( LicenseResource4.az );
                this.HeaderPanel.BackColor = Color.Green;
                this.HeaderText.ForeColor = Color.White;
                break;

            case SpinDirection.Up:
                headerIconImage = new System.Drawing.Bitmap( LicenseResource4.ba );
                this.HeaderPanel.BackColor = Color.Orange;
                this.HeaderText.ForeColor = Color.Black;
                break;

            default:
                headerIconImage = new System.Drawing.Bitmap( LicenseResource4.ay );
                this.HeaderPanel.BackColor = Color.Orange;
                this.HeaderText.ForeColor = Color.Black;
                break;
        }

        this.HeaderIcon.Image = headerIconImage;

        this.Icon = new System.Drawing.Icon( LicenseResource4.bb);
        this.Text = LicenseResource4.b();

        if( betaDaysRemaining > 0 )
        {
            // The expiry date is today plus the remaining days, shown in the current culture's
            // long date format. For example, 3 days on a Monday shows Thursday.
            this.BodyText.Text = string.Format( "This assembly is currently in BETA testing and will expire\r\non {0}.", DateTime.Today.AddDays( betaDaysRemaining ).ToLongDateString() );
        }
        else
        {
            this.BodyText.Text = "The BETA test period for this assembly has ended.\r\nTo continue using this product, please visit our website or contact us to obtain the latest version.";
        }

        this.HeaderText.Text = LicenseResource4.g( productInfo, isSerial, headerState, betaDaysRemaining );
        // The header font is 1.25 times the default size; for example, a 9pt default gives
        // 11.25pt.
        this.HeaderText.Font = new Font( DefaultFont.FontFamily, DefaultFont.Size * 1.25f );

        this.BodyDetailHeader.Text = LicenseResource4.f();
        this.BodyDetail.Text = LicenseResource4.m( productInfo, isSerial, headerState, context.BaseDate, context.CompanyName, context.ProductCode );

        // Runs only when a display name was passed. Every case-sensitive occurrence of the product
        // type's assembly simple name in the detail text is replaced with it.
        if( string.IsNullOrEmpty(productName) == false )
        {
            string package = productInfo.GetType().Assembly.GetName().Name;
            string text = this.BodyDetail.Text.Replace( package, productName );
            this.BodyDetail.Text = text;
        }

        //	OK
        this.OkButton.Text = LicenseResource4.c();
    }
}
