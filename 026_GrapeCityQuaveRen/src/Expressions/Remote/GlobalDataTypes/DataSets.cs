/*
 * Serializable collection of DataSet objects keyed by name, filled and read as a whole through
 * AllDataSets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
    [Serializable]
    public sealed class DataSets
    {
        private readonly IDictionary<string, DataSet> _dataSets;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataSets()
        {
            _dataSets = new Dictionary<string, DataSet>();
        }

        public DataSet this[string name]
        {
            get
            {
                // A name that is not present returns null instead of throwing; a null name still
                // throws from the dictionary.
                if (!_dataSets.TryGetValue(name, out DataSet dataSet))
                    return null;

                return dataSet;
            }
        }

        [Browsable(false), DataMember, EditorBrowsable(EditorBrowsableState.Never)]
        public ICollection<DataSet> AllDataSets
        {
            get
            {
                return _dataSets.Values;
            }
            set
            {
                // Assigning replaces every entry. Items that share a Name keep only the last one,
                // and an item whose Name is null makes the dictionary throw.
                _dataSets.Clear();
                foreach (var ds in value)
                    _dataSets[ds.Name] = ds;
            }
        }
    }
}
