using System;
using System.ComponentModel;
using GrapeCity.Licenses;

namespace GrapeCity.QuaveRen.Licensing.Resources
{
    /// <summary>
    /// Resource to display the License Dialog.
    /// </summary>
    internal static class LicenseDialogResource
    {
        /// <summary>
        /// Returns the type of the dialog box icon to display.
        /// </summary>
        /// <param name="licenseInfo"><see cref="GcLicenseInfo"/> object to handle.</param>
        /// <returns>Icon type to display.</returns>
        public static LicenseDialogKind GetDialogKind(GcLicenseInfo licenseInfo)
        {
            // Any missing, absent or unverified license shows the error icon before trial state is
            // considered.
            if (licenseInfo.IsEmpty || !licenseInfo.Exist || !licenseInfo.Valid)
            {
                return LicenseDialogKind.Error;
            }
            // An expired trial only warns. A trial that has not expired and a full license share
            // the info icon.
            if (licenseInfo.IsTrial && licenseInfo.Expired)
            {
                return LicenseDialogKind.Warning;
            }
            return LicenseDialogKind.Info;
        }

        /// <summary>
        /// Returns the text to be displayed in the dialog title bar.
        /// </summary>
        /// <param name="licenseInfo"><see cref="GcLicenseInfo"/> object to handle.</param>
        /// <returns>Text to be displayed in the dialog title bar.</returns>
        public static string GetDialogTitle(GcLicenseInfo licenseInfo)
        {
            // The title depends only on trial status, so an invalid license that is not marked
            // trial gets the general dialog title.
            if (licenseInfo.IsTrial)
            {
                return LicenseResource.TrialVersion;
            }
            return LicenseResource.DialogText;
        }

        /// <summary>
        /// Returns the text to be displayed in the dialog header text.
        /// </summary>
        /// <param name="componentType">Type object of the viewer causing the dialog to open.</param>
        /// <param name="licenseInfo"><see cref="GcLicenseInfo"/> object to handle.</param>
        /// <returns>Text to be displayed in the dialog header text.</returns>
        /// <exception cref="InvalidOperationException">Invalid licensing information.</exception>
        /// <remarks>Newlines are recognized if '\n' is used.</remarks>
        public static string GetDialogHeaderText(Type componentType, GcLicenseInfo licenseInfo)
        {
            // Uses the platform newline. Callers needing '\n' for a text control should call the
            // overload directly.
            return GetDialogHeaderText(componentType, licenseInfo, Environment.NewLine);
        }

        /// <summary>
        /// Returns the text to be displayed in the dialog header text.
        /// </summary>
        /// <param name="componentType">Type object of the viewer causing the dialog to open.</param>
        /// <param name="licenseInfo"><see cref="GcLicenseInfo"/> object to handle.</param>
        /// <param name="newLine">Text indicating a newline.</param>
        /// <returns>Text to be displayed in the dialog header text.</returns>
        /// <exception cref="InvalidOperationException">Invalid licensing information.</exception>
        /// <remarks>Newlines are recognized if '\n' is used.</remarks>
        public static string GetDialogHeaderText(Type componentType, GcLicenseInfo licenseInfo, string newLine)
        {
            // Only the simple type name is used in the text, without the namespace.
            string name = componentType.Name;
            // Design-time checks run Exist, Valid, trial, then PRO, in that order. The first
            // failing check picks the message, so reordering changes which text wins when several
            // flags are set at once.
            switch (licenseInfo.UsageMode)
            {
                case LicenseUsageMode.Designtime:
                    // Design time has no IsEmpty check: an empty license here falls to whatever
                    // Exist or Valid report.
                    if (!licenseInfo.Exist)
                    {
                        return string.Format(LicenseResource.DesignNotExistHeader, name, newLine);
                    }
                    if (!licenseInfo.Valid)
                    {
                        return string.Format(LicenseResource.DesignInvalidHeader, name, newLine);
                    }
                    if (licenseInfo.IsTrial)
                    {
                        if (!licenseInfo.Expired)
                        {
                            // Format arguments are {0} name, {1} newline, {2} days left. The
                            // resource string must use these positions.
                            return string.Format(LicenseResource.DesignTrialNotExpiredHeader, name, newLine, licenseInfo.DaysLeft);
                        }
                        return string.Format(LicenseResource.DesignTrialExpiredHeader, name, newLine);
                    }
                    // A valid non-trial PRO license is treated as a state that should not open
                    // this dialog, and it throws.
                    if (licenseInfo.IsPRO)
                    {
                        throw new InvalidOperationException();
                    }
                    return string.Format(LicenseResource.DesignTrialNeverExpiredHeader, name, newLine);

                // Any usage mode other than Designtime is handled as runtime.
                case LicenseUsageMode.Runtime:
                default:
                    if (licenseInfo.IsEmpty)
                    {
                        // The no-license header takes no arguments, so the resource text must not
                        // contain placeholders.
                        return string.Format(LicenseResource.RunNoLicenseHeader);
                    }
                    if (!licenseInfo.Exist)
                    {
                        return string.Format(LicenseResource.RunNotExistHeader, name, newLine);
                    }
                    if (!licenseInfo.Valid)
                    {
                        return string.Format(LicenseResource.RunInvalidHeader, name, newLine);
                    }
                    if (licenseInfo.IsTrial)
                    {
                        if (!licenseInfo.Expired)
                        {
                            // The runtime trial header has no component name: {0} is the newline
                            // and {1} is the days left.
                            return string.Format(LicenseResource.RunTrialNotExpiredHeader, newLine, licenseInfo.DaysLeft);
                        }
                        return string.Format(LicenseResource.RunTrialExpiredHeader, newLine);
                    }
                    if (licenseInfo.IsPRO)
                    {
                        throw new InvalidOperationException();
                    }
                    return string.Format(LicenseResource.RunTrialNeverExpiredHeader, newLine);
            }
        }

