/*
 * Keeps a connection string as editable key/value pairs in a DbConnectionStringBuilder, along with
 * a comparer built from the username and password alias lists. SetConnectionString evaluates a
 * constant expression and parses it into the builder. If the text cannot be parsed, it is kept
 * word for word in a cache, and BuildConnectionString returns that cache instead of the builder.
 * After a parse, and after any username or password key is updated, each alias group is cut down
 * so that only one alias stays in the builder. The other members read, add, replace or remove
 * single keys.
 */
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base
{
    internal class CustomConnectionStringBuilder : ICustomConnectionStringBuilder
    {
        private string _connectionStringCache = null;
        private IExpressionEvaluatorService _evaluatorService;
        private readonly DbConnectionStringBuilder _connectionStringBuilder;
        private readonly AlternativeKeysComparer _keysComparer;

        internal CustomConnectionStringBuilder(
            IExpressionEvaluatorService evaluatorService,
            string[] usernameKeys,
            string[] passwordKeys,
            DbConnectionStringBuilder connectionStringBuilder = null)
        {
            _evaluatorService = evaluatorService ?? throw new ArgumentNullException(nameof(evaluatorService));
            _connectionStringBuilder = connectionStringBuilder ?? new DbConnectionStringBuilder();
            _keysComparer = new AlternativeKeysComparer(passwordKeys, usernameKeys);
        }

        AlternativeKeysComparer ICustomConnectionStringBuilder.GetKeyComparer()
        {
            return _keysComparer;
        }
        IDictionary ICustomConnectionStringBuilder.GetValues()
        {
            return _connectionStringBuilder;
        }
        string ICustomConnectionStringBuilder.BuildConnectionString()
        {
            // A non-null cache means the last SetConnectionString text could not be parsed, so
            // that raw text is returned instead of what the builder holds.
            if (_connectionStringCache != null)
            {
                return _connectionStringCache;
            }
            if (_connectionStringBuilder == null) return string.Empty;
            return _connectionStringBuilder.ToString();
        }

        void ICustomConnectionStringBuilder.SetConnectionString(ExpressionInfo connectionString)
        {
            if (connectionString == null) return;
            // Only constant, valid expressions are parsed. Any other expression, and null, leave
            // the current keys as they are.
            if (connectionString.IsConstant && connectionString.IsValid())
            {
                if (connectionString.IsEmptyString) return;
                var connectionStringValue = GetEvaluatedConnectionString(connectionString);
                // An evaluated value that is empty or whitespace also leaves the builder
                // unchanged.
                if (string.IsNullOrWhiteSpace(connectionStringValue)) return;
                _connectionStringBuilder.Clear();
                // The raw text is cached before parsing. If the setter throws, the catch swallows
                // the error and the cache keeps the text; if it succeeds, the next line clears the
                // cache.
                _connectionStringCache = connectionStringValue;
                try
                {
                    _connectionStringBuilder.ConnectionString = connectionStringValue;
                    _connectionStringCache = null;
                }
                catch { }
                ActualizeConnectionKeys();
            }
        }

        string ICustomConnectionStringBuilder.GetValueByKey(string key)
        {
            // A whitespace key, an absent key and a null value all read as an empty string, so
            // callers cannot tell these cases apart.
            if (string.IsNullOrWhiteSpace(key)) return string.Empty;
            if (_connectionStringBuilder != null && _connectionStringBuilder.ContainsKey(key))
            {
                object objVal = _connectionStringBuilder[key];
                if (objVal != null) return objVal.ToString();
            }
            return string.Empty;
        }

        bool ICustomConnectionStringBuilder.RemoveKey(string key)
        {
            if (!string.IsNullOrWhiteSpace(key))
            {
                if (_connectionStringBuilder != null && _connectionStringBuilder.ContainsKey(key))
                    return _connectionStringBuilder.Remove(key);
            }
            return false;
        }

        bool ICustomConnectionStringBuilder.ContainsKey(string key)
        {
            if (!string.IsNullOrWhiteSpace(key))
            {
                if (_connectionStringBuilder != null)
                    return _connectionStringBuilder.ContainsKey(key);
            }
            return false;
        }

        void ICustomConnectionStringBuilder.UpdateKey(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key) || _connectionStringBuilder == null)
                return;
            // Adds the key or overwrites its value. Only keys in a username or password alias
            // group go on to de-duplication, so, for example, setting Password removes a PWD entry
            // when both are password aliases.
            if (_connectionStringBuilder.ContainsKey(key))
                _connectionStringBuilder[key] = value;
            else
                _connectionStringBuilder.Add(key, value);
            if (_keysComparer.GetKeyType(key) == KeyType.Default)
                return;
            ActualizeConnectionKeys();
        }

        private void ActualizeConnectionKeys()
        {
            // Keys are copied to a list first because RemoveDuplicates deletes entries from the
            // builder during the loop. The ContainsKey test below then skips aliases that were
            // removed earlier in the loop.
            List<string> keys = _connectionStringBuilder.Keys.Cast<string>().ToList();
            int i = 0;
            for (; i < keys.Count; ++i)
            {
                string key = keys[i];
                if (string.IsNullOrWhiteSpace(key) || !_connectionStringBuilder.ContainsKey(key)) continue;
                var val = _connectionStringBuilder[key];
                KeyType keyType = _keysComparer.GetKeyType(key);
                // A key with a null or whitespace value is not used to drop its aliases, so an
                // empty alias never removes a filled one.
                if (keyType == KeyType.Default || val == null)
                    continue;
                if (val is string && string.IsNullOrWhiteSpace((string)val))
                    continue;
                // Example: if the username aliases are User ID and UID and both have values,
                // whichever comes first in the key list keeps its entry and the other one is
                // removed.
                switch (keyType)
                {
                    case KeyType.Username:
                        RemoveDuplicates(key, _keysComparer.UsernameKeys);
                        break;
                    case KeyType.Password:
                        RemoveDuplicates(key, _keysComparer.PasswordKeys);
                        break;
                }
            }
        }

        private void RemoveDuplicates(string exceptKey, string[] filterKeyValues)
        {
            if (filterKeyValues == null || filterKeyValues.Length == 0)
                return;
            for (int i = 0; i < filterKeyValues.Length; ++i)
            {
                string key = filterKeyValues[i];
                // The kept key is matched case-insensitively, so a builder key "uid" is spared by
                // a filter entry "UID".
                if (_keysComparer.Equals(key, exceptKey)) continue;
                _connectionStringBuilder.Remove(key);
            }
        }
        private string GetEvaluatedConnectionString(ExpressionInfo connectionString)
        {
            return _evaluatorService.Evaluate(connectionString).ToString();
        }
    }
}
