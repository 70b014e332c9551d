using System.Drawing;
using FarPoint.Win.Spread;
using GrapeCity.Win.Spread.Protocol.Endpoints.AlternatingRowCollection;
using GrapeCity.Win.Spread.Protocol.Endpoints.NamedStyleCollection;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Protocol.Values;
using Xunit;

namespace SpreadDesign.Tests
{
    /// <summary>The named style and alternating row dialogs' requests, on a sheet's own collections.</summary>
    public class StyleCollectionEditorTests
    {
        [Fact]
        public void AlternatingRowColourPaintsEveryOtherRow()
        {
            var session = new DesignerSession();
            var sheet = new RalraNo(LegacyBehaviors.None).Sheets[0];
            var viewModel = (ObjectProxy)session.Client.SendRequest<OpenCollectionEditorResponse>(new OpenCollectionEditorRequest(
                "FarPoint.Win.Spread.Design.AlternatingRowCollectionEditor", session.Client.GetProxy(sheet.AlternatingRows))).ViewModel;

            Assert.Equal(2, session.Client.SendRequest<GetAlternatingRowCollectionResponse>(new GetAlternatingRowCollectionRequest(viewModel)).Items.Length);
            // the property grid sets the second row's colour on the server
            sheet.AlternatingRows[1].BackColor = Color.LightBlue;
            var item = session.Client.SendRequest<GetUpdatedAlternatingRowResponse>(new GetUpdatedAlternatingRowRequest(viewModel, 1)).Item;
            Assert.Same(session.Client.GetProxy(sheet.AlternatingRows[1]), item.AlternatingRow);
            session.Client.SendRequest<AlternatingRowCollectionOKClickResponse>(new AlternatingRowCollectionOKClickRequest(viewModel));

            Assert.Equal(Color.LightBlue, sheet.Cells[3, 0].BackColor);
            Assert.Equal(sheet.DefaultStyle.BackColor, sheet.Cells[2, 0].BackColor);
            sheet.Cells[3, 0].BackColor = Color.Red;
            Assert.Equal(Color.Red, sheet.Cells[3, 0].BackColor);
        }

        [Fact]
        public void AddedNamedStyleColoursItsCellsAfterOk()
        {
            var session = new DesignerSession();
            var sheet = new RalraNo(LegacyBehaviors.None).Sheets[0];
            sheet.Cells[1, 1].StyleName = "Title";
            var viewModel = (ObjectProxy)session.Client.SendRequest<OpenCollectionEditorResponse>(new OpenCollectionEditorRequest(
                "FarPoint.Win.Spread.Design.NamedStyleCollectionEditor", session.Client.GetProxy(sheet.NamedStyles))).ViewModel;

            var added = session.Client.SendRequest<AddNamedStyleResponse>(new AddNamedStyleRequest(viewModel)).Item;
            // the property grid names the new style and sets its colour on the server
            var style = (NamedStyle)session.Server.GetObject(((IObjectHandleResolver)session.Client).GetHandle(added.NamedStyle));
            style.Name = "Title";
            style.BackColor = Color.Yellow;
            Assert.Equal("Title", session.Client.SendRequest<GetUpdatedNamedStyleResponse>(new GetUpdatedNamedStyleRequest(viewModel, 0)).Item.Text);
            session.Client.SendRequest<AddNamedStyleResponse>(new AddNamedStyleRequest(viewModel));
            // Cancel sends nothing more, so the sheet keeps its styles until OK
            Assert.Empty(sheet.NamedStyles);
            session.Client.SendRequest<RemoveNamedStyleResponse>(new RemoveNamedStyleRequest(viewModel, 1));
            session.Client.SendRequest<NamedStyleCollectionOKClickResponse>(new NamedStyleCollectionOKClickRequest(viewModel));

            Assert.Equal(new[] { "Title" }, System.Linq.Enumerable.Select(sheet.NamedStyles, s => s.Name));
            Assert.Equal(Color.Yellow, sheet.Cells[1, 1].BackColor);
            Assert.Equal(sheet.DefaultStyle.BackColor, sheet.Cells[1, 2].BackColor);
        }
    }
}
