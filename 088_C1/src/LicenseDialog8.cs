/*
 * Shows an always-on-top Windows Forms dialog that describes the license state of a product type
 * T0. The constructor stores the product, the license state object and an optional about action.
 * It then builds the controls and fills them with texts, images and colors from the
 * LicenseResource2 helpers. The IsEvaluation flag picks one of two layouts. When it is false, an
 * activation link and possibly a help link are shown; when it is true, a read-only detail box is
 * shown instead. Link handlers open addresses from ProductLinks2 through the shell.
 */
using GrapeCity.Common;
using GrapeCity.Common.Resources;
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// T0 must derive from LicensedProduct3 and have a parameterless constructor, the same type that
/// ILicenseState&lt;T0&gt; and ProductLicenseProvider2&lt;T0&gt; are bound to here.
/// </summary>
internal class LicenseDialog8<T0> : Form where T0 : LicensedProduct3, new()
{

    #region メンバー変数

    /// <summary>ライセンス情報。</summary>
    private T0 product;

    /// <summary>起動チェック用クラス。</summary>
    private ILicenseState<T0> licenseState;

    /// <summary>About ボタンが押された際のハンドラ。指定がなければ、About ボタンは表示しない。</summary>
    private Action aboutCallback;

    private System.ComponentModel.IContainer components;
    protected Panel headerPanel;
    protected Panel footerPanel;
    protected Button aboutButton;
    protected Button okButton;
    protected Label headerText;
    protected PictureBox headerIcon;
    protected FlowLayoutPanel contentPanel;
    protected Label bodyText;
    protected LinkLabel bodyWebLink;
    protected LinkLabel bodyActivateLink;
    protected Label bodyDetailHeader;
    protected TextBox bodyDetail;

    #endregion 

    /// <summary>
    /// 評価期間切れなどの際に表示するライセンスダイアログの初期化を行います。
    /// </summary>
    /// <param name="product">製品ライセンス情報をもつオブジェクト。</param>
    /// <param name="licenseState">起動チェック用のオブジェクト。</param>
    /// <param name="aboutCallback">Aboutボタンが押された際に実行するアクション。省略するとAboutボタンを表示しない。</param>
    public LicenseDialog8(T0 product, ILicenseState<T0> licenseState, Action aboutCallback)
    {
        this.product = product;
        this.licenseState = licenseState;
        this.aboutCallback = aboutCallback;

        // InitializeComponent must run before ApplyLicenseState, which writes to the controls it
        // creates; in the other order those fields would still be null.
        InitializeComponent();
        ApplyLicenseState();

        //AboutCallbackの指定がない場合は、Aboutボタンを下げる
        if (aboutCallback == null)
        {
            // Checked again after the virtual ApplyLicenseState, so a null callback keeps the
            // button hidden whatever an override sets.
            this.aboutButton.Visible = false;
        }

        //最前面へ
        this.TopMost = true;
    }

    /// <summary>
    /// アクティブになったら一旦ボタンにフォーカスを移動する。
    /// </summary>
    protected override void OnActivated(EventArgs e)
    {
        //フォーカスを当てることで、ctrl+c でコピーできるようにする
        this.okButton.Focus();
        // The focus moves before the base call, so Activated subscribers already see the OK button
        // focused.
        base.OnActivated(e);
    }

