/*
 * Keeps an editable list of key-to-value mappings, each a ValidatedParameter, plus a list of the
 * key names not yet used. Changes to Keys, or to a key's Name, recompute AvailableKeys from
 * AllAvailableKeys. Choosing a value goes through the injected selection delegate, and validation
 * goes through the injected validate delegate. The copy constructor reuses both delegates and
 * rebuilds each key.
 */
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal class KeyMappingViewModel : ObservableBase
    {
        private readonly Action<Action<ParameterChoice>, string> _selectParameterFn;
        private readonly Func<string, string, bool> _validateFn;
        /// <summary>
        /// Handed to every ValidatedParameter created by AddNewKey.
        /// </summary>
        private IEnumerable<ConnectionParameter> _parameters;

        /// <summary>
        /// The fixed full set of key names; AvailableKeys is always derived from it.
        /// </summary>
        public readonly string[] AllAvailableKeys;

        public ObservableCollection<ValidatedParameter> Keys
        {
            get;
        }

        public ObservableCollection<string> AvailableKeys
        {
            get;
        }

        public IDelegateCommand SelectParameterCommand
        {
            get;
        }

        public KeyMappingViewModel(string[] allAvailableKeys, Action<Action<ParameterChoice>, string> selectParameterFn, Func<string, string, bool> validateFn, IEnumerable<ConnectionParameter> parameters)
            :base()
        {
            AllAvailableKeys = allAvailableKeys;
            _selectParameterFn = selectParameterFn;
            _validateFn = validateFn;
            _parameters = parameters;
            Keys = new ObservableCollection<ValidatedParameter>();
            AvailableKeys = new ObservableCollection<string>(new List<string>(allAvailableKeys));

            // Each added key refreshes AvailableKeys and subscribes to its Name, so renaming a key
            // frees its old name and takes the new one; the second handler refreshes again.
            Disposables.Add(Keys.ObserveList((key, i) =>
            {
                UpdateAvailableKeys();
                return key.Listen(x => x.Name, s =>
                {
                    UpdateAvailableKeys();
                });
            }, model =>
            {
                UpdateAvailableKeys();
            }));

            SelectParameterCommand = new DelegateCommand<string>(key =>
            {
                // The callback writes the chosen parameter's DisplayValue into the first key whose
                // Name equals the command argument.
                _selectParameterFn(parameter =>
                    Keys.FirstOrDefault(k => k.Name == key).Value = parameter.DisplayValue, "Key");
            });
        }

        public KeyMappingViewModel(KeyMappingViewModel viewModel)
            :this(viewModel.AllAvailableKeys, viewModel._selectParameterFn, viewModel._validateFn, viewModel._parameters)
        {
            foreach (var key in viewModel.Keys)
            {
                // Adding through AddNewKey hooks the copy into the same Name listener before Name
                // and Value are copied.
                ValidatedParameter k = AddNewKey();
                k.Name = key.Name;
                k.Value = key.Value;
            }
        }

        public ValidatedParameter AddNewKey()
        {
            var key = new ValidatedParameter(this, _parameters);
            Keys.Add(key);
            return key;
        }

        public void Clear()
        {
            // Keys are disposed before they are removed from the collection.
            foreach (var key in Keys)
                key.Dispose();
            Keys.Clear();
        }

        private void UpdateAvailableKeys()
        {
            // For example, all keys {A,B,C} with key names {B} give {A,C}.
            var availableKeys = AllAvailableKeys.Where(key => Keys.All(x => x.Name != key)).ToArray();
            // The list is rebuilt only when the set of names differs, so a reordered but equal set
            // is left as it is.
            if (availableKeys.Length != AvailableKeys.Count || availableKeys.Any(x => !AvailableKeys.Contains(x)))
            {
                AvailableKeys.Clear();
                AvailableKeys.AddRange(availableKeys);
            }
        }

        public bool Validate(string name, string value)
        {
            return _validateFn(name, value);
        }
    }
}
