/// <summary>
/// Represents a default license.
/// </summary>
internal class ColorPanelBase : System.ComponentModel.License
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ColorPanelBase" /> class.
    /// </summary>
    public ColorPanelBase(string licenseKey)
    {
        this.licenseKey = licenseKey;
    }

    /// <summary>
    /// Gets the license key.
    /// </summary>
    public override string LicenseKey
    {
        get
        {
            return this.licenseKey;
        }
    }

    /// <summary>
    /// Releases all resources used by this instance.
    /// </summary>
    public override void Dispose()
    {
    }

    private string licenseKey;
}