    /// <summary>
    /// 表示内容のセットを行う。
    /// </summary>
    protected virtual void ApplyLicenseState()
    {
        var productTmp = this.product;
        // This flag alone chooses between the link layout (false) and the detail layout (true)
        // below.
        var act = this.licenseState.IsEvaluation;
        var state = this.licenseState.Activation;
        var stateCode = this.licenseState.GetStatus();

        //ヘッダアイコン
        var iconLevel = LicenseResource2.GetLicenseStatus(this.licenseState.Activation);
        // Only three values are handled; any other leaves the picture empty and the header colors
        // as designed.
        switch (iconLevel)
        {
            case ZoomMode.Fit:
                this.headerIcon.Image = new Bitmap(LicenseResource2.InfoStream);
                this.headerPanel.BackColor = System.Drawing.Color.Green;
                this.headerText.ForeColor = System.Drawing.Color.White;
                break;
            case ZoomMode.Width:
                this.headerIcon.Image = new Bitmap(LicenseResource2.WarningStream);
                this.headerPanel.BackColor = System.Drawing.Color.Orange;
                this.headerText.ForeColor = System.Drawing.Color.Black;
                break;
            case ZoomMode.Custom:
                this.headerIcon.Image = new Bitmap(LicenseResource2.ErrorStream);
                this.headerPanel.BackColor = System.Drawing.Color.Orange;
                this.headerText.ForeColor = System.Drawing.Color.Black;
                break;
        }

        //フォーム右上のアイコン
        this.Icon = new System.Drawing.Icon(LicenseResource2.LogomarkStream);

        //Dialogのタイトル
        this.Text = LicenseResource2.GetDialogText();

        // ヘッダ(上部の文章)
        headerText.Text = LicenseResource2.GetDesignHeader(productTmp, act, state, stateCode);
        // Built from DefaultFont rather than the label's font, scaled by 1.25; for example, a
        // 9-point default becomes 11.25 points.
        headerText.Font = new Font(DefaultFont.FontFamily, DefaultFont.Size * 1.25f);

        // ボディ(中部の文章)
        ViewMode2 onlineState;
        // The out value is read only in the IsEvaluation false branch, where it picks the help
        // link.
        bodyText.Text = LicenseResource2.GetDesignBody(productTmp, act, state, stateCode, out onlineState);

        // フッタ(下部の文章)
        if (!act)
        {
            // 購入してない場合は、詳細部分は非表示にする
            bodyDetailHeader.Visible = false;
            bodyDetail.Visible = false;

            // フッタのリンク部分の表示
            bodyActivateLink.Visible = true;
            bodyActivateLink.Text = LicenseResource2.GetDesignLinkRunActivateTool();
            bodyActivateLink.LinkClicked += ActivateLinkClicked;

            //Onlineチェック失敗リンクの文言や動作
            if (onlineState != ViewMode2.Normal)
            {
                // Normal shows no help link. Each of the five listed values wires one handler;
                // another value would show the text with no click action.
                bodyWebLink.Visible = true;
                bodyWebLink.Text = LicenseResource2.GetHelpLinkText(onlineState);
                switch (onlineState)
                {
                    case ViewMode2.Compact:
                        this.bodyWebLink.LinkClicked += OpenLinkPrimary;
                        break;
                    case ViewMode2.Wide:
                        this.bodyWebLink.LinkClicked += OpenLinkSecondary;
                        break;
                    case ViewMode2.Tall:
                        this.bodyWebLink.LinkClicked += OpenLinkTertiary;
                        break;
                    case ViewMode2.Full:
                        this.bodyWebLink.LinkClicked += OpenLinkQuaternary;
                        break;
                    case ViewMode2.Print:
                        this.bodyWebLink.LinkClicked += OpenLinkQuinary;
                        break;
                }

            }

            //閉じるボタンの文言や動作（Aboutボタン）
            this.aboutButton.Text = LicenseResource2.GetAboutButtonText();
            if (this.aboutCallback == null)
            {
                // A null callback also hides the button in this layout, so no Click handler is
                // attached.
                this.aboutButton.Visible = false;
            }
            else
            {
                this.aboutButton.Visible = true;
                // 「バージョン情報」ボタン(Aboutボタン)が押されたときの処理
                this.aboutButton.Click += (a, b) =>
                {
                    // バージョン情報の表示（アプリケーション側から引き継いだメソッドを実行する
                    aboutCallback.Invoke();
                };
            }
        }
        else
        {
            // 購入済みの場合は詳細部分を表示
            bodyDetailHeader.Visible = true;
            bodyDetail.Visible = true;

            // フッタのリンク部分は非表示
            this.bodyWebLink.Visible = false;
            this.bodyActivateLink.Visible = false;
            // The about button is hidden in this layout even when a callback was supplied.
            this.aboutButton.Visible = false;

            // 購入済みでの詳細部分
            bodyDetailHeader.Text = LicenseResource2.GetRunBodyDetailHeader();
            // The detail text combines the product with the BaseDate, CompanyName and ProductCode
            // from the license state.
            bodyDetail.Text = LicenseResource2.GetRunBodyDetail(productTmp, act, state, this.licenseState.BaseDate, this.licenseState.CompanyName, this.licenseState.ProductCode);
        }

        // OK ボタン部分
        this.okButton.Text = LicenseResource2.GetOkButtonText();
    }

    #region イベントハンドラ

