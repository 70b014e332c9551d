/*
 * Supplies smart-panel pages shared by the map designer. PageBase pages receive the MapDesigner in
 * their constructor and keep it. InitializeControls can then reach the map's ReportItem and
 * property objects while binding editors to the ItemDesignerBase it is handed. The general,
 * visibility and data output pages derive from PageBase, while AppearancePage is generic over any
 * ItemDesignerBase and supplies border and background editors that other pages reuse by
 * subclassing.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	static class MapPages
	{
		internal abstract class PageBase : ItemBasePage<ItemDesignerBase>
		{
			/// <summary>
			/// A null designer is rejected here with ArgumentNullException; since the property's
			/// setter is private and only assigned after this check, MapDesigner is never null for
			/// derived pages.
			/// </summary>
			protected PageBase(IServiceProvider serviceProvider, MapDesigner designer, string panelName)
				: base(serviceProvider, panelName)
			{
				if (designer == null)
				{
					throw new ArgumentNullException(nameof(designer));
				}
				this.MapDesigner = designer;
			}

			protected MapDesigner MapDesigner
			{
				get; private set;
			}
		}

		internal class GeneralPage : PageBase
		{
			public GeneralPage(IServiceProvider serviceProvider, MapDesigner designer)
				: base(serviceProvider, designer, "General_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, ItemDesignerBase designer)
			{
				// Name and tooltip come from the map's report item. The antialiasing pair is bound
				// to the passed designer but takes its property names from the stored MapDesigner.
				controls.Add(new ReportItemNameAndToolTipEditor(ServiceProvider, this.MapDesigner.ReportItem));
				AddTable(new[,] { {
					CreateEditor(MapSmartPanel.Antialiasing, designer, this.MapDesigner.AntiAliasingProperty.Name),
					CreateEditor(MapSmartPanel.AntialiasingQuality, designer, this.MapDesigner.TextAntiAliasingQualityProperty.Name)
				} });
			}
		}

		internal class VisibilityPage : PageBase
		{
			public VisibilityPage(IServiceProvider serviceProvider, MapDesigner designer)
				: base(serviceProvider, designer, "Visibility_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, ItemDesignerBase designer)
			{
				// The report item's Visibility is wrapped together with the same item cast to
				// ReportItem before it is given to the visibility editor.
				controls.Add(new VisibilityEditor(ServiceProvider, new VisibilityWrapper(this.MapDesigner.ReportItem.Visibility, (ReportItem)this.MapDesigner.ReportItem)));
			}
		}

		internal class AppearancePage<T> : ItemBasePage<T> where T : ItemDesignerBase
		{
			/// <summary>
			/// Flags enum: Default is 0 and ShadowOffset is 1, so Default means no option is set.
			/// </summary>
			[Flags]
			public enum Options
			{
				Default,
				ShadowOffset
			}

			private readonly Options _options;

			public AppearancePage(IServiceProvider serviceProvider)
				: this(serviceProvider, Options.Default)
			{
			}

			public AppearancePage(IServiceProvider serviceProvider, Options options)
				: base(serviceProvider, "Appearance_Panel")
			{
				_options = options;
			}

			/// <summary>
			/// Adds an indented Border group (style and width in one row, then color below) and an
			/// indented Background group of color, gradient type and gradient end color. Derived
			/// pages can call this first and append their own editors after it.
			/// </summary>
			protected override void InitializeControls(Control.ControlCollection controls, T designer)
			{
				controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = CommonSmartPanel.Border });
				controls.Add(TableLayoutContainer.Create(ServiceProvider,
					new[,] { { CreateEditor(CommonSmartPanel.BorderStyleLabel, designer, Styles.BorderStyle),
					CreateEditor(CommonSmartPanel.BorderWidthLabel, designer, Styles.BorderWidth)} }).Indent());
				controls.Add(CreateEditor(CommonSmartPanel.BorderColorLabel, designer, Styles.BorderColor).Indent());
				controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = CommonSmartPanel.BackgroundLabel });
				AddEditor(CommonSmartPanel.BackgroundColorLabel, designer, Styles.BackgroundColor).Indent();
				AddEditor(CommonSmartPanel.BackgroundFillGradientLabel, designer, Styles.BackgroundGradientType).Indent();
				AddEditor(CommonSmartPanel.BackgroundFillGradientEndColorLabel, designer, Styles.BackgroundGradientEndColor).Indent();
			}
		}

		internal class DataOutputPage : PageBase
		{
			public DataOutputPage(IServiceProvider serviceProvider, MapDesigner designer)
				: base(serviceProvider, designer, "DataOutput_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, ItemDesignerBase designer)
			{
				controls.Add(new ElementNameAndOutputEditor(ServiceProvider, this.MapDesigner.ReportItem, false, false));
			}
		}
	}
}
