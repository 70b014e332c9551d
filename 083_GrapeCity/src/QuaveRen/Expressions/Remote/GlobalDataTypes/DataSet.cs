using System;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{


    /// <summary>
    /// Provides name and CommandText property values for a DataSet in a report.
    /// </summary>
    [Serializable]
    public sealed class DataSet : MarshalByRefObject
    {

        /// <summary>
        /// Only this assembly creates data sets. Name and CommandText are fixed after construction.
        /// </summary>
        internal DataSet(string name, string commandText)
        {
            CommandText = commandText;
            Name = name;
        }

        /// <summary>
        /// The name of the DataSet.
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// The CommandText (query) of the DataSet.
        /// </summary>
        public string CommandText { get; private set; }
 
        /// <summary>
        /// The CommandText for the query, after any expressions have been interpreted.
        /// </summary>
        public string RewrittenCommandText { get; set; }
    }
}
