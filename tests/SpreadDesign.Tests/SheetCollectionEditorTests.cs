using System;
using System.ComponentModel;
using System.Linq;
using FarPoint.Win.Spread;
using GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Xunit;

namespace SpreadDesign.Tests
{
    /// <summary>The sheet collection dialog's requests, as the client's editor sends them, on a grid sited on a form.</summary>
    public class SheetCollectionEditorTests
    {
        private static (DesignerSession, ObjectProxy viewModel, RalraNo spread, Container form) Open()
        {
            var session = new DesignerSession();
            var form = new Container();
            var spread = new RalraNo(LegacyBehaviors.None);
            form.Add(spread, "fpSpread1");
            form.Add(spread.Sheets[0], "fpSpread1_Sheet1");
            var viewModel = (ObjectProxy)session.Client.SendRequest<OpenCollectionEditorResponse>(
                new OpenCollectionEditorRequest("FarPoint.Win.Spread.Design.SheetCollectionEditor", session.Client.GetProxy(spread.Sheets))).ViewModel;
            return (session, viewModel, spread, form);
        }

        [Fact]
        public void AddRenameRemoveReachTheGridOnOk()
        {
            var (session, viewModel, spread, form) = Open();

            var added = session.Client.SendRequest<AddSheetItemResponse>(new AddSheetItemRequest(viewModel)).Item;
            Assert.Equal("Sheet2", added.Text);
            // the property grid renames the new sheet on the server
            spread.Sheets[1].SheetName = "Budget";
            Assert.Equal("Budget", session.Client.SendRequest<GetUpdatedSheetItemResponse>(new GetUpdatedSheetItemRequest(viewModel, 1)).Item.Text);
            session.Client.SendRequest<MoveUpSheetItemResponse>(new MoveUpSheetItemRequest(viewModel, 1));
            // the list's first entry is the grid's second sheet
            session.Client.SendRequest<SelectedSheetItemResponse>(new SelectedSheetItemRequest(viewModel, 0));
            Assert.Equal("Budget", spread.ActiveSheet.SheetName);
            session.Client.SendRequest<RemoveSheetItemResponse>(new RemoveSheetItemRequest(viewModel, 1));
            Assert.Equal(new[] { "Budget" }, session.Client.SendRequest<GetSheetItemsResponse>(new GetSheetItemsRequest(viewModel)).Items.Select(i => i.Text));

            session.Client.SendRequest<SheetCollectionOKClickResponse>(new SheetCollectionOKClickRequest(viewModel));

            Assert.Equal(new[] { "Budget" }, spread.Sheets.Select(s => s.SheetName));
            Assert.Same(spread, spread.Sheets[0].Parent);
            // the removed sheet left the form
            Assert.Equal(new[] { "fpSpread1" }, form.Components.Cast<IComponent>().Select(c => c.Site.Name));
        }

