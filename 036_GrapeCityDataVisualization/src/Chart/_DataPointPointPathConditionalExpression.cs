/*
 * Holds the condition text of a data point path expression, assigned once in the constructor and
 * readable through _condition, and serves as both the conditional and the general path expression
 * interface.
 */
namespace GrapeCity.DataVisualization.Chart{
    public class _DataPointPointPathConditionalExpression : IDataPointPointPathConditionalExpression, IDataPointPointPathExpression {
        private string _conditionText;
        public _DataPointPointPathConditionalExpression(string condition){
            _condition =condition;
        }
        public string _condition {
            get
            {return this._conditionText;}

            private set
            {this._conditionText =value;}
        }
    }
}
