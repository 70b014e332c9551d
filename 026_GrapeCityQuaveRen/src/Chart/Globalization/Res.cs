/*
 * Maps resource keys to localized text for chart property categories, property descriptions and
 * other messages. Res holds the keys as constants, and the two attributes receive one of them and
 * resolve it through SR, which builds a single resource manager over the assembly's embedded
 * "strings" resources. The category attribute asks its base class first and only then looks up the
 * key with "Category_" in front. The description attribute puts "Description_" in front and looks
 * the key up on the first read of Description. If the resource manager cannot be created, every
 * lookup returns null.
 */
namespace GrapeCity.QuaveRen.Chart.Globalization
{
	using System;
	using System.Reflection;
	using System.ComponentModel;
	using System.Resources;
	using System.Text;
	using System.Globalization;
	/// <summary>
	/// Defines string constants to locate the localized resources.
	/// </summary>
	internal sealed class Res
	{
		// Charting
		public const string Category_Chart = "Chart";
		public const string Category_Title_TextItem = "Title_TextItem";
		public const string Category_ChartArea = "ChartArea";
		public const string Category_ChartArea_ChartBox = "ChartArea_ChartBox";
		/// <summary>
		/// Category values carry no "Category_" prefix because SRCategoryAttribute adds it only
		/// when the base lookup returns null; for example "Title_TextItem" is resolved as key
		/// "Category_Title_TextItem", while a name such as "Layout" may already be resolved by
		/// CategoryAttribute itself.
		/// </summary>
		public const string Category_Layout = "Layout";
		public const string Category_LegendItem_Marker = "LegendItem_Marker";
		public const string Category_WallRange = "WallRange";

		/// <summary>
		/// Description values carry no "Description_" prefix because SRDescriptionAttribute adds
		/// it; for example "SharpGraph_Backdrop" is looked up as key
		/// "Description_SharpGraph_Backdrop".
		/// </summary>
		public const string Description_SharpGraph_Backdrop = "SharpGraph_Backdrop";
		public const string Description_SharpGraph_Border = "SharpGraph_Border";
		public const string Description_SharpGraph_Titles = "SharpGraph_Titles";
		public const string Description_SharpGraph_Series = "SharpGraph_Series";
		public const string Description_SharpGraph_DataSource = "SharpGraph_DataSource";
		public const string Description_SharpGraph_ChartAreas = "SharpGraph_ChartAreas";
		public const string Description_SharpGraph_GridLayout = "SharpGraph_GridLayout";
		public const string Description_SharpGraph_Legends = "SharpGraph_Legends";
		public const string Description_SharpGraph_AutoRefresh = "SharpGraph_AutoRefresh";
		public const string Description_SharpGraph_UIOptions = "SharpGraph_UIOptions";
		public const string Description_SharpGraph_DeviceMode = "SharpGraph_DeviceMode";
		public const string Description_SharpGraph_ColorPalette = "SharpGraph_ColorPalette";
		
		public const string Description_Axis_TickOffset = "Axis_TickOffset";
		public const string Description_Axis_Position = "Axis_Position";
		public const string Description_Axis_SmartLabels = "Axis_SmartLabels";
		public const string Description_Axis_Arrow = "Axis_Arrow";
		public const string Description_Axis_AxisType = "Axis_AxisType";
		public const string Description_Axis_Min = "Axis_Min";
		public const string Description_Axis_Max = "Axis_Max";
		public const string Description_Axis_Title = "Axis_Title";
		public const string Description_Axis_TitleFont = "Axis_TitleFont";
		public const string Description_Axis_MajorTick = "Axis_MajorTick";
		public const string Description_Axis_MinorTick = "Axis_MinorTick";
		public const string Description_Axis_Line = "Axis_Line";
		public const string Description_Axis_LabelFont = "Axis_LabelFont";
		public const string Description_Axis_LabelsGap = "Axis_LabelsGap";
		public const string Description_Axis_LabelFormat = "Axis_LabelFormat";
		public const string Description_Axis_Labels = "Axis_Labels";
		public const string Description_Axis_LabelsInside = "Axis_LabelsInside";
		public const string Description_Axis_LabelsAtBottom = "Axis_LabelsAtBottom";
		public const string Description_Axis_LabelsVisible = "Axis_LabelsVisible";
		public const string Description_Axis_Scale = "Axis_Scale";
		public const string Description_Axis_DisplayScale = "Axis_DisplayScale";
		public const string Description_Axis_Visible = "Axis_Visible";
		public const string Description_Axis_StaggerLabels = "Axis_StaggerLabels";
		public const string Description_Axis_Scroll = "Axis_Scroll";

