using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 088's theme controller: a control with its own ThemeChanged(object) method whose assembly declares no
    // ControlThemeVersion has empty versions, so it is themed through that method.
    public class ThemeControllerApplyTests
    {
        private class SelfThemedObject
        {
            public int Calls;

            private void ThemeChanged(object theme)
            {
                Calls++;
            }
        }

        [Fact]
        public void ApplyThemeToObject_OwnThemeChangedWithoutVersionType_IsCalled()
        {
            var target = new SelfThemedObject();

            Assert.True(C1ThemeController2.ApplyThemeToObject(target, null));
            Assert.Equal(1, target.Calls);
        }
    }
}
