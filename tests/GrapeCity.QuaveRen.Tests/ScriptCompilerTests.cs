using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// Report scripts go through the engine's script compiler (CodeDom; mcs under Mono); a script run
	/// in a section report: SectionReportTests.
	/// </summary>
	public class ScriptCompilerTests
	{
		private static readonly Type CompilerType = typeof(GrapeCity.QuaveRen.Extensibility.Rendering.CustomData).Assembly
			.GetType("GrapeCity.QuaveRen.Compiler.CodeCompiler", true);

		private static bool TryCompile(string source, out Assembly assembly, out IEnumerable results)
		{
			var language = Enum.Parse(CompilerType.Assembly.GetType("GrapeCity.QuaveRen.Compiler.Language", true), "CS");
			var references = new[] { "System.dll" };
			var args = new object[] { language, source, references, null, null, false };
			var ok = (bool)CompilerType.GetMethod("TryCompile").Invoke(null, args);
			assembly = (Assembly)args[3];
			results = (IEnumerable)args[4];
			return ok;
		}

		[Fact]
		public void ScriptWithErrorsGivesMessagesWithLines()
		{
			Assert.False(TryCompile("public class Script {\n void F() { undefinedName(); }\n}", out var assembly, out var results));
			Assert.Null(assembly);
			var first = results.Cast<object>().First();
			Assert.Equal("Error", first.GetType().GetProperty("Severity").GetValue(first).ToString());
			Assert.Equal(2, (int)first.GetType().GetProperty("LineNumber").GetValue(first));
		}

		// Job: an old script naming the root namespace's SectionType is updated.
		[Fact]
		public void OldSectionTypeNameIsUpdatedToTheDocumentSectionType()
		{
			Assert.Equal("var type = GrapeCity.QuaveRen.Document.Section.SectionType.Detail;",
				GrapeCity.QuaveRen.General.ScriptUpdater.UpdateScript("var type = DataDynamics.QuaveRen.SectionType.Detail;"));
		}

		// Job: an old script naming only SpreadBuilder types is updated.
		[Fact]
		public void OldSpreadBuilderNameIsUpdated()
		{
			Assert.Equal("var sheets = new GrapeCity.SpreadBuilder.DDSheets();",
				GrapeCity.QuaveRen.General.ScriptUpdater.UpdateScript("var sheets = new DataDynamics.SpreadBuilder.DDSheets();"));
		}
	}
}
