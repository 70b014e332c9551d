using System;
using Valtatia.FormulaEval;
using Xunit;

namespace Valtatia.Tests
{
    public class FormulaEvalTests
    {
        [Fact]
        public void EvaluatesVariablesAndFunctions()
        {
            var evaluator = new EquationEvaluator();
            evaluator.Variables.Add("x", 4);
            evaluator.Formula = "2*(x+3)";
            Assert.Equal(14, evaluator.Evaluate());

            evaluator.Formula = "Int(7.9) * x";
            Assert.Equal(28m, evaluator.Evaluate());
        }

        [Fact]
        public void DateFormulaIsRelativeToTriggerTime()
        {
            var evaluator = new EquationEvaluator();
            new EquationFunctions(evaluator, new DateTime(2024, 3, 15, 10, 30, 0));
            evaluator.Formula = "Today() - NewTimeSpan(1, 0, 0, 0)";
            Assert.Equal(new DateTime(2024, 3, 14), evaluator.Evaluate());
            evaluator.Formula = "NewDate(DatePart(\"y\", Now()), DatePart(\"M\", Now()), 1)";
            Assert.Equal(new DateTime(2024, 3, 1), evaluator.Evaluate());
        }

        [Fact]
        public void DoubleResultsTakeFurtherOperators()
        {
            var evaluator = new EquationEvaluator();
            evaluator.Variables.Add("x", 5);
            evaluator.Formula = "x/2 + 1";
            Assert.Equal(3.5, evaluator.Evaluate());
            evaluator.Formula = "2^3*2";
            Assert.Equal(16.0, evaluator.Evaluate());
        }

        [Fact]
        public void MinusAfterOperandSubtracts()
        {
            var evaluator = new EquationEvaluator();
            evaluator.Variables.Add("x", 5);
            evaluator.Formula = "x-1";
            Assert.Equal(4, evaluator.Evaluate());
            evaluator.Formula = "(10-4)*-2";
            Assert.Equal(-12, evaluator.Evaluate());
        }

        [Fact]
        public void NullArgumentReachesReferenceTypeParameter()
        {
            var evaluator = new EquationEvaluator();
            evaluator.Variables.Add("s", null);
            evaluator.Functions.Add("Len", new Func<string, int>(v => v == null ? 0 : v.Length));
            evaluator.Formula = "Len(s) + 1";
            Assert.Equal(1, evaluator.Evaluate());
        }

        [Theory]
        [InlineData("2*(y+3)", "Variable \"y\" is not defined")]
        [InlineData("2*(4+3", "Unexpected \"(\"")]
        [InlineData("2*", "missing an operand")]
        [InlineData("Foo(1)", "Function \"Foo\" is not defined")]
        [InlineData("NewDate(1, 2)", "no definition that takes 2 parameters")]
        public void BadFormulaReportsError(string formula, string message)
        {
            var evaluator = new EquationEvaluator();
            evaluator.Formula = formula;
            var ex = Assert.ThrowsAny<Exception>(() => evaluator.Evaluate());
            Assert.Contains(message, ex.Message);
        }

        [Fact]
        public void OperandTypesAreChecked()
        {
            var evaluator = new EquationEvaluator();
            evaluator.Formula = "Now() * 2";
            new EquationFunctions(evaluator, DateTime.Now);
            Assert.Throws<InvalidCastException>(() => evaluator.Evaluate());
        }
    }
}
