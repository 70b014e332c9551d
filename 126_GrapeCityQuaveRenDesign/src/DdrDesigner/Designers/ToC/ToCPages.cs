/*
 * Groups the property pages for editing a table of contents item in the designer. Every page
 * derives from a shared base that requires a non-null TocDesigner and passes a fixed panel name to
 * ItemBasePage. Each page overrides InitializeControls to add its editors. Most bind to the
 * TocDesigner's ReportItem, while the appearance page binds to style properties on the designer
 * argument.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Toc;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportExplorer.PropertiesPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportItemsDesigner.Common;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Resources.Ddr;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ToC
{
	internal static class ToCPages
	{
		internal abstract class ToCPageBase : ItemBasePage<ItemDesignerBase>
		{
			protected ToCPageBase(IServiceProvider serviceProvider, TocDesigner designer, string panelName)
				: base(serviceProvider, panelName)
			{
				// A null designer fails here during construction rather than later, when a page
				// builds its controls.
				TocDesigner = designer ?? throw new ArgumentNullException(nameof(designer));
			}

			protected TocDesigner TocDesigner { get; private set; }
		}

		internal class GeneralPage : ToCPageBase
		{
			public GeneralPage(IServiceProvider serviceProvider, TocDesigner designer)
				: base(serviceProvider, designer, "General_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, ItemDesignerBase designer)
			{
				// Name and tooltip are edited directly on the ReportItem, not through the designer
				// argument.
				controls.Add(new ReportItemNameAndToolTipEditor(this.ServiceProvider, TocDesigner.ReportItem));
			}
		}

		internal class VisibilityPage : ToCPageBase
		{
			public VisibilityPage(IServiceProvider serviceProvider, TocDesigner designer)
				: base(serviceProvider, designer, "Visibility_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, ItemDesignerBase designer)
			{

				// The visibility editor works on a wrapper that pairs the item's Visibility with
				// the item itself.
				controls.Add(new VisibilityEditor(this.ServiceProvider, new VisibilityWrapper(this.TocDesigner.ReportItem.Visibility, this.TocDesigner.ReportItem)));
			}
		}

		internal class AppearancePage : ToCPageBase
		{
			public AppearancePage(IServiceProvider serviceProvider, TocDesigner designer)
				: base(serviceProvider, designer, "Appearance_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, ItemDesignerBase designer)
			{
				controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = CommonSmartPanel.Border });
				// Border style and width sit side by side in one table row, and the whole block is
				// indented under the Border heading.
				controls.Add(TableLayoutContainer.Create(ServiceProvider, new Control[,]
				{
					{
						CreateEditor(CommonSmartPanel.BorderStyleLabel, designer, Styles.BorderStyle),
						CreateEditor(CommonSmartPanel.BorderWidthLabel, designer, Styles.BorderWidth)
					}
				}).Indent());
				controls.Add(CreateEditor(CommonSmartPanel.BorderColorLabel, designer, Styles.BorderColor).Indent());
				controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = CommonSmartPanel.BackgroundLabel });
				// Background color is added through AddEditor instead of controls.Add and is
				// indented under its heading.
				AddEditor(CommonSmartPanel.BackgroundColorLabel, designer, Styles.BackgroundColor).Indent();
			}
		}

		internal class DataOutputPage : ToCPageBase
		{
			public DataOutputPage(IServiceProvider serviceProvider, TocDesigner designer)
				: base(serviceProvider, designer, "DataOutput_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, ItemDesignerBase designer)
			{
				// Data output settings, the element name and output, are edited directly on the
				// ReportItem.
				controls.Add(new ElementNameAndOutputEditor(ServiceProvider, this.TocDesigner.ReportItem, true, true));
			}
		}
	}
}
