/*
 * Sorts connection-string keys into password aliases, username aliases and all other keys. Two
 * keys count as equal when they differ only in letter case.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base
{
    internal class AlternativeKeysComparer : IEqualityComparer<string>
    {
        private readonly string[] _passwordKeys;
        private readonly string[] _usernameKeys;

        /// <summary>
        /// Mind the order: password aliases come first here, the reverse of the
        /// CustomConnectionStringBuilder constructor.
        /// </summary>
        public AlternativeKeysComparer(string[] passwordKeys, string[] usernameKeys)
        {
            _passwordKeys = passwordKeys ?? throw new ArgumentNullException(nameof(passwordKeys));
            _usernameKeys = usernameKeys ?? throw new ArgumentNullException(nameof(usernameKeys));
        }

        internal string[] PasswordKeys { get { return _passwordKeys; } }
        internal string[] UsernameKeys { get { return _usernameKeys; } }

        /// <summary>
        /// Password aliases are checked first, so a key that is in both arrays counts as Password.
        /// The match goes through Equals below, so case is ignored.
        /// </summary>
        internal KeyType GetKeyType(string key)
        {
            if (_passwordKeys.Contains(key, this))
                return KeyType.Password;
            if (_usernameKeys.Contains(key, this))
                return KeyType.Username;
            return KeyType.Default;
        }

        public bool Equals(string x, string y)
        {
            // Compares case-insensitively under the invariant culture, so "PWD" and "pwd" are
            // equal.
            return string.Compare(x, y, true, CultureInfo.InvariantCulture) == 0;
        }

        public int GetHashCode(string obj)
        {
            return obj.GetHashCode();
        }
    }
}
