/*
 * Classifies GeometryType values by numeric membership in three private enums: shapes that accept
 * line ends, line-like presets, and shapes without a text frame. Enum.IsDefined compares only the
 * integer, so each enum value must equal the matching GeometryType value, while member names and
 * order do not matter.
 */
using System;


namespace GrapeCity.Documents.Word
{
	public static class Extensions
	{
		/// <summary>
		/// Example: Arc (88) is in the arrowed and line sets but not the absent-text-frame set, so
		/// it supports line ends, counts as a line geometry and supports a text frame. A value in
		/// none of the sets gets false, false and true.
		/// </summary>
		public static bool LineEndSupported(this GeometryType geometry) =>
			Enum.IsDefined(typeof(ArrowedGeometryTypes), (int)geometry);
		public static bool IsLineGeometry(this GeometryType geometry) =>
			Enum.IsDefined(typeof(LinePresetGeometryTypes), (int)geometry);
		public static bool TextFrameSupported(this GeometryType geometry) =>
			!Enum.IsDefined(typeof(AbsentTextFrameGeometryTypes), (int)geometry);

		#region arrowed geometries
		private enum ArrowedGeometryTypes
		{
			Line = 0,
			LineInverse = 1,
			CurvedRightArrow = 67,
			CurvedLeftArrow = 68,
			CurvedUpArrow = 69,
			CurvedDownArrow = 70,
			Cube = 72,
			Can = 73,
			SmileyFace = 78,
			FoldedCorner = 81,
			Bevel = 82,
			Corner = 85,
			LeftBracket = 89,
			RightBracket = 90,
			LeftBrace = 91,
			RightBrace = 92,
			BracketPair = 93,
			BracePair = 94,
			StraightConnector1 = 95,
			BentConnector2 = 96,
			BentConnector3 = 97,
			BentConnector4 = 98,
			BentConnector5 = 99,
			CurvedConnector2 = 100,
			CurvedConnector3 = 101,
			CurvedConnector4 = 102,
			CurvedConnector5 = 103,
			AccentCallout1 = 107,
			AccentCallout2 = 108,
			AccentCallout3 = 109,
			BorderCallout1 = 110,
			BorderCallout2 = 111,
			BorderCallout3 = 112,
			AccentBorderCallout1 = 113,
			AccentBorderCallout2 = 114,
			AccentBorderCallout3 = 115,
			Callout1 = 104,
			Callout2 = 105,
			Callout3 = 106,
			CloudCallout = 119,
			Cloud = 120,
			VerticalScroll = 126,
			HorizontalScroll = 127,
			FlowChartPredefinedProcess = 134,
			FlowChartInternalStorage = 135,
			FlowChartMultidocument = 137,
			FlowChartSummingJunction = 145,
			FlowChartOr = 146,
			FlowChartMagneticDisk = 154,
			FlowChartMagneticDrum = 155,
			EllipseRibbon = 123,
			EllipseRibbon2 = 124,
			FlowChartSort = 148,
			Ribbon = 121,
			Ribbon2 = 122,
			Arc = 88,
		}
		#endregion arrowed geometries
		#region absent text frame geometries
		/// <summary>
		/// Straight lines and connectors only; each value here also appears in both other enums.
		/// </summary>
		private enum AbsentTextFrameGeometryTypes
		{
			Line = 0,
			LineInverse = 1,
			StraightConnector1 = 95,
			BentConnector2 = 96,
			BentConnector3 = 97,
			BentConnector4 = 98,
			BentConnector5 = 99,
			CurvedConnector2 = 100,
			CurvedConnector3 = 101,
			CurvedConnector4 = 102,
			CurvedConnector5 = 103,
		}
		#endregion absent text frame geometries
		#region line preset geometries
		private enum LinePresetGeometryTypes
		{
			Line = 0,
			LineInverse = 1,
			Arc = 88,
			LeftBracket = 89,
			RightBracket = 90,
			LeftBrace = 91,
			RightBrace = 92,
			BracketPair = 93,
			BracePair = 94,
			StraightConnector1 = 95,
			BentConnector2 = 96,
			BentConnector3 = 97,
			BentConnector4 = 98,
			BentConnector5 = 99,
			CurvedConnector2 = 100,
			CurvedConnector3 = 101,
			CurvedConnector4 = 102,
			CurvedConnector5 = 103,
		}
		#endregion line preset geometries
	}
}
