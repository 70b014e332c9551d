/*
 * Builds pairs of functions that turn model values into XML attribute or element text and back,
 * where Nothing (null) means the value is left out of the output. Default wraps any coder so that
 * a value equal to the default encodes to Nothing and missing text decodes back to that default.
 * Surrogate produces an object coder that looks up a named surrogate in the manager's registry
 * each time it writes or reads, instead of converting text itself.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Surrogates.Common
{
    using Persistence;

    internal static partial class Coders
    {
        public static readonly string Nothing = null;
        /// <summary>
        /// Null passes through unchanged in both directions, so an absent string stays absent and
        /// any present string, even an empty one, is written.
        /// </summary>
        public static Coder<string> OptionalString = new Coder<string>(s => s ?? Nothing, s => s == Nothing ? null : s);

        public static Coder<string> String(string def)
        {
            // For String("x"), the text "x" encodes to Nothing and is left out, and missing text
            // decodes back to "x"; any other text passes through unchanged.
            return new Coder<string>(s => s == def ? Nothing : s, s => s == Nothing ? def : s);
        }

        public static Coder<string> StringDefEmpty = String(string.Empty);

        public static Coder<bool> Bool()
        {
            // Encoding gives "true" or "false"; lowercasing first lets text such as "True" decode,
            // which XmlConvert.ToBoolean rejects on its own.
            return new Coder<bool>(b => XmlConvert.ToString(b), s => XmlConvert.ToBoolean(s.ToLower()));
        }

        public static Coder<bool> Bool(bool defaultValue)
        {
            return Bool().Default(defaultValue);
        }

        public static Coder<int> Int = new Coder<int>(i => i.ToString(), int.Parse);

        /// <summary>
        /// A new coder is built on every access.
        /// </summary>
        public static Coder<int> IntDefZero
        {
            get { return Int.Default(0); }
        }

        /// <summary>
        /// Enum.Parse throws on a name that T lacks, whereas Enum(defValue) below falls back to the
        /// default instead.
        /// </summary>
        public static Coder<T> Enum<T>() where T : System.Enum
        {
            return new Coder<T>(@enum => @enum.ToString(), s => (T)System.Enum.Parse(typeof(T), s));
        }

        public static Coder<T> Default<T>(this Coder<T> coder, T defaultValue)
        {
            // object.Equals compares boxed values by value: with Bool(false), false encodes to
            // Nothing, missing text decodes to false, and "true" goes through the inner coder.
            return new Coder<T>(value => Equals(value, defaultValue) ? Nothing : coder.Encode(value), value => value == Nothing ? defaultValue : coder.Decode(value));
        }

        public static Coder<T> Enum<T>(T defValue) where T : struct, System.Enum
        {
            return new Coder<T>(@enum => Equals(@enum, defValue) ? Nothing : @enum.ToString(), s => s == Nothing ? defValue : System.Enum.TryParse<T>(s, out var result) ? result : defValue);
        }

        public readonly static Coder<Length> Length = new Coder<Length>(l => (string)l, s => (Length)s);

        public static Coder<Length> OptionalLength(Length defaultValue)
        {
            return Length.Default(defaultValue);
        }

        public static Coder<ExpressionInfo> Expression = new Coder<ExpressionInfo>(e => (string)e, s => (ExpressionInfo)s);

        public static Coder<Length> LengthEmptyOrZero
        {
            get
            {
                // A zero or invalid length is left out and missing text reads as Length.Zero; all
                // other values go through the Length coder's casts.
                return new Coder<Length>(
                    length => length.IsZero || !length.IsValid ? Nothing : Length.Encode(length),
                    s => s == Nothing ? PageReportModel.Length.Zero : Length.Decode(s));
            }
        }

        /// <summary>
        /// Unlike LengthEmptyOrZero, this also drops undefined lengths, and it turns unparsable
        /// text into Length.Zero instead of using the cast.
        /// </summary>
        public readonly static Coder<Length> LengthDefZero = new Coder<Length>(l => l.IsZero || l.IsUndefined || !l.IsValid ? Nothing : l.ToString(),
            s => s == Nothing ? PageReportModel.Length.Zero : PageReportModel.Length.TryParse(s, out PageReportModel.Length l) ? l : PageReportModel.Length.Zero);

        public static ObjectCoder<T> Surrogate<T>(Manager manager)
        {
            return Surrogate<T>(manager, typeof(T).Name);
        }

        public static ObjectCoder<T> Surrogate<T>(Manager manager, string name)
        {
            return new ObjectCoder<T>(
                (writeContext, value) =>
                {
                    // A null value writes nothing.
                    if (Equals(value, Nothing))
                        return;
                    // Writing finds the surrogate through the write context's manager and writes
                    // nothing when the name is not registered, while reading uses the manager
                    // captured here and throws.
                    var surrogate = writeContext.Manager.Surrogates.GetSurrogate(name, writeContext.Manager.NamespaceUri);
                    if (surrogate == null)
                        return;
                    surrogate.Write(value, writeContext.Writer);
                },
                reader =>
                {
                    var surrogate = manager.Surrogates.GetSurrogate(name, manager.NamespaceUri);
                    if (surrogate == null)
                        throw new Exception($"{name} Surrogate was not found");
                    return (T)surrogate.Read(reader);
                });
        }

        public record Coder<T>(Func<T, string> Encode, Func<string, T> Decode);

        public record ObjectCoder<T>(Action<IWriteContext, T> Write, Func<ManagedXmlReader, T> Read);

        public interface IWriteContext
        {
            XmlWriter Writer { get; }
            Manager Manager { get; }
        }
    }
}
