using System;
using System.Reflection;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// A section report's data field expressions ("=..." in a text box or group header) go through
	/// the JaldaFen expression parser and its evaluator; names resolve to the report's fields.
	/// </summary>
	public class SectionExpressionTests
	{
		private static readonly Type ExpressionType = typeof(GrapeCity.QuaveRen.Extensibility.Rendering.CustomData).Assembly
			.GetType("DataDynamics.JaldaFen.DDExpression.Expression", true);

		private static object Create(string text, params object[] namedItems)
		{
			var expression = Activator.CreateInstance(ExpressionType, BindingFlags.Public | BindingFlags.Instance, null, new object[] { text }, null);
			for (int i = 0; i < namedItems.Length; i += 2)
				ExpressionType.GetMethod("AddNamedItem").Invoke(expression, new[] { namedItems[i], namedItems[i + 1] });
			return expression;
		}

		private static bool Parse(object expression) => (bool)ExpressionType.GetMethod("Parse").Invoke(expression, null);

		private static object Execute(object expression)
		{
			try { return ExpressionType.GetMethod("Execute").Invoke(expression, null); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		[Fact]
		public void FieldsOperatorsAndMembersEvaluate()
		{
			var total = Create("Price * Qty + 1", "Price", 2.5, "Qty", 4);
			Assert.True(Parse(total));
			Assert.Equal(11.0, Execute(total));

			var text = Create("Name.ToUpper() + \" (\" + System.Math.Max(Qty, 7) + \")\"", "Name", "apples", "Qty", 4);
			Assert.True(Parse(text));
			Assert.Equal("APPLES (7)", Execute(text));

			var condition = Create("Qty > 3 && Name != \"pears\" ? 1 : 2", "Qty", 4, "Name", "apples");
			Assert.True(Parse(condition));
			Assert.Equal(1, Execute(condition));
		}

		[Fact]
		public void BrokenExpressionsAreRefused()
		{
			Assert.False(Parse(Create("Qty *", "Qty", 4)));
			Assert.ThrowsAny<Exception>(() => Parse(Create("Missing + 1")));
			var divide = Create("Qty / 0", "Qty", 4);
			Assert.True(Parse(divide));
			Assert.Throws<DivideByZeroException>(() => Execute(divide));
		}

		[Fact]
		public void ElementAccessIndexedByAFieldEvaluates()
		{
			var item = Create("Items[Index]", "Items", new[] { 10, 20, 30 }, "Index", 1);
			Assert.True(Parse(item));
			Assert.Equal(20, Execute(item));
		}

		[Fact]
		public void ParenthesizedElementAccessEvaluates()
		{
			var sum = Create("(Items[1] + 1) * 2", "Items", new[] { 10, 20, 30 });
			Assert.True(Parse(sum));
			Assert.Equal(42, Convert.ToInt32(Execute(sum)));
		}

		[Fact]
		public void RealLiteralsUseAPeriodWhateverTheCulture()
		{
			var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try
			{
				var total = Create("Qty * 1.5", "Qty", 2);
				Assert.True(Parse(total));
				Assert.Equal(3.0, Execute(total));
			}
			finally
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			}
		}
	}
}
