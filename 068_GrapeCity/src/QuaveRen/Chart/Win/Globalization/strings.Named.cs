namespace GrapeCity.QuaveRen.Chart.Win.Globalization
{
	/// <summary>
	/// The texts the designer, wizard and toolbars read by name. The table is not part of the sources,
	/// so each text is given back as its name.
	/// </summary>
	internal partial class strings
	{
		internal static string Align => Resources.GetString(nameof(Align), resourceCulture);

		internal static string Alignment => Resources.GetString(nameof(Alignment), resourceCulture);

		internal static string AxisEditor_cbCustomAxisDeriveMax => Resources.GetString(nameof(AxisEditor_cbCustomAxisDeriveMax), resourceCulture);

		internal static string AxisEditor_cbCustomAxisDeriveMin => Resources.GetString(nameof(AxisEditor_cbCustomAxisDeriveMin), resourceCulture);

		internal static string AxisEditor_cbDisplayScaleInTitle => Resources.GetString(nameof(AxisEditor_cbDisplayScaleInTitle), resourceCulture);

		internal static string AxisEditor_cbDrawAxisInside => Resources.GetString(nameof(AxisEditor_cbDrawAxisInside), resourceCulture);

		internal static string AxisEditor_cbLabelsAtBottom => Resources.GetString(nameof(AxisEditor_cbLabelsAtBottom), resourceCulture);

		internal static string AxisEditor_cbLabelsVisible => Resources.GetString(nameof(AxisEditor_cbLabelsVisible), resourceCulture);

		internal static string AxisEditor_cbSmartLabels => Resources.GetString(nameof(AxisEditor_cbSmartLabels), resourceCulture);

		internal static string AxisEditor_cbVisible => Resources.GetString(nameof(AxisEditor_cbVisible), resourceCulture);

		internal static string AxisEditor_checkBoxStaggerLabels => Resources.GetString(nameof(AxisEditor_checkBoxStaggerLabels), resourceCulture);

		internal static string AxisEditor_label1 => Resources.GetString(nameof(AxisEditor_label1), resourceCulture);

		internal static string AxisEditor_label10 => Resources.GetString(nameof(AxisEditor_label10), resourceCulture);

		internal static string AxisEditor_label11 => Resources.GetString(nameof(AxisEditor_label11), resourceCulture);

		internal static string AxisEditor_label12 => Resources.GetString(nameof(AxisEditor_label12), resourceCulture);

		internal static string AxisEditor_label13 => Resources.GetString(nameof(AxisEditor_label13), resourceCulture);

		internal static string AxisEditor_label2 => Resources.GetString(nameof(AxisEditor_label2), resourceCulture);

		internal static string AxisEditor_label3 => Resources.GetString(nameof(AxisEditor_label3), resourceCulture);

		internal static string AxisEditor_label4 => Resources.GetString(nameof(AxisEditor_label4), resourceCulture);

		internal static string AxisEditor_label5 => Resources.GetString(nameof(AxisEditor_label5), resourceCulture);

		internal static string AxisEditor_label6 => Resources.GetString(nameof(AxisEditor_label6), resourceCulture);

		internal static string AxisEditor_label7 => Resources.GetString(nameof(AxisEditor_label7), resourceCulture);

		internal static string AxisEditor_label8 => Resources.GetString(nameof(AxisEditor_label8), resourceCulture);

		internal static string AxisEditor_label9 => Resources.GetString(nameof(AxisEditor_label9), resourceCulture);

		internal static string AxisEditor_panelAxisType => Resources.GetString(nameof(AxisEditor_panelAxisType), resourceCulture);

		internal static string AxisEditor_rbCategories => Resources.GetString(nameof(AxisEditor_rbCategories), resourceCulture);

		internal static string AxisEditor_rbLogarithmic => Resources.GetString(nameof(AxisEditor_rbLogarithmic), resourceCulture);

		internal static string AxisEditor_rbNumeric => Resources.GetString(nameof(AxisEditor_rbNumeric), resourceCulture);

		internal static string AxisEditor_tabCommon => Resources.GetString(nameof(AxisEditor_tabCommon), resourceCulture);

		internal static string AxisEditor_tabCustomAxis => Resources.GetString(nameof(AxisEditor_tabCustomAxis), resourceCulture);

		internal static string AxisEditor_tabLabels => Resources.GetString(nameof(AxisEditor_tabLabels), resourceCulture);

		internal static string AxisEditor_tabTickmarks => Resources.GetString(nameof(AxisEditor_tabTickmarks), resourceCulture);

		internal static string AxisEditor_yaPanel1 => Resources.GetString(nameof(AxisEditor_yaPanel1), resourceCulture);

		internal static string AxisEditor_yaPanel2 => Resources.GetString(nameof(AxisEditor_yaPanel2), resourceCulture);

		internal static string AxisEditor_yaPanel3 => Resources.GetString(nameof(AxisEditor_yaPanel3), resourceCulture);

		internal static string AxisEditor_yaPanel4 => Resources.GetString(nameof(AxisEditor_yaPanel4), resourceCulture);

		internal static string AxisEditor_yaPanelMajorTick => Resources.GetString(nameof(AxisEditor_yaPanelMajorTick), resourceCulture);

		internal static string AxisTickEditor_cbVisible => Resources.GetString(nameof(AxisTickEditor_cbVisible), resourceCulture);

		internal static string AxisTickEditor_label1 => Resources.GetString(nameof(AxisTickEditor_label1), resourceCulture);

		internal static string AxisTickEditor_label2 => Resources.GetString(nameof(AxisTickEditor_label2), resourceCulture);

		internal static string AxisTickEditor_label3 => Resources.GetString(nameof(AxisTickEditor_label3), resourceCulture);

		internal static string AxisTickEditor_label5 => Resources.GetString(nameof(AxisTickEditor_label5), resourceCulture);

		internal static string Border => Resources.GetString(nameof(Border), resourceCulture);

		internal static string BtnOKText => Resources.GetString(nameof(BtnOKText), resourceCulture);

		internal static string Caption => Resources.GetString(nameof(Caption), resourceCulture);

		internal static string ChartTypePage2DTab => Resources.GetString(nameof(ChartTypePage2DTab), resourceCulture);

		internal static string ChartTypePage3DTab => Resources.GetString(nameof(ChartTypePage3DTab), resourceCulture);

		internal static string ChartTypePageApplyToExisting => Resources.GetString(nameof(ChartTypePageApplyToExisting), resourceCulture);

		internal static string ChartTypePageLabel => Resources.GetString(nameof(ChartTypePageLabel), resourceCulture);

		internal static string ChartTypePageProjection => Resources.GetString(nameof(ChartTypePageProjection), resourceCulture);

		internal static string ChartTypePageSwapAxes => Resources.GetString(nameof(ChartTypePageSwapAxes), resourceCulture);

		internal static string ChooseStyle => Resources.GetString(nameof(ChooseStyle), resourceCulture);

		internal static string ChooseTextAngle => Resources.GetString(nameof(ChooseTextAngle), resourceCulture);

		internal static string ChooseTextColor => Resources.GetString(nameof(ChooseTextColor), resourceCulture);

		internal static string Color => Resources.GetString(nameof(Color), resourceCulture);

		internal static string ColorPicker_customColorsTabText => Resources.GetString(nameof(ColorPicker_customColorsTabText), resourceCulture);

		internal static string ColorPicker_systemColorsTabText => Resources.GetString(nameof(ColorPicker_systemColorsTabText), resourceCulture);

		internal static string ColorPicker_webColorsTabText => Resources.GetString(nameof(ColorPicker_webColorsTabText), resourceCulture);

		internal static string ColorTip => Resources.GetString(nameof(ColorTip), resourceCulture);

		internal static string Columns => Resources.GetString(nameof(Columns), resourceCulture);

		internal static string DistanceFactor => Resources.GetString(nameof(DistanceFactor), resourceCulture);

		internal static string DistortionLabel => Resources.GetString(nameof(DistortionLabel), resourceCulture);

		internal static string DockTo => Resources.GetString(nameof(DockTo), resourceCulture);

		internal static string EditItemMenuFormat => Resources.GetString(nameof(EditItemMenuFormat), resourceCulture);

		internal static string Factor => Resources.GetString(nameof(Factor), resourceCulture);

		internal static string Fill => Resources.GetString(nameof(Fill), resourceCulture);

		internal static string FooterText => Resources.GetString(nameof(FooterText), resourceCulture);

		internal static string FooterVisible => Resources.GetString(nameof(FooterVisible), resourceCulture);

		internal static string Format => Resources.GetString(nameof(Format), resourceCulture);

		internal static string GridLayout => Resources.GetString(nameof(GridLayout), resourceCulture);

		internal static string GridLayout_Tooltip_Format => Resources.GetString(nameof(GridLayout_Tooltip_Format), resourceCulture);

		internal static string HeaderText => Resources.GetString(nameof(HeaderText), resourceCulture);

		internal static string HeaderVisible => Resources.GetString(nameof(HeaderVisible), resourceCulture);

		internal static string HorizontalRotationLabel => Resources.GetString(nameof(HorizontalRotationLabel), resourceCulture);

		internal static string ID_LINE => Resources.GetString(nameof(ID_LINE), resourceCulture);

		internal static string InsideArea => Resources.GetString(nameof(InsideArea), resourceCulture);

		internal static string IsOrtogonalCheckBox => Resources.GetString(nameof(IsOrtogonalCheckBox), resourceCulture);

		internal static string ItemNameKeyFormat => Resources.GetString(nameof(ItemNameKeyFormat), resourceCulture);

		internal static string LabelFormat => Resources.GetString(nameof(LabelFormat), resourceCulture);

		internal static string LabelLightPreview => Resources.GetString(nameof(LabelLightPreview), resourceCulture);

		internal static string LabelLightRatio => Resources.GetString(nameof(LabelLightRatio), resourceCulture);

		internal static string LabelLightSrc => Resources.GetString(nameof(LabelLightSrc), resourceCulture);

		internal static string LabelLightType => Resources.GetString(nameof(LabelLightType), resourceCulture);

		internal static string LayoutStyleColumn => Resources.GetString(nameof(LayoutStyleColumn), resourceCulture);

		internal static string LayoutStyleRow => Resources.GetString(nameof(LayoutStyleRow), resourceCulture);

		internal static string LayoutStyleTable => Resources.GetString(nameof(LayoutStyleTable), resourceCulture);

		internal static string LegendProperties => Resources.GetString(nameof(LegendProperties), resourceCulture);

		internal static string LegendSpace => Resources.GetString(nameof(LegendSpace), resourceCulture);

		internal static string LegendTitle => Resources.GetString(nameof(LegendTitle), resourceCulture);

		internal static string LightDirection => Resources.GetString(nameof(LightDirection), resourceCulture);

		internal static string LightDirectionToolTip => Resources.GetString(nameof(LightDirectionToolTip), resourceCulture);

		internal static string LineStyle => Resources.GetString(nameof(LineStyle), resourceCulture);

		internal static string LineStyleTip => Resources.GetString(nameof(LineStyleTip), resourceCulture);

		internal static string ListItemEmpty => Resources.GetString(nameof(ListItemEmpty), resourceCulture);

		internal static string MarkerAlignment => Resources.GetString(nameof(MarkerAlignment), resourceCulture);

		internal static string MarkerLabelFormat => Resources.GetString(nameof(MarkerLabelFormat), resourceCulture);

		internal static string MarkerShape => Resources.GetString(nameof(MarkerShape), resourceCulture);

		internal static string MarkerSize => Resources.GetString(nameof(MarkerSize), resourceCulture);

		internal static string Name => Resources.GetString(nameof(Name), resourceCulture);

		internal static string NewLegend => Resources.GetString(nameof(NewLegend), resourceCulture);

		internal static string Position => Resources.GetString(nameof(Position), resourceCulture);

		internal static string Projection => Resources.GetString(nameof(Projection), resourceCulture);

		internal static string ProjectionDXLabel => Resources.GetString(nameof(ProjectionDXLabel), resourceCulture);

		internal static string ProjectionDYLabel => Resources.GetString(nameof(ProjectionDYLabel), resourceCulture);

		internal static string ProjectionToolTip => Resources.GetString(nameof(ProjectionToolTip), resourceCulture);

		internal static string PropertyEditorFormText => Resources.GetString(nameof(PropertyEditorFormText), resourceCulture);

		internal static string RbText_Ambient => Resources.GetString(nameof(RbText_Ambient), resourceCulture);

		internal static string RbText_FiniteDirectional => Resources.GetString(nameof(RbText_FiniteDirectional), resourceCulture);

		internal static string RbText_InfiniteDirectional => Resources.GetString(nameof(RbText_InfiniteDirectional), resourceCulture);

		internal static string Rows => Resources.GetString(nameof(Rows), resourceCulture);

		internal static string SetBold => Resources.GetString(nameof(SetBold), resourceCulture);

		internal static string SetFontFamily => Resources.GetString(nameof(SetFontFamily), resourceCulture);

		internal static string SetFontSize => Resources.GetString(nameof(SetFontSize), resourceCulture);

		internal static string SetItalic => Resources.GetString(nameof(SetItalic), resourceCulture);

		internal static string SetTextAlignment => Resources.GetString(nameof(SetTextAlignment), resourceCulture);

		internal static string SetUnderline => Resources.GetString(nameof(SetUnderline), resourceCulture);

		internal static string Style => Resources.GetString(nameof(Style), resourceCulture);

		internal static string StyleNameFormEmptyStyleName => Resources.GetString(nameof(StyleNameFormEmptyStyleName), resourceCulture);

		internal static string T0138 => Resources.GetString(nameof(T0138), resourceCulture);

		internal static string T0139 => Resources.GetString(nameof(T0139), resourceCulture);

		internal static string T0140 => Resources.GetString(nameof(T0140), resourceCulture);

		internal static string Template => Resources.GetString(nameof(Template), resourceCulture);

		internal static string TemplateTip => Resources.GetString(nameof(TemplateTip), resourceCulture);

		internal static string Text => Resources.GetString(nameof(Text), resourceCulture);

		internal static string Toolbar3DCheck => Resources.GetString(nameof(Toolbar3DCheck), resourceCulture);

		internal static string VerticalRotationLabel => Resources.GetString(nameof(VerticalRotationLabel), resourceCulture);

		internal static string Visible => Resources.GetString(nameof(Visible), resourceCulture);

		internal static string Weight => Resources.GetString(nameof(Weight), resourceCulture);

		internal static string WeightTip => Resources.GetString(nameof(WeightTip), resourceCulture);

		internal static string WizardAddSeriesToContinue => Resources.GetString(nameof(WizardAddSeriesToContinue), resourceCulture);

		internal static string WizardAutoRunWizard => Resources.GetString(nameof(WizardAutoRunWizard), resourceCulture);

		internal static string WizardAutoRunWizard_ToolTip => Resources.GetString(nameof(WizardAutoRunWizard_ToolTip), resourceCulture);

		internal static string WizardCancelButton => Resources.GetString(nameof(WizardCancelButton), resourceCulture);

		internal static string WizardFinishButton => Resources.GetString(nameof(WizardFinishButton), resourceCulture);

		internal static string WizardFormText => Resources.GetString(nameof(WizardFormText), resourceCulture);

		internal static string WizardLegendPage_checkBoxDisplayLegend_Text => Resources.GetString(nameof(WizardLegendPage_checkBoxDisplayLegend_Text), resourceCulture);

		internal static string WizardLegendPage_checkBoxLegendInside_Text => Resources.GetString(nameof(WizardLegendPage_checkBoxLegendInside_Text), resourceCulture);

		internal static string WizardLegendPage_lblCols_Text => Resources.GetString(nameof(WizardLegendPage_lblCols_Text), resourceCulture);

		internal static string WizardLegendPage_lblFont_Text => Resources.GetString(nameof(WizardLegendPage_lblFont_Text), resourceCulture);

		internal static string WizardLegendPage_lblRows_Text => Resources.GetString(nameof(WizardLegendPage_lblRows_Text), resourceCulture);

		internal static string WizardLegendPage_panelSeriesCollection_Text => Resources.GetString(nameof(WizardLegendPage_panelSeriesCollection_Text), resourceCulture);

		internal static string WizardLegendPage_pnlLabels_Text => Resources.GetString(nameof(WizardLegendPage_pnlLabels_Text), resourceCulture);

		internal static string WizardLegendPage_rbStyleColumn_Text => Resources.GetString(nameof(WizardLegendPage_rbStyleColumn_Text), resourceCulture);

		internal static string WizardLegendPage_rbStyleRow_Text => Resources.GetString(nameof(WizardLegendPage_rbStyleRow_Text), resourceCulture);

		internal static string WizardLegendPage_rbStyleTable_Text => Resources.GetString(nameof(WizardLegendPage_rbStyleTable_Text), resourceCulture);

		internal static string WizardLegendPage_yaPanelGridLayout_Text => Resources.GetString(nameof(WizardLegendPage_yaPanelGridLayout_Text), resourceCulture);

		internal static string WizardLegendPage_yaPanelPosition_Text => Resources.GetString(nameof(WizardLegendPage_yaPanelPosition_Text), resourceCulture);

		internal static string WizardNextButton => Resources.GetString(nameof(WizardNextButton), resourceCulture);

		internal static string WizardNextButton_ToolTip => Resources.GetString(nameof(WizardNextButton_ToolTip), resourceCulture);

		internal static string WizardPrevStepButton => Resources.GetString(nameof(WizardPrevStepButton), resourceCulture);

		internal static string WizardPrevStepButton_ToolTip => Resources.GetString(nameof(WizardPrevStepButton_ToolTip), resourceCulture);

		internal static string WizardStepCaptionAppearance => Resources.GetString(nameof(WizardStepCaptionAppearance), resourceCulture);

		internal static string WizardStepCaptionAxes => Resources.GetString(nameof(WizardStepCaptionAxes), resourceCulture);

		internal static string WizardStepCaptionChartType => Resources.GetString(nameof(WizardStepCaptionChartType), resourceCulture);

		internal static string WizardStepCaptionDefineSeries => Resources.GetString(nameof(WizardStepCaptionDefineSeries), resourceCulture);

		internal static string WizardStepCaptionLegends => Resources.GetString(nameof(WizardStepCaptionLegends), resourceCulture);

		internal static string WizardStepCaptionTitles => Resources.GetString(nameof(WizardStepCaptionTitles), resourceCulture);

		internal static string WizardStepDescription => Resources.GetString(nameof(WizardStepDescription), resourceCulture);

		internal static string WizardStepDescription0 => Resources.GetString(nameof(WizardStepDescription0), resourceCulture);

		internal static string WizardStepDescription1 => Resources.GetString(nameof(WizardStepDescription1), resourceCulture);

		internal static string WizardStepDescription2 => Resources.GetString(nameof(WizardStepDescription2), resourceCulture);

		internal static string WizardStepDescription3 => Resources.GetString(nameof(WizardStepDescription3), resourceCulture);

		internal static string WizardStepDescription4 => Resources.GetString(nameof(WizardStepDescription4), resourceCulture);

		internal static string WizardStepDescription5 => Resources.GetString(nameof(WizardStepDescription5), resourceCulture);

		internal static string WizardStepTitleAppearance => Resources.GetString(nameof(WizardStepTitleAppearance), resourceCulture);

		internal static string WizardStepTitleAxes => Resources.GetString(nameof(WizardStepTitleAxes), resourceCulture);

		internal static string WizardStepTitleChartType => Resources.GetString(nameof(WizardStepTitleChartType), resourceCulture);

		internal static string WizardStepTitleDefineSeries => Resources.GetString(nameof(WizardStepTitleDefineSeries), resourceCulture);

		internal static string WizardStepTitleLegends => Resources.GetString(nameof(WizardStepTitleLegends), resourceCulture);

		internal static string WizardStepTitleTitles => Resources.GetString(nameof(WizardStepTitleTitles), resourceCulture);

		internal static string WizardValidateButton => Resources.GetString(nameof(WizardValidateButton), resourceCulture);

		internal static string XmlFileFilter => Resources.GetString(nameof(XmlFileFilter), resourceCulture);

		internal static string ZDepthLabel => Resources.GetString(nameof(ZDepthLabel), resourceCulture);

		internal static string _3d => Resources.GetString(nameof(_3d), resourceCulture);

		internal static string bapo => Resources.GetString(nameof(bapo), resourceCulture);

		internal static string bapp => Resources.GetString(nameof(bapp), resourceCulture);

		internal static string bapq => Resources.GetString(nameof(bapq), resourceCulture);

		internal static string bapr => Resources.GetString(nameof(bapr), resourceCulture);

		internal static string baps => Resources.GetString(nameof(baps), resourceCulture);

		internal static string barn => Resources.GetString(nameof(barn), resourceCulture);

		internal static string baro => Resources.GetString(nameof(baro), resourceCulture);

		internal static string barp => Resources.GetString(nameof(barp), resourceCulture);

		internal static string barq => Resources.GetString(nameof(barq), resourceCulture);

		internal static string barr => Resources.GetString(nameof(barr), resourceCulture);

		internal static string bars => Resources.GetString(nameof(bars), resourceCulture);

		internal static string bart => Resources.GetString(nameof(bart), resourceCulture);

		internal static string baru => Resources.GetString(nameof(baru), resourceCulture);

		internal static string barv => Resources.GetString(nameof(barv), resourceCulture);

		internal static string barw => Resources.GetString(nameof(barw), resourceCulture);

		internal static string barx => Resources.GetString(nameof(barx), resourceCulture);

		internal static string bary => Resources.GetString(nameof(bary), resourceCulture);

		internal static string barz => Resources.GetString(nameof(barz), resourceCulture);

		internal static string basa => Resources.GetString(nameof(basa), resourceCulture);

		internal static string basb => Resources.GetString(nameof(basb), resourceCulture);

		internal static string basc => Resources.GetString(nameof(basc), resourceCulture);

		internal static string basd => Resources.GetString(nameof(basd), resourceCulture);

		internal static string basf => Resources.GetString(nameof(basf), resourceCulture);

		internal static string basg => Resources.GetString(nameof(basg), resourceCulture);

		internal static string bash => Resources.GetString(nameof(bash), resourceCulture);

		internal static string basi => Resources.GetString(nameof(basi), resourceCulture);

		internal static string basj => Resources.GetString(nameof(basj), resourceCulture);

		internal static string bask => Resources.GetString(nameof(bask), resourceCulture);

		internal static string basl => Resources.GetString(nameof(basl), resourceCulture);

		internal static string basm => Resources.GetString(nameof(basm), resourceCulture);

		internal static string basn => Resources.GetString(nameof(basn), resourceCulture);

		internal static string baso => Resources.GetString(nameof(baso), resourceCulture);

		internal static string basp => Resources.GetString(nameof(basp), resourceCulture);

		internal static string batc => Resources.GetString(nameof(batc), resourceCulture);

		internal static string batd => Resources.GetString(nameof(batd), resourceCulture);

		internal static string bate => Resources.GetString(nameof(bate), resourceCulture);

		internal static string batf => Resources.GetString(nameof(batf), resourceCulture);

		internal static string batm => Resources.GetString(nameof(batm), resourceCulture);

		internal static string batn => Resources.GetString(nameof(batn), resourceCulture);

		internal static string bazv => Resources.GetString(nameof(bazv), resourceCulture);

		internal static string bazw => Resources.GetString(nameof(bazw), resourceCulture);

		internal static string bazx => Resources.GetString(nameof(bazx), resourceCulture);

		internal static string bazy => Resources.GetString(nameof(bazy), resourceCulture);

		internal static string bazz => Resources.GetString(nameof(bazz), resourceCulture);

		internal static string bbaa => Resources.GetString(nameof(bbaa), resourceCulture);

		internal static string bbab => Resources.GetString(nameof(bbab), resourceCulture);

		internal static string bbac => Resources.GetString(nameof(bbac), resourceCulture);

		internal static string bbaj => Resources.GetString(nameof(bbaj), resourceCulture);

		internal static string bbak => Resources.GetString(nameof(bbak), resourceCulture);

		internal static string bbal => Resources.GetString(nameof(bbal), resourceCulture);

		internal static string bbam => Resources.GetString(nameof(bbam), resourceCulture);

		internal static string bban => Resources.GetString(nameof(bban), resourceCulture);

		internal static string bbao => Resources.GetString(nameof(bbao), resourceCulture);

		internal static string bbap => Resources.GetString(nameof(bbap), resourceCulture);

		internal static string bbaq => Resources.GetString(nameof(bbaq), resourceCulture);

		internal static string bbas => Resources.GetString(nameof(bbas), resourceCulture);

		internal static string bbgc => Resources.GetString(nameof(bbgc), resourceCulture);

		internal static string bbgd => Resources.GetString(nameof(bbgd), resourceCulture);

		internal static string bbgg => Resources.GetString(nameof(bbgg), resourceCulture);

		internal static string bbio => Resources.GetString(nameof(bbio), resourceCulture);

		internal static string bbkb => Resources.GetString(nameof(bbkb), resourceCulture);

		internal static string bbkc => Resources.GetString(nameof(bbkc), resourceCulture);

		internal static string bbke => Resources.GetString(nameof(bbke), resourceCulture);

		internal static string bbkf => Resources.GetString(nameof(bbkf), resourceCulture);

		internal static string bbkg => Resources.GetString(nameof(bbkg), resourceCulture);

		internal static string bbkh => Resources.GetString(nameof(bbkh), resourceCulture);

		internal static string bbki => Resources.GetString(nameof(bbki), resourceCulture);

		internal static string bbkj => Resources.GetString(nameof(bbkj), resourceCulture);

		internal static string bbkk => Resources.GetString(nameof(bbkk), resourceCulture);

		internal static string bbkl => Resources.GetString(nameof(bbkl), resourceCulture);

		internal static string bbkm => Resources.GetString(nameof(bbkm), resourceCulture);

		internal static string bbkn => Resources.GetString(nameof(bbkn), resourceCulture);

		internal static string bbko => Resources.GetString(nameof(bbko), resourceCulture);

		internal static string bbkp => Resources.GetString(nameof(bbkp), resourceCulture);

		internal static string bbkq => Resources.GetString(nameof(bbkq), resourceCulture);

		internal static string bbkr => Resources.GetString(nameof(bbkr), resourceCulture);

		internal static string bbks => Resources.GetString(nameof(bbks), resourceCulture);

		internal static string bbkt => Resources.GetString(nameof(bbkt), resourceCulture);

		internal static string bbku => Resources.GetString(nameof(bbku), resourceCulture);

		internal static string bbkv => Resources.GetString(nameof(bbkv), resourceCulture);

		internal static string bbkw => Resources.GetString(nameof(bbkw), resourceCulture);

		internal static string bblb => Resources.GetString(nameof(bblb), resourceCulture);

		internal static string bblc => Resources.GetString(nameof(bblc), resourceCulture);

		internal static string bbld => Resources.GetString(nameof(bbld), resourceCulture);

		internal static string bble => Resources.GetString(nameof(bble), resourceCulture);

		internal static string bblf => Resources.GetString(nameof(bblf), resourceCulture);

		internal static string bblg => Resources.GetString(nameof(bblg), resourceCulture);

		internal static string bblh => Resources.GetString(nameof(bblh), resourceCulture);

		internal static string bbls => Resources.GetString(nameof(bbls), resourceCulture);

		internal static string bblt => Resources.GetString(nameof(bblt), resourceCulture);

		internal static string bblu => Resources.GetString(nameof(bblu), resourceCulture);

		internal static string bblv => Resources.GetString(nameof(bblv), resourceCulture);

		internal static string bblw => Resources.GetString(nameof(bblw), resourceCulture);

		internal static string bblx => Resources.GetString(nameof(bblx), resourceCulture);

		internal static string bbly => Resources.GetString(nameof(bbly), resourceCulture);

		internal static string bblz => Resources.GetString(nameof(bblz), resourceCulture);

		internal static string bbma => Resources.GetString(nameof(bbma), resourceCulture);

		internal static string bbmb => Resources.GetString(nameof(bbmb), resourceCulture);

		internal static string bbmc => Resources.GetString(nameof(bbmc), resourceCulture);

		internal static string bbmd => Resources.GetString(nameof(bbmd), resourceCulture);

		internal static string bbme => Resources.GetString(nameof(bbme), resourceCulture);

		internal static string bbmf => Resources.GetString(nameof(bbmf), resourceCulture);

		internal static string bbmn => Resources.GetString(nameof(bbmn), resourceCulture);

		internal static string bbmo => Resources.GetString(nameof(bbmo), resourceCulture);

		internal static string bbmp => Resources.GetString(nameof(bbmp), resourceCulture);

		internal static string bbmq => Resources.GetString(nameof(bbmq), resourceCulture);

		internal static string bbmr => Resources.GetString(nameof(bbmr), resourceCulture);

		internal static string bbms => Resources.GetString(nameof(bbms), resourceCulture);

		internal static string bbmt => Resources.GetString(nameof(bbmt), resourceCulture);

		internal static string bbmu => Resources.GetString(nameof(bbmu), resourceCulture);

		internal static string bbmv => Resources.GetString(nameof(bbmv), resourceCulture);

		internal static string bbmw => Resources.GetString(nameof(bbmw), resourceCulture);

		internal static string bboj => Resources.GetString(nameof(bboj), resourceCulture);

		internal static string bbok => Resources.GetString(nameof(bbok), resourceCulture);

		internal static string bbol => Resources.GetString(nameof(bbol), resourceCulture);

		internal static string bbom => Resources.GetString(nameof(bbom), resourceCulture);

		internal static string bbon => Resources.GetString(nameof(bbon), resourceCulture);

		internal static string bboo => Resources.GetString(nameof(bboo), resourceCulture);

		internal static string bbop => Resources.GetString(nameof(bbop), resourceCulture);

		internal static string bbor => Resources.GetString(nameof(bbor), resourceCulture);

		internal static string bbos => Resources.GetString(nameof(bbos), resourceCulture);

		internal static string bbot => Resources.GetString(nameof(bbot), resourceCulture);

		internal static string bbou => Resources.GetString(nameof(bbou), resourceCulture);

		internal static string bbov => Resources.GetString(nameof(bbov), resourceCulture);

		internal static string bbow => Resources.GetString(nameof(bbow), resourceCulture);

		internal static string bbox => Resources.GetString(nameof(bbox), resourceCulture);

		internal static string bboy => Resources.GetString(nameof(bboy), resourceCulture);

		internal static string bboz => Resources.GetString(nameof(bboz), resourceCulture);

		internal static string bbpa => Resources.GetString(nameof(bbpa), resourceCulture);

		internal static string bbpb => Resources.GetString(nameof(bbpb), resourceCulture);

		internal static string bbpc => Resources.GetString(nameof(bbpc), resourceCulture);

		internal static string bbpd => Resources.GetString(nameof(bbpd), resourceCulture);

		internal static string bbpe => Resources.GetString(nameof(bbpe), resourceCulture);

		internal static string bbpf => Resources.GetString(nameof(bbpf), resourceCulture);

		internal static string bbpg => Resources.GetString(nameof(bbpg), resourceCulture);

		internal static string bbpn => Resources.GetString(nameof(bbpn), resourceCulture);

		internal static string bbpo => Resources.GetString(nameof(bbpo), resourceCulture);

		internal static string bqg => Resources.GetString(nameof(bqg), resourceCulture);

		internal static string bqh => Resources.GetString(nameof(bqh), resourceCulture);

		internal static string bsh => Resources.GetString(nameof(bsh), resourceCulture);

		internal static string bsi => Resources.GetString(nameof(bsi), resourceCulture);

		internal static string byq => Resources.GetString(nameof(byq), resourceCulture);

		internal static string byr => Resources.GetString(nameof(byr), resourceCulture);

		internal static string bys => Resources.GetString(nameof(bys), resourceCulture);

		internal static string byt => Resources.GetString(nameof(byt), resourceCulture);

		internal static string byu => Resources.GetString(nameof(byu), resourceCulture);

		internal static string byv => Resources.GetString(nameof(byv), resourceCulture);

		internal static string byw => Resources.GetString(nameof(byw), resourceCulture);

		internal static string byx => Resources.GetString(nameof(byx), resourceCulture);

		internal static string byy => Resources.GetString(nameof(byy), resourceCulture);

		internal static string dockAlignLabel => Resources.GetString(nameof(dockAlignLabel), resourceCulture);

		internal static string enabledCheckBox => Resources.GetString(nameof(enabledCheckBox), resourceCulture);

		internal static string find => Resources.GetString(nameof(find), resourceCulture);

		internal static string fontPanel => Resources.GetString(nameof(fontPanel), resourceCulture);

		internal static string nameLabel => Resources.GetString(nameof(nameLabel), resourceCulture);

		internal static string nameTextBox => Resources.GetString(nameof(nameTextBox), resourceCulture);

		internal static string propertiesPanel => Resources.GetString(nameof(propertiesPanel), resourceCulture);

		internal static string s108 => Resources.GetString(nameof(s108), resourceCulture);

		internal static string textPanel => Resources.GetString(nameof(textPanel), resourceCulture);

		internal static string titlesListPanel => Resources.GetString(nameof(titlesListPanel), resourceCulture);
	}
}
