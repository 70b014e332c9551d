/*
 * Provides small helpers: a GetTypeInfo extension that returns the Type unchanged, a char
 * extension that forwards to CharUnicodeInfo.GetUnicodeCategory, and ExceptionEx, whose
 * constructors only pass their arguments to Exception.
 */
using System;
using System.Runtime.Serialization;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
namespace GrapeCity.Enterprise.Data.DataEngine.Extensions
{
    internal static class TypeExtensions
    {
        /// <summary>
        /// Returns the same Type instance, so calls written as type.GetTypeInfo() compile against
        /// Type itself.
        /// </summary>
        public static Type GetTypeInfo(this Type type) => type;
    }
    internal static class CharExtensions
    {
        public static System.Globalization.UnicodeCategory GetUnicodeCategory(this char ch)
        {
            return System.Globalization.CharUnicodeInfo.GetUnicodeCategory(ch);
        }
    }
    public class ExceptionEx : Exception
    {
        public ExceptionEx()
            : base()
        {

        }
        public ExceptionEx(string message)
            : base(message)
        {

        }
        public ExceptionEx(string message, Exception inner)
            : base(message, inner)
        {

        }
        /// <summary>
        /// Serialization constructor; the base rebuilds the exception state from the
        /// SerializationInfo.
        /// </summary>
        protected ExceptionEx(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
    }
}
