/*
 * Designer for a page header or footer of a report section page, which exposes a few style and
 * print properties and ties its size to the section. The constructor and Initialize both build the
 * shadow properties, because the dashboard-only Size property can be added only once the component
 * is known. Width is read from and written to the owning section, and multiple columns and their
 * spacing are taken into account. A nested action list offers grouped property items, a delete
 * command that turns the header or footer off, and a properties command that opens the smart
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Win;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using Fl = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using Rs = GrapeCity.QuaveRen.Design.Resources.CommonResources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	[ToolboxItem(false)]
	public sealed class HeaderFooterDesigner : SectionDesigner
	{
		private StyleDesigner _styleDesigner;

		public HeaderFooterDesigner()
		{
			// Component is still null here, so the dashboard check in AddShadowProxies fails and
			// only the print properties are added; Initialize runs this again once the component
			// is set.
			InitializeShadowProperties();
			AddShadowProxies();
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			InitializeShadowProperties();
			AddShadowProxies();
			// The style designer needs Component.Style, so it is created only after
			// base.Initialize; until then StyleDesigner is null, and BackgroundImage checks for
			// that.
			_styleDesigner = new StyleDesigner(Component.Style, Component, StyleProperties);
			RegisterStyles(Component);
			ActionLists.Add(new HeaderFooterActionList(this));
		}

		protected override string InternalName
		{
			get
			{
				// Header or footer is chosen by reference comparison with the parent page's slots;
				// any other parent gives null.
				PageReportModel.ReportSectionPage reportSectionPage = Component.Parent as PageReportModel.ReportSectionPage;
				if (reportSectionPage != null)
				{
					if (Component == reportSectionPage.PageHeader)
						return "PageHeader";
					if (Component == reportSectionPage.PageFooter)
					{
						return "PageFooter";
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Hides the base Component and returns null when the component is not a PageHeaderFooter.
		/// </summary>
		public new PageReportModel.PageHeaderFooter Component => base.Component as PageReportModel.PageHeaderFooter;

		public override PageReportModel.Length ComponentHeight => Component.Height;

		public override PageReportModel.Length ComponentWidth
		{
			get
			{
				// When the section has a body, the width spans all page columns and their spacing
				// rather than one column's width.
				PageReportModel.ReportSection reportSection = ReportSection;
				PageReportModel.Body body = reportSection?.Body;
				if (body != null)
				{
					PageReportModel.Length props = ReportSection.Page.ColumnSpacing;
					if (props.IsUndefined)
						props = DesignerCultureService.ColumnSpacingDefault;
					return CalculateCompleteSectionWidth(ReportSection.Width, props, ReportSection.Page.Columns);
				}
				return base.ComponentWidth;
			}
		}

		internal override void SetComponentWidth(PageReportModel.Length value)
		{
			// With more than one column, the given value is the full width and is turned into a
			// per-column section width using the spacing, or the culture default when the spacing
			// is undefined; one column goes straight to the base.
			if (ReportSection.Page.Columns > 1)
			{
				PageReportModel.Length props = ReportSection.Page.ColumnSpacing;
				if (props.IsUndefined)
					props = DesignerCultureService.ColumnSpacingDefault;
				ReportSection.Width = CalculateColumnWidth(value, props, ReportSection.Page.Columns);
			}
			else
				base.SetComponentWidth(value);
		}

		/// <summary>
		/// Only these five background and border styles are offered for headers and footers.
		/// </summary>
		private static readonly Styles[] StylesArray = new[]
		{
			Styles.BackgroundColor,
			Styles.BackgroundImage,
			Styles.BorderColor,
			Styles.BorderStyle,
			Styles.BorderWidth
		};

		public override Styles[] StyleProperties => StylesArray;

		internal override StyleDesigner StyleDesigner => _styleDesigner;

		#region Shadow properties
		[ShadowProperty("PropertySize", "PropertySizeDescription")]
		[DisplayName("Size")]
		[Category("Layout")]
		private DesignSize ComponentSize
		{
			// Width comes from the section and height from the header or footer itself.
			get => new DesignSize(ReportSection.Width, Component.Height);
			set
			{
				var compWidth = value.Width;
				// During undo the stored size is applied unchanged, skipping minimum-bounds and
				// report-width validation, so the earlier size comes back exactly.
				if (!UndoService.UndoInProgress)
				{
					value = this.ValidateMinBounds(value);
					compWidth = ValidateReportWidth(value.Width);
				}
				// Width goes through SetComponentWidth, so the multi-column conversion applies
				// here too.
				SetComponentWidth(compWidth);
				Component.Height = value.Height;
			}

		}
		private void AddShadowProxies()
		{
			// The fresh instance serves only as the typed target of the property lambdas.
			var dummy = new PageReportModel.PageHeaderFooter();
			AddProperty(dummy, x => x.PrintOnFirstPage,
				new DescriptionAttribute(Rs.PropertyPrintOnFirstPageDescription),
				new DisplayNameAttribute(Rs.PropertyPrintOnFirstPage));
			AddProperty(dummy, x => x.PrintOnLastPage,
				new DescriptionAttribute(Rs.PropertyPrintOnLastPageDescription),
				new DisplayNameAttribute(Rs.PropertyPrintOnLastPage));

			if (Component != null && Component.IsDashboardReport())
			{
				// The descriptor is looked up by the name of the private ComponentSize property
				// above and is marked non-browsable, so it stays out of the property grid.
				ShadowProperties["ComponentSize"] = new ShadowProperty(TypeDescriptor.CreateProperty(typeof(HeaderFooterDesigner), "ComponentSize", typeof(DesignSize),
						new BrowsableAttribute(false),
						new DisplayNameAttribute(Fl.PropertySize),
						new DescriptionAttribute(Fl.PropertySizeDescription)),
					Fl.PropertySize, false);
			}
		}

		#endregion //Shadow properties

		protected override PageReportModel.BackgroundImage BackgroundImage
		{
			get
			{
				if (Component == null) return null;

				var bodyStyleBgImage = Component.Style.BackgroundImage;
				// The component's own image is used only when it is not embedded and its value,
				// MIME type and repeat are all set locally; otherwise the computed style is used.
				if (bodyStyleBgImage.Source != PageReportModel.ImageSource.Embedded
					&& !bodyStyleBgImage.Value.IsInheritedValue()
					&& !bodyStyleBgImage.MIMEType.IsInheritedValue()
					&& !bodyStyleBgImage.BackgroundRepeat.IsInheritedValue())
					return bodyStyleBgImage;
				if (StyleDesigner == null)
					return null;

				var img = StyleDesigner.ComputedStyle.BackgroundImage;
				// A new BackgroundImage is built from the computed style's parts instead of
				// returning the computed object.
				return new PageReportModel.BackgroundImage()
				{
					Source = img.Source,
					Value = img.Value,
					MIMEType = img.MIMEType,
					BackgroundRepeat = img.BackgroundRepeat
				};
			}
		}

		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			base.OnComponentChanged(sender, e);
			// Every component change marks the styles as changed.
			IsStyleChanged = true;
		}

		internal override bool IsTransparent => IsTransparentItem();

		private sealed class HeaderFooterActionList : DesignerActionListBase
		{
			private readonly HeaderFooterDesigner _designer;

			public HeaderFooterActionList(HeaderFooterDesigner designer)
				: base(designer)
			{
				// A null designer is rejected with an ArgumentException.
				if (designer == null) throw new ArgumentException("designer");
				_designer = designer;
			}

			public override Actions.DesignerActionItemCollection GetSortedActionItems()
			{
				var items = new Actions.DesignerActionItemCollection();
				items.Add(new Actions.DesignerActionHeaderItem("Appearance"));
				items.Add(new Actions.DesignerActionHeaderItem("Layout"));

				// Each shadow property that qualifies for PageHeaderFooter becomes an item, and
				// properties declared on the designer, such as ComponentSize, target the designer
				// rather than the model component.
				foreach (PropertyDescriptor pd in _designer.ShadowProperties.PropertyDescriptors)
					if (ReportComponentDesigner.IsDesignerProperty(pd, typeof(PageReportModel.PageHeaderFooter)))
						items.Add(new Actions.DesignerActionPropertyItem(pd, pd.ComponentType == typeof(HeaderFooterDesigner) ? (IComponent)_designer : _designer.Component));

				InferCommandItems(this, items);
				return items;
			}

			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 17, "UpdateDeleteStatus")]
			private CommandStatus OnDelete(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				var selectionSvc = SelectionService;
				if (selectionSvc != null)
				{
					// When this header or footer is selected, deleting it turns it off through the
					// section designer, and anything that is not the page header is handled as the
					// footer; base.OnDelete still runs afterward.
					var isComponentSelected = SelectionService.GetComponentSelected(_designer.Component);
					if (isComponentSelected)
					{
						if (_designer.ReportSection.Page.PageHeader == _designer.Component)
							_designer.ReportSectionDesigner.FlipHeader();
						else
							_designer.ReportSectionDesigner.FlipFooter();
					}
				}
				base.OnDelete(paramsIn, out paramsOut);
				return CommandStatus.NoError;
			}

			private CommandState UpdateDeleteStatus(int cookie)
			{
				// The second state flag is false while editing inside a master report.
				var res = !_designer.MasterContentService.IsInMasterReport();
				return new CommandState(true, res, false);
			}

			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 397, "UpdateGridItemsPropertiesStatus")]
			private CommandStatus OnProperties(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				var cmd = PeekExecutionContext() as CommandID;
				if (cmd != null)
				{
					// Only command IDs 397 and 28 open the smart panel; any other ID does nothing.
					if (cmd.ID == 397 || cmd.ID == 28)
						_designer.OpenSmartPanel();
				}
				return CommandStatus.NoError;
			}
		}
	}
}
