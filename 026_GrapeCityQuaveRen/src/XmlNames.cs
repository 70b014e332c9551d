/*
 * Collects the string names of attributes and elements used in an XML layout, together with four
 * helpers that look up one named attribute on an XmlNode and store its value, parsed as a string,
 * bool, int or float, into the caller's ref variable. Each helper returns false and leaves the
 * variable untouched when the attribute is absent, and returns true after assigning it. The
 * constants carry no logic; callers pass them as the attribName argument, so a constant's value,
 * not its identifier, is what must match the XML text.
 */
using System;
using System.Xml;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Being static, with only constants and stateless helpers, it needs no instance and imposes no
	/// order of calls.
	/// </summary>
	internal static class XmlNames
	{
		/// <summary>
		/// XML names are case-sensitive, so these lowercase values match only "culture" and
		/// "calendar", not "Culture" or "Calendar".
		/// </summary>
		public const string CULTURE = "culture";
		public const string CALENDAR = "calendar";
		/// <summary>
		/// Several values differ from their identifiers, as here where MODIFIER holds "MOD"; search
		/// the XML by the value, not by the constant name.
		/// </summary>
		public const string MODIFIER = "MOD";

		public const string GUIDLIB = "GUIDLIB";
		public const string GUIDREP = "GUIDREP";

		public const string LICENSE = "LICENSE";
		public const string PRINTWIDTH = "PrintWidth";
		public const string MAXPAGES = "MaxPages";
		public const string DOCUMENTNAME = "DocumentName";
		public const string TOCVISIBLE = "TOCVisible";
		public const string TOCENABLED = "TOCEnabled";
		public const string TOCWIDTH = "TOCWidth";
		public const string PAGESETTINGS = "PageSettings";
		public const string SECTIONS = "Sections";
		public const string STYLESHEET = "StyleSheet";
		public const string LEFTMARGIN = "LeftMargin";
		public const string RIGHTMARGIN = "RightMargin";
		public const string TOPMARGIN = "TopMargin";
		public const string BOTTOMMARGIN = "BottomMargin";
		public const string GUTTERMARGIN = "GutterMargin";
		public const string MIRRORMARGINS = "MirrorMargins";
		public const string GUTTERDIRECTION = "GutterDirection";
		public const string PAGEVERTALIGNMENT = "PageVertAlignment";
		public const string PAPERNAME = "PaperName";
		public const string PAPERSIZE = "PaperSize";
		public const string PAPERWIDTH = "PaperWidth";
		public const string PAPERHEIGHT = "PaperHeight";
		public const string ORIENTATION = "Orientation";
		public const string PAPERBIN = "PaperBin";
		public const string PAPERBINNAME = "PaperBinName";
		public const string DUPLEX = "Duplex";
		public const string COLLATE = "Collate";
		public const string NAME = "Name";
		public const string DESC = "Description";
		public const string TITLE = "Title";
		public const string VISIBLE = "Visible";
		public const string HEIGHT = "Height";
		public const string COLUMNCOUNT = "ColumnCount";
		public const string COLUMNDIRECTION = "ColumnDirection";
		public const string COLUMNSPACING = "ColumnSpacing";
		public const string UNDERLAYNEXT = "UnderlayNext";
		/// <summary>
		/// DATASOURCE and DATASOURCES are distinct strings, so a lookup with one never finds an
		/// attribute spelled as the other.
		/// </summary>
		public const string DATASOURCE = "DataSource";
		public const string DATASOURCES = "DataSources";
		public const string DATAFIELD = "DataField";

		/// <summary>
		/// These hold "GroupKeepTogether" and "ColKeepTogether", two separate names that a Read
		/// helper matches only exactly.
		/// </summary>
		public const string GRPKEEPTOGETHER = "GroupKeepTogether";
		public const string COLGRPKEEPTOGETHER = "ColKeepTogether";

		public const string REPEATSTYLE = "RepeatStyle";
		public const string COLUMNLAYOUT = "ColumnLayout";

		public const string BACKSTYLE = "BackStyle";
		public const string BACKCOLOR = "BackColor";
		public const string BACKCOLOR2 = "BackColor2";
		public const string BACKGROUNDSTYLE = "BackgroundStyle";
		public const string GRADIENTSTYLE = "GradientStyle";
		public const string BACKGROUNDPATTERN = "BackgroundPattern";
		public const string NEWPAGE = "NewPage";
		public const string NEWCOLUMN = "NewColumn";
		public const string KEEPTOGETHER = "KeepTogether";
		public const string CANGROW = "CanGrow";
		public const string CANSHRINK = "CanShrink";
		public const string RIGHTTOLEFT = "RightToLeft";
		public const string PRINTATBOTTOM = "PrintAtBottom";
		/// <summary>
		/// The value is "ContentAlign", so an attribute spelled "ContentAlignment" would not be
		/// found through this constant.
		/// </summary>
		public const string CONTENTALIGNMENT = "ContentAlign";
		public const string EXPRERROR = "ExprError";
		public const string AUTOREPLACEFIELDS = "AutoReplaceFields";
		public const string DATATYPE = "DataType";
		public const string REPEATTOFILL = "RepeatToFill";
		public const string MINCONDENSERATE = "MinCondenseRate";

		public const string ALIGNMENT = "Alignment";
        public const string BARWIDTH = "BarWidth";
		public const string BARHEIGHT = "BarHeight";
		public const string BARSTYLE = "BarStyle";
		public const string CHECKSUM = "Checksum";
		public const string CAPTIONPOS = "CaptionPos";
		public const string DIRECTION = "Direction";
		/// <summary>
		/// FONTNAME holds just "Font", while FONTSIZE and FONTSTYLE hold their full names.
		/// </summary>
		public const string FONTNAME = "Font";
		public const string FONTSIZE = "FontSize";
		public const string FONTSTYLE = "FontStyle";
		public const string VERSION = "Version";
		public const string X1 = "X1";
		public const string X2 = "X2";
		public const string Y1 = "Y1";
		public const string Y2 = "Y2";

		public const string LEFT = "Left";
		public const string TOP = "Top";
		public const string RIGHT = "Right";
		public const string BOTTOM = "Bottom";
		public const string WIDTH = "Width";
		/// <summary>
		/// Holds the same value as HEIGHT, so the two are interchangeable as attribute names;
		/// changing only one of them would make them match different attributes.
		/// </summary>
		public const string HIEGHT = "Height";

		public const string TOPSTYLE = "BorderTopStyle";
		public const string TOPCOLOR = "BorderTopColor";
		public const string LEFTSTYLE = "BorderLeftStyle";
		public const string LEFTCOLOR = "BorderLeftColor";
		public const string RIGHTSTYLE = "BorderRightStyle";
		public const string RIGHTCOLOR = "BorderRightColor";
		public const string BOTTOMSTYLE = "BorderBottomStyle";
		public const string BOTTOMCOLOR = "BorderBottomColor";
		public const string SHADOW = "BorderShadow";
		public const string TYPE = "Type";
		public const string CLSID = "CLSID";
		public const string HYPERLINK = "HyperLink";
		public const string CAPTION = "Caption";
		public const string MULTILINE = "Multiline";
		public const string ANGLE = "Angle";

		public const string CLASSNAME = "ClassName";
		public const string STYLE = "Style";
		public const string COUNTNULLVALUES = "CountNullValues";
		public const string TEXT = "Text";
		public const string OUTPUTFORMAT = "OutputFormat";
		public const string CURRENCYCULTURE = "CurrencyCulture";
		public const string SUMMARYTYPE = "SummaryType";
		public const string SUMMARYFUNC = "SummaryFunc";
		public const string SUMMARYRUNNING = "SummaryRunning";
		public const string SUMMARYGROUP = "SummaryGroup";
		/// <summary>
		/// DISTINCTFIELD holds "SummaryDistinct", which places it by value among the other Summary
		/// names above.
		/// </summary>
		public const string DISTINCTFIELD = "SummaryDistinct";
		public const string VALUE = "Value";
		public const string VALUEBINARY = "ValueBinary";
		public const string FORECOLOR = "ForeColor";
		public const string SIZEMODE = "SizeMode";
		public const string PICTUREALIGNMENT = "PictureAlignment";

		public const string LINESTYLE = "LineStyle";
		public const string LINECOLOR = "LineColor";
		public const string LINEWEIGHT = "LineWeight";
		public const string DATA = "Data";
		public const string RADIUS = "Radius";
		public const string SHAPE = "Shape";

		public const string MAXLENGTH = "MaxLength";

		public const string REPORTNAME = "ReportName";

		public const string ENABLED = "Enabled";

		public const string CLASS = "Class";
		public const string PROVIDER = "Provider";
		public const string DATASOURCENAME = "DataSourceName";
		public const string CONNECTIONSTRING = "ConnectionString";
		public const string RECORDSOURCE = "RecordSource";
		/// <summary>
		/// USERID is "UserID" and USERNAME further down is "Username"; because matching is exact,
		/// neither matches "UserName" or the other.
		/// </summary>
		public const string USERID = "UserID";
		public const string PASSWORD = "Password";
		public const string DEFAULTDATABASE = "DefaultDatabase";
		public const string COMMANDTIMEOUT = "CommandTimeout";
		public const string CONNECTIONTIMEOUT = "ConnectionTimeout";
		public const string CONNECTMODE = "ConnectMode";
		public const string LOCKTYPE = "LockType";
		public const string ISOLATIONLEVEL = "IsolationLevel";
		public const string MAXROWS = "MaxRows";
		public const string DSN = "DSN";
		public const string CONNECT = "Connect";
		public const string SQL = "SQL";
		public const string LOGINTIMEOUT = "LoginTimeout";
		public const string QUERYTIMEOUT = "QueryTimeout";
		public const string ROWSETSIZE = "RowsetSize";
		public const string RESULTSETTYPE = "ResultsetType";
		public const string LOGMESSAGES = "LogMessages";
		/// <summary>
		/// The identifiers KETSETSIZE and ERRORTRESHOLD are spelled differently from their values
		/// "KeySetSize" and "ErrorThreshold"; only the values reach the XML.
		/// </summary>
		public const string KETSETSIZE = "KeySetSize";
		public const string OPTIONS = "Options";
		public const string CURSORDRIVER = "CursorDriver";
		public const string ERRORTRESHOLD = "ErrorThreshold";
		public const string PROMPT = "Prompt";
		public const string USERNAME = "Username";

		public const string FILEURL = "FileURL";
		public const string RECORDSETPATTERN = "RecordsetPattern";
		public const string DATABASENAME = "DatabaseName";
		public const string SYSTEMDB = "SystemDB";
		public const string DEFAULTCURSORTYPE = "DefaultCursorType";
		public const string DEFAULTTYPE = "DefaultType";
		public const string EXCLUSIVE = "Exclusive";
		public const string RECORDSETTYPE = "RecordsetType";
		public const string SCRIPT = "Script";
		public const string SCRIPTLANG = "ScriptLang";

		public const string REPORTSERVERURI = "ReportServerUri";

		public const string TAG = "Tag";
		public const string TOOLBARVISIBLE = "ToolbarVisible";
		public const string ID = "ID";
		public const string USERDATA = "UserData";
		public const string SHOWPARAMUI = "ShowParamUI";
		public const string WATERMARK3 = "Watermark3";
		public const string MASTERREPORT = "MasterReport";

		// Watermark
		public const string XMLWATERMARKALIGNMENT = "WatermarkAlignment";
		public const string XMLWATERMARKPRINTONPAGES = "WatermarkPrintOnPages";
		/// <summary>
		/// WATERMARKALIGNMENT and WATERMARKPRINTONPAGES repeat the values of the XML-prefixed
		/// constants above, so each pair names the same attribute.
		/// </summary>
		public const string WATERMARKALIGNMENT = "WatermarkAlignment";
		public const string WATERMARKPRINTONPAGES = "WatermarkPrintOnPages";

		public const string RULERVISIBLE = "RulerVisible";
		public const string ZOOM = "Zoom";
		public const string CLOSEBORDER = "CloseBorder";

		/// <summary>
		/// RECT is the bare element name, while the next two hold the full start and end tag text
		/// with angle brackets, which match raw markup text rather than an XmlNode name.
		/// </summary>
		public const string RECT = "rect";
		public const string XMLELEM_RECT = "<rect>";
		public const string XMLENDELEM_RECT = "</rect>";

		public const string AUTOSIZE = "AutoSize";
        public const string QRCODE = "QRCode";
        public const string MICROQRCODE = "MicroQRCode";
        public const string PDF417 = "PDF417";
        public const string MICROPDF417 = "MicroPDF417";
        /// <summary>
        /// These two identifiers are mixed-case, like the QuietZone and Supplement constants below,
        /// but they serve exactly as the uppercase ones do.
        /// </summary>
        public const string GS1CompositeType = "GS1CompositeType";
        public const string GS1CompositeValue = "GS1CompositeValue";
		public const string CODE49 = "CODE49";
		/// <summary>
		/// Another value shorter than its identifier: "ANCHORB".
		/// </summary>
		public const string ANCHORBOTTOM = "ANCHORB";

		public const string CALCULATEDFIELDS = "CalculatedFields";
		public const string FORMULA = "Formula";
		public const string FIELDTYPE = "FieldType";
		public const string DEFAULTVALUE = "DefaultValue";
		public const string KEY = "Key";
		public const string DATE = "Date";
		public const string FORMATSTRING = "FormatString";
		public const string QUERYCREATED = "QueryCreated";
		public const string PROMPTUSER = "PromptUser";

		public const string CHARACTERSPACING = "CharacterSpacing";
		public const string LINESPACING = "LineSpacing";
		public const string PADDINGLEFT = "PaddingLeft";
		public const string PADDINGTOP = "PaddingTop";
		public const string PADDINGRIGHT = "PaddingRight";
		public const string PADDINGBOTTOM = "PaddingBottom";

		public const string REPORTCOMPONENTTRAY = "ReportComponentTray";
		public const string PARAMETERS = "Parameters";

		//RoundingRadius properties
		public const string ROUNDINGRADIUS = "RoundingRadius";
		/// <summary>
		/// The variants with the suffixes TL, TR, BR and BL are separate attribute names from
		/// ROUNDINGRADIUS above; reading one does not read the others.
		/// </summary>
		public const string ROUNDINGRADIUSTL = "RoundingRadiusTL";
		public const string ROUNDINGRADIUSTR = "RoundingRadiusTR";
		public const string ROUNDINGRADIUSBR = "RoundingRadiusBR";
		public const string ROUNDINGRADIUSBL = "RoundingRadiusBL";

		public const string RSSEXPANDESTACKED = "RSSExpandedStacked";

		public const string DATAMATRIX = "DataMatrix";
		public const string MAXICODE = "MaxiCode";
		public const string QuietZoneLeft = "QuietZoneLeft";
		public const string QuietZoneRight = "QuietZoneRight";
		public const string QuietZoneTop = "QuietZoneTop";
		public const string QuietZoneBottom = "QuietZoneBottom";

		public const string NWRatio = "NWRatio";

		public const string SupplementBarHeight = "SupplementBarHeight";
		public const string SupplementCaptionPos = "SupplementCaptionPos";
		public const string SupplementText = "SupplementText";
		public const string SupplementDataField = "SupplementDataField";
		public const string SupplementSpacing = "SupplementSpacing";
		public const string CaptionGrouping = "CaptionGrouping";

		/// <summary>
		/// Read String property from XmlNode
		/// </summary>
		public static bool ReadString(XmlNode node, string attribName, ref string val)
		{
			// Looks up the attribute by exact, case-sensitive name; node must be an element,
			// because XmlNode.Attributes is null for other node types and the call then throws
			// NullReferenceException, as it does for a null node. Reassigning the parameter
			// changes only the local copy, never the caller's reference.
			node = node.Attributes.GetNamedItem(attribName);

			// A missing attribute returns false and leaves val as the caller set it, so callers
			// can preload a default: with val = "x" and no attribute, val stays "x".
			if (node == null) return false;

			// Any attribute that is present counts as found whatever its text, so val is
			// overwritten and true is returned.
			val = node.Value;
			return true;
		}

		/// <summary>
		/// Read Bool property from XmlNode
		/// </summary>
		public static bool ReadBool(XmlNode node, string attribName, ref bool val)
		{
			// Same lookup as ReadString, with the same requirement that node be an element.
			node = node.Attributes.GetNamedItem(attribName);

			// Absent attribute: false is returned and val keeps its preloaded default.
			if (node == null) return false;

			// Only the exact lowercase texts "true" and "false" are read as words; any other text,
			// including "True", goes to int.Parse and then Convert.ToBoolean, so "0" gives false,
			// "1" or "-2" gives true, and "True" throws FormatException. Because the parse runs
			// before the assignment, val keeps its old value whenever parsing throws.
			if (node.Value == "true")
				val = true;
			else if (node.Value == "false")
				val = false;
			else
				val = Convert.ToBoolean(int.Parse(node.Value));

			return true;
		}

		/// <summary>
		/// Read Int32 property from XmlNode
		/// </summary>
		public static bool ReadInt32(XmlNode node, string attribName, ref int val)
		{
			// Same lookup as ReadString, with the same requirement that node be an element.
			node = node.Attributes.GetNamedItem(attribName);

			if (node == null) return false;

			// int.Parse uses the current thread culture and accepts surrounding whitespace and a
			// leading sign, so " -12 " gives -12; "1.5" or an empty value throw FormatException
			// and "3000000000" throws OverflowException, each leaving val unchanged.
			val = int.Parse(node.Value);

			return true;
		}

		/// <summary>
		/// Read Single property from XmlNode
		/// </summary>
		public static bool ReadSingle(XmlNode node, string attribName, ref float val)
		{
			// Same lookup as ReadString, with the same requirement that node be an element.
			node = node.Attributes.GetNamedItem(attribName);

			if (node == null) return false;

			// Unlike ReadInt32 and ReadBool, parsing uses the invariant culture, so "1.5" reads as
			// 1.5 under any thread culture, including one whose decimal separator is a comma; text
			// that cannot be parsed throws FormatException and val stays unchanged.
			val = float.Parse(node.Value, System.Globalization.CultureInfo.InvariantCulture);

			return true;
		}
	}
}