		/// <summary>
		/// The resource key is built from the constant's value, not its field name, so this field
		/// resolves to "Description_AxisScroll_ScrollPosition"; renaming a value here requires the
		/// matching entry in the resources to change with it.
		/// </summary>
		public const string Description_AxisScroll_Position = "AxisScroll_ScrollPosition";
		public const string Description_AxisScroll_Length = "AxisScroll_ScrollLength";
		public const string Description_AxisScroll_StepSize = "AxisScroll_ScrollStepSize";
		public const string Description_AxisScroll_Visible = "AxisScroll_Visible";
		public const string Description_AxisScroll_Enabled = "AxisScroll_Enabled";
		public const string Description_AxisScroll_BackColor = "AxisScroll_BackColor";
		public const string Description_AxisScroll_ButtonColor = "AxisScroll_ButtonColor";
		public const string Description_AxisScroll_OutlineColor = "AxisScroll_OutlineColor";
		public const string Description_AxisScroll_Width = "AxisScroll_Width";

		public const string Description_Border_Line = "Border_Line";
		public const string Description_Border_ShadowWeight = "Border_ShadowWeight";
		public const string Description_Border_ShadowColor = "Border_ShadowColor";

		/// <summary>
		/// Here too the field name and the value differ: the key looked up is
		/// "Description_Series_Line".
		/// </summary>
		public const string Description_SharpGraph_SeriesLine = "Series_Line";
		public const string Description_ChartArea_Backdrop = "ChartArea_Backdrop";
		public const string Description_ChartArea_Border = "ChartArea_Border";
		public const string Description_ChartArea_Padding = "ChartArea_Padding";
		public const string Description_ChartArea_ZDepthRatio = "ChartArea_ZDepthRatio";
		
		public const string Description_ChartArea_WallXZ = "ChartArea_WallXZ";
		public const string Description_ChartArea_WallXY = "ChartArea_WallXY";
		public const string Description_ChartArea_WallYZ = "ChartArea_WallYZ";
		
		public const string Description_ChartArea_Projection = "ChartArea_Projection";
		public const string Description_ChartArea_Light = "ChartArea_Light";
		public const string Description_ChartArea_Axes = "ChartArea_Axes";

		public const string Description_ChartArea_SwapAxesDirection = "ChartArea_SwapAxesDirection";
		public const string Description_ChartArea_WallRanges = "ChartArea_WallRanges";
		public const string Description_ChartArea_SeriesLine = "ChartArea_SeriesLine";

		public const string Description_DataPoint_Properties = "DataPoint_Properties";
		public const string Description_DataPoint_IsEmpty = "DataPoint_IsEmpty";
		public const string Description_DataPoint_XValue = "DataPoint_XValue";
		public const string Description_DataPoint_YValues = "DataPoint_YValues";
		public const string Description_DataPoint_DisplayInLegend = "DataPoint_DisplayInLegend";
		public const string Description_DataPoint_LegendText = "DataPoint_LegendText";

		public const string Description_FontInfo_Color = "FontInfo_Color";
		public const string Description_FontInfo_Angle = "FontInfo_Angle";
		public const string Description_FontInfo_Font = "FontInfo_Font";

		public const string Description_GridLayout_Columns = "GridLayout_Columns";
		public const string Description_GridLayout_Rows = "GridLayout_Rows";

		public const string Description_Item_AntiAliasMode = "Item_AntiAliasMode";
		public const string Description_Item_Name = "Item_Name";
		public const string Description_Item_ContextMenu = "Item_ContextMenu";

		public const string Description_Label_Border = "Label_Border";
		public const string Description_Label_Backdrop = "Label_Backdrop";
		public const string Description_Label_Font = "Label_Font";
		public const string Description_Label_Format = "Label_Format";
		public const string Description_Label_Alignment = "Label_Alignment";

