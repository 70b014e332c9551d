using System.Drawing;
using GrapeCity.Framework.Views;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 150's PlaceHolder (hint text of an empty input box) and its normal and floating styles.
    public class PlaceHolderTests
    {
        [Fact]
        public void StylesFallBackToDefaultsAndSerializeOnlyChanges()
        {
            var holder = new PlaceHolder((GrapeCity.Framework.Views.Controls.ControlBase)null);
            Assert.False(holder.ShouldSerializeSelf());
            holder.NormalStyle.ForeColor = Color.Empty;
            Assert.Equal(SystemColors.GrayText, holder.NormalStyle.ForeColor);
            Assert.False(holder.ShouldSerializeSelf());
            Assert.Equal(0, holder.FloatingStyle.Height);
            holder.Text = "name";
            Assert.True(holder.ShouldSerializeSelf());
            holder.ResetSelf();
            Assert.Equal("PlaceHolder", holder.Text);
            Assert.False(holder.ShouldSerializeSelf());
        }

        [Fact]
        public void StyleWithoutOwnerCanBeSet()
        {
            var style = new PlaceHolderStyle();
            style.ForeColor = Color.Red;
            style.ContentAlignment = ContentAlignment.MiddleCenter;
            Assert.Equal(Color.Red, style.ForeColor);
            Assert.Equal(ContentAlignment.MiddleCenter, style.ContentAlignment);
        }
    }
}
