using System;
using System.ComponentModel;
using C1.Util.Licensing;
using GrapeCity.Common;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>
    /// The ribbon job (a ribbon bar with a tab and buttons raising their commands) starts behind the licence check
    /// that RibbonControl2's constructor makes first: ProviderInfo4.RequestLicense(typeof(RibbonControl2), this).
    /// The ribbon's constructor cannot run under Mono (it calls Control.LogicalToDeviceUnits, which Mono's Windows
    /// Forms lacks), so the test runs the check the constructor runs (see README).
    /// </summary>
    public class RibbonTests
    {
        [Fact]
        public void Ribbon_Unlicensed_RefusedOnceThenCachedUnactivated()
        {
            // The type is looked up by name, without throwOnError: without the UI Automation stand-ins in the output
            // folder Mono caches the classes implementing UIAutomationProvider interfaces as broken once a licence
            // resolver has scanned this assembly's types, and GetType(name, true) would raise that failure. The
            // licence check only names the type, it lays out none of its fields.
            Type ribbon = typeof(ProviderInfo4).Assembly.GetType("RibbonControl2", false);
            Assert.Equal("RibbonControl2", ribbon?.FullName);

            // No licence on this machine: the first request refuses with a LicenseException for the ribbon type (no
            // dialog in a non-interactive session).
            var refusal = Assert.Throws<LicenseException>(() => ProviderInfo4.RequestLicense(ribbon, null));
            Assert.Equal(ribbon, refusal.LicensedType);

            // The refusal is notified once per process; later requests get the cached licence, still not activated.
            var cached = ProviderInfo4.RequestLicense(ribbon, null);
            Assert.Equal(ActivationState4.NoLicense, cached.State);
        }
    

        // the drawing toolbar's position: a saved value reads back, an unsaved name gives the default
        [Fact]
        public void RegistrySettings_SavedValueReadsBack()
        {
            string name = "RibbonTests" + Guid.NewGuid().ToString("N");
            Assert.Equal("12", RegistrySettings.LoadValue(name, "12"));
            RegistrySettings.SaveValue(name, "34");
            Assert.Equal("34", RegistrySettings.LoadValue(name, "12"));
            System.Windows.Forms.Application.UserAppDataRegistry.DeleteValue(name);
        }

        // the ribbon bar's licence provider grants no licence (the spread's product is not in the sources)
        [Fact]
        public void SpreadLicenseProvider_GrantsNoLicence()
        {
            var provider = new SpreadLicenseProvider();
            Assert.Null(provider.GetLicense(LicenseManager.CurrentContext, typeof(RibbonTests), null, false));
            Assert.Throws<LicenseException>(() => provider.GetLicense(LicenseManager.CurrentContext, typeof(RibbonTests), null, true));
        }

        // the numeric box's scientific format: 9999 as "E2" rounds up to a new leading digit, 1.00E+04
        [Fact]
        public void NumericBox_ScientificRoundingCarryRaisesTheExponent()
        {
            var format = new global::PatternFormatter(null, false);
            format.Initialize(System.Globalization.CultureInfo.InvariantCulture.NumberFormat, "E2", true, true);
            var number = new C1.Win.Ribbon.DecimalNumber2();
            number.SetValue(9999m);
            var state = new global::DisplayState();
            number.Format(format, state);
            Assert.Equal("1", state.Title);
            Assert.Equal("00", state.Subtitle);
            Assert.Equal("04", state.Tooltip);
            Assert.False(state.Checked);
        }
    }
}