		public const string Description_Legend_Backdrop = "Legend_Backdrop";
		public const string Description_Legend_Border = "Legend_Border";
		public const string Description_Legend_Visible = "Legend_Visible";
		public const string Description_Legend_Header = "Legend_Header";
		public const string Description_Legend_Footer = "Legend_Footer";
		public const string Description_Legend_LabelsFont = "Legend_LabelsFont";
		public const string Description_Legend_LegendItems = "Legend_LegendItems";
		public const string Description_Legend_Alignment = "Legend_Alignment";
		public const string Description_Legend_MarginX = "Legend_MarginX";
		public const string Description_Legend_MarginY = "Legend_MarginY";
		public const string Description_Legend_DockInsideArea = "Legend_DockInsideArea";
		public const string Description_Legend_DockArea = "Legend_DockArea";
		public const string Description_Legend_GridLayout = "Legend_GridLayout";

		public const string Description_LegendItem_Text = "LegendItem_Text";
		public const string Description_LegendItem_Style = "LegendItem_Style";
		public const string Description_LegendItem_Line = "LegendItem_Line";
		public const string Description_LegendItem_Backdrop = "LegendItem_Backdrop";
		public const string Description_LegendItem_Border = "LegendItem_Border";
		public const string Description_LegendItem_Marker = "LegendItem_Marker";

		public const string Description_Light_Type = "Light_Type";
		public const string Description_Light_Source = "Light_Source";
		public const string Description_Light_DirectionalRatio = "Light_DirectionalRatio";

		public const string Description_Marker_Size = "Marker_Size";
		public const string Description_Marker_Style = "Marker_Style";
		public const string Description_Marker_Backdrop = "Marker_Backdrop";
		public const string Description_Marker_Line = "Marker_Line";
		public const string Description_Marker_Label = "Marker_Label";
		public const string Description_Marker_LabelDistanceFactor = "Marker_LabelDistanceFactor";

		public const string Description_Wall_Width = "Wall_Width";
		public const string Description_Wall_Backdrop = "Wall_Backdrop";
		public const string Description_Wall_Visible = "Wall_Visible";

		public const string Description_Projection_Type = "Projection_Type";
		public const string Description_Projection_DX = "Projection_DX";
		public const string Description_Projection_DY = "Projection_DY";
		public const string Description_Projection_HorizontalRotation = "Projection_HorizontalRotation";
		public const string Description_Projection_VerticalRotation = "Projection_VerticalRotation";

		public const string Description_Series_ValueMemberX = "Series_ValueMemberX";
		public const string Description_Series_ValueMembersY = "Series_ValueMembersY";
		public const string Description_Series_Type = "Series_Type";
		public const string Description_Series_AxisX = "Series_AxisX";
		public const string Description_Series_AxisY = "Series_AxisY";
		public const string Description_Series_ZOrder = "Series_ZOrder";
		public const string Description_Series_Visible = "Series_Visible";
		public const string Description_Series_ChartArea = "Series_ChartArea";
		public const string Description_Series_Legend = "Series_Legend";
		public const string Description_Series_Properties = "Series_Properties";
		public const string Description_Series_Points = "Series_Points";
		public const string Description_Series_Annotations = "Series_Annotations";
		public const string Description_Series_ColorPalette = "Series_ColorPalette";
		public const string Description_Series_DisplayInLegend = "Series_DisplayInLegend";
		public const string Description_Series_LegendText = "Series_LegendText";
		public const string Description_Series_Name = "Series_Name";
		public const string Description_Series_LegendItemsMode = "Series_LegendItemsMode";

		public const string Description_Tick_Line = "Tick_Line";
		public const string Description_Tick_GridLine = "Tick_GridLine";
		public const string Description_Tick_Step = "Tick_Step";
		public const string Description_Tick_Length = "Tick_Length";
		public const string Description_Tick_Visible = "Tick_Visible";

		public const string Description_Title_Text = "Title_Text";
		public const string Description_Title_Backdrop = "Title_Backdrop";
		public const string Description_Title_Visible = "Title_Visible";
		public const string Description_Title_Docking = "Title_Docking";
		public const string Description_Title_DockArea = "Title_DockArea";
		public const string Description_Title_Border = "Title_Border";
		public const string Description_Title_Font = "Title_Font";
		public const string Description_Title_Alignment = "Title_Alignment";
		public const string Description_Title_Name = "Title_Name";

		public const string Description_WallRange_AdjacentAxes = "WallRange_AdjacentAxes";
		public const string Description_WallRange_PrimaryAxis = "WallRange_PrimaryAxis";
		public const string Description_WallRange_DrawOnTopOfGridLines = "WallRange_DrawOnTopOfGridLines";
		public const string Description_WallRange_StartValue = "WallRange_StartValue";
		public const string Description_WallRange_EndValue = "WallRange_EndValue";
		public const string Description_WallRange_Backdrop = "WallRange_Backdrop";
		public const string Description_WallRange_Visible = "WallRange_Visible";
		public const string Description_WallRange_Border = "WallRange_Border";
		
