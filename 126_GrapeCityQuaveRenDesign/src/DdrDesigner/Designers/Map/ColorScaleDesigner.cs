/*
 * Builds the design-time model for a map color scale, exposing its properties to the property grid
 * and offering a step-by-step smart-panel wizard. The outer designer registers the scale's own
 * appearance properties plus two nested designers, one for label settings and one for the title,
 * as Elements-category properties. The nested LabelsDesigner and TitleDesigner wrap the same model
 * objects and each also provides a single-page wizard of its own. CreateWizard on the outer
 * designer chains seven pages, each attached to whichever designer owns the settings that page
 * edits.
 */
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.CommonPages;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.MapColorScalePages;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.SubitemPages;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.UI;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.UI;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Many classes used in the method")]
	internal sealed class ColorScaleDesigner : DockableSubItemDesigner, IWizardProvider
	{
		/// <summary>
		/// The base constructor chain passes a null size designer and builds Location and Action,
		/// so both are ready when this body runs.
		/// </summary>
		public ColorScaleDesigner(MapColorScale colorScale)
			: base(colorScale)
		{
			Title = new TitleDesigner(colorScale.MapColorScaleTitle);
			Labels = new LabelsDesigner(colorScale);

			// Supplies the scale's default width, height and unit to the inherited Size designer's
			// auto-size settings.
			Size.SetAutoSize(MapColorScale.Defaults.Width, MapColorScale.Defaults.HeightDefaultValue, MapColorScale.Defaults.SizeUnitDefaultValue.ToString());

			AddProperty(colorScale, m => m.NoDataText, Categories.Appearance);
			// The descriptors returned here are kept in public fields so other code can address
			// these two specific properties.
			ColorBarBorderColorProperty = AddProperty(colorScale, m => m.ColorBarBorderColor, Categories.Appearance);
			RangeGapColorProperty = AddProperty(colorScale, m => m.RangeGapColor, Categories.Appearance);

			AddProperty(this, m => m.Title, Categories.Elements);
			AddProperty(this, m => m.Labels, Categories.Elements);

			// Style converters and the Rdl2008 setting are applied before RegisterStyles, which
			// then exposes only the listed style members.
			Style.SetBordersNotExpandableTypeConverters();
			Style.SetRdl2008();
			RegisterStyles(this, Style, Styles.BorderStyle, Styles.BorderWidth, Styles.BorderColor, Styles.BackgroundColor, Styles.BackgroundGradientType, Styles.BackgroundGradientEndColor, Styles.ShadowOffset, Styles.Font, Styles.Color, Styles.TextDecoration);

			Action.SmartPanelTitle = MapSmartPanel.MapColorScalePagesTitle;
		}

		public LabelsDesigner Labels { get; private set; }

		public TitleDesigner Title { get; private set; }

		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Many classes used in the method")]
		public IWizardNavigator CreateWizard()
		{
			string wizardTitle = MapSmartPanel.MapColorScalePagesTitle;
			// Both leading arguments are null, and Site ties the wizard to this designer's site.
			var wizard = new WizardGroup(null, null, Site);

			DesignerActionPage page = new GeneralPage(Site).Attach(this, true);
			wizard.AddStep(page,
				wizardTitle,
				MapSmartPanel.StepGeneral,
				MapSmartPanel.General_16);

			page = new LabelsPage(Site).Attach(Labels, true);
			wizard.AddStep(page,
				wizardTitle,
				MapSmartPanel.StepLabels,
				MapSmartPanel.Labels_16);

			page = new TitlePage(Site).Attach(Title, true);
			wizard.AddStep(page,
				wizardTitle,
				MapSmartPanel.StepTitle,
				MapSmartPanel.Title_16);

			page = new AppearancePage(Site).Attach(this, true);
			wizard.AddStep(page,
				wizardTitle,
				MapSmartPanel.StepAppearance,
				MapSmartPanel.Appearance_16);

			page = new FontPage(Site).Attach(Style, true);
			wizard.AddStep(page,
				wizardTitle,
				MapSmartPanel.StepFont,
				MapSmartPanel.Font_16);

			page = new VisibilityPage(Site).Attach(this, true);
			wizard.AddStep(page,
				wizardTitle,
				MapSmartPanel.StepVisibility,
				MapSmartPanel.Visibility_16);

			page = new NavigationPage(Site).Attach(Action, true);
			wizard.AddStep(page,
				wizardTitle,
				MapSmartPanel.StepNavigation,
				MapSmartPanel.Navigation_16);

			return wizard;
		}

		public readonly PropertyDescriptor ColorBarBorderColorProperty;

		public readonly PropertyDescriptor RangeGapColorProperty;

		/// <summary>
		/// Wraps the same MapColorScale as the outer designer but exposes only its six label
		/// settings, which are added without a category.
		/// </summary>
		internal sealed class LabelsDesigner : ItemDesignerBase, IWizardProvider
		{
			public LabelsDesigner(MapColorScale scale)
			{
				DisplayProperty = AddProperty(scale, m => m.LabelBehavior);
				HideEndLabelsProperty = AddProperty(scale, m => m.HideEndLabels);
				// The label format gets FormatUITypeEditor as its drop-down editor in the property
				// grid.
				FormatProperty = AddProperty(scale, m => m.LabelFormat, new EditorAttribute(typeof(FormatUITypeEditor), typeof(System.Drawing.Design.UITypeEditor)));
				PlacementProperty = AddProperty(scale, m => m.LabelPlacement);
				TickMarkLengthProperty = AddProperty(scale, m => m.TickMarkLength);
				IntervalProperty = AddProperty(scale, m => m.LabelInterval);
			}

			[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Many classes used in the method")]
			public IWizardNavigator CreateWizard()
			{
				var wizard = new WizardGroup(null, null, Site);

				var page = new LabelsPage(Site).Attach(this, true);
				wizard.AddStep(page,
					MapSmartPanel.MapColorScalePagesTitle,
					MapSmartPanel.StepLabels,
					MapSmartPanel.Labels_16);

				return wizard;
			}

			public readonly PropertyDescriptor DisplayProperty;

			public readonly PropertyDescriptor HideEndLabelsProperty;

			public readonly PropertyDescriptor FormatProperty;

			public readonly PropertyDescriptor PlacementProperty;

			public readonly PropertyDescriptor TickMarkLengthProperty;

			public readonly PropertyDescriptor IntervalProperty;
		}

		/// <summary>
		/// Exposes the title caption and a reduced style set (font, color, text decoration and
		/// alignment) for the color scale's title.
		/// </summary>
		internal sealed class TitleDesigner : ItemDesignerBase, IWizardProvider
		{
			public TitleDesigner(MapColorScaleTitle title)
			{
				CaptionProperty = AddProperty(title, m => m.Caption);

				// If the title has no Style yet, a new one is assigned to the model itself, so the
				// StyleDesigner always wraps an object stored on the title.
				Style = new StyleDesigner(title.Style ?? (title.Style = new Style()));
				// Text alignment is edited through TextAlignEnumExpressionInfoConverter.
				Style.SetTextAlignTypeConverter<TextAlignEnumExpressionInfoConverter>();
				Style.SetRdl2008();
				RegisterStyles(this, Style, Styles.Font, Styles.Color, Styles.TextDecoration, Styles.TextAlign);
			}

			[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Many classes used in the method")]
			public IWizardNavigator CreateWizard()
			{
				var wizard = new WizardGroup(null, null, Site);

				var page = new TitlePage(Site).Attach(this, true);
				wizard.AddStep(page,
					MapSmartPanel.MapColorScalePagesTitle,
					MapSmartPanel.StepTitle,
					MapSmartPanel.Labels_16);

				return wizard;
			}

			public readonly PropertyDescriptor CaptionProperty;

			public readonly StyleDesigner Style;
		}
	}
}
