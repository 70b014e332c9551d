/*
 * Holds the Word protection options: a write password, an open password and a
 * read-only-recommended flag. The parameterless constructor sets empty passwords and false.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Export.Word.Settings
{
    public class WordSecurity
    {
        private const string WritePasswordDefault = "";
        private const string PasswordDefault = "";
        private const bool ReadOnlyRecommendedDefault = false;

        [DefaultValue(WritePasswordDefault)]
        public string WritePassword;

        public string Password;

        [DefaultValue(ReadOnlyRecommendedDefault)]
        public bool ReadOnlyRecommended;

        internal WordSecurity(string writePassword, string password, bool readOnlyRecommended)
        {
            WritePassword = writePassword;
            Password = password;
            ReadOnlyRecommended = readOnlyRecommended;
        }

        internal WordSecurity() : this(WritePasswordDefault, PasswordDefault, ReadOnlyRecommendedDefault)
        {
        }

        /// <summary>
        /// Returns an empty string whatever the fields hold, so the passwords never show up through
        /// ToString.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }
    }
}
