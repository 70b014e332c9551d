/*
 * Provides property descriptors and smart-panel editors for report items. ObservableShadowProperty
 * wraps a descriptor so that a read gives a site to any unsited internal component it returns.
 * Writes and resets through it run inside a transaction that raises changing and changed
 * notifications on a target component. PaddingEditControl lays out four padding editors in a cross
 * and writes the combined padding back through the style designer's descriptor. PageBreaksEditor
 * and PageHeaderFooterRepeatEditor build editors bound to properties by name; the header/footer
 * editor caches its two-column layout size until the next layout pass.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class ObservableShadowProperty : ShadowProperty {
		private string _overridenName;

		/// <summary>
		/// The wrapped descriptor's attributes are copied into this descriptor; the component
		/// becomes NotifyTarget, the object that change notifications and sites refer to.
		/// </summary>
		public ObservableShadowProperty(IComponent component, PropertyDescriptor descriptor, string name, string displayName) : base(descriptor, name, displayName, descriptor.Attributes.Cast<Attribute>().ToArray(), false){
			if (component == null)
				throw new ArgumentNullException(nameof(component));
			NotifyTarget = component;
		}

		public void OverrideName(string name) {
			_overridenName = name;
		}

		/// <summary>
		/// A name set through OverrideName replaces the base name; this also changes the site name
		/// given to components in GetValue.
		/// </summary>
		public override string Name => _overridenName ?? base.Name;

		public IComponent NotifyTarget { get; set; }


		/// <summary>
		/// Only another ShadowProperty can compare equal, and then only when the base comparison
		/// agrees.
		/// </summary>
		public override bool Equals(object obj) {
			return obj is ShadowProperty && base.Equals(obj);
		}

		private object ResolveOwner(object component) {
			// When NotifyTarget describes itself, it decides which object really owns this
			// property; otherwise the passed component is used unchanged.
			if (NotifyTarget is ICustomTypeDescriptor td) component = td.GetPropertyOwner(this);
			return component;
		}
		public override object GetValue(object component) {
			component = ResolveOwner(component);
			var ret = base.GetValue(component);
			// The first read of an unsited internal component gives it an ItemSite under
			// NotifyTarget, named after this property, so it can reach designer services
			// afterwards.
			if (ret is IComponentInternal ci) {
				if (ci.Site == null) {
					ci.Site = new ItemSite(NotifyTarget, ci as IComponent, Name);
				}
			}
			return ret;
		}

		public override void ResetValue(object component) {
			component = ResolveOwner(component);
			// Reset ignores the old value and reports the value read after the reset as the new
			// value, so the changed notification carries the real result.
			ChangeValue(component, oldValue => { base.ResetValue(component); return GetValue(component); });
		}
		public override void SetValue(object component, object value) {
			component = ResolveOwner(component);
			ChangeValue(component, oldValue => {
				// Setting an equal value skips the base setter. Changing and OnValueChanged are
				// still raised, but the finally block sends no changed notification because old
				// and new values match.
				if (object.Equals(oldValue, value)) {
					return value;
				}

				base.SetValue(component, value);
				return value;
			});
		}

		/// <summary>
		/// Runs one change as a designer transaction: changing notification, read of the old value,
		/// the setter, OnValueChanged, and finally a changed notification with both values.
		/// </summary>
		private void ChangeValue(object component, Func<object, object> setter) {
			TransactedAction.Invoke(NotifyTarget.Site, () => {
				ISite site = NotifyTarget.Site;
				IComponentChangeService changeService = null;
				// The change service is used only when IsObservable rejects the owner, so
				// notifications go through NotifyTarget in that case alone.
				if (site != null && !IsObservable(component)) {
					changeService = site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				}

				if (changeService != null) {
					try {
						changeService.OnComponentChanging(NotifyTarget, Descriptor);
					}
					catch (CheckoutException ce) {
						// A cancelled checkout ends the action quietly without touching the value;
						// any other checkout failure propagates.
						if (ce == CheckoutException.Canceled) {
							return;
						}
						throw;
					}
				}

				object newValue = null;
				object oldValue = null;
				try {
					oldValue = GetValue(component);
					newValue = setter(oldValue);
					OnValueChanged(component, EventArgs.Empty);
				}
				catch (Exception ex) {
					IErrorMessageProvider em = (site?.GetService(typeof(IErrorMessageProvider))) as IErrorMessageProvider;
					if (em != null) {
						// With an error message provider, the failure is rethrown with its
						// friendlier message and the original exception kept as the inner
						// exception.
						throw new Exception(em.GetErrorMessage(ex), ex);
					}
					throw;
				}
				finally {
					// This runs even after a failure. If GetValue threw, both values are still
					// null, so no changed notification is sent.
					if (changeService != null && !object.Equals(oldValue, newValue)) {
						changeService.OnComponentChanged(NotifyTarget, this, oldValue, newValue);
					}
				}
			});
		}

		/// <summary>
		/// Sited internal components of the descriptor's component type count as observable. Other
		/// components count only when their site supplies a change service.
		/// </summary>
		private bool IsObservable(object obj) {
			if (obj is IComponentInternal t) {
				return (t.Site != null) && (Descriptor.ComponentType.IsInstanceOfType(obj));
			}
			if (obj is IComponent c) {
				ISite site = c.Site;
				if (site == null) {
					return false;
				}
				return site.GetService(typeof(IComponentChangeService)) != null;
			}
			return false;
		}

	}

	internal sealed class PaddingEditControl : DesignerActionContainer
	{
		private readonly TypedValueEditor _topPaddingEditor;
		private readonly TypedValueEditor _bottomPaddingEditor;
		private readonly TypedValueEditor _leftPaddingEditor;
		private readonly TypedValueEditor _rightPaddingEditor;
		private readonly StyleDesigner _styleDesigner;

		public PaddingEditControl(IServiceProvider provider, StyleDesigner styleDesigner)
			: base(provider, false)
		{
			_styleDesigner = styleDesigner;
			var padding = _styleDesigner.Padding;

			_topPaddingEditor = new TypedValueEditor(provider, LayoutStyle.LabelAbove, Resources.ReportSmartPanel.TopPadding, padding, padding.TopProperty.Name, _styleDesigner, "Padding");
			_topPaddingEditor.Validated += OnUiValidated;
			_bottomPaddingEditor = new TypedValueEditor(provider, LayoutStyle.LabelAbove, Resources.ReportSmartPanel.BottomPadding, padding, padding.BottomProperty.Name, _styleDesigner, "Padding");
			_bottomPaddingEditor.Validated += OnUiValidated;
			_leftPaddingEditor = new TypedValueEditor(provider, LayoutStyle.LabelAbove, Resources.ReportSmartPanel.LeftPadding, padding, padding.LeftProperty.Name, _styleDesigner, "Padding");
			_leftPaddingEditor.Validated += OnUiValidated;
			_rightPaddingEditor = new TypedValueEditor(provider, LayoutStyle.LabelAbove, Resources.ReportSmartPanel.RightPadding, padding, padding.RightProperty.Name, _styleDesigner, "Padding");
			_rightPaddingEditor.Validated += OnUiValidated;

			this.Controls.Add(_topPaddingEditor);
			this.Controls.Add(_leftPaddingEditor);
			this.Controls.Add(_rightPaddingEditor);
			this.Controls.Add(_bottomPaddingEditor);

			ArrangeItems();
		}

		/// <summary>
		/// Arranges child visual controls.
		/// </summary>
		private void ArrangeItems() {
			// Locating
			_topPaddingEditor.Top = 0;
			// Cross layout: top and bottom take a centred third of the width, left and right share
			// the middle row at the edges. For example, Width 300 gives widths of 100, with top at
			// 100, left at 0 and right at 200.
			_topPaddingEditor.Width = Width / 3;
			_topPaddingEditor.Left = (Width - _topPaddingEditor.Width) / 2;

			_leftPaddingEditor.Left = 0;
			_leftPaddingEditor.Width = Width / 3;
			_leftPaddingEditor.Top = _topPaddingEditor.Bottom;

			_rightPaddingEditor.Top = _leftPaddingEditor.Top;
			_rightPaddingEditor.Width = _leftPaddingEditor.Width;
			_rightPaddingEditor.Left = Width - _rightPaddingEditor.Width;

			_bottomPaddingEditor.Left = _topPaddingEditor.Left;
			_bottomPaddingEditor.Top = _leftPaddingEditor.Bottom;
			_bottomPaddingEditor.Width = _topPaddingEditor.Width;

			// The control grows or shrinks to end exactly at the bottom editor, so its height
			// follows the editors' heights.
			this.Height = _bottomPaddingEditor.Bottom;
		}

		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			ArrangeItems();
		}

		/// <summary>
		/// Any validated editor rebuilds the whole padding from all four expressions (order left,
		/// right, top, bottom) and writes it through PaddingProperty, so the change goes through
		/// the descriptor's notifications.
		/// </summary>
		private void OnUiValidated(object sender, EventArgs e) {
			if (!(sender is TypedValueEditor s))
				return;

			try {
				var val = new PaddingDesigner(
					_leftPaddingEditor.ValueAsExpression,
					_rightPaddingEditor.ValueAsExpression,
					_topPaddingEditor.ValueAsExpression,
					_bottomPaddingEditor.ValueAsExpression
				);
				_styleDesigner.PaddingProperty.SetValue(_styleDesigner, val);
			}
			catch (Exception ex) {
				// Failures are not rethrown; the message, friendlier when a provider exists, is
				// shown on the editor that triggered the update.
				var em = HostServices.GetService(typeof(IErrorMessageProvider)) as IErrorMessageProvider;
				((IPresenter)s).SetErrorMessage(em != null ? em.GetErrorMessage(ex) : ex.Message);
			}
		}
	}

	/// <summary>
	/// Provides a common UI for editing page breaks and keep together settings.
	/// </summary>
	internal sealed class PageBreaksEditor : DesignerActionContainer
	{
		public PageBreaksEditor(IServiceProvider provider, IComponent component, string pageBreakBeforeLabel, string pageBreakAfterLabel, string keepTogetherLabel)
			: base(provider)
		{
			if (component == null)
				throw new ArgumentNullException("component");

			InitializeComponent(component, pageBreakBeforeLabel, pageBreakAfterLabel, keepTogetherLabel);
		}

		/// <summary>
		/// A title and three indented editors are bound by property name to the component; the
		/// stack layout manager positions them and is kept in ComponentsToDispose.
		/// </summary>
		private void InitializeComponent(IComponent component, string pageBreakBeforeLabel, string pageBreakAfterLabel, string keepTogetherLabel)
		{
			using (new Design.Controls.SuspendLayoutTransaction(this))
			{
				DdrDesigner.ReportViewerWinForms.UI.Controls.LabelEx title = new DdrDesigner.ReportViewerWinForms.UI.Controls.LabelEx(ServiceProvider) { TabStop = false, Text = Resources.CommonSmartPanel.PageBreaks };
				Controls.Add(title);

				TypedValueEditor pageBreakBefore = new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.NoLabel,
					pageBreakBeforeLabel,
					component,
					"PageBreakAtStart") { Indentions = 1 };
				Controls.Add(pageBreakBefore);

				TypedValueEditor pageBreakAfter = new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.NoLabel,
					pageBreakAfterLabel,
					component,
					"PageBreakAtEnd") { Indentions = 1 };
				Controls.Add(pageBreakAfter);

				TypedValueEditor keepTogether = new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.NoLabel,
					keepTogetherLabel,
					component,
					"KeepTogether") { Indentions = 1 };
				Controls.Add(keepTogether);

				ComponentsToDispose.Add(new Design.Controls.StackLayoutManager(this, ServiceProvider));
			}
		}
	}

	/// <summary>
	/// Provides a common UI for editing values for PageHeaderFooterProps
	/// </summary>
	internal sealed class PageHeaderFooterRepeatEditor : ReportPageBase, DdrDesigner.ReportViewerWinForms.UI.ILayoutElement
	{
		private DdrDesigner.ReportViewerWinForms.UI.Controls.LabelEx _labelPageHeader;
		private DdrDesigner.ReportViewerWinForms.UI.Controls.LabelEx _labelPageFooter;
		private TypedValueEditor _typedValuePhPrintOnFirstPage;
		private TypedValueEditor _typedValuePhPrintOnLastPage;
		private TypedValueEditor _typedValuePfPrintOnFirstPage;
		private TypedValueEditor _typedValuePfPrintOnLastPage;
		/// <summary>
		/// DoLayout does nothing until construction finishes, because layout passes can happen
		/// while controls are still being created.
		/// </summary>
		private readonly bool _isInitialized;
		private Size _cachedLayoutSize = Size.Empty;

		public PageHeaderFooterRepeatEditor(ReportDesigner reportDesigner) : base(reportDesigner) {
			InitializeComponent();
			SetInitialValues();
			_isInitialized = true;
		}

		/// <summary>
		/// A missing header or footer is replaced by a fresh PageHeaderFooter so the editors still
		/// have an object to bind to. SetInitialValues then disables them.
		/// </summary>
		private void InitializeComponent() {
			using (Design.Controls.SuspendLayoutTransaction.Create(this))
			{
				var phProps = (PageHeaderFooter)Properties["Header"] ?? new PageHeaderFooter();
				_labelPageHeader = new DdrDesigner.ReportViewerWinForms.UI.Controls.LabelEx(ServiceProvider) { Text = Resources.ReportSmartPanel.PageHeader, TextAlign = ContentAlignment.BottomLeft };
				Controls.Add(_labelPageHeader);
				_typedValuePhPrintOnFirstPage = new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.NoLabel,
					Resources.ReportSmartPanel.PrintOnFirstPage,
					phProps,
					"PrintOnFirstPage") { Indentions = 1 };
				Controls.Add(_typedValuePhPrintOnFirstPage);
				_typedValuePhPrintOnLastPage = new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.NoLabel,
					Resources.ReportSmartPanel.PrintOnLastPage,
					phProps,
					"PrintOnLastPage") { Indentions = 1 };
				Controls.Add(_typedValuePhPrintOnLastPage);

				var pfProps = (PageHeaderFooter)Properties["Footer"] ?? new PageHeaderFooter();
				_labelPageFooter = new DdrDesigner.ReportViewerWinForms.UI.Controls.LabelEx(ServiceProvider) { Text = Resources.ReportSmartPanel.PageFooter, TextAlign = ContentAlignment.BottomLeft };
				Controls.Add(_labelPageFooter);
				_typedValuePfPrintOnFirstPage = new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.NoLabel,
					Resources.ReportSmartPanel.PrintOnFirstPage,
					pfProps,
					"PrintOnFirstPage");
				Controls.Add(_typedValuePfPrintOnFirstPage);
				_typedValuePfPrintOnLastPage = new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.NoLabel,
					Resources.ReportSmartPanel.PrintOnLastPage,
					pfProps,
					"PrintOnLastPage");
				Controls.Add(_typedValuePfPrintOnLastPage);
				ComponentsToDispose.Add(new Design.Controls.StackLayoutManager(this, ServiceProvider));
			}
		}

		private void SetInitialValues() {
			// Each column is enabled only when its section exists and the master content does not
			// protect the report's matching section.
			var visibility = (PageHeaderFooter)Properties["Header"] != null && !Utils.IsItemProtected(MasterContentService, Report.PageHeader);
			_labelPageHeader.Enabled = visibility;
			_typedValuePhPrintOnFirstPage.Enabled = visibility;
			_typedValuePhPrintOnLastPage.Enabled = visibility;
			visibility = (PageHeaderFooter)Properties["Footer"] != null && !Utils.IsItemProtected(MasterContentService, Report.PageFooter);
			_labelPageFooter.Enabled = visibility;
			_typedValuePfPrintOnFirstPage.Enabled = visibility;
			_typedValuePfPrintOnLastPage.Enabled = visibility;
		}

		protected override void OnLayout(LayoutEventArgs levent) {
			base.OnLayout(levent);
			// Clearing the cache forces DoLayout to recompute; GetDesiredSize calls between layout
			// passes reuse the cached size.
			_cachedLayoutSize = Size.Empty;
			DoLayout();
		}

		/// <summary>
		/// Controls layout.
		/// </summary>
		/// <returns>Returns the width and height of the client area</returns>
		private Size DoLayout() {
			if (_isInitialized && _cachedLayoutSize.IsEmpty) {
				using (new Design.Controls.SuspendLayoutTransaction(this, true))
				{
					// row 1
					var ph1Indenting = Design.Controls.LayoutUtils.GetIndention(ControlRendering, _labelPageHeader);
					var ph1Top = 0;
					var rightSidesGutter = Design.Controls.LayoutUtils.GetGutter(ControlRendering, _labelPageHeader, _labelPageFooter);
					// Each row splits the client width after indentation into two columns
					// separated by the gutter. For example, width 400, indent 10 and gutter 8 give
					// (390)/2 - 4 = 191, so the header spans 10–201 and the footer starts at 209.
					var rightSideWidth = (ClientSize.Width - ph1Indenting) / 2 - rightSidesGutter / 2;
					// Height 0 is ignored because only location and width are specified, so each
					// control keeps its own height.
					_labelPageHeader.SetBounds(ph1Indenting, ph1Top, rightSideWidth, 0, BoundsSpecified.Location | BoundsSpecified.Width);
					_labelPageFooter.SetBounds(
						_labelPageHeader.Right + rightSidesGutter, ph1Top,
						rightSideWidth, 0,
						BoundsSpecified.Location | BoundsSpecified.Width);
					var gap = Design.Controls.LayoutUtils.GetGap(ControlRendering, _labelPageHeader, _typedValuePhPrintOnFirstPage);
					// The next row starts below the taller of the two controls plus the rendering
					// gap; the last row adds no gap.
					ph1Top = Math.Max(_labelPageHeader.Bottom, _labelPageFooter.Bottom) + gap;

					// row 2
					var ph2Indenting = Design.Controls.LayoutUtils.GetIndention(ControlRendering, _typedValuePhPrintOnFirstPage);
					rightSidesGutter = Design.Controls.LayoutUtils.GetGutter(ControlRendering, _typedValuePhPrintOnFirstPage, _typedValuePfPrintOnFirstPage);
					rightSideWidth = (ClientSize.Width - ph2Indenting) / 2 - rightSidesGutter / 2;
					_typedValuePhPrintOnFirstPage.SetBounds(ph2Indenting, ph1Top, rightSideWidth, 0, BoundsSpecified.Location | BoundsSpecified.Width);
					_typedValuePfPrintOnFirstPage.SetBounds(
						_typedValuePhPrintOnFirstPage.Right + rightSidesGutter, ph1Top,
						rightSideWidth, 0,
						BoundsSpecified.Location | BoundsSpecified.Width);
					gap = Design.Controls.LayoutUtils.GetGap(ControlRendering, _typedValuePhPrintOnFirstPage, _typedValuePfPrintOnFirstPage);
					ph1Top = Math.Max(_typedValuePhPrintOnFirstPage.Bottom, _typedValuePfPrintOnFirstPage.Bottom) + gap;

					// row 3
					var ph3Indenting = Design.Controls.LayoutUtils.GetIndention(ControlRendering, _typedValuePhPrintOnLastPage);
					rightSidesGutter = Design.Controls.LayoutUtils.GetGutter(ControlRendering, _typedValuePhPrintOnLastPage, _typedValuePfPrintOnLastPage);
					rightSideWidth = (ClientSize.Width - ph3Indenting) / 2 - rightSidesGutter / 2;
					_typedValuePhPrintOnLastPage.SetBounds(ph3Indenting, ph1Top, rightSideWidth, 0, BoundsSpecified.Location | BoundsSpecified.Width);
					_typedValuePfPrintOnLastPage.SetBounds(
						_typedValuePhPrintOnLastPage.Right + rightSidesGutter, ph1Top,
						rightSideWidth, 0,
						BoundsSpecified.Location | BoundsSpecified.Width);
					ph1Top = Math.Max(_typedValuePhPrintOnLastPage.Bottom, _typedValuePfPrintOnLastPage.Bottom);

					// The cached height ends at the last row, and its width is the control's outer
					// Width rather than the client width.
					_cachedLayoutSize = new Size(Width, ph1Top);
				}
			}
			return _cachedLayoutSize;
		}

		#region ILayoutElement Members

		/// <summary>
		/// availableSize is ignored. The result is the cached or freshly computed size, or
		/// Size.Empty before initialization finishes.
		/// </summary>
		Size DdrDesigner.ReportViewerWinForms.UI.ILayoutElement.GetDesiredSize(Size availableSize) {
			return DoLayout();
		}

		#endregion
	}
}
