using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    /// <summary>
    /// Represents information about Sql parameter.
    /// </summary>
    public sealed class QueryParameterInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryParameterInfo"/> class.
        /// </summary>
        /// <param name="name">The parameter name.</param>
        /// <param name="type">The parameter type.</param>
        public QueryParameterInfo(string name, Type type)
        {
            // A null type means the type could not be inferred from the schema.
            Name = name;
            Type = type;
        }

        /// <summary>
        /// Gets the parameter name.
        /// </summary>
        /// <value>
        /// The parameter name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets the parameter type.
        /// </summary>
        /// <value>
        /// The parameter type.
        /// </value>
        public Type Type { get; set; }
    }
}
