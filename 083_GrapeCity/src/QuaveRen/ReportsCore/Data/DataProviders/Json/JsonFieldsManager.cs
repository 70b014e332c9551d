/*
 * Holds a JSON data set's fields by index and by name, seeded once from a field collector and
 * extended with custom fields whose type the collector infers from their expression. Lookups by
 * index throw on an unknown index, while lookups by name return -1.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders.Json
{
    internal struct JsonFieldInfo
    {
        public string Name { get; private set; }
        public JTokenType Type { get; private set; }
        public string Expression { get; private set; }

        public JsonFieldInfo(string name, JTokenType type, string expression)
            : this()
        {
            Name = name;
            Type = type;
            Expression = expression;
        }
    }

    internal sealed class JsonFieldsManager
    {
        #region Constants

        public const string DefaultFieldName = "Field1";

        private const string InvalidFieldIndexMessage = "Invalid field index!";

        #endregion

        #region Fields

        private readonly IJsonFieldsCollector _fieldsCollector;

        private readonly IDictionary<int, JsonFieldInfo> _fieldsInfo = new Dictionary<int, JsonFieldInfo>();

        private readonly IDictionary<string, int> _fieldsIndexes = new Dictionary<string, int>();

        #endregion

        #region Properties

        public int FieldsCount
        {
            get { return _fieldsCollector.FieldsInfo.Count; }
        }

        #endregion

        #region Constructors

        public JsonFieldsManager(IJsonFieldsCollector fieldsCollector)
        {
            _fieldsCollector = fieldsCollector;

            // The manager fills its own dictionaries, so custom fields added later go into these
            // and not into the collector.
            _fieldsInfo.AddRange(fieldsCollector.FieldsInfo);
            _fieldsIndexes.AddRange(fieldsCollector.FieldsIndexes);
        }

        #endregion

        #region Methods

        public JsonFieldInfo GetFieldInfo(int fieldIndex)
        {
            if (!_fieldsInfo.ContainsKey(fieldIndex))
                throw new ArgumentOutOfRangeException("fieldIndex", InvalidFieldIndexMessage);

            return _fieldsInfo[fieldIndex];
        }

        public int GetFieldIndex(string fieldName)
        {
            return _fieldsIndexes.ContainsKey(fieldName) ? _fieldsIndexes[fieldName] : -1;
        }

        public int AddCustomField(string name, string expression)
        {
            JTokenType fieldType = _fieldsCollector.DetermineFieldType(expression);

            // The next index is the current entry count: with collector fields 0, 1 and 2 the
            // custom field gets 3, which assumes indexes run from 0 without gaps.
            int fieldIndex = _fieldsInfo.Count;

            _fieldsInfo[fieldIndex] = new JsonFieldInfo(name, fieldType, expression);
            // A repeated name points to the newest index; the earlier entry stays reachable only
            // by its index.
            _fieldsIndexes[name] = fieldIndex;

            return fieldIndex;
        }

        #endregion
    }
}
