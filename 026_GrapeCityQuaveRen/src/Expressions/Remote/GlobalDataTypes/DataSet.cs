/*
 * Serializable holder for a data set's name and two command-text strings. DataSets keys these
 * objects by Name, so Name must be set before an object is passed in through AllDataSets.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
    [Serializable]
    public sealed class DataSet
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataSet()
        {
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public string CommandText
        {
            get;
            set;
        }

        [DataMember]
        public string RewrittenCommandText
        {
            get;
            set;
        }
    }
}
