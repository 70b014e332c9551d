using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using SectionType = GrapeCity.QuaveRen.Document.Section.SectionType;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The report converter program (048) as a user starts it, under Mono from its build folder:
	/// .rpx folders to page reports, the help and the error paths its code checks, and .rpt reports
	/// built through the Crystal runtime's stand-in (stubs/CrystalDecisions) to page and section reports.
	/// </summary>
	public class ImportsProgramTests
	{
		private static readonly string Exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
			"../../../../../build/GrapeCity.QuaveRen.Imports/bin/Debug/net48/GrapeCity.QuaveRen.Imports.exe"));

		private static string NewDir()
		{
			var dir = Path.Combine(Path.GetTempPath(), "imports-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>Starts the program in the folder with the arguments; gives back what it printed.</summary>
		private static string Run(string dir, params string[] args)
		{
			var info = new ProcessStartInfo("mono", "\"" + Exe + "\" " + string.Join(" ", args))
			{
				UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = dir
			};
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			info.EnvironmentVariables["MONO_GC_DEBUG"] = "disable-minor";
			using (var process = Process.Start(info))
			{
				var output = process.StandardOutput.ReadToEndAsync();
				var error = process.StandardError.ReadToEndAsync();
				Assert.True(process.WaitForExit(300000), "the program did not end");
				return output.Result + error.Result;
			}
		}

		private static string Rpx(string field, string parameter)
		{
			return "<?xml version=\"1.0\" encoding=\"utf-8\"?><QuaveRenLayout Version=\"3.3\" PrintWidth=\"9360\" DocumentName=\"Orders\" ScriptLang=\"C#\" MasterReport=\"0\"><Sections>"
				+ "<Section Type=\"GroupHeader\" Name=\"GroupHeader1\" Height=\"360\" DataField=\"Region\"><Control Type=\"AR.Label\" Name=\"RegionLabel\" Left=\"0\" Top=\"0\" Width=\"1440\" Height=\"288\" Caption=\"Region\" />"
				+ "<Control Type=\"AR.Field\" Name=\"RegionBox\" DataField=\"Region\" Left=\"1440\" Top=\"0\" Width=\"2880\" Height=\"288\" /></Section>"
				+ "<Section Type=\"Detail\" Name=\"Detail\" Height=\"360\"><Control Type=\"AR.Field\" Name=\"" + field + "Box\" DataField=\"" + field + "\" Left=\"0\" Top=\"0\" Width=\"2880\" Height=\"288\" /></Section>"
				+ "<Section Type=\"GroupFooter\" Name=\"GroupFooter1\" Height=\"0\" /></Sections>"
				+ "<DataSources><OleDbDataSource Connect=\"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=orders.mdb\" SQL=\"SELECT * FROM Orders WHERE Region = '&lt;%" + parameter + "%&gt;'\" /></DataSources>"
				+ "<Parameters><Parameter Key=\"" + parameter + "\" Prompt=\"Region\" /></Parameters></QuaveRenLayout>";
		}

		[Fact]
		public void RpxFolderConvertsToPageReportsTheEngineLoads()
		{
			var dir = NewDir();
			Directory.CreateDirectory(Path.Combine(dir, "in"));
			File.WriteAllText(Path.Combine(dir, "in", "customers.rpx"), Rpx("Customer", "Area"));
			File.WriteAllText(Path.Combine(dir, "in", "amounts.rpx"), Rpx("Amount", "Zone"));

			Run(dir, "-in:in", "-out:out", "-format:rdlx", "-log:import.log");

			foreach (var name in new[] { "customers", "amounts" })
			{
				var file = Path.Combine(dir, "out", name + ".rdlx");
				var report = new PageReport(new FileInfo(file)).Report;
				Assert.Equal(name, report.Name);
				Assert.Equal("OLEDB", report.DataSources.Single().ConnectionProperties.DataProvider);
				Assert.Contains("orders.mdb", report.DataSources.Single().ConnectionProperties.ConnectString.Expression);
				Assert.Single(report.ReportParameters, p => p.Name == (name == "customers" ? "Area" : "Zone"));
				var text = File.ReadAllText(file);
				foreach (var item in new[] { "RegionLabel", "RegionBox", name == "customers" ? "CustomerBox" : "AmountBox", "GroupHeader1" })
					Assert.Contains("\"" + item + "\"", text);
			}
			var log = File.ReadAllText(Path.Combine(dir, "import.log"));
			Assert.Contains("Log_NumReportsFound: 2", log);
			Assert.Contains(Path.Combine("in", "customers.rpx") + " (Rpx) -> " + Path.Combine("out", "customers.rdlx") + " (Page)", log);
			Assert.Contains(Path.Combine("in", "amounts.rpx") + " (Rpx) -> " + Path.Combine("out", "amounts.rdlx") + " (Page)", log);
			Assert.Equal(2, log.Split('\n').Count(line => line.Trim() == "Log_ConvertItemSuccess"));
		}

		[Fact]
		public void RpxOleDbQueryParametersFollowTheirPlaceholdersAndMayRepeat()
		{
			// OLE DB binds by position: a usage before a declaration, and one usage twice, each get a ? and a parameter in order.
			var file = Path.Combine(NewDir(), "orders.rpx");
			File.WriteAllText(file, Rpx("Customer", "Area").Replace("Region = '&lt;%Area%&gt;'", "Zone = &lt;%param:Zone%&gt; AND Region = '&lt;%Area%&gt;' AND Alt = &lt;%param:Zone%&gt;"));
			var dataSet = new GrapeCity.QuaveRen.Imports.Rpx.RpxConverter().ConvertToRdl(new FileInfo(file)).Report.DataSets.Single();
			Assert.Equal("SELECT * FROM Orders WHERE Zone = ? AND Region = ? AND Alt = ?", dataSet.Query.CommandText.Expression);
			Assert.Equal(new[] { "Zone", "Area", "Zone" }, dataSet.Query.QueryParameters.Select(p => p.Name));
		}

		[Fact]
		public void HelpMissingInputUnknownFormatAndRpxTargetAreReported()
		{
			var dir = NewDir();
			Assert.StartsWith("Help: -in:", Run(dir, "-h"));
			Assert.Contains("Error_No_reports_found", Run(dir, "-in:missing.rpx", "-out:out/missing.rdlx", "-format:rdlx"));

			File.WriteAllText(Path.Combine(dir, "orders.rpx"), Rpx("Customer", "Area"));
			// The .rpx importer offers page output only: a section target and an unknown format are refused.
			foreach (var format in new[] { "rpx", "pdf" })
			{
				var output = Run(dir, "-in:orders.rpx", "-out:out/orders." + format, "-format:" + format);
				Assert.Contains("Error_UnsupportedTargetExtension", output);
				Assert.Contains("Log_ConvertItemError", output);
				Assert.False(File.Exists(Path.Combine(dir, "out", "orders." + format)));
			}
		}

		private static ReportDocument CrystalReport()
		{
			var customer = new DatabaseFieldDefinition { Name = "Customer", FormulaName = "{Orders.Customer}", TableName = "Orders" };
			var amount = new DatabaseFieldDefinition { Name = "Amount", FormulaName = "{Orders.Amount}", TableName = "Orders", ValueType = FieldValueType.NumberField };
			var table = new Table { Name = "Orders", Location = "Orders" };
			table.Fields.Add(customer);
			table.Fields.Add(amount);
			var report = new ReportDocument { Name = "orders" };
			report.Database.Tables.Add(table);
			report.ReportDefinition.Areas.Add(Area("PageHeaderArea1", AreaSectionKind.PageHeader, new TextObject { Name = "Title", Text = "Orders", Width = 2880, Height = 288 }));
			report.ReportDefinition.Areas.Add(Area("DetailArea1", AreaSectionKind.Detail,
				new FieldObject { Name = "CustomerField", DataSource = customer, Width = 2880, Height = 288 },
				new FieldObject { Name = "AmountField", DataSource = amount, Left = 2880, Width = 1440, Height = 288 }));
			report.ReportDefinition.Areas.Add(Area("PageFooterArea1", AreaSectionKind.PageFooter, new TextObject { Name = "Note", Text = "End", Width = 2880, Height = 288 }));
			return report;
		}

		private static Area Area(string name, AreaSectionKind kind, params ReportObject[] objects)
		{
			var area = new Area { Name = name, Kind = kind };
			var section = new CrystalDecisions.CrystalReports.Engine.Section { Name = name.Replace("Area", "Section"), Kind = kind, Height = 360 };
			section.ReportObjects.AddRange(objects);
			area.Sections.Add(section);
			return area;
		}

		[Fact]
		public void RptConvertsToPageAndSectionReportsWithItsFieldsAndSections()
		{
			var dir = NewDir();
			CrystalReport().SaveAs(Path.Combine(dir, "orders.rpt"));
			File.WriteAllText(Path.Combine(dir, "damaged.rpt"), "not a report");
			// The .rpt branch writes into the given target path as it is; its folder must exist.
			Directory.CreateDirectory(Path.Combine(dir, "out"));

			Run(dir, "-in:orders.rpt", "-out:out/orders.rdlx", "-format:rdlx");
			var page = new PageReport(new FileInfo(Path.Combine(dir, "out", "orders.rdlx"))).Report;
			Assert.Equal(new[] { "Customer", "Amount" }, page.DataSets.Single().Fields.Select(f => f.Name));
			Assert.NotNull(page.PageHeader);
			Assert.NotNull(page.PageFooter);
			var rdlx = File.ReadAllText(Path.Combine(dir, "out", "orders.rdlx"));
			Assert.Contains("Fields!Customer.Value", rdlx);
			Assert.Contains("Fields!Amount.Value", rdlx);

			Run(dir, "-in:orders.rpt", "-out:out/orders.rpx", "-format:rpx");
			var section = new SectionReport();
			ArrayList errors;
			using (var reader = XmlReader.Create(Path.Combine(dir, "out", "orders.rpx")))
				section.LoadLayout(reader, out errors);
			var types = section.Sections.Cast<GrapeCity.QuaveRen.SectionReportModel.Section>().Select(s => s.Type).ToArray();
			Assert.Contains(SectionType.PageHeader, types);
			Assert.Contains(SectionType.Detail, types);
			Assert.Contains(SectionType.PageFooter, types);
			var detail = section.Sections.Cast<GrapeCity.QuaveRen.SectionReportModel.Section>().First(s => s.Type == SectionType.Detail);
			Assert.Contains(detail.Controls.OfType<GrapeCity.QuaveRen.SectionReportModel.TextBox>(), box => box.DataField == "Customer");

			var refused = Run(dir, "-in:damaged.rpt", "-out:out/damaged.rdlx", "-format:rdlx");
			Assert.Contains("Load report failed", refused);
			Assert.Contains("Log_ConvertItemError", refused);
			Assert.False(File.Exists(Path.Combine(dir, "out", "damaged.rdlx")));
		}
	}
}
