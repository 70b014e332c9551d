/*
 * Serializable collection of DataSource objects keyed by name, replaced and read as a whole
 * through AllDataSources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
    [Serializable]
    public sealed class DataSources
    {
        private readonly Dictionary<string, DataSource> _dataSources;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataSources()
        {
            _dataSources = new Dictionary<string, DataSource>();
        }

        public DataSource this[string name]
        {
            get
            {
                // A name that is missing yields null; only a null name throws, from the dictionary
                // itself.
                if (!_dataSources.TryGetValue(name, out DataSource dataSource))
                    return null;

                return dataSource;
            }
        }

        [Browsable(false), DataMember, EditorBrowsable(EditorBrowsableState.Never)]
        public ICollection<DataSource> AllDataSources
        {
            get
            {
                return _dataSources.Values;
            }
            set
            {
                // The setter clears the existing entries first. Among items with the same Name the
                // last one wins, and a null Name makes the dictionary throw.
                _dataSources.Clear();
                foreach (var ds in value)
                    _dataSources[ds.Name] = ds;
            }
        }
    }
}
