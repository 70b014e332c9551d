using System;
using System.ComponentModel;
using GrapeCity.Common;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 156's licence manager over 088's licence data: with no licence anywhere the check stays in force.
    public class LicenseManagerTests
    {
        [Fact]
        public void NoLicenseGivesCachedUnlicensedRunTimeData()
        {
            var license = GcLicenseManager<LicenseProduct>.RunTimeLicense;
            Assert.Null(license.NativeData);
            Assert.True(license.IsTrial); // the run-time flag
            Assert.Equal(DateTime.MinValue, license.BaseDate);
            license.Evaluate(out ActivationState state, out _);
            Assert.Equal(ActivationState.NoLicense, state);
            Assert.Same(license, GcLicenseManager<LicenseProduct>.RunTimeLicense);
        }

        [Fact]
        public void NoDesignTimeLicenseSavesNoKey()
        {
            Assert.True(string.IsNullOrEmpty(GcLicenseManager<LicenseProduct>.DesignTimeLicense.NativeData));
            var context = new RecordingContext();
            GcLicenseManager<LicenseProduct>.WriteLicenseContext(context);
            Assert.Equal(0, context.Saved);
        }

        private sealed class RecordingContext : LicenseContext
        {
            public int Saved;

            public override void SetSavedLicenseKey(Type type, string key) => Saved++;
        }
    }
}
