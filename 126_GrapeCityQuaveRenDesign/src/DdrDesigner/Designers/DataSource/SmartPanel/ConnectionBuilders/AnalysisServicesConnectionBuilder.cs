/*
 * Holds the key/value pairs of a connection string for a designer panel and rebuilds the string
 * from them on demand. The constructor and SetConnectionString parse a constant expression into
 * _connectionStringValues. The indexer then reads and edits single keys, falling back to
 * descriptor properties from GetProperties for keys the dictionary lacks. Edits through the
 * indexer or SavePassword raise ConnectionPropertyChanged. ConnectionString is never stored: each
 * read rebuilds it from the dictionary, leaving out Password unless SavePassword is true. A
 * password reaches the dictionary in two calls, StorePassword and then SetPassword.
 */
using System;
using System.Collections.Specialized;
using System.Data.Common;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders
{
    internal sealed class AnalysisServicesConnectionBuilder : BaseCustomTypeDescriptor, IAdvancedConnectionBuilder
    {
        /// <summary>
        /// Used only while parsing, to turn a constant expression into its text before it is split.
        /// </summary>
        private IExpressionEvaluatorService _eval;
        /// <summary>
        /// Parsed once in the constructor; reads of ConnectionString rebuild from the dictionary
        /// and do not return this value.
        /// </summary>
        private ExpressionInfo _connectionString;
        /// <summary>
        /// Held apart from the dictionary until SetPassword copies it in; GetPassword returns this
        /// field, not the dictionary entry.
        /// </summary>
        private string _tempPassword;
        /// <summary>
        /// StringDictionary lowercases its keys, so lookups ignore case and the rebuilt string
        /// carries lowercase names, e.g. "User Id" comes back as "user id".
        /// </summary>
        private StringDictionary _connectionStringValues;
        private bool _savePassword;

        public event EventHandler ConnectionStringChanged;
        public event EventHandler ConnectionPropertyChanged;

        /// <summary>
        /// Parsing runs inside the constructor, so eval must already be usable here; a non-constant
        /// expression leaves the dictionary empty.
        /// </summary>
        public AnalysisServicesConnectionBuilder(ExpressionInfo originalConnectionString,
            IExpressionEvaluatorService eval)
        {
            _connectionString = originalConnectionString;
            _eval = eval;
            _connectionStringValues = new StringDictionary();
            ParseConnectionString(_connectionString);
        }

        /// <summary>
        /// Reading tries the dictionary, then a descriptor property of that name converted with
        /// Convert.ToString, and otherwise yields an empty string.
        /// </summary>
        public string this[string key]
        {
            get
            {
                if (_connectionStringValues.ContainsKey(key))
                {
                    return _connectionStringValues[key];
                }

                var prop = GetProperties()[key];
                if (prop != null)
                {
                    var value = prop.GetValue(this);
                    return value != null
                        ? Convert.ToString(value)
                        : string.Empty;
                }

                return string.Empty;
            }
            set
            {
                // An empty value deletes a dictionary entry or resets a matching descriptor
                // property; a key found in neither place is ignored and raises no event.
                if (string.IsNullOrEmpty(value))
                {
                    if (_connectionStringValues.ContainsKey(key))
                    {
                        _connectionStringValues.Remove(key);
                        OnConnectionPropertyChanged();
                        return;
                    }

                    var prop = GetProperties()[key];
                    if (prop != null)
                    {
                        if (!string.IsNullOrEmpty(value)) prop.SetValue(this, value);
                        else prop.ResetValue(this);

                        OnConnectionPropertyChanged();
                    }

                    return;
                }

                if (value.Length > 0)
                {
                    // If the rebuilt string is not constant, parsing an empty string clears every
                    // stored pair before the new value is written.
                    if (!ConnectionString.IsConstant)
                    {
                        SetConnectionString(ExpressionInfo.FromString(string.Empty));
                    }

                    // An existing key is overwritten in place and the method returns after one
                    // event.
                    if (_connectionStringValues.ContainsKey(key))
                    {
                        _connectionStringValues[key] = value;
                        OnConnectionPropertyChanged();
                        return;
                    }

                    // A new key goes to a descriptor property of that name if one exists,
                    // otherwise it is added to the dictionary.
                    var prop = GetProperties()[key];
                    if (prop != null)
                    {
                        if (value.Length > 0)
                        {
                            prop.SetValue(this, value);
                        }
                        else
                        {
                            prop.ResetValue(this);
                        }
                    }
                    else
                    {
                        _connectionStringValues[key] = value;
                    }

                    OnConnectionPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Unlike clearing a key through the indexer, this raises no ConnectionPropertyChanged.
        /// </summary>
        public void Remove(string key)
        {
            _connectionStringValues.Remove(key);
        }

        public bool SavePassword
        {
            get { return _savePassword; }
            // The event fires only when the flag actually changes, so setting the same value twice
            // is silent.
            set
            {
                if (value != _savePassword)
                {
                    _savePassword = value;
                    OnConnectionPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Rebuilt on every read, so each call returns a new expression reflecting the current
        /// pairs.
        /// </summary>
        public ExpressionInfo ConnectionString => BuildConnectionString();

        private void OnConnectionPropertyChanged()
        {
            ConnectionPropertyChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnConnectionStringChanged()
        {
            ConnectionStringChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ParseConnectionString(ExpressionInfo connectionString)
        {
            StringDictionary stringDictionary = _connectionStringValues;
            // Clearing first means a non-constant expression leaves no pairs at all.
            stringDictionary.Clear();

            if (!connectionString.IsConstant)
            {
                return;
            }

            // Pairs are split on ';' and on the first '=' with no quote handling. "A=1;B=x=y" keeps
            // A=1, and B gets the value "x=y".
            string[] keyValuePairs = _eval.Evaluate(connectionString).ToString().Split(';');
            foreach (var s in keyValuePairs)
            {
                if (s.Contains("="))
                {
                    var keyVal = s.Split(new[] { '=' }, 2);
                    if (keyVal.Length == 0)
                    {
                        continue;
                    }

                    var key = keyVal[0];
                    var value = keyVal.Length == 2 ? keyVal[1] : string.Empty;
                    // Each pair goes through SetConnectionProperty, so a change event fires for
                    // every pair parsed.
                    SetConnectionProperty(key, value);
                }
            }
        }

        /// <summary>
        /// Keys are used exactly as split, without trimming, so " A=1" keeps the leading space; an
        /// empty key as in "=x" is dropped.
        /// </summary>
        private void SetConnectionProperty(string key, string value)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            var prop = GetProperties()[key];
            if (prop != null)
            {
                if (value.Length > 0) prop.SetValue(this, value);
                else prop.ResetValue(this);
            }
            else
            {
                // An unknown key goes through the indexer, which already raises an event, so "Data
                // Source=srv" with no matching property fires twice counting the one below; an
                // empty value such as "Foo=" is ignored there.
                this[key] = value;
            }

            OnConnectionPropertyChanged();
        }

        /// <summary>
        /// Emits each pair as "name=value;" with a trailing semicolon; {"data
        /// source":"srv","password":"p"} with SavePassword false gives "data source=srv;". Pair
        /// order is not guaranteed to match the parsed order.
        /// </summary>
        private ExpressionInfo BuildConnectionString()
        {
            var str = new StringBuilder();
            foreach (string name in _connectionStringValues.Keys)
            {
                if (string.Compare(name, "Password", true, CultureInfo.InvariantCulture) == 0)
                {
                    if (!SavePassword) continue;
                }

                // Values come through the indexer, which reads the dictionary first.
                string formatted = string.Format("{0}={1};", name, this[name]);
                str.Append(formatted);
            }

            return ExpressionInfo.FromString(str.ToString(0, str.Length));
        }

        public override AdvancedPropertyInfo[] GetAdvancedProperties()
        {
            return new AdvancedPropertyInfo[]
            {
            };
        }

        public void StorePassword(string pass)
        {
            _tempPassword = pass;
        }

        /// <summary>
        /// Stores whatever _tempPassword holds, which is null if StorePassword was never called.
        /// </summary>
        public void SetPassword()
        {
            _connectionStringValues[GetPasswordKey()] = _tempPassword;
        }

        public string GetPassword()
        {
            return _tempPassword;
        }

        /// <summary>
        /// Replaces all current pairs; any notifications come from the per-pair parsing.
        /// </summary>
        public void SetConnectionString(ExpressionInfo connectionString)
        {
            ParseConnectionString(connectionString);
        }

        public void Dispose()
        {
            _connectionString = null;
        }

        protected override void AdvancedConnectionPropertyValueChanged(object sender, EventArgs e)
        {
            OnConnectionPropertyChanged();
        }

        /// <summary>
        /// Raises a property-change notification without touching any value.
        /// </summary>
        public void Update()
        {
            OnConnectionPropertyChanged();
        }

        /// <summary>
        /// Key name SetPassword writes under and BuildConnectionString compares against, ignoring
        /// case.
        /// </summary>
        public string GetPasswordKey()
        {
            return "Password";
        }

        public string GetUsernameKey()
        {
            return "User Id";
        }
    }
}
