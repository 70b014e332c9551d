/*
 * Holds a data field's name, value type and data source name, all set once at construction, and
 * compares fields by type and name. The typed field classes in this namespace derive from it and
 * only choose the type.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BaseDataField : IDataField
    {
        private readonly DataType _mType;

        // _BaseDataField
        private string _mName;
        private string _mDataSource;

        public _BaseDataField(string name, DataType type, string dataSource)
        {
            _name = name;
            _mType = type;
            _dataSource = dataSource;
        }

        // _name
        public string _name
        {
            get
            {
                return _mName;
            }
            private set
            {
                _mName = value;
            }
        }

        // _dataSource
        public string _dataSource
        {
            get
            {
                return _mDataSource;
            }
            private set
            {
                _mDataSource = value;
            }
        }

        // _type
        public DataType _type()
        {
            return _mType;
        }

        // equalsWith
        public virtual bool equalsWith(IDataField other)
        {
            if (this == other)
                return true;

            if (other == null)
                return false;

            // Two fields with the same type and name are equal even if their data sources differ.
            // Fields of different types are never equal.
            if(other._type() == _type())
                return _name == other._name;

            return false;
        }
    }
}
