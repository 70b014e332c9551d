/*
 * Implements the connection-string builder contract for a connection string kept as an expression
 * instead of as key/value pairs. SetConnectionString stores the expression as given and
 * BuildConnectionString returns it. All key-level members do nothing or return empty results.
 */
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections;
using System.Collections.Generic;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base
{
    internal class CustomExpressionConnectionStringBuilder : ICustomConnectionStringBuilder
    {
        private ExpressionInfo _expressionConnectionString = null;

        string ICustomConnectionStringBuilder.BuildConnectionString()
        {
            // A null expression and an empty-string expression both come back as
            // ExpressionInfo.EmptyString.
            if (_expressionConnectionString == null || _expressionConnectionString.IsEmptyString)
                return ExpressionInfo.EmptyString;
            return _expressionConnectionString;
        }

        bool ICustomConnectionStringBuilder.ContainsKey(string key) => false;

        AlternativeKeysComparer ICustomConnectionStringBuilder.GetKeyComparer()
        {
            return new AlternativeKeysComparer(new string[] { }, new string[] { });
        }

        string ICustomConnectionStringBuilder.GetValueByKey(string key)
        {
            return string.Empty;
        }

        IDictionary ICustomConnectionStringBuilder.GetValues()
        {
            // Returns a new empty dictionary on each call, so anything written into it is not
            // kept.
            return new Dictionary<string, string>();
        }

        bool ICustomConnectionStringBuilder.RemoveKey(string key) => false;

        void ICustomConnectionStringBuilder.SetConnectionString(ExpressionInfo connectionString) => _expressionConnectionString = connectionString;

        void ICustomConnectionStringBuilder.UpdateKey(string key, string value)
        { }
    }
}
