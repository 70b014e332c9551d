using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Win.Spread.Protocol.EndPoints;
using Xunit;

namespace SpreadDesign.Tests
{
    /// <summary>The scroll bar's buttons editor opens on the design server for the grid's scroll bar; its OK sets the buttons.</summary>
    public class ScrollBarButtonsEditorTests
    {
        [Fact]
        public void ButtonsEditorOkSetsTheScrollBarsButtons()
        {
            var session = new DesignerSession();
            var form = new Container();
            var spread = new RalraNo(LegacyBehaviors.None);
            form.Add(spread, "fpSpread1");

            // the user lists the parts and presses OK in the dialog the server shows
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "ScrollBarButtonsEditor");
                if (dialog == null || !dialog.Visible) return;
                timer.Stop();
                dialog.Controls.Find("Buttons", true)[0].Text = "BackwardLineButton, ForwardLineButton";
                ((Button)dialog.AcceptButton).PerformClick();
            };
            timer.Start();
            var response = session.Client.SendRequest<ShowScrollBarButtonsEditorResponse>(
                new ShowScrollBarButtonsEditorRequest(session.Client.GetProxy(spread.HorizontalScrollBar)));
            timer.Dispose();

            Assert.False(response.IsCancelled);
            Assert.Equal(new[] { "BackwardLineButton", "ForwardLineButton" }, spread.HorizontalScrollBar.Buttons);
        }
    }
}
