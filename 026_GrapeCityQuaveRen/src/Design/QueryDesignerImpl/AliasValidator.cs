/*
 * Rejects database field aliases that contain a square bracket or a double quote by throwing
 * ArgumentException, and lets null or empty aliases pass.
 */
using System;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    /// <summary>
    /// Помощник для валидации псевдонимов полей БД.
    /// </summary>
    internal static class AliasValidator
    {
        private const string InvalidChars = "[]\"";

        public static void Validate(string value)
        {
            if (string.IsNullOrEmpty(value))
                return;

            // For example "my]alias" throws, while "col 1" passes.
            if (value.IndexOfAny(InvalidChars.ToCharArray()) >= 0)
            {
                throw new ArgumentException(string.Format(VQDResources.AliasIsInvalid, value));
            }
        }
    }
}
