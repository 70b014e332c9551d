/*
 * Sets up CommonConverter for styles, passing Type, BorderWidth, BorderStyle and BorderColor as
 * ignored property names.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Rdl.Json.Converters
{
	internal class StyleConverter: CommonConverter<Style>
	{
		public StyleConverter() : base()
		{
			SetIgnoredProperties(new[] { "Type", "BorderWidth", "BorderStyle", "BorderColor" });
		}
	}
}
