using System.Collections;
using System.ComponentModel.Design;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.Preferences
{
    /// <summary>
    /// Represents a user preferences service.
    /// </summary>
	internal sealed class PreferenceService : IPreferenceService
    {
        public HybridDictionary Preferences
        {
            get { return _preferences; }
        }
        private HybridDictionary _preferences;

        #region constructors

        public PreferenceService()
        {
            _preferences = new HybridDictionary();
            IPreferenceService preferences = PreferencesStorage.Default.ObtainPreferences();
            if (preferences == null)
            {
                return;
            }
            IDictionaryEnumerator e = preferences.GetEnumerator();
            if (e == null)
            {
                return;
            }
            e.Reset();
            while (e.MoveNext())
            {
                _preferences[e.Key.ToString()] = e.Value;
            }
        }

        internal PreferenceService(HybridDictionary preferences)
        {
            _preferences = preferences;
        }
        #endregion

        #region IPreferenceService Members

        /// <summary>
        /// Gets a preference by name.
        /// Returns null if no such preference exists.
        /// </summary>
        /// <param name="preferenceName">Name of a preference to get.</param>
        /// <returns></returns>
        object IPreferenceService.GetPreference(string preferenceName)
        {
            return _preferences[preferenceName];
        }

        /// <summary>
        /// Sets a preference by name.
        /// If the preference already exists it is overwritten.
        /// </summary>
        /// <param name="preferenceName">Name of a preference to set.</param>
        /// <param name="value">A preference value.</param>
        void IPreferenceService.SetPreferenceValue(string preferenceName, object value)
        {
            _preferences[preferenceName] = value;
            PreferencesStorage.Default.SavePreferences(this);
        }

        /// <summary>
        /// Gets enumerator for iterates over all preference settings.
        /// </summary>
        /// <returns>Returns a dictionary enumerator for the underlying collection.</returns>
        public System.Collections.IDictionaryEnumerator GetEnumerator()
        {
            return _preferences.GetEnumerator();
        }
        #endregion
    }
}
