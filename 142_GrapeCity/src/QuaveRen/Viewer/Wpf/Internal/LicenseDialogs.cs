/*
 * Turns a LicenseInfo into what a license dialog shows: a severity kind, a title, a header, a body
 * text and an optional web link label. The header and body methods branch first on usage mode,
 * design time or run time, and then test the license in a fixed order: empty (run time only),
 * missing, invalid, trial expired or not, then non-PRO. A valid PRO license has no message, so
 * both methods throw InvalidOperationException for it. Texts are resource format strings filled
 * with the product name, the component type's name, a line break and the trial days left. The body
 * method also returns a link target, which GetDialogWebLinkText turns into link text.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Licensing.Resources;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	internal static class LicenseDialogs
	{
		#region Static Fields
		/// <summary>
		/// Built once, when the type is initialised, by filling the About_ProductName format with
		/// ProductConstantsCopy.MajorVersion.
		/// </summary>
		private static readonly string ProductName = string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.About_ProductName, ProductConstantsCopy.MajorVersion);
		#endregion

		#region Static Methods

		/// <summary>
		/// Empty, missing or invalid licenses are tested before any trial state, so an invalid
		/// trial is still Error. For example, a valid trial with Expired false gives Info, as does
		/// any non-trial license.
		/// </summary>
		public static LicenseDialogKind GetDialogKind(LicenseInfo licenseInfo)
		{
			if (licenseInfo.IsEmpty
					|| !licenseInfo.Exist
					|| !licenseInfo.Valid)
				return LicenseDialogKind.Error;
			else if (licenseInfo.IsTrial && licenseInfo.Expired)
				return LicenseDialogKind.Warning;
			else
				return LicenseDialogKind.Info;
		}

		/// <summary>
		/// Depends only on IsTrial, so an expired or invalid trial still gets the TrialVersion
		/// title.
		/// </summary>
		public static string GetDialogTitle(LicenseInfo licenseInfo)
		{
			if (licenseInfo.IsTrial)
				return GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.TrialVersion;
			else
				return GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.DialogText;
		}

		/// <summary>
		/// Uses Environment.NewLine as the line break passed into the format strings.
		/// </summary>
		public static string GetDialogHeaderText(Type componentType, LicenseInfo licenseInfo)
			=> GetDialogHeaderText(componentType, licenseInfo, Environment.NewLine);
		public static string GetDialogHeaderText(Type componentType, LicenseInfo licenseInfo, string newLine)
		{
			var name = componentType.Name;
			switch(licenseInfo.UsageMode)
			{
				// At design time IsEmpty is never tested, so an empty license falls through to the
				// Exist and Valid checks.
				case LicenseUsageMode.Designtime:
					if(!licenseInfo.Exist)
						return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.DesignNotExistHeader, ProductName, name, newLine);
					else if(!licenseInfo.Valid)
						return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.DesignInvalidHeader, name, newLine);
					else if (licenseInfo.IsTrial)
					{
						// Only the text that is not expired takes DaysLeft, as its third format
						// argument.
						if (licenseInfo.Expired)
							return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.DesignTrialExpiredHeader, ProductName, newLine);
						else
							return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.DesignTrialNotExpiredHeader, ProductName, newLine, licenseInfo.DaysLeft);
					}
					else if (!licenseInfo.IsPRO)
						return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.DesignTrialNeverExpiredHeader, ProductName, name, newLine);
					else
						throw new System.InvalidOperationException();
				case LicenseUsageMode.Runtime:
					// Passes no arguments, so this resource text must contain no placeholders, or
					// string.Format throws.
					if (licenseInfo.IsEmpty)
						return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.RunNoLicenseHeader, Array.Empty<object>());
					else if (!licenseInfo.Exist)
						return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.RunNotExistHeader, ProductName, name, newLine);
					else if (!licenseInfo.Valid)
						return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.RunInvalidHeader, name, newLine);
					else if(licenseInfo.IsTrial)
					{
						if (licenseInfo.Expired)
							return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.RunTrialExpiredHeader, newLine);
						else
							return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.RunTrialNotExpiredHeader, newLine, licenseInfo.DaysLeft);
					}
					else if(!licenseInfo.IsPRO)
						return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.RunTrialNeverExpiredHeader, newLine);
					else
						break;
			}
			// Reached by a valid PRO license at run time, or by any usage mode other than the two
			// handled cases.
			throw new InvalidOperationException();
		}
		public static string GetDialogBodyText(Type componentType, LicenseInfo licenseInfo, out LicenseDialogWebLinkTarget target)
			=> GetDialogBodyText(componentType, licenseInfo, Environment.NewLine, out target);
		public static string GetDialogBodyText(Type componentType, LicenseInfo licenseInfo, string newLine, out LicenseDialogWebLinkTarget target)
		{
			// Every error path and every run-time path leaves this as None, so only design-time
			// trial and non-PRO licenses offer a link.
			target = LicenseDialogWebLinkTarget.None;
			var name = componentType.Name;
			switch (licenseInfo.UsageMode)
			{
				case LicenseUsageMode.Designtime:
					if (!licenseInfo.Exist)
						return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.DesignNotExistBody);
					else if (!licenseInfo.Valid)
						return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.DesignInvalidBody);
					else if (licenseInfo.IsTrial)
					{
						target = LicenseDialogWebLinkTarget.GotoWebShop;
						if (licenseInfo.Expired)
							return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.DesignTrialExpiredBody, newLine, newLine, newLine);
						else
							return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.DesignTrialNotExpiredBodyShop, licenseInfo.DaysLeft);
					}
					else if (!licenseInfo.IsPRO)
					{
						target = LicenseDialogWebLinkTarget.GotoWebShop;
						return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.DesignTrialNeverExpiredBody);
					}
					else
						break;
				case LicenseUsageMode.Runtime:
					// componentType.Name is the same value as name here.
					if (licenseInfo.IsEmpty)
						return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.RunNoLicenseBody, componentType.Name);
					else if (!licenseInfo.Exist)
						return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.RunNotExistBody, name);
					else if (!licenseInfo.Valid)
						return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.RunInvalidBody, name);
					else if (licenseInfo.IsTrial)
					{
						if (licenseInfo.Expired)
							return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.RunTrialExpiredBody, name);
						else
							return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.RunTrialNotExpiredBody, name);
					}
					else if(!licenseInfo.IsPRO)
						return string.Format(GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.RunTrialNeverExpiredBody, name);
					else
						break;
			}
			// Design-time PRO licenses break out to here, whereas the header method throws inside
			// its case, so both end in the same exception.
			throw new InvalidOperationException();
		}

		public static string GetDialogWebLinkText(LicenseDialogWebLinkTarget target)
		{
			// Only the three link targets have text. None or any other value reaches the throw, so
			// a caller must check for None first.
			switch (target)
			{
				case LicenseDialogWebLinkTarget.GotoWebFAQ:
					return GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.DesignLinkFAQ;
				case LicenseDialogWebLinkTarget.GotoWebActivation:
					return GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.DesignLinkActivation;
				case LicenseDialogWebLinkTarget.GotoWebShop:
					return GrapeCity.QuaveRen.Licensing.Resources.LicenseResource.DesignLinkShop;
			}
			throw new InvalidOperationException();
		}

		#endregion
	}
}
