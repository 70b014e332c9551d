/*
 * Provides the design-time view of a FormattedText custom report item. It paints a cached metafile
 * preview of the item's HTML on the design surface. It exposes Html, the mail-merge fields and the
 * encoding flag as shadow properties stored in the item's custom properties, and adds a
 * smart-panel action list. The glyph's Paint reads FormattedTextImage, which reuses the cached
 * metafile until a size change or a component-change notification clears it, and otherwise
 * re-renders through the helper; blank HTML shows a help message with the item name instead.
 * CreateWizard picks its page from SmartPanelTarget, which OpenSmartPanel sets to Home and the
 * edit-custom-properties command sets to MailMerge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.Design.Resources.Toolbox;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.FormattedText;
using GrapeCity.QuaveRen.FormattedText.Layout;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using Utils = GrapeCity.QuaveRen.Design.Utils;
using Image = System.Drawing.Image;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;
using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText
{
	/// <summary>
	/// Represents QuaveRen design-time FormattedText.
	/// </summary>
	[ToolboxItem(false)]
	[Guid("6506BA6D-292E-40cc-945E-FDED21347890")]
	[DisplayName("FormattedText")]
	[ToolboxBitmap(typeof(ToolboxResources), "formattedText.bmp")]
	public sealed class FormattedTextDesigner : CustomReportItemDesigner, IValidateable, IWizardProvider
	{
		/// <summary>
		/// Created on first access to ControlGlyph and then reused for the designer's lifetime.
		/// </summary>
		private FormattedTextControlGlyph _controlGlyph;
		/// <summary>
		/// Cached preview, discarded when the size differs or OnComponentChanged reports a change,
		/// so the next paint rebuilds it.
		/// </summary>
		private Image _formattedTextImage;
		/// <summary>
		/// Built on first use with the site's evaluator service and never replaced afterwards.
		/// </summary>
		private FormattedTextDesignerHelper _designerHelper;

		#region Static and Const

		/// <summary>
		/// Registers the default design size for new FormattedText items; when the culture service
		/// is unavailable nothing is registered.
		/// </summary>
		static FormattedTextDesigner()
		{
			var config = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
			if (config != null)
				config.AddPreferableComponentSize(typeof(FormattedTextDesigner), new DesignSize(config.FormattedTextDefaultWidth, config.FormattedTextDefaultHeight));
		}

		/// <summary>
		/// Only background and border styles are offered, returned as-is by StyleProperties.
		/// </summary>
		private static readonly Styles[] StylesArray = new[]
		{
			Styles.BackgroundColor,
			Styles.BackgroundImage,
			Styles.BorderColor,
			Styles.BorderStyle,
			Styles.BorderWidth
		};

		/// <summary>
		/// Key of the custom property holding the encoding flag as text.
		/// </summary>
		internal const string EncodeMailMergeFieldsPropertyName = "EncodeMailMergeFields";
		#endregion

		#region Override

		public override Glyph ControlGlyph
		{
			get { return _controlGlyph ?? (_controlGlyph = new FormattedTextControlGlyph(this)); }
		}

		/// <summary>
		/// component.Site must be non-null, since its Name is read right after base initialization.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			AccessibleName = component.Site.Name;
			ActionLists.Add(new FormattedTextActionList(this));
		}

		private Image FormattedTextImage
		{
			get
			{
				// A zero dimension yields no image, so the glyph draws only the borders.
				if (Width == 0 || Height == 0)
					return null;

				float scalingFactor = ConversionService.ScalingFactor;

				// Scaling to the zoom of report-designer
				var rectangle = new RectangleF(PointF.Empty, new SizeF(Width, Height));
				try
				{
					// The cache is compared against the unscaled Width and Height, and any
					// mismatch drops it. An exception here also drops it and skips drawing for
					// this paint.
					if (_formattedTextImage != null)
						if (rectangle.Width != _formattedTextImage.Width || rectangle.Height != _formattedTextImage.Height)
							_formattedTextImage = null;
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex);
					_formattedTextImage = null;
					return null;
				}

				if (_formattedTextImage != null)
					return _formattedTextImage;

				// The metafile is recorded against the screen device context with a pixel frame of
				// Width x Height. The HDC is released before drawing into the metafile.
				using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
				{
					IntPtr hdc = g.GetHdc();
					_formattedTextImage = new Metafile(hdc, rectangle, MetafileFrameUnit.Pixel);

					g.ReleaseHdc(hdc);
				}

				// Scaling to the zoom of report-designer
				using (Graphics img = Graphics.FromImage(_formattedTextImage))
				{
					img.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;

					// Background goes first so the message or rendered HTML appears on top of it.
					UpdateBackgroundCache(img, new Rectangle(0, 0, Width, Height));

					// A blank evaluation result, including the case with no evaluator service,
					// shows the help message instead of rendering.
					if (String.IsNullOrWhiteSpace(HtmlAsString))
					{
						string message = ReportItem.Name + ": " + CommonResources.FormattedTextHelpMessage;
						GraphicsState state = img.Save();
						try
						{
							// Dividing the rectangle by the zoom factor makes it fill exactly
							// Width x Height after scaling. For example, factor 2 and width 200
							// give a 100-unit rectangle that covers 200 pixels.
							img.ScaleTransform(ConversionService.ScalingFactor, ConversionService.ScalingFactor);
							img.DrawString(message, Font, Brushes.Black,
							new RectangleF(PointF.Empty, new SizeF(Width / scalingFactor, Height / scalingFactor)));
						}
						finally
						{
							img.Restore(state);
						}

						return _formattedTextImage;
					}

					// Size is passed in twips; the helper sets a point unit with scale 0.05, so
					// one unit is one twip.
					DesignerHelper.Render(img,
						new SizeF(ComponentWidth.ToTwips(), ComponentHeight.ToTwips()),
						StyleDesigner.Style, DesignBackgroundImage, scalingFactor);
				}

				return _formattedTextImage;
			}
		}

		private string HtmlAsString
		{
			get
			{
				// A missing expression counts as empty HTML.
				if (Html == (ExpressionInfo)null)
					return string.Empty;

				var service = Component.Site.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
				// Evaluated through the site's service in the current culture.
				return service != null
					? Convert.ToString(service.Evaluate(Html), CultureInfo.CurrentCulture)
					: string.Empty;
			}
		}

		private FormattedTextDesignerHelper DesignerHelper
		{
			get
			{
				if (_designerHelper == null)
				{
					var evaluatorService = Component.Site.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
					_designerHelper = new FormattedTextDesignerHelper(ReportItem, Component.Site, evaluatorService, DesignTimeFontFactory.Instance);
				}
				return _designerHelper;
			}
		}

		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			// Only changes to this item or its style designer invalidate the preview and set
			// _styleChanged; other components are ignored.
			if (e != null && (Equals(e.Component, Component) || IsComponentStyleDesigner(e.Component)))
			{
				_formattedTextImage = null;
				_styleChanged = true;
			}

			base.OnComponentChanged(sender, e);
		}

		#endregion

		#region public override

		public override Styles[] StyleProperties { get { return StylesArray; } }

		#endregion

		#region public Properties

		/// <summary>
		/// Reads true when the property is missing, not constant, or not parseable. Only a constant
		/// that parses to false gives false, so "false" gives false while "abc" gives true.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyEncodeMailMergeFields,
			ResourceKey.PropertyEncodeMailMergeFieldsDescription)]
		[Category("Data")]
		[DefaultValue(true)]
		bool EncodeMailMergeFields
		{
			get
			{
				var property = ReportItem.CustomProperties[EncodeMailMergeFieldsPropertyName];
				if (property != null)
				{
					var constVal = property.Value;
					if (constVal.IsConstant)
					{
						bool boolVal;
						return !bool.TryParse(constVal.ToString(), out boolVal) || boolVal;
					}
				}
				return true;
			}
			set
			{
				// Replaces any existing entry rather than editing it, and writes "True" or "False"
				// in the invariant culture.
				var property = ReportItem.CustomProperties[EncodeMailMergeFieldsPropertyName];
				if (property != null)
				{
					ReportItem.CustomProperties.Remove(property);
				}
				property = new CustomPropertyDefinition(EncodeMailMergeFieldsPropertyName, value.ToString(CultureInfo.InvariantCulture));
				ReportItem.CustomProperties.Add(property);
			}
		}

		/// <summary>
		/// Gets or sets an expression or a static content that represents
		/// the HTML that will be rendered in place of this FormattedText.
		/// </summary>
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(StringExpressionInfoConverter))]
		[ShadowProperty(ResourceKey.PropertyHtml, ResourceKey.PropertyHtmlDescription)]
		[Category("Data")]
		private ExpressionInfo Html
		{
			get
			{
				// A missing entry reads as an empty-string expression, not null.
				var property = ReportItem.CustomProperties["Html"];
				if (property == null)
					return ExpressionInfo.FromString(string.Empty);
				return property.Value;

			}
			set
			{
				// Same remove-then-add replacement as the encoding flag.
				var property = ReportItem.CustomProperties["Html"];
				if (property != null)
				{
					ReportItem.CustomProperties.Remove(property);
				}
				property = new CustomPropertyDefinition("Html", value);
				ReportItem.CustomProperties.Add(property);
			}
		}

		/// <summary>
		/// Gets or sets a collection of custom properties
		/// where keys become fields and expressions become values in the Formatted Text's HTML.
		/// </summary>
		[Editor(typeof(MailMergeFieldsUITypeEditor), typeof(UITypeEditor))]
		[Category("Data")]
		[ShadowProperty(ResourceKey.PropertyMailMerge, ResourceKey.PropertyMailMergeDescription)]
		public CustomPropertyDefinitionCollection MailMergeFields
		{
			get
			{
				// Returns the whole custom property collection, so the Html and encoding entries
				// are part of it too.
				return ReportItem.CustomProperties;
			}
		}

		#endregion

		private enum SmartPanelPage
		{
			Home,
			MailMerge
		}

		/// <summary>
		/// Decides which page CreateWizard builds.
		/// </summary>
		private SmartPanelPage SmartPanelTarget { get; set; }

		public IWizardNavigator CreateWizard()
		{
			return SmartPanelTarget == SmartPanelPage.MailMerge ? 
				FormattedTextWizard.CreateMailMergePage(ReportItem.Site, this) : 
				FormattedTextWizard.CreatePropertiesListWizardGroup(ReportItem.Site, this);
		}

		protected override void OpenSmartPanel()
		{
			SmartPanelTarget = SmartPanelPage.Home;
			base.OpenSmartPanel();
		}


		/// <summary>
		/// Always reports no validation entries.
		/// </summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			return new ValidationEntry[0];
		}


		#region ControBodyPanel
		private sealed class FormattedTextControlGlyph : ControlBodyGlyph
		{
			private readonly FormattedTextDesigner _designer;

			public FormattedTextControlGlyph(FormattedTextDesigner designer)
				: base(designer.BehaviorService, designer, new MovableBehavior(designer))
			{
				_designer = designer;
			}

			public override void Paint(System.Windows.Forms.PaintEventArgs pe)
			{
				// The preview is skipped during selection-only painting, but base painting always
				// runs afterwards.
				if (!PaintSelectionOnly(pe))
					DrawImage(pe);
				base.Paint(pe);
			}

			private void DrawImage(System.Windows.Forms.PaintEventArgs pe)
			{
				GraphicsState state = pe.Graphics.Save();
				try
				{
					// The clip is confined to the invalidated area, and the graphics state is
					// restored before the borders are drawn unclipped.
					pe.Graphics.SetClip(pe.ClipRectangle, CombineMode.Intersect);
					if (_designer.FormattedTextImage != null)
						pe.Graphics.DrawImage(_designer.FormattedTextImage, pe.ClipRectangle);
				}
				finally
				{
					pe.Graphics.Restore(state);
				}

				Utils.RenderBorders(pe.Graphics, _designer);
			}
		}
		#endregion

		#region FormattedTextActionList

		private sealed class FormattedTextActionList : FormatActionList
		{
			private readonly FormattedTextDesigner _designer;

			internal FormattedTextActionList(FormattedTextDesigner designer) : base(designer.ReportItem)
			{
				_designer = designer;
			}

			/// <summary>
			/// Takes the shadow descriptors that count as designer properties for CustomReportItem.
			/// Descriptors declared on a CustomReportItemDesigner type bind to the designer, and
			/// the rest bind to the report item. Command items are then inferred.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection actionItems = new DesignerActionItemCollection();

				foreach (PropertyDescriptor descriptor in _designer.ShadowProperties.PropertyDescriptors)
				{
					if (ReportComponentDesigner.IsDesignerProperty(descriptor, typeof(CustomReportItem)))
					{
						actionItems.Add(new DesignerActionPropertyItem(descriptor, typeof(CustomReportItemDesigner).IsAssignableFrom(descriptor.ComponentType) ? _designer : (IComponent)_designer.ReportItem));
					}
				}

				InferCommandItems(this, actionItems);
				return actionItems;
			}


			/// <summary>
			/// Sets MailMerge as the target before opening the action UI, so the wizard opens on
			/// the mail-merge page. Unsited components are left alone, and the status is NoError in
			/// both cases.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 61476)]
			private CommandStatus OnEditCustomProperties(ICollection paramsIn, out ICollection paramsOut)
			{
				// No out parameters required
				paramsOut = null;

				if (Component?.Site != null)
				{
					_designer.SmartPanelTarget = SmartPanelPage.MailMerge;
					((DesignerActionUIService)Component.Site.GetService(typeof(DesignerActionUIService)))
						.ShowUI(Component);

				}
				return CommandStatus.NoError;
			}
		}
		#endregion
	}
}
