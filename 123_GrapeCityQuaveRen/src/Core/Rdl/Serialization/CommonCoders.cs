/*
 * Reusable value coders that turn report lengths and expressions into strings and back. The
 * DefZero and DefEmpty variants write Undefined instead of a default value, and when decoding they
 * turn any NullValue into that default, so an absent property comes back as zero length or an
 * empty expression.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using Float = System.Single;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class CommonCoders
    {
        public static readonly ValueCoder<Length> Length = new ValueCoder<Length>(Encode: value => StandardCoders.String.Encode(value.ToString()), Decode: pw => (Length)StandardCoders.String.Decode(pw));
        /// <summary>
        /// An invalid length is treated like zero and also written as Undefined, so it decodes back
        /// as Length.Zero rather than as the invalid value.
        /// </summary>
        public static readonly ValueCoder<Length> LengthDefZero = new ValueCoder<Length>(Encode: value => value.IsValid && !value.IsZero ? StandardCoders.String.Encode(value.ToString()) : JsonVariants.Undefined, Decode: pw => pw is NullValue ? GrapeCity.QuaveRen.PageReportModel.Length.Zero : (Length)StandardCoders.String.Decode(pw)); // Undefined -> 0pt;
        public static readonly ValueCoder<ExpressionInfo> ExpressionDefEmpty = new ValueCoder<ExpressionInfo>(Encode: value => !value.IsEmptyString ? StandardCoders.String.Encode(value.ToString()) : JsonVariants.Undefined, Decode: pw => pw is NullValue ? ExpressionInfo.EmptyString : (ExpressionInfo)StandardCoders.String.Decode(pw)); // Undefined -> ""
        public static readonly ValueCoder<ExpressionInfo> Expression = new ValueCoder<ExpressionInfo>(Encode: value => StandardCoders.String.Encode(value.ToString()), Decode: pw => (ExpressionInfo)StandardCoders.String.Decode(pw));
    } // end of static class CommonCoders
}
