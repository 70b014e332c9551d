/*
 * A set of optional drawing attributes for fill, stroke, font and text decoration. Its nullable
 * members allow a value to be left unset, and several values such as font size, font weight and
 * stroke dash array are carried as strings.
 */
using System;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public interface IStyle
	{
		double? fillOpacity { get; set; }
		IColor fill { get; set; }
		double? strokeOpacity { get; set; }
		IColor stroke { get; set; }
		double? strokeWidth { get; set; }
		String strokeDasharray { get; set; }
		bool? scalingStroke { get; set; }
		String fontSize { get;set; }
		String fontFamily{get;set;}
		String fontWeight{get;set;}
		FontStyle? fontStyle{get;set;}
		double? textOpacity{get;set;}
		String textFill{get;set;}
		bool? textOverline{get;set;}
		bool? textLineThrough{get;set;}
		bool? textUnderline{get;set;}
		TextWritingMode? textWritingMode { get; set; }
	}
}
