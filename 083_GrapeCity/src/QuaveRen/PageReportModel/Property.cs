using System;
using System.Drawing.Design;
using GrapeCity.QuaveRen.ReportsCore.Extentions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Specifies a single property of an object.
    /// </summary>
    [Serializable]
    public sealed class Property
    {
        private string _name;
        private ExpressionInfo _value;

        /// <summary>
        /// Creates an instance of Property with specified name and value.
        /// </summary>
        /// <param name="name">Property name.</param>
        /// <param name="value">Property value.</param>
        public Property(string name, ExpressionInfo value)
        {
            // Neither argument is checked, so a null name or value is stored as given.
            _name = name;
            _value = value;
        }

        /// <summary>
        /// Defines the name of a property.
        /// </summary>
        public string Name
        {
            // Renaming has no effect on any collection index, since PropertyCollection looks items
            // up by reference only.
            get => _name;
            set => _name = value;
        }
        /// <summary>
        /// Defines the value of a property.
        /// </summary>
        public ExpressionInfo Value
        {
            get => _value;
            set => _value = value;
        }
    }
}
