/*
 * Serializable holder for a data source's name, provider and reference strings. DataSources keys
 * these objects by Name, so Name must be set before an object is added.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
    [Serializable]
    public sealed class DataSource
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataSource()
        {
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public string DataProvider
        {
            get;
            set;
        }

        [DataMember]
        public string DataSourceReference
        {
            get;
            set;
        }
    }
}
