/*
 * Exposes one band of a banded list to the property grid, reading and writing the band model
 * directly. Initialize must run before anything else: it stores the owning designer and band,
 * builds a style designer over the band's style, and registers extra shadow properties that depend
 * on the band's kind. Each setter makes its change inside a ComponentUpdate scope created on the
 * designer's component. GetPropertyOwner sends the extra shadow properties to the band itself,
 * while all other properties resolve against this descriptor.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.DdlBuilding;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList
{
	internal sealed class BandDescriptor :
		ReportItemCustomTypeDescriptor, IReportItemChild
	{
		/// <summary>
		/// Shared empty array returned by StyleProperties, so the style designer is given no style
		/// properties.
		/// </summary>
		private static readonly Styles[] StylesArray = new Styles[0];
		private BandedListDesigner _designer;
		private Band _band;
		private StyleDesigner _styleDesigner;
		/// <summary>
		/// The designer must be non-null: RegisterStyles tolerates null, but AddShadowProxies reads
		/// designer.Component directly and would throw.
		/// </summary>
		internal void Initialize(BandedListDesigner designer, Band band)
		{
			_designer = designer;
			_band = band;
			// _band must already be assigned here because the style designer is built over
			// _band.Style.
			_styleDesigner = new StyleDesigner(_band.Style, StyleProperties, false);
			RegisterStyles(designer?.Component);
			AddShadowProxies(designer.Component);
		}
		internal BandedListDesigner BandedListDesigner
		{
			get
			{
				return _designer;
			}
		}
		public ReportItem Parent
		{
			get
			{
				return _designer.Component;
			}
		}
		internal Band Band
		{
			get
			{
				return _band;
			}
		}

		protected override Styles[] StyleProperties => StylesArray;

		public override StyleDesigner StyleDesigner => _styleDesigner;

		[ShadowProperty("PropertyBandKeepTogether", "PropertyBandKeepTogetherDescription")]
		[Category("Layout")]
		private bool KeepTogether
		{
			get
			{
				return _band.KeepTogether;
			}
			set
			{
				using (new ComponentUpdate(_designer.Component))
				{
					_band.KeepTogether = value;
				}
			}
		}

		[ShadowProperty("PropertyAction", "PropertyActionDescription")]
		[Editor(typeof(Design.Win.Internal.ActionUITypeEditor<BandDescriptor>), typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedCategory("Misc")]
		[TypeConverter(typeof(ActionRootConverter))]
		public Action Action { get { return _band.Action; } }

		[ShadowProperty("PropertyVisibility", "PropertyVisibilityDescription")]
		[LocalizedCategory("Layout")]
		private DesignVisibility Visibility
		{
			// A new DesignVisibility is built on every read from Hidden and ToggleItem. The setter
			// writes both inside a single update scope.
			get { return new DesignVisibility(_band.Hidden, _band.ToggleItem); }
			set
			{
				using (new ComponentUpdate(_designer.Component))
				{
					_band.Hidden = value.Hidden;
					_band.ToggleItem = value.ToggleItem;
				}
			}
		}

		[ShadowProperty("PropertyBandCanGrow", "PropertyBandCanGrowDescription")]
		[Category("Layout")]
		private bool CanGrow
		{
			get
			{
				return _band.CanGrow;
			}
			set
			{
				using (new ComponentUpdate(_designer.Component))
				{
					_band.CanGrow = value;
				}
			}
		}

		[ShadowProperty("PropertyBandCanShrink", "PropertyBandCanShrinkDescription")]
		[Category("Layout")]
		private bool CanShrink
		{
			get
			{
				return _band.CanShrink;
			}
			set
			{
				using (new ComponentUpdate(_designer.Component))
				{
					_band.CanShrink = value;
				}
			}
		}

		[ShadowProperty("PropertyBandHeight", "PropertyBandHeightDescription")]
		[Category("Layout")]
		public Length Height
		{
			get
			{
				return _band.Height;
			}
			set
			{
				// A new height is ignored if the glyph behavior refuses to move the control glyph,
				// or if it equals the current height. In either case no update scope opens and no
				// resync runs.
				if (!_designer.ControlGlyph.Behavior.CanMoveGlyph(_designer.ControlGlyph)) return;
				if (_band.Height == value) return;
				using (new ComponentUpdate(_designer.Component))
				{
					_band.SetHeight(value);
					// After the band is resized, the banded list is resynchronized with its bands
					// inside the same update scope.
					_designer.SynchronizeBandedListWithBands(true, true);
				}
			}
		}

		/// <summary>
		/// A detail band gets BreakLocation and NewPage. A header or footer band gets
		/// RepeatOnNewPage, plus PageBreakAtStart and PageBreakAtEnd unless the component is in a
		/// dashboard report. A footer band also gets PrintAtBottom. For example, a footer band in a
		/// dashboard report ends up with only RepeatOnNewPage and PrintAtBottom.
		/// </summary>
		private void AddShadowProxies(System.ComponentModel.IComponent component)
		{
			if (_band is DetailBand)
			{
				// Descriptors are created on the band's model type, not on this class, so they
				// must be read against a band instance (see GetPropertyOwner).
				ShadowProperties[nameof(DetailBand.BreakLocation)] = new ShadowProperty(
					TypeDescriptor.CreateProperty(typeof(DetailBand), nameof(DetailBand.BreakLocation), typeof(GrapeCity.QuaveRen.PageReportModel.BreakLocation),
						new System.Attribute[] { Categories.Layout, new DescriptionAttribute(CommonResources.PropertyPageBreakLocationDescription) }),
					CommonResources.PropertyPageBreakLocation, false);
				ShadowProperties[nameof(DetailBand.NewPage)] = new ShadowProperty(
					TypeDescriptor.CreateProperty(typeof(DetailBand), nameof(DetailBand.NewPage), typeof(GrapeCity.QuaveRen.PageReportModel.StartNewPage),
						new System.Attribute[] { Categories.Layout, new DescriptionAttribute(Resources.Ddr.Resources.PropertyNewPageDescription) }),
					Resources.Ddr.Resources.PropertyNewPage, false);
			}
			if (_band is HeaderFooterBand)
			{
				ShadowProperties[nameof(HeaderFooterBand.RepeatOnNewPage)] = new ShadowProperty(
					TypeDescriptor.CreateProperty(typeof(HeaderFooterBand), nameof(HeaderFooterBand.RepeatOnNewPage), typeof(bool),
						new System.Attribute[] { Categories.Layout, new DescriptionAttribute(CommonResources.PropertyBandRepeatOnNewPageDescription), new DefaultValueAttribute(DesignerDefaults.RepeatOnNewPage) }),
					CommonResources.PropertyBandRepeatOnNewPage, false);
				if (!Win.Internal.ReportTypeHelper.IsDashboardReport(component))
				{
					ShadowProperties[nameof(HeaderFooterBand.PageBreakAtStart)] = new ShadowProperty(
						TypeDescriptor.CreateProperty(typeof(HeaderFooterBand), "PageBreakAtStart", typeof(bool),
							new System.Attribute[] { Categories.Layout, new DescriptionAttribute(Resources.Ddr.Resources.PropertyBandPageBreakAtStartDescription),
								new DefaultValueAttribute(DesignerDefaults.PageBreakAtStart) }),
						CommonResources.PropertyBandPageBreakAtStart, false);
					ShadowProperties["PageBreakAtEnd"] = new ShadowProperty(
						TypeDescriptor.CreateProperty(typeof(HeaderFooterBand), "PageBreakAtEnd", typeof(bool),
							new System.Attribute[] { Categories.Layout, new DescriptionAttribute(Resources.Ddr.Resources.PropertyBandPageBreakAtEndDescription),
								new DefaultValueAttribute(DesignerDefaults.PageBreakAtEnd) }),
						CommonResources.PropertyBandPageBreakAtEnd, false);
				}
			}
			if (_band != null && _band is HeaderFooterBand && ((HeaderFooterBand)_band).BandType == BandType.FooterBand)
			{
				ShadowProperties["PrintAtBottom"] = new ShadowProperty(
					TypeDescriptor.CreateProperty(typeof(HeaderFooterBand), "PrintAtBottom", typeof(bool),
						new System.Attribute[] { Categories.Layout, new DescriptionAttribute(CommonResources.PropertyBandPrintAtBottomDescription),
							new DefaultValueAttribute(DesignerDefaults.PrintAtBottom) }),
					CommonResources.PropertyBandPrintAtBottom, false);
			}
		}

		/// <summary>
		/// Sets the height directly. Unlike the Height setter, it skips the glyph check, the
		/// equality check, the update scope and the resync.
		/// </summary>
		internal void SetHeight(Length height)
		{
			_band.SetHeight(height);
		}

		/// <summary>
		/// Returns _band for the six names registered in AddShadowProxies, because those
		/// descriptors belong to DetailBand or HeaderFooterBand. Matching is by name only, not by
		/// band type. Any other property, or a null pd, resolves to this descriptor.
		/// </summary>
		public override object GetPropertyOwner(PropertyDescriptor pd)
		{
			if (pd != null)
			{
				if (pd.Name == "RepeatOnNewPage" || pd.Name == "PrintAtBottom" || pd.Name == "PageBreakAtStart" || pd.Name == "PageBreakAtEnd")
					return _band;
				if (pd.Name == "BreakLocation" || pd.Name == "NewPage")
					return _band;
			}
			return this;
		}
	}
}
