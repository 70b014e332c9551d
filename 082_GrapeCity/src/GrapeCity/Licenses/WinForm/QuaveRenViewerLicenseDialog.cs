/*
 * Viewer-specific dialog that swaps only the resource-filling step of LicenseDialog. The base
 * constructor creates the controls and then dispatches to the override here, so the base
 * InitializeResource never runs for instances of this class. Handlers for the links and the about
 * button are inherited unchanged and use the provider, component type and product stored by the
 * base constructor. The only difference in call shape from the base method is the runtime detail
 * call, which passes an extra null argument.
 */
using DataDynamics.QuaveRen.GrapeCity.Licenses;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;

namespace GrapeCity.Licenses.WinForm
{
	/// <summary>
	/// Viewer variant of the dialog. It repeats the base layout logic but takes every text and
	/// image from QuaveRenLicenseResource.
	/// </summary>
	internal class QuaveRenViewerLicenseDialog : LicenseDialog
	{
		#region public constructor

		/// <summary>
		/// All arguments go straight to the base constructor; this class keeps no state of its own.
		/// </summary>
		public QuaveRenViewerLicenseDialog( PowerToolsLicenseProvider provider, Type componentType, ProductInfo product, PowerToolsLicense license, Assembly licenseLocation )
			: base( provider, componentType, product, license, licenseLocation )
		{
		}

		#endregion

		#region protected override

		/// <summary>
		/// Runs from inside the base constructor, so the body of this class's constructor has not
		/// executed yet when it is called.
		/// </summary>
		protected override void InitializeResource( Type componentType, PowerToolsLicense license, Assembly licenseLocation )
		{
			// Set Resource
			LicenseDialogKind dialogKind = QuaveRenLicenseResource.GetDialogKind( license );
			switch ( dialogKind )
			{
				case LicenseDialogKind.Info:
					this.headerIcon.Image = new Bitmap( QuaveRenLicenseResource.InfoIcon );
					this.headerPanel.BackColor = Color.Green;
					this.headerText.ForeColor = Color.White;
					break;
				case LicenseDialogKind.Warning:
					this.headerIcon.Image = new Bitmap( QuaveRenLicenseResource.WarningIcon );
					this.headerPanel.BackColor = Color.Orange;
					this.headerText.ForeColor = Color.Black;
					break;
				case LicenseDialogKind.Error:
					this.headerIcon.Image = new Bitmap( QuaveRenLicenseResource.ErrorIcon );
					this.headerPanel.BackColor = Color.Orange;
					this.headerText.ForeColor = Color.Black;
					break;
				default:
					break;
			}
			this.Icon = new Icon( QuaveRenLicenseResource.GrapeCityIcon );
			this.Text = QuaveRenLicenseResource.GetDialogTitle();

			this.headerText.Text = QuaveRenLicenseResource.GetDialogHeaderText( componentType, license );
			// Header font is enlarged by the same 1.25 factor as the base, for example from 8 pt
			// to 10 pt.
			this.headerText.Font = new Font( DefaultFont.FontFamily, DefaultFont.Size * 1.25f );

			LicenseDialogWebLinkTarget webLinkTarget;
			// The out parameter receives which web page the link should open, and it is read only
			// in the design-time branch below.
			this.bodyText.Text = QuaveRenLicenseResource.GetDialogBodyText( componentType, license, out webLinkTarget );

			// Design time hides the detail box and shows the activate link and the about button;
			// any other usage mode shows only the detail box.
			if ( license.UsageMode == LicenseUsageMode.Designtime )
			{
				this.bodyDetailHeader.Visible = false;
				this.bodyDetail.Visible = false;

				this.bodyActivateLink.Visible = true;
				if ( PowerToolsLicenseProvider.IsTermSerialKey( license.LicenseKey ) )
				{
					this.bodyActivateLink.Text = QuaveRenLicenseResource.GetDialogTermActivateLinkText();
				}
				else
				{
					this.bodyActivateLink.Text = QuaveRenLicenseResource.GetDialogActivateLinkText();
				}
				this.bodyActivateLink.LinkClicked += new LinkLabelLinkClickedEventHandler( this.RunActivateTool );

				// The web link appears only for an existing, valid, non-term key, and its handler
				// depends on the target returned with the body text.
				if ( license.Exist && license.Valid )
				{
					if ( PowerToolsLicenseProvider.IsTermSerialKey( license.LicenseKey ) )
					{
						this.bodyWebLink.Visible = false;
					}
					else
					{
						this.bodyWebLink.Visible = true;
						this.bodyWebLink.Text = QuaveRenLicenseResource.GetDialogWebLinkText( webLinkTarget );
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
				this.aboutButton.Text = QuaveRenLicenseResource.GetDialogAboutButtonText();
				this.aboutButton.Click += new EventHandler( this.ShowAboutBox );
			}
			else
			{
				// Runtime
				this.bodyDetailHeader.Visible = true;
				this.bodyDetail.Visible = true;

				this.bodyWebLink.Visible = false;
				this.bodyActivateLink.Visible = false;
				this.aboutButton.Visible = false;

				this.bodyDetailHeader.Text = QuaveRenLicenseResource.GetDialogDetailHeaderText();
				// The third argument is null here, and the base dialog's resource call has no
				// matching parameter.
				this.bodyDetail.Text = QuaveRenLicenseResource.GetDialogDetailInfo( componentType, license, null, licenseLocation );
			}

			// The OK text is set in both branches, and the button stays the accept button set up
			// in the designer.
			this.okButton.Text = QuaveRenLicenseResource.GetDialogOKButtonText();
		}

		#endregion

	}
}
