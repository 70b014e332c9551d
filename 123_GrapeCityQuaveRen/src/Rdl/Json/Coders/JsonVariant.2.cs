/*
 * Declares immutable JSON value variants: a float number, an array of variants, and the valueless
 * Undefined, true, false and null markers, plus a mutable name–value property pair.
 */
using System.Collections.Concurrent;

namespace GrapeCity.QuaveRen.Rdl.Json.Coders
{
    internal readonly record struct JsonVariantNumber(float Value) : IJsonVariant;
    internal readonly record struct JsonVariantArray(IJsonVariant[] Items) : IJsonVariant;
    /// <summary>
    /// Carries no data, so type tests alone identify it.
    /// </summary>
    internal readonly record struct JsonVariantUndefined : IJsonVariant;
    internal readonly record struct JsonVariantTrue : IJsonVariant;
    internal readonly record struct JsonVariantFalse : IJsonVariant;
    internal readonly record struct JsonVariantNull : IJsonVariant;

    internal record struct JsonProperty(string Name, IJsonVariant Value);
}
