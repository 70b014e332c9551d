/*
 * Maps a license state to the parts of a license dialog: a severity kind, a title, header and body
 * text built from resource templates, and link text. Header and body use the same decision tree.
 * They split first on design time versus run time, then on missing, invalid, trial, expired and
 * PRO flags. The body method also reports through its out parameter which web link to offer, and
 * GetDialogWebLinkText turns that target into text. A valid, non-trial PRO license matches no
 * branch and ends in InvalidOperationException.
 */
using System;
using System.ComponentModel;
using GrapeCity.Licenses;
using GrapeCity.QuaveRen;

namespace GrapeCity.QuaveRen.Licensing.Resources
{
	/// <summary>
	/// Generate the LicenseDialog information.
	/// </summary>
	internal static class LicenseDialogResource
	{
		/// <summary>
		/// Formatted once at type initialization from the resource template and the executing
		/// assembly's major version, then reused by every header that names the product.
		/// </summary>
		private static readonly string ProductName = string.Format(LicenseResource.About_ProductName, global::AssemblyInfo.MajorVersion);
		/// <summary>
		/// Gets the LicenseDialog kind.
		/// </summary>
		/// <param name="licenseInfo">The license information.</param>
		/// <returns>LicenseDialogKind.</returns>
		public static LicenseDialogKind GetDialogKind(GcLicenseInfo licenseInfo)
		{
			// Error takes precedence over any trial state. A valid but expired trial gives
			// Warning. Every other valid license, trial or not, gives Info.
			if (licenseInfo.IsEmpty || !licenseInfo.Exist || !licenseInfo.Valid)
			{
				return LicenseDialogKind.Error;
			}
			else if (licenseInfo.IsTrial && licenseInfo.Expired)
			{
				return LicenseDialogKind.Warning;
			}
			else
			{
				return LicenseDialogKind.Info;
			}
		}

		/// <summary>
		/// Gets the title of LicenseDialog.
		/// </summary>
		/// <param name="licenseInfo">The license information.</param>
		/// <returns>System.String.</returns>
		public static string GetDialogTitle(GcLicenseInfo licenseInfo)
		{
			// The title depends only on the trial flag, not on whether the license exists or is
			// valid.
			if (licenseInfo.IsTrial)
			{
				return LicenseResource.TrialVersion;
			}

			return LicenseResource.DialogText;
		}

		/// <summary>
		/// Gets the Header of LicenseDialog.
		/// </summary>
		/// <param name="componentType">The componentType of LicenseProvider</param>
		/// <param name="licenseInfo">The license information.</param>
		/// <returns>System.String.</returns>
		public static string GetDialogHeaderText(Type componentType, GcLicenseInfo licenseInfo)
		{
			// Uses Environment.NewLine; the other overload lets a caller supply its own line
			// separator for the templates.
			return GetDialogHeaderText(componentType, licenseInfo, Environment.NewLine);
		}

