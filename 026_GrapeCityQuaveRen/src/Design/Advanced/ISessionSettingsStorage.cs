namespace GrapeCity.QuaveRen.Design.Advanced
{
    /// <summary>
    /// Persists session settings; Load fills an instance the caller already owns instead of
    /// returning a new one, so values absent from storage keep whatever the instance held.
    /// </summary>
    public interface ISessionSettingsStorage
    {
        /// <summary>
        /// Stores <see cref="SessionSettings"/> to storage.
        /// </summary>
        /// <param name="settings">Instance of <see cref="SessionSettings"/></param>
        void Save(SessionSettings settings);

        /// <summary>
        /// Updates <see cref="SessionSettings"/> with values from storage.
        /// </summary>
        /// <param name="settings">Instance of <see cref="SessionSettings"/> to update.</param>
        void Load(SessionSettings settings);
    }
}
