using System;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Extensibility.Data.SchemaModel
{
    /// <summary>
    /// Represents column of database table or table-valued function.
    /// </summary>
    [DebuggerDisplay("{Name}, DataType={DataType}{IsPrimaryKey ? \", IsPrimaryKey\" : \"\",nq}")]
    public sealed class Column
    {
        /// <summary>
        /// Creates instance of <see cref="Column"/> or throws <see cref="ArgumentNullException"/>.
        /// </summary>
        public Column(string name, Type dataType, bool isPrimaryKey)
        {
            // Only null is rejected; an empty name is accepted.
            if (name == null) 
                throw new ArgumentNullException(nameof(name));
            if (null == dataType)
                throw new ArgumentNullException(nameof(dataType));

            // All three values are fixed at construction; the private setters are never called
            // after this.
            DataType = dataType;
            Name = name;
            IsPrimaryKey = isPrimaryKey;
        }

        /// <summary>
        /// Gets column name.
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Gets column data type.
        /// </summary>
        public Type DataType { get; private set; }
        /// <summary>
        /// Gets whether column is primary key. Column considered primary key if it is a part of primary key constraint.
        /// </summary>
        public bool IsPrimaryKey { get; private set; }
    }
}
