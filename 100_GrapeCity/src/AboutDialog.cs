/// <summary>
/// Concrete about dialog that fills in the base form's abstract texts. Most come straight from
/// resource strings, a few are composed with string.Format, and both version lines come from the
/// assembly that defines the runtime type.
/// </summary>
internal class AboutDialog : AboutBoxFormBase {
    public AboutDialog() {
    }
    protected internal override string CopyrightYear {
        get {
            return "2020";
        }
    }
    protected internal override string Title {
        get {
            // Title depends on ProductName, which fills its own resource template with the fixed
            // argument "13". string.Format ignores surplus arguments, so a template without a {0}
            // placeholder simply drops the value.
            return string.Format(GrapeCity.Licenses.Strings.About_DialogTitle, ProductName);
        }
    }
    protected internal override string ProductSeries {
        get {
            return GrapeCity.Licenses.Strings.About_ProductSeries;
        }
    }
    protected internal override string ProductName {
        get {
            return string.Format(GrapeCity.Licenses.Strings.About_ProductName, "13");
        }
    }
    protected internal override string Copyright {
        get {
            return string.Format(GrapeCity.Licenses.Strings.About_CopyRight, CopyrightYear);
        }
    }
    protected internal override string WebURL {
        get {
            return GrapeCity.Licenses.Strings.About_WebURL;
        }
    }
    protected internal override string VersionPrompt {
        get {
            return GrapeCity.Licenses.Strings.About_VersionPrompt;
        }
    }
    protected internal override string FileVersionPrompt {
        get {
            return GrapeCity.Licenses.Strings.About_FileVersionPrompt;
        }
    }
    protected internal override string FileVersion {
        get {
            // The file version and the assembly version show the same value, because both are read
            // through GetVersion.
            return GetVersion();
        }
    }
    protected internal override string AssemblyVersionPrompt {
        get {
            return GrapeCity.Licenses.Strings.About_AssemblyVersionPrompt;
        }
    }
    protected internal override string AssemblyVersion {
        get {
            return GetVersion();
        }
    }
    protected internal override string ManufacturerName {
        get {
            return GrapeCity.Licenses.Strings.About_ManufacturerName;
        }
    }
    protected internal override string CompanyAddress {
        get {
            return GrapeCity.Licenses.Strings.About_CompanyAddress;
        }
    }
    protected internal override string LawInformation {
        get {
            return GrapeCity.Licenses.Strings.About_LawInformation;
        }
    }
    protected internal override string OKButtonCaption {
        get {
            return GrapeCity.Licenses.Strings.About_OKButtonCaption;
        }
    }
    private string GetVersion() {
        // base.GetType() still returns the runtime type, so the version is that of the assembly
        // defining the most derived class, printed in dotted form by Version.ToString().
        return base.GetType().Assembly.GetName().Version.ToString();
    }
}