        /// <summary>
        /// Returns the text to be displayed in the dialog body text.
        /// </summary>
        /// <param name="componentType">Type object of the viewer causing the dialog to open.</param>
        /// <param name="licenseInfo"><see cref="GcLicenseInfo"/> object to handle.</param>
        /// <param name="target">Displays the type of web link targeted.</param>
        /// <returns>Text to be displayed in the dialog body text.</returns>
        /// <exception cref="InvalidOperationException">Invalid licensing information.</exception>
        /// <remarks>Newlines are recognized if '\n' is used.</remarks>
        public static string GetDialogBodyText(Type componentType, GcLicenseInfo licenseInfo, out LicenseDialogWebLinkTarget target)
        {
            // Uses the platform newline. Only the design-time expired-trial body actually uses the
            // newline.
            return GetDialogBodyText(componentType, licenseInfo, Environment.NewLine, out target);
        }

        /// <summary>
        /// Returns the text to be displayed in the dialog body text.
        /// </summary>
        /// <param name="componentType">Type object of the viewer causing the dialog to open.</param>
        /// <param name="licenseInfo"><see cref="GcLicenseInfo"/> object to handle.</param>
        /// <param name="newLine">Text indicating a newline.</param>
        /// <param name="target">Displays the type of web link targeted.</param>
        /// <returns>Text to be displayed in the dialog body text.</returns>
        /// <exception cref="InvalidOperationException">Invalid licensing information.</exception>
        /// <remarks>'\n' is used to recognize a newline.</remarks>
        public static string GetDialogBodyText(Type componentType, GcLicenseInfo licenseInfo, string newLine, out LicenseDialogWebLinkTarget target)
        {
            // Paths that leave target unchanged return the enum default. GetDialogWebLinkText
            // throws for that value unless it matches one of its three cases.
            target = default(LicenseDialogWebLinkTarget);
            string name = componentType.Name;
            switch (licenseInfo.UsageMode)
            {
                case LicenseUsageMode.Designtime:
                    if (!licenseInfo.Exist)
                    {
                        return string.Format(LicenseResource.DesignNotExistBody);
                    }
                    if (!licenseInfo.Valid)
                    {
                        return string.Format(LicenseResource.DesignInvalidBody);
                    }
                    if (licenseInfo.IsTrial)
                    {
                        if (!licenseInfo.Expired)
                        {
                            // Only the design-time trial and unlimited paths offer the shop link.
                            // Error and runtime bodies keep the default target.
                            target = LicenseDialogWebLinkTarget.GotoWebShop;
                            return string.Format(LicenseResource.DesignTrialNotExpiredBodyShop, licenseInfo.DaysLeft);
                        }
                        target = LicenseDialogWebLinkTarget.GotoWebShop;
                        // The same newline fills {0}, {1} and {2} in the resource text.
                        return string.Format(LicenseResource.DesignTrialExpiredBody, newLine, newLine, newLine);
                    }
                    if (licenseInfo.IsPRO)
                    {
                        throw new InvalidOperationException();
                    }
                    target = LicenseDialogWebLinkTarget.GotoWebShop;
                    return string.Format(LicenseResource.DesignTrialNeverExpiredBody);

                case LicenseUsageMode.Runtime:
                default:
                    if (licenseInfo.IsEmpty)
                    {
                        // Same value as name: componentType.Name.
                        return string.Format(LicenseResource.RunNoLicenseBody, componentType.Name);
                    }
                    if (!licenseInfo.Exist)
                    {
                        return string.Format(LicenseResource.RunNotExistBody, name);
                    }
                    if (!licenseInfo.Valid)
                    {
                        return string.Format(LicenseResource.RunInvalidBody, name);
                    }
                    if (licenseInfo.IsTrial)
                    {
                        if (!licenseInfo.Expired)
                        {
                            return string.Format(LicenseResource.RunTrialNotExpiredBody, name);
                        }
                        return string.Format(LicenseResource.RunTrialExpiredBody, name);
                    }
                    if (licenseInfo.IsPRO)
                    {
                        throw new InvalidOperationException();
                    }
                    return string.Format(LicenseResource.RunTrialNeverExpiredBody, name);
            }
        }

        /// <summary>
        /// Returns the text to be displayed on the web link.
        /// </summary>
        /// <param name="target">Type of web link to target.</param>
        /// <returns>Text to be displayed on the web link.</returns>
        public static string GetDialogWebLinkText(LicenseDialogWebLinkTarget target)
        {
            // Every target without a case falls through to the exception, including the default
            // that GetDialogBodyText may return.
            switch (target)
            {
                case LicenseDialogWebLinkTarget.GotoWebFAQ:
                    return LicenseResource.DesignLinkFAQ;

                case LicenseDialogWebLinkTarget.GotoWebActivation:
                    return LicenseResource.DesignLinkActivation;

                case LicenseDialogWebLinkTarget.GotoWebShop:
                    return LicenseResource.DesignLinkShop;
            }
            throw new InvalidOperationException();
        }
    }
}