    protected void ActivateLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // Opens the license manager through the static provider for the same T0; the dialog itself
        // stays open.
        ProductLicenseProvider2<T0>.OpenLicenseManager();
    }

    protected void OpenLinkPrimary(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            // UseShellExecute lets the shell open the URL in the default handler. Any exception
            // from the launch is caught and dropped, so the click then has no visible effect.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = ProductLinks2.GetStartedUrl, UseShellExecute = true });
        }
        catch
        {
        }
    }

    protected void OpenLinkSecondary(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            // Same launch pattern as above, used for the Wide help state.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = ProductLinks2.GetStartedUrlFallback, UseShellExecute = true });
        }
        catch
        {
        }
    }

    protected void OpenLinkTertiary(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            // Used for the Tall help state.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = ProductLinks2.PricingUrl, UseShellExecute = true });
        }
        catch
        {
        }
    }

    protected void OpenLinkQuaternary(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            // Used for the Full help state.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = ProductLinks2.OnlineLicenseUrl, UseShellExecute = true });
        }
        catch
        {
        }
    }

    protected void OpenLinkQuinary(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            // Used for the Print help state.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = ProductLinks2.FaqUrl, UseShellExecute = true });
        }
        catch
        {
        }
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
        // The container is disposed only on an explicit Dispose, not on the finalizer path.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds a header, body and footer layout. contentPanel is added first, so it docks last and
    /// Fill takes only the space between the header and footer. The header label is fixed at 345
    /// pixels wide and the body label at 386, so text wraps and their heights grow. The body stacks
    /// top-down without wrapping. OK is both AcceptButton and CancelButton, so Enter and Esc each
    /// close the dialog with DialogResult.OK. Scaling follows the screen DPI relative to 96.
    /// </summary>
    private void InitializeComponent()
    {
        this.headerPanel = new Panel();
        this.headerText = new Label();
        this.headerIcon = new PictureBox();
        this.footerPanel = new Panel();
        this.aboutButton = new Button();
        this.okButton = new Button();
        this.contentPanel = new FlowLayoutPanel();
        this.bodyText = new Label();
        this.bodyWebLink = new LinkLabel();
        this.bodyActivateLink = new LinkLabel();
        this.bodyDetailHeader = new Label();
        this.bodyDetail = new TextBox();
        this.headerPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)this.headerIcon).BeginInit();
        this.footerPanel.SuspendLayout();
        this.contentPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // headerPanel
        // 
        this.headerPanel.AutoSize = true;
        this.headerPanel.Controls.Add(this.headerText);
        this.headerPanel.Controls.Add(this.headerIcon);
        this.headerPanel.Dock = DockStyle.Top;
        this.headerPanel.Location = new Point(0, 0);
        this.headerPanel.Name = "headerPanel";
        this.headerPanel.Padding = new Padding(2);
        this.headerPanel.Size = new Size(400, 50);
        this.headerPanel.TabIndex = 0;
        // 
        // headerText
        // 
        this.headerText.AutoSize = true;
        this.headerText.Location = new Point(48, 7);
        this.headerText.Margin = new Padding(0, 5, 5, 5);
        this.headerText.MaximumSize = new Size(345, 0);
        this.headerText.MinimumSize = new Size(345, 0);
        this.headerText.Name = "headerText";
        this.headerText.Size = new Size(345, 13);
        this.headerText.TabIndex = 0;
        // 
        // headerIcon
        // 
        this.headerIcon.Location = new Point(7, 7);
        this.headerIcon.Margin = new Padding(5);
        this.headerIcon.Name = "headerIcon";
        this.headerIcon.Size = new Size(36, 36);
        this.headerIcon.SizeMode = PictureBoxSizeMode.StretchImage;
        this.headerIcon.TabIndex = 0;
        this.headerIcon.TabStop = false;
        // 
        // footerPanel
        // 
        this.footerPanel.AutoSize = true;
        this.footerPanel.Controls.Add(this.aboutButton);
        this.footerPanel.Controls.Add(this.okButton);
        this.footerPanel.Dock = DockStyle.Bottom;
        this.footerPanel.Location = new Point(0, 286);
        this.footerPanel.Name = "footerPanel";
        this.footerPanel.Size = new Size(400, 38);
        this.footerPanel.TabIndex = 2;
        // 
        // aboutButton
        // 
        this.aboutButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.aboutButton.AutoSize = true;
        this.aboutButton.Location = new Point(7, 7);
        this.aboutButton.Margin = new Padding(5);
        this.aboutButton.Name = "aboutButton";
        this.aboutButton.Size = new Size(80, 24);
        this.aboutButton.TabIndex = 0;
        this.aboutButton.UseVisualStyleBackColor = true;
        // 
        // okButton
        // 
        this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.okButton.AutoSize = true;
        this.okButton.DialogResult = DialogResult.OK;
        this.okButton.Location = new Point(313, 7);
        this.okButton.Margin = new Padding(5);
        this.okButton.Name = "okButton";
        this.okButton.Size = new Size(80, 24);
        this.okButton.TabIndex = 1;
        this.okButton.UseVisualStyleBackColor = true;
        // 
        // contentPanel
        // 
        this.contentPanel.AutoSize = true;
        this.contentPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.contentPanel.Controls.Add(this.bodyText);
        this.contentPanel.Controls.Add(this.bodyWebLink);
        this.contentPanel.Controls.Add(this.bodyActivateLink);
        this.contentPanel.Controls.Add(this.bodyDetailHeader);
        this.contentPanel.Controls.Add(this.bodyDetail);
        this.contentPanel.Dock = DockStyle.Fill;
        this.contentPanel.FlowDirection = FlowDirection.TopDown;
        this.contentPanel.Location = new Point(0, 50);
        this.contentPanel.Name = "flowLayoutPanel1";
        this.contentPanel.Padding = new Padding(2);
        this.contentPanel.Size = new Size(400, 236);
        this.contentPanel.TabIndex = 1;
        this.contentPanel.WrapContents = false;
        // 
        // bodyText
        // 
        this.bodyText.AutoSize = true;
        this.bodyText.Location = new Point(7, 7);
        this.bodyText.Margin = new Padding(5);
        this.bodyText.MaximumSize = new Size(386, 0);
        this.bodyText.MinimumSize = new Size(386, 70);
        this.bodyText.Name = "bodyText";
        this.bodyText.Size = new Size(386, 70);
        this.bodyText.TabIndex = 0;
        // 
        // bodyWebLink
        // 
        this.bodyWebLink.AutoSize = true;
        this.bodyWebLink.Location = new Point(12, 82);
        this.bodyWebLink.Margin = new Padding(10, 0, 10, 0);
        this.bodyWebLink.Name = "bodyWebLink";
        this.bodyWebLink.Size = new Size(0, 13);
        this.bodyWebLink.TabIndex = 1;
        // 
        // bodyActivateLink
        // 
        this.bodyActivateLink.AutoSize = true;
        this.bodyActivateLink.Location = new Point(12, 95);
        this.bodyActivateLink.Margin = new Padding(10, 0, 10, 0);
        this.bodyActivateLink.Name = "bodyActivateLink";
        this.bodyActivateLink.Size = new Size(0, 13);
        this.bodyActivateLink.TabIndex = 2;
        // 
        // bodyDetailHeader
        // 
        this.bodyDetailHeader.AutoSize = true;
        this.bodyDetailHeader.Location = new Point(7, 113);
        this.bodyDetailHeader.Margin = new Padding(5, 5, 5, 0);
        this.bodyDetailHeader.Name = "bodyDetailHeader";
        this.bodyDetailHeader.Size = new Size(0, 13);
        this.bodyDetailHeader.TabIndex = 3;
        // 
        // bodyDetail
        // 
        this.bodyDetail.Location = new Point(7, 131);
        this.bodyDetail.Margin = new Padding(5);
        this.bodyDetail.Multiline = true;
        this.bodyDetail.Name = "bodyDetail";
        this.bodyDetail.ReadOnly = true;
        this.bodyDetail.Size = new Size(386, 100);
        this.bodyDetail.TabIndex = 4;
        this.bodyDetail.WordWrap = false;
        // 
        // LicenseDialog
        // 
        this.AcceptButton = this.okButton;
        this.CancelButton = this.okButton;
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.BackColor = SystemColors.Window;
        this.ClientSize = new Size(400, 324);
        this.Controls.Add(this.contentPanel);
        this.Controls.Add(this.footerPanel);
        this.Controls.Add(this.headerPanel);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "LicenseDialog";
        this.StartPosition = FormStartPosition.CenterScreen;
        this.headerPanel.ResumeLayout(false);
        this.headerPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)this.headerIcon).EndInit();
        this.footerPanel.ResumeLayout(false);
        this.footerPanel.PerformLayout();
        this.contentPanel.ResumeLayout(false);
        this.contentPanel.PerformLayout();
        this.ResumeLayout(false);
        this.AutoScaleDimensions = new SizeF(96f, 96f);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.PerformLayout();
    }
}
