namespace TeslaDb.Server
{
    using System;
    using TeslaDb.Common;

    public static class Tools
    {
        public struct DocumentVersion
        {
            public DocumentId DocumentId;
            public int? Version;
        }

        /// <summary>
        /// Splits "key;version" (a plain key means the latest version). With lastVersion the
        /// latest version is taken whatever the text names.
        /// </summary>
        public static DocumentVersion ParseVersion(this string idrev, bool lastVersion = false)
        {
            var separator = idrev.LastIndexOf(';');
            if (separator < 0)
                return new DocumentVersion { DocumentId = idrev };
            return new DocumentVersion
            {
                DocumentId = idrev.Substring(0, separator),
                Version = lastVersion ? (int?)null : int.Parse(idrev.Substring(separator + 1), System.Globalization.CultureInfo.InvariantCulture)
            };
        }

        public static bool HasAttribute<T>(this Type type, bool inherit) where T : Attribute
        {
            return type != null && type.IsDefined(typeof(T), inherit);
        }

        public static void IfNotNull<T>(this T value, Action<T> action) where T : class
        {
            if (value != null)
                action(value);
        }

        public static TResult IfNotNull<T, TResult>(this T value, Func<T, TResult> selector, TResult defaultValue = default(TResult)) where T : class
        {
            return value != null ? selector(value) : defaultValue;
        }
    }
}
