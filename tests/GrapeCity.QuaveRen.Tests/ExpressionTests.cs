using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Expressions;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	public class ExpressionTests
	{
		[Fact]
		public void ParsesFieldsArithmeticAndAggregates()
		{
			var sum = ExpressionInfo.Parse("=Sum(Fields!Amount.Value) * 2 + 1");
			Assert.True(sum.IsValid());
			var plus = Assert.IsType<CompoundExpressionInfo>(sum);
			Assert.Equal(OperatorType.Plus, plus.OperatorType);
			var times = Assert.IsType<CompoundExpressionInfo>(plus.InfoLeft);
			Assert.Equal(OperatorType.Multiply, times.OperatorType);
			var call = Assert.IsType<FunctionExpressionInfo>(times.InfoLeft);
			Assert.Equal("Sum", call.MethodName);
			var value = Assert.IsType<IdentifierExpressionInfo>(Assert.Single(call.Arguments));
			Assert.Equal("Value", value.Identifier);
			Assert.Equal("=Sum(Fields!Amount.Value) * 2 + 1", sum.ToString());
		}

		[Fact]
		public void PowerBindsTighterThanSignAndConcatenationLooserThanPlus()
		{
			var neg = Assert.IsType<CompoundExpressionInfo>(ExpressionInfo.Parse("=-2 ^ 2"));
			Assert.Equal(OperatorType.Negate, neg.OperatorType);
			var concat = Assert.IsType<CompoundExpressionInfo>(ExpressionInfo.Parse("=\"a\" & 1 + 2"));
			Assert.Equal(OperatorType.Concatenate, concat.OperatorType);
			var cmp = Assert.IsType<CompoundExpressionInfo>(ExpressionInfo.Parse("=Len(\"ab\"\"c\") >= 4 And Not False"));
			Assert.Equal(OperatorType.And, cmp.OperatorType);
		}

		[Theory]
		[InlineData("=1 +")]
		[InlineData("=Sum(Fields!Amount.Value")]
		[InlineData("=Fields!Amount.Value )")]
		[InlineData("=\"unclosed")]
		public void InvalidExpressionIsReported(string text)
		{
			var expression = ExpressionInfo.Parse(text);
			var result = expression.Validate();
			Assert.False(result.IsValid);
			Assert.NotEmpty(result.ErrorDetails);
		}

		[Fact]
		public void TextWithoutEqualsSignIsAConstant()
		{
			var constant = ExpressionInfo.Parse("Total: 1 +");
			Assert.False(constant.IsExpression);
			Assert.True(constant.IsValid());
		}

		[Fact]
		public void NegatedFieldIsValid()
		{
			Assert.True(ExpressionInfo.Parse("=-Fields!Amount.Value").IsValid());
		}
	

		[Fact]
		public void ConstantExpressionsEvaluate()
		{
			Assert.Equal(7, System.Convert.ToInt32(ExpressionInfo.Parse("=1 + 2 * 3").EvalConst()));
			Assert.Equal("a3", ExpressionInfo.Parse("=\"a\" & 1 + 2").EvalConstString());
			Assert.Equal(true, ExpressionInfo.Parse("=2 ^ 3 = 8 And Not 1 > 2").EvalConst());
			Assert.Equal("12pt", ExpressionInfo.Parse("12pt").EvalConstString());
		}

		[Fact]
		public void OperatorsConversionsAndMembersEvaluateWithoutAReport()
		{
			Assert.Equal(1L, ExpressionInfo.Parse("=10 Mod 3").EvalConst());
			Assert.Equal(3L, ExpressionInfo.Parse("=7 \\ 2").EvalConst());
			Assert.Equal(true, ExpressionInfo.Parse("=\"abc\" Like \"a*\"").EvalConst());
			Assert.Equal(double.PositiveInfinity, ExpressionInfo.Parse("=1/0").EvalConst());
			Assert.Equal(42, ExpressionInfo.Parse("=CInt(\"42\")").EvalConst());
			Assert.Equal(5.0, ExpressionInfo.Parse("=CDbl(\"2.5\") * 2").EvalConst());
			Assert.Equal("X", ExpressionInfo.Parse("=\"x\".ToUpper()").EvalConst());
			// IIf evaluates only the branch it picks.
			Assert.Equal("b", ExpressionInfo.Parse("=IIf(1 > 2, \"a\", \"b\")").EvalConst());
		}

		[Theory]
		[InlineData("=Len(\"abc\")")]
		[InlineData("=Mid(\"hello\", 2, 3)")]
		[InlineData("=Format(1234.5, \"0.00\")")]
		public void GlobalFunctionsNeedTheReportsContext(string text)
		{
			// Global functions are called on the running report's context; without one (a
			// constant evaluation) they give nothing.
			var expression = ExpressionInfo.Parse(text);
			Assert.True(expression.IsValid());
			Assert.Null(expression.EvalConst());
		}

		[Fact]
		public void InvalidExpressionEvaluatesToNothing()
		{
			Assert.Null(ExpressionInfo.Parse("=1 +").EvalConst());
		}

		[Fact]
		public void DateConstantAtTwelveOClockReadsAmAndPm()
		{
			var noon = (ConstantExpressionInfo)ExpressionInfo.Parse("#1/2/2020 12:30 PM#", ExpressionResultType.Variant);
			var midnight = (ConstantExpressionInfo)ExpressionInfo.Parse("#1/2/2020 12:30 AM#", ExpressionResultType.Variant);
			Assert.Equal(new System.DateTime(2020, 1, 2, 12, 30, 0), noon.Value);
			Assert.Equal(new System.DateTime(2020, 1, 2, 0, 30, 0), midnight.Value);
		}

		[Fact]
		public void NumberTooLargeForItsShortSuffixIsText()
		{
			var constant = ExpressionInfo.Parse("40000S", ExpressionResultType.Variant);
			Assert.Equal(ExpressionResultType.String, constant.ResultType);
		}
	}
}
