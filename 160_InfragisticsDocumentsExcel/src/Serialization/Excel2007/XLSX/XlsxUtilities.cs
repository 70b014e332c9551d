using System.Drawing;
using System.IO;
using Infragistics.Documents.Excel.Serialization.XLSX.DML;
using Infragistics.Documents.OfficeOpenXml.Excel;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX
{
	/// <summary>What the parts of the xlsx format share: their embedded data and value conversions.</summary>
	internal static partial class XlsxUtilities
	{
		internal static ExcelDefaultableBoolean ToExcelDefaultableBoolean(bool value)
		{
			return value ? ExcelDefaultableBoolean.True : ExcelDefaultableBoolean.False;
		}

		internal static FontUnderlineStyle ToFontUnderlineStyle(ST_UnderlineValues value)
		{
			switch (value)
			{
				case ST_UnderlineValues.single: return FontUnderlineStyle.Single;
				case ST_UnderlineValues.@double: return FontUnderlineStyle.Double;
				case ST_UnderlineValues.singleAccounting: return FontUnderlineStyle.SingleAccounting;
				case ST_UnderlineValues.doubleAccounting: return FontUnderlineStyle.DoubleAccounting;
				default: return FontUnderlineStyle.None;
			}
		}

		internal static ST_UnderlineValues ToST_UnderlineValues(FontUnderlineStyle value)
		{
			switch (value)
			{
				case FontUnderlineStyle.Single: return ST_UnderlineValues.single;
				case FontUnderlineStyle.Double: return ST_UnderlineValues.@double;
				case FontUnderlineStyle.SingleAccounting: return ST_UnderlineValues.singleAccounting;
				case FontUnderlineStyle.DoubleAccounting: return ST_UnderlineValues.doubleAccounting;
				default: return ST_UnderlineValues.none;
			}
		}

		internal static FontSuperscriptSubscriptStyle ToFontSuperscriptSubscriptStyle(ST_VerticalAlignRun value)
		{
			switch (value)
			{
				case ST_VerticalAlignRun.superscript: return FontSuperscriptSubscriptStyle.Superscript;
				case ST_VerticalAlignRun.subscript: return FontSuperscriptSubscriptStyle.Subscript;
				default: return FontSuperscriptSubscriptStyle.None;
			}
		}

		internal static ST_VerticalAlignRun ToST_VerticalAlignRun(FontSuperscriptSubscriptStyle value)
		{
			switch (value)
			{
				case FontSuperscriptSubscriptStyle.Superscript: return ST_VerticalAlignRun.superscript;
				case FontSuperscriptSubscriptStyle.Subscript: return ST_VerticalAlignRun.subscript;
				default: return ST_VerticalAlignRun.baseline;
			}
		}

		/// <summary>A file that the library carries as an embedded resource (such as DefaultTheme.xml), by its file name.</summary>
		internal static Stream GetEmbeddedResourceStream(string fileName)
		{
			return typeof(XlsxUtilities).Assembly.GetManifestResourceStream(typeof(XlsxUtilities).Namespace + "." + fileName);
		}

		/// <summary>The colour of a system colour of the machine.</summary>
		internal static Color ToColor(ST_SystemColorVal systemColor)
		{
			switch (systemColor)
			{
				case ST_SystemColorVal.scrollBar: return SystemColors.ScrollBar;
				case ST_SystemColorVal.background: return SystemColors.Desktop;
				case ST_SystemColorVal.activeCaption: return SystemColors.ActiveCaption;
				case ST_SystemColorVal.inactiveCaption: return SystemColors.InactiveCaption;
				case ST_SystemColorVal.menu: return SystemColors.Menu;
				case ST_SystemColorVal.window: return SystemColors.Window;
				case ST_SystemColorVal.windowFrame: return SystemColors.WindowFrame;
				case ST_SystemColorVal.menuText: return SystemColors.MenuText;
				case ST_SystemColorVal.windowText: return SystemColors.WindowText;
				case ST_SystemColorVal.captionText: return SystemColors.ActiveCaptionText;
				case ST_SystemColorVal.activeBorder: return SystemColors.ActiveBorder;
				case ST_SystemColorVal.inactiveBorder: return SystemColors.InactiveBorder;
				case ST_SystemColorVal.appWorkspace: return SystemColors.AppWorkspace;
				case ST_SystemColorVal.highlight: return SystemColors.Highlight;
				case ST_SystemColorVal.highlightText: return SystemColors.HighlightText;
				case ST_SystemColorVal.btnFace: return SystemColors.ButtonFace;
				case ST_SystemColorVal.btnShadow: return SystemColors.ButtonShadow;
				case ST_SystemColorVal.grayText: return SystemColors.GrayText;
				case ST_SystemColorVal.btnText: return SystemColors.ControlText;
				case ST_SystemColorVal.inactiveCaptionText: return SystemColors.InactiveCaptionText;
				case ST_SystemColorVal.btnHighlight: return SystemColors.ButtonHighlight;
				case ST_SystemColorVal._3dDkShadow: return SystemColors.ControlDarkDark;
				case ST_SystemColorVal._3dLight: return SystemColors.ControlLight;
				case ST_SystemColorVal.infoText: return SystemColors.InfoText;
				case ST_SystemColorVal.infoBk: return SystemColors.Info;
				case ST_SystemColorVal.hotLight: return SystemColors.HotTrack;
				case ST_SystemColorVal.gradientActiveCaption: return SystemColors.GradientActiveCaption;
				case ST_SystemColorVal.gradientInactiveCaption: return SystemColors.GradientInactiveCaption;
				case ST_SystemColorVal.menuHighlight: return SystemColors.MenuHighlight;
				default: return SystemColors.MenuBar;
			}
		}
	}
}
