/*
 * Holds the state behind a JSON query designer panel: a multi-dataset switch, the current query
 * text and a list of checked paths, plus a schema callback and a font helper for the view.
 * ProcessQuery adds or removes a path as it is checked or unchecked. ResetQueries clears the path
 * list and writes the query text directly, without going through the Query setter.
 */
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.Viewer.Common.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
    internal class JsonQueryDesignerViewModel : ActiveModel
    {
        private bool _enableMultiDataSets;
        private List<string> _queryes = new List<string>();
        private Func<apd> _getSchema;
        private string _query;

        internal JsonQueryDesignerViewModel(Func<apd> getSchema)
        {
            // A null schema callback fails here at construction instead of surfacing later through
            // GetSchemaImplementation.
            _getSchema = getSchema ?? throw new ArgumentNullException(nameof(getSchema));
            _query = String.Empty;
        }

        internal bool EnableMultiDataSets
        {
            get => _enableMultiDataSets;
            set
            {
                SetProperty(() => EnableMultiDataSets, ref _enableMultiDataSets, value);
                RaisePropertyChanged(nameof(EnableMultiDataSets));
            }
        }

        internal IEnumerable<string> Queries => _queryes;

        internal void ResetQueries()
        {
            _queryes.Clear();
            // Assigns the field directly, so the Query setter's change notification is not raised
            // here.
            _query = String.Empty;
        }

        /// <summary>
        /// Returns true when the path is checked, whether it was newly added or already present,
        /// and false when unchecked; checking "a" twice leaves one "a" in the list and returns true
        /// both times.
        /// </summary>
        internal bool ProcessQuery(string path, bool checkedValue)
        {
            if (_queryes is null) return false;
            if (checkedValue)
            {
                if (!_queryes.Contains(path))
                    _queryes.Add(path);
            }
            else
            {
                // Removing a path that is not in the list leaves it unchanged.
                _queryes.Remove(path);
                return false;
            }

            return true;
        }

        internal Func<apd> GetSchemaImplementation => _getSchema;

        /// <summary>
        /// With no size, returns the default WinForms font as it is; with a size, builds a
        /// regular-style default font of that size.
        /// </summary>
        internal Font GetFont(int? size = null) => size is null ? DefaultFontFactory.DefaultWinFormsFont : DefaultFontFactory.GetDefaultWinFormsFont(size.Value, FontStyle.Regular);

        internal string Query
        {
            get => _query;
            set
            {
                SetProperty(() => Query, ref _query, value);
                RaisePropertyChanged(nameof(Query));
            }
        }
    }
}
