/*
 * Design-time designer for a shape report item. It exposes RoundingRadius and ShapeStyle over the
 * underlying Shape model and keeps constant corner radii no larger than half the item's smaller
 * side. It paints the item on the design surface. When a component-change notification reports a
 * size-sync member, it clips oversized constant radii and writes them back through
 * SetRoundingRadius, which records an undo unit before setting the shadow property; a ShapeStyle
 * change clears all radii instead. The nested glyph fills the background inside an ellipse or
 * designer-supplied clip path, and the nested action list builds the smart-tag items and opens the
 * smart panel for report-properties commands.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;
using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Represents a designer that is associated with a shape report item.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class ShapeDesigner : ReportItemDesigner, IRoundedShapeDesigner, IWizardProvider
	{
		/// <summary>
		/// Shared static array returned by StyleProperties, limiting the style properties to
		/// background, style name and border settings; every caller receives this same instance.
		/// </summary>
		private static readonly Styles[] StylesArray = new[] { Styles.BackgroundColor, Styles.BackgroundImage, Styles.StyleName, Styles.BorderColor, Styles.BorderStyle, Styles.BorderWidth };
		/// <summary>
		/// Created on first access to ControlGlyph and reused afterwards, so each designer owns at
		/// most one glyph.
		/// </summary>
		private ShapeGlyph _controlGlyph;

		/// <inheritdoc />
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// Dereferences component.Site, so the component must already be sited when Initialize
			// runs.
			AccessibleName = component.Site.Name;
			// Registers the smart-tag list that GetSortedActionItems fills.
			ActionLists.Add(new ShapeActionList(this));
		}

		/// <inheritdoc />
		protected override void InitializeStyleDesigner()
		{
			StyleDesigner.SetRdl2008();
			StyleDesigner.SetBordersNotExpandableTypeConverters();
		}

		/// <inheritdoc />
		public override Glyph ControlGlyph => _controlGlyph ?? (_controlGlyph = new ShapeGlyph(this));

		/// <summary>
		/// The wizard's home page is built by the rectangle wizard's shape-specific factory.
		/// </summary>
		public IWizardNavigator CreateWizard()
		{
			return RectangleWizard.CreateHomePageShapeWizard(this);
		}

		/// <summary>
		/// Both transparency flags come from base helpers; Paint and GetParentBrush use them to
		/// decide which background shows through.
		/// </summary>
		internal override bool IsTransparent => IsTransparentItem();
		internal override bool IsTransparentParent => IsParentsTransparent();

		/// <inheritdoc />
		protected override ComponentBorders InitializeBorderStyles()
		{
			// Only the Default border width, color and style of the computed style are read. The
			// evaluated width string is parsed into a Length, and that single value sets every
			// side.
			var borderWidth = new Length(Evaluator.EvaluateAsString(StyleDesigner.ComputedStyle.BorderWidth.Default));

			// The same length is converted separately for horizontal and vertical display units,
			// giving the width and height of the top and bottom borders.
			var topWidth = ConversionService.ToDisplayWidth(borderWidth);
			var topHeight = ConversionService.ToDisplayHeight(borderWidth);
			var bottomWidth = ConversionService.ToDisplayWidth(borderWidth);
			var bottomHeight = ConversionService.ToDisplayHeight(borderWidth);

			// A null expression or an empty evaluated string yields Color.Empty.
			var borderColor = GetColorFromExpression(StyleDesigner.ComputedStyle.BorderColor.Default);
			var style = GetBorderStyleFromExpression(StyleDesigner.ComputedStyle.BorderStyle.Default);

			// All four sides receive the same style and the same color.
			return new ComponentBorders(
				topWidth, topHeight, bottomWidth,
				bottomHeight,
				style, style, style, style,
				borderColor, borderColor, borderColor,
				borderColor, true);
		}

		/// <summary>
		/// The evaluated string is returned as is, without mapping it to a border-style value.
		/// </summary>
		private string GetBorderStyleFromExpression(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo expressionInfo)
		{
			return Evaluator.EvaluateAsString(expressionInfo);
		}

		private Color GetColorFromExpression(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo borderColor)
		{
			if (borderColor == null)
				return Color.Empty;
			string borderColorString = Evaluator.EvaluateAsString(borderColor);
			if (!string.IsNullOrEmpty(borderColorString))
			{
				// ColorTranslator.FromHtml accepts HTML hex forms such as "#FF0000" as well as
				// known color names.
				return ColorTranslator.FromHtml(borderColorString);
			}

			return Color.Empty;
		}

		/// <inheritdoc />
		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			// The radius clip runs only for changes to this component whose member
			// Utils.GetSynchSize accepts.
			if (e != null && e.Component == Component && e.Member != null && Utils.GetSynchSize(e.Member))
			{
				// For example, a 1440 x 720 twip item (1in x 0.5in) gives a limit of 360 twips.
				var maxRadiusTwips = Math.Min(ReportItem.Width.ToTwips(), ReportItem.Height.ToTwips()) / 2f;
				bool changed = false;
				// The getter builds a new DesignRoundingRadius, so edits to rr reach the model
				// only through SetRoundingRadius below.
				var rr = RoundingRadius;
				var exp = rr.Default;
				// Each of the five corners is checked on its own; changed becomes true if any
				// corner was clipped.
				if (ClipRoundingRadius(maxRadiusTwips, ref exp, ref changed))
				{
					rr.Default = exp;
				}
				exp = rr.TopLeft;
				if (ClipRoundingRadius(maxRadiusTwips, ref exp, ref changed))
				{
					rr.TopLeft = exp;
				}
				exp = rr.TopRight;
				if (ClipRoundingRadius(maxRadiusTwips, ref exp, ref changed))
				{
					rr.TopRight = exp;
				}
				exp = rr.BottomLeft;
				if (ClipRoundingRadius(maxRadiusTwips, ref exp, ref changed))
				{
					rr.BottomLeft = exp;
				}
				exp = rr.BottomRight;
				if (ClipRoundingRadius(maxRadiusTwips, ref exp, ref changed))
				{
					rr.BottomRight = exp;
				}
				// All clipped corners are committed together, producing a single undo unit.
				if (changed)
				{
					SetRoundingRadius(rr);
				}
			}
			// Compares the member name with "ShapeStyle" case-insensitively under the invariant
			// culture.
			if (e != null && e.Component == Component && e.Member != null && String.Compare(e.Member.Name, "ShapeStyle", true, CultureInfo.InvariantCulture) == 0)
			{
				var rr = RoundingRadius;
				// Any reported ShapeStyle change resets the default radius and all four corner
				// radii to an empty expression.
				var exp = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(string.Empty);
				rr.Default = exp;
				rr.TopLeft = rr.TopRight = rr.BottomLeft = rr.BottomRight = exp;
				SetRoundingRadius(rr);
			}
			// True when the changed component is one for which IsComponentStyleDesigner holds.
			var styleChanged = e != null && IsComponentStyleDesigner(e.Component);
			if (e != null && (e.Component == Component || styleChanged || e.Component is StyleSheetDesigner && HasStyleName()))
			{
				// Marks the background cache dirty so the next paint's UpdateBackgroundCache works
				// from current values.
				SetBackgroundCacheDirty();
				if (styleChanged || e.Component is StyleSheetDesigner)
				{
					_styleChanged = true;
					if (styleChanged)
					{
						// Rendering objects are dropped for style-designer changes only, not for
						// style-sheet changes.
						DeleteRenderingObjects();
					}
				}
			}
			// Base handling runs last, after the radii and cache flags above are updated.
			base.OnComponentChanged(sender, e);
		}

		private void SetRoundingRadius(DesignRoundingRadius roundingRadius)
		{
			// NOTE: Undo service unit should be added first!!!!!!
			if (UndoService != null && !UndoService.UndoInProgress)
			{
				// The undo service is enabled just long enough to record the unit, and its
				// previous state is then restored. The step is skipped while an undo is running,
				// so undoing does not push new units.
				bool enabled = UndoService.Enabled;
				UndoService.Enabled = true;
				UndoService.AddUndoUnit(
					new PropertyChangeUndoUnit(Component, ShadowProperties["RoundingRadius"], RoundingRadius, roundingRadius));
				UndoService.Enabled = enabled;
			}
			// The unit above reads the current RoundingRadius as its old value, so it has to be
			// built before this call.
			SetShadowProperty("RoundingRadius", roundingRadius);
		}

		/// <summary>
		/// Only constant expressions are evaluated; null or non-constant expressions are left
		/// unchanged. commit is only ever set to true here, so it accumulates across calls. For
		/// example, "0.5in" (720 twips) against a 360-twip limit becomes a 360-twip length in
		/// inches, that is 0.25in.
		/// </summary>
		private bool ClipRoundingRadius(float maxRadius, ref GrapeCity.Enterprise.Data.Expressions.ExpressionInfo expression, ref bool commit)
		{
			if (expression != null && expression.IsConstant)
			{
				var radius = Evaluator.EvaluateAsLength(expression);
				if (radius.ToTwips() > maxRadius)
				{
					expression =
						GrapeCity.QuaveRen.PageReportModel.Length.FromTwips(maxRadius, radius.OriginalUnit)
								 .ToString(CultureInfo.InvariantCulture);
					commit = true;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Narrows the base report item to a Shape; this is null when the item is not a Shape.
		/// </summary>
		internal GrapeCity.QuaveRen.PageReportModel.Shape ReportItem =>
			base.ReportItem as GrapeCity.QuaveRen.PageReportModel.Shape;

		/// <inheritdoc />
		public override void CopyReportItemProperties(GrapeCity.QuaveRen.PageReportModel.ReportItem fromItem)
		{
			// Avoid copy of report item properties for Shapes;
		}

		/// <inheritdoc />
		public override Styles[] StyleProperties => StylesArray;
		/// <summary>
		/// Gets or sets the <see cref="RoundingRadius" />.
		/// </summary>
		/// <value>The <see cref="RoundingRadius" />.</value>
		/// <seealso cref="DesignRoundingRadius" />
		[Category("Appearance")]
		[ShadowProperty(ResourceKey.PropertyRoundingRadius,
			ResourceKey.PropertyRoundingRadiusDescription)]
		[DisplayName("RoundingRadius")]
		public DesignRoundingRadius RoundingRadius
		{
			// A new DesignRoundingRadius is built from the model's five expressions on every read.
			get
			{
				return new DesignRoundingRadius(
					ReportItem.RoundingRadius.Default,
					ReportItem.RoundingRadius.TopLeft,
					ReportItem.RoundingRadius.TopRight,
					ReportItem.RoundingRadius.BottomLeft,
					ReportItem.RoundingRadius.BottomRight);
			}

			// Writes the five expressions into the model, then invalidates the behavior service so
			// the surface repaints.
			set
			{
				ReportItem.RoundingRadius.Default = value.Default;
				ReportItem.RoundingRadius.TopLeft = value.TopLeft;
				ReportItem.RoundingRadius.TopRight = value.TopRight;
				ReportItem.RoundingRadius.BottomLeft = value.BottomLeft;
				ReportItem.RoundingRadius.BottomRight = value.BottomRight;
				BehaviorService.Invalidate();
			}
		}

		/// <summary>
		/// Gets the <see cref="RoundingRadiusDefinition" />.
		/// </summary>
		/// <value>The <see cref="RoundingRadiusDefinition" />.</value>
		public GrapeCity.QuaveRen.PageReportModel.RoundingRadius RoundingRadiusDefinition => ReportItem.RoundingRadius;

		/// <summary>
		/// Gets or sets the <see cref="ShapeStyle" />.
		/// </summary>
		/// <value>The <see cref="ShapeStyle" />.</value>
		[Category("Appearance")]
		[ShadowProperty(ResourceKey.PropertyShapeStyle,
			ResourceKey.PropertyShapeStyleDescription)]
		[DisplayName("ShapeStyle")]
		public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo ShapeStyle
		{
			get { return ReportItem.ShapeStyle; }

			set { ReportItem.ShapeStyle = value; }
		}

		/// <summary>
		/// Evaluates ShapeStyle to a string and parses it as an enum name or number,
		/// case-sensitively; any unparsable value gives false.
		/// </summary>
		internal bool IsEllipse => Enum.TryParse(Evaluator.EvaluateAsString(ShapeStyle), out GrapeCity.QuaveRen.Extensibility.Rendering.Components.ShapeStyle style) &&
			style == GrapeCity.QuaveRen.Extensibility.Rendering.Components.ShapeStyle.Ellipse;

		internal bool IsRectangle => Enum.TryParse(Evaluator.EvaluateAsString(ShapeStyle), out GrapeCity.QuaveRen.Extensibility.Rendering.Components.ShapeStyle style) &&
			style == GrapeCity.QuaveRen.Extensibility.Rendering.Components.ShapeStyle.Rectangle;

		#region Glyph

		/// <summary>
		/// Represents the drag handler of the component.
		/// </summary>
		private sealed class ShapeGlyph : ControlBodyGlyph
		{
			private readonly ShapeDesigner _designer;

			/// <summary>
			/// Passes null as the third base argument and attaches MovableBehavior, so dragging the
			/// body moves the item.
			/// </summary>
			public ShapeGlyph(ShapeDesigner shapeDesigner)
				: base(shapeDesigner.BehaviorService, shapeDesigner, null)
			{
				_designer = shapeDesigner;
				Behavior = new MovableBehavior(shapeDesigner);
			}

			#region Paint

			/// <summary>
			///   Paints the glyph.
			/// </summary>
			public override void Paint(PaintEventArgs pe)
			{
				// When PaintSelectionOnly holds, only the base selection painting runs.
				if (PaintSelectionOnly(pe))
				{
					base.Paint(pe);
					return;
				}

				var isEllipse = _designer.IsEllipse;
				// Refreshes the background cache before BackgroundBrush and the design background
				// images are used below.
				_designer.UpdateBackgroundCache(pe.Graphics, Bounds);

				GraphicsPath clip;
				// Ellipses are clipped to the ellipse inscribed in the paint clip rectangle; other
				// shapes use the utility path, which may be null.
				if (isEllipse)
				{
					clip = new GraphicsPath();
					clip.AddEllipse(pe.ClipRectangle);
				}
				else
				{
					clip = Utils.GetClipPathForDesigner(_designer, pe.Graphics, pe.ClipRectangle);
				}

				GraphicsState state = null;
				if (clip != null)
				{
					// The graphics state is saved before the clip is intersected, so that
					// everything after the restore draws unclipped.
					state = pe.Graphics.Save();
					pe.Graphics.SetClip(clip, CombineMode.Intersect);
				}

				// Fill background of the control
				pe.Graphics.FillRectangle(BackgroundBrush, clip != null ? pe.ClipRectangle : ControlBounds);

				// Draw design background from parent container
				if (_designer.BodyDesigner.DesignBackgroundImage != null && _designer.IsTransparentParent)
				{
					// If the body has a design background image and the parents are transparent,
					// that image shows through this area; otherwise the nearest opaque parent's
					// brush fills it.
					Utils.FillBackgroundThroughRectangle(pe.Graphics, _designer.BodyDesigner.DesignBackgroundImage, pe.ClipRectangle, ControlBounds);
				}
				else
				{
					// Fill background of the first non transparent parent
					pe.Graphics.FillRectangle(GetParentBrush(_designer), pe.ClipRectangle);
				}

				// Paint background
				if (_designer.DesignBackgroundImage != null)
				{
					// The item's own design background image is drawn last, over the parent fill.
					Utils.FillBackgroundThroughRectangle(pe.Graphics, _designer.DesignBackgroundImage, pe.ClipRectangle, Bounds);
				}

				// Restore state & clip
				if (state != null)
				{
					pe.Graphics.Restore(state);
				}

				// Runs after the restore, so the base painting is not limited to the shape's clip.
				base.Paint(pe);
			}

			/// <summary>
			/// Prefers the designer's own brush and falls back to the parent chain; a null designer
			/// yields SystemBrushes.Window.
			/// </summary>
			private static Brush GetBrushWithFallback(ReportComponentDesigner itemDesigner)
			{
				if (itemDesigner == null)
				{
					return SystemBrushes.Window;
				}

				var brush = itemDesigner.BackgroundBrush;
				return brush ?? GetParentBrush(itemDesigner);
			}

			/// <summary>
			/// The walk starts at the given designer itself and stops at the first section or
			/// non-transparent designer. For example, a transparent shape inside a transparent
			/// container inside a section uses the section's brush. A missing brush, or running off
			/// the top of the chain, yields SystemBrushes.Window.
			/// </summary>
			private static Brush GetParentBrush(ReportComponentDesigner itemDesigner)
			{
				while (itemDesigner != null)
				{
					if (itemDesigner is SectionDesigner)
					{
						return itemDesigner.BackgroundBrush ?? SystemBrushes.Window;
					}

					if (!itemDesigner.IsTransparent)
					{
						return itemDesigner.BackgroundBrush ?? SystemBrushes.Window;
					}

					itemDesigner = itemDesigner.Parent;
				}

				return SystemBrushes.Window;
			}

			#endregion
		}

		#endregion

		#region Smart tag

		/// <summary>
		/// Defines properties, methods, and events for a custom <see cref="DesignerActionList"/> object. This class cannot be inherited.
		/// </summary>
		private sealed class ShapeActionList : FormatActionList
		{
			private readonly ShapeDesigner _shapeDesigner;

			public ShapeActionList(ShapeDesigner shapeDesigner)
				: base(shapeDesigner?.Component)
			{
				_shapeDesigner = shapeDesigner;
			}

			/// <inheritdoc />
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// Two headers come first, followed by one property item per shadow descriptor that
				// IsDesignerProperty accepts for Shape. Descriptors declared on ShapeDesigner bind
				// to the designer; all others bind to the Shape model.
				var items = new DesignerActionItemCollection();
				items.Add(new DesignerActionHeaderItem("Appearance"));
				items.Add(new DesignerActionHeaderItem("Data"));
				foreach (PropertyDescriptor prop in _shapeDesigner.ShadowProperties.PropertyDescriptors)
				{
					if (ReportComponentDesigner.IsDesignerProperty(prop, typeof(GrapeCity.QuaveRen.PageReportModel.Shape)))
					{
						var propItem = new DesignerActionPropertyItem(prop, prop.ComponentType == typeof(ShapeDesigner)
							? (IComponent)_shapeDesigner
							: _shapeDesigner.ReportItem
							);
						items.Add(propItem);
					}
				}
				// Appends the command items inferred for this list after the property items.
				InferCommandItems(this, items);
				return items;
			}

			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 397, "UpdateGridItemsPropertiesStatus")]
			private CommandStatus OnReportProperties(System.Collections.ICollection paramsIn, out System.Collections.ICollection paramsOut)
			{
				paramsOut = null;
				// Without a CommandID in the execution context, the handler does nothing.
				var cmd = PeekExecutionContext() as CommandID;
				if (cmd == null)
				{
					return CommandStatus.NoError;
				}
				// Command IDs 397 and 28 open the smart panel for the component; a missing site or
				// DesignerActionUIService is silently skipped. The handler returns NoError on
				// every path.
				if (cmd.ID == 397 || cmd.ID == 28)
				{
					if (Component != null && Component.Site != null)
					{
						var actionUIService = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
						if (actionUIService != null)
						{
							actionUIService.ShowUI(Component);
						}
					}
				}
				return CommandStatus.NoError;
			}
		}


	}

	#endregion
}
