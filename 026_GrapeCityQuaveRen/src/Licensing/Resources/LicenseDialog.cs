/*
 * Turns a GcLicenseInfo into the parts of a license dialog: a severity kind, a title, a header, a
 * body and an optional web link. Header and body follow the same decision order (usage mode, then
 * missing, invalid, non-trial and trial cases) and fill a localized LicenseResource format string
 * with the component type's Name, a line separator and the days left. The body method also
 * reports, through its out parameter, which web link to show, and GetDialogWebLinkText turns that
 * target into link text. The overloads without newLine use Environment.NewLine.
 */
namespace GrapeCity.QuaveRen.Licensing.Resources;

using GrapeCity.Licenses;
using System;
using System.ComponentModel;

enum LicenseDialogKind {
    Error,
    Warning,
    Info,
}

enum LicenseDialogWebLinkTarget {
    None,
    GotoWebFAQ,
    GotoWebActivation,
    GotoWebShop,
}

static class LicenseDialogResource {

    /// <summary>
    /// Error for empty, missing or invalid licenses; Warning only for an expired trial; every other
    /// case, including an expired non-trial license, is Info.
    /// </summary>
    public static LicenseDialogKind GetDialogKind(GcLicenseInfo licenseInfo) {
        if (licenseInfo.IsEmpty || !licenseInfo.Exist || !licenseInfo.Valid) {
            return LicenseDialogKind.Error;
        }

        if (licenseInfo.IsTrial && licenseInfo.Expired) {
            return LicenseDialogKind.Warning;
        }

        return LicenseDialogKind.Info;
    }

    public static string GetDialogTitle(GcLicenseInfo licenseInfo) {
        if (licenseInfo.IsTrial) {
            return LicenseResource.TrialVersion;
        }
        else {
            return LicenseResource.DialogText;
        }
    }

    public static string GetDialogHeaderText(Type componentType, GcLicenseInfo licenseInfo) {
        return GetDialogHeaderText(componentType, licenseInfo, Environment.NewLine); 
    }

    /// <summary>
    /// Design time does not test IsEmpty, unlike run time. A non-trial PRO license matches no
    /// branch and falls through to the InvalidOperationException, so callers must not request a
    /// header for it.
    /// </summary>
    public static string GetDialogHeaderText(Type componentType, GcLicenseInfo licenseInfo, string newLine) {
        string componentName = componentType .Name;

        if (licenseInfo.UsageMode == LicenseUsageMode.Designtime) {
            if (!licenseInfo.Exist) {
                return String.Format(LicenseResource.DesignNotExistHeader, componentName, newLine);
            }
            if (!licenseInfo.Valid) {
                return string.Format(LicenseResource.DesignInvalidHeader, componentName, newLine);
            }
            if (!licenseInfo.IsTrial) {
                if (!licenseInfo.IsPRO) {
                    return string.Format(LicenseResource.DesignTrialNeverExpiredHeader, componentName, newLine); 
                }
            }
            else {
                if (!licenseInfo.Expired) {
                    // Passes the component name, newLine and DaysLeft as format arguments 0, 1 and
                    // 2.
                    return string.Format(LicenseResource.DesignTrialNotExpiredHeader, componentName, newLine, licenseInfo.DaysLeft); 
                }
                return String.Format(LicenseResource.DesignTrialExpiredHeader, componentName, newLine);
            }
        }
        else {
            if (licenseInfo.IsEmpty) {
                // Run time checks IsEmpty before Exist, and this header gets no format arguments.
                return string.Format(LicenseResource.RunNoLicenseHeader);
            }
            if (!licenseInfo.Exist) {
                return string.Format(LicenseResource.RunNotExistHeader, componentName, newLine);
            }
            if (!licenseInfo.Valid) {
                return string.Format(LicenseResource.RunInvalidHeader, componentName, newLine);
            }
            if (!licenseInfo.IsTrial) {
                if (!licenseInfo.IsPRO) {
                    // Run-time trial headers get newLine as argument 0, without the component
                    // name.
                    return string.Format(LicenseResource.RunTrialNeverExpiredHeader, newLine); 
                }
            }
            else {
                if (!licenseInfo.Expired) {
                    return string.Format(LicenseResource.RunTrialNotExpiredHeader, newLine, licenseInfo.DaysLeft); 
                }
                return String.Format(LicenseResource.RunTrialExpiredHeader, newLine); 
            }
        }

        throw new InvalidOperationException();
    }
    public static string GetDialogBodyText(Type componentType, GcLicenseInfo licenseInfo, out LicenseDialogWebLinkTarget target) {
        return GetDialogBodyText( componentType, licenseInfo,Environment.NewLine, out target);
    }
    /// <summary>
    /// target starts as None and becomes GotoWebShop only in the design-time non-PRO, active-trial
    /// and expired-trial cases; run-time bodies keep None. A non-trial PRO license throws, as in
    /// the header method.
    /// </summary>
    public static string GetDialogBodyText(Type componentType, GcLicenseInfo licenseInfo, string newLine, out LicenseDialogWebLinkTarget target) {
        target = LicenseDialogWebLinkTarget.None;

        string componentName = componentType.Name;

        if (licenseInfo.UsageMode == LicenseUsageMode.Designtime) {
            if (!licenseInfo.Exist) {
                return string.Format(LicenseResource.DesignNotExistBody);
            }
            if (!licenseInfo.Valid) {
                return string.Format(LicenseResource.DesignInvalidBody);
            }
            if (!licenseInfo.IsTrial) {
                if (!licenseInfo.IsPRO) {
                    target = LicenseDialogWebLinkTarget.GotoWebShop;
                    return String.Format(LicenseResource.DesignTrialNeverExpiredBody);
                }
            }
            else {
                if (!licenseInfo.Expired) {
                    target = LicenseDialogWebLinkTarget.GotoWebShop;
                    return String.Format(LicenseResource.DesignTrialNotExpiredBodyShop, licenseInfo.DaysLeft);
                }
                target = LicenseDialogWebLinkTarget.GotoWebShop;
                // newLine fills arguments 0, 1 and 2 of this format.
                return String.Format(LicenseResource.DesignTrialExpiredBody, newLine, newLine, newLine);
            }
        }
        else {
            if (licenseInfo.IsEmpty) {
                return string.Format(LicenseResource.RunNoLicenseBody, componentType.Name);
            }
            if (!licenseInfo.Exist) {
                return string.Format(LicenseResource.RunNotExistBody, componentName);
            }
            if (!licenseInfo.Valid) {
                return string.Format(LicenseResource.RunInvalidBody, componentName);
            }
            if (!licenseInfo.IsTrial) {
                if (!licenseInfo.IsPRO) {
                    return string.Format(LicenseResource.RunTrialNeverExpiredBody, componentName);
                }
            }
            else {
                if (!licenseInfo.Expired) {
                    return string.Format(LicenseResource.RunTrialNotExpiredBody, componentName);
                }
                return String.Format(LicenseResource.RunTrialExpiredBody, componentName);
            }
        }

        throw new InvalidOperationException();
    }

    /// <summary>
    /// None and any unlisted value throw, so call this only when GetDialogBodyText returned a
    /// target other than None.
    /// </summary>
    public static string GetDialogWebLinkText(LicenseDialogWebLinkTarget target) {
        switch (target) {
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
