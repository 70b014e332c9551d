using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// 100: the tool that shows this machine's web licence key (GrapeCity.QuaveRen.Licensing.exe).
public class LicensingToolTests
{
    static Assembly Tool => Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GrapeCity.QuaveRen.Licensing.exe"));

    [Fact]
    public void MainForm_WithoutMachineLicence_ShowsNotLicensedAndDisablesCopying()
    {
        using (var form = (Form)Activator.CreateInstance(Tool.GetType("GrapeCity.QuaveRen.Licensing.MainForm")))
        {
            foreach (var name in new[] { "txtSerial", "txtWebKey", "txtWebConfig" })
                Assert.Equal("MachineIsNotLicensed", form.Controls[name].Text);
            Assert.False(form.Controls["btnCopyWebKey"].Enabled);
            Assert.False(form.Controls["btnCopyWebConfig"].Enabled);
        }
    }

    [Fact]
    public void WebProvider_WithoutAnyLicence_RefusesTheComponentAtRunTime()
    {
        var provider = (LicenseProvider)Activator.CreateInstance(Tool.GetType("StandardWebLicenseProvider"));
        var e = Assert.Throws<LicenseException>(() => provider.GetLicense(new LicenseContext(), typeof(LicensingToolTests), null, true));
        Assert.Equal("Exception_WebLicenseMessage", e.Message);
    }
}
