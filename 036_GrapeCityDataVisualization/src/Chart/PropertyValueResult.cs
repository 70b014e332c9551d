/*
 * Wraps a looked-up value that is read-only after construction, so a result holding null differs
 * from a null result meaning nothing was found.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class PropertyValueResult
    {
        private object _value;
        public object value
        {
            get
            {
                return this._value;
            }
            private set
            {
                this._value = value;
            }
        }
        public PropertyValueResult(object value)
        {
            this.value = value;
        }
    }
}
