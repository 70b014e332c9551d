using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Win.Spread.Protocol.EndPoints;
using Xunit;

namespace SpreadDesign.Tests
{
    /// <summary>The sheet's smart tag opens the sheet skin dialog on the design server; its OK reaches the sheet.</summary>
    public class SkinEditorTests
    {
        [Fact]
        public void SheetSkinDialogOkReachesTheSheet()
        {
            var session = new DesignerSession();
            var form = new Container();
            var spread = new RalraNo(LegacyBehaviors.None);
            form.Add(spread, "fpSpread1");
            form.Add(spread.Sheets[0], "fpSpread1_Sheet1");
            var sheet = spread.Sheets[0];
            Assert.True(sheet.RowHeader.Visible);

            // the user unticks the row header and presses OK in the dialog the server shows
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                var dialog = Application.OpenForms.OfType<SheetSkinsForm>().FirstOrDefault();
                if (dialog == null || !dialog.Visible) return;
                timer.Stop();
                Find<CheckBox>(dialog).First().Checked = false;
                ((Button)dialog.AcceptButton).PerformClick();
            };
            timer.Start();
            var response = session.Client.SendRequest<ShowSheetSkinEditorResponse>(new ShowSheetSkinEditorRequest(session.Client.GetProxy(sheet)));
            timer.Dispose();

            Assert.False(response.IsCancelled);
            Assert.False(sheet.RowHeader.Visible);
        }

        [Fact]
        public void SpreadSkinDialogCancelKeepsTheValue()
        {
            var session = new DesignerSession();
            var form = new Container();
            var spread = new RalraNo(LegacyBehaviors.None);
            form.Add(spread, "fpSpread1");
            var value = session.Client.GetProxy(spread.ActiveSkin);
            var context = new Context(session.Client.GetProxy(spread));

            // the user presses Cancel in the skin dialog the server shows
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                var dialog = Application.OpenForms.OfType<SpreadSkinsForm>().FirstOrDefault();
                if (dialog == null || !dialog.Visible) return;
                timer.Stop();
                ((Button)dialog.CancelButton).PerformClick();
            };
            timer.Start();
            var edited = new GrapeCity.Win.Spread.RemoteClient.Editor.SpreadSkinEditor().EditValue(context, context, value);
            timer.Dispose();

            Assert.Same(value, edited);
        }

        private sealed class Context : ITypeDescriptorContext
        {
            public Context(object instance) => Instance = instance;
            public IContainer Container => null;
            public object Instance { get; }
            public PropertyDescriptor PropertyDescriptor => null;
            public bool OnComponentChanging() => true;
            public void OnComponentChanged() { }
            public object GetService(System.Type serviceType) => null;
        }

        private static System.Collections.Generic.IEnumerable<T> Find<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T t) yield return t;
                foreach (var inner in Find<T>(c)) yield return inner;
            }
        }
    }
}
