using System;
using System.Collections.Generic;

namespace Valtatia.FormulaEval
{
    /// <summary>
    /// Evaluates a formula: the text is tokenized, converted to Reverse-Polish-Notation and then
    /// executed against the variables and functions held by this evaluator.
    /// </summary>
    public class EquationEvaluator
    {
        private string m_strFormula;
        private List<RpnToken> m_lstRpnTokens;

        /// <summary>
        /// Creates an evaluator with the default functions loaded and no variables
        /// </summary>
        public EquationEvaluator()
        {
            Functions = new FunctionManager();
            Variables = new VariableManager();
            DefaultFunctions.UploadFunctions(Functions);
        }

        /// <summary>
        /// The functions a formula may call
        /// </summary>
        public FunctionManager Functions { get; }

        /// <summary>
        /// The variables a formula may read
        /// </summary>
        public VariableManager Variables { get; }

        /// <summary>
        /// Gets or sets the formula text; setting it converts the formula to RPN
        /// </summary>
        public string Formula
        {
            get
            {
                return m_strFormula;
            }
            set
            {
                m_strFormula = value;
                m_lstRpnTokens = RpnConverter.ConvertToRpn(Tokenizer.Tokenize(value ?? string.Empty));
            }
        }

        /// <summary>
        /// Evaluates the current formula and returns its value
        /// </summary>
        public object Evaluate()
        {
            if (m_lstRpnTokens == null)
            {
                throw new Exception("No formula has been set");
            }

            Stack<object> stkValues = new Stack<object>();
            foreach (RpnToken t in m_lstRpnTokens)
            {
                switch (t.TokenType)
                {
                    case RpnTokenType.TokenConstant:
                        stkValues.Push(t.ConstValue);
                        break;

                    case RpnTokenType.TokenVariable:
                        if (!Variables.HasVariable(t.Value))
                        {
                            throw new Exception(string.Format("Variable \"{0}\" is not defined", t.Value));
                        }
                        stkValues.Push(Variables[t.Value]);
                        break;

                    case RpnTokenType.TokenFunction:
                        if (stkValues.Count < t.ParamCount)
                        {
                            throw new Exception(string.Format("Function \"{0}\" is missing arguments in formula \"{1}\"", t.Value, m_strFormula));
                        }
                        object[] aobjArgs = new object[t.ParamCount];
                        for (int i = t.ParamCount - 1; i >= 0; i--)
                        {
                            aobjArgs[i] = stkValues.Pop();
                        }
                        stkValues.Push(Functions.Execute(t.Value, aobjArgs));
                        break;

                    default:
                        if (stkValues.Count < 2)
                        {
                            throw new Exception(string.Format("Operator \"{0}\" is missing an operand in formula \"{1}\"", t.Value, m_strFormula));
                        }
                        object objRight = stkValues.Pop();
                        object objLeft = stkValues.Pop();
                        stkValues.Push(ExecuteOperator(t.Value, objLeft, objRight));
                        break;
                }
            }

            if (stkValues.Count != 1)
            {
                throw new Exception(string.Format("Formula \"{0}\" does not evaluate to a single value", m_strFormula));
            }
            return stkValues.Pop();
        }

        /// <summary>
        /// Applies a binary operator; an unmatched parenthesis left in the RPN output is an error
        /// </summary>
        private object ExecuteOperator(string strOperator, object objLeft, object objRight)
        {
            switch (strOperator)
            {
                case "+": return MathExecutor.Add(objLeft, objRight);
                case "-": return MathExecutor.Subtract(objLeft, objRight);
                case "*": return MathExecutor.Multiply(objLeft, objRight);
                case "/": return MathExecutor.Divide(objLeft, objRight);
                case "^": return MathExecutor.Power(objLeft, objRight);
                default: throw new Exception(string.Format("Unexpected \"{0}\" in formula \"{1}\"", strOperator, m_strFormula));
            }
        }
    }
}
