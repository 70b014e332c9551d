/*
 * Holds a calculation expression with its parameter values and evaluates it as a callable
 * delegate. PeekParameters snapshots the names currently evaluated in a context, PushParameters
 * later pushes that snapshot into a context, and PopParameters removes those names again, so a
 * peek must come first and each pop pairs with a push. For an eta-lambda expression, parameters
 * are generated by index. Evaluation then wraps the stored function in a call whose arguments are
 * named-value expressions with the same generated names.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace GrapeCity.CalcEngine
{
    internal sealed class DelegateValue : IDelegate
    {
        #region privateFileds
        private const string ETA_LAMBDA_VARIABLE = "_xleta#1508#Var.";
        #endregion
        #region internalFileds
        internal object _workbook;
        internal Expression _calculationExpr;
        internal EvaluatedNameValue[] _parameters;
        EvaluatedNameExpression[] _parameterExpressions;
        /// <summary>
        /// Snapshot taken by PeekParameters; it stays null until a peek finds at least one name,
        /// and while it is null, push and pop do nothing.
        /// </summary>
        EvaluatedNameValue[] _ancestorEvaluatedNames;
        /// <summary>
        /// Set by PushParameters so that PopParameters only removes names that were actually
        /// pushed.
        /// </summary>
        bool _ancestorNamesPushed;
        internal bool _rebuild;
        internal bool _indexesWrappingEnabled;
        #endregion
        #region constructor
        public DelegateValue(Expression calculationExpr, EvaluatedNameValue[] values,bool rebuild)
        {
            this._calculationExpr = calculationExpr;
            this._parameters = values;
            this._rebuild = rebuild;
        }
        #endregion

        #region methods
        internal void PeekParameters(EvaluationContext context)
        {
            Dictionary<string, EvaluatedNameValue> dict = context._evaluatedNameValueDict;
            int count = dict.Count;
            // An empty dictionary leaves any earlier snapshot in place rather than clearing it.
            if (count > 0)
            {
              
                EvaluatedNameValue[] array = new EvaluatedNameValue[count];
                int index = 0;
                // Copies the values into a new array, so later additions to or removals from the
                // dictionary do not alter the snapshot.
                foreach (EvaluatedNameValue v in dict.Values)
                {
                    array[index++] = v;
                }
                this._ancestorEvaluatedNames = array;
            }
        }

        internal void PushParameters(EvaluationContext context)
        {
            EvaluatedNameValue[] values = this._ancestorEvaluatedNames;
            if (values != null)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    context.Push(values[i]);
                }
                this._ancestorNamesPushed = true;
            }
        }

        internal void PopParameters(EvaluationContext context)
        {
            EvaluatedNameValue[] v = this._ancestorEvaluatedNames;
            if (v != null && this._ancestorNamesPushed)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    // Pops by each value's _name, in the same order the values were pushed.
                    context.Pop(v[i]._name);
                }
                // Clearing the pushed flag means a second PopParameters without a new PushParameters
                // does nothing.
                this._ancestorNamesPushed = false;
            }
        }
    
        #endregion
        #region property methods
        /// <summary>
        /// Returns -1 when no parameter array has been set, which distinguishes that case from a
        /// delegate with zero parameters.
        /// </summary>
        public int ParameterCount { get{ EvaluatedNameValue[] v=this._parameters; if(v != null){ return v.Length; }else return -1; } }
        internal bool IsAcceptedParameterCount(int count)
        {
            // An eta lambda accepts any count in its function's inclusive MinArgs..MaxArgs range,
            // so with 1..3 a count of 2 passes and 0 fails; any other expression needs a count
            // exactly equal to ParameterCount.
            if (this._calculationExpr._exprType == ExpressionTypes.EtaLambdaFunction)
            {
                Function f=((EtaLambdaFunctionExpression)this._calculationExpr).Function;
                return f.MinArgs <= count && ((count <= f.MaxArgs));
            }
            return ParameterCount == count;
        }
        #endregion
        #region internalMethods
        /// <summary>
        /// Replaces _parameters with paramCount new values named by the prefix plus 0, 1 and so on;
        /// a count of 0 gives an empty array.
        /// </summary>
        internal void InitializeParameters(EvaluationContext context, int startIndex, int paramCount)
        {          
            EvaluatedNameValue[] parameters = new EvaluatedNameValue[paramCount];
            for (int i = 0; i < paramCount; i++)
            {
                EvaluatedNameValue value = new EvaluatedNameValue(ETA_LAMBDA_VARIABLE + i.ToString(), false);
               
                parameters[i] = value;
            }
            this._parameters = parameters;
        }

        /// <summary>
        /// Built once and cached, using the same name prefix and index suffixes as
        /// InitializeParameters so each expression resolves to the matching parameter; rebuilt
        /// whenever the length no longer follows _parameters.
        /// </summary>
        Expression[] GetParameterExpressions()
        {
            EvaluatedNameExpression[] parameterExpressions = this._parameterExpressions;
            // _parameters must already be set, for example by InitializeParameters, because its
            // length is read here.
            if (parameterExpressions == null || parameterExpressions.Length != this._parameters.Length)
            {
                int length = this._parameters.Length;
                this._parameterExpressions = parameterExpressions = new EvaluatedNameExpression[length];
                for (int i = 0; i < length; i++)
                {
                    parameterExpressions[i] = new EvaluatedNameExpression(ETA_LAMBDA_VARIABLE + i.ToString(), false);
                }
            }
            return parameterExpressions;
        }

        internal void EvaluateDelegate(EvaluationContext context, Value result,bool rebuild)
        {
            Expression calculationExpr = this._calculationExpr;
            if (calculationExpr._exprType == ExpressionTypes.EtaLambdaFunction)
            {
                // A new call expression is built on every evaluation, reusing the cached parameter
                // expressions as its arguments.
                FormulaEngine fe = context.GetFormulaEngine();
                calculationExpr = fe.CreateFunction(((EtaLambdaFunctionExpression)calculationExpr).Function, GetParameterExpressions(), false);
            }
            // The rebuild argument, not the _rebuild field, chooses between the rebuild and the
            // core evaluation paths.
            if (rebuild)
            {
                calculationExpr.EvaluateRebuild(context, result);
            }
            else
            {
                calculationExpr.EvaluateCore(context, result, true);
            }
        }
        #endregion


        #region indexerMethods
        /// <summary>
        /// Exposes the parameter values through IParameter; an index outside the array throws as
        /// array access does.
        /// </summary>
        public IParameter this[int index]
        {
            get
            {
                return this._parameters[index];
            }
        }
        #endregion
    }
}