		public const string String_NoChartAreas = "String_NoChartAreas";

		public const string ContextMenu_Customize = "ContextMenu_Customize";

		//
		// Designer
		//

		public const string LocalizedClassNameTemplate = "Class.Name.{0}";

		public const string Designer_Verb_Load = "Designer_Verb_Load";
		public const string Designer_Verb_SaveAs = "Designer_Verb_SaveAs";
		public const string Designer_Verb_ChartDesigner = "Designer_Verb_ChartDesigner";
		public const string Designer_Verb_Wizard = "Designer_Verb_Wizard";
		public const string Designer_Verb_RefreshData = "Designer_Verb_RefreshData";
		public const string Designer_Verb_Clear = "Designer_Verb_Clear";

		public const string Exception_Argument_InvalidRange = "Exception_Argument_InvalidRange";
		public const string Exception_Argument_InvalidValueNegative = "Exception_Argument_InvalidValueNegative";
		public const string Exception_Argument_InvalidAxisScaleValue = "Exception_Argument_InvalidAxisScaleValue";

		public const string Exception_GridLayout_MaxCount = "Exception_GridLayout_MaxCount";
		
		public const string Exception_Argument_NotNullString = "Exception_Argument_NotNullString";
		
		public const string Exception_Requires_Axis_Category = "Exception_Requires_Axis_Category";
		public const string Exception_Requires_Axis_Numerical = "Exception_Requires_Axis_Numerical";
		public const string Exception_Invalid_ValueMember = "Exception_Invalid_ValueMember";
		public const string Exception_Invalid_Format = "Exception_Invalid_Format";
		public const string Exception_NonUniqueName = "Exception_NonUniqueName";

		public const string Exception_CantRemoveStandardAxis = "Exception_CantRemoveStandardAxis";
		public const string Exception_CantSetStandardAxis = "Exception_CantSetStandardAxis";
		public const string Exception_CantInsertStandardAxis = "Exception_CantInsertStandardAxis";

		public const string Exception_InvalidStyleName = "Exception_InvalidStyleName";

		public const string StyleEditor_Item_New = "StyleEditor_Item_New";
		public const string StyleEditor_Item_Edit = "StyleEditor_Item_Edit";

		public const string StyleEditorControl_Save_Style_Caption = "StyleEditorControl_Save_Style_Caption";
		public const string StyleEditorControl_Style_Override_Confirmation = "StyleEditorControl_Style_Override_Confirmation";
		public const string Description_Upswing_Line = "Description_Upswing_Line";
		public const string Description_Downswing_Line = "Description_Downswing_Line";

		/// <summary>
		/// The class only groups constants, and the private constructor keeps it from being
		/// instantiated.
		/// </summary>
		private Res() {}
	}

	/// <summary>
	/// The CategoryAttribute to use for a property or event.  The category
	///   will be Localized.
	/// </summary>
	[System.AttributeUsage(AttributeTargets.All)]internal sealed class SRCategoryAttribute : CategoryAttribute
	{

		/// <summary>
		///  Constructor to supply the CategoryAttribute with the category name it
		///  represents.  
		///  NOTE: the string must match a Const from Res.
		/// <seealso cref="Res"/>
		/// </summary>
		public SRCategoryAttribute(string category) : base(category) {}

		
		/// <summary>
		/// Retrieves the localized category string for the category name this attribute
		/// represents.  If the base lookup finds nothing, the "Category_" prefixed
		/// resource string is used.
		/// </summary>
		protected override string GetLocalizedString(string value)
		{
			// CategoryAttribute calls this once when its Category is first read; if both lookups
			// return null, the attribute keeps the unprefixed name it was constructed with as its
			// category text.
			string s = base.GetLocalizedString(value);
			if (s == null) {
				// SR.GetString returns null when the loader could not be created, so a failed load
				// falls back to the raw category name rather than throwing.
				s = SR.GetString("Category_" + value);
			}
			return s;
		}

	}

