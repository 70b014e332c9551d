/*
 * Maps an underline setting string to a Word run underline: "Underline" gives a single line and
 * "DoubleUnderline" a double line. Any other value, including null or empty, gives an explicit
 * none.
 */
using System;
using DocumentFormat.OpenXml;
using GrapeCity.QuaveRen.Core.Export.Word.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.QuaveRen.Core.Export.Word.ReportItemRenderers
{
	internal static class ReportItemHelper
	{
		internal static W.Underline GetUnderline(string underline)
		{
			if (!string.IsNullOrEmpty(underline))
			{
				switch (underline)
				{
					case "Underline":
						return new W.Underline { Val = W.UnderlineValues.Single };
					case "DoubleUnderline":
						return new W.Underline { Val = W.UnderlineValues.Double };
				}
			}
			return new W.Underline { Val = W.UnderlineValues.None };
		}
	}
}
