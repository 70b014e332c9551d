using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json;
using GrapeCity.QuaveRen.Rdl.Persistence;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	public class RdlRoundTripTests
	{
		private static string DataFile(string name) => Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Data", name);

		private static Report Load(string rdl) => PersistenceFilter.Load(new StringReader(rdl), new DefaultResourceLocator());

		private static string Save(Report report)
		{
			var text = new StringBuilder();
			using (var writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true }))
				new PersistenceFilter(ReportComponentFactory.Instance, report, new DefaultResourceLocator()).SerializeRoot(report, writer);
			return text.ToString();
		}

		[Fact]
		public void ReportLoadsSavesAndLoadsAgainUnchanged()
		{
			var report = Load(File.ReadAllText(DataFile("Orders.rdlx")));

			Assert.Equal("Orders", report.DataSources.Single().Name);
			var dataSet = report.DataSets.Single();
			Assert.Equal("OrderLines", dataSet.Name);
			Assert.Equal(new[] { "Customer", "Amount" }, dataSet.Fields.Select(f => f.Name));
			var table = report.Body.ReportItems.OfType<Table>().Single();
			Assert.Equal("OrderLines", table.DataSetName);

			var saved = Save(report);
			var again = Load(saved);
			Assert.Equal(saved, Save(again));
			var detail = again.Body.ReportItems.OfType<Table>().Single().Details.TableRows[0].TableCells[1].ReportItems.OfType<TextBox>().Single();
			Assert.Equal("=Fields!Amount.Value * 2", detail.Value.ToString());
			// RDL holds a weight by name or by its CSS number.
			Assert.Contains("<FontWeight>700</FontWeight>", saved);
			Assert.Equal("Bold", detail.Style.FontWeight.ToString());
		}

		[Fact]
		public void DvChartValueBoundAsSubfieldsIsSavedAndLoaded()
		{
			var report = Load(File.ReadAllText(DataFile("Orders.rdlx")));
			// The designer's candlestick template binds the plot's value as named subfields.
			var plot = new PageReportModel.DV.Plot { Name = "Plot1", PlotChartType = PageReportModel.DV.PlotChartType.Candlestick }.SetDefault();
			plot.Encodings.Values.Add(new PageReportModel.DV.ValueAggregateEncoding
			{
				Field = new PageReportModel.DV.ComplexField
				{
					Subfields = new System.Collections.Generic.Dictionary<string, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo>
					{
						["high"] = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("=Max(Fields!Amount.Value)")
					}
				}
			});
			var chart = new PageReportModel.DV.Chart { Name = "Prices", DataSetName = "OrderLines" };
			chart.Plots.Add(plot);
			report.Body.ReportItems.Add(chart);

			PageReportModel.DV.ComplexField ValueField(Report r) =>
				(PageReportModel.DV.ComplexField)r.Body.ReportItems.OfType<PageReportModel.DV.Chart>().Single().Plots.Single().Encodings.Values.Single().Field;
			var loaded = Load(Save(report));
			// The property grid's subfield list then adds a binding in place to the loaded field.
			ValueField(loaded).Subfields["low"] = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("=Min(Fields!Amount.Value)");

			var field = ValueField(Load(Save(loaded)));
			Assert.Equal(new[] { "high", "low" }, field.Items.Keys);
			Assert.Equal("=Max(Fields!Amount.Value)", field.Items["high"].Value.ToString());
			Assert.Equal("=Min(Fields!Amount.Value)", field.Items["low"].Value.ToString());
		}

		[Fact]
		public void DvChartValueListEditedInPlaceIsSavedWithItsCaptions()
		{
			var report = Load(File.ReadAllText(DataFile("Orders.rdlx")));
			var plot = new PageReportModel.DV.Plot { Name = "Plot1", PlotChartType = PageReportModel.DV.PlotChartType.Bar }.SetDefault();
			var items = new System.Collections.ObjectModel.Collection<PageReportModel.DV.FieldItem>
			{
				new PageReportModel.DV.FieldItem(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("=Sum(Fields!Amount.Value)"), "Total"),
				new PageReportModel.DV.FieldItem(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("Value1"), "Lines"),
			};
			plot.Encodings.Values.Add(new PageReportModel.DV.ValueAggregateEncoding { Field = new PageReportModel.DV.SimpleField { Items = items } });
			var chart = new PageReportModel.DV.Chart { Name = "Sales", DataSetName = "OrderLines" };
			chart.Plots.Add(plot);
			report.Body.ReportItems.Add(chart);

			PageReportModel.DV.SimpleField ValueField(Report r) =>
				(PageReportModel.DV.SimpleField)r.Body.ReportItems.OfType<PageReportModel.DV.Chart>().Single().Plots.Single().Encodings.Values.Single().Field;
			var loaded = Load(Save(report));
			// The value's property grid sets an entry of the loaded field's expression list in place.
			ValueField(loaded).Value[1] = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("=Count(Fields!Customer.Value)");

			var saved = ValueField(Load(Save(loaded))).Items;
			Assert.Equal(new[] { "=Sum(Fields!Amount.Value)", "=Count(Fields!Customer.Value)" }, saved.Select(i => i.Value.ToString()));
			Assert.Equal("Total", saved[0].Caption);
		}

		[Fact]
		public void ReportGoesThroughTheJsonDesignFormat()
		{
			var report = Load(File.ReadAllText(DataFile("Orders.rdlx")));

			// The design format fills in the designer's defaults (report name, page size), so the
			// second trip through it is the one that must change nothing.
			var fromJson = ReportJsonSerializer.Deserialize(ReportJsonSerializer.Serialize(report));
			var json = ReportJsonSerializer.Serialize(fromJson);
			Assert.Equal(json, ReportJsonSerializer.Serialize(ReportJsonSerializer.Deserialize(json)));

			Assert.Equal("Orders", fromJson.DataSources.Single().Name);
			Assert.EndsWith(";Columns=Customer,Amount(Float)", fromJson.DataSources.Single().ConnectionProperties.ConnectString.ToString());
			var table = fromJson.Body.ReportItems.OfType<Table>().Single();
			Assert.Equal("OrderLines", table.DataSetName);
			var detail = table.Details.TableRows[0].TableCells[1].ReportItems.OfType<TextBox>().Single();
			Assert.Equal("=Fields!Amount.Value * 2", detail.Value.ToString());
			Assert.Equal("N2", detail.Style.Format.ToString());
		}

		private const string BodyOnly = "<Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition\"><Body><ReportItems>{0}</ReportItems><Height>1in</Height></Body><Width>6.5in</Width></Report>";

		[Fact]
		public void CustomItemKeepsAllItsUnknownElementsWhenSaved()
		{
			var report = Load(string.Format(BodyOnly, "<CustomReportItem Name=\"Gauge\"><Type>Gauge</Type><GaugeLabel>Speed</GaugeLabel><GaugeUnit>km/h</GaugeUnit></CustomReportItem>"));

			var saved = Save(report);
			Assert.Contains("Speed</GaugeLabel>", saved);
			Assert.Contains("km/h</GaugeUnit>", saved);
		}

		[Fact]
		public void TextRunsOfLiteralAndExpressionBecomeOneExpression()
		{
			var report = Load(string.Format(BodyOnly, "<Textbox Name=\"Total\"><Paragraphs><Paragraph><TextRuns><TextRun><Value>Total: </Value></TextRun><TextRun><Value>=1+2</Value></TextRun></TextRuns></Paragraph></Paragraphs></Textbox>"));

			Assert.Equal("=\"Total: \" & 1+2", report.Body.ReportItems.OfType<TextBox>().Single().Value.ToString());
		}

		[Fact]
		public void MapMemberKeepsItsChildGroupWhenSavedAndLoaded()
		{
			var report = Load(string.Format(BodyOnly, "<Map Name=\"Sales\"><MapDataRegions><MapDataRegion Name=\"Region\"><DataSetName>OrderLines</DataSetName><MapMember>"
				+ "<Group Name=\"Country\"><GroupExpressions><GroupExpression>=Fields!Customer.Value</GroupExpression></GroupExpressions></Group>"
				+ "<MapMember><Group Name=\"City\"><GroupExpressions><GroupExpression>=Fields!Amount.Value</GroupExpression></GroupExpressions></Group></MapMember>"
				+ "</MapMember></MapDataRegion></MapDataRegions></Map>"));

			var member = Load(Save(report)).Body.ReportItems.OfType<Map>().Single().MapDataRegions.Single().MapMember;
			Assert.Equal("Country", member.Group.Name);
			Assert.Equal("City", member.ChildMember.Group.Name);
		}

		[Fact]
		public void MatrixRowWithEmptyFirstCellKeepsItsOtherCellsWhenSaved()
		{
			var report = Load(string.Format(BodyOnly, "<Matrix Name=\"Sales\"><DataSetName>OrderLines</DataSetName>"
				+ "<MatrixColumns><MatrixColumn><Width>1in</Width></MatrixColumn><MatrixColumn><Width>1in</Width></MatrixColumn></MatrixColumns>"
				+ "<ColumnGroupings><ColumnGrouping><Height>0.25in</Height><StaticColumns>"
				+ "<StaticColumn><ReportItems><Textbox Name=\"Count\"><Value>Count</Value></Textbox></ReportItems></StaticColumn>"
				+ "<StaticColumn><ReportItems><Textbox Name=\"Sum\"><Value>Sum</Value></Textbox></ReportItems></StaticColumn>"
				+ "</StaticColumns></ColumnGrouping></ColumnGroupings>"
				+ "<RowGroupings><RowGrouping><Width>1in</Width><DynamicRows><Grouping Name=\"Customer\"><GroupExpressions><GroupExpression>=Fields!Customer.Value</GroupExpression></GroupExpressions></Grouping>"
				+ "<ReportItems><Textbox Name=\"CustomerName\"><Value>=Fields!Customer.Value</Value></Textbox></ReportItems></DynamicRows></RowGrouping></RowGroupings>"
				+ "<MatrixRows><MatrixRow><Height>0.25in</Height><MatrixCells><MatrixCell />"
				+ "<MatrixCell><ReportItems><Textbox Name=\"Amount\"><Value>=Sum(Fields!Amount.Value)</Value></Textbox></ReportItems></MatrixCell>"
				+ "</MatrixCells></MatrixRow></MatrixRows></Matrix>"));

			var cells = Load(Save(report)).Body.ReportItems.OfType<Matrix>().Single().MatrixRows[0].MatrixCells;
			Assert.Equal(2, cells.Count);
			Assert.Equal("Amount", cells[1].ReportItems.OfType<TextBox>().Single().Name);
		}

		[Fact]
		public void EmptyLocalizationResourceLeavesTheRestOfTheReport()
		{
			var report = Load("<Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition\"><LocalizationResources>"
				+ "<LocalizationResource Language=\"de\" />"
				+ "<LocalizationResource Language=\"fr\"><Data><Name>Total.Value</Name><Value>Somme</Value></Data></LocalizationResource>"
				+ "</LocalizationResources><Body><ReportItems><Textbox Name=\"Total\"><Value>Sum</Value></Textbox></ReportItems><Height>1in</Height></Body><Width>6.5in</Width></Report>");

			Assert.Equal("Somme", report.LocalizationResources["fr"].GetResourceValue("Total.Value"));
			Assert.Equal("Total", report.Body.ReportItems.OfType<TextBox>().Single().Name);
		}

		[Theory]
		[InlineData("<Document xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition\" />", PersistenceException.ErrorCodes.UnrecognizedFileFormat)]
		[InlineData("<Report><Width>1in</Width></Report>", PersistenceException.ErrorCodes.MissingNamespaceURI)]
		public void DefinitionThatIsNoReportIsRefused(string rdl, PersistenceException.ErrorCodes code)
		{
			var error = Assert.Throws<PersistenceException>(() => Load(rdl));
			Assert.Equal(code, error.ErrorCode);
		}

		[Fact]
		public void ChartWithOnlyStaticCategoriesIsValid()
		{
			var grouping = new CategoryGrouping();
			grouping.StaticCategories.Add(new StaticMember { Label = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("North") });
			Assert.Empty(grouping.Validate(new ValidationContext(ValidationMode.DesignTime)));
		}

		[Fact]
		public void MatrixCornerWithoutReportItemIsValid()
		{
			Assert.Empty(new Corner().Validate(new ValidationContext(ValidationMode.DesignTime)));
		}

		[Fact]
		public void ParameterDefaultWithoutDataSetReferenceIsValid()
		{
			Assert.Empty(new DefaultValue { DataSetReference = null }.Validate(new ValidationContext(ValidationMode.DesignTime)));
		}

		[Fact]
		public void CopyOfMapLineTemplateKeepsTheStyleAsItsOwn()
		{
			var red = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("Red");
			var template = new MapLineTemplate();
			template.Style.Color = red;
			var copy = (MapLineTemplate)template.Clone();
			Assert.Same(red, copy.Style.Color);
			copy.Style.Color = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("Blue");
			Assert.Same(red, template.Style.Color);
		}

		[Fact]
		public void CopyOfMapPolygonOrMarkerTemplateKeepsItsStyle()
		{
			var red = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("Red");
			foreach (MapSpatialElementTemplate template in new MapSpatialElementTemplate[] { new MapPolygonTemplate(), new MapMarkerTemplate() })
			{
				template.Style.BackgroundColor = red;
				Assert.Same(red, ((MapSpatialElementTemplate)template.Clone()).Style.BackgroundColor);
			}
		}

		[Fact]
		public void CodeModulesAfterAnEmptyOneAreSaved()
		{
			var report = Load(string.Format(BodyOnly, "<Textbox Name=\"Total\"><Value>Sum</Value></Textbox>"));
			report.CodeModules.Add("");
			report.CodeModules.Add("System.Web");

			Assert.Contains("System.Web", Load(Save(report)).CodeModules.Cast<string>());
		}

		[Fact]
		public void EmptyBorderColorLeavesTheStyleSettingsAfterIt()
		{
			var report = Load(string.Format(BodyOnly, "<Textbox Name=\"Total\"><Value>Sum</Value><Style><BorderColor /><Color>Red</Color></Style></Textbox>"));

			Assert.Equal("Red", report.Body.ReportItems[0].Style.Color.ToString());
		}

		[Fact]
		public void UserSortWithoutSortExpressionIsSaved()
		{
			var report = Load(string.Format(BodyOnly, "<Textbox Name=\"Total\"><Value>Sum</Value></Textbox>"));
			((TextBox)report.Body.ReportItems[0]).UserSort = new UserSort { SortExpression = null, SortExpressionScope = "Customer" };

			Assert.Contains("<SortExpressionScope>Customer</SortExpressionScope>", Save(report));
		}

		[Fact]
		public void ToggledItemWithEmptyHiddenIsSavedAndLoaded()
		{
			var report = Load(string.Format(BodyOnly, "<Textbox Name=\"Total\"><Value>Sum</Value></Textbox><Textbox Name=\"Detail\"><Value>Amount</Value></Textbox>"));
			report.Body.ReportItems[1].Visibility = new Visibility { Hidden = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString, ToggleItem = "Total" };

			Assert.Equal("Total", Load(Save(report)).Body.ReportItems[1].Visibility.ToggleItem);
		}

		[Fact]
		public void EmptyTableCellIsValid()
		{
			Assert.Empty(new TableCell().Validate(new ValidationContext(ValidationMode.DesignTime)));
		}

		[Fact]
		public void TablixHierarchyOfEqualBranchesInCentimetresIsValid()
		{
			TablixMember Member(string size, params TablixMember[] children)
			{
				var member = new TablixMember { TablixHeader = new TablixHeader { Size = size } };
				foreach (var child in children)
					member.TablixMembers.Add(child);
				return member;
			}
			var hierarchy = new TablixHierarchy();
			hierarchy.TablixMembers.Add(Member("1cm", Member("1cm")));
			hierarchy.TablixMembers.Add(Member("2cm"));
			hierarchy.TablixMembers.Add(Member("1.5cm", Member("0.5cm")));
			Assert.Empty(hierarchy.Validate(new ValidationContext(ValidationMode.DesignTime)));
		}

		[Fact]
		public void UserSortWithScopeButNoExpressionIsValidated()
		{
			Assert.Empty(new UserSort { SortExpression = null, SortExpressionScope = "Group1" }.Validate(new ValidationContext(ValidationMode.DesignTime)));
		}

		[Fact]
		public void ImportedListThatStartsDeepAndRisesKeepsItsItemsInLists()
		{
			var rdl = "<Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition\"><Body><ReportItems><Textbox Name=\"Notes\"><Paragraphs>"
				+ "<Paragraph><TextRuns><TextRun><Value>deep</Value></TextRun></TextRuns><ListStyle>Bulleted</ListStyle><ListLevel>2</ListLevel></Paragraph>"
				+ "<Paragraph><TextRuns><TextRun><Value>top</Value></TextRun></TextRuns><ListStyle>Bulleted</ListStyle><ListLevel>1</ListLevel></Paragraph>"
				+ "</Paragraphs><Height>1in</Height><Width>2in</Width></Textbox></ReportItems><Height>1in</Height></Body><Width>6.5in</Width></Report>";
			var options = new GrapeCity.QuaveRen.Rdl.Import.ImportOptions();
			options.TextBoxOptions.ConversionType = GrapeCity.QuaveRen.Rdl.Import.TextBoxConversionType.SmartConvert;
			var item = (CustomReportItem)new GrapeCity.QuaveRen.Rdl.Import.ReportImporter().ImportRdl(new StringReader(rdl), options).Body.ReportItems.Single();
			var html = item.CustomProperties.Single(p => p.Name == "Html").Value.ToString();
			Assert.Equal(2, html.Split(new[] { "<ul>" }, System.StringSplitOptions.None).Length - 1);
			Assert.Equal(2, html.Split(new[] { "</li>" }, System.StringSplitOptions.None).Length - 1);
		}

		[Fact]
		public void JsonSavedOverALongerFileLoadsAgain()
		{
			var file = new FileInfo(Path.GetTempFileName());
			try
			{
				File.WriteAllText(file.FullName, new string(' ', 100000) + "x");
				ReportJsonSerializer.Save(Load(File.ReadAllText(DataFile("Orders.rdlx"))), file);
				Assert.Equal("OrderLines", ReportJsonSerializer.Load(file).DataSets.Single().Name);
			}
			finally
			{
				file.Delete();
			}
		}

		[Fact]
		public void JsonTemplateEmbedsAnExternalImage()
		{
			var path = Path.GetTempFileName();
			try
			{
				File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
				var report = new Report();
				report.Body.ReportItems.Add(new Image { Name = "Logo", Source = ImageSource.External, Value = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(path) });
				var images = ReportJsonTemplateBuilder.BuildReportTemplate(report, new DefaultResourceLocator()).Resources.Images;
				Assert.Equal("AQID", images[path].Value);
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void CustomItemKeepsEveryNestedDataGrouping()
		{
			var report = Load(string.Format(BodyOnly, "<CustomReportItem Name=\"Gauge\"><Type>Gauge</Type><CustomData><DataSetName>OrderLines</DataSetName><DataColumnGroupings><DataGroupings><DataGrouping><Static>true</Static>"
				+ "<DataGroupings><DataGrouping><Static>true</Static></DataGrouping><DataGrouping><Static>true</Static></DataGrouping></DataGroupings>"
				+ "</DataGrouping></DataGroupings></DataColumnGroupings></CustomData></CustomReportItem>"));

			Assert.Equal(2, report.Body.ReportItems.OfType<CustomReportItem>().Single().CustomData.DataColumnGroupings[0].DataGroupings.Count);
		}

		[Fact]
		public void ListGroupPageBreakAtStartStaysWhenPageBreakAtEndIsFalse()
		{
			var report = Load(string.Format(BodyOnly, "<List Name=\"Orders\"><DataSetName>OrderLines</DataSetName><Grouping Name=\"Customer\"><GroupExpressions><GroupExpression>=Fields!Customer.Value</GroupExpression></GroupExpressions>"
				+ "<PageBreakAtStart>true</PageBreakAtStart><PageBreakAtEnd>false</PageBreakAtEnd></Grouping></List>"));

			Assert.Equal(BreakLocation.Start, report.Body.ReportItems.OfType<List>().Single().Grouping.PageBreak.BreakLocation);
		}

		[Fact]
		public void MatrixCornerWithEmptyReportItemsIsLoaded()
		{
			var report = Load(string.Format(BodyOnly, "<Matrix Name=\"Sales\"><Corner><ReportItems /></Corner><DataSetName>OrderLines</DataSetName></Matrix>"));

			Assert.Equal("OrderLines", report.Body.ReportItems.OfType<Matrix>().Single().DataSetName);
		}

		[Fact]
		public void TableGroupPageBreakAtStartStaysWhenPageBreakAtEndIsFalse()
		{
			var report = Load(string.Format(BodyOnly, "<Table Name=\"Orders\"><DataSetName>OrderLines</DataSetName><TableGroups><TableGroup><Grouping Name=\"Customer\"><GroupExpressions><GroupExpression>=Fields!Customer.Value</GroupExpression></GroupExpressions>"
				+ "<PageBreakAtStart>true</PageBreakAtStart><PageBreakAtEnd>false</PageBreakAtEnd></Grouping></TableGroup></TableGroups><TableColumns><TableColumn><Width>1in</Width></TableColumn></TableColumns></Table>"));

			Assert.Equal(BreakLocation.Start, report.Body.ReportItems.OfType<Table>().Single().TableGroups[0].Grouping.PageBreak.BreakLocation);
		}

		[Fact]
		public void CustomItemRowWithoutCellsKeepsTheRowsAfterIt()
		{
			var report = Load(string.Format(BodyOnly, "<CustomReportItem Name=\"Gauge\"><Type>Gauge</Type><CustomData><DataRows><DataRow />"
				+ "<DataRow><DataCells><DataCell /><DataCell /></DataCells></DataRow></DataRows></CustomData></CustomReportItem>"));

			var rows = report.Body.ReportItems.OfType<CustomReportItem>().Single().CustomData.DataRows;
			Assert.Equal(2, rows.Count);
			Assert.Equal(2, rows[1].DataCells.Count);
		}

		[Fact]
		public void EmptyCodeClassKeepsTheClassAfterIt()
		{
			var report = Load("<Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition\"><Classes><Class />"
				+ "<Class><ClassName>Tools</ClassName><InstanceName>tools</InstanceName></Class></Classes><Body><Height>1in</Height></Body><Width>6.5in</Width></Report>");

			Assert.Equal(2, report.Classes.Count);
			Assert.Equal("Tools", report.Classes[1].ClassName);
		}

		[Fact]
		public void CustomItemCellKeepsItsReportItems()
		{
			var report = Load(string.Format(BodyOnly, "<CustomReportItem Name=\"Gauge\"><Type>Gauge</Type><CustomData><DataRows><DataRow><DataCells><DataCell>"
				+ "<dd:Container xmlns:dd=\"http://schemas.datadynamics.com/reporting/2005/02/reportdefinition\"><ReportItems><Textbox Name=\"Needle\"><Value>Speed</Value></Textbox></ReportItems></dd:Container>"
				+ "</DataCell></DataCells></DataRow></DataRows></CustomData></CustomReportItem>"));

			var cell = report.Body.ReportItems.OfType<CustomReportItem>().Single().CustomData.DataRows[0].DataCells[0];
			Assert.Equal("Needle", cell.ReportItems.Single().Name);
		}

		[Fact]
		public void InvalidLengthsMadeOnOneThreadStayDistinctOnAnother()
		{
			var wide = new Length("wide");
			var narrow = new Length("narrow");
			var same = true;
			var thread = new System.Threading.Thread(() => same = wide.Equals(narrow));
			thread.Start();
			thread.Join();
			Assert.False(same);
		}

		[Fact]
		public void TablixCellSpanningTwoRowsAndTwoColumnsIsValid()
		{
			var tablix = new Tablix();
			for (var i = 0; i < 2; i++)
			{
				tablix.TablixBody.TablixColumns.Add(new TablixColumn());
				var row = new TablixRow();
				row.TablixCells.Add(new TablixCell());
				row.TablixCells.Add(new TablixCell());
				tablix.TablixBody.TablixRows.Add(row);
			}
			tablix.TablixBody.TablixRows[0].TablixCells[0].CellContents = new CellContents { ReportItem = new TextBox { Name = "Total" }, RowSpan = 2, ColSpan = 2 };

			Assert.Empty(tablix.TablixBody.Validate(new ValidationContext(ValidationMode.DesignTime)));
		}

		[Fact]
		public void ReportWithAnUnreadableIsMasterPropertyIsNoMaster()
		{
			var report = Load("<Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition\"><CustomProperties><CustomProperty><Name>IsMaster</Name><Value>Yes</Value></CustomProperty></CustomProperties>"
				+ "<Body><Height>1in</Height></Body><Width>6.5in</Width></Report>");

			Assert.False(report.IsMaster);
		}

		[Fact]
		public void DvChartCategoryBoundAsSubfieldsInJsonIsSavedAgain()
		{
			var report = Load(File.ReadAllText(DataFile("Orders.rdlx")));
			var plot = new PageReportModel.DV.Plot { Name = "Plot1", PlotChartType = PageReportModel.DV.PlotChartType.Bar }.SetDefault();
			var chart = new PageReportModel.DV.Chart { Name = "Sales", DataSetName = "OrderLines" };
			chart.Plots.Add(plot);
			report.Body.ReportItems.Add(chart);
			var json = ReportJsonSerializer.Serialize(report);
			var category = json.IndexOf("\"Field\":{\"FieldType\":\"Simple\"", json.IndexOf("\"Category\":"));
			json = json.Substring(0, category) + "\"Field\":{\"FieldType\":\"Complex\",\"Subfields\":[{\"Key\":\"name\",\"Value\":\"=Fields!Customer.Value\"}]" + json.Substring(json.IndexOf('}', category));

			var saved = ReportJsonSerializer.Serialize(ReportJsonSerializer.Deserialize(json));
			Assert.Contains("\"Sales\"", saved);
		}
	}
}
