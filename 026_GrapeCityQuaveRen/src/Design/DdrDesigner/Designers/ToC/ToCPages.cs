/*
 * Holds the panel pages shown for a TocDesigner. Each page passes its panel name to the shared
 * base and, in InitializeControls, adds the editors for that panel: name and tooltip, visibility,
 * border and background styles, or data element output. The general, visibility and data output
 * pages edit TocDesigner.ReportItem. The appearance page builds its style editors from the
 * designer passed into InitializeControls.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using IServiceProvider = System.IServiceProvider;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ToC
{
	internal static class ToCPages
	{
		#region Pages
		internal abstract class ToCPageBase : ItemBasePage<ItemDesignerBase>
		{
			/// <summary>
			/// The null check runs after the base constructor, so a null designer is rejected only
			/// once the base page has been built.
			/// </summary>
			protected ToCPageBase(IServiceProvider serviceProvider, TocDesigner designer, string panelName)
				: base(serviceProvider, panelName)
			{
				if (designer == null)
					throw new ArgumentNullException(nameof(designer));
				TocDesigner = designer;
			}

			protected TocDesigner TocDesigner { get; private set; }
		}

		internal class GeneralPage : ToCPageBase
		{
			public GeneralPage(IServiceProvider serviceProvider, TocDesigner designer)
				: base(serviceProvider, designer, "General_Panel") {}

			protected override void InitializeControls(Control.ControlCollection controls, ItemDesignerBase designer)
			{
				controls.Add(
					new ReportItemNameAndToolTipEditor(this.ServiceProvider, TocDesigner.ReportItem)
				);
			}
		}

		internal class VisibilityPage : ToCPageBase
		{
			public VisibilityPage(IServiceProvider serviceProvider, TocDesigner designer)
				: base(serviceProvider, designer, "Visibility_Panel") {}

			protected override void InitializeControls(Control.ControlCollection controls, ItemDesignerBase designer)
			{
				controls.Add(
					new VisibilityEditor(this.ServiceProvider, new VisibilityWrapper(TocDesigner.ReportItem.Visibility, TocDesigner.ReportItem))
				);
			}
		}

		internal class AppearancePage : ToCPageBase
		{
			public AppearancePage(IServiceProvider serviceProvider, TocDesigner designer)
				: base(serviceProvider, designer, "Appearance_Panel") {}

			protected override void InitializeControls(Control.ControlCollection controls, ItemDesignerBase designer)
			{
				controls.Add(new ControlGroupHeadingLabel(this.ServiceProvider)
				{
					Text = CommonSmartPanel.Border
				});
				// A one-row, two-column layout puts border style and border width side by side,
				// indented one level under the Border heading.
				controls.Add(TableLayoutContainer.Create(this.ServiceProvider, new[,]
				{
					{
						CreateEditor(CommonSmartPanel.BorderStyleLabel, designer, Styles.BorderStyle),
						CreateEditor(CommonSmartPanel.BorderWidthLabel, designer, Styles.BorderWidth)
					}
				}).Indent(1));

				controls.Add(
					CreateEditor(CommonSmartPanel.BorderColorLabel, designer, Styles.BorderColor).Indent(1));

				controls.Add(new ControlGroupHeadingLabel(this.ServiceProvider)
				{
					Text = CommonSmartPanel.BackgroundLabel
				});
				// Unlike the editors above, this one goes through AddEditor rather than
				// controls.Add, and only its result is indented.
				AddEditor(CommonSmartPanel.BackgroundColorLabel, designer, Styles.BackgroundColor).Indent(1);
			}
		} 

		internal class DataOutputPage : ToCPageBase
		{
			public DataOutputPage(IServiceProvider serviceProvider, TocDesigner designer)
				: base(serviceProvider, designer, "DataOutput_Panel") {}

			protected override void InitializeControls(Control.ControlCollection controls, ItemDesignerBase designer)
			{
				controls.Add(
					new ElementNameAndOutputEditor(this.ServiceProvider, TocDesigner.ReportItem, true, true)
				);
			}
		}

		#endregion
	}
}
