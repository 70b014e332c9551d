/*
 * Reads and writes theme trees as XML and repairs them after loading. A static table, filled once,
 * maps each theme item or value type to its XML element name and a factory that creates it during
 * reads. After loading, ResolveReferences runs several steps in order. Documents older than the
 * background conversion version have their loose background properties collected before references
 * resolve and folded into single background values afterwards. The tree is then merged with the
 * shared template, and the ribbon and input conversion tables are applied to older documents.
 * CreateTemplate builds that template from embedded XML resources.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Xml.XPath;
using GrapeCity.Internal.GrapeCity;
using C1.Framework;
using C1.Util.Licensing;

namespace C1.Win.Themes.Serialization
{
	/// <summary>
	/// Derives from Serializer and overrides its hooks for document version checks, reference
	/// paths, type lookup and post-load reference resolution. The attribute hides the class from
	/// editor member lists.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
	internal class ThemeSerializer : Serializer
	{
		/// <summary>
		/// Shared by every instance. The TypeInfoTable override and DefaultTypeInfoTable both
		/// return this same object, so a registration made here applies to every serializer.
		/// </summary>
		protected static readonly TypeInfoTable s_TypeInfoTable;

		/// <summary>
		/// Stays null until RibbonConversionTable is first read, so a theme that never needs ribbon
		/// conversion never loads the table.
		/// </summary>
		static global::ConvertionTable s_RibbonTable = null;
		/// <summary>
		/// Stays null until InputConversionTable is first read, in the same way as the ribbon
		/// table.
		/// </summary>
		static global::ConvertionTable s_InputTable = null;
		/// <summary>
		/// Prefix searched for inside manifest resource names to find the base template file, which
		/// CreateTemplate writes before all other template resources.
		/// </summary>
		const string c_ThemeTemplateCore = "ThemeTemplate.Core";

		/// <summary>
		/// Runs once, before the first use of the class, so the table is complete before any
		/// document is read or written.
		/// </summary>
		static ThemeSerializer()
		{
			s_TypeInfoTable = new TypeInfoTable();
			// Each call pairs a type with the XML element name used for it and a delegate that
			// creates an empty instance of it while reading.
			s_TypeInfoTable.Register(typeof(ThemeItem), "Node", delegate() { return new ThemeItem(); });
			s_TypeInfoTable.Register(typeof(FontProp), "Font", delegate() { return new FontProp(); });
			s_TypeInfoTable.Register(typeof(StylePropBag), "Style", delegate() { return new StylePropBag(); });
			s_TypeInfoTable.Register(typeof(BaseThemePropertiesPropBag), "BaseThemeProperties", delegate() { return new BaseThemePropertiesPropBag(); });
			s_TypeInfoTable.Register(typeof(ProductPropBag), "ProductNode", delegate() { return new ProductPropBag(); });
			s_TypeInfoTable.Register(typeof(IntProp), "Int", delegate() { return new IntProp(); });
			s_TypeInfoTable.Register(typeof(DoubleProp), "Double", delegate() { return new DoubleProp(); });
			s_TypeInfoTable.Register(typeof(ColorProp), "Color", delegate() { return new ColorProp(); });
			s_TypeInfoTable.Register(typeof(BoolProp), "Bool", delegate() { return new BoolProp(); });
			s_TypeInfoTable.Register(typeof(StringProp), "String", delegate() { return new StringProp(); });
			s_TypeInfoTable.Register(typeof(ImageProp), "Image", delegate() { return new ImageProp(); });
			// typeof(EnumProp<>) is an open generic type definition and cannot be instantiated
			// without a type argument, so null is passed where the other entries pass a factory.
			s_TypeInfoTable.Register(typeof(EnumProp<>), "Enum", null);
			s_TypeInfoTable.Register(typeof(GradientCenterProp), "GradientCenter", delegate() { return new GradientCenterProp(); });
			s_TypeInfoTable.Register(typeof(ThicknessProp), "Thickness", delegate() { return new ThicknessProp(); });
			s_TypeInfoTable.Register(typeof(FontSizeProp), "FontSize", delegate() { return new FontSizeProp(); });
			s_TypeInfoTable.Register(typeof(FontNameProp), "FontName", delegate() { return new FontNameProp(); });
			s_TypeInfoTable.Register(typeof(BackgroundProp), "Background", delegate() { return new BackgroundProp(); });
			s_TypeInfoTable.Register(typeof(ThemeImage), "ThemeImage", delegate() { return new ThemeImage(); });
			s_TypeInfoTable.Register(typeof(RectangleProp), "Rectangle", delegate() { return new RectangleProp(); });
			s_TypeInfoTable.Register(typeof(ThemeBlendItem), "BlendItem", delegate() { return new ThemeBlendItem(); });
			s_TypeInfoTable.Register(typeof(ThemeBlend), "ThemeBlend", delegate() { return new ThemeBlend(); });
			s_TypeInfoTable.Register(typeof(BlendProp), "Blend", delegate() { return new BlendProp(); });
			s_TypeInfoTable.Register(typeof(ThemeColorBlendItem), "ColorBlendItem", delegate() { return new ThemeColorBlendItem(); });
			s_TypeInfoTable.Register(typeof(ThemeColorBlend), "ThemeColorBlend", delegate() { return new ThemeColorBlend(); });
			s_TypeInfoTable.Register(typeof(ColorBlendProp), "ColorBlend", delegate() { return new ColorBlendProp(); });
			s_TypeInfoTable.Register(typeof(StateElementStylePropBag), "StateElementStyle", delegate() { return new StateElementStylePropBag(); });
			s_TypeInfoTable.Register(typeof(TextBoxElementStylePropBag), "TextBoxElementStyle", delegate() { return new TextBoxElementStylePropBag(); });
			s_TypeInfoTable.Register(typeof(TextElementStylePropBag), "TextElementStyle", delegate() { return new TextElementStylePropBag(); });
			s_TypeInfoTable.Register(typeof(ClickableElementStylePropBag), "ClickableElementStyle", delegate() { return new ClickableElementStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1IconProp), "C1Icon", delegate() { return new C1IconProp(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Command.C1TrueDBGridStylePropBag), "C1TrueDBGridStyle", delegate() { return new C1.Win.C1Command.C1TrueDBGridStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Command.C1TrueDBGridBordersPropBag), "C1TrueDBGridBorders", delegate() { return new C1.Win.C1Command.C1TrueDBGridBordersPropBag(); });
			s_TypeInfoTable.Register(typeof(C1FrameworkStylePropBag), "C1FrameworkStyle", delegate() { return new C1FrameworkStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1FrameworkStateStylePropBag), "C1FrameworkStateStyle", delegate() { return new C1FrameworkStateStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1FrameworkBorderPropBag), "C1FrameworkBorder", delegate() { return new C1FrameworkBorderPropBag(); });
			s_TypeInfoTable.Register(typeof(C1FrameworkCornersPropBag), "C1FrameworkCorners", delegate() { return new C1FrameworkCornersPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1FlexGrid.C1FlexGridStylePropBag), "C1FlexGridStyle", delegate() { return new C1.Win.C1FlexGrid.C1FlexGridStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1GanttViewBarStylePropBag), "C1GanttViewBarStyle", delegate() { return new C1GanttViewBarStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1TreeView.C1TreeViewStylesPropBag), "C1TreeViewStyles", delegate() { return new C1.Win.C1TreeView.C1TreeViewStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1TreeView.C1TreeViewColumnHeaderStylePropBag), "C1TreeViewColumnHeaderStyle", delegate() { return new C1.Win.C1TreeView.C1TreeViewColumnHeaderStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1TreeView.C1TreeViewNodeCellStylePropBag), "C1TreeViewNodeCellStyle", delegate() { return new C1.Win.C1TreeView.C1TreeViewNodeCellStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.DropDownCalendarStylesPropBag), "DropDownCalendarStyles", delegate() { return new C1.Win.C1Input.DropDownCalendarStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1CalendarViewStylesPropBag), "C1CalendarViewStyles", delegate() { return new C1.Win.C1Input.C1CalendarViewStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1CalendarViewCommonStylesPropBag), "C1CalendarViewCommonStyles", delegate() { return new C1.Win.C1Input.C1CalendarViewCommonStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1CalendarViewDayStylesPropBag), "C1CalendarViewDayStyles", delegate() { return new C1.Win.C1Input.C1CalendarViewDayStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1CalendarViewDaysStylesPropBag), "C1CalendarViewDaysStyles", delegate() { return new C1.Win.C1Input.C1CalendarViewDaysStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1CalendarViewNavigationButtonsStylesPropBag), "C1CalendarViewNavigationButtonsStyles", delegate() { return new C1.Win.C1Input.C1CalendarViewNavigationButtonsStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1CalendarViewArrowStylesPropBag), "C1CalendarViewArrowStyles", delegate() { return new C1.Win.C1Input.C1CalendarViewArrowStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1CalendarViewBaseArrowStylesPropBag), "C1CalendarViewBaseArrowStyles", delegate() { return new C1.Win.C1Input.C1CalendarViewBaseArrowStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1CalendarViewTitlesStylesPropBag), "C1CalendarViewTitlesStyles", delegate() { return new C1.Win.C1Input.C1CalendarViewTitlesStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1CalendarViewMonthTitleStylesPropBag), "C1CalendarViewMonthTitleStyles", delegate() { return new C1.Win.C1Input.C1CalendarViewMonthTitleStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1CalendarViewBaseTitleStylesPropBag), "C1CalendarViewBaseTitleStyles", delegate() { return new C1.Win.C1Input.C1CalendarViewBaseTitleStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorPanelStylesPropBag), "C1ExpressionEditorPanelStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorPanelStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorOperandsStylesPropBag), "C1ExpressionEditorOperandsStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorOperandsStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorDescriptionsStylesPropBag), "C1ExpressionEditorDescriptionsStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorDescriptionsStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorBaseTextStylesPropBag), "C1ExpressionEditorBaseTextStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorBaseTextStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorButtonPanelStylesPropBag), "C1ExpressionEditorButtonPanelStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorButtonPanelStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorImageButtonStylesPropBag), "C1ExpressionEditorImageButtonStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorImageButtonStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorBaseStylesPropBag), "C1ExpressionEditorBaseStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorBaseStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorItemsOperandsStylesPropBag), "C1ExpressionEditorItemsOperandsStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorItemsOperandsStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorBaseScrollStylesPropBag), "C1ExpressionEditorBaseScrollStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorBaseScrollStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorScrollThumbStylesPropBag), "C1ExpressionEditorScrollThumbStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorScrollThumbStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorScrollButtonsStateStylesPropBag), "C1ExpressionEditorScrollButtonsStateStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorScrollButtonsStateStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorScrollButtonsStylesPropBag), "C1ExpressionEditorScrollButtonsStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorScrollButtonsStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorScrollBarStylesPropBag), "C1ExpressionEditorScrollBarStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorScrollBarStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorBaseItemStylesPropBag), "C1ExpressionEditorBaseItemStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorBaseItemStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorPopupItemStylesPropBag), "C1ExpressionEditorPopupItemStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorPopupItemStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorStylesPropBag), "C1ExpressionEditorStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorSyntaxStylesPropBag), "C1ExpressionEditorSyntaxStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorSyntaxStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorPopupStylesPropBag), "C1ExpressionEditorPopupStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorPopupStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1ExpressionEditorSyntaxTextStylesPropBag), "C1ExpressionEditorSyntaxTextStyles", delegate() { return new C1.Win.C1Input.C1ExpressionEditorSyntaxTextStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1MultiSelectDropDownButtonStylesPropBag), "C1MultiSelectDropDownButtonStyles", delegate() { return new C1.Win.C1Input.C1MultiSelectDropDownButtonStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1CheckListNodeStylesPropBag), "C1CheckListNodeStyles", delegate() { return new C1.Win.C1Input.C1CheckListNodeStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1TagEditorCommonStylesPropBag), "C1TagEditorCommonStyle", delegate() { return new C1.Win.C1Input.C1TagEditorCommonStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1TagEditorTagStylesPropBag), "C1TagEditorTagStyle", delegate() { return new C1.Win.C1Input.C1TagEditorTagStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1TagEditorRemoveButtonStylesPropBag), "C1TagEditorRemoveButtonStyle", delegate() { return new C1.Win.C1Input.C1TagEditorRemoveButtonStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1MultiSelectBaseContentStylesPropBag), "C1MultiSelectBaseContentStyle", delegate() { return new C1.Win.C1Input.C1MultiSelectBaseContentStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1MultiSelectBasePropStylesPropBag), "C1MultiSelectBasePropStyle", delegate() { return new C1.Win.C1Input.C1MultiSelectBasePropStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1FlexGrid.C1FlexGridGroupPanelCommonStylesPropBag), "C1FlexGridGroupPanelCommonStyle", delegate() { return new C1.Win.C1FlexGrid.C1FlexGridGroupPanelCommonStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1FlexGrid.C1FlexGridGroupPanelGroupStylesPropBag), "C1FlexGridGroupPanelGroupStyle", delegate() { return new C1.Win.C1FlexGrid.C1FlexGridGroupPanelGroupStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1FlexGrid.C1FlexGridGroupPanelClearButtonStylesPropBag), "C1FlexGridGroupPanelClearButtonStyle", delegate() { return new C1.Win.C1FlexGrid.C1FlexGridGroupPanelClearButtonStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1FlexGrid.C1FlexGridGroupPanelBaseContentStylesPropBag), "C1FlexGridGroupPanelBaseContentStyle", delegate() { return new C1.Win.C1FlexGrid.C1FlexGridGroupPanelBaseContentStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1FlexGrid.C1FlexGridGroupPanelBasePropStylesPropBag), "C1FlexGridGroupPanelBasePropStyle", delegate() { return new C1.Win.C1FlexGrid.C1FlexGridGroupPanelBasePropStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DashboardStylesPropBag), "C1DashboardStyles", delegate() { return new C1.Win.C1DataFilter.C1DashboardStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DashboardCueStylePropBag), "C1DashboardCueStyle", delegate() { return new C1.Win.C1DataFilter.C1DashboardCueStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DashboardCuesStylePropBag), "C1DashboardCuesStyle", delegate() { return new C1.Win.C1DataFilter.C1DashboardCuesStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DashboardCommonStylePropBag), "C1DashboardCommonStyle", delegate() { return new C1.Win.C1DataFilter.C1DashboardCommonStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DashboardItemContainerStylePropBag), "C1DashboardItemContainerStyle", delegate() { return new C1.Win.C1DataFilter.C1DashboardItemContainerStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DashboardBaseItemContainerStylePropBag), "C1DashboardBaseItemContainerStyle", delegate() { return new C1.Win.C1DataFilter.C1DashboardBaseItemContainerStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DashboardContainerHeaderStylePropBag), "C1DashboardContainerHeaderStyle", delegate() { return new C1.Win.C1DataFilter.C1DashboardContainerHeaderStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DashboardContainerHeaderIconStylePropBag), "C1DashboardContainerHeaderIconStyle", delegate() { return new C1.Win.C1DataFilter.C1DashboardContainerHeaderIconStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DashboardBaseContainerHeaderStylePropBag), "C1DashboardBaseContainerHeaderStyle", delegate() { return new C1.Win.C1DataFilter.C1DashboardBaseContainerHeaderStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DashboardBaseContainerHeaderIconStylePropBag), "C1DashboardBaseContainerHeaderIconStyle", delegate() { return new C1.Win.C1DataFilter.C1DashboardBaseContainerHeaderIconStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DataFilterStylesPropBag), "C1DataFilterStyles", delegate() { return new C1.Win.C1DataFilter.C1DataFilterStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DataFilterCaptionStylePropBag), "C1DataFilterCaptionStyle", delegate() { return new C1.Win.C1DataFilter.C1DataFilterCaptionStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DataFilterCaptionGlyphStylePropBag), "C1DataFilterCaptionGlyphStyle", delegate() { return new C1.Win.C1DataFilter.C1DataFilterCaptionGlyphStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DataFilterClearGlyphStylePropBag), "C1DataFilterClearGlyphStyle", delegate() { return new C1.Win.C1DataFilter.C1DataFilterClearGlyphStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DataFilterCheckBoxStylePropBag), "C1DataFilterCheckBoxStyle", delegate() { return new C1.Win.C1DataFilter.C1DataFilterCheckBoxStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DataFilterCheckBoxGlyphStylePropBag), "C1DataFilterCheckBoxGlyphStyle", delegate() { return new C1.Win.C1DataFilter.C1DataFilterCheckBoxGlyphStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DataFilterButtonStylePropBag), "C1DataFilterButtonStyle", delegate() { return new C1.Win.C1DataFilter.C1DataFilterButtonStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DataFilterEditorStylePropBag), "C1DataFilterEditorStyle", delegate() { return new C1.Win.C1DataFilter.C1DataFilterEditorStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DataFilterTextStylePropBag), "C1DataFilterTextStyle", delegate() { return new C1.Win.C1DataFilter.C1DataFilterTextStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DataFilterElementStylePropBag), "C1DataFilterElementStyle", delegate() { return new C1.Win.C1DataFilter.C1DataFilterElementStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DataFilterItemStylePropBag), "C1DataFilterItemStyle", delegate() { return new C1.Win.C1DataFilter.C1DataFilterItemStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DataFilterSubItemStylePropBag), "C1DataFilterSubItemStyle", delegate() { return new C1.Win.C1DataFilter.C1DataFilterSubItemStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DataFilterScrollBarStylePropBag), "C1DataFilterScrollBarStyle", delegate() { return new C1.Win.C1DataFilter.C1DataFilterScrollBarStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DataFilterScrollButtonsStylePropBag), "C1DataFilterScrollButtonsStyle", delegate() { return new C1.Win.C1DataFilter.C1DataFilterScrollButtonsStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DataFilterScrollButtonsStateStylePropBag), "C1DataFilterScrollButtonsStateStyle", delegate() { return new C1.Win.C1DataFilter.C1DataFilterScrollButtonsStateStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DataFilterScrollThumbStylePropBag), "C1DataFilterScrollThumbStyle", delegate() { return new C1.Win.C1DataFilter.C1DataFilterScrollThumbStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DataFilterBaseScrollStylePropBag), "C1DataFilterBaseScrollStyle", delegate() { return new C1.Win.C1DataFilter.C1DataFilterBaseScrollStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1DataFilterRangeSliderStylePropBag), "C1DataFilterRangeSliderStyle", delegate() { return new C1.Win.C1DataFilter.C1DataFilterRangeSliderStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1FilterEditorStylesPropBag), "C1FilterEditorStyles", delegate() { return new C1.Win.C1DataFilter.C1FilterEditorStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1FilterEditorCommonStylePropBag), "C1FilterEditorCommonStyle", delegate() { return new C1.Win.C1DataFilter.C1FilterEditorCommonStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1FilterEditorCombinationNodeStylePropBag), "C1FilterEditorCombinationNodeStyle", delegate() { return new C1.Win.C1DataFilter.C1FilterEditorCombinationNodeStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1FilterEditorOperationNodeStylePropBag), "C1FilterEditorOperationNodeStyle", delegate() { return new C1.Win.C1DataFilter.C1FilterEditorOperationNodeStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1FilterEditorTextStylePropBag), "C1FilterEditorTextStyle", delegate() { return new C1.Win.C1DataFilter.C1FilterEditorTextStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1FilterEditorTextBoxStylePropBag), "C1FilterEditorTextBoxStyle", delegate() { return new C1.Win.C1DataFilter.C1FilterEditorTextBoxStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1FilterEditorDropDownListStylePropBag), "C1FilterEditorDropDownListStyle", delegate() { return new C1.Win.C1DataFilter.C1FilterEditorDropDownListStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1FilterEditorDropDownItemStylePropBag), "C1FilterEditorDropDownItemStyle", delegate() { return new C1.Win.C1DataFilter.C1FilterEditorDropDownItemStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1FilterEditorNodeStylePropBag), "C1FilterEditorNodeStyle", delegate() { return new C1.Win.C1DataFilter.C1FilterEditorNodeStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1FilterEditorItemStylePropBag), "C1FilterEditorItemStyle", delegate() { return new C1.Win.C1DataFilter.C1FilterEditorItemStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1DataFilter.C1FilterEditorDropDownStylePropBag), "C1FilterEditorDropDownStyle", delegate() { return new C1.Win.C1DataFilter.C1FilterEditorDropDownStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1BulletGraph.C1BulletGraphStylePropBag), "C1BulletGraphStyle", delegate() { return new C1.Win.C1BulletGraph.C1BulletGraphStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1BulletGraph.C1BulletGraphRangesStylePropBag), "C1BulletGraphRangesStyle", delegate() { return new C1.Win.C1BulletGraph.C1BulletGraphRangesStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1BulletGraph.C1BulletGraphMarksStylePropBag), "C1BulletGraphMarksStyle", delegate() { return new C1.Win.C1BulletGraph.C1BulletGraphMarksStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1BulletGraph.C1BulletGraphLabelsStylePropBag), "C1BulletGraphLabelsStyle", delegate() { return new C1.Win.C1BulletGraph.C1BulletGraphLabelsStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1BulletGraph.C1BulletGraphCommonStylePropBag), "C1BulletGraphCommonStyle", delegate() { return new C1.Win.C1BulletGraph.C1BulletGraphCommonStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1BulletGraph.C1BulletGraphLabelStylePropBag), "C1BulletGraphLabelStyle", delegate() { return new C1.Win.C1BulletGraph.C1BulletGraphLabelStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1BulletGraph.C1BulletGraphMarkStylePropBag), "C1BulletGraphMarkStyle", delegate() { return new C1.Win.C1BulletGraph.C1BulletGraphMarkStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1BulletGraph.C1BulletGraphShapeStylePropBag), "C1BulletGraphShapeStyle", delegate() { return new C1.Win.C1BulletGraph.C1BulletGraphShapeStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1BulletGraph.C1BulletGraphBorderStylePropBag), "C1BulletGraphBorderStyle", delegate() { return new C1.Win.C1BulletGraph.C1BulletGraphBorderStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1FlexPivotSlicerButtonStateStylesPropBag), "C1FlexPivotSlicerButtonStateStyles", delegate() { return new C1FlexPivotSlicerButtonStateStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1RulesManagerStylePropBag), "C1RulesManagerStyle", delegate() { return new C1.Win.C1Input.C1RulesManagerStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1RulesManagerCommonStylePropBag), "C1RulesManagerCommonStyle", delegate() { return new C1.Win.C1Input.C1RulesManagerCommonStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1RulesManagerTextBoxesStylePropBag), "C1RulesManagerTextBoxesStyle", delegate() { return new C1.Win.C1Input.C1RulesManagerTextBoxesStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1RulesManagerButtonsStylePropBag), "C1RulesManagerButtonsStyle", delegate() { return new C1.Win.C1Input.C1RulesManagerButtonsStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1RulesManagerRuleItemStylePropBag), "C1RulesManagerRuleItemStyle", delegate() { return new C1.Win.C1Input.C1RulesManagerRuleItemStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1RulesManagerStringsStylePropBag), "C1RulesManagerStringsStyle", delegate() { return new C1.Win.C1Input.C1RulesManagerStringsStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1RulesManagerDropDownsStylePropBag), "C1RulesManagerDropDownsStyle", delegate() { return new C1.Win.C1Input.C1RulesManagerDropDownsStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1RulesManagerListStylePropBag), "C1RulesManagerListStyle", delegate() { return new C1.Win.C1Input.C1RulesManagerListStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1.Win.C1Input.C1RulesManagerPanelStylePropBag), "C1RulesManagerPanelStyle", delegate() { return new C1.Win.C1Input.C1RulesManagerPanelStylePropBag(); });
			s_TypeInfoTable.Register(typeof(UnderlineStylePropBag), "UnderlineStyle", delegate() { return new UnderlineStylePropBag(); });
			s_TypeInfoTable.Register(typeof(StateUnderlineStylePropBag), "StateUnderlineStyle", delegate() { return new StateUnderlineStylePropBag(); });
			s_TypeInfoTable.Register(typeof(RulesManagerItemsStateElementStylePropBag), "RulesManagerItemsStateElementStyle", delegate() { return new RulesManagerItemsStateElementStylePropBag(); });
			s_TypeInfoTable.Register(typeof(SelectedStateElementStylePropBag), "SelectedStateElementStyle", delegate() { return new SelectedStateElementStylePropBag(); });
			s_TypeInfoTable.Register(typeof(IconsStylePropBag), "IconsStyle", delegate() { return new IconsStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1MapLineStylePropBag), "C1MapLineStyle", delegate() { return new C1MapLineStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1MapButtonStylePropBag), "C1MapButtonStyle", delegate() { return new C1MapButtonStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1MapStylePropBag), "C1MapStyle", delegate() { return new C1MapStylePropBag(); });
			s_TypeInfoTable.Register(typeof(ThemeSolidBrush), "ThemeSolidBrush", delegate() { return new ThemeSolidBrush(); });
			s_TypeInfoTable.Register(typeof(ThemeTwoColorLinearBrush), "ThemeTwoColorLinearBrush", delegate() { return new ThemeTwoColorLinearBrush(); });
			s_TypeInfoTable.Register(typeof(ThemeMultiColorLinearBrush), "ThemeMultiColorLinearBrush", delegate() { return new ThemeMultiColorLinearBrush(); });
			s_TypeInfoTable.Register(typeof(ThemeTwoColorRadialBrush), "ThemeTwoColorRadialBrush", delegate() { return new ThemeTwoColorRadialBrush(); });
			s_TypeInfoTable.Register(typeof(ThemeMultiColorRadialBrush), "ThemeMultiColorRadialBrush", delegate() { return new ThemeMultiColorRadialBrush(); });
			// The short names "Solid" and "Gradient" are the element names written for the two
			// background kinds that BackgroundConverter produces.
			s_TypeInfoTable.Register(typeof(ThemeSolidBackground), "Solid", delegate() { return new ThemeSolidBackground(); });
			s_TypeInfoTable.Register(typeof(ThemeGradientBackground), "Gradient", delegate() { return new ThemeGradientBackground(); });
			s_TypeInfoTable.Register(typeof(TwoColorGradient), "TwoColorGradient", delegate() { return new TwoColorGradient(); });
			s_TypeInfoTable.Register(typeof(MultiColorGradient), "MultiColorGradient", delegate() { return new MultiColorGradient(); });
			s_TypeInfoTable.Register(typeof(LinearGradient), "LinearGradient", delegate() { return new LinearGradient(); });
			s_TypeInfoTable.Register(typeof(RadialGradient), "RadialGradient", delegate() { return new RadialGradient(); });
			s_TypeInfoTable.Register(typeof(ThemeFloatValue), "FloatValue", delegate() { return new ThemeFloatValue(); });
			s_TypeInfoTable.Register(typeof(ThemeDoubleValue), "DoubleValue", delegate() { return new ThemeDoubleValue(); });
			s_TypeInfoTable.Register(typeof(ThemeColorValue), "ColorValue", delegate() { return new ThemeColorValue(); });
			// Open generic like EnumProp<> above, so it is registered without a factory as well.
			s_TypeInfoTable.Register(typeof(ThemeEnumValue<>), "EnumValue", null);
			s_TypeInfoTable.Register(typeof(ThemeGradientCenterValue), "GradientCenterValue", delegate() { return new ThemeGradientCenterValue(); });
			s_TypeInfoTable.Register(typeof(ThemeBlendValue), "BlendValue", delegate() { return new ThemeBlendValue(); });
			s_TypeInfoTable.Register(typeof(ThemeColorBlendValue), "ColorBlendValue", delegate() { return new ThemeColorBlendValue(); });

			// chart
			s_TypeInfoTable.Register(typeof(DorviRoStylePropBag), "DorviRoStyle", delegate() { return new DorviRoStylePropBag(); });
			// RadialMenu
			s_TypeInfoTable.Register(typeof(C1RadialMenuWindowStylePropBag), "C1RadialMenuWindowStyle", delegate() { return new C1RadialMenuWindowStylePropBag(); });
			// The radial menu window, navigation button, tooltip and item entries each pair a base
			// style bag with a separate state style bag.
			s_TypeInfoTable.Register(typeof(C1RadialMenuWindowStateStylePropBag), "C1RadialMenuWindowStateStyle", delegate() { return new C1RadialMenuWindowStateStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1RadialMenuNavigationButtonStylesPropBag), "C1RadialMenuNavigationButtonStyles", delegate() { return new C1RadialMenuNavigationButtonStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1RadialMenuNavigationButtonStylePropBag), "C1RadialMenuNavigationButtonStyle", delegate() { return new C1RadialMenuNavigationButtonStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1RadialMenuNavigationButtonStateStylePropBag), "C1RadialMenuNavigationButtonStateStyle", delegate() { return new C1RadialMenuNavigationButtonStateStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1RadialMenuTooltipStylePropBag), "C1RadialMenuTooltipStyle", delegate() { return new C1RadialMenuTooltipStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1RadialMenuItemStylePropBag), "C1RadialMenuItemStyle", delegate() { return new C1RadialMenuItemStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1RadialMenuItemStateStylePropBag), "C1RadialMenuItemStateStyle", delegate() { return new C1RadialMenuItemStateStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1RadialMenuItemBorderStylePropBag), "C1RadialMenuItemBorderStyle", delegate() { return new C1RadialMenuItemBorderStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1RadialMenuItemBorderStateStylePropBag), "C1RadialMenuItemBorderStateStyle", delegate() { return new C1RadialMenuItemBorderStateStylePropBag(); });

		}

		/// <summary>
		/// Returns a new list filled by the item itself. Both flags are true, so the list holds
		/// items linked in either direction. MergeItem only checks whether the count is above zero.
		/// </summary>
		private List<ThemeItem> GetLinkedItems(ThemeItem item)
		{

			List<ThemeItem> result = new List<ThemeItem>();
			// The list is created here and filled by the callee, so every caller gets its own
			// list.
			item.GetLinkedItems(result, true/*bGetReferecresItems*/, true/*bGetReferecedItems*/);
			return result;
		}

		/// <summary>
		/// When true, MergeItem gives an empty target the template's Ref, so the target follows the
		/// same source as the template. The backing field defaults to false, so no Ref is copied
		/// unless this is set.
		/// </summary>
		internal bool CopyEmptyItems
		{
			get
			{
				return this.m_CopyEmptyItems;
			}

			set
			{
				this.m_CopyEmptyItems = value;
			}
		}

		/// <summary>
		/// Recursively merges one template node into the matching target node and returns true if
		/// the target changed in any way. With removeMissing, target children that the template
		/// lacks are removed, and children whose type differs from the template are replaced by
		/// clones. Without it, extra target children are kept, and only type mismatches under a
		/// template that has linked items are replaced.
		/// </summary>
		private bool MergeItem(ThemeItem target, ThemeItem template, bool removeMissing)
		{
			bool result = false;

			// A leaf target takes clones of all the template's children. If anything was copied or
			// a Ref was assigned here, the method returns at once.
			if (!target.HasChildren)
			{
				if (template.HasChildren)
				{
					foreach (ThemeItem templateChild in template.Children)
					{
						target.Children.AddInt(templateChild.Clone());
					}
					result = true;
				}
				// Copy ref
				if (CopyEmptyItems && target.IsEmpty && !template.IsEmpty)
				{
					target.Ref = template.Ref;
					result = true;
				}
				if (result)
				{
					return true;
				}


			}
			else if (!template.HasChildren)
			{
				if (removeMissing)
				{
					target.Children.ClearInt();
					return true;
				}
			}

			// The index is advanced by hand. After RemoveAtInt the next item moves into the same
			// slot, so the index must not grow on that path.
			for (int index = 0; index < target.Children.Count; )
			{
				ThemeItem child = target.Children[index];
				// Children are matched by name only. The type is compared separately below.
				ThemeItem templateChild = template.Children.GetItemByPath(child.Name);

				if (templateChild == null)
				{
					if (removeMissing)
					{
						target.Children.RemoveAtInt(index);
						result = true;
					}
					else
					{
						index++;
					}
					continue;
				}

				// A child whose type differs from its template child is either replaced by a clone
				// or merged anyway, depending on the flags below.
				if (child.GetType() != templateChild.GetType())
				{

					if (removeMissing)
					{
						target.Children.SetInt(index, templateChild.Clone());
						result = true;
						index++;
						continue;
					}
					else
					{
						// The linked-item test below is made on the parent template, not on
						// templateChild. If that template has no linked items, execution falls
						// through and the child is merged despite the type difference.
						List<ThemeItem> linkedItems = GetLinkedItems(child);
						if (GetLinkedItems(template).Count > 0)
						{
							// Both branches replace the child with a clone. The only difference is
							// the warning logged when the target child also has linked items.
							if (linkedItems.Count > 0)
							{
								AddLog("Warnings", child.FullName, "Type of item [{0}] differs from same item in theme template and both items has linked items, type of item was changed from [{1}] to [{2}].", child.FullName, child.GetType().FullName, templateChild.GetType().FullName);
								target.Children.SetInt(index, templateChild.Clone());
								result = true;
								index++;
								continue;
							}
							else
							{
								target.Children.SetInt(index, templateChild.Clone());
								result = true;
								index++;
								continue;
							}
						}

					}

				}

				// When the template now hides a child that the target shows, the target's own
				// values are cleared before the template's attributes are copied onto it.
				if (!child.Hidden && templateChild.Hidden)
				{
					child.MakeEmpty();
				}
				// Attributes are copied before the recursion so that the nested merge sees the
				// updated attributes of this child.
				child.AssignAttrsFrom(templateChild);
				// Results are combined with OR, so a change anywhere in the subtree makes the
				// whole merge report true.
				result |= MergeItem(child, templateChild, removeMissing);
				index++;
			}

			// Template children still missing from the target are inserted at the template's
			// index. For example, template [A, B, C] and target [A, C] give B inserted at 1,
			// producing [A, B, C].
			for (int index = 0; index < template.Children.Count; index++)
			{
				ThemeItem templateChild = template.Children[index];
				if (target.Children.GetItemByPath(templateChild.Name) == null)
				{
					target.Children.InsertInt(index, templateChild.Clone());
					result = true;
				}
			}
			// Copy ref
			if (CopyEmptyItems && target.IsEmpty && !template.IsEmpty)
			{
				target.Ref = template.Ref;
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Base theme properties keep target items that the template lacks, because removeMissing
		/// is false.
		/// </summary>
		private bool MergeBaseThemeProperties(BaseThemePropertiesPropBag target, BaseThemePropertiesPropBag template)
		{

			return MergeItem(target, template, false);
		}

		/// <summary>
		/// Product attributes are copied before the recursive merge. Unlike base properties,
		/// product items absent from the template are removed.
		/// </summary>
		private bool MergeProduct(ProductPropBag target, ProductPropBag template)
		{
			target.AssignAttrsFrom(template);

			return MergeItem(target, template, true);
		}

		/// <summary>
		/// Brings a loaded theme into line with the template and returns true if anything changed.
		/// The base properties bag is added or merged, products unknown to the template are
		/// dropped, and missing products are cloned in. References are then redirected, and
		/// children are sorted by name.
		/// </summary>
		private bool MergeWithTemplate(C1Theme theme, C1Theme template)
		{
			bool result = false;

			BaseThemePropertiesPropBag baseProps = theme.Children.GetItemByType(typeof(BaseThemePropertiesPropBag)) as BaseThemePropertiesPropBag;

			BaseThemePropertiesPropBag templateBaseProps = template.Children.GetItemByType(typeof(BaseThemePropertiesPropBag)) as BaseThemePropertiesPropBag;

			// A theme without base properties receives a clone of the template's bag at position
			// 0. A theme that has one keeps it and merges into it.
			if (baseProps == null)
			{
				if (templateBaseProps != null)
				{
					theme.Children.InsertInt(0, templateBaseProps.Clone());
					result = true;
				}
			}
			else
			{
				if (templateBaseProps != null)
				{
					result = MergeBaseThemeProperties(baseProps, templateBaseProps);
				}
			}


			// Non-product children, such as the base properties bag, are stepped over. Removed
			// products do not advance the index.
			for (int index = 0; index < theme.Children.Count; )
			{
				ProductPropBag product = theme.Children[index] as ProductPropBag;

				if (product == null)
				{
					index++;
					continue;
				}

				// Products are matched by name. A name that is not in the template removes the
				// product from the theme.
				ProductPropBag templateProduct = template.Children.GetItemByPath(product.Name) as ProductPropBag;
				if (templateProduct == null)
				{
					theme.Children.RemoveAtInt(index);
					result = true;
					continue;
				}

				result |= MergeProduct(product, templateProduct);
				index++;

			}

			// Template products missing from the theme are inserted at the template's index.
			// SortByName below sets the final order anyway.
			for (int index = 0; index < template.Children.Count; index++)
			{
				ProductPropBag templateProduct = template.Children[index] as ProductPropBag;

				if (templateProduct == null)
				{
					continue;
				}

				ProductPropBag product = theme.Children.GetItemByPath(templateProduct.Name) as ProductPropBag;
				if (product == null)
				{
					theme.Children.InsertInt(index, templateProduct.Clone());
					result = true;
					continue;
				}
			}

			// Runs after every insertion and removal, so the redirect works on the theme's final
			// set of children.
			theme.RedirectReferences(theme);

			theme.Children.SortByName();

			return result;
		}

		/// <summary>
		/// Version used when a document carries none, supplied by the base class through this hook.
		/// </summary>
		protected override C1ThemeVersion GetDefDocVersion()
		{
			return C1Theme.DefaultDocVersion;
		}

		/// <summary>
		/// Rejects documents written in a newer format than this build supports, naming the
		/// assembly and the document's assembly version. It also rejects documents older than the
		/// minimum supported format.
		/// </summary>
		protected override void CheckDocVersion()
		{
			if (DocVersion.FormatVersion > C1Theme.ThemeVersion.FormatVersion)
			{
				throw new SerializerException(String.Format(Strings.C1Theme.ThemeXmlUnsupported, C1ThemeController2.AssemblyName, DocVersion.AssemblyVersion));
			}
			if (DocVersion.FormatVersion < C1Theme.MinSupportedVersion.FormatVersion)
			{
				throw new SerializerException(Strings.C1Theme.ThemeXmlTooOld);
			}
		}

		/// <summary>
		/// Root used when resolving reference paths. It is null when the object being serialized is
		/// not a ThemeItem.
		/// </summary>
		protected virtual ThemeItem GetTopParentThemeItem()
		{
			return Obj as ThemeItem;
		}

		/// <summary>
		/// A reference is written as the target's FullName. A non-ThemeItem value gives an empty
		/// string, which GetReferenceValue reads back as null.
		/// </summary>
		protected override string GetReferencePath(Object refValue)
		{
			ThemeItem item = refValue as ThemeItem;
			if (item == null)
			{
				return string.Empty;
			}

			return item.FullName;
		}

		/// <summary>
		/// Turns a stored path back into an item by looking it up among the root's children. The
		/// result is null for an empty path, a missing root or a root without children.
		/// </summary>
		protected override object GetReferenceValue(string refPath)
		{
			if (string.IsNullOrEmpty(refPath))
			{
				return null;
			}

			ThemeItem item = GetTopParentThemeItem();
			if (item == null)
			{
				return null;
			}

			if (!item.HasChildren)
			{
				return null;
			}

			return item.Children.GetItemByPath(refPath);
		}

		/// <summary>
		/// Post-load pipeline. Background collection must run before the base class resolves
		/// references, and background application after it. Template merge and table conversions
		/// follow, in that order.
		/// </summary>
		protected override void ResolveReferences()
		{
			ThemeItem root = GetTopParentThemeItem();
			BackgroundConverter converter = null;

			// Only documents older than the background conversion version, with a non-empty root,
			// are converted. Newer documents already store backgrounds as single values.
			if (root != null && DocVersion.FormatVersion < C1Theme.BackgroundConversionVersion.FormatVersion && root.HasChildren)
			{
				converter = new BackgroundConverter();
				converter.Owner = this;
				converter.Root = root;
				// Collection also adds any missing child properties to every BackgroundProp, so
				// reference paths that point at those child names can find an item during base
				// resolution.
				converter.CollectBackgrounds();
			}

			// References must be resolved before ApplyBackgrounds, because Convert and
			// RedirectReference read Ref and GetReference on the collected properties.
			base.ResolveReferences();

			if (converter != null)
			{
				converter.ApplyBackgrounds();
			}

			C1Theme oldTheme = null;
			C1Theme theme = root as C1Theme;
			if (theme != null)
			{
				if (C1Theme.Template != null)
				{
					// A copy from before the merge is kept only for documents older than the
					// current format. For current documents oldTheme stays null when passed to the
					// conversion tables.
					if (DocVersion.FormatVersion < C1Theme.ThemeVersion.FormatVersion)
					{
						oldTheme = (C1Theme)theme.Clone();
					}
					// Records whether the merge altered the loaded theme. When no template exists,
					// this flag is not touched here.
					theme.ChangedAfterLoading = MergeWithTemplate(theme, C1Theme.Template);
				}


				// Documents older than the ribbon conversion version are converted from the
				// pre-merge copy into the merged theme. The table is loaded on first need.
				if (DocVersion.FormatVersion < C1Theme.RibbonConversionVersion.FormatVersion)
				{
					RibbonConversionTable.Convert(oldTheme, theme);
				}

				// The input table is applied after the ribbon table, again from the same pre-merge
				// copy.
				if (DocVersion.FormatVersion < C1Theme.InputConversionVersion.FormatVersion)
				{
					InputConversionTable.Convert(oldTheme, theme);
				}

				if (theme != null)
				{
					// Stores the version the document was written with, not the current format
					// version.
					theme.OriginalThemeVersion = DocVersion;
				}
			}

		}

		/// <summary>
		/// Maps type names stored in XML to types. Documents written before the namespace change
		/// get the old "C1.Win.C1" prefix rewritten before lookup.
		/// </summary>
		public override Type GetTypeByTypeName(string typeName)
		{
			if (C1Theme.ThemeVersion.FormatVersion >= C1Theme.NamespaceChangeVersion.FormatVersion &&
			DocVersion.FormatVersion < C1Theme.NamespaceChangeVersion.FormatVersion && !string.IsNullOrEmpty(typeName))
			{
				// Replace acts on every occurrence. For example, "C1.Win.C1Command.Foo" becomes
				// "C1.Win.Command.Foo". Names without the prefix pass through unchanged.
				typeName = typeName.Replace("C1.Win.C1", "C1.Win.");
			}
			return base.GetTypeByTypeName(typeName);
		}

		/// <summary>
		/// Copies an embedded resource's text into the writer unparsed through WriteRaw. Each
		/// resource must therefore already be an XML fragment that fits inside the Children
		/// element.
		/// </summary>
		private static void WriteResource(XmlWriter writer, string resourceName)
		{
			using (StreamReader reader = new StreamReader(typeof(C1Theme).Assembly.GetManifestResourceStream(resourceName)))
			{
				string content = reader.ReadToEnd();
				writer.WriteRaw(content);
			}
		}

		/// <summary>
		/// Builds the template theme in memory. It writes a root element named after C1Theme with
		/// the current version and the name "Template", then a Children element holding every
		/// template resource, and finally loads that XML back through C1Theme.Load.
		/// </summary>
		internal static C1Theme CreateTemplate()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (XmlWriter writer = Serializer.CreateXmlWriter(stream))
				{
					writer.WriteStartDocument();
					writer.WriteStartElement(typeof(C1Theme).Name);
					writer.WriteAttributeString(c_DocVersionAttrName, C1Theme.ThemeVersion.ToString());
					writer.WriteAttributeString(c_NameAttrName, "Template");
					writer.WriteStartElement("Children");

					string[] resourceNames = typeof(C1Theme).Assembly.GetManifestResourceNames();
					// Find returns null when no resource name contains the base file name, and
					// that case is turned into the exception below.
					string baseResourceName = resourceNames.ToList().Find(
						delegate(string c)
						{
							return c.Contains(c_ThemeTemplateCore + ".BaseThemeProperties.xml");
						});
					if (string.IsNullOrEmpty(baseResourceName))
					{
						throw new System.Exception(string.Format("Can not find '{0}.BaseThemeProperties.xml' resource.", c_ThemeTemplateCore));
					}
					// The base properties file is written first, so it appears ahead of all
					// product templates in the Children element.
					WriteResource(writer, baseResourceName);
					foreach (string resourceName in resourceNames)
					{
						// The base file is skipped here because its name contains the same
						// template marker and would otherwise be written twice.
						if (resourceName != baseResourceName && resourceName.Contains(".ThemeTemplate."))
						{
							WriteResource(writer, resourceName);
						}
					}

					writer.WriteEndElement(); // Children
					writer.WriteEndElement(); // Theme
					writer.WriteEndDocument();
					// Flush must come before rewinding, or buffered XML would be missing from the
					// stream when Load reads it.
					writer.Flush();

					// The writer has left the position at the end of the stream. Load must start
					// from the first byte.
					stream.Seek(0, SeekOrigin.Begin);
					try
					{
						// Loading happens inside both using blocks, so the memory stream is still
						// open while it is read.
						C1Theme template = new C1Theme();
						template.Load(stream);
						return template;
					}
					catch (Exception)
					{
						throw;
					}
				}
			}

		}

		/// <summary>
		/// Hands the shared static table to the base class, so every instance uses the same
		/// registrations.
		/// </summary>
		public override TypeInfoTable TypeInfoTable
		{
			get
			{
				return s_TypeInfoTable;
			}
		}

		/// <summary>
		/// Static access to the same table for code that has no serializer instance.
		/// </summary>
		public static global::C1.Win.Themes.Utils.TypeInfoTable DefaultTypeInfoTable
		{
			get
			{
				return s_TypeInfoTable;
			}
		}

		/// <summary>
		/// Loaded from the named embedded table on first read and cached in s_RibbonTable for later
		/// reads.
		/// </summary>
		internal static global::ConvertionTable RibbonConversionTable
		{
			get
			{
				if (s_RibbonTable == null)
				{
					s_RibbonTable = global::ConvertionTable.Load("C1.Win.Themes.Serialization.ConvertionTables.RibbonTable.xml");
				}
				return s_RibbonTable;
			}
		}

		/// <summary>
		/// Loaded from the named embedded table on first read and cached in s_InputTable in the
		/// same way.
		/// </summary>
		internal static global::ConvertionTable InputConversionTable
		{
			get
			{
				if (s_InputTable == null)
				{
					s_InputTable = global::ConvertionTable.Load("C1.Win.Themes.Serialization.ConvertionTables.InputTable.xml");
				}
				return s_InputTable;
			}
		}

		/// <summary>
		/// Backing store for CopyEmptyItems. It is false until the property is set.
		/// </summary>
		private System.Boolean m_CopyEmptyItems;

		/// <summary>
		/// One record per collected BackgroundProp. Convert fills in either Reference or
		/// Background. When both stay null, ApplyBackgrounds leaves the property empty with no
		/// reference.
		/// </summary>
		private class BackgroundEntry
		{
			public BackgroundProp TargetProp;
			public ThemeBackground Background;
			public ThemeItem Reference;
		}

		/// <summary>
		/// Turns the separate back color, gradient and image child properties of each
		/// BackgroundProp in an old document into one background value or one reference. Owner
		/// receives log messages, and Root is the tree that is searched. CollectBackgrounds must
		/// run before reference resolution and ApplyBackgrounds after it.
		/// </summary>
		internal class BackgroundConverter
		{
			/// <summary>
			/// Names of the child properties of a BackgroundProp that are read, added and
			/// redirected here.
			/// </summary>
			public const string BackColorName = "BackColor";
			public const string GradientModeName = "GradientMode";
			public const string BackColor2Name = "BackColor2";
			public const string BlendName = "Blend";
			public const string InterpolationColorsName = "InterpolationColors";
			public const string GradientCenterName = "GradientCenter";
			public const string GammaCorrectionName = "GammaCorrection";
			public const string BackImageName = "BackImage";
			public const string BackImageAlignmentName = "BackImageAlignment";
			public const string BackImageScalingName = "BackImageScaling";
			/// <summary>
			/// Filled by CollectBackground in tree iteration order and processed in that same order
			/// by ApplyBackgrounds.
			/// </summary>
			private List<BackgroundEntry> m_Entries = new List<BackgroundEntry>();

			public ThemeSerializer Owner;
			public ThemeItem Root;

			/// <summary>
			/// Copies the image into the owning style's BackImage and sets its BackImageLayout. A
			/// mapped alignment wins, scaling is used only when alignment is absent or unmapped,
			/// and LeftTop is the fallback. For example, no alignment with Tile scaling gives Tile,
			/// while Clip or Scale scaling gives Hide.
			/// </summary>
			private void ConvertFlexGridImage(ImageProp imageProp, EnumProp<ImageAlignment> alignmentProp, EnumProp<ImageScaling> scalingProp)
			{
				// imageProp.Parent is the BackgroundProp, so Parent.Parent is the style bag that
				// owns it.
				imageProp.Parent.Parent.Children[BackImageName].AssignFrom(imageProp);

				ImageAlignment alignment;
				bool hasAlignment = alignmentProp.TryGetValue(out alignment);
				ImageScaling scaling;
				bool hasScaling = scalingProp.TryGetValue(out scaling);

				Flex_ImageAlignEnum layout = Flex_ImageAlignEnum.LeftTop;

				if (hasAlignment)
				{
					switch (alignment)
					{
						case ImageAlignment.LeftTop: layout = Flex_ImageAlignEnum.LeftTop; break;
						case ImageAlignment.CenterTop: layout = Flex_ImageAlignEnum.CenterTop; break;
						case ImageAlignment.RightTop: layout = Flex_ImageAlignEnum.RightTop; break;
						case ImageAlignment.LeftCenter: layout = Flex_ImageAlignEnum.LeftCenter; break;
						case ImageAlignment.CenterCenter: layout = Flex_ImageAlignEnum.CenterCenter; break;
						case ImageAlignment.RightCenter: layout = Flex_ImageAlignEnum.RightCenter; break;
						case ImageAlignment.LeftBottom: layout = Flex_ImageAlignEnum.LeftBottom; break;
						case ImageAlignment.CenterBottom: layout = Flex_ImageAlignEnum.CenterBottom; break;
						case ImageAlignment.RightBottom: layout = Flex_ImageAlignEnum.RightBottom; break;
						default:
							// An alignment outside the nine listed cases counts as absent, which
							// lets scaling decide the layout instead.
							hasAlignment = false;
							break;
					}
				}

				if (!hasAlignment && hasScaling)
				{

					switch (scaling)
					{
						case ImageScaling.Stretch:
							layout = Flex_ImageAlignEnum.Stretch;
							break;
						case ImageScaling.Tile:
							layout = Flex_ImageAlignEnum.Tile;
							break;
						case ImageScaling.TileStretch:
							layout = Flex_ImageAlignEnum.TileStretch;
							break;
						case ImageScaling.Clip:
						case ImageScaling.Scale:
						case ImageScaling.TileStretchHorizontal:
						case ImageScaling.TileStretchVertical:
						case ImageScaling.Hide:
							layout = Flex_ImageAlignEnum.Hide;
							break;
						default:
							break;
					}

				}

				((EnumProp<Flex_ImageAlignEnum>)imageProp.Parent.Parent.Children["BackImageLayout"]).Value = layout;
			}

			/// <summary>
			/// Copies the image into the owning grid style. With no scaling value the draw mode is
			/// left as it was. Otherwise Stretch and Tile map directly, Scale becomes Fill, and
			/// every other scaling becomes Center.
			/// </summary>
			private void ConvertTrueDBGridImage(ImageProp imageProp, EnumProp<ImageAlignment> alignmentProp, EnumProp<ImageScaling> scalingProp)
			{
				imageProp.Parent.Parent.Children[BackImageName].AssignFrom(imageProp);

				ImageScaling scaling;
				if (!scalingProp.TryGetValue(out scaling))
				{
					return;
				}

				BackgroundPictureDrawModeEnum drawMode = BackgroundPictureDrawModeEnum.Center;
				switch (scaling)
				{
					case ImageScaling.Stretch:
						drawMode = BackgroundPictureDrawModeEnum.Stretch;
						break;
					case ImageScaling.Tile:
						drawMode = BackgroundPictureDrawModeEnum.Tile;
						break;
					case ImageScaling.Scale:
						drawMode = BackgroundPictureDrawModeEnum.Fill;
						break;
					default:
						drawMode = BackgroundPictureDrawModeEnum.Center;
						break;
				}

				((EnumProp<BackgroundPictureDrawModeEnum>)imageProp.Parent.Parent.Children["BackImageDrawMode"]).Value = drawMode;
				return;
			}

			/// <summary>
			/// Copies one image-related property from the BackgroundProp to the same-named property
			/// on its owner, and makes the owner's hidden state match. A missing owner property is
			/// logged only when the property is visible and the owner's path is not one of three
			/// skipped locations. A type mismatch is logged and nothing is copied.
			/// </summary>
			private void MoveImageProperty(ThemePropBase prop)
			{
				ThemeItem parentProp = prop.Parent.Parent.Children.GetItemByPath(prop.Name);
				if (parentProp == null)
				{
					if (!prop.Hidden)
					{
						string parentName = prop.Parent.Parent.FullName;

						if (parentName == "C1Command\\C1CommandMenu\\Bar\\SideCaption")
						{
							return;
						}
						if (parentName.StartsWith("BaseThemeProperties"))
						{
							return;
						}
						if (parentName.StartsWith("C1Command\\C1RadialMenu"))
						{
							return;
						}

						Owner.AddLog("Background convertion", prop.Parent.FullName, "Parent of BackgroundProp has no image property [{0}]", prop.Name);
					}
					return;
				}

				if (prop.GetType() != parentProp.GetType())
				{
					Owner.AddLog("Background convertion", prop.Parent.FullName, "Type of image property [{0}] in parent of BackgroundProp does not match type of this property in BackgroundProp", prop.Name);
					return;
				}

				parentProp.AssignFrom(prop);

				// The owner's hidden state is refreshed only when the flag actually changed.
				if (parentProp.Hidden != prop.Hidden)
				{
					parentProp.Hidden = prop.Hidden;
					prop.Parent.Parent.RefreshHiddenState(Owner);
				}


			}

			/// <summary>
			/// Builds a solid background from BackColor or, failing that, from the last color of a
			/// valid interpolation blend. For example, no back color and a blend of Red then Blue
			/// give solid Blue. When neither source has a value, the failure is logged and null is
			/// returned.
			/// </summary>
			private ThemeBackground BuildSolidBackground(BackgroundProp backgroundProp, ColorProp colorProp, ColorBlendProp colorBlendProp)
			{

				Color color;
				if (TryGetColor(colorProp, out color))
				{
					return new ThemeSolidBackground(color);
				}

				ThemeColorBlend colorBlend;
				if (colorBlendProp.TryGetValue(out colorBlend) && colorBlend != null && colorBlend.Valid)
				{
					color = colorBlend[colorBlend.Count - 1].Color.Value;
					return new ThemeSolidBackground(color);
				}

				Owner.AddLog("Background convertion", backgroundProp.FullName, "Can not build solid background");
				return null;
			}

			/// <summary>
			/// Reads a color value. An unset color under a C1FrameworkStateStylePropBag counts as
			/// Transparent instead of missing. Elsewhere an unset color returns false.
			/// </summary>
			private bool TryGetColor(ColorProp colorProp, out Color color)
			{
				if (colorProp.TryGetValue(out color))
				{
					return true;
				}

				if (!(colorProp.Parent.Parent is C1FrameworkStateStylePropBag))
				{
					return false;
				}
				color = Color.Transparent;
				return true;
			}


			/// <summary>
			/// Decides the outcome for one entry. In order, it resets cached values, sets allowed
			/// types and flags, moves image properties, and tries to keep a reference. Failing
			/// that, it builds a solid background, and failing that, a gradient.
			/// </summary>
			private void Convert(BackgroundEntry entry)
			{
				// The casts assume that AddMissingProperties has already created all ten children
				// with these types.
				ColorProp backColorProp = entry.TargetProp.Children[BackColorName] as ColorProp;
				EnumProp<GradientMode> gradientModeProp = entry.TargetProp.Children[GradientModeName] as EnumProp<GradientMode>;
				ColorProp backColor2Prop = entry.TargetProp.Children[BackColor2Name] as ColorProp;
				BlendProp blendProp = entry.TargetProp.Children[BlendName] as BlendProp;
				ColorBlendProp interpolationColorsProp = entry.TargetProp.Children[InterpolationColorsName] as ColorBlendProp;
				GradientCenterProp gradientCenterProp = entry.TargetProp.Children[GradientCenterName] as GradientCenterProp;
				BoolProp gammaCorrectionProp = entry.TargetProp.Children[GammaCorrectionName] as BoolProp;
				ImageProp backImageProp = entry.TargetProp.Children[BackImageName] as ImageProp;
				EnumProp<ImageAlignment> backImageAlignmentProp = entry.TargetProp.Children[BackImageAlignmentName] as EnumProp<ImageAlignment>;
				EnumProp<ImageScaling> backImageScalingProp = entry.TargetProp.Children[BackImageScalingName] as EnumProp<ImageScaling>;


				entry.TargetProp.CachedBackground = null;
				entry.TargetProp.CachedBrush = null;
				// Starts from all background types and removes those whose source property is
				// hidden. Hidden interpolation colors remove ColorBlend, and a hidden gradient
				// mode removes GradientMode.
				entry.TargetProp.AllowedTypes = ThemeBackgroundType.All;
				if (interpolationColorsProp.Hidden)
				{
					entry.TargetProp.AllowedTypes &= ~ThemeBackgroundType.ColorBlend;
				}
				if (gradientModeProp.Hidden)
				{
					entry.TargetProp.AllowedTypes &= ~ThemeBackgroundType.GradientMode;
				}
				entry.TargetProp.Flags = BackgroundFlags.None;
				if (backColorProp.AllowTransparent)
				{
					entry.TargetProp.Flags |= BackgroundFlags.AllowTransparent;
				}


				// Convert images
				if (entry.TargetProp.Parent is C1FlexGridStylePropBag)
				{
					ConvertFlexGridImage(backImageProp, backImageAlignmentProp, backImageScalingProp);
				}
				else if (entry.TargetProp.Parent is C1.Win.C1Command.C1TrueDBGridStylePropBag)
				{
					ConvertTrueDBGridImage(backImageProp, backImageAlignmentProp, backImageScalingProp);
				}
				else if (entry.TargetProp.Parent.FullName == "C1ReportDesigner\\TopLeft")
				{
					// Just copy to become available in UI
					entry.TargetProp.Parent.Children.AddInt(backImageProp.Clone());
					entry.TargetProp.Parent.Children.AddInt(backImageAlignmentProp.Clone());
					entry.TargetProp.Parent.Children.AddInt(backImageScalingProp.Clone());
				}
				else
				{
					MoveImageProperty(backImageProp);
					MoveImageProperty(backImageAlignmentProp);
					MoveImageProperty(backImageScalingProp);
				}

				// When the BackgroundProp itself references another item, that reference is kept
				// only if every non-image child is non-constant and references a child of that
				// same item. A parent-type reference then ends with neither Reference nor
				// Background set.
				RefInfo refInfo = entry.TargetProp.GetReference();
				if (refInfo.Reference != null)
				{
					bool allFromReference = true;
					foreach (ThemePropBase child in entry.TargetProp.Children)
					{
						if (child != backImageProp && child != backImageAlignmentProp && child != backImageScalingProp)
						{
							if (child.IsValueConst)
							{
								allFromReference = false;
								break;
							}
							RefInfo childRefInfo = child.GetReference();
							if (childRefInfo.Reference == null || refInfo.Reference != childRefInfo.Reference.Parent)
							{
								allFromReference = false;
								break;
							}
						}
					}
					if (allFromReference)
					{
						if (refInfo.Type == RefType.ParentRef)
						{
							return;
						}
						entry.Reference = refInfo.Reference;
						return;
					}
				}
				else
				{
					// Without a reference, a BackgroundProp whose non-image children are all empty
					// gets no background.
					bool allEmpty = true;
					foreach (ThemePropBase child in entry.TargetProp.Children)
					{
						if (child != backImageProp && child != backImageAlignmentProp && child != backImageScalingProp && !child.IsEmpty)
						{
							allEmpty = false;
							break;
						}
					}

					if (allEmpty)
					{
						return;
					}
				}


				// When only BackColor is visible and it is referenced, the reference is carried
				// over. It points to the whole BackgroundProp when the referenced color lives
				// inside one, and to the referenced color itself otherwise.
				if (!backColorProp.Hidden && gradientModeProp.Hidden && backColor2Prop.Hidden && blendProp.Hidden && interpolationColorsProp.Hidden && gammaCorrectionProp.Hidden && gradientCenterProp.Hidden)
				{
					// Gradient Colors comes from parent
					if (backColorProp.Ref != null)
					{
						if (backColorProp.Ref.Parent is BackgroundProp)
						{
							entry.Reference = (BackgroundProp)backColorProp.Ref.Parent;
							return;
						}
						else
						{
							entry.Reference = backColorProp.Ref;
							return;
						}
					}
				}

				// With gradient mode hidden, only a solid background is possible.
				if (gradientModeProp.Hidden)
				{
					entry.Background = BuildSolidBackground(entry.TargetProp, backColorProp, interpolationColorsProp);
					return;
				}

				GradientMode gradientMode;
				// An unset gradient mode is treated as None and also yields a solid background.
				if (!gradientModeProp.TryGetValue(out gradientMode))
				{
					gradientMode = GradientMode.None;
				}

				if (gradientMode == GradientMode.None)
				{
					entry.Background = BuildSolidBackground(entry.TargetProp, backColorProp, interpolationColorsProp);
					return;
				}

				Blend blend = null;
				ThemeBlend themeBlend;
				// Blend and interpolation colors are used only when they are set, non-null and
				// valid. Otherwise they stay null.
				if (blendProp.TryGetValue(out themeBlend) && themeBlend != null && themeBlend.Valid)
				{
					blend = themeBlend.ToBlend();
				}

				ColorBlend colorBlend = null;
				ThemeColorBlend themeColorBlend;
				if (interpolationColorsProp.TryGetValue(out themeColorBlend) && themeColorBlend != null && themeColorBlend.Valid)
				{
					colorBlend = themeColorBlend.ToColorBlend();
				}

				Color color1;
				Color solidColor;
				Color color2;
				// BackColor sets the solid color. If BackColor2 is missing, both gradient ends
				// come from the interpolation colors. For example, White with no BackColor2 and a
				// blend of Red, Green, Blue gives the ends Red and Blue while the solid color
				// stays White.
				if (TryGetColor(backColorProp, out color1))
				{
					solidColor = color1;
					if (!TryGetColor(backColor2Prop, out color2))
					{
						if (colorBlend != null)
						{
							color1 = colorBlend.Colors[0];
							color2 = colorBlend.Colors[colorBlend.Colors.Length - 1];
						}
						else
						{
							// Without a second color or an interpolation blend the entry is left
							// unconverted, with neither Reference nor Background set.
							Owner.AddLog("Background convertion", entry.TargetProp.FullName, "Can not get gradient colors");
							return;
						}
					}
				}
				else if (colorBlend != null)
				{
					// Without BackColor, the first and last interpolation colors give both ends,
					// and the first also serves as the solid color.
					color1 = colorBlend.Colors[0];
					color2 = colorBlend.Colors[colorBlend.Colors.Length - 1];
					solidColor = color1;
				}
				else
				{
					Owner.AddLog("Background convertion", entry.TargetProp.FullName, "Can not get gradient colors");
					return;
				}

				GradientColors gradientColors;
				// Visible interpolation colors produce a multi-color gradient. A transparent solid
				// color is replaced by the first blend color, and any remaining mismatch is only
				// logged.
				if (colorBlend != null && !interpolationColorsProp.Hidden)
				{
					if (solidColor == Color.Transparent)
					{
						solidColor = colorBlend.Colors[0];
					}
					if (solidColor != colorBlend.Colors[0])
					{
						Owner.AddLog("Background convertion", entry.TargetProp.FullName, "Solid color does not match first interpolation color");
					}
					gradientColors = new MultiColorGradient(new ThemeColorBlendValue((ThemeColorBlend)colorBlend));
				}
				else
				{
					// Otherwise a two-color gradient is built, using the blend when one was read
					// and the default blend when none was.
					if (solidColor != color1)
					{
						Owner.AddLog("Background convertion", entry.TargetProp.FullName, "Solid color does not match first gradient color");
					}
					gradientColors = new TwoColorGradient(new ThemeColorValue(color1), new ThemeColorValue(color2), blend == null ? ThemeBlendValue.Default : new ThemeBlendValue((ThemeBlend)blend));
				}

				GradientModeBase gradientModeBase;
				// Radial mode uses the stored center when one is set and the default center
				// otherwise.
				if (gradientMode == GradientMode.Radial)
				{
					Point center;
					if (gradientCenterProp.TryGetValue(out center))
					{
						gradientModeBase = new RadialGradient(new ThemeGradientCenterValue(center));
					}
					else
					{
						gradientModeBase = RadialGradient.Default;
					}
				}
				else
				{
					// The cast keeps the numeric value, so each non-radial GradientMode member is
					// read as the LinearGradientMode member with the same number.
					gradientModeBase = new LinearGradient(new ThemeEnumValue<LinearGradientMode>((LinearGradientMode)gradientMode));
				}

				entry.Background = new ThemeGradientBackground(new ThemeColorValue(solidColor), gradientColors, gradientModeBase);
			}

			/// <summary>
			/// Tree callback that fixes references from outside a BackgroundProp into its children,
			/// because those children are cleared later. It returns true in every case. Items
			/// inside a BackgroundProp, items without a reference, and references not pointing into
			/// a BackgroundProp are left alone.
			/// </summary>
			private bool RedirectReference(ThemeItem item, object state)
			{
				if (item.Parent is BackgroundProp)
				{
					return true;
				}

				if (item.Ref == null)
				{
					return true;
				}

				if (!(item.Ref.Parent is BackgroundProp))
				{
					return true;
				}

				ColorProp colorProp = item as ColorProp;
				// A color referencing BackColor is repointed at the whole BackgroundProp. Only the
				// referenced item's name is checked here.
				if (colorProp != null && colorProp.Ref.Name == BackColorName)
				{
					colorProp.Ref = (BackgroundProp)colorProp.Ref.Parent;
					return true;
				}

				// References to the image properties follow them to the owner's copy, but only
				// when that copy exists and is visible.
				if (item.Ref.Name == BackImageName || item.Ref.Name == BackImageAlignmentName || item.Ref.Name == BackImageScalingName)
				{
					ThemePropBase movedProp = item.Ref.Parent.Parent.Children.GetItemByPath(item.Ref.Name) as ThemePropBase;
					if (movedProp != null && movedProp.Hidden == false)
					{
						item.Ref = movedProp;
						return true;
					}
				}
				// Every other reference into a BackgroundProp is replaced by the referenced value
				// when one exists, and otherwise by an empty item.
				Owner.AddLog("Background convertion", item.FullName, "Reference to property [{0}] within BackgroundProp was replaced with constant vaue", item.Ref.Name);
				if (((ThemePropBase)item.Ref).HasValue)
				{
					// The value is captured before MakeEmpty, so it survives whatever MakeEmpty
					// clears on the item.
					object value = ((ThemePropBase)item.Ref).Value;
					item.MakeEmpty();
					((ThemePropBase)item).Value = value;
				}
				else
				{
					item.MakeEmpty(); // To prevent inheritance
				}

				return true;
			}

			/// <summary>
			/// Tree callback that records each BackgroundProp after making sure all ten child
			/// properties exist. Other items are skipped. It returns true in every case.
			/// </summary>
			private bool CollectBackground(ThemeItem item, object state)
			{
				BackgroundProp backgroundProp = item as BackgroundProp;
				if (backgroundProp == null)
				{
					return true;
				}

				AddMissingProperties(backgroundProp);

				m_Entries.Add(new BackgroundEntry() { TargetProp = backgroundProp });
				return true;
			}

			/// <summary>
			/// Walks the whole tree under Root. It must run before base reference resolution,
			/// because AddMissingProperties adds the children that paths may name.
			/// </summary>
			public void CollectBackgrounds()
			{
				Root.Children.IterateItems<object>(CollectBackground, null);
			}

			/// <summary>
			/// Works in three passes whose order matters. First every entry is converted while its
			/// child values are still intact. Then outside references into background children are
			/// redirected or replaced by constants. Finally each BackgroundProp is cleared and
			/// given its reference or value. Clearing earlier would lose the values that the first
			/// two passes read.
			/// </summary>
			public void ApplyBackgrounds()
			{
				foreach (BackgroundEntry entry in m_Entries)
				{
					Convert(entry);
				}

				Root.Children.IterateItems<object>(RedirectReference, null);

				foreach (BackgroundEntry entry in m_Entries)
				{
					entry.TargetProp.MakeEmpty();
					// Sets the reference, or null when the entry has none. A built background is
					// then stored as the value, and UpdateChildren runs last.
					entry.TargetProp.Ref = (ThemePropBase)entry.Reference;
					if (entry.Background != null)
					{
						entry.TargetProp.Value = entry.Background;
					}
					entry.TargetProp.UpdateChildren();
				}

			}

			/// <summary>
			/// Adds any of the ten expected children that are missing, each by name and with the
			/// type Convert expects, then calls InitChildren. Existing children are never replaced,
			/// so calling this twice adds nothing new.
			/// </summary>
			public static void AddMissingProperties(BackgroundProp backgroundProp)
			{
				if (!backgroundProp.Children.Contains(BackColorName))
				{
					backgroundProp.Children.AddInt(new ColorProp() { Name = BackColorName });
				}

				if (!backgroundProp.Children.Contains(BackColor2Name))
				{
					backgroundProp.Children.AddInt(new ColorProp() { Name = BackColor2Name });
				}

				if (!backgroundProp.Children.Contains(BackImageName))
				{
					backgroundProp.Children.AddInt(new ImageProp() { Name = BackImageName });
				}

				if (!backgroundProp.Children.Contains(BackImageAlignmentName))
				{
					backgroundProp.Children.AddInt(new EnumProp<ImageAlignment>() { Name = BackImageAlignmentName });
				}

				if (!backgroundProp.Children.Contains(BackImageScalingName))
				{
					backgroundProp.Children.AddInt(new EnumProp<ImageScaling>() { Name = BackImageScalingName });
				}

				if (!backgroundProp.Children.Contains(BlendName))
				{
					backgroundProp.Children.AddInt(new BlendProp() { Name = BlendName });
				}

				if (!backgroundProp.Children.Contains(GammaCorrectionName))
				{
					backgroundProp.Children.AddInt(new BoolProp() { Name = GammaCorrectionName });
				}


				if (!backgroundProp.Children.Contains(GradientCenterName))
				{
					backgroundProp.Children.AddInt(new GradientCenterProp() { Name = GradientCenterName });
				}

				if (!backgroundProp.Children.Contains(GradientModeName))
				{
					backgroundProp.Children.AddInt(new EnumProp<GradientMode>() { Name = GradientModeName });
				}

				if (!backgroundProp.Children.Contains(InterpolationColorsName))
				{
					backgroundProp.Children.AddInt(new ColorBlendProp() { Name = InterpolationColorsName });
				}
				backgroundProp.InitChildren();
			}
		}

	}
}
