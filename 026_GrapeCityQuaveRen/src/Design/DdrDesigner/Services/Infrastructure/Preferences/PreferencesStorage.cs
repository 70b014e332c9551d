namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.Preferences
{
    /// <summary>
    /// Provides functionality for:
    /// - loading user preferences from persistent storage;
    /// - saving user preferences to persistent storage.
    /// </summary>
    internal abstract class PreferencesStorage
    {
        private static object syncRoot = new object();
        private static PreferencesStorage _default;

        /// <summary>
        /// Saves the preferences for the current user.
        /// </summary>
        public abstract void SavePreferences(IPreferenceService preferences);


        /// <summary>
        /// Loads the preferences for the current user.
        /// </summary>
        /// <returns>Returns a PreferenceService instance that contains user's preferences.</returns>
        public abstract IPreferenceService ObtainPreferences();

        /// <summary>
        /// Gets the default preferences storage.
        /// </summary>
        public static PreferencesStorage Default
        {
            get
            {
                if (_default == null)
                {
                    lock (syncRoot)
                    {
                        if (_default == null)
                        {
                            _default = new IsolatedPreferencesStorage();
                        }
                    }
                }
                return _default;
            }
        }
    }
}
