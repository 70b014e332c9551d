using System;
using System.Collections.Generic;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Win
{
    /// <summary>
    /// Represents the report parameter.
    /// </summary>
    public sealed class ReportParameter : IParameter
    {
        #region Fields (2)

        readonly string _name;
        readonly List<object> _values = new List<object>();

        #endregion Fields

        #region Constructors (3)

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportParameter"/> class.
        /// </summary>
        /// <param name="name">Name of the parameter.</param>
        /// <param name="value">The value of the parameter.</param>
        public ReportParameter(string name, object value)
        {
            _name = name;
            // Values always holds exactly one element here, even when value is null.
            _values.Add(value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportParameter"/> class.
        /// </summary>
        /// <param name="name">Name of the parameter.</param>
        /// <param name="values">The values of the parameter.</param>
        public ReportParameter(string name, ICollection<Object> values)
        {
            _name = name;
            // A null or empty collection leaves Values empty instead of throwing.
            if (values != null && values.Count > 0)
            {
                _values.AddRange(values);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportParameter"/> class.
        /// </summary>
        /// <param name="name">Name of the parameter.</param>
        public ReportParameter(string name)
        {
            // No value is added, so Values starts empty.
            _name = name;
        }

        #endregion Constructors

        #region Properties (2)

        /// <summary>
        /// Name of the parameter.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Values of the parameter.
        /// </summary>
        public IEnumerable<Object> Values
        {
            get { return _values; }
        }

        #endregion Properties
    }
}
