namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Converts a PDF object read from a dictionary or array into a .NET value; the second argument
    /// is the isNull/addWarning flag passed on by the reader (IPdfObjectExt.TryGetConverted,
    /// IPdfArrayExt.TryConvertItem...). Returns false when the object cannot be converted.
    /// (The callers name this delegate IDTransformOperator; it is unrelated to the PostScript
    /// operator of the same name.)
    /// </summary>
    internal delegate bool IDTransformOperator<in T, TResult>(T obj, bool flag, out TResult result);
}
