/*
 * Holds an Analysis Services connection string as a dictionary of keyword values plus a Save
 * password flag. ParseConnectionString fills the dictionary from a constant string. The indexer
 * reads and writes single keywords and falls back to public properties of the same name.
 * BuildConnectionString joins the keywords back into a constant expression. Changes to a value or
 * to the flag call OnConnectionPropertyChanged. Initialize creates the dictionary, so it must run
 * before the indexer, parsing or building is used.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
    internal sealed class AnalysisServicesConnectionBuilder : ConnectionBuilder, IAdvancedConnectionBuilder
    {
        // Private storage for connection string values
        private StringDictionary _connectionStringValues;

        // Private storage for "Save password" value
        private bool _savePassword;

        public AnalysisServicesConnectionBuilder(ExpressionInfo originalConnectionString, IServiceProvider serviceProvider)
            : base(originalConnectionString, serviceProvider)
        {
        }

        public override void Initialize()
        {
            // StringDictionary keys are case-insensitive and stored lower-cased, so "Initial
            // Catalog" and "initial catalog" are the same entry.
            _connectionStringValues = new StringDictionary();
        }

        #region Connection string and connection string properties

        /// <summary>
        /// Returns/sets connection-string properties by keyword
        /// </summary>
        public override string this[string key]
        {
            // Lookup tries the dictionary first and then a public property of the same name. An
            // unknown key, or a property whose value is null, yields an empty string rather than
            // null.
            get
            {
                // Keys included in connection string
                if (_connectionStringValues.ContainsKey(key))
                {
                    return _connectionStringValues[key];
                }

                // Get properties that can be edited directly:
                // use reflection on public properties
                PropertyDescriptor property = GetProperties()[key];
                if (property != null)
                {
                    object propertyValue = property.GetValue(this);
                    if (propertyValue != null)
                    {
                        return Convert.ToString(propertyValue);
                    }

                    return string.Empty;
                }

                return string.Empty;
			}
			set
            {
                // A non-empty value either overwrites an existing keyword, sets a matching public
                // property, or adds a new keyword. A null or empty value instead removes the
                // keyword or resets the property, and does nothing for a key that is neither.
                if (value != null && value.Length > 0)
                {
                    // Writing a single keyword turns an expression-based connection string into an
                    // empty constant one, so from then on the string is maintained from the
                    // dictionary.
                    if (!ConnectionString.IsConstant)
                    {
                        ConnectionString = ExpressionInfo.FromString(string.Empty);
                    }

                    // Keys included in connection string
                    if (_connectionStringValues.ContainsKey(key))
                    {
                        _connectionStringValues[key] = value;
                        OnConnectionPropertyChanged();
                        return;
                    }

                    // Properties that can be edited directly:
                    // use reflection on public properties
                    PropertyDescriptor property = GetProperties()[key];
                    if (property != null)
                    {
                        if (value.Length > 0)
                        {
                            property.SetValue(this, value);
                        }
                        else
                        {
                            property.ResetValue(this);
                        }
                    }
                    else
                    {
                        // Example: this["Timeout"] = "30", with no Timeout property, adds
                        // timeout=30 to the dictionary and raises the change below.
                        _connectionStringValues[key] = value;
                    }

                    OnConnectionPropertyChanged();
                    return;
                }

                // Keys included in connection string
                if (_connectionStringValues.ContainsKey(key))
                {
                    // A removed keyword no longer appears in the built string.
                    _connectionStringValues.Remove(key);
                    OnConnectionPropertyChanged();
                    return;
                }

                // Properties that can be edited directly: use reflection
                PropertyDescriptor descriptor = GetProperties()[key];

                if (descriptor != null)
                {
                    if (value != null && value.Length > 0)
                    {
                        descriptor.SetValue(this, value);
                    }
                    else
                    {
                        descriptor.ResetValue(this);
                    }

                    OnConnectionPropertyChanged();
                    return;
                }
            }
        }

        public override bool SavePassword
        {
            get
            {
                return _savePassword;
            }

            set
            {
                // Only a real change raises the event, so setting the same value twice notifies
                // once.
                if (value != _savePassword)
                {
                    _savePassword = value;
                    OnConnectionPropertyChanged();
                }
            }
        }

        public override void ParseConnectionString(ExpressionInfo connectionString)
        {
            // Keywords and advanced properties are reset before the constant check, so a
            // non-constant expression leaves the builder with no keywords.
            _connectionStringValues.Clear();

            ResetAdvancedProperties();

	        if (!connectionString.IsConstant) return;

	        var connStr = EvaluateExpressionAsString(connectionString);
	        // A value that itself contains ';' is cut at it: "Password=a;b" yields Password=a, and
	        // the trailing "b" segment is dropped.
	        var keyValues = connStr.Split(';');
	        foreach (var kv in keyValues)
	        {
		        // Pairs without '=' are dropped. A pair is split on its first '=' only, so "a=b=c"
		        // becomes a="b=c".
		        if (kv.Contains("="))
		        {
			        var tokens = kv.Split(new[] { '=' }, 2);
			        if (tokens.Length == 0) continue;
			        var key = tokens[0];
			        var value = tokens.Length == 2 ? tokens[1] : string.Empty;
			        SetConnectionProperty(key, value);
		        }
	        }
		}

        public override ExpressionInfo BuildConnectionString()
        {
            var builder = new StringBuilder();

            // Keys come out of the StringDictionary lower-cased and in hash order, not in the
            // order they were parsed.
            foreach (string key in _connectionStringValues.Keys)
            {
                // Don't add PWD property if "Save password" is false
                if (string.Compare(key, PasswordKey, true, CultureInfo.InvariantCulture) != 0 || SavePassword)
                {
                    // Each value is read back through the indexer, and every pair ends with ';',
                    // including the last, e.g. "initial catalog=Sales;".
                    var item = $"{key}={this[key]};";
                    builder.Append(item);
                }
            }

            // Append advanced connection properties in order given
            builder.Append(BuildAdvancedConnectionPropertiesString());

            return ExpressionInfo.FromString(builder.ToString(0, builder.Length));
        }

        #endregion Connection string and connection string properties

        // Return recognized advanced connection properties

        #region Other methods

        protected override AdvancedPropertyInfo[] GetAdvancedProperties()
        {
            return new AdvancedPropertyInfo[0]; 
        }

        #endregion Other methods
    }
}
