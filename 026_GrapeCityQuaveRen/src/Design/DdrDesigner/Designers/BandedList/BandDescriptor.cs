/*
 * Exposes a Band's settings to a property grid through shadow properties on a report item type
 * descriptor. Initialize must run before any other member; it binds the designer and the band,
 * builds a style designer for the band's Style, registers styles and, for header and footer bands,
 * adds the RepeatOnNewPage and PrintAtBottom properties. Each setter changes the band inside a
 * ComponentUpdate scope on the designer's component. Height also checks that the designer's glyph
 * can move and resynchronizes the banded list. GetPropertyOwner sends the two added properties to
 * the band, because they are declared on HeaderFooterBand.
 */
using System;
using System.ComponentModel;

using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList
{
    internal sealed class BandDescriptor : ReportItemCustomTypeDescriptor, IReportItemChild
    {
        /// <summary>
        /// StyleProperties returns this empty array, so the StyleDesigner built in Initialize
        /// receives no Styles entries.
        /// </summary>
        private static readonly Styles[] StylesArray = new Styles[] { };
        private BandedListDesigner _designer;
        private Band _band;
        private StyleDesigner _styleDesigner;

        internal void Initialize(BandedListDesigner designer, Band band)
        {
            this._designer = designer;
            this._band = band;
            _styleDesigner = new StyleDesigner(_band.Style, StyleProperties, false);
            // A null designer gives RegisterStyles a null component, but Parent and every setter
            // still use _designer directly.
            IComponent component = designer != null ? ((ReportComponentDesigner)designer).Component : null;
            this.RegisterStyles(component);
            AddShadowProxies();
        }
        internal BandedListDesigner BandedListDesigner
        {
            get
            {
                return this._designer;
            }
        }

        public ReportItem Parent
        {
            get
            {
                return this._designer.Component;
            }
        }

        internal Band Band
        {
            get
            {
                return _band;
            }
        }

        protected override Styles[] StyleProperties
        {
            get { return StylesArray; }
        }

        public override StyleDesigner StyleDesigner
        {
            get
            {
                return _styleDesigner;
            }
        }

        [ShadowProperty(ResourceKey.PropertyBandPageBreakAtStart, ResourceKey.PropertyBandPageBreakAtStartDescription)]
        [Category("Layout")]
        private bool PageBreakAtStart
        {
            get
            {
                return _band.PageBreakAtStart;
            }
            set
            {
                // The band setter calls UpdateCustomReportItemAndNotify inside this scope, so both
                // the change and the notification fall within one component update.
                using (new ComponentUpdate((IComponent)_designer.Component))
                {
                    _band.PageBreakAtStart = value;
                }
            }
        }

        [ShadowProperty(ResourceKey.PropertyBandPageBreakAtEnd, ResourceKey.PropertyBandPageBreakAtEndDescription)]
        [Category("Layout")]
        private bool PageBreakAtEnd
        {
            get
            {
                return _band.PageBreakAtEnd;
            }
            set
            {
                using (new ComponentUpdate((IComponent)_designer.Component))
                {
                    // On a header or footer band, this one change can also clear RepeatOnNewPage
                    // inside the same update.
                    _band.PageBreakAtEnd = value;
                }
            }
        }

        [ShadowProperty(ResourceKey.PropertyBandKeepTogether, ResourceKey.PropertyBandKeepTogetherDescription)]
        [Category("Layout")]
        private bool KeepTogether
        {
            get
            {
                return _band.KeepTogether;
            }
            set
            {
                using (new ComponentUpdate((IComponent)_designer.Component))
                {
                    _band.KeepTogether = value;
                }
            }
        }


        [ShadowProperty(ResourceKey.PropertyVisibility, ResourceKey.PropertyVisibilityDescription)]
        [LocalizedCategory("Layout")]
        private DesignVisibility Visibility
        {
            get
            {
                // Builds a new DesignVisibility on each read, so changing the returned object has
                // no effect on the band until it is assigned back.
                return new DesignVisibility(_band.Hidden, _band.ToggleItem);
            }

            set
            {
                using (new ComponentUpdate((IComponent)_designer.Component))
                {
                    // Hidden and ToggleItem are set one after the other, and each setter notifies
                    // the list.
                    _band.Hidden = value.Hidden;
                    _band.ToggleItem = value.ToggleItem;
                }
            }
        }

        [ShadowProperty(ResourceKey.PropertyBandCanGrow, ResourceKey.PropertyBandCanGrowDescription)]
        [Category("Layout")]
        private bool CanGrow
        {
            get
            {
                return _band.CanGrow;
            }
            set
            {
                using (new ComponentUpdate((IComponent)_designer.Component))
                {
                    _band.CanGrow = value;
                }
            }
        }

        [ShadowProperty(ResourceKey.PropertyBandCanShrink, ResourceKey.PropertyBandCanShrinkDescription)]
        [Category("Layout")]
        private bool CanShrink
        {
            get
            {
                return _band.CanShrink;
            }
            set
            {
                using (new ComponentUpdate((IComponent)_designer.Component))
                {
                    _band.CanShrink = value;
                }
            }
        }

        [ShadowProperty(ResourceKey.PropertyBandHeight, ResourceKey.PropertyBandHeightDescription)]
        [Category("Layout")]
        public Length Height
        {
            get
            {
                return _band.Height;
            }
            set
            {
                // When the glyph cannot move, the new height is dropped without an error; an
                // unchanged height also returns before any update scope opens.
                if (!_designer.ControlGlyph.Behavior.CanMoveGlyph(_designer.ControlGlyph))
                {
                    return;
                }
                if (_band.Height == value)
                {
                    return;
                }
                using (new ComponentUpdate((IComponent)_designer.Component))
                {
                    // SetHeight skips the band's own notification; SynchronizeBandedListWithBands
                    // then brings the list up to date with the new height.
                    _band.SetHeight(value);
                    _designer.SynchronizeBandedListWithBands(true, true);
                }
            }
        }

        private void AddShadowProxies()
        {
            // Every header or footer band gets RepeatOnNewPage, declared on HeaderFooterBand with
            // its default taken from DesignerDefaults.
            if (_band != null && _band is HeaderFooterBand)
            {
                ShadowProperties["RepeatOnNewPage"] =
                    new ShadowProperty(TypeDescriptor.CreateProperty(typeof(HeaderFooterBand), "RepeatOnNewPage", typeof(bool), new Attribute[] { Categories.Layout, new DescriptionAttribute(CommonResources.PropertyBandRepeatOnNewPageDescription), new DefaultValueAttribute(DesignerDefaults.RepeatOnNewPage) }), CommonResources.PropertyBandRepeatOnNewPage, false);
            }
            // PrintAtBottom is added only when the header or footer band is of type FooterBand.
            if (_band != null && _band is HeaderFooterBand && ((HeaderFooterBand)_band).BandType == BandType.FooterBand)
            {
                ShadowProperties["PrintAtBottom"] =
                    new ShadowProperty(TypeDescriptor.CreateProperty(typeof(HeaderFooterBand), "PrintAtBottom", typeof(bool), new Attribute[] { Categories.Layout, new DescriptionAttribute(CommonResources.PropertyBandPrintAtBottomDescription), new DefaultValueAttribute(DesignerDefaults.PrintAtBottom) }), CommonResources.PropertyBandPrintAtBottom, false);
            }
        }

        /// <summary>
        /// Changes the band height with no update scope, no notification and no list
        /// synchronization.
        /// </summary>
        internal void SetHeight(Length height)
        {
            _band.SetHeight(height);
        }

        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            // These two properties belong to HeaderFooterBand, so the property grid must read and
            // write them on the band; all other properties resolve on this descriptor.
            if (pd != null && (pd.Name == "RepeatOnNewPage" || pd.Name == "PrintAtBottom"))
                return _band;

            return this;
        }
    }
}
