using System;
using System.ComponentModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Expressions;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The data source smart panel's SQL Server connection builder: it takes a data source's
	/// connection string apart into the properties its pages edit (by either key name, and the
	/// advanced properties through the property grid) and builds the connection string again.
	/// </summary>
	public class ConnectionBuilderTests
	{
		static ConnectionBuilderTests()
		{
			GrapeCity.QuaveRen.Tools.EmbeddedResourceManager.InjectTo(
				typeof(EnumExpressionInfoConverter).Assembly.GetType("GrapeCity.QuaveRen.Design.Resources.CommonResources", true));
		}

		/// <summary>The designer's evaluator as far as a connection string needs it: a constant is its text.</summary>
		private sealed class ConstantEvaluator : IExpressionEvaluatorService, IServiceProvider
		{
			public object Evaluate(ExpressionInfo expression) => expression.IsConstant ? expression.Expression : null;
			public bool IsValid(ExpressionInfo expression) => expression.Validate().IsValid;
			public object GetService(Type serviceType) => serviceType == typeof(IExpressionEvaluatorService) ? this : null;
		}

		private static object SqlBuilder(string connectionString)
		{
			var type = typeof(EnumExpressionInfoConverter).Assembly.GetType(
				"GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.SqlConnectionBuilder", true);
			return Activator.CreateInstance(type, ExpressionInfo.FromString(connectionString), new ConstantEvaluator());
		}

		private static string Get(object builder, string key) => (string)builder.GetType().GetProperty("Item").GetValue(builder, new object[] { key });

		private static void Set(object builder, string key, string value) => builder.GetType().GetProperty("Item").SetValue(builder, value, new object[] { key });

		private static string Build(object builder) => ((ExpressionInfo)builder.GetType().GetMethod("BuildConnectionString").Invoke(builder, null)).Expression;

		[Fact]
		public void ConnectionStringIsTakenApartAndBuiltAgainWithoutThePassword()
		{
			var builder = SqlBuilder("Server=db1;Database=Sales;Password=secret;Packet Size=8192");

			Assert.Equal("db1", Get(builder, "Data Source"));
			Assert.Equal("Sales", Get(builder, "Initial Catalog"));
			Assert.Equal("8192", TypeDescriptor.GetProperties(builder)["Packet Size"].GetValue(builder));

			Set(builder, "Database", "Archive");
			// (The keys are kept as given, in lower case: connection string keys ignore case.)
			var built = Build(builder);
			Assert.Contains("server=db1;", built, StringComparison.OrdinalIgnoreCase);
			Assert.Contains("database=Archive;", built, StringComparison.OrdinalIgnoreCase);
			Assert.Contains("Packet Size=8192", built);
			Assert.DoesNotContain("secret", built);

			builder.GetType().GetProperty("SavePassword").SetValue(builder, true);
			Assert.Contains("password=secret;", Build(builder), StringComparison.OrdinalIgnoreCase);
		}

		[Fact]
		public void AnExpressionIsKeptAsItIsAndGivesNoProperties()
		{
			var builder = SqlBuilder("=\"Server=\" & Parameters!Host.Value");

			Assert.Equal(string.Empty, Get(builder, "Data Source"));
			Assert.Equal("=\"Server=\" & Parameters!Host.Value",
				builder.GetType().GetProperty("ConnectionString").GetValue(builder).ToString());
		}

		[Fact]
		public void AnAnalysisServicesValueWithAnEqualsSignIsKeptWhole()
		{
			var type = typeof(EnumExpressionInfoConverter).Assembly.GetType(
				"GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.AnalysisServicesConnectionBuilder", true);
			var builder = Activator.CreateInstance(type, ExpressionInfo.FromString("Data Source=olap1;Password=c2VjcmV0MQ=="), new ConstantEvaluator());

			Assert.Equal("c2VjcmV0MQ==", Get(builder, "Password"));
		}

		/// <summary>A SQL Server connection string's password holding an equals sign (as a base64 one ends) is read whole, not as an empty value.</summary>
		[Fact]
		public void ASqlPasswordWithAnEqualsSignIsKeptWhole()
		{
			var builder = SqlBuilder("Server=db1;Password=c2VjcmV0MQ==");

			Assert.Equal("c2VjcmV0MQ==", Get(builder, "Password"));
		}
	}
}
