/*
 * Keeps a report item and its on-screen designer control in step in both directions. It also
 * exposes layout, name, visibility and layer as shadow properties, and offers grid commands and a
 * report-part command. Model changes arrive through OnComponentChanged, which may veto them, lets
 * a composite parent adapt, and then moves the control through SynchronizeWithComponent. User
 * drags and resizes flow the other way through SynchronizeWithDesigner, which converts display
 * pixels to design lengths and writes them back through the ComponentLocation and ComponentSize
 * shadow properties inside a transaction. During an undo, control repositioning is deferred with
 * pending flags and replayed in OnUndone. The suppression flags are raised around these writes so
 * the resulting size events and validation do not feed back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using System.Linq.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;

	/// <summary>
	/// This class serves as base designer for all report items.
	/// </summary>
	/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner"]/*'/>
	public abstract class ReportItemDesigner : ReportComponentDesigner
	{
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner._zeroLength"]/*'/>
		protected static Length _zeroLength;

		/// <summary>
		/// Cached designer of the report's Body component. It is filled lazily by BodyDesigner once
		/// a site and host exist, and is not reset afterwards.
		/// </summary>
		private SectionDesigner _bodyDesigner;

		/// <summary>It shows, that StyleDesigner is changed.</summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner._styleChanged"]/*'/>
		protected bool _styleChanged;

		/// <summary>
		/// Last result computed by IsTransparentItem. It is recomputed only while _styleChanged is
		/// true.
		/// </summary>
		private bool _isTransparent;

		/// <summary>
		/// Resolved lazily from the component's site by ExpressionEvaluatorService. It stays null
		/// until a site that provides the service exists.
		/// </summary>
		private IExpressionEvaluatorService _expressionEvaluatorService;

		/// <summary>
		/// Set by SynchronizeWithComponent when a location sync is asked for while an undo runs.
		/// OnUndone clears it together with the size flag and replays one synchronization.
		/// </summary>
		private bool _locationSyncPending;
		/// <summary>
		/// Size counterpart of _locationSyncPending. It is consumed and cleared in OnUndone.
		/// </summary>
		private bool _sizeSyncPending;

		/// <summary>
		/// Created in Initialize only when the item has a site, so it stays null for unsited items.
		/// BackgroundImage and IsTransparentItem check for null before reading the computed style.
		/// </summary>
		private StyleDesigner _styleDesigner;

		/// <summary>This field bypasses the OnSizeChanged method notifications.</summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner._suppressOnSizeNotifications"]/*'/>
		protected bool _suppressOnSizeNotifications;

		/// <summary>
		/// Makes a repeated Dispose call return before detaching events or calling the base Dispose
		/// again.
		/// </summary>
		private bool _isDisposed;

		internal override StyleDesigner StyleDesigner => _styleDesigner;

		/// <summary>Determine is report item can be used with paginated report part</summary>
		protected internal virtual bool IsAllowedInsideReportPart { get; } = true;

		/// <summary>
		/// Initializes a new instance of the ReportItemDesigner class.
		/// </summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.ReportItemDesigner()"]/*'/>
		protected ReportItemDesigner()
		{
			// Proxies are registered in the constructor, before Initialize attaches a component.
			// The item property proxies are therefore built against a new TextBox instance rather
			// than against this designer's component.
			AddShadowProxies();
			InitializeShadowProperties();
		}

		/// <summary>
		/// Initializes the designer.
		/// </summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.Initialize"]/*'/>
		public override void Initialize(IComponent component)
		{
			// The base call comes first because ReportItem reads Component, which the base
			// initialization sets.
			base.Initialize(component);

			// Unsited items get no name sync, style designer, undo hook or action list, and
			// _styleChanged stays false for them.
			if (ReportItem.Site == null)
				return;

			var name = ReportItem.Site.Name;
			// The item's Name mirrors the site name. DataElementName takes the same name only when
			// it is empty, so an explicit value survives.
			ReportItem.Name = name;
			if (string.IsNullOrEmpty(ReportItem.DataElementName))
				ReportItem.DataElementName = ReportItem.Name;

			// A null StyleProperties becomes an empty array. The last argument tells the style
			// designer whether the item is a Line.
			_styleDesigner = new StyleDesigner(ReportItem, StyleProperties ?? Array.Empty<Styles>(), ReportItem is Line);
			InitializeStyleDesigner();
			RegisterStyles(ReportItem);

			// The Undone hook lets synchronizations deferred during an undo run afterwards.
			// Dispose removes it through DetachEvents.
			AttachEvents();

			ActionLists.Add(new ReportItemActionList(this));

			// Forces the first IsTransparentItem call to evaluate the background colour instead of
			// returning the cached default.
			_styleChanged = true;
		}

		/// <summary>
		/// Restricts a given fixed size in such a way that the result does not exceed the container,
		/// but also not less the minimum suitable for the component size.
		/// </summary>
		/// <param name="fixedSize">Fixed size for restriction.</param>
		/// <returns>Restricted fixed size.</returns>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.RestrictFixedSize"]/*'/>
		protected DesignSize RestrictFixedSize(DesignSize fixedSize)
		{
			// A fixed size applies only to FPL reports and not to items inside a grid parent.
			// Otherwise Empty is returned, meaning there is no fixed size.
			if (!DesignerHelpers.IsFplReport(Component))
			{
				return DesignSize.Empty;
			}

			if (IsParentGrid)
				return DesignSize.Empty;

			// During an undo the stored value is kept, apart from the minimum clamp.
			// UpdateFixedSize then zeroes any dimension the component already fills.
			if (UndoService.UndoInProgress)
				return UpdateFixedSize(fixedSize.RestrictAtMinSize(DesignSize.Empty), ComponentSize);

			// Clamps the fixed size to the space left in the parent between the item's position
			// and the parent's maximal size.
			if (Parent != null && Parent.MaximalSize != DesignSize.Empty)
			{
				var pageMarginsTop = 0;
				var pageMarginsLeft = 0;

				// On a FixedPage, the display Left and Top include the page margins. The margins
				// are converted to display units and subtracted so the position is measured from
				// the printable area.
				if (Parent.Component is FixedPage && ReportDesigner != null)
				{
					var margins = ReportDesigner.Margins;
					pageMarginsTop = ConversionService.ToDisplayHeight(margins.Top);
					pageMarginsLeft = ConversionService.ToDisplayWidth(margins.Left);
				}

				// Example: a parent maximal width of 6in with a local left of 2in leaves 4in of
				// available width for the fixed width.
				var localLocation = ConversionService.ToDesignPoint(new Point(Left - pageMarginsLeft, Top - pageMarginsTop),
					DesignerCultureService.DefaultLengthUnit);
				var maxLocalAvailableSize = new DesignSize(Parent.MaximalSize.Width - localLocation.Left, Parent.MaximalSize.Height - localLocation.Top);

				var maximalfixedSize = fixedSize.RestrictAtMaxSize(maxLocalAvailableSize);
				// A dimension that the max clamp leaves undefined or approximately zero becomes
				// Empty.
				fixedSize = new DesignSize(
					maximalfixedSize.Width.IsUndefined || maximalfixedSize.Width.ApproxEquals(Length.Zero)
						? Length.Empty
						: maximalfixedSize.Width,
					maximalfixedSize.Height.IsUndefined || maximalfixedSize.Height.ApproxEquals(Length.Zero)
						? Length.Empty
						: maximalfixedSize.Height);
			}

			// The fixed size is then raised to at least the current component size. Any dimension
			// not larger than the component becomes ZeroLength. Example: component width 2in and
			// fixed width 1.5in gives 2in after the min clamp, which is not larger than 2in, so
			// the width becomes zero.
			var designSize = ConversionService.ToDesignSize(Size, DesignerCultureService.DefaultLengthUnit);
			fixedSize = fixedSize.RestrictAtMinSize(designSize);
			if (fixedSize.Width.ApproxLessOrEquals(designSize.Width))
				fixedSize = new DesignSize(DesignerCultureService.ZeroLength, fixedSize.Height);
			if (fixedSize.Height.ApproxLessOrEquals(designSize.Height))
				fixedSize = new DesignSize(fixedSize.Width, DesignerCultureService.ZeroLength);

			return fixedSize;
		}

		/// <summary>
		/// Updates a given fixed size in case the component size is greater than the fixed size.
		/// </summary>
		/// <param name="fixedSize">Fixed size for updating.</param>
		/// <param name="componentSize">Component size for checking.</param>
		/// <returns>Updated fixed size.</returns>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.UpdateFixedSize"]/*'/>
		protected DesignSize UpdateFixedSize(DesignSize fixedSize, DesignSize componentSize)
		{
			if (!DesignerHelpers.IsFplReport(Component))
			{
				return DesignSize.Empty;
			}

			if (IsParentGrid)
				return DesignSize.Empty;

			// A dimension the component already reaches is zeroed. Example: with a fixed width of
			// 3in, a component 3in wide zeroes it, while a 2in component keeps 3in.
			if (componentSize.Width.ApproxGreaterOrEquals(fixedSize.Width))
				fixedSize = new DesignSize(DesignerCultureService.ZeroLength, fixedSize.Height);
			if (componentSize.Height.ApproxGreaterOrEquals(fixedSize.Height))
				fixedSize = new DesignSize(fixedSize.Width, DesignerCultureService.ZeroLength);

			return fixedSize;
		}

		/// <summary>
		/// Invalidates an old figure area in the paginated report (FPL).
		/// </summary>
		/// <param name="e">An instance of the ComponentChangedEventArgs class, used to obtain the previous control size.</param>
		/// <param name="component">Control component that needs to be invalidated.</param>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.InvalidateFixedSizeArea"]/*'/>
		protected void InvalidateFixedSizeArea(ComponentChangedEventArgs e, IComponent component = null)
		{
			// When a component is passed, only change events raised for that component are
			// handled.
			if (e == null || (component != null && e.Component != component))
				return;

			// Both the old and the new values are cast to DesignSize here. The repainted area
			// takes the larger of the two in each dimension, so both the previous and the new
			// frame are cleared. Example: old 3x2in and new 2x4in gives 3x4in.
			if ((e.Member.GetSynchSize() && DesignerHelpers.IsFplReport(Component) && e.OldValue is DesignSize)
				|| (e.Member != null && e.Member.Name == "FixedSize"))
			{
				var oldSize = (DesignSize)e.OldValue;
				var newSize = (DesignSize)e.NewValue;
				var maxSize = new DesignSize(oldSize.Width < newSize.Width ? newSize.Width : oldSize.Width,
					oldSize.Height < newSize.Height ? newSize.Height : oldSize.Height);

				DesignerHelpers.InvalidateOldFixedSizeBounds(Component as DataRegion, maxSize, ControlGlyph, BehaviorService, ConversionService);
				BehaviorService.Invalidate(ControlGlyph.Bounds);
			}
		}

		/// <summary>
		/// Gets component location in the current container that currently located.
		/// </summary>
		protected internal virtual DesignPoint CurrentLocation
		{
			get
			{
				// GetBoundsOffset gives the item's position inside a composite parent, or an empty
				// point, and may also rewrite Bounds.
				var offset = GetBoundsOffset();

				// The position is made relative to the parent item and clamped at zero, so a
				// control dragged past the parent's edge reports 0.
				var p = Bounds.Location;
				p.Offset(-offset.X, -offset.Y);
				p.X = Math.Max(0, p.X);
				p.Y = Math.Max(0, p.Y);

				var snapService = (IMoveResultService)GetService(typeof(IMoveResultService));
				// While snapping to a line, the exact display-to-design conversion is used so the
				// snapped position is kept. Otherwise the rounded conversion is used. Both use the
				// stored coordinate's original unit.
				var newLeft = snapService.IsSnappingToLine
								? ConversionService.DisplayXToDesignX(p.X, ComponentLeft.OriginalUnit)
								: ConversionService.XToRoundedDesignLength(p.X, ComponentLeft.OriginalUnit);
				var newTop = !snapService.IsSnappingToLine ?
					ConversionService.YToRoundedDesignLength(p.Y, ComponentTop.OriginalUnit) :
					ConversionService.DisplayYToDesignY(p.Y, ComponentTop.OriginalUnit);

				return new DesignPoint(newLeft, newTop);
			}
		}

		/// <summary>
		/// Initializes the style designer of the report item.
		/// </summary>
		protected virtual void InitializeStyleDesigner()
		{
		}

		private void AttachEvents()
		{
			// UndoService can be absent, in which case no deferred synchronization is ever
			// replayed.
			if (UndoService != null)
				UndoService.Undone += OnUndone;
		}

		private void DetachEvents()
		{
			if (UndoService != null)
				UndoService.Undone -= OnUndone;
		}

		#region componentDefaults

		/// <summary>
		/// Called when a undo operation is completed.
		/// </summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.OnUndone"]/*'/>
		protected virtual void OnUndone(object sender, EventArgs e)
		{
			// The flags are copied and cleared before the call. SynchronizeWithComponent checks
			// UndoInProgress again and, if an undo is still reported, sets the flags anew instead
			// of moving the control.
			if (_locationSyncPending || _sizeSyncPending)
			{
				var x = _locationSyncPending;
				var y = _sizeSyncPending;
				_locationSyncPending = false;
				_sizeSyncPending = false;
				SynchronizeWithComponent(x, y);
			}
		}

		/// <summary>
		/// Called to see whether the given property should be displayed in the property window.
		/// </summary>
		/// <param name="propertyName">The name of the property that needs to be checked for visibility.</param>
		/// <returns>
		/// true, if the property should be visible in the properties window; otherwise, false.
		/// </returns>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.IsApplicable"]/*'/>
		protected override bool IsApplicable(string propertyName)
		{
			// The three pagination properties are hidden in FPL reports and shown otherwise. Every
			// other property is decided by the base class.
			if (propertyName == "PageBreakAtStart" || propertyName == "PageBreakAtEnd" ||
				propertyName == "KeepTogether")
			{
				return !DesignerHelpers.IsFplReport(ReportItem);
			}

			return base.IsApplicable(propertyName);
		}

		/// <summary>
		/// Returns the report item overlap state.
		/// </summary>
		internal override bool IsOverlapped => Parent != null && Parent.IsItemOverlapped(ReportItem);

		/// <summary>
		/// Should be overrided to return the report item, wrapped in this designer.
		/// </summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.ReportItem"]/*'/>
		protected internal virtual ReportItem ReportItem => Component as ReportItem;

		/// <summary>
		/// Designer should override this to give InheritedComponent correct top value
		/// </summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.ComponentTop"]/*'/>
		public override Length ComponentTop => ReportItem.Top;

		/// <summary>
		/// Indicates the left position of the component within the report body.
		/// </summary>
		public override Length ComponentLeft => ReportItem.Left;


		/// <summary>
		/// Indicates the width of the component within the report body.
		/// </summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.ComponentWidth"]/*'/>
		public override Length ComponentWidth
		{
			get
			{
				// This getter has a side effect. When the derived width is defined, positive and
				// differs from the stored one, it is written back into the item. Example: an
				// undefined Width in a 6.5in section with Left 1in yields 5.5in, which is then
				// stored.
				var lenWidth = DeterminComponentWidth(ReportItem);
				if (ReportItem.Width != lenWidth && !lenWidth.IsUndefined && lenWidth > Length.Zero)
					ReportItem.Width = lenWidth;

				return lenWidth;
			}
		}

		/// <summary>
		/// Indicates the height of the component within the report body.
		/// </summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.ComponentHeight"]/*'/>
		public override Length ComponentHeight
		{
			get
			{
				// Same write-back rule as ComponentWidth. A derived height that is undefined or
				// not positive is returned without being stored.
				var lenHeight = DetermineComponentHeight(ReportItem);
				if (ReportItem.Height != lenHeight && !lenHeight.IsUndefined && lenHeight > Length.Zero)
					ReportItem.Height = lenHeight;

				return lenHeight;
			}
		}

		/// <summary>
		/// Returns the preferable component size, as set by the designer.
		/// </summary>
		/// <returns>The preferable size of the associated component.</returns>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.GetPreferableComponentSize"]/*'/>
		public DesignSize GetPreferableComponentSize()
		{
			// The lookup is keyed by this designer's runtime type. The static constructor
			// registers a default entry for ReportItemDesigner itself.
			return DesignerCultureService.GetPreferableComponentSize(GetType());
		}

		/// <summary>
		/// Returns the preferable component size, as set by the designer.
		/// </summary>
		/// <param name="type">The type of component.</param>
		/// <returns>The preferable size of the associated component.</returns>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.GetPreferableComponentSize1"]/*'/>
		protected internal DesignSize GetPreferableComponentSize(Type type)
		{
			return DesignerCultureService.GetPreferableComponentSize(type);
		}

		/// <summary>
		/// Runs once before the first instance is built. It creates the converter attribute that
		/// AddShadowProxies needs in every constructor, and registers the culture default width and
		/// height as the preferable size. The registration is skipped when the global culture
		/// service is absent.
		/// </summary>
		static ReportItemDesigner()
		{
			LayerNameTypeConverterAttribute = new TypeConverterAttribute(typeof(LayerNameConverter));
			var cultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;

			if (cultureService != null)
				cultureService.AddPreferableComponentSize(typeof(ReportItemDesigner), new DesignSize(cultureService.ReportItemDefaultWidth, cultureService.ReportItemDefaultHeight));
		}

		/// <summary>
		/// Shared converter attribute for the LayerName proxy. It is assigned in the static
		/// constructor, so it is set before any instance constructor reads it.
		/// </summary>
		private static readonly TypeConverterAttribute LayerNameTypeConverterAttribute;

		/// <summary>
		/// Initializes the ReportItem component to culture-specific default values.
		/// </summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.InitializeComponentDefaults"]/*'/>
		public virtual void InitializeComponentDefaults()
		{
		}

		#endregion //componentDefaults

		/// <summary>
		/// Synchronizes designer/control with report item component.
		/// </summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.SynchronizeWithDesigner"]/*'/>
		internal virtual void SynchronizeWithDesigner(bool snapToGridIfNeeded)
		{
			// The transaction groups the location and size writes into one change. Validation and
			// OnSizeChanged are silenced while the shadow properties are written. The finally
			// block restores both flags and ends the transaction even if a write throws.
			StartTransaction();
			SuppressValidation = true;
			_suppressOnSizeNotifications = true;
			try
			{
				var afterChangeOffset = GetBoundsOffset();

				// The control position is made relative to the composite parent and clamped at
				// zero before it is compared with the stored design values.
				var newBounds = Bounds.Location;
				newBounds.Offset(-afterChangeOffset.X, -afterChangeOffset.Y);
				newBounds.X = Math.Max(0, newBounds.X);
				newBounds.Y = Math.Max(0, newBounds.Y);

				// The pre-change Top and Left are kept so the offsets below can be measured
				// against them.
				var newConvertedTop = ComponentTop;
				var newConvertedLeft = ComponentLeft;
				var newLeft = ComponentLeft;

				var snapService = DesignerHelpers.GetService<IMoveResultService>(Component.Site, "error");

				// Left is recomputed only when the display X differs from the stored Left. With
				// grid snapping it is rounded and then grid-adjusted. With a left or right bound
				// snap line, the snap point's OffsetLeft is added to the current Left. Otherwise
				// an exact conversion is followed by grid adjustment.
				if (newBounds.X != ConversionService.ToDisplayWidth(ComponentLeft))
				{
					if (snapToGridIfNeeded)
					{
						newLeft = ConversionService.XToRoundedDesignLength(newBounds.X, ComponentLeft.OriginalUnit);
						newLeft = ConversionService.AdjustToSnapToGridLength(newLeft);
					}
					else if (snapService.MoveResult.HorizontalSnapPoint != null &&
							(snapService.MoveResult.HorizontalSnapPoint.SnapLineType == SnapLineType.BoundLeft ||
							 snapService.MoveResult.HorizontalSnapPoint.SnapLineType == SnapLineType.BoundRight))
					{
						newLeft = snapService.MoveResult.HorizontalSnapPoint.OffsetLeft + newLeft;
					}
					else
					{
						newLeft = ConversionService.DisplayXToDesignX(newBounds.X, ComponentLeft.OriginalUnit);
						newLeft = ConversionService.AdjustToSnapToGridLength(newLeft);
					}
				}

				// The offset is positive when the left edge moved left. Example: Left 2in becoming
				// 1.5in gives 0.5in, which is added to the width below so the right edge stays in
				// place.
				var locationOffset = newConvertedLeft - newLeft;

				var newTop = ComponentTop;
				// Mirrors the Left logic for Top, using the top and bottom bound snap lines and
				// OffsetTop.
				if (newBounds.Y != ConversionService.ToDisplayHeight(ComponentTop))
				{
					if (snapToGridIfNeeded)
					{
						newTop = ConversionService.YToRoundedDesignLength(newBounds.Y, ComponentTop.OriginalUnit);
						newTop = ConversionService.AdjustToSnapToGridLength(newTop);
					}
					else if (snapService.MoveResult.VerticalSnapPoint != null &&
							(snapService.MoveResult.VerticalSnapPoint.SnapLineType == SnapLineType.BoundTop ||
							 snapService.MoveResult.VerticalSnapPoint.SnapLineType == SnapLineType.BoundBottom))
					{
						newTop = snapService.MoveResult.VerticalSnapPoint.OffsetTop + newTop;
					}
					else
					{
						newTop = ConversionService.DisplayYToDesignY(newBounds.Y, ComponentLeft.OriginalUnit);
						newTop = ConversionService.AdjustToSnapToGridLength(newTop);
					}
				}

				// Positive when the top edge moved up. It grows the height below so the bottom
				// edge stays put.
				var topOffset = newConvertedTop - newTop;

				var newWidth = ComponentWidth;
				var newHeight = ComponentHeight;

				if (!IsParentGrid) //The size is always fixed for grid cells
				{
					// Width is recomputed only when the control width differs from the stored one.
					// A moved left edge is compensated by locationOffset. Without grid snapping, a
					// non-empty horizontal snap point's span is used. In every other case the
					// width is derived from the control's right edge.
					if (Bounds.Width != ConversionService.ToDisplayWidth(ComponentWidth))
					{
						if (!locationOffset.ApproxEquals(Length.Zero))
						{
							newWidth = ComponentWidth + locationOffset;
						}
						else if (!snapToGridIfNeeded)
						{
							if (snapService.MoveResult.HorizontalSnapPoint != null && !(snapService.MoveResult.HorizontalSnapPoint.IsEmpty))
							{
								newWidth = snapService.MoveResult.HorizontalSnapPoint.ComponentRight - snapService.MoveResult.HorizontalSnapPoint.ComponentLeft;
							}
							else
							{
								newWidth = UpdateWidthFromDesigner(afterChangeOffset);
							}
						}
						else
						{
							newWidth = UpdateWidthFromDesigner(afterChangeOffset);
						}
					}

					// Same three-way choice for height, using topOffset, the vertical snap point
					// span, or the bottom edge.
					if (Bounds.Height != ConversionService.ToDisplayHeight(ComponentHeight))
					{
						if (!topOffset.ApproxEquals(Length.Zero))
						{
							newHeight = ComponentHeight + topOffset;
						}
						else if (!snapToGridIfNeeded)
						{
							if (snapService.MoveResult.VerticalSnapPoint != null && !(snapService.MoveResult.VerticalSnapPoint.IsEmpty))
							{
								newHeight = snapService.MoveResult.VerticalSnapPoint.ComponentBottom - snapService.MoveResult.VerticalSnapPoint.ComponentTop;
							}
							else
							{
								newHeight = UpdateHeightFromDesigner(afterChangeOffset);
							}
						}
						else
						{
							newHeight = UpdateHeightFromDesigner(afterChangeOffset);
						}
					}
				}

				// Location also counts as changed when either coordinate equals _zeroLength, so an
				// item at the origin still has its location written.
				var locationChanged = ((newLeft != newConvertedLeft) || (newTop != newConvertedTop)) || (newLeft == _zeroLength || newTop == _zeroLength);
				var sizeChanged = ((newWidth != ComponentWidth) || (newHeight != ComponentHeight));

				// Each setter clamps against the current state. The order therefore decides which
				// of location and size is written while the other still holds its old value. When
				// the item grew up or left, location goes first; otherwise size goes first.
				if (topOffset.GreaterThenZero() || locationOffset.GreaterThenZero())
				{
					if (locationChanged)
					{
						SetShadowProperty("ComponentLocation", new DesignPoint(newLeft, newTop));
					}

					if (sizeChanged)
					{
						SetShadowProperty("ComponentSize", new DesignSize(newWidth, newHeight).EnsureSize());
					}
				}
				else
				{
					if (sizeChanged)
					{
						SetShadowProperty("ComponentSize", new DesignSize(newWidth, newHeight).EnsureSize());
					}

					if (locationChanged)
					{
						SetShadowProperty("ComponentLocation", new DesignPoint(newLeft, newTop));
					}
				}

			}
			finally
			{
				_suppressOnSizeNotifications = false;
				SuppressValidation = false;
				EndTransaction();
			}
		}

		/// <summary>
		/// Synchronizes designer UI/control with report item component.
		/// </summary>
		protected void SynchronizeGridUIWithDesigner(bool snapToGridIfNeeded)
		{
			// Same flow as SynchronizeWithDesigner, but without snap lines or grid adjustment.
			// snapToGridIfNeeded only chooses between the rounded and the exact pixel-to-length
			// conversion.
			StartTransaction();
			SuppressValidation = true;
			_suppressOnSizeNotifications = true;
			try
			{
				var afterChangeOffset = GetBoundsOffset();

				var newBounds = Bounds.Location;
				newBounds.Offset(-afterChangeOffset.X, -afterChangeOffset.Y);
				newBounds.X = Math.Max(0, newBounds.X);
				newBounds.Y = Math.Max(0, newBounds.Y);

				var newConvertedTop = ComponentTop;
				var newConvertedLeft = ComponentLeft;
				var newLeft = ComponentLeft;

				if (newBounds.X != ConversionService.ToDisplayWidth(ComponentLeft))
				{
					if (!snapToGridIfNeeded)
					{
						newLeft = ConversionService.DisplayXToDesignX(newBounds.X, ComponentLeft.OriginalUnit);
					}
					else
					{
						newLeft = ConversionService.XToRoundedDesignLength(newBounds.X, ComponentLeft.OriginalUnit);
					}
				}

				var locationOffset = newConvertedLeft - newLeft;

				var newTop = ComponentTop;
				if (newBounds.Y != ConversionService.ToDisplayHeight(ComponentTop))
				{
					if (!snapToGridIfNeeded)
					{
						newTop = ConversionService.DisplayYToDesignY(newBounds.Y, ComponentLeft.OriginalUnit);
					}
					else
					{
						newTop = ConversionService.YToRoundedDesignLength(newBounds.Y, ComponentTop.OriginalUnit);
					}
				}

				var topOffset = newConvertedTop - newTop;

				var newWidth = ComponentWidth;
				var newHeight = ComponentHeight;

				if (!IsParentGrid)//The size is always fixed for grid cells
				{
					if (Bounds.Width != ConversionService.ToDisplayWidth(ComponentWidth))
					{
						if (!locationOffset.ApproxEquals(Length.Zero))
						{
							newWidth = ComponentWidth + locationOffset;
						}
						else if (!snapToGridIfNeeded)
						{
							// The width is the converted right edge minus Left. Example:
							// Bounds.Left 100, Width 50 and offset X 10 put the right edge at
							// display 140, whose design length minus Left gives the new width.
							newWidth = ConversionService.DisplayXToDesignX(Bounds.Width + Bounds.Left - afterChangeOffset.X, ComponentWidth.OriginalUnit) - ComponentLeft;
						}
						else
						{
							newWidth = ConversionService.XToRoundedDesignLength(Bounds.Width + Bounds.Left - afterChangeOffset.X, ComponentWidth.OriginalUnit) - ComponentLeft;
						}
					}

					if (Bounds.Height != ConversionService.ToDisplayHeight(ComponentHeight))
					{
						if (!topOffset.ApproxEquals(Length.Zero))
						{
							newHeight = ComponentHeight + topOffset;
						}
						else if (!snapToGridIfNeeded)
						{
							newHeight = ConversionService.DisplayYToDesignY(Bounds.Height + Bounds.Top - afterChangeOffset.Y, ComponentHeight.OriginalUnit) - ComponentTop;
						}
						else
						{
							newHeight = ConversionService.YToRoundedDesignLength(Bounds.Height + Bounds.Top - afterChangeOffset.Y, ComponentHeight.OriginalUnit) - ComponentTop;
						}
					}
				}

				var locationChanged = ((newLeft != newConvertedLeft) || (newTop != newConvertedTop)) || (newLeft == _zeroLength || newTop == _zeroLength);
				var sizeChanged = ((newWidth != ComponentWidth) || (newHeight != ComponentHeight));

				if (topOffset.GreaterThenZero() || locationOffset.GreaterThenZero())
				{
					if (locationChanged)
					{
						SetShadowProperty("ComponentLocation", new DesignPoint(newLeft, newTop));
					}

					if (sizeChanged)
					{
						SetShadowProperty("ComponentSize", new DesignSize(newWidth, newHeight).EnsureSize());
					}
				}
				else
				{
					if (sizeChanged)
					{
						SetShadowProperty("ComponentSize", new DesignSize(newWidth, newHeight).EnsureSize());
					}

					if (locationChanged)
					{
						SetShadowProperty("ComponentLocation", new DesignPoint(newLeft, newTop));
					}
				}
			}
			finally
			{
				_suppressOnSizeNotifications = false;
				SuppressValidation = false;
				EndTransaction();
			}
		}

		/// <summary>
		/// Synchronizes designer/control with report item component.
		/// </summary>
		public override void SynchronizeWithDesigner()
		{
			SynchronizeWithDesigner(true);
		}

		/// <summary>
		/// Returns the item's position inside a composite parent, or Point.Empty for other parents.
		/// It also writes Bounds back.
		/// </summary>
		internal Point GetBoundsOffset()
		{
			Point offset = Point.Empty;
			var icd = Parent as IReportItemCompositeDesigner;
			if (icd != null)
				icd.GetDesignerPosition(ReportItem, out offset);

			// Each edge is compared, after removing the parent offset, with the stored design edge
			// converted to display units.
			var leftEqual = (Left - offset.X == ConversionService.ToDisplayWidth(ComponentLeft));
			var rightEqual = (Right - offset.X == ConversionService.ToDisplayWidth(ComponentLeft + ComponentWidth));
			var topEqual = (Top - offset.Y == ConversionService.ToDisplayHeight(ComponentTop));
			var bottomEqual = (Bottom - offset.Y == ConversionService.ToDisplayHeight(ComponentTop + ComponentHeight));

			// Edges that already match are reassigned from Left, Right, Top and Bottom, and then
			// Bounds is written back before the offset is returned.
			var tempBounds = Bounds;
			if (leftEqual)
			{
				tempBounds.Width = tempBounds.Right - Left;
				tempBounds.X = Left;
			}

			if (rightEqual)
			{
				tempBounds.Width = Right - tempBounds.Left;
			}

			if (topEqual)
			{
				tempBounds.Height = tempBounds.Bottom - Top;
				tempBounds.Y = Top;
			}

			if (bottomEqual)
			{
				tempBounds.Height = Bottom - tempBounds.Top;
			}
			Bounds = tempBounds;
			return offset;
		}

		private Length UpdateWidthFromDesigner(Point offset)
		{
			// The control's right edge relative to the parent is rounded to a design length, minus
			// Left, then grid-adjusted. Example: Left 1in and a right edge converting to 3in give
			// a 2in width before grid adjustment.
			return (ConversionService.XToRoundedDesignLength(Bounds.Width + Bounds.Left - offset.X, ComponentWidth.OriginalUnit) - ComponentLeft).With(length => ConversionService.AdjustToSnapToGridLength(length));
		}

		private Length UpdateHeightFromDesigner(Point offset)
		{
			// Height counterpart, measured from the control's bottom edge minus Top.
			return (ConversionService.YToRoundedDesignLength(Bounds.Height + Bounds.Top - offset.Y, ComponentHeight.OriginalUnit) - ComponentTop).With(length => ConversionService.AdjustToSnapToGridLength(length));
		}

		internal void DoAlignToGrid()
		{
			// Only the location moves here. Unlike SynchronizeWithDesigner, no transaction is
			// started around the write.
			SuppressValidation = true;
			_suppressOnSizeNotifications = true;
			try
			{
				SetShadowProperty("ComponentLocation", ConversionService.AlignToGrid(ComponentLocation));
			}
			finally
			{
				_suppressOnSizeNotifications = false;
				SuppressValidation = false;
			}
		}

		internal void DoSizeToGrid()
		{
			var location = ComponentLocation;
			var size = ComponentSize;

			// Both the top-left and the bottom-right corners are aligned to the grid. The size is
			// their difference passed through ResizeToGrid. Location and size are written together
			// in one SetShadowProperties call.
			var newLocation = ConversionService.AlignToGrid(location);
			var alignedRB = ConversionService.AlignToGrid(new DesignPoint(location.Left + size.Width, location.Top + size.Height));
			var newSize = ConversionService.ResizeToGrid(new DesignSize(alignedRB.Left - newLocation.Left, alignedRB.Top - newLocation.Top));

			SuppressValidation = true;
			_suppressOnSizeNotifications = true;
			try
			{
				SetShadowProperties(new Dictionary<string, object> { { "ComponentLocation", newLocation }, { "ComponentSize", newSize } });
			}
			finally
			{
				_suppressOnSizeNotifications = false;
				SuppressValidation = false;
			}
		}
		/// <summary>
		/// Synchronizes report item component with designer.
		/// </summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.SynchronizeWithComponent"]/*'/>
		public override void SynchronizeWithComponent()
		{
			// Model-to-control direction for both location and size.
			SynchronizeWithComponent(true, true);
		}

		private void SynchronizeWithComponent(bool location, bool size)
		{
			if (UndoService == null || !UndoService.UndoInProgress)
			{
				// The repaint region unions the outer client rectangle with the glyph bounds
				// before and after the move. It is inflated by twice the selection frame and grown
				// by the fixed-size frame so handles at both positions are redrawn.
				var totalRegion = DesignerHelpers.GetOuterClientRectangle(ControlGlyph.ComponentDesigner as ReportComponentDesigner);
				var controlGlyphBounds = ControlGlyph.Bounds;
				totalRegion = Rectangle.Union(totalRegion, controlGlyphBounds);
				var reportItemBounds = Bounds;

				// A composite parent positions the child itself. Any other parent gets Bounds set
				// from the converted design values of the requested parts only.
				if (Parent is IReportItemCompositeDesigner icd)
				{
					icd.RePositionInContainer(ReportItem, location, size);
				}
				else
				{
					if (location)
						reportItemBounds.Location = ConversionService.ToDisplayPoint(ComponentLeft, ComponentTop);
					if (size)
						reportItemBounds.Size = ConversionService.ToDisplaySize(ComponentWidth, ComponentHeight);

					Bounds = reportItemBounds;
				}

				totalRegion = Rectangle.Union(totalRegion, ControlGlyph.Bounds);
				totalRegion.Inflate(ControlBodyGlyph.SelectionFrameSize.Width * 2, ControlBodyGlyph.SelectionFrameSize.Height * 2);
				totalRegion.Size += FixedSizeGlyph.FixedSizeFrameSize;

				BehaviorService.Invalidate(totalRegion);
			}
			else
			{
				// During an undo the control is left alone. The requested parts are recorded for
				// OnUndone to replay.
				if (location)
					_locationSyncPending = true;
				if (size)
					_sizeSyncPending = true;
			}
		}
		internal virtual DesignPoint ValidateComponentLocation(DesignPoint location)
		{
			// The maximum clamp runs first and the minimum clamp runs second, so the minimum wins
			// where the two conflict.
			location = location.RestrictAtMaxLocation(MaximalLocation);
			location = location.RestrictAtMinLocation();

			return location;
		}

		/// <summary>
		/// This method is invoked by Forms designer when the component of the designer has changed.
		/// In this method, the internal properties like Top, Left, Width etc that map to the component
		/// layout properties are updated.
		/// </summary>
		/// <param name="sender">The object that sent the event notification.</param>
		/// <param name="e">A ComponentChangedEventArgs instance that provides the details of event.</param>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.OnComponentChanged"]/*'/>
		internal void OnComponentChanged_TESTONLY(object sender, ComponentChangedEventArgs e)
		{
			// Forwards to the protected handler so internal callers can raise it directly.
			OnComponentChanged(sender, e);
		}
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.OnComponentChanged"]/*'/>
		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			// Layout handling runs only for changes to this designer's own component that name a
			// member.
			if (e != null && e.Component == Component && e.Member != null)
			{
				if (e.Member.GetSynchSize() || e.Member.GetSynchLocation())
				{
					// A size change is reported as a resize and a location-only change as a move.
					// A false result from RaiseLayoutChanging vetoes the change: the old value is
					// written back through the descriptor, the control is resynchronized, and the
					// base handler is skipped.
					var layoutChangeType = (e.Member.GetSynchSize() ? LayoutChangeType.ControlResize : LayoutChangeType.ControlMove);
					if (!RaiseLayoutChanging(layoutChangeType, ComponentName, e.NewValue, e.OldValue))
					{
						if (e.Member is PropertyDescriptor pd)
						{
							pd.SetValue(Component, e.OldValue);
							SynchronizeWithComponent(e.Member.GetSynchLocation(), e.Member.GetSynchSize());
						}
						return;
					}

					//a composite parent may need to accommodate the child
					var icd = Parent as IReportItemCompositeDesigner;

					// The composite parent is asked to accommodate the child only when validation
					// is not suppressed, so designer-driven synchronizations do not trigger it.
					if (!SuppressValidation && icd != null && DesignerHelpers.ShouldAccommodateChildren(Parent))
						icd.SetBounds(new DesignPoint(ComponentLeft, ComponentTop), new DesignSize(ComponentWidth, ComponentHeight));

					SynchronizeWithComponent(e.Member.GetSynchLocation(), e.Member.GetSynchSize());

					// Peers are moved only for size changes of an item that holds a child content
					// placeholder in a report without a master report. ComponentSize carries a
					// DesignSize, while Width and Height carry a Length combined with the other
					// current dimension.
					var report = DesignerHelpers.GetReportDefinition(Component);
					bool masterReport = report?.Report != null && !string.IsNullOrEmpty(report.Report.MasterReport);
					if (e.Member.GetSynchSize() &&
						DesignerHelpers.ContainsChildContentPlaceHolder(this) && !masterReport)
					{
						if (e.Member.Name == "ComponentSize")
						{
							BehaviorService.MovePeers(this, (DesignSize)e.OldValue, (DesignSize)e.NewValue);
						}
						else if (e.Member.Name == "Width")
						{
							BehaviorService.MovePeers(this, new DesignSize((Length)e.OldValue, ComponentHeight),
								new DesignSize((Length)e.NewValue, ComponentHeight));
						}
						else if (e.Member.Name == "Height")
						{
							BehaviorService.MovePeers(this, new DesignSize(ComponentWidth, (Length)e.OldValue),
								new DesignSize(ComponentWidth, (Length)e.NewValue));
						}
					}

					RaiseLayoutChanged(layoutChangeType);
				}
				else if (e.Member.Name == "ZIndex")
				{
					// A vetoed ZIndex change is reverted the same way as layout changes, and the
					// base handler is skipped.
					if (!RaiseLayoutChanging(LayoutChangeType.ControlZOrder, ComponentName, e.NewValue, e.OldValue))
					{
						if (e.Member is PropertyDescriptor pd)
						{
							pd.SetValue(Component, e.OldValue);
							SynchronizeWithComponent(false, false);
						}
						return;
					}

					var containerDesigner = Parent as IReportItemContainerDesigner;
					var parentDesigner = Parent;
					if (parentDesigner != null)
					{
						// For a container designer, the control is removed and re-added through
						// the layout container. For other parents, it is re-added to Controls and
						// then placed by the search below.
						if (containerDesigner != null && containerDesigner.Designers != null)
						{
							containerDesigner.Designers.Remove(this);
							BehaviorService.AddToDefaultAdorner(this);
							containerDesigner.Designers.AddToLayoutContainer(this);
						}
						else
						{
							parentDesigner.Controls.Remove(this);
							BehaviorService.AddToDefaultAdorner(this);
							parentDesigner.Controls.Add(this);
							var isSet = false;
							// easy wins
							for (var i = parentDesigner.Controls.Count - 1; i >= 0; i--)
							{
								var item = parentDesigner.Controls[i] as ReportItemDesigner;
								if (item != null && item.ReportItem != null && item != this && item != containerDesigner &&
									item.ReportItem.ZIndex >= ReportItem.ZIndex)
								{
									if (i < parentDesigner.Controls.Count - 1)
									{
										parentDesigner.Controls.SetChildIndex(this, i + 1);
									}

									isSet = true;
									break;
								}
							}

							if (!isSet)
							{
								if (ReportItem.ZIndex != 0)
								{
									parentDesigner.Controls.SetChildIndex(this, 0);
								}
							}
						}

						// The whole parent glyph area is repainted because stacking can change
						// what is visible anywhere in it.
						BehaviorService.Invalidate(parentDesigner.ControlGlyph.Bounds);
					}

					RaiseLayoutChanged(LayoutChangeType.ControlZOrder);
				}
			}
			else if (Component is DataRegion && e != null && e.Component is IDataSet &&
				e.Member != null && e.Member.Name == "ComponentName")
			{
				// When a data set is renamed, a data region bound to the old name follows it to
				// the new one.
				if (((DataRegion)Component).DataSetName == e.OldValue.ToString())
				{
					((DataRegion)Component).DataSetName = e.NewValue.ToString();
				}
			}
			else if (Component is DataRegion && e != null && e.OldValue is DataSetCollection && e.NewValue is DataSetCollection)
			{
				var oldCollectionDs = e.OldValue as DataSetCollection;
				var newCollectionDs = e.NewValue as DataSetCollection;

				// When the data set collection is replaced and the bound set existed before but is
				// gone now, the binding is cleared. Example: DataSetName "Orders" missing from the
				// new collection becomes empty.
				var oldTempDS = oldCollectionDs.Cast<IDataSet>().FirstOrDefault(ds => ds.Name == ((DataRegion)Component).DataSetName);
				var newTempDS = newCollectionDs.Cast<IDataSet>().FirstOrDefault(ds => ds.Name == ((DataRegion)Component).DataSetName);
				if (oldTempDS != null && newTempDS == null)
				{
					((DataRegion)Component).DataSetName = string.Empty;
				}
			}

			// Reached for every event except the two veto paths, which return early.
			base.OnComponentChanged(sender, e);
		}

		private static Length DetermineComponentHeight(ReportItem reportItem)
		{
			// _zeroLength is filled lazily from the culture service. It stays undefined when the
			// service is absent.
			if (_zeroLength.IsUndefined)
			{
				var cultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
				if (cultureService != null)
					_zeroLength = cultureService.ZeroLength;
			}

			if (reportItem == null)
				return _zeroLength;

			// An undefined Height is derived from the parent. Lines and items in table cells,
			// matrices or tablixes get zero. Body and page header or footer parents give their
			// height minus Top. Other report item parents recurse. Example: Body height 5in with
			// Top 1.5in gives 3.5in. Any other parent returns the undefined Height.
			if (reportItem.Height.IsUndefined)
			{
				if (reportItem is Line)
					return _zeroLength;
				if (reportItem.Parent is Body)
				{
					return (reportItem.Parent as Body).Height - reportItem.Top;
				}
				else if (reportItem.Parent is PageHeaderFooter)
				{
					return (reportItem.Parent as PageHeaderFooter).Height - reportItem.Top;
				}
				else if (reportItem.Parent is TableCell || reportItem.Parent is Matrix || reportItem.Parent is Tablix)
				{
					return _zeroLength;
				}
				else if (reportItem.Parent is ReportItem)
				{
					var h = DetermineComponentHeight(reportItem.Parent as ReportItem) - reportItem.Top;
					return h;
				}
			}
			return reportItem.Height;
		}

		private static Length DeterminComponentWidth(ReportItem reportItem)
		{
			if (_zeroLength.IsUndefined)
			{
				var cultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
				if (cultureService != null)
					_zeroLength = cultureService.ZeroLength;
			}

			if (reportItem == null)
				return _zeroLength;

			// Like the height rule, except that Body and page header or footer parents use the
			// report section's width minus Left, and a missing section yields zero.
			if (reportItem.Width.IsUndefined)
			{
				if (reportItem is Line)
					return _zeroLength;
				if (reportItem.Parent is Body || reportItem.Parent is PageHeaderFooter)
				{
					var section = reportItem.GetReportSection();
					if (section == null)
						return _zeroLength;

					return section.Width - reportItem.Left;
				}
				else if (reportItem.Parent is TableCell || reportItem.Parent is Matrix || reportItem.Parent is Tablix)
				{
					return _zeroLength;
				}
				else if (reportItem.Parent is ReportItem)
				{
					var w = DeterminComponentWidth(reportItem.Parent as ReportItem) - reportItem.Left;
					return w;
				}
			}
			return reportItem.Width;
		}

		/// <summary>
		/// Gets a <see cref="DesignSize"/> structure with fixed size parameters taking into account
		/// the minimum possible height and width of the component required for its positioning according to
		/// the content of the fixed size parameters.
		/// </summary>
		/// <param name="fixedWidth">Fixed width to be used.</param>
		/// <param name="fixedHeight">Fixed height to be used.</param>
		/// <returns>Resulting combination of fixed size and possible component size.</returns>
		protected DesignSize GetComponentFixedSize(Length fixedWidth, Length fixedHeight)
		{
			// Undefined inputs fall back to the item's stored dimensions. Only a zero dimension
			// takes the component-size minimum, and nonzero inputs are returned unchanged.
			// Example: width 0 with a 2in component gives 2in, while width 1in stays 1in.
			if (fixedWidth.IsUndefined)
				fixedWidth = ReportItem.Width;
			if (fixedHeight.IsUndefined)
				fixedHeight = ReportItem.Height;

			var fixedSize = new DesignSize(fixedWidth, fixedHeight).RestrictAtMinSize(ComponentSize);

			return new DesignSize(fixedWidth != Length.Zero ? fixedWidth : fixedSize.Width,
				fixedHeight != Length.Zero ? fixedHeight : fixedSize.Height);
		}

		/// <summary>
		/// Copies the report item properties specific to this report item's report item type.
		/// </summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.CopyReportItemProperties"]/*'/>
		public virtual void CopyReportItemProperties(ReportItem fromItem)
		{
		}

		/// <summary>
		/// Called whenever the size of the report item has changed. sized to their preferred sizes.
		/// We need to track such notifications to repaint the dynamic property indicator.
		/// </summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.OnSizeChanged"]/*'/>
		protected override void OnSizeChanged(EventArgs e)
		{
			// While the flag is raised during synchronization or grid commands, size notifications
			// do not reach the base handler.
			if (!_suppressOnSizeNotifications)
				base.OnSizeChanged(e);
		}

		/// <summary>
		/// Update the glyph for the movement of this control that can happen during Align actions.
		/// </summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.UpdateControlGlyph"]/*'/>
		protected virtual void UpdateControlGlyph()
		{
			var report = ReportItem;
			if (report == null)
				return;

			if (ControlGlyph == null)
				return;

			// Only repaints the glyph area, inflated like the region in SynchronizeWithComponent.
			// It does not reposition anything itself.
			var controlBounds = ControlGlyph.Bounds;
			controlBounds.Inflate(ControlBodyGlyph.SelectionFrameSize.Width * 2, ControlBodyGlyph.SelectionFrameSize.Height * 2);
			controlBounds.Size += FixedSizeGlyph.FixedSizeFrameSize;

			BehaviorService.Invalidate(controlBounds);
		}

		internal SectionDesigner BodyDesigner
		{
			get
			{
				// A null result is not cached, so each later access retries the search.
				if (_bodyDesigner == null && Component != null && Component.Site != null)
				{
					var host = Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (host != null)
					{
						Body body = null;
						// body ends up holding the first Body component found in the host
						// container, or null when there is none.
						foreach (var obj in host.Container.Components)
						{
							var controlItem = obj as Body;
							body = controlItem;
							if (controlItem != null)
							{
								break;
							}
						}
						_bodyDesigner = host.GetDesigner(body) as SectionDesigner;
					}
				}

				return _bodyDesigner;
			}
		}

		internal bool ParentSectionIsBody
		{
			get
			{
				// Climbs until a SectionDesigner or the topmost designer is reached, and reports
				// true only when that designer is a BodyDesigner.
				var designer = Parent;
				while (designer.Parent != null)
				{
					if (designer is SectionDesigner)
						break;
					designer = designer.Parent;
				}

				return designer is BodyDesigner;
			}
		}

		/// <summary>
		/// Gets if current draggin item or the parent item has a DataSource and DataSet defined.
		/// </summary>
		protected internal bool HasReportData
		{
			get
			{
				var report = GetReportDefinition().Report;

				// No data sets means no data. With data sets but no data sources, data counts as
				// present only when the first data set is shared.
				if (report.DataSets.Count <= 0)
					return false;


				// DataSources: User can manually drag & drop data field from another report.
				// DataSets: User can manually drag & drop data field from another report.
				// SharedDataSet: User can manually drag & drop data field from another report.
				if (report.DataSources.Count <= 0)
				{
					return report.DataSets[0].SharedDataSet != null;
				}

				return true;
			}
		}

		internal bool SuppressComponentLocationValidation { get; set; }
		/// <summary>
		/// Gets the backgroundImage object.
		/// </summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.BackgroundImage"]/*'/>
		protected override BackgroundImage BackgroundImage
		{
			get
			{
				var item = ReportItem;
				if (item == null)
					return null;

				var image = ReportItem.Style.BackgroundImage;
				// When the source is that ImageSource value or any field is inherited, the
				// computed style supplies a copied BackgroundImage. Otherwise the item's own image
				// is returned.
				if (image.Source == (ImageSource)3 || StyleExpressionExtensions.IsInheritedValue(image.Value) || StyleExpressionExtensions.IsInheritedValue(image.MIMEType) ||
					StyleExpressionExtensions.IsInheritedValue(image.BackgroundRepeat))
				{
					if (StyleDesigner == null)
						return null;
					var style = StyleDesigner.ComputedStyle.BackgroundImage;
					return new BackgroundImage
					{
						Source = style.Source,
						Value = style.Value,
						MIMEType = style.MIMEType,
						BackgroundRepeat = style.BackgroundRepeat
					};
				}
				return image;
			}
		}

		#region Designer Properties Layout

		/// <summary>
		/// Gets or sets the location of the component within its parent container.
		/// </summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.ComponentLocation"]/*'/>
		[ShadowProperty("PropertyLocation", "PropertyLocationDescription")]
		[Category("Layout")]
		[DisplayNameAttribute("Location")]
		protected virtual DesignPoint ComponentLocation
		{
			get
			{
				// While the glyph behavior forbids moving, the getter reports 0in,0in instead of
				// the stored position, and the setter ignores writes.
				if (ControlGlyph != null)
				{
					if (!ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph))
						return new DesignPoint(new Length("0in"), new Length("0in"));
				}
				return new DesignPoint(ReportItem.Left, ReportItem.Top);
			}
			set
			{
				//it should also check to see if it can move, for cases like In edit mode, etc
				if (ControlGlyph != null && !ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph))
					return;
				// Only the maximum is enforced here, and SuppressComponentLocationValidation skips
				// even that. ValidateComponentLocation applies both bounds.
				if (!SuppressComponentLocationValidation)
					value = value.RestrictAtMaxLocation(MaximalLocation);
				ReportItem.Left = value.Left;
				ReportItem.Top = value.Top;
			}
		}

		/// <summary>
		/// Gets or sets the size of the component within its parent container.
		/// </summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.ComponentSize"]/*'/>
		[ShadowProperty("PropertySize", "PropertySizeDescription")]
		[Category("Layout")]
		[DisplayNameAttribute("Size")]
		protected virtual DesignSize ComponentSize
		{
			get
			{
				return new DesignSize(ComponentWidth, ComponentHeight);
			}
			set
			{
				// Every write passes through RestrictToMinMaxSize before reaching the item.
				value = RestrictToMinMaxSize(value);

				ReportItem.Width = value.Width;
				ReportItem.Height = value.Height;
			}
		}

		internal DesignSize RestrictToMinMaxSize(DesignSize size)
		{
			// The maximum is applied first and the minimum second. Container designers are also
			// checked against their children's bounds, except during an undo.
			size = DesignerHelpers.RestrictAtMaxSize(this, size, MaximalSize);
			size = size.RestrictAtMinSize(MinimalSize);

			if (this is IReportItemContainerDesigner && !UndoService.UndoInProgress)
				size = DesignerHelpers.ValidateMinBounds(this as IReportItemContainerDesigner, size);

			return size;
		}

		/// <summary>
		/// Gets or sets Name of the component.
		/// 	<see cref='IDesigner.Component'/>.
		/// </summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.ComponentName"]/*'/>
		[ShadowProperty("PropertyName", "PropertyNameDescription")]
		[Category("Design")]
		[DisplayName("Name")]
		[ParenthesizePropertyName(true)]
		protected internal virtual string ComponentName
		{
			get { return ReportItem.Site == null ? string.Empty : ReportItem.Site.Name; }
			set
			{
				var item = ReportItem;
				if (item == null)
					return;
				var site = ReportItem.Site;
				if (site == null)
					return;
				var host = GetDesignerHost();
				if (host == null)
					return;
				// The name service, when present, may reject the name. The name must also be a
				// valid CLR identifier.
				var nameService = ReportItem.Site.GetService(typeof(INameCreationService)) as INameCreationService;

				if (nameService != null)
				{
					nameService.ValidateName(value);
				}
				if (!DesignerHelpers.IsValidCLRIdentifier(value))
				{
					throw new ArgumentException(string.Format(CommonResources.ErrorInvalidReportItemName, value));
				}

				var oldName = ReportItem.Site.Name;

				if (!string.Equals(oldName, value, StringComparison.InvariantCulture))
				{
					// An existing name is rejected only when it differs from the old name by more
					// than letter case, so a case-only rename of the same item passes.
					if (DesignerHelpers.NameExists(nameService, ReportItem.Site.Container, value, ReportItem))
					{
						if (!string.Equals(oldName, value, StringComparison.InvariantCultureIgnoreCase))
							throw new ArgumentException(string.Format(CommonResources.ErrorDuplicateName, value));
					}

					// OnRename runs before the site name changes. If the site does not accept the
					// new name, HackSiteName forces it and the rename notification is raised
					// manually.
					OnRename(oldName, value);
					ReportItem.Site.Name = value;
					if (ReportItem.Site.Name != value)
					{
						DesignerHelpers.HackSiteName(ReportItem.Site, value);

						NotificationService.OnComponentRename(ReportItem, oldName, value);
					}
				}

				// The item name is set even when the name is unchanged, keeping it equal to the
				// site name.
				ReportItem.Name = value;

				//change the selection to prevent designer actions from appearing wrongly            
				SelectionService.SetSelectedComponents(new ReportItem[] { ReportItem }, SelectionTypes.Replace);
			}
		}

		/// <summary>
		/// Gets and sets the visibility of the item within its parent container.
		/// For example, The textbox-Visibility default is set to Visible and Togglable if present
		/// in the main body.
		/// Visibility values of false for Hidden and false for TogglableItem.
		/// Within a tablix data region, setting Visibility.Hidden to True means that the item or column will not be displayed
		/// </summary>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.ComponentVisibility"]/*'/>
		[ShadowProperty("PropertyVisibility", "PropertyVisibilityDescription")]
		[Category("Appearance")]
		[DisplayName("Visibility")]
		protected DesignVisibility ComponentVisibility
		{
			get
			{
				return new DesignVisibility(ReportItem.Visibility.Hidden, ReportItem.Visibility.ToggleItem);
			}
			set
			{
				// Writes straight into the item's Visibility object rather than replacing it.
				ReportItem.Visibility.Hidden = value.Hidden;
				ReportItem.Visibility.ToggleItem = value.ToggleItem;
			}
		}
		private void AddShadowProxies()
		{
			ReportItem reportItem = new PageReportModel.TextBox();
			AddProperty(reportItem, li => li.ToolTip,
				new DescriptionAttribute(CommonResources.PropertyToolTipDescription),
				new DisplayNameAttribute(CommonResources.PropertyToolTip));
			AddProperty(reportItem, li => li.Bookmark,
				new DescriptionAttribute(CommonResources.PropertyBookmarkDescription),
				new DisplayNameAttribute(CommonResources.PropertyBookmark));
			AddProperty(reportItem, li => li.Label,
				new DescriptionAttribute(CommonResources.PropertyLabelDescription),
				new DisplayNameAttribute(CommonResources.PropertyLabel));
			AddProperty(reportItem, li => li.DataElementName,
				Categories.Data,
				new DescriptionAttribute(CommonResources.PropertyDataElementNameDescription),
				new DisplayNameAttribute(CommonResources.PropertyDataElementName));
			AddProperty(reportItem, li => li.DataElementOutput,
				Categories.Data,
				new DescriptionAttribute(CommonResources.PropertyDataElementOutputDescription),
				new DisplayNameAttribute(CommonResources.PropertyDataElementOutput));
			// The Parent proxy is read-only and hidden from the property grid.
			AddProperty(reportItem, li => li.Parent,
				Categories.Layout, ReadOnlyAttribute.Yes, BrowsableAttribute.No,
				new DescriptionAttribute(CommonResources.PropertyParentDescription),
				new DisplayNameAttribute(CommonResources.PropertyParent));

			// LayerName is proxied on the designer itself, so the action list targets the designer
			// for it. Its default is "default", and it uses the shared converter.
			AddProperty(this, li => li.LayerName,
				Categories.Design,
				new DefaultValueAttribute("default"),
				LayerNameTypeConverterAttribute,
				new DescriptionAttribute(CommonResources.PropertyLayerNameDescription),
				new DisplayNameAttribute(CommonResources.PropertyLayerName));
		}

		/// <summary>
		/// Gets or sets layer name.
		/// </summary>
		public string LayerName
		{
			get
			{
				return ReportItem.LayerName;
			}

			set
			{
				// The selection is cleared before the layer changes.
				SelectionService.SetSelectedComponents(new IComponent[] { });
				ReportItem.LayerName = value;
				// Nested items take the same layer. GetReportItems descends only through
				// containers that are not report items themselves.
				foreach (var c in GetReportItems(ReportItem as IReportComponentContainer))
				{
					c.LayerName = value;
				}				
			}
		}
		#endregion  //DesignerProperties

		#region CommonCommands

		/// <summary>
		/// Holds the single create-report-part command, whose state comes from CanBeReportPart and
		/// CheckCreateReportPartCommandEnabled.
		/// </summary>
		protected internal virtual List<DesignerActionItem> GetGeneralActionList(DesignerActionList designerActionList) => new List<DesignerActionItem>
		   {
			CreateDesignActionItem(designerActionList, "CreateReportPart", CommonResources.MenuCreateReportPart, CreateReportPart, UIContextIds.ReportsUICommandsGroup, 374,
				id => new CommandState(CanBeReportPart(), CheckCreateReportPartCommandEnabled(), false)),
		   };

		protected internal CommandStatus CreateReportPart(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;

			// Ineligible items report an unsupported command. Name clashes and disallowed
			// descendants report their message as an execution error.
			if (!CanBeReportPart())
				return CommandStatus.UnsupportedCommand;

			if (!CanCreateReportPart(out var error))
				return CommandStatus.CreateExecutionError(error);

			try
			{
				var part = AsReportPart();
				// The part is returned only when no existing part has the same item name. NoError
				// is returned even when paramsOut stays null, and conversion exceptions become
				// execution errors.
				if (part != null && ReportDesigner.Report.ReportParts.Any(p => p.ReportItemName == part.ReportItemName) == false)
					paramsOut = new[] { part };
			}
			catch (Exception ex)
			{
				return CommandStatus.CreateExecutionError(ex.Message);
			}

			return CommandStatus.NoError;
		}

		/// <summary>
		/// Only direct children of the body designer qualify, and only when the report designer
		/// allows a library.
		/// </summary>
		protected internal virtual bool CanBeReportPart() => Parent is BodyDesigner && ReportDesigner.CanBeLibrary();

		protected internal virtual ReportPart AsReportPart() => ReportItem.ConvertReportItemToReportPart(ReportDesigner.Report.ReportParts);

		private bool CheckCreateReportPartCommandEnabled() => CanBeReportPart() && CheckItemNameForReportPart();

		private bool CanCreateReportPart(out string errorMessage)
		{
			if (!CheckItemNameForReportPart())
			{
				errorMessage = Resources.Ddr.Resources.NotUniqueItemName;
				return false;
			}

			errorMessage = null;
			// A designer without children needs only the name check.
			if (!HasChildren)
			{
				return true;
			}

			return CheckReportItemsForReportPart(Controls.Cast<ReportItemDesigner>(), out errorMessage);
		}

		private bool CheckReportItemsForReportPart(IEnumerable<ReportItemDesigner> designers, out string errorMessage)
		{
			errorMessage = null;
			foreach (var designer in designers)
			{
				// Depth-first: descendants are checked before the designer itself, so the deepest
				// failure's message is returned.
				if (designer.HasChildren && !CheckReportItemsForReportPart(designer.Controls.Cast<ReportItemDesigner>(), out errorMessage))
					return false;

				if (!designer.IsAllowedInsideReportPart)
				{
					errorMessage = string.Format(Resources.Ddr.Resources.NotAllowedInsideReportPart, designer.Component.GetType().Name);
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// The item name must not match the item name of any existing part, compared with the
		/// default ordinal comparison.
		/// </summary>
		private bool CheckItemNameForReportPart() => !ReportDesigner.Report.ReportParts.Any(p => string.Equals(p.ReportItemName, ReportItem.Name));

		#region helpers

		private DesignerActionItem CreateDesignActionItem(DesignerActionList actionList, string name, string displayName,
			CommandHandler handler, Guid groupGuid, int commandId, CommandStateProvider statusUpdater) =>
			new UICommandActionItem(actionList, name, displayName, groupGuid, commandId, handler, statusUpdater);
		#endregion
		#endregion //CommonCommands

		/// <summary>
		/// Called when this report item is renamed within the body of report
		/// </summary>
		/// <param name="oldName">The most recent name</param>
		/// <param name="newName">The name the report item is about to be changed to </param>
		/// <include file='doc\ReportItemDesigner.uex' path='docs/doc[@for="ReportItemDesigner.OnRename"]/*'/>
		protected internal virtual void OnRename(string oldName, string newName)
		{
		}

		internal bool IsTransparentItem()
		{
			if (_styleChanged)
			{
				// The flag is cleared before evaluating, so an early return leaves _isTransparent
				// at its previous value for later calls.
				var designer = this;
				designer._styleChanged = false;
				var expressionService =
					ExpressionEvaluatorService;
				if (expressionService == null)
				{
					return false;
				}
				var style = Component as ReportItem;
				if (style == null) return false;
				var backgroundColor = style.Style.BackgroundColor;
				// An inherited background colour is resolved through the computed style before
				// evaluation. A colour with alpha 0 counts as transparent.
				if (StyleExpressionExtensions.IsInheritedValue(backgroundColor) && StyleDesigner != null)
				{
					backgroundColor = StyleDesigner.ComputedStyle.BackgroundColor;
				}
				var color = Convert.ToString(expressionService.Evaluate(backgroundColor));
				_isTransparent = color.ColorFromString().A == 0;
			}
			return _isTransparent;
		}

		internal bool IsParentsTransparent()
		{
			var bodyParent = BodyDesigner;
			var thisParent = Parent;
			// Climbs from the parent toward the body designer. A null before reaching it gives
			// true, and any opaque parent gives false. A transparent parent directly under the
			// body gives true only when the body has a design background image. Reaching the body,
			// including when it is the direct parent, gives true.
			while (thisParent != bodyParent)
			{
				if (thisParent == null)
					return true;
				var res = thisParent.IsTransparent;
				if (res)
				{
					if (BodyDesigner == thisParent.Parent)
					{
						return BodyDesigner.DesignBackgroundImage != null;
					}
					thisParent = thisParent.Parent;
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		private IExpressionEvaluatorService ExpressionEvaluatorService
		{
			get
			{
				// Resolved once from the site and then cached.
				if (_expressionEvaluatorService == null && Component != null && Component.Site != null)
				{
					_expressionEvaluatorService =
						Component.Site.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
				}
				return _expressionEvaluatorService;
			}
		}

		private static IEnumerable<ReportItem> GetReportItems(IReportComponentContainer container)
		{
			if (container != null)
			{
				// A report item is yielded without looking inside it. Other containers are
				// searched recursively.
				foreach (var component in container.Components)
				{
					if (component is ReportItem item)
						yield return item;
					else if (component is IReportComponentContainer rcc)
					{
						foreach (var chield in GetReportItems(rcc))
							yield return chield;
					}
				}
			}
		}

		/// <summary>
		/// Releases the resources used by the designer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_isDisposed)
				return;

			try
			{
				// Events are detached only on explicit disposal. The base Dispose runs in the
				// finally block even if detaching throws.
				if (disposing)
					DetachEvents();

				_isDisposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		private sealed class ReportItemActionList : DesignerActionList
		{
			private readonly ReportItemDesigner designer;

			/// <summary>
			/// The null-conditional call lets a null designer reach the base constructor as null,
			/// after which the explicit check throws.
			/// </summary>
			public ReportItemActionList(ReportItemDesigner designer): base(designer?.Component)
			{
				if (designer == null)
					throw new ArgumentNullException("component");
				this.designer = designer;
			}

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// The list starts with two headers, then the proxied properties that
				// IsDesignerProperty accepts, then the general actions. InferCommandItems is
				// called last with the filled collection.
				var items = new DesignerActionItemCollection();
				items.Add(new DesignerActionHeaderItem("Design"));
				items.Add(new DesignerActionHeaderItem("Layout"));

				foreach (PropertyDescriptor property in designer.ShadowProperties.PropertyDescriptors)
				{
					if (!IsDesignerProperty(property, typeof(ReportItem)))
						continue;

					IComponent target;
					// Proxies declared on ReportItemDesigner, such as LayerName, target the
					// designer, and all others target the report item.
					if (property.ComponentType == typeof(ReportItemDesigner))
						target = designer;
					else
						target = designer.ReportItem;

					items.Add(new DesignerActionPropertyItem(property, target));
				}

				foreach (var designerActionItem in designer.GetGeneralActionList(this))
					items.Add(designerActionItem);
				InferCommandItems(this, items);
				return items;
			}

			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 40)]
			private CommandStatus OnSnapToGrid(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;

				// Uses the grid-snapping path of SynchronizeWithDesigner and then repaints the
				// glyph area.
				designer.SynchronizeWithDesigner();
				designer.UpdateControlGlyph();

				return CommandStatus.NoError;
			}

			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 5)]
			private CommandStatus OnAlignToGrid(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;

				// Moves the item onto the grid without resizing it, then repaints.
				designer.DoAlignToGrid();
				designer.UpdateControlGlyph();

				return CommandStatus.NoError;
			}

			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 39)]
			private CommandStatus OnSizeToGrid(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;

				// Aligns both corners to the grid, which can change the size, then repaints.
				designer.DoSizeToGrid();
				designer.UpdateControlGlyph();

				return CommandStatus.NoError;
			}
		}
	}
}
