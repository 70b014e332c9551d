using System.Drawing;
using FarPoint.Win.Spread;
using GrapeCity.Win.Spread.Protocol.Endpoints.AlternatingRowCollection;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Xunit;

namespace SpreadDesign.Tests
{
    /// <summary>The alternating row dialog's requests, on a sheet's own rows.</summary>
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
    }
}
