/*
 * Provides the design-time behavior for a report's page header or page footer section. It names
 * the section from its place in the parent report, converts between the section's full width and
 * the report's width across body columns, and exposes a combined size property and two
 * print-on-page flags as shadow properties. The background image comes from the section's own
 * style or from the computed style. Initialize runs the base setup, rebuilds the shadow
 * properties, creates the style designer, registers styles and attaches the action list that feeds
 * the smart panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using Attribute = System.Attribute;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
	using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;
	/// <summary>
	/// Represents an designer class for the Header ot Footer section.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class HeaderFooterDesigner : SectionDesigner
	{
		#region Fields
		private StyleDesigner _styleDesigner;
		/// <summary>
		/// These five style properties are the only ones offered for the section; StyleProperties
		/// returns this shared array and Initialize hands it to the StyleDesigner.
		/// </summary>
		static readonly Styles[] StylesArray = { Styles.BackgroundColor, Styles.BackgroundImage, Styles.BorderColor, Styles.BorderStyle, Styles.BorderWidth };
		#endregion

		#region .ctor
		/// <summary>
		/// Initializes an instance of the <see cref="HeaderFooterDesigner"/> class.
		/// </summary>
		public HeaderFooterDesigner()
		{
			InitializeShadowProperties();
			AddShadowProxies();
		}

		/// <summary>
		/// Initializes the report component that the designer object modifies.
		/// </summary>
		/// <param name="component">An <see cref="IComponent"/> representing a <see cref="PageReportModel.PageHeaderFooter"/> instance, which should be set to this designer's <see cref="Component"/>.</param>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			InitializeShadowProperties();
			AddShadowProxies();
			// Component.Style is read after base.Initialize. Until this line runs, StyleDesigner
			// returns null, and the BackgroundImage getter checks for that.
			_styleDesigner = new StyleDesigner(Component.Style, (ReportComponent)Component, StyleProperties);
			RegisterStyles(Component);
			ActionLists.Add(new HeaderFooterActionList(this));
		}
		#endregion

		#region .Properties
		/// <summary>
		/// Gets a name of the component in report definition.
		/// </summary>
		protected override string InternalName
		{
			get
			{
				// Returns null when there is no parent Report, or when the section is neither the
				// report's PageHeader nor its PageFooter.
				var report = Component.Parent as Report;
				if (report == null)
					return null;
				if (Component == report.PageHeader)
					return "PageHeader";
				if (Component == report.PageFooter)
					return "PageFooter";
				return null;
			}
		}

		/// <summary>
		/// Gets a header or footer component associated with the current designer.
		/// </summary>
		public PageHeaderFooter Component
		{
			get { return base.Component as PageHeaderFooter; }
		}

		/// <summary>
		/// Gets a <see cref="ComponentHeight"/> value.
		/// </summary>
		public override Length ComponentHeight
		{
			get { return Component.Height; }
		}

		/// <summary>
		/// Gets a <see cref="ComponentWidth"/> value.
		/// </summary>
		public override Length ComponentWidth
		{
			get
			{
				var report = Component.Parent as Report;
				if (report != null && report.Body != null)
				{
					// An undefined body column spacing falls back to the culture default. The full
					// section width is then computed from report.Width (one column's width), the
					// spacing and the body's column count.
					var totalSpacing = report.Body.ColumnSpacing;
					if (totalSpacing.IsUndefined)
						totalSpacing = DesignerCultureService.ColumnSpacingDefault;
					return CalculateCompleteSectionWidth(report.Width, totalSpacing, report.Body.Columns);
				}
				return base.ComponentWidth;
			}
		}

		internal override void SetComponentWidth(Length value)
		{
			var report = Component.Parent as Report;
			// With no body or a single column, the width goes to the base setter. Otherwise the
			// full width is converted back to one column's width and stored in report.Width, the
			// inverse of ComponentWidth.
			if (report != null && report.Body != null && report.Body.Columns > 1)
			{
				var totalSpacing = report.Body.ColumnSpacing;
				if (totalSpacing.IsUndefined)
					totalSpacing = DesignerCultureService.ColumnSpacingDefault;
				report.Width = CalculateColumnWidth(value, totalSpacing, report.Body.Columns);
			}
			else
				base.SetComponentWidth(value);
		}

		/// <summary>
		/// Gets a array of <see cref="Styles"/> values that specify style properties of <see cref="Section"/>.
		/// </summary>
		public override Styles[] StyleProperties
		{
			get { return StylesArray; }
		}

		internal override StyleDesigner StyleDesigner
		{
			get { return _styleDesigner; }
		}

		/// <summary>
		/// Gets or sets the size of the section.
		/// </summary>
		[Category("Layout")]
		[ShadowProperty(ResourceKey.PropertySize, ResourceKey.PropertySizeDescription)]
		[DisplayName("Size")]
		DesignSize ComponentSize
		{
			get
			{
				return new DesignSize(Report.Width, Component.Height);
			}
			set
			{
				Length value_width = value.Width;
				// During undo the stored size is applied as is. Otherwise the size is clamped to
				// minimum bounds and the width is validated against the report first.
				if (!UndoService.UndoInProgress)
				{
					value = Utils.ValidateMinBounds(this, value);
					value_width = ValidateReportWidth(value.Width);
				}
				// Width goes through SetComponentWidth so multi-column reports store a column
				// width rather than the full width.
				SetComponentWidth(value_width);
				Component.Height = value.Height;
			}
		}

		private void AddShadowProxies()
		{
			// A new PageHeaderFooter supplies the default values for the two print-on-page flags
			// registered below.
			var defaultValue = new PageHeaderFooter();
			AddProperty(defaultValue, x => x.PrintOnFirstPage,
				new DescriptionAttribute(CommonResources.PropertyPrintOnFirstPageDescription),
				new DisplayNameAttribute(CommonResources.PropertyPrintOnFirstPage));
			AddProperty(defaultValue, x => x.PrintOnLastPage,
				new DescriptionAttribute(CommonResources.PropertyPrintOnLastPageDescription),
				new DisplayNameAttribute(CommonResources.PropertyPrintOnLastPage));
		}

		/// <summary>
		/// Gets a background image of the component.
		/// </summary>
		protected override BackgroundImage BackgroundImage
		{
			get
			{
				if (Component == null)
					return null;
				var backgroundImage = Component.Style.BackgroundImage;
				// The section's own image is used only when its source, value, MIME type and
				// repeat setting are all explicit. If any of them is inherited, a copy of the
				// computed style's image is returned instead.
				if (backgroundImage.Source != ImageSource.Inherited
					&& !backgroundImage.Value.IsInheritedValue()
					&& !backgroundImage.MIMEType.IsInheritedValue()
					&& !backgroundImage.BackgroundRepeat.IsInheritedValue())
					return backgroundImage;
				if (StyleDesigner == null)
					return null;
				var inheritedBgImage = StyleDesigner.ComputedStyle.BackgroundImage;
				return new BackgroundImage
				{
					BackgroundRepeat = inheritedBgImage.BackgroundRepeat,
					MIMEType = inheritedBgImage.MIMEType,
					Source = inheritedBgImage.Source,
					Value = inheritedBgImage.Value
				};
			}
		}
		#endregion

		#region .Methods
		/// <summary>
		/// Handles a <see cref="IComponentChangeService.ComponentChanged"/> event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="ComponentChangedEventArgs"/> object with information about the changed component.</param>
		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			base.OnComponentChanged(sender, e);
			// Any change to the component marks the style as changed.
			IsStyleChanged = true;
		}

		internal override bool IsTransparent
		{
			get
			{
				return IsTransparentItem();
			}
		}
		#endregion

		#region .ActionLists
		private sealed class HeaderFooterActionList : ContainerActionList
		{
			#region Fields
			private readonly HeaderFooterDesigner designer;
			#endregion

			public HeaderFooterActionList(HeaderFooterDesigner designer)
				: base(designer)
			{
				if (designer == null)
					throw new ArgumentException("designer");
				this.designer = designer;
			}

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// The Appearance and Layout headers come first. Each shadow descriptor accepted by
				// IsDesignerProperty is bound to the designer when it is declared on
				// HeaderFooterDesigner (such as Size), and to the section otherwise.
				// InferCommandItems then adds to the same collection.
				var result = new DesignerActionItemCollection
				{
					new DesignerActionHeaderItem("Appearance"),
					new DesignerActionHeaderItem("Layout")
				};
				foreach (PropertyDescriptor descriptor in designer.ShadowProperties.PropertyDescriptors)
				{
					if (IsDesignerProperty(descriptor, typeof(PageHeaderFooter)))
						result.Add(new DesignerActionPropertyItem(descriptor, descriptor.ComponentType == typeof(HeaderFooterDesigner) ? designer : (IComponent)designer.Component));
				}
				InferCommandItems(this, result);
				return result;
			}

			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 397, "UpdateGridItemsPropertiesStatus")]
			CommandStatus OnProperties(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				// Command ID 397 or 28 from the current execution context opens the smart panel. A
				// missing context or any other ID does nothing, and NoError is returned in every
				// case.
				var commandId = PeekExecutionContext() as CommandID;
				if (commandId == null)
					return CommandStatus.NoError;
				if (commandId.ID == 397 || commandId.ID == 28)
					designer.OpenSmartPanel();
				return CommandStatus.NoError;
			}
		}
		#endregion
	}
}
