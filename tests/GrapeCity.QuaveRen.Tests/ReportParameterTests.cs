using System;
using System.Linq;
using System.Reflection;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters;
using Xunit;
using Eval = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using ParameterCollection = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterCollection;
using RdlParameterValue = GrapeCity.QuaveRen.PageReportModel.ParameterValue;

namespace GrapeCity.QuaveRen.Tests
{
	// A page report's parameters as the engine builds them: ReportParameterBuilder makes the run-time parameters from the
	// report's definitions, ParameterValueResolver evaluates their default and valid values, ReportParametersManager validates.
	public class ReportParameterTests
	{
		private static ReportParametersManager Build(Report report)
		{
			var assembly = typeof(ReportParametersManager).Assembly;
			Func<ExpressionInfo, object> eval = e => Eval.Compile(e)(new Eval.Context(RecordSet.Empty)).ToObject();
			Func<IDataSet, RecordSet> getRecordSet = _ => RecordSet.Empty;
			Func<string, IDataSet> getDataSet = name => report.DataSets.FirstOrDefault(d => d.Name == name);
			var resolver = Activator.CreateInstance(assembly.GetType("GrapeCity.QuaveRen.Core.Rendering.Charts.ParameterValueResolver", true), eval, getRecordSet, getDataSet);
			var parameters = (ParameterCollection)assembly.GetType("GrapeCity.QuaveRen.Core.Rendering.Charts.ReportParameterBuilder", true)
				.GetMethod("CreateParameters", BindingFlags.Static | BindingFlags.Public)
				.Invoke(null, new object[] { report.ReportParameters, resolver, getDataSet, new QueryParameter[0] });
			var manager = new ReportParametersManager(parameters, getRecordSet, getDataSet);
			manager.ValidateAndResolveValues();
			return manager;
		}

		[Fact]
		public void DefaultValuesAreEvaluatedAndValuesOutsideTheValidListAreRefused()
		{
			var report = new Report();
			var year = new ReportParameter { Name = "Year", DataType = ReportParameterDataType.Integer };
			year.DefaultValue.Values.Add(ExpressionInfo.Parse("=2000 + 20"));
			var region = new ReportParameter { Name = "Region", DataType = ReportParameterDataType.String };
			region.DefaultValue.Values.Add(ExpressionInfo.Parse("=\"We\" & \"st\""));
			region.ValidValues.ParameterValues.Add(new RdlParameterValue { Value = ExpressionInfo.Parse("East") });
			region.ValidValues.ParameterValues.Add(new RdlParameterValue { Value = ExpressionInfo.Parse("West") });
			report.ReportParameters.Add(year);
			report.ReportParameters.Add(region);

			var manager = Build(report);
			var parameters = manager.Parameters;

			Assert.Equal(2020L, Convert.ToInt64(parameters["Year"].CurrentValue));
			Assert.Equal("West", parameters["Region"].CurrentValue);
			Assert.Equal(new object[] { "East", "West" }, parameters["Region"].ValidValues.Cast<Expressions.ExpressionObjectModel.ParameterValue>().Select(v => v.Value));
			Assert.Equal(ParameterState.HasValidValue, parameters["Region"].State);

			parameters["Region"].CurrentValue = "North";
			Assert.Equal(ParameterValidationError.ParameterValueIsNotValid, parameters["Region"].ValidationState);
		}

		[Fact]
		public void ParametersWhoseDefaultsReferToEachOtherAreRefused()
		{
			var report = new Report();
			foreach (var (name, other) in new[] { ("A", "B"), ("B", "A") })
			{
				var parameter = new ReportParameter { Name = name, DataType = ReportParameterDataType.String };
				parameter.DefaultValue.Values.Add(ExpressionInfo.Parse("=Parameters!" + other + ".Value"));
				report.ReportParameters.Add(parameter);
			}

			var error = Assert.Throws<TargetInvocationException>(() => Build(report)).InnerException;
			Assert.Equal(ReportParameterException.ErrorCodes.CyclicParameter, Assert.IsType<ReportParameterException>(error).ErrorCode);
		}

		[Fact]
		public void ReplacingAParameterDropsTheOldName()
		{
			var parameters = new ParameterCollection();
			parameters.Add(new Expressions.ExpressionObjectModel.Parameter(new ReportParameter { Name = "Year" }, null));
			parameters[0] = new Expressions.ExpressionObjectModel.Parameter(new ReportParameter { Name = "Region" }, null);

			Assert.False(parameters.Contains("Year"));
			Assert.Null(parameters["Year"]);
			Assert.Same(parameters[0], parameters["Region"]);
		}

		[Fact]
		public void ADefaultReferringToTwoLaterParametersIsValid()
		{
			var report = new Report();
			var total = new ReportParameter { Name = "Total", DataType = ReportParameterDataType.Integer };
			total.DefaultValue.Values.Add(ExpressionInfo.Parse("=Parameters!A.Value + Parameters!B.Value"));
			report.ReportParameters.Add(total);
			foreach (var name in new[] { "A", "B" })
				report.ReportParameters.Add(new ReportParameter { Name = name, DataType = ReportParameterDataType.Integer });

			Assert.DoesNotContain(report.Validate(new ValidationContext(ValidationMode.DesignTime)), e => e.Severity == Severity.Error && e.Owner == total.DefaultValue);
		}

		[Fact]
		public void AParameterDependingOnTwoParametersThatReferToEachOtherIsRefused()
		{
			var report = new Report();
			foreach (var (name, expression) in new[] { ("Total", "=Parameters!A.Value & Parameters!B.Value"), ("A", "=Parameters!B.Value"), ("B", "=Parameters!A.Value") })
			{
				var parameter = new ReportParameter { Name = name, DataType = ReportParameterDataType.String };
				parameter.DefaultValue.Values.Add(ExpressionInfo.Parse(expression));
				report.ReportParameters.Add(parameter);
			}

			var error = Assert.Throws<TargetInvocationException>(() => Build(report)).InnerException;
			Assert.Equal(ReportParameterException.ErrorCodes.CyclicParameter, Assert.IsType<ReportParameterException>(error).ErrorCode);
		}

		[Fact]
		public void AMultiValueSelectionIsMatchedPastAValidValueThatIsNotANumber()
		{
			var report = new Report();
			var year = new ReportParameter { Name = "Year", DataType = ReportParameterDataType.Integer, MultiValue = true };
			year.DefaultValue.Values.Add(ExpressionInfo.Parse("=2020"));
			year.ValidValues.ParameterValues.Add(new RdlParameterValue { Value = ExpressionInfo.Parse("none") });
			year.ValidValues.ParameterValues.Add(new RdlParameterValue { Value = ExpressionInfo.Parse("=2020") });
			report.ReportParameters.Add(year);

			Assert.Equal(ParameterState.HasValidValue, Build(report).Parameters["Year"].State);
		}
	}
}