        [Fact]
        public void TheFormsSerializerWritesTheEditedSheets()
        {
            var (session, viewModel, spread, form) = Open();

            session.Client.SendRequest<AddSheetItemResponse>(new AddSheetItemRequest(viewModel));
            spread.Sheets[1].SheetName = "Budget";
            session.Client.SendRequest<SheetCollectionOKClickResponse>(new SheetCollectionOKClickRequest(viewModel));
            // the designer host sites the new sheet on the form
            form.Add(spread.Sheets[1], "fpSpread1_Sheet2");
            SheetView budget = spread.Sheets[1];
            budget.Cells[0, 0].Value = "Plan";
            budget.Rows[2].Height = 30;
            budget.Columns[1].Width = 90;
            budget.NamedStyles.Add(new NamedStyle("Total") { BackColor = System.Drawing.Color.Gold });
            budget.GroupInfos.Add(new GroupInfo { BackColor = System.Drawing.Color.Azure });
            budget.VerticalGridLine = new GridLine(GridLineType.None);
            budget.AsWorksheet().Cells[3, 0, 5, 0].EntireRow.Group();
            budget.ExpandRangeGroup(1, 4, true, false);
            budget.AddCustomName("Rate", "$B$2", 0, 0, false, "the rate");
            budget.AddValidation(new[] { new FarPoint.Win.Spread.Model.CellRange(1, 1, 1, 1) }, GrapeCity.Spreadsheet.DataValidationType.WholeNumber,
                GrapeCity.Spreadsheet.DataValidationOperator.Between, GrapeCity.Spreadsheet.DataValidationErrorStyle.Stop, "1", "10", true, true, true, null, null, true, "Rate", null);

            string code = session.Server.WriteDesignerCode(form, out var errors);

            Assert.Contains("this.fpSpread1.Sheets.Add(this.fpSpread1_Sheet1);" + Environment.NewLine + "this.fpSpread1.Sheets.Add(this.fpSpread1_Sheet2);", code);
            Assert.Contains("this.fpSpread1_Sheet2.SheetName = \"Budget\";", code);
            // the cells, rows and columns serializers write only what holds something of its own
            Assert.Contains("this.fpSpread1_Sheet2.Cells.Get(0, 0).Value = \"Plan\";", code);
            Assert.Contains("this.fpSpread1_Sheet2.Rows.Get(2).Height = 30F;", code);
            Assert.Contains("this.fpSpread1_Sheet2.Columns.Get(1).Width = 90F;", code);
            Assert.DoesNotContain("Rows.Get(1)", code);
            Assert.DoesNotContain("fpSpread1_Sheet1.Cells.Get", code);
            // the sheet's named styles and group infos go into its own collections
            Assert.Contains("namedStyle1.Name = \"Total\";", code);
            Assert.Contains("namedStyle1.BackColor = System.Drawing.Color.Gold;", code);
            Assert.Contains("this.fpSpread1_Sheet2.NamedStyles.Add(namedStyle1);", code);
            Assert.Contains("this.fpSpread1_Sheet2.GroupInfos.Add(groupInfo1);", code);
            Assert.Empty(errors);
            // the sheet's serializer: the created sheet is reset, its named styles start from a new collection, and its
            // settings are written in R1C1, the sheet's A1 set back
            int reset = code.IndexOf("this.fpSpread1_Sheet2.Reset();"), fresh = code.IndexOf("this.fpSpread1_Sheet2.NamedStyles = new FarPoint.Win.Spread.NamedStyleCollection();");
            Assert.True(code.IndexOf("this.fpSpread1_Sheet2 = new FarPoint.Win.Spread.SheetView();") < reset && reset < fresh && fresh < code.IndexOf("this.fpSpread1_Sheet2.NamedStyles.Add(namedStyle1);"));
            Assert.DoesNotContain("this.fpSpread1_Sheet1.NamedStyles = new", code);
            Assert.Contains("this.fpSpread1_Sheet2.AddCustomName(\"Rate\", \"Budget!R2C2\", 0, 0, false, \"the rate\");", code);
            Assert.Contains("this.fpSpread1_Sheet2.AddRangeGroup(3, 3, true);" + Environment.NewLine + "this.fpSpread1_Sheet2.ExpandRangeGroup(1, 5, true, false);", code);
            Assert.Contains("this.fpSpread1_Sheet2.VerticalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.None, System.Drawing.Color.Empty, ", code);
            // and, after it, the sheet's validations as their ranges and settings
            Assert.EndsWith("this.fpSpread1_Sheet2.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;" + Environment.NewLine
                + "fpSpread1_Sheet2.AddValidation(new FarPoint.Win.Spread.Model.CellRange[] {" + Environment.NewLine
                + "            new FarPoint.Win.Spread.Model.CellRange(1, 1, 1, 1)}, GrapeCity.Spreadsheet.DataValidationType.WholeNumber, "
                + "GrapeCity.Spreadsheet.DataValidationOperator.Between, GrapeCity.Spreadsheet.DataValidationErrorStyle.Stop, \"1\", \"10\", true, true, true, null, null, true, \"Rate\", null);" + Environment.NewLine, code);
        }

        [Fact]
        public void ASheetsTableIsWrittenAndItsCodeAddsItBack()
        {
            var (session, _, spread, form) = Open();
            SheetView sheet = spread.Sheets[0];
            sheet.Cells[0, 0].Value = "Item";
            sheet.Cells[0, 1].Value = "Qty";
            sheet.AsWorksheet().Tables.Add(0, 0, 2, 1, GrapeCity.Spreadsheet.YesNoGuess.Yes, null, "Stock");

            string code = session.Server.WriteDesignerCode(form, out var errors);

            Assert.Empty(errors);
            Assert.Contains("fpSpread1_Sheet1.AddTable(new FarPoint.Win.Spread.TableView(\"Stock\", 0, 0, 3, 2, \"TableStyleMedium2\", true, false));", code);
            // the written call makes the same table on another sheet
            SheetView copy = new RalraNo(LegacyBehaviors.None).Sheets[0];
            copy.AddTable(new TableView("Stock", 0, 0, 3, 2, "TableStyleMedium2", true, false));
            Assert.Equal("Stock", copy.GetTable(2, 1).Name);
            Assert.Equal("R2C1:R3C2", copy.GetTable(2, 1).DataRange.ToString());
        }

        [Fact]
        public void CancelTakesBackTheAddedSheets()
        {
            var (session, viewModel, spread, _) = Open();

            session.Client.SendRequest<AddSheetItemResponse>(new AddSheetItemRequest(viewModel));
            session.Client.SendRequest<AddSheetItemResponse>(new AddSheetItemRequest(viewModel));
            Assert.Equal(new[] { "Sheet1", "Sheet2", "Sheet3" }, spread.Sheets.Select(s => s.SheetName));

            session.Client.SendRequest<SheetCollectionCancelClickResponse>(new SheetCollectionCancelClickRequest(viewModel));

            Assert.Equal(new[] { "Sheet1" }, spread.Sheets.Select(s => s.SheetName));
        }

        [Fact]
        public void SameSheetNamesAreRefusedOnOk()
        {
            var (session, viewModel, spread, _) = Open();

            session.Client.SendRequest<AddSheetItemResponse>(new AddSheetItemRequest(viewModel));
            spread.Sheets[1].SheetName = "Sheet1";
            Assert.ThrowsAny<Exception>(() => session.Client.SendRequest<SheetCollectionOKClickResponse>(new SheetCollectionOKClickRequest(viewModel)));
            Assert.False(session.Client.SendRequest<GetIsProtectedStructureResponse>(new GetIsProtectedStructureRequest(viewModel)).IsProtectedStructure);
        }
    }
}
