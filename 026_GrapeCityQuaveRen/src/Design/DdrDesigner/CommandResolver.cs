/*
 * Translates the text labels the designer uses for commands and bitmaps into the numeric
 * identifiers declared in the .vsct command table, and builds CommandID objects from them for
 * command binding. A caller passes an id of the form "guidLabel:commandLabel" to
 * GenerateCommandId. The GUID half is resolved through a fixed switch, and the command half
 * through a Hashtable that is built lazily. Bitmap labels go through FindBitmapId and a second
 * lazily built Hashtable. Each table is filled by the first lookup that needs it and kept for the
 * life of the instance, so no setup call is needed. Unknown labels do not throw in the lookups: an
 * unknown GUID label gives Guid.Empty, and an unknown command or bitmap label gives 0.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Diagnostics;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;

namespace GrapeCity.QuaveRen.Design.DdrDesigner
{
	/// <summary>
	/// A class that is a "live" copy of the command bindings that are originally defined in the .vsct file. 
	/// It is used to provide the ReportsDesigner with the CommandIDs with which its commands are bound to 
	/// Visual Studio Commands.
	/// This way, a change to the binding makes it necessary only changing the relevant .vsct file record.
	/// </summary>
	internal class CommandResolver: ICommandResolver
	{
		/// <summary>
		/// Maps command labels to boxed int ids. It stays null until the first FindCommandId call
		/// runs CreateCommandTable, and after that the same instance serves every lookup.
		/// FindCommandId unboxes with (int), so every value stored here must be a boxed
		/// System.Int32. A long or uint literal would be accepted by Add but would fail with
		/// InvalidCastException on lookup.
		/// </summary>
		private Hashtable Commands = null; 
		/// <summary>
		/// Maps bitmap labels to boxed int ids. GetBitmapsFromReports builds it on first use and
		/// nothing clears it, so it is filled once per instance. FindBitmapId unboxes with (int),
		/// so the same boxed Int32 rule as the command table applies.
		/// </summary>
		private Hashtable _bitmapsFromReports = null;

		/// <summary>
		/// Builds a CommandID out of two Strings - the first one is the label of 
		/// the GUID to which all commands of the ReportDesigner belong, resolving
		/// which into the actual GUID. The second String will be converted into 
		/// an Integer, dependin on where the commands are located in the Command
		/// resolver table, which is to be found in the resource of the vsct-file.
		/// </summary>
		/// <param name="id">String that comprises the two Strings separated by a ':'.</param>
		/// <returns>A freshly built CommandID.</returns>
		public CommandID GenerateCommandId(string id)
		{
			// Only the first two pieces of the split are used. "guidReportsCmdSet:icmdZoomIn"
			// gives ids[0] = "guidReportsCmdSet" and ids[1] = "icmdZoomIn", and any text after a
			// second ':' is ignored. An id without ':' yields a one-element array, so ids[1] below
			// throws IndexOutOfRangeException, and a null id throws NullReferenceException here.
			// Pieces are not trimmed, so "guidReportsCmdSet: icmdZoomIn" looks up " icmdZoomIn"
			// and resolves to 0.
			string[] ids = id.Split(':');
			// An unrecognized GUID label is not reported here. It becomes Guid.Empty and still
			// produces a CommandID, so the number alone cannot tell a caller whether the GUID half
			// was found.
			Guid guid = FindGuid(ids[0]);
			
			// The first call builds the command table. Traced through: "icmdZoomIn" resolves to
			// 384, so the example above returns a CommandID pairing
			// CommandConstants.ReportsUICommandsGroup with 384. "guidVSStd97:cmdidCopy" pairs
			// VSStandardMenuGroup with 15, and "guidFoo:anything" yields Guid.Empty with 0.
			int cmd=FindCommandId(ids[1]);
			// Each call builds a new CommandID, so the same string gives separate objects.
			// CommandID compares equal by GUID and number, so those objects still match each other
			// in lookups that use equality.
			return new CommandID(guid, cmd);
		}

		/// <summary>
		/// Resolves a bitmap label to its numeric id, going through GetBitmapsFromReports so the
		/// bitmap table is built on the first call. The match is exact and case-sensitive, because
		/// the Hashtable uses default string equality. "bmpidZoomIn" gives 0x43 (67), while
		/// "BmpidZoomIn" falls through to the 0 result below.
		/// </summary>
		public int FindBitmapId(string id)
		{
			// Reading through GetBitmapsFromReports rather than the field guarantees the table
			// exists before ContainsKey runs; the field is still null on the first call.
			Hashtable bitmaps = GetBitmapsFromReports();
			// ContainsKey is checked first because the Hashtable indexer returns null for a
			// missing key, and unboxing null with (int) would throw NullReferenceException.
			if (bitmaps.ContainsKey(id))
				return(int)bitmaps[id];
			
			//Hmm. didn't find it. 
			Trace.TraceInformation("No Reports Bitmap id found for '" + id + "'");
			// Any unknown label returns 0, and no entry in the bitmap table uses 0 (the smallest
			// is 0x01), so callers can treat 0 as not found. The trace message above goes to the
			// configured trace listeners and appears only in builds that define TRACE, because the
			// Trace methods are conditional on that symbol.
			return 0;
		}
		
		/// <summary>
		/// Resolves the ID-label of a GUID which has been defined by the vsct-file into
		/// the actual GUID.
		/// Returns Guid.Empty, if the label is unknown.
		/// </summary>
		private static Guid FindGuid(string guid)
		{
			// The switch compares with exact, case-sensitive string equality. A null label matches
			// no case and reaches default, so it yields Guid.Empty rather than throwing.
			// Supporting a new GUID label from the .vsct file means adding a case here that
			// returns the matching CommandConstants field.
			switch (guid)
			{
				case "guidVSStd97":
					return Services.Infrastructure.CommandConstants.VSStandardMenuGroup;
				case "guidSHLMainMenu":
					return Services.Infrastructure.CommandConstants.VSMainMenu;
				case "guidOfficeIcon":
					return Services.Infrastructure.CommandConstants.OfficeIcon;
				// guidReportsGroup and guidReportsCmdSet are distinct labels that return different
				// CommandConstants fields. A command written with the other label gets whatever
				// GUID that field holds, even when its number resolves correctly.
				case "guidReportsGroup":
					return Services.Infrastructure.CommandConstants.ReportsMenuGroup;
                case "guidReportsCmdSet":
                    return Services.Infrastructure.CommandConstants.ReportsUICommandsGroup;
                case "guidReportsVsPkg":
                    return Services.Infrastructure.CommandConstants.ReportsPackage;
				// GenerateCommandId does not check for Guid.Empty. A mistyped GUID label therefore
				// produces a CommandID whose group is Guid.Empty instead of an exception.
				default:
					return Guid.Empty;
			}
		}

        /// <summary>
        /// Looks up a command label in the lazily created command table, building the table on the
        /// first call. IDM_, IDMX_, IDG_, icmd and cmdid labels all share one key space and are
        /// resolved the same way, whichever GUID they are later paired with.
        /// </summary>
        private int FindCommandId(string id)
        {
            // Building the table here rather than in a constructor means no command table exists
            // until the first command id is resolved.
            if (Commands == null)
            {
                // After this call Commands is non-null, so every later call goes straight to the
                // lookup.
                CreateCommandTable();
            }
            // Checked before indexing because the indexer returns null for a missing key, and
            // unboxing that null with (int) would throw NullReferenceException. No entry in the
            // table has the value 0, so 0 marks an unresolved label, though the caller gets no
            // other signal.
            if (Commands.ContainsKey(id))
                return(int) Commands[id];
            
            //Hmm. didn't find it. Return zero and pray
            return 0;
        }

		/// <summary>
		/// Creates a Table that maps command labels to their IDs. 
		/// </summary>
		private void CreateCommandTable()
		{
			// 290 is only the initial capacity, and the Hashtable grows on its own as entries
			// exceed it. Every Add must use a new label, because Hashtable.Add throws
			// ArgumentException on a duplicate key, and that exception would surface from the
			// first FindCommandId call. Values need not be unique, since lookups go by label only.
			Commands= new Hashtable(290);
			// The first entries mix plain decimal values with hex literals whose decimal form is
			// given in a trailing comment. The notation makes no difference to the lookup, because
			// each literal here is stored as an int.
			Commands.Add("IDG_VS_WNDO_WINDOWS2", 422);
			Commands.Add("IDG_VIEW_GROUP", 421);
			Commands.Add("IDM_VIEW", 0x000001a7 /*423*/);
			Commands.Add("IDM_REPORT", 0x00000001/*1*/);
			Commands.Add("IDM_REPORT_VIEW", 0x00000002/*2*/);
			Commands.Add("IDM_TLB_STRYKER_FORMAT", 0x00000003/*3*/);
			Commands.Add("IDM_BORDER_TYPE", 0x00000004/*4*/);
			Commands.Add("IDM_TLB_STRYKER_LAYOUT", 0x00000005/*5*/);
			Commands.Add("IDMX_STRYKER_DEFAULT", 0x00000006/*6*/);
			Commands.Add("IDMX_REPORT", 0x00000007/*7*/);
			Commands.Add("IDMX_TABLEROW", 0x00000008/*8*/);
			Commands.Add("IDMX_TABLECOLUMN", 0x00000009/*9*/);
			Commands.Add("IDMX_TABLECELL", 0x0000000a/*10*/);
			Commands.Add("IDMX_TABLECELLMERGED", 0x0000000b/*11*/);
			Commands.Add("IDMX_TABLECELLCONT", 0x0000000c/*12*/);
			Commands.Add("IDMX_TABLECELLMERGEDCON", 0x0000000d/*13*/);
			Commands.Add("IDMX_TEXTBOX", 0x0000000e/*14*/);
			Commands.Add("IDMX_MATRIX", 0x0000000f/*15*/);
			Commands.Add("IDMX_MATRIXGROUPHEADER", 0x00000010/*16*/);
			Commands.Add("IDMX_MATRIXDYNAGROUP", 0x00000011/*17*/);
			Commands.Add("IDMX_MATRIXSTATICGROUP", 0x00000012/*18*/);
			Commands.Add("IDMX_MATRIXCELL", 0x00000013/*19*/);
			Commands.Add("IDMX_CHART", 0x00000014/*20*/);
			Commands.Add("IDMX_CHARTDATA", 0x00000015/*21*/);
			Commands.Add("IDMX_CHARTSERIES", 0x00000016/*22*/);
			Commands.Add("IDMX_CHARTCATEGORY", 0x00000017/*23*/);
			Commands.Add("IDM_CHART_TYPE", 0x00000018/*24*/);
			Commands.Add("IDM_CHART_COLUMN", 0x00000019/*25*/);
			Commands.Add("IDM_CHART_BAR", 0x0000001a/*26*/);
			Commands.Add("IDM_CHART_LINE", 0x0000001b/*27*/);
			Commands.Add("IDM_CHART_PIE", 0x0000001c/*28*/);
			Commands.Add("IDM_CHART_SCATTER", 0x0000001d/*29*/);
			Commands.Add("IDM_CHART_BUBBLE", 0x0000001e/*30*/);
			Commands.Add("IDM_CHART_AREA", 0x0000001f/*31*/);
			Commands.Add("IDM_CHART_DOUGHNUT", 0x00000020/*32*/);
			Commands.Add("IDM_CHART_STOCK", 0x00000021/*33*/);
			Commands.Add("IDM_CHART_FUNNEL", 0x00000022/*34*/);
			Commands.Add("IDM_CHART_PYRAMID", 0x00000023/*35*/);
			Commands.Add("IDM_CHART_3LINEBREAK", 0x00000024/*36*/);
			Commands.Add("IDM_CHART_KAGI", 0x00000025/*37*/);
			Commands.Add("IDM_CHART_PENKO", 0x00000026/*38*/);
			Commands.Add("IDM_CHART_POINTFIGURE", 0x00000027/*39*/);
			Commands.Add("IDM_CHART_GANTT", 0x00000028/*40*/);
			Commands.Add("IDMX_BANDEDLIST", 0x00000029/*41*/);
			Commands.Add("IDM_FORMAT_ALIGN_TYPE", 0x00000030/*48*/);
			Commands.Add("IDMX_BULLETGRAPH", 0x00000031/*49*/);
			Commands.Add("IDM_BULLET_ORIENT", 0x00000032/*50*/);
			Commands.Add("IDMX_SPARKLINEGRAPH", 0x00000033/*51*/);
			Commands.Add("IDM_SPARKLINE_TYPE", 0x00000034/*52*/);
			Commands.Add("IDMX_CALENDAR", 0x00000035/*53*/);
			Commands.Add("IDM_CHART_DOTPLOT", 0x00000036/*54*/);
			Commands.Add("IDMX_FIXEDPAGE", 0x00000037/*55*/);
			Commands.Add("IDMX_MAPLAYERS", 0x00000038 /*56*/);
			Commands.Add("IDMX_TABLIX_HIERARCHY_COLUMN", 0x00000039/*57*/);
			Commands.Add("IDMX_TABLIX_HIERARCHY_ROW", 0x00000040/*64*/);
			Commands.Add("IDMX_TABLIX_BODY", 0x00000041/*65*/);
			Commands.Add("IDMX_TABLIX_CORNER", 0x00000042/*66*/);
			Commands.Add("IDMX_TABLIX_HEADER_COLUMN", 0x00000043/*67*/);
			Commands.Add("IDMX_TABLIX_HEADER_ROW", 0x00000044/*68*/);
			Commands.Add("IDM_TABLIX_INSERT_COLUMN", 0x00000045/*69*/);
			Commands.Add("IDM_TABLIX_INSERT_ROW", 0x00000046/*70*/);
			Commands.Add("IDM_TABLIX_GROUPS_ADD_COLUMN", 0x00000047/*71*/);
			Commands.Add("IDM_TABLIX_GROUPS_ADD_ROW", 0x00000048/*72*/);
			Commands.Add("IDM_TABLIX_GROUPS_COLUMN", 0x00000049/*73*/);
			Commands.Add("IDM_TABLIX_GROUPS_ROW", 0x00000050/*80*/);
			Commands.Add("IDM_TABLIX_TOTAL_COLUMN", 0x00000051/*81*/);
			Commands.Add("IDM_TABLIX_TOTAL_ROW", 0x00000052/*82*/);
			Commands.Add("IDMX_CHECKBOX", 0x00000053/*83*/);
			Commands.Add("IDMX_BARCODE", 0x00000054/*84*/);
			Commands.Add("IDMX_LIST", 0x00000055/*85*/);
			Commands.Add("IDMX_LIST_HEADER_COLUMN", 0x00000056/*86*/);
			Commands.Add("IDMX_LIST_HEADER_ROW", 0x00000057/*87*/);
			Commands.Add("IDMX_DVCHART", 0x00000058/*88*/);
			Commands.Add("IDMX_DVCHART_VALUES", 0x00000059/*89*/);
			Commands.Add("IDMX_DVCHART_CATEGORY", 0x00000060/*96*/);
			Commands.Add("IDMX_DVCHART_DETAIL", 0x00000061/*97*/);
			Commands.Add("IDMX_DVCHART_COLOR", 0x00000062/*98*/);
			Commands.Add("IDMX_DVCHART_SHAPE", 0x00000063/*99*/);
			Commands.Add("IDMX_DVCHART_SIZE", 0x00000064/*100*/);
			Commands.Add("IDM_DVCHART_TYPE", 0x00000065/*101*/);
			Commands.Add("IDM_DVCHART_COLUMN", 0x00000066/*102*/);
			Commands.Add("IDM_DVCHART_BAR", 0x00000067/*103*/);
			Commands.Add("IDM_DVCHART_LINE", 0x00000068/*104*/);
			Commands.Add("IDM_DVCHART_AREA", 0x00000069/*105*/);
			Commands.Add("IDM_DVCHART_PIE", 0x00000070/*112*/);
			Commands.Add("IDM_DVCHART_MISCELLANEOUS", 0x00000071/*113*/);
			Commands.Add("IDM_DVCHART_SPIRAL", 0x00000072/*114*/);
			Commands.Add("IDM_DVCHART_POLAR", 0x00000073/*115*/);

			// The IDG_ labels start a separate range at 0x1001 (4097), so their values do not
			// overlap the low IDM_/IDMX_ values above. Read the hex digits as hexadecimal:
			// 0x00001010 is 4112, not 1010, as the trailing comments confirm.
			Commands.Add("IDG_REPORT", 0x00001001/*4097*/);
			Commands.Add("IDG_REPORT_VIEW", 0x00001002/*4098*/);
			Commands.Add("IDG_REPORT_VIEW_POPUP", 0x00001003/*4099*/);
			Commands.Add("IDG_HEADERFOOTER", 0x00001004/*4100*/);
			Commands.Add("IDG_FORMAT", 0x00001005/*4101*/);
			Commands.Add("IDG_BORDERS", 0x00001006/*4102*/);
			Commands.Add("IDG_BORDER_TYPE", 0x00001007/*4103*/);
			Commands.Add("IDG_LAYOUT", 0x00001008/*4104*/);
			Commands.Add("IDG_CTX_ORDER", 0x00001009/*4105*/);
			Commands.Add("IDG_CTX_ALIGN", 0x0000100a/*4106*/);
			Commands.Add("IDG_CTX_PROPERTIES", 0x00001010/*4112*/);
			Commands.Add("IDG_CTX_EDIT", 0x00001011/*4113*/);
			Commands.Add("IDG_CTX_REPORT_PARAMS", 0x00001012/*4114*/);
			Commands.Add("IDG_TABLE", 0x00001013/*4115*/);
			Commands.Add("IDG_CTX_TABLE_ROWS", 0x00001014/*4116*/);
			Commands.Add("IDG_CTX_TABLE_SECTIONS", 0x00001015/*4117*/);
			Commands.Add("IDG_CTX_TABLE_GROUPS", 0x00001016/*4118*/);
			Commands.Add("IDG_CTX_TABLEEDIT", 0x00001017/*4119*/);
			Commands.Add("IDG_CTX_TABLE_COLUMNS", 0x00001018/*4120*/);
			Commands.Add("IDG_CTX_TABLECELL", 0x00001019/*4121*/);
			Commands.Add("IDG_CTX_MERGEDCELL", 0x0000101a/*4122*/);
			Commands.Add("IDG_CTX_TEXTPROPERTIES", 0x0000101b/*4123*/);
			Commands.Add("IDG_CTX_CONTPROPERTIES", 0x0000101c/*4124*/);
			Commands.Add("IDG_MISC", 0x0000101d/*4125*/);
			Commands.Add("IDG_MATRIX", 0x0000101e/*4126*/);
			Commands.Add("IDG_CTX_MATRIXHEADER", 0x0000101f/*4127*/);
			Commands.Add("IDG_CTX_DYNAGROUP", 0x00001020/*4128*/);
			Commands.Add("IDG_CTX_SUBTOTOAL", 0x00001021/*4129*/);
			Commands.Add("IDG_CTX_ADDSTATICCELLS", 0x00001022/*4130*/);
			Commands.Add("IDG_CTX_STATICGROUP", 0x00001023/*4131*/);
			Commands.Add("IDG_CHART", 0x00001024/*4132*/);
			Commands.Add("IDG_CTX_CHARTDATA", 0x00001025/*4133*/);
			Commands.Add("IDG_CTX_CHARTSERIES", 0x00001026/*4134*/);
			Commands.Add("IDG_CTX_CHARTCATEGORY", 0x00001027/*4135*/);
			Commands.Add("IDG_CHART_TYPE", 0x00001028/*4136*/);
			Commands.Add("IDG_CHART_TYPE_POPUP", 0x00001029/*4137*/);
			Commands.Add("IDG_CHART_COLUMN_POPUP", 0x0000102a/*4138*/);
			Commands.Add("IDG_CHART_BAR_POPUP", 0x00001030/*4144*/);
			Commands.Add("IDG_CHART_LINE_POPUP", 0x00001031/*4145*/);
			Commands.Add("IDG_CHART_PIE_POPUP", 0x00001032/*4146*/);
			Commands.Add("IDG_CHART_SCATTER_POPUP", 0x00001033/*4147*/);
			Commands.Add("IDG_CHART_BUBBLE_POPUP", 0x00001034/*4148*/);
			Commands.Add("IDG_CHART_AREA_POPUP", 0x00001035/*4149*/);
			Commands.Add("IDG_CHART_DOUGHNUT_POPUP", 0x00001036/*4150*/);
			Commands.Add("IDG_CHART_STOCK_POPUP", 0x00001037/*4151*/);
			Commands.Add("IDG_CHART_FUNNEL_POPUP", 0x00001038/*4152*/);
			Commands.Add("IDG_CHART_PYRAMID_POPUP", 0x00001039/*4153*/);
			Commands.Add("IDG_CHART_3LINEBREAK_POPUP", 0x0000103a/*4154*/);
			Commands.Add("IDG_CHART_KAGI_POPUP", 0x0000103b/*4155*/);
			Commands.Add("IDG_CHART_PENKO_POPUP", 0x0000103c/*4156*/);
			Commands.Add("IDG_CHART_POINTFIGURE_POPUP", 0x0000103d/*4157*/);
			Commands.Add("IDG_CHART_GANTT_POPUP", 0x0000103e/*4158*/);
			Commands.Add("IDG_BANDEDLIST", 0x0000103f/*4159*/);
			Commands.Add("IDG_CTX_BANDS", 0x00001040/*4160*/);
			Commands.Add("IDG_CTX_BANDEDLIST_GROUPS", 0x00001041/*4161*/);
			Commands.Add("IDG_FORMAT_ALIGN", 0x00001042/*4162*/);
			Commands.Add("IDG_FORMAT_ALIGN_TYPE", 0x00001043/*4163*/);
			Commands.Add("IDG_BULLETCHART", 0x00001044/*4164*/);
			Commands.Add("IDG_CTX_BULLETGRAPH", 0x00001045/*4165*/);
			Commands.Add("IDG_BULLET_ORIENT", 0x00001046/*4166*/);
			Commands.Add("IDG_SPARKLINEGRAPH", 0x00001047/*4167*/);
			Commands.Add("IDG_CTX_SPARKLINE", 0x00001048/*4168*/);
			Commands.Add("IDG_SPARKLINE_TYPE", 0x00001049/*4169*/);
			Commands.Add("IDG_CALENDAR", 0x0000104a/*4170*/);
			Commands.Add("IDG_CTX_CALENDARDATA", 0x0000104b/*4171*/);
			Commands.Add("IDG_CHART_DOTPLOT_POPUP", 0x0000104c/*4172*/);
			// The jumps to 0x1060 (4192) and 0x1070 (4208) leave unused numbers between groups.
			// Nothing here relies on the values being contiguous.
			Commands.Add("IDG_FIXEDPAGE",0x00001060/*4192*/);
			Commands.Add("IDG_CTX_FIXEDPAGES",0x00001061/*4193*/);
			Commands.Add("IDG_ZOOM", 0x00001070/*4208*/);
			Commands.Add("IDG_TABLIX_CELLS", 0x00001080/*4224*/);
			Commands.Add("IDG_TABLIX_COLS_ROWS_CH", 0x00001081/*4225*/);
			Commands.Add("IDG_TABLIX_COLS_ROWS_RH", 0x00001082/*4226*/);
			Commands.Add("IDG_TABLIX_COLS_ROWS_BD", 0x00001083/*4227*/);
			Commands.Add("IDG_TABLIX_COLS_ROWS_CR", 0x00001084/*4228*/);
			Commands.Add("IDG_TABLIX_COLS_ROWS_CHD", 0x00001085/*4229*/);
			Commands.Add("IDG_TABLIX_COLS_ROWS_RHD", 0x00001086/*4230*/);
			Commands.Add("IDG_TABLIX_COLS_INSERT_INSIDE", 0x00001087/*4231*/);
			Commands.Add("IDG_TABLIX_COLS_INSERT_OUTSIDE", 0x00001088/*4232*/);
			Commands.Add("IDG_TABLIX_COLS_INSERT_DEFAULT", 0x00001089/*4233*/);
			Commands.Add("IDG_TABLIX_ROWS_INSERT_INSIDE", 0x00001090/*4240*/);
			Commands.Add("IDG_TABLIX_ROWS_INSERT_OUTSIDE", 0x00001091/*4241*/);
			Commands.Add("IDG_TABLIX_ROWS_INSERT_DEFAULT", 0x00001092/*4242*/);
			Commands.Add("IDG_TABLIX_GROUPS_CH", 0x00001093/*4243*/);
			Commands.Add("IDG_TABLIX_GROUPS_RH", 0x00001094/*4244*/);
			Commands.Add("IDG_TABLIX_GROUPS_BD", 0x00001095/*4245*/);
			Commands.Add("IDG_TABLIX_GROUPS_CHD", 0x00001096/*4246*/);
			Commands.Add("IDG_TABLIX_GROUPS_RHD", 0x00001097/*4247*/);
			Commands.Add("IDG_TABLIX_GROUPS_ADD_COLUMN", 0x00001098/*4248*/);
			Commands.Add("IDG_TABLIX_GROUPS_ADD_ROW", 0x00001099/*4249*/);
			// 0x00001100 is 4352, so this entry jumps past the 4249 of the line above. Any value
			// declared in hexadecimal in the .vsct file must be copied with its 0x prefix to keep
			// the same number.
			Commands.Add("IDG_TABLIX_GROUPS_COLUMN", 0x00001100/*4352*/);
			Commands.Add("IDG_TABLIX_GROUPS_ROW", 0x00001101/*4353*/);
			Commands.Add("IDG_TABLIX_TOTAL_CH", 0x00001102/*4354*/);
			Commands.Add("IDG_TABLIX_TOTAL_RH", 0x00001103/*4355*/);
			Commands.Add("IDG_TABLIX_TOTAL_ADD_COLUMN", 0x00001104/*4356*/);
			Commands.Add("IDG_TABLIX_TOTAL_ADD_ROW", 0x00001105/*4357*/);
			Commands.Add("IDG_LIST_CELLS", 0x00001106/*4358*/);
			Commands.Add("IDG_LIST_COLS_HEADER", 0x00001107/*4359*/);
			Commands.Add("IDG_LIST_ROWS_HEADER", 0x00001108/*4360*/);
			Commands.Add("IDG_DVCHART", 0x00001109/*4361*/);
			Commands.Add("IDG_DVCHART_VALUES", 0x00001110/*4368*/);
			Commands.Add("IDG_DVCHART_CATEGORY", 0x00001111/*4369*/);
			Commands.Add("IDG_DVCHART_DETAIL", 0x00001112/*4370*/);
			Commands.Add("IDG_DVCHART_COLOR", 0x00001113/*4371*/);
			Commands.Add("IDG_DVCHART_SHAPE", 0x00001114/*4372*/);
			Commands.Add("IDG_DVCHART_SIZE", 0x00001115/*4373*/);
			Commands.Add("IDG_DVCHART_TYPE", 0x00001116/*4374*/);
			Commands.Add("IDG_DVCHART_TYPE_POPUP", 0x00001117/*4375*/);
			Commands.Add("IDG_DVCHART_COLUMN_POPUP", 0x00001118/*4376*/);
			Commands.Add("IDG_DVCHART_BAR_POPUP", 0x00001119/*4377*/);
			Commands.Add("IDG_DVCHART_LINE_POPUP", 0x00001120/*4384*/);
			Commands.Add("IDG_DVCHART_AREA_POPUP", 0x00001121/*4385*/);
			Commands.Add("IDG_DVCHART_PIE_POPUP", 0x00001122/*4386*/);
			Commands.Add("IDG_DVCHART_MISCELLANEOUS_POPUP", 0x00001123/*4387*/);
			Commands.Add("IDG_DVCHART_SPIRAL_POPUP", 0x00001124/*4388*/);
			Commands.Add("IDG_DVCHART_POLAR_POPUP", 0x00001125/*4389*/);


			// the commands of type cmdImage are listed here in the order they are listed in the .vsct file.
			// Intended as a command identifier, the result of the conversion of the enumeration values in the vsct 
			// enumeration defintion are used.
			Commands.Add("icmdReportParams", 256 /*cmdidReportParams */);
			Commands.Add("icmdReportImages", 257 /*cmdidReportImages */);
			Commands.Add("icmdReportProperties", 258 /*cmdidReportProperties*/);
			// Values in this area are not in numeric order: 527 sits between 258 and 373. An
			// entry's position in this method says nothing about its value, so a new number must
			// be checked against the whole table.
			Commands.Add("icmdStyleSheetEditor", 527 /*cmdidStyleSheetEditor*/);

			Commands.Add("icmdFixedLayoutProperties", 373 /*cmdidFixedLayoutProperties*/);
			Commands.Add("icmdPageHeader", 259 /*cmdidPageHeader*/);
			Commands.Add("icmdPageFooter", 260 /*cmdidPageFooter*/);

			// The 2054-2056 and 363-364 values stand apart from the 256-based run. The key alone
			// decides which number GenerateCommandId returns.
			Commands.Add("icmdArViewLayout", 2054 /*cmdidArViewLayout*/);
			Commands.Add("icmdArViewCode", 2055 /*cmdidArViewCode*/);
			Commands.Add("icmdArPreview", 2056);
			Commands.Add("icmdChangeMasterReport", 363);
			Commands.Add("icmdGenerateExcelTemplate", 364);
			Commands.Add("icmdBorderStyle", 265 /*cmdidBorderStyle*/);
			Commands.Add("icmdBorderStyleFill", 266 /*cmdidBorderStyleFill*/);
			Commands.Add("icmdBorderWidth", 267 /*cmdidBorderWidth*/);
			Commands.Add("icmdBorderWidthFill", 268 /*cmdidBorderWidthFill*/);
			Commands.Add("icmdBorderColor", 269 /*cmdidBorderColor*/);
			Commands.Add("icmdBorderColorFill", 270 /*cmdidBorderColorFill*/);
			Commands.Add("icmdOutsideBorder", 271 /*cmdidOutsideBorder*/);
			Commands.Add("icmdAllBorders", 277 /*cmdidAllBorders*/);
			Commands.Add("icmdNoBorder", 272 /*cmdidNoBorder*/);
			Commands.Add("icmdTopBorder", 273 /*cmdidTopBorder*/);
			Commands.Add("icmdBottomBorder", 274 /*cmdidBottomBorder*/);
			Commands.Add("icmdLeftBorder", 275 /*cmdidLeftBorder*/);
			Commands.Add("icmdRightBorder", 276 /*cmdidRightBorder*/);
			// 0xf001 is 61441 and 0xf002 is 61442. The hex form matches how the numbers are
			// written, and both fit in an int, so they unbox like the others.
			Commands.Add("icmdDataWindow",0xf001 /*cmdidDataWindow*/);
			Commands.Add("icmdDataWindowVS",0xf002 /*cmdidDataWindowVS*/);
			Commands.Add("icmdInsertRowAbove", 278 /*cmdidInsertRowAbove*/);
			Commands.Add("icmdInsertRowBelow", 279 /*cmdidInsertRowBelow*/);
			Commands.Add("icmdDeleteRows", 280 /*cmdidDeleteRows*/);
			Commands.Add("icmdTableHeader", 281 /*cmdidTableHeader*/);
			Commands.Add("icmdTableDetails", 288 /*cmdidTableDetails*/);
			Commands.Add("icmdTableFooter", 289 /*cmdidTableFooter*/);
			Commands.Add("icmdInsertGroup", 290 /*cmdidInsertGroup*/);
			Commands.Add("icmdEditGroup", 291 /*cmdidEditGroup*/);
			Commands.Add("icmdDeleteGroups", 292 /*cmdidDeleteGroups*/);
			Commands.Add("icmdInsertColumnLeft", 293 /*cmdidInsertColumnLeft*/);
			Commands.Add("icmdInsertColumnRight", 294 /*cmdidInsertColumnRight*/);
			Commands.Add("icmdDeleteColumns", 295 /*cmdidDeleteColumns*/);
			Commands.Add("icmdMergeCells", 296 /*cmdidMergeCells*/);
			Commands.Add("icmdSplitCells", 297 /*cmdidSplitCells*/);
			// These two entries take both their label and their number from the
			// CommandConstants.Cmds enum through AddCommand. The id string passed to
			// GenerateCommandId must spell the enum member's name exactly for FindCommandId to
			// find it.
			AddCommand(Services.Infrastructure.CommandConstants.Cmds.icmdTableDistributeRows); 
			AddCommand(Services.Infrastructure.CommandConstants.Cmds.icmdTableDistributeColumns); 
			Commands.Add("icmdExpression", 298 /*cmdidEditExpression*/);
			Commands.Add("icmdAddColumnGroup", 299 /*cmdidAddColumnGroup*/);
			Commands.Add("icmdAddRowGroup", 300 /*cmdidAddRowGroup*/);
			Commands.Add("icmdInsertColumnGroup", 301 /*cmdidInsertColumnGroup*/);
			Commands.Add("icmdInsertRowGroup", 302 /*cmdidInsertRowGroup*/);
			Commands.Add("icmdSubtotal", 303 /*cmdidSubtotal*/);
			Commands.Add("icmdAddRow", 304 /*cmdidAddRow*/);
			Commands.Add("icmdAddColumn", 305 /*cmdidAddColumn*/);
			Commands.Add("icmdAddDataField", 306 /*cmdidAddDataField*/);
			Commands.Add("icmdAddSeriesField", 307 /*cmdidAddSeriesField*/);
			Commands.Add("icmdAddCategoryField", 308 /*cmdidAddCategoryField*/);
			Commands.Add("icmdInsertDataField", 309 /*cmdidInsertDataField*/);
			Commands.Add("icmdInsertSeriesField", 310 /*cmdidInsertSeriesField*/);
			Commands.Add("icmdInsertCategoryField", 311 /*cmdidInsertCategoryField*/);
			Commands.Add("icmdEditDataField", 312 /*cmdidEditDataField*/);
			Commands.Add("icmdEditSeriesField", 313 /*cmdidEditSeriesField*/);
			Commands.Add("icmdEditCategoryField", 314 /*cmdidEditCategoryField*/);
			Commands.Add("icmdDeleteDataField", 315 /*cmdidDeleteDataField*/);
			Commands.Add("icmdDeleteSeriesField", 316 /*cmdidDeleteSeriesField*/);
			Commands.Add("icmdDeleteCategoryField", 317 /*cmdidDeleteCategoryField*/);
			Commands.Add("icmdSimpleColumn", 318 /*cmdidSimpleColumn*/);
			Commands.Add("icmdStackedColumn", 319 /*cmdidStackedColumn*/);
			Commands.Add("icmd100StackedColumn", 320 /*cmdid100StackedColumn*/ );
			Commands.Add("icmdSimpleBar", 321 /*cmdidSimpleBar*/);
			Commands.Add("icmdStackedBar", 322 /*cmdidStackedBar*/ );
			Commands.Add("icmd100StackedBar", 323 /*cmdid100StackedBar*/);
			Commands.Add("icmdSimpleLine", 324 /*cmdidSimpleLine*/);
			Commands.Add("icmdSmoothLine", 325 /*cmdidSmoothLine*/);
			Commands.Add("icmdSimplePie", 326 /*cmdidSimplePie*/);
			Commands.Add("icmdExplodedPie", 327 /*cmdidExplodedPie*/);
			Commands.Add("icmdSimpleScatter", 328 /*cmdidSimpleScatter*/);
			Commands.Add("icmdLinesScatter", 329 /*cmdidLinesScatter*/);
			Commands.Add("icmdSmoothLinesScatter", 330 /*cmdidSmoothLinesScatter*/);
			Commands.Add("icmdBubble", 331 /*cmdidBubble*/);
			Commands.Add("icmdSimpleArea", 332 /*cmdidSimpleArea*/);
			Commands.Add("icmdStackedArea", 333 /*cmdidStackedArea*/);
			Commands.Add("icmd100StackedArea", 334 /*cmdid100StackedArea*/);
			Commands.Add("icmdSimpleDoughnut", 335 /*cmdidSimpleDoughnut*/);
			Commands.Add("icmdExplodedDoughnut", 336 /*cmdidExplodedDoughnut*/);
			Commands.Add("icmdHighLowCloseStock", 337 /*cmdidHighLowCloseStock*/);
			Commands.Add("icmdOpenHighLowCloseStock", 338 /*cmdidOpenHighLowCloseStock*/);
			Commands.Add("icmdCandlestickStock", 339 /*cmdidCandlestickStock*/);
			Commands.Add("icmdFunnel", 340 /*cmdidFunnel*/);
			Commands.Add("icmdPyramid", 341 /*cmdidPyramid*/);
			Commands.Add("icmd3LineBreak", 342 /*cmdid3LineBreak*/);
			Commands.Add("icmdKagi", 343 /*cmdidKagi*/);
			Commands.Add("icmdPenko", 345 /*cmdidPenko*/);
			Commands.Add("icmdPointFigure", 346 /*cmdidPointFigure*/);
			Commands.Add("icmdGantt", 347 /*cmdidGanttt*/);
			Commands.Add("icmdDotPlotPlain", 365);

			// 0xf010 is 61456, which places it with the other 0xf0xx values: icmdDataWindow
			// (61441) and icmdEditFilters (0xF017, 61463).
			Commands.Add("icmdF1Help", 0xf010 /*cmdidF1Help*/);
			Commands.Add("icmdChartAppearance", 512 /* cmdidChartAppearance */);			
			Commands.Add("icmdChartData", 513 /* cmdidChartData */);			
			Commands.Add("icmdChartLegend", 514 /* cmdidChartLegend */);	
		
			Commands.Add("icmdChartXAxis", 529 /* cmdidChartXAxis */);			
			Commands.Add("icmdChartYAxis", 530 /* cmdidChartYAxis */);

			// The trailing comments in this block name cmdidReports symbols, while the keys say
			// BandedList. Lookup uses only the key string, so callers must pass the BandedList
			// spelling.
			Commands.Add("icmdBandedListHeader", 348 /*cmdidReportsHeader*/);
			Commands.Add("icmdBandedListFooter", 349 /*cmdidReportsFooter*/);
			Commands.Add("icmdInsertBandedListGroup", 350 /*cmdidInsertReportsGroup*/);
			Commands.Add("icmdEditBandedListGroup", 351 /*cmdidEditReportsGroup*/);
			Commands.Add("icmdDeleteBandedListGroup", 352 /*cmdidDeleteReportsGroup*/);

			Commands.Add("icmdBulletGraphEditRange", 353 /*cmdidBulletGraphEditRange*/);			
			Commands.Add("icmdBulletGraphHorizontal", 354 /*cmdidBulletGraphHorizontal*/);			
			Commands.Add("icmdBulletGraphVertical", 355 /*cmdidBulletGraphVertical*/);		

			// This block uses the cmdid prefix in the key itself, unlike the icmd keys around it,
			// so a caller must pass "cmdidSparklineLineType" to get 357. cmdidEditGroup (356) and
			// icmdEditGroup (291) are separate keys with separate values.
			Commands.Add("cmdidEditGroup", 356);
			Commands.Add("cmdidSparklineLineType", 357);
			Commands.Add("cmdidSparklineAreaType", 358);
			Commands.Add("cmdidSparklineStackedBarType", 359);
			Commands.Add("cmdidSparklineColumnsType", 360);
			Commands.Add("cmdidSparklineWhiskersType", 361);
			Commands.Add("icmdEditFilters", 0xF017);
			Commands.Add("icmdEditCalendarData", 362);
			Commands.Add("icmdInsertMultipleColumns", 366);

			// The cmdid keys from here on hold small numbers that repeat values used elsewhere;
			// cmdidAlignBottom = 1 equals IDM_REPORT = 1. The table allows this because only keys
			// must be unique. CommandID equality uses both GUID and number, so the same number
			// under different GUIDs names different commands.
			Commands.Add("cmdidAlignBottom", 1);
			Commands.Add("cmdidAlignHorizontalCenters", 2);
			Commands.Add("cmdidAlignLeft", 3);
			Commands.Add("cmdidAlignRight", 4);
			Commands.Add("cmdidAlignToGrid", 5);
			Commands.Add("cmdidAlignTop", 6);
			Commands.Add("cmdidAlignVerticalCenters", 7);
			Commands.Add("cmdidArrangeBottom", /*cmdidArrangeBottom*/ 8);
			Commands.Add("cmdidArrangeRight", /*cmdidArrangeRight*/ 9);
			Commands.Add("cmdidBringForward", 10);
			Commands.Add("cmdidBringToFront", 11);
			Commands.Add("cmdidCenterHorizontally", 12);
			Commands.Add("cmdidCenterVertically", 13);
			Commands.Add("cmdidCode", 14);
			Commands.Add("cmdidCopy", 15);
			Commands.Add("cmdidCut", 16);
			Commands.Add("cmdidDelete", 17);
			Commands.Add("cmdidFontName", 18);
			// The GetList keys have their own values, 500 and 501, which are not derived from
			// cmdidFontName (18) or cmdidFontSize (19). Each must be looked up by its own key.
			Commands.Add("cmdidFontNameGetList", 500);
			Commands.Add("cmdidFontSize", 19);
			Commands.Add("cmdidFontSizeGetList", 501);
			Commands.Add("cmdidStyleName", 81);
			Commands.Add("cmdidGroup", 20);
			Commands.Add("cmdidHorizSpaceConcatenate", 21);
			Commands.Add("cmdidHorizSpaceDecrease", 22);
			Commands.Add("cmdidHorizSpaceIncrease", 23);
			Commands.Add("cmdidHorizSpaceMakeEqual", 24);
			Commands.Add("cmdidLockControls", 369);
			Commands.Add("cmdidInsertObject", 25);
			Commands.Add("cmdidPaste", 26);
			Commands.Add("cmdidPrint", 27);
			Commands.Add("cmdidProperties", 28);
			Commands.Add("cmdidRedo", 29);
			Commands.Add("cmdidMultiLevelRedo", 30);
			Commands.Add("cmdidSelectAll", 31);
			// The values switch to hex here, and 0x20 is 32, continuing the run after
			// cmdidSelectAll (31). The decimal literals 60, 70 and 80 below belong to the same
			// sequence as 0x3c, 0x46 and 0x50.
			Commands.Add("cmdidSendBackward", 0x20);
			Commands.Add("cmdidSendToBack", 33);
			Commands.Add("cmdidShowTable", 34);
			Commands.Add("cmdidSizeToControl", 35);
			Commands.Add("cmdidSizeToControlHeight", 36);
			Commands.Add("cmdidSizeToControlWidth", 37);
			Commands.Add("cmdidSizeToFit", 38);
			Commands.Add("cmdidSizeToGrid", 0x27);
			Commands.Add("cmdidSnapToGrid", 0x28);
			Commands.Add("cmdidTabOrder", 0x29);
			Commands.Add("cmdidToolbox", 0x2a);
			Commands.Add("cmdidUndo", 0x2b);
			Commands.Add("cmdidMultiLevelUndo", 0x2c);
			Commands.Add("cmdidUngroup", 0x2d);
			Commands.Add("cmdidVertSpaceConcatenate", 0x2e);
			Commands.Add("cmdidVertSpaceDecrease", 0x2f);
			Commands.Add("cmdidVertSpaceIncrease", 0x30);
			Commands.Add("cmdidVertSpaceMakeEqual", 0x31);
			Commands.Add("cmdidZoomPercent", 0x32);
			Commands.Add("cmdidBackColor", 0x33);
			Commands.Add("cmdidBold", 0x34);
			Commands.Add("cmdidBorderColor", 0x35);
			Commands.Add("cmdidBorderDashDot", 0x36);
			Commands.Add("cmdidBorderDashDotDot", 0x37);
			Commands.Add("cmdidBorderDashes", 0x38);
			Commands.Add("cmdidBorderDots", 0x39);
			Commands.Add("cmdidBorderShortDashes", 0x3a);
			Commands.Add("cmdidBorderSolid", 0x3b);
			Commands.Add("cmdidBorderSparseDots", 60);
			Commands.Add("cmdidBorderWidth1", 0x3d);
			Commands.Add("cmdidBorderWidth2", 0x3e);
			Commands.Add("cmdidBorderWidth3", 0x3f);
			Commands.Add("cmdidBorderWidth4", 0x40);
			Commands.Add("cmdidBorderWidth5", 0x41);
			Commands.Add("cmdidBorderWidth6", 0x42);
			Commands.Add("cmdidBorderWidthHairline", 0x43);
			Commands.Add("cmdidFlat", 0x44);
			Commands.Add("cmdidForeColor", 0x45);
			Commands.Add("cmdidItalic", 70);
			Commands.Add("cmdidJustifyCenter", 0x47);
			Commands.Add("cmdidJustifyGeneral", 0x48);
			Commands.Add("cmdidJustifyLeft", 0x49);
			Commands.Add("cmdidJustifyRight", 0x4a);
			Commands.Add("cmdidRaised", 0x4b);
			Commands.Add("cmdidSunken", 0x4c);
			Commands.Add("cmdidUnderline", 0x4d);
			Commands.Add("cmdidChiseled", 0x4e);
			Commands.Add("cmdidEtched", 0x4f);
			Commands.Add("cmdidShadowed", 80);
			// 0x18d is 397, while the entries after it drop back to 0x67 (103) and climb again to
			// 0x40E (1038). Order in this block has no effect on lookup.
			Commands.Add("cmdidPropSheetOrProperties", 0x18d);
			Commands.Add("cmdidShowGrid", 0x67);
			Commands.Add("cmdidSave", 110);
			Commands.Add("cmdidSaveAs", 0x6f);
			Commands.Add("cmdidFileNew", 0xdd);
			Commands.Add("cmdidFileOpen", 0xde);
			Commands.Add("cmdidExit", 0xe5);
			Commands.Add("cmdidPropertiesWindow", 0xeb);
			Commands.Add("cmdidTaskListWindow", 0xec);
			Commands.Add("cmdidDocOutlineWindow", 0xef);
			Commands.Add("cmdidAbout", 0x10f);
			Commands.Add("cmdidWindowHelp", 0x40E);


			// The fixed-page keys use 367-372, following icmdInsertMultipleColumns (366) and
			// ending just below icmdFixedLayoutProperties (373).
			Commands.Add("icmdFixedPageInsert", 367);
			Commands.Add("icmdFixedPageDuplicate", 368);
			Commands.Add("icmdFixedPageDelete", 369);
			Commands.Add("icmdFixedPageSelect", 370);
			Commands.Add("icmdFixedPageDuplicatePage", 371);
			Commands.Add("icmdFixedPageDragDrop", 372);

			Commands.Add("icmdZoomIn", 384);
			Commands.Add("icmdZoomOut", 385);
			Commands.Add("icmdZoomValue", 386);
			Commands.Add("icmdZoomValueFill", 387);
			Commands.Add("icmdZoomReset", 388);

			// The map-layer keys occupy 768-786 but are not listed in numeric order: 773 comes
			// before 772, and 785-786 appear before 777. A new number must be checked against the
			// whole block, not just the last line.
			Commands.Add("icmdAddTileLayer", 768); 
			Commands.Add("icmdAddPointLayer", 769); 
			Commands.Add("icmdAddPolygonLayer", 770); 
			Commands.Add("icmdAddLineLayer", 771); 
			Commands.Add("icmdDeleteMapLayer", 773); 
			Commands.Add("icmdEditMapLayer", 772); 
			Commands.Add("icmdEmbedSpatialData", 774); 
			Commands.Add("icmdEmbedAllSpatialData", 785);
			Commands.Add("icmdEmbedVisibleSpatialData", 786);
			Commands.Add("icmdShowCenterPoints", 777);
			Commands.Add("icmdCenterPointsProperties", 784);
			Commands.Add("icmdLayerData", 776);
			Commands.Add("icmdEmbedTiles", 775);
			
			Commands.Add( "icmdHeadingLevel", 1024 );
			
			// Tablix values repeat numbers from the IDG_ range; icmdTablixCellsMerge = 4097 equals
			// IDG_REPORT = 0x1001, and the two keys coexist because the table is keyed by label.
			// The runs skip numbers (4137 to 4144, 4105 to 4112), so the next free value is not
			// simply the last one plus one.
			Commands.Add("icmdTablixCellsMerge", 4097/*Value of icmdTablixCellsMerge in the vsct-file*/);
			Commands.Add("icmdTablixCellsSplit",	4098/*icmdTablixCellsSplit*/);
			Commands.Add("icmdTablixColGroupAddParent",	4133/*icmdTablixColGroupAddParent*/);
			Commands.Add("icmdTablixColGroupAddChild",	4134/*icmdTablixColGroupAddChild*/);
			Commands.Add("icmdTablixColGroupAddLeft",	4135/*icmdTablixColGroupAddLeft*/);
			Commands.Add("icmdTablixColGroupAddRight",	4136/*icmdTablixColGroupAddRight*/);
			Commands.Add("icmdTablixColGroupEdit",	4137/*icmdTablixColGroupEdit*/);
			Commands.Add("icmdTablixColGroupDelete",	4144/*icmdTablixColGroupDelete*/);
			
			// The row-group keys are numbered 4121-4132, below the column-group keys above
			// (4133-4144). The listing order again says nothing about the values.
			Commands.Add("icmdTablixRowGroupAddParent",	4121/*icmdTablixRowGroupAddParent*/);
			Commands.Add("icmdTablixRowGroupAddChild",	4128/*icmdTablixRowGroupAddChild*/);
			Commands.Add("icmdTablixRowGroupAddAbove",	4129/*icmdTablixRowGroupAddAbove*/);
			Commands.Add("icmdTablixRowGroupAddBelow",	4130/*icmdTablixRowGroupAddBelow*/);
			Commands.Add("icmdTablixRowGroupEdit",	4131/*icmdTablixRowGroupEdit*/);
			Commands.Add("icmdTablixRowGroupDelete",	4132/*icmdTablixRowGroupDelete*/);
			
			// The total keys are 4145-4148, following directly from icmdTablixColGroupDelete
			// (4144).
			Commands.Add("icmdTablixTotalAddRowBefore",	4145/*icmdTablixTotalAddRowBefore*/);
			Commands.Add("icmdTablixTotalAddRowAfter",	4146/*icmdTablixTotalAddRowAfter*/);
			Commands.Add("icmdTablixTotalAddColumnBefore",	4147/*icmdTablixTotalAddColumnBefore*/);
			Commands.Add("icmdTablixTotalAddColumnAfter",	4148/*icmdTablixTotalAddColumnAfter*/);
			
			// The column-insert keys take 4113-4120 and the row-insert keys below take 4099-4112.
			// Together with the blocks above, the tablix keys span 4097-4148 without two of them
			// sharing a value.
			Commands.Add("icmdTablixColsInsertInsideGroupLeft",	4113/*icmdTablixColsInsertInsideGroupLeft*/);
			Commands.Add("icmdTablixColsInsertInsideGroupRight",	4114/*icmdTablixColsInsertInsideGroupRight*/);
			Commands.Add("icmdTablixColsInsertOutsideGroupLeft",	4115/*icmdTablixColsInsertOutsideGroupLeft*/);
			Commands.Add("icmdTablixColsInsertOutsideGroupRight",	4116/*icmdTablixColsInsertOutsideGroupRight*/);
			Commands.Add("icmdTablixColsInsertLeft",	4117/*icmdTablixColsInsertLeft*/);
			Commands.Add("icmdTablixColsInsertRight",	4118/*icmdTablixColsInsertRight*/);
			Commands.Add("icmdTablixColsDelete", 4119/*4119*/);
			Commands.Add("icmdTablixColsDistributeEvenly",	4120/*icmdTablixColsDistributeEvenly*/);
			
			Commands.Add("icmdTablixRowsInsertInsideGroupAbove",	4099/*icmdTablixRowsInsertInsideGroupAbove*/);
			Commands.Add("icmdTablixRowsInsertInsideGroupBelow",	4100/*icmdTablixRowsInsertInsideGroupBelow*/);
			Commands.Add("icmdTablixRowsInsertOutsideGroupAbove",	4101/*icmdTablixRowsInsertOutsideGroupAbove*/);
			Commands.Add("icmdTablixRowsInsertOutsideGroupBelow",	4102/*icmdTablixRowsInsertOutsideGroupBelow*/);
			Commands.Add("icmdTablixRowsInsertAbove",	4103/*icmdTablixRowsInsertAbove*/);
			Commands.Add("icmdTablixRowsInsertBelow",	4104/*icmdTablixRowsInsertBelow*/);
			Commands.Add("icmdTablixRowsDelete", 4105/*4105*/);
			Commands.Add("icmdTablixRowsDistributeEvenly",	4112/*icmdTablixRowsDistributeEvenly*/);
			
			// The list keys run 4161-4169 and then 4176, and the DvChart keys below continue from
			// 4177 to 4233.
			Commands.Add("icmdListCellsMerge", 4161);
			Commands.Add("icmdListCellsSplit", 4162);
			Commands.Add("icmdListColsInsertLeft", 4163);
			Commands.Add("icmdListColsInsertRight", 4164);
			Commands.Add("icmdListRowsInsertAbove", 4165);
			Commands.Add("icmdListRowsInsertBelow", 4166);
			Commands.Add("icmdListRowsDelete", 4167);
			Commands.Add("icmdListColsDelete", 4168); 
			Commands.Add("icmdListColsDistributeEvenly", 4169); 
			Commands.Add("icmdListRowsDistributeEvenly", 4176);

			// The first DvChart entries are listed out of numeric order: 4179 and 4180 come before
			// 4177 and 4178. As everywhere in this method, only the key matters to a lookup.
			Commands.Add("icmdDvChartAddValues", 4179);
			Commands.Add("icmdDvChartDeleteValues", 4180);
			Commands.Add("icmdDvChartAddCategory", 4177);
			Commands.Add("icmdDvChartDeleteCategory", 4178);
			Commands.Add("icmdDvChartAddDetail", 4181);
			Commands.Add("icmdDvChartDeleteDetail", 4182);
			Commands.Add("icmdDvChartAddColor", 4183);
			Commands.Add("icmdDvChartDeleteColor", 4184);
			Commands.Add("icmdDvChartAddShape", 4185);
			Commands.Add("icmdDvChartDeleteShape", 4192);
			Commands.Add("icmdDvChartAddSize", 4193);
			Commands.Add("icmdDvChartDeleteSize", 4194);
			Commands.Add("icmdDvChartColumn", 4195);
			Commands.Add("icmdDvChartStackedColumn", 4196);
			Commands.Add("icmdDvChartPercentStackedColumn", 4197);
			Commands.Add("icmdDvChartBar", 4198);
			Commands.Add("icmdDvChartStackedBar", 4199);
			Commands.Add("icmdDvChartPercentStackedBar", 4200);
			Commands.Add("icmdDvChartLine", 4201);
			Commands.Add("icmdDvChartSmoothLine", 4208);
			Commands.Add("icmdDvChartArea", 4209);
			Commands.Add("icmdDvChartStackedArea", 4210);
			Commands.Add("icmdDvChartPercentStackedArea", 4211);
			Commands.Add("icmdDvChartPie", 4212);
			Commands.Add("icmdDvChartPieDoughnut", 4213);
			Commands.Add("icmdDvChartPiramid", 4214);
			Commands.Add("icmdDvChartFunnel", 4215);
			Commands.Add("icmdDvChartBubble", 4216);
			Commands.Add("icmdDvChartScatter", 4217);
			Commands.Add("icmdDvChartGantt", 4224);
			Commands.Add("icmdDvChartCandlestick", 4225);
			Commands.Add("icmdDvChartHighLowClose", 4226);
			Commands.Add("icmdDvChartHighLowOpenClose", 4227);
			Commands.Add("icmdDvChartSpiral", 4228);
			Commands.Add("icmdDvChartStackedSpiral", 4229);
			Commands.Add("icmdDvChartPercentStackedSpiral", 4230);
			Commands.Add("icmdDvChartPolar", 4231);
			Commands.Add("icmdDvChartStackedPolar", 4232);
			// This is the last entry. Once the method returns, FindCommandId reads from the full
			// table, and this method is not run again for the instance.
			Commands.Add("icmdDvChartPercentStackedPolar", 4233);
		}

		/// <summary>
		/// Adds an enum member under its own name: a member X with numeric value N is stored as key
		/// "X" with value N, boxed as an int as FindCommandId requires. If two enum members share a
		/// value, ToString may return either name, so the stored key could differ from the member
		/// written at the call site. It must run only after Commands is created, and it throws
		/// ArgumentException if the name is already present.
		/// </summary>
		private void AddCommand(Services.Infrastructure.CommandConstants.Cmds cmd)
		{
			Commands.Add(cmd.ToString(), (int)cmd);
		}

		/// <summary>
		/// Returns the bitmap table, creating and filling it on the first call and returning the
		/// same instance afterwards. FindBitmapId is its only caller in this class.
		/// </summary>
		private Hashtable GetBitmapsFromReports()
		{
			if (_bitmapsFromReports == null)
			{
				// 38 is only a starting size; the Hashtable grows as more entries are added beyond
				// it.
				_bitmapsFromReports=new Hashtable(
                    38);
				// Keys mix the bmpid and bmpi prefixes (bmpidPageHeader vs. bmpiInsertGroup), and
				// FindBitmapId needs the exact one. bmpidReportParams here and icmdReportParams in
				// the command table are unrelated keys in separate tables.
				_bitmapsFromReports.Add("bmpidOutBorders", 0x01);
				_bitmapsFromReports.Add("bmpidNoBorders", 0x02);
				_bitmapsFromReports.Add("bmpidTopBorder", 0x03);
				_bitmapsFromReports.Add("bmpidBottomBorder", 0x04);
				_bitmapsFromReports.Add("bmpidLeftBorder", 0x05);
				_bitmapsFromReports.Add("bmpidRightBorder", 0x06);
				_bitmapsFromReports.Add("bmpidReportParams", 0x07);
				_bitmapsFromReports.Add("bmpidEmbededImages", 0x08);
				// 0x41 (65) and 0x42 (66) are listed inside the 0x01-0x23 run; the order of Add
				// calls has no effect on the values.
				_bitmapsFromReports.Add("bmpiChangeMasterReport", 0x41);
				_bitmapsFromReports.Add("bmpiGenerateExcelTemplate", 0x42);
				_bitmapsFromReports.Add("bmpidReportProperties", 0x09);
				_bitmapsFromReports.Add("bmpidPageHeader", 0x0a);
				_bitmapsFromReports.Add("bmpidPageFooter", 0x0b);
				_bitmapsFromReports.Add("bmpidViewData", 0x0c);
				_bitmapsFromReports.Add("bmpidViewLayout", 0x0d);
				_bitmapsFromReports.Add("bmpidPreview", 0x0e);
				_bitmapsFromReports.Add("bmpidViewCode", 0x0f);
				_bitmapsFromReports.Add("bmpidExpression", 0x10);
				_bitmapsFromReports.Add("bmpidTaskPane", 0x11);
				_bitmapsFromReports.Add("bmpidTableHeader", 0x12);
				_bitmapsFromReports.Add("bmpidTableDetails", 0x13);
				_bitmapsFromReports.Add("bmpidTableFooter", 0x14);
				_bitmapsFromReports.Add("bmpiInsertGroup", 0x15);
				_bitmapsFromReports.Add("bmpiEditGroup", 0x16);
				_bitmapsFromReports.Add("bmpiDeleteGroups", 0x17);
				_bitmapsFromReports.Add("bmpiSplitCells", 0x18);
				_bitmapsFromReports.Add("bmpiAddColumnGroup", 0x19);
				_bitmapsFromReports.Add("bmpiAddRowGroup", 0x1a);
				_bitmapsFromReports.Add("bmpiSubtotal", 0x1b);
				_bitmapsFromReports.Add("bmpiAddField", 0x1c);
				_bitmapsFromReports.Add("bmpiEditField", 0x1d);
				_bitmapsFromReports.Add("bmpiDataWindow", 0x1e);
				_bitmapsFromReports.Add("bmpidBandedListHeader", 0x1f);
				_bitmapsFromReports.Add("bmpidBandedListFooter", 0x20);
				_bitmapsFromReports.Add("bmpiInsertBandedListGroup",  0x21);
				_bitmapsFromReports.Add("bmpiEditBandedListGroup",  0x22);
				_bitmapsFromReports.Add("bmpiDeleteBandedListGroup", /*bmpiDeleteBandedListGroup*/	0x23);

				// From here the values start at 0x43 (67), leaving 0x24-0x40 unused by this table.
				_bitmapsFromReports.Add("bmpidZoomIn", 0x43);
				_bitmapsFromReports.Add("bmpidZoomOut", 0x44);
				_bitmapsFromReports.Add("bmpidZoomReset", 0x45);

				_bitmapsFromReports.Add("bmpidTablixMerge", 0x45);
				_bitmapsFromReports.Add("bmpidTablixSplit", 0x46);
				_bitmapsFromReports.Add("bmpidTablixColsInsertInsideGroupLeft", 0x47);
				_bitmapsFromReports.Add("bmpidTablixColsInsertInsideGroupRight", 0x48);
				_bitmapsFromReports.Add("bmpidTablixColsInsertOutsideGroupLeft", 0x49);
				_bitmapsFromReports.Add("bmpidTablixColsInsertOutsideGroupRight", 0x4a);
				_bitmapsFromReports.Add("bmpidTablixColsInsertLeft", 0x4b);
				_bitmapsFromReports.Add("bmpidTablixColsInsertRight", 0x4c);
				_bitmapsFromReports.Add("bmpidTablixRowsInsertInsideGroupAbove", 0x4d);
				_bitmapsFromReports.Add("bmpidTablixRowsInsertInsideGroupBelow", 0x4e);
				_bitmapsFromReports.Add("bmpidTablixRowsInsertOutsideGroupAbove", 0x4f);
				_bitmapsFromReports.Add("bmpidTablixRowsInsertOutsideGroupBelow", 0x50);
				_bitmapsFromReports.Add("bmpidTablixRowsInsertAbove", 0x51);
				_bitmapsFromReports.Add("bmpidTablixRowsInsertBelow", 0x52);
				_bitmapsFromReports.Add("bmpidTablixColsDelete", 0x53);
				_bitmapsFromReports.Add("bmpidTablixRowsDelete", 0x54);
				_bitmapsFromReports.Add("bmpidTablixColGroupAddParent", 0x55);
				_bitmapsFromReports.Add("bmpidTablixColGroupAddChild", 0x56);
				_bitmapsFromReports.Add("bmpidTablixColGroupAddLeft", 0x57);
				_bitmapsFromReports.Add("bmpidTablixColGroupAddRight", 0x58);
				_bitmapsFromReports.Add("bmpidTablixRowGroupAddParent", 0x59);
				_bitmapsFromReports.Add("bmpidTablixRowGroupAddChild", 0x5a);
				_bitmapsFromReports.Add("bmpidTablixRowGroupAddAbove", 0x5b);
				_bitmapsFromReports.Add("bmpidTablixRowGroupAddBelow", 0x5c);
				_bitmapsFromReports.Add("bmpidTablixGroupEdit", 0x5d);
				_bitmapsFromReports.Add("bmpidTablixGroupDelete", 0x5e);
				_bitmapsFromReports.Add("bmpidTablixColTotalBefore", 0x5f);
				_bitmapsFromReports.Add("bmpidTablixColTotalAfter", 0x60);
				_bitmapsFromReports.Add("bmpidTablixRowTotalBefore", 0x61);
				_bitmapsFromReports.Add("bmpidTablixRowTotalAfter", 0x62);

				// The page entries end the table at 0x65 (101). Any new bitmap label needs a key
				// not used above, since a repeated key makes Hashtable.Add throw ArgumentException
				// on the first FindBitmapId call.
				_bitmapsFromReports.Add("bmpidInsertPage", 0x63);
				_bitmapsFromReports.Add("bmpidDuplicatePage", 0x64);
				_bitmapsFromReports.Add("bmpidDeletePage", 0x65);
			}
			// The stored instance itself is returned, not a copy; FindBitmapId, the caller here,
			// only reads from it.
			return _bitmapsFromReports;
		}
	}
}
