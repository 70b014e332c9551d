/*
 * Holds two identifier/name pairs, one for a report style and one for a custom palette. Their
 * constructors set both strings to empty rather than null.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;

// ReSharper disable InconsistentNaming

namespace GrapeCity.QuaveRen.Rdl.Json
{
	internal static partial class Design
	{
		public sealed class ReportStyle
		{
			public ReportStyle()
			{
				StyleId = String.Empty;
				StyleName = String.Empty;
			}

			public string StyleId { get; set; }
			public string StyleName { get; set; }
		}

		public sealed class CustomPaletteInfo
		{
			public CustomPaletteInfo()
			{
				PaletteId = String.Empty;
				PaletteName = String.Empty;
			}

			public string PaletteId { get; set; }
			public string PaletteName { get; set; }
		}
	}
}
