using System.Collections;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.Preferences
{
    /// <summary>
    /// Query user preferences from this interface after you've declared that you use it as a service in your class.  	
    /// </summary>
    internal interface IPreferenceService
    {
        /// <summary>
        /// Returns the stored value as object, so callers must cast it to the type that was given
        /// to SetPreferenceValue.
        /// </summary>
        object GetPreference(string preferenceName);

        /// <devdoc>Inform the service of a new preference value</devdoc>
        void SetPreferenceValue(string preferenceName, object value);

        /// <devdoc>Gets am IDictionaryEnumerator that can walk through the preference service. The dictionary enumerator will enumerate through key value pairs.</devdoc>
        IDictionaryEnumerator GetEnumerator();
    }
}
