/*
 * Holds a coordinate expression string, fixed at construction because the setter is private, which
 * _CoordinateValueBuilder reads through _expression.
 */
namespace GrapeCity.DataVisualization.Chart{
    public class _CoordinateValueExpression : ICoordinateValueExpression {
        private string _expressionText;
        public _CoordinateValueExpression(string expression){
            _expression =expression;
        }
        public string _expression {
            get
            {return this._expressionText;}

            private set
            {this._expressionText =value;}
        }
    }
}
