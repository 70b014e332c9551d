/*
 * Resolves expression strings to values through the identifier proxy supplied at construction.
 * Each string is turned into an expression by the default identifier expression builder, and
 * non-null results are cached in a map keyed by the string. Both public methods share that
 * parse-and-cache step, so isIdentityExpression also primes the cache for a later getIdentityValue
 * call.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    internal class CalculationEngineProxy : ICalculationEngineProxy
    {
        private readonly _Map<string, IExpression> _dictIdentifierProxy;
        private IIdentifierProxy _identifierProxy;

        public CalculationEngineProxy(IIdentifierProxy identifierProxy)
        {
            _identifierProxy = identifierProxy;
            _dictIdentifierProxy = new _Map<string, IExpression>();
        }

        protected IExpression _parseExpression(string identifier)
        {
            // A stored null looks the same as a miss, so a string whose build yields null is
            // rebuilt on every call.
            IExpression expression = this._dictIdentifierProxy._get(identifier);
            if (expression != null)
                return expression;

            expression = _IdentifierExpressionBuilder._defaultBuilder().build(identifier);
            this._dictIdentifierProxy._set(identifier, expression);

            return expression;
        }

        protected object _evaluateExpression(IExpression expression)
        {
            if (expression is IIdentifierExpression)
            {
                var identifierExpression = expression as IIdentifierExpression;
                return this._identifierProxy.getIdentifierValue(identifierExpression._identifier);
            }

            // Any expression that is not an identifier expression evaluates to null, so
            // getIdentityValue can return null even when isIdentityExpression reports true.
            return null;
        }

        public bool isIdentityExpression(String expression)
        {
            return this._parseExpression(expression) != null;
        }

        public object getIdentityValue(String expression)
        {
            IExpression expr = _parseExpression(expression);
            if (expr != null)
            {
                return this._evaluateExpression(expr);
            }
            return null;
        }
    }
}
