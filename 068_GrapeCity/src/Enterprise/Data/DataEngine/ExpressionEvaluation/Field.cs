/*
 * Name and value pair that expressions can read through its properties or through the string
 * indexer.
 */
using System;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    public sealed class Field
    {
        public Field(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public object Value { get; set; }

        /// <summary>
        /// IndexerName exposes the indexer as Properties. The keys Name and Value match without
        /// regard to case, and any other key, including null, yields null.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Properties")]
        public object this[string property]
        {
            get
            {
                if(string.Equals(property, "Name", StringComparison.OrdinalIgnoreCase))
                    return Name;
                if(string.Equals(property, "Value", StringComparison.OrdinalIgnoreCase))
                    return Value;
                return null;
            }
        }
    }
}
