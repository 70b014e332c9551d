/*
 * Name-based view over a Record; a null record becomes Record.Empty, so lookups never touch null.
 */
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    internal sealed class Fields
    {
        private readonly Record _fields;

        public Fields(Record fields)
        {
            _fields = fields ?? Record.Empty;
        }

        public Field this[string name]
        {
            get
            {
                Variant value;
                // A missing name gives null; a match builds a new Field on each access.
                if(!_fields.TryGetValue(name, out value))
                    return null;
                return new Field(name, value.ToObject());
            }
        }
    }
}
