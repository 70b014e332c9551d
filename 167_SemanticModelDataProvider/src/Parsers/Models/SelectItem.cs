/*
 * Holds one selected item as an immutable name, an optional path of the segments before it and the
 * full text it came from.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SemanticModelDataProvider.Parsers.Models
{
    internal sealed class SelectItem
    {
        private readonly string _fullName;
        private readonly string _name;
        private readonly string[] _path;

        /// <summary>
        /// In this simple form the full name and the name are the same string and the path is
        /// empty, so ContainsPath is false.
        /// </summary>
        internal SelectItem(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            _fullName = name;
            _name = name;
            _path = new string[0];
        }

        internal SelectItem(string fullName, IEnumerable<string> path, string name)
        {
            if (string.IsNullOrEmpty(fullName))
            {
                throw new ArgumentNullException("fullName");
            }
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            _fullName = fullName;
            // ToArray copies the path, so later changes to the caller's sequence do not reach this
            // item; an empty path is accepted and makes ContainsPath false.
            _path = path.ToArray();
            _name = name;
        }

        internal string FullName
        {
            get { return _fullName; }
        }

        internal string Name
        {
            get { return _name; }
        }

        internal string[] Path
        {
            get { return _path; }
        }

        internal bool ContainsPath
        {
            get { return _path.Length != 0; }
        }
    }
}
