/*
 * Returns the part picked by the selector, adding a new part of type T first when the selector
 * finds none, then selecting again.
 */
using DocumentFormat.OpenXml.Packaging;
using System;

namespace GrapeCity.QuaveRen.Core.Export.Word.Extensions
{
    internal static class MainDocumentPartExtension
    {
        public static T EnsurePart<T>(this MainDocumentPart mainPart, Func<MainDocumentPart, T> func) where T : OpenXmlPart, IFixedContentTypePart
        {
            if (func(mainPart) == null)
                mainPart.AddNewPart<T>();
            return func(mainPart);
        }
    }
}