		/// <summary>
		/// Gets the Header of LicenseDialog.
		/// </summary>
		/// <param name="componentType">The componentType of LicenseProvider</param>
		/// <param name="licenseInfo">The license information.</param>
		/// <param name="newLine">The NewLine string.</param>
		/// <returns>System.String.</returns>
		public static string GetDialogHeaderText(Type componentType, GcLicenseInfo licenseInfo, string newLine)
		{
			// componentType must not be null, since reading Name on null throws
			// NullReferenceException.
			var componentName = componentType.Name;

			// At design time IsEmpty is never checked, so an empty license is reported by the
			// Exist or Valid branches. Exist is tested before Valid, so a missing license gets the
			// not-exist header even when Valid is also false.
			if (licenseInfo.UsageMode == LicenseUsageMode.Designtime)
			{
				if (!licenseInfo.Exist)
				{
					return String.Format(LicenseResource.DesignNotExistHeader, ProductName, componentName, newLine);
				}
				else if (!licenseInfo.Valid)
				{
					return String.Format(LicenseResource.DesignInvalidHeader, componentName, newLine);
				}
				else
				{
					if (!licenseInfo.IsTrial)
					{
						// A non-trial PRO license skips this return and falls through to the throw
						// at the end.
						if (!licenseInfo.IsPRO)
						{
							return String.Format(LicenseResource.DesignTrialNeverExpiredHeader, ProductName, componentName, newLine);
						}
					}
					else
					{
						if (!licenseInfo.Expired)
						{
							// The argument order here is product, newline, days left, so this
							// template's placeholders differ from the other headers.
							return String.Format(LicenseResource.DesignTrialNotExpiredHeader, ProductName, newLine, licenseInfo.DaysLeft);
                        }
						else
						{
							return String.Format(LicenseResource.DesignTrialExpiredHeader, ProductName, newLine);
						}
					}
 				}
			}
			else
			{
				// At run time IsEmpty is tested first. Its template is formatted with no
				// arguments.
				if (licenseInfo.IsEmpty)
				{
					return String.Format(LicenseResource.RunNoLicenseHeader);
				}
				else if (!licenseInfo.Exist)
				{
					return String.Format(LicenseResource.RunNotExistHeader, ProductName, componentName, newLine);
				}
				else if (!licenseInfo.Valid)
				{
					return String.Format(LicenseResource.RunInvalidHeader, componentName, newLine);
				}
				else
				{
					if (!licenseInfo.IsTrial)
					{
						if (!licenseInfo.IsPRO)
						{
							return String.Format(LicenseResource.RunTrialNeverExpiredHeader, newLine);
						}
					}
					else
					{
						if (!licenseInfo.Expired)
						{
							return String.Format(LicenseResource.RunTrialNotExpiredHeader, newLine, licenseInfo.DaysLeft);
						}
						else
						{
							return String.Format(LicenseResource.RunTrialExpiredHeader, newLine);
						}
					}
				}
			}

			// This is reached only for a valid, non-trial PRO license in either mode, since every
			// other path returns.
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Gets the Body of LicenseDialog.
		/// </summary>
		/// <param name="componentType">The componentType of LicenseProvider</param>
		/// <param name="licenseInfo">The license information.</param>
		/// <param name="target">The web link target of the dialog.</param>
		/// <returns>System.String.</returns>
		public static string GetDialogBodyText(Type componentType, GcLicenseInfo licenseInfo, out LicenseDialogWebLinkTarget target)
		{
			return GetDialogBodyText(componentType, licenseInfo, Environment.NewLine, out target);
		}

		/// <summary>
		/// Gets the Body of LicenseDialog.
		/// </summary>
		/// <param name="componentType">The componentType of LicenseProvider</param>
		/// <param name="licenseInfo">The license information.</param>
		/// <param name="newLine">The NewLine string.</param>
		/// <param name="target">The web link target of the dialog.</param>
		/// <returns>System.String.</returns>
		public static string GetDialogBodyText(Type componentType, GcLicenseInfo licenseInfo, string newLine, out LicenseDialogWebLinkTarget target)
		{
			// Only the design-time trial and non-PRO branches set GotoWebShop, so run-time results
			// and the missing or invalid cases keep None. Passing None to GetDialogWebLinkText
			// throws, so callers must check the target first.
			target = LicenseDialogWebLinkTarget.None;
			var componentName = componentType.Name;
			if (licenseInfo.UsageMode == LicenseUsageMode.Designtime)
			{
				if (!licenseInfo.Exist)
				{
					return String.Format(LicenseResource.DesignNotExistBody);
				}
				else if (!licenseInfo.Valid)
				{
					return String.Format(LicenseResource.DesignInvalidBody);
				}
				else
				{
					if (!licenseInfo.IsTrial)
					{
						if (!licenseInfo.IsPRO)
						{
							target = LicenseDialogWebLinkTarget.GotoWebShop;
							return String.Format(LicenseResource.DesignTrialNeverExpiredBody);
						}
					}
					else
					{
						if (!licenseInfo.Expired)
						{
							target = LicenseDialogWebLinkTarget.GotoWebShop;
							return String.Format(LicenseResource.DesignTrialNotExpiredBodyShop, licenseInfo.DaysLeft);
						}
						else
						{
							target = LicenseDialogWebLinkTarget.GotoWebShop;
							// The expired-trial template receives the line separator three times,
							// presumably for blank lines between its paragraphs.
							return String.Format(LicenseResource.DesignTrialExpiredBody, newLine, newLine, newLine);
						}
					}
				}
			}
			else
			{
				// As in the header, run time checks IsEmpty before Exist and Valid, and each
				// run-time body names only the component.
				if (licenseInfo.IsEmpty)
				{
					return String.Format(LicenseResource.RunNoLicenseBody, componentType.Name);
				}
				else if (!licenseInfo.Exist)
				{
					return String.Format(LicenseResource.RunNotExistBody, componentName);
				}
				else if (!licenseInfo.Valid)
				{
					return String.Format(LicenseResource.RunInvalidBody, componentName);
				}
				else
				{
					if (!licenseInfo.IsTrial)
					{
						if (!licenseInfo.IsPRO)
						{
							return String.Format(LicenseResource.RunTrialNeverExpiredBody, componentName);
						}
					}
					else
					{
						if (!licenseInfo.Expired)
						{
							return String.Format(LicenseResource.RunTrialNotExpiredBody, componentName);
						}
						else
						{
							return String.Format(LicenseResource.RunTrialExpiredBody, componentName);
						}
					}
				}
			}

			// The same uncovered state as in the header method, a valid non-trial PRO license,
			// ends here.
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Gets the WebLink Text of LicenseDialog.
		/// </summary>
		/// <param name="target">The LicenseDialogWebLinkTarget.</param>
		/// <returns>System.String.</returns>
		public static string GetDialogWebLinkText(LicenseDialogWebLinkTarget target)
		{
			// GetDialogBodyText only yields None or GotoWebShop. FAQ and Activation still map to
			// text, while None or any unlisted value throws.
			switch (target)
			{
				case LicenseDialogWebLinkTarget.GotoWebFAQ:
					return LicenseResource.DesignLinkFAQ;
				case LicenseDialogWebLinkTarget.GotoWebActivation:
					return LicenseResource.DesignLinkActivation;
				case LicenseDialogWebLinkTarget.GotoWebShop:
					return LicenseResource.DesignLinkShop;
				default:
					throw new InvalidOperationException();
			}
		}
	}
}
