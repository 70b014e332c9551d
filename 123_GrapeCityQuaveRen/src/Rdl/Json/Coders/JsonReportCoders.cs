/*
 * Defines JSON coders that write Length and ExpressionInfo values as strings. Each type has a
 * plain form and a form that omits a default value.
 */
using GrapeCity.QuaveRen.PageReportModel;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Rdl.Json.Coders
{
	using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

	static class JsonReportCoders
	{
		public static readonly JsonCoder<Length> Length = new JsonCoder<Length>(
			info => JsonCoders.String.Encode(info.ToString()),
			var => (Length)JsonCoders.String.Decode(var));

		/// <summary>
		/// Invalid and zero lengths are encoded as Undefined, and a missing value decodes as
		/// Length.Zero, so a zero length survives a round trip.
		/// </summary>
		public static readonly JsonCoder<Length> LengthDefZero = new JsonCoder<Length>(
			x => x.IsValid && !x.IsZero ? JsonCoders.String.Encode(x.ToString()) : JsonVariant.Undefined,
			x => x is JsonVariantUndefined ? GrapeCity.QuaveRen.PageReportModel.Length.Zero : (Length)JsonCoders.String.Decode(x));

		/// <summary>
		/// An empty-string expression is left out, and a missing value decodes back to
		/// ExpressionInfo.EmptyString.
		/// </summary>
		public static readonly JsonCoder<ExpressionInfo> ExpressionDefEmpty = new JsonCoder<ExpressionInfo>(
			x => !x.IsEmptyString ? JsonCoders.String.Encode(x.ToString()) : JsonVariant.Undefined,
			x => x is JsonVariantUndefined ? ExpressionInfo.EmptyString : (ExpressionInfo)(string)JsonCoders.String.Decode(x));

		public static readonly JsonCoder<ExpressionInfo> Expression = new JsonCoder<ExpressionInfo>(
			info => JsonCoders.String.Encode(info.ToString()),
			var => (ExpressionInfo)JsonCoders.String.Decode(var));
	}
}
