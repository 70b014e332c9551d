/*
 * Designs a banded list, a custom report item whose bands are stacked top to bottom, each holding
 * its own report items. Resizing clamps the requested size to what every band's minimal size
 * allows and snaps it to the grid when grid snapping is on. It then stores the fixed size and
 * re-synchronizes the component, its bands and its child items. Drop checks reject TableOfContents
 * items and anything larger than the list's maximal size. An active band glyph steers
 * DefaultGlyphIndex, Contains, Delete and the placement limits for new items. Child positions
 * become report offsets by adding the heights of every band above the child's band.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.GridLayoutLogic;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Project;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources.Toolbox;
using GrapeCity.QuaveRen.Design.Sbom;
using GrapeCity.QuaveRen.Design.Style;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.Win.Internal.Project;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Design;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList
{
    [Guid("4CFF6871-FF22-4a0e-BE20-9C882AFAD2BA")]
    [ToolboxBitmap(typeof(ToolboxResources), "bandedList.bmp"), ToolboxItem(false)]
    [DesignerGroup("BandedList")]
    public sealed partial class BandedListDesigner : CompositeReportItemDesignerBase, IValidateable, IComponentUpdateProvider, IFixedSizeDesigner, IWizardProvider
    {
        #region Fields (v: fileds)

        /// <summary>
        /// Component being designed; its Site supplies the IDesignerHost used by
        /// CanAccept(ReportItem).
        /// </summary>
        private BandedListComponent _bandedListComponent;

        /// <summary>
        /// Bands in top-to-bottom order; offset and overlap calculations rely on this order when
        /// summing the heights of preceding bands.
        /// </summary>
        BandInfo[] _bands;
        /// <summary>
        /// Null means no band is active, so DefaultGlyphIndex and Contains fall back to the base
        /// behavior.
        /// </summary>
        private BandGlyph _activeBandGlyph;
        /// <summary>
        /// Created lazily by EnsureGlyphsInitialized on the first ControlGlyph read.
        /// </summary>
        private BandedListGlyph _defaultControlGlyph;
        private bool _ignoreSizeChanged;
        private Adorner _bandedListAdorner;
        private Adorner _bandAdorners;
        private FixedSizeGlyph _fixedSizeGlyph;
        private bool isDisposed;
        #endregion

        #region Constructors (v: 1)

        public BandedListDesigner() : base()
        {
        }

        #endregion

        #region IFixedSizeDesigner Members

        FixedSizeGlyph IFixedSizeDesigner.FixedSizeGlyph
        {
            get { return _fixedSizeGlyph; }
        }

        DesignPoint IFixedSizeDesigner.CurrentLocation
        {
            get { return CurrentLocation; }
        }

        #endregion

        #region Properties

        internal BandedListComponent BandedListComponent
        {
            get { return _bandedListComponent; }
        }

        /// <summary>
        /// When true, the ComponentSize setter skips re-synchronizing the bands and then resets the
        /// flag to false.
        /// </summary>
        private bool GlyphChanged { get; set; }

        /// <summary>
        /// Gets the component this designer is designing.
        /// </summary>
        public new CustomReportItem Component
        {
            // Null when the base component is not a CustomReportItem; CopyReportItemProperties
            // returns early in that case.
            get { return base.Component as CustomReportItem; }
        }

        [Category("Layout")]
        [RefreshProperties(RefreshProperties.All)]
        [ShadowProperty("PropertySize", "PropertySizeDescription", true)]
        protected override DesignSize ComponentSize
        {
            get { return new DesignSize(ComponentWidth, ComponentHeight); }
            set
            {
                // The min/max clamp happens first; the band checks below can only keep or enlarge
                // a dimension from there.
                value = RestrictToMinMaxSize(value);

                // Shrinking either dimension re-checks both: width rises to the widest band
                // minimum, and height falls back to the current height if any band would get less
                // than its minimal height.
                if (value.Height < ReportItem.Height)
                    value = new DesignSize(EnsureNewWidth(value.Width), EnsureNewHeight(value.Height));
                else if (value.Width < ReportItem.Width)
                    value = new DesignSize(EnsureNewWidth(value.Width), EnsureNewHeight(value.Height));

                // Converts to display pixels and back so the size lands on grid steps while
                // keeping the original unit of the width.
                if (ReportDesigner.SnapToGrid)
                {
                    var displayValue = new Size(this.ConversionService.ToDisplayWidth(value.Width), this.ConversionService.ToDisplayHeight(value.Height));
                    value = this.ConversionService.ToGridSize(displayValue, value.Width.OriginalUnit);
                }

                var newSize = UpdateFixedSize(new DesignSize(BandedListComponent.FixedWidth, BandedListComponent.FixedHeight), value);

                // Outside an undo the new fixed size goes through the shadow property; while an
                // undo is replaying it is assigned directly to FixedSize.
                if (!UndoService.UndoInProgress) 
                    SetShadowProperty("FixedSize", newSize);
                else
                    FixedSize = newSize;

                ReportItem.Width = value.Width;
                ReportItem.Height = value.Height;
                // During undo the parent composite repositions this item, since its size may have
                // been restored without a normal layout pass.
                if (UndoService != null && UndoService.UndoInProgress && Parent is IReportItemCompositeDesigner parentDesigner)
                {
                    parentDesigner.RePositionInContainer(ReportItem, true, true);
                }

                SynchronizeWithComponent();
                // A glyph-driven resize sets GlyphChanged, which skips this band sync for that one
                // assignment.
                if (!GlyphChanged)
                    SynchronizeBandsWithBandedListDesigner(true);

                BandedListComponent.UpdateCustomReportItemAndNotify();
                GlyphChanged = false;
                EnsureChildrenSynchronized(ReportItem);
            }
        }

        /// <summary>
        /// Child designer positions depend on the display scale, so they are recomputed after the
        /// base class handles the change.
        /// </summary>
        protected override void OnScaleChanged(object sender, EventArgs e)
        {
            base.OnScaleChanged(sender, e);
            UpdateChildDesignerLocations();
        }

        /// <summary>
        /// Splits the requested pixel height among the bands proportionally and rejects it if any
        /// band's share is below that band's minimal height. For example, if a band's share would
        /// be 20 pixels but it needs 30, the current Bounds.Height is returned and the height stays
        /// unchanged.
        /// </summary>
        private int EnsureNewHeight(int height)
        {
            var proportionalHeights = GetProportionalBandHeights(height, true);

            foreach (BandGlyph bandGlyph in ContainerGlyphs)
            {
                if (bandGlyph.MinimalSize.Height > proportionalHeights[GetBandIndex(bandGlyph.Band)])
                {
                    return Bounds.Height;
                }
            }

            return height;
        }

        /// <summary>
        /// Same test as the pixel overload, but the height is converted to display pixels for the
        /// split. On rejection, the current pixel height is converted back to twips in the caller's
        /// original unit.
        /// </summary>
        private Length EnsureNewHeight(Length height)
        {
            var proportionalHeights = GetProportionalBandHeights(ConversionService.ToDisplayHeight(height), true);

            foreach (BandGlyph bandGlyph in ContainerGlyphs)
            {
                if (bandGlyph.MinimalSize.Height > proportionalHeights[GetBandIndex(bandGlyph.Band)])
                {
                    return Length.FromTwips(ConversionService.VerticalPixelToTwips(Bounds.Height), height.OriginalUnit);
                }
            }

            return height;
        }

        /// <summary>
        /// Returns the larger of the requested width and the widest band minimum, in the requested
        /// unit. For example, band minimums of 1440 and 2000 twips with a request of 1800 give
        /// 2000.
        /// </summary>
        private Length EnsureNewWidth(Length width)
        {
            var minWidth = 0f;

            foreach (BandGlyph bandGlyph in ContainerGlyphs)
            {
                minWidth = Math.Max(minWidth, bandGlyph.MinimalSize.Width.ToTwips());
            }

            return Length.FromTwips(Math.Max(minWidth, width.ToTwips()), width.OriginalUnit);
        }

        /// <summary>
        /// Gets the control glyph for this designer. Control glyph represents the designer in its parent's context.
        /// </summary>
        public override Glyph ControlGlyph
        {
            get
            {
                if (_defaultControlGlyph == null)
                {
                    EnsureGlyphsInitialized();
                }

                return _defaultControlGlyph;
            }
        }

        internal override int DefaultGlyphIndex
        {
            // Reports the active band's index, or the base index when no band is active.
            get
            {
                return _activeBandGlyph == null ? base.DefaultGlyphIndex : GetBandIndex(_activeBandGlyph.Band);
            }
            // Activates the glyph whose band equals GetBand(value); if none matches, the active
            // glyph becomes null.
            set
            {
                var band = GetBand(value);
                _activeBandGlyph = ContainerGlyphs.Cast<BandGlyph>().FirstOrDefault(glyph => glyph.Band == band);
            }
        }

        #endregion

        #region Operations (v: 3)

        /// <summary>
        /// The ComponentUpdate scope covers the whole base Add and is disposed after the new item
        /// is returned.
        /// </summary>
        public override ReportItem Add(Type reportItemType, DesignPoint location, DesignSize size)
        {
            using (new ComponentUpdate(Component))
                return base.Add(reportItemType, location, size);
        }

        /// <summary>
        /// Only DataObjectNavigator data can be accepted. Content placeholders are refused and
        /// report data is accepted. A navigator with no glyph collection, several glyphs, or a
        /// glyph without a component is accepted. A single item is accepted only when its
        /// designer's size fits within MaximalSize, and is refused if it has no ReportItemDesigner.
        /// </summary>
        public override CompositionCapabilities CanAccept(Point point, object data)
        {
            if (!(data is DataObjectNavigator dataNavigator))
                return new CompositionCapabilities(false);

            if (DesignerHelpers.DataContainsContentPlaceHolder(GetDesignerHost(), data))
                return new CompositionCapabilities(false);

            if (dataNavigator.ObjectCategory == DataObjectNavigator.Category.ReportData)
                return new CompositionCapabilities(true);

            if (!(dataNavigator.GetObject() is GlyphCollection glyphCollection))
                return new CompositionCapabilities(true);

            if (glyphCollection.Count > 1 || glyphCollection[0] == null || glyphCollection[0].Component == null)
                return new CompositionCapabilities(true);

            var reportItem = glyphCollection[0].Component as ReportItem;
            var designer = GetDesignerHost().GetDesigner(reportItem) as ReportItemDesigner;
            if (designer == null)
                return new CompositionCapabilities(false);

            return new CompositionCapabilities(designer.ComponentWidth <= MaximalSize.Width && designer.ComponentHeight <= MaximalSize.Height);
        }

        /// <summary>
        /// TableOfContents is the only type refused, both as an item type and as a designer type.
        /// </summary>
        private bool CanAccept(Type type)
        {
            return type != typeof(TableOfContents);
        }

        /// <summary>
        /// Refuses the item when no PageReport service is available, or when a local library item
        /// would go into a server report. Otherwise it accepts any type whose name differs from
        /// TableOfContents.
        /// </summary>
        private bool CanAccept(LibraryReportItemData item)
        {
            var pageReport = GetService(typeof(PageReport)) as PageReport;

            if (pageReport == null)
                return (bool)new CompositionCapabilities(false);

            if (!item.IsRemote && ReportServerHelper.IsServerReport(pageReport.Report))
                return (bool)new CompositionCapabilities(false);

            return (bool)new CompositionCapabilities(item.Type != typeof(TableOfContents).Name);
        }

        /// <summary>
        /// Refuses the item if it or its designer has a refused type, or if any nested container
        /// item is refused (checked recursively). It is also refused when clamping its size to this
        /// list's MaximalSize would shrink it.
        /// </summary>
        public bool CanAccept(ReportItem reportItem)
        {
            var host = _bandedListComponent.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
            var reportItemDesigner = host.GetDesigner(reportItem) as ReportItemDesigner;

            if (reportItem == null)
                return false;

            if (!CanAccept(reportItem.GetType()) || reportItemDesigner == null || !CanAccept(reportItemDesigner.GetType()))
                return false;

            if (reportItem is IRdlContainer container)
                foreach (ReportItem item in container.ReportItems)
                    if (!CanAccept(item))
                        return false;

            var componentSize = new DesignSize(reportItemDesigner.ComponentWidth, reportItemDesigner.ComponentHeight);

            if (host.GetDesigner(Component) is BandedListDesigner designer)
            {
                var maxSize = designer.MaximalSize;
                componentSize = DesignerHelpers.RestrictAtMaxSize(componentSize, new DesignSize(maxSize.Width, maxSize.Height));
            }

            // Either dimension getting smaller after clamping means the item is larger than the
            // list can hold.
            if (componentSize.Width < reportItemDesigner.ComponentWidth || componentSize.Height < reportItemDesigner.ComponentHeight)
                return false;

            return true;
        }

        /// <summary>
        /// Routes each kind of data to the matching check; data that no branch decides is passed to
        /// the base implementation.
        /// </summary>
        public override CompositionCapabilities CanAccept(Object data)
        {
            if (data == null)
                return base.CanAccept(data);

            if (DesignerHelpers.DataContainsContentPlaceHolder(GetDesignerHost(), data))
                return new CompositionCapabilities(false);

            if (data is Type)
                return new CompositionCapabilities(CanAccept(data as Type));

            if (data is LibraryReportItemData)
                return new CompositionCapabilities(CanAccept(data as LibraryReportItemData));

            if (data is ReportItem)
                return new CompositionCapabilities(CanAccept(data as ReportItem));

            if (data is DataObjectNavigator dataNavigator)
            {
                if (dataNavigator.ObjectCategory == DataObjectNavigator.Category.ReportsLibraryReportItem)
                {
                    var entry = (LibraryReportItemData)dataNavigator.SerializedData;
                    return new CompositionCapabilities(CanAccept(entry));
                }

                if (dataNavigator.ObjectCategory == DataObjectNavigator.Category.ReportData)
                    return new CompositionCapabilities(true);

                if (dataNavigator.ObjectCategory == DataObjectNavigator.Category.ReportItem && !CanAccept(dataNavigator.ObjectType))
                    return new CompositionCapabilities(false);

                // A single glyph whose component is refused rejects the whole dragged collection.
                if (dataNavigator.GetObject() is GlyphCollection glyphColection && glyphColection.Count > 0 &&
                    glyphColection.OfType<Glyph>().Any(g => g.Component != null && !(bool)CanAccept(g.Component)))
                    return new CompositionCapabilities(false);
            }

            return base.CanAccept(data);
        }

        /// <summary>
        /// Activates the band that holds the item so the base delete works in that band, then
        /// restores the previously active index. If no band contains the item, the current active
        /// band is used.
        /// </summary>
        public override bool Delete(ReportItem item)
        {
            var idx = DefaultGlyphIndex;

            foreach (var glyph in ContainerGlyphs.Cast<BandGlyph>())
            {
                if (glyph.Container.Contains(item))
                {
                    DefaultGlyphIndex = GetBandIndex(glyph.Band);
                    break;
                }
            }
            var result = base.Delete(item);
            DefaultGlyphIndex = idx;
            return result;
        }

        public override bool Contains(ReportItemDesigner itemDesigner)
        {
            // With an active band, only that band's items count as contained.
            return _activeBandGlyph != null ? _activeBandGlyph.Band.ReportItems.Contains(itemDesigner.ReportItem) : base.Contains(itemDesigner);
        }

        public override void CopyReportItemProperties(ReportItem fromItem)
        {

            if (!(fromItem is CustomReportItem fromListItem))
                return;

            if (Component is null)
                return;

            Component.Type = fromListItem.Type;
            Component.AltReportItem = fromListItem.AltReportItem;
            ((ReportItem)Component).Custom = ((ReportItem)fromListItem).Custom;
            Component.CustomData = fromListItem.CustomData;
            ((ReportItem)Component).CustomProperties.AddRange(((ReportItem)fromListItem).CustomProperties);
            Component.InnerXml= fromListItem.InnerXml;

        }

        internal override bool IsTransparent
        {
            get { return IsTransparentItem(); }
        }

        internal override bool IsTransparentParent
        {
            get { return IsParentsTransparent(); }
        }

        /// <summary>
        /// The offset starts at minus the total height of the bands above the item's band, then
        /// grows by each band's height while walking the bands. This puts every band's items into
        /// the coordinate space of the item's band. For example, with bands of 720 and 1440 twips
        /// and the item in the second band, the first band is tested at -720 and the second at 0.
        /// </summary>
        protected internal override bool IsItemOverlapped(ReportItem reportItem)
        {
            if (reportItem == null)
                return false;

            float yOverlapOffset = 0;

            foreach (var bandInfo in _bands)
            {
                var band = bandInfo.BandDescriptor.Band;
                if (band.ReportItems.Contains(reportItem))
                {
                    break;
                }
                yOverlapOffset -= band.Height.ToTwips();
            }

            foreach (var band in _bands)
            {
                foreach (ReportItem bandItem in band.BandDescriptor.Band.ReportItems)
                {
                    if (AreItemsOverlapped(bandItem, reportItem, new PointF(0, yOverlapOffset)))
                    {
                        return true;
                    }
                }
                yOverlapOffset += band.BandDescriptor.Band.Height.ToTwips();
            }

            return false;
        }

        /// <summary>
        /// Width is the widest band minimum, and height is the sum of the band minimums. For
        /// example, bands needing 2000x300 and 1500x500 give 2000x800.
        /// </summary>
        protected internal override DesignSize MinimalSize
        {
            get
            {
                var zeroSize = DesignerCultureService.ZeroLength;

                return ContainerGlyphs.Cast<BandGlyph>().Aggregate(
                    new DesignSize(zeroSize, zeroSize),
                    (size, glyph) => new DesignSize(
                        size.Width < glyph.MinimalSize.Width ? glyph.MinimalSize.Width : size.Width,
                        size.Height + glyph.MinimalSize.Height));
            }
        }

        /// <summary>
        /// With an active band, the usable height is the maximal height minus the heights of the
        /// other bands. A new item that overruns the limit is moved left or up until it fits, but
        /// never past zero.
        /// </summary>
        protected override void FixLocationAndSize(ReportItem newItem)
        {
            var max = MaximalSize;
            var activeBand = ActiveBand;

            if (activeBand != null)
            {
                var maxWidth = max.Width;
                // For example, with a maximal height of 5000, a component height of 3000 and an
                // active band of 1000, the limit is 3000.
                var maxHeight = max.Height - ComponentHeight + ActiveBand.Band.Height;
                max = new DesignSize(maxWidth, maxHeight);
            }

            if (newItem.Left + newItem.Width > max.Width)
            {
                var newLeft = max.Width - newItem.Width;
                newItem.Left = newLeft < Length.Zero ? DesignerCultureService.ZeroLength : newLeft;
            }

            if (newItem.Top + newItem.Height > max.Height)
            {
                var newTop = max.Height - newItem.Height;
                newItem.Top = newTop < Length.Zero ? DesignerCultureService.ZeroLength : newTop;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Adds the heights of the bands above the given band to the base offset; a band not in the
        /// list receives the total height of all bands.
        /// </summary>
        private SizeF GetReportOffsetForBand(Band band)
        {
            var offset = GetReportOffsetForChild(null);
            offset.Height += _bands.Select(x => x.BandDescriptor.Band)
                .TakeWhile(fBand => fBand != band)
                .Aggregate(0f, (height, fBand) => height + fBand.Height.ToTwips());
            return offset;
        }

        /// <summary>
        /// A child found in no band still gets the total height of all bands added; no offset is
        /// added when there are no band descriptors.
        /// </summary>
        internal override SizeF GetReportOffsetForChild(ReportComponent child)
        {
            var offset = base.GetReportOffsetForChild(child);
            var childReportItem = child as ReportItem;

            if (childReportItem == null)
                return offset;
            float yOffset = 0;
            Band band = null;
            foreach (var bandInfo in _bands.Select(info => info.BandDescriptor).Where(d => d != null))
            {
                band = bandInfo.Band;
                if (band.ReportItems.Contains(childReportItem))
                {
                    break;
                }
                yOffset += band.Height.ToTwips();
            }
            if (band != null)
                offset.Height += yOffset;

            return offset;
        }

        /// <summary>
        /// Changing the band updates the selected title glyph, rebuilds the titles of the other
        /// bands, and forces a repaint. An unchanged band repaints only when invalidate was
        /// requested.
        /// </summary>
        private void SetActiveBand(BandGlyph glyph, bool invalidate)
        {
            if (_activeBandGlyph != glyph)
            {
                _activeBandGlyph = glyph;
                if (_bandAdorners != null)
                {
                    if (_bandAdorners.Glyphs.Count >= 1)
                    {
                        ((BandSelectedTitleGlyph)_bandAdorners.Glyphs[0]).SetSelectedBandGlyph(glyph);
                        CreateNonSelectedBandTitles();
                    }
                }
                invalidate = true;
            }

            if (invalidate)
                BehaviorService.Invalidate();
        }
        #endregion

        #region IWizardProvider Members
        private SmartPanelPage _smartPanelTarget;
        #endregion

        private ComponentUpdate _componentUpdate;
    }
}
