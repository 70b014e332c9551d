/*
 * Provides the design-surface designer for a custom report item whose content is HTML formatted
 * text. The glyph's Paint asks the FormattedTextImage property for a metafile sized to the
 * component. That metafile is built lazily and cached until the component or its style changes, or
 * until its size no longer matches. When the evaluated HTML is blank, a help message is drawn;
 * otherwise drawing is handed to FormattedTextDesignerHelper. The Html and EncodeMailMergeFields
 * settings live as entries in the item's CustomProperties, and each setter replaces its entry by
 * removing it and adding a new one. SmartPanelTarget carries the chosen page from the action list
 * command or OpenSmartPanel to CreateWizard.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Resources.Expressions;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Globalization;
using GrapeCity.QuaveRen.Globalization.Design;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText
{
	/// <summary>
	/// Represents the designer associated with <see cref="PageReportModel.CustomReportItem"/>.
	/// </summary>
	[Guid("6506BA6D-292E-40cc-945E-FDED21347890")]
	[ToolboxItem(false)]
	[DisplayName("FormattedText")]
	[ToolboxBitmapAttribute(typeof(GrapeCity.QuaveRen.Design.Resources.Toolbox.ToolboxResources), "formattedText.bmp")]
	public sealed class FormattedTextDesigner : CustomReportItemDesigner, IValidateable, IWizardProvider
	{
		/// <summary>
		/// Registers the default drop size for this designer with the culture service; when that
		/// service isn't available, no size is registered.
		/// </summary>
		static FormattedTextDesigner()
		{
			DesignerCultureService dcs = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
			if (dcs != null)
			{
				dcs.AddPreferableComponentSize(typeof(FormattedTextDesigner), new Design.DdrDesigner.Tools.DesignSize(dcs.FormattedTextDefaultWidth, dcs.FormattedTextDefaultHeight));
			}
		}

		/// <summary>
		/// Created on first read of ControlGlyph and reused afterwards.
		/// </summary>
		private FormattedTextControlGlyph _controlGlyph;

		/// <summary>
		/// Cached design-surface metafile. It is reset to null by OnComponentChanged, by a size
		/// mismatch or by a failure while checking it, and rebuilt on the next read of
		/// FormattedTextImage.
		/// </summary>
		private Image _formattedTextImage;

		/// <summary>
		/// Created once by DesignerHelper, so it keeps the evaluator service found on first access.
		/// </summary>
		private FormattedTextDesignerHelper _designerHelper;

		#region OverridedMethods
		/// <summary>
		/// Overrides <see cref="ReportComponentDesigner.ControlGlyph"/> in order to provide specific artwork for the glyph.
		/// </summary>
		public override Design.DdrDesigner.Behavior.Glyph ControlGlyph
		{
			get { return _controlGlyph ?? (_controlGlyph = new FormattedTextControlGlyph(this)); }
		}

		/// <summary>
		/// Overrides <see cref="DesignerBase.Initialize"/> in order to provide a specific action list.
		/// </summary>
		/// <param name="component">The component to bind to this designer.</param>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// Reads the site name, so the component must already be sited when Initialize runs.
			AccessibleName = component.Site.Name;
			ActionLists.Add(new FormattedTextActionList(this));
		}

		/// <summary>
		/// Provides a localized list of actions. 
		/// </summary>
		private sealed class FormattedTextActionList : FormatActionList
		{
			private readonly FormattedTextDesigner _designer;

			internal FormattedTextActionList(FormattedTextDesigner designer)
				: base(designer.ReportItem)
			{
				_designer = designer;
			}

			/// <summary>
			/// Returns the collection of <see cref="T:DesignerActionItem"/> objects contained in the list.
			/// </summary>
			/// <returns>A collection of <see cref="T:DesignerActionItem"/> objects contained in the list.</returns>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				var items = new DesignerActionItemCollection();
				// Each shadow property that passes the designer-property filter becomes an item.
				// Its target is the designer when the descriptor's component type accepts
				// CustomReportItemDesigner, and the report item otherwise.
				foreach (PropertyDescriptor pd in _designer.ShadowProperties.PropertyDescriptors)
				{
					if (Tools.ReportComponentDesigner.IsDesignerProperty(pd, typeof(PageReportModel.CustomReportItem)))
						items.Add(new DesignerActionPropertyItem(pd, pd.ComponentType.IsAssignableFrom(typeof(CustomReportItemDesigner)) ? _designer : (IComponent)_designer.ReportItem));
				}

				// Command items are appended after all property items.
				InferCommandItems(this, items);
				return items;
			}

			/// <summary>
			/// Without a sited component nothing is shown, but the command still reports NoError.
			/// </summary>
			[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 0xF024)]
			private CommandStatus OnEditCustomProperties(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (Component?.Site != null)
				{
					// Must be set before ShowUI, because CreateWizard reads it to open the mail
					// merge page instead of the properties list.
					_designer.SmartPanelTarget = SmartPanelPage.MailMerge;
					((DesignerActionUIService)Component.Site.GetService(typeof(DesignerActionUIService))).ShowUI(Component);
				}
				return CommandStatus.NoError;
			}
		}

		/// <summary>
		/// Provides custom glyph behavior for a <see cref="FormattedTextDesigner"/> in the designer.
		/// </summary>
		private sealed class FormattedTextControlGlyph : ControlBodyGlyph
		{
			private readonly FormattedTextDesigner _designer;

			public FormattedTextControlGlyph(FormattedTextDesigner designer)
				: base(designer.BehaviorService, designer, new MovableBehavior(designer))
			{
				_designer = designer;
			}

			public override void Paint(PaintEventArgs pe)
			{
				// The content image is skipped when only the selection is painted; base.Paint
				// always runs afterwards and draws over it.
				if (!PaintSelectionOnly(pe))
					DrawImage(pe);
				base.Paint(pe);
			}

			private void DrawImage(PaintEventArgs pe)
			{
				// The saved state keeps the clip set below from leaking into the border drawing
				// and into base.Paint.
				GraphicsState state = pe.Graphics.Save();

				try
				{
					pe.Graphics.SetClip(pe.ClipRectangle, CombineMode.Intersect);

					if (_designer.FormattedTextImage != null)
					{
						// The image is stretched into the clip rectangle, not into the component
						// bounds.
						pe.Graphics.DrawImage(_designer.FormattedTextImage, pe.ClipRectangle);
					}
				}
				finally
				{
					pe.Graphics.Restore(state);
				}
				// Borders are drawn after the state is restored, so the clip doesn't limit them.
				Utils.RenderBorders(pe.Graphics, _designer);
			}
		}

		#endregion

		#region Rectangle rendering support
		/// <summary>
		/// Returns an image that should be displayed on design surface.
		/// </summary>
		private Image FormattedTextImage
		{
			get
			{
				// A zero width or height yields no image, so the glyph paints no content.
				if (Width == 0 || Height == 0)
				{
					return null;
				}

				float scalingFactor = ConversionService.ScalingFactor;
				var destRect = new RectangleF(PointF.Empty, new SizeF(Width, Height));

				try
				{
					// Reading the size of a broken image can throw; that case is handled by the
					// catch below.
					if (_formattedTextImage != null)
					{
						// Any change of component size drops the cached image, so it is rebuilt at
						// the new size.
						if (destRect.Width != _formattedTextImage.Width || destRect.Height != _formattedTextImage.Height)
						{
							//invalidate image if changed
							_formattedTextImage = null;
						}
					}
				}
				catch (Exception x)
				{
					// The exception is only written to the console; returning null here lets a
					// later paint rebuild the image.
					Console.WriteLine(x);
					//it seems image is corrupted. Hmmm. Try to re-create it a little bit later
					_formattedTextImage = null;
					return null;
				}

				if (_formattedTextImage != null)
				{
					return _formattedTextImage;
				}

				//create metafile
				using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
				{
					// The screen device context is only the metafile's reference device; it is
					// released right after the metafile is created, and the frame is Width ×
					// Height pixels.
					IntPtr metaHdc = g.GetHdc();
					_formattedTextImage = new Metafile(metaHdc, destRect, MetafileFrameUnit.Pixel);
					g.ReleaseHdc(metaHdc);
				}

				using (Graphics g = Graphics.FromImage(_formattedTextImage))
				{
					g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
					UpdateBackgroundCache(g, new Rectangle(0, 0, Width, Height));
					// HtmlAsString is the evaluated Html expression, so an expression that
					// evaluates to blank also shows the help text.
					if (string.IsNullOrWhiteSpace(HtmlAsString))
					{
						var helpString = ReportItem.Name + ": " + CommonResources.FormattedTextHelpMessage;
						GraphicsState state = g.Save();
						try
						{
							// The layout rectangle is divided by the scaling factor to cancel this
							// transform. For example, with factor 1.5 and Width 300 the rectangle
							// is 200 wide, which scales back to 300.
							g.ScaleTransform(ConversionService.ScalingFactor, ConversionService.ScalingFactor);

							g.DrawString(
								helpString, Font, Brushes.Black,
								new RectangleF(PointF.Empty, new SizeF(Width / scalingFactor, Height / scalingFactor)));
						}
						finally
						{
							g.Restore(state);
						}
					}
					else
					{
						// The size is passed in twips because Render sets the page unit so that
						// one unit is one twip.
						DesignerHelper.Render(g, new SizeF(ComponentWidth.ToTwips(), ComponentHeight.ToTwips()), StyleDesigner.Style, DesignBackgroundImage, scalingFactor);
					}
				}
				return _formattedTextImage;
			}
		}

		/// <summary>
		/// Returns HTML/CSS converted from FormattedTextDefinition.
		/// </summary>
		private string HtmlAsString
		{
			get
			{
				// A null expression, like a missing evaluator service, gives an empty string, so
				// the help message is drawn.
				if (Html == null)
				{
					return string.Empty;
				}

				// Needs a sited component.
				IExpressionEvaluatorService eval = Component.Site.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
				if (eval != null)
				{
					return Convert.ToString(eval.Evaluate(Html), CultureInfo.CurrentCulture);
				}
				return string.Empty;
			}
		}

		private FormattedTextDesignerHelper DesignerHelper
		{
			get
			{
				// The helper is built on first use and keeps the evaluator service found at that
				// moment.
				if (_designerHelper == null)
				{
					IExpressionEvaluatorService eval = Component.Site.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
					_designerHelper = new FormattedTextDesignerHelper(ReportItem, Component.Site, eval);
				}

				return _designerHelper;
			}
		}

		/// <summary>
		/// Occurs when a specified component is changed.
		/// </summary>
		/// <param name="sender"><inheritdoc /></param>
		/// <param name="e"><inheritdoc /></param>
		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			// Both the item itself and its style designer invalidate the cached image, so the next
			// paint redraws it.
			if ((e != null) && (Equals(e.Component, Component) || IsComponentStyleDesigner(e.Component)))
			{
				_formattedTextImage = null;
				_styleChanged = true;
			}

			base.OnComponentChanged(sender, e);
		}
		#endregion

		/// <summary>
		/// Only these background and border styles are offered as style properties.
		/// </summary>
		static readonly Styles[] StylesArray =
		{
		  Styles.BackgroundColor,
		  Styles.BackgroundImage,
		  Styles.BorderColor,
		  Styles.BorderStyle,
		  Styles.BorderWidth,
		};

		/// <inheritdoc cref="ReportItemDesigner.StyleProperties" />
		public override Styles[] StyleProperties
		{
			get { return StylesArray; }
		}

		internal const string EncodeMailMergeFieldsPropertyName = "EncodeMailMergeFields";

		/// <summary> 
		/// Gets or sets if fields from Mail Merge will be encoded or not.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyEncodeMailMergeFields, ResourceKey.PropertyEncodeMailMergeFieldsDescription)]
		[Category("Data")]
		[DefaultValue(true)]
		private bool EncodeMailMergeFields
		{
			get
			{
				// Returns true when the property is missing or non-constant, or when its text
				// doesn't parse as a bool. For example, "False" gives false and "abc" gives true.
				PageReportModel.CustomPropertyDefinition custProp = ReportItem.CustomProperties[EncodeMailMergeFieldsPropertyName];
				if (custProp != null)
				{
					ExpressionInfo expressionInfo = custProp.Value;
					if (expressionInfo.IsConstant)
					{
						bool encoded;
						return !bool.TryParse(expressionInfo.ToString(), out encoded) || encoded;
					}
				}
				return true;
			}
			set
			{
				// The old entry is removed first, so the collection never holds two entries with
				// this name.
				PageReportModel.CustomPropertyDefinition custProp = ReportItem.CustomProperties[EncodeMailMergeFieldsPropertyName];
				if (custProp != null)
				{
					ReportItem.CustomProperties.Remove(custProp);
				}

				// The value is stored as invariant "True" or "False", which bool.TryParse in the
				// getter reads back.
				custProp = new PageReportModel.CustomPropertyDefinition(EncodeMailMergeFieldsPropertyName, value.ToString(CultureInfo.InvariantCulture));
				ReportItem.CustomProperties.Add(custProp);
			}
		}

		/// <summary>
		/// Gets or sets the HTML source containing the formatted text.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyHtml, ResourceKey.PropertyHtmlDescription)]
		[Category("Data")]
		[TypeConverter(typeof(StringExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		private ExpressionInfo Html
		{
			get
			{
				// A missing entry reads as an empty-string expression rather than null.
				PageReportModel.CustomPropertyDefinition custProp = ReportItem.CustomProperties["Html"];
				if (custProp == null)
				{
					return ExpressionInfo.FromString(string.Empty);
				}
				return custProp.Value;
			}
			set
			{
				// Replacing the entry moves it to the end of the collection.
				PageReportModel.CustomPropertyDefinition custProp = ReportItem.CustomProperties["Html"];
				if (custProp != null)
				{
					ReportItem.CustomProperties.Remove(custProp);
				}

				custProp = new PageReportModel.CustomPropertyDefinition("Html", value);
				ReportItem.CustomProperties.Add(custProp);
			}
		}

		/// <summary>
		/// Provides the collection of custom properties (MailMerge Fields).
		/// </summary>
		[Category("Data")]
		[ShadowProperty(ResourceKey.PropertyMailMerge, ResourceKey.PropertyMailMergeDescription)]
		[Editor(typeof(MailMergeFieldsUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public PageReportModel.CustomPropertyDefinitionCollection MailMergeFields
		{
			get
			{
				// This is the same collection that holds the Html and EncodeMailMergeFields
				// entries, so those appear among the listed fields too.
				return ReportItem.CustomProperties;
			}
		}

		#region Smart Panel
		private enum SmartPanelPage
		{
			Home,
			MailMerge,
		}

		/// <summary>
		/// Starts at Home, the enum's default value.
		/// </summary>
		private SmartPanelPage SmartPanelTarget { get; set; }

		/// <inheritdoc cref="IWizardProvider.CreateWizard"/>
		public IWizardNavigator CreateWizard()
		{
			// The action list command sets MailMerge and OpenSmartPanel sets Home before this is
			// called.
			return SmartPanelTarget == SmartPanelPage.MailMerge
				? FormattedTextWizard.CreateMailMergePage(ReportItem.Site, this)
				: FormattedTextWizard.CreatePropertiesListWizardGroup(ReportItem.Site, this);
		}

		protected override void OpenSmartPanel()
		{
			// Resets the page so a normal open doesn't reuse MailMerge left by an earlier command.
			SmartPanelTarget = SmartPanelPage.Home;
			base.OpenSmartPanel();
		}

		/// <inheritdoc cref="IValidateable.Validate"/>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			// Always reports no validation entries.
			return new ValidationEntry[0];
		}

		#endregion
	}
}
