/*
 * Chains functions into one: y applies them from the last in the list back to the first, feeding
 * each result into the next, so [f, g] computes f(g(x)). The display expression is stored apart
 * from the functions and is not derived from them.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /**
     * 组合函数
     */
    public class _CompositeFunction : IFunction
    {
        public string type()
        {
            return "CompositeFunction";
        }

        /// <summary>
        /// 函数列表
        /// </summary>
        private readonly List<IFunction> _functions;

        /// <summary>
        /// This stays null until setExpression is called.
        /// </summary>
        private Expression _expression;


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="functions"></param>
        public _CompositeFunction(List<IFunction> functions)
        {
            this._expression = null;
            this._functions = functions.slice();
        }

        /// <summary>
        /// 计算Y值
        /// </summary>
        /// <param name="x">输入x值</param>
        /// <returns></returns>
        public double? y(double? x)
        {
            // A null or NaN input, or an empty function list, yields null without calling any
            // function.
            if (x == null || Functions.isNaN(x) || this._functions.Count == 0)
            {
                return null;
            }

            var yv = x;
            for (var i = this._functions.Count - 1; i >= 0; i--)
            {
                // A null result from an inner function is passed on unchanged to the next one.
                yv = this._functions.get(i).y(yv);
            }

            return yv;
        }

        /// <summary>
        /// 设置表达式
        /// </summary>
        /// <param name="expression"></param>
        public void setExpression(Expression expression)
        {
            this._expression = expression;
        }

        /// <summary>
        /// 获取表达式
        /// </summary>
        /// <returns></returns>
        public Expression expression()
        {
            return this._expression;
        }
    }
}
