using System;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// What the generated JSON readers do with input they do not know: an unknown property or an
    /// unknown value is skipped whole, nested objects and arrays included, so the next Read stands on
    /// the next property name or on the end of the object; a broken input becomes an exception.
    /// </summary>
    internal partial class UnknownValueHandler
    {
        /// <summary>Where in the input the unknown value was met (the reference argument of SkipUnknownValue).</summary>
        internal static class ReferenceMarkers
        {
            public const string StartObjectMarker = "{";
            public const string StartArrayMarker = "[";
            public const string ArrayElementMarker = "[]";
            public const string JTokenDiscriminatorMarker = "$type";
            public const string Expected = "expected";
        }

        /// <summary>Skips the value the reader stands on (typeName: the type being read; reference: a
        /// marker or the property name).</summary>
        public void SkipUnknownValue(string typeName, string reference, JsonReader reader)
        {
            reader.Skip();
        }

        /// <summary>Skips a property the type does not know: the reader stands on its name.</summary>
        public void SkipUnknownProperty(string typeName, string propertyName, JsonReader reader)
        {
            reader.Skip();
        }

        public Exception CreateException(string message)
        {
            return new JsonSerializationException(message);
        }
    }
}