	/// <summary>
	/// 
	/// The DescriptionAttribute to use for a property or event. The type description will be localized.  
	/// 
	/// We provide this so that VS.NET's PropertyGrid help mechanism can find the description string.
	///   
	/// </summary>
	[System.AttributeUsage(AttributeTargets.All)]internal class SRDescriptionAttribute : DescriptionAttribute
	{
		/// <summary>
		/// Guards against repeated prefixing: after the first read DescriptionValue holds the
		/// localized text, and prefixing that text again would look up a key that does not exist.
		/// </summary>
		private bool replaced;

		/// <summary>
		///  Constructor to supply the DescriptionAttribute with the category name it
		///  represents.  
		///  NOTE: the String itself must match a Const from Res.
		/// <seealso cref="Res"/>
		/// </summary>
		public SRDescriptionAttribute(string description) : base(description) {
			replaced = false;
		}

		public override string Description {
			get {
				if (!replaced) {
					replaced = true;
					// Whatever SR.GetString returns, including null for a missing key or a failed
					// loader, replaces the raw key, so a missing resource does not leave the bare
					// key as the description; the flag is set first, so a lookup that throws is
					// not repeated on later reads.
					DescriptionValue = SR.GetString("Description_" + base.Description);
				}
				return base.Description;
			}
		}

	}

	/// <summary>
	/// Loads and manages the localized strings.
	/// </summary>
	[Obfuscation(Exclude=true, Feature="renaming")]internal sealed class SR
	{
		/// <summary>
		/// Shared instance created on first use by GetLoader; it stays null if construction threw.
		/// </summary>
		private static SR loader;
		private ResourceManager resources;

		private SR() 
		{
			// The base name comes from the runtime namespace of SR plus ".strings", so moving SR
			// to another namespace changes which embedded resource is searched; the resources are
			// read from the assembly that defines SR.
			string name = GetType().Namespace;
			resources = new GrapeCity.QuaveRen.Chart.Tools.EmbeddedResourceManager(
				name + ".strings", GetType().Module.Assembly);
		}

		private static SR GetLoader()
		{
			// The first null check avoids taking the lock once the loader exists, and the second
			// check inside the lock stops two threads that both saw null from creating two
			// instances.
			if (loader == null) 
			{
				lock (typeof(SR)) 
				{
					// Any exception from building the resource manager is swallowed, leaving
					// loader null; GetLoader then returns null, every GetString overload returns
					// null, and the next call tries the construction again.
					try
					{
						if (loader == null) 
						{
							loader = new SR();
						}
					}
					catch (Exception)
					{
					}
				}
			}
			return loader;
		}

		/// <summary>
		/// Each property's own name is the resource key through nameof, so renaming the property
		/// also changes the key it reads.
		/// </summary>
		internal static string Exception_CantCallMouseHandlingProperty => GetString(nameof(Exception_CantCallMouseHandlingProperty));

		internal static string Exception_CantCallBackdropEffectsProperty => GetString(nameof(Exception_CantCallBackdropEffectsProperty));

		public static string GetString(string name, params object[] args) 
		{
			// The null culture is passed to the resource manager, which then chooses the culture
			// itself; this binds to the CultureInfo overload because that overload matches without
			// expanding params.
			return GetString(null, name, args);
		}

		public static string GetString(CultureInfo culture, string name, params object[] args) 
		{
			// Each overload goes through GetLoader, so the first lookup of any kind pays the cost
			// of creating the resource manager.
			SR sys = GetLoader();
			if (sys == null)
			{
				return null;
			}
			string res = sys.resources.GetString(name, culture);
			// Formatting happens only when at least one argument is given; with no arguments the
			// resource text is returned unchanged, braces included. For example, a resource "{0}
			// is out of {1}" with args 5 and "range" yields "5 is out of range". If the key is
			// missing, res is null and string.Format throws ArgumentNullException.
			if (args != null && args.Length > 0) 
			{
				return string.Format(res, args);
			}
			else 
			{
				return res;
			}
		}

		/// <summary>
		/// A call with a single string argument binds here rather than to the params overload, so
		/// it never reaches string.Format.
		/// </summary>
		public static string GetString(string name) 
		{
			return GetString(null, name);
		}

		/// <summary>
		/// Returns the raw resource text with no formatting; it returns null if the loader is
		/// unavailable or, for a standard ResourceManager, if the key is missing.
		/// </summary>
		public static string GetString(CultureInfo culture, string name) 
		{
			SR sys = GetLoader();
			if (sys == null)
			{
				return null;
			}
			return sys.resources.GetString(name, culture);
		}
	}
}
