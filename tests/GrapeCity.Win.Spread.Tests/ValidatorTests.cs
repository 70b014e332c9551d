using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 094's validation job: a validator holds a control's validate items; Validate checks the control's text
    // against them and reports the failed items' messages.
    public class ValidatorTests
    {
        [Fact]
        public void NumberRangeRefusesTextOutsideTheRangeOrNotANumber()
        {
            using (var validator = new GcCommonValidator())
            using (var box = new TextBox())
            {
                validator.GetValidateItems(box).Add(new InvalidNumberRange { MinValue = 1, MaxValue = 10, InvalidMessage = "1 to 10" });
                foreach (var text in new[] { "42", "ten" })
                {
                    box.Text = text;
                    validator.Validate(box);
                    Assert.Equal(new[] { "1 to 10" }, validator.GetInvalidMessages(box));
                }
                box.Text = "7";
                validator.Validate(box);
                Assert.Empty(validator.GetInvalidMessages(box));
            }
        }

        [Fact]
        public void ValidateChecksWithoutRunningTheActions()
        {
            using (var validator = new GcCommonValidator())
            using (var box = new TextBox())
            {
                validator.GetValidateItems(box).Add(new InvalidNumberRange { MinValue = 1, MaxValue = 10, InvalidMessage = "1 to 10" });
                validator.GetValidateActions(box).Add(new ValueProcess(ValueProcessOption.Clear));
                box.Text = "42";
                validator.Validate(box);
                Assert.Equal(new[] { "1 to 10" }, validator.GetInvalidMessages(box));
                Assert.Equal("42", box.Text);
            }
        }
    }
}
