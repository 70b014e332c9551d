/*
 * A function-call expression that, for the CountValues function only, returns its raw argument
 * list instead of the type-processed one the base class builds.
 */
using System.Collections.Generic;
using C1.CalcEngine;
using C1.CalcEngine.ExpressionEngine;
using System;
using System.Linq;

namespace GrapeCity.Documents.Core
{
    internal class CustomFunctionExpression : FunctionExpression
    {
        private readonly FunctionDefinition definition;

        public CustomFunctionExpression(IExpressionEngine engine, string name, FunctionDefinition definition, List<IExpression> args) : base(engine, name, definition, args)
        {
            this.definition = definition;
        }

        /// <summary>
        /// Delegate equality holds when both delegates wrap the same method, so only CountValues
        /// definitions take the raw-argument path.
        /// </summary>
        public override List<IExpression> GetFunctionArgs(ItemType type) =>
            definition.Function == new Func<List<IExpression>, object>(LogicalFunctions.CountValues) ?
                base.Args :
                base.GetFunctionArgs(type);

        /// <summary>
        /// True only for exactly one argument in a column-type function.
        /// </summary>
        public bool HasSingleArgument() =>
            base.Args != null && base.Args.Count() == 1 && definition.FunctionType == ItemType.Column;
    }
}
