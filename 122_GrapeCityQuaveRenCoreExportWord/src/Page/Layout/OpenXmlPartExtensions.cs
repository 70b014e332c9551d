/*
 * Returns the part the selector finds on the main document part, first adding a new T when it
 * finds none.
 */
using DocumentFormat.OpenXml.Packaging;
using System;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	internal static class OpenXmlPartExtensions
	{
		public static T EnsurePart<T>(this MainDocumentPart mainPart, Func<MainDocumentPart, T> func) where T : OpenXmlPart, IFixedContentTypePart
		{
			if (func(mainPart) == null)
				mainPart.AddNewPart<T>();
			return func(mainPart);
		}
	}
}
