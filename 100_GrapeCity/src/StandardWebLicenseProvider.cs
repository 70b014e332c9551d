/// <summary>
/// Web license provider variant that reports itself as not a professional component.
/// </summary>
internal class StandardWebLicenseProvider : global::WebLicenseProvider {
    internal override bool ProfessionalComponent {
        get {
            return false;
        }
    }
    public StandardWebLicenseProvider() {
    }
}
