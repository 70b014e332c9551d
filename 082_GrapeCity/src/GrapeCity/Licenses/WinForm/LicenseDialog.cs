/*
 * Builds a fixed-border form that reports a component's license state. The constructor stores the
 * provider, component type and product, creates the header, body and footer controls in
 * InitializeComponent, then calls the overridable InitializeResource to fill texts, colours and
 * link handlers from the license. InitializeResource must run after InitializeComponent because it
 * writes into the controls that method creates. Design-time licenses get activation and web links
 * plus an about button, while any other usage mode gets a read-only detail box instead. The link
 * and button handlers pass the stored product or component type back to the provider.
 */
using DataDynamics.QuaveRen;
using DataDynamics.QuaveRen.GrapeCity.Licenses;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace GrapeCity.Licenses.WinForm
{
	internal class LicenseDialog : Form
	{
		#region private field

		/// <summary>
		/// Used only by the about button, which asks the provider to show its box for
		/// _componentType.
		/// </summary>
		private readonly PowerToolsLicenseProvider _provider;
		private readonly Type _componentType;
		/// <summary>
		/// Handed to the activation tool when the activate link is clicked, and exposed to
		/// subclasses through Product.
		/// </summary>
		private readonly ProductInfo _product;
		private IContainer components;
		protected Panel headerPanel;
		protected Panel footerPanel;
		protected Button aboutButton;
		protected Button okButton;
		protected Label headerText;
		protected PictureBox headerIcon;
		protected FlowLayoutPanel bodyLayoutPanel;
		protected Label bodyText;
		protected LinkLabel bodyWebLink;
		protected LinkLabel bodyActivateLink;
		protected Label bodyDetailHeader;
		protected TextBox bodyDetail;
		/// <summary>
		/// Cleared on the first activation, so focus is forced onto the OK button only once and
		/// later re-activations keep whatever control the user last focused.
		/// </summary>
		private bool _firstTime = true;
		#endregion

		#region public constructor

		public LicenseDialog( PowerToolsLicenseProvider provider, Type componentType, ProductInfo product, PowerToolsLicense license, Assembly licenseLocation )
		{
			_provider = provider;
			_componentType = componentType;
			_product = product;

			// Order matters: the controls must exist before InitializeResource fills them. Because
			// the call is virtual, a subclass override runs here, before the subclass constructor
			// body.
			InitializeComponent();
			InitializeResource( componentType, license, licenseLocation );
		}

		#endregion

		#region protected override

		protected override void OnActivated( EventArgs e )
		{
			if ( _firstTime )
			{
				this.okButton.Focus();
				_firstTime = false;
			}

			base.OnActivated( e );
		}

		#endregion

		#region protected method

		/// <summary>
		/// Picks the header icon and colours from the dialog kind. Info uses green with white text,
		/// Warning and Error share orange with black text, and any other kind keeps the designer
		/// defaults. The body-text call also returns, through its out parameter, which web page the
		/// link should open.
		/// </summary>
		protected virtual void InitializeResource( Type componentType, PowerToolsLicense license, Assembly licenseLocation )
		{
			// Set Resource
			LicenseDialogKind dialogKind = LicenseResource.GetDialogKind( license );
			switch ( dialogKind )
			{
				case LicenseDialogKind.Info:
					this.headerIcon.Image = new Bitmap( LicenseResource.InfoIcon );
					this.headerPanel.BackColor = Color.Green;
					this.headerText.ForeColor = Color.White;
					break;
				case LicenseDialogKind.Warning:
					this.headerIcon.Image = new Bitmap( LicenseResource.WarningIcon );
					this.headerPanel.BackColor = Color.Orange;
					this.headerText.ForeColor = Color.Black;
					break;
				case LicenseDialogKind.Error:
					this.headerIcon.Image = new Bitmap( LicenseResource.ErrorIcon );
					this.headerPanel.BackColor = Color.Orange;
					this.headerText.ForeColor = Color.Black;
					break;
				default:
					break;
			}
			this.Icon = new Icon( LicenseResource.GrapeCityIcon );
			this.Text = LicenseResource.GetDialogTitle();

			this.headerText.Text = LicenseResource.GetDialogHeaderText( componentType, license );
			// The header font is 1.25 times the default size, so an 8 pt default gives 10 pt.
			this.headerText.Font = new Font( DefaultFont.FontFamily, DefaultFont.Size * 1.25f );

			LicenseDialogWebLinkTarget webLinkTarget;
			this.bodyText.Text = LicenseResource.GetDialogBodyText( componentType, license, out webLinkTarget );

			// Design time shows the activate link and the about button and hides the detail box;
			// every other usage mode takes the else branch.
			if ( license.UsageMode == LicenseUsageMode.Designtime )
			{
				this.bodyDetailHeader.Visible = false;
				this.bodyDetail.Visible = false;

				this.bodyActivateLink.Visible = true;
				// Term serial keys get their own activation link text.
				if ( PowerToolsLicenseProvider.IsTermSerialKey( license.LicenseKey ) )
				{
					this.bodyActivateLink.Text = LicenseResource.GetDialogTermActivateLinkText();
				}
				else
				{
					this.bodyActivateLink.Text = LicenseResource.GetDialogActivateLinkText();
				}
				this.bodyActivateLink.LinkClicked += new LinkLabelLinkClickedEventHandler( this.RunActivateTool );

				// The web link shows only for an existing, valid, non-term key. The target
				// returned with the body text picks the handler, and an unmatched target leaves
				// the link visible with no handler attached.
				if ( license.Exist && license.Valid )
				{
					if ( PowerToolsLicenseProvider.IsTermSerialKey( license.LicenseKey ) )
					{
						this.bodyWebLink.Visible = false;
					}
					else
					{
						this.bodyWebLink.Visible = true;
						this.bodyWebLink.Text = LicenseResource.GetDialogWebLinkText( webLinkTarget );
						switch ( webLinkTarget )
						{
							case LicenseDialogWebLinkTarget.GotoWebFAQ:
								this.bodyWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler( this.GotoLink_FAQ );
								break;
							case LicenseDialogWebLinkTarget.GotoWebActivation:
								this.bodyWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler( this.GotoLink_Activation );
								break;
							case LicenseDialogWebLinkTarget.GotoWebShop:
								this.bodyWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler( this.GotoLink_Shop );
								break;
							default:
								break;
						}
					}
				}
				else
				{
					this.bodyWebLink.Visible = false;
				}

				this.aboutButton.Visible = true;
				this.aboutButton.Text = LicenseResource.GetDialogAboutButtonText();
				this.aboutButton.Click += new EventHandler( this.ShowAboutBox );
			}
			else
			{
				// Runtime
				this.bodyDetailHeader.Visible = true;
				this.bodyDetail.Visible = true;

				// Outside design time, only the detail header and the read-only detail text are
				// shown. The detail text is built from the component type, the license and the
				// licenseLocation assembly.
				this.bodyWebLink.Visible = false;
				this.bodyActivateLink.Visible = false;
				this.aboutButton.Visible = false;

				this.bodyDetailHeader.Text = LicenseResource.GetDialogDetailHeaderText();
				this.bodyDetail.Text = LicenseResource.GetDialogDetailInfo( componentType, license, licenseLocation );
			}

			this.okButton.Text = LicenseResource.GetDialogOKButtonText();
		}

		protected ProductInfo Product
		{
			get { return _product; }
		}

		protected void RunActivateTool( object sender, LinkLabelLinkClickedEventArgs e )
		{
			// Passes the product stored by the constructor, not the component type.
			PowerToolsLicenseProvider.RunActivateTool( _product );
		}

		protected void GotoLink_FAQ( object sender, LinkLabelLinkClickedEventArgs e )
		{
			// Any exception from launching the address is caught and dropped, so a click never
			// raises out of the dialog.
			try
			{
				Process.Start( "http://www.vendor.example/tools/support/technical/knowledge.asp" );
			}
			catch
			{
			}
		}

		protected void GotoLink_Activation( object sender, LinkLabelLinkClickedEventArgs e )
		{
			try
			{
				// Same catch-and-ignore pattern as GotoLink_FAQ.
				Process.Start( "http://www.vendor-jp.example/developer/support/license" );
			}
			catch
			{
			}
		}

		protected void GotoLink_Shop( object sender, LinkLabelLinkClickedEventArgs e )
		{
			try
			{
				Process.Start( "http://www.vendor-jp.example/developer/purchase/how-to-buy" );
			}
			catch
			{
			}
		}

		/// <summary>
		/// Opens the same address as GotoLink_Activation.
		/// </summary>
		protected void GotoLink_RuntimeLicense( object sender, LinkLabelLinkClickedEventArgs e )
		{
			try
			{
				Process.Start( "http://www.vendor-jp.example/developer/support/license" );
			}
			catch
			{
			}
		}

		protected void ShowAboutBox( object sender, EventArgs e )
		{
			// Uses the provider and component type captured in the constructor.
			this._provider.ShowAboutBox( this._componentType );
		}

		#endregion

		#region Designer

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose( bool disposing )
		{
			// components is disposed only on the explicit Dispose path; base.Dispose then releases
			// the form and its child controls.
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード

		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.headerPanel = new Panel();
			this.headerText = new Label();
			this.headerIcon = new PictureBox();
			this.footerPanel = new Panel();
			this.aboutButton = new Button();
			this.okButton = new Button();
			this.bodyLayoutPanel = new FlowLayoutPanel();
			this.bodyText = new Label();
			this.bodyWebLink = new LinkLabel();
			this.bodyActivateLink = new LinkLabel();
			this.bodyDetailHeader = new Label();
			this.bodyDetail = new TextBox();
			this.headerPanel.SuspendLayout();
			( (ISupportInitialize)( this.headerIcon ) ).BeginInit();
			this.footerPanel.SuspendLayout();
			this.bodyLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// headerPanel
			// 
			this.headerPanel.AutoSize = true;
			this.headerPanel.Controls.Add( this.headerText );
			this.headerPanel.Controls.Add( this.headerIcon );
			this.headerPanel.Dock = DockStyle.Top;
			this.headerPanel.Location = new Point( 0, 0 );
			this.headerPanel.Name = "headerPanel";
			this.headerPanel.Padding = new Padding( 2 );
			this.headerPanel.Size = new Size( 400, 50 );
			this.headerPanel.TabIndex = 0;
			// 
			// headerText
			// 
			this.headerText.AutoSize = true;
			this.headerText.Location = new Point( 48, 7 );
			this.headerText.Margin = new Padding( 0, 5, 5, 5 );
			this.headerText.MaximumSize = new Size( 385 - 40, 0 );
			this.headerText.MinimumSize = new Size( 385 - 40, 0 );
			this.headerText.Name = "headerText";
			this.headerText.Size = new Size( 385 - 40, 13 );
			this.headerText.TabIndex = 0;
			// 
			// headerIcon
			// 
			this.headerIcon.Location = new Point( 7, 7 );
			this.headerIcon.Margin = new Padding( 5 );
			this.headerIcon.Name = "headerIcon";
			this.headerIcon.Size = new Size( 36, 36 );
			this.headerIcon.SizeMode = PictureBoxSizeMode.StretchImage;
			this.headerIcon.TabIndex = 0;
			this.headerIcon.TabStop = false;
			// 
			// footerPanel
			// 
			this.footerPanel.AutoSize = true;
			this.footerPanel.Controls.Add( this.aboutButton );
			this.footerPanel.Controls.Add( this.okButton );
			this.footerPanel.Dock = DockStyle.Bottom;
			this.footerPanel.Location = new Point( 0, 286 );
			this.footerPanel.Name = "footerPanel";
			this.footerPanel.Size = new Size( 400, 38 );
			this.footerPanel.TabIndex = 2;
			// 
			// aboutButton
			// 
			this.aboutButton.Anchor = ( (AnchorStyles)( ( AnchorStyles.Bottom | AnchorStyles.Left ) ) );
			this.aboutButton.AutoSize = true;
			this.aboutButton.Location = new Point( 7, 7 );
			this.aboutButton.Margin = new Padding( 5 );
			this.aboutButton.Name = "aboutButton";
			this.aboutButton.Size = new Size( 80, 24 );
			this.aboutButton.TabIndex = 0;
			this.aboutButton.UseVisualStyleBackColor = true;
			// 
			// okButton
			// 
			this.okButton.Anchor = ( (AnchorStyles)( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
			this.okButton.AutoSize = true;
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new Point( 313, 7 );
			this.okButton.Margin = new Padding( 5 );
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size( 80, 24 );
			this.okButton.TabIndex = 1;
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// bodyLayoutPanel
			// 
			this.bodyLayoutPanel.AutoSize = true;
			this.bodyLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.bodyLayoutPanel.Controls.Add( this.bodyText );
			this.bodyLayoutPanel.Controls.Add( this.bodyWebLink );
			this.bodyLayoutPanel.Controls.Add( this.bodyActivateLink );
			this.bodyLayoutPanel.Controls.Add( this.bodyDetailHeader );
			this.bodyLayoutPanel.Controls.Add( this.bodyDetail );
			this.bodyLayoutPanel.Dock = DockStyle.Fill;
			this.bodyLayoutPanel.FlowDirection = FlowDirection.TopDown;
			this.bodyLayoutPanel.Location = new Point( 0, 50 );
			this.bodyLayoutPanel.Name = "flowLayoutPanel1";
			this.bodyLayoutPanel.Padding = new Padding( 2 );
			this.bodyLayoutPanel.Size = new Size( 400, 236 );
			this.bodyLayoutPanel.TabIndex = 1;
			this.bodyLayoutPanel.WrapContents = false;
			// 
			// bodyText
			// 
			this.bodyText.AutoSize = true;
			this.bodyText.Location = new Point( 7, 7 );
			this.bodyText.Margin = new Padding( 5 );
			this.bodyText.MaximumSize = new Size( 390 - 4, 0 );
			this.bodyText.MinimumSize = new Size( 390 - 4, 70 );
			this.bodyText.Name = "bodyText";
			this.bodyText.Size = new Size( 390 - 4, 70 );
			this.bodyText.TabIndex = 0;
			// 
			// bodyWebLink
			// 
			this.bodyWebLink.AutoSize = true;
			this.bodyWebLink.Location = new Point( 12, 80 );
			this.bodyWebLink.Margin = new Padding( 10, 2, 10, 2 );
			this.bodyWebLink.Name = "bodyWebLink";
			this.bodyWebLink.Size = new Size( 0, 13 );
			this.bodyWebLink.TabIndex = 1;
			// 
			// bodyActivateLink
			// 
			this.bodyActivateLink.AutoSize = true;
			this.bodyActivateLink.Location = new Point( 12, 95 );
			this.bodyActivateLink.Margin = new Padding( 10, 2, 10, 2 );
			this.bodyActivateLink.Name = "bodyActivateLink";
			this.bodyActivateLink.Size = new Size( 0, 13 );
			this.bodyActivateLink.TabIndex = 2;
			// 
			// bodyDetailHeader
			// 
			this.bodyDetailHeader.AutoSize = true;
			this.bodyDetailHeader.Location = new Point( 7, 113 );
			this.bodyDetailHeader.Margin = new Padding( 5, 5, 5, 0 );
			this.bodyDetailHeader.Name = "bodyDetailHeader";
			this.bodyDetailHeader.Size = new Size( 0, 13 );
			this.bodyDetailHeader.TabIndex = 3;
			// 
			// bodyDetail
			// 
			this.bodyDetail.Location = new Point( 7, 131 );
			this.bodyDetail.Margin = new Padding( 5 );
			this.bodyDetail.Multiline = true;
			this.bodyDetail.Name = "bodyDetail";
			this.bodyDetail.ReadOnly = true;
			this.bodyDetail.Size = new Size( 386, 100 );
			this.bodyDetail.TabIndex = 4;
			this.bodyDetail.WordWrap = false;
			// 
			// LicenseDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.BackColor = SystemColors.Window;
			this.ClientSize = new Size( 400, 324 );
			this.Controls.Add( this.bodyLayoutPanel );
			this.Controls.Add( this.footerPanel );
			this.Controls.Add( this.headerPanel );
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LicenseDialog";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.headerPanel.ResumeLayout( false );
			this.headerPanel.PerformLayout();
			( (ISupportInitialize)( this.headerIcon ) ).EndInit();
			this.footerPanel.ResumeLayout( false );
			this.footerPanel.PerformLayout();
			this.bodyLayoutPanel.ResumeLayout( false );
			this.bodyLayoutPanel.PerformLayout();
			this.ResumeLayout( false );
			this.PerformLayout();

		}

		#endregion

		#endregion
	}
}
