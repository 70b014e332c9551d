using System.Linq;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    public class BalloonTipNotifyTests
    {
        [Fact]
        public void InvalidInputShowsTheInvalidMessageInABalloonAndValidInputHidesIt()
        {
            using (var form = new Form())
            {
                var box = new TextBox();
                form.Controls.Add(box);
                form.Show();
                var notify = new GcBalloonTipNotify();
                var context = new InternalValidateContext { Target = box, IsValid = false, InvalidMessages = "must be a number" };
                context.Evidence = new InternalValidateContext.ValidationEvidence(this);

                notify.InternalDoAction(context);

                BalloonTipWindow tip = Application.OpenForms.OfType<BalloonTipWindow>().Single();
                try
                {
                    Assert.True(tip.Visible);
                    Assert.Equal("must be a number", tip.TipInfo.Text);
                    // the configured information is shown through a copy: its text stays empty
                    Assert.Equal(string.Empty, notify.BalloonTipInformation.Text);
                    Assert.True(tip.Bounds.Top >= box.RectangleToScreen(box.ClientRectangle).Bottom);

                    context.IsValid = true;
                    notify.InternalDoAction(context);
                    Assert.False(tip.Visible);
                }
                finally
                {
                    tip.Dispose();
                }
            }
        }
    }
}
