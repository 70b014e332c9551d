/*
 * Defines the license policy classes for the viewer components. Each subclass of
 * AboutBoxViewerBase names the Features value it requires and adjusts when license dialogs appear,
 * what error is raised, and how a runtime license is found. LicenseDialogBase holds the shared
 * behavior. It shows dialogs through LicenseDialog.ShowDialog with ShowAboutBox as the About
 * callback, and ends the process when a runtime dialog returns Abort. When
 * LicensingTools.IsAppToolsLicensingMode is set, dialogs are always allowed and the runtime
 * license is taken from the design-time license.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Permissions;
using GrapeCity.Licenses;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	/// <summary>
	/// Unlike the fixed-feature classes below, the required feature is chosen by the caller at
	/// construction.
	/// </summary>
	internal class WebLicense : AboutBoxViewerBase
	{
		internal override Features FeatureRequired { get; }

		public WebLicense(Features feature)
		{
			FeatureRequired = feature;
		}

		internal override void ShowDesignTimeLicenseDialog(Type componentType, LicenseInfo licenseInfoState, object instance)
			=> LicenseDialog.ShowDialog(ShowAboutBox, componentType, licenseInfoState, null, instance);

		/// <summary>
		/// A null or empty base message is returned unchanged. Otherwise it is wrapped in the web
		/// license format together with the product major version.
		/// </summary>
		internal override string GetEndApplicationMessage(LicenseInfo licenseInfo, Type componentType)
		{
			var message = base.GetEndApplicationMessage(licenseInfo, componentType);
			return string.IsNullOrEmpty(message) ? message : string.Format(Licensing.Strings.Exception_WebLicenseMessage, message, ProductConstantsCopy.MajorVersion);
		}

		/// <summary>
		/// Always throws, whatever the usage mode. The LicenseException carries the web error
		/// message built below.
		/// </summary>
		internal override void OnError(LicenseUsageMode actualUsageMode, Type type)
		{
			var errorCodeMessage = GetWebErrorCodeMessage();
			throw new LicenseException(type, null, errorCodeMessage);
		}

		private static string GetWebErrorCodeMessage()
		{
			var webLicenseMessage = Licensing.Strings.ErrorCodeMessage;
			return string.IsNullOrEmpty(webLicenseMessage) ? webLicenseMessage : string.Format(Licensing.Strings.Exception_WebLicenseMessage, webLicenseMessage, ProductConstantsCopy.MajorVersion);
		}

		/// <summary>
		/// Falls back to the design-time license when no runtime license is found.
		/// </summary>
		internal override LicenseInfo GetRunTimeLicense(Type componentType) => base.GetRunTimeLicense(componentType) ?? GetDesignTimeLicense(componentType);
	}

	internal class DesignerLicense : LicenseDialogBase
	{
		internal override Features FeatureRequired => Features.WinDesigner;

		/// <summary>
		/// A license with the WinDesigner feature is enough. Without it, a license is accepted only
		/// in app-tools mode, and only if it passes IsValid.
		/// </summary>
		public static bool IsLicensed(System.ComponentModel.License license)
		{
			if (LicenseExtensions.IsLicensed(license, Features.WinDesigner))
				return true;
			if (LicensingTools.IsAppToolsLicensingMode)
				return IsValid(license);
			return false;
		}

		/// <summary>
		/// Any License that is not a ProductLicense fails. A ProductLicense must be non-empty,
		/// exist, be valid and not be expired.
		/// </summary>
		private static bool IsValid(System.ComponentModel.License lic)
		{
			ProductLicense l = lic as ProductLicense;
			if (l != null && !l.Info.IsEmpty && l.Info.Exist && l.Info.Valid && !l.Info.Expired)
				return true;
			return false;
		}

		/// <summary>
		/// Suppresses the dialog only for an instance whose runtime type name is "EditorPane" and
		/// whose license is a trial. All other cases defer to the base rule.
		/// </summary>
		internal override bool ShouldShowDialog(LicenseUsageMode actualUsageMode, LicenseInfo licenseInfo, object instance)
		{
			if (instance != null)
			{
				if (instance.GetType().Name == "EditorPane" && licenseInfo.IsTrial)
					return false;
			}
			return base.ShouldShowDialog(actualUsageMode, licenseInfo, instance);
		}
	}

	internal sealed class EditorPaneLicense : LicenseDialogBase
	{
		internal override Features FeatureRequired => Features.EditorPane;
		public static bool IsLicensed(System.ComponentModel.License lic) => LicenseExtensions.IsLicensed(lic, Features.EditorPane);
	}

	internal class ViewerLicense : LicenseDialogBase
	{
		internal override Features FeatureRequired => Features.WinViewer;

		/// <summary>
		/// A null instance never gets a dialog. This check runs before LicenseDialogBase's
		/// app-tools override, so even that mode cannot show one.
		/// </summary>
		internal override bool AllowShowDialog(LicenseUsageMode actualUsageMode, LicenseInfo licenseInfo, object instance)
		{
			if (instance == null)
				return false;
			return base.AllowShowDialog(actualUsageMode, licenseInfo, instance);
		}
	}

	internal abstract class LicenseDialogBase : AboutBoxViewerBase
	{
		internal override bool AllowShowDialog(LicenseUsageMode actualUsageMode, LicenseInfo licenseInfo, object instance)
		{
			if (LicensingTools.IsAppToolsLicensingMode)
				return true;

			return base.AllowShowDialog(actualUsageMode, licenseInfo, instance);
		}

		internal override void ShowDesignTimeLicenseDialog(Type componentType, LicenseInfo licenseInfo, object instance)
			=> LicenseDialog.ShowDialog(ShowAboutBox, componentType, licenseInfo, null, instance);

		/// <summary>
		/// Only an Abort result ends the application; any other result returns normally.
		/// </summary>
		internal override void ShowRunTimeLicenseDialog(Type componentType, LicenseInfo licenseInfo, System.Reflection.Assembly licenseLocation, object instance)
		{
			if (LicenseDialog.ShowDialog(ShowAboutBox, componentType, licenseInfo, licenseLocation, instance) == System.Windows.Forms.DialogResult.Abort)
				EndApplication(licenseInfo.UsageMode, componentType, licenseInfo);
		}

		/// <summary>
		/// Exits the process only at runtime and outside the license compiler. If Environment.Exit
		/// throws, or in any other mode, the base class handles the shutdown.
		/// </summary>
		internal override void EndApplication(LicenseUsageMode actualUsageMode, Type componentType, LicenseInfo licenseInfo)
		{
			if (!LicenseProviderBase2<QuaveRenProduct>.IsLicenseCompiler && actualUsageMode == LicenseUsageMode.Runtime)
			{
				try
				{
					Environment.Exit(0);
				}
				catch (Exception)
				{
					base.EndApplication(actualUsageMode, componentType, licenseInfo);
				}
			}
			else
			{
				base.EndApplication(actualUsageMode, componentType, licenseInfo);
			}
		}

		internal override LicenseInfo GetRunTimeLicense(Type componentType)
		{
			if (LicensingTools.IsAppToolsLicensingMode)
				return GetDesignTimeLicense(componentType);
			return base.GetRunTimeLicense(componentType);
		}
	}
}
